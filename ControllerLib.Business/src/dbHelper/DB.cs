/*
 * Runs SQL Server statements against one connection string fixed at construction. Queries fill a
 * DataSet, while scalar and non-query calls each open their own connection. The transaction
 * methods run a list of statements on one connection and commit them together. Every method builds
 * and disposes its own connection, so an instance holds no open state between calls and can be
 * reused. The plain-string transaction overload pairs each statement with a null parameter array
 * and hands the list to the parameterised overload.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace dbHelper
{
    /// <summary>
    /// 数据库访问方法（控制器部分）
    /// </summary>
    public class DB
    {
        /// <summary>
        /// 连接字符串；无参构造时为空，访问数据库即抛出异常
        /// </summary>
        private readonly string connectionString;
        public DB()
        { }
        public DB(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        public DataSet Query(string SQLString, params SqlParameter[] parameters)
        {
            // Fill opens and closes the connection itself, so no Open call is needed here.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                SqlDataAdapter command = new SqlDataAdapter(SQLString, connection);
                command.SelectCommand.Parameters.AddRange(parameters);
                // The result table is named "ds" inside the returned set; later result sets of a
                // batch become ds1, ds2 and so on.
                command.Fill(ds, "ds");
                return ds;
            }
        }

        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）
        /// </summary>
        public object ExecuteScalar(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                // Returns the first column of the first row and ignores any further rows or
                // columns.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public int ExecuteNonQuery(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务
        /// </summary>
        public void ExecuteSqlTran(List<string> SqlList)
        {
            List<KeyValuePair<string, SqlParameter[]>> list = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (string sql in SqlList)
            {
                list.Add(new KeyValuePair<string, SqlParameter[]>(sql, null));
            }
            ExecuteSqlTran(list);
        }

        /// <summary>
        /// 执行多条带参数的SQL语句，实现数据库事务
        /// </summary>
        public void ExecuteSqlTran(List<KeyValuePair<string, SqlParameter[]>> SqlList)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // One command object is reused for every statement, so each statement runs under
                // the same transaction.
                SqlTransaction tx = connection.BeginTransaction();
                SqlCommand cmd = new SqlCommand { Connection = connection, Transaction = tx };
                try
                {
                    foreach (KeyValuePair<string, SqlParameter[]> item in SqlList)
                    {
                        cmd.CommandText = item.Key;
                        // Clearing first stops the previous statement's parameters from being sent
                        // with the next one.
                        cmd.Parameters.Clear();
                        if (item.Value != null) cmd.Parameters.AddRange(item.Value);
                        cmd.ExecuteNonQuery();
                    }
                    tx.Commit();
                }
                catch
                {
                    // A failure in any statement undoes the earlier ones. Example: of three
                    // statements where the second fails, the first is rolled back and the third
                    // never runs; the bare throw then passes the original exception on.
                    tx.Rollback();
                    throw;
                }
            }
        }
    }
}
