/*
 * Adds a new member group or edits an existing one; a GroupID in the query string selects edit
 * mode. In edit mode the first load fills the name and discount from the stored group. Saving
 * validates the discount and name, then inserts or updates the group and returns to the group
 * list.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

	/// <summary>
	///		MemberGroupAdd 的摘要说明。
	/// </summary>
	public class MemberGroupAdd : Page
	{
		#region 数据对象

		MeltaRo.Utility.MemberGroupDB	groupDB = new MeltaRo.Utility.MemberGroupDB();

		#endregion

		#region 表单控件

		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.TextBox txtDiscount;

		#endregion

		// 事件处理程序

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB admindb =  new AdminDB();
			if (admindb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberGroup") <0 )
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			} 
			// Fields are filled only on the first request, so values typed before a postback are
			// not overwritten.
			if(!IsPostBack){
				if(Request.QueryString["GroupID"]!=null)
				{
					BindDetail();
				}
			}
		}
		#endregion

		#region BindDetail
		private void BindDetail()
		{
			// GroupID must be an integer, or int.Parse throws.
			MeltaRo.Utility.MemberGroupDetails group = groupDB.GetMemberGroupDetails(int.Parse(Request.QueryString["GroupID"]));
			txtName.Text = group.GroupName;
			lbTitle.Text = "会员组编辑";
			txtDiscount.Text = group.Discount;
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region btnSave_Click
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try{
				// The discount must parse as a float: "0.85" passes, while "abc" shows an error.
				// The parsed value is used only for this check; the trimmed text is what gets
				// stored.
				float.Parse(txtDiscount.Text.Trim());
			}catch{
				Response.Write(WebUtils.ShowMsg("输入有误"));
				return;
			}
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("会员组名称必须填写"));
				return;
			}

			if(Request.QueryString["GroupID"]==null)
			{
				// New groups start with an empty logo, a least amount of 0 and are not the default
				// group.
				groupDB.AddMemberGroup(txtName.Text.Trim(),txtDiscount.Text.Trim(),"",0,false);
				Response.Redirect("MemberGroup.aspx");
			}
			else
			{
				// The group is read again so that its Logo, LeastAmount and IsDefault, which this
				// form does not show, are written back unchanged.
				MemberGroupDetails group = groupDB.GetMemberGroupDetails(int.Parse(Request.QueryString["GroupID"]));
				groupDB.UpdateMemberGroup(int.Parse(Request.QueryString["GroupID"]),txtName.Text.Trim(),txtDiscount.Text.Trim(),group.Logo,group.LeastAmount,group.IsDefault);
				Response.Redirect("MemberGroup.aspx");
			}
		}
		#endregion

		#region btnCancel_Click
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("MemberGroup.aspx");
		}
		#endregion
	}
}
