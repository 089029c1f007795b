/*
 * Gives pages static helpers that return HTML or script as strings, read cached localized strings
 * and the session user, and send mail. `GetString` loads a per-culture resources XML file once,
 * keeps it in the ASP.NET cache for 30 minutes after last use or until the file changes, and looks
 * entries up by name. The list builders get rows from the database classes and encode every field
 * through `HtmlText` before putting it in markup. The three mail methods share one pattern: they
 * read SMTP settings from the system config, turn on authenticated sending, and set the
 * process-wide SMTP server before sending.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.Caching;
using MeltaRo.Utility;
using System.Web.SessionState;
namespace MeltaRo.WebUI
{	
	public class WebUtils
	{
		public WebUtils()
		{
		}
		public static string GetString(string name)
		{
			CultureInfo Culture =CultureInfo.CurrentCulture;
			string val="";
			// The cached value is a Hashtable holding one XmlDocument under the culture name, so
			// each culture gets its own cache entry.
			Hashtable langs=(Hashtable)HttpContext.Current.Cache.Get("Resource"+Culture.Name);
			if(langs==null)
			{
				langs=new Hashtable();
				string xmlPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings ["ShopFolder"]+ "Languages/" + Culture.Name + "/Resources.xml";//获取正确的语言文件
				if (!File.Exists (xmlPath)) 
				{
					xmlPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings ["ShopFolder"] + "Languages/zh-cn/Resources.xml";//获取默认的语言文件
				}
				XmlDocument xml=new XmlDocument();
				try
				{
					xml.Load(xmlPath);
				}
				catch
				{
					string VirtualDir=ConfigurationSettings.AppSettings["VirtualDir"] ;
					xmlPath=AppDomain.CurrentDomain.BaseDirectory+VirtualDir+"Languages/" + Culture.Name + "/Resources.xml";//获取正确的语言文件
					if (!File.Exists (xmlPath)) 
					{
						xmlPath = AppDomain.CurrentDomain.BaseDirectory + VirtualDir + "Languages/zh-cn/Resources.xml";//获取默认的语言文件
					}
					xml.Load(xmlPath);
				}
				langs.Add(Culture.Name,xml);
				// The file dependency evicts the entry when the loaded file changes, and the
				// 30-minute sliding expiration evicts it after that long without use.
				HttpContext.Current.Cache.Add("Resource"+Culture.Name,langs,new CacheDependency(xmlPath.Replace("/","\\")),System.Web.Caching.Cache.NoAbsoluteExpiration,new TimeSpan(0,30,0),System.Web.Caching.CacheItemPriority.High,null);
			}
			XmlDocument xmllang=langs[Culture.Name] as XmlDocument;
			// Entries are looked up as children of the document's second child node.
			XmlNode langNode=xmllang.ChildNodes[1];//获取语言
			foreach(XmlNode itemnode in langNode.ChildNodes)//循环取节点
			{
				if(itemnode.NodeType!=XmlNodeType.Comment)//排除注释节点
				{
					// Names are compared after lowercasing both sides, so "Login" matches "login".
					if(itemnode.Attributes["name"].Value.ToLower()==name.ToLower())//匹配字符串
					{
						string s = itemnode.InnerText;
						// Runs of CR/LF become one space, and then runs of tabs do too, so
						// "Hello\r\n\tWorld" becomes "Hello  World".
						s=Regex.Replace(s,@"[\r\n]+"," ",RegexOptions.IgnoreCase);//过滤回车
						s=Regex.Replace(s,@"[\t]+"," ",RegexOptions.IgnoreCase);
					
						val=s;
						break;
					}
				}
			}
			if(val=="")
			{
				// A missing entry and one with empty text both return the name of the lookup node
				// rather than an empty string.
				val=xmllang.ChildNodes[1].Name;//值如果为空，默认取根节点的名称
			}
			return val;
		}

		public static string GetDefaultLanguage()
		{
			ConfigDB config=new ConfigDB();
			return config.GetDefaultLanguage();
		}
		/// <summary>
		/// Returns the details of the currently logged in user
		/// </summary>
		public static MemberDetails CurrentUser
		{
			get
			{
				MemberDB member = new MemberDB();
				HttpContext context = HttpContext.Current;
				HttpSessionState session=context.Session;
				
				// The member is loaded only once per session, with the identity name parsed as the
				// integer member ID. Anonymous users get null.
				if (session["CurrentUser"]==null && context.User.Identity.Name != string.Empty)
				{
					session["CurrentUser"] = member.GetMemberDetails(int.Parse(context.User.Identity.Name));
				}
				
				return (session["CurrentUser"] as MemberDetails);
			}
		}

		/// <summary>
		/// 帮助信息，下拉菜单
		/// </summary>
		/// <param name="compart"></param>
		/// <returns></returns>
		public static string GetHelp(string compart)
		{
			string helpStr = "";
			ArticleCategoryDB ac = new ArticleCategoryDB();
			IDataReader reader = ac.GetArticleCategorysDS(4,1).Tables[0].CreateDataReader();
			while(reader.Read())
			{
				// A `NewWindow` value of "True" opens the link in a new window. Any other value
				// keeps it in the same one.
				string windowType = reader["NewWindow"].ToString()=="True"?"_blank":"_self";
				if (reader["Url"].ToString()=="")
				{
					helpStr=helpStr+"<a href='HelpList.aspx?id="+HtmlText(reader["ArticleCategoryID"].ToString())+"' target="+windowType+">"+HtmlText(reader["CategoryName"].ToString())+"</a>"+
						compart;
				}
				else
				{
					helpStr=helpStr+"<a href='"+HtmlText(reader["Url"].ToString())+"' target="+windowType+">"+HtmlText(reader["CategoryName"].ToString())+"</a>"+
						compart;
				}
			}
			reader.Close();
			try
			{
				// Every link is followed by `compart`, so the trailing one is cut off, and "A|B|"
				// with "|" becomes "A|B". With no rows the negative index throws, the exception is
				// swallowed, and "" is returned.
				if (helpStr.Remove(0,helpStr.Length-compart.Length)==compart)
				{
					helpStr=helpStr.Remove(helpStr.Length-compart.Length,compart.Length);
				}
			}
			catch{}
			return helpStr;
		}
		//获取广告
		public static ADDetails ADInfo(int adID)
		{
			ADDB database=new ADDB();
			ADDetails details=database.GetADDetails(adID );
			return details;
		}

		public static string GetAD(int adID ) 
		{
			ADDB database=new ADDB();
			ADDetails details=database.GetADDetails(adID );
			// Disabled ads return an empty string instead of their content.
			if(details.IsOpen ) 
			{
				return details.Content;
			}
			else
			{ 
				return "";
			}
		}

		/// <summary>
		///  返回新闻列表
		/// </summary>
		/// <param name="categoryID"> 类型ID </param>
		/// <param name="topNumber"> 返回新闻篇数 </param>
		/// <param name="tlen"> 新闻字符个数 </param>
		/// <param name="image"> 新闻小图片 </param>
		/// <returns></returns>
		public static string GetNews(int categoryID,int topNumber,int tlen, string image , string order ,string sort  )
		{
			string htmlNews = "<table width=100%>";
			string strOrder="";
			// The caller's column only reaches the ORDER BY text if it is a plain identifier and
			// the direction is ASC or DESC in any case. Otherwise the newest articles come first.
			// Pinned rows always sort first.
			if(order!=null && sort!=null && order!="" && sort!=""
				&& Regex.IsMatch(order,@"^[A-Za-z_][A-Za-z0-9_]*$")
				&& (sort.ToUpper()=="ASC" || sort.ToUpper()=="DESC"))
			{
				strOrder="Order By IsTop DESC,"   + order + " " + sort  ;
			}
			else
			{
				strOrder="Order By IsTop DESC,ArticleID DESC";
			}
			try
			{
				NewsDB Ndb = new NewsDB();
				//获取新闻列表
				DataTable newsTable = Ndb.SearchNews("",categoryID,topNumber,1,strOrder).Tables[0];

				for(int i =0;i<newsTable.Rows.Count;i++)
				{
					htmlNews = htmlNews + (image == "<tr><td>"?" ":"<tr><td><img src='images/"+image+"'> ") ;
					string showtitle=newsTable.Rows[i][1].ToString() ;
					// A `tlen` of 0 disables truncation. With a `tlen` of 10, a 15-character title
					// shows its first 10 characters plus "...", and the full title goes in the
					// tooltip.
					if(tlen!=0 && showtitle.Length>tlen)
					{
						showtitle =  newsTable.Rows[i][1].ToString() .Remove(tlen,newsTable.Rows[i][1].ToString() .Length-tlen)+"...";
					}
					htmlNews = htmlNews + "<a href='NewsShow.aspx?NewsID="+ HtmlText(newsTable.Rows[i][0].ToString()) +"' title='"+HtmlText(newsTable.Rows[i][1].ToString())+"'>"+HtmlText(showtitle)+"</a></td></tr>";
				}
			}
			catch
			{
			}																 
			// Exceptions while loading or rendering are swallowed, so the caller still gets a
			// closed table, empty or partial.
			htmlNews = htmlNews + "</table>";
			return htmlNews;
		}

		public static string GetNewsImage( int categoryID )
		{
			NewsDB Ndb = new NewsDB();
			// The image is looked up once for the test and again for the markup, and the article
			// ID comes from a separate call.
			if  ( Ndb.GetNewsImage ( categoryID ) != "" ) 
			{
				return "<a href='NewsShow.aspx?NewsID="+ HtmlText(Ndb.GetNewsID ( categoryID ).ToString()) +"'><img src='upload/uploadfiles/" + HtmlText(Ndb.GetNewsImage (categoryID )) + "' border=0></a>";
			}	
			
			return  "";
		}

		private static string HtmlText(string s)
		{
			// Apostrophes are also encoded because the generated attributes are quoted with single
			// quotes.
			return HttpUtility.HtmlEncode(s).Replace("'","&#39;");
		}

		public static string CloseWindow()
		{
			return "<script language=javascript>window.close();</script>";      
		}
	
		public static string Redirect(string url)
		{
			// Returns a script block that navigates the current window to `url` once written to
			// the page.
			return "<script language=javascript>this.location = \"" + url + "\";</script>";      
		}	

		public static string RedirectParent(string url)
		{
			return "<script language=javascript>parent.location = \"" + url + "\";</script>";      
		}	

		public static string ShowMsg(string msg)
		{
			return "<script language=javascript>alert(\"" + msg + "\");</script>";      
		}
		
		public static void SendEMail(string to,string subject, string body)
		{
			ConfigDB de=new ConfigDB();
			ConfigDetails con=de.GetSystemConfig ();

			System.Web.Mail.MailMessage sendmess=new System.Web.Mail.MailMessage ();
			// The display name is the subject and the address is the configured SMTP mailbox. The
			// sent subject gets the site name as a prefix, so "Shop" and "Order" give
			// "Shop-Order".
			sendmess.From="\""+subject+"\" <"+con.SmtpMailbox+">";
			sendmess.BodyFormat =System.Web.Mail.MailFormat.Html; 
			// These fields turn on SMTP authentication with the configured account and password.
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate","1");
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername",con.SmtpAccount);
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword",con.SmtpPassword);
			// This server setting is static, so it applies to every send in the process, not just
			// this message.
			System.Web.Mail.SmtpMail.SmtpServer= con.SmtpServer;
			sendmess.To=to;
			sendmess.Subject =con.SiteName +"-"+subject;
			sendmess.Body =body;
			System.Web.Mail.SmtpMail.Send(sendmess); 
		}

		public static void SendErrorEMail(string body)
		{
			ConfigDetails con=new ConfigDB().GetSystemConfig ();
			System.Web.Mail.MailMessage sendmess=new System.Web.Mail.MailMessage ();
			sendmess.From="\"MeltaRo.Net 1.0错误信息\" <shopmailer@mail.example>";
			sendmess.BodyFormat =System.Web.Mail.MailFormat.Html; 
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate","1");
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername",con.SmtpAccount);
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword",con.SmtpPassword);
			System.Web.Mail.SmtpMail.SmtpServer= con.SmtpServer;
			// Recipients are set only as Bcc, so the message has no visible To address.
			sendmess.Bcc ="developer@mail.example,support@mail.example";
			sendmess.Subject ="MeltaRo.Net 1.0错误信息";
			sendmess.Body =body;
			System.Web.Mail.SmtpMail.Send(sendmess); 
		}

		public static void SendFeedbackEMail(string to,string subject, string body)
		{
			ConfigDetails con=new ConfigDB().GetSystemConfig ();
			System.Web.Mail.MailMessage sendmess=new System.Web.Mail.MailMessage ();
			sendmess.From="\"MeltaRo.Net 1.0使用反馈信息\" <shopmailer@mail.example>";
			sendmess.BodyFormat =System.Web.Mail.MailFormat.Html; 
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate","1");
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername",con.SmtpAccount);
			sendmess.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword",con.SmtpPassword);
			System.Web.Mail.SmtpMail.SmtpServer= con.SmtpServer;
			sendmess.To =to;
			// Unlike `SendEMail`, the subject is sent as given, without the site-name prefix.
			sendmess.Subject =subject;
			sendmess.Body =body;
			System.Web.Mail.SmtpMail.Send(sendmess); 
		}
	}
}
