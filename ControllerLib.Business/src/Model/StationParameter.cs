/*
 * Holds the runtime state of one scale frame: gross and tare weight, target, drop, tolerance,
 * frequency and the work order it serves, plus the Redis device points whose ClientHandle equals
 * the frame number. Events are raised from setters. SetValue and Frequency fire only when their
 * value differs. Read-side alarm flags surface as AlarmValueChange with a 1-based index, and a
 * changed write-side frequency surfaces as FrequencyFlagChange. Handlers run synchronously on
 * whichever thread assigns the property.
 */
using RedisService.DeviceItem;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 称架参数：重量、设定、频率及本称架的点位（SetStation 组中 ClientHandle = 称架号的点位）
    /// </summary>
    public class StationParameter
    {
        public delegate void SetValueChangeEventArgs();
        public delegate void FrequencyChangeEventArgs();
        public delegate void AlarmValueChangeEventArgs(int Number, int AttributeIndex, bool Value);
        public delegate void FrequencyFlagChangeEventArgs(int Number, int Frequency, bool isWrite);
        /// <summary>
        /// 设定值改变
        /// </summary>
        public event SetValueChangeEventArgs SetValueChange;
        /// <summary>
        /// 读取的实际频率改变
        /// </summary>
        public event FrequencyChangeEventArgs FrequencyChange;
        /// <summary>
        /// 称架报警属性改变（1 复核超标，2 电机过载，3 称量异常，4 变频器通讯异常）
        /// </summary>
        public event AlarmValueChangeEventArgs AlarmValueChange;
        /// <summary>
        /// 写入频率改变
        /// </summary>
        public event FrequencyFlagChangeEventArgs FrequencyFlagChange;

        /// <summary>
        /// The array order fixes the index passed to AlarmValueChange: position 0 becomes index 1,
        /// matching the numbering in the event comment. Reordering it changes the numbers
        /// subscribers receive.
        /// </summary>
        private static readonly string[] AlarmAttributes = { nameof(StationAttributeModel.ReweighingOverproof), nameof(StationAttributeModel.MotorOverload), nameof(StationAttributeModel.ScaleAbnormal), nameof(StationAttributeModel.FrequencyCommunicationAnomaly) };
        private double _SetValue;
        private int _Frequency;

        public StationParameter(int Number, List<Group> setStationGroups)
        {
            this.Number = Number;
            // Flattens every SetStation group and keeps the points for this frame only. Frame 3
            // gets every device with ClientHandle 3 from any group, or an empty list if none
            // match. setStationGroups must not be null.
            Devices = setStationGroups.SelectMany(g => g.Devices).Where(d => d.ClientHandle == Number).ToList();
            ReadStationAttribute = new StationAttributeModel();
            WriteStationAttribute = new StationAttributeModel();
            // Both handlers are attached once for the life of the object and are never detached.
            ReadStationAttribute.PropertyChanged += ReadStationAttribute_PropertyChanged;
            WriteStationAttribute.PropertyChanged += WriteStationAttribute_PropertyChanged;
        }

        private void ReadStationAttribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Frequency and any other non-alarm property give -1 and are ignored, so only the four
            // alarm flags reach AlarmValueChange.
            int index = System.Array.IndexOf(AlarmAttributes, e.PropertyName);
            if (index >= 0)
            {
                // Reads the new value back by reflection from the notified property name. The bool
                // cast holds because only the bool alarm properties pass the index check.
                AlarmValueChange?.Invoke(Number, index + 1, (bool)typeof(StationAttributeModel).GetProperty(e.PropertyName).GetValue(ReadStationAttribute));
            }
        }

        private void WriteStationAttribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the written Frequency is forwarded, always with isWrite true. Changes to the
            // written alarm flags raise nothing.
            if (e.PropertyName == nameof(StationAttributeModel.Frequency))
            {
                FrequencyFlagChange?.Invoke(Number, WriteStationAttribute.Frequency, true);
            }
        }

        /// <summary>
        /// Fixed at construction. It selects Devices and is the first argument of the alarm and
        /// frequency events.
        /// </summary>
        public int Number { get; }
        /// <summary>
        /// 空称架
        /// </summary>
        public bool EmptyScale { get; set; }
        /// <summary>
        /// 本称架的点位
        /// </summary>
        public List<Device> Devices { get; }
        /// <summary>
        /// 平台稳定
        /// </summary>
        public bool Steady { get; set; }
        /// <summary>
        /// 毛重
        /// </summary>
        public double Weight { get; set; }
        /// <summary>
        /// 皮重
        /// </summary>
        public double TareWeight { get; set; }
        /// <summary>
        /// 净重 = 毛重 - 皮重
        /// </summary>
        public double ActualWeight { get { return Weight - TareWeight; } }
        /// <summary>
        /// 校准时是否校准此称架
        /// </summary>
        public bool Calibrating { get; set; } = true;
        public double SetValue
        {
            get { return _SetValue; }
            set
            {
                // Uses exact double comparison: assigning the same value raises no SetValueChange,
                // so the event means the target actually moved.
                if (_SetValue == value) return;
                _SetValue = value;
                SetValueChange?.Invoke();
            }
        }
        public double Drop { get; set; }
        public double CalculateDrop { get; set; }
        public double Tolerance { get; set; }
        /// <summary>
        /// 实际频率
        /// </summary>
        public int Frequency
        {
            get { return _Frequency; }
            set
            {
                // As with SetValue, FrequencyChange fires only on a real change.
                if (_Frequency == value) return;
                _Frequency = value;
                FrequencyChange?.Invoke();
            }
        }
        public StationAttributeModel ReadStationAttribute { get; }
        public StationAttributeModel WriteStationAttribute { get; }
        public string WorkOrderNo { get; set; }
        public int CurrentBatch { get; set; }
        public int Batch { get; set; }
        public int FinishBatch { get; set; }
        public string FormulaNo { get; set; }
        public bool StationAlarm { get; set; }

        /// <summary>
        /// 清除工单与设定
        /// </summary>
        public void Dispose()
        {
            // Resets the order and target fields only. Weights, EmptyScale, Steady, FormulaNo,
            // CalculateDrop, Frequency, Devices and both attribute models keep their values, and
            // the object stays usable. Zeroing a nonzero SetValue raises SetValueChange.
            WorkOrderNo = "";
            CurrentBatch = 0;
            Batch = 0;
            FinishBatch = 0;
            SetValue = 0;
            Drop = 0;
            Tolerance = 0;
            StationAlarm = false;
        }
    }
}
