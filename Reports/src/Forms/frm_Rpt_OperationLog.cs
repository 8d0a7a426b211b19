/*
 * Queries the operation log and shows it in a read-only grid that can be exported to Excel. On
 * Load, the language is applied and the operator and form filter combos are filled from lookup
 * tables. Each table gets a blank first row. The query button sends the selected combo values, the
 * date range and a trimmed type text to the business layer. Export writes the grid as it currently
 * stands.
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
    /// 操作日志功能 (M072)
    /// </summary>
    public partial class frm_Rpt_OperationLog : FrmTemp
    {
        public frm_Rpt_OperationLog(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Only the designer columns are shown, each bound through its DataPropertyName, so
            // extra columns in the returned table stay hidden.
            dgv1.AutoGenerateColumns = false;
            // The start time defaults to midnight today. The end picker keeps its default value,
            // the moment the form was created.
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_Rpt_OperationLog_Load(object sender, EventArgs e)
        {
            SetLanguage();
            try
            {
                //操作人、操作窗体，空行为全部
                DataTable dtUser = new B_WordBank().GetUser();
                // The blank row goes in at index 0, so it is the item selected after binding.
                dtUser.Rows.InsertAt(dtUser.NewRow(), 0);
                cbOperator.DisplayMember = "UserName";
                cbOperator.ValueMember = "UserName";
                cbOperator.DataSource = dtUser;
                DataTable dtForm = new B_OperationLog().getOperationForm();
                dtForm.Rows.InsertAt(dtForm.NewRow(), 0);
                cbForm.DisplayMember = "OperatingForm";
                // The form combo shows the OperatingForm text but yields the OperatingFormcode
                // value for the query.
                cbForm.ValueMember = "OperatingFormcode";
                cbForm.DataSource = dtForm;
            }
            catch (Exception ex)
            {
                // If either lookup fails, the form still opens, and a combo may be left unbound.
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
                // For the blank row, SelectedValue is DBNull. Convert.ToString turns that into an
                // empty string, which is what reaches GetOperationLog.
                dgv1.DataSource = new B_OperationLog().GetOperationLog(Convert.ToString(cbOperator.SelectedValue), dtpFrom.Value, dtpTo.Value, Convert.ToString(cbForm.SelectedValue), txtType.Text.Trim());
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
