/*
 * Wraps SQL Server access for the materials module. It covers single statements that return
 * tables, data sets, readers, scalars or row counts; multi-statement transactions; bulk copy;
 * saving edited DataTables back through generated commands; reading Excel sheets through OLE DB;
 * and running a statement on the master database. The short overloads supply CommandType.Text and
 * a null parameter array and pass through to the full overload, so the behaviour lives there. Most
 * methods create and close their own connection per call, but ExecuteReader hands its open
 * connection to the returned reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Materials.Common;
using System.Configuration;
using FilesOperation;





namespace Materials.dbHelper
{
    /// <summary>
    /// 数据库访问取方法
    ///</summary>
    public class DB
    {
        #region conn db
        /// <summary>
        /// Built on every access from Mtd values, so a change to Mtd.ConnString or Mtd.DBIP applies
        /// to the next call; the format string gets the server address and 15.
        /// </summary>
        private string connectionString
        {
            get
            {
                return string.Format(Mtd.ConnString, Mtd.DBIP, 15);
            }
        }
        /// <summary>
        /// Nothing is set up here, because each call builds its own connection from Mtd.
        /// </summary>
        public DB()
        { }
        #endregion


        #region  执行简单SQL语句

        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>查询结果</returns>
        public DataTable ExecuteDataTable(string sql, CommandType commandType)
        {
            // The catch only rethrows, so exceptions reach the caller unchanged.
            try
            {
                return ExecuteDataTable(sql, commandType, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>查询结果</returns>
        public DataTable ExecuteDataTable(string sql)
        {
            try
            {
                return ExecuteDataTable(sql, CommandType.Text, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fill opens and closes the connection itself; the using blocks dispose both connection
        /// and command even when Fill throws.
        /// </summary>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, params SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    try
                    {
                        cmd.CommandType = commandtype;
                        if (parameters != null)
                        {
                            // Each SqlParameter added here joins this command's collection.
                            // Passing the same parameter objects to another command in a later
                            // call fails while they are still held by this collection.
                            foreach (SqlParameter parameter in parameters)
                                cmd.Parameters.Add(parameter);
                        }
                        // A null parameter array, as passed by the overloads above, adds no
                        // parameters.
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        da.Fill(dt);
                    }
                    catch (SqlException ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        // cmd.Connection is the same object as conn, so the second Close has no
                        // further effect.
                        conn.Close();
                        cmd.Connection.Close();
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="SQLString"></param>
        /// <returns></returns>
        public DataSet Query(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    // Opening first keeps one connection open across Fill, and the using block
                    // closes it when the method returns.
                    connection.Open();
                    SqlDataAdapter da = new SqlDataAdapter(SQLString, connection);
                    // A batch that returns several result sets adds tables ds1, ds2 and so on
                    // after "ds".
                    da.Fill(ds, "ds");
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    // The SqlException is replaced by a plain Exception carrying only its message,
                    // so callers cannot catch SqlException here.
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }

        /// <summary>
        /// 执行SQL语句，返回SqlDataReader
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader ExecuteReader(string sql)
        {
            try
            {
                return ExecuteReader(sql, CommandType.Text, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 执行SQL语句，返回SqlDataReader
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader ExecuteReader(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteReader(sql, commandType, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The caller owns the reader and must close it; CloseConnection ties the connection's
        /// lifetime to the reader. When the command fails the connection is closed here.
        /// </summary>
        public SqlDataReader ExecuteReader(string sql, CommandType commandType, params SqlParameter[] parameters)
        {
            // The connection is not in a using block, because it has to stay open for the reader
            // after this method returns.
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandType = commandType;
           
            if (parameters != null)
                foreach (SqlParameter parameter in parameters)
                    cmd.Parameters.Add(parameter);
            try
            {
                conn.Open();
                // If the caller never closes the reader, its connection stays open.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (SqlException ex)
            {
                // Only a SqlException closes the connection here before the exception goes on to
                // the caller.
                conn.Close();
                throw ex;
            }
        }

        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）
        /// </summary>
        /// <param name="sql">计算查询结果语句</param>
        /// <returns>查询结果（object）</returns>
        public object ExecuteScalar(string sql)
        {
            try
            {
                return ExecuteScalar(sql, CommandType.Text, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Passes an explicit null parameter array to the full overload.
        /// </summary>
        public object ExecuteScalar(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteScalar(sql, commandType, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Returns null when the query yields no rows and DBNull when the first value is NULL.
        /// </summary>
        public object ExecuteScalar(string sql, CommandType commandType, params SqlParameter[] parameters)
        {
            object result = null;
            // No using block is used; the finally below closes the connection on both success and
            // failure.
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandType = commandType; 
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                    cmd.Parameters.Add(parameter);
            }
            try
            {
                conn.Open();
                result = cmd.ExecuteScalar();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
            return result;
        }
        /// <summary>
        /// Throws whatever Open throws; returns normally only when a connection could be opened.
        /// </summary>
        public void TestDBConn()
        {
            // Uses the same connection string as every other call. A normal return therefore shows
            // that the configured server and login can be reached.
            SqlConnection conn = new SqlConnection(connectionString);
                    try
                    {
                        conn.Open();
                    }
                    catch
            {
                throw;
            }
            finally
            {
                // Runs on both paths, so the test leaves no connection open.
                conn.Close();
            }        
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>        
        /// <param name="sql">执行sql语句</param>
        /// <returns>影响的记录数</returns>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                return ExecuteNonQuery(sql, CommandType.Text, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>    
        /// <param name="sql">执行sql语句</param>
        /// <returns>影响的记录数</returns>
        public int ExecuteNonQuery(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteNonQuery(sql, commandType, (SqlParameter[])null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Returns the affected row count, or -1 for statements that report none, such as most DDL.
        /// </summary>
        public int ExecuteNonQuery(string sql, CommandType commandType, params SqlParameter[] parameters)
        {
            int rows = 0;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                    cmd.Parameters.Add(parameter);
            }
            try
            {
                conn.Open();
                rows = cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the connection whether or not the command failed.
                conn.Close();
            }
            return rows;
        }
        /// <summary>
        /// Lists the tables and views of the connected database from its schema.
        /// </summary>
        public DataTable GetTables()
        {
            DataTable dt = null;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Each row carries TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME and TABLE_TYPE, where
                // TABLE_TYPE is BASE TABLE or VIEW.
                dt = conn.GetSchema("Tables");
            }
                return dt;
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SqlList">多条SQL语句</param>		
        public void ExecuteSqlTran(ArrayList SqlList)
        {
            // Opened outside the try, so a failed Open throws before any transaction exists.
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = connection;
            SqlTransaction tx = connection.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                // Statements run in list order inside the one transaction. Example: with three
                // statements where the second raises a SqlException, the first is rolled back and
                // the third never runs.
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    // Entries whose trimmed text is zero or one character long are skipped, so
                    // blank list items do nothing.
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            catch (SqlException ex)
            {
                // Only a SqlException triggers the rollback; for other exceptions the finally
                // block just closes the connection.
                tx.Rollback();
                throw ex;
            }
            finally
            {
                connection.Close();
                cmd.Connection.Close();
            }
        }
        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SqlList">多条SQL语句</param>		
        public bool ExecuteSqlTran_1(ArrayList SqlList)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = connection;
            SqlTransaction tx = connection.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
                // Failures leave through the throw below, so this true is the only value the
                // method returns.
                return true;//如果commit成功，返回true
            }
            catch (SqlException ex)
            {
                tx.Rollback();
                throw ex;//如果回滚，抛出异常。
            }
            finally
            {
                connection.Close();
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// dataTable批量插入数据到数据库
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="tableName">目标表</param>
        public void ExecuteSqlTran_3(DataTable dt,string tableName)
        {
            SqlConnection SqlConnection = new SqlConnection(connectionString);
            SqlBulkCopy SqlBulkCopy = new SqlBulkCopy(SqlConnection);
            SqlBulkCopy.DestinationTableName = tableName;
            // dt is read here before the null check below, so a null table fails at this line.
            SqlBulkCopy.BatchSize = dt.Rows.Count;
            try
            {
                SqlConnection.Open();
                // An empty table opens the connection but writes nothing. Otherwise no column
                // mappings are set, so columns are matched to the destination by position, and the
                // whole table goes as one batch because BatchSize equals the row count.
                if (dt != null && dt.Rows.Count != 0)
                    SqlBulkCopy.WriteToServer(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }finally
            {
                SqlConnection.Close();
                if (SqlBulkCopy != null)
                    SqlBulkCopy.Close();
            }
        }

        /// <summary>
        /// 执行多条SQL语句
        /// </summary>
        /// <param name="SqlList">多条SQL语句</param>		
        public void ExecuteSqlTran(List<string> SqlList)
        {
            // Works like the ArrayList overload but takes a typed list.
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = connection;
            SqlTransaction tx = connection.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            catch (SqlException ex)
            {
                tx.Rollback();
                throw ex;
            }
            finally
            {
                connection.Close();
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// 执行多条带参数的SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SqlList">SQL语句及其参数</param>
        public void ExecuteSqlTran(List<KeyValuePair<string, SqlParameter[]>> SqlList)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = connection;
            SqlTransaction tx = connection.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                foreach (KeyValuePair<string, SqlParameter[]> item in SqlList)
                {
                    cmd.CommandText = item.Key;
                    // Unlike the string overloads, this one does not skip empty statements. Each
                    // pair's parameters replace the previous pair's.
                    cmd.Parameters.Clear();
                    if (item.Value != null)
                        cmd.Parameters.AddRange(item.Value);
                    cmd.ExecuteNonQuery();
                }
                tx.Commit();
            }
            catch (SqlException)
            {
                tx.Rollback();
                // A bare throw keeps the original stack trace.
                throw;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// The select statement must return a primary key so SqlCommandBuilder can generate the
        /// insert, update and delete commands; Update sends only rows whose RowState changed.
        /// </summary>
        public void SaveDataTableToDB(string sql, DataTable dt)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                // The adapter opens and closes the connection itself during Update, so no Open
                // call appears.
                SqlDataAdapter sda = new SqlDataAdapter(sql, conn);
                
                // Creating the builder attaches it to the adapter. scb is never read, but it must
                // exist for Update to get its insert, update and delete commands.
                SqlCommandBuilder scb = new SqlCommandBuilder(sda);
                // Rows are sent one at a time without a transaction. If a row fails, Update
                // throws, and rows already saved stay saved and are marked unchanged.
                sda.Update(dt);
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }
        /// <summary>
        /// Same save as above, then repaints the grid.
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter sda = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder scb = new SqlCommandBuilder(sda);
                sda.Update(dt);
                // Control.Update only repaints invalidated areas of the grid; it does not reload
                // data from dt.
                dgv.Update();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }
        /// <summary>
        /// Performs the same save as SaveDataTableToDB, with no grid involved.
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter sda = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder scb = new SqlCommandBuilder(sda);
                sda.Update(dt);
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// 读取Excel工作表数据
        /// </summary>
        /// <param name="ExcelPath">Excel文件的路径（且包含文件名和扩展名）</param>
        /// <param name="strSQL">查询SQL语句（指的是要将哪些列注入DataTable中等等的SQL）</param>
        /// <returns>返回一个DataTable（内含Excel的数据）</returns>
        public DataTable GetExcelSheetData(string ExcelPath, string strSQL)
        {
            string strDataSource = "";
            string strExtension = Path.GetExtension(ExcelPath);

            // Jet 4.0 with Excel 8.0 reads the .xls format. HDR=Yes takes the first row as column
            // names, and IMEX=1 reads columns of mixed type as text.
            strDataSource =
                @"Provider=Microsoft.Jet.OLEDB.4.0; Data Source ="
                + ExcelPath + @";Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";

            OleDbConnection conn = new OleDbConnection(strDataSource);
            DataTable dt = new DataTable();

            try
            {
                // Open fails if the file is missing or if the Jet provider is not available to the
                // process, which has to run as 32-bit for it.
                conn.Open();

                //指定带查询的Excel文件的信息
                OleDbCommand cmd = new OleDbCommand(strSQL, conn);
                OleDbDataAdapter da = new OleDbDataAdapter(cmd); 
                da.Fill(dt);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closes the connection on both paths. The command and adapter are not disposed
                // here.
                conn.Close();
            }
            return dt;
        }
        /// <summary>
        /// 通过调用T-SQL语句作为自动化数据库备份的一部分
        /// </summary>
        /// <param name="strSQL">执行的T-SQL语句</param>
        /// <returns></returns>
        public Boolean DataBaseRestore(string strSQL)
        {
            // Becomes true only after the statement has run; any failure gives false and the
            // exception is discarded.
            Boolean succeeded = false;
            try
            {
                // The configured login, on master.
                using (SqlConnection con = new SqlConnection(new SqlConnectionStringBuilder(connectionString) { InitialCatalog = "master" }.ConnectionString))
                {
                    try
                    {
                        // Working from master means this session holds no connection to the target
                        // database, which a RESTORE of that database requires.
                        con.Open();
                        SqlCommand cmd = new SqlCommand(strSQL, con);
                        // No CommandTimeout is set, so the default of 30 seconds applies. A longer
                        // statement ends with a SqlException, and the method returns false.
                        cmd.ExecuteNonQuery();
                        succeeded = true;
                    }
                    catch (SqlException)
                    {
                        succeeded = false;
                    }
                }
            }
            catch(Exception)
            {
                // Catches errors raised before the query runs, such as an ArgumentNullException
                // from string.Format when ConnString is null, or an invalid connection string
                // rejected by the builder.
                succeeded = false;
            }
            return succeeded;
            

        }
        #endregion
    }
}
