/*
 * Admin page that adds a new article or, when the query string has ArticleID, edits an existing
 * one. Page_Load points the rich-text editor's image gallery at the upload folder and runs the
 * same Power check as the list page. On the first request it fills the categories and, in edit
 * mode, loads the stored category, title and content. Save checks the title and category, then
 * either adds the article with the current time or updates it while keeping its original AddTime.
 * Cancel returns to the list when editing, or reloads a blank add form.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ArticleAdd 的摘要说明。
	/// </summary>
	public class ArticleAdd : System.Web.UI.Page
	{
		private MeltaRo.Utility.ArticleCategoryDB articleCategoryDB=new MeltaRo.Utility.ArticleCategoryDB();
		private MeltaRo.Utility.ArticleDB articleDB=new MeltaRo.Utility.ArticleDB();
        
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Button btnCancel;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// VirtualDir is joined with no separator, so a value of "site/" gives
			// "/site/upload/uploadfiles"; the setting must carry its own trailing slash.
			ftbContent.ImageGalleryPath="/"+ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			AdminDB admin=new AdminDB();
			if (("|"+admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power).IndexOf("|Article|")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				// Categories must be bound first, so that setting SelectedValue below finds a
				// matching item.
				BindCategory();

				if (Request.QueryString["ArticleID"]!=null)
				{
					lbTitle.Text="文章编辑";

					ArticleDetails details=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					ddlCategory.SelectedValue=details.ArticleCategoryID.ToString();
					txtName.Text=details.Title;
					ftbContent.Text=details.Content;
				}
			}
		}

		private void BindCategory()
		{
			ddlCategory.Items.Clear();
			System.Data.SqlClient.SqlDataReader r=articleCategoryDB.GetArticleCategorysByType(3, false);

			ListItem item=new ListItem("请选择文章类别","0");
			ddlCategory.Items.Add(item);
			
			while(r.Read())
			{
				item=new ListItem(r["CategoryName"].ToString(),r["ArticleCategoryID"].ToString());
				ddlCategory.Items.Add(item);
			}
			r.Close();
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// The raw text is checked here; the add path stores a trimmed title, while the update
			// path stores it as entered.
			if (txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文章标题必须填写"));
				return;
			}

			if (Request.QueryString["ArticleID"]==null)
			{
				// The value "0" belongs to the placeholder item added by BindCategory, which means
				// no category was picked.
				if (ddlCategory.SelectedItem.Value=="0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择文章类别"));
					return;
				}

				articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),System.DateTime.Now);
				
				// The category reset runs only after an add; the update path does not call it.
				articleDB.ResetAllCategory();

				Response.Write(WebUtils.ShowMsg("添加成功!"));
			}
			else
			{
				if (ddlCategory.SelectedItem.Value=="0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择文章类别"));
					return;
				}

				// The stored record is read so that the update keeps its original AddTime and does
				// not replace it with the current time.
				ArticleDetails details=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));

				articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),details.AddTime);
				Response.Write(WebUtils.ShowMsg("保存成功!"));
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if (Request.QueryString["ArticleID"]!=null)
			{
				// In edit mode, cancel goes back to the list; otherwise it reloads the add page to
				// clear the form.
				Response.Redirect("Article.aspx");
			}
			else
			{
				Response.Redirect("ArticleAdd.aspx");
			}
		}
	}
}
