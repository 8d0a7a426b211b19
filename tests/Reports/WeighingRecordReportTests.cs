using System;
using System.Data;
using System.Linq;
using Reports.BLL.Forms;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// Reports.BLL.Forms.B_Rpt_WeighingRecord：各报表查询（在测试放入的行上）
    /// </summary>
    [Collection("ProcessSettings")]
    public class WeighingRecordReportTests
    {
        private static string[] Rows(DataTable dt, params string[] columns)
        {
            return dt.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => Convert.ToString(r[c])))).ToArray();
        }

        [Fact]
        public void WeighingRecordPivotsOneGramsAndErrorColumnPerMaterial()
        {
            ReportsDb.Reset();
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.124", 0, "2031-01-01 10:00:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "0.05", 1, "2031-01-01 10:01:00");
            ReportsDb.Weighing("T8WO1", 2, "NO.01", "T8-A", "0.2", 0, "2031-01-01 10:05:00");
            ReportsDb.Weighing("T8WO1", 3, "NO.01", "T8-A", "0.3", 0, "2031-01-02 10:05:00");
            DataTable materials = null;
            DataTable dt = new B_Rpt_WeighingRecord().GetWeighingRecord("T8WO1", "2031-01-01 00:00:00", "2031-01-01 23:59:59", ref materials);

            Assert.Equal(new[] { "[T8-A]|NO.01", "[T8-B]|NO.02" }, Rows(materials, "MaterialNo", "ChannelNo"));
            Assert.Equal(new[] { "WorkOrderNo", "Batch", "T8-A", "T8-B" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new[] { "T8WO1|1|124.0|0|50.0|1", "T8WO1|2|200.0|0|" }, Rows(dt, "WorkOrderNo", "Batch", "T8-A", "T8-B"));
        }

        [Fact]
        public void WeighingRecordProcedureGivesValidRowsOfTheFormulaInGrams()
        {
            ReportsDb.Reset();
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.124", 0, "2031-01-01 10:00:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "0.05", 1, "2031-01-01 10:01:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "0.07", 0, "2031-01-01 10:02:00", isValid: 0);
            DataSet ds = new B_Rpt_WeighingRecord().GetWeighingRecord2("T8WO", new DateTime(2031, 1, 1), new DateTime(2031, 1, 2), "T8F");

            Assert.Equal(new[] { "T8WO1|1|T8F1|NO.01|T8-A|124.0|0", "T8WO1|1|T8F1|NO.02|T8-B|50.0|1" },
                Rows(ds.Tables["ds"], "WorkOrderNo", "Batch", "FormulaCode", "ChannelNo", "MaterialNo", "WeighingValue", "IsError"));
        }

        [Fact]
        public void ManualWeighingListsManualRowsInTheRange()
        {
            ReportsDb.Reset();
            ReportsDb.Weighing("ManualWeighed", 0, "", "T8-M", "0.3", 0, "2031-01-03 10:00:00");
            ReportsDb.Weighing("ManualWeighed", 0, "", "T8-M", "0.4", 0, "2031-01-04 10:00:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-M", "0.5", 0, "2031-01-03 10:00:00");
            DataTable dt = new B_Rpt_WeighingRecord().GetManualWeighingRecord(new DateTime(2031, 1, 3), new DateTime(2031, 1, 3, 23, 59, 59));

            Assert.Equal(new[] { "T8-M|300" }, Rows(dt, "MaterialNo", "WeighingValue").Select(r => r.Split('.')[0]).ToArray());
        }

        [Fact]
        public void WorkOrderCostGivesWeighedAndStockOfEachFormulaMaterial()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into t_BAS_Buckets(BucketNo,PartNo,BucketGroup) values('T8NO.01','T8-A','A')",
                "insert into t_BAS_Buckets(BucketNo,PartNo,BucketGroup) values('T8NO.09','T8-A','A')",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,Validflag) values('T8NO.01','T8-A',2.5,2.5,1)",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,Validflag) values('T8NO.01','T8-A',1,1,0)",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,Validflag) values('T8NO.09','T8-A',5,5,1)");
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.1", 0, "2031-01-01 10:00:00");
            ReportsDb.Weighing("T8WO1", 2, "NO.01", "T8-A", "0.2", 0, "2031-01-01 10:05:00");
            DataTable dt = new B_Rpt_WeighingRecord().GetWordOrderCost("T8WO1");

            Assert.Equal(new[] { "NO.01|T8-A|300|2500", "NO.02|T8-B|0|0" },
                dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r["ChannelNo"], r["MaterialNo"], Convert.ToDecimal(r["WeighingValue"]).ToString("0.#"), Convert.ToDecimal(r["StockQty"]).ToString("0.#"))).ToArray());
        }

        [Fact]
        public void WeighingBarcodeTracesTheMaterialBarcodesOfABatchBarcode()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into t_MFG_WorkOrderCompletionBarcode(WorkOrderNo,Batch,BatchWeight,Barcode) values('T8WO1',1,0.15,'T8WO10001')",
                "insert into t_MFG_WeighingRecordBarcode(WorkOrderNo,Batch,ChannelNo,Barcode,WeighingValue,IsValid) values('T8WO1',1,'NO.01','T8MB-A',0.1,1)",
                "insert into t_MFG_WeighingRecordBarcode(WorkOrderNo,Batch,ChannelNo,Barcode,WeighingValue,IsValid) values('T8WO1',1,'NO.02','T8MB-B',0.05,0)");
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.1", 0, "2031-01-01 10:00:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "0.05", 0, "2031-01-01 10:01:00");
            DataSet ds = new B_Rpt_WeighingRecord().GetWeighingBarcode("T8WO1000");

            Assert.Equal(new[] { "T8WO1|1|150|T8WO10001|T8-A|T8MB-A", "T8WO1|1|150|T8WO10001|T8-B|" },
                Rows(ds.Tables["ds"], "WorkOrderNo", "Batch", "BatchWeight", "Barcode", "MaterialNo", "MaterialBarcode").Select(r => r.Replace(".000000", "").Replace(".000", "")).ToArray());
        }

        [Fact]
        public void StockInRecordTakesTheBarcodeWeightElseTheBucketQuantity()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into t_BAS_MaterialBarcode(Barcode,MaterialNo,UnitBarcodeWeight) values('T8BC1','T8-A',25)",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,Barcode,CreateTime) values('T8NO.01','T8-A',24,24,'T8BC1','2031-01-05 10:00:00')",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,CreateTime) values('T8NO.01','T8-A',3,3,'2031-01-05 11:00:00')",
                "insert into t_BAS_BucketStock(BucketNo,MaterialNo,Qty,SignedQty,CreateTime) values('T8NO.01','T8-A',7,7,'2031-01-06 11:00:00')");
            DataTable dt = new B_Rpt_WeighingRecord().GetStockInRecord("T8-A", new DateTime(2031, 1, 5), new DateTime(2031, 1, 5, 23, 59, 59));

            Assert.Equal(new[] { "T8BC1|25", "|3" }, Rows(dt, "Barcode", "UnitBarcodeWeight").Select(r => r.Split('.')[0]).OrderByDescending(r => r).ToArray());
        }

        [Fact]
        public void EmptyBucketScaleCheckMarksReadingsOutsideTheTolerance()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("delete from t_MFG_EmptyBucketCheckScale where EndTime>='2031-01-07' and EndTime<'2031-01-08'",
                "insert into t_MFG_EmptyBucketCheckScale(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime) values(1,100,97.9,2,'2031-01-07 09:00:00','2031-01-07 09:01:00')",
                "insert into t_MFG_EmptyBucketCheckScale(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime) values(2,100,98,2,'2031-01-07 09:00:00','2031-01-07 09:01:00')",
                "insert into t_MFG_EmptyBucketCheckScale(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime) values(1,100,101,2,'2031-01-07 10:00:00','2031-01-07 10:01:00')");
            DataTable dt = new B_Rpt_WeighingRecord().GetScaleCheckRecord(new DateTime(2031, 1, 7), new DateTime(2031, 1, 8));

            Assert.Equal(new[] { "1|1|Y", "1|2|N", "2|1|N" }, Rows(dt, "RecordNo", "ScaleNo", "IsError").OrderBy(r => r).ToArray());
        }

        [Fact]
        public void AutoScaleCheckMarksReadingsOutsideTheTolerance()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("delete from t_MFG_AutoCheckScaleRecord where EndTime>='2031-01-07' and EndTime<'2031-01-08'",
                "insert into t_MFG_AutoCheckScaleRecord(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime) values(1,500,503,2,'2031-01-07 09:00:00','2031-01-07 09:01:00')",
                "insert into t_MFG_AutoCheckScaleRecord(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime) values(1,500,501,2,'2031-01-07 10:00:00','2031-01-07 10:01:00')");
            DataTable dt = new B_Rpt_WeighingRecord().GetAutoCheckScaleRecord(new DateTime(2031, 1, 7), new DateTime(2031, 1, 8));

            Assert.Equal(new[] { "1|1|Y", "2|1|N" }, Rows(dt, "RecordNo", "ScaleNo", "IsError").OrderBy(r => r).ToArray());
        }

        [Fact]
        public void PrintBarcodeGivesTheLabelDataOfEachBatchBarcode()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into t_MFG_WorkOrderCompletionBarcode(WorkOrderNo,Batch,BatchWeight,Barcode,CreateTime) values('T8WO1',1,0.15,'T8WO10001','2031-01-06 10:00:00')");
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.1", 0, "2031-01-06 09:58:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "0.05", 0, "2031-01-06 09:59:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "1", 0, "2031-01-06 09:59:00", isValid: 0);
            DataTable dt = new B_Rpt_WeighingRecord().GetPrintBarcode("T8WO", new DateTime(2031, 1, 6), new DateTime(2031, 1, 6, 23, 0, 0), "T8F");

            Assert.Equal(new[] { "T8WO10001|T8WO1|1|150.0|T8F1|配方一|T8P1|2031-01-06 10:00" },
                dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r["Barcode"], r["WorkOrderNo"], r["Batch"], r["BatchWeight"], r["FormulaNo"], r["FormulaName"], r["ProductNo"],
                    Convert.ToDateTime(r["WeighingTime"]).ToString("yyyy-MM-dd HH:mm"))).ToArray());
        }

        [Fact]
        public void ProductionStatisticsCountsTheNgBatchesOfEveryWorkOrderOfAFormula()
        {
            ReportsDb.Reset();
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.1", 0, "2031-02-01 10:00:00");
            ReportsDb.Weighing("T8WO1", 2, "NO.01", "T8-A", "0.1", 1, "2031-02-01 10:05:00");
            ReportsDb.Weighing("T8WO1", 2, "NO.02", "T8-B", "0.1", 0, "2031-02-01 10:06:00");
            ReportsDb.Weighing("T8WO2", 1, "NO.01", "T8-A", "0.1", 1, "2031-02-01 11:00:00");
            DataTable dt = new B_Rpt_WeighingRecord().GetProductionStatistics(new DateTime(2031, 2, 1), new DateTime(2031, 2, 1));

            Assert.Equal(new[] { "T8F1|3|2|66.67|2031-02-01|2031-02-01" },
                Rows(dt.Select("FormulaCode='T8F1'").CopyToDataTable(), "FormulaCode", "TotalBatch", "NGBatch", "NGRate", "FromTime", "ToTime"));
        }

        [Fact]
        public void ShiftEntriesFollowABlankChoice()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into t_BAS_Shifts([Guid],ShiftNo,IsEffect) values('T8S1','T8A',1)",
                "insert into t_BAS_Shifts([Guid],ShiftNo,IsEffect) values('T8S2','T8B',0)",
                "insert into t_BAS_ShiftsEntry(ShiftGuid,ShiftName,StartTime,EndTime,StartTimeMinutes,EndTimeMinutes) values('T8S1',N'早班','08:00','20:00',480,1200)",
                "insert into t_BAS_ShiftsEntry(ShiftGuid,ShiftName,StartTime,EndTime,StartTimeMinutes,EndTimeMinutes) values('T8S2',N'夜班','20:00','08:00',1200,480)");
            DataTable dt = new B_Rpt_WeighingRecord().GetShiftEntryByDate();

            Assert.Equal("|0|", string.Join("|", dt.Rows[0]["ShiftGuid"], dt.Rows[0]["ShiftID"], dt.Rows[0]["ShiftName"]));
            Assert.Equal(new[] { "T8S1|T8A-早班|08:00|480" }, Rows(dt.Select("ShiftGuid like 'T8%'").CopyToDataTable(), "ShiftGuid", "ShiftName", "StartTime", "StartTimeMinutes"));
        }
    }
}
