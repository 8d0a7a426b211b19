using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using Reports.Common;
using Xunit;
using static Tests.ReportForms.ReportFormsHelper;

namespace Tests.Reports
{
    /// <summary>
    /// 登录组件 LoginComboBox（MenuAuthority.exe）经 Reports.Common.LoginFrom 从 &lt;上层目录&gt;/MenuAuth 载入（Tests.csproj 把它复制到那里）
    /// </summary>
    [Collection("ProcessSettings")]
    public class LoginTests
    {
        [Fact]
        public void WrongPasswordSaysSoAndGrantsNothing()
        {
            ReportsDb.Reset();
            Exec("insert into org_user(UserNo,UserName,Password) values(@u,@n,@p)",
                new SqlParameter("@u", "T8U1"), new SqlParameter("@n", "测试员"), new SqlParameter("@p", "pw1"));
            LoginFrom login = new LoginFrom();
            string message = null;
            WhileDialogs(form =>
            {
                Ctl<ComboBox>(form, "cboUser").SelectedValue = "T8U1";
                Ctl<TextBox>(form, "txtPassword").Text = "wrong";
                Ctl<Button>(form, "btnLogin").PerformClick();
                message = Ctl<Label>(form, "lblMessage").Text;
                Ctl<Button>(form, "btnCancel").PerformClick();
            }, () => login.LoadLogin(ReportsDb.SystemConfig(), new Dictionary<string, Hashtable>()));

            Assert.Equal("密码错误", message);
            Assert.NotNull(login.LoginFrm);
            Assert.Null(login.LoginFrm.FrmAutoList);
        }
    }
}
