/*
 * Admin page that lists article categories of type 3 in a DataGrid, with a power check on every
 * request. Deleting a row removes each article in that category one by one, then removes the
 * category itself and rebinds the grid.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace MeltaRo.Manage
{
	public class ArticleCategory : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
		MeltaRo.Utility.ArticleCategoryDB articleCategoryDB=new MeltaRo.Utility.ArticleCategoryDB();
		MeltaRo.Utility.ArticleDB articleDB=new MeltaRo.Utility.ArticleDB();
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.ArticleCategory);
			if (!IsPostBack)
			{
				Bind();
			}
		}
		private void Bind()
		{
			// The DataGrid reads from the reader during DataBind, so the reader is closed only
			// after binding.
			System.Data.SqlClient.SqlDataReader sqlDR=articleCategoryDB.GetArticleCategorysByType(3,false);
			dgCategoryList.DataSource=sqlDR;		
			dgCategoryList.DataBind();
			sqlDR.Close();
			// Items exist only after DataBind, so the hover handlers are attached here on every
			// rebind.
			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				//鼠标经过的背景颜色，可以自行设置
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'"); 
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'"); 
			}
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
		
		}
		#endregion
		
		#region DataGrid1_DeleteCommand 删除
		protected void dgCategoryList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			//先删除该分类下的文章
			System.Data.SqlClient.SqlDataReader sqlDR=articleDB.GetArticlesByCategoryID(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			while(sqlDR.Read())
			{			
				articleDB.DeleteArticle(int.Parse(sqlDR["ArticleID"].ToString()));
			}
			sqlDR.Close();
			//删除分类
			articleCategoryDB.DeleteArticleCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));		
			Bind();
		}		
		#endregion

	}
}
