/*
 * Finds the folder holding the running assembly and that folder's parent, and force-stops every
 * process with a given name, logging each failure and moving on.
 */
using FilesOperation;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Config.Common
{
    public class AssemblyPathUtility
    {
        /// <summary>
        /// 当前目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {

                // CodeBase is a file URI whose path part stays percent-escaped (a space is %20),
                // so it is unescaped before the directory is taken.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }
        /// <summary>
        /// 上层目录
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            // Cuts at the last backslash, so C:\app\bin gives C:\app.
            get { return AssemblyDirectory.Substring(0, AssemblyDirectory.LastIndexOf("\\")); }
        }

        public static void stopNamedProcess(string name)
        {
            foreach (Process killProcess in Process.GetProcessesByName(name))
            {
                try
                {
                    killProcess.Kill();
                    // Waiting keeps the process from outliving this call.
                    killProcess.WaitForExit();
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                }
            }
        }
    }
}
