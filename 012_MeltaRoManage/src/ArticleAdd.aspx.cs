/*
 * Adds or edits an article. When the "ArticleID" query value is present the page is in edit mode:
 * the form is prefilled on first load and saving goes through UpdateArticle. Otherwise
 * btnSave_Click creates a new article. BindCategory runs before prefilling so the stored category
 * ID is already among the dropdown items when it is selected.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	///		ArticleAdd 的摘要说明。
	/// </summary>
	public class ArticleAdd : MeltaRo.Manage.AdminBase
	{
		protected HtmlForm Form1;
		protected Label lbTitle;
		protected DropDownList ddlCategory;
		protected TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected Button btnSave;
		protected Button btnCancel;

		private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
		private ArticleDB articleDB = new ArticleDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(CurrentAdmin.Powers.Article);
			//在此处放置用户代码以初始化页面
			ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+ config.Path +"upload/uploadfiles";
			if (!IsPostBack)
			{
				BindCategory();

				if(Request.QueryString["ArticleID"] != null)
				{
					lbTitle.Text = "文章编辑";
					ArticleDetails detail = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					this.ddlCategory.SelectedValue = detail.ArticleCategoryID.ToString();
					this.txtName.Text = detail.Title;
					this.ftbContent.Text = detail.Content;
				}
	
			}
		}

		private void BindCategory()
		{
			ddlCategory.Items.Clear();
			System.Data.SqlClient.SqlDataReader dr = articleCategoryDB.GetArticleCategorysByType(3, false);
			// The placeholder's value "0" is what both save paths treat as no category chosen.
			ListItem item = new ListItem("请选择文章类别", "0");
			ddlCategory.Items.Add(item);
			while(dr.Read())
			{
				ListItem newItem = new ListItem(dr["CategoryName"].ToString(), dr["ArticleCategoryID"].ToString());
				ddlCategory.Items.Add(newItem);
			}
			// The reader is closed once every row has been copied into a list item.
			dr.Close();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if(this.txtName.Text == "")
			{
				Utils.ShowMsg2(this, "文章标题必须填写");
			}
			else
			{
				if(Request.QueryString["ArticleID"] == null)
				{
					if(ddlCategory.SelectedItem.Value == "0")
					{
						Utils.ShowMsg2(this, "请先选择文章类别");
						return;
					}
					// A new article gets the trimmed title and the current time as its add time.
					int id = articleDB.AddArticle(this.txtName.Text.Trim(),this.ftbContent.Text, int.Parse(ddlCategory.SelectedItem.Value), System.DateTime.Now);
					articleDB.ResetAllCategory();
					Utils.ShowMsg2(this, "添加成功!");
				}
				else
				{
					if(ddlCategory.SelectedItem.Value == "0")
					{
						Utils.ShowMsg2(this, "请先选择文章类别");
						return;
					}
					// The stored record is read again only to pass its original AddTime back, so
					// editing never changes when the article was added.
					ArticleDetails detail = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),this.txtName.Text,this.ftbContent.Text, int.Parse(ddlCategory.SelectedItem.Value), detail.AddTime);
					Utils.ShowMsg2(this, "保存成功!");
				}

			}
		}

		/// <summary>
		/// Cancel returns to the article list when editing, and reloads a blank add form when
		/// adding.
		/// </summary>
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["ArticleID"] != null)
			{
				Response.Redirect("Article.aspx");
			}
			else
			{
				Response.Redirect("ArticleAdd.aspx");
			}
		}
	}
}
