/*
 * Binds one tank number to its Redis device points and to a pair of TankControlAddress value sets,
 * one for values read from the device and one for values to write. Only the read set's alarm
 * changes are forwarded, tagged with the tank number, through AlarmValueChange; alarm changes on
 * the write set are not reported.
 */
using RedisService.DeviceItem;
using System.Collections.Generic;
using System.Linq;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 料斗控制：SetBucket 组中 ClientHandle = 料斗号的点位，及其读取/写入值
    /// </summary>
    public class TankControl
    {
        public delegate void AlarmValueChangeEventArgs(int TankNo, int AttributeIndex, bool Value);
        /// <summary>
        /// 读取的料斗报警改变
        /// </summary>
        public event AlarmValueChangeEventArgs AlarmValueChange;

        public TankControl(int TankNo, List<Group> setBucketGroups)
        {
            this.TankNo = TankNo;
            // Flattens all SetBucket groups and keeps points whose ClientHandle equals this tank
            // number, giving an empty list if none match.
            Devices = setBucketGroups.SelectMany(g => g.Devices).Where(d => d.ClientHandle == TankNo).ToList();
            ReadControlAddress = new TankControlAddress();
            WriteControlAddress = new TankControlAddress();
            ReadControlAddress.AlarmChange += (index, value) => AlarmValueChange?.Invoke(this.TankNo, index, value);
        }
        public int TankNo { get; }
        public TankControlAddress ReadControlAddress { get; }
        public TankControlAddress WriteControlAddress { get; }
        public List<Device> Devices { get; }
    }
}
