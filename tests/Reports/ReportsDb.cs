/*
 * Shared settings for the report tests. ConnString is read once from the app settings.
 * SystemConfig builds the dictionary handed to a report form, and UseSettings puts the same values
 * straight into Mtd for tests that do not go through the form.
 */
using System.Collections.Generic;
using Reports.BLL.Forms;
using Reports.Common;

namespace Tests.Reports
{
    /// <summary>
    /// 报表测试的设置和数据：测试自己的行用 T8 前缀
    /// </summary>
    static class ReportsDb
    {
        public static readonly string ConnString = new Config.ConfigSetting().GetAppSettings()["connstring"];

        /// <summary>
        /// 报表启动窗体交给报表窗体的设置（App.config 的键，已解密）
        /// </summary>
        public static Dictionary<string, string> SystemConfig()
        {
            // The ScaleNum of "2" here matches the 2 that UseSettings sets and that the form test
            // expects.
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
            // The app config is loaded only when the list is empty, so repeated calls in one
            // process query it once.
            if (Mtd.AppConfigList.Count <= 0)
            {
                new B_AppConfig().GetAppConfigList();
            }
        }
    }
}
