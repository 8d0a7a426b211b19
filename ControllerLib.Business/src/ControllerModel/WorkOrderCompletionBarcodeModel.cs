/*
 * AddWeighingRecord writes CurrentBatch as the barcode row's Batch and sums the WeighingValue of
 * ListWeighingRecordModels into BatchWeight, so that list must not be null. Batch and FinishBatch
 * are not stored there.
 */
using System.Collections.Generic;

namespace ControllerModel
{
    /// <summary>
    /// 工单批次收尾（条码及各料斗计量记录），打印时序列化为JSON
    /// </summary>
    public class WorkOrderCompletionBarcodeModel
    {
        public List<WeighingRecordModel> ListWeighingRecordModels { get; set; }
        public string FormulaNo { get; set; }
        public string WorkOrderNo { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// 计划批次
        /// </summary>
        public int Batch { get; set; }
        public int FinishBatch { get; set; }
        /// <summary>
        /// 本批次号
        /// </summary>
        public int CurrentBatch { get; set; }
    }
}
