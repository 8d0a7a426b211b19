/*
 * Drives the M030 and M070 setting forms end to end against Redis on port 6379. Each test first
 * loads the device configuration files into Redis databases 0, 2 and 1 through M030's
 * initialisation buttons. It then opens a form through MEF, edits grid cells or controls and calls
 * the save handler by reflection. Finally it checks both the popup text collected by
 * MessageBoxCloser and the hash values written to Redis. Displayed values are polled with
 * Line.Pump, which keeps the form's message loop running while they load.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ControllerSetting.Forms;
using RedisService.DeviceItem;
using Xunit;

namespace Tests.ControllerSetting
{
    /// <summary>
    /// M030 系统参数设定与 M070 料桶参数设置：由 MEF 创建窗体，Redis 6379 与 PLC 替身上读写点位
    /// </summary>
    [Collection("ProcessSettings")]
    public class ControllerSettingTests
    {
        /// <summary>
        /// Builds the named form from the assembly that holds frm_DefaultParameter, with the app
        /// settings as SystemConfig. Show runs the form's Load logic before any handler is invoked.
        /// </summary>
        private static Form Open(string name)
        {
            Form form = Line.CreateForm(typeof(frm_DefaultParameter).Assembly, name, new Config.ConfigSetting().GetAppSettings());
            form.Show();
            return form;
        }

        /// <summary>
        /// 由 M030 "初始化点位数据" 的三个按钮把设备配置文件写入 Redis 0、2、1 库
        /// </summary>
        public static void InitializePoints()
        {
            // Copies the device files and makes sure the PLC process is running before the buttons
            // read the files.
            Line.Prepare();
            // The closer is created before the form, so the popup raised by every button is
            // recorded in order of appearance.
            using (Line.MessageBoxCloser closer = new Line.MessageBoxCloser())
            using (Form form = Open("M030"))
            {
                Line.Invoke(form, "btnPLCConnection_Click");
                Line.Invoke(form, "btnPLCAddr_Click");
                Line.Invoke(form, "btnTableIAddr_Click");
                // The assertion needs exactly three messages, all successes, so each button must
                // raise exactly one popup.
                Assert.Equal(new[] { "执行成功", "执行成功", "执行成功" }, closer.Messages);
            }
        }

        private static Device Point(DataGridView grid, string address)
        {
            // Single throws when the address is missing or appears twice, so a test fails instead
            // of editing the wrong row.
            return ((List<Device>)grid.DataSource).Single(d => d.Address == address);
        }

        [Fact]
        public void PointInitialisation_FillsDatabases0And2And1FromTheDeviceFiles()
        {
            Line.Prepare();
            // A leftover key is planted in database 2; the check below shows that initialisation
            // clears database 2 rather than merging into it.
            Line.Db(2).StringSet("stale", "x");
            InitializePoints();

            Assert.Equal("PLC", (string)Line.Db(0).HashGet("1", "Name"));
            Assert.Equal("COM1", (string)Line.Db(0).HashGet("2", "PortName"));
            Assert.False(Line.Db(2).KeyExists("stale"));
            // 定长点位记录：Address 在第 10 位起 20 位，写请求标志（第 2 位）为 "0"
            string record = Line.Db(2).StringGet("B1001");
            Assert.Equal(136, record.Length);
            Assert.Equal("B1001", record.Substring(10, 20).Trim());
            Assert.Equal('0', record[2]);
            // The H-prefixed hash holds the point's current value apart from the fixed-width
            // record.
            Assert.Equal("50", (string)Line.Db(2).HashGet("HB1001", "Value"));
            Assert.Equal("0", (string)Line.Db(1).HashGet("HI_1_HZ", "WriteFlag"));
            Assert.Equal("3", (string)Line.Db(1).HashGet("HT_2_12", "Port"));
        }

        [Fact]
        public void SystemParameters_ShowScaledValuesAndSaveEditsBack()
        {
            InitializePoints();
            using (Line.MessageBoxCloser closer = new Line.MessageBoxCloser())
            using (Form form = Open("M030"))
            {
                TabControl tabs = (TabControl)form.Controls.Find("tabControl1", true).Single();
                DataGridView grid = (DataGridView)form.Controls.Find("dgvParameter", true).Single();
                // 表头数量：D203 存 3000、两位小数，显示 30
                Assert.True(Line.Pump(() => Point(grid, "D203").Value == "30"));
                // Saving 12.34 must store "1234", the value times 100 for two decimals. The grid
                // then re-reads it and shows 12.34 again.
                Point(grid, "D203").Value = "12.34";
                Line.Invoke(form, "tsmiSave_Click");
                Assert.True(closer.WaitFor("执行成功"));
                Assert.Equal("1234", (string)Line.Db(2).HashGet("HD203", "Value"));
                Assert.True(Line.Pump(() => Point(grid, "D203").Value == "12.34"));

                // 磅桶传送型式：存的 "1" 显示为勾选（螺旋）；在表格里勾上 "0"（皮带）的一格，存档为 "1"
                Line.Db(2).HashSet("HB0101", "Value", "0");
                // The bucket grid is found only after its tab is selected and the grid has loaded.
                tabs.SelectedTab = tabs.TabPages["tabBlankingParameter"];
                DataGridView bucket = (DataGridView)form.Controls.Find("dgvBlankingParameter", true).Single();
                Assert.True(Line.Pump(() => Point(bucket, "B0101").Value == "false"));
                Assert.Equal(8, ((List<Device>)bucket.DataSource).Count);
                // Rows 0 and 1 are B0101 (set to "0" above, so unticked) and B0102 (ticked from
                // the loaded data).
                Assert.Equal(new object[] { false, true }, bucket.Rows.Cast<DataGridViewRow>().Take(2).Select(r => r.Cells["ValueB"].FormattedValue).ToArray());
                // The click lands at the centre of row 0's checkbox cell through the protected
                // mouse handlers, so the grid toggles the box itself as a user click would.
                Rectangle box = bucket.GetCellDisplayRectangle(bucket.Columns["ValueB"].Index, 0, false);
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, box.X + box.Width / 2, box.Y + box.Height / 2, 0);
                foreach (string step in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                {
                    typeof(Control).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bucket, new object[] { click });
                }
                Line.Invoke(form, "tsmiSave_Click");
                // WaitFor would already match the first save's message, so waiting for a second
                // message proves this save finished.
                Assert.True(closer.WaitFor("执行成功") && Line.Pump(() => closer.Messages.Count == 2));
                Assert.Equal("1", (string)Line.Db(2).HashGet("HB0101", "Value"));
                // Ticking row 0 stores "1" for HB0101, and the untouched HB0102 keeps "1".
                Assert.Equal("1", (string)Line.Db(2).HashGet("HB0102", "Value"));
            }
        }

        [Fact]
        public void EmptyRun_SavedSwitch_AndAFailedWriteIsReported()
        {
            InitializePoints();
            using (Line.MessageBoxCloser closer = new Line.MessageBoxCloser())
            using (Form form = Open("M030"))
            {
                TabControl tabs = (TabControl)form.Controls.Find("tabControl1", true).Single();
                CheckBox check = (CheckBox)form.Controls.Find("EmptycheckBox", true).Single();
                tabs.SelectedTab = tabs.TabPages["tabEmptyRun"];
                // The condition is never true, so this just runs the message loop for 500 ms while
                // the tab's controls load.
                Line.Pump(() => false, 500);
                check.Checked = true;
                Line.Invoke(form, "tsmiSave_Click");
                Assert.True(closer.WaitFor("执行成功"));
                // A ticked box is saved as "1" in HM003.
                Assert.Equal("1", (string)Line.Db(2).HashGet("HM003", "Value"));

                // 点位记录不是字符串时写入失败：提示重新存档，值不变
                Line.Db(2).KeyDelete("M003");
                // A list now sits under the record key, so string operations on it fail.
                Line.Db(2).ListRightPush("M003", "x");
                check.Checked = false;
                Line.Invoke(form, "tsmiSave_Click");
                Assert.True(closer.WaitFor("存档出错，请重新存档"));
                // After the failed write the value hash still holds "1".
                Assert.Equal("1", (string)Line.Db(2).HashGet("HM003", "Value"));
            }
        }

        [Fact]
        public void BucketParameters_RefuseTimeUnderMinimum_SaveValidOnesAndReadThemBack()
        {
            InitializePoints();
            using (Line.MessageBoxCloser closer = new Line.MessageBoxCloser())
            using (Form form = Open("M070"))
            {
                DataGridView grid = (DataGridView)form.Controls.Find("dgvBucket", true).Single();
                DataTable table = (DataTable)grid.DataSource;
                Assert.Equal(8, table.Rows.Count);
                // 变频运行时间 50、低速寸动时间 20（一位小数）
                Assert.True(Line.Pump(() => (string)table.Rows[0]["Duration"] == "5" && (string)table.Rows[7]["FrequencyInchStartTime"] == "2"));
                // The enable column holds a boolean, not text.
                Assert.Equal(true, table.Rows[0]["FrequencyInchEnable"]);

                // 3 is below the minimum of 4, so the save is refused: an error popup, a red cell,
                // and HB1001 still at 50.
                table.Rows[0]["Duration"] = "3";
                Line.Invoke(form, "tsmiSave_Click");
                Assert.True(closer.WaitFor("必须>=4"));
                Assert.Equal(Color.Red, grid.Rows[0].Cells["Duration"].Style.BackColor);
                Assert.Equal("50", (string)Line.Db(2).HashGet("HB1001", "Value"));

                // With one decimal, 6.5 is stored as "65" in HB1001 and 2 as "20" in HB1202.
                table.Rows[0]["Duration"] = "6.5";
                table.Rows[1]["TimeInertia"] = "2";
                Line.Invoke(form, "tsmiSave_Click");
                Assert.True(closer.WaitFor("执行成功"));
                Assert.Equal("65", (string)Line.Db(2).HashGet("HB1001", "Value"));
                Assert.Equal("20", (string)Line.Db(2).HashGet("HB1202", "Value"));
                Assert.True(Line.Pump(() => (string)table.Rows[0]["Duration"] == "6.5" && (string)table.Rows[1]["TimeInertia"] == "2"));
            }
        }
    }
}
