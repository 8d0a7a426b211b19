/*
 * Reads and updates the work order table: it picks the next order to produce with all its formula
 * lines, lists the schedule, changes an order's planned batches and marks an order as jumping the
 * queue. Every method runs one SQL statement on the single DB instance built by the constructor,
 * with values passed as SqlParameters. UpdateJumpState sets the jump flag without any check of its
 * own, while CanJumpOrderQueue and GetJumpWorkOrderNo report whether an unstarted jump order
 * already exists.
 */
using dbHelper;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace ControllerDAL
{
    /// <summary>
    /// 工单：OrderState 0 待生产，1 中断（剩余批次可再生产），2 生产中，3 完成
    /// </summary>
    public class WorkOrder
    {
        private readonly DB db;
        public WorkOrder()
        {
            db = new DB();
        }
        public WorkOrder(string connectionString)
        {
            db = new DB(connectionString);
        }

        /// <summary>
        /// 下一个可生产工单（插单优先，其次中断的，再按建立顺序）的配方明细，CurrentBatch = 已完成批次 + 1
        /// </summary>
        public DataSet GetWorkOrder()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select * from (select w.WorkOrderNo,w.ProductNo,f.FormulaCode FormulaNo,f.FormulaName,w.BatchNum Batch,w.IsJump,");
            // Ranks jump orders first, then the higher OrderState (interrupted 1 before waiting
            // 0), then the lower id. All detail rows of one order share a rank, so DenseRank=1
            // keeps every formula line of exactly one order. Example: waiting order id 5 and
            // interrupted order id 9, neither jumped, give order 9 rank 1.
            sb.AppendLine(" DENSE_RANK() OVER (ORDER BY w.IsJump desc,w.OrderState desc,w.id) DenseRank,");
            // The next batch comes from the highest completed batch barcode, so an order with no
            // barcode rows starts at batch 1.
            sb.AppendLine(" isnull(c.DoneBatch,0)+1 CurrentBatch,w.BU_Code,d.ChannelNo,d.MaterialNo,p.PartName MaterialName,d.SetValue,d.Tolerance,d.[Drop]");
            sb.AppendLine(" from t_MFG_WorkOrder w");
            sb.AppendLine(" inner join t_MFG_Formula f on f.GUID=w.FormulaGUID");
            sb.AppendLine(" inner join t_MFG_FormulaDetail d on d.FormulaGUID=f.GUID");
            sb.AppendLine(" left join t_BAS_Parts p on p.PartNo=d.MaterialNo");
            sb.AppendLine(" left join (select WorkOrderNo,max(Batch) DoneBatch from t_MFG_WorkOrderCompletionBarcode group by WorkOrderNo) c on c.WorkOrderNo=w.WorkOrderNo");
            // Keeps only waiting or interrupted orders that still have batches left. An order with
            // BatchNum 5 and DoneBatch 5 is dropped, and if no order qualifies the result table is
            // empty.
            sb.AppendLine(" where w.OrderState<2 and w.BatchNum>isnull(c.DoneBatch,0)) t");
            // One row per formula detail line of the chosen order, sorted by channel.
            sb.AppendLine(" where DenseRank=1 order by ChannelNo");
            return db.Query(sb.ToString());
        }

        /// <summary>
        /// 排程：状态不大于 OrderState 的工单，生产中的在前，最多 Top 笔
        /// </summary>
        public DataTable GetWorkOrderList(int OrderState, int Top)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select w.OrderState,f.FormulaName,f.FormulaCode,w.WorkOrderNo,w.BatchNum from t_MFG_WorkOrder w");
            sb.AppendLine(" left join t_MFG_Formula f on f.GUID=w.FormulaGUID");
            sb.AppendLine(" where w.OrderState<=@OrderState");
            // Running orders (state 2) come first, and the rest follow in the same priority as
            // GetWorkOrder.
            sb.AppendLine(" order by case when w.OrderState=2 then 0 else 1 end,w.IsJump desc,w.OrderState desc,w.id");
            DataTable dt = db.Query(sb.ToString(), new SqlParameter("@OrderState", OrderState)).Tables[0];
            // All matching rows are fetched and trimmed in memory. With 10 rows and Top 3, the row
            // at index 3 is removed seven times, leaving the first three; Top 0 leaves an empty
            // table.
            while (dt.Rows.Count > Top)
            {
                dt.Rows.RemoveAt(Top);
            }
            return dt;
        }

        /// <summary>
        /// 修改工单计划批次
        /// </summary>
        public void UpdateWorkOrder(string WorkOrder, int Batch)
        {
            // Only the planned count changes. If it is set at or below the batches already
            // completed, GetWorkOrder stops returning the order.
            db.ExecuteNonQuery("update t_MFG_WorkOrder set BatchNum=@Batch where WorkOrderNo=@WorkOrderNo",
                new SqlParameter("@Batch", Batch), new SqlParameter("@WorkOrderNo", WorkOrder));
        }

        /// <summary>
        /// 插单：WorkOrderNo 插到 jWorkOrderNo 之前（排到待生产工单最前）
        /// </summary>
        public void UpdateJumpState(string WorkOrderNo, string jWorkOrderNo)
        {
            // A null jWorkOrderNo is stored as an empty string; OrderState is not touched.
            db.ExecuteNonQuery("update t_MFG_WorkOrder set IsJump=1,JumpWorkOrderNo=@jWorkOrderNo where WorkOrderNo=@WorkOrderNo",
                new SqlParameter("@jWorkOrderNo", jWorkOrderNo ?? ""), new SqlParameter("@WorkOrderNo", WorkOrderNo));
        }

        /// <summary>
        /// 尚未生产的插单工单号，没有时为空字符串
        /// </summary>
        public string GetJumpWorkOrderNo()
        {
            // When several unstarted jump orders exist, the one with the lowest id is returned.
            DataTable dt = db.Query("select WorkOrderNo from t_MFG_WorkOrder where IsJump=1 and OrderState<2 order by id").Tables[0];
            return dt.Rows.Count > 0 ? dt.Rows[0]["WorkOrderNo"].ToString() : "";
        }

        /// <summary>
        /// 没有尚未生产的插单时才可插单
        /// </summary>
        public bool CanJumpOrderQueue()
        {
            // True only when the count of jump orders in state 0 or 1 is zero; the scalar is
            // converted with Convert.ToInt32.
            return System.Convert.ToInt32(db.ExecuteScalar("select count(*) from t_MFG_WorkOrder where IsJump=1 and OrderState<2")) == 0;
        }
    }
}
