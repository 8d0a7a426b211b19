/*
 * Lets the user search work orders by number, formula and time range, then shows a local RDLC
 * report for whichever grid row is selected. The shared B_BatchReport instance supplies the
 * formula list on load, the work order list on query, and five data tables plus header values on
 * each selection change. GetCriteria reads the filter controls. The selection handler reuses its
 * time range but replaces the order number and formula with the selected row's values. Every
 * handler logs and shows exceptions instead of letting them escape.
 */
using FilesOperation;
using Microsoft.Reporting.WinForms;
using Reports.BLL;
using Reports.BLL.Forms;
using Reports.Common;
using Reports.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Reports.Forms
{
    /// <summary>
    /// 批次称量报表 (M040)：查询工单，选中的工单在报表控件中显示批次、称量、报警、追溯和配方
    /// </summary>
    public partial class frm_Rpt_BatchReport : FrmTemp
    {
        /// <summary>
        /// One business object serves every handler for the form's lifetime.
        /// </summary>
        B_BatchReport bll = new B_BatchReport();

        public frm_Rpt_BatchReport(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            // The filter range starts at midnight today; the end picker keeps whatever value it
            // already has.
            dtpFrom.Value = DateTime.Today;
            reportViewer1.Messages = new ReportViewMessageClass();
        }

        private void frm_Rpt_BatchReport_Load(object sender, EventArgs e)
        {
            SetLanguage();
            try
            {
                //配方，空行为全部
                DataTable dt = bll.GetFormula();
                // A blank row at index 0 becomes the first combo item; its FormulaCode is DBNull,
                // which Convert.ToString in GetCriteria turns into an empty string.
                dt.Rows.InsertAt(dt.NewRow(), 0);
                cbFormula.DisplayMember = "FormulaName";
                cbFormula.ValueMember = "FormulaCode";
                cbFormula.DataSource = dt;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        private ReportsModel GetCriteria()
        {
            // The order number is trimmed, so a box holding only spaces gives an empty filter.
            return new ReportsModel()
            {
                WorkOrderNo = txtWorkOrderNo.Text.Trim(),
                FormulaCode = Convert.ToString(cbFormula.SelectedValue),
                FromTime = dtpFrom.Value,
                ToTime = dtpTo.Value
            };
        }

        /// <summary>
        /// 查询工单
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                dgv1.DataSource = bll.GetWorkOrder(GetCriteria());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 显示选中工单的报表
        /// </summary>
        private void dgv1_SelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow is null while the grid is empty or being rebound, and the new-row
            // placeholder holds no data, so neither case builds a report.
            if (dgv1.CurrentRow == null || dgv1.CurrentRow.IsNewRow)
            {
                return;
            }
            try
            {
                ReportsModel rm = GetCriteria();
                // Row values override the typed filters so the report follows the selected order.
                // Cells are looked up by column name, so a grid without WorkOrderNo or FormulaCode
                // columns throws into the catch below.
                rm.WorkOrderNo = Convert.ToString(dgv1.CurrentRow.Cells["WorkOrderNo"].Value);
                rm.FormulaCode = Convert.ToString(dgv1.CurrentRow.Cells["FormulaCode"].Value);
                string woBeginTime = "", woFinishTime = "", formulaCreateTime = "";
                // Fills the three header strings by ref; any the call leaves unset stay empty.
                bll.GetRdlcParameters(rm.WorkOrderNo, rm.FormulaCode, ref woBeginTime, ref woFinishTime, ref formulaCreateTime);
                LocalReport report = reportViewer1.LocalReport;
                report.ReportPath = Mtd.AssemblyDirectory + "/Report/rpt_BatchReport.rdlc";
                // Clearing first drops the previous selection's tables. The five names below must
                // match the datasets in rpt_BatchReport.rdlc, just as the parameter names must
                // match its parameters.
                report.DataSources.Clear();
                report.DataSources.Add(new ReportDataSource("CompletedBatch", bll.GetCompletedBatch(rm)));
                report.DataSources.Add(new ReportDataSource("WeighingRecord", bll.GetWeighingRecord(rm)));
                report.DataSources.Add(new ReportDataSource("AlarmMsg", bll.GetAlarmMsg(rm)));
                report.DataSources.Add(new ReportDataSource("TraceData", bll.GetTraceData(rm)));
                report.DataSources.Add(new ReportDataSource("WorkOrderFormula", bll.GetWorkOrderFormula(rm)));
                report.SetParameters(new ReportParameter[] {
                    new ReportParameter("WorkOrderNo", rm.WorkOrderNo),
                    new ReportParameter("WOBeginTime", woBeginTime),
                    new ReportParameter("WOFinishTime", woFinishTime),
                    new ReportParameter("FormulaCreateTime", formulaCreateTime) });
                reportViewer1.RefreshReport();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 导出工单列表
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancelling the dialog writes nothing.
                SaveFileDialog sfd = new SaveFileDialog() { Filter = "CSV|*.csv", FileName = "BatchReport.csv" };
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // Exports the rows as the grid shows them now, not a fresh query.
                    bll.Export(sfd.FileName, new B_Common().GetDgvToTable(dgv1));
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
