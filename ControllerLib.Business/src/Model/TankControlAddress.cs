/*
 * Holds one tank's control flags and timing and frequency parameters; TankControl uses one copy
 * for read values and one for write values. Every property is a plain auto-property except the two
 * alarm flags, whose setters raise AlarmChange only when the value flips. No value is validated or
 * tied to another here.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 料斗控制点位值（读取值/写入值各一份）
    /// </summary>
    public class TankControlAddress
    {
        public delegate void AlarmChangeEventArgs(int AttributeIndex, bool Value);
        /// <summary>
        /// 报警属性改变（1 超时，2 超差）
        /// </summary>
        public event AlarmChangeEventArgs AlarmChange;
        private bool _AlarmTimeOut;
        private bool _AlarmOverproof;

        public bool Run { get; set; }
        public bool LowSpeed { get; set; }
        public bool SmallRun { get; set; }
        public bool Leakproof { get; set; }
        public bool InchRun { get; set; }
        public bool Vibrate { get; set; }
        public bool FrequencyInchRun { get; set; }
        public bool AlarmTimeOut
        {
            get { return _AlarmTimeOut; }
            // The field is updated before the event. false to true gives AlarmChange(1, true), a
            // later true to false gives AlarmChange(1, false), and setting true again while
            // already true raises nothing.
            set { if (_AlarmTimeOut != value) { _AlarmTimeOut = value; AlarmChange?.Invoke(1, value); } }
        }
        public bool AlarmOverproof
        {
            get { return _AlarmOverproof; }
            // Same pattern, reported with index 2.
            set { if (_AlarmOverproof != value) { _AlarmOverproof = value; AlarmChange?.Invoke(2, value); } }
        }
        public bool Speed3Zero { get; set; }
        public bool Speed3Continue { get; set; }
        public bool FrequencyInchEnable { get; set; }
        public bool FeedMode { get; set; }
        public bool VibrateEnable { get; set; }
        public double VibrateON { get; set; }
        public double VibrateOFF { get; set; }
        public double InchON { get; set; }
        public double InchOFF { get; set; }
        public double FrequencyON { get; set; }
        public double FrequencyOFF { get; set; }
        public double MeasuringTimeOut { get; set; }
        public double FrequencyInchOnSpeed3 { get; set; }
        public double Duration { get; set; }
        public double FrequencyInchStartTime { get; set; }
        public double TimeInertia { get; set; }
        public double TimeSpeed3 { get; set; }
        public double TimeInch { get; set; }
        public double Speed3FixedValue { get; set; }
        public double TimeOut { get; set; }
    }
}
