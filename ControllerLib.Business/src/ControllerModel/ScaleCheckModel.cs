/*
 * Values are kept as text. AddScaleCheckDataToDB parses ScaleNo as int and the rest as decimal, so
 * one unparsable value throws before any row is written.
 */
using System;

namespace ControllerModel
{
    /// <summary>
    /// 空桶校秤记录
    /// </summary>
    public class ScaleCheckModel
    {
        public string BU_Code { get; set; }
        public int MachineID { get; set; }
        public string ScaleNo { get; set; }
        public string StandardValue { get; set; }
        public string RealValue { get; set; }
        public string Tolerance { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
