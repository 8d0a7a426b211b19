/*
 * Reads everything a batch weighing report needs for one work order: the matching work orders,
 * completed batches, valid weighing records, alarms, traced material barcodes and formula lines,
 * plus header times for the report. All queries go through the one DB instance held by the object,
 * and weight columns are multiplied by 1000 in SQL. Export turns any of these tables into a CSV
 * file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Reports.Common;
using Reports.dbHelper;
using Reports.Model;

namespace Reports.DAL.Forms
{
    /// <summary>
    /// 批次称量报表：工单、批次报工、称量记录、报警、追溯与配方。重量以克返回。
    /// </summary>
    public class D_BatchReport
    {
        DB db = new DB();

        /// <summary>
        /// 获取配方
        /// </summary>
        public DataTable GetFormula()
        {
            return db.ExecuteDataTable("select FormulaCode,FormulaName from t_MFG_Formula order by FormulaCode");
        }

        /// <summary>
        /// 获取性能报表中查询要求的工单：工单号、配方包含所给文字，且在时间范围内有称量记录
        /// </summary>
        public DataTable GetWorkOrder(ReportsModel rm)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select w.WorkOrderNo,f.FormulaCode,f.FormulaName from t_MFG_WorkOrder w left join t_MFG_Formula f on f.GUID=w.FormulaGUID");
            // Both filters are substring matches, so an empty or null value becomes '%%' and
            // matches everything. isnull keeps work orders without a formula, whose FormulaCode is
            // null after the left join, when the formula filter is empty.
            sb.AppendLine(" where w.WorkOrderNo like @WorkOrderNo and isnull(f.FormulaCode,'') like @FormulaCode");
            // A work order qualifies if any of its weighing records falls in the inclusive time
            // range. This subquery does not check IsValid.
            sb.AppendLine(" and w.WorkOrderNo in (select WorkOrderNo from t_MFG_WeighingRecord where WeighTime>=@FromTime and WeighTime<=@ToTime)");
            sb.AppendLine(" order by w.WorkOrderNo");
            return db.ExecuteDataTable(sb.ToString(), CommandType.Text,
                new SqlParameter("@WorkOrderNo", "%" + rm.WorkOrderNo + "%"), new SqlParameter("@FormulaCode", "%" + rm.FormulaCode + "%"),
                new SqlParameter("@FromTime", rm.FromTime), new SqlParameter("@ToTime", rm.ToTime));
        }

        /// <summary>
        /// 获取批次报工（工单的批次条码）
        /// </summary>
        public DataTable GetCompletedBatch(ReportsModel rm)
        {
            return db.ExecuteDataTable("select WorkOrderNo,Batch,BatchWeight*1000 BatchWeight,Barcode,CreateTime from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo=@WorkOrderNo order by Batch",
                CommandType.Text, new SqlParameter("@WorkOrderNo", rm.WorkOrderNo ?? string.Empty));
        }

        /// <summary>
        /// 称量记录（有效的）
        /// </summary>
        public DataTable GetWeighingRecord(ReportsModel rm)
        {
            return db.ExecuteDataTable("select WorkOrderNo,Batch,ChannelNo,MaterialNo,WeighingValue*1000 WeighingValue,IsError,WeighTime from t_MFG_WeighingRecord where WorkOrderNo=@WorkOrderNo and IsValid=1 order by Batch,ChannelNo",
                CommandType.Text, new SqlParameter("@WorkOrderNo", rm.WorkOrderNo ?? string.Empty));
        }

        /// <summary>
        /// 获取报警信息（工单的报警，AlarmMsg 按当前语言翻译）
        /// </summary>
        public DataTable GetAlarmMsg(ReportsModel rm)
        {
            DataTable dt = db.ExecuteDataTable("select AlarmTime,Batch,AlarmGroup,AlarmCode,AlarmMsg from t_SYS_AlarmLog where WorkOrderNo=@WorkOrderNo order by AlarmTime",
                CommandType.Text, new SqlParameter("@WorkOrderNo", rm.WorkOrderNo ?? string.Empty));
            foreach (DataRow dr in dt.Rows)
            {
                // Same in-place replacement of the stored code as in the alarm log query of
                // D_WordBank.
                dr["AlarmMsg"] = Mtd.GetWordByCode(dr["AlarmMsg"].ToString(), dr["AlarmMsg"].ToString());
            }
            return dt;
        }

        /// <summary>
        /// 获取追溯信息（各批次各通道用到的原料条码）
        /// </summary>
        public DataTable GetTraceData(ReportsModel rm)
        {
            return db.ExecuteDataTable("select WorkOrderNo,Batch,ChannelNo,Barcode MaterialBarcode,WeighingValue*1000 WeighingValue from t_MFG_WeighingRecordBarcode where WorkOrderNo=@WorkOrderNo and IsValid=1 order by Batch,ChannelNo",
                CommandType.Text, new SqlParameter("@WorkOrderNo", rm.WorkOrderNo ?? string.Empty));
        }

        /// <summary>
        /// 获取工单配方（配方明细）
        /// </summary>
        public DataTable GetWorkOrderFormula(ReportsModel rm)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select f.FormulaCode,f.FormulaName,e.ChannelNo,e.MaterialNo,e.SetValue,e.Tolerance from t_MFG_WorkOrder w");
            // These are inner joins, so a work order without a formula or without formula lines
            // returns no rows.
            sb.AppendLine(" join t_MFG_Formula f on f.GUID=w.FormulaGUID join t_MFG_FormulaDetail e on e.FormulaGUID=f.GUID");
            sb.AppendLine(" where w.WorkOrderNo=@WorkOrderNo order by e.ChannelNo");
            return db.ExecuteDataTable(sb.ToString(), CommandType.Text, new SqlParameter("@WorkOrderNo", rm.WorkOrderNo ?? string.Empty));
        }

        /// <summary>
        /// 把表写成 CSV 文件（UTF-8，首行为列名）
        /// </summary>
        public bool Export(string pSaveToFilePath, DataTable pSourceDt)
        {
            StringBuilder sb = new StringBuilder();
            // The header row is built from the column names, escaped the same way as the values.
            sb.AppendLine(string.Join(",", pSourceDt.Columns.Cast<DataColumn>().Select(c => CsvField(c.ColumnName))));
            foreach (DataRow dr in pSourceDt.Rows)
            {
                // Convert.ToString turns DBNull into an empty string, so null cells become empty
                // fields.
                sb.AppendLine(string.Join(",", dr.ItemArray.Select(v => CsvField(Convert.ToString(v)))));
            }
            // Overwrites any existing file. An I/O error throws out of the method, so true is the
            // only value ever returned.
            File.WriteAllText(pSaveToFilePath, sb.ToString(), Encoding.UTF8);
            return true;
        }

        private static string CsvField(string value)
        {
            // Fields containing a comma, quote or line break are wrapped in quotes with inner
            // quotes doubled: a,b becomes "a,b" and say "hi" becomes "say ""hi""". All other
            // fields pass through unchanged.
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 报表参数：工单首末称量时间、配方创建时间（ShowLongDateTimeFormat 格式，没有则为空）
        /// </summary>
        public void GetRdlcParameters(string WorkOrderNo, string FormulaCode, ref string WOBeginTime, ref string WOFinishTime, ref string FormulaCreateTime)
        {
            // An aggregate without group by always returns one row. When no valid record exists,
            // both values are DBNull and become empty strings.
            DataTable dt = db.ExecuteDataTable("select min(WeighTime) BeginTime,max(WeighTime) FinishTime from t_MFG_WeighingRecord where WorkOrderNo=@WorkOrderNo and IsValid=1",
                CommandType.Text, new SqlParameter("@WorkOrderNo", WorkOrderNo ?? string.Empty));
            WOBeginTime = FormatTime(dt.Rows[0]["BeginTime"]);
            WOFinishTime = FormatTime(dt.Rows[0]["FinishTime"]);
            dt = db.ExecuteDataTable("select CreateTime from t_MFG_Formula where FormulaCode=@FormulaCode",
                CommandType.Text, new SqlParameter("@FormulaCode", FormulaCode ?? string.Empty));
            // If no formula has that code the result is an empty string; if several do, the first
            // row is used.
            FormulaCreateTime = dt.Rows.Count > 0 ? FormatTime(dt.Rows[0]["CreateTime"]) : string.Empty;
        }

        private static string FormatTime(object value)
        {
            // DBNull maps to an empty string; any other value is converted to DateTime and
            // formatted.
            return value == DBNull.Value ? string.Empty : Convert.ToDateTime(value).ToString(DateFormatConst.ShowLongDateTimeFormat);
        }
    }
}
