using System.Collections.Generic;
using Reports.BLL.Forms;
using Reports.Common;
using Reports.dbHelper;

namespace Tests.Reports
{
    /// <summary>
    /// 报表测试的设置和数据：测试自己的行用 T8 前缀，每个测试先删后插
    /// </summary>
    static class ReportsDb
    {
        public const string ConnString = "Data Source={0},1433;Initial Catalog=AWS_V5;User ID=aws;Password=aws;Connect Timeout={1}";

        /// <summary>
        /// 报表启动窗体交给报表窗体的设置（App.config 的键，已解密）
        /// </summary>
        public static Dictionary<string, string> SystemConfig()
        {
            return new Dictionary<string, string>
            {
                { "connstring", ConnString }, { "DBIP", "127.0.0.1" }, { "MachineID", "1" }, { "Language", "zh-CN" },
                { "RedisConns", "127.0.0.1:6379,allowAdmin=true,abortConnect=false" }, { "RedisIP", "127.0.0.1" },
                { "WorkOrderCompletionPath", "" }, { "CreateBarcode", "N" }, { "FactoryCode", "AWS" },
                { "ScaleNum", "2" }, { "EmptyScaleNum", "0" }, { "EachScaleBucketNum", "4" },
            };
        }

        /// <summary>
        /// 同 Reports.FrmTemp.AfterLoad 设到 Mtd 的值，并载入 t_SYS_AppConfig
        /// </summary>
        public static void UseSettings()
        {
            Mtd.ConnString = ConnString;
            Mtd.DBIP = "127.0.0.1";
            Mtd.MachineID = "1";
            Mtd.ScaleNum = 2;
            Mtd.EmptyScaleNum = 0;
            Mtd.EachScaleBucketNum = 4;
            Mtd.IntegratedDbMode = false;
            if (Mtd.AppConfigList.Count <= 0)
            {
                new B_AppConfig().GetAppConfigList();
            }
        }

        public static void Exec(params string[] sqls)
        {
            foreach (string sql in sqls)
            {
                new DB().ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// 清掉 T8 的行，放入配方 T8F1 和它的工单 T8WO1、T8WO2
        /// </summary>
        public static void Reset()
        {
            UseSettings();
            Exec("delete from t_MFG_WeighingRecord where WorkOrderNo like 'T8%' or MaterialNo like 'T8%'",
                "delete from t_MFG_WorkOrder where WorkOrderNo like 'T8%'",
                "delete from t_MFG_Formula where GUID like 'T8%'",
                "delete from t_SYS_OperationLog where Operator like 'T8%'",
                "delete from org_usermenu where UserNo like 'T8%'",
                "delete from org_user where UserNo like 'T8%'");
            Exec("insert into t_MFG_Formula(GUID,FormulaCode,FormulaName,ProductNo,CreateTime) values('T8G1','T8F1',N'配方一','T8P1','2030-01-01 08:00:00')",
                "insert into t_MFG_WorkOrder(WorkOrderNo,CusWorkOrderNo,ProductNo,FormulaGUID,BatchNum) values('T8WO1','C1','T8P1','T8G1',2)",
                "insert into t_MFG_WorkOrder(WorkOrderNo,CusWorkOrderNo,ProductNo,FormulaGUID,BatchNum) values('T8WO2','C2','T8P1','T8G1',1)");
        }

        /// <summary>
        /// 一条称量记录（kg）
        /// </summary>
        public static void Weighing(string workOrderNo, int batch, string channelNo, string materialNo, string kg, int isError, string weighTime)
        {
            Exec($"insert into t_MFG_WeighingRecord(WorkOrderNo,Batch,ChannelNo,MaterialNo,WeighingValue,IsError,IsValid,WeighTime) values('{workOrderNo}',{batch},'{channelNo}','{materialNo}',{kg},{isError},1,'{weighTime}')");
        }
    }
}
