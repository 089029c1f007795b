/*
 * Shows article categories of type 3 in a grid and deletes a category together with its articles.
 * Deleting first reads every article in the category, deletes each one, and only then deletes the
 * category, so no articles are left pointing to it. The admin's power string is checked in
 * Page_Load before anything is bound.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ArticleCategory 的摘要说明。
	/// </summary>
	public class ArticleCategory : System.Web.UI.Page
	{
		private MeltaRo.Utility.ArticleCategoryDB articleCategoryDB=new MeltaRo.Utility.ArticleCategoryDB();
		private MeltaRo.Utility.ArticleDB articleDB=new MeltaRo.Utility.ArticleDB();
        
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			AdminDB admin=new AdminDB();
			if (admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ArticleCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				Bind();
			}
		}

		private void Bind()
		{
			// The grid binds straight from the reader, which is closed right after DataBind has
			// copied the rows.
			SqlDataReader r=articleCategoryDB.GetArticleCategorysByType(3, false);
			dgCategoryList.DataSource=r;
			dgCategoryList.DataBind();
			r.Close();

			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		#region Web Form Designer generated code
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
		private void InitializeComponent()
		{    
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The category id is read from DataKeys here and again below for the category delete.
			SqlDataReader r=articleDB.GetArticlesByCategoryID(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			
			while(r.Read())
			{
				// Each article is deleted while the reader is still open. The reader is closed
				// only after the loop.
				articleDB.DeleteArticle(int.Parse(r["ArticleID"].ToString()));
			}
			r.Close();
			articleCategoryDB.DeleteArticleCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
