/*
 * Lists the article categories of type 3 in a grid, for admins whose power string contains
 * "ArticleCategory", and deletes a category together with its articles. Page_Load checks the
 * permission on every request and binds the grid only on the first load. The delete handler
 * removes each article in the chosen category, then the category itself, and then rebinds.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using XPBase = MeltaRo.Config ;
using XPDBUtility = MeltaRo.DBUtility ;
using XPMD5  = MeltaRo.DBUtility.DataConvert ; 
using XPTool  = MeltaRo.DBUtility.Tools ;
using XPUtility   = MeltaRo.Utility ;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ArticleCategory 的摘要说明。
	/// </summary>
	public class ArticleCategory :AdminBase
	{
		protected DataGrid dgCategoryList;
		
		private void Page_Load(object sender, EventArgs e)
		{
			XPUtility.AdminDB adb = new XPUtility.AdminDB();
			// The power check is a substring match, so any power string containing
			// "ArticleCategory" passes. Response.End stops the request, so a refused user never
			// reaches the binding below.
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ArticleCategory")<0)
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
			// Type 3 is the same value ArticleCategoryAdd writes, so this grid shows the
			// categories that page creates. The reader is closed after DataBind because binding
			// has already read every row.
			SqlDataReader dr = articleCategoryDB.GetArticleCategorysByType(3);
			dgCategoryList.DataSource=dr;
			dgCategoryList.DataBind();
			dr.Close();

			// The hover attributes are added after DataBind because the grid items exist only once
			// binding has run.
			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

		}

		#region Web Form 设计器生成的代码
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
			this.dgCategoryList.DeleteCommand+=new DataGridCommandEventHandler(dgCategoryList_DeleteCommand);			
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dgCategoryList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// DataKeys[ItemIndex] gives the category id of the clicked row. Each article under it
			// is deleted while the reader is still open. The reader is closed before the category
			// row is removed.
			SqlDataReader dr=articleDB.GetArticlesByCategoryID(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			while(dr.Read())
			{
				articleDB.DeleteArticle(int.Parse(dr["ArticleID"].ToString()));				
			}
			dr.Close();
			articleCategoryDB.DeleteArticleCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			// The grid is rebound so the deleted category disappears at once.
			Bind();
		}

		private XPUtility.ArticleCategoryDB articleCategoryDB=new XPUtility.ArticleCategoryDB();
		private XPUtility.ArticleDB articleDB = new XPUtility.ArticleDB();
	}
}
