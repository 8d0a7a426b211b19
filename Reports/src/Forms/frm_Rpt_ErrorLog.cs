/*
 * Error-log query form: on load it fills cbAlarmGroup from B_Rpt_ErrorLog, with a blank entry
 * first. btnQuery_Click passes the picker range and the selected group to B_WordBank.GetAlarmLog
 * and binds the result to dgv1. Export sends the displayed grid to B_Common.
 */
using FilesOperation;
using Reports.BLL;
using Reports.BLL.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Reports.Forms
{
    /// <summary>
    /// 异常记录查询 (M015)
    /// </summary>
    public partial class frm_Rpt_ErrorLog : FrmTemp
    {
        public frm_Rpt_ErrorLog(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Without this the grid would add a column for every returned field; with it only the
            // six designer columns show, matched by DataPropertyName.
            dgv1.AutoGenerateColumns = false;
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_Rpt_ErrorLog_Load(object sender, EventArgs e)
        {
            SetLanguage();
            try
            {
                //报警组，空行为全部
                DataTable dt = new B_Rpt_ErrorLog().GetAlarmGroup();
                // The new row's fields are DBNull, so when it is selected, Convert.ToString turns
                // its SelectedValue into an empty string at query time.
                dt.Rows.InsertAt(dt.NewRow(), 0);
                cbAlarmGroup.DisplayMember = "AlarmGroup";
                cbAlarmGroup.ValueMember = "AlarmGroup";
                // DataSource is set last so the display and value members already point at the
                // AlarmGroup column when binding happens.
                cbAlarmGroup.DataSource = dt;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // If loading the groups failed, SelectedValue is null and Convert.ToString also
                // yields an empty string, the same as the blank entry.
                dgv1.DataSource = new B_WordBank().GetAlarmLog(dtpFrom.Value, dtpTo.Value, Convert.ToString(cbAlarmGroup.SelectedValue));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                new B_Common().DataGridviewShowToExcel(dgv1, true);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
