/*
 * Runs SQL Server commands for the formula module and builds the connection string from Mtd's
 * settings each time one is needed. Each method opens and disposes its own connection and takes a
 * command type, so stored procedures can be called as well as text. Parameters are skipped when
 * the array is null. The transaction method runs its statements in order on one connection and
 * commits only after all of them succeed.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Formulas.Common;

namespace Formulas.dbHelper
{
    /// <summary>
    /// 数据库访问取方法（配方部分用到的）
    ///</summary>
    public class DB
    {
        /// <summary>
        /// 每次按 Mtd 的连接串和数据库IP生成（超时 15）
        /// </summary>
        private string connectionString
        {
            get
            {
                // Example: the template "Data Source={0};Connect Timeout={1};..." with DBIP set to
                // a server S becomes "Data Source=S;Connect Timeout=15;...". A null ConnString
                // makes string.Format throw ArgumentNullException.
                return string.Format(Mtd.ConnString, Mtd.DBIP, 15);
            }
        }

        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, params SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            // Fill opens and closes the connection itself. The filled table stays usable after
            // both using blocks have disposed the connection and command.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = commandtype;
                    // An explicit null for the params array is allowed here; AddRange would throw
                    // on it.
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）
        /// </summary>
        public object ExecuteScalar(string sql, CommandType commandType, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = commandType;
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    conn.Open();
                    // Gives null when no row comes back and DBNull when the first value is NULL.
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public int ExecuteNonQuery(string sql, CommandType commandType, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = commandType;
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    conn.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 执行多条带参数的SQL语句，实现数据库事务。
        /// </summary>
        public void ExecuteSqlTran(List<KeyValuePair<string, SqlParameter[]>> SqlList)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                // The transaction has to be set on the command, because SQL Server rejects a
                // command that is not enlisted in the pending transaction of its connection.
                SqlTransaction tx = connection.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                    foreach (KeyValuePair<string, SqlParameter[]> item in SqlList)
                    {
                        cmd.CommandText = item.Key;
                        // The previous statement's parameters are removed before the next
                        // statement's are added.
                        cmd.Parameters.Clear();
                        if (item.Value != null)
                            cmd.Parameters.AddRange(item.Value);
                        cmd.ExecuteNonQuery();
                    }
                    tx.Commit();
                }
                catch (SqlException)
                {
                    // Only a SqlException reaches this explicit rollback. Other exceptions pass
                    // straight out, and the uncommitted work ends with the disposed connection.
                    tx.Rollback();
                    throw;
                }
            }
        }
    }
}
