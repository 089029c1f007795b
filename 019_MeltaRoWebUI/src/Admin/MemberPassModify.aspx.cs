/*
 * Lets an administrator set a new password for a member named in the form, after entering the
 * administrator's own password again. The member name can be prefilled from the MemberName query
 * string. On submit, the name is resolved to an ID, the admin password is checked, and the new
 * password is stored hashed.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data.SqlClient;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;

	/// <summary>
	///		MemberPassModify 的摘要说明。
	/// </summary>
	public class MemberPassModify : Page
	{
		#region 表单控件

		protected System.Web.UI.WebControls.TextBox txtMemberName;
		protected System.Web.UI.WebControls.TextBox txtNewPassword;
		protected System.Web.UI.WebControls.TextBox txtManagerPassword;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.Button btnCancel;

		#endregion

		// 事件处理程序

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(Request.QueryString["MemberName"]!=null)
				{
					txtMemberName.Text = Request.QueryString["MemberName"].Trim();												 
				}
			}			
		}
		#endregion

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

		#region btnSubmit_Click
		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			MemberDB memberDB = new MemberDB();
			// An ID of 0 means no member has this name, and nothing is changed.
			int		memberID = memberDB.GetMemberIDByName(txtMemberName.Text.Trim());
			if(memberID!=0)
			{
				// The entered admin password is hashed with the same MD5Encrypt call and compared
				// with the current user's stored password, so the stored value must already be in
				// that hashed form.
				if((WebUtils.CurrentUser.Password.Trim() == MeltaRo.Common.MeltaRoEncrypt.MD5Encrypt(txtManagerPassword.Text.Trim(),16)))
				{
					// The new password is stored in the same hashed form that the admin password
					// was checked against above.
					memberDB.UpdatePW(memberID,MeltaRo.Common.MeltaRoEncrypt.MD5Encrypt(txtNewPassword.Text.Trim(),16));
					Response.Write(WebUtils.ShowMsg("操作已成功!"));
				}else{
					Response.Write(WebUtils.ShowMsg("您的管理密码有误,请重新操作!"));
				}
			}else{
				Response.Write(WebUtils.ShowMsg("用户名有误,请检查!"));
			}
		}
		#endregion

		#region btnCancel_Click
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Member.aspx");
		}
		#endregion
	}
}
