/*
 * Reads and writes formula headers and details through the DB helper with parameterized SQL.
 * GetFormulaGroup feeds group lists and isFormulaExisting checks a code before saving. AddFormula
 * and CopyFormula both make a fresh GUID and write it back into the passed FormulaModel, so
 * afterwards the caller's object points at the new row. Parameters builds the header parameter set
 * that both inserts share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Formulas.dbHelper;
using Formulas.Model;

namespace Formulas.DAL.Forms
{
    /// <summary>
    /// 配方：表头 t_MFG_Formula，分组 t_MFG_FormulaGroup，明细 t_MFG_FormulaDetail
    /// </summary>
    public class D_Formula
    {
        DB db = new DB();

        /// <summary>
        /// 配方分组（列 GroupNo）；withBlank 时第一行为空（不分组）
        /// </summary>
        public DataTable GetFormulaGroup(bool withBlank)
        {
            DataTable dt = db.ExecuteDataTable("select GroupNo from t_MFG_FormulaGroup order by GroupNo", CommandType.Text);
            if (withBlank)
            {
                DataRow dr = dt.NewRow();
                dr["GroupNo"] = "";
                dt.Rows.InsertAt(dr, 0);
            }
            return dt;
        }

        /// <summary>
        /// 配方编号是否已存在
        /// </summary>
        public bool isFormulaExisting(FormulaModel fm)
        {
            object count = db.ExecuteScalar("select count(1) from t_MFG_Formula where FormulaCode=@FormulaCode", CommandType.Text,
                new SqlParameter("@FormulaCode", fm.FormulaCode));
            // Convert.ToInt32 unboxes the scalar count; any count of 1 or more means the code is
            // already taken.
            return Convert.ToInt32(count) > 0;
        }

        /// <summary>
        /// 新增配方表头，fm.GUID 为新配方的GUID
        /// </summary>
        public void AddFormula(FormulaModel fm)
        {
            string guid = Guid.NewGuid().ToString();
            db.ExecuteNonQuery("insert into t_MFG_Formula(GUID,FormulaCode,FormulaName,FormulaGroupNo,MachineCode) values(@GUID,@FormulaCode,@FormulaName,@FormulaGroupNo,@MachineCode)",
                CommandType.Text, Parameters(fm, guid));
            // GUID is assigned only after ExecuteNonQuery returns, so if the insert throws, fm
            // keeps its previous GUID.
            fm.GUID = guid;
        }

        /// <summary>
        /// 复制配方：以 fm.GUID 的配方为源，用 fm 的编号、名称、分组、机台新建表头，并复制其明细（一个事务）；
        /// 之后 fm.GUID 为新配方的GUID
        /// </summary>
        public void CopyFormula(FormulaModel fm)
        {
            string guid = Guid.NewGuid().ToString();
            List<SqlParameter> header = new List<SqlParameter>(Parameters(fm, guid));
            header.Add(new SqlParameter("@SourceGUID", fm.GUID));
            List<KeyValuePair<string, SqlParameter[]>> sqllist = new List<KeyValuePair<string, SqlParameter[]>>();
            // ProductNo is not a model field, so the insert-select carries it over from the source
            // header rather than taking it as a parameter.
            sqllist.Add(new KeyValuePair<string, SqlParameter[]>(
                "insert into t_MFG_Formula(GUID,FormulaCode,FormulaName,FormulaGroupNo,MachineCode,ProductNo) " +
                "select @GUID,@FormulaCode,@FormulaName,@FormulaGroupNo,@MachineCode,ProductNo from t_MFG_Formula where GUID=@SourceGUID",
                header.ToArray()));
            // Builds its own @GUID and @SourceGUID instead of reusing the header array, because a
            // SqlParameter can belong to only one command's parameter collection at a time.
            sqllist.Add(new KeyValuePair<string, SqlParameter[]>(
                "insert into t_MFG_FormulaDetail(FormulaGUID,ChannelNo,MaterialNo,SetValue,Tolerance,[Drop]) " +
                "select @GUID,ChannelNo,MaterialNo,SetValue,Tolerance,[Drop] from t_MFG_FormulaDetail where FormulaGUID=@SourceGUID",
                new SqlParameter[] { new SqlParameter("@GUID", guid), new SqlParameter("@SourceGUID", fm.GUID) }));
            db.ExecuteSqlTran(sqllist);
            // fm.GUID holds the source GUID up to here, since both parameter sets read it; it
            // switches to the new formula only after the transaction call returns.
            fm.GUID = guid;
        }

        /// <summary>
        /// A null name, group or machine code becomes an empty string; FormulaCode is passed as it
        /// is.
        /// </summary>
        private static SqlParameter[] Parameters(FormulaModel fm, string guid)
        {
            return new SqlParameter[]
            {
                new SqlParameter("@GUID", guid),
                new SqlParameter("@FormulaCode", fm.FormulaCode),
                new SqlParameter("@FormulaName", fm.FormulaName ?? ""),
                new SqlParameter("@FormulaGroupNo", fm.FormulaGroupNo ?? ""),
                new SqlParameter("@MachineCode", fm.MachineCode ?? ""),
            };
        }
    }
}
