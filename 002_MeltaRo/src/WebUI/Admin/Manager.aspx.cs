/*
 * Manages the shop's administrator accounts. Every request first checks that the current user's
 * admin Power string contains "Manager"; otherwise it writes a message and a redirect to Main.aspx
 * and ends the response. On a first load, the Action query value sets the heading, and only
 * "Manage" fills the admin grid. Saving turns a member account name into a new admin entry, and
 * deleting removes a grid row unless its admin Flag is 3 or higher.
 */
using System;
using Discuz.Common;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin{
	/// <summary>
	/// Manager 的摘要说明。
	/// </summary>
	public class Manager : AdminBase{
		protected System.Web.UI.WebControls.Label lblAction;
		
		protected System.Web.UI.WebControls.DataGrid dgAdmin;

		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtMemberAccount;
		protected System.Web.UI.WebControls.Button btnCancel;

		private void Page_Load(object sender, System.EventArgs e){
			AdminDB admin=new AdminDB();
			// IndexOf is a case-sensitive substring test, and it runs on postbacks too, so every
			// button event is also guarded.
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Manager")<0){
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Response.End stops the request here, so the query handling and event handlers
				// below never run for users without the right.
				Response.End();
			} 
			// With no Action value, or on a postback, the label and grid are left as the page
			// state holds them.
			if(!Page.IsPostBack && Request.QueryString["Action"]!=null){
				switch(Request.QueryString["Action"].Trim()){
					case "Manage":
						lblAction.Text="管理员管理";
						BindManagers();
						return;
					case "Add":
						lblAction.Text="管理员添加";
						return;
					case "Modify":
						lblAction.Text="管理员修改";
						return;
					default:
						lblAction.Text="<font color=red>非法操作</font>";
						return;
				}
			}
		}
		
		private void BindManagers(){
			AdminDB admin=new AdminDB();
			// The grid reads straight from the open reader, so the reader must stay open until
			// DataBind finishes and is closed only afterwards.
			System.Data.SqlClient.SqlDataReader admins=admin.GetAdmins();
			dgAdmin.DataSource=admins;
			dgAdmin.DataBind();
			admins.Close();
		}

		public string GetMemberAccount(string memberID){
			MeltaRo.Utility.MemberDB member=new MeltaRo.Utility.MemberDB();
			return member.GetMemberNameByMemberID(int.Parse(memberID));
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e){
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
		private void InitializeComponent(){    
            this.dgAdmin.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAdmin_DeleteCommand);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Manager.aspx?Action=Manage"); 
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.MemberDB member=new MeltaRo.Utility.MemberDB();
			// Values above zero mean the account name matched a member; other values lead to the
			// error message.
			int memberID=member.GetMemberIDByName(txtMemberAccount.Text.Trim());
			if(memberID>0){
				AdminDB admin=new AdminDB();
				// Every new admin gets the same fixed arguments, 1 and "OrderManage", whatever
				// account was entered.
				admin.AddAdmin(1,"OrderManage",memberID);
				Response.Redirect("Manager.aspx?Action=Manage"); 
			}else{
				WebUtils.ShowMsg2(this,"不存在此用户，请重新输入");
			}
		}

		private void dgAdmin_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the clicked row's position, which gives the admin ID for that
			// row.
			int adminID=int.Parse(dgAdmin.DataKeys[e.Item.ItemIndex].ToString());
			AdminDB admin=new AdminDB();
			// Only admins with Flag below 3 are deleted, and the grid is rebound so the removed
			// row disappears.
			if(admin.GetAdminDetails(adminID).Flag<3){
				admin.DeleteAdmin(adminID);
				BindManagers();
			}else{
				WebUtils.ShowMsg2(this,"此为超级管理员，不能删除");
			}
		}
	}
}
