/*
 * Wraps one StackExchange.Redis IDatabase with hash and string reads and writes, a driver liveness
 * check, and RedisGroup factories. Reads convert RedisValue to string, so a missing key or field
 * returns null. The time base is always read from database 1, whichever database this instance
 * wraps.
 */
using System;
using System.Collections.Generic;
using RedisService.DeviceItem;
using StackExchange.Redis;

namespace RedisService.Redis
{
    /// <summary>
    /// 一个 Redis 数据库的读写，以及点位组的建立
    /// </summary>
    public class RedisDatabaseEx
    {
        /// <summary>
        /// 驱动服务的时基：1 库字符串 HT001，单位 10 毫秒（自 1970-01-01 本地时间起）
        /// </summary>
        internal const int TimeBaseDb = 1;
        internal const string TimeBaseKey = "HT001";

        public RedisDatabaseEx(IDatabase database)
        {
            RedisDatabase = database;
        }

        public IDatabase RedisDatabase { get; }

        /// <summary>
        /// 取哈希字段值，不存在时为 null
        /// </summary>
        public string GetHashValue(string key, string field)
        {
            return RedisDatabase.HashGet(key, field);
        }

        public void UpdateHashValue(string key, string field, string value)
        {
            RedisDatabase.HashSet(key, field, value);
        }

        /// <summary>
        /// 取字符串值，不存在时为 null
        /// </summary>
        public string GetStringValue(string key)
        {
            return RedisDatabase.StringGet(key);
        }

        public void UpdateStringValue(string key, string value)
        {
            RedisDatabase.StringSet(key, value);
        }

        /// <summary>
        /// 写入定长点位记录中 offset 起 length 个字符（不足补空格，超出截断）
        /// </summary>
        public void UpdateStringValue(string key, string value, int offset, int length)
        {
            // Keeps fixed-width records aligned. With length 4, "AB" is written as "AB" plus two
            // spaces, and "ABCDEF" as "ABCD", so neighbouring fields are not touched. A null value
            // throws.
            RedisDatabase.StringSetRange(key, offset, value.PadRight(length).Substring(0, length));
        }

        /// <summary>
        /// 驱动通信是否中断：驱动时基不存在、不是数字或比现在早 timeOut 毫秒以上时为 true
        /// </summary>
        public bool GetCommunication(int timeOut)
        {
            string timeBase = RedisDatabase.Multiplexer.GetDatabase(TimeBaseDb).StringGet(TimeBaseKey);
            if (!long.TryParse(timeBase, out long ticks)) return true;
            // Both sides are in 10 ms ticks. With timeOut 3000 the limit is 300 ticks, so a time
            // base 301 ticks old reports a break. The epoch is subtracted from local DateTime.Now,
            // matching the local-time base described above. Integer division drops up to 9 ms of
            // timeOut.
            return (long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds / 10 - ticks > timeOut / 10;
        }

        /// <summary>
        /// 以点位列表建组，组内保存点位的副本；updateRate 为等待写入完成时的查询间隔（毫秒）
        /// </summary>
        public RedisGroup CreateGroup(List<Device> devices, int? updateRate = null)
        {
            // A null updateRate falls back to DefaultUpdateRate, 50 ms.
            return new RedisGroup(RedisDatabase, devices, updateRate ?? RedisGroup.DefaultUpdateRate);
        }

        /// <summary>
        /// 以配置中的点位组建组（组为 null 时为空组）
        /// </summary>
        public RedisGroup CreateGroup(Group group, int updateRate)
        {
            // A missing configuration group gives an empty group, not an exception.
            return new RedisGroup(RedisDatabase, group?.Devices, updateRate);
        }
    }
}
