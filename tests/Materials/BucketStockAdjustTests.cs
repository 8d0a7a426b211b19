/*
 * Each test calls MaterialsDb.UseSettings and MaterialsDb.Reset, seeds stock through
 * D_MaterialBarcode, and reads it back through D_BucketStockAdjust. Rows are filtered to the T6
 * prefix so that other data in the tables cannot affect the counts. Bucket and platform queries
 * report quantities multiplied by 1000: entries of 10 and 2.5 appear as 12500, and a platform
 * entry of 4 appears as 4000.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Materials.DAL.Forms;
using Materials.Model;
using Xunit;

namespace Tests.Materials
{
    /// <summary>
    /// D_BucketStockAdjust：料桶库存、平台库存、库存调整及记录、工单库存快照
    /// </summary>
    [Collection("ProcessSettings")]
    public class BucketStockAdjustTests
    {
        [Fact]
        public void StockListsAdjustmentsAndHistory()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            D_MaterialBarcode entries = new D_MaterialBarcode();
            D_BucketStockAdjust dal = new D_BucketStockAdjust();
            entries.AddTankStorageWithoutBarcode("T6-M01", "T6NO.01", 10m);
            entries.AddTankStorageWithoutBarcode("T6-M01", "T6NO.01", 2.5m);
            // This row is stored with Validflag 0, and its Qty of 100 must not be counted. T6NO.01
            // stays at 12500.
            MaterialsDb.Exec("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Validflag) values('T6-M01','T6NO.01',100,100,0)");
            entries.AddMSTankStorage("T6-M03", 4m, null, null, 1);

            // T6NO.02 is listed at 0 even though nothing was entered for it.
            DataRow[] buckets = dal.GetBucketStock().Rows.Cast<DataRow>().Where(r => ((string)r["BucketNo"]).StartsWith("T6")).OrderBy(r => (string)r["BucketNo"]).ToArray();
            Assert.Equal(new[] { "T6NO.01=12500", "T6NO.02=0" }, buckets.Select(r => r["BucketNo"] + "=" + Convert.ToDecimal(r["Qty"]).ToString("0.##")).ToArray());
            DataRow platform = dal.GetBuckStockMS().Rows.Cast<DataRow>().Single(r => ((string)r["MaterialNo"]).StartsWith("T6"));
            Assert.Equal("0|T6-M03|物料三|4000", platform["BucketNo"] + "|" + platform["MaterialNo"] + "|" + platform["PartName"] + "|" + Convert.ToDecimal(platform["Qty2"]).ToString("0.##"));

            // The window reaches one minute either side of now, so the adjustments saved next fall
            // inside it.
            DateTime from = DateTime.Now.AddMinutes(-1);
            // AdjustFlag gives the sign: 1.5 with -1 is read back as -1500, and 2 with 1 as 2000.
            dal.SaveBucketStockAdjustment(new List<BucketStockAdjustmentModel>
            {
                new BucketStockAdjustmentModel { MaterialNo = "T6-M01", BucketNo = "T6NO.01", Qty = 1.5m, AdjustFlag = -1 },
                new BucketStockAdjustmentModel { MaterialNo = "T6-M02", BucketNo = "T6NO.02", Qty = 2m, AdjustFlag = 1 },
            });
            string[] history = dal.GetAdjustmentRecord(from, DateTime.Now.AddMinutes(1)).Rows.Cast<DataRow>()
                .Where(r => ((string)r["MaterialNo"]).StartsWith("T6")).Select(r => r["BucketNo"] + "=" + Convert.ToDecimal(r["Qty"]).ToString("0.##")).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "T6NO.01=-1500", "T6NO.02=2000" }, history);
            // A window ending a day before the adjustments must return none of them.
            Assert.Empty(dal.GetAdjustmentRecord(from.AddDays(-2), from.AddDays(-1)).Rows.Cast<DataRow>().Where(r => ((string)r["MaterialNo"]).StartsWith("T6")));
        }

        [Fact]
        public void WorkOrderSnapshotHoldsStockAndUnusedBarcodeWeight()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            D_MaterialBarcode entries = new D_MaterialBarcode();
            // Two entries, 10 and 5, should show up in the snapshot as one Flag 1 row of 15.
            entries.AddTankStorageWithoutBarcode("T6-M01", "T6NO.01", 10m);
            entries.AddTankStorageWithoutBarcode("T6-M01", "T6NO.01", 5m);
            entries.AddBarcode(new MaterialBarcodeModel { Barcode = "T6B300", MaterialNo = "T6-M01", UnitBarcodeWeight = 25m, ExpirationDate = new DateTime(2030, 1, 1) });
            // T6-M02 has a barcode but no stock, so its 25 must not enter the snapshot.
            entries.AddBarcode(new MaterialBarcodeModel { Barcode = "T6B301", MaterialNo = "T6-M02", UnitBarcodeWeight = 25m, ExpirationDate = new DateTime(2030, 1, 1) });

            Assert.True(new D_BucketStockAdjust().BucketStockWorkOrder("T6WO1", 1));

            string[] rows = MaterialsDb.Table("select Flag,MaterialNo,Qty from t_BAS_BucketStockWorkOrder where WorkOrderNo='T6WO1' and MaterialNo like 'T6%' order by Flag,MaterialNo")
                .Rows.Cast<DataRow>().Select(r => r["Flag"] + "|" + r["MaterialNo"] + "|" + Convert.ToDecimal(r["Qty"]).ToString("0.##")).ToArray();
            // 未使用条码只算有库存的物料，每个条码一次
            Assert.Equal(new[] { "1|T6-M01|15", "3|T6-M01|25" }, rows);
        }
    }
}
