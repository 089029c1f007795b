/*
 * Handles application-wide request events. Each request gets a language from a per-host cookie
 * named SERVER_NAME plus "Resource". That cookie sets the thread culture, picks a StrConvFilter
 * for Chinese variants, and keys output-cache copies through GetVaryByCustomString. Sessions log
 * in automatically from a per-host login cookie, and authenticated requests get roles from the
 * forms ticket. EndRequest appends license notices from a cached check, and unhandled errors are
 * mailed as an HTML report.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Security.Principal;
using System.Web.Mail;
using System.Text;
using System.Globalization;
using System.Threading;

namespace WebUI {
	///<summary>
	///Global 的摘要说明。
	///</summary>
	public class Global : System.Web.HttpApplication
	{
		private System.ComponentModel.IContainer components = null;
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();

		public Global()
		{
			InitializeComponent();
		}

		protected void Application_Start(object sender, System.EventArgs e)
		{
		}
 
		protected void Session_Start(object sender, System.EventArgs e)
		{
            //自动登录
            string cookie_key = Request.ServerVariables["SERVER_NAME"];
            // A cookie named after the host plus "Login" feeds its account and pass values to
            // MemberLoginDecrypt, and that id's details become Session["CurrentUser"]. A cookie
            // that lacks either value throws at ToString.
            if (Request.Cookies[cookie_key+"Login"] != null)
            {
                string account = Request.Cookies[cookie_key+"Login"].Values["account"].ToString();
                string pass = Request.Cookies[cookie_key+"Login"].Values["pass"].ToString();
                MeltaRo.Utility.MemberDB myMember = new MeltaRo.Utility.MemberDB();
                int memberId=myMember.MemberLoginDecrypt(account,pass);
                Session["CurrentUser"] = myMember.GetMemberDetails(memberId);

            }
		}


		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
			//Defines the language used
			string cookie_key = Request.ServerVariables["SERVER_NAME"] + "Resource";
			// This runs only when the cookie is absent: the value comes from config.Language, or
			// "zh-cn" when loading configuration throws.
			if(Request.Cookies[cookie_key]==null)
			{
				try
				{
					MeltaRo.Utility.ConfigDB myConfig=new MeltaRo.Utility.ConfigDB();
					config=myConfig.GetSystemConfig();
					Response.Cookies[cookie_key].Value=config.Language;
				}
				catch
				{
					Response.Cookies[cookie_key].Value="zh-cn";
				}
				// Mono does not copy a cookie set on the response into Request.Cookies (ASP.NET does); the lines below read it there.
				Request.Cookies.Set(Response.Cookies[cookie_key]);
			}
			try
			{
				// An invalid culture name throws, and the empty catch leaves the thread's culture
				// as it was. The filter switch below still runs.
				System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(Request.Cookies[cookie_key].Value); 
				System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			}
			catch
			{
			}
			//---------------------

			//Filters the stream
			switch(Request.Cookies[cookie_key].Value.ToLower())
			{
				// ToLower makes the matching case-insensitive: zh-cn and zh-sg pass true, zh-tw
				// and zh-hk pass false, and other languages get no filter.
				case "zh-cn": LanguageTranslate(sender,true);break;
				case "zh-sg":LanguageTranslate(sender,true);break;
				case "zh-tw":LanguageTranslate(sender,false);break;
				case "zh-hk":LanguageTranslate(sender,false);break;
				default:	break;       
			}
			//--------------
		}

		private void LanguageTranslate(Object sender,bool isGB)
		{
			HttpApplication application;
			application=(HttpApplication) sender;
			HttpContext app=application.Context;
			// The new filter wraps the current one, so any earlier filters stay in the chain.
			app.Response.Filter=new StrConvFilter(app.Response.Filter,isGB);
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{
			try
			{
					MeltaRo.Utility.ConfigDB xpConfig=new MeltaRo.Utility.ConfigDB();
					//产品授权信息
					MeltaRo.Utility.LicxDetails licxxp=(MeltaRo.Utility.LicxDetails)System.Web.HttpContext.Current.Cache["Licenses"];
					// The license result is cached under "Licenses" with a one-day sliding
					// expiration, so ValidateLicense runs only when that entry is missing.
					if(licxxp==null)
					{
						licxxp=MeltaRo.Utility.ConfigDB.ValidateLicense(Request.Url.ToString());
						System.Web.HttpContext.Current.Cache.Add("Licenses",licxxp,null,DateTime.MaxValue,new TimeSpan(1,0,0,0),System.Web.Caching.CacheItemPriority.High,null);

					}
					if(licxxp.Licensed==false)
					{
						if(Request.QueryString["NoCopyright"]==null&&Request.QueryString["ajax"]==null)
						{
							Response.Write("<div align=center>"+MeltaRo.Utility.ConfigDB.GetCopyright()+"</div>");
							Response.Write("<script language=javascript>document.title=document.title+'--Power By MeltaRo';</script>");
						}
					}
					else if(DateTime.Now>DateTime.Parse(licxxp.ExpireDate))
					{
						if(Request.QueryString["NoCopyright"]==null&&Request.QueryString["ajax"]==null)
						{
							Response.Write("<div align=center>您的注册码已过期，请联系"+MeltaRo.Utility.ConfigDB.GetCopyright()+"</div>");
							Response.Write("<script language=javascript>document.title=document.title+'--Power By MeltaRo';</script>");
						}
					}
			}
			catch{}
		}

		protected void Application_AuthenticateRequest(object sender, EventArgs e)
		{
			HttpApplication app = (HttpApplication)sender;
			HttpContext context = app.Context;
			// The ticket's UserData is split on commas into roles, so "admin,editor" gives two
			// roles and an empty string gives one empty role name. The cast assumes forms
			// authentication.
			if (context.Request.IsAuthenticated)
			{
				FormsIdentity ident = (FormsIdentity)context.User.Identity;

				FormsAuthenticationTicket authTicket = ident.Ticket;
				string userData = authTicket.UserData;
				string[] roles ={};
				roles=userData.Split(',');
				context.User = new GenericPrincipal(ident,roles);
			}
		}

		protected void Application_Error(object sender, System.EventArgs e)
		{           
			try
			{
				//获取错误信息
				string message = "访问者IP："+Request.ServerVariables["REMOTE_ADDR"] +"<br>";
				message = message + "出错时间：" + System.DateTime.Now.ToString() + "<br>";
				message = message + "出错页面：" + Request.Url.AbsolutePath + "<br>";
				// If the last error has no InnerException, this line throws and the empty catch
				// absorbs it, so no mail is sent.
				message = message + "错误信息：" + Server.GetLastError().InnerException.Message.ToString() + "<br>";
				message = message + "出错关键："+ Server.GetLastError().TargetSite+ "<br><br>";
				message = message + "详细信息：<br>"+ Server.GetLastError().ToString().Replace("\r","<br/>")+"<br>";

				//将错误信息发送到指定的E-mail
				MailMessage myMail=new MailMessage();
				myMail.From="\"MeltaRo.Enterprise.Net 3.5 错误信息\" <error-sender@vendor.example>";
				myMail.BodyFormat=MailFormat.Html;
				myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
				myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", "error-sender@vendor.example");
				myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", "YOUR_SMTP_PASSWORD");
				SmtpMail.SmtpServer="smtp.163.com";
				myMail.To="error-inbox@vendor.example";
				myMail.Subject=Request.Url+" 错误信息";
				myMail.Body=message;
				myMail.BodyEncoding=System.Text.Encoding.GetEncoding("utf-8");
				SmtpMail.Send(myMail);
			}
			catch{}
		}



		/// <summary>
		/// Returns false when text starts with "ISAPIWo" or "System", ignoring case. Text shorter
		/// than a prefix never matches it.
		/// </summary>
		bool IncludeInList(string text) 
		{

			if(string.Compare(text, 0,"ISAPIWo",0,7, true)==0)
				return false;

			if(string.Compare(text, 0,"System",0,6, true)==0)
				return false;
			return true;
		}

		protected void Session_End(object sender, System.EventArgs e)
		{

		}

		protected void Application_End(object sender, System.EventArgs e)
		{
    
		}

		public override string GetVaryByCustomString(HttpContext context, string arg) 
		{

			string cookie_key = Request.ServerVariables["SERVER_NAME"] + "Resource";
			// Only the per-host Resource cookie argument is handled here: the cookie's value, such
			// as zh-cn, keys the cached copy. A missing cookie or any other argument goes to the
			// base method.
			if (arg.Trim() == cookie_key) 
			{

				 // Gets the resource using the Cookie values
				HttpCookie ck = context.Request.Cookies[cookie_key];
				if (ck != null)
				{
					return ck.Value;
				}
			       
			}
			return base.GetVaryByCustomString(context, arg);
		}
    

		#region Web Form 设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
