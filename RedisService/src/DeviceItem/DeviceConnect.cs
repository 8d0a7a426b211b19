/*
 * Serializable configuration records for device connections. A DeviceConnect pairs a Key with one
 * DeviceParameter whose fields cover both network and serial connections. String and parameter
 * defaults avoid nulls in new instances.
 */
using System;
using System.IO.Ports;

namespace RedisService.DeviceItem
{
    /// <summary>
    /// 设备连接（DeviceParameter.xml）：初始化时写入 Redis 0 库，哈希键为 Key
    /// </summary>
    [Serializable]
    public class DeviceConnect
    {
        public string Key { get; set; }
        /// <summary>
        /// Starts as an empty DeviceParameter, so a new DeviceConnect always has a parameter object
        /// to fill.
        /// </summary>
        public DeviceParameter DeviceParameters { get; set; } = new DeviceParameter();
    }

    /// <summary>
    /// 设备连接参数：网口（IP/Port/StationNO）或串口（PortName/BaudRate/Parity/DataBits/StopBits）
    /// </summary>
    [Serializable]
    public class DeviceParameter
    {
        public string Name { get; set; }
        public string Model { get; set; } = "";
        public string Protocol { get; set; } = "";
        public string IP { get; set; }
        public int Port { get; set; }
        public int StationNO { get; set; }
        public string PortName { get; set; } = "";
        public int BaudRate { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        /// <summary>
        /// Defaults to One. The enum's zero value, StopBits.None, is rejected by SerialPort's
        /// StopBits setter.
        /// </summary>
        public StopBits StopBits { get; set; } = StopBits.One;
        public string PlcModel { get; set; } = "";
    }
}
