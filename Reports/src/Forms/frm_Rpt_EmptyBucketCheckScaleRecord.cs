/*
 * Reuses the automatic scale-check record form unchanged and swaps only its identity and data
 * source. The constructor renames the form after the base has built it, and the Query override
 * supplies the table from B_Rpt_WeighingRecord.GetScaleCheckRecord.
 */
using Reports.BLL.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Reports.Forms
{
    /// <summary>
    /// 空桶复秤记录 (M054)：界面同自动校秤记录，查询空桶复秤记录
    /// </summary>
    public class frm_Rpt_EmptyBucketCheckScaleRecord : frm_Rpt_AutoCheckScaleRecord
    {
        public frm_Rpt_EmptyBucketCheckScaleRecord(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic)
            : base(systemConfig, loginUser, languageDic)
        {
            this.Name = "frm_Rpt_EmptyBucketCheckScaleRecord";
            this.Text = "空桶复秤记录";
        }

        protected override DataTable Query(DateTime fromTime, DateTime toTime)
        {
            return new B_Rpt_WeighingRecord().GetScaleCheckRecord(fromTime, toTime);
        }
    }
}
