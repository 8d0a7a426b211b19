/*
 * Writes operation log rows into t_SYS_OperationLog by building INSERT statements as text and
 * running them through the DB helper. AddOperationLogs emits one row per changed field, sharing
 * the header data of one model. AddOperationLog writes a single row. Both route every text value
 * through SqlText and log any exception instead of rethrowing.
 */
using BucketFrequency.dbHelper;
using FilesOperation;
using FrmTemp;
using System;
using System.Collections.Generic;
using System.Text;

namespace BucketFrequency.DAL
{
    public class D_OperationLog
    {
        private DB db = new DB();
    
        /// <summary>
        /// Form, type, operator, object and time come from operationlog; only Field, OldValve and
        /// NewValue come from each list item. All statements go to ExecuteSqlTran in a single call.
        /// </summary>
        public void AddOperationLogs(List<OperationLogModel> listOper,OperationLogModel operationlog)
        {
            try
            {
                StringBuilder strBuild = new StringBuilder();
                List<string> listStr = new List<string>();
                foreach (var item in listOper)
                {
                    // The builder is reused on each pass, so without Clear each statement would
                    // also carry every earlier one.
                    strBuild.Clear();
                    strBuild.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                    strBuild.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlText(operationlog.OperatingForm), SqlText(operationlog.OperatingType)
                        , SqlText(operationlog.Operator), SqlText(operationlog.OperatingObject), SqlText(item.Field), SqlText(item.OldValve), SqlText(item.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    listStr.Add(strBuild.ToString());
                }
                db.ExecuteSqlTran(listStr);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so callers cannot tell whether any row was written.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Writes one row, with every column taken from the same model.
        /// </summary>
        public void AddOperationLog(OperationLogModel operationlog)
        {
            try
            {
                StringBuilder strBuild = new StringBuilder();
                strBuild.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                strBuild.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlText(operationlog.OperatingForm), SqlText(operationlog.OperatingType)
                    , SqlText(operationlog.Operator), SqlText(operationlog.OperatingObject), SqlText(operationlog.Field), SqlText(operationlog.OldValve), SqlText(operationlog.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                db.ExecuteNonQuery(strBuild.ToString());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// A null value becomes an empty string, so the column gets ''. Single quotes are doubled
        /// so the value stays inside its quoted literal, e.g. it's becomes it''s.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
