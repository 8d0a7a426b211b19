using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComponentParts;
using Reports.Common;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// 登录组件 LoginComboBox（MenuAuthority.exe）经 Reports.Common.LoginFrom 从 &lt;上层目录&gt;/MenuAuth 载入
    /// </summary>
    [Collection("ProcessSettings")]
    public class LoginTests
    {
        /// <summary>
        /// 把输出目录里的 MenuAuthority.exe 放到 LoginFrom 找它的地方
        /// </summary>
        private static void InstallLoginPart()
        {
            string dir = Path.Combine(Mtd.AssemblyDirectoryPre, "MenuAuth");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Mtd.AssemblyDirectory, "MenuAuthority.exe"), Path.Combine(dir, "MenuAuthority.exe"), true);
        }

        private static T Control<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// 打开登录窗体，窗体出现后执行 act；act 之后仍开着的窗体在 3 秒后关掉（测试不等对话框）
        /// </summary>
        private static LoginFrom Login(Action<Form> act)
        {
            ReportsDb.Reset();
            ReportsDb.Exec("insert into org_user(UserNo,UserName,Password) values('T8U1',N'测试员','pw1')",
                "insert into org_usermenu(UserNo,MenuNo) values('T8U1','M056')",
                "insert into org_usermenu(UserNo,MenuNo) values('T8U1','M013')");
            InstallLoginPart();
            LoginFrom login = new LoginFrom();
            int ticks = 0;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is IFormManageCompose && f.Visible);
                if (form == null)
                    return;
                if (ticks++ == 0)
                    act(form);
                else if (ticks > 30)
                    form.Close();
            };
            timer.Start();
            try
            {
                login.LoadLogin(ReportsDb.SystemConfig(), new Dictionary<string, Hashtable>());
            }
            finally
            {
                timer.Stop();
            }
            return login;
        }

        [Fact]
        public void WrongPasswordSaysSoAndGrantsNothing()
        {
            string message = null;
            LoginFrom login = Login(form =>
            {
                Control<ComboBox>(form, "cboUser").SelectedValue = "T8U1";
                Control<TextBox>(form, "txtPassword").Text = "wrong";
                Control<Button>(form, "btnLogin").PerformClick();
                message = Control<Label>(form, "lblMessage").Text;
                Control<Button>(form, "btnCancel").PerformClick();
            });

            Assert.Equal("密码错误", message);
            Assert.NotNull(login.LoginFrm);
            Assert.Null(login.LoginFrm.FrmAutoList);
        }
    }
}
