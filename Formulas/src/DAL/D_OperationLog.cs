/*
 * Writes an operation log as one row per detail item. The form, type, operator, object and time
 * come from a shared header, and the field, old and new values come from each item. All rows go
 * through the Formulas DB helper in a single transaction, so either every detail is stored or none
 * is.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Formulas.dbHelper;
using FrmTemp;

namespace Formulas.DAL
{
    public class D_OperationLog
    {
        /// <summary>
        /// The helper builds its connection string from Mtd on each call, so this instance keeps no
        /// connection open.
        /// </summary>
        DB db = new DB();

        /// <summary>
        /// 每条明细写一行（表头取 operationlog），一个事务
        /// </summary>
        public void AddOperationLogs(List<OperationLogModel> listOper, OperationLogModel operationlog)
        {
            List<KeyValuePair<string, SqlParameter[]>> sqllist = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (OperationLogModel item in listOper)
            {
                // Null text becomes an empty string, so no NULL is written for these columns. An
                // empty listOper still opens a transaction that commits nothing.
                sqllist.Add(new KeyValuePair<string, SqlParameter[]>(
                    "INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(" +
                    " @OperatingForm,@OperatingType,@Operator,@OperatingObject,@Field,@OldValve,@NewValue,@OperatingTime)",
                    new SqlParameter[]
                    {
                        new SqlParameter("@OperatingForm", operationlog.OperatingForm ?? ""),
                        new SqlParameter("@OperatingType", operationlog.OperatingType ?? ""),
                        new SqlParameter("@Operator", operationlog.Operator ?? ""),
                        new SqlParameter("@OperatingObject", operationlog.OperatingObject ?? ""),
                        new SqlParameter("@Field", item.Field ?? ""),
                        new SqlParameter("@OldValve", item.OldValve ?? ""),
                        new SqlParameter("@NewValue", item.NewValue ?? ""),
                        new SqlParameter("@OperatingTime", operationlog.OperatingTime)
                    }));
            }
            db.ExecuteSqlTran(sqllist);
        }
    }
}
