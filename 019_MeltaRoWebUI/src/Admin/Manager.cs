/*
 * Admin page for managing administrators, for admins whose Power contains Manager. The Action
 * query value picks the heading and, for Manage, binds the admin list. Saving turns an existing
 * member account into an admin, and deletion removes admins but refuses super administrators.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin {
public class Manager : System.Web.UI.Page{
	
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DataGrid dgAdmin;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtMemberAccount;		
		protected System.Web.UI.WebControls.Button btnCancel;

		private void Page_Load(object sender, System.EventArgs e){ 
			// 在此处放置用户代码以初始化页面
			AdminDB adminDB = new AdminDB();
			AdminDetails admin = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			if(admin.Power.IndexOf("Manager")<0){
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			// Action is read only on the first request, and postbacks do not rebind the grid,
			// which is why the delete handler rebinds it itself. An unknown Action shows a red
			// warning instead of failing.
			if(!Page.IsPostBack && Request.QueryString["Action"]!=null){
				switch(Request.QueryString["Action"].Trim()){
					case "Manage":
						this.lblAction.Text = "管理员管理";
						BindManagers();
						break;
					case "Add":
						this.lblAction.Text = "管理员添加";
						break;
					case "Modify":
						this.lblAction.Text = "管理员修改";
						break;
					default:
						this.lblAction.Text = "<font color=red>非法操作</font>";
						break;
				}
			}
		}

		private void BindManagers(){
			AdminDB adminDB = new AdminDB();
			SqlDataReader reader;

			reader = adminDB.GetAdmins();
			this.dgAdmin.DataSource = reader;
			this.dgAdmin.DataBind();
			reader.Close();
		}

		public string GetMemberAccount(string memberID){
			MemberDB memberDB = new MemberDB();
			return MemberDB.GetMemberNameByMemberID(int.Parse(memberID));
		}

        protected override void OnInit(EventArgs e)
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
        private void InitializeComponent(){
			this.dgAdmin.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAdmin_DeleteCommand);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void btnCancel_Click(object sender, System.EventArgs e){
			Response.Redirect("Manager.aspx?Action=Manage");
		}

		private void btnSave_Click(object sender, System.EventArgs e){
			MemberDB memberDB= new MemberDB();
			// A member ID above zero means the account exists. The new admin is added with flag 1
			// and the power string "OrderManage", and the page then returns to the Manage view.
			int memberID=memberDB.GetMemberIDByName(this.txtMemberAccount.Text.Trim());
			if(memberID>0){
				AdminDB adminDB = new AdminDB();
				adminDB.AddAdmin(1,"OrderManage",memberID);
				Response.Redirect("Manager.aspx?Action=Manage");
			}else{
				Response.Write(WebUtils.ShowMsg("不存在此用户，请重新输入"));
			}
		}

		private void dgAdmin_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e){
			int id = int.Parse(this.dgAdmin.DataKeys[e.Item.ItemIndex].ToString());
			AdminDB adminDB = new AdminDB();
			// Admins with a Flag of 3 or more are kept as super administrators. For example, a
			// Flag 1 admin added by btnSave_Click can be deleted.
			if(adminDB.GetAdminDetails(id).Flag<3){
				adminDB.DeleteAdmin(id);
				BindManagers();
			}else{
				Response.Write(WebUtils.ShowMsg("此为超级管理员，不能删除"));
			}
		}
}
}
