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
    /// 批次称量报表、数据分析、异常记录、料桶存量调整、操作日志与用户的查询（在测试放入的行上）
    /// </summary>
    [Collection("ProcessSettings")]
    public class ReportQueryTests
    {
        private static string[] Rows(DataTable dt, params string[] columns)
        {
            return dt.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => Convert.ToString(r[c])))).ToArray();
        }

        private static string Num(object value)
        {
            return Convert.ToDecimal(value).ToString("0.##");
        }

        [Fact]
        public void BatchReportGivesTheWorkOrderItsBatchesWeighingsTraceAlarmsAndFormula()
        {
            ReportsDb.Reset();
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.1", 0, "2031-03-01 10:00:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "0.05", 1, "2031-03-01 10:02:00");
            ReportsDb.Weighing("T8WO2", 1, "NO.01", "T8-A", "0.1", 0, "2031-03-05 10:00:00");
            ReportsDb.Exec("insert into t_MFG_WorkOrderCompletionBarcode(WorkOrderNo,Batch,BatchWeight,Barcode) values('T8WO1',1,0.15,'T8WO10001')",
                "insert into t_MFG_WeighingRecordBarcode(WorkOrderNo,Batch,ChannelNo,Barcode,WeighingValue) values('T8WO1',1,'NO.01','T8MB-A',0.1)",
                "insert into t_SYS_AlarmLog(AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch,AlarmTime) values('E1','7','T8W01','T8WO1',1,'2031-03-01 10:01:00')");
            ReportsModel rm = new ReportsModel { WorkOrderNo = "T8WO", FormulaCode = "T8F", FromTime = new DateTime(2031, 3, 1), ToTime = new DateTime(2031, 3, 2) };
            B_BatchReport b = new B_BatchReport();

            Assert.Contains("T8F1|配方一", Rows(b.GetFormula(), "FormulaCode", "FormulaName"));
            Assert.Equal(new[] { "T8WO1|T8F1" }, Rows(b.GetWorkOrder(rm), "WorkOrderNo", "FormulaCode"));
            rm.WorkOrderNo = "T8WO1";
            Assert.Equal(new[] { "1|150|T8WO10001" }, b.GetCompletedBatch(rm).Rows.Cast<DataRow>().Select(r => r["Batch"] + "|" + Num(r["BatchWeight"]) + "|" + r["Barcode"]).ToArray());
            Assert.Equal(new[] { "NO.01|T8-A|100|0", "NO.02|T8-B|50|1" }, b.GetWeighingRecord(rm).Rows.Cast<DataRow>().Select(r => r["ChannelNo"] + "|" + r["MaterialNo"] + "|" + Num(r["WeighingValue"]) + "|" + r["IsError"]).ToArray());
            Assert.Equal(new[] { "1|NO.01|T8MB-A" }, Rows(b.GetTraceData(rm), "Batch", "ChannelNo", "MaterialBarcode"));
            Assert.Equal(new[] { "1|E1|7|T8W01" }, Rows(b.GetAlarmMsg(rm), "Batch", "AlarmGroup", "AlarmCode", "AlarmMsg"));
            Assert.Equal(new[] { "NO.01|T8-A", "NO.02|T8-B" }, Rows(b.GetWorkOrderFormula(rm), "ChannelNo", "MaterialNo"));
            string begin = "", finish = "", created = "";
            b.GetRdlcParameters("T8WO1", "T8F1", ref begin, ref finish, ref created);
            Assert.Equal(new[] { "2031-03-01 10:00", "2031-03-01 10:02", "2030-01-01 08:00" },
                new[] { begin, finish, created }.Select(t => DateTime.Parse(t).ToString("yyyy-MM-dd HH:mm")).ToArray());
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
        public void DataAnalyseGivesOutputPerDayWithEmptyDaysAndMaterialShares()
        {
            ReportsDb.Reset();
            ReportsDb.Weighing("T8WO1", 1, "NO.01", "T8-A", "0.3", 0, "2031-04-01 10:00:00");
            ReportsDb.Weighing("T8WO1", 1, "NO.02", "T8-B", "0.1", 0, "2031-04-01 10:01:00");
            ReportsDb.Weighing("T8WO1", 2, "NO.01", "T8-A", "0.3", 0, "2031-04-03 09:00:00");
            ReportsDb.Weighing("T8WO1", 2, "NO.02", "T8-B", "0.3", 0, "2031-04-03 09:01:00", isValid: 0);
            B_Rpt_DataAnalyse b = new B_Rpt_DataAnalyse();

            DataTable days = b.GetDayCrop("2031-04-01 00:00:00", "2031-04-03 23:59:59", true);
            Assert.Equal(new[] { "2031-04-01|1|400", "2031-04-02|0|0", "2031-04-03|1|300" }, days.Rows.Cast<DataRow>().Select(r => r["CropTime"] + "|" + r["BatchQty"] + "|" + Num(r["Weight"])).ToArray());
            Assert.Equal(new[] { "2031-04-01 10:00|1" }, Rows(b.GetHourCrop("2031-04-01 00:00:00", "2031-04-01 23:59:59"), "CropTime", "BatchQty"));
            DataTable use = b.GetMaterialUseAnalyse("2031-04-01 00:00:00", "2031-04-03 23:59:59");
            Assert.Equal(new[] { "T8-A|600|85.71", "T8-B|100|14.29" }, use.Rows.Cast<DataRow>().Select(r => r["MaterialNo"] + "|" + Num(r["Weight"]) + "|" + Num(r["Percent"])).ToArray());
        }

        [Fact]
        public void AlarmLogFiltersByGroupAndTime()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("delete from t_SYS_AlarmLog where AlarmTime>='2031-05-01' and AlarmTime<'2031-05-02'",
                "insert into t_SYS_AlarmLog(AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch,AlarmTime) values('E1','3','T8W03','T8WO1',1,'2031-05-01 10:00:00')",
                "insert into t_SYS_AlarmLog(AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch,AlarmTime) values('E2','9','T8W09','T8WO1',2,'2031-05-01 11:00:00')",
                "insert into t_SYS_AlarmLog(AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch,AlarmTime) values('E2','9','T8W09','T8WO1',3,'2031-05-02 11:00:00')");

            Assert.Contains("E2", Rows(new B_Rpt_ErrorLog().GetAlarmGroup(), "AlarmGroup"));
            B_WordBank b = new B_WordBank();
            Assert.Equal(new[] { "E2|9|T8W09|2" }, Rows(b.GetAlarmLog(new DateTime(2031, 5, 1), new DateTime(2031, 5, 1, 23, 59, 59), "E2"), "AlarmGroup", "AlarmCode", "AlarmMsg", "Batch"));
            Assert.Equal(2, b.GetAlarmLog(new DateTime(2031, 5, 1), new DateTime(2031, 5, 1, 23, 59, 59), "").Rows.Count);
        }

        [Fact]
        public void BucketStockAdjustmentsAreSignedGrams()
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into t_BAS_BucketStockAdjustment(MaterialNo,BucketNo,Qty,AdjustFlag,AdjustTime) values('T8-A','T8NO.01',1.5,-1,'2031-06-01 10:00:00')",
                "insert into t_BAS_BucketStockAdjustment(MaterialNo,BucketNo,Qty,AdjustFlag,AdjustTime) values('T8-A','T8NO.01',0.5,1,'2031-06-02 10:00:00')");
            DataTable dt = new B_BucketStockAdjust().GetAdjustmentRecord(new DateTime(2031, 6, 1), new DateTime(2031, 6, 1, 23, 59, 59));

            Assert.Equal(new[] { "T8-A|T8NO.01|-1500" }, dt.Select("MaterialNo like 'T8%'").Select(r => r["MaterialNo"] + "|" + r["BucketNo"] + "|" + Num(r["Qty"])).ToArray());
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
