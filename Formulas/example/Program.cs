/*
 * Sample entry point: loads app settings into the shared form base, sets a login user from the OS
 * account, and shows the add-formula dialog. If a formula was added, it looks the formula up by
 * code and opens the copy dialog for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Formulas.Example
{
    /// <summary>
    /// 示例：设置取自 config.xml（Config.dll，同主程序），先打开新增配方，再对刚新增的配方打开复制配方
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            global::FrmTemp.FrmTemp.AppSystemConfig = new Config.ConfigSetting().GetAppSettings();
            global::FrmTemp.FrmTemp.AppLoginUser = new Dictionary<string, string> { { "UserNo", "0001" }, { "UserName", Environment.UserName } };

            string code = null;
            frm_FormulaAdd add = new frm_FormulaAdd();
            // The handler captures the new formula code. If the dialog closes without raising it,
            // code stays null and Main returns.
            add.EndAddFormula += c => code = c;
            add.ShowDialog();
            if (code == null)
            {
                return;
            }

            // Reads the columns the copy form needs from the first matching row.
            DataTable dt = new dbHelper.DB().ExecuteDataTable("select GUID,FormulaCode,FormulaName,FormulaGroupNo from t_MFG_Formula where FormulaCode=@FormulaCode",
                CommandType.Text, new SqlParameter("@FormulaCode", code));
            Model.FormulaModel fm = new Model.FormulaModel()
            {
                GUID = dt.Rows[0]["GUID"].ToString(),
                FormulaCode = dt.Rows[0]["FormulaCode"].ToString(),
                FormulaName = dt.Rows[0]["FormulaName"].ToString(),
                FormulaGroupNo = dt.Rows[0]["FormulaGroupNo"].ToString(),
            };
            frm_FormulaCopy copy = new frm_FormulaCopy(fm);
            // Writes the source and new codes to the console.
            copy.EndCopyFormula += c => Console.WriteLine("copied " + code + " -> " + c);
            copy.ShowDialog();
        }
    }
}
