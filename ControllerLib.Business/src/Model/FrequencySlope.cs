/*
 * Data for one point of a tank's frequency-to-slope curve within a given work order and batch,
 * with speed, run flag, percent, time and an anomaly mark; it contains no logic.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 频率-斜率（下料速度）曲线点
    /// </summary>
    public class FrequencySlope
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        public int TankNo { get; set; }
        public int Frequency { get; set; }
        public int Speed { get; set; }
        public bool IsRun { get; set; }
        public double Percent { get; set; }
        public double Slope { get; set; }
        public int Time { get; set; }
        public bool Anomaly { get; set; }
    }
}
