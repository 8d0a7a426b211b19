/*
 * Display row for the schedule grid. Every field, including state and batch, is a string, so any
 * number formatting happens before it is filled.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 批次排程（界面显示一行）
    /// </summary>
    public class ScheduleModel
    {
        public string SerialNo { get; set; }
        public string OrderState { get; set; }
        public string FormulaNo { get; set; }
        public string WorkOrderNo { get; set; }
        public string Batch { get; set; }
    }
}
