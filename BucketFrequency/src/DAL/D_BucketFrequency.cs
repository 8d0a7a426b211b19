/*
 * Reads and writes the BucketFrequency table through the DB helper: full or single-row reads,
 * saving one model as an insert or update, saving a whole edited DataTable as one batch, checking
 * tank number clashes, and deleting by id. Every id passes through IdParameter, so ids are always
 * bound as integers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using BucketFrequency.dbHelper;
using BucketFrequency.Model;

namespace BucketFrequency.DAL
{
    /// <summary>
    /// 料桶频率（[dbo].[BucketFrequency]，ControllerLib.Business 的 BaseTank 按 TankNo 读取）
    /// </summary>
    public class D_BucketFrequency
    {
        private DB db = new DB();

        /// <summary>
        /// The column order here is the column order of every returned DataTable, and Program
        /// prints rows in this order.
        /// </summary>
        private const string selectSql = "select id,TankNo,LowFrequency,HighFrequency,Interval,Length from [dbo].[BucketFrequency]";
        private const string insertSql = "insert into [dbo].[BucketFrequency](TankNo,LowFrequency,HighFrequency,Interval,Length) values(@TankNo,@LowFrequency,@HighFrequency,@Interval,@Length)";
        private const string updateSql = "update [dbo].[BucketFrequency] set TankNo=@TankNo,LowFrequency=@LowFrequency,HighFrequency=@HighFrequency,Interval=@Interval,Length=@Length where id=@id";
        private const string deleteSql = "delete from [dbo].[BucketFrequency] where id=@id";

        public DataTable GetBucketFrequency()
        {
            return db.ExecuteDataTable(selectSql + " order by TankNo");
        }

        public DataTable GetBucketFrequency(string id)
        {
            // A non-numeric id makes Convert.ToInt32 throw before the query runs.
            return db.ExecuteDataTable(selectSql + " where id=@id", IdParameter(id));
        }

        /// <summary>
        /// 没有 id 时新增，否则按 id 修改
        /// </summary>
        public void SaveBucketFrequency(BucketFrequencyModel model)
        {
            // The same five values serve both statements; @id is appended only for the update.
            List<SqlParameter> parameters = new List<SqlParameter>
            {
                new SqlParameter("@TankNo", model.TankNo),
                new SqlParameter("@LowFrequency", model.LowFrequency),
                new SqlParameter("@HighFrequency", model.HighFrequency),
                new SqlParameter("@Interval", model.Interval),
                new SqlParameter("@Length", model.Length),
            };
            if (string.IsNullOrEmpty(model.id))
            {
                db.ExecuteNonQuery(insertSql, parameters.ToArray());
            }
            else
            {
                parameters.Add(IdParameter(model.id));
                db.ExecuteNonQuery(updateSql, parameters.ToArray());
            }
        }

        /// <summary>
        /// 保存表格的改动：新增行插入、修改行按 id 更新、删除行按原 id 删除（一个事务），然后刷新表格
        /// </summary>
        public void SaveBucketFrequency(DataTable dt, DataGridView dgv)
        {
            List<KeyValuePair<string, SqlParameter[]>> sqllist = new List<KeyValuePair<string, SqlParameter[]>>();
            // Unchanged and Detached rows add no statement; the rest are queued in table order.
            foreach (DataRow row in dt.Rows)
            {
                switch (row.RowState)
                {
                    case DataRowState.Added:
                        sqllist.Add(new KeyValuePair<string, SqlParameter[]>(insertSql, RowParameters(row, false)));
                        break;
                    case DataRowState.Modified:
                        sqllist.Add(new KeyValuePair<string, SqlParameter[]>(updateSql, RowParameters(row, true)));
                        break;
                    case DataRowState.Deleted:
                        // A deleted row's current values can no longer be read, so the id comes
                        // from the Original version.
                        sqllist.Add(new KeyValuePair<string, SqlParameter[]>(deleteSql,
                            new SqlParameter[] { new SqlParameter("@id", row["id", DataRowVersion.Original]) }));
                        break;
                }
            }
            db.ExecuteSqlTran(sqllist);
            // AcceptChanges runs only after the batch returns. A failed batch throws and leaves
            // the row states pending for another attempt; after success, the same rows are not
            // sent again.
            dt.AcceptChanges();
            dgv.Update();
        }

        /// <summary>
        /// 该料桶号是否已被其他行（id 不同）使用
        /// </summary>
        public bool IsExistTankNo(int TankNo, string ID)
        {
            // Excluding the row's own id lets an edited row keep its tank number. For example, row
            // id 5 with TankNo 3, and no other row on 3, counts 0 and returns false.
            object count = db.ExecuteScalar("select count(1) from [dbo].[BucketFrequency] where TankNo=@TankNo and id<>@id",
                new SqlParameter("@TankNo", TankNo), IdParameter(ID));
            return Convert.ToInt32(count) > 0;
        }

        public void DelBucketFrequency(string id)
        {
            db.ExecuteNonQuery(deleteSql, IdParameter(id));
        }

        /// <summary>
        /// id 参数；空 id（新行）为 0，不等于任何已有行
        /// </summary>
        private static SqlParameter IdParameter(string id)
        {
            return new SqlParameter("@id", string.IsNullOrEmpty(id) ? 0 : Convert.ToInt32(id));
        }

        private static SqlParameter[] RowParameters(DataRow row, bool withId)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Parameter names are the column names prefixed with @, matching the placeholders in
            // insertSql and updateSql.
            foreach (string column in new string[] { "TankNo", "LowFrequency", "HighFrequency", "Interval", "Length" })
            {
                parameters.Add(new SqlParameter("@" + column, row[column]));
            }
            if (withId)
            {
                // For a Modified row this is the current id, which the update uses in its where
                // clause.
                parameters.Add(new SqlParameter("@id", row["id"]));
            }
            return parameters.ToArray();
        }
    }
}
