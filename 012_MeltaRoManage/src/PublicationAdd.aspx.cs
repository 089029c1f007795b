/*
 * Adds a new publication article, or edits an existing one when the query string carries
 * ArticleID. Page_Load checks the Subscription power and points the rich-text editor's image
 * gallery at the upload folder. On the first load of an edit it fills the title and body from
 * ArticleDB. btnSave_Click then adds or updates through the same articleDB instance.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Common;

	public class PublicationAdd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		MeltaRo.Utility.ArticleDB articleDB=new MeltaRo.Utility.ArticleDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Subscription);
			// The gallery path is VirtualDir from appSettings, then config.Path, then
			// upload/uploadfiles, and it is set on every request, postbacks included.
			ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			if(!IsPostBack)
			{
				if(Request.QueryString["ArticleID"]!=null)
				{
					lbTitle.Text="会刊编辑";
					MeltaRo.Utility.ArticleDetails articleDs=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					txtName.Text=articleDs.Title;
					ftbContent.Text=articleDs.Content;
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		///		Designer supportfunction - not to be modified by the Code Editor
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Only an exactly empty title is rejected; the add path trims it, while the update
			// path stores it as typed.
			if(txtName.Text=="")
			{
				Utils.ShowMsg2(this,"会刊标题必须填写");
				return;		
			}

			if(Request.QueryString["ArticleID"]==null)
			{			
				articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text,2,DateTime.Now);
				Utils.ShowMsg2(this,"添加成功!");
			}
			else
			{
				// The stored article is reloaded so its original AddTime is passed back unchanged;
				// both paths pass the same value 2.
				MeltaRo.Utility.ArticleDetails articleDs=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
				articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text,2,articleDs.AddTime);
				Utils.ShowMsg2(this,"保存成功!");				
			}			
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// When editing, cancel returns to the list; when adding, it reloads a blank add form.
			if(Request.QueryString["ArticleID"]!=null)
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
