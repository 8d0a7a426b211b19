using System;
using System.Collections.Generic;

namespace RedisService.DeviceItem
{
    /// <summary>
    /// 点位组：按 Name 和 Num 区分
    /// </summary>
    [Serializable]
    public class Group
    {
        public string Name { get; set; }
        public int Num { get; set; }
        public List<Device> Devices { get; set; } = new List<Device>();
    }
}
