using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Reports.BLL;
using Reports.BLL.Forms;
using Reports.Model;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// 批次称量报表的导出、操作日志的写入与查询、用户（在测试放入的行上）
    /// </summary>
    [Collection("ProcessSettings")]
    public class ReportQueryTests
    {
        private static string[] Rows(DataTable dt, params string[] columns)
        {
            return dt.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => Convert.ToString(r[c])))).ToArray();
        }

        [Fact]
        public void BatchReportExportWritesTheTableAsCsv()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Material");
            dt.Columns.Add("Note");
            dt.Rows.Add("T8-A", "a,\"b\"");
            string file = Path.Combine(Path.GetTempPath(), "t8_export_" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                Assert.True(new B_BatchReport().Export(file, dt));
                Assert.Equal(new[] { "Material,Note", "T8-A,\"a,\"\"b\"\"\"" }, File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OperationLogWritesAndGroupsOneActionIntoOneRow()
        {
            ReportsDb.Reset();
            DateTime at = new DateTime(2031, 7, 1, 9, 30, 15);
            B_OperationLog b = new B_OperationLog();
            b.AddOperationLogs(new List<OperationLog>
            {
                new OperationLog { Field = "W0424", OldValve = "旧料", NewValue = "新料" },
                new OperationLog { Field = "W0092", OldValve = "", NewValue = "5" },
            }, new OperationLog { Operator = "T8Op", OperatingForm = "T8Form", OperatingType = "W0417", OperatingObject = "O'Brien", OperatingTime = at });
            b.AddOperationLog(new OperationLog { Operator = "T8Op", OperatingForm = "T8Form", OperatingType = "W0057", OperatingObject = "F1", Field = "W0013", OldValve = "", NewValue = "x", OperatingTime = at.AddMinutes(1) });

            Assert.Contains("T8Form|T8Form", Rows(b.getOperationForm(), "OperatingForm", "OperatingFormcode"));
            Assert.Equal(new[]
            {
                "T8Form|W0417|W0417:O'Brien|2031-07-01 09:30:15|W0424旧料-->新料,W00925",
                "T8Form|W0057|W0057:F1|2031-07-01 09:31:15|W0013x",
            }, Rows(b.GetOperationLog("T8Op", at.AddHours(-1), at.AddHours(1), "T8Form", ""), "OperatingForm", "OperatingType", "OperatingObject", "OperatingTime", "Field"));
        }

        [Fact]
        public void UsersComeFromOrgUser()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into org_user(UserNo,UserName,Password) values('T8U1',N'测试员','pw')");

            Assert.Contains("T8U1|测试员", Rows(new B_WordBank().GetUser(), "UserNo", "UserName"));
        }
    }
}
