/*
 * Opens more report and label forms the way the launcher does, seeds data under an RF prefix, and
 * checks the grid or the report viewer's data after Query. WorkOrderWeighed builds a work order
 * with its formula and one 100 g weighing per batch. CheckScale fills either check-scale table
 * with one reading just outside tolerance and one exactly at it. The tests then set ranges or
 * filters and compare the flattened rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Reports.BLL.Forms;
using Reports.Forms;
using Reports.Model;
using Xunit;
using static Tests.ReportForms.ReportFormsHelper;

namespace Tests.ReportForms
{
    /// <summary>
    /// 报表窗体 M071 M072 M040 M054 M058 M055 M056：按启动窗体的方式打开，设好条件查询，表格（或报表控件）中为测试插入的行
    /// </summary>
    [Collection("ProcessSettings")]
    public class StatisticsReportAndLabelFormsTests
    {
        /// <summary>
        /// 工单 <prefix>WO（配方 <prefix>F）：每批称量 100g 原料 <prefix>-A，errorOfBatch 为各批的 IsError
        /// </summary>
        static void WorkOrderWeighed(string prefix, string time, params int[] errorOfBatch)
        {
            // Old weighings, work orders and formulas with this prefix are removed first, and the
            // like pattern also clears extra work orders such as RF71WO2.
            foreach (string sql in new[] { "delete from t_MFG_WeighingRecord where WorkOrderNo like @p", "delete from t_MFG_WorkOrder where WorkOrderNo like @p", "delete from t_MFG_Formula where FormulaCode like @p" })
            {
                Exec(sql, new SqlParameter("@p", prefix + "%"));
            }
            WorkOrder(prefix + "WO", prefix + "F");
            for (int i = 0; i < errorOfBatch.Length; i++)
            {
                // Batch numbers start at 1 and every batch is 0.1 kg at the same time:
                // errorOfBatch 0, 1 gives batch 1 with IsError 0 and batch 2 with IsError 1.
                Weighing(prefix + "WO", i + 1, prefix + "-A", "NO.01", "0.1", errorOfBatch[i], time);
            }
        }

        [Fact]
        public void ProductionStatisticsCountsBatchesAndNgOfShift()
        {
            WorkOrderWeighed("RF71", "2001-02-01 09:00:00", 0, 1);
            // 同一配方的第二个工单也有一个 NG 批次：NG 批次按工单相加
            Exec("insert into t_MFG_WorkOrder(WorkOrderNo,FormulaGUID) values('RF71WO2','RF71FG')");
            // RF71WO2 was given RF71FG, the GUID WorkOrder built for formula RF71F, so both work
            // orders count under one formula.
            Weighing("RF71WO2", 1, "RF71-A", "NO.01", "0.1", 1, "2001-02-01 09:00:00");
            // The shift runs from 08:00 to 20:00, also stored as 480 and 1200 minutes from
            // midnight (8 × 60 and 20 × 60).
            Exec("delete from t_BAS_Shifts where ShiftNo like 'RF71%'", "delete from t_BAS_ShiftsEntry where ShiftGuid like 'RF71%'",
                "insert into t_BAS_Shifts(Guid,ShiftNo,IsEffect) values('RF71S','RF71',1)",
                "insert into t_BAS_ShiftsEntry(ShiftGuid,ShiftName,StartTime,EndTime,StartTimeMinutes,EndTimeMinutes) values('RF71S',N'早班','08:00','20:00',480,1200)");
            using (frm_Rpt_ProductionStatistics form = Open<frm_Rpt_ProductionStatistics>())
            {
                Range(form, new DateTime(2001, 2, 1), new DateTime(2001, 2, 1));
                ComboBox shift = Ctl<ComboBox>(form, "cbShift");
                // Picking the shift moves dtpFrom to 08:00 on the chosen day, as the next
                // assertion shows.
                shift.SelectedIndex = shift.FindStringExact("RF71-早班");
                Assert.Equal(new DateTime(2001, 2, 1, 8, 0, 0), Ctl<DateTimePicker>(form, "dtpFrom").Value);
                Assert.Empty(Query(form));
                // Three batches over two work orders, two of them NG: 2 / 3 gives an NG rate of
                // 66.67.
                Assert.Equal(new[] { "RF71F|3|2|66.67" }, Rows(form, "FormulaCode", "TotalBatch", "NGBatch", "NGRate"));
            }
        }

        [Fact]
        public void OperationLogGroupsTheFieldsOfOneOperation()
        {
            Exec("delete from t_SYS_OperationLog where OperatingForm like 'RF72%'");
            // One header entry carries the form, type, operator, object and time for both field
            // entries, and the object contains an apostrophe.
            new B_OperationLog().AddOperationLogs(new List<OperationLog>
            {
                new OperationLog { Field = "F1", OldValve = "1", NewValue = "2" },
                new OperationLog { Field = "F2", OldValve = "", NewValue = "x" },
            }, new OperationLog { OperatingForm = "RF72F", OperatingType = "RF72T", Operator = "RFTester", OperatingObject = "O'Brien", OperatingTime = new DateTime(2001, 2, 2, 10, 0, 0) });
            using (frm_Rpt_OperationLog form = Open<frm_Rpt_OperationLog>())
            {
                Ctl<ComboBox>(form, "cbForm").SelectedValue = "RF72F";
                Range(form, new DateTime(2001, 2, 2), new DateTime(2001, 2, 3));
                Assert.Empty(Query(form));
                // The two fields merge into one row. A field with an old value reads field, old,
                // "-->", new (F1, 1, 2 gives F11-->2), and one with an empty old value gives only
                // field and new (F2x). The entries are joined by a comma, and the object is
                // prefixed with the type.
                Assert.Equal(new[] { "RF72F|RF72T|RFTester|RF72T:O'Brien|2001-02-02 10:00:00|F11-->2,F2x" },
                    Rows(form, "OperatingForm", "OperatingType", "Operator", "OperatingObject", "OperatingTime", "Field"));
            }
        }

        [Fact]
        public void BatchReportListsWorkOrdersAndShowsTheChosenOnesReport()
        {
            WorkOrderWeighed("RF40", "2001-02-03 10:00:00", 0, 0);
            using (frm_Rpt_BatchReport form = Open<frm_Rpt_BatchReport>())
            {
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RF40";
                Range(form, new DateTime(2001, 2, 3), new DateTime(2001, 2, 4));
                Assert.Empty(Query(form));
                Assert.Equal(new[] { "RF40WO|RF40F" }, Rows(form, "WorkOrderNo", "FormulaCode"));
                LocalReport report = Ctl<ReportViewer>(form, "reportViewer1").LocalReport;
                Assert.True(File.Exists(report.ReportPath));
                // The report's WeighingRecord data set holds both batches of RF40WO.
                Assert.Equal(2, report.DataSources.Single(d => d.Name == "WeighingRecord").Value.Rows.Count);
            }
        }

        /// <summary>
        /// Both tables take the same columns, and rows ending on the tested day are removed first.
        /// Scale 1 reads 97.9 against 100 with tolerance 2, a gap of 2.1; scale 2 reads 98, a gap
        /// of exactly 2.
        /// </summary>
        static void CheckScale(string table)
        {
            Exec("delete from " + table + " where EndTime>='2001-02-05' and EndTime<'2001-02-06'",
                "insert into " + table + "(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime) values(1,100,97.9,2,'2001-02-05 09:59:00','2001-02-05 10:00:00')",
                "insert into " + table + "(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime) values(2,100,98,2,'2001-02-05 10:04:00','2001-02-05 10:05:00')");
        }

        [Fact]
        public void EmptyBucketCheckScaleRecordMarksReadingsOutsideTolerance()
        {
            CheckScale("t_MFG_EmptyBucketCheckScale");
            using (frm_Rpt_EmptyBucketCheckScaleRecord form = Open<frm_Rpt_EmptyBucketCheckScaleRecord>())
            {
                Range(form, new DateTime(2001, 2, 5), new DateTime(2001, 2, 6));
                Assert.Empty(Query(form));
                // Only the gap above tolerance is marked Y; a gap equal to the tolerance gives N,
                // and records are numbered from 1.
                Assert.Equal(new[] { "1|1|97.9|Y", "2|2|98|N" }, Rows(form, "RecordNo", "ScaleNo", "RealValue", "IsError"));
            }
        }

        [Fact]
        public void AutoCheckScaleRecordMarksReadingsOutsideTolerance()
        {
            CheckScale("t_MFG_AutoCheckScaleRecord");
            using (frm_Rpt_AutoCheckScaleRecord form = Open<frm_Rpt_AutoCheckScaleRecord>())
            {
                Range(form, new DateTime(2001, 2, 5), new DateTime(2001, 2, 6));
                Assert.Empty(Query(form));
                // The automatic check-scale report applies the same rule to its own table.
                Assert.Equal(new[] { "1|1|97.9|Y", "2|2|98|N" }, Rows(form, "RecordNo", "ScaleNo", "RealValue", "IsError"));
            }
        }

        [Fact]
        public void ReportViewShowsWeighingRecordsInTheViewer()
        {
            WorkOrderWeighed("RF55", "2001-02-06 10:00:00", 1);
            using (frm_ReportView form = Open<frm_ReportView>())
            {
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RF55WO";
                Range(form, new DateTime(2001, 2, 6), new DateTime(2001, 2, 7));
                Assert.Empty(Query(form));
                LocalReport report = Ctl<ReportViewer>(form, "reportViewer1").LocalReport;
                Assert.True(File.Exists(report.ReportPath));
                ReportDataSource source = report.DataSources.Single();
                Assert.Equal("WeighingRecord", source.Name);
                // The single data set row is the one NG batch: 0.1 kg shown as 100 with IsError 1,
                // together with the formula code reached through the work order.
                Assert.Equal(new[] { "RF55WO|RF55F|RF55-A|100|1" }, source.Value.Rows.Cast<System.Data.DataRow>()
                    .Select(r => string.Join("|", new[] { "WorkOrderNo", "FormulaCode", "MaterialNo", "WeighingValue", "IsError" }.Select(c => Text(r[c])))).ToArray());
            }
        }

        [Fact]
        public void PrintBarcodeListsBatchLabelsOfWorkOrder()
        {
            WorkOrderWeighed("RF56", "2001-02-07 09:59:00", 0);
            Exec("delete from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo like 'RF56%'",
                "insert into t_MFG_WorkOrderCompletionBarcode(WorkOrderNo,Batch,BatchWeight,Barcode,CreateTime) values('RF56WO',1,0.1,'RF56WO0001','2001-02-07 10:00:00')");
            using (frm_PrintBarcode form = Open<frm_PrintBarcode>())
            {
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RF56WO";
                Range(form, new DateTime(2001, 2, 7), new DateTime(2001, 2, 8));
                Assert.Empty(Query(form));
                // A label starts unselected; its 0.1 kg batch weight reads 100, and the formula
                // and product numbers come from the WorkOrder helper (RF56F and RF56FP).
                Assert.Equal(new[] { "False|RF56WO0001|1|100|RF56F|RF56FP" }, Rows(form, "Select", "Barcode", "Batch", "BatchWeight", "FormulaNo", "ProductNo"));
            }
        }
    }
}
