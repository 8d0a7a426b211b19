/*
 * Writes rows to the t_SYS_OperationLog table through the DB helper, one row per call or a batch
 * passed to ExecuteSqlTran in a single call. Both paths use the same INSERT text and take their
 * parameters from BuildParameters. Any exception goes to the trace log and is not rethrown, so
 * callers never learn that a log write failed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Materials.dbHelper;
using FilesOperation;
using System.Data;
using System.Data.SqlClient;
namespace Materials.DAL
{
    public class D_OperationLog
    {
        DB db = new DB();
        
        /// <summary>
        /// Each item in listOper becomes one INSERT, with header columns from operationlog and
        /// field values from the item; three items queue three statements sent together. An empty
        /// list still calls ExecuteSqlTran with no statements.
        /// </summary>
        public void AddOperationLogs(List<FrmTemp.OperationLogModel> listOper,FrmTemp.OperationLogModel operationlog )
        {
            try
            {
                StringBuilder strBuild = new StringBuilder();
                List<KeyValuePair<string, SqlParameter[]>> sqllist = new List<KeyValuePair<string, SqlParameter[]>>();
                foreach (FrmTemp.OperationLogModel stOperation in listOper)
                {
                    // Clearing the builder keeps each queued statement to a single copy of the
                    // INSERT text instead of piling onto the previous one.
                    strBuild.Clear();
                    strBuild.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                    strBuild.AppendLine(" @OperatingForm,@OperatingType,@Operator,@OperatingObject,@Field,@OldValve,@NewValue,@OperatingTime)");
                    sqllist.Add(new KeyValuePair<string, SqlParameter[]>(strBuild.ToString(), BuildParameters(operationlog, stOperation)));
                }
                db.ExecuteSqlTran(sqllist);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Trace);
            }
        }
        /// <summary>
        /// Single-row variant: the same model supplies both the header and the field values.
        /// </summary>
        public void AddOperationLog(FrmTemp.OperationLogModel operationlog)
        {
            try
            {
                StringBuilder strBuild = new StringBuilder();
                strBuild.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                strBuild.AppendLine(" @OperatingForm,@OperatingType,@Operator,@OperatingObject,@Field,@OldValve,@NewValue,@OperatingTime)");
                db.ExecuteNonQuery(strBuild.ToString(), CommandType.Text, BuildParameters(operationlog, operationlog));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Trace);
            }
        }

        /// <summary>
        /// Form, type, operator, object and time come from operationlog; Field, OldValve and
        /// NewValue come from stOperation.
        /// </summary>
        private static SqlParameter[] BuildParameters(FrmTemp.OperationLogModel operationlog, FrmTemp.OperationLogModel stOperation)
        {
            // OperatingTime is sent as text cut to whole seconds, so sub-second parts are dropped.
            return new SqlParameter[]
            {
                new SqlParameter("@OperatingForm", ToParamValue(operationlog.OperatingForm)),
                new SqlParameter("@OperatingType", ToParamValue(operationlog.OperatingType)),
                new SqlParameter("@Operator", ToParamValue(operationlog.Operator)),
                new SqlParameter("@OperatingObject", ToParamValue(operationlog.OperatingObject)),
                new SqlParameter("@Field", ToParamValue(stOperation.Field)),
                new SqlParameter("@OldValve", ToParamValue(stOperation.OldValve)),
                new SqlParameter("@NewValue", ToParamValue(stOperation.NewValue)),
                new SqlParameter("@OperatingTime", operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss"))
            };
        }

        /// <summary>
        /// Null becomes an empty string, not DBNull, so a missing value is stored as ''.
        /// </summary>
        private static string ToParamValue(object value)
        {
            return value == null ? "" : value.ToString();
        }

    }
}
