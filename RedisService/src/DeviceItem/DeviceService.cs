using System;
using System.Collections.Generic;

namespace RedisService.DeviceItem
{
    /// <summary>
    /// 设备服务（DeviceService.xml）：Name "1" 为 PLC，点位在 IP 上的 DBIndex 库
    /// </summary>
    [Serializable]
    public class DeviceService
    {
        public string Name { get; set; }
        public string IP { get; set; }
        public int DBIndex { get; set; }
        public List<Group> Groups { get; set; } = new List<Group>();
    }
}
