/*
 * Covers host startup through HostStart: loading config, logging in against org_user, and listing
 * MEF form parts filtered by org_usermenu grants. A granted form is created with the login user
 * and config injected. It then covers frm_Main's buttons and lists, which drive the line
 * controller through Redis hashes; Line.Db(n) picks the Redis database. Each window test writes
 * the values the PLC side would set, then uses Line.Pump until the UI or controller state shows
 * the effect. SQL rows for work orders and weighing records are checked through a dbHelper.DB
 * built from the same config.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ControllerLib.Business.Component;
using ControllerSetting.Forms;
using Host;
using Tests.Controller;
using Tests.ControllerSetting;
using Xunit;
using static Tests.ReportForms.ReportFormsHelper;

namespace Tests.Host
{
    /// <summary>
    /// 主程序（Host）：配置、登录、MEF 窗体清单，以及主窗体里的产线控制器（Redis 6379 与 PLC 替身，SQL Server 替身）
    /// </summary>
    [Collection("ProcessSettings")]
    public class HostTests : IDisposable
    {
        /// <summary>
        /// Set by OpenWindow and left null by tests that never open the main window, which is why
        /// Dispose checks it.
        /// </summary>
        private frm_Main window;

        public void Dispose()
        {
            if (window == null) return;
            if (window.Stations != null)
            {
                // Stations 的四个后台线程永不结束：测试结束时中止
                foreach (Thread thread in ControllerTests.Threads(window.Stations)) thread.Abort();
            }
            window.Dispose();
        }

        /// <summary>
        /// 登录对话框出现后输入密码并登录（测试不等对话框：之后仍开着就关掉）
        /// </summary>
        private static bool Login(HostStart start, string userNo, string password)
        {
            bool loggedIn = false;
            // start.Login runs while WhileDialogs answers the login dialog with LoginAs. The
            // result is captured in a local because the action returns nothing.
            WhileDialogs(LoginAs(userNo, password), () => loggedIn = start.Login());
            return loggedIn;
        }

        [Fact]
        public void Start_FindsSettings_LogsIn_AndOffersOnlyTheGrantedForms()
        {
            HostStart start = new HostStart(Line.Directory);
            Assert.True(start.LoadSettings());
            // connstring is a format string, filled in later by Db with DBIP and 15.
            Assert.StartsWith("Data Source=", start.SystemConfig["connstring"]);
            Assert.Equal("2", start.SystemConfig["ScaleNum"]);

            // Leftovers from an earlier run are removed first, grants before the user.
            Db().ExecuteNonQuery("delete from org_usermenu where UserNo='T14U1'");
            Db().ExecuteNonQuery("delete from org_user where UserNo='T14U1'");
            Db().ExecuteNonQuery("insert into org_user(UserNo,UserName,Password) values(@no,@name,@pw)",
                new SqlParameter("@no", "T14U1"), new SqlParameter("@name", "主程序测试"), new SqlParameter("@pw", "pw14"));
            // M013 is granted but not among the discovered parts, so it must not appear in
            // FormNames. Only M070 survives.
            foreach (string menu in new[] { "M070", "M013" })
            {
                Db().ExecuteNonQuery("insert into org_usermenu(UserNo,MenuNo) values(@no,@menu)", new SqlParameter("@no", "T14U1"), new SqlParameter("@menu", menu));
            }

            // The finally block deletes the test user and its grants even when an assertion fails.
            try
            {
                LoginAndList(start);
            }
            finally
            {
                Db().ExecuteNonQuery("delete from org_usermenu where UserNo='T14U1'");
                Db().ExecuteNonQuery("delete from org_user where UserNo='T14U1'");
            }
        }

        private static void LoginAndList(HostStart start)
        {
            Assert.False(Login(start, "T14U1", "wrong"));
            // A failed login grants nothing, so no form names are offered.
            Assert.Empty(start.FormNames());

            Assert.True(Login(start, "T14U1", "pw14"));
            // Config.dll、ControllerSetting.dll、Materials.dll 中有 M030、M041、M070，只授权了 M070
            Assert.Equal(new[] { "M030", "M041", "M070" }, start.FormParts.Select(f => (string)f.Metadata["name"]).OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "M070" }, start.FormNames());
            // An ungranted name gives null rather than a form.
            Assert.Null(start.CreateForm("M030"));
            using (var form = start.CreateForm("M070"))
            {
                Assert.IsType<frm_BucketParameter>(form.Value);
                // The private _loginUser and _systemConfig fields are read to prove that the form
                // received the logged-in user and the loaded config.
                Assert.Equal("T14U1", Line.Field<Dictionary<string, string>>(form.Value, "_loginUser")["UserNo"]);
                Assert.Equal("2", Line.Field<Dictionary<string, string>>(form.Value, "_systemConfig")["ScaleNum"]);
            }
        }

        /// <summary>
        /// 主窗体按主程序的方式建立产线控制器（点位先由 M030 初始化）
        /// </summary>
        private frm_Main OpenWindow()
        {
            // The points must be initialized before the window builds its controller.
            ControllerSettingTests.InitializePoints();
            HostStart start = new HostStart(Line.Directory);
            Assert.True(start.LoadSettings());
            ControllerTests.OwnConnections(start.SystemConfig);
            // Grants M030 directly for the test user, so no login dialog is needed.
            start.Grant(new List<string> { "M030" }, "T14U1", "主程序测试");
            // The window is stored in the field before Show, so Dispose still stops its threads if
            // Show or the next assertion fails.
            window = new frm_Main(start);
            window.Show();
            Assert.NotNull(window.Stations);
            return window;
        }

        private static void Click(Form form, string button)
        {
            Ctl<Button>(form, button).PerformClick();
        }

        private static string Text(Form form, string control)
        {
            return Ctl<Control>(form, control).Text;
        }

        [Fact]
        public void Window_StartRefusedWithoutPressure_PauseAndAutoManualWritten()
        {
            frm_Main form = OpenWindow();
            Line.Db(2).HashSet("HX001", "Value", "1");
            Line.Db(2).HashSet("HX022", "Value", "0");
            // Setting HX001 to 1 must clear scram on the label before the buttons are tried.
            Assert.True(Line.Pump(() => Text(form, "lblState").Contains("急停: False")));

            Click(form, "btnRun");
            // The condition never holds, so this call only waits out its limit, giving the
            // controller time to act on the click before the checks.
            Line.Pump(() => false, 1000);
            // A refused start writes no WriteValue field, and HM001 stays at "0".
            Assert.False(Line.Db(2).HashExists("HM001", "WriteValue"));
            Assert.Equal("0", (string)Line.Db(2).HashGet("HM001", "Value"));

            Click(form, "btnPause");
            Assert.True(Line.Pump(() => Text(form, "lblState").Contains("暂停: True")));
            // Pause must write "1" to HY017 as well as show on the label.
            Assert.Equal("1", (string)Line.Db(2).HashGet("HY017", "Value"));
            Click(form, "btnResume");
            Assert.True(Line.Pump(() => Text(form, "lblState").Contains("暂停: False")));

            Click(form, "btnAM");
            Assert.True(Line.Pump(() => Text(form, "lblState").Contains("自动: True")));
            // Switching to automatic writes "1" to HM002.
            Assert.Equal("1", (string)Line.Db(2).HashGet("HM002", "Value"));
        }

        [Fact]
        public void Window_ResetEndsWithResetCompleteAfterThePlcRestartHandshake()
        {
            frm_Main form = OpenWindow();
            Click(form, "btnReset");
            // Reset is not complete right after the click.
            Assert.False(window.Stations.SystemState.ResetComplete);
            // PLC 一侧：重启交握请求（Restart 组 ClientHandle 1）到达后完成
            Assert.True(Line.Pump(() => Line.Db(2).HashGet("HM241", "Value") == "1"));
            // Even after HM241 reaches "1", reset stays incomplete. Only clearing it back to "0"
            // completes it.
            Assert.False(window.Stations.SystemState.ResetComplete);
            Line.Db(2).HashSet("HM241", "Value", "0");
            Assert.True(Line.Pump(() => Text(form, "lblState").Contains("复位完成: True")));
        }

        private static dbHelper.DB Db()
        {
            Dictionary<string, string> settings = new Config.ConfigSetting().GetAppSettings();
            // Each call rereads the config and builds a new connection helper.
            return new dbHelper.DB(string.Format(settings["connstring"], settings["DBIP"], 15));
        }

        [Fact]
        public void Window_BatchChangeIsWrittenToTheCurrentWorkOrder()
        {
            frm_Main form = OpenWindow();
            string wo = ControllerTests.NewCode("WO");
            // The work order starts with BatchNum 3 and OrderState 2, matching the controller's
            // current work order set below.
            Db().ExecuteNonQuery("insert into t_MFG_WorkOrder(WorkOrderNo,BatchNum,OrderState) values(@w,3,2)", new SqlParameter("@w", wo));
            try
            {
                // 生产中的 3 批工单是控制器的当前工单
                form.Stations.CurrentWorkOrder.WorkOrderNo = wo;
                form.Stations.CurrentWorkOrder.Batch = 3;
                Ctl<NumericUpDown>(form, "numBatch").Value = 5;
                Click(form, "btnBatch");
                // The database update is checked at once after the click. The controller's own
                // Batch is then polled until it reaches 5.
                Assert.Equal(5, Convert.ToInt32(Db().ExecuteScalar("select BatchNum from t_MFG_WorkOrder where WorkOrderNo=@w", new SqlParameter("@w", wo))));
                Assert.True(Line.Pump(() => form.Stations.CurrentWorkOrder.Batch == 5));
            }
            finally
            {
                // The work order is moved to OrderState 3 whether or not the assertions passed.
                Db().ExecuteNonQuery("update t_MFG_WorkOrder set OrderState=3 where WorkOrderNo=@w", new SqlParameter("@w", wo));
            }
        }

        [Fact]
        public void Window_HopperListShowsTheMaterial_ManualRunOfTheSelectedHopperRecordsItsWeight()
        {
            string material = ControllerTests.NewCode("M");
            dbHelper.DB db = Db();
            // Tank 1 gets exactly one frequency row and no slope rows, so earlier runs cannot
            // change its timing.
            db.ExecuteNonQuery("delete from BucketFrequency where TankNo=1");
            db.ExecuteNonQuery("delete from FrequencySlope where TankNo=1");
            db.ExecuteNonQuery("insert into BucketFrequency(TankNo,LowFrequency,HighFrequency,Interval,Length) values(1,10,20,10,1)");
            db.ExecuteNonQuery("delete from t_BAS_Buckets where BucketNo='NO.01'");
            db.ExecuteNonQuery("insert into t_BAS_Buckets(BucketNo,PartNo) values('NO.01',@p)", new SqlParameter("@p", material));
            // Older stock rows for NO.01 are marked invalid, so only the new row with Qty 5
            // counts.
            db.ExecuteNonQuery("update t_BAS_BucketStock set Validflag=0 where BucketNo='NO.01'");
            db.ExecuteNonQuery("insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,Barcode) values('NO.01',@p,5,5,@p)", new SqlParameter("@p", material));
            frm_Main form = OpenWindow();
            // PLC 一侧：未急停、手动模式、料斗 1 每级频率 0.2 s、称台 1 上空桶 200.0 g（下限 100.0 g）
            Line.Db(2).HashSet("HX001", "Value", "1");
            Line.Db(2).HashSet("HM002", "Value", "0");
            Line.Db(2).HashSet("HB1001", "Value", "2");
            Line.Db(1).HashSet("HT_1_12", "Value", "2000");
            Line.Db(14).HashSet("MaterialAndBucket", "MaterialAndBucket", material);
            Line.Db(14).HashSet("MaterialAndBucket", "BucketStock", material);
            ListBox tanks = Ctl<ListBox>(form, "lstTanks");
            BaseTank tank = form.Stations.ArrStation[0].Tanks[0];
            // The click must wait until the list holds eight entries, the first showing the
            // material with stock 5, and until the controller has read the weight, duration, scram
            // and auto state. A manual run started earlier would act on stale state.
            Assert.True(Line.Pump(() => tanks.Items.Count == 8 && ((string)tanks.Items[0]).StartsWith("1  " + material + "  库存: 5")
                && form.Stations.StationParameters[0].Weight == 200.0 && tank.ReadControlAddress.Duration == 0.2 && !form.Stations.SystemState.Scram && !form.Stations.SystemState.AM));

            // Index 0 selects hopper 1, the one seeded above.
            tanks.SelectedIndex = 0;
            Click(form, "btnTankManual");
            Assert.True(Line.Pump(() => tank.Running, 2000));
            // The raw value goes from 2000 to 4500, that is 200.0 g to 450.0 g. The 250 g
            // difference must be recorded as 0.25.
            Line.Db(1).HashSet("HT_1_12", "Value", "4500"); // 下料 250 g

            // Manual runs are recorded under the work order number 'ManualWeighed'. The record may
            // take up to 15000 to appear.
            Assert.True(Line.Pump(() => db.Query("select WeighingValue from t_MFG_WeighingRecord where WorkOrderNo='ManualWeighed' and MaterialNo=@p", new SqlParameter("@p", material)).Tables[0].Rows.Count == 1, 15000));
            Assert.Equal(0.25m, Convert.ToDecimal(db.ExecuteScalar("select WeighingValue from t_MFG_WeighingRecord where WorkOrderNo='ManualWeighed' and MaterialNo=@p", new SqlParameter("@p", material))));
            // 料桶库存按计量扣减，所用条码记入计量条码
            Assert.True(Line.Pump(() => form.Stations.TankShowAttributes[0].Stock == 4.75m));
            Assert.Equal(material, db.ExecuteScalar("select Barcode from t_MFG_WeighingRecordBarcode where MaterialNo=@p", new SqlParameter("@p", material)));
        }

        [Fact]
        public void Window_LanguageSwitchShowsTheAlarmInEnglishFromTheWordBank()
        {
            frm_Main form = OpenWindow();
            // PLC 报警：报警文字取自设备配置中报警点位的说明
            Line.Db(2).HashSet("HA005", "Value", "1");
            ListBox alarms = Ctl<ListBox>(form, "lstAlarms");
            // The alarm first shows in Chinese.
            Assert.True(Line.Pump(() => alarms.Items.Contains("料桶5计量超时")));
            Click(form, "btnLanguage");
            // The same alarm must reappear in English after the language switch.
            Assert.True(Line.Pump(() => alarms.Items.Contains("Hopper 5 dosing timeout")));
        }
    }
}
