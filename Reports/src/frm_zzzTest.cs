/*
 * Test host form that loads appSettings into a config dictionary, decrypting two entries, and sets
 * a fixed default user. It passes both, with a shared language dictionary, to a login component.
 * That component's FrmAutoList decides which menu entries stay visible by matching each entry's
 * Tag code, and the form closes when the list is absent or empty. Each visible entry opens one
 * report form modally, hands it the same three dictionaries, and disposes it once the dialog
 * returns.
 */
using Reports.Common;
using Reports.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
namespace Reports
{
    public partial class frm_zzzTest : Form
    {
        /// <summary>
        /// 系统配置参数
        /// </summary>
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        /// <summary>
        /// 登录人员变量
        /// </summary>
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        /// <summary>
        /// 多语言词典
        /// </summary>
        private Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        /// <summary>
        /// 登录人员角色清单
        /// </summary>
        private List<string> roleList = new List<string>();
        /// <summary>
        /// 登录控件
        /// </summary>
        private LoginFrom frm = new LoginFrom();

        public frm_zzzTest()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_zzzTest_Load(object sender, EventArgs e)
        {
            // Any exception from reading settings, decrypting or logging in shows its message and
            // exits the whole application, not only this form.
            try
            {
                //获取系统配置参数
                foreach(var key in ConfigurationManager.AppSettings.AllKeys)
                {
                    //解码Redis服务器IP地址端口和数据库服务器IP地址
                    switch (key) {
                        // RedisConns and connstring are stored decrypted with Mtd.Decrypt and the
                        // fixed key, so every form receiving _systemConfig gets the decrypted
                        // values. All other entries are copied unchanged.
                        case "RedisConns":
                            _systemConfig.Add(key, Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings[key]));
                            break;
                        case "connstring":
                            _systemConfig.Add(key, Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings[key]));
                            break;
                        default:
                            _systemConfig.Add(key, ConfigurationManager.AppSettings[key]);
                            break;
                    }
                }
                //获取当前登录用户
                _loginUser.Add("UserName", "default");
                // Both keys are filled because FrmTemp.AfterLoad indexes UserNo and UserName
                // directly whenever the dictionary is non-empty.
                _loginUser.Add("UserNo", "default");
                //组件名称
                _systemConfig["ComponentName"] = "Component";
                //加载登录授权控件
                frm.LoadLogin(_systemConfig, languageDic);
                //根据权限设置菜单显示状态
                if (frm.LoginFrm == null || frm.LoginFrm.FrmAutoList == null || frm.LoginFrm.FrmAutoList.Count <= 0)
                {
                    // Reached when the login component produced no result or granted no codes. The
                    // menu loop below never runs in this case.
                    MessageBox.Show("没有权限操作");
                    this.Close();
                    return;
                }
                // An entry stays visible only when its Tag appears in FrmAutoList; for example,
                // the entry tagged "M013" shows only if the list contains "M013". Entries with a
                // null Tag keep their designer visibility.
                foreach (ToolStripMenuItem main in this.menuStrip1.Items)
                {
                    foreach (ToolStripMenuItem child in main.DropDownItems)
                    {
                        if (child.Tag != null)
                        {
                            // Compares each Tag's text with the granted codes using exact,
                            // case-sensitive equality, so duplicate codes in the list change
                            // nothing.
                            child.Visible = frm.LoginFrm.FrmAutoList.Where(w => w == child.Tag.ToString()).Count() > 0;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                // Exit closes every window, so a failed setup never leaves this menu usable.
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// Every handler follows one pattern. The local frm hides the LoginFrom field of the same
        /// name. The dictionaries are passed by reference, so a report form that changes them
        /// affects forms opened later.
        /// </summary>
        private void 称量记录查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_WeighingRecord frm = new frm_Rpt_WeighingRecord(_systemConfig, _loginUser, languageDic);
            // ShowDialog blocks this handler until the report closes.
            frm.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so this explicit
            // Dispose releases its resources.
            frm.Dispose();
        }

        private void 批次条码追溯ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_WeighingBarcode frm = new frm_WeighingBarcode(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 异常记录查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_ErrorLog frm = new frm_Rpt_ErrorLog(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 料桶存量调整记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_BucketStockAdjust frm = new frm_Rpt_BucketStockAdjust(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 工单耗用统计ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_WorkOrderCostAnalysis frm = new frm_Rpt_WorkOrderCostAnalysis(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 料桶入料记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_BucketStockInRecord frm = new frm_Rpt_BucketStockInRecord(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 原料耗用查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_MaterialConsumption frm = new frm_Rpt_MaterialConsumption(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 手动称量查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_ManualWeighingInquiry frm = new frm_Rpt_ManualWeighingInquiry(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 产量统计功能ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_ProductionStatistics frm = new frm_Rpt_ProductionStatistics(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 操作日志功能ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_OperationLog frm = new frm_Rpt_OperationLog(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void frmRptBatchReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_BatchReport frm = new frm_Rpt_BatchReport(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 料桶手工入料ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens frm_Rpt_DataAnalyse, which matches the entry's text "数据分析报表" rather than its
            // field name.
            frm_Rpt_DataAnalyse frm = new frm_Rpt_DataAnalyse(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 空桶复秤记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_Rpt_EmptyBucketCheckScaleRecord frm = new frm_Rpt_EmptyBucketCheckScaleRecord(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void frmRptAutoCheckScaleRecordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The handler runs no permission check of its own; access depends only on the
            // visibility set in frm_zzzTest_Load.
            frm_Rpt_AutoCheckScaleRecord frm = new frm_Rpt_AutoCheckScaleRecord(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 报表视图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frm_ReportView frm = new frm_ReportView(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void 条码打印ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Barcode printing gets the same three shared dictionaries as the report forms.
            frm_PrintBarcode frm = new frm_PrintBarcode(_systemConfig, _loginUser, languageDic);
            frm.ShowDialog();
            frm.Dispose();
        }
    }
}
