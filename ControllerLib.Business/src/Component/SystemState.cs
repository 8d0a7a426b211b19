/*
 * Holds the machine-wide settings and status flags that the controller shares and views bind to.
 * Every property setter stores the value and then raises PropertyChanged even when the value is
 * unchanged, so bound views refresh on each write. CurrentStep and Scram also raise ValueChange
 * with the new value, but only when it really differs, so subscribers see transitions rather than
 * repeated writes. StationsAction reads CurrentStep to decide whether a step may start or keep
 * waiting, and reads Zero as the empty-scale threshold.
 */
using Common;
using ControllerLib.Business.Model.CommonEnum;
using System;
using System.ComponentModel;
using System.Windows;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 系统状态
    /// </summary>
    public class SystemState : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Raised by every setter on each assignment, whether the value changed or not.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the handler once through ?., so nothing happens with no subscribers. The event
        /// fires on whichever thread performs the assignment.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Change notification carrying the new value boxed as object; only the CurrentStep and
        /// Scram setters raise it.
        /// </summary>
        public delegate void ValueChangeEventArgs(string propertyName, object Value);
        public event ValueChangeEventArgs ValueChange;

        #region 公共属性
        /// <summary>
        /// A WPF Visibility value that starts Collapsed.
        /// </summary>
        private Visibility _FactoryDog = Visibility.Collapsed;
        /// <summary>
        /// 工厂加密锁状态true显示false影藏
        /// </summary>
        public Visibility FactoryDog
        {
            get { return _FactoryDog; }
            set
            {
                if (_FactoryDog != value)
                {
                    _FactoryDog = value;
                }
                OnPropertyChanged("FactoryDog");
            }
        }
        #endregion


        /// <summary>
        /// Starts at Default, which StationsAction runs as a step that does nothing.
        /// </summary>
        private ActionSteps _CurrentStep = ActionSteps.Default;
        /// <summary>
        /// 系统当前步骤
        /// </summary>
        public ActionSteps CurrentStep
        {
            get { return _CurrentStep; }
            set
            {
                // Only a real change updates the field and raises ValueChange. Example: assigning
                // ScaleUp twice from Default raises ValueChange once and PropertyChanged twice.
                if (_CurrentStep != value)
                {
                    _CurrentStep = value;
                    // Raised before PropertyChanged. Changing the step is what makes
                    // StationsAction wait loops for the old step return on their next poll.
                    ValueChange?.Invoke(nameof(CurrentStep), value);
                }
                OnPropertyChanged(nameof(CurrentStep));
            }
        }

        /// <summary>
        /// 校验秤位
        /// </summary>
        private int _CalibratingScaleNO = 0;

        /// <summary>
        /// 校验秤位
        /// </summary>
        public int CalibratingScaleNO
        {
            get { return _CalibratingScaleNO; }
            set
            {
                if (_CalibratingScaleNO != value)
                {
                    _CalibratingScaleNO = value;
                }
                OnPropertyChanged(nameof(CalibratingScaleNO));
            }
        }
        /// <summary>
        /// 校验中
        /// </summary>
        private bool _CalibratingScale = false;

        /// <summary>
        /// 校验中
        /// </summary>
        public bool CalibratingScale
        {
            get { return _CalibratingScale; }
            set
            {
                if (_CalibratingScale != value)
                {
                    _CalibratingScale = value;
                }
                OnPropertyChanged(nameof(CalibratingScale));
            }
        }
        /// <summary>
        /// Calibration values are float, while the automatic-run limits below are double.
        /// </summary>
        private float _CalibratingValue = 0;

        /// <summary>
        /// 校验值
        /// </summary>
        public float CalibratingValue
        {
            get { return _CalibratingValue; }
            set
            {
                if (_CalibratingValue != value)
                {
                    _CalibratingValue = value;
                }
                OnPropertyChanged(nameof(CalibratingValue));
            }
        }
        /// <summary>
        /// Writing this field directly, which its public access allows, raises no PropertyChanged;
        /// only the Tolerance setter notifies.
        /// </summary>
        public float _Tolerance = 0;

        /// <summary>
        /// 校验值公差
        /// </summary>
        public float Tolerance
        {
            get { return _Tolerance; }
            set
            {
                if (_Tolerance != value)
                {
                    _Tolerance = value;
                }
                OnPropertyChanged(nameof(Tolerance));
            }
        }
        /// <summary>
        /// 校验开始时间
        /// </summary>
        private DateTime _CalibratingStartTime = DateTime.Now;

        /// <summary>
        /// 校验开始时间
        /// </summary>
        public DateTime CalibratingStartTime
        {
            // Defaults to the moment this instance was constructed until a value is assigned.
            get { return _CalibratingStartTime; }
            set
            {
                if (_CalibratingStartTime != value)
                {
                    _CalibratingStartTime = value;
                }
                OnPropertyChanged(nameof(CalibratingStartTime));
            }
        }
        /// <summary>
        /// 手动称位
        /// </summary>
        private int _ManualScaleNO = 0;
        /// <summary>
        /// 手动称位
        /// </summary>
        public int ManualScaleNO
        {
            get { return _ManualScaleNO; }
            set
            {
                if (_ManualScaleNO != value)
                {
                    _ManualScaleNO = value;
                }
                OnPropertyChanged(nameof(ManualScaleNO));
            }
        }
        /// <summary>
        /// 外部按钮
        /// </summary>
        private bool _Running = false;

        /// <summary>
        /// 外部按钮状态
        /// </summary>
        public bool Running
        {
            get { return _Running; }
            set
            {
                if (_Running != value)
                {
                    _Running = value;
                }
                OnPropertyChanged(nameof(Running));
            }
        }


        /// <summary>
        /// 暂停
        /// </summary>
        private bool _Pause = false;
        /// <summary>
        /// 暂停状态
        /// </summary>
        public bool Pause
        {
            get { return _Pause; }
            set
            {
                if (_Pause != value)
                {
                    _Pause = value;
                }
                OnPropertyChanged(nameof(Pause));
            }
        }

        /// <summary>
        /// 急停状态
        /// </summary>
        private bool _Scram = false;

        /// <summary>
        /// 急停状态
        /// </summary>
        public bool Scram
        {
            get { return _Scram; }
            set
            {
                if (_Scram != value)
                {
                    _Scram = value;
                    // As with CurrentStep, only a real change raises ValueChange, here with the
                    // bool boxed.
                    ValueChange?.Invoke(nameof(Scram), value);
                }
                OnPropertyChanged(nameof(Scram));
            }
        }
        /// <summary>
        /// 切换工单
        /// </summary>
        private string _FormUpdateBatch = "-1";

        /// <summary>
        /// 切换工单
        /// </summary>
        public string FormUpdateBatch
        {
            // Defaults to the string "-1" rather than an empty string.
            get { return _FormUpdateBatch; }
            set
            {
                if (_FormUpdateBatch != value)
                {
                    _FormUpdateBatch = value;
                }
                OnPropertyChanged(nameof(FormUpdateBatch));
            }
        }

        /// <summary>
        /// 空运行
        /// </summary>
        private bool _EmptyRun = false;

        /// <summary>
        /// 空运行
        /// </summary>
        public bool EmptyRun
        {
            get { return _EmptyRun; }
            set
            {
                if (_EmptyRun != value)
                {
                    _EmptyRun = value;
                }
                OnPropertyChanged(nameof(EmptyRun));
            }
        }
        /// <summary>
        /// 程序设置的AM启用状态
        /// </summary>
        private bool _AM = false;

        /// <summary>
        /// 程序设置的AM启用状态
        /// </summary>
        public bool AM
        {
            get { return _AM; }
            set
            {
                if (_AM != value)
                {
                    _AM = value;
                }
                OnPropertyChanged(nameof(AM));
            }
        }

        /// <summary>
        /// 系统复位完成
        /// </summary>
        private bool _ResetComplete = true;
        /// <summary>
        /// 系统复位完成
        /// </summary>
        public bool ResetComplete
        {
            // Starts true, while the other status flags here start false.
            get { return _ResetComplete; }
            set
            {
                if (_ResetComplete != value)
                {
                    _ResetComplete = value;
                }
                OnPropertyChanged(nameof(ResetComplete));
            }
        }

        /// <summary>
        /// PLC出错报警
        /// </summary>
        private bool _Error = false;
        /// <summary>
        /// PLC出错报警
        /// </summary>
        public bool Error
        {
            get { return _Error; }
            set
            {
                if (_Error != value)
                {
                    _Error = value;
                }
                OnPropertyChanged(nameof(Error));
            }
        }

        #region 自动运行参数属性
        /// <summary>
        /// 料桶检测上限
        /// </summary>
        private double _BucketCeiling;

        /// <summary>
        /// 料桶检测上限
        /// </summary>
        public double BucketCeiling
        {
            // Nothing keeps BucketCeiling above BucketFloor; both start at 0.
            get { return _BucketCeiling; }
            set
            {
                if (_BucketCeiling != value)
                {
                    _BucketCeiling = value;
                }
                OnPropertyChanged(nameof(BucketCeiling));
            }
        }
        /// <summary>
        /// 料桶检测下限
        /// </summary>
        private double _BucketFloor;
        /// <summary>
        /// 料桶检测下限
        /// </summary>
        public double BucketFloor
        {
            get { return _BucketFloor; }
            set
            {
                if (_BucketFloor != value)
                {
                    _BucketFloor = value;
                }
                OnPropertyChanged(nameof(BucketFloor));
            }
        }
        /// <summary>
        /// 空称位重量
        /// </summary>
        private double _Zero;
        /// <summary>
        /// 空称位重量
        /// </summary>
        public double Zero
        {
            // Threshold for the Testing_01_Zero step: the first station counts as empty once its
            // weight is at or below this. At the default of 0, any positive reading keeps that
            // step waiting.
            get { return _Zero; }
            set
            {
                if (_Zero != value)
                {
                    _Zero = value;
                }
                OnPropertyChanged(nameof(Zero));
            }
        }


        /// <summary>
        ///  称位上限值
        /// </summary>
        private double _ScaleToleranceCeiling;

        /// <summary>
        /// 称位上限值
        /// </summary>
        public double ScaleToleranceCeiling
        {
            // No check keeps the upper tolerance above ScaleToleranceFloor; both start at 0.
            get { return _ScaleToleranceCeiling; }
            set
            {
                if (_ScaleToleranceCeiling != value)
                {
                    _ScaleToleranceCeiling = value;
                }
                OnPropertyChanged(nameof(ScaleToleranceCeiling));
            }
        }
        /// <summary>
        /// 称位下限值
        /// </summary>
        private double _ScaleToleranceFloor;

        /// <summary>
        /// 称位下限值
        /// </summary>
        public double ScaleToleranceFloor
        {
            get { return _ScaleToleranceFloor; }
            set
            {
                if (_ScaleToleranceFloor != value)
                {
                    _ScaleToleranceFloor = value;
                }
                OnPropertyChanged(nameof(ScaleToleranceFloor));
            }
        }

        /// <summary>
        /// 重量稳定时间
        /// </summary>
        private double _MeteringStabilityTime;
        /// <summary>
        /// 重量稳定时间
        /// </summary>
        public double MeteringStabilityTime
        {
            // Stored as a plain double; the setter applies no unit or range check.
            get { return _MeteringStabilityTime; }
            set
            {
                if (_MeteringStabilityTime != value)
                {
                    _MeteringStabilityTime = value;
                }
                OnPropertyChanged(nameof(MeteringStabilityTime));
            }
        }


        #endregion
        /// <summary>
        /// Releases nothing, and subscribers to PropertyChanged and ValueChange stay attached after
        /// a call.
        /// </summary>
        public void Dispose()
        {
      

        }
    }
}
