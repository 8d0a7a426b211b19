/*
 * Reads application configuration rows from t_SYS_AppConfig through the DB helper and returns them
 * as a DataTable, optionally limited to one group code.
 */
using Reports.dbHelper;
using Reports.Logger;
using Reports.Model;
using System;
using System.Data;
using System.Text;
using Reports.Common;

namespace Reports.DAL.Forms
{
    public class D_AppConfig
    {
        DB db = new DB();
        public DataTable GetAppConfig(string GroupCode)
        {
            try
            {
                StringBuilder sbsql = new StringBuilder();
                sbsql.AppendLine(" select id,GroupCode,ConfigItem,ConfigValue,ConfigTitle,[SerialNumber],[LanguageWordCode] ");
                sbsql.AppendLine(" from t_SYS_AppConfig");
                // A null, empty or whitespace GroupCode leaves out the where clause and returns
                // every group; otherwise single quotes are doubled, so it's becomes it''s.
                if (!string.IsNullOrWhiteSpace(GroupCode))
                {
                    sbsql.AppendLine($" where GroupCode='{GroupCode.Replace("'", "''")}'");
                }
                return db.ExecuteDataTable(sbsql.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
