/*
 * Plain row holder. When filled through ConvertHelper, each property takes the column of the same
 * name, ignoring case; a long DenseRank takes a bigint column as is, and other type differences go
 * through Convert.ChangeType.
 */
namespace ControllerModel
{
    /// <summary>
    /// 可生产工单的配方明细行（WorkOrder.GetWorkOrder 的列）
    /// </summary>
    public class FormulaDetailModel
    {
        public string WorkOrderNo { get; set; }
        public string ProductNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public int Batch { get; set; }
        public bool IsJump { get; set; }
        public long DenseRank { get; set; }
        public int CurrentBatch { get; set; }
        public string BU_Code { get; set; }
        public string ChannelNo { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialName { get; set; }
        public decimal SetValue { get; set; }
        public decimal Tolerance { get; set; }
        public decimal Drop { get; set; }
    }
}
