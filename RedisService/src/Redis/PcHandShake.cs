/*
 * Runs a request/acknowledge exchange with a PLC over Redis points. DeviceAction writes the
 * optional parameter and the request flag as one RedisGroup write. After a fully successful write,
 * it polls the request point's H-hash Value on the worker thread until that reads "0", then raises
 * DeviceActionComplete. A shared counter lets a newer DeviceAction end an older call's polling. A
 * failed write or a superseded request never raises the event.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using RedisService.DeviceItem;

namespace RedisService.Redis
{
    /// <summary>
    /// PC 与 PLC 的动作交握，点位取自配置组（IntoBarrel、FirstIntoBarrel、Conveyor、Restart）：
    /// ClientHandle 1 为请求点，ClientHandle 2 为参数/结果点（可无）。
    /// PC 把动作值写入结果点、把 "1" 写入请求点；PLC 执行完把请求点的 Value 置回 "0"，
    /// 这时读结果点的 Value 触发 DeviceActionComplete。
    /// </summary>
    public class PcHandShake
    {
        public delegate void DeviceActionCompleteEventArgs(int HandShakeClient);

        /// <summary>交握完成，参数为结果点的值（无结果点时为发出的动作值）</summary>
        public event DeviceActionCompleteEventArgs DeviceActionComplete;

        /// <summary>查询 PLC 完成的间隔（毫秒）</summary>
        private const int PollInterval = 50;

        private readonly RedisDatabaseEx redisDbEx;
        private readonly Device request;
        private readonly Device result;
        /// <summary>交握名称（记录用）</summary>
        private readonly string name;
        /// <summary>
        /// Incremented by every DeviceAction. A polling loop keeps running only while this still
        /// equals the number its call received.
        /// </summary>
        private int action;

        /// <summary>
        /// group 为 null（配置中没有该组）或没有请求点时交握不执行
        /// </summary>
        public PcHandShake(RedisDatabaseEx redisDbEx, Group group, string name)
        {
            this.redisDbEx = redisDbEx;
            this.name = name;
            request = group?.Devices.FirstOrDefault(d => d.ClientHandle == 1);
            result = group?.Devices.FirstOrDefault(d => d.ClientHandle == 2);
        }

        /// <summary>
        /// 发出动作请求（工作线程上等待 PLC 完成）；未完成的前一次交握由此次取代
        /// </summary>
        public void DeviceAction(int value)
        {
            // The counter rises before the request-point check, so even a call that does nothing
            // still ends any earlier wait.
            int current = Interlocked.Increment(ref action);
            if (request == null)
            {
                Trace.WriteLine(name + "：没有交握请求点位，不执行");
                return;
            }
            // The result point is first and the request point last, so the parameter is written
            // before the flag in the same pass.
            List<Device> items = result == null ? new List<Device> { request } : new List<Device> { result, request };
            // A 10 ms update rate sets how often the group checks for write completion. Values set
            // below go into the group's Devices list, not into the Device fields taken from the
            // configuration group.
            RedisGroup group = redisDbEx.CreateGroup(items, 10);
            if (result != null) group.Devices[0].Value = value.ToString();
            group.Devices[group.Devices.Count - 1].Value = "1";
            group.AsyncWriteComplete += (itemValues, requestHandle) =>
            {
                if (itemValues.Any(d => d.ResultID != OperationEnum.Success))
                {
                    Trace.WriteLine(name + "：交握请求写入失败");
                    return;
                }
                // Example: a call numbered 3 starts polling. If another DeviceAction raises the
                // counter to 4 before the PLC answers, this loop exits without raising the event,
                // and only the newer call can report.
                while (action == current)
                {
                    if (redisDbEx.GetHashValue("H" + request.Key, "Value") == "0")
                    {
                        int handShakeClient = value;
                        // TryParse sets handShakeClient to 0 when it fails. A missing or
                        // non-numeric result value is therefore replaced with the requested value
                        // again.
                        if (result != null && !int.TryParse(redisDbEx.GetHashValue("H" + result.Key, "Value"), out handShakeClient))
                            handShakeClient = value;
                        DeviceActionComplete?.Invoke(handShakeClient);
                        return;
                    }
                    Thread.Sleep(PollInterval);
                }
            };
            group.AsyncWrite(group.Devices);
        }
    }
}
