/*
 * Admin page that sets a member's password, looking the member up by name, optionally prefilled
 * from the MemberName query string. The acting user must re-enter their own password. That
 * password is hashed with MD5Encrypt(…, 16) and compared with CurrentUser.Password, and the new
 * password is stored with the same hash. Admins with Flag below 3 cannot change member 1's
 * password.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// MemberPassModify 的摘要说明。
	/// </summary>
	public class MemberPassModify : AdminBase
	{	
		private MemberDB memberDB = new MemberDB();
		
		protected System.Web.UI.WebControls.TextBox txtMemberName;
		protected System.Web.UI.WebControls.TextBox txtNewPassword;
		protected System.Web.UI.WebControls.TextBox txtManagerPassword;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.Button btnCancel;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack && Request.QueryString["MemberName"] != null)
			{
				this.txtMemberName.Text = Request.QueryString["MemberName"].Trim();
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			if (WebUtils.CurrentUser != null)
			{
				AdminDB db = new AdminDB();
				// GetMemberIDByName is asked first to block Flag-below-3 admins from member 1; the
				// message and redirect are written and the handler returns.
				if(db.GetAdminDetails(WebUtils.CurrentUser.MemberID).Flag < 3 && memberDB.GetMemberIDByName(txtMemberName.Text.Trim()) == 1)
				{
					Response.Write(WebUtils.ShowMsg("您没有权限修改超级管理员的密码"));
					Response.Write(WebUtils.Redirect("Member.aspx"));
					return;
				}
				MeltaRoMD5 md5 = new MeltaRoMD5();
				int resultID = memberDB.GetMemberIDByName(txtMemberName.Text.Trim());
				// An ID of 0 is treated as an unknown member name.
				if(resultID !=0)
				{
					// CurrentUser.Password is compared against the hashed form, so the typed
					// manager password is hashed the same way before comparing.
					if(WebUtils.CurrentUser.Password.Trim() == md5.MD5Encrypt(txtManagerPassword.Text.Trim(),16))
					{
						// The new password is trimmed and hashed with the same MD5Encrypt call
						// before UpdatePW stores it.
						memberDB.UpdatePW(resultID,md5.MD5Encrypt(txtNewPassword.Text.Trim(),16));
						Response.Write(WebUtils.ShowMsg("操作已成功!"));
					}
					else
					{
						Response.Write(WebUtils.ShowMsg("您的管理密码有误,请重新操作!"));
					}
				}
				else
				{
					Response.Write(WebUtils.ShowMsg("用户名有误,请检查!"));
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Member.aspx");
		}
	}
}
