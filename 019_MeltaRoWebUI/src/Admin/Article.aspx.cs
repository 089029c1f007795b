/*
 * Admin page that lists articles in a paged grid, filtered by a keyword and a category. Page_Load
 * first checks the current member's Power string for the Article right. If the right is missing,
 * it writes a message and a redirect script, then ends the response. On the first request it fills
 * the category list and then binds the grid. Search, paging and delete all rebind through Bind,
 * which reads the current keyword box and the selected category each time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Article 的摘要说明。
	/// </summary>
	public class Article : System.Web.UI.Page
	{
		private MeltaRo.Utility.ArticleCategoryDB articleCategoryDB=new MeltaRo.Utility.ArticleCategoryDB();
		private MeltaRo.Utility.ArticleDB articleDB=new MeltaRo.Utility.ArticleDB();

		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.Button btnSearch;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			AdminDB admin=new AdminDB();
			// A "|" is put before Power so that the first entry can match too: "Article|News|"
			// becomes "|Article|News|" and matches, while "News|Article" has no closing "|" after
			// the entry and does not match.
			if (("|"+admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power).IndexOf("|Article|")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(!IsPostBack)
			{
				// BindCategory must run before Bind, because Bind reads ddlCategory.SelectedItem
				// and needs the list to be filled.
				BindCategory();
				Bind();
			}
		}

		private void BindCategory()
		{
			ddlCategory.Items.Clear();
			SqlDataReader r=articleCategoryDB.GetArticleCategorysByType(3, false);

			ListItem item=new ListItem("请选择文章类别","0");
			ddlCategory.Items.Add(item);
			
			while(r.Read())
			{
				item=new ListItem(r["CategoryName"].ToString(),r["ArticleCategoryID"].ToString());
				ddlCategory.Items.Add(item);
			}
			r.Close();
		}

		private void Bind()
		{
			DataTable table=articleDB.GetArticlesTable(txtKeyword.Text.Trim(),int.Parse(ddlCategory.SelectedItem.Value),3,"desc");
			// Pulls the page index back when rows have shrunk: with PageSize 10, page 3 and 25
			// rows, 30>=25 gives (24)/10 = 2; with no rows, (-1)/10 is 0.
			if(dgList.CurrentPageIndex>0 && dgList.CurrentPageIndex*dgList.PageSize>=table.Rows.Count)
				dgList.CurrentPageIndex=Math.Max(0,(table.Rows.Count-1)/dgList.PageSize);
			dgList.DataSource=table;
			dgList.DataBind();

			for(int i=0;i<dgList.Items.Count;i++)
			{
				// Gives each rendered row a hover highlight and restores its base colour on mouse
				// out.
				dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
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
			// DataKeys lines up with the row positions on the current page, so ItemIndex gives the
			// key of the clicked row.
			int id=int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			articleDB.DeleteArticle(id);
			ArticleDetails details=articleDB.GetArticleDetails(id);
			articleDB.ResetAllCategory();
			Bind();
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new index has to be set before Bind, or the grid would rebind the old page.
			dgList.CurrentPageIndex=e.NewPageIndex;
			Bind();
		}
	}
}
