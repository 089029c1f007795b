/*
 * Admin form that changes a member's password after re-checking the acting admin's own password.
 * Both passwords are hashed with MeltaRoEncrypt.MD5Encrypt. They are passed with the admin ID and
 * member name to MemberDB.UpdateMemberPassword, which reports back through its ref result and
 * message. The page runs inside a frmModify frame of a parent list page; on success it closes that
 * frame and asks the parent to reload its list.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Logger;
using MeltaRo.Utility;
using MeltaRo.Encrypt;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 会员密码修改
    /// </summary>
    public class MemberPassModify : AdminBase
    {	
        protected HtmlForm Form1;
        protected TextBox txtMemberName;
        protected TextBox txtNewPassword;
        protected TextBox txtManagerPassword;
        protected Button btnSubmit;
        protected Button btnCancel;

        MemberDB memberDB=new MemberDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
				// Prefills the member name when opened from a list. The field stays editable, and
				// its posted text is what the submit uses.
				if(Request.QueryString["MemberName"]!=null)
				{
					this.txtMemberName.Text=Request.QueryString["MemberName"].Trim();
				}
                
            }
        }

        override protected void OnInit(EventArgs e)
		{
            //
            //CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
					
		}

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (CurrentAdmin != null)
            {
                string managerpsd = MeltaRoEncrypt.MD5Encrypt(this.txtManagerPassword.Text.Trim(), 16);
                string membername = this.txtMemberName.Text.Trim();
                string newpsd = MeltaRoEncrypt.MD5Encrypt(this.txtNewPassword.Text.Trim(), 16);
                // result starts at 1, so only an explicit 0 set by UpdateMemberPassword counts as
                // success.
                int result = 1;
                string errorMsg = "";

                MemberDB.UpdateMemberPassword(CurrentAdmin.AdminID,managerpsd,membername, newpsd, ref result,ref errorMsg);

                if (result == 0)
                {
                    Response.Write(Utils.ShowMsg(errorMsg));
                    Response.Write("<script type=\"text/javascript\" src=\"inc/jquery.js\"></script>");

                    // Runs in the parent page. It shows the siblings of frmModify except
                    // loadingContainer and calls the parent's BindList. It then collapses and
                    // hides the frame and hides any open date picker.
                    Response.Write("<script type=\"text/javascript\">"
                        + "$(document).ready(function(){"
                        + "$('#frmModify',window.parent.document).siblings(':not(\"#loadingContainer\")').show();"
                        + "	window.parent.BindList();"
                        + "$('#frmModify',window.parent.document).css(\"height\",\"0px\");"
                        + "$('#frmModify',window.parent.document).hide();"
                        + "$('#ui-datepicker-div',window.parent.document).css('display','none');"
                        + "})</script>");
                }
                else
                {
                    Utils.ShowMsg2(this, errorMsg);
                }
                
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("Member.aspx");
        }
}
}
