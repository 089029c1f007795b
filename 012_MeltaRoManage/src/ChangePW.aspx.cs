/*
 * Lets the signed-in administrator change their own password. On save, the old and new passwords
 * are trimmed and hashed in the same way, then passed with the admin's ID to AdminDB.ChangePW,
 * which reports an outcome code and a message by reference.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 修改管理员密码页
    /// </summary>
    public class ChangePW : AdminBase
    {
        protected MeltaRo.Manage.Modules.commond Commond1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        //页面控件
        protected System.Web.UI.WebControls.TextBox txtOldPassword;
        protected System.Web.UI.WebControls.TextBox txtNewPassword1;
        protected System.Web.UI.WebControls.TextBox txtNewPassword2;
        protected System.Web.UI.WebControls.Button btnSave;

        public ChangePW()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            //实体
            AdminDetails admninfo = new AdminDetails();
            // The ID always comes from CurrentAdmin, so this page can only change the signed-in
            // admin's own password.
            admninfo.AdminID = CurrentAdmin.AdminID;
            admninfo.Password = MeltaRoEncrypt.MD5Encrypt(txtNewPassword1.Text.Trim(), 16);
            //其它参数
            string oldPwd = MeltaRoEncrypt.MD5Encrypt(txtOldPassword.Text.Trim(), 16);

            //操作
            int success = 0;
            string msg = string.Empty;
            AdminDB.ChangePW(admninfo, oldPwd, ref success, ref msg);
            // An outcome of 0 means the change succeeded. Any other value leaves msg holding the
            // reason, which is added to the failure text.
            if (success == 0)
            {
                ShowMsg("操作成功!", "");
            }
            else
            {
                ShowMsg("操作失败!错误信息：" + msg);
            }
        }
        #endregion
    }
}
