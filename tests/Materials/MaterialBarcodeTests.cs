/*
 * Tests D_MaterialBarcode against the data left by MaterialsDb.Reset: adding, searching and
 * deleting barcodes, the parts list, importing barcodes with row validation, bucket and manual
 * platform entries, and the tank list under different scale settings. Settings overrides go
 * through MaterialsDb.UseSettings, and all rows checked carry the T6 prefix.
 */
using System;
using System.Data;
using System.Linq;
using Materials.DAL.Forms;
using Materials.Model;
using Xunit;

namespace Tests.Materials
{
    /// <summary>
    /// D_MaterialBarcode：物料条码、料桶入料、人工配料平台
    /// </summary>
    [Collection("ProcessSettings")]
    public class MaterialBarcodeTests
    {
        /// <summary>
        /// Every barcode built here has weight 25.5 and expiry 2030-06-30. The search test compares
        /// against these values.
        /// </summary>
        static MaterialBarcodeModel Barcode(string barcode, string materialNo)
        {
            return new MaterialBarcodeModel
            {
                Barcode = barcode,
                MaterialNo = materialNo,
                UnitBarcodeWeight = 25.5m,
                ExpirationDate = new DateTime(2030, 6, 30),
                WorkOrderNo = "T6WO",
                MaterialIssueNo = "T6MI",
            };
        }

        [Fact]
        public void BarcodesSearchAddDeleteAndParts()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            D_MaterialBarcode dal = new D_MaterialBarcode();

            dal.AddBarcode(Barcode("T6B001", "T6-M01"));
            Assert.True(dal.IsBarcodeExsiting(new MaterialBarcodeModel { Barcode = "T6B001" }));

            // Barcode is matched by the prefix "T6B", and MaterialNo is given the material name.
            // The date window covers only now ± 1 hour, yet it finds a barcode expiring in 2030,
            // so the window does not filter on ExpirationDate.
            DataTable found = dal.GetMaterialBarcodes(new MaterialBarcodeModel { Barcode = "T6B", MaterialNo = "物料一", OnlyShowNoUsed = true,
                QueryByDate = true, DateFrom2 = DateTime.Now.AddHours(-1), DateTo2 = DateTime.Now.AddHours(1) });
            DataRow row = found.Rows.Cast<DataRow>().Single();
            Assert.Equal("T6-M01", row["MaterialNo"]);
            Assert.Equal(25.5m, Convert.ToDecimal(row["UnitBarcodeWeight"]));
            Assert.Equal(new DateTime(2030, 6, 30), Convert.ToDateTime(row["ExpirationDate"]));
            // A newly added barcode has BarcodeState 0.
            Assert.Equal(0, Convert.ToInt32(row["BarcodeState"]));

            DataTable parts = dal.GetParts();
            Assert.Contains(parts.Rows.Cast<DataRow>(), r => (string)r["PartNo"] == "T6-M03");
            // T6-M09 exists, as isPartNoExisting shows, but GetParts leaves it out.
            Assert.DoesNotContain(parts.Rows.Cast<DataRow>(), r => (string)r["PartNo"] == "T6-M09");
            Assert.True(dal.isPartNoExisting(new PartsModel { PartNo = "T6-M09" }));
            Assert.False(dal.isPartNoExisting(new PartsModel { PartNo = "T6-NONE" }));

            // An unused barcode may be deleted.
            Assert.True(dal.BarcodeCanBeDelete(new MaterialBarcodeModel { Barcode = "T6B001" }));
            dal.DeleteBarcode(new MaterialBarcodeModel { Barcode = "T6B001" });
            Assert.False(dal.IsBarcodeExsiting(new MaterialBarcodeModel { Barcode = "T6B001" }));
        }

        [Fact]
        public void ImportSkipsUnknownPartsDuplicatesAndBadRowsAndCountsTheRest()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            D_MaterialBarcode dal = new D_MaterialBarcode();
            dal.AddBarcode(Barcode("T6B100", "T6-M01"));

            DataTable dt = new DataTable();
            // Every column is a string, so the import must parse weight and date itself.
            foreach (string c in new[] { "Barcode", "MaterialNo", "UnitBarcodeWeight", "ExpirationDate", "WorkOrderNo", "MaterialIssueNo" })
                dt.Columns.Add(c);
            // Rows T6B101 and T6B102 are valid. T6B103 has an unknown part, T6B100 already exists,
            // T6B104 has the weight "abc" and T6B105 an empty date. That leaves 2 imported.
            dt.Rows.Add("T6B101", "T6-M01", "20", "2031-01-31", "T6WO", "T6MI");
            dt.Rows.Add("T6B102", "T6-M02", "20.5", "2031-02-28", "T6WO", "T6MI");
            dt.Rows.Add("T6B103", "T6-NONE", "20", "2031-01-31", "T6WO", "T6MI");
            dt.Rows.Add("T6B100", "T6-M01", "20", "2031-01-31", "T6WO", "T6MI");
            dt.Rows.Add("T6B104", "T6-M01", "abc", "2031-01-31", "T6WO", "T6MI");
            dt.Rows.Add("T6B105", "T6-M01", "20", "", "T6WO", "T6MI");

            Assert.Equal(2, dal.ImportBarcode(dt, true));
            Assert.Equal(new[] { "T6B100", "T6B101", "T6B102" },
                MaterialsDb.Table("select Barcode from t_BAS_MaterialBarcode where Barcode like 'T6%' order by Barcode").Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray());
            // The text "20.5" must be stored as the decimal 20.5.
            Assert.Equal(20.5m, Convert.ToDecimal(MaterialsDb.Scalar("select UnitBarcodeWeight from t_BAS_MaterialBarcode where Barcode='T6B102'")));
        }

        [Fact]
        public void BucketEntriesAndManualPlatformEntryWithBarcode()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            D_MaterialBarcode dal = new D_MaterialBarcode();

            dal.AddTankStorageWithoutBarcode("T6-M01", "T6NO.01", 10.25m);
            // The entry lands on a row with Validflag 1, with SignedQty equal to the amount
            // entered.
            Assert.Equal(10.25m, Convert.ToDecimal(MaterialsDb.Scalar("select SignedQty from t_BAS_BucketStock where MaterialNo='T6-M01' and BucketNo='T6NO.01' and Validflag=1")));

            DataTable ms = dal.GetMSMaterials();
            Assert.Equal(new[] { "T6-M03" }, ms.Rows.Cast<DataRow>().Select(r => (string)r["MaterialNo"]).Where(m => m.StartsWith("T6")).ToArray());

            dal.AddBarcode(Barcode("T6B200", "T6-M03"));
            DataRow unused = dal.GetMaterialBarcode().Rows.Cast<DataRow>().Single(r => (string)r["Barcode"] == "T6B200");
            // The MaterialBarcode column joins material number and barcode with "-".
            Assert.Equal("T6-M03-T6B200", unused["MaterialBarcode"]);

            // A manual platform entry is stored with BucketNo 0 and the raw quantity 25.5,
            // together with its barcode and lot.
            dal.AddMSTankStorage("T6-M03", 25.5m, "T6B200", "T6LOT", 1);
            DataRow stock = MaterialsDb.Table("select BucketNo,Qty,Barcode,LotNo from t_BAS_BucketStock where MaterialNo='T6-M03'").Rows.Cast<DataRow>().Single();
            Assert.Equal("0|25.5|T6B200|T6LOT", stock["BucketNo"] + "|" + Convert.ToDecimal(stock["Qty"]).ToString("0.##") + "|" + stock["Barcode"] + "|" + stock["LotNo"]);
            // Once used, the barcode leaves the unused list.
            Assert.DoesNotContain(dal.GetMaterialBarcode().Rows.Cast<DataRow>(), r => (string)r["Barcode"] == "T6B200");
            // 已使用的条码不能删除
            Assert.False(dal.BarcodeCanBeDelete(new MaterialBarcodeModel { Barcode = "T6B200" }));
        }

        [Fact]
        public void TankListFollowsScaleSettings()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            D_MaterialBarcode dal = new D_MaterialBarcode();
            // The query runs again on every call, so each settings change shows on the next call.
            Func<string[]> tanks = () => dal.GetTankAndMaterials().Rows.Cast<DataRow>()
                .Select(r => (string)r["BucketNo"]).Where(b => b.StartsWith("T6")).OrderBy(b => b).ToArray();

            // 2 秤 x 4 斗：自动料桶 01..08
            Assert.Equal(new[] { "T6NO.01", "T6NO.02" }, tanks());
            // 在线手工秤带料桶：再加手工料桶
            MaterialsDb.UseSettings("OnLineManualScaleType", "2", "MSBucket", "Y", "MSBucketNum", "1");
            // With an online manual scale type 2 and MSBucket Y, one manual bucket, MT.01, is
            // added to the automatic ones.
            Assert.Equal(new[] { "T6MT.01", "T6NO.01", "T6NO.02" }, tanks());
            // 出料秤（ScaleNum 0）：只有手工料桶
            MaterialsDb.UseSettings("ScaleNum", "0", "MSBucketNum", "1");
            // With ScaleNum 0 the automatic buckets disappear and only the manual one is left.
            Assert.Equal(new[] { "T6MT.01" }, tanks());
        }
    }
}
