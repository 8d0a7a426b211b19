/*
 * Starts the reports app. Visual styles and GDI text rendering are set before any window exists,
 * then frm_zzzTest runs as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace Reports
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：报表启动窗体
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frm_zzzTest());
        }
    }
}
