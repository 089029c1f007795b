/*
 * Edits one stored email template, chosen by the numeric type in the query string, in a rich text
 * editor. On the first request the page loads that template's text. For types 1 to 5 it also shows
 * a title and the placeholder tokens the template may use. Saving inserts the template when none
 * exists for the type and updates it otherwise.
 */
using System;
using System.App_Code;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient; 
using System.Configuration;
using System.Security.Cryptography;
using System.IO;

using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	public class Email : AdminBase
	{
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
	
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbHelp;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set on every request, postbacks included, so the editor's image gallery always
			// points at the upload folder built from the VirtualDir setting and config.Path.
			ftbContent.ImageGalleryPath=System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			AdminDB adb=new AdminDB();
			AdminDetails ad=adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			if (ad.Power.IndexOf("Email")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{
				string mtype=Request.QueryString["type"];
				EmailDB ethis=new EmailDB();
				// A missing or non-numeric type makes int.Parse throw here, before anything is
				// shown.
				EmailDetails edetails=ethis.GetEmailDetails(int.Parse(mtype));
				ftbContent.Text=edetails.Centent;
				
				// Types outside 1 to 5 still load their text but leave the title and help labels
				// as the markup defines them.
				if (mtype=="1")
				{
					lbTitle.Text="注册邮件";
					lbHelp.Text="[Name]代表用户名<br>[Password]代表密码<br>[AddTime]代表注册时间";
				}

				if (mtype=="2")
				{
					lbTitle.Text="忘记密码";
					lbHelp.Text="[Password]代表密码";
				}
				if (mtype=="3")
				{
					lbTitle.Text="订单邮件";
					lbHelp.Text="[OrderNumber]代表订单号<br>[Pay]代表需付款<br>[Order]代表订单内容";
				}
				if (mtype=="4")
				{
					lbTitle.Text="库存警告";
					lbHelp.Text="[ProductName]代表商品名称<br>[ProductID]代表商品ID<br>[Storage]代表库存量";
				}
				if (mtype=="5")
				{
					lbTitle.Text="留言反馈";
					lbHelp.Text="[Review]代表顾客留言<br>[Reply]代表商家回复";
				}

				
				
				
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			EmailDB ethis=new EmailDB();
			// Counts the existing rows for the type to choose between AddEmail and UpdateEmail, so
			// saving the same type twice updates rather than adds.
			if (ethis.GetEmailIDCount(int.Parse(Request.QueryString["type"]))==0)
				ethis.AddEmail(int.Parse(Request.QueryString["type"]),ftbContent.Text);
			else
				ethis.UpdateEmail(int.Parse(Request.QueryString["type"]),ftbContent.Text);
			WebUtils.ShowMsg2(this,"保存成功");
		}
	}
}
