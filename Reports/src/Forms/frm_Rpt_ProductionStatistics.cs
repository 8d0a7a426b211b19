/*
 * Production statistics report form. On load it fills the shift box from B_Rpt_WeighingRecord.
 * Picking a shift copies that shift's start and end times onto the from/to pickers. The query
 * sends those two DateTime values to GetProductionStatistics and binds the result to the grid, and
 * export passes the grid as shown to B_Common for Excel output. Every handler logs any exception
 * and shows its message rather than letting it escape.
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
    /// 产量统计功能 (M071)：选班次时带出班次的起止时间
    /// </summary>
    public partial class frm_Rpt_ProductionStatistics : FrmTemp
    {
        /// <summary>
        /// AutoGenerateColumns off means the grid shows only its designer-defined columns. dtpFrom
        /// starts at today's midnight, so a shift chosen before any date change lands on today.
        /// </summary>
        public frm_Rpt_ProductionStatistics(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languageDic;
            dgv1.AutoGenerateColumns = false;
            dtpFrom.Value = DateTime.Today;
        }

        private void frm_Rpt_ProductionStatistics_Load(object sender, EventArgs e)
        {
            SetLanguage();
            try
            {
                //第一行为空班次
                cbShift.DisplayMember = "ShiftName";
                // DisplayMember is set first so each item shows its ShiftName. The selected
                // DataRowView is later read for StartTime and EndTime.
                cbShift.DataSource = new B_Rpt_WeighingRecord().GetShiftEntryByDate();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 班次的开始、结束时间设到起止时间上（跨零点的班次结束在次日）
        /// </summary>
        private void cbShift_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRowView row = cbShift.SelectedItem as DataRowView;
            TimeSpan start, end;
            // An entry whose times do not parse, such as a blank first row, leaves both pickers as
            // they are.
            if (row == null || !TimeSpan.TryParse(Convert.ToString(row["StartTime"]), out start) || !TimeSpan.TryParse(Convert.ToString(row["EndTime"]), out end))
            {
                return;
            }
            // Taking Date drops the time written by an earlier shift pick, so repeated picks stay
            // on the same calendar day.
            DateTime day = dtpFrom.Value.Date;
            dtpFrom.Value = day + start;
            // With dtpFrom on day D, shift 08:00–16:00 gives D 16:00, while 22:00–06:00 gives D+1
            // 06:00. Equal start and end also moves to the next day, giving a 24-hour span.
            dtpTo.Value = end > start ? day + end : day.AddDays(1) + end;
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                dgv1.DataSource = new B_Rpt_WeighingRecord().GetProductionStatistics(dtpFrom.Value, dtpTo.Value);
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
