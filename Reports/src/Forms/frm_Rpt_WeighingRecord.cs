/*
 * Weighing-record query form. The query sends the work order number and a time range, as
 * database-formatted strings, to GetWeighingRecord. That call returns the grid rows and, through
 * the ref parameter, a material table with channel numbers. The material table relabels the
 * matching grid columns. CellFormatting then splits each material cell so only the weight shows,
 * and weighings flagged as errors turn red.
 */
using FilesOperation;
using Reports.BLL;
using Reports.BLL.Forms;
using Reports.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Reports.Forms
{
    /// <summary>
    /// 称量记录查询 (M013)：每个原料一列，单元格为“克数|IsError”
    /// </summary>
    public partial class frm_Rpt_WeighingRecord : FrmTemp
    {
        public frm_Rpt_WeighingRecord(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Only dtpFrom is reset to today. dtpTo keeps the picker's default value.
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_Rpt_WeighingRecord_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// 查询：不勾选按时间时不限时间
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                DataTable dtMaterial = null;
                // DBDateTimeFormat turns both pickers into the text form the query layer expects.
                string from = chkTime.Checked ? dtpFrom.Value.ToString(DateFormatConst.DBDateTimeFormat) : "";
                string to = dtpTo.Value.ToString(DateFormatConst.DBDateTimeFormat);
                // Grid columns are named from the returned table, which is why the header loop
                // below can find them by material name.
                dgv1.DataSource = new B_Rpt_WeighingRecord().GetWeighingRecord(txtWorkOrderNo.Text.Trim(), from, to, ref dtMaterial);
                //原料列标题：原料(通道号)
                foreach (DataRow item in dtMaterial.Rows)
                {
                    string name = item["MaterialNo"].ToString();
                    // The stored material number has its first and last characters dropped to
                    // match the column name. A five-character value keeps characters 1 to 3.
                    name = name.Substring(1, name.Length - 2);
                    // The Contains check skips materials that have no column in this result
                    // instead of failing on a missing key.
                    if (dgv1.Columns.Contains(name))
                    {
                        dgv1.Columns[name].HeaderText = name + "(" + item["ChannelNo"] + ")";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 原料单元格只显示克数，称量异常的标红
        /// </summary>
        private void dgv1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            string value = e.Value as string;
            // Columns 0 and 1 hold non-material data and are left as bound. Text without '|' is
            // also shown unchanged.
            if (e.ColumnIndex < 2 || value == null || value.IndexOf('|') < 0)
            {
                return;
            }
            string[] cell = value.Split('|');
            e.Value = cell[0];
            // Any flag other than "0" marks the cell red: "12.5|1" shows 12.5 in red, while
            // "12.5|0" shows 12.5 in the default colour.
            if (cell[1] != "0")
            {
                e.CellStyle.ForeColor = Color.Red;
            }
            // Setting FormattingApplied tells the grid to use the value set here without further
            // conversion.
            e.FormattingApplied = true;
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
