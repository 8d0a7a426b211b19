/*
 * Plain data for one scale's calibration run: the scale, its target and tolerance, the measured
 * value, and the start and end times.
 */
using System;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 校准/校秤结果
    /// </summary>
    public class CalibratingModel
    {
        public int ScaleNO { get; set; }
        public double ActualValue { get; set; }
        public float SetValue { get; set; }
        public float Tolerance { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
