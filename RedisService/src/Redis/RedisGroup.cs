/*
 * Works on copies of the given points on a thread-pool task and reports each point's ResultID
 * through AsyncReadComplete or AsyncWriteComplete. Reads fetch only the Value field of each
 * H-prefixed hash. Writes send every request first. They then poll all pending points every
 * updateRate milliseconds until each one shows the done flag, throws, or passes the shared 3000 ms
 * deadline. Results are seen only in the event arguments, never in the lists the caller passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RedisService.DeviceItem;
using StackExchange.Redis;

namespace RedisService.Redis
{
    /// <summary>
    /// 点位组：异步读写一组点位，完成后在工作线程上触发事件。
    /// 写入按点位协议：哈希 H&lt;Key&gt; 写 WriteValue，点位记录 offset 90 写 13 位毫秒时间戳，offset 2 写请求标志 "1"；
    /// 驱动把 WriteValue 复制到 Value 并把标志改回 "0" 即为写入完成。
    /// </summary>
    public class RedisGroup
    {
        public delegate void AsyncReadCompleteEventHandler(List<Device> ItemValues, object requestHandle);
        public delegate void AsyncWriteCompleteEventHandler(List<Device> ItemValues, object requestHandle);

        /// <summary>读取完成（每个点位带 Value 和 ResultID）</summary>
        public event AsyncReadCompleteEventHandler AsyncReadComplete;
        /// <summary>写入完成（每个点位带 ResultID）</summary>
        public event AsyncWriteCompleteEventHandler AsyncWriteComplete;

        /// <summary>未指定时的查询间隔（毫秒）</summary>
        internal const int DefaultUpdateRate = 50;
        /// <summary>驱动在此时间（毫秒）内未完成写入即为超时</summary>
        public const int WriteTimeOut = 3000;

        private readonly IDatabase database;
        private readonly int updateRate;

        internal RedisGroup(IDatabase database, List<Device> devices, int updateRate)
        {
            this.database = database;
            this.updateRate = updateRate;
            // A null list gives an empty group rather than an exception.
            Devices = devices == null ? new List<Device>() : devices.Select(d => d.Copy()).ToList();
        }

        /// <summary>
        /// 组内点位（建组时的副本）
        /// </summary>
        public List<Device> Devices { get; }

        /// <summary>
        /// 异步读取各点位 H&lt;Key&gt; 的 Value
        /// </summary>
        public void AsynRead(List<Device> devices)
        {
            // Handlers receive this copied list. Each point is read in its own try block, so one
            // failure marks only that point Fail.
            List<Device> items = devices.Select(d => d.Copy()).ToList();
            Task.Run(() =>
            {
                foreach (Device item in items)
                {
                    try
                    {
                        RedisValue value = database.HashGet("H" + item.Key, "Value");
                        // A missing key or field counts as Fail and leaves the copy's Value as it
                        // was.
                        if (value.IsNull)
                        {
                            item.ResultID = OperationEnum.Fail;
                        }
                        else
                        {
                            item.Value = value;
                            item.ResultID = OperationEnum.Success;
                        }
                    }
                    catch (Exception)
                    {
                        item.ResultID = OperationEnum.Fail;
                    }
                }
                // Raised once per call, even for an empty list, on the pool thread rather than the
                // caller's thread.
                AsyncReadComplete?.Invoke(items, this);
            });
        }

        /// <summary>
        /// 异步写入各点位的 Value，等驱动完成或超时
        /// </summary>
        public void AsyncWrite(List<Device> devices)
        {
            List<Device> items = devices.Select(d => d.Copy()).ToList();
            Task.Run(() =>
            {
                // One millisecond timestamp, 13 digits for current dates, is shared by every point
                // in the batch and written from offset 90.
                string timestamp = ((long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
                List<Device> pending = new List<Device>();
                foreach (Device item in items)
                {
                    try
                    {
                        // WriteValue goes in before the timestamp and the offset-2 flag, so the
                        // value is already there when the driver sees the request. A null Value is
                        // written as empty text.
                        database.HashSet("H" + item.Key, "WriteValue", item.Value ?? "");
                        database.StringSetRange(item.Key, 90, timestamp);
                        database.StringSetRange(item.Key, 2, "1");
                        // Only points whose three writes all succeeded are polled. If one write
                        // throws, that point's remaining writes are skipped and it is marked Fail.
                        pending.Add(item);
                    }
                    catch (Exception)
                    {
                        item.ResultID = OperationEnum.Fail;
                    }
                }
                // The 3000 ms limit is counted from the end of the writes, not from the task's
                // start.
                DateTime deadline = DateTime.Now.AddMilliseconds(WriteTimeOut);
                while (pending.Count > 0)
                {
                    // Looping over a snapshot lets points be removed from pending during the pass.
                    foreach (Device item in pending.ToList())
                    {
                        try
                        {
                            // GETRANGE treats both ends as inclusive, so this reads the single
                            // flag character at offset 2.
                            if (database.StringGetRange(item.Key, 2, 2) == "0")
                            {
                                item.ResultID = OperationEnum.Success;
                                pending.Remove(item);
                            }
                        }
                        catch (Exception)
                        {
                            item.ResultID = OperationEnum.Fail;
                            pending.Remove(item);
                        }
                    }
                    if (pending.Count == 0) break;
                    // The deadline is checked only after a full pass. A point that finishes during
                    // that pass still counts as Success, and the rest become TimeOut.
                    if (DateTime.Now > deadline)
                    {
                        pending.ForEach(item => item.ResultID = OperationEnum.TimeOut);
                        break;
                    }
                    Thread.Sleep(updateRate);
                }
                // By now every copy has Success, Fail or TimeOut.
                AsyncWriteComplete?.Invoke(items, this);
            });
        }
    }
}
