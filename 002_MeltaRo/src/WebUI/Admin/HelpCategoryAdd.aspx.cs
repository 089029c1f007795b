/*
 * Creates or edits a help category (type 4) for admins whose power contains "HelpCategory". A
 * CategoryID in the query string selects edit mode. In edit mode, first load fills the name, URL
 * and new-window flag, and saving updates the record while keeping its stored Number and Sort.
 * Without a CategoryID, saving adds a category whose Number starts at 0.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
    /// HelpCategoryAdd 的摘要说明。
	/// </summary>
	public class HelpCategoryAdd :AdminBase
	{ 
		ArticleCategoryDB articleCategoryDB= new ArticleCategoryDB(); 
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;	
		protected System.Web.UI.WebControls.TextBox txtUrl; 
		protected System.Web.UI.WebControls.DropDownList ynNewWindow;	
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel; 
	 
		private void Page_Load(object sender, System.EventArgs e)
		{ 
			// 检验是否有权限
			AdminDB adminData =new AdminDB();
			AdminDetails admin=adminData.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a substring test, so any power string containing "HelpCategory" passes.
			if(admin.Power.IndexOf("HelpCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
			{ 
				// 如果包含CategoryID，则表示为编辑，否则为新加。
				if(Request.QueryString["CategoryID"]!=null)
					BindDetail(); 
			}
		} 
	
		private void BindDetail()
		{  
			lbTitle.Text="帮助类别编辑";
			int categoryID=int.Parse(Request.QueryString["CategoryID"]);
			ArticleCategoryDetails categoryInfo= articleCategoryDB.GetArticleCategoryDetails(categoryID);		 
			txtName.Text=categoryInfo.CategoryName;
			txtUrl.Text=categoryInfo.Url;
			// The drop-down holds "1" for a new window and "0" otherwise.
			ynNewWindow.SelectedValue=categoryInfo.NewWindow?"1":"0";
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{  
			// The check uses the untrimmed text, while the name that is saved is trimmed.
			if(txtName.Text=="") 
				WebUtils.ShowMsg2(this,"分类名必须填写"); 
			else
			{
				if(Request.QueryString["CategoryID"]!=null)
				{		
					int categoryID=int.Parse(Request.QueryString["CategoryID"]);
					// The stored record is read so that Number and Sort are copied over and an
					// edit leaves them unchanged.
					ArticleCategoryDetails categoryInfo=articleCategoryDB.GetArticleCategoryDetails(categoryID);
					articleCategoryDB.UpdateArticleCategory(categoryID,txtName.Text.Trim(),4,txtUrl.Text.Trim(),ynNewWindow.SelectedItem.Value=="1"?true:false,"","",categoryInfo.Number,categoryInfo.Sort,1);
				} 
				else 
				{
					// A new category starts with Number 0 and is given type 4, the type every help
					// page here queries.
					articleCategoryDB.AddArticleCategory(txtName.Text.Trim(),4,txtUrl.Text.Trim(),ynNewWindow.SelectedItem.Value=="1"?true:false,"","",0,1);
				}
				ConfigDB configDB = new ConfigDB();
				WebUtils.ShowMsg2(this,"操作成功!");
			} 
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{  
			// When editing, cancel returns to the category list; when adding, it reopens a blank
			// form.
			if(Request.QueryString["CategoryID"]!=null)
				Response.Redirect("HelpCategory.aspx"); 
			else
				Response.Redirect("HelpCategoryAdd.aspx");
		}
	}
}
