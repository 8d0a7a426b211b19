/*
 * Manual weighing query form: btnQuery_Click passes the two picker values as DateTime to
 * B_Rpt_WeighingRecord.GetManualWeighingRecord and binds the returned table to dgv1.
 * btnExport_Click hands the displayed grid to B_Common for Excel export.
 */
using FilesOperation;
using Reports.BLL;
using Reports.BLL.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Reports.Forms
{
    /// <summary>
    /// 手动称量查询 (M020)
    /// </summary>
    public partial class frm_Rpt_ManualWeighingInquiry : FrmTemp
    {
        public frm_Rpt_ManualWeighingInquiry(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Limits the grid to the designer's material number, weight and weigh-time columns,
            // bound by DataPropertyName; other returned fields are not shown.
            dgv1.AutoGenerateColumns = false;
            // The start picker shows seconds, so Today yields 00:00:00 of the current day as the
            // default lower bound.
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_Rpt_ManualWeighingInquiry_Load(object sender, EventArgs e)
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
                dgv1.DataSource = new B_Rpt_WeighingRecord().GetManualWeighingRecord(dtpFrom.Value, dtpTo.Value);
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
                // Exports what dgv1 currently holds, so an export before any query has only the
                // unfilled grid to work with.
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
