/*
 * Lists and searches help articles for admins whose Power string holds the word Help. The category
 * drop-down is filled from article categories of type 4. The grid is filled from GetArticles with
 * the keyword, the chosen category and type 4, both on the first request and on each search.
 * Deleting an article first lowers its category's count by one, then removes the article and
 * rebinds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Help 的摘要说明。
	/// </summary>
	public class Help : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;

		ArticleCategoryDB articleCategoryDB=new ArticleCategoryDB();
		ArticleDB articleDB=new ArticleDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB db=new AdminDB();
			// Help must stand as a whole word, with no letter, digit or underscore next to it. A
			// Power value whose only match is HelpDesk therefore fails the check.
			if(!System.Text.RegularExpressions.Regex.IsMatch(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power,@"(?<![A-Za-z0-9_])Help(?![A-Za-z0-9_])"))
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				BindCategory();
				Bind();
			}
		}

		// 绑定分类
		void BindCategory()
		{
			// 绑定帮助分类
			ddlCategory.Items.Clear();
			System.Data.SqlClient.SqlDataReader dr=articleCategoryDB.GetArticleCategorysByType(4, false);
			
			// The placeholder's value 0 is what Bind passes to GetArticles when no category is
			// picked.
			ListItem li=new ListItem("请选择帮助类别","0");
			ddlCategory.Items.Add(li);
			while(dr.Read())
			{
				li=new ListItem(dr["CategoryName"].ToString(),dr["ArticleCategoryID"].ToString());
				ddlCategory.Items.Add(li);
			}
			dr.Close();
		}
		
		private void Bind()
		{
			System.Data.SqlClient.SqlDataReader dr=articleDB.GetArticles(txtKeyword.Text.Trim(),int.Parse(ddlCategory.SelectedItem.Value),4,"asc", 0);
			dgList.DataSource=dr;
			dgList.DataBind();
			dr.Close();

			for(int i=0; i<dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			Bind();
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// 文章分类计数-1
			ArticleDetails ad=articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			// The count is lowered using the category id read from the article's own record, so
			// that read has to happen before DeleteArticle removes it.
			articleCategoryDB.UpdateArticleCategoryNumber(ad.ArticleCategoryID,-1);

			// 删除帮助文章
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));

			Bind();
		}
	}
}
