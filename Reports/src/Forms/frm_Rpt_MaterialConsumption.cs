/*
 * Queries material consumption records for a date range, grouping choice and material number, and
 * shows them in a grid that can be exported to Excel. The constructor stores the shared
 * configuration, user and language dictionaries and sets the default grouping. Load then applies
 * the language. Each button runs one business-layer call inside the same log-and-show error
 * handling.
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
    /// 原料耗用查询 (M019)
    /// </summary>
    public partial class frm_Rpt_MaterialConsumption : FrmTemp
    {
        public frm_Rpt_MaterialConsumption(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // 0 按年，1 按月，2 按日
            cbType.SelectedIndex = 2;
        }

        private void frm_Rpt_MaterialConsumption_Load(object sender, EventArgs e)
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
                // The combo's raw index (0, 1 or 2, as set in the constructor) is passed as the
                // grouping value, so reordering the combo items changes what is requested.
                dgv1.DataSource = new B_Rpt_WeighingRecord().GetMicroMaterialRecord(dtpFrom.Value, dtpTo.Value, cbType.SelectedIndex, txtMaterialNo.Text.Trim());
            }
            catch (Exception ex)
            {
                // The grid is only re-bound after a successful call, so on failure it keeps
                // showing the previous result.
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
                // The export reads from the grid itself, so it writes whatever the last successful
                // query left bound.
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
