/*
 * Traces weighing records by batch barcode. The constructor keeps the config, user and language
 * dictionaries and Load applies the language. Query fills dgv1 from the trimmed barcode, and
 * export sends the grid to Excel. Either button logs a failure and shows its message, leaving the
 * grid as it was.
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
    /// 批次条码追溯 (M014)
    /// </summary>
    public partial class frm_WeighingBarcode : FrmTemp
    {
        public frm_WeighingBarcode(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Only the columns already defined on dgv1 are shown, so the query's table must carry
            // the fields those columns are bound to.
            dgv1.AutoGenerateColumns = false;
        }

        private void frm_WeighingBarcode_Load(object sender, EventArgs e)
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
                // An empty box is passed as an empty string. Only the first table of the returned
                // set is shown.
                dgv1.DataSource = new B_Rpt_WeighingRecord().GetWeighingBarcode(txtBarcode.Text.Trim()).Tables[0];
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
