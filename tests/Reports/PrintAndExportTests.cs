/*
 * Tests three report paths that share process-wide static settings, which is why the class joins
 * the ProcessSettings collection. A label sent through Printer is read back from the file named by
 * TSCLIB_OUT. A grid exported by B_Common is read back as the one new file in a temp folder.
 * Showing FrmTemp must copy its config dictionary and login user into Mtd.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Reports.BarcodePrint;
using Reports.BarcodePrint.SystemClass;
using Reports.BLL;
using Reports.Common;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// 标签（重）打印经 TSC 打印机（libTSCLib.so 替身）、表格导出到 Excel（替身写 CSV）、报表窗体基类载入设置
    /// </summary>
    [Collection("ProcessSettings")]
    public class PrintAndExportTests
    {
        [Fact]
        public void BatchLabelGoesToTheTscPrinter()
        {
            // PrintBarcode, CreateBarcode and MachineID are static, so they are set right before
            // the call and stay set for later tests in the collection.
            ReportsDb.UseSettings();
            SysteSetting.PrintBarcode = true;
            SysteSetting.CreateBarcode = false;
            SysteSetting.MachineID = 1;
            string prn = Path.Combine(Path.GetTempPath(), "t8_label_" + Guid.NewGuid().ToString("N") + ".prn");
            // The printer commands are written to this file, and the variable is cleared in
            // finally so later tests do not inherit it.
            Environment.SetEnvironmentVariable("TSCLIB_OUT", prn);
            try
            {
                new Printer("AWS").PrintBarcode("T8WO10001", "T8WO1", "1", "配方一", "T8F1", "T8P1", "150.0", "2031-01-06 10:00:00");
                string[] lines = File.ReadAllLines(prn);

                // The first six lines are the fixed setup: open port, 76 x 38 mm label, speed,
                // density, gap, then clear.
                Assert.Equal(new[] { "OPENPORT \"TSC\"", "SIZE 76 mm, 38 mm", "SPEED 4", "DENSITY 8", "GAP 3 mm, 0 mm", "CLS" }, lines.Take(6).ToArray());
                Assert.Equal(6, lines.Count(l => l.StartsWith("WINDOWSFONT ")));
                Assert.Contains(lines, l => l.StartsWith("WINDOWSFONT 20,10,28,0,0,0,\"Arial\",\"") && l.EndsWith("T8WO1\""));
                // The weight argument 150.0 is printed with a g suffix.
                Assert.Contains(lines, l => l.StartsWith("WINDOWSFONT 20,115,") && l.EndsWith("150.0 g\""));
                Assert.Contains(lines, l => l.StartsWith("WINDOWSFONT 20,80,") && l.EndsWith("配方一\""));
                // After the six text lines come the Code 128 barcode of the first argument, one
                // copy printed, and the port close.
                Assert.Equal(new[] { "BARCODE 20,220,\"128\",60,1,0,2,2,\"T8WO10001\"", "PRINT 1,1", "CLOSEPORT" }, lines.Skip(12).ToArray());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TSCLIB_OUT", null);
                File.Delete(prn);
            }
        }

        [Fact]
        public void GridExportWritesHeadersAndRows()
        {
            DataGridView dgv = new DataGridView();
            dgv.Columns.Add("MaterialNo", "原料");
            dgv.Columns.Add("Qty", "重量");
            dgv.Columns[0].ValueType = typeof(string);
            dgv.Rows.Add("007", 1.5);
            dgv.Rows.Add("T8-B", 2);
            dgv.Rows.Add("T8-C", null);
            // Exports land in this folder, and files already there are excluded so that Single
            // finds only this export.
            string dir = Path.Combine(Path.GetTempPath(), "ExcelStandIn");
            Directory.CreateDirectory(dir);
            string[] before = Directory.GetFiles(dir);

            Assert.True(new B_Common().DataGridviewShowToExcel(dgv, false));
            string file = Directory.GetFiles(dir).Except(before).Single();
            // Cells are written as text: 007 keeps its leading zero, 1.5 and 2 print as given, and
            // the null cell leaves an empty field after the comma.
            Assert.Equal(new[] { "原料,重量", "007,1.5", "T8-B,2", "T8-C," }, File.ReadAllLines(file));
            File.Delete(file);
        }

        [Fact]
        public void ReportFormLoadCopiesTheSettingsAndLoadsTheDateFormats()
        {
            // Blanked first, so the asserts prove that Show ran the form's load and copied the
            // values.
            Mtd.ConnString = string.Empty;
            Mtd.ScaleNum = 0;
            Mtd.AppConfigList.Clear();
            global::Reports.FrmTemp form = new global::Reports.FrmTemp();
            form.systemConfig = ReportsDb.SystemConfig();
            form.loginUser.Add("UserNo", "T8U1");
            form.loginUser.Add("UserName", "测试员");
            try
            {
                form.Show();
                Assert.Equal(ReportsDb.ConnString, Mtd.ConnString);
                // ScaleNum 2 comes from the config's ScaleNum entry, and the user name comes from
                // loginUser.
                Assert.Equal("2|测试员", Mtd.ScaleNum + "|" + Mtd.UserName);
                Assert.Equal("yyyy-MM-dd HH:mm:ss", DateFormatConst.DBDateTimeFormat);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
