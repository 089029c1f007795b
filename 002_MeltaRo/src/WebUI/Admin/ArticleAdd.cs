/*
 * Admin page that either adds an article or edits the one given by the ArticleID query string. It
 * runs the same "|Article|" power check as the list page. When ArticleID is missing, save inserts
 * the title, content and category with the current time and then calls ResetAllCategory. When
 * ArticleID is present, the first load fills the form from the stored article, and save reloads
 * that article so it can keep its AddTime while updating the other fields.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ArticleAdd 的摘要说明。
	/// </summary>
	public class ArticleAdd : AdminBase
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Button btnCancel;
		MeltaRo.Utility.ArticleCategoryDB articleCategoryDB=new MeltaRo.Utility.ArticleCategoryDB();
		MeltaRo.Utility.ArticleDB articleDB=new MeltaRo.Utility.ArticleDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// This runs on every request, postbacks included. It builds the editor's image folder
			// from the VirtualDir app setting, config.Path and "upload/uploadfiles".
			ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path +"upload/uploadfiles";

			MeltaRo.Utility.AdminDB adminDB=new MeltaRo.Utility.AdminDB();
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("|Article|")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(!IsPostBack)
			{
				// The category list has to be filled before SelectedValue is set below, so the
				// stored category exists as an item.
				BindCategory();
				if(Request.QueryString["ArticleID"]!=null)
				{
					lbTitle.Text="文章编辑";
					// int.Parse throws if ArticleID is not numeric.
					MeltaRo.Utility.ArticleDetails ad=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					ddlCategory.SelectedValue=ad.ArticleCategoryID.ToString();
					txtName.Text=ad.Title;
					ftbContent.Text=ad.Content;
				}
			}
		}

		private void BindCategory()
		{
			ddlCategory.Items.Clear();
			System.Data.SqlClient.SqlDataReader dr=articleCategoryDB.GetArticleCategorysByType(3);
			ListItem li=new ListItem("请选择文章类别","0");
			ddlCategory.Items.Add(li);
			while(dr.Read())
			{
				li=new ListItem(dr["CategoryName"].ToString(),dr["ArticleCategoryID"].ToString());
				ddlCategory.Items.Add(li);
			}
			dr.Close();
		}
		
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{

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
			// The empty check uses the untrimmed text. The add path stores the trimmed title,
			// while the update path stores it as typed.
			if(txtName.Text=="")
				Response.Write(WebUtils.ShowMsg("文章标题必须填写"));
			else if(Request.QueryString["ArticleID"]==null)
			{
				// "0" is the value of the placeholder item added in BindCategory.
				if(ddlCategory.SelectedItem.Value=="0")
					Response.Write(WebUtils.ShowMsg("请先选择文章类别"));
				else
				{
					int i=articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),System.DateTime.Now);
					// Called after each add, as the list page does after each delete.
					articleDB.ResetAllCategory();
					Response.Write(WebUtils.ShowMsg("添加成功!"));
				}
			}
			else
			{
				if(ddlCategory.SelectedItem.Value=="0")
					Response.Write(WebUtils.ShowMsg("请先选择文章类别"));
				else
				{
					// The existing article is read only for its AddTime, so an edit keeps the
					// original add time.
					MeltaRo.Utility.ArticleDetails ad=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),ad.AddTime);
					Response.Write(WebUtils.ShowMsg("保存成功!"));
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// When editing, cancel returns to the list. When adding, it reloads an empty add page.
			if(Request.QueryString["ArticleID"]!=null)
				Response.Redirect("Article.aspx");
			else
				Response.Redirect("ArticleAdd.aspx");
		}
	}
}
