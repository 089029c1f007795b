/*
 * Adds or edits an article category of type 3, with a name, link, new-window flag and rich-text
 * ad. CategoryID in the query string selects edit mode. In that mode the first load fills the form
 * from the stored category, and saving updates it while keeping the stored Number and Sort.
 * Without CategoryID, saving creates a new category. The editor's gallery path and toolbar are set
 * on every request, not only on first load.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// ArticleCategoryAdd 的摘要说明。
	/// </summary>
	public class ArticleCategoryAdd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtUrl;
		protected System.Web.UI.WebControls.DropDownList ynNewWindow;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
        private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(base.CurrentAdmin.Powers.ArticleCategory);
			
			ftbAD.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			ftbAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertTable";
			if (!IsPostBack)
			{
				if(Request.QueryString["CategoryID"]!=null)
					this.BindDetail();
			}
		}
		private void BindDetail()
		{
			lbTitle.Text="文章类别编辑";
			// A non-numeric CategoryID makes int.Parse throw.
			int CategoryId=int.Parse(Request.QueryString["CategoryID"]);
			ArticleCategoryDetails CategoryDetail=articleCategoryDB.GetArticleCategoryDetails(CategoryId);
			txtName.Text=CategoryDetail.CategoryName;
			txtUrl.Text=CategoryDetail.Url;
			ftbAD.Text=CategoryDetail.CategoryAD;
			// The bool maps onto the drop-down values "1" and "0".
			this.ynNewWindow.SelectedValue =CategoryDetail.NewWindow?"1":"0";
		}

        
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
        }

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
        {
        }


		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// The name is checked before trimming.
			if(txtName.Text=="")
			{
				Utils.ShowMsg2(this,"分类名必须填写");
				return;
			}
			else if(Request.QueryString["CategoryID"]!=null)
			{
				int CategoryId=int.Parse(Request.QueryString["CategoryID"]);
				// The current record is loaded so its Number and Sort are written back unchanged.
				ArticleCategoryDetails CategoryDetail=this.articleCategoryDB.GetArticleCategoryDetails(CategoryId);
				// The case-sensitive Replace left-aligns images whose tag starts exactly with
				// "<IMG height": "<IMG height=50 src=a.gif>" becomes "<IMG align=left height=50
				// src=a.gif>".
				this.articleCategoryDB.UpdateArticleCategory(CategoryId,txtName.Text.Trim(),3,txtUrl.Text.Trim(),ynNewWindow.SelectedItem.Value=="1"?true:false,"",ftbAD.Text.Replace("<IMG height","<IMG align=left height"),CategoryDetail.Number,CategoryDetail.Sort,1);
				Utils.ShowMsg2(this,"保存成功!");
			}
			else
			{
				this.articleCategoryDB.AddArticleCategory(txtName.Text.Trim(),3,txtUrl.Text.Trim(),ynNewWindow.SelectedItem.Value=="1"?true:false,"",ftbAD.Text.Replace("<IMG height","<IMG align=left height"),0,1);
				Utils.ShowMsg2(this,"添加成功!");
			}
		}

		/// <summary>
		/// In edit mode this returns to the category list; in add mode it reloads a blank add page.
		/// </summary>
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			if (Request.QueryString["CategoryID"]!=null)
			{
				Response.Redirect("ArticleCategory.aspx");
			}
			else
			{
				Response.Redirect("ArticleCategoryAdd.aspx");
			}
		}
	}
}
