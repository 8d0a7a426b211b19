/*
 * Drives the manual tank intake form end to end against the database and Redis database 14. Each
 * test resets the T6 rows and seeds the BucketStock counter in the MaterialAndBucket hash. It then
 * works the form through its combo boxes, weight box and OK button while a MessageBoxCloser
 * gathers any message boxes. Afterwards it reads back stock rows, operation log rows and the
 * counter. The first test builds the form the way the main program does; the second constructs it
 * directly and relies on the static settings UseSettings put in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Materials.Forms;
using StackExchange.Redis;
using Tests.ControllerSetting;
using Xunit;
using static Tests.ReportForms.ReportFormsHelper;

namespace Tests.Materials
{
    /// <summary>
    /// M041 料桶手工入料：通过窗体（MEF 创建）入料、写日志、Redis 计数
    /// </summary>
    [Collection("ProcessSettings")]
    public class TankStorageAddTests
    {
        [Fact]
        public void M041_OkSavesStockWritesLogAndBumpsCounter()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            IDatabase db14 = Line.Db(14);
            db14.HashSet("MaterialAndBucket", "BucketStock", "253");

            // 同主程序：MEF 目录里的 M041，导入系统配置、登录用户和语言包
            global::FrmTemp.FrmTemp.AppSystemConfig = new Dictionary<string, string>();
            Form form = (Form)Line.CreateForm(typeof(frm_TankStorageAdd).Assembly, "M041", new Config.ConfigSetting().GetAppSettings(), MaterialsDb.LoginUser());
            int finished = 0;
            ((frm_TankStorageAdd)form).FinishStockAdd += () => finished++;

            using (Line.MessageBoxCloser boxes = new Line.MessageBoxCloser())
            {
                form.Show();
                // Pumps pending window messages after Show, before the combo boxes are read.
                Application.DoEvents();

                ComboBox cbTankNo = Ctl<ComboBox>(form, "cbTankNo");
                ComboBox cbMaterialNo = Ctl<ComboBox>(form, "cbMaterialNo");
                DataTable buckets = (DataTable)cbTankNo.DataSource;
                Assert.Contains(buckets.Rows.Cast<DataRow>(), r => (string)r["BucketNo"] == "T6NO.01" && (string)r["PartNo"] == "T6-M01");
                Assert.DoesNotContain(buckets.Rows.Cast<DataRow>(), r => (string)r["BucketNo"] == "T6NO.09");

                // Choosing a bucket makes the material box follow it to that bucket's part; both
                // saves below go to T6NO.02 because the selection is not changed between them.
                cbTankNo.SelectedValue = "T6NO.02";
                Assert.Equal("T6-M02", cbMaterialNo.SelectedValue);
                Ctl<TextBox>(form, "txtWt").Text = "12.5";
                Ctl<Button>(form, "btnOK").PerformClick();
                // A valid save raises the counter from the seeded 253 to 254.
                Assert.True(Line.Pump(() => db14.HashGet("MaterialAndBucket", "BucketStock") == "254"));

                Ctl<TextBox>(form, "txtWt").Text = "3";
                Ctl<Button>(form, "btnOK").PerformClick();
                // The second save is expected to bring the counter from 254 back to 1 rather than
                // to 255.
                Assert.True(Line.Pump(() => db14.HashGet("MaterialAndBucket", "BucketStock") == "1"));
                Assert.Empty(boxes.Messages);
            }
            form.Dispose();

            // Each accepted save raises FinishStockAdd once, so two saves give 2.
            Assert.Equal(2, finished);
            // Ordering by Qty descending puts the 12.5 row ahead of the 3 row.
            DataTable stock = MaterialsDb.Table("select MaterialNo,BucketNo,Qty,SignedQty,Validflag from t_BAS_BucketStock where MaterialNo like 'T6%' order by Qty desc");
            Assert.Equal(2, stock.Rows.Count);
            Assert.Equal("T6-M02", stock.Rows[0]["MaterialNo"]);
            Assert.Equal("T6NO.02", stock.Rows[0]["BucketNo"]);
            Assert.Equal(12.5m, Convert.ToDecimal(stock.Rows[0]["SignedQty"]));
            Assert.Equal(1, Convert.ToInt32(stock.Rows[0]["Validflag"]));

            DataTable log = MaterialsDb.Table("select OperatingForm,OperatingType,OperatingObject,Field,NewValue from t_SYS_OperationLog where Operator='T6Tester' order by id");
            // Each save logs three fields (bucket, material, weight), all under the same form and
            // type with an empty object, so two saves give six rows.
            Assert.Equal(6, log.Rows.Count);
            Assert.All(log.Rows.Cast<DataRow>(), r => Assert.Equal("W0091|W0417|", r["OperatingForm"] + "|" + r["OperatingType"] + "|" + r["OperatingObject"]));
            Assert.Equal(new[] { "W0013=T6NO.02", "W0424=T6-M02", "W0092=12.5" },
                log.Rows.Cast<DataRow>().Take(3).Select(r => r["Field"] + "=" + r["NewValue"]).ToArray());
        }

        /// <summary>
        /// A weight written with a comma and a unit suffix is refused with one message, and no
        /// stock, log or counter change follows.
        /// </summary>
        [Fact]
        public void M041_InvalidWeightIsRefusedAndSavesNothing()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            IDatabase db14 = Line.Db(14);
            db14.HashSet("MaterialAndBucket", "BucketStock", "7");

            // Built with the parameterless constructor, the form relies on the process settings
            // set by UseSettings above.
            frm_TankStorageAdd form = new frm_TankStorageAdd();
            using (Line.MessageBoxCloser boxes = new Line.MessageBoxCloser())
            {
                form.Show();
                Application.DoEvents();
                Ctl<ComboBox>(form, "cbTankNo").SelectedValue = "T6NO.01";
                Ctl<TextBox>(form, "txtWt").Text = "12,5kg";
                Ctl<Button>(form, "btnOK").PerformClick();
                Assert.Equal(new[] { "请输入正确格式的重量" }, boxes.Messages.ToArray());
            }
            form.Dispose();

            Assert.Equal(0, Convert.ToInt32(MaterialsDb.Scalar("select count(*) from t_BAS_BucketStock where MaterialNo like 'T6%'")));
            Assert.Equal(0, Convert.ToInt32(MaterialsDb.Scalar("select count(*) from t_SYS_OperationLog where Operator='T6Tester'")));
            // The pause gives any delayed counter update time to arrive before the counter is
            // compared with the seeded 7.
            Thread.Sleep(200);
            Assert.Equal("7", (string)db14.HashGet("MaterialAndBucket", "BucketStock"));
        }
    }
}
