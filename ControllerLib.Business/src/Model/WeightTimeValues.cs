/*
 * One sample of a tank during a batch: group, order, batch and tank, speed-stage GUID, frequency,
 * current weight, time since the previous sample and since batch start, target, control note, run
 * flag and slope. Plain data; nothing here computes the times or the slope.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 料斗采样值（100ms 一笔）
    /// </summary>
    public class WeightTimeValues
    {
        public string Group { get; set; }
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        public int TankNo { get; set; }
        public string SpeedGUID { get; set; }
        public int Frequency { get; set; }
        public double RealTimeValue { get; set; }
        public double IntervalSecond { get; set; }
        public double BatchSecond { get; set; }
        public int Speed { get; set; }
        public double SetValue { get; set; }
        public string ControlComment { get; set; }
        public bool IsRun { get; set; }
        public double Slope { get; set; }
    }
}
