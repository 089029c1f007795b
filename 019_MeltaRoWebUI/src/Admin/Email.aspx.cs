/*
 * Edits the stored e-mail templates, one per numeric type taken from the type query value. After
 * the Email right check, the first request loads the template's content into the rich-text editor.
 * For types 1 to 5 it also shows a title and the placeholder tokens that type supports. Saving
 * adds a template when none exists for the type and otherwise updates it.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Email 的摘要说明。
	/// </summary>
	public class Email : System.Web.UI.Page
	{
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Label lbHelp;
		protected System.Web.UI.WebControls.Label lbTitle;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "upload/uploadfiles";
			AdminDB db=new AdminDB();
			// This is a substring search on the Power string, the same check the other admin pages
			// here use.
			if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Email")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			if(!Page.IsPostBack)
			{
				string type=Request.QueryString["type"];

				EmailDB edb=new EmailDB();
				// type must be an integer, and the same value selects both the stored template and
				// the help text below.
				EmailDetails ed=edb.GetEmailDetails(int.Parse(type));

				ftbContent.Text=ed.Centent;

				// A type outside 1 to 5 still loads its template but leaves the title and help
				// labels untouched.
				if(type=="1")
				{
					lbTitle.Text="注册邮件";
					lbHelp.Text="[Name]代表用户名"+"<br>"+"[Password]代表密码"+"<br>"+"[AddTime]代表注册时间";
				}
				if(type=="2")
				{
					lbTitle.Text="忘记密码";
					lbHelp.Text="[Password]代表密码";
				}
				if(type=="3")
				{
					lbTitle.Text="订单邮件";
					lbHelp.Text="[OrderNumber]代表订单号"+"<br>"+"[Pay]代表需付款"+"<br>"+"[Order]代表订单内容";
				}
				if(type=="4")
				{
					lbTitle.Text="库存警告";
					lbHelp.Text="[ProductName]代表商品名称"+"<br>"+"[ProductID]代表商品ID"+"<br>"+"[Storage]代表库存量";
				}
				if(type=="5")
				{
					lbTitle.Text="留言反馈";
					lbHelp.Text="[Review]代表顾客留言"+"<br>"+"[Reply]代表商家回复";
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			EmailDB edb=new EmailDB();
			
			// 添加邮件模板
			if(edb.GetEmailIDCount(int.Parse(Request.QueryString["type"]))==0)
			{
				// This branch runs only when the count for this type is zero, meaning no template
				// exists yet. Any other count goes to the update.
				edb.AddEmail(int.Parse(Request.QueryString["type"]),ftbContent.Text);
			}
			// 修改邮件模板
			else
			{
				edb.UpdateEmail( int.Parse(Request.QueryString["type"]),ftbContent.Text);
			}

			Response.Write(WebUtils.ShowMsg("保存成功"));
		}
	}
}
