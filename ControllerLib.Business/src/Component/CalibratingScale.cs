/*
 * Each command writes three fields to the scale's calibration hash and starts a background task
 * that polls WriteFlag every 50 ms. When the flag is no longer "1", the matching event fires on
 * that task's thread.
 */
using RedisService.Redis;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 仪表校准：写仪表库 hash HT_n_CAL（Command、NewValue、WriteFlag="1"），驱动执行后把 WriteFlag 置回 "0"，
    /// 再发出对应的完成事件；校准中止（CalibratingScaleNO 为 0）时不再等待
    /// </summary>
    public class CalibratingScale
    {
        public delegate void CalibratingEventArgs(int Number);
        public event CalibratingEventArgs ZeroComplete;
        public event CalibratingEventArgs ScaleNoComplete;
        public event CalibratingEventArgs SpanComplete;
        private readonly RedisDatabaseEx redisTIEx;
        private readonly SystemState SystemState;

        public CalibratingScale(RedisDatabaseEx redisTIEx, SystemState SystemState)
        {
            this.redisTIEx = redisTIEx;
            this.SystemState = SystemState;
        }
        /// <summary>
        /// 选择要校准的秤，0 为不选
        /// </summary>
        public void ScaleNo(int number)
        {
            // Zero writes nothing and raises no event.
            if (number == 0) return;
            Write(number, "ScaleNo", number.ToString(), () => ScaleNoComplete?.Invoke(number));
        }
        /// <summary>
        /// 置零
        /// </summary>
        public void Zero(int number)
        {
            Write(number, "Zero", "0", () => ZeroComplete?.Invoke(number));
        }
        /// <summary>
        /// 跨度（砝码重量 x10）
        /// </summary>
        public void Span(int number, float value)
        {
            // The cast truncates, so 1234.9 is sent as "1234".
            Write(number, "Span", ((int)value).ToString(), () => SpanComplete?.Invoke(number));
        }
        private void Write(int number, string command, string value, System.Action complete)
        {
            // For example, scale 2 uses hash HT_2_CAL.
            string key = $"HT_{number}_CAL";
            redisTIEx.UpdateHashValue(key, "Command", command);
            redisTIEx.UpdateHashValue(key, "NewValue", value);
            // WriteFlag is set last, after Command and NewValue are already in place.
            redisTIEx.UpdateHashValue(key, "WriteFlag", "1");
            Task.Run(() =>
            {
                // If the flag is already cleared at the first read, completion fires at once. If
                // CalibratingScaleNO turns 0 while waiting, the task ends without raising an
                // event.
                while (redisTIEx.GetHashValue(key, "WriteFlag") == "1")
                {
                    if (SystemState.CalibratingScaleNO == 0) return;
                    Thread.Sleep(50);
                }
                complete();
            });
        }
    }
}
