/*
 * Keeps the set of active PLC alarms and the set of active light alarms under one lock.
 * AlarmChange updates the alarm map and then rebuilds Messages, while LightAlarmsChange only
 * changes the light set that PCWriteLight reads.
 */
using ControllerLib.Business.Convert;
using RedisService.DeviceItem;
using System.Collections.Generic;
using System.Linq;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 报警提示：当前 PLC 报警的文字，及需点亮 PC 报警灯的报警
    /// </summary>
    public class AlarmNotify
    {
        /// <summary>
        /// Maps LanguageCode to display text. A null argument becomes an empty map, so every code
        /// shows as itself.
        /// </summary>
        private readonly Dictionary<string, string> alarmLanguage;
        /// <summary>
        /// Keyed by device Key; holds the latest Device reported with Value "1".
        /// </summary>
        private readonly Dictionary<string, Device> alarms = new Dictionary<string, Device>();
        private readonly HashSet<string> lightAlarms = new HashSet<string>();
        private readonly object locker = new object();

        public AlarmNotify(Dictionary<string, string> alarmLanguage, Dictionary<string, string> systemConfig)
        {
            this.alarmLanguage = alarmLanguage ?? new Dictionary<string, string>();
        }
        /// <summary>
        /// 当前报警文字（报警代码在 alarmLanguage 中的文字，没有时为代码本身）
        /// </summary>
        public AsyncObservableCollection<string> Messages { get; } = new AsyncObservableCollection<string>();
        /// <summary>
        /// PC 报警灯读取值
        /// </summary>
        public bool PCReadLight { get; set; }
        /// <summary>
        /// PC 报警灯写入值：有灯光报警时亮
        /// </summary>
        public bool PCWriteLight
        {
            get { lock (locker) return lightAlarms.Count > 0; }
        }
        /// <summary>
        /// 灯光报警改变（Type + ClientHandle 为一个报警，Value "1" 为报警）
        /// </summary>
        public void LightAlarmsChange(Device device)
        {
            lock (locker)
            {
                string key = device.Type + "|" + device.ClientHandle;
                // Any value other than "1" clears the alarm, and a repeated "1" is absorbed by the
                // set.
                if (device.Value == "1") lightAlarms.Add(key); else lightAlarms.Remove(key);
            }
        }
        /// <summary>
        /// PLC 报警点改变
        /// </summary>
        public void AlarmChange(Device device)
        {
            lock (locker)
            {
                if (device.Value == "1") alarms[device.Key] = device; else alarms.Remove(device.Key);
            }
            // Runs outside the lock, since ChangeLanguage takes the lock again itself.
            ChangeLanguage();
        }
        /// <summary>
        /// 按当前语言重写报警文字
        /// </summary>
        public void ChangeLanguage()
        {
            List<string> texts;
            lock (locker)
            {
                // Ordered by ClientHandle; a null LanguageCode yields a null entry.
                texts = alarms.Values.OrderBy(d => d.ClientHandle).Select(d => d.LanguageCode != null && alarmLanguage.ContainsKey(d.LanguageCode) ? alarmLanguage[d.LanguageCode] : d.LanguageCode).ToList();
            }
            // The collection is updated outside the lock, and its notifications may be posted to
            // another thread.
            Messages.Clear();
            texts.ForEach(Messages.Add);
        }
    }
}
