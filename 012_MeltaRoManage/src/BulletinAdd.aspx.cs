/*
 * Adds or edits a bulletin article. Page_Load fills the form from the stored record when an
 * ArticleID query value is present, and btnSave_Click either adds a new article or updates that
 * same record. The presence of ArticleID in the query string is the only thing that selects edit
 * mode, both on first load and on save.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using FreeTextBoxControls;
using MeltaRo.Utility;
using MeltaRo.Common;


namespace MeltaRo.Manage
{
	public partial class BulletinAdd : AdminBase
	{
		ArticleDB articleDB = new ArticleDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			/* 检查是否有权限 */
			CheckPower(CurrentAdmin.Powers.Bulletin);
			// This runs on every request, postbacks included, so the editor's image gallery always
			// points at the upload folder under the configured virtual directory and site path.
			ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings[ "VirtualDir"] + config.Path + "upload/uploadfiles";

			if(!IsPostBack)
			{
				if(Request.QueryString["ArticleID"]!=null)
				{
					lbTitle.Text = "公告编辑" ;
					// int.Parse throws if ArticleID is not a number.
					ArticleDetails articleDetails = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"])) ;
					txtName.Text = articleDetails.Title ;
					ftbContent.Text  = articleDetails.Content ;
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtName.Text =="")
				Utils.ShowMsg2(this, "公告标题必须填写");
			else
			{
				int articleId = -1;
				if(Request.QueryString["ArticleID"] == null)
				{
					articleId = articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text,1,DateTime.Now);
					if(articleId !=-1)
					{
						SetMetaRefresh("添加公告成功!","Bulletin.aspx");
					}
					else
					{
						SetMetaRefresh("添加失败成功!","BulletinAdd.aspx");
					}
				}
				else
				{
					ArticleDetails articleDetails = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					// The stored AddTime is read back first and passed unchanged, so editing keeps
					// the original add time.
					articleId = articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text,1,articleDetails.AddTime);
				}
				if(articleId !=-1)
				{
					SetMetaRefresh("修改公告成功!","Bulletin.aspx");
				}
				else
				{
					SetMetaRefresh("修改失败!","Bulletin.aspx");
				}
			}
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Bulletin.aspx");
		}
	}
}
