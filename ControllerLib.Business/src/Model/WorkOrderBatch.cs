/*
 * Describes the order now in production: its identifiers and formula, the batch counters, the jump
 * flag and its formula lines as FormulaModel rows.
 */
using System.Collections.Generic;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 当前生产工单
    /// </summary>
    public class WorkOrderBatch
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public string BU_Code { get; set; }
        public int FinishBatch { get; set; }
        public int Batch { get; set; }
        public int CurrentBatch { get; set; }
        public int StartBatch { get; set; }
        public bool IsJump { get; set; }
        public List<FormulaModel> FormulaModels { get; set; }

        /// <summary>
        /// 清除工单（FinishBatch 归 0）
        /// </summary>
        public void Dispose()
        {
            // Every field becomes an empty string, zero or false. FormulaModels gets a new empty
            // list rather than null, so it can be enumerated at once. The previous list object is
            // not cleared, so holders of it still see the old rows.
            WorkOrderNo = "";
            FormulaNo = "";
            FormulaName = "";
            BU_Code = "";
            FinishBatch = 0;
            Batch = 0;
            CurrentBatch = 0;
            StartBatch = 0;
            IsJump = false;
            FormulaModels = new List<FormulaModel>();
        }
    }
}
