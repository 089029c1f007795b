/*
 * Runs one version admin page in three modes picked by the action query value. Add shows an empty
 * form, Modify fills the form from the version named by VersionID, and Manage lists all versions
 * in a grid with delete. Save adds or updates and then returns to the Manage list, and Cancel goes
 * there without saving. A Catalogue right is required before any of this runs.
 */
using System;

namespace MeltaRo.WebUI.Admin{
	/// <summary>
	/// 目录版本管理：添加、修改、删除
	/// </summary>
	public class CatalogueVersion : AdminBase{
		MeltaRo.Utility.CatalogueVersionDB version=new MeltaRo.Utility.CatalogueVersionDB();

		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.DataGrid dgList;

		private void Page_Load(object sender, System.EventArgs e){
			// 在此处放置用户代码以初始化页面
			MeltaRo.Utility.AdminDB admin=new MeltaRo.Utility.AdminDB();
			//验证权限
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Catalogue")<0){
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack){
				// The mode is read only on the first load. On postback, btnSave_Click reads action
				// again from the query string, which stays on the URL the form posts back to.
				switch(Request.QueryString["action"]){
					case "Add":lbTitle.Text="添加目录版本";
						break;
					case "Modify":lbTitle.Text="修改目录版本";
						// VersionID must be numeric here, or int.Parse throws.
						MeltaRo.Utility.CatalogueVersionDetails details=version.GetCatalogueVersionDetails(int.Parse(Request.QueryString["VersionID"]));
						txtName.Text=details.VersionName;
						txtDescription.Text=details.Remark;
						break;
					case "Manage":lbTitle.Text="管理目录版本";
						BindVersions();
						break;
					// A missing or unknown action leaves the title, form and grid unset.
					default:break;
				}				
			}
		}

		private void BindVersions(){
			System.Data.SqlClient.SqlDataReader dr=version.GetCatalogueVersions();
			dgList.DataSource=dr;
			// DataBind reads the whole reader, so it can be closed right after.
			dgList.DataBind();
			dr.Close();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent(){
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e){
			if(txtName.Text.Trim()==""){
				WebUtils.ShowMsg2(this,"请填写版本名称");
			}
			else{
				// Every action other than Add, including a missing one, takes the update path and
				// needs a numeric VersionID.
				if(Request.QueryString["action"]=="Add"){
					version.AddCatalogueVersion(txtName.Text.Trim(),txtDescription.Text.Trim());
					WebUtils.ShowMsg2(this,"添加成功");
				}
				else{
					version.UpdateCatalogueVersion(int.Parse(Request.QueryString["VersionID"]),txtName.Text.Trim(),txtDescription.Text.Trim());
					WebUtils.ShowMsg2(this,"修改成功");
				}
				
				Response.Redirect("CatalogueVersion.aspx?action=Manage");
			}
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e){
			// The key comes from the grid's DataKeys at the clicked item's index and is parsed as
			// the version ID.
			int catalogueVersionID=int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			version.DeleteCatalogueVersion(catalogueVersionID);
			// Rebinding reloads the list, so the deleted row no longer shows.
			BindVersions();
		}

		private void btnCancel_Click(object sender, System.EventArgs e){
			Response.Redirect("CatalogueVersion.aspx?action=Manage");
		}
	}
}
