using System;
using System.Data;
using System.Linq;
using Reports.BLL.Forms;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// Reports.BLL.Forms.B_Rpt_WeighingRecord：产量统计按工单计 NG 批次（在测试放入的行上）
    /// </summary>
    [Collection("ProcessSettings")]
    public class WeighingRecordReportTests
    {
        private static string[] Rows(DataTable dt, params string[] columns)
        {
            return dt.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => Convert.ToString(r[c])))).ToArray();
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
    }
}
