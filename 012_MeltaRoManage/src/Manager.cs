/*
 * Lists, adds, edits and deletes admin accounts on one page, choosing the mode from the Action
 * query value. Page_Load checks the Manager power and fills the role list. It then either binds
 * the account grid, leaves the form blank, or loads the account chosen by the aid parameter.
 * btnSave_Click treats aid -1 as an add and any other aid as an edit, then returns to the Manage
 * view when AdminDB reports errorFlag 0. Grid deletes go through dgAdmin_DeleteCommand, which
 * rebinds the grid afterwards.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using MeltaRo.Common;

	/// <summary>
	/// Manager 的摘要说明。
	/// </summary>
	public class Manager : AdminBase
	{

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdFlag;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DataGrid dgAdmin;
		protected System.Web.UI.WebControls.TextBox txtAccount;
		protected System.Web.UI.WebControls.TextBox txtRealName;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.DropDownList ddlRole;
		protected System.Web.UI.WebControls.DropDownList ddlStatus;
		protected System.Web.UI.WebControls.Button btnSave;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Runs on every request, postbacks included, so a caller without the Manager power
            // never reaches the binding or save code.
            CheckPower(CurrentAdmin.Powers.Manager);

			// Defaults to -1 when absent; on first load only the Modify branch uses it.
			int aid=Utils.ReqIntParams("aid",-1);
			// Roles are bound before the switch so that BindAdminDetail can select the account's
			// RoleID in ddlRole; on postbacks the lists keep their view state instead.
			if (IsPostBack==false)
			{
				// 填充角色列表
				BindRoles();

                if (Request.QueryString["Action"] != null)
				{   // 根据Action参数的不同显示不同的内容
                    string action = Request.QueryString["Action"].Trim();
                    switch (action)
                    {
                        case "Manage":
                            lblAction.Text="管理员管理";
							BindManagers();
							break;
						case "Add":
							lblAction.Text="管理员添加";
							break;
						case "Modify":
							lblAction.Text="管理员修改";
							// The account name cannot be changed while editing, yet btnSave_Click
							// still reads txtAccount into AdminName.
							this.txtAccount.Enabled=false;
							BindAdminDetail(aid);
							break;
						default:
							lblAction.Text="<font color=red>非法操作</font>";
							break;
					}
				}
			}
		}

		/// <summary>
		/// 填充管理员角色列表
		/// </summary>
		private void BindRoles()
		{
			ddlRole.DataSource=RoleDB.GetRoles();
			ddlRole.DataTextField="RoleName";
			ddlRole.DataValueField="RoleID";
			ddlRole.DataBind();
		}

		/// <summary>
		/// 填充管理员列表 
		/// </summary>
		private void BindManagers()
		{
			dgAdmin.DataSource=AdminDB.GetAdmins();
			dgAdmin.DataBind();
		}

		/// <summary>
		/// 填充管理员信息
		/// </summary>
		private void BindAdminDetail(int aid)
		{
			// The SelectedValue assignments below need RoleID and Status to match existing items
			// in ddlRole and ddlStatus, otherwise ASP.NET throws.
			AdminDetails model=AdminDB.GetAdminDetails(aid);
			this.txtAccount.Text=model.AdminName;
			this.txtRealName.Text=model.RealName;
			this.ddlRole.SelectedValue=model.RoleID.ToString();
			this.ddlStatus.SelectedValue=model.Status.ToString();
			this.hdFlag.Value=model.Flag.ToString();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgAdmin.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAdmin_DeleteCommand);
		}
		#endregion 

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Manager.aspx?Action=Manage");
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{   // 保存管理员信息
			// Flag is always 0 on the saved model; the value kept in hdFlag is not read back here.
			AdminDetails model=new AdminDetails();
			model.AdminName=txtAccount.Text.Trim();
			string password=txtPassword.Text.Trim();
			model.Flag=0;
			model.RealName=txtRealName.Text.Trim();
			// Missing selections fall back to RoleID -1 and Status 0.
			model.RoleID=Utils.GetIntValue(ddlRole.SelectedValue,-1);
			model.Status=Utils.GetIntValue(ddlStatus.SelectedValue,0);

			int aid=Utils.ReqIntParams("aid",-1);
			int errorFlag=0;
			string msg=string.Empty;
			if (aid.Equals(-1))
			{  // aid等于-1表示是管理员的添加
				// On an add the password text is hashed even when it is empty.
				model.Password=MeltaRoEncrypt.MD5Encrypt(password,16);
				AdminDB.AddAdmin(model,ref errorFlag,ref msg);
			}
			else
			{
				// Reloads the stored account; when its Flag is 3 and the signed-in admin's Flag is
				// 0, the edit is refused with a script alert and redirect before anything is
				// written.
				if (AdminDB.GetAdminDetails(aid).Flag.Equals(3) && CurrentAdmin.Flag==0)
				{
					Response.Write(Utils.ShowMsg("无权修改该超级管理员的资料"));
					Response.Write(Utils.Redirect("Manager.aspx?Action=Manage"));
					return;
				}
				model.AdminID=aid;
				if (password.Length>0)
				{
					model.Password=MeltaRoEncrypt.MD5Encrypt(password,16);
				}
				else
				{
					// An empty password box sends null to UpdateAdmin instead of a hash of empty
					// text.
					model.Password=null;
				}
				AdminDB.UpdateAdmin(model,ref errorFlag,ref msg);
			}
			// AdminDB fills errorFlag and msg through ref; 0 sends the browser back to the list,
			// while any other value shows msg and keeps the form.
			if (errorFlag.Equals(0))
			{
				Response.Redirect("Manager.aspx?Action=Manage");
			}
			else
			{
				Utils.ShowMsg2(this,msg);
			}
		}

		protected void dgAdmin_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the clicked row's ItemIndex, so the grid must be bound with
			// its key field for this to yield the admin ID.
			int aid=int.Parse(this.dgAdmin.DataKeys[e.Item.ItemIndex].ToString());

			int errorFlag=0;
			string msg=string.Empty;
			AdminDB.DeleteAdmin(aid,ref errorFlag,ref msg);
			// Only errorFlag 1 is treated as failure here; on it the message is shown and the grid
			// is not rebound.
			if (errorFlag.Equals(1))
			{
                Utils.ShowMsg2(this, msg);
				return;
			}
			// Rebinding reloads the grid so the deleted account no longer appears.
			BindManagers();
		}
	}
}
