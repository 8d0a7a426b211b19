/*
 * Business-layer access to bucket frequency records: each data method creates a new
 * D_BucketFrequency and passes its call straight through, so no state is kept between calls.
 * pdFrequencyInterval checks a model's frequency range and interval and, when they fit, writes the
 * segment count back into the model. getInterval builds a table of every step size that reaches
 * the high frequency exactly from the low one.
 */
using System;
using BucketFrequency.BLL;
using System.Windows.Forms;
using System.Data;
using BucketFrequency.DAL;
using BucketFrequency.Model;
using FrmTemp;
using BucketFrequency.Common;

namespace BucketFrequency.BLL
{
    public class B_BucketFrequency
    {
        public DataTable GetBucketFrequency()
        {
            return new D_BucketFrequency().GetBucketFrequency();
        }

        public DataTable GetBucketFrequency(string id)
        {
            return new D_BucketFrequency().GetBucketFrequency(id);
        }

        public void SaveBucketFrequency(BucketFrequencyModel bucketFrequencyModel)
        {
            new D_BucketFrequency().SaveBucketFrequency(bucketFrequencyModel);
        }

        public void SaveBucketFrequency(DataTable dt, DataGridView dgv)
        {
            new D_BucketFrequency().SaveBucketFrequency(dt, dgv);
        }

        public bool IsExistTankNo(int TankNo, string ID)
        {
            return new D_BucketFrequency().IsExistTankNo(TankNo, ID);
        }

        public void DelBucketFrequency(string id)
        {
            new D_BucketFrequency().DelBucketFrequency(id);
        }

        #region 自动计算段数
        /// <summary>
        /// Returns an empty string when the model is valid, otherwise the message from
        /// Mtd.GetWordByCode for the first failed check, so callers must test the result before
        /// using Length.
        /// </summary>
        public string pdFrequencyInterval(BucketFrequencyModel model)
        {
            if (model.LowFrequency < 0)
            {
                return Mtd.GetWordByCode("A0068", "最低频率必须大于等于0");
            }
            if (model.LowFrequency > model.HighFrequency)
            {
                return Mtd.GetWordByCode("A0069", "最低频率必须小于最高评率");
            }
            int iinterval = model.Interval;
            if (iinterval <= 0)
            {
                return Mtd.GetWordByCode("A0070", "间隔必须大于零");
            }
            int lFre = model.LowFrequency;
            int iLength = 0;
            if (lFre == model.HighFrequency)
            {
                return Mtd.GetWordByCode("A0071", "最低频率和最高频率不能相同");
            }
            // Counts steps until lFre reaches or passes the high frequency; for low 0, high 100,
            // interval 20 this ends at 100 with iLength 5.
            while (lFre < model.HighFrequency)
            {
                lFre = lFre + iinterval;
                iLength++;
            }
            // Overshooting means the interval does not divide the range; with interval 30 the loop
            // stops at 120, so the model is left unchanged.
            if (lFre > model.HighFrequency)
            {
                return Mtd.GetWordByCode("A0072", "间隔值不正确");
            }
            else
            {
                model.Interval = iinterval;
                model.Length = iLength;
            }
            return String.Empty;
        }
        #endregion

        #region 计算段数 [已作废]
        public System.Data.DataTable getInterval(BucketFrequencyModel model)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataColumn dc = new System.Data.DataColumn();
            dc.DataType = System.Type.GetType("System.Int32");
            dc.ColumnName = "id";
            dt.Columns.Add(dc);

            dc = new System.Data.DataColumn();
            dc.DataType = System.Type.GetType("System.Int32");
            dc.ColumnName = "value";
            dt.Columns.Add(dc);

            int fLow = model.LowFrequency;
            int fHigh = model.HighFrequency;
            // Equal bounds return the two-column table with no rows.
            if (fLow == fHigh)
            {
                return dt;
            }
            // For low 10 and high 20, steps 2, 5 and 10 land on 20 and are added, while 3 stops at
            // 22 and is skipped.
            for (int i = 2; i <= fHigh; i++)
            {
                fLow = model.LowFrequency;

                while (fLow < fHigh)
                {
                    fLow += i;
                }
                if (fLow == fHigh)
                {
                    System.Data.DataRow dr = dt.NewRow();
                    dr["id"] = i;
                    dr["value"] = i;
                    dt.Rows.Add(dr);
                }

            }
            return dt;
        }
        #endregion
    }
}
