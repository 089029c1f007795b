/*
 * Adds or edits an article of type 2. Whether an ArticleID query-string value is present decides
 * between the two modes. Page_Load points the rich-text editor's image gallery at the upload
 * folder and checks the "Publication" power. On the first load in edit mode, it also fills the
 * title and content from the stored article. Saving either inserts a new article stamped with the
 * current time, or updates the existing one. Cancel returns to the list when editing, or reloads a
 * blank add form.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// PublicationAdd 的摘要说明。
	/// </summary>
	public class PublicationAdd : AdminBase
	{
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        ArticleDB articleDB=new ArticleDB();
		private void Page_Load(object sender, System.EventArgs e)
		{
            // The gallery path is joined from the VirtualDir app setting, config.Path and the
            // upload folder. It is set on every request, postbacks included, so the editor always
            // has it before rendering.
            ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            AdminDB db=new AdminDB();
            // The power is matched as a substring. On failure, Response.End stops the request
            // before the form is filled.
            if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Publication")<0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
			if(!IsPostBack)
			{
				if(Request.QueryString["ArticleID"]!=null)
				{
                    lbTitle.Text="会刊编辑";
                    // Filling happens only when the page is not a postback, so values the user has
                    // typed are not overwritten on save.
                    ArticleDetails articleDetails=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));					
                    txtName.Text=articleDetails.Title;
                    ftbContent.Text=articleDetails.Content;
				}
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
            // Only an exactly empty title is rejected here.
            if (txtName.Text == "")
                WebUtils.ShowMsg2(this, "会刊标题必须填写");
            else
            {
                if (Request.QueryString["ArticleID"] == null)
                {
                    // A new article gets type 2 and DateTime.Now as its add time.
                    articleDB.AddArticle(txtName.Text.Trim(), ftbContent.Text,2,DateTime.Now);
                    WebUtils.ShowMsg2(this, "添加成功!");                   
                }
                else
                {
                    // The stored record is read only to pass its AddTime into UpdateArticle, so
                    // editing keeps the article's original add date.
                    ArticleDetails articleDetails=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
                    articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]), txtName.Text, ftbContent.Text,2,articleDetails.AddTime);
                    WebUtils.ShowMsg2(this, "保存成功!");
                }
            }
        }
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Without an ArticleID the page is in add mode, so cancel reloads a blank add form
            // instead of going back to the list.
            if ((Request.QueryString["ArticleID"] != null))
                Response.Redirect("Publication.aspx");
            else
                Response.Redirect("PublicationAdd.aspx");
        }
    }
}
