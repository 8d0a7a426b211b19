/*
 * Holds the shared harness. It copies the device files one directory above the test binaries and
 * starts Plc.exe under mono unless HT001 in database 1 is already changing. It also keeps one
 * lazily opened Redis connection for all tests, composes forms through MEF with the same imports
 * each time, and calls private handlers by reflection. Mono message boxes are closed from a timer,
 * which records their text. Pump is the wait step used throughout; it runs the WinForms message
 * loop on the calling thread while it polls a condition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ComponentParts;
using StackExchange.Redis;

namespace Tests.ControllerSetting
{
    /// <summary>
    /// 产线测试共用：设备配置文件放到程序目录的上层、Redis 6379 与 PLC 替身、MEF 创建窗体、关闭消息框
    /// </summary>
    public static class Line
    {
        /// <summary>
        /// Trailing separators are trimmed so that GetDirectoryName yields the parent: "/a/bin/"
        /// becomes "/a/bin" and then "/a".
        /// </summary>
        public static readonly string Directory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        public static readonly string RunDirectory = Path.GetDirectoryName(Directory);

        /// <summary>
        /// Static, so at most one PLC process is started per test process.
        /// </summary>
        private static Process plc;

        /// <summary>
        /// 设备配置文件放到上层目录（程序读取的位置），启动 PLC 替身（进程结束时关闭）
        /// </summary>
        public static void Prepare()
        {
            foreach (string file in new[] { "DeviceService.xml", "DeviceParameter.xml", "DevicePort.xml" })
            {
                // Overwrite is on, so repeated Prepare calls refresh the files.
                File.Copy(Path.Combine(Directory, file), Path.Combine(RunDirectory, file), true);
            }
            // 整套替身（scripts/stand-ins.sh）已在运行时 HT001 时基不断更新；否则由测试启动一个
            string timeBase = Db(1).StringGet("HT001");
            // HT001 is sampled twice, 200 ms apart; equal samples mean nothing is updating it.
            Thread.Sleep(200);
            // The null check keeps a second Prepare from starting another process.
            if (plc == null && timeBase == (string)Db(1).StringGet("HT001"))
            {
                plc = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Directory, "Plc.exe") + "\" 127.0.0.1:6379") { UseShellExecute = false, RedirectStandardOutput = true });
                // Kill throws InvalidOperationException once the process has already exited; that
                // case is ignored.
                EventHandler stop = delegate { try { plc.Kill(); } catch (InvalidOperationException) { } };
                AppDomain.CurrentDomain.DomainUnload += stop;
                AppDomain.CurrentDomain.ProcessExit += stop;
                // Waits up to 10 s for the new process to move HT001. The result is ignored, so a
                // slow start does not fail here.
                Pump(() => Db(1).StringGet("HT001") != timeBase, 10000);
            }
        }

        private static ConnectionMultiplexer redis;

        public static IDatabase Db(int db)
        {
            // Created on first use and reused for every database number.
            if (redis == null) redis = ConnectionMultiplexer.Connect("127.0.0.1:6379,allowAdmin=true");
            return redis.GetDatabase(db);
        }

        /// <summary>
        /// 处理窗体消息直到条件成立（或超时）
        /// </summary>
        public static bool Pump(Func<bool> until, int timeoutMs = 8000)
        {
            // The condition is tested first, so a condition that is already true returns at once
            // without processing messages. Past the deadline the result is false.
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!until())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public class Parts
        {
            /// <summary>
            /// Collects every IFormManageCompose export as a factory with its metadata, so each
            /// form can be picked by name.
            /// </summary>
            [ImportMany(typeof(IFormManageCompose))]
            public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> Forms { get; set; }
        }

        /// <summary>
        /// 像主程序那样由 MEF 创建窗体（导入 SystemConfig、LoginUser、Languages）
        /// </summary>
        public static IFormManageCompose CreateForm(Assembly assembly, string name, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser = null)
        {
            CompositionContainer container = new CompositionContainer(new AssemblyCatalog(assembly));
            container.ComposeExportedValue("SystemConfig", systemConfig);
            // When no user is given, the default user T01 / tester is supplied.
            container.ComposeExportedValue("LoginUser", loginUser ?? new Dictionary<string, string> { { "UserNo", "T01" }, { "UserName", "tester" } });
            container.ComposeExportedValue("Languages", new Dictionary<string, Hashtable>());
            Parts parts = new Parts();
            container.ComposeParts(parts);
            // Single throws when no export, or more than one, has that name. CreateExport builds a
            // new form instance on every call.
            return parts.Forms.Single(f => (string)f.Metadata["name"] == name).CreateExport().Value;
        }

        public static void Invoke(object target, string method)
        {
            // Assumes the handler signature (object, EventArgs) and passes a null sender. An
            // unknown name leaves GetMethod null, so the call throws NullReferenceException.
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        public static T Field<T>(object target, string name)
        {
            // Walks up the base types because a private field declared on a base class is not
            // returned by GetField on the derived type.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// 关掉弹出的消息框并记下文字（Mono 下 MessageBox.Show 会阻塞；写入完成的消息框在工作线程上）
        /// </summary>
        public sealed class MessageBoxCloser : IDisposable
        {
            private readonly List<string> messages = new List<string>();
            private readonly System.Threading.Timer timer;

            public MessageBoxCloser()
            {
                // Fires on a pool thread every 100 ms. An InvalidOperationException during a scan
                // is dropped, and the next tick retries.
                timer = new System.Threading.Timer(delegate
                {
                    try { Close(); } catch (InvalidOperationException) { }
                }, null, 100, 100);
            }

            private void Close()
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Matches Mono's message box form by type name. The Tag mark stops a box that
                    // is still closing from being recorded twice on a later tick.
                    if (f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated && f.Visible && !(f.Tag is string))
                    {
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        f.Tag = "closing";
                        // Reads the message from msgbox_text when that field exists, otherwise
                        // from the form title.
                        lock (messages) messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
                        // BeginInvoke runs Close on the box's own thread, because the timer thread
                        // and the box's thread differ.
                        f.BeginInvoke(new Action(f.Close));
                    }
                }
            }

            public List<string> Messages
            {
                // Returns a copy taken under the lock, so callers can enumerate it while the timer
                // adds more.
                get { lock (messages) return messages.ToList(); }
            }

            /// <summary>
            /// 等到出现含 text 的消息
            /// </summary>
            public bool WaitFor(string text, int timeoutMs = 8000)
            {
                // A substring match against every message so far, so a message recorded earlier
                // also satisfies the wait.
                return Pump(() => Messages.Any(m => m.Contains(text)), timeoutMs);
            }

            public void Dispose()
            {
                // Stops the timer; message boxes that appear after this stay open.
                timer.Dispose();
            }
        }
    }
}
