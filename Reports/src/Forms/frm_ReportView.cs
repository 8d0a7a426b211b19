/*
 * Shows weighing records for a work order, formula code and time range in a local RDLC report.
 * Each query binds the first table of the returned DataSet under the name "WeighingRecord", which
 * the report file must use for its dataset.
 */
using FilesOperation;
using Microsoft.Reporting.WinForms;
using Reports.BLL.Forms;
using Reports.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Reports.Forms
{
    /// <summary>
    /// 报表视图 (M055)：称量记录(p_GetWeighingRecord)显示在报表控件中
    /// </summary>
    public partial class frm_ReportView : FrmTemp
    {
        public frm_ReportView(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            dtpFrom.Value = DateTime.Today;
            // Set once, before any report renders, so the viewer's own interface texts come from
            // ReportViewMessageClass.
            reportViewer1.Messages = new ReportViewMessageClass();
        }

        private void frm_ReportView_Load(object sender, EventArgs e)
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
                DataSet ds = new B_Rpt_WeighingRecord().GetWeighingRecord2(txtWorkOrderNo.Text.Trim(), dtpFrom.Value, dtpTo.Value, txtFormulaCode.Text.Trim());
                // The path is built from the assembly directory, so the Report folder must sit
                // beside the assembly.
                reportViewer1.LocalReport.ReportPath = Mtd.AssemblyDirectory + "/Report/rpt_WeighingRecord.rdlc";
                // Clearing before adding keeps repeated queries from stacking data sources under
                // the same name.
                reportViewer1.LocalReport.DataSources.Clear();
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingRecord", ds.Tables[0]));
                // The report renders the new data only after this refresh.
                reportViewer1.RefreshReport();
            }
            catch (Exception ex)
            {
                // A DataSet with no tables makes Tables[0] throw, and that error also lands here.
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
