/*
 * Gives the materials tests one process-wide setup and a known starting set of rows. UseSettings
 * loads the app settings, applies any overrides, and puts them, together with a fixed test user
 * and an empty language table, into the static fields on FrmTemp. Reset then removes every row
 * carrying the T6 prefix and inserts the parts and buckets the tests expect. Exec, Scalar and
 * Table each open a new DB for a single statement.
 */
using System.Collections;
using System.Collections.Generic;
using Materials.dbHelper;

namespace Tests.Materials
{
    /// <summary>
    /// 物料测试的设置和数据：测试自己的行用 T6 前缀，每个测试先删后插
    /// </summary>
    static class MaterialsDb
    {
        /// <summary>
        /// The user name T6Tester is the value the operation log's Operator column is later
        /// filtered on, and its T6 prefix is also what lets Reset clear those log rows.
        /// </summary>
        public static Dictionary<string, string> LoginUser()
        {
            return new Dictionary<string, string> { { "UserNo", "T6U" }, { "UserName", "T6Tester" } };
        }

        /// <summary>
        /// 设为进程内共用的设置（主程序直接赋值的方式）
        /// </summary>
        public static void UseSettings(params string[] extra)
        {
            Dictionary<string, string> config = new Config.ConfigSetting().GetAppSettings();
            // Arguments are read as key/value pairs that overwrite the loaded settings; an odd
            // last argument has no partner and is skipped, so ("A","1","B") only sets A.
            for (int i = 0; i + 1 < extra.Length; i += 2)
                config[extra[i]] = extra[i + 1];
            global::FrmTemp.FrmTemp.AppSystemConfig = config;
            global::FrmTemp.FrmTemp.AppLoginUser = LoginUser();
            global::FrmTemp.FrmTemp.AppLanguageDic = new Dictionary<string, Hashtable>();
        }

        /// <summary>
        /// 清掉测试行，放入物料 T6-M01..T6-M03（5 类）、T6-M09（非 5 类）和料桶 T6NO.01/02（M01/M02）、T6NO.09、T6MT.01
        /// </summary>
        public static void Reset()
        {
            Exec("delete from t_BAS_BucketStock where MaterialNo like 'T6%'");
            Exec("delete from t_BAS_MaterialBarcode where MaterialNo like 'T6%' or Barcode like 'T6%'");
            Exec("delete from t_BAS_BucketStockAdjustment where MaterialNo like 'T6%'");
            Exec("delete from t_BAS_BucketStockWorkOrder where WorkOrderNo like 'T6%'");
            Exec("delete from t_BAS_Buckets where BucketNo like 'T6%'");
            Exec("delete from t_BAS_Parts where PartNo like 'T6%'");
            Exec("delete from t_SYS_OperationLog where Operator like 'T6%'");
            // The tank storage tests expect bucket T6NO.09, which holds the class 3 part T6-M09,
            // to be missing from the form's bucket list, while buckets of the class 5 parts
            // appear.
            Exec("insert into t_BAS_Parts(PartNo,PartName,PartClass,ValidFlag,UnitBarcodeWeight) values('T6-M01',N'物料一',5,1,25)");
            Exec("insert into t_BAS_Parts(PartNo,PartName,PartClass,ValidFlag,UnitBarcodeWeight) values('T6-M02',N'物料二',5,1,25)");
            Exec("insert into t_BAS_Parts(PartNo,PartName,PartClass,ValidFlag,UnitBarcodeWeight) values('T6-M03',N'物料三',5,1,20)");
            Exec("insert into t_BAS_Parts(PartNo,PartName,PartClass,ValidFlag,UnitBarcodeWeight) values('T6-M09',N'辅料',3,1,0)");
            Exec("insert into t_BAS_Buckets(BucketNo,PartNo,BucketGroup) values('T6NO.01','T6-M01','A')");
            Exec("insert into t_BAS_Buckets(BucketNo,PartNo,BucketGroup) values('T6NO.02','T6-M02','A')");
            Exec("insert into t_BAS_Buckets(BucketNo,PartNo,BucketGroup) values('T6NO.09','T6-M09','A')");
            Exec("insert into t_BAS_Buckets(BucketNo,PartNo,BucketGroup) values('T6MT.01','T6-M09','MT')");
        }

        public static int Exec(string sql)
        {
            return new DB().ExecuteNonQuery(sql);
        }

        public static object Scalar(string sql)
        {
            return new DB().ExecuteScalar(sql);
        }

        public static System.Data.DataTable Table(string sql)
        {
            return new DB().ExecuteDataTable(sql);
        }
    }
}
