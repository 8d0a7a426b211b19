/*
 * Loads every row of the configuration table into the shared static Mtd.AppConfigList, replacing
 * its previous contents. The DateFormatConst getters read that list, so this method must run
 * before they are used.
 */
using Reports.Common;
using Reports.DAL.Forms;
using Reports.Model;
using System;
using System.Data;

namespace Reports.BLL.Forms
{
    public class B_AppConfig
    {
        D_AppConfig dAppConfig = new D_AppConfig();

        /// <summary>
        /// 获取配置表参数
        /// </summary>
        public void GetAppConfigList()
        {
            try
            {
                DataTable dt = dAppConfig.GetAppConfig("");
                // The list is cleared only after the query has succeeded, so a failing query
                // leaves the old entries in place; repeated calls do not duplicate entries.
                Mtd.AppConfigList.Clear();

                AppConfigModel acm;

                foreach (DataRow r in dt.Rows)
                {
                    acm = new AppConfigModel();
                    // int.Parse throws on an empty or non-numeric id. The exception is rethrown,
                    // and the list is left holding only the rows added before that row.
                    acm.id = int.Parse(r["id"].ToString());
                    acm.GroupCode = r["GroupCode"].ToString();
                    acm.ConfigItem = r["ConfigItem"].ToString();
                    acm.ConfigTitle = r["ConfigTitle"].ToString();
                    acm.ConfigValue = r["ConfigValue"].ToString();
                    acm.SerialNumber = r["SerialNumber"].ToString();
                    acm.LanguageWordCode = r["LanguageWordCode"].ToString();
                    
                    Mtd.AppConfigList.Add(acm);
                }
            }
            catch (Exception)
            {
                
                throw;
            }
        }
    }
}
