/*
 * Serializable port lists for inverters and meters. Each DevicePort groups named port entries
 * under one Key. Its list starts empty, so entries can be added without creating the list first.
 */
using System;
using System.Collections.Generic;

namespace RedisService.DeviceItem
{
    /// <summary>
    /// 变频器/表头端口（DevicePort.xml）：初始化时写入 Redis 1 库，哈希键为 Key，字段为各端口
    /// </summary>
    [Serializable]
    public class DevicePort
    {
        public string Key { get; set; }
        public List<DevicePortParameter> DevicePortParameters { get; set; } = new List<DevicePortParameter>();
    }

    [Serializable]
    public class DevicePortParameter
    {
        public string Name { get; set; }
        public string Port { get; set; }
    }
}
