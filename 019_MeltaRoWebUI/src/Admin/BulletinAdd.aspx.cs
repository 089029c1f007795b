/*
 * Adds or edits one bulletin, stored as an article in category 1, depending on whether an
 * ArticleID query-string value is present. Page_Load checks for the "Bulletin" permission and, on
 * the first request, fills the title and content from the stored article.
 */
using System;
using System.Configuration;
using MeltaRo.Utility;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// BulletinAdd 的摘要说明。
	/// </summary>
	public class BulletinAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		private ArticleDB articleDB = new ArticleDB();
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			AdminDB aBoss = new AdminDB();
			if (aBoss.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Bulletin")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			// Binding happens only on the first request, so a postback keeps the text the user
			// typed.
			if (!IsPostBack && Request.QueryString["ArticleID"]!=null)
			{
				lbTitle.Text = "公告编辑";
				ArticleDetails a = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
				txtName.Text = a.Title;
				ftbContent.Text =a.Content; 
			}
		}

		#region Web 窗体设计器生成的代码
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
			// An empty title shows a message and saves nothing. A title of only spaces passes this
			// check, and on add it is stored trimmed.
			if (txtName.Text == "")
			{
				Response.Write(WebUtils.ShowMsg("公告标题必须填写"));
			}
			else
			{
				if (Request.QueryString["ArticleID"]==null)
				{
					// New bulletins are stamped with the current server time.
					articleDB.AddArticle(txtName.Text.Trim(), ftbContent.Text, 1, DateTime.Now);
				}
				else
				{
					// The stored article is read again so the update keeps its original AddTime
					// rather than the time of the edit.
					ArticleDetails a = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]), txtName.Text, ftbContent.Text, 1, a.AddTime);
				}
				ConfigDB cDB= new ConfigDB();
				Response.Write(WebUtils.ShowMsg("操作成功!"));
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel returns to the bulletin list in both add and edit mode.
			Response.Redirect("Bulletin.aspx");
		}
	}
}
