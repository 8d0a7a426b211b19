/*
 * MEF exports this login dialog as an IFormManageCompose named LoginComboBox, and its constructor
 * receives the system configuration dictionary. On load, it fills the user list from org_user. A
 * login checks the chosen user and password with parameters, loads the menu numbers, sets the user
 * identity, and closes with DialogResult.OK. Any exception only shows its message in lblMessage
 * and keeps the dialog open. Every query opens and disposes its own connection.
 */
using ComponentParts;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace MenuAuthority
{
    /// <summary>
    /// 登录组件：从 org_user 选用户、输入密码；登录成功后 FrmAutoList 为该用户被授权的菜单编号（org_usermenu），
    /// IFrmTemp.UserNo/UserName 为该用户。密码错误或关闭窗体则不授权。
    /// </summary>
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "LoginComboBox")]
    public partial class LoginComboBox : IFrmTemp
    {
        /// <summary>
        /// Needs the connstring and DBIP keys. A missing key makes Query throw
        /// KeyNotFoundException, and the caller then shows that exception's message.
        /// </summary>
        private readonly Dictionary<string, string> systemConfig;

        [ImportingConstructor]
        public LoginComboBox([Import("SystemConfig")] Dictionary<string, string> systemConfig)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
        }

        /// <summary>
        /// 执行带参数的查询：连接串为解密后的 connstring（{0} 为 DBIP，{1} 为连接超时 15）
        /// </summary>
        private DataTable Query(string sql, params SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            // SqlDataAdapter.Fill opens and closes the connection itself, so there is no explicit
            // Open. The using blocks dispose the command and connection once Fill returns.
            using (SqlConnection conn = new SqlConnection(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15)))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.Parameters.AddRange(parameters);
                    new SqlDataAdapter(cmd).Fill(dt);
                }
            }
            return dt;
        }

        private void LoginComboBox_Load(object sender, EventArgs e)
        {
            try
            {
                // A failure here leaves the list empty and shows the error instead of closing the
                // dialog.
                cboUser.DataSource = Query("select UserNo,UserName from org_user order by UserNo");
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
            }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                // SelectedValue is the UserNo because the designer sets ValueMember to UserNo and
                // DisplayMember to UserName.
                string userNo = Convert.ToString(cboUser.SelectedValue);
                DataTable user = Query("select UserNo,UserName from org_user where UserNo=@UserNo and Password=@Password",
                    new SqlParameter("@UserNo", userNo), new SqlParameter("@Password", txtPassword.Text));
                if (user.Rows.Count == 0)
                {
                    lblMessage.Text = "密码错误";
                    txtPassword.SelectAll();
                    return;
                }
                // Menus load only after the password check passes. If this query throws,
                // FrmAutoList, UserNo and UserName stay unchanged and the dialog stays open.
                FrmAutoList = Query("select MenuNo from org_usermenu where UserNo=@UserNo", new SqlParameter("@UserNo", userNo))
                    .AsEnumerable().Select(r => r.Field<string>("MenuNo")).ToList();
                UserNo = userNo;
                UserName = user.Rows[0]["UserName"].ToString();
                // The caller of ShowDialog sees OK only on this path. Closing through Cancel or
                // the window frame gives a different result.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
