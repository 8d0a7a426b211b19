/*
 * Holds one configured point's settings and its latest read/write result as plain auto-properties,
 * and is serialized inside a Group's device list. Checked turns the string Value into a bool for
 * checkbox binding, is skipped by XML serialization, and turns any Value other than "true" into
 * false. Copy returns an independent snapshot of the point.
 */
using System;
using RedisService.Redis;

namespace RedisService.DeviceItem
{
    /// <summary>
    /// 点位：DeviceService.xml 中的一个 Device；Redis 中字符串 Key 为定长点位记录，哈希 "H"+Key 存 Value/WriteValue
    /// </summary>
    [Serializable]
    public class Device
    {
        /// <summary>点位键</summary>
        public string Key { get; set; }
        public string Name { get; set; }
        /// <summary>值：按 DecimalDigit 放大后的整数字符串</summary>
        public string Value { get; set; }
        /// <summary>勾选框列绑定用（Mono 的勾选框只认 bool）：Value 为 "true" 时勾选，勾选写回 "true"/"false"；深拷贝时不序列化</summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool Checked { get { return Value == "true"; } set { Value = value ? "true" : "false"; } }
        public int ClientHandle { get; set; }
        public string Type { get; set; }
        /// <summary>小数位数</summary>
        public int DecimalDigit { get; set; }
        /// <summary>报警文字代码</summary>
        public string LanguageCode { get; set; }
        /// <summary>最近一次读写结果</summary>
        public OperationEnum ResultID { get; set; }
        /// <summary>初始化点位时是否写入配置值</summary>
        public bool SystemFlag { get; set; }
        public string DataType { get; set; }
        public string Address { get; set; }
        public string ComCode { get; set; }
        public string ComAddr { get; set; }
        public string PLCAddr { get; set; }
        /// <summary>读取周期（毫秒）</summary>
        public int ReadMillisecond { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// 复制一份（成员均为值或字符串）
        /// </summary>
        internal Device Copy()
        {
            // A shallow clone is enough here: every property is a string, an int, a bool or an
            // enum, so setting a property on the copy never changes the original.
            return (Device)MemberwiseClone();
        }
    }
}
