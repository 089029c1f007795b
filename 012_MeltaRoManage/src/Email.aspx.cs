/*
 * Edits the e-mail templates stored per numeric type through EmailDB. On the first GET, the type
 * from the query string selects the stored content shown in a rich-text editor. For types 1 to 7
 * it also sets a title and a help text listing the placeholders that template can use. Saving on
 * postback reads the same query-string type again: it inserts a template when none exists for that
 * type and otherwise updates the existing one.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	public class Email : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Label lbHelp;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The power check runs on every request, postbacks included, before any template is
			// read or saved.
			CheckPower(CurrentAdmin.Powers.Email);
			// The editor's image gallery points at the upload folder built from the VirtualDir app
			// setting, config.Path and upload/uploadfiles.
			ftbContent.ImageGalleryPath=System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			if(!IsPostBack)
			{
				string type=Request.QueryString["type"];
				MeltaRo.Utility.EmailDB bll=new MeltaRo.Utility.EmailDB();
				// int.Parse throws when type is missing or not a number, so the page must be
				// opened with ?type=N.
				MeltaRo.Utility.EmailDetails emails=bll.GetEmailDetails(int.Parse(type));
				ftbContent.Text=emails.Centent;
				// Each branch titles one template (registration, forgotten password, order, stock
				// warning, message reply, out-of-stock request, member upgrade) and lists tokens
				// such as [Name] that it may contain; types other than 1-7 set no title or help.
				if(type=="1")
				{
					lbTitle.Text="注册邮件";
					lbHelp.Text="[Name]代表用户名<br>[Password]代表密码<br>[AddTime]代表注册时间<br>[ActiveLink]代表激活帐号的链接地址";
				}
				if(type=="2")
				{
					lbTitle.Text="忘记密码";
					lbHelp.Text="[Name]代表用户名<br/>[link]代表重设密码的链接<br/>[ExpireDate]代表链接过期时间<br/>[Date]代表发送邮件的时间";
				}
				if(type=="3")
				{
					lbTitle.Text="订单邮件";
					lbHelp.Text="[OrderNumber]代表订单号<br>[Pay]代表需付款<br>[Order]代表订单内容";
				}
				if(type=="4")
				{
					lbTitle.Text="库存警告";
					lbHelp.Text="[ProductName]代表商品名称<br>[ProductID]代表商品ID<br>[Storage]代表库存量";
				}
				if(type=="5")
				{
					lbTitle.Text="留言反馈";
					lbHelp.Text="[Review]代表顾客留言<br>[Reply]代表商家回复";
				}
				if(type=="6")
				{
					lbTitle.Text="缺货登记";
					lbHelp.Text="[Name]代表用户名<br/>[ProductName]代表商品名称";
				}
				if(type=="7")
				{
					lbTitle.Text="会员升级";
					lbHelp.Text="[Name]代表用户名<br/>[Spend]代表消费总额<br/>[GroupName]代表新的会员组名称<br/>[Discount]代表新会员组折扣";
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.EmailDB bll=new MeltaRo.Utility.EmailDB();
			// The type is parsed again from the query string, which a postback to the same URL
			// still carries; a count of 0 means no stored row, so the template is added instead of
			// updated.
			if(bll.GetEmailIDCount(int.Parse(Request.QueryString["type"]))==0)
			{
				bll.AddEmail(int.Parse(Request.QueryString["type"]),ftbContent.Text);
			}
			else
			{
				bll.UpdateEmail(int.Parse(Request.QueryString["type"]),ftbContent.Text);
			}
			MeltaRo.Common.Utils.ShowMsg2(this,"保存成功");
		}

	}
}
