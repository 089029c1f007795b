/*
 * Lists the non-system product categories for admins with the "ProductCategory" permission, with
 * row highlighting and deletion. A delete removes the category and calls ResetAllCategory before
 * rebinding, so the grid is built from the state after the reset.
 */
using System;
using System.Data;
using System.Data.OleDb;
using MeltaRo.Utility;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Category 的摘要说明。
	/// </summary>
	public class Category : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
	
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
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB aBoss = new AdminDB();
			if (aBoss.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{
				BindCategoryList();
			}
		}

		private void BindCategoryList()
		{
			CategoryDB cDB=new CategoryDB();
			DataTable dt = cDB.GetSortCategories(true, false, false ,false);	//获取所有非系统分类
			dgCategoryList.DataSource = dt.DefaultView;
			dgCategoryList.DataBind();
			for (int i=0;i<dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
			// Clearing the table after DataBind does not affect the grid, whose items were already
			// created from the rows.
			dt.Clear();
		}
		/// <summary>
		/// Both sort and parentID go through int.Parse, so a non-numeric or null value throws. The
		/// result is whatever GetCatArrayVisibility returns for that position and type.
		/// </summary>
		public string GetVisibility(string sort, string parentID, string type)
		{
			CategoryDB cDB = new CategoryDB();
			return cDB.GetCatArrayVisibility(int.Parse(sort), int.Parse(parentID), type);
		}
		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The category ID comes from DataKeys at the clicked row's index.
			int catID=int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
			CategoryDB cDB=new CategoryDB();
			cDB.DeleteCategory(catID);
			cDB.ResetAllCategory();
			BindCategoryList();
            ConfigDB cDB2= new ConfigDB();
		}
	}
}
