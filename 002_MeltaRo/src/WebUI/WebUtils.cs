/*
 * Static helpers for the storefront pages. They render HTML fragments and script snippets from
 * database rows, translate text from per-culture XML resource files, and format prices in the
 * visitor's chosen currency. They also check licensed modules, send mail, and write or delete
 * generated static pages. Per-visitor state lives in the ASP.NET session under the keys
 * "Currency", "CurrentUser" and "ikeyRandom", and the parsed language file is shared through the
 * application cache, so every method that touches them needs a live HttpContext. Several renderers
 * switch between dynamic .aspx links and static file links depending on whether the site
 * configuration's html extension is set, and static pages are produced by fetching a page with
 * GetUrl and handing the text to CreateFile or CreateFile1.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.SessionState;
using System.Globalization;
using System.Web.Mail;
using System.Xml;
using MeltaRo.Utility;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Data;
using System.Net;
using System.Drawing;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// 与网站前台显示相关的方法。
	/// </summary>
	public class WebUtils
	{		
		/// <summary>
		/// All members are static, so an instance carries no state.
		/// </summary>
		public WebUtils()
		{
			
		}

        /// <summary>
        /// Builds a 16-byte random challenge, stores it in the session under "ikeyRandom" for a
        /// later comparison, and returns it as 32 upper-case hex digits.
        /// </summary>
        public static string GetUKeyChallengeString()
        {
            string sRandom;
            int i;
            double t;
            
            byte[]b=new byte[16];
            RNGCryptoServiceProvider rng=new RNGCryptoServiceProvider();
            rng.GetBytes(b);
            sRandom="";
            for(i=0;i<16;i++)
            {
                // t lies in [0, 255/256], so t*76+47 maps each random byte into 47..122; for
                // example byte 128 gives 0.5*76+47 = 85, hex "55". Every value is at least 0x2F,
                // so each byte always yields exactly two hex digits.
                t=b[i]/256.0;
                b[i]=(byte)(t*76+47);
                sRandom=sRandom+Convert.ToString(b[i],16).ToUpper();
            }
            // Session.Add replaces any earlier challenge, so only the most recently issued string
            // is kept per session.
            HttpContext.Current.Session.Add("ikeyRandom",sRandom);
            return sRandom;
        }

		/// <summary>
		/// Looks up a localized string by name, case-insensitively, in the Resources.xml for the
		/// current culture, parsing the file once and reusing it from the application cache.
		/// </summary>
		public static string GetString(string name)
		{			
			CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;	
			string returnstring = "";
			// The cache key includes the culture name, so each culture gets its own entry; the
			// entry is a Hashtable holding one XmlDocument under that same culture name.
			Hashtable ht=(Hashtable)HttpContext.Current.Cache["Resource" + ci.Name];
			if (ht == null)
			{
				ht=new Hashtable();
				string resourceFile=System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Languages/" + ci.Name + "/Resources.xml";
				// A missing culture file falls back to the zh-cn file under the same ShopFolder.
				if (! File.Exists(resourceFile) )
					resourceFile=System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Languages/zh-cn/Resources.xml";
								 				
				XmlDocument xmlDoc = new XmlDocument();
				// With XmlResolver set to null the loader does not fetch external DTDs or entities
				// referenced by the file.
				xmlDoc.XmlResolver = null;
				try
				{
				   xmlDoc.Load(resourceFile);
				}
				catch
				{
					// If loading from the ShopFolder path throws, the same culture-then-zh-cn
					// lookup is retried under the VirtualDir setting; a failure on this second
					// load propagates to the caller.
					string VirtualDir=System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"];
					resourceFile=System.AppDomain.CurrentDomain.BaseDirectory + VirtualDir + "Languages/" + ci.Name + "/Resources.xml";
					if (! File.Exists(resourceFile) )
						resourceFile=System.AppDomain.CurrentDomain.BaseDirectory + VirtualDir + "Languages/zh-cn/Resources.xml";
					xmlDoc.Load(resourceFile);
				}				
				// The cache entry depends on resourceFile, the file actually loaded, so editing it
				// evicts the entry; it also expires after 30 minutes without access, while
				// DateTime.MaxValue means no absolute expiry. Slashes are turned into backslashes
				// for the file-system dependency.
				ht.Add(ci.Name,xmlDoc);   				
				//创建外部XML文件的CacheDependency对象
				CacheDependency fileDependency1 = new CacheDependency(resourceFile.Replace(@"/", @"\")); 
				//把通过Language语言文件创建的数据集对象以数据键加入到Cache对象中。
				//返回指定了依赖关系的Cache条目。
				HttpContext.Current.Cache.Add("Resource" + ci.Name,
						ht,
						fileDependency1,
						DateTime.MaxValue,
						new TimeSpan(0,0,30,0),
						CacheItemPriority.High,
						null);
			}

			XmlDocument doc = ht[ci.Name] as XmlDocument;
			// ChildNodes[1] expects the XML declaration as the document's first child and the root
			// element, holding one child per string, as the second.
			XmlNode root = doc.ChildNodes[1];
			foreach (XmlNode node in root.ChildNodes)
			{
				// Comment nodes are skipped; every other child is expected to carry a name
				// attribute.
				if (node.NodeType== System.Xml.XmlNodeType.Comment) continue;
                if (node.Attributes["name"].Value.ToLower() == name.ToLower()) 
				{	
					string str=node.InnerText;

					//去掉\r\n
					str=System.Text.RegularExpressions.Regex.Replace(str,@"[\r\n]+"," ",RegexOptions.IgnoreCase);
					//去掉\t
					str=System.Text.RegularExpressions.Regex.Replace(str,@"[\t]+"," ",RegexOptions.IgnoreCase);

					returnstring = str;					
					break;
				}
			}
			// With no match, or a matching entry whose text is empty, the root element's name is
			// returned, so a page shows placeholder text instead of an empty string.
			if (returnstring == "")
				returnstring = ( (XmlNode) doc.ChildNodes[1]).Name; 			
			return returnstring;
		}

        #region
        /// <summary>
        /// Delegates to ConfigDB for the configured default language.
        /// </summary>
        public static string GetDefaultLanguage()
        {            
            ConfigDB configDB = new ConfigDB();
            return configDB.GetDefaultLanguage();
            
        }
        #endregion

        /// <summary>
        /// Prices are shown when configuration enables them for everyone; otherwise only to a
        /// signed-in member, which reads CurrentUser and may load that member into the session.
        /// </summary>
        public static bool MemberShowPrice() //显示价格
        {
            ConfigDB configDB = new ConfigDB();
            if (configDB.GetMemberShowPrice() == true)
            {
                return true;
            }
            else
            {
                if (CurrentUser != null)	//会员
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        #region web.config配置文件中的BBS配置变量是否启用论坛

        /// <summary>
        /// Returns the raw BBS appSetting; the setting must exist, because ToString on a missing
        /// (null) value throws.
        /// </summary>
        public static string UseBBS()
        {
            return System.Configuration.ConfigurationSettings.AppSettings["BBS"].ToString();
        }

        #endregion

        #region 当前货币
		/// <summary>
		/// Lazily seeds the session's "Currency" entry with the database default currency ID on
		/// first read, then returns the session value as text.
		/// </summary>
		public static string Currency
		{
			get
			{
                HttpContext httpContext = HttpContext.Current;
                HttpSessionState httpSession = httpContext.Session;
              
                if (httpSession["Currency"] == null) //如果用户没有选择默认货币
                {
                    CurrencyDB currencyDB = new CurrencyDB(); //默认为数据库中设置的默认货币
                    httpSession["Currency"] = currencyDB.GetDefaultCurrencyCurrencyID();
                }
                return httpSession["Currency"].ToString(); //转换位显示的格式
			}
		}
        #endregion

        #region 按当前货币显示
        /// <summary>
        /// Converts a base price string to the selected currency and prefixes its sign. The price
        /// is multiplied by (1 + Rate): price "100" with Rate 0.5 gives 100*0.5+100 = 150, returned
        /// as the sign, a space and "150.00" under the fixed-point format.
        /// </summary>
        public static string GetCurrency(string price)
        {
            CurrencyDB currencyDB = new CurrencyDB();
            CurrencyDetails currencyDetails = new CurrencyDetails();

            // decimal.Parse uses the current culture and throws on non-numeric text.
            decimal pri = decimal.Parse(price);

                            // Reading Currency seeds the session, so this test only fails when the
                            // stored currency ID itself is an empty string.
                            if (Currency != "")
                            {
                                currencyDetails = currencyDB.GetCurrencyDetails(Int32.Parse(Currency));

                                pri = pri * currencyDetails.Rate + pri;

                                return currencyDetails.Sign + " " + string.Format("{0:f}", pri);
                            }
                            else //如果没有选择货币,取数据库默认货币
                            {
                                // Same (1 + Rate) conversion, using the database default currency
                                // instead of the session value.
                                currencyDetails = currencyDB.GetCurrencyDetails(Int32.Parse(currencyDB.GetDefaultCurrencyCurrencyID()));
                                pri = pri * currencyDetails.Rate + pri;
                                return currencyDetails.Sign + " " + string.Format("{0:f}", pri);
                            }

        }
        #endregion

        #region 显示货币类型
        /// <summary>
        /// Lists every currency as a link to Actions.aspx with action=Currency, using the reader's
        /// third column as both the curr value and the link text, each followed by spaces.
        /// </summary>
        public static string GetCurrency()
		{
            CurrencyDB currencyDB = new CurrencyDB();
            SqlDataReader myDR = currencyDB.GetCurrencies();

            string tReturn = "";
            string link1 = "" ;
            while (myDR.Read())
            {
                link1 = tReturn;
                tReturn = link1 + 
						  "<a href=Actions.aspx?action=Currency&curr=" + myDR.GetString(2) + ">"+myDR.GetString(2)+"</a>    "; 
            }		
				
			myDR.Close();

            tReturn = tReturn + "";
			return tReturn;
		}
        #endregion
		
		#region 显示转换过的当前用户详细信息
		/// <summary>
		/// Returns the signed-in member's details, loading them once per session. The authenticated
		/// identity name is parsed as the integer member ID, so it must be numeric; an anonymous
		/// visitor with nothing cached gets null.
		/// </summary>
		public static MemberDetails CurrentUser
		{
			get
			{
                MemberDB userDB = new MemberDB();
                HttpContext httpContext = HttpContext.Current;
                HttpSessionState httpSession = httpContext.Session ;

                // Once stored, the session copy is returned for the rest of the session, even if
                // the identity changes, until the "CurrentUser" entry is cleared.
                if (httpSession["CurrentUser"] == null && httpContext.User.Identity.Name != string.Empty)
				{
                    httpSession["CurrentUser"]
                        = userDB.GetMemberDetails(int.Parse(httpContext.User.Identity.Name));
				}
                return (MemberDetails)httpSession["CurrentUser"];
			}
		}
		#endregion
        
        #region 网站帮助 主程序调用
        /// <summary>
        /// Renders help category links from GetArticleCategorys(4, 1), separated by compart, with
        /// the trailing separator removed.
        /// </summary>
        public static string GetHelp(string compart)
        {
            ConfigDetails configDetails = new ConfigDetails();
            ConfigDB configDB = new ConfigDB();
            configDetails = configDB.GetSystemConfig();

            string tReturn = "";
            ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
            SqlDataReader DR = articleCategoryDB.GetArticleCategorys(4, 1);

            while (DR.Read())
            {
                // NewWindow is compared with the text "True", which is how a true bit value
                // prints; any other value opens the link in the same window.
                string linkTarget= ((DR["NewWindow"].ToString() == "True") ? "_blank" : "_self");

                // A category with its own Url links straight to it; otherwise the link goes to
                // HelpList.aspx or, when static pages are enabled, to help-<id>.<html extension>.
                if (DR["Url"].ToString() == "")
                {
                    if (configDetails.html == "") //是否启用网页静态化
                    {
                        tReturn = tReturn + 
                        "<a href='HelpList.aspx?id=" + DR["ArticleCategoryID"].ToString() +  "' target=" + linkTarget + ">" 
                        + DR["CategoryName"].ToString() +  "</a>" + compart;
                    }
                    else
                    {
                        tReturn = tReturn +
                        "<a href='help-" + DR["ArticleCategoryID"].ToString() + "." + configDetails.html + "' target=" + linkTarget + ">"
                        + DR["CategoryName"].ToString() + "</a>" + compart;
                    }
                }
                else
                {
                    tReturn = tReturn + 
                    "<a href='" + DR["Url"] + "' target=" + linkTarget  + ">" + DR["CategoryName"].ToString() + "</a>"  + compart;
                }

            }
            DR.Close();

            try
            {
                // Remove(0, Length - compart.Length) keeps only the last compart.Length
                // characters; for "A | B | " with compart " | " those are " | ", so the tail is
                // cut, leaving "A | B". When the text is shorter than the separator, the negative
                // count throws and the empty catch returns the text unchanged.
                if (tReturn.Remove(0, tReturn.Length - compart.Length) == compart)
                    tReturn = tReturn.Remove(tReturn.Length - compart.Length, compart.Length);
            }
            catch
            {
            }

            return tReturn;
        }
        #endregion
        #region 得到指定广告
		
		/// <summary>
		/// Returns an ad's details whether or not the ad is open.
		/// </summary>
		public static ADDetails ADInfo(int adID)
		{    
		   ADDB  adDB=new ADDB();
	       ADDetails  adDetails = adDB.GetADDetails( adID );
	       return adDetails;	
		 }  


        /// <summary>
        /// Returns the ad's stored content only while its IsOpen flag is set, otherwise an empty
        /// string.
        /// </summary>
        public static string GetAD(int adID)
        {
            ADDB adDB = new ADDB();
            ADDetails adDetails = adDB.GetADDetails(adID);
            if (adDetails.IsOpen == true)
            {
                return adDetails.Content;
            }
            else
            {
                return "";
            }
        }

        #endregion

        
        #region 显示53客服代码
        
        /// <summary>
        /// Reads the integer ID from the first column of the first row of GetADs(8) and returns
        /// that ad's content, or "" when there are no rows.
        /// </summary>
        public static string Get53KF()
        {
            ADDB aDB = new ADDB();
            SqlDataReader dr = aDB.GetADs(8);
            // The reader is closed in both branches, and in the first one before GetADDetails runs
            // its own lookup.
            if (dr.HasRows == true)
            {
                dr.Read();
                int id = dr.GetInt32(0);
                dr.Close();

                //根据ID 得到Html代码
                ADDetails adDetails = aDB.GetADDetails(id);

                return adDetails.Content;
            }
            else
            {
                dr.Close();
                return "";
            }
        }


        #endregion

	

        
        #region 按分类显示产品数量
        /// <summary>
        /// 按分类显示产品数量
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public static string ProductNum(string categoryID)
        {
            // Loads the whole product table of the category just to count its rows; categoryID
            // must parse as an integer.
            ProductDB productDB = new ProductDB();
            DataTable dT = productDB.GetCategoryProductsTable(int.Parse(categoryID));
            return dT.Rows.Count.ToString() ;
        }
        #endregion

        
        #region 最新 推荐 特价
        
        /// <summary>
        /// Renders up to topNumber news items of a category as table rows, optionally trimmed,
        /// highlighted and dated.
        /// </summary>
        public static  string GetNews(int categoryID, int topNumber, int tlen, string image, string order, string sort, int isshowtime)
        {
            ConfigDetails configDetails = new ConfigDetails();
            ConfigDB configDB = new ConfigDB();
            configDetails = configDB.GetSystemConfig();

            string tReturn = "<table width=100%>";
            string strTmp="";
            // The caller's order is used only when it looks like a plain or dotted column name and
            // sort is ASC or DESC, because both are concatenated into the ORDER BY text; anything
            // else falls back to newest ArticleID first. Pinned items (IsTop) always sort first.
            if (!string.IsNullOrEmpty(order) && !string.IsNullOrEmpty(sort)
                && Regex.IsMatch(order, @"^[A-Za-z_][A-Za-z0-9_\.]*$")
                && (sort.ToUpper() == "ASC" || sort.ToUpper() == "DESC"))
            {
                strTmp = "Order By IsTop DESC," + order + " " + sort;
            }
            else
            {
                strTmp = "Order By IsTop DESC,ArticleID DESC";
            }
                // Times is declared outside the loop; when isshowtime is 1 it is reassigned on
                // every row, otherwise it stays empty.
                string Times = "" ;
                try
                {
                    NewsDB newsDB = new NewsDB();
                    // Columns are read by position: 0 is the ID, 1 the title, 7 the date and 20
                    // the highlight flag.
                    DataTable dT = newsDB.SearchNews("", categoryID, topNumber, strTmp).Tables[0];

                    for (int i = 0; i < dT.Rows.Count; i++)
                    {
                        
                        if(isshowtime==1)
                        {
                            // The "d" format gives the current culture's short date, wrapped as "
                            // [ date ]".
                            Times=" [ "+DateTime.Parse(dT.Rows[i][7].ToString()).ToString("d")+" ]";
                        }
                        // Unless image equals the literal "<tr><td>", each row opens with a row, a
                        // cell and an icon from the images folder.
                        tReturn += (image == "<tr><td>") ? " " : "<tr><td><img src='images/" + image + "'> ";
                        string cnnews = dT.Rows[i][1].ToString();
                        string enstr=null ;
                        // With tlen 0 the title is used as stored, tags included, and enstr stays
                        // null, so the link's title attribute comes out empty.
                        if (tlen != 0)
                        {
                           // Tags are stripped first and the full stripped text is kept in enstr
                           // for the tooltip; then, for example, tlen 10 and a 14-character title
                           // leave the first 10 characters plus "...".
                           cnnews = Regex.Replace(cnnews, "<[^>]*?>", "");
                           enstr=cnnews;
                            if (cnnews.Length > tlen)
                                cnnews = cnnews.Remove(tlen, cnnews.Length - tlen) + "...";
                            int comment=int.Parse(dT.Rows[i][20].ToString());
                            // A flag value of 1 shows the title in bold red; int.Parse throws on
                            // an empty value, which ends the list through the catch below.
                            if (comment==1 )
                            {
                                
                                cnnews = "<font color=red><b>" + cnnews + "</b></font>";
                            }
                        }
                        if (configDetails.html == "")
                        {
                            // The dynamic link goes to NewsShow.aspx; the static branch always
                            // uses .html under articles/ rather than the configured extension.
                            tReturn = tReturn + "<a href='NewsShow.aspx?NewsID=" + dT.Rows[i][0] + "' title='" + enstr + "'>" + cnnews + Times + "</a></td></tr>";
                        }
                        else
                        {
                            tReturn = tReturn + "<a href='articles/News_" + dT.Rows[i][0] + ".html' title='" + enstr + "'>" + cnnews + Times + "</a></td></tr>";
                        }
                    }
                }
                catch
                {
                }

                // Any failure while building rows is swallowed; the rows built so far are kept and
                // the table is still closed.
                tReturn = tReturn + "</table>";

            return tReturn;
        }
        #endregion

        
        #region 显示新闻图片
        /// <summary>
        /// 显示新闻图片
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public static string GetNewsImage(int categoryID)
        {
            // Returns the category's news image wrapped in a link to its article, or "" when
            // GetNewsImage returns an empty string; GetNewsImage runs once for the test and again
            // to build the src.
            NewsDB newsDB = new NewsDB();
            
            if (newsDB.GetNewsImage(categoryID) != "" )
            {
                return "<a href='NewsShow.aspx?NewsID=" + newsDB.GetNewsID(categoryID) + "'><img src='upload/uploadfiles/" + newsDB.GetNewsImage(categoryID) + "' border=0></a>";
            }
            else
            {
                return "";
            }

        }
        #endregion
        
        #region 关闭窗口
        /// <summary>
        /// Script text to be written into a response; it closes the browser window when rendered.
        /// </summary>
        public static string CloseWindow()
        {
           return "<script language=javascript>window.close();</script>";            
        }
        #endregion 

        #region 转到指定的URL
        /// <summary>
        /// The url is placed inside a double-quoted script string as given, so it must not contain
        /// a double quote or a line break.
        /// </summary>
        public static string Redirect(string url)
        {
            return "<script language=javascript>this.location = \"" + url + "\";</script>";
        }
        #endregion 

        #region 父窗口转到指定的URL
        /// <summary>
        /// Same as Redirect, but it sets the parent frame's location.
        /// </summary>
        public static string RedirectParent(string url)
        {
            return "<script language=javascript>parent.location = \"" + url + "\";</script>";
        }
        #endregion 

        #region 生成N位随机数
        /// <summary>
        /// Builds a string of length characters taken from the digit and letter table, each picked
        /// by four cryptographically random bytes reduced by remainder to an index; a length of 0
        /// or less returns "".
        /// </summary>
        public static string Rndnum(int length)
		{
			string str= "0,1,2,3,4,5,6,7,8,9,a,b,c,d,e,f,g,h,i,g,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z";	
			string[] arr=str.Split(',');
			string temp = "";
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			byte[] buffer = new byte[4];
			for(int i = 0;i<length;i++)
			{
				rng.GetBytes(buffer);
				int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)(arr.Length - 1));
				temp += arr[index].ToString();
			}
			return temp;
		}
        #endregion
	
		#region 密码加密
		/// <summary>
		/// Hashes str with MD5 via FormsAuthentication and returns lowercase hex: code 32 gives all
		/// 32 digits, code 16 the 16 digits starting at index 8, and any other code a constant
		/// string of 32 zeros.
		/// </summary>
		public static string EncryptionString(string str, int code)
		{
			if(code == 16)
				return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile( str, "MD5" ).ToLower().Substring(8,16);
			else if(code == 32)
				return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile( str, "MD5" ).ToLower();
			else
				return "00000000000000000000000000000000";
		}


		#endregion
		#region 显示信息或提示
        /// <summary>
        /// Alert script whose message is inserted as given, so the caller must escape double quotes
        /// in msg.
        /// </summary>
        public static string ShowMsg(string msg)
        {
            return "<script language=javascript>alert(\"" + msg + "\");</script>";
        }
		#endregion
        /// <summary>
        /// 显示信息或提示
        /// </summary>
        /// <param name="page"></param>
        /// <param name="msg"></param>       
        public static void ShowMsg2(System.Web.UI.Page page, string msg)
        {            
            // Double quotes in msg are escaped so the alert string stays intact; the script is
            // registered under an empty key, and a repeat registration with the same key in one
            // request is ignored.
            page.RegisterStartupScript("", "<script type=\"text/javascript\">alert(\"" + msg.Replace("\"", "\\\"") + "\");</script>");
        }

		#region 发送新密码到E-mail地址
		/// <summary>
		/// Sends an HTML mail through the configured SMTP server with authentication, with the site
		/// name as subject prefix and a gb2312 body; delivery errors from SmtpMail.Send propagate
		/// to the caller.
		/// </summary>
		public static void SendEMail(string to, string subject, string body)
		{			
			ConfigDB configDB = new ConfigDB();
			ConfigDetails  configDetails = configDB.GetSystemConfig();
			
			MailMessage myMail = new MailMessage();
			// The sender shows the configured account name, with the configured mailbox in angle
			// brackets.
			myMail.From = "\"" + configDetails.SmtpAccount + "\" <" + configDetails.SmtpMailbox + ">";

			myMail.BodyFormat = MailFormat.Html;			
			
			// SMTP服务器需验证，用下面的代码
			myMail.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1" );			
			// The login uses the mailbox as user name with the configured password;
			// SmtpMail.SmtpServer, set below, is static and shared by all requests, so each sender
			// assigns it right before sending.
			myMail.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/sendusername", configDetails.SmtpMailbox );
			myMail.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/sendpassword", configDetails.SmtpPassword );

			
			//设置SMTP服务器			
			SmtpMail.SmtpServer = configDetails.SmtpServer;			

			//收件人			
			myMail.To=to;																	
			//邮件标题
			myMail.Subject=configDetails.SiteName + "-" + subject;
			//邮件内容
			myMail.Body = body;			
			//邮件内容编码
			myMail.BodyEncoding = Encoding.GetEncoding("gb2312");
			//发送邮件
			SmtpMail.Send(myMail);
			

		}	
		#endregion

        #region 发送错误信息到E-mail地址
        /// <summary>
        /// Sends an error report as HTML to a fixed recipient from a fixed sender with a fixed
        /// subject, using the site's SMTP credentials and UTF-8 body encoding.
        /// </summary>
        public static void SendErrorEMail(string body)
        {        
            ConfigDetails configDetails = new ConfigDB().GetSystemConfig();
            

            MailMessage myMail = new MailMessage();
            myMail.From = "\"MeltaRo.Net 1.0错误信息\" <debugger@mail.example>";

            myMail.BodyFormat = MailFormat.Html;

            

            // SMTP服务器需验证，用下面的代码
            myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
            myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", configDetails.SmtpMailbox);
            myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", configDetails.SmtpPassword);


            //设置SMTP服务器			
            SmtpMail.SmtpServer = configDetails.SmtpServer;

            //收件人			
            myMail.To = "errors@mail.example";
            //邮件标题
            myMail.Subject = "MeltaRo.7.2.Net 1.1错误信息";
            //邮件内容
            myMail.Body = body;
            //邮件内容编码
            myMail.BodyEncoding = Encoding.GetEncoding("UTF-8");
            //发送邮件
            SmtpMail.Send(myMail);


        }
        #endregion

        #region 发送网店使用反馈信息到E-mail地址
        /// <summary>
        /// Sends feedback mail to the given recipient with the subject as given and no site-name
        /// prefix, from a fixed sender, with a gb2312 body like SendEMail.
        /// </summary>
        public static void SendFeedbackEMail(string to, string subject, string body)
        {
            ConfigDetails configDetails = new ConfigDB().GetSystemConfig();

            MailMessage myMail = new MailMessage();
            myMail.From = "\"MeltaRo.Net 1.0使用反馈信息\" <feedback@mail.example>";

            myMail.BodyFormat = MailFormat.Html;

            

            // SMTP服务器需验证，用下面的代码
            myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
            myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", configDetails.SmtpMailbox);
            myMail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", configDetails.SmtpPassword);


            //设置SMTP服务器			
            SmtpMail.SmtpServer = configDetails.SmtpServer;

            //收件人			
            myMail.To = to;
            //邮件标题
            myMail.Subject = subject;
            //邮件内容
            myMail.Body = body;
            //邮件内容编码
            myMail.BodyEncoding = Encoding.GetEncoding("gb2312");
            //发送邮件
            SmtpMail.Send(myMail);


        }
        #endregion

        #region Flash 动画实现功能
        /// <summary>
        /// Joins column 1 of every flash ad row with "|": rows "A" and "B" give "A|B". With no
        /// rows, Substring(0, -1) throws and the catch returns "".
        /// </summary>
        public static string GetflashADsName()
        {
            string flashADsName = "";
            try
            {
                FlashADDB flashADDB = new FlashADDB();
                DataTable flashAD = flashADDB.SearchFlashADs().Tables[0];

                for (int i = 0; i < flashAD.Rows.Count; i++)
                {
                    flashADsName = flashADsName + flashAD.Rows[i][1].ToString() + "|";
                }

                flashADsName = flashADsName.Substring(0, flashADsName.Length - 1);
            }
            catch
            {
            }
            return flashADsName;
        }

        /// <summary>
        /// Same join over column 2, each value prefixed with Upload/flashAD/. The three joined
        /// lists are matched by position, so they line up only if each separate query returns the
        /// rows in the same order.
        /// </summary>
        public static string GetflashADsImg()
        {
            string flashADsImg = "";
            try
            {
                FlashADDB flashADDB = new FlashADDB();
                DataTable flashAD = flashADDB.SearchFlashADs().Tables[0];

                for (int i = 0; i < flashAD.Rows.Count; i++)
                {
                    flashADsImg = flashADsImg + "Upload/flashAD/" + flashAD.Rows[i][2].ToString() + "|";
                }

                flashADsImg = flashADsImg.Substring(0, flashADsImg.Length - 1);
            }
            catch
            {
            }
            return flashADsImg;
        }

        /// <summary>
        /// Same join over column 3, each ad's link.
        /// </summary>
        public static string GetflashADsLink()
        {
            string flashADsLink = "";
            try
            {
                FlashADDB flashADDB = new FlashADDB();
                DataTable flashAD = flashADDB.SearchFlashADs().Tables[0];

                for (int i = 0; i < flashAD.Rows.Count; i++)
                {
                    flashADsLink = flashADsLink + flashAD.Rows[i][3].ToString() + "|";
                }

                flashADsLink = flashADsLink.Substring(0, flashADsLink.Length - 1);
            }
            catch
            {
            }
            return flashADsLink;
        }
        #endregion

        #region Flash 广告列表
        /// <summary>
        /// Renders each flash ad as a list item holding its image at the given width and height,
        /// wrapped in a link with the given target when FlashLink is non-empty; on an error the
        /// items built so far are returned.
        /// </summary>
        public static string GetFlashADs(int width, int height,string target)
        {
            string flashADs = "";

            try
            {
                #region 直接通过广告数据集获取信息
                FlashADDB flashADDB = new FlashADDB();
                DataTable flashAD = flashADDB.SearchFlashADs().Tables[0];

                for (int i = 0; i < flashAD.Rows.Count; i++)
                {
                    if (flashAD.Rows[i]["FlashLink"].ToString() != "")
                    {
                        flashADs = flashADs + 
                        "<li><a href='" + flashAD.Rows[i]["FlashLink"].ToString() + "' target='" + target + "'><img src='Upload/flashAD/" + flashAD.Rows[i]["FlashImg"].ToString() + "' alt='' width='" + width + "' height='" + height + "' /></a></li>";
                    }
                    else
                    {
                        flashADs = flashADs + "<li><img src='Upload/flashAD/" + flashAD.Rows[i]["FlashImg"].ToString() + "' alt='' width='" + width + "' height='" + height + "' /></li>";
                    }
                }
                #endregion
            }
            catch
            {
            }

            return flashADs;
        }

        #endregion

        #region 商品品牌显示
        /// <summary>
        /// 字符添加逗号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string LeeAddSign(string str) 
        { 
            // Wrapping in commas lets IndexOf match whole list entries: "1,12" becomes ",1,12,"
            // which contains ",1,", while "12" becomes ",12," which does not.
            return  ","+str+","; 
        }
        /// <summary>
        /// 判断字符是否存在
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static bool CheckIndexOf(int i)
        {
            // True for any non-negative IndexOf result, meaning the search text was found.
            if (i < 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Splits on '^' and emits each non-empty part followed by a line break: "a^^b" gives
        /// "a&lt;br /&gt;b&lt;br /&gt;"; null or empty input gives "".
        /// </summary>
        public static string bShow(object lee)
        {
            string Str = "";
            if (lee != null && lee.ToString() != "")
            {
                string[] Arry = lee.ToString().Split('^') ;
                for (int i = 0; i < Arry.Length; i++)
                {
                    if (Arry[i] != null && Arry[i] != "")
                        Str = Str + Arry[i].ToString() + "<br />";
                }
            }
            return Str;
        }
        #endregion


        #region 模块授权
        /// <summary>
        /// 会员比较
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string Compare(string val,string url)
        {
          // Module 1 in the license enables product comparison; the checkbox carries val, with a
          // tooltip and label from GetString. Every call validates the license for url again.
          string strCompare="";
          ConfigDB  myConfig=new ConfigDB();
          LicxDetails licxDetails = myConfig.ValidateLicense(url);
          if (LeeAddSign(licxDetails.Modules).IndexOf(",1,") >= 0)
          {
              strCompare = "<input type=\"checkbox\" name=\"auction_id\" class=\"cbCompare\" value=\"" + val + "\" title=\"" + GetString("ProductCompareCheck") + "\"/>" + GetString("Compare");
          }
          return strCompare;
        }


        /// <summary>
        /// 礼品申请
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool GiftApply(string url)
        {
          bool bGift=false;
          ConfigDB  myConfig=new ConfigDB();
          LicxDetails licxDetails = myConfig.ValidateLicense(url);
          // Module 2 in the license list turns this on.
          if (LeeAddSign(licxDetails.Modules).IndexOf(",2,") >= 0)
          {
              bGift = true;
          }
          return bGift;
        }

        /// <summary>
        /// 优惠券模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool Coupon(string url)
        {
            bool bCoupon = false;
            ConfigDB myConfig = new ConfigDB();
            LicxDetails licxDetails = myConfig.ValidateLicense(url);
            // Module 3 in the license list turns this on.
            if (LeeAddSign(licxDetails.Modules).IndexOf(",3,") >= 0)
            {
                bCoupon = true;
            }
            return bCoupon;
        }

        /// <param name="url"></param>
        /// <returns></returns>
        public static bool Agent(string url)
        {
            bool bAgent = false;
            ConfigDB myConfig = new ConfigDB();
            LicxDetails licxDetails = myConfig.ValidateLicense(url);
            if (LeeAddSign(licxDetails.Modules).IndexOf(",4,") >= 0)
            {
                bAgent = true;
            }
            return true;
        }

        /// <summary>
        /// 拍卖
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool Paimai(string url)
        {
            bool bPaimai = false;
            ConfigDB myConfig = new ConfigDB();
            LicxDetails licxDetails = myConfig.ValidateLicense(url);
            // Module 6 in the license list turns this on.
            if (LeeAddSign(licxDetails.Modules).IndexOf(",6,") >= 0)
            {
                bPaimai = true;
            }
            return bPaimai;
        }

        /// <summary>
        /// 团购
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool Tuangou(string url)
        {
            bool bTuangou = false;
            ConfigDB myConfig = new ConfigDB();
            LicxDetails licxDetails = myConfig.ValidateLicense(url);
            // Module 5 in the license list turns this on.
            if (LeeAddSign(licxDetails.Modules).IndexOf(",5,") >= 0)
            {
                bTuangou = true;
            }
            return bTuangou;
        }
       #endregion


        #region 判断是否为图片类型

        public static bool IsImage(Stream postedFileStream)
        {
            bool isImageOk = false;

            try
            {
                // Image.FromStream throws when the data is not a readable image, which the catch
                // turns into false; the stream has been read afterwards, so a caller reusing it
                // must reset its position.
                Image image = Image.FromStream(postedFileStream);
                isImageOk = true;
            }
            catch
            {
                isImageOk = false;
            }

            return isImageOk;
        }

        #endregion


        #region 生成HTML静态化文件
        /// <summary>
        /// 全部分类
        /// </summary>
        /// <returns></returns>
        public static string GetAllCategories()
        {
            // Builds the category menu: for each top category a title link, then a list of its
            // subcategories, then a clearing div. Links are rooted at "/" plus ShopFolder and go
            // to List.aspx or, with static pages on, to categories/Category_<id>.<ext>.
            string allcategories = "";

            ConfigDetails configDetails = new ConfigDetails();
            ConfigDB configDB = new ConfigDB();
            configDetails = configDB.GetSystemConfig();

            CategoryDB categoryDB = new CategoryDB();
            SqlDataReader myDR = categoryDB.GetAllTopCategories();
            while (myDR.Read())
            {
                allcategories += "<div class=\"show_topitem\">";
                 allcategories += "<div class=\"show_toptitle\">";
                if (configDetails.html == "")
                {
                    allcategories += "<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx?CatID=" + myDR["CategoryID"].ToString() + "\">" + myDR["Name"] + "</a>";
                }
                else
                {
                    allcategories += "<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categories/Category_" + myDR["CategoryID"].ToString() + "." + configDetails.html + "\">" + myDR["Name"] + "</a>";
                }
                allcategories += "</div>";

                

                CategoryDB myCateagory = new CategoryDB();
                // A subcategory reader is opened for each top category while the outer reader is
                // still open, and it is closed before the next top category is read.
                SqlDataReader myDR2 = myCateagory.GetAllSubCategories(int.Parse(myDR["CategoryID"].ToString()));
                allcategories += "<div class=\"show_subitem\">";
                allcategories += "<ul>";
            while (myDR2.Read())
            {
 
                    allcategories += "<li>";
                    if (configDetails.html == "")
                    {
                        allcategories += "<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx?CatID=" + myDR2["CategoryID"].ToString() + "\">" + myDR2["Name"] + "</a>";
                    }
                    else
                    {
                        allcategories += "<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categories/Category_" + myDR2["CategoryID"].ToString() + "." + configDetails.html + "\">" + myDR2["Name"] + "</a>";
                    }
                allcategories += "</li>";

                

            }
            allcategories += "</ul>";
             allcategories += "</div>";
            allcategories += "</div>";

            

            allcategories += "<div class=\"show_clear\"></div>";
            myDR2.Close(); 
            }
            myDR.Close();

            return allcategories ;
        }

        #endregion


        #region 根据选择的货币返回该产品的售价
        /// <summary>
        /// 根据选择的货币返回该产品的售价
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public static string GetCurrencyRate(string price)
        {
            // Converts price into the session's currency via GetCurrencyRatePrice and formats it
            // with one decimal: 12.34 becomes "12.3".
            CurrencyDB currencyDB = new CurrencyDB();

            HttpContext httpContext = HttpContext.Current;
            HttpSessionState httpSession = httpContext.Session;

            if (httpSession["Currency"] == null) //如果用户没有选择货币
            {
                // Seeds the same "Currency" session key as the Currency property, but from
                // GetCurrentyID; whichever runs first decides the stored value.
                httpSession["Currency"] = currencyDB.GetCurrentyID().ToString();
            }
            string currency = httpSession["Currency"].ToString(); //返回默认的货币ID

            return string.Format("{0:F1}", currencyDB.GetCurrencyRatePrice(decimal.Parse(price), int.Parse(currency)));
           

        }
        #endregion

        #region 返回当前货币符号
        /// <summary>
        /// 返回当前货币符号
        /// </summary>
        /// <returns></returns>
         public static string GetCurrencys()
        {
            
            // Returns the sign of the session's currency, seeding the session entry the same way
            // as GetCurrencyRate.
            CurrencyDB currencyDB = new CurrencyDB();
            HttpContext httpContext = HttpContext.Current;
            HttpSessionState httpSession = httpContext.Session;

            if (httpSession["Currency"] == null) //如果用户没有选择货币
            {
                httpSession["Currency"] = currencyDB.GetCurrentyID().ToString();
            }
            string currency = httpSession["Currency"].ToString();  //返回默认的货币ID
            return currencyDB.GetDefaultCurrencySign(int.Parse(currency));
        }
        #endregion

         #region 获取某url 跟踪获取的方法
         /// <summary>
         /// Downloads url and returns its body as text, decoded with the current response's
         /// charset; any failure returns "", which CreateHtml takes as nothing to write.
         /// </summary>
         public static string GetUrl(string url)
         {
             string doc = url;
             string strcoding = HttpContext.Current.Response.Charset;
             StreamReader sr = null;
             
             try
             {
                 // WebRequest.Create picks the handler from the url scheme; connection and HTTP
                 // errors surface as exceptions caught below.
                 WebRequest wr = WebRequest.Create(url);
                 Stream s = wr.GetResponse().GetResponseStream();

                 // For the exact string "utf-8", byte order mark detection is turned off; other
                 // charsets use the constructor that detects a BOM and prefers it over the given
                 // encoding.
                 if (strcoding == "utf-8")
                 {
                     sr = new StreamReader(s, System.Text.Encoding.GetEncoding(strcoding), false);
                 }
                 else
                 {
                     sr = new StreamReader(s, System.Text.Encoding.GetEncoding(strcoding));
                 }

                 string all = sr.ReadToEnd();

                 s.Flush();
                 s.Close();
                 sr.Close();
               
                 return all;
                 
             }
             catch 
             {
                 return "";
             }
         }
         #endregion

        #region 通过方法显示网页
         /// <param name="url">外部输入页面带ID参数</param>
         /// <param name="filename">要保存的目标文件名称</param>
         /// <param name="folder">要保存的目标文件夹名称</param>
         public static void CreateHtml(string url, string filename, string folder)
         {
             // Empty content means the fetch failed or the page was empty, so no file is written.
             string content=GetUrl(url);            
             if (content == "") return;
             // The filename gets ".html", and the folder is resolved from "../" relative to the
             // current request.
             CreateFile(content, filename + ".html", folder);
         }
         #endregion

         #region 通过方法显示网页
         public static void CreateHtml1(string url, string filename, string folder)
         {
             // Same as CreateHtml, but the folder is resolved from the site root.
             string content = GetUrl(url);
             if (content == "") return;
             CreateFile1(content, filename + ".html", folder);
         }
         #endregion

         #region 写入html文件
         /// <summary>
         /// Writes content to the folder plus page, overwriting any existing file; when the folder
         /// does not exist nothing is written and no error is raised. page is appended to the
         /// mapped folder path with no separator added.
         /// </summary>
         public static void CreateFile(string content, string page, string folder)
         {
             string strcoding = HttpContext.Current.Response.Charset;
             StreamWriter sw = null;

             if (Directory.Exists(HttpContext.Current.Server.MapPath("../" + folder)))
             {
                 // For "utf-8" the writer uses the default StreamWriter encoding, UTF-8 without a
                 // BOM; otherwise the response charset name picks the encoding.
                 if (strcoding == "utf-8")
                 {
                     //创建采用 UTF-8 编码方式并且在成功打开文件后将终止符将附加到文件末尾的 StreamWriter 类。
                     sw = new StreamWriter(HttpContext.Current.Server.MapPath("../" + folder) + page, false);
                 }             

                 if (sw == null)
                 {
                   // Encoding.GetEncoding throws for a charset name it does not know, so no file
                   // is created then.
                   sw = new StreamWriter(HttpContext.Current.Server.MapPath("../" + folder) + page, false, System.Text.Encoding.GetEncoding(strcoding));
                 }
                 sw.Write(content);
                 sw.Flush();
                 sw.Close();

                     

             }
             
       
        }
        #endregion

        #region 写入html文件
        /// <summary>
        /// Same as CreateFile, with the folder mapped from "/" instead of "../".
        /// </summary>
        public static void CreateFile1(string content, string page, string folder)
        {
            string strcoding = HttpContext.Current.Response.Charset;
            StreamWriter sw = null;

            if (Directory.Exists(HttpContext.Current.Server.MapPath("/" + folder)))
            {
                if (strcoding == "utf-8")
                {
                    //创建采用 UTF-8 编码方式并且在成功打开文件后将终止符将附加到文件末尾的 StreamWriter 类。
                    sw = new StreamWriter(HttpContext.Current.Server.MapPath("/" + folder) + page, false);
                }

                if (sw == null)
                {
                    sw = new StreamWriter(HttpContext.Current.Server.MapPath("/" + folder) + page, false, System.Text.Encoding.GetEncoding(strcoding));
                }
                sw.Write(content);
                sw.Flush();
                sw.Close();



            }


        }
        #endregion

        #region 删除指定文件
        public static void DeleteFile(string page, string folder)
        {
            // Deletes the folder plus page plus ".html" under "../" if it exists; a missing file
            // is ignored.
            if (File.Exists(HttpContext.Current.Server.MapPath("../" + folder) + page + ".html"))
            {
                File.Delete(HttpContext.Current.Server.MapPath("../" + folder) + page + ".html");
            }
        }
        #endregion
       

        #region 递归删除文件夹目录及文件
        /// <summary>
        /// Deletes dir depth-first: files directly, subdirectories by recursion, then the emptied
        /// directory itself; a missing dir is ignored.
        /// </summary>
        public static void DeleteFolder(string dir)
        {


            if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
            {
                foreach (string d in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(d))
                    {
                        File.Delete(d); //删除指定文件
                    }
                    else
                    {
                        DeleteFolder(d);  //递归删除文件
                    }
                }
                Directory.Delete(dir);
            }

        }
        #endregion

        #region 下载文件
         /// <summary>
        /// 下载rar文件
        /// </summary>
        /// <param name="path">服务器上的路径</param>
        /// <param name="s_fileName">文件名称</param>
        public static void DownLoad(string path, string s_fileName)
        {
            // Sends a file under path as a download attachment, then ends the request.
            HttpContext HttpContext_current = HttpContext.Current;
            HttpContext_current.Response.ContentType = "application/ms-download";
            FileInfo fileinfo = new FileInfo(HttpContext_current.Server.MapPath(path) + s_fileName);
            HttpContext_current.Response.Clear();
            HttpContext_current.Response.AddHeader("Content-Type", "application/octet-stream"); 
            HttpContext_current.Response.Charset = "utf-8";//设置字符集格式
            
            // The file name is URL-encoded as UTF-8 so non-ASCII names survive in the header.
            HttpContext_current.Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileinfo.Name, Encoding.UTF8));

            // Content-Length comes from the file's size on disk.
            HttpContext_current.Response.AddHeader("Content-Length", fileinfo.Length.ToString());
            HttpContext_current.Response.WriteFile(fileinfo.FullName);

            HttpContext_current.Response.Flush();
            HttpContext_current.Response.Clear();
            // Response.End stops the request by throwing ThreadAbortException, so code after a
            // DownLoad call does not run.
            HttpContext_current.Response.End();
        }
        #endregion


        #region 网站过滤非法字符串替换；
        /// <summary>
        /// 方法解释：str传入要检测的参数;
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns> 
        public static bool filter(string str)
        {
            // Returns false when str contains any listed word with a space directly before or
            // after it, compared in lower case: "a or b" fails on " or", while "selection" passes
            // because no space touches "select". Blank input returns true.
            string[] fliter_words;
            string words = ";|and|1=1|exec|insert|select|delete|update|like|count|chr|mid|master|or|truncate|char|declare|join|@";
            fliter_words = words.Split('|');
            if (str.Trim() != "")
            {
                foreach (string s in fliter_words)
                {
                    if (str.ToLower().IndexOf(s + " ") > -1 || str.ToLower().IndexOf(" " + s) > -1) //含有非法内容，返回false
                    {
                        return false;
                    }
                }
            }
            return true; //否则，返回true;
        }
        #endregion


        #region 取得主机名
        /// <summary>
        /// 取得站点网址开始的一部分（无参数）
        /// </summary>
        /// <returns></returns>
        public static string GetHost()
        {
            return "http://" + HttpContext.Current.Request.Url.Host + (HttpContext.Current.Request.Url.Port == 80 ? "" : ":" + HttpContext.Current.Request.Url.Port) + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
        }
        #endregion

        #region 定义文本字符串截取
        /// <summary>
        /// 定义截取字符串的方法;
        /// </summary>
        /// <param name="text">要截取的字符串名称</param>
        /// <param name="len">要截取的长度</param>
        /// <param name="stext">要截取添加的字符</param>
        /// <returns></returns>
        public static string SplitText(string text,int len,string stext)
        {
            string strText=text;
            // Text is cut to len characters and stext appended only when it is longer: ("abcdef",
            // 3, "..") gives "abc.."; shorter or equal text comes back unchanged.
            if (text.Length > len)
            {
                strText=text.Substring(0,len) + stext;
            }
            return strText;
        }
        #endregion

	}
}
