/*
 * Runs report forms over uncommon data: a filter that matches nothing, a weighing whose value is
 * NULL, and a batch marked invalid. Sql binds its values by position as @p0, @p1 and so on.
 * Weighings uses it to rebuild one work order's weighing rows before each form is opened and
 * queried.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Reports.Common;
using Reports.Forms;
using Xunit;
using static Tests.ReportForms.ReportFormsHelper;

namespace Tests.ReportForms
{
    /// <summary>
    /// 报表窗体在少见的数据上：没有匹配的原料（M013）、空的称量值（M047）、作废的批次（M040）。测试的行用 RFX 前缀
    /// </summary>
    [Collection("ProcessSettings")]
    public class ReportFaultsTests
    {
        /// <summary>
        /// 带参数执行一条 SQL：值依次为 @p0、@p1…，null 为 NULL
        /// </summary>
        static void Sql(string sql, params object[] values)
        {
            // A value's position in the array gives its parameter name, and null becomes
            // DBNull.Value so the column is written as NULL.
            Exec(sql, values.Select((v, i) => new SqlParameter("@p" + i, v ?? DBNull.Value)).ToArray());
        }

        /// <summary>
        /// 先删掉工单 workOrderNo 的称量记录，再每批插一行（通道 NO.01，kg 为 null 时称量值为 NULL）
        /// </summary>
        static void Weighings(string workOrderNo, params (int batch, string materialNo, decimal? kg, int isValid, DateTime time)[] rows)
        {
            Sql("delete from t_MFG_WeighingRecord where WorkOrderNo=@p0", workOrderNo);
            foreach (var r in rows)
            {
                // A null kg is passed through as a NULL WeighingValue; IsError is always 0 and the
                // channel is always NO.01.
                Sql("insert into t_MFG_WeighingRecord(WorkOrderNo,Batch,MaterialNo,ChannelNo,WeighingValue,IsError,IsValid,WeighTime) values(@p0,@p1,@p2,'NO.01',@p3,0,@p4,@p5)",
                    workOrderNo, r.batch, r.materialNo, r.kg, r.isValid, r.time);
            }
        }

        [Fact]
        public void WeighingRecordOfAWorkOrderMatchingNothingIsAnEmptyGrid()
        {
            Weighings("RFX13WO", (1, "RFX13-A", 0.1m, 1, new DateTime(2002, 4, 13, 10, 0, 0)));
            using (frm_Rpt_WeighingRecord form = Open<frm_Rpt_WeighingRecord>())
            {
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RFX13WO";
                Assert.Empty(Query(form));
                Assert.Single(Rows(form, "WorkOrderNo"));
                // A second query on a number with no rows must leave the grid empty without
                // raising a message.
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RFX13NONE";
                Assert.Empty(Query(form));
                Assert.Empty(Rows(form, "WorkOrderNo", "Batch"));
            }
        }

        [Fact]
        public void DataAnalyseCountsANullWeightAsZero()
        {
            DateTime time = new DateTime(2002, 4, 7, 10, 0, 0);
            Weighings("RFX47WO", (1, "RFX47-A", 0.1m, 1, time), (2, "RFX47-B", null, 1, time));
            using (frm_Rpt_DataAnalyse form = Open<frm_Rpt_DataAnalyse>())
            {
                Range(form, time.Date, time.Date.AddDays(1));
                Assert.Empty(Query(form));
                // Two batches are counted, but only the 0.1 kg adds to the weight, giving 100 g:
                // the NULL weighing counts as zero.
                Assert.Equal(new[] { "2002-04-07|2|100" }, Rows(form, "CropTime", "BatchQty", "Weight"));
                Ctl<ComboBox>(form, "cbType").SelectedIndex = 2;
                Assert.Empty(Query(form));
                // In the per-material view, the NULL weighing shows 0 weight and 0 percent, and
                // RFX47-A holds all 100 g, which is 100 percent.
                Assert.Equal(new[] { "RFX47-A|100|100", "RFX47-B|0|0" }, Rows(form, "MaterialNo", "Weight", "Percent"));
            }
        }

        [Fact]
        public void BatchReportFinishTimeLeavesOutAnInvalidBatch()
        {
            Sql("delete from t_MFG_WorkOrder where WorkOrderNo=@p0", "RFX40WO");
            Sql("insert into t_MFG_WorkOrder(WorkOrderNo,FormulaGUID) values(@p0,@p1)", "RFX40WO", "RFX40G");
            DateTime valid = new DateTime(2002, 4, 8, 10, 0, 0);
            // Batch 2 is one hour later but has IsValid 0, so the finish time in the header must
            // be that of batch 1.
            Weighings("RFX40WO", (1, "RFX40-A", 0.1m, 1, valid), (2, "RFX40-A", 0.1m, 0, valid.AddHours(1)));
            using (frm_Rpt_BatchReport form = Open<frm_Rpt_BatchReport>())
            {
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RFX40WO";
                Range(form, valid.Date, valid.Date.AddDays(1));
                Assert.Empty(Query(form));
                // The header is read from the first Label inside the viewer's first child control.
                Label head = Ctl<ReportViewer>(form, "reportViewer1").Controls[0].Controls.OfType<Label>().First();
                Assert.Contains("WOFinishTime: " + valid.ToString(DateFormatConst.ShowLongDateTimeFormat) + " ", head.Text);
            }
        }
    }
}
