/*
 * Dialog for adding a weight of material to a tank without a barcode. On load it makes sure the
 * shared Redis connection and database 14 exist, then fills the tank and material lists from one
 * table. On OK it validates the weight, saves through B_MaterialBarcode, writes three
 * operation-log rows, raises FinishStockAdd, bumps a shared Redis counter, and closes only when
 * the close box is checked. The form is exported to the composition container under the name M041.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ComponentParts;
using Materials.Common;
using FilesOperation;
using System.Data;

using System.ComponentModel.Composition;
using System.Data.SqlClient;
using StackExchange.Redis;
using Materials.BLL;
using Materials.BLL.Forms;
using FrmTemp;
namespace Materials.Forms
{
    [ExportMetadata("name", "M041")]
    [Export(typeof(IFormManageCompose))]
    public partial class frm_TankStorageAdd : FrmTemp.FrmTemp
    {
        #region Drive Event
        public delegate void ParamEventArgs();
        /// <summary>
        /// Raised after a successful save and before the Redis counter changes; with no handler
        /// attached it is skipped.
        /// </summary>
        public event ParamEventArgs FinishStockAdd;
        #endregion


        #region public field
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        #endregion
        #region Constructor
        /// <summary>
        /// Designer constructor; it leaves the configuration, user and language members unset.
        /// </summary>
        public frm_TankStorageAdd()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Called by the composition container with the named imports; the values go to the
        /// base-class members, not to _systemConfig and _loginUser.
        /// </summary>
        [ImportingConstructor]
        public frm_TankStorageAdd([Import("SystemConfig")]Dictionary<string, string> systemConfig, [Import("LoginUser")]Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }
        #endregion

        #region private Method
        private void frm_TankStorageAdd_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                if (string.IsNullOrEmpty(Mtd.RedisConns))
                {
                    MessageBox.Show("获取不到Redis连接地址，无法进行Redis连接");
                    return;
                }
                // The connection and database 14 are kept in static Mtd fields, so they are
                // created once and reused while set.
                if (Mtd.rdServer == null)
                    Mtd.rdServer = new RedisService.Redis.RedisServer(Mtd.RedisConns, Mtd.RedisIP, 6379);
                if (Mtd.rhdb14 == null)
                    Mtd.rhdb14 = Mtd.rdServer.GetDataBase(14);

                B_MaterialBarcode bll = new B_MaterialBarcode();
                DataTable dt = bll.GetTankAndMaterials();
                // Both combo boxes bind to the same DataTable, so WinForms gives them one currency
                // manager: picking a tank moves the material box to that row, keeping the pair
                // matched.
                cbTankNo.DisplayMember = "BucketNo";
                cbTankNo.ValueMember = "BucketNo";
                cbTankNo.DataSource = dt;

                cbMaterialNo.DisplayMember = "PartNo";
                cbMaterialNo.ValueMember = "PartNo";
                cbMaterialNo.DataSource = dt;
            }
            catch (RedisException)
            {
                MessageBox.Show("Redis服务连接异常");
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Trace);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 料桶手工入料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // With nothing selected SelectedValue is null and ToString throws, which the outer
                // catch shows as a message.
                string materialNo = cbMaterialNo.SelectedValue.ToString();
                string btNO = cbTankNo.SelectedValue.ToString();
                string wt = txtWt.Text.Trim();
                Mtd mtd = new Mtd();
                // An empty or non-numeric weight stops here, before anything is saved.
                if (string.IsNullOrEmpty(wt) || !mtd.isFloat(wt))
                {
                    MessageBox.Show(Materials.Common.Mtd.GetWordByCode("W0047", "请输入正确格式的重量"));
                    txtWt.Focus(); txtWt.SelectAll();
                    return;
                }
                B_MaterialBarcode bll = new B_MaterialBarcode();
                // If the save throws, control jumps to the outer catch: no log rows, no event and
                // no counter change.
                bll.AddTankStorageWithoutBarcode(materialNo, btNO, decimal.Parse(wt));
                //写操作日志
                try
                {
                    //记录 1. 料桶编号  2. 料桶原料编号  3. 填入重量
                    List<OperationLogModel> listOper = new List<OperationLogModel>();
                    // Header shared by all three log rows; each row below adds only a field code
                    // and its new value. Logging sits in its own try, so a failure there is only
                    // traced and the saved entry still raises the event and bumps the counter.
                    OperationLogModel operationlog = new OperationLogModel()
                    {
                        Operator = Mtd.UserName,
                        OperatingForm = "W0091",
                        OperatingType = "W0417",
                        OperatingTime = DateTime.Now,
                    };
                    listOper.Add(new OperationLogModel() { Field = "W0013", NewValue = btNO });
                    listOper.Add(new OperationLogModel() { Field = "W0424", NewValue = materialNo });
                    listOper.Add(new OperationLogModel() { Field = "W0092", NewValue = wt });
                    //添加到操作日志
                    B_OperationLog bllm = new B_OperationLog();
                    bllm.AddOperationLogs(listOper, operationlog);

                }
                catch (Exception ex)
                {
                    FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Trace);
                }
                if (FinishStockAdd != null)
                {
                    FinishStockAdd();
                }
                // The shared counter runs 1..254 and wraps: 253 becomes 254, 254 becomes 1, and a
                // missing value starts at 1. Redis reads and sets it in one step, so entries saved
                // at the same time on two stations each count; FireAndForget means the write is
                // not awaited or confirmed.
                Mtd.rhdb14.RedisDatabase.ScriptEvaluate("local n = (tonumber(redis.call('HGET', KEYS[1], ARGV[1])) or 0) + 1 if n >= 255 then n = 1 end redis.call('HSET', KEYS[1], ARGV[1], n)",
                    new RedisKey[] { "MaterialAndBucket" }, new RedisValue[] { "BucketStock" }, CommandFlags.FireAndForget);
                // Left unchecked, the form stays open with its inputs for another entry.
                if (cbClose.Checked)
                    DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
