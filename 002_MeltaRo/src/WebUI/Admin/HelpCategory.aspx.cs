/*
 * Lists help categories (type 4) for admins whose power contains "HelpCategory", and deletes a
 * category together with all its articles. Deletion removes each article and its static page, then
 * the category and its list page, and then rebinds. The grid calls GetVisibility to hide move-up
 * on the first row and move-down on the last.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
    /// HelpCategory 的摘要说明。
	/// </summary>
	public class HelpCategory :AdminBase
	{
		ArticleCategoryDB articleCategoryDB= new ArticleCategoryDB(); 
		ArticleDB articleDB= new ArticleDB();
		
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
		
		private void Page_Load(object sender, System.EventArgs e)
		{ 
			// 检验是否有权限
			AdminDB adminData =new AdminDB();
			AdminDetails admin=adminData.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a substring test, so any power string containing "HelpCategory" passes.
			if(admin.Power.IndexOf("HelpCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
			{
				Bind();
			}
		} 

		private void Bind()
		{
			SqlDataReader reader=articleCategoryDB.GetArticleCategorysByType(4);
			dgCategoryList.DataSource=reader; 
			dgCategoryList.DataBind(); 
			reader.Close();	
			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}
		
		/// <summary>
		/// sort is the row's sort value, and type "U" or "D" picks the arrow. If sort equals the
		/// smallest sort for type 4 ("asc"), the up arrow is hidden; if it equals the largest
		/// ("desc"), the down arrow is. With sorts 1 to 4, row 1 hides up and row 4 hides down, and
		/// a single row hides both.
		/// </summary>
		public string GetVisibility(string sort,string type)
		{
			string result="visible";
			if(type=="U" && int.Parse(sort)==articleCategoryDB.GetSort(4,"asc"))
				result="hidden";
			if(type=="D" && int.Parse(sort)==articleCategoryDB.GetSort(4,"desc"))
				result="hidden";			 
			return result;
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
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Each article in the category is read in turn and deleted together with its static
			// page.
			SqlDataReader reader= articleDB.GetArticlesByCategoryID(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));				
			while(reader.Read())
			{  
				articleDB.DeleteArticle(int.Parse(reader["ArticleID"].ToString()));   
				// The static names match HelpAdd: Help_{categoryID}_{articleID} for articles and
				// Help_{categoryID} for the list page.
				string delFileName="Help_"+dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()+"_"+reader["ArticleID"].ToString();
				WebUtils.DeleteFile(delFileName,"helps/");
			} 
			reader.Close();
			// The category row is removed only after its articles.
			articleCategoryDB.DeleteArticleCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			string delFileName1="Help_"+dgCategoryList.DataKeys[e.Item.ItemIndex].ToString();
			WebUtils.DeleteFile(delFileName1,"helps/");
			Bind();
		} 
	}
}
