/*
 * Runs the host as a WinForms app: it stops with a message when no settings load, stops silently
 * when login fails, and otherwise opens frm_Main.
 */
using System;
using System.Windows.Forms;

namespace Host
{
    static class Program
    {
        /// <summary>
        /// 主程序：读取配置 → 登录 → 主窗体（授权窗体清单与产线控制）
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            HostStart start = new HostStart(AppDomain.CurrentDomain.BaseDirectory);
            // Settings must load first because Login hands SystemConfig to the login form.
            if (!start.LoadSettings())
            {
                MessageBox.Show("获取不到系统配置 config.xml");
                return;
            }
            // 没有登录（或没有任何授权）就不打开任何窗体
            if (!start.Login())
            {
                return;
            }
            Application.Run(new frm_Main(start));
        }
    }
}
