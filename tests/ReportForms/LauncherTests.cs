/*
 * Checks that the report launcher shows only the menus granted to the user who logs in, and closes
 * when none are granted. Launch creates a throwaway user with its grants, drives the login dialog
 * through WhileDialogs and LoginAs while showing the launcher, and then deletes the user again.
 */
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Reports;
using Xunit;
using static Tests.ReportForms.ReportFormsHelper;

namespace Tests.ReportForms
{
    /// <summary>
    /// 报表启动窗体：登录后只显示授权的菜单，没有授权时关闭
    /// </summary>
    [Collection("ProcessSettings")]
    public class LauncherTests
    {
        /// <summary>
        /// 以测试用户 userNo（密码 pw，授权 menus）登录并打开启动窗体；shown 为其间的提示
        /// </summary>
        static frm_zzzTest Launch(string userNo, string[] menus, out string[] shown)
        {
            // Removing leftovers first keeps a repeated run from inserting the same user twice.
            DeleteUser(userNo);
            Exec("insert into org_user(UserNo,UserName,Password) values(@u,@u,'pw')", new SqlParameter("@u", userNo));
            foreach (string m in menus)
            {
                Exec("insert into org_usermenu(UserNo,MenuNo) values(@u,@m)", new SqlParameter("@u", userNo), new SqlParameter("@m", m));
            }
            frm_zzzTest frm = new frm_zzzTest();
            shown = WhileDialogs(LoginAs(userNo, "pw"), frm.Show).ToArray();
            // 登录已读过用户，删掉测试用户，登录窗体的用户列表里不留测试用户
            DeleteUser(userNo);
            return frm;
        }

        static void DeleteUser(string userNo)
        {
            Exec("delete from org_user where UserNo=@u", new SqlParameter("@u", userNo));
            Exec("delete from org_usermenu where UserNo=@u", new SqlParameter("@u", userNo));
        }

        [Fact]
        public void ShowsOnlyTheGrantedReports()
        {
            string[] shown;
            frm_zzzTest frm = Launch("RF11A", new[] { "M013", "M056" }, out shown);
            Assert.Empty(shown);
            ToolStripMenuItem open = (ToolStripMenuItem)Ctl<MenuStrip>(frm, "menuStrip1").Items[0];
            // Only menu items left Available count, and their Tag values must be exactly the
            // granted menu numbers, in order.
            Assert.Equal(new object[] { "M013", "M056" }, open.DropDownItems.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Tag).ToArray());
            frm.Close();
        }

        [Fact]
        public void ClosesWhenNothingIsGranted()
        {
            string[] shown;
            frm_zzzTest frm = Launch("RF11B", new string[0], out shown);
            Assert.Equal(new[] { "没有权限操作" }, shown);
            // With no grants, the launcher reports exactly one message and ends up disposed.
            Assert.True(frm.IsDisposed);
        }
    }
}
