/*
 * Builds T-SQL report queries over weighing records, completion barcodes, bucket stock, scale
 * checks and shift tables, and passes each finished text to a fresh DB instance, returning a
 * DataTable or DataSet. Each public method builds its own query in a StringBuilder, and no state
 * is shared between calls. Most methods branch on Mtd.IntegratedDbMode: when it is off they use
 * the current database or AWS_V5, and when it is on they mostly use PMS or LineInventory tables
 * and filter by, or pass, Mtd.BU_Code and Mtd.MachineID. String arguments go through SqlText, and
 * pivot column names go through SqlName, before they are placed in the SQL text.
 */
using Reports.dbHelper;
using Reports.Common;
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;

namespace Reports.DAL.Forms
{

    /// <summary>
    /// The class has no fields, so an instance carries no state between report calls. Callers can
    /// create it once and reuse it, or create a new one each time.
    /// </summary>
    public class D_Rpt_WeighingRecord
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// A'1 becomes A''1. A null stays null, and string.Format writes it as an empty string. The
        /// LIKE wildcards % and _ are not changed, so inside LIKE patterns they still act as
        /// wildcards.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Quotes a value as a bracketed SQL identifier and doubles any closing bracket, so A]B
        /// becomes [A]]B]. A null value throws NullReferenceException from Replace.
        /// </summary>
        private static string SqlName(string value)
        {
            return "[" + value.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 获取配料记录
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetWeighingRecord(string WorkOrderNo, string FromTime, string ToTime, ref DataTable dt)
        {
            try
            {
                DB db = new DB();
                StringBuilder sb = new StringBuilder();
                // Step one of two: list the distinct material and channel pairs that will become
                // pivot columns. The pattern '%{0}%' matches the work order number anywhere, so a
                // null or empty WorkOrderNo gives '%%' and selects every non-null work order.
                sb.AppendFormat("select distinct '['+MaterialNo+']' as MaterialNo,ChannelNo from t_MFG_WeighingRecord where WorkOrderNo like '%{0}%' and MaterialNo<>''", SqlText(WorkOrderNo));
                // Both time bounds are inclusive. They are added only when FromTime has text, and
                // ToTime is then used as given.
                if (!string.IsNullOrWhiteSpace(FromTime))
                {
                    sb.AppendFormat(" and WeighTime>='{0}' and WeighTime<='{1}'", SqlText(FromTime), SqlText(ToTime));
                }
                // Sorting by channel fixes the column order. The list below keeps the first
                // occurrence of each material, so a material weighed on channels 3 and 1 takes its
                // place from channel 1.
                sb.Append(" order by ChannelNo");
                // The ref parameter is overwritten with this material and channel list, so the
                // caller receives it in addition to the pivot result.
                dt = db.ExecuteDataTable(sb.ToString());
                var list = new List<string>();
                foreach (DataRow item in dt.Rows)
                {
                    string name = item["MaterialNo"].ToString();
                    // Removes the wrapping brackets added in the first query, then re-quotes the
                    // name as an identifier for the pivot. A material weighed on several channels
                    // is one column.
                    string column = SqlName(name.Substring(1, name.Length - 2));
                    if (!list.Contains(column)) list.Add(column);
                }
                // No material matches: an empty pivot list would be a syntax error, so only the fixed columns come back.
                if (list.Count == 0) return new DataTable { Columns = { "WorkOrderNo", "Batch" } };
                // For example, the materials M1 and M2 give the pivot list [M1],[M2].
                string result = string.Join(",", list);
                sb.Clear();
                sb.AppendFormat("select WorkOrderNo,Batch,{0} from (select WorkOrderNo,Batch,MaterialNo, ", result);
                // Each cell becomes the text "grams|error flag": WeighingValue 0.0125 with IsError
                // 1 gives "12.5|1". Callers must split on the bar. A value over 999999999.9 after
                // the ×1000 does not fit DECIMAL(10,1), and the cast fails.
                sb.AppendFormat(" CAST(CAST(WeighingValue*1000 AS DECIMAL(10,1)) AS VARCHAR)+'|'+CAST(IsError AS varchar) WeighingValue from t_MFG_WeighingRecord where WorkOrderNo like '%{0}%' and MaterialNo<>''", SqlText(WorkOrderNo));
                // This filter must stay identical to the one in the first query. Otherwise the
                // source rows and the pivot column list describe different materials.
                if (!string.IsNullOrWhiteSpace(FromTime))
                {
                    sb.AppendFormat(" and WeighTime>='{0}' and WeighTime<='{1}'", SqlText(FromTime), SqlText(ToTime));
                }
                // There is one row per work order and batch, ordered by both. A material with no
                // weighing in that batch is NULL. If one batch has several rows for a material,
                // MAX compares the strings as text, so "9.0|0" wins over "12.5|0".
                sb.AppendFormat(") p Pivot(MAX(WeighingValue) For MaterialNo in ({0})) AS pvt order by WorkOrderNo,Batch", result);

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                // The bare throw rethrows the exception with its original stack trace, so this
                // catch adds nothing beyond what the caller would see without it.
                throw;
            }
        }

        public DataSet GetWeighingRecord2(string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode)
        {
            try
            {
                // The report type passed to the stored procedure is fixed at 1 for this method.
                int ReportType = 1;
                DB db = new DB();
                StringBuilder sb = new StringBuilder();
                // FromTime and ToTime are formatted to the minute, so 08:30:59 is sent as 08:30.
                // In integrated mode the procedure gets two more arguments: BU_Code in quotes and
                // MachineID without quotes.
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendFormat("EXEC p_GetWeighingRecord '{0}','{1}','{2}',{3},'{4}'"
                      , SqlText(WorkOrderNo), FromTime.ToString("yyyy-MM-dd HH:mm"),
                      ToTime.ToString("yyyy-MM-dd HH:mm"), ReportType, SqlText(FormulaCode));
                }
                else {
                    sb.AppendFormat("EXEC p_IGetWeighingRecord '{0}','{1}','{2}',{3},'{4}','{5}',{6}"
                      , SqlText(WorkOrderNo), FromTime.ToString("yyyy-MM-dd HH:mm"),
                      ToTime.ToString("yyyy-MM-dd HH:mm"), ReportType, SqlText(FormulaCode),Mtd.BU_Code,Mtd.MachineID);
                }

                // The DataSet from Query is returned directly, without further processing here.
                return db.Query(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists only rows whose work order number is the literal ManualWeighed. A null weight is
        /// reported as 0, and weights are multiplied by 1000. Both time bounds are inclusive and
        /// use the format given by DateFormatConst.DBDateTimeFormat.
        /// </summary>
        public DataTable GetManualWeighingRecord(DateTime From, DateTime To)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string DBFrom = From.ToString(DateFormatConst.DBDateTimeFormat);
                string DBTo = To.ToString(DateFormatConst.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(" SELECT [MaterialNo],isnull([WeighingValue],0)*1000 WeighingValue,[WeighTime] ");
                    sb.AppendLine(" FROM [AWS_V5].[dbo].[t_MFG_WeighingRecord] where WorkOrderNo = 'ManualWeighed'");
                    sb.AppendLine(string.Format(" and WeighTime>='{0}' and WeighTime<='{1}'", DBFrom, DBTo));
                }
                else {
                    sb.AppendLine(" SELECT [MaterialNo],isnull([WeighingValue],0)*1000 WeighingValue,[WeighTime] ");
                    sb.AppendLine(" FROM [PMS].[dbo].[t_MFG_WeighingRecord] where WorkOrderNo = 'ManualWeighed'");
                    sb.AppendLine(string.Format(" and WeighTime>='{0}' and WeighTime<='{1}'", DBFrom, DBTo));
                    // MachineID is written without quotes, so its text must be a numeric SQL
                    // value. BU_Code is placed inside quotes without passing through SqlText.
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}",Mtd.BU_Code,Mtd.MachineID));
                }
                DB db = new DB();

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单成本
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetWordOrderCost(string WorkOrderNo)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // The interpolated string is evaluated first, and AppendFormat then parses the
                    // result as a format string. A { or } in the work order number or machine
                    // number therefore makes AppendFormat throw FormatException.
                    sb.AppendFormat($"exec p_GetWeighingRecordAndStock '{SqlText(WorkOrderNo)}',{Mtd.MachineNum()}");
                }
                DB db = new DB();

                return db.ExecuteDataTable(sb.ToString());

            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// barcode追溯
        /// </summary>
        /// <param name="batchBarcode"></param>
        /// <returns></returns>
        public DataSet GetWeighingBarcode(string batchBarcode)
        {
            try
            {
                // This is the decimal 1000, written into the SQL as the literal 1000, which scales
                // BatchWeight and WeighingValue in the output.
                decimal RateOfGram = (decimal)Math.Pow(10, 3);
                StringBuilder sb = new StringBuilder();
                
                if (!Mtd.IntegratedDbMode)
                {
                    // Inner set w: each completion barcode is joined to every weighing record with
                    // the same work order and batch, giving one row per channel. The outer join
                    // then adds the valid material barcode for that channel. Both joins are left
                    // joins, so a barcode with no weighings still appears, with nulls. The
                    // reported WeighingValue comes from the barcode row b, not from r2.
                    sb.AppendLine(string.Format(" select w.WorkOrderNo,w.Batch,w.BatchWeight*{0} BatchWeight,w.Barcode,w.MaterialNo,b.WeighingValue*{0} WeighingValue",RateOfGram));
                    sb.AppendLine(" ,b.Barcode as MaterialBarcode,w.CreateTime from ");
                    sb.AppendLine(" 	(SELECT l.[id] ");
                    sb.AppendLine("       ,l.[WorkOrderNo] ");
                    sb.AppendLine("       ,l.[Batch] ");
                    sb.AppendLine("       ,l.[BatchWeight] ");
                    sb.AppendLine("       ,l.[Barcode] ");
                    sb.AppendLine("       ,l.[CreateTime] ");
                    sb.AppendLine(" 	  ,r2.ChannelNo ");
                    sb.AppendLine(" 	  ,r2.MaterialNo ");
                    sb.AppendLine(" 	  ,r2.WeighingValue ");
                    sb.AppendLine("    FROM [dbo].[t_MFG_WorkOrderCompletionBarcode] l ");
                    sb.AppendLine("   left join [dbo].[t_MFG_WeighingRecord]  r2 ");
                    sb.AppendLine("   on l.WorkOrderNo=r2.WorkOrderNo ");
                    sb.AppendLine("   and l.Batch=r2.Batch ");
                    sb.AppendLine($"   where l.Barcode like '{SqlText(batchBarcode)}%') w ");
                    sb.AppendLine("   left join [dbo].[t_MFG_WeighingRecordBarcode] b ");
                    sb.AppendLine("   on w.WorkOrderNo=b.WorkOrderNo ");
                    sb.AppendLine("   and w.Batch=b.Batch ");
                    sb.AppendLine("   and w.ChannelNo=b.ChannelNo ");
                    sb.AppendLine("   and b.IsValid=1");
                    sb.AppendLine("   order by w.WorkOrderNo,w.MaterialNo,w.Batch ");
                }
                else {
                    // The integrated text matches the other branch except that Corp and MachineID
                    // also key every join and l is filtered by the current BU_Code and MachineID.
                    sb.AppendLine(string.Format(" select w.WorkOrderNo,w.Batch,w.BatchWeight*{0} BatchWeight,w.Barcode,w.MaterialNo,b.WeighingValue*{0} WeighingValue", RateOfGram));
                    sb.AppendLine(" ,b.Barcode as MaterialBarcode,w.CreateTime from ");
                    sb.AppendLine(" 	(SELECT l.[id] ");
                    sb.AppendLine("       ,l.[WorkOrderNo] ");
                    sb.AppendLine("       ,l.[Batch] ");
                    sb.AppendLine("       ,l.[BatchWeight] ");
                    sb.AppendLine("       ,l.[Barcode] ");
                    sb.AppendLine("       ,l.[CreateTime] ");
                    sb.AppendLine(" 	  ,r2.ChannelNo ");
                    sb.AppendLine(" 	  ,r2.MaterialNo ");
                    sb.AppendLine(" 	  ,r2.WeighingValue ");
                    sb.AppendLine(" 	  ,l.Corp,l.MachineID");
                    sb.AppendLine("   FROM PMS.[dbo].[t_MFG_WorkOrderCompletionBarcode] l ");
                    sb.AppendLine("   left join PMS.[dbo].[t_MFG_WeighingRecord]  r2 ");
                    sb.AppendLine("   on l.WorkOrderNo=r2.WorkOrderNo ");
                    sb.AppendLine("   and l.Batch=r2.Batch ");
                    // Putting IsValid=1 in the join condition, rather than in the WHERE clause,
                    // removes invalid weighing rows without removing the completion barcode
                    // itself.
                    sb.AppendLine("   and r2.Corp = l.Corp and r2.MachineID = l.MachineID and r2.IsValid=1");
                    sb.AppendLine($"   where l.Barcode like '{SqlText(batchBarcode)}%' ");
                    sb.AppendLine($" 	and l.Corp='{Mtd.BU_Code}' and l.MachineID={Mtd.MachineID}");
                    sb.AppendLine("   ) w");
                    sb.AppendLine("   left join PMS.[dbo].[t_MFG_WeighingRecordBarcode] b ");
                    sb.AppendLine("   on w.WorkOrderNo=b.WorkOrderNo ");
                    sb.AppendLine("   and w.Batch=b.Batch ");
                    sb.AppendLine("   and w.ChannelNo=b.ChannelNo ");
                    sb.AppendLine("   and b.IsValid=1");
                    sb.AppendLine("   and b.Corp= w.Corp and b.MachineID=w.MachineID");
                    sb.AppendLine("   order by w.WorkOrderNo,w.MaterialNo,w.Batch ");
                }
                DB db = new DB();
                return db.Query(sb.ToString());
            }
            catch (Exception ex)
            {
                // Unlike the bare throw used in the other methods, throw ex restarts the
                // exception's stack trace at this line.
                throw ex;

            }
        }

        /// <summary>
        /// 原料领取引用记录
        /// </summary>
        /// <param name="MaterialNo"></param>
        /// <returns></returns>
        public DataTable GetStockInRecord(string MaterialNo, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode,t1.CreateTime,t2.ExpirationDate  ");
                    sb.AppendLine(" from t_BAS_BucketStock t1 left join t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    // AppendFormat adds no line break, so the Corp clause appended after it begins
                    // with a space to keep the SQL tokens apart.
                    sb.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'"
                   , FromTime.ToString("yyyy-MM-dd HH:mm:ss"),
                   ToTime.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(MaterialNo));
                }
                else
                {
                    sb.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode,t1.CreateTime,t2.ExpirationDate  ");
                    sb.AppendLine(" from LineInventory.dbo.t_BAS_BucketStock t1 left join LineInventory.dbo.t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    sb.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'"
                  , FromTime.ToString("yyyy-MM-dd HH:mm:ss"),
                  ToTime.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(MaterialNo));
                    // The integrated branch reads from LineInventory and keeps only the current
                    // Corp and MachineID. MachineID is written without quotes.
                    sb.AppendLine($" and t1.Corp='{Mtd.BU_Code}' and t1.MachineID={Mtd.MachineID}");
                }
                DB db = new DB();

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 物料消耗明细统计
        /// [MaterialNo],[MaterialName],[WeighingValue],[WeighTime]
        /// </summary>
        /// <returns></returns>
        public DataTable GetMicroMaterialRecord(DateTime From, DateTime To,int iType,string MaterialNo)
        {
            try
            {
                DB db = new DB();

                // Both dates are cut to midnight, and To moves forward one day. The query uses >=
                // and <, so the whole calendar day of To is included whatever its time of day.
                string dtFrom = From.ToString("yyyy-MM-dd 00:00:00");
                string dtTo = To.AddDays(1).ToString("yyyy-MM-dd 00:00:00");
                string GroupType = "";
                if (iType == 0)
                {
                    // The GroupType text is inserted into the dynamic SQL string. The quotes in
                    // the month and day forms are therefore doubled, so that '' becomes a single
                    // quote when @selectSQL runs.
                    GroupType = " convert(nvarchar(4),year([WeighTime])) ";
                }
                else if (iType == 1)
                {
                    // Months and days are not zero-padded. The result is ordered by this text, so
                    // within one year month 10 sorts before month 2.
                    GroupType = " convert(nvarchar(4),year([WeighTime]))+''-''+convert(nvarchar(2),month([WeighTime])) ";
                }
                else
                {
                    GroupType = " convert(nvarchar(4),year([WeighTime]))+''-''+convert(nvarchar(2),month([WeighTime]))+''-''+convert(nvarchar(2),day([WeighTime])) ";
                }
                //动态列不固定传参
                StringBuilder sb = new StringBuilder();
                // The column lists are capped at 4000 characters and @selectSQL at 4000. With many
                // materials the concatenated text is cut off at that length.
                sb.AppendLine(" DECLARE @ColName varchar(4000) ");
                sb.AppendLine(" DECLARE @ColNames varchar(4000) ");
                sb.AppendLine(" DECLARE @ColNameAdd varchar(4000) ");
                sb.AppendLine(" DECLARE @selectSQL nvarchar(4000) ");
                sb.AppendLine(" DECLARE @dtFrom varchar(20) ");
                sb.AppendLine(" DECLARE @dtTo varchar(20) ");
                // The material filter is stored in nvarchar(50), so a longer search text is cut to
                // its first 50 characters when assigned.
                sb.AppendLine(" DECLARE @MaterialNo nvarchar(50) ");
                sb.AppendLine(" BEGIN ");
                // NOCOUNT suppresses row-count messages, so the final SELECT is what the reader
                // sees. XACT_ABORT rolls back the open transaction if any statement fails at run
                // time.
                sb.AppendLine("     SET NOCOUNT ON; ");
                sb.AppendLine("     SET XACT_ABORT ON; ");
                sb.AppendLine("     SET @ColName='' ");
                sb.AppendLine("     SET @ColNames='' ");
                sb.AppendLine("     SET @ColNameAdd='' ");
                sb.AppendLine("     SET @selectSQL='' ");
                // The values are set once as variables and later passed to sp_executesql as
                // parameters. The dynamic text refers to @MaterialNo, @dtFrom and @dtTo instead of
                // repeating the values.
                sb.AppendLine($" set @dtFrom='{dtFrom}' ");
                sb.AppendLine($" set @dtTo='{dtTo}' ");
                sb.AppendLine($" set @MaterialNo='{SqlText(MaterialNo)}' ");
                sb.AppendLine("     BEGIN TRAN ");

                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine("         BEGIN ");
                    // Each label is the material number, a hyphen and the part name, or the text
                    // NULL when no part matches. For example, A100 with part name X gives A100-X.
                    // These labels become the pivot column names.
                    sb.AppendLine("             select distinct t1.MaterialNo+'-'+ISNULL(t2.PartName,'NULL') AS MaterialNo into #T1 from [AWS_V5].[dbo].[t_MFG_WeighingRecord] t1 left join [AWS_V5].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo  ");
                    sb.AppendLine("             where [MaterialNo] like '%'+ @MaterialNo +'%' and [WeighTime]>=@dtFrom and [WeighTime]<@dtTo ");
                    // With the labels a and b, the three statements build [a],[b], then
                    // ISNULL([a],0) [a],ISNULL([b],0) [b], and then ISNULL([a],0)+ISNULL([b],0),
                    // each still with one trailing separator. The shared ORDER BY keeps the three
                    // lists in the same order.
                    sb.AppendLine("             select @ColName=@ColName+'['+REPLACE(MaterialNo,']',']]')+'],' from #T1 order by [MaterialNo] ");
                    sb.AppendLine("             select @ColNames=@ColNames+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0) '+'['+REPLACE(MaterialNo,']',']]')+']'+',' from #T1 order by [MaterialNo] ");
                    sb.AppendLine("             select @ColNameAdd=@ColNameAdd+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0)'+'+' from #T1 order by [MaterialNo] ");
                    // Dropping #T1 here is needed because a temp table made in this batch would
                    // otherwise remain for the session, and the next run's SELECT INTO on the same
                    // connection would fail.
                    sb.AppendLine("             truncate table #T1 ");
                    sb.AppendLine("             drop table #T1 ");
                    sb.AppendLine("         END ");
                    // This removes the one trailing comma or plus sign. LEN ignores only trailing
                    // spaces, so the count is right because each list ends in a comma or a plus.
                    sb.AppendLine("         if(@ColName<>'') set @ColName=LEFT(@ColName,LEN(@ColName)-1) ");
                    sb.AppendLine("         if(@ColNames<>'') set @ColNames=LEFT(@ColNames,LEN(@ColNames)-1) ");
                    sb.AppendLine("         if(@ColNameAdd<>'') set @ColNameAdd=left(@ColNameAdd,LEN(@ColNameAdd)-1) ");
                    sb.AppendLine("         BEGIN ");
                    // The generated statement selects the period, each material column wrapped in
                    // ISNULL, and the sum of all of them as Total.
                    sb.AppendLine("             set @selectSQL='select ConsumptionTime,'+@ColNames+', '+@ColNameAdd+' Total from   ");
                    sb.AppendLine("             ( ");
                    // The label expression here must match the one used to fill #T1 exactly.
                    // Otherwise the PIVOT IN list names columns that never receive a value.
                    sb.AppendLine($" SELECT {GroupType} as ConsumptionTime,MaterialNo+''-''+ISNULL(PartName,''NULL'') as MaterialNo,sum(cast([WeighingValue]*1000 as float)) as ConsumptionWeight FROM [AWS_V5].[dbo].[t_MFG_WeighingRecord] t1 ");
                    sb.AppendLine("             left join [AWS_V5].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo   ");
                    sb.AppendLine($" where [MaterialNo] like ''%''+@MaterialNo+''%'' and [WeighTime]>=@dtFrom and [WeighTime]<@dtTo group by {GroupType},MaterialNo+''-''+ISNULL(PartName,''NULL'')  ");
                    sb.AppendLine("             ) p ");
                    sb.AppendLine("             Pivot(SUM([ConsumptionWeight]) For [MaterialNo] in ('+@ColName+')) AS pvt ");
                    sb.AppendLine("             order by [ConsumptionTime]' ");
                    sb.AppendLine("         END ");
                    // With no matching materials the IN list would be empty, which is a syntax
                    // error. The statement is then replaced by one that returns only a MaterialNo
                    // column and rows whose id is negative.
                    sb.AppendLine("         if @ColName='' or @ColNameAdd='' ");
                    sb.AppendLine("             BEGIN ");
                    sb.AppendLine("                 set @selectSQL='select MaterialNo from [AWS_V5].[dbo].[t_MFG_WeighingRecord] where [id]<0' ");
                    sb.AppendLine("             END ");
                    // The parameters are declared and passed in this order. Any new parameter must
                    // be added both to the declaration string and to the argument list.
                    sb.AppendLine("         EXEC sp_executesql @selectSQL, N'@MaterialNo nvarchar(50),@dtFrom varchar(20),@dtTo varchar(20)', @MaterialNo, @dtFrom, @dtTo ");
                }
                else {
                    // Corp is set from BU_Code inside quotes and MachineID is set without quotes.
                    // The MachineID text must therefore be a valid int literal, or the batch fails
                    // before any query runs.
                    sb.AppendLine(" DECLARE @Corp varchar(50) ");
                    sb.AppendLine(" DECLARE @MachineID int ");
                    sb.AppendLine($" set @Corp='{Mtd.BU_Code}' ");
                    sb.AppendLine($" set @MachineID={Mtd.MachineID} ");
                    sb.AppendLine("         BEGIN ");
                    sb.AppendLine("             select distinct t1.MaterialNo+'-'+ISNULL(t2.PartName,'NULL') AS MaterialNo into #T1   ");
                    sb.AppendLine("             from [PMS].[dbo].[t_MFG_WeighingRecord] t1 ");
                    // In integrated mode, weighings come from PMS and part names from
                    // LineInventory. Only rows with IsValid=1 for the current Corp and MachineID
                    // are counted, both for the column labels and for the sums.
                    sb.AppendLine("             left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo");
                    sb.AppendLine("             where [MaterialNo] like '%'+ @MaterialNo +'%' and [WeighTime]>=@dtFrom and [WeighTime]<@dtTo ");
                    sb.AppendLine("             and t1.IsValid=1");
                    sb.AppendLine("             and t1.Corp=@Corp and t1.MachineID=@MachineID");
                    sb.AppendLine("             select @ColName=@ColName+'['+REPLACE(MaterialNo,']',']]')+'],' from #T1 order by [MaterialNo] ");
                    sb.AppendLine("             select @ColNames=@ColNames+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0) '+'['+REPLACE(MaterialNo,']',']]')+']'+',' from #T1 order by [MaterialNo] ");
                    sb.AppendLine("             select @ColNameAdd=@ColNameAdd+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0)'+'+' from #T1 order by [MaterialNo] ");
                    sb.AppendLine("             truncate table #T1 ");
                    sb.AppendLine("             drop table #T1 ");
                    sb.AppendLine("         END ");
                    sb.AppendLine("         if(@ColName<>'') set @ColName=LEFT(@ColName,LEN(@ColName)-1) ");
                    sb.AppendLine("         if(@ColNames<>'') set @ColNames=LEFT(@ColNames,LEN(@ColNames)-1) ");
                    sb.AppendLine("         if(@ColNameAdd<>'') set @ColNameAdd=left(@ColNameAdd,LEN(@ColNameAdd)-1) ");
                    sb.AppendLine("         BEGIN ");
                    sb.AppendLine("             set @selectSQL='select ConsumptionTime,'+@ColNames+', '+@ColNameAdd+' Total from   ");
                    sb.AppendLine("             ( ");
                    sb.AppendLine($"           SELECT {GroupType} as ConsumptionTime,MaterialNo+''-''+ISNULL(PartName,''NULL'') as MaterialNo,sum(cast([WeighingValue]*1000 as float)) as ConsumptionWeight  ");
                    sb.AppendLine("             FROM [PMS].[dbo].[t_MFG_WeighingRecord] t1");
                    sb.AppendLine("             left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo   ");
                    sb.AppendLine("             where [MaterialNo] like ''%''+@MaterialNo+''%'' and [WeighTime]>=@dtFrom and [WeighTime]<@dtTo   ");
                    sb.AppendLine("             and t1.IsValid=1");
                    sb.AppendLine("             and t1.Corp=@Corp and t1.MachineID=@MachineID");
                    sb.AppendLine($"             group by {GroupType},MaterialNo+''-''+ISNULL(PartName,''NULL'')");
                    sb.AppendLine("             ) p ");
                    sb.AppendLine("             Pivot(SUM([ConsumptionWeight]) For [MaterialNo] in ('+@ColName+')) AS pvt ");
                    sb.AppendLine("             order by [ConsumptionTime]' ");
                    sb.AppendLine("         END ");
                    sb.AppendLine("         if @ColName='' or @ColNameAdd='' ");
                    sb.AppendLine("             BEGIN ");
                    // The line breaks fall inside the string literal and are part of the dynamic
                    // text. They do not change how SQL Server parses it.
                    sb.AppendLine("                 set @selectSQL='select MaterialNo from [PMS].[dbo].[t_MFG_WeighingRecord] where [id]<0 ");
                    sb.AppendLine("                 and IsValid=1 ");
                    sb.AppendLine("                 and Corp=@Corp and MachineID=@MachineID'");
                    sb.AppendLine("             END ");
                    sb.AppendLine("         EXEC sp_executesql @selectSQL, N'@MaterialNo nvarchar(50),@dtFrom varchar(20),@dtTo varchar(20),@Corp varchar(50),@MachineID int', @MaterialNo, @dtFrom, @dtTo, @Corp, @MachineID ");
                }
                // The whole batch runs inside one transaction, which is committed here after the
                // dynamic query returns its rows.
                sb.AppendLine("     COMMIT TRAN ");
                sb.AppendLine(" END ");

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists empty-bucket scale checks whose EndTime lies strictly between the two bounds.
        /// IsError is N when RealValue is within StandardValue ± Tolerance, ends included: with
        /// Standard 100 and Tolerance 2, 98 and 102 give N while 97.9 and 102.1 give Y.
        /// </summary>
        public DataTable GetScaleCheckRecord(DateTime From, DateTime To)
        {
            try
            {
                DB db = new DB();

                StringBuilder sb = new StringBuilder();
                string DBFrom = From.ToString(DateFormatConst.DBDateTimeFormat);
                string DBTo = To.ToString(DateFormatConst.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    // DENSE_RANK gives checks that share an EndTime the same RecordNo, with no
                    // gaps. Three scales checked at one EndTime are all 1, and the next EndTime is
                    // 2.
                    sb.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [EndTime]) AS RecordNo,[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    sb.AppendLine(string.Format(" FROM [AWS_V5].[dbo].[t_MFG_EmptyBucketCheckScale] where [EndTime]>'{0}' and [EndTime]<'{1}') tb ",DBFrom, DBTo));
                }
                else {
                    sb.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    // The ranking also orders by Corp and MachineID, but the filter keeps only the
                    // current pair, so in practice RecordNo still follows EndTime.
                    sb.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [Corp],[MachineID],[EndTime]) AS RecordNo,[Corp],[MachineID],[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    sb.AppendLine(string.Format(" FROM [PMS].[dbo].[t_MFG_EmptyBucketCheckScale] where [Corp]='{0}' and [MachineID]={1} and [EndTime]>'{2}' and [EndTime]<'{3}') tb ",Mtd.BU_Code,Mtd.MachineID, DBFrom, DBTo));
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 机器定时称重检测记录
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public DataTable GetAutoCheckScaleRecord(DateTime From, DateTime To)
        {
            try
            {
                DB db = new DB();

                StringBuilder sb = new StringBuilder();
                string DBFrom = From.ToString(DateFormatConst.DBDateTimeFormat);
                string DBTo = To.ToString(DateFormatConst.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    sb.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [EndTime]) AS RecordNo,[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    sb.AppendLine(string.Format(" FROM [AWS_V5].[dbo].[t_MFG_AutoCheckScaleRecord] where [EndTime]>'{0}' and [EndTime]<'{1}') tb ", DBFrom, DBTo));
                }
                else
                {
                    sb.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    sb.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [Corp],[MachineID],[EndTime]) AS RecordNo,[Corp],[MachineID],[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    sb.AppendLine(string.Format(" FROM [PMS].[dbo].[t_MFG_AutoCheckScaleRecord] where [Corp]='{0}' and [MachineID]={1} and [EndTime]>'{2}' and [EndTime]<'{3}') tb ",Mtd.BU_Code,Mtd.MachineID, DBFrom, DBTo));
                }

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取打印的条码
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrintBarcode(string WorkOrderNo,DateTime? From, DateTime? To, string FormulaCode)
        {
            try
            {
                DB db = new DB();

                StringBuilder sb = new StringBuilder();
                // Convert.ToDateTime on a null date gives DateTime.MinValue, the year 1, which a
                // SQL Server datetime cannot hold: a missing From or To makes the query fail
                // instead of leaving that end of the range open.
                string DBFrom= Convert.ToDateTime(From).ToString(DateFormatConst.DBDateTimeFormat);
                string DBTo = Convert.ToDateTime(To).ToString(DateFormatConst.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(" select isnull(t1.[Barcode],'') Barcode,isnull(t1.[WorkOrderNo],'') WorkOrderNo,isnull(t1.[Batch],0) Batch,isnull(t2.BatchWeight,0) BatchWeight ");
                    // A null creation time is replaced by a fixed fallback literal, so
                    // WeighingTime is never null in the result.
                    sb.AppendLine(" ,isnull(t1.CreateTime,'2000-1-1') WeighingTime ,isnull(t4.FormulaCode,'') FormulaNo,isnull(t4.FormulaName,'') FormulaName,isnull(t4.ProductNo,'') ProductNo ");
                    sb.AppendLine(" from [AWS_V5].[dbo].[t_MFG_WorkOrderCompletionBarcode] t1 ");
                    sb.AppendLine(" left join ");
                    sb.AppendLine(" ( ");
                    // Sums the valid weighings per work order and batch, times 1000, to one
                    // decimal. For example, 0.5 and 0.25 give 750.0.
                    sb.AppendLine("   select [WorkOrderNo],[Batch],cast(sum(isnull([WeighingValue],0))*1000 as decimal(10,1)) BatchWeight ");
                    sb.AppendLine("   from [AWS_V5].[dbo].[t_MFG_WeighingRecord] ");
                    sb.AppendLine("   where [IsValid]=1 group by [WorkOrderNo],[Batch] ");
                    sb.AppendLine("  ) t2 ");
                    sb.AppendLine("  on t1.WorkOrderNo=t2.WorkOrderNo and t1.Batch=t2.Batch ");
                    sb.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_WorkOrder] t3 ");
                    sb.AppendLine("  on t1.WorkOrderNo=t3.WorkOrderNo ");
                    sb.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_Formula] t4 ");
                    sb.AppendLine("  on t3.FormulaGUID=t4.GUID ");
                    sb.AppendLine(string.Format("  where (t1.[CreateTime] between '{0}' and '{1}')  ",DBFrom,DBTo));
                    sb.AppendLine(string.Format("  and t1.[WorkOrderNo] like '%{0}%' ",SqlText(WorkOrderNo)));
                    sb.AppendLine(string.Format("  and t4.FormulaCode like '%{0}%' ", SqlText(FormulaCode)));
                }
                else {
                    sb.AppendLine(" select isnull(t1.[Barcode],'') Barcode,isnull(t1.[WorkOrderNo],'') WorkOrderNo,isnull(t1.[Batch],0) Batch,isnull(t2.BatchWeight,0) BatchWeight ");
                    sb.AppendLine(" ,isnull(t1.CreateTime,'2000-1-1') WeighingTime ,isnull(t4.FormulaCode,'') FormulaNo,isnull(t4.FormulaName,'') FormulaName,isnull(t4.ProductNo,'') ProductNo ");
                    sb.AppendLine(" from [PMS].[dbo].[t_MFG_WorkOrderCompletionBarcode] t1 ");
                    sb.AppendLine(" left join ");
                    sb.AppendLine(" ( ");
                    sb.AppendLine("   select [WorkOrderNo],[Batch],cast(sum(isnull([WeighingValue],0))*1000 as decimal(10,1)) BatchWeight ");
                    sb.AppendLine("   from [PMS].[dbo].[t_MFG_WeighingRecord] ");
                    sb.AppendLine("   where [IsValid]=1 group by [WorkOrderNo],[Batch] ");
                    sb.AppendLine("  ) t2 ");
                    sb.AppendLine("  on t1.WorkOrderNo=t2.WorkOrderNo and t1.Batch=t2.Batch ");
                    // The integrated branch takes barcodes and weights from PMS but still joins
                    // the work order and formula tables from AWS_V5, and it adds no Corp or
                    // MachineID condition.
                    sb.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_WorkOrder] t3 ");
                    sb.AppendLine("  on t1.WorkOrderNo=t3.WorkOrderNo ");
                    sb.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_Formula] t4 ");
                    sb.AppendLine("  on t3.FormulaGUID=t4.GUID ");
                    sb.AppendLine(string.Format("  where (t1.[CreateTime] between '{0}' and '{1}')  ", DBFrom, DBTo));
                    sb.AppendLine(string.Format("  and t1.[WorkOrderNo] like '%{0}%' ", SqlText(WorkOrderNo)));
                    sb.AppendLine(string.Format("  and t4.FormulaCode like '%{0}%' ", SqlText(FormulaCode)));
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Counts batches and NG batches per formula for weighings in the window. An NG batch is
        /// one with any valid record where IsError is not 0. This method has no IntegratedDbMode
        /// branch and uses unqualified table names.
        /// </summary>
        public DataTable GetProductionStatistics(DateTime From, DateTime To)
        {
            try
            {
                DB db = new DB();
                // From keeps its time of day and uses DateTime.ToString() with the current
                // culture's default format, so the SQL literal depends on that culture. To becomes
                // 23:59:59 on its own day, whatever its time.
                string from = From.ToString();
                string to= To.AddDays(1).Date.AddSeconds(-1).ToString();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select FormulaCode,FormulaName, TotalBatch ,NGBatch,");
                // NGRate is NGBatch*100/TotalBatch rounded to two decimals. For example, 3 NG
                // batches out of 40 gives 7.50. ISNULL turns a null result into 0.
                sb.AppendLine("cast(ISNULL( (Cast(CAST(NGBatch*100 AS FLOAT)/TotalBatch As decimal(16,2))),0 ) as real) as NGRate,");
                // FromTime and ToTime are echoed as date-only text on every row. They are not used
                // for filtering.
                sb.AppendFormat("'{0}' as FromTime,'{1}' as ToTime ", From.ToString("yyyy-MM-dd"), To.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd"));
                sb.AppendLine("from( ");
                sb.AppendLine("select  tt.FormulaCode, tt.FormulaName,SUM(tt.Batch) as TotalBatch ,SUM(tt.NGBatch) as NGBatch ");
                sb.AppendLine("from (select t3.FormulaCode ,t3.FormulaName,COUNT(Batch) as Batch,isnull (t6.NGBatch,0) as NGBatch ");
                // DISTINCT on work order and batch makes a batch with many material weighings
                // count once.
                sb.AppendFormat("from (select distinct WorkOrderNo,Batch from [dbo].[t_MFG_WeighingRecord] where [WeighTime] >='{0}' and [WeighTime]<='{1}' and IsValid=1) t1 ", from, to);
                sb.AppendLine("left join (select WorkOrderNo,count(Batch) as NGBatch from ");
                // NG batches are counted per work order, and the left join on t1 attaches that
                // count to every batch row of the work order.
                sb.AppendFormat("(select distinct WorkOrderNo,Batch from [dbo].[t_MFG_WeighingRecord] where [WeighTime] >='{0}' and [WeighTime]<='{1}' and IsError!=0 and IsValid=1  ) A ", from, to);
                sb.AppendLine("group by WorkOrderNo)  t6 on  t6.WorkOrderNo =  t1.WorkOrderNo ");
                // Batches whose work order has no row here, or no formula, end up in a group with
                // a null FormulaCode and FormulaName.
                sb.AppendLine("left join  t_MFG_WorkOrder t2 on t2.WorkOrderNo = t1.WorkOrderNo ");
                sb.AppendLine("left join t_MFG_Formula t3 on t3.GUID = t2.FormulaGUID ");
                // One row per work order (its NG count taken once). The outer query adds them
                // into one row per formula.
                sb.AppendLine("group by t3.FormulaCode,t3.FormulaName ,t1.WorkOrderNo,t6.NGBatch ");
                sb.AppendLine(") tt group by  FormulaCode,FormulaName)tn ");

                return db.ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }
        
        /// <summary>
        /// Returns the effective shifts with their entries, preceded by a blank placeholder row.
        /// UNION removes duplicate rows. The placeholder has ShiftID 0 and id 0, so it sorts ahead
        /// of any rows with positive ids.
        /// </summary>
        public DataTable GetShiftEntryByDate()
        {
            try
            {
                DB db = new DB(); 
                StringBuilder sb = new StringBuilder();
                
                sb.AppendLine(" select * from ");
                sb.AppendLine(" (");
                sb.AppendLine("	 select '' ShiftGuid,0 ShiftID,'' ShiftNo, 0 id,'' ShiftName,'' StartTime,'' EndTime,0 StartTimeMinutes,0 EndTimeMinutes");
                sb.AppendLine("	 union");
                if (!Mtd.IntegratedDbMode)
                {
                    // ShiftName joins the shift number and entry name with a hyphen, for example
                    // S1-Day. Because of the left join, a shift with no entries gives null entry
                    // columns, and under the default null concatenation rule its ShiftName is null
                    // as well.
                    sb.AppendLine("	 select t2.ShiftGuid,t1.id ShiftID,t1.ShiftNo,t2.id, (t1.ShiftNo + '-' + t2.ShiftName) ShiftName,t2.StartTime,t2.EndTime,t2.StartTimeMinutes,t2.EndTimeMinutes ");
                    sb.AppendLine("	 from t_BAS_Shifts t1");
                    sb.AppendLine("	 left join t_BAS_ShiftsEntry t2");
                    sb.AppendLine("	 on t2.ShiftGuid=t1.[Guid]");
                    sb.AppendLine("	 where t1.IsEffect=1");
                }
                else
                {
                    sb.AppendLine("	 select t2.ShiftGuid,t1.id ShiftID,t1.ShiftNo,t2.id, (t1.ShiftNo + '-' + t2.ShiftName) ShiftName,t2.StartTime,t2.EndTime,t2.StartTimeMinutes,t2.EndTimeMinutes ");
                    sb.AppendLine("	 from t_BAS_Shifts t1");
                    sb.AppendLine("	 left join t_BAS_ShiftsEntry t2");
                    sb.AppendLine("	 on t2.ShiftGuid=t1.[Guid]");
                    sb.AppendLine("	 where t1.IsEffect=1");
                    // Integrated mode additionally keeps only the shifts of the current Corp and
                    // MachineID. The Corp value is quoted and MachineID is written without quotes.
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}",Mtd.BU_Code,Mtd.MachineID));
                }
                sb.AppendLine(" ) a");
                // The result is ordered by shift and then by entry id.
                sb.AppendLine(" order by ShiftID, id");
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
