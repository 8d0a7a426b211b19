/*
 * Builds production and material-usage summaries from valid weighing records. GetBatches collapses
 * the records into one row per work order and batch. GetCrop buckets those batches into day or
 * hour periods, using a format string and a step function supplied by GetDayCrop or GetHourCrop.
 * GetMaterialUseAnalyse sums usage per material and adds each material's share of the total.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Reports.dbHelper;

namespace Reports.DAL.Forms
{
    /// <summary>
    /// 数据分析：按天、按小时的产量（批次数与重量），原料用量占比。时间为可解析的日期时间文字，重量以克返回。
    /// </summary>
    public class D_Rpt_DataAnalyse
    {
        /// <summary>
        /// 范围内的有效称量记录，每批一行：批次重量与首次称量时间
        /// </summary>
        private DataTable GetBatches(string StartTime, string FinishTime)
        {
            return new DB().ExecuteDataTable("select WorkOrderNo,Batch,min(WeighTime) WeighTime,sum(isnull(WeighingValue,0))*1000 Weight from t_MFG_WeighingRecord"
                + " where WeighTime>=@StartTime and WeighTime<=@FinishTime and IsValid=1 group by WorkOrderNo,Batch",
                CommandType.Text, new SqlParameter("@StartTime", Convert.ToDateTime(StartTime)), new SqlParameter("@FinishTime", Convert.ToDateTime(FinishTime)));
        }

        /// <summary>
        /// 按 format 把批次归到时段：CropTime, BatchQty, Weight；IsAddVoidValueData 时补上没有产量的时段（0）
        /// </summary>
        private DataTable GetCrop(string StartTime, string FinishTime, bool IsAddVoidValueData, string format, Func<DateTime, DateTime> next)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("CropTime", typeof(string));
            dt.Columns.Add("BatchQty", typeof(int));
            dt.Columns.Add("Weight", typeof(decimal));
            var crops = GetBatches(StartTime, FinishTime).AsEnumerable()
                .GroupBy(r => r.Field<DateTime>("WeighTime").ToString(format))
                .ToDictionary(g => g.Key, g => new { Qty = g.Count(), Weight = g.Sum(r => Convert.ToDecimal(r["Weight"])) });
            var keys = crops.Keys.ToList();
            if (IsAddVoidValueData)
            {
                keys.Clear();
                // Stepping starts from StartTime itself, not from the start of its period. A start
                // of 08:30 and a finish of 10:00 produce keys for hours 08 and 09 only.
                for (DateTime t = Convert.ToDateTime(StartTime); t <= Convert.ToDateTime(FinishTime); t = next(t))
                {
                    keys.Add(t.ToString(format));
                }
                // Union puts back any period that has data but was skipped by the stepping, such
                // as a batch at 10:00 in the example above.
                keys = keys.Union(crops.Keys).ToList();
            }
            // The formats put the largest unit first, so sorting the keys as strings sorts them by
            // time.
            foreach (string key in keys.OrderBy(k => k))
            {
                dt.Rows.Add(key, crops.ContainsKey(key) ? crops[key].Qty : 0, crops.ContainsKey(key) ? crops[key].Weight : 0m);
            }
            return dt;
        }

        /// <summary>
        /// 每天产量（CropTime = yyyy-MM-dd）
        /// </summary>
        public DataTable GetDayCrop(string StartTime, string FinishTime, bool IsAddVoidValueData)
        {
            return GetCrop(StartTime, FinishTime, IsAddVoidValueData, "yyyy-MM-dd", t => t.AddDays(1));
        }

        /// <summary>
        /// 每小时产量（CropTime = yyyy-MM-dd HH:00）
        /// </summary>
        public DataTable GetHourCrop(string StartTime, string FinishTime, bool IsAddVoidValueData)
        {
            return GetCrop(StartTime, FinishTime, IsAddVoidValueData, "yyyy-MM-dd HH:00", t => t.AddHours(1));
        }

        /// <summary>
        /// 原料用量：MaterialNo, Weight（克）, Percent（占总用量的百分比，两位小数）；SortByPercent 时按占比从大到小，否则按原料编号
        /// </summary>
        public DataTable GetMaterialUseAnalyse(string StartTime, string FinishTime, bool SortByPercent)
        {
            DataTable dt = new DB().ExecuteDataTable("select MaterialNo,sum(isnull(WeighingValue,0))*1000 Weight from t_MFG_WeighingRecord"
                + " where WeighTime>=@StartTime and WeighTime<=@FinishTime and IsValid=1 and MaterialNo<>'' group by MaterialNo order by MaterialNo",
                CommandType.Text, new SqlParameter("@StartTime", Convert.ToDateTime(StartTime)), new SqlParameter("@FinishTime", Convert.ToDateTime(FinishTime)));
            dt.Columns.Add("Percent", typeof(decimal));
            // total is the sum over all materials. A zero total gives every row 0 instead of
            // dividing by zero.
            decimal total = dt.AsEnumerable().Sum(r => Convert.ToDecimal(r["Weight"]));
            foreach (DataRow dr in dt.Rows)
            {
                // Example: weights 300 and 100 give a total of 400 and percents of 75.00 and
                // 25.00.
                dr["Percent"] = total == 0 ? 0m : Math.Round(Convert.ToDecimal(dr["Weight"]) * 100 / total, 2);
            }
            if (SortByPercent)
            {
                dt.DefaultView.Sort = "Percent DESC";
                // ToTable copies the rows in view order, so the returned table is sorted by
                // Percent. Otherwise the table keeps the SQL order by MaterialNo.
                dt = dt.DefaultView.ToTable();
            }
            return dt;
        }
    }
}
