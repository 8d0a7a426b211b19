// Stand-in for the PLC and its driver service (see DESIGN.md, "Redis point protocol"). It only
// completes point, inverter and scale-calibration writes and keeps the driver time bases current;
// inputs, weights and handshake completions are set by hand (redis-cli).
using System;
using System.Linq;
using System.Threading;
using StackExchange.Redis;

namespace Plc
{
    /// <summary>
    /// 替身：PLC 及其驱动服务。用法：mono Plc.exe [host:port]（默认 127.0.0.1:6379）
    /// </summary>
    public static class Program
    {
        /// <summary>点位库</summary>
        private const int PointDb = 2;
        /// <summary>变频器/表头库</summary>
        private const int InverterDb = 1;
        private const int LoopInterval = 50;

        public static void Main(string[] args)
        {
            string endPoint = args.Length > 0 ? args[0] : "127.0.0.1:6379";
            ConnectionMultiplexer connection = ConnectionMultiplexer.Connect(endPoint + ",abortConnect=false");
            Console.WriteLine("PLC stand-in on " + endPoint);
            while (true)
            {
                try
                {
                    CompleteWrites(connection.GetDatabase(PointDb));
                    KeepInverters(connection.GetDatabase(InverterDb));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + ex.Message);
                }
                Thread.Sleep(LoopInterval);
            }
        }

        /// <summary>
        /// 在服务器端一次完成：点位记录（字符串键）offset 2 为 "1" 的点位，H&lt;Key&gt; 的 WriteValue 复制到 Value，标志改回 "0"
        /// </summary>
        private const string CompleteWritesScript = @"
local cursor = '0'
repeat
  local page = redis.call('SCAN', cursor, 'COUNT', 1000, 'TYPE', 'string')
  cursor = page[1]
  for _, key in ipairs(page[2]) do
    if redis.call('GETRANGE', key, 2, 2) == '1' then
      local value = redis.call('HGET', 'H' .. key, 'WriteValue')
      if value then redis.call('HSET', 'H' .. key, 'Value', value) end
      redis.call('SETRANGE', key, 2, '0')
    end
  end
until cursor == '0'";

        private static void CompleteWrites(IDatabase db)
        {
            db.ScriptEvaluate(CompleteWritesScript);
        }

        /// <summary>
        /// HT001 与各 HI_n_HZ 的 TimeBase 更新为当前时基（10 毫秒为单位）；
        /// 变频器 HI_n_HZ 与仪表校准 HT_n_CAL 的 WriteFlag 为 "1" 时 NewValue 复制到 Value 并清标志
        /// </summary>
        private static void KeepInverters(IDatabase db)
        {
            string now = ((long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds / 10).ToString();
            db.StringSet("HT001", now);
            IServer server = db.Multiplexer.GetServers().First();
            foreach (RedisKey key in server.Keys(InverterDb, "HI_*_HZ"))
            {
                db.HashSet(key, "TimeBase", now);
                CompleteFlag(db, key);
            }
            foreach (RedisKey key in server.Keys(InverterDb, "HT_*_CAL"))
            {
                CompleteFlag(db, key);
            }
        }

        private static void CompleteFlag(IDatabase db, RedisKey key)
        {
            if (db.HashGet(key, "WriteFlag") != "1") return;
            RedisValue newValue = db.HashGet(key, "NewValue");
            if (!newValue.IsNull) db.HashSet(key, "Value", newValue);
            db.HashSet(key, "WriteFlag", "0");
        }
    }
}
