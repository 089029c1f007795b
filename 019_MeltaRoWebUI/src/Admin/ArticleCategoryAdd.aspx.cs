/*
 * Serves one admin form for both creating and editing an article category; a CategoryID
 * query-string value switches it to edit mode. Page_Load first checks the current member's Power
 * string for "ArticleCategory" and ends the response for anyone without it. It then fills the
 * fields from the stored category, on the first request only. btnSave_Click adds or updates
 * through the shared ArticleCategoryDB field, chosen by the same query-string value.
 */
using System;
using System.Configuration;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ArticleCategoryAdd 的摘要说明。
	/// </summary>
	public class ArticleCategoryAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtUrl;
		protected System.Web.UI.WebControls.DropDownList ynNewWindow;
		protected System.Web.UI.WebControls.Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Label lbTitle;
        private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
	
		#region Web 窗体设计器生成的代码
		private void Page_Load(object sender, System.EventArgs e)
		{
			ftbAD.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
            AdminDB adminDb = new AdminDB();
            // This is a plain substring search, so any Power text containing "ArticleCategory"
            // passes. Response.End stops the page, so neither binding nor the click handlers run
            // for a refused user.
            if (adminDb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ArticleCategory") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();

            }
			ftbAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertTable";
			// Bind only on the first GET; on postback the controls already hold the user's edits,
			// and rebinding would overwrite them.
			if (!IsPostBack && Request.QueryString["CategoryID"]!=null)
			{
				BindDetail();
			}
		}
		private void BindDetail()
		{
			lbTitle.Text = "文章类别编辑";
			// int.Parse throws FormatException on a non-numeric CategoryID.
			int catID = int.Parse(Request.QueryString["CategoryID"]);
			ArticleCategoryDetails cat = articleCategoryDB.GetArticleCategoryDetails(catID);
			txtName.Text = cat.CategoryName;
			txtUrl.Text = cat.Url;
			ftbAD.Text = cat.CategoryAD;
			ynNewWindow.SelectedValue = cat.NewWindow?"1":"0";
		}
		protected override void OnInit(EventArgs e)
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (txtName.Text == "")
			{
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
			}
			else
			{
				if (Request.QueryString["CategoryID"]!=null)
				{
					int catID = int.Parse(Request.QueryString["CategoryID"]);
					// The stored record is read again so that Number and Sort pass through
					// unchanged, since the form has no fields for them.
					ArticleCategoryDetails cat = articleCategoryDB.GetArticleCategoryDetails(catID);
					// The Replace left-aligns images whose tag starts with height: "<IMG height=80
					// src=a.gif>" becomes "<IMG align=left height=80 src=a.gif>". Tags with a
					// different first attribute are left as they are.
					articleCategoryDB.UpdateArticleCategory(catID, txtName.Text.Trim(), 3, txtUrl.Text.Trim(), ynNewWindow.SelectedItem.Value=="1", "", ftbAD.Text.Replace("<IMG height","<IMG align=left height"), cat.Number, cat.Sort, 1);
					Response.Write(WebUtils.ShowMsg("保存成功!"));
				}
				else
				{
					articleCategoryDB.AddArticleCategory(txtName.Text.Trim(), 3, txtUrl.Text.Trim(), ynNewWindow.SelectedItem.Value=="1", "", ftbAD.Text.Replace("<IMG height","<IMG align=left height"), 0, 1);
					Response.Write(WebUtils.ShowMsg("添加成功!"));
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Edit mode returns to the category list; add mode reloads a blank add form.
			if (Request.QueryString["CategoryID"]!=null)
				Response.Redirect("ArticleCategory.aspx");
			else
				Response.Redirect("ArticleCategoryAdd.aspx");
		}
	}
}
