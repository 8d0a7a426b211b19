/*
 * Lists automatic scale-check records for a time range in a grid and exports the grid as shown.
 * Query is protected virtual, so a derived form can change the data source and keep the binding,
 * export and error handling. The grid's columns come only from the designer, each bound by
 * DataPropertyName, so the table returned must carry those column names.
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
    /// 自动校秤记录 (M058)
    /// </summary>
    public partial class frm_Rpt_AutoCheckScaleRecord : FrmTemp
    {
        public frm_Rpt_AutoCheckScaleRecord(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Result columns not declared on the grid stay hidden, and declared columns missing
            // from the result show empty.
            dgv1.AutoGenerateColumns = false;
            // The start time defaults to midnight today.
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_Rpt_AutoCheckScaleRecord_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // Whatever table Query returns replaces the previous binding.
                dgv1.DataSource = Query(dtpFrom.Value, dtpTo.Value);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 查询校秤记录
        /// </summary>
        protected virtual DataTable Query(DateTime fromTime, DateTime toTime)
        {
            // Both times are passed unchanged, with no check that the start precedes the end.
            return new B_Rpt_WeighingRecord().GetAutoCheckScaleRecord(fromTime, toTime);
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
