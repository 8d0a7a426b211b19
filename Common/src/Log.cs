/*
 * A process-wide singleton that appends timestamped text to daily files under the application
 * folder, in Log/<type name>/, with an optional name prefix on the file. Both public writers build
 * the text and hand it to Write, which creates the folder on demand.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// 日志：每种日志一个目录，每天一个文件（给了 name 时以 name 为文件名）
    /// </summary>
    public class Log
    {
        public enum LogType
        {
            E_DEFAULT,
            ERROR,
            Error,
            WARNING11,
            DEBUG9,
            Normal,
            Trace,
            Record,
            TXT,
            UI,
            DAL,
            M,
            M070,
            WORD,
            Barcode,
            定时发生,
            主线程程序异常
        }

        private static Log ins;
        private static readonly object locker = new object();

        public static Log GetIns()
        {
            // The shared lock ensures only one instance is ever created, even when threads make
            // their first call at the same time.
            lock (locker)
            {
                if (ins == null)
                {
                    ins = new Log();
                }
            }
            return ins;
        }

        /// <summary>
        /// 写异常日志
        /// </summary>
        public void WriteErrorLog(Exception ex, LogType type = default(LogType))
        {
            // The default type is E_DEFAULT, the first enum member.
            Write(type, null, DateTime.Now.ToString("HH:mm:ss.fff") + " " + ex);
        }

        /// <summary>
        /// 写记录日志，每个元素一行
        /// </summary>
        public void WriteReadmeLog(ArrayList lines, LogType type, string name = null)
        {
            StringBuilder sb = new StringBuilder();
            // The time stands alone on the first line, and each element follows on its own line.
            sb.Append(DateTime.Now.ToString("HH:mm:ss.fff"));
            foreach (object line in lines)
            {
                sb.AppendLine().Append(line);
            }
            Write(type, name, sb.ToString());
        }

        private void Write(LogType type, string name, string text)
        {
            // Only IOException is ignored here; other exceptions from these calls reach the
            // caller.
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", type.ToString());
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, (name == null ? "" : name + "_") + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                // Appends from all threads are serialized on the same lock that GetIns uses.
                lock (locker)
                {
                    File.AppendAllText(file, text + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
