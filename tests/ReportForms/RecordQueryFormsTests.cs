/*
 * Opens report forms the way the launcher does, seeds rows under an RF prefix, sets the filters
 * and clicks Query, then compares the grid with the inserted rows. Every query must finish without
 * a message box. Weights are stored in kilograms and the reports are expected to show grams, so
 * 0.123 kg appears as 123.
 */
using System;
using System.Windows.Forms;
using Reports.Forms;
using Xunit;
using static Tests.ReportForms.ReportFormsHelper;

namespace Tests.ReportForms
{
    /// <summary>
    /// 报表窗体 M013-M020：按启动窗体的方式打开，设好条件查询，表格中为测试插入的行
    /// </summary>
    [Collection("ProcessSettings")]
    public class RecordQueryFormsTests
    {
        /// <summary>
        /// Each material weighed in the work order becomes its own grid column, and each batch
        /// becomes a row.
        /// </summary>
        [Fact]
        public void WeighingRecordHasOneColumnPerMaterialShowingGrams()
        {
            Exec("delete from t_MFG_WeighingRecord where WorkOrderNo like 'RF13%'");
            Weighing("RF13WO", 1, "RF13-A", "NO.01", "0.123", 0, "2001-01-13 10:00:00");
            Weighing("RF13WO", 1, "RF13-B", "NO.02", "0.05", 1, "2001-01-13 10:01:00");
            // 同一原料在另一个通道上也称过：仍是一列
            Weighing("RF13WO", 2, "RF13-A", "NO.03", "0.1", 0, "2001-01-13 10:02:00");
            using (frm_Rpt_WeighingRecord form = Open<frm_Rpt_WeighingRecord>())
            {
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RF13WO";
                Assert.Empty(Query(form));
                DataGridView dgv = Ctl<DataGridView>(form, "dgv1");
                // A material cell holds grams and the IsError flag joined by '|': 0.123 kg with
                // flag 0 gives "123.0|0", and 0.05 kg with flag 1 gives "50.0|1". Batch 2 never
                // weighed RF13-B, so that cell is empty.
                Assert.Equal(new[] { "RF13WO|1|123.0|0|50.0|1", "RF13WO|2|100.0|0|" }, Rows(dgv, "WorkOrderNo", "Batch", "RF13-A", "RF13-B"));
                // The column header pairs the material with the channel it was weighed on.
                Assert.Equal("RF13-B(NO.02)", dgv.Columns["RF13-B"].HeaderText);
                // The displayed value drops the flag and keeps only the grams.
                Assert.Equal("50.0", dgv.Rows[0].Cells["RF13-B"].FormattedValue);
            }
        }

        /// <summary>
        /// Links a completion barcode to the material barcodes weighed for the same work order,
        /// batch and channel.
        /// </summary>
        [Fact]
        public void WeighingBarcodeTracesMaterialBarcodesOfBatch()
        {
            Exec("delete from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo like 'RF14%'",
                "delete from t_MFG_WeighingRecord where WorkOrderNo like 'RF14%'",
                "delete from t_MFG_WeighingRecordBarcode where WorkOrderNo like 'RF14%'",
                "insert into t_MFG_WorkOrderCompletionBarcode(WorkOrderNo,Batch,BatchWeight,Barcode,CreateTime) values('RF14WO',1,0.3,'RF14WO0001','2001-01-14 10:00:00')",
                "insert into t_MFG_WeighingRecordBarcode(WorkOrderNo,Batch,ChannelNo,Barcode,WeighingValue,IsValid) values('RF14WO',1,'NO.01','RF14MB01',0.3,1)");
            Weighing("RF14WO", 1, "RF14-A", "NO.01", "0.3", 0, "2001-01-14 09:59:00");
            using (frm_WeighingBarcode form = Open<frm_WeighingBarcode>())
            {
                // Only the start of the barcode is entered, yet the full barcode RF14WO0001 is
                // found.
                Ctl<TextBox>(form, "txtBarcode").Text = "RF14WO00";
                Assert.Empty(Query(form));
                // The 0.3 kg weighed on channel NO.01 appears as 300.
                Assert.Equal(new[] { "RF14WO0001|RF14-A|300|RF14MB01" }, Rows(form, "Barcode", "MaterialNo", "WeighingValue", "MaterialBarcode"));
            }
        }

        [Fact]
        public void ErrorLogShowsAlarmsOfChosenGroup()
        {
            Exec("delete from t_SYS_AlarmLog where WorkOrderNo like 'RF15%'",
                "insert into t_SYS_AlarmLog(AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch,AlarmTime) values('E1','101','RF15MSG1','RF15WO',1,'2001-01-15 10:00:00')",
                "insert into t_SYS_AlarmLog(AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch,AlarmTime) values('E2','201','RF15MSG2','RF15WO',1,'2001-01-15 10:05:00')");
            using (frm_Rpt_ErrorLog form = Open<frm_Rpt_ErrorLog>())
            {
                // The E2 alarm, which falls inside the same range, must be left out.
                Ctl<ComboBox>(form, "cbAlarmGroup").SelectedValue = "E1";
                Range(form, new DateTime(2001, 1, 15), new DateTime(2001, 1, 16));
                Assert.Empty(Query(form));
                Assert.Equal(new[] { "E1|101|RF15MSG1|RF15WO" }, Rows(form, "AlarmGroup", "AlarmCode", "AlarmMsg", "WorkOrderNo"));
            }
        }

        [Fact]
        public void BucketStockAdjustShowsSignedGrams()
        {
            Exec("delete from t_BAS_BucketStockAdjustment where MaterialNo like 'RF16%'",
                "insert into t_BAS_BucketStockAdjustment(MaterialNo,BucketNo,Qty,AdjustFlag,AdjustTime) values('RF16-A','NO.01',1.5,-1,'2001-01-16 10:00:00')");
            using (frm_Rpt_BucketStockAdjust form = Open<frm_Rpt_BucketStockAdjust>())
            {
                Range(form, new DateTime(2001, 1, 16), new DateTime(2001, 1, 17));
                Assert.Empty(Query(form));
                // The adjusted 1.5 kg takes the sign of AdjustFlag -1 and is turned into grams:
                // 1.5 × 1000 × -1 = -1500.
                Assert.Equal(new[] { "RF16-A|NO.01|-1500|2001-01-16 10:00:00" }, Rows(form, "MaterialNo", "BucketNo", "Qty", "AdjustTime"));
            }
        }

        [Fact]
        public void WorkOrderCostComparesWeighedWithBucketStock()
        {
            // WorkOrder below gives formula RF17F the GUID RF17FG, which is the FormulaGUID of the
            // inserted detail row, so the work order reaches this detail; the stock row sits in
            // bucket RF17NO.01, which holds RF17-A.
            Exec("delete from t_MFG_WeighingRecord where WorkOrderNo like 'RF17%'",
                "delete from t_MFG_WorkOrder where WorkOrderNo like 'RF17%'",
                "delete from t_MFG_Formula where FormulaCode like 'RF17%'",
                "delete from t_MFG_FormulaDetail where FormulaGUID like 'RF17%'",
                "delete from t_BAS_BucketStock where MaterialNo like 'RF17%'",
                "delete from t_BAS_Buckets where BucketNo like 'RF17%'",
                "insert into t_MFG_FormulaDetail(FormulaGUID,ChannelNo,MaterialNo,SetValue,Tolerance) values('RF17FG','NO.01','RF17-A',0.2,0.01)",
                "insert into t_BAS_Buckets(BucketNo,PartNo) values('RF17NO.01','RF17-A')",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,Validflag) values('RF17NO.01','RF17-A',5,5,1)");
            Weighing("RF17WO", 1, "RF17-A", "NO.01", "0.2", 0, "2001-01-17 10:00:00");
            WorkOrder("RF17WO", "RF17F");
            using (frm_Rpt_WorkOrderCostAnalysis form = Open<frm_Rpt_WorkOrderCostAnalysis>())
            {
                Ctl<TextBox>(form, "txtWorkOrderNo").Text = "RF17WO";
                Assert.Empty(Query(form));
                // The weighed 0.2 kg becomes 200, and the bucket's 5 kg of stock becomes 5000.
                Assert.Equal(new[] { "RF17-A|200|5000" }, Rows(form, "MaterialNo", "WeighingValue", "StockQty"));
            }
        }

        [Fact]
        public void BucketStockInRecordShowsBarcodeWeight()
        {
            Exec("delete from t_BAS_BucketStock where MaterialNo like 'RF18%'",
                "delete from t_BAS_MaterialBarcode where MaterialNo like 'RF18%'",
                "insert into t_BAS_MaterialBarcode(Barcode,MaterialNo,UnitBarcodeWeight,ExpirationDate) values('RF18B1','RF18-A',25,'2030-01-01')",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,Barcode,CreateTime) values('NO.02','RF18-A',25,25,'RF18B1','2001-01-18 10:00:00')");
            using (frm_Rpt_BucketStockInRecord form = Open<frm_Rpt_BucketStockInRecord>())
            {
                // Only part of the material number is entered; the row shows the unit barcode
                // weight taken from material barcode RF18B1.
                Ctl<TextBox>(form, "txtMaterialNo").Text = "RF18";
                Range(form, new DateTime(2001, 1, 18), new DateTime(2001, 1, 19));
                Assert.Empty(Query(form));
                Assert.Equal(new[] { "NO.02|RF18-A|25|RF18B1" }, Rows(form, "BucketNo", "MaterialNo", "UnitBarcodeWeight", "Barcode"));
            }
        }

        [Fact]
        public void ManualWeighingInquiryShowsManualWeighings()
        {
            // Only the row with work order ManualWeighed is expected; the RF20WO row with the same
            // time and channel must not appear.
            Exec("delete from t_MFG_WeighingRecord where MaterialNo like 'RF20%'");
            Weighing("ManualWeighed", 0, "RF20-A", "NO.01", "0.025", 0, "2001-01-20 10:00:00");
            Weighing("RF20WO", 1, "RF20-B", "NO.01", "0.025", 0, "2001-01-20 10:00:00");
            using (frm_Rpt_ManualWeighingInquiry form = Open<frm_Rpt_ManualWeighingInquiry>())
            {
                Range(form, new DateTime(2001, 1, 20), new DateTime(2001, 1, 21));
                Assert.Empty(Query(form));
                Assert.Equal(new[] { "RF20-A|25|2001-01-20 10:00:00" }, Rows(form, "MaterialNo", "WeighingValue", "WeighTime"));
            }
        }
    }
}
