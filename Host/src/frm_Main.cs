/*
 * Hosts the main window. It lists granted form parts to open as dialogs, builds the line
 * controller on Load, sends every line button through Run, and polls every 500 ms to redraw state,
 * alarms, schedule and tanks. All controller access goes through Stations, which stays null when
 * creation fails, so buttons and refresh then do nothing.
 */
using ControllerLib.Business.Component;
using ControllerLib.Business.Convert;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Host
{
    /// <summary>
    /// 主窗体：授权的窗体组件清单，产线控制器的操作与实时状态
    /// </summary>
    public class frm_Main : Form
    {
        private readonly HostStart start;

        /// <summary>
        /// 产线控制器
        /// </summary>
        public Stations Stations { get; private set; }

        /// <summary>
        /// 可切换的语言：配置的语言与语言包中的语言
        /// </summary>
        private List<string> languages;

        public frm_Main(HostStart start)
        {
            this.start = start;
            InitializeComponent();
            // Only granted parts are listed; InitializeComponent must run first so that lstForms
            // exists.
            lstForms.Items.AddRange(start.FormNames().ToArray());
            // The configured language comes first, then the pack keys, with duplicates removed.
            // For example, config CN with packs CN and EN gives CN, EN; with no Language key the
            // list is an empty entry, CN, EN.
            languages = new[] { start.SystemConfig.ContainsKey("Language") ? start.SystemConfig["Language"] : "" }.Concat(start.Languages.Keys).Distinct().ToList();
            Text = "AWS - " + (start.LoginUser.ContainsKey("UserName") ? start.LoginUser["UserName"] : "");
        }

        private void frm_Main_Load(object sender, EventArgs e)
        {
            try
            {
                // The timer starts only after CreateStations succeeds; on failure Stations stays
                // null, the error is logged and its message shows in lblState.
                Stations = start.CreateStations();
                timerState.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UI);
                lblState.Text = ex.Message;
            }
        }

        #region 窗体组件

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Also wired to lstForms double-click; with nothing selected it does nothing.
            if (lstForms.SelectedItem != null)
            {
                start.OpenForm(lstForms.SelectedItem.ToString());
            }
        }

        #endregion

        #region 产线操作

        /// <summary>
        /// 控制器未建立时不执行
        /// </summary>
        private void Run(Action<Stations> action)
        {
            if (Stations != null)
            {
                // Refreshes right after the action instead of waiting for the next 500 ms tick.
                action(Stations);
                RefreshState();
            }
        }

        private void btnRun_Click(object sender, EventArgs e) { Run(s => s.SystemRun()); }
        private void btnPause_Click(object sender, EventArgs e) { Run(s => s.Pause(true)); }
        private void btnResume_Click(object sender, EventArgs e) { Run(s => s.Pause(false)); }
        private void btnReset_Click(object sender, EventArgs e) { Run(s => s.Reset()); }
        private void btnRestart_Click(object sender, EventArgs e) { Run(s => s.Restart()); }
        private void btnAM_Click(object sender, EventArgs e) { Run(s => s.AM()); }
        private void btnIntoBarrel_Click(object sender, EventArgs e) { Run(s => s.MIntoBarrel(false)); }
        private void btnFirstIntoBarrel_Click(object sender, EventArgs e) { Run(s => s.MIntoBarrel(true)); }
        private void btnConveyor_Click(object sender, EventArgs e) { Run(s => s.MConveyor()); }
        private void btnScaleUpDown_Click(object sender, EventArgs e) { Run(s => s.ScaleUpDown()); }
        /// <summary>
        /// 切换到下一种语言，报警文字随之改变
        /// </summary>
        private void btnLanguage_Click(object sender, EventArgs e)
        {
            Run(s =>
            {
                // Steps to the next entry and wraps around. With the list CN, EN and CN current,
                // (0 + 1) mod 2 = 1 gives EN, and from EN it returns to CN. SetAlarmLanguage also
                // stores the new language before ChangeLanguage is called.
                start.SetAlarmLanguage(languages[(languages.IndexOf(start.SystemConfig["Language"]) + 1) % languages.Count]);
                s.ChangeLanguage();
            });
        }
        private void btnSchedule_Click(object sender, EventArgs e) { Run(s => s.UpdateWorkOrder()); }
        /// <summary>
        /// 界面更新批次：当前工单的计划批次写入数据库，再改内存中的工单
        /// </summary>
        private void btnBatch_Click(object sender, EventArgs e)
        {
            Run(s =>
            {
                // Only the work order number is used and the second output is discarded; the same
                // spinner value goes to both calls.
                s.GetCurrentWorkOrder(out string workOrderNo, out _);
                s.UpdateWorkOrder(workOrderNo, (int)numBatch.Value);
                s.UpdateWorkOrderBatch((int)numBatch.Value);
            });
        }

        /// <summary>
        /// 选中料斗的命令（启动、停止、手动）
        /// </summary>
        private void RunTank(Func<BaseTank, RelayCommand> command)
        {
            Run(s =>
            {
                // The selected row index is taken as a position in all stations' tanks
                // concatenated in order, and the chosen command runs with a null parameter; with
                // no selection nothing runs.
                if (lstTanks.SelectedIndex >= 0) command(s.ArrStation.SelectMany(a => a.Tanks).ElementAt(lstTanks.SelectedIndex)).Execute(null);
            });
        }
        private void btnTankStart_Click(object sender, EventArgs e) { RunTank(t => t.ClickCommandStart); }
        private void btnTankStop_Click(object sender, EventArgs e) { RunTank(t => t.ClickCommandStop); }
        private void btnTankManual_Click(object sender, EventArgs e) { RunTank(t => t.ClickCommandManual); }

        /// <summary>
        /// 校准：标准砝码值与允差由 SystemState 读取
        /// </summary>
        private void btnCalibrating_Click(object sender, EventArgs e)
        {
            Run(s =>
            {
                s.SystemState.CalibratingValue = (float)numCalibratingValue.Value;
                s.SystemState.Tolerance = (float)numTolerance.Value;
                s.CalibratingRun();
            });
        }

        /// <summary>
        /// 校秤
        /// </summary>
        private void btnCalibration_Click(object sender, EventArgs e)
        {
            Run(s =>
            {
                // The same spinners feed calibration and are written before CalibrationRun, as in
                // the button above.
                s.SystemState.CalibratingValue = (float)numCalibratingValue.Value;
                s.SystemState.Tolerance = (float)numTolerance.Value;
                s.CalibrationRun();
            });
        }

        #endregion

        #region 实时状态

        private void timerState_Tick(object sender, EventArgs e)
        {
            RefreshState();
        }

        /// <summary>
        /// 显示系统状态、报警信息、生产排程和料斗
        /// </summary>
        public void RefreshState()
        {
            // There is nothing to show until both the controller and its state exist.
            if (Stations == null || Stations.SystemState == null) return;
            SystemState state = Stations.SystemState;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("步骤: " + state.CurrentStep);
            sb.AppendLine("运行: " + state.Running + "   自动: " + state.AM + "   暂停: " + state.Pause);
            sb.AppendLine("急停: " + state.Scram + "   复位完成: " + state.ResetComplete + "   通讯异常: " + state.Error);
            lblState.Text = sb.ToString();

            string[] alarms;
            try
            {
                alarms = Stations.AlarmMsg.Messages.ToArray();
            }
            catch (ArgumentException)
            {
                // 报警列表正被控制器线程改写，下次刷新再显示
                alarms = lstAlarms.Items.Cast<string>().ToArray();
            }
            // Lists are rebuilt only when their content changes, so the 500 ms ticks do not reset
            // selection and scrolling each time.
            if (!alarms.SequenceEqual(lstAlarms.Items.Cast<string>()))
            {
                lstAlarms.Items.Clear();
                lstAlarms.Items.AddRange(alarms);
            }

            // Null entries are skipped; each line shows serial, work order, formula, batch and
            // state separated by two spaces.
            string[] schedule = Stations.ScheduleModels.Where(m => m != null)
                .Select(m => string.Format("{0}  {1}  {2}  {3}  {4}", m.SerialNo, m.WorkOrderNo, m.FormulaNo, m.Batch, m.OrderState)).ToArray();
            if (!schedule.SequenceEqual(lstSchedule.Items.Cast<string>()))
            {
                lstSchedule.Items.Clear();
                lstSchedule.Items.AddRange(schedule);
            }

            string[] tanks = Stations.TankShowAttributes.Where(t => t != null)
                .Select(t => string.Format("{0}  {1}  库存: {2}  低料位: {3}  禁用: {4}", t.TankNo, t.MaterialNo, t.Stock, t.LowLevel, t.BucketNoLock)).ToArray();
            if (!tanks.SequenceEqual(lstTanks.Items.Cast<string>()))
            {
                // The previous selected index is restored after the rebuild, so the tank buttons
                // keep targeting the same row position.
                int selected = lstTanks.SelectedIndex;
                lstTanks.Items.Clear();
                lstTanks.Items.AddRange(tanks);
                lstTanks.SelectedIndex = selected;
            }
        }

        #endregion

        #region 窗体设计

        private System.ComponentModel.IContainer components = null;
        private ListBox lstForms;
        private Button btnOpen;
        private FlowLayoutPanel pnlButtons;
        private NumericUpDown numCalibratingValue;
        private NumericUpDown numTolerance;
        private NumericUpDown numBatch;
        private Label lblState;
        private ListBox lstAlarms;
        private ListBox lstSchedule;
        private ListBox lstTanks;
        private Timer timerState;

        /// <summary>
        /// Disposing components also disposes the timer created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A null panel means the top button panel; buttons join the flow in call order.
        /// </summary>
        private Button AddButton(string name, string text, EventHandler click, FlowLayoutPanel panel = null)
        {
            Button button = new Button() { Name = name, Text = text, AutoSize = true };
            button.Click += click;
            (panel ?? pnlButtons).Controls.Add(button);
            return button;
        }

        private NumericUpDown AddNumber(string name, string text, decimal value, int decimals)
        {
            // The caption label is added just before its number box, so each caption sits to the
            // left of its input in the flow.
            pnlButtons.Controls.Add(new Label() { Text = text, AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            // The range is 0, the default minimum, to 100000, and the start value must fall inside
            // it.
            NumericUpDown number = new NumericUpDown() { Name = name, Maximum = 100000, DecimalPlaces = decimals, Value = value, Width = 80 };
            pnlButtons.Controls.Add(number);
            return number;
        }

        /// <summary>
        /// Builds every control in code. The Fill list is added to the form first and the docked
        /// panels after it; in WinForms docking, later-added controls claim their edges first and
        /// lstSchedule takes the space that remains. lstForms is likewise added before btnOpen in
        /// its group.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerState = new Timer(this.components) { Interval = 500 };
            this.timerState.Tick += new EventHandler(this.timerState_Tick);

            GroupBox grpForms = new GroupBox() { Text = "功能", Dock = DockStyle.Left, Width = 180 };
            this.lstForms = new ListBox() { Name = "lstForms", Dock = DockStyle.Fill };
            this.lstForms.DoubleClick += new EventHandler(this.btnOpen_Click);
            this.btnOpen = new Button() { Name = "btnOpen", Text = "打开", Dock = DockStyle.Bottom };
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            grpForms.Controls.Add(this.lstForms);
            grpForms.Controls.Add(this.btnOpen);

            this.pnlButtons = new FlowLayoutPanel() { Name = "pnlButtons", Dock = DockStyle.Top, Height = 110 };
            AddButton("btnRun", "启动生产", btnRun_Click);
            AddButton("btnPause", "暂停", btnPause_Click);
            AddButton("btnResume", "继续", btnResume_Click);
            AddButton("btnReset", "复位", btnReset_Click);
            AddButton("btnRestart", "重启", btnRestart_Click);
            AddButton("btnAM", "手动/自动", btnAM_Click);
            AddButton("btnFirstIntoBarrel", "首次进桶", btnFirstIntoBarrel_Click);
            AddButton("btnIntoBarrel", "进桶", btnIntoBarrel_Click);
            AddButton("btnConveyor", "走链条", btnConveyor_Click);
            AddButton("btnScaleUpDown", "称位升降", btnScaleUpDown_Click);
            this.numCalibratingValue = AddNumber("numCalibratingValue", "校准值", 1000, 1);
            this.numTolerance = AddNumber("numTolerance", "允差", 1, 1);
            AddButton("btnCalibrating", "校准", btnCalibrating_Click);
            AddButton("btnCalibration", "校秤", btnCalibration_Click);
            AddButton("btnLanguage", "切换语言", btnLanguage_Click);
            AddButton("btnSchedule", "刷新排程", btnSchedule_Click);
            this.numBatch = AddNumber("numBatch", "目标批次", 1, 0);
            AddButton("btnBatch", "修改批次", btnBatch_Click);

            this.lblState = new Label() { Name = "lblState", Dock = DockStyle.Top, Height = 60 };
            this.lstAlarms = new ListBox() { Name = "lstAlarms", Dock = DockStyle.Left, Width = 320 };
            this.lstSchedule = new ListBox() { Name = "lstSchedule", Dock = DockStyle.Fill };

            GroupBox grpTanks = new GroupBox() { Text = "料斗", Dock = DockStyle.Right, Width = 360 };
            this.lstTanks = new ListBox() { Name = "lstTanks", Dock = DockStyle.Fill, IntegralHeight = false };
            FlowLayoutPanel pnlTankButtons = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 36 };
            AddButton("btnTankStart", "启动", btnTankStart_Click, pnlTankButtons);
            AddButton("btnTankStop", "停止", btnTankStop_Click, pnlTankButtons);
            AddButton("btnTankManual", "手动", btnTankManual_Click, pnlTankButtons);
            grpTanks.Controls.Add(this.lstTanks);
            grpTanks.Controls.Add(pnlTankButtons);

            this.ClientSize = new System.Drawing.Size(1260, 560);
            this.Controls.Add(this.lstSchedule);
            this.Controls.Add(grpTanks);
            this.Controls.Add(this.lstAlarms);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(grpForms);
            this.Name = "frm_Main";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.frm_Main_Load);
        }

        #endregion
    }
}
