/*
 * Add-or-edit form for a bulletin stored through ArticleDB. With an ArticleID query value it loads
 * that article's title and content on the first load and later updates it. Without one, saving
 * adds a new article stamped with the current time. Access needs the "Bulletin" power, the same as
 * the list page.
 */
using System;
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
	/// BulletinAdd 的摘要说明。
	/// </summary>
	public class BulletinAdd :AdminBase
	{
		protected Label lbTitle;
		protected TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected Button btnSave;
		protected Button btnCancel;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// The gallery path is built from the VirtualDir app setting, then config.Path, then
			// "upload/uploadfiles", before the permission check.
			ftbContent.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			XPUtility.AdminDB adb=new XPUtility.AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Bulletin")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			// The fields are filled only when the request is not a postback, so the save postback
			// keeps the admin's edits.
			if (!IsPostBack && Request.QueryString["ArticleID"]!=null)
			{
				lbTitle.Text="公告编辑";
				XPUtility.ArticleDetails detail=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
				txtName.Text=detail.Title;
				ftbContent.Text=detail.Content;
			}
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

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Only an exactly empty title is refused.
			if(txtName.Text=="")
			{
				WebUtils.ShowMsg2(this,"公告标题必须填写");
			}
			else
			{
				if(Request.QueryString["ArticleID"]==null)				
				{
					// A new bulletin is stamped with DateTime.Now, and its title is trimmed.
					articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text,1,DateTime.Now);
				}
				else
				{
					// The stored row is read so the original AddTime is kept on update.
					XPUtility.ArticleDetails detail=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text,1,detail.AddTime);
				}
				XPUtility.ConfigDB configDB=new XPUtility.ConfigDB();
				WebUtils.ShowMsg2(this,"操作成功!");
			}
			
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{			
				// Both add and edit return to the bulletin list.
				Response.Redirect("Bulletin.aspx");
		}

		private XPUtility.ArticleDB articleDB=new XPUtility.ArticleDB();
	}
}
