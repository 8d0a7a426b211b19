/*
 * Plain record. WeighingRecord.AddAutoCheckScaleRecord stores SetValue, CalibrateRealValue and
 * Tolerance as decimal, IsCalibrate as 1 or 0, and BU_Code in the Corp column.
 */
using System;

namespace ControllerModel
{
    /// <summary>
    /// 自动校准记录
    /// </summary>
    public class AutoCalibrateScaleModel
    {
        public string BU_Code { get; set; }
        public int MachineID { get; set; }
        public int ScaleNo { get; set; }
        public float SetValue { get; set; }
        public double CalibrateRealValue { get; set; }
        public float Tolerance { get; set; }
        public DateTime CalibrateStartTime { get; set; }
        public DateTime CalibrateEndTime { get; set; }
        public int CalibrateType { get; set; }
        public bool IsCalibrate { get; set; }
    }
}
