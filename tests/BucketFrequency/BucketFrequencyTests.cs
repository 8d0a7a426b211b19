/*
 * Tests the bucket-frequency business layer against the real database. Rows are saved, read back
 * by tank number, updated and deleted; validation messages are checked through a substituted
 * language table; and a grid's DataTable with mixed changes is saved in one call. Each test that
 * writes rows uses its own random tank numbers and deletes those rows at the end. The constructor
 * runs before every test and fills Mtd's connection settings, which bll needs before it touches
 * the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BucketFrequency.BLL;
using BucketFrequency.Common;
using BucketFrequency.Model;
using Xunit;

namespace Tests.BucketFrequency
{
    /// <summary>
    /// 料桶频率：设置同主程序（config.xml 经 Config.dll 取得，赋给 Mtd）
    /// </summary>
    public class BucketFrequencyTests
    {
        readonly B_BucketFrequency bll = new B_BucketFrequency();
        static readonly Random random = new Random();

        public BucketFrequencyTests()
        {
            // Mtd's connection fields are static, so every test instance sets them again from the
            // same config.
            Dictionary<string, string> config = new Config.ConfigSetting().GetAppSettings();
            Mtd.ConnString = config["connstring"];
            Mtd.DBIP = config["DBIP"];
        }

        /// <summary>
        /// A range of 800000 values makes it unlikely that two tests share a tank number. The lock
        /// is needed because Random is not thread-safe and this instance is shared by all tests.
        /// </summary>
        static int NewTankNo()
        {
            lock (random)
            {
                return random.Next(100000, 900000);
            }
        }

        /// <summary>
        /// Loads the whole table and filters on TankNo in memory. The result is every row with that
        /// number, or none once the row is deleted.
        /// </summary>
        DataRow[] Rows(int tankNo)
        {
            return bll.GetBucketFrequency().Rows.Cast<DataRow>().Where(r => Convert.ToInt32(r["TankNo"]) == tankNo).ToArray();
        }

        [Fact]
        public void SaveListUpdateDeleteRoundTrip()
        {
            int tank = NewTankNo();
            bll.SaveBucketFrequency(new BucketFrequencyModel { TankNo = tank, LowFrequency = 10, HighFrequency = 50, Interval = 10, Length = 4 });
            DataRow[] rows = Rows(tank);
            Assert.Single(rows);
            string id = rows[0]["id"].ToString();
            Assert.Equal(50, Convert.ToInt32(bll.GetBucketFrequency(id).Rows[0]["HighFrequency"]));

            // Passing the id makes this save an update. The single row found afterwards shows that
            // no second row was inserted.
            bll.SaveBucketFrequency(new BucketFrequencyModel { id = id, TankNo = tank, LowFrequency = 20, HighFrequency = 50, Interval = 15, Length = 2 });
            DataRow updated = bll.GetBucketFrequency(id).Rows[0];
            Assert.Equal(new object[] { 20, 15, 2 }, new[] { updated["LowFrequency"], updated["Interval"], updated["Length"] }.Select(v => (object)Convert.ToInt32(v)));
            Assert.Single(Rows(tank));

            bll.DelBucketFrequency(id);
            Assert.Empty(Rows(tank));
        }

        [Fact]
        public void TankNoTakenOnlyByAnotherRow()
        {
            int tank = NewTankNo();
            bll.SaveBucketFrequency(new BucketFrequencyModel { TankNo = tank, LowFrequency = 0, HighFrequency = 10, Interval = 5, Length = 2 });
            string id = Rows(tank)[0]["id"].ToString();

            // The second argument is an id to leave out. With an empty id any row counts; with the
            // row's own id, the tank number is not taken.
            Assert.True(bll.IsExistTankNo(tank, ""));
            Assert.False(bll.IsExistTankNo(tank, id));
            Assert.False(bll.IsExistTankNo(NewTankNo(), ""));
            bll.DelBucketFrequency(id);
        }

        [Fact]
        public void FrequencyIntervalRefusalsAndLength()
        {
            string language = Mtd.Language;
            Dictionary<string, Hashtable> dic = Mtd.languageDic;
            Mtd.Language = "T";
            // Each message key maps to itself, so pdFrequencyInterval returns the key of the rule
            // that failed. The finally block restores the static language state for the other
            // tests.
            Mtd.languageDic = new Dictionary<string, Hashtable> { { "T", new Hashtable { { "A0068", "A0068" }, { "A0069", "A0069" }, { "A0070", "A0070" }, { "A0071", "A0071" }, { "A0072", "A0072" } } } };
            try
            {
                Assert.Equal("A0068", bll.pdFrequencyInterval(new BucketFrequencyModel { LowFrequency = -1, HighFrequency = 10, Interval = 1 }));
                Assert.Equal("A0069", bll.pdFrequencyInterval(new BucketFrequencyModel { LowFrequency = 20, HighFrequency = 10, Interval = 1 }));
                Assert.Equal("A0070", bll.pdFrequencyInterval(new BucketFrequencyModel { LowFrequency = 0, HighFrequency = 10, Interval = 0 }));
                Assert.Equal("A0071", bll.pdFrequencyInterval(new BucketFrequencyModel { LowFrequency = 10, HighFrequency = 10, Interval = 1 }));
                // Unlike the passing case below, the range of 10 is not a multiple of the interval
                // 3.
                Assert.Equal("A0072", bll.pdFrequencyInterval(new BucketFrequencyModel { LowFrequency = 0, HighFrequency = 10, Interval = 3 }));

                BucketFrequencyModel ok = new BucketFrequencyModel { LowFrequency = 5, HighFrequency = 45, Interval = 8 };
                Assert.Equal("", bll.pdFrequencyInterval(ok));
                // A valid model gets its Length set: (45 − 5) / 8 = 5.
                Assert.Equal(5, ok.Length);
            }
            finally
            {
                Mtd.Language = language;
                Mtd.languageDic = dic;
            }
        }

        [Fact]
        public void GridSaveWritesAddedChangedAndDeletedRows()
        {
            int changed = NewTankNo(), deleted = NewTankNo(), added = NewTankNo();
            bll.SaveBucketFrequency(new BucketFrequencyModel { TankNo = changed, LowFrequency = 0, HighFrequency = 10, Interval = 5, Length = 2 });
            bll.SaveBucketFrequency(new BucketFrequencyModel { TankNo = deleted, LowFrequency = 0, HighFrequency = 10, Interval = 5, Length = 2 });

            DataTable dt = bll.GetBucketFrequency();
            DataGridView dgv = new DataGridView { DataSource = dt };
            dt.Rows.Cast<DataRow>().First(r => Convert.ToInt32(r["TankNo"]) == changed)["HighFrequency"] = 30;
            // Delete only marks the row, so the grid save sees one Deleted, one Modified and one
            // Added row in the same table.
            dt.Rows.Cast<DataRow>().First(r => Convert.ToInt32(r["TankNo"]) == deleted).Delete();
            DataRow row = dt.NewRow();
            row["TankNo"] = added;
            row["LowFrequency"] = 1;
            row["HighFrequency"] = 7;
            row["Interval"] = 2;
            row["Length"] = 3;
            dt.Rows.Add(row);

            bll.SaveBucketFrequency(dt, dgv);

            Assert.Equal(30, Convert.ToInt32(Rows(changed).Single()["HighFrequency"]));
            Assert.Empty(Rows(deleted));
            Assert.Equal(7, Convert.ToInt32(Rows(added).Single()["HighFrequency"]));
            // After the save the added row is Unchanged, so the table's changes were accepted.
            Assert.Equal(DataRowState.Unchanged, row.RowState);
            bll.DelBucketFrequency(Rows(changed).Single()["id"].ToString());
            bll.DelBucketFrequency(Rows(added).Single()["id"].ToString());
            dgv.Dispose();
        }
    }
}
