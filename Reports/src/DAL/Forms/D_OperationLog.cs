/*
 * Reads and writes the operation log table t_SYS_OperationLog through the DB helper, building SQL
 * text whose values have single quotes doubled by SqlEscape. The read methods translate stored
 * form, type and field codes through Mtd.GetWordByCode before returning DataTables.
 * GetOperationLog merges rows that share form, type, operator, object and time to the second into
 * one row with a combined change list. AddOperationLogs writes several field changes under one
 * shared header and timestamp, which is the shape that merge expects. Errors are rethrown
 * unchanged.
 */
using Reports.Common;
using Reports.dbHelper;
using Reports.Logger;
using Reports.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Reports.DAL.Forms
{
    public class D_OperationLog
    {
        DB db = new DB();

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(object value)
        {
            // Doubles each single quote so the text can sit inside a quoted SQL literal, e.g. it's
            // becomes it''s; a null value yields null, which the callers' formatting writes as
            // empty text.
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取操作日志窗体
        /// </summary>
        public DataTable getOperationForm()
        {
            try
            {
                StringBuilder sbsql = new StringBuilder();
                // Grouping by the only selected column yields each distinct form code once.
                sbsql.AppendLine("select OperatingForm from t_SYS_OperationLog group by OperatingForm ");
                var Form = (from DataRow a in db.ExecuteDataTable(sbsql.ToString()).AsEnumerable()
                            select new
                            {
                                // The display column holds the translated word, while
                                // OperatingFormcode keeps the trimmed code as stored in the table.
                                OperatingForm = Mtd.GetWordByCode(a.Field<string>("OperatingForm"), a.Field<string>("OperatingForm")),
                                OperatingFormcode = a.Field<string>("OperatingForm").Trim()
                            }).ToList();
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("OperatingForm");
                dtRetval.Columns.Add("OperatingFormcode");
                Form.ForEach(q =>
                {
                    dtRetval.Rows.Add(new Object[] { q.OperatingForm, q.OperatingFormcode });
                });
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根据条件查询日志记录
        /// </summary>
        /// <param name="Operator">操作员</param>
        /// <param name="From">开始日期</param>
        /// <param name="To">结束日期</param>
        /// <param name="OperatingForm">操作窗体</param>
        /// <param name="OperatingType">操作类型</param>
        public DataTable GetOperationLog(string Operator, DateTime From, DateTime To, string OperatingForm, string OperatingType)
        {
            try
            {
                // This local DB shadows the field for the rest of the method.
                DB db = new DB();
                StringBuilder sbsql = new StringBuilder();
                // Both bounds are formatted with DBDateTimeFormat, and BETWEEN includes both ends.
                string Fromdatetime = From.ToString(DateFormatConst.DBDateTimeFormat);
                string Todatetime = To.ToString(DateFormatConst.DBDateTimeFormat);
                // Style 120 renders OperatingTime as yyyy-mm-dd hh:mi:ss, so string ordering below
                // matches time order and grouping works to the second.
                sbsql.AppendLine("SELECT [OperatingForm] ,[OperatingType] ,[Operator] ,[OperatingObject] ,[Field] ,[OldValve] ,[NewValue] ,CONVERT(varchar(19),OperatingTime,120) [OperatingTime] FROM [dbo].[t_SYS_OperationLog]");
                sbsql.AppendLine($"  where (OperatingTime between '{SqlEscape(Fromdatetime)}' and '{SqlEscape(Todatetime)}')  ");
                // Each filter is wrapped in % wildcards, so an empty or null value gives '%%' and
                // excludes only rows where that column is null.
                sbsql.AppendLine($"  and Operator like '%{SqlEscape(Operator)}%' ");
                sbsql.AppendLine($"  and OperatingType like '%{SqlEscape(OperatingType)}%' ");
                sbsql.AppendLine($"  and OperatingForm like '%{SqlEscape(OperatingForm)}%' ");
                var tempsource = (from DataRow a in db.ExecuteDataTable(sbsql.ToString()).AsEnumerable()
                                  orderby a.Field<string>("OperatingTime") descending
                                  select new
                                  {
                                      OperatingForm = Mtd.GetWordByCode(a.Field<string>("OperatingForm"), a.Field<string>("OperatingForm")),
                                      OperatingType = Mtd.GetWordByCode(a.Field<string>("OperatingType"), a.Field<string>("OperatingType")),
                                      Operator = a.Field<string>("Operator"),
                                      OperatingObject = a.Field<string>("OperatingObject"),
                                      Field = Mtd.GetWordByCode(a.Field<string>("Field"), a.Field<string>("Field")),
                                      NewValue = a.Field<string>("NewValue"),
                                      OldValve = a.Field<string>("OldValve") == "" ? a.Field<string>("OldValve") : a.Field<string>("OldValve") + "-->",
                                      OperatingTime = a.Field<string>("OperatingTime")
                                  }
                                        ).ToList();
                // Rows logged for the same form, type, operator, object and second collapse into
                // one group, which is how AddOperationLogs writes them.
                var source = from t in tempsource.ToList() group t by new { t.OperatingForm, t.OperatingType, t.Operator, t.OperatingObject, t.OperatingTime } into g select g;
                var ret = from g in source
                          select new
                          {
                              g.Key.OperatingForm,
                              g.Key.OperatingType,
                              g.Key.Operator,
                              OperatingObject = g.Key.OperatingType + ":" + g.Key.OperatingObject,
                              g.Key.OperatingTime,
                              Field = string.Join(",", g.Select(s => string.Concat(s.Field, s.OldValve, s.NewValue)).ToArray()

                        )
                          };
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("OperatingForm");
                dtRetval.Columns.Add("OperatingType");
                dtRetval.Columns.Add("Operator");
                dtRetval.Columns.Add("OperatingObject");
                dtRetval.Columns.Add("OperatingTime");
                dtRetval.Columns.Add("Field");
                // The final row order is ascending by time string, replacing the descending sort
                // applied to the raw rows.
                ret.ToList().OrderBy(o => o.OperatingTime).ToList().ForEach(q =>
                {
                    dtRetval.Rows.Add(new Object[] { q.OperatingForm, q.OperatingType, q.Operator, q.OperatingObject, q.OperatingTime, q.Field });
                });
                return dtRetval;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 增加操作日志
        /// </summary>
        /// <param name="listOper">操作记录集合</param>
        /// <param name="operationlog">操作记录</param>
        public void AddOperationLogs(List<OperationLog> listOper, OperationLog operationlog)
        {
            try
            {
                StringBuilder sbsql = new StringBuilder();
                List<string> mysql = new List<string>();

                // Header columns come from operationlog, while Field, OldValve and NewValue come
                // from each list entry, so every insert shares one form, type, operator, object
                // and timestamp.
                foreach (var OperationLog in listOper)
                {
                    sbsql.Clear();
                    sbsql.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                    // The time is written to the second, matching the grouping key used by
                    // GetOperationLog.
                    sbsql.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlEscape(operationlog.OperatingForm), SqlEscape(operationlog.OperatingType), SqlEscape(operationlog.Operator), SqlEscape(operationlog.OperatingObject), SqlEscape(OperationLog.Field), SqlEscape(OperationLog.OldValve), SqlEscape(OperationLog.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    mysql.Add(sbsql.ToString());
                }
                // All inserts go to ExecuteSqlTran in one call; an empty listOper passes an empty
                // statement list.
                db.ExecuteSqlTran(mysql);

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 增加操作记录
        /// </summary>
        /// <param name="operationlog">操作记录</param>
        public void AddOperationLog(OperationLog operationlog)
        {
            try
            {
                StringBuilder sbsql = new StringBuilder();
                sbsql.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                // Uses the same column layout as AddOperationLogs, but every value comes from the
                // single record.
                sbsql.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlEscape(operationlog.OperatingForm), SqlEscape(operationlog.OperatingType), SqlEscape(operationlog.Operator), SqlEscape(operationlog.OperatingObject), SqlEscape(operationlog.Field), SqlEscape(operationlog.OldValve), SqlEscape(operationlog.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                // A new DB instance is used here rather than the field.
                DB db = new DB();
                db.ExecuteNonQuery(sbsql.ToString());
            }
            catch
            {
                throw;
            }
        }

    }
}
