/*
 * Creates a new publication or edits an existing one. Whether ArticleID is in the query string
 * decides the mode in Page_Load, btnSave_Click and btnCancel_Click. Access needs the "Publication"
 * right, checked in the same way as on the list page.
 */
using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class PublicationAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		ArticleDB articleDB = new ArticleDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
      #region 编辑器图片虚拟浏览目录
      // The VirtualDir setting is joined directly to "upload/uploadfiles", so it must end with a
      // slash. For example, "/shop/" gives "/shop/upload/uploadfiles".
      ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "upload/uploadfiles";
      #endregion

      #region 判断是否具有管理此页面的权限
      AdminDB adminService = new AdminDB();
      AdminDetails mAdmin = adminService.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
            
      if (mAdmin.Power.IndexOf("Publication") < 0)
      {
        Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
        Response.Write(WebUtils.Redirect("Main.aspx"));
        Response.End();
      }
      #endregion
            
      if (!IsPostBack)
			{
        // The stored title and content are loaded only on the first request, so text typed in the
        // editor is not overwritten on postback.
        if(Request.QueryString["ArticleID"] != null)
        {
          lbTitle.Text = "会刊编辑";
          ArticleDetails mad = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
          txtName.Text = mad.Title;
          ftbContent.Text = mad.Content;
        }
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
      // Only an exactly empty title is rejected; the check does not trim.
      if(txtName.Text == "")
      {
        Response.Write(WebUtils.ShowMsg("会刊标题必须填写"));
        return;
      }

      if(Request.QueryString["ArticleID"] == null)
      { 
        // A new article is stamped with the current time and passes the same constant 2 used by
        // the list page's query.
        articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text,2,DateTime.Now);
        Response.Write(WebUtils.ShowMsg("添加成功!"));    
      }
      else
      {
        // The existing record is loaded only so that its AddTime is kept; editing never changes
        // the creation time.
        ArticleDetails mad = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));

        articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text,2,mad.AddTime);
        Response.Write(WebUtils.ShowMsg("保存成功!")); 
      }
    }

    /// <summary>
    /// In edit mode Cancel returns to the list; otherwise it reloads an empty add form.
    /// </summary>
    private void btnCancel_Click(object sender, System.EventArgs e)
    {
      if(Request.QueryString["ArticleID"] != null)
      {
        Response.Redirect("Publication.aspx");
      }
      else
      {
        Response.Redirect("PublicationAdd.aspx");
      }
    }
	}
}
