/*
 * Manages catalogue versions in one page whose mode comes from the action query value. Add shows
 * an empty form, Modify loads the record named by VersionID, and Manage binds the list grid.
 * Saving adds when action is Add and otherwise updates by VersionID, then returns to the Manage
 * view. Deleting from the grid removes the row by its data key and rebinds.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	public partial class CatalogueVersion : AdminBase
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
			/* 检查是否有权限 */
			CheckPower(CurrentAdmin.Powers.Catalogue);
			if(!IsPostBack)
			{
				// Any other or missing action leaves the title and form untouched.
				switch(Request.QueryString["action"])
				{
					case "Add" :
						lbTitle.Text = "添加目录版本" ;
						break;
					case "Modify" :
						lbTitle.Text = "修改目录版本" ;
						CatalogueVersionDetails cvd=version.GetCatalogueVersionDetails(int.Parse(Request.QueryString["VersionID"]));
						txtName.Text=cvd.VersionName;
						txtDescription.Text=cvd.Remark;
						break;
					case "Manage" :
						lbTitle.Text = "管理目录版本" ;
						BindVersions();
						break;
				}
			}
		}

		private void BindVersions()
		{
			SqlDataReader reader=version.GetCatalogueVersions();
			dgList.DataSource=reader;
			dgList.DataBind();
			// DataBind must consume the reader before it is closed here.
			reader.Close();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtName.Text.Trim()=="")
				Utils.ShowMsg2(this, "请填写版本名称") ;
			else
			{
				if(Request.QueryString["action"]=="Add")
				{
					version.AddCatalogueVersion(txtName.Text.Trim(),txtDescription.Text.Trim());
					Response.Write(Utils.ShowMsg("添加成功")) ;
				}
				else
				{
					version.UpdateCatalogueVersion(int.Parse(Request.QueryString["VersionID"]),txtName.Text.Trim(),txtDescription.Text.Trim());
					Response.Write(Utils.ShowMsg("修改成功")) ;
				}
				Response.Redirect("CatalogueVersion.aspx?action=Manage");
			}
		}
		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{		
			// DataKeys is indexed by the clicked row's ItemIndex, so this relies on the grid
			// holding the same rows in the same order as when it was bound.
			int versionId=int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			version.DeleteCatalogueVersion(versionId);
			BindVersions();
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("CatalogueVersion.aspx?action=Manage");
		}
		private CatalogueVersionDB version = new CatalogueVersionDB();
	}
}
