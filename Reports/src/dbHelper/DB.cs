/*
 * Runs SQL against the database named by the connection string built from Mtd's shared static
 * ConnString and DBIP, so those must be set before any call. Each method opens its own connection
 * and disposes it before returning, and no state is kept between calls. ExecuteDataTable and Query
 * return filled tables, ExecuteNonQuery runs one statement, and ExecuteSqlTran runs a batch
 * all-or-nothing in one transaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Reports.Common;

namespace Reports.dbHelper
{
    /// <summary>
    /// 数据库访问取方法（同 Materials 的 DB，只含本部分用到的成员）
    ///</summary>
    public class DB
    {
        /// <summary>
        /// Built on every access from Mtd values; the format string gets the server address and 15.
        /// </summary>
        private string connectionString
        {
            get
            {
                return string.Format(Mtd.ConnString, Mtd.DBIP, 15);
            }
        }

        public DB()
        { }

        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        public DataTable ExecuteDataTable(string sql)
        {
            return ExecuteDataTable(sql, CommandType.Text, (SqlParameter[])null);
        }

        /// <summary>
        /// 执行带参数的SQL语句，返回DataTable
        /// </summary>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, params SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = commandtype;
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    // Fill opens the closed connection itself and closes it again, so no explicit
                    // Open is needed here.
                    new SqlDataAdapter(cmd).Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// 执行查询语句，返回DataSet（表名 "ds"）
        /// </summary>
        public DataSet Query(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    connection.Open();
                    SqlDataAdapter command = new SqlDataAdapter(SQLString, connection);
                    // The result table is named "ds", so callers can read it as ds.Tables["ds"].
                    command.Fill(ds, "ds");
                }
                catch (SqlException ex)
                {
                    // Callers get a plain Exception carrying only the message, not a SqlException.
                    // Other exception types pass through unchanged.
                    throw new System.Exception(ex.Message);
                }
                return ds;
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    conn.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 执行多条SQL语句（一个事务；去空白后不足2个字符的项跳过）
        /// </summary>
        public void ExecuteSqlTran(List<string> SqlList)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlTransaction tx = connection.BeginTransaction();
                // One command is reused for every statement, and it must carry the transaction,
                // because SqlClient rejects commands on a connection with a pending transaction
                // unless their Transaction is set.
                SqlCommand cmd = new SqlCommand() { Connection = connection, Transaction = tx };
                try
                {
                    foreach (string strsql in SqlList)
                    {
                        // For example, ";" or a blank line is skipped, while "GO" (two characters)
                        // is executed.
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
                catch (SqlException)
                {
                    // Any SqlException undoes every statement already run in the batch before it
                    // is rethrown to the caller.
                    tx.Rollback();
                    throw;
                }
            }
        }
    }
}
