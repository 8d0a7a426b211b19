/*
 * Holds a scale frame's attributes and raises change notifications. The four alarm flags and
 * Frequency go through Set, so PropertyChanged fires only when the value really differs.
 * StationParameter keeps one instance for read values and one for written values and turns these
 * notifications into its own events. WriteFlag is a plain property and never raises
 * PropertyChanged.
 */
using System.ComponentModel;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 称架属性（读取值/写入值各一份）
    /// </summary>
    public class StationAttributeModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private bool _ReweighingOverproof;
        private int _Frequency;
        private bool _MotorOverload;
        private bool _ScaleAbnormal;
        private bool _FrequencyCommunicationAnomaly;

        /// <summary>
        /// Equals compares boxed values, so assigning Frequency 50 twice notifies only once. The
        /// field is written before the event, so handlers that read the property see the new value.
        /// </summary>
        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// 复核超标
        /// </summary>
        public bool ReweighingOverproof { get { return _ReweighingOverproof; } set { Set(ref _ReweighingOverproof, value, nameof(ReweighingOverproof)); } }
        /// <summary>
        /// 频率（Hz）
        /// </summary>
        public int Frequency { get { return _Frequency; } set { Set(ref _Frequency, value, nameof(Frequency)); } }
        /// <summary>
        /// 变频器写入旗标
        /// </summary>
        public bool WriteFlag { get; set; }
        /// <summary>
        /// 电机过载
        /// </summary>
        public bool MotorOverload { get { return _MotorOverload; } set { Set(ref _MotorOverload, value, nameof(MotorOverload)); } }
        /// <summary>
        /// 称量异常
        /// </summary>
        public bool ScaleAbnormal { get { return _ScaleAbnormal; } set { Set(ref _ScaleAbnormal, value, nameof(ScaleAbnormal)); } }
        /// <summary>
        /// 变频器通讯异常
        /// </summary>
        public bool FrequencyCommunicationAnomaly { get { return _FrequencyCommunicationAnomaly; } set { Set(ref _FrequencyCommunicationAnomaly, value, nameof(FrequencyCommunicationAnomaly)); } }
    }
}
