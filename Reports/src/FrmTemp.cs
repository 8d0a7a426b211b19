/*
 * Base form for the report screens. When it loads, it copies the public systemConfig, loginUser
 * and languageDic dictionaries into Mtd's members. It fills Mtd's app config list and word mapping
 * only when they are still empty. Derived forms then call SetLanguage, which reads a
 * column-display XML file from the assembly directory, applies the form language, and walks every
 * control to show or hide DataGridView columns. Each step catches its own errors and shows them,
 * so a failure leaves the form open with partial settings.
 */
using FilesOperation;
using Reports.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
namespace Reports
{
    public partial class FrmTemp : global::FrmTemp.PublicFrmTemp
    {
        /// <summary>
        /// The creator must fill this after construction and before the form is shown, because
        /// AfterLoad reads it only once, when Load fires.
        /// </summary>
        public Dictionary<string, string> systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> loginUser = new Dictionary<string, string>();
        public Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// Stays empty when ReportColumnDisplay.xml is missing, and then no grid column is changed.
        /// </summary>
        DataSet dsReportColumnDisplay = new DataSet();

        public FrmTemp()
        {
            InitializeComponent();
            // Deferring the work to Load gives the creator time to fill the public dictionaries
            // after the constructor returns.
            this.Load += new EventHandler(AfterLoad);
        }
        /// <summary>
        /// 加载之后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AfterLoad(object sender, EventArgs e)
        {
            try
            {

                // An empty systemConfig skips all settings, so Mtd keeps the values it already
                // holds.
                if (systemConfig.Count > 0)
                {
                    // A missing key shows its own message box and leaves the matching Mtd member
                    // unchanged; the remaining keys are still read.
                    if (KeyTips(systemConfig, "connstring"))
                    {
                        Mtd.ConnString = systemConfig["connstring"];
                    }
                    if (KeyTips(systemConfig, "DBIP"))
                    {
                        Mtd.DBIP = systemConfig["DBIP"];
                    }
                    if (KeyTips(systemConfig, "MachineID"))
                    {
                        Mtd.MachineID = systemConfig["MachineID"];
                    }
                    if (KeyTips(systemConfig, "Language"))
                    {
                        Mtd.Language = systemConfig["Language"];
                    }
                    if (KeyTips(systemConfig, "RedisConns"))
                    {
                        Mtd.RedisConns = systemConfig["RedisConns"];
                    }
                    if (KeyTips(systemConfig, "RedisIP"))
                    {
                        Mtd.RedisIP = systemConfig["RedisIP"];
                    }
                    if (KeyTips(systemConfig, "WorkOrderCompletionPath"))
                    {
                        Mtd.WorkOrderCompletionPath = systemConfig["WorkOrderCompletionPath"];
                    }
                    if (KeyTips(systemConfig, "CreateBarcode"))
                    {
                        // Case-insensitive: "y" or "Y" gives true, and any other value gives
                        // false.
                        Mtd.CreateBarcode = systemConfig["CreateBarcode"].ToUpper() == "Y" ? true : false;
                    }
                    if (KeyTips(systemConfig, "FactoryCode"))
                    {
                        Mtd.FactoryCode = systemConfig["FactoryCode"];
                    }
                    if (KeyTips(systemConfig, "ScaleNum"))
                    {
                        // "12" becomes 12. A non-numeric value throws FormatException and a value
                        // above 32767 throws OverflowException. Either one jumps to the catch and
                        // skips every later step, including the user and language setup.
                        Mtd.ScaleNum = Convert.ToInt16(systemConfig["ScaleNum"]);
                    }
                    if (KeyTips(systemConfig, "EmptyScaleNum"))
                    {
                        Mtd.EmptyScaleNum = Convert.ToInt16(systemConfig["EmptyScaleNum"]);
                    }
                    if (KeyTips(systemConfig, "EachScaleBucketNum"))
                    {
                        Mtd.EachScaleBucketNum = Convert.ToInt16(systemConfig["EachScaleBucketNum"]);
                    }
                    // Runs only while the list is empty, so later forms skip the call once it has
                    // entries.
                    if (Mtd.AppConfigList.Count <= 0)
                    {
                        Reports.BLL.Forms.B_AppConfig appConfig = new Reports.BLL.Forms.B_AppConfig();
                        appConfig.GetAppConfigList();
                    }
                }
                if (loginUser.Count > 0)
                {
                    // When loginUser is non-empty, it must contain both UserNo and UserName, or
                    // the indexer throws KeyNotFoundException.
                    Mtd.UserNo = loginUser["UserNo"];
                    Mtd.UserName = loginUser["UserName"];
                }
                if (Mtd.listWordLangMapping.Count <= 0)
                {
                    Mtd.listWordLangMapping = LoadFormWordMapping(Mtd.AssemblyDirectory);
                }

                // Only the first form that finds Mtd.languageDic empty publishes its dictionary;
                // later forms share that same reference.
                if (Mtd.languageDic.Count <= 0)
                {
                    Mtd.languageDic = this.languageDic;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 检验键位提示
        /// </summary>
        /// <param name="keyValues"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool KeyTips(Dictionary<string, string> keyValues, string key)
        {
            // Returns false after naming the missing key, so a caller checking several keys may
            // show several boxes in a row.
            if (!keyValues.ContainsKey(key))
            {
                MessageBox.Show("缺少系统配置项【" + key + "】");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置界面的语种
        /// </summary>
        protected void SetLanguage()
        {
            // Reads Mtd.Language and the mappings that AfterLoad stores, so call it after Load.
            // The XML is read first because SetReporDisplay needs dsReportColumnDisplay.
            try
            {
                GetReportColumnDisplayDataSet();
                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);
                SetReporDisplay(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 设置报表显示字段
        /// </summary>
        /// <param name="ctl"></param>
        private void SetReporDisplay(Control ctl)
        {
            foreach (Control item in ctl.Controls)
            {
                // This is an exact type match, so a subclass of DataGridView is not adjusted. The
                // recursive call still searches every child at any depth, grids included.
                if (item.GetType() == typeof(DataGridView))
                {
                    SetReportColumnDisplay((DataGridView)item);
                }
                SetReporDisplay(item);
            }
        }
        /// <summary>
        /// 从报表字段显示配置文件提取配置数据
        /// </summary>
        /// <returns></returns>
        private void GetReportColumnDisplayDataSet()
        {
            try
            {
                if (File.Exists(Mtd.AssemblyDirectory + "/XML/ReportColumnDisplay.xml"))
                {
                    dsReportColumnDisplay.ReadXml(Mtd.AssemblyDirectory + "/XML/ReportColumnDisplay.xml");
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(e);
            }
        }
        /// <summary>
        /// 设置DataGridView控件中字段的显示
        /// </summary>
        /// <param name="c"></param>
        private void SetReportColumnDisplay(DataGridView c)
        {
            try
            {
                // The table name joins the form's Name and the grid's Name with no separator. For
                // example, form "frm_Rpt_ErrorLog" with grid "dgvMain" looks up table
                // "frm_Rpt_ErrorLogdgvMain".
                if (dsReportColumnDisplay.Tables.Count > 0 && dsReportColumnDisplay.Tables.Contains(Name + c.Name))
                {
                    SetDataGridViewColumnDisplay(dsReportColumnDisplay.Tables[Name + c.Name], c);
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(e);
            }
        }
        /// <summary>
        /// 设置报表控件中字段的显示
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dgv"></param>
        private void SetDataGridViewColumnDisplay(DataTable dt, DataGridView dgv)
        {
            try
            {
                string columnName = "";
                // Each row names one column. Unlisted columns keep their visibility, names the
                // grid lacks are skipped, and a later row for the same column overrides an earlier
                // one.
                foreach (DataRow item in dt.Rows)
                {
                    columnName = item["ColumnName"].ToString();
                    if (dgv.Columns.Contains(columnName))
                    {
                        // Case-sensitive, unlike CreateBarcode: only "Y" shows the column, so "y"
                        // hides it. A table without ColumnName or Visible fields throws and is
                        // caught below.
                        dgv.Columns[columnName].Visible = item["Visible"].ToString() == "Y" ? true : false;
                    }
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(e);
            }
        }
    }
}
