/*
 * Drives the formula add and copy forms the way a user would: it fills their text boxes through
 * Line.Field, clicks save through Line.Invoke, and then checks the rows written to t_MFG_Formula,
 * t_MFG_FormulaDetail and t_SYS_OperationLog through Formulas.dbHelper.DB. The constructor runs
 * FrmTemp's fromInitialize on a throwaway subclass, so config and a fixed login user are in place
 * before any form or DB object is built. Every code and group comes from ControllerTests.NewCode,
 * and the single-row assertions rely on those values being unused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Formulas;
using Formulas.Model;
using Tests.Controller;
using Tests.ControllerSetting;
using Xunit;

namespace Tests.Formulas
{
    /// <summary>
    /// 新增、复制配方（窗体 + 数据库）。设置同主程序：config.xml（Config.dll）经 FrmTemp 的 fromInitialize 保存为进程内设置
    /// </summary>
    [Collection("ProcessSettings")]
    public class FormulasTests
    {
        /// <summary>
        /// An empty subclass that lets the constructor create a FrmTemp and reach its settings
        /// members.
        /// </summary>
        class SettingsForm : global::FrmTemp.FrmTemp
        {
        }

        /// <summary>
        /// Built only after fromInitialize has run, and used for both setup inserts and checks.
        /// </summary>
        readonly global::Formulas.dbHelper.DB db;

        public FormulasTests()
        {
            SettingsForm settings = new SettingsForm();
            // Both systemConfig and loginUser must be assigned before fromInitialize, which saves
            // them as the process settings. The UserName given here is the Operator later expected
            // in the operation log.
            settings.systemConfig = new Config.ConfigSetting().GetAppSettings();
            settings.loginUser = new Dictionary<string, string> { { "UserNo", "T001" }, { "UserName", "FormulaTester" } };
            settings.fromInitialize();
            // Only the saved settings are needed, so the form is discarded at once.
            settings.Dispose();
            db = new global::Formulas.dbHelper.DB();
        }

        /// <summary>
        /// 点“保存”；期间弹出的提示框由 Line.MessageBoxCloser 关闭并记下其文字
        /// </summary>
        static List<string> ClickSave(Form form)
        {
            // The closer exists before the click, so it catches any prompt raised inside the
            // handler. Its Messages list is read before the using block disposes it.
            using (Line.MessageBoxCloser closer = new Line.MessageBoxCloser())
            {
                Line.Invoke(form, "btnSave_Click");
                return closer.Messages;
            }
        }

        DataTable Query(string sql, string value)
        {
            return db.ExecuteDataTable(sql, CommandType.Text, new SqlParameter("@v", value));
        }

        string AddGroup()
        {
            string group = ControllerTests.NewCode("T");
            // Only GroupNo is filled, which is enough for the group to be chosen by the forms.
            db.ExecuteNonQuery("insert into t_MFG_FormulaGroup(GroupNo) values(@v)", CommandType.Text, new SqlParameter("@v", group));
            return group;
        }

        /// <summary>
        /// Opens the add form for the given group (empty is allowed), enters code and name, and
        /// saves. It returns the prompts shown. Codes raised by EndAddFormula are appended to the
        /// caller's list, so one list can count events across several calls.
        /// </summary>
        List<string> Add(string group, string code, string name, List<string> raised)
        {
            frm_FormulaAdd form = new frm_FormulaAdd(group);
            form.EndAddFormula += c => raised.Add(c);
            form.Show();
            Line.Field<TextBox>(form, "txtFormulaCode").Text = code;
            Line.Field<TextBox>(form, "txtFormulaName").Text = name;
            // With cbClose ticked, a successful save is expected to end with DialogResult.OK.
            Line.Field<CheckBox>(form, "cbClose").Checked = true;
            List<string> messages = ClickSave(form);
            // A prompt means the save was refused, so the dialog result is checked only when no
            // prompt appeared.
            if (messages.Count == 0)
            {
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            form.Dispose();
            return messages;
        }

        [Fact]
        public void AddRecipeSavesLogsAndRaisesEvent()
        {
            string group = AddGroup();
            string code = ControllerTests.NewCode("T");
            List<string> raised = new List<string>();

            // An empty prompt list means the save went through without any message.
            Assert.Empty(Add(group, code, "配方A", raised));

            DataTable header = Query("select FormulaName,FormulaGroupNo,MachineCode,GUID from t_MFG_Formula where FormulaCode=@v", code);
            Assert.Single(header.Rows);
            Assert.Equal("配方A", header.Rows[0]["FormulaName"]);
            Assert.Equal(group, header.Rows[0]["FormulaGroupNo"]);
            // The saved header must carry this machine's Mtd.MachineID.
            Assert.Equal(global::Formulas.Common.Mtd.MachineID, header.Rows[0]["MachineCode"]);
            Assert.Equal(new[] { code }, raised);

            // Sorting by Field fixes the row order. Row 2 is then the W0798 entry, whose NewValue
            // must equal the group.
            DataTable log = Query("select OperatingForm,OperatingType,Operator,Field,NewValue from t_SYS_OperationLog where OperatingObject=@v order by Field", code);
            Assert.Equal(new[] { "W0030", "W0031", "W0798" }, log.Rows.Cast<DataRow>().Select(r => r["Field"].ToString()));
            Assert.All(log.Rows.Cast<DataRow>(), r => Assert.Equal("W1189", r["OperatingType"]));
            Assert.Equal("FormulaTester", log.Rows[0]["Operator"]);
            Assert.Equal(group, log.Rows[2]["NewValue"]);
        }

        [Fact]
        public void UsedCodeIsRefused()
        {
            string code = ControllerTests.NewCode("T");
            List<string> raised = new List<string>();
            // An empty group is enough here because only the code matters.
            Assert.Empty(Add("", code, "first", raised));

            // Uses the same code again, so the save must be refused with the duplicate message.
            List<string> messages = Add("", code, "second", raised);

            Assert.Equal(new[] { "该配方编号已存在,无法重复增加!" }, messages);
            // The code with "-" in front is not in the table, so this prompt can only come from
            // the format rule: the code must start with a letter or digit.
            Assert.Equal(new[] { "配方编号只能包含字母、数字、中线和下划线且必须以字母或数字开头" }, Add("", "-" + code, "bad", raised));
            // Only the first, successful add may raise EndAddFormula. Refused saves raise nothing.
            Assert.Single(raised);
            Assert.Single(Query("select id from t_MFG_Formula where FormulaCode=@v", code).Rows);
        }

        [Fact]
        public void CopyMakesNewHeaderWithSourceLines()
        {
            string source = ControllerTests.NewCode("T");
            string guid = Guid.NewGuid().ToString();
            // The source header is inserted directly with ProductNo P-1, so the copy can be
            // checked for carrying over a field the form never shows.
            db.ExecuteNonQuery("insert into t_MFG_Formula(GUID,FormulaCode,FormulaName,ProductNo) values(@g,@c,'src','P-1')", CommandType.Text,
                new SqlParameter("@g", guid), new SqlParameter("@c", source));
            // Drop is bracketed because DROP is a SQL keyword.
            db.ExecuteNonQuery("insert into t_MFG_FormulaDetail(FormulaGUID,ChannelNo,MaterialNo,SetValue,Tolerance,[Drop]) values(@g,'NO.01','M1',1.5,0.01,0.1)", CommandType.Text, new SqlParameter("@g", guid));
            db.ExecuteNonQuery("insert into t_MFG_FormulaDetail(FormulaGUID,ChannelNo,MaterialNo,SetValue,Tolerance,[Drop]) values(@g,'NO.02','M2',2.25,0.02,0.2)", CommandType.Text, new SqlParameter("@g", guid));
            string group = AddGroup();
            string copyCode = ControllerTests.NewCode("T");
            List<string> raised = new List<string>();

            // The source model has an empty group. Only the combo box selection below can put the
            // copy into the new group.
            frm_FormulaCopy form = new frm_FormulaCopy(new FormulaModel { GUID = guid, FormulaCode = source, FormulaName = "src", FormulaGroupNo = "" });
            form.EndCopyFormula += c => raised.Add(c);
            form.Show();
            // Selects the group inserted by AddGroup just above.
            Line.Field<ComboBox>(form, "cmbFormulaGroup").SelectedValue = group;
            Line.Field<TextBox>(form, "txtFormulaCode").Text = copyCode;
            Line.Field<TextBox>(form, "txtFormulaName").Text = "copy";
            Line.Field<CheckBox>(form, "cbClose").Checked = true;
            Assert.Empty(ClickSave(form));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            form.Dispose();

            DataTable header = Query("select GUID,FormulaName,FormulaGroupNo,ProductNo from t_MFG_Formula where FormulaCode=@v", copyCode);
            Assert.Single(header.Rows);
            Assert.Equal("copy", header.Rows[0]["FormulaName"]);
            Assert.Equal(group, header.Rows[0]["FormulaGroupNo"]);
            Assert.Equal("P-1", header.Rows[0]["ProductNo"]);
            string newGuid = header.Rows[0]["GUID"].ToString();
            // The copy must get a fresh GUID, otherwise its detail lines could not be told apart
            // from the source's.
            Assert.NotEqual(guid, newGuid);
            string lines = "select ChannelNo,MaterialNo,SetValue,Tolerance,[Drop] from t_MFG_FormulaDetail where FormulaGUID=@v order by ChannelNo";
            // Each detail line is joined into one string and the lines are sorted by ChannelNo.
            // The copy must match the source value for value, for example
            // "NO.02|M2|2.25|0.02|0.2".
            Assert.Equal(Query(lines, guid).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)),
                Query(lines, newGuid).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
            Assert.Equal(2, Query(lines, newGuid).Rows.Count);
            Assert.Equal(new[] { copyCode }, raised);

            // OldValve is the column name as the table has it. The single log row of the copy must
            // hold the source code there.
            DataTable log = Query("select OperatingType,Field,OldValve,NewValue from t_SYS_OperationLog where OperatingObject=@v", copyCode);
            Assert.Single(log.Rows);
            Assert.Equal("W0057", log.Rows[0]["OperatingType"]);
            Assert.Equal(source, log.Rows[0]["OldValve"]);
        }
    }
}
