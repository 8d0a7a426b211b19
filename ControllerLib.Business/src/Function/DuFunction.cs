/*
 * Acts as a one-shot delay: a System.Timers.Timer with AutoReset off raises TimeElapsedComplete
 * once, on a thread-pool thread, the given number of milliseconds after Start.
 */
using System.Timers;

namespace ControllerLib.Business.Function
{
    /// <summary>
    /// 延时：Start 后经过设定毫秒数触发一次 TimeElapsedComplete
    /// </summary>
    public class DuFunction
    {
        public delegate void TimeElapsedCompleteEventArgs();
        public event TimeElapsedCompleteEventArgs TimeElapsedComplete;
        private readonly Timer timer;

        public DuFunction(int milliseconds)
        {
            timer = new Timer(milliseconds) { AutoReset = false };
            timer.Elapsed += (s, e) => TimeElapsedComplete?.Invoke();
        }
        /// <summary>
        /// 开始（重新）计时
        /// </summary>
        public void Start()
        {
            // Stopping first makes a second Start restart the full interval instead of leaving the
            // running countdown in place.
            timer.Stop();
            timer.Start();
        }
    }
}
