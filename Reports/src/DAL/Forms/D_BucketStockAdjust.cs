/*
 * Reads bucket stock adjustments made within an inclusive time range, returned in no particular
 * order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Reports.dbHelper;

namespace Reports.DAL.Forms
{
    public class D_BucketStockAdjust
    {
        /// <summary>
        /// 获取调整记录（同 Materials 的查询；Qty 为带符号的克数）
        /// </summary>
        public DataTable GetAdjustmentRecord(DateTime dtFrom, DateTime dtTo)
        {
            // AdjustFlag gives the sign: Qty 2.5 with AdjustFlag -1 yields -2500.
            return new DB().ExecuteDataTable("select MaterialNo,BucketNo,Qty*AdjustFlag*1000 Qty,AdjustTime from t_BAS_BucketStockAdjustment where AdjustTime>=@dtFrom and AdjustTime<=@dtTo",
                CommandType.Text, new SqlParameter("@dtFrom", dtFrom), new SqlParameter("@dtTo", dtTo));
        }
    }
}
