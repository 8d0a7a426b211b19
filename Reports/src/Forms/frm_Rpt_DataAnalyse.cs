/*
 * Data analysis report form: the user picks one of three analyses in cbType and a date range.
 * btnQuery_Click formats both picker values with DateFormatConst.DBDateTimeFormat, calls the
 * matching B_Rpt_DataAnalyse query and binds the returned table to dgv1. btnExport_Click hands
 * that same grid to B_Common for Excel export. The grid's columns come from whatever the chosen
 * query returns.
 */
using FilesOperation;
using Reports.BLL;
using Reports.BLL.Forms;
using Reports.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Reports.Forms
{
    /// <summary>
    /// 数据分析报表 (M047)：按日产量、按时产量、原料耗用
    /// </summary>
    public partial class frm_Rpt_DataAnalyse : FrmTemp
    {
        public frm_Rpt_DataAnalyse(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Selecting index 0 up front makes the day-output query the default; it needs cbType
            // to hold at least one item, otherwise this throws.
            cbType.SelectedIndex = 0;
            // DateTime.Today is midnight, so the range starts at the beginning of the current day.
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_Rpt_DataAnalyse_Load(object sender, EventArgs e)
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
                B_Rpt_DataAnalyse bll = new B_Rpt_DataAnalyse();
                string from = dtpFrom.Value.ToString(DateFormatConst.DBDateTimeFormat);
                string to = dtpTo.Value.ToString(DateFormatConst.DBDateTimeFormat);
                // Only indexes 0 and 1 are matched explicitly; any other index, including -1,
                // falls through to the material-use analysis.
                switch (cbType.SelectedIndex)
                {
                    case 0:
                        dgv1.DataSource = bll.GetDayCrop(from, to);
                        break;
                    case 1:
                        dgv1.DataSource = bll.GetHourCrop(from, to);
                        break;
                    default:
                        dgv1.DataSource = bll.GetMaterialUseAnalyse(from, to);
                        break;
                }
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
