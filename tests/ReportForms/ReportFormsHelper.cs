/*
 * Shared helpers for the report form tests. Every database call first applies ReportsDb's settings
 * and then runs through a new DB. Open builds a form through its three-dictionary constructor and
 * shows it, and Query clicks btnQuery. Both run inside WhileDialogs, which watches for modal
 * windows that pop up meanwhile: it closes message boxes after recording their text and hands
 * other dialogs, such as the login window, to a driver. Rows and Text then flatten the dgv1 grid
 * into comparable strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Reports.dbHelper;
using Xunit;

namespace Tests.ReportForms
{
    /// <summary>
    /// 报表窗体测试的共用部分：设置、测试数据（RF 前缀，每个测试先删后插）、按启动窗体的方式打开报表、点查询并关掉其间弹出的对话框
    /// </summary>
    static class ReportFormsHelper
    {
        public static void Exec(params string[] sql)
        {
            Tests.Reports.ReportsDb.UseSettings();
            // Statements run one by one in the order given, so deletes listed before inserts clear
            // old rows first.
            foreach (string one in sql)
            {
                new DB().ExecuteNonQuery(one);
            }
        }

        /// <summary>
        /// 带参数的一条 SQL
        /// </summary>
        public static void Exec(string sql, params SqlParameter[] parameters)
        {
            Tests.Reports.ReportsDb.UseSettings();
            // The parameterised statement goes through ExecuteDataTable, and its result is
            // discarded.
            new DB().ExecuteDataTable(sql, CommandType.Text, parameters);
        }

        /// <summary>
        /// 称量记录：时间为 yyyy-MM-dd HH:mm:ss，重量为 kg
        /// </summary>
        public static void Weighing(string workOrderNo, int batch, string materialNo, string channelNo, string kg, int isError, string time)
        {
            // IsValid is always written as 1; kg and time are parsed with the current culture, so
            // "0.123" needs a culture whose decimal mark is a point.
            Exec("insert into t_MFG_WeighingRecord(WorkOrderNo,Batch,MaterialNo,ChannelNo,WeighingValue,IsError,IsValid,WeighTime) values(@w,@b,@m,@c,@kg,@e,1,@t)",
                new SqlParameter("@w", workOrderNo), new SqlParameter("@b", batch), new SqlParameter("@m", materialNo), new SqlParameter("@c", channelNo),
                new SqlParameter("@kg", decimal.Parse(kg)), new SqlParameter("@e", isError), new SqlParameter("@t", DateTime.Parse(time)));
        }

        /// <summary>
        /// 工单与其配方
        /// </summary>
        public static void WorkOrder(string workOrderNo, string formulaCode)
        {
            // The formula's GUID, name and product number are built from the code: code RF17F
            // gives GUID RF17FG and product RF17FP, and the work order points at that GUID.
            Exec("insert into t_MFG_Formula(GUID,FormulaCode,FormulaName,ProductNo) values(@g,@f,@n,@p)", new SqlParameter("@g", formulaCode + "G"),
                new SqlParameter("@f", formulaCode), new SqlParameter("@n", formulaCode + "名"), new SqlParameter("@p", formulaCode + "P"));
            Exec("insert into t_MFG_WorkOrder(WorkOrderNo,FormulaGUID) values(@w,@g)", new SqlParameter("@w", workOrderNo), new SqlParameter("@g", formulaCode + "G"));
        }

        /// <summary>
        /// 按启动窗体的方式（三个字典）建报表窗体，非模态显示
        /// </summary>
        public static T Open<T>() where T : Form
        {
            T form = (T)Activator.CreateInstance(typeof(T), Tests.Reports.ReportsDb.SystemConfig(),
                new Dictionary<string, string> { { "UserNo", "RF01" }, { "UserName", "RFTester" } }, new Dictionary<string, Hashtable>());
            // Opening the form must not raise any modal dialog.
            Assert.Empty(WhileDialogs(null, form.Show));
            return form;
        }

        public static TC Ctl<TC>(Control form, string name) where TC : Control
        {
            // Searches all nested controls; Single throws when the name is missing or appears more
            // than once.
            return (TC)form.Controls.Find(name, true).Single();
        }

        public static void Range(Form form, DateTime from, DateTime to)
        {
            Ctl<DateTimePicker>(form, "dtpFrom").Value = from;
            Ctl<DateTimePicker>(form, "dtpTo").Value = to;
        }

        /// <summary>
        /// 点查询，返回其间弹出的提示
        /// </summary>
        public static List<string> Query(Form form)
        {
            return WhileDialogs(null, Ctl<Button>(form, "btnQuery").PerformClick);
        }

        /// <summary>
        /// 表格 dgv1 的行（不含新行），所给列的值用 | 连接（数字去掉多余的 0，时间为 yyyy-MM-dd HH:mm:ss）
        /// </summary>
        public static string[] Rows(Control form, params string[] columns)
        {
            return Rows(Ctl<DataGridView>(form, "dgv1"), columns);
        }

        public static string[] Rows(DataGridView dgv, params string[] columns)
        {
            // The grid's empty new-row placeholder is skipped.
            return dgv.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => string.Join("|", columns.Select(c => Text(r.Cells[c].Value)))).ToArray();
        }

        public static string Text(object value)
        {
            if (value is decimal || value is double || value is float)
            {
                // Up to four decimal places are kept and trailing zeros dropped: 0.1230 gives
                // 0.123, 100.000 gives 100, and 1.23456 rounds to 1.2346.
                return Convert.ToDecimal(value).ToString("0.####");
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // Strings pass through unchanged, so text a form has already formatted, such as 123.0,
            // is kept as it is.
            return Convert.ToString(value);
        }

        /// <summary>
        /// 交给 WhileDialogs 的登录窗体处理：第一次选用户、输密码、点登录，之后仍开着就关掉
        /// </summary>
        public static Action<Form> LoginAs(string userNo, string password)
        {
            // The flag is captured by the returned lambda, so only the first call fills in the
            // login; any later call for a window still open closes it, so the wait cannot hang.
            bool tried = false;
            return login =>
            {
                if (tried)
                {
                    login.Close();
                    return;
                }
                tried = true;
                Ctl<ComboBox>(login, "cboUser").SelectedValue = userNo;
                Ctl<TextBox>(login, "txtPassword").Text = password;
                Ctl<Button>(login, "btnLogin").PerformClick();
            };
        }

        /// <summary>
        /// 运行 action；其间新弹出的模态窗体交给 drive（如登录窗体），消息框记下文字后关掉
        /// </summary>
        public static List<string> WhileDialogs(Action<Form> drive, Action action)
        {
            List<string> shown = new List<string>();
            // Windows already open before the action are excluded, so only dialogs raised during
            // it are handled.
            HashSet<Form> before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // The WinForms timer ticks on the UI thread; its ticks are handled while a modal
            // dialog's own message loop runs inside action.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The list is copied first because closing a form changes Application.OpenForms
                // during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !before.Contains(f)).ToList())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // A form with an instance field msgbox_text is treated as a message box and
                    // that field's value is recorded; when there is no driver, any new modal form
                    // is recorded by its title and closed.
                    if (text != null || drive == null)
                    {
                        shown.Add(text != null ? Convert.ToString(text.GetValue(f)) : f.Text);
                        f.Close();
                    }
                    else
                    {
                        drive(f);
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // The timer is stopped and disposed even if action throws.
                timer.Stop();
                timer.Dispose();
            }
            return shown;
        }
    }
}
