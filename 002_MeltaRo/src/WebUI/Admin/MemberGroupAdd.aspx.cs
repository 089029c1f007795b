/*
 * Admin page that adds a member group or edits one named by the GroupID query string, storing a
 * name and a discount. It requires "MemberGroup" in the admin's Power string. The discount must
 * parse as a float, but it is stored as the trimmed text. After saving it returns to the group
 * list.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// MemberGroupAdd 的摘要说明。
	/// </summary>
	public class MemberGroupAdd : AdminBase
	{

		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.TextBox txtDiscount;

		private MemberGroupDB groupDB = new MemberGroupDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			AdminDB db = new AdminDB();
			// On a failed permission check a message and a redirect script are written, and
			// Response.End stops the request.
			if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberGroup")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			// The stored values load only on the first view of edit mode, so a postback keeps what
			// the admin typed.
			if(!IsPostBack && Request.QueryString["GroupID"] != null)
			{
				BindDetail();
			}
		}
		
		private void BindDetail()
		{
			MemberGroupDetails info = groupDB.GetMemberGroupDetails(int.Parse(Request.QueryString["GroupID"]));
			this.txtName.Text = info.GroupName;
            this.lbTitle.Text = "会员组编辑";
            this.txtDiscount.Text = info.Discount;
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Parsing only validates the discount; empty or non-numeric input shows a message and
			// stops before the name check or any save.
			try
			{
				float pp = float.Parse(this.txtDiscount.Text.Trim());	
			}
			catch
			{	
				WebUtils.ShowMsg2(this, "输入有误");
				return;
			}
			if(txtName.Text == "")
			{
				WebUtils.ShowMsg2(this,"会员组名称必须填写");
			}
			else if(Request.QueryString["GroupID"] == null)
			{
				// Without GroupID a new group is inserted; with it, the existing group is updated;
				// both then return to the list.
				groupDB.AddMemberGroup(txtName.Text.Trim(),txtDiscount.Text.Trim());
				Response.Redirect("MemberGroup.aspx");
			}
			else
			{
				groupDB.UpdateMemberGroup(int.Parse(Request.QueryString["GroupID"]),txtName.Text.Trim(),txtDiscount.Text.Trim());
				Response.Redirect("MemberGroup.aspx");
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("MemberGroup.aspx");
		}
	}
}
