/*
 * Serves report lookups from two sources: XML files beside the assembly (the word bank and the
 * per-form language mapping) and SQL Server tables through DB (the alarm log and users). Missing
 * XML files yield empty tables instead of errors. Alarm messages are passed through
 * Mtd.GetWordByCode before they are returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Reports.Common;
using Reports.dbHelper;

namespace Reports.DAL
{
    /// <summary>
    /// 单词银行、多语言单词、报警记录与用户
    /// </summary>
    public class D_WordBank
    {
        /// <summary>
        /// 单词银行文件 XML/WordBank.xml（表 WordBank：WordClassCode, WordCode, EnglishWord, ChineseWord, JapaneseWord）
        /// </summary>
        /// <param name="TypeCode">0 英文单词，1中文单词，2日语单词</param>
        /// <param name="str">单词包含的文字，空则不限</param>
        /// <returns>WordCode, Word；没有文件时为空表</returns>
        public DataTable GetWordsXml(string WordClassCode, int TypeCode, string str)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("WordCode");
            dt.Columns.Add("Word");
            string file = Mtd.AssemblyDirectory + "/XML/WordBank.xml";
            if (!File.Exists(file))
            {
                return dt;
            }
            DataSet ds = new DataSet();
            ds.ReadXml(file);
            // Any TypeCode other than 0 or 2 falls through to ChineseWord.
            string column = TypeCode == 0 ? "EnglishWord" : TypeCode == 2 ? "JapaneseWord" : "ChineseWord";
            foreach (DataRow dr in ds.Tables["WordBank"].Rows)
            {
                string word = dr[column].ToString();
                // Class codes must match exactly. The text filter is a case-sensitive substring
                // test, so str "app" keeps "apple" but not "Apple".
                if (dr["WordClassCode"].ToString() == WordClassCode && (string.IsNullOrEmpty(str) || word.Contains(str)))
                {
                    dt.Rows.Add(dr["WordCode"], word);
                }
            }
            return dt;
        }

        /// <summary>
        /// 报警记录（ControllerLib.Business 的 SysAlarmLog.AddAlarmLog 写入），AlarmGroup 为空则不限；AlarmMsg 为单词编码，按当前语言翻译
        /// </summary>
        public DataTable GetAlarmLog(DateTime DateFrom, DateTime DateTo, string AlarmGroup)
        {
            string sql = "select AlarmTime,AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch from t_SYS_AlarmLog"
                + " where AlarmTime>=@DateFrom and AlarmTime<=@DateTo and (@AlarmGroup='' or AlarmGroup=@AlarmGroup) order by AlarmTime";
            DataTable dt = new DB().ExecuteDataTable(sql, CommandType.Text,
                new SqlParameter("@DateFrom", DateFrom), new SqlParameter("@DateTo", DateTo),
                new SqlParameter("@AlarmGroup", AlarmGroup ?? string.Empty));
            foreach (DataRow dr in dt.Rows)
            {
                // The stored AlarmMsg is passed as both arguments of GetWordByCode, and the cell
                // is overwritten with the result.
                dr["AlarmMsg"] = Mtd.GetWordByCode(dr["AlarmMsg"].ToString(), dr["AlarmMsg"].ToString());
            }
            return dt;
        }

        /// <summary>
        /// 多语言单词对应（Mtd.filePathMapping 文件中 FormName 的行）；没有文件时为空表
        /// </summary>
        public DataTable GetMultiLanguageWords(string FormName)
        {
            if (!File.Exists(Mtd.filePathMapping))
            {
                return new DataTable();
            }
            DataSet ds = new DataSet();
            ds.ReadXml(Mtd.filePathMapping);
            // Clone copies only the schema, giving an empty table with the same columns to receive
            // the matching rows.
            DataTable dt = ds.Tables[0].Clone();
            // Quotes are doubled so the name is read as a literal in the filter expression, e.g.
            // O'Neil becomes 'O''Neil'. A null FormName matches rows whose FormName is empty.
            foreach (DataRow dr in ds.Tables[0].Select("FormName='" + (FormName ?? string.Empty).Replace("'", "''") + "'"))
            {
                dt.ImportRow(dr);
            }
            return dt;
        }

        /// <summary>
        /// 取选择用户org_user
        /// </summary>
        public DataTable GetUser()
        {
            return new DB().ExecuteDataTable("select UserNo,UserName from org_user order by UserNo");
        }
    }
}
