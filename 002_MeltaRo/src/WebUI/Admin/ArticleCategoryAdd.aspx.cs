/*
 * Add-or-edit form for an article category. With a CategoryID query value it loads and updates
 * that category, and without one it creates a new category. Page_Load sets the rich-text editor's
 * gallery path and toolbar and checks the "ArticleCategory" power. When editing, it fills the form
 * only on the first load. Saving always writes type 3 and a body in which "<IMG height" becomes
 * "<IMG align=left height".
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;

using XPBase = MeltaRo.Config ;
using XPDBUtility = MeltaRo.DBUtility ;
using XPMD5  = MeltaRo.DBUtility.DataConvert ; 
using XPTool  = MeltaRo.DBUtility.Tools ;
using XPUtility   = MeltaRo.Utility ;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ArticleCatetoryAdd 的摘要说明。
	/// </summary>
	public class ArticleCategoryAdd :AdminBase
	{
		protected TextBox txtName;
		protected TextBox txtUrl;
		protected DropDownList ynNewWindow;
		protected Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected Button btnCancel;
		protected Label lbTitle;
		private void Page_Load(object sender, System.EventArgs e)
		{

			// The gallery path is the VirtualDir app setting, then config.Path, then
			// "upload/uploadfiles". It is set on every request, before the permission check.
			ftbAD.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			XPUtility.AdminDB adb=new XPUtility.AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ArticleCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			ftbAD.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertTable";

			// The form is filled only when the request is not a postback, so a save postback keeps
			// the values the admin typed instead of reloading the stored ones.
			if (!IsPostBack && Request.QueryString["CategoryID"]!=null)
			{
				BindDetail();
			}
						
		}

		void BindDetail()
		{
			lbTitle.Text="文章类别编辑";
			// int.Parse throws when CategoryID is not a number.
			int categoryID=int.Parse(Request.QueryString["CategoryID"]);
			XPUtility.ArticleCategoryDetails detail=articleCategoryDB.GetArticleCategoryDetails(categoryID);
			txtName.Text=detail.CategoryName;
			txtUrl.Text=detail.Url;
			ftbAD.Text=detail.CategoryAD;
			// The dropdown values "1" and "0" stand for the NewWindow flag; btnSave_Click maps
			// them back the same way.
			ynNewWindow.SelectedValue=detail.NewWindow?"1":"0";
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
			this.btnSave.Click+=new EventHandler(btnSave_Click);
			this.btnCancel.Click+=new EventHandler(btnCancel_Click);			
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, EventArgs e)
		{
			// Only an exactly empty box is refused. A name of spaces passes this check and is
			// stored trimmed.
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
			}
			else if(Request.QueryString["CategoryID"]!=null)
			{
				int categoryID=int.Parse(Request.QueryString["CategoryID"]);
				// The stored row is read so that Number and Sort carry over unchanged into the
				// update. The Replace is case-sensitive: for example, "<IMG height=50 src=a.gif>"
				// becomes "<IMG align=left height=50 src=a.gif>", while "<img height=50>" is left
				// as it is.
				XPUtility.ArticleCategoryDetails detail=articleCategoryDB.GetArticleCategoryDetails(categoryID); 	
				articleCategoryDB.UpdateArticleCategory(categoryID,txtName.Text.Trim(),3,txtUrl.Text.Trim(),ynNewWindow.SelectedItem.Value=="1"?true:false,"",ftbAD.Text.Replace("<IMG height","<IMG align=left height"),detail.Number,detail.Sort,1);
				Response.Write(WebUtils.ShowMsg("保存成功!"));
			}
			else
			{
				// The new category gets the same type 3, the same empty string and the same image
				// rewrite as an update.
				articleCategoryDB.AddArticleCategory(txtName.Text.Trim(),3,txtUrl.Text.Trim(),ynNewWindow.SelectedItem.Value=="1"?true:false,"",ftbAD.Text.Replace("<IMG height","<IMG align=left height"),0,1);
				Response.Write(WebUtils.ShowMsg("添加成功!"));
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// In edit mode Cancel goes back to the category list. In add mode it reloads a blank
			// form.
			if(Request.QueryString["CategoryID"]!=null)
			{
				Response.Redirect("ArticleCategory.aspx");
			}
			else
			{
				Response.Redirect("ArticleCategoryAdd.aspx");
			}
		}

		private XPUtility.ArticleCategoryDB articleCategoryDB=new XPUtility.ArticleCategoryDB();
	}
}
