/*
 * Queries batch barcodes by work order, formula code and time range, and shows them in a grid with
 * an added tick column. Reprints a label for each ticked row through a Printer bound to the
 * station constant. The query handler adds the boolean "Select" column. The print handler then
 * reads that column and the data columns by cell name, so the grid's column names must match.
 * Every handler logs an exception and shows its message instead of letting it escape the click.
 */
using FilesOperation;
using Reports.BarcodePrint;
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
    /// 条码打印 (M056)：查询批次条码，勾选的行重新打印标签
    /// </summary>
    public partial class frm_PrintBarcode : FrmTemp
    {
        /// <summary>
        /// 打印站点（设备文件中的StationName）
        /// </summary>
        private const string StationName = "AWS";

        public frm_PrintBarcode(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // Columns are not generated from the table, so only columns declared on the grid
            // appear, and the print loop finds cells by those columns' names.
            dgv1.AutoGenerateColumns = false;
            // The start time defaults to midnight today; the end time keeps its initial value.
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_PrintBarcode_Load(object sender, EventArgs e)
        {
            // Runs on Load, after the constructor has stored the dictionaries the inherited
            // language setup uses.
            SetLanguage();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // Both text filters are trimmed, so a box holding only spaces is passed as an
                // empty string.
                DataTable dt = new B_Rpt_WeighingRecord().GetPrintBarcode(txtWorkOrderNo.Text.Trim(), dtpFrom.Value, dtpTo.Value, txtFormulaCode.Text.Trim());
                // The query result has no tick column. The default false gives each row a false
                // value rather than an empty one, so the print loop's Convert.ToBoolean reads
                // false for unticked rows.
                dt.Columns.Add(new DataColumn("Select", typeof(bool)) { DefaultValue = false });
                // Rebinding replaces the previous results, so any ticks made earlier are lost.
                dgv1.DataSource = dt;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 打印勾选的条码
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits the cell still being edited; without it the last box clicked may not yet
                // hold its value, and that row would be skipped.
                dgv1.EndEdit();
                // One printer is created per click and reused for every ticked row.
                Printer printer = new Printer(StationName);
                foreach (DataGridViewRow r in dgv1.Rows)
                {
                    // The placeholder new row and unticked rows are skipped, so with nothing
                    // ticked nothing prints.
                    if (r.IsNewRow || !Convert.ToBoolean(r.Cells["Select"].Value))
                    {
                        continue;
                    }
                    // Convert.ToString turns null or DBNull cells into empty strings, so a blank
                    // field still prints instead of throwing.
                    printer.PrintBarcode(Convert.ToString(r.Cells["Barcode"].Value), Convert.ToString(r.Cells["WorkOrderNo"].Value), Convert.ToString(r.Cells["Batch"].Value),
                        Convert.ToString(r.Cells["FormulaName"].Value), Convert.ToString(r.Cells["FormulaNo"].Value), Convert.ToString(r.Cells["ProductNo"].Value),
                        Convert.ToString(r.Cells["BatchWeight"].Value), Convert.ToString(r.Cells["WeighingTime"].Value));
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, so rows before the failing one are already printed
                // and rows after it are not.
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
