/*
 * Holds three bindable alarm flags for a station's scale: reweigh overproof, motor overload and
 * scale abnormal. Each raises PropertyChanged under its own name when it is set.
 */
using ControllerLib.Business.Model.CommonEnum;
using System.ComponentModel;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 定站秤体超标警报
    /// </summary>
    public class StationAlarm : INotifyPropertyChanged
    {
        /// <summary>
        /// 绑定改变
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All three backing fields start false, so no alarm shows until a property is set.
        /// </summary>
        public bool _ReweighingOverproof = false;
        public bool _MotorOverload = false;
        public bool _ScaleAbnormal = false;

        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 复核超标
        /// </summary>
        public bool ReweighingOverproof
        {
            get
            {
                return _ReweighingOverproof;
            }
            set
            {
                if (_ReweighingOverproof != value)
                {
                    _ReweighingOverproof = value;
                }
                // The change is raised on every assignment, even when the value is unchanged, so
                // writing the same flag again still notifies listeners. The other two properties
                // behave the same way.
                OnPropertyChanged("ReweighingOverproof");
            }
        }

        /// <summary>
        /// 电机过载
        /// </summary>
        public bool MotorOverload
        {
            get
            {
                return _MotorOverload;
            }
            set
            {
                if (_MotorOverload != value)
                {
                    _MotorOverload = value;
                }
                OnPropertyChanged("MotorOverload");
            }
        }
        /// <summary>
        /// 秤体异常
        /// </summary>
        public bool ScaleAbnormal
        {
            get
            {
                return _ScaleAbnormal;
            }
            set
            {
                if (_ScaleAbnormal != value)
                {
                    _ScaleAbnormal = value;
                }
                OnPropertyChanged("ScaleAbnormal");
            }
        }
    }
}
