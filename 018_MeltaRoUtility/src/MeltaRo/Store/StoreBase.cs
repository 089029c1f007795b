/*
 * Provides a base page for storefront pages, plus a small data layer for the Spec table. StoreBase
 * loads the site configuration into the config field during OnPreInit, and most helpers read that
 * field afterwards, so they depend on that event having run. Its helpers look up localized strings
 * from a per-culture XML file kept in the ASP.NET cache. They also keep the selected currency and
 * logged-in member in session, check licensed modules against a URL, and build HTML fragments as
 * strings. Text placed inside generated script goes through EncodeAttribute and
 * EncodeScriptString, and SpecDB keeps at most one spec marked main.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Collections;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Xml;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;using System.Web.Mail;
namespace MeltaRo.Store
{
	/// <summary>
	/// StoreBase 前台公共用户处理类，包括常用函数等
	/// </summary>
	public class StoreBase:System.Web.UI.Page
	{
		/// <summary>
		/// Starts as an empty ConfigDetails; initconfig replaces it with the stored system
		/// configuration on every request during OnPreInit.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();
		public static string ShopFolder = System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
		public static string webSite="http://"+HttpContext.Current.Request.Url.Host+(HttpContext.Current.Request.Url.Port==80?"":":"+HttpContext.Current.Request.Url.Port)+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
		private void initconfig()
		{
			ConfigDB cache=new ConfigDB();
				config=cache.GetSystemConfig();
		}
		/// <summary>
		/// Loading config before base.OnPreInit means the configuration is already in place when
		/// derived pages handle PreInit or any later event.
		/// </summary>
		protected override void OnPreInit(EventArgs e)
		{
			initconfig();
			base.OnPreInit (e);
		}
		/// <summary>
		/// 验证License是否有效,检查授权站点的合法性
		/// </summary>
		/// <returns></returns>
		protected bool IsLicensed()
		{
			// The license check is keyed on the full current URL, path and query included.
			LicxDetails LicxDetails = ConfigDB.ValidateLicense(Request.Url.ToString());
			if (LicxDetails.Licensed)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#region 多语言函数和语言
		/// <summary>
		/// Looks up a localized string whose name attribute matches case-insensitively in the
		/// current culture's Resources.xml, with line breaks and tabs collapsed to spaces.
		/// </summary>
		public string GetResourceString(string name)
		{
			System.Globalization.CultureInfo currentCI = System.Globalization.CultureInfo.CurrentCulture;
			string result = "";
			// The parsed document is cached per culture under "Resource" plus the culture name,
			// wrapped in a Hashtable keyed by that name, so each culture's file is loaded once
			// until the entry expires.
			Hashtable ht = (Hashtable)HttpContext.Current.Cache["Resource"+currentCI.Name];
			if(ht==null)
			{
				ht = new Hashtable();

				String Resources_File = AppDomain.CurrentDomain.BaseDirectory+ConfigurationSettings.AppSettings["ShopFolder"] + "Languages/" + currentCI.Name + "/Resources.xml";

				// A culture without its own file falls back to the zh-cn file under the same
				// ShopFolder.
				if(!File.Exists(Resources_File))
				{
					Resources_File =  AppDomain.CurrentDomain.BaseDirectory+ConfigurationSettings.AppSettings["ShopFolder"] + "Languages/"+"zh-cn" + "/Resources.xml";
				}



				XmlDocument xmlDoc=new XmlDocument();
				// If loading from the ShopFolder path throws, the same culture-then-zh-cn lookup
				// is repeated under the VirtualDir setting; a failure there propagates to the
				// caller.
				try 
				{   
					xmlDoc.Load(Resources_File);
				}
				catch 
				{   
					
					String ShopFolder= ConfigurationSettings.AppSettings["VirtualDir"];
					Resources_File = AppDomain.CurrentDomain.BaseDirectory + ShopFolder + "Languages/" + currentCI.Name + "/Resources.xml";
					if(!File.Exists(Resources_File))
					{
						Resources_File = AppDomain.CurrentDomain.BaseDirectory + ShopFolder + "Languages/"+"zh-cn" + "/Resources.xml";
					}
					xmlDoc.Load(Resources_File);
				}

				// The cache entry depends on the file actually loaded, with slashes turned into
				// backslashes, so editing that file evicts it; it also expires after 30 minutes
				// without access, and DateTime.MaxValue means no absolute expiry.
				ht.Add(currentCI.Name, xmlDoc);
			
				//设置缓存
                HttpContext.Current.Cache.Add("Resource"+currentCI.Name, ht, 
					new System.Web.Caching.CacheDependency(Resources_File.Replace("/","\\")), DateTime.MaxValue, 
					new TimeSpan(0, 30, 0),
					System.Web.Caching.CacheItemPriority.High, 
					null);

			}		

			XmlDocument RSDoc = ht[currentCI.Name] as XmlDocument;
			// Entries are read from the children of the document's second top-level node, so a
			// node such as an XML declaration must come first, and every non-comment child needs a
			// name attribute.
			XmlNode xmit =RSDoc.ChildNodes[1];
			foreach(XmlNode it in xmit.ChildNodes)
			{
				//判读是否是备注
				if (it.NodeType!=XmlNodeType.Comment)
				{
					if(it.Attributes["name"].Value.ToLower()==name.ToLower())
					{
						string resourceText=it.InnerText;				
						string patten = "[\\r\\n]+"; 
						// Newline runs become one space before tabs do, e.g. "Add\r\n\tto cart"
						// becomes "Add \tto cart" and then "Add  to cart" with two spaces.
						resourceText=System.Text.RegularExpressions.Regex.Replace(resourceText,patten," ",System.Text.RegularExpressions.RegexOptions.IgnoreCase);					
						resourceText=System.Text.RegularExpressions.Regex.Replace(resourceText,"[\\t]+"," ",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
						result=resourceText;
						break;
					}
				}
			}
			// When no entry matches, the name of that top-level node is returned instead of an
			// empty string, so a missing key shows up as that element name on the page.
			if (result=="")
				result=RSDoc.ChildNodes[1].Name;
			return result;			
		}
		/// <summary>
		/// 是否显示会员价格
		/// </summary>
		/// <returns></returns>
		protected bool MemberShowPrice()
		{
			// With the MemberShowPrice setting on, prices are always shown; with it off, they are
			// shown only when a member is logged in.
			if(config.MemberShowPrice?false:CurrentUser==null)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// 获取论坛设置
		/// </summary>
		/// <returns></returns>
		public  string UseBBS()
		{
			// Returns the raw BBS app setting; if the setting is missing, the ToString call
			// throws.
			return ConfigurationSettings.AppSettings["BBS"].ToString();
		}

		/// <summary>
		/// Stores the default currency ID in session on first read, so later reads in the same
		/// session return that value until Session["Currency"] is overwritten.
		/// </summary>
		public string Currency
		{
			get
			{
				HttpContext curContext = HttpContext.Current;
				HttpSessionState objSession = curContext.Session;
				if(objSession["Currency"]==null)
				{
					CurrencyDB c=new CurrencyDB();//涉及到币种的检测
					objSession["Currency"]=c.GetDefaultCurrencyCurrencyID();
				}
				return objSession["Currency"].ToString();
			}
		}

		public string GetCurrencySign()
		{
			CurrencyDB c=new CurrencyDB();
			HttpContext curContext = HttpContext.Current;
			HttpSessionState objSession = curContext.Session;
			if(objSession["Currency"]==null)
			{
				// Unlike the Currency property, this seeds the session from GetCurrentyID, so
				// whichever of the two runs first decides the stored ID.
				objSession["Currency"]=c.GetCurrentyID().ToString();
			}
			string id=objSession["Currency"].ToString();
			return c.GetDefaultCurrencySign(int.Parse(id));
			
		}
		/// <summary>
		/// Converts by adding Rate times the price to the price, then prefixes the sign and formats
		/// fixed-point; e.g. "100" with Rate 0.2 gives the sign plus " 120.00". price must parse as
		/// a decimal.
		/// </summary>
		public string GetCurrency(string price)
		{
			CurrencyDB c= new CurrencyDB();
			CurrencyDetails cd=new CurrencyDetails();
			decimal prices=decimal.Parse(price);
			// Reading Currency already fills an empty session with the default ID, so the else
			// branch runs only when the stored value is an empty string.
			if(Currency!="")
			{
				cd=c.GetCurrencyDetails(int.Parse(Currency));
				prices=prices*cd.Rate+prices;
				return cd.Sign+" "+string.Format("{0:f}",prices);
			}
			else
			{
				cd=c.GetCurrencyDetails(int.Parse(c.GetDefaultCurrencyCurrencyID()));
				prices=prices*cd.Rate+prices;
				return cd.Sign+" "+string.Format("{0:f}",prices);
			}
		}

		#endregion

		#region 用户类

		/// <summary>
		/// Null when no member is stored in session, which callers treat as an anonymous visitor.
		/// </summary>
		public MemberDetails CurrentUser
		{
			get
			{
				if(HttpContext.Current.Session["CurrentUser"]!=null)
				{
					return (MemberDetails)HttpContext.Current.Session["CurrentUser"];
				}
				else
				{
					return null;
				}
			}
		}

		public string GetLevel(int groupID)
		{
			if(groupID == 0)
			{
				return GetResourceString("NormalMember");
			}
			else
			{
				MemberGroupDB mgDB = new MemberGroupDB();
				MemberGroupDetails mgd = mgDB.GetMemberGroupDetails(groupID);
				// The stored Discount string is divided by ten and shown with one decimal inside
				// the DiscountInfo format, e.g. "85" is shown as 8.5.
				return mgd.GroupName + string.Format(GetResourceString("DiscountInfo"),string.Format("{0:f1}",decimal.Parse(mgd.Discount)/10));
			}
		}
		#endregion

		#region 广告类
		/// <summary>
		/// 返回某ad信息
		/// </summary>
		/// <returns></returns>
		public static ADDetails ADInfo(int adID)
		{			
			ADDB adDB=new ADDB();			
			ADDetails adt=adDB.GetADDetails(adID);			
			return adt;
		}

		/// <summary>
		/// 返回某ad信息
		/// </summary>
		/// <returns></returns>
		public string GetAD(int adID)
		{			
			ADDB adDB=new ADDB();			
			ADDetails adt=adDB.GetADDetails(adID);			
			// Closed ads render as an empty string rather than their stored content.
			if(adt.IsOpen)										
				return adt.Content;			
			else
				return "";
		}
		#endregion
        #region Tag通用图片调用
        public string GetTagImg(int tagImgID, int width, int height)
        {
            string imgStr = "";
            TagImgDB tag = new TagImgDB();
            // Width and height attributes are added only when non-zero, so passing 0 leaves the
            // browser to use the image's own size.
            imgStr += "<img src=\"/" + ShopFolder + "upload/TagImg/" + tag.GetImg(tagImgID) + "\" ";
            imgStr += width == 0 ? "" : "width=\"" + width + "\"";
            imgStr += height == 0 ? "" : "height=\"" + height + "\"";
            imgStr += "/>";
            return imgStr;
        }
        #endregion

		#region NEWS资讯
        /// <summary>
        /// Builds &lt;li&gt; links for up to topNumber news items in a category, with pinned items
        /// listed first.
        /// </summary>
        public string GetNews(int categoryID, int topNumber, int tlen, string image, string order, string sort, int isshowtime)
        {
            string retVal = "";
            string orders = "";
            // order must look like a column name (letters, digits, underscore, dot) and sort must
            // be asc or desc in any case before either is spliced into the SQL; anything else
            // falls back to newest first.
            if (order != null && sort != null && order != "" && sort != ""
                && Regex.IsMatch(order, "^[A-Za-z0-9_.]+$") && Regex.IsMatch(sort, "^(?i:asc|desc)$")) 
            { 
                orders = "Order By IsTop DESC," + order + " " + sort; 
            }
            else
            {
                orders = "Order By IsTop DESC,AddTime DESC";
            }
            
            string IsShowTime = "";
            
            NewsDB ldb = new NewsDB();
            // Columns are read by position: 0 is the ID used in the link, 1 the title, 7 the time
            // and 20 the top flag.
            DataTable dt = ldb.SearchNews("", categoryID, topNumber, 1, orders).Tables[0];//显示
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // IsShowTime is declared outside the loop and assigned only when isshowtime is 1,
                // so otherwise it stays empty for every row.
                if (isshowtime == 1)//1显示时间
                {
                    IsShowTime = " [ " + DateTime.Parse(dt.Rows[i][7].ToString()).ToString("d") + " ]";
                }
                string Title = dt.Rows[i][1].ToString();
                string fullTitle = null;
                // With tlen 0 the title keeps its HTML, gets no tooltip and pinned items aren't
                // highlighted; otherwise tags are stripped first, e.g. tlen 4 turns
                // "<b>Weekly</b>" into "Week...".
                if (tlen != 0)//不默认也不是0，限制长度处理
                {                  
                    Title = System.Text.RegularExpressions.Regex.Replace(Title, "<[^>]*?>", "");
                    fullTitle =Title;
                    if (Title.Length > tlen)
                    {
                        Title = Title.Remove(tlen, Title.Length - tlen) + "...";
                    }
                    int IsTop = int.Parse(dt.Rows[i][20].ToString());
                    if (IsTop == 1)
                    {
                        Title = "<font color=red><b>" + Title + "</b></font>";
                    }
                }
                // The page extension comes from config.html, so link suffixes follow the site
                // configuration.
                retVal = retVal + "<li><a href='articles/News-" + dt.Rows[i][0] + "." + config.html + "' title='" + fullTitle + "' target='_blank'>" + Title + IsShowTime +"</a></li>";
               
            }
                
            return retVal;
        }


		#endregion

		#region flashAD********************************************************

		public static DataTable GetflashAD()
		{
			int sid = Utils.ReqIntParams("sid",0);
			return FlashADDB.GetActivedFlashAD(sid,0);
		}
		/// <summary>
		/// Joins column 1 of every flash ad of the given type with "|", then drops the trailing
		/// separator.
		/// </summary>
		public static string GetflashADsName(int adType)
		{
			string s="";
			try
			{
				FlashADDB fadb=new FlashADDB();
				DataTable dt = fadb.SearchFlashADs(adType).Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    s = s + dt.Rows[i][1].ToString() + "|";
                }
                // With no rows, Substring(0, -1) throws and the empty catch makes the method
                // return an empty string; database errors are swallowed the same way.
                s = s.Substring(0, s.Length - 1);   
			}
			catch
			{}
			return s;
		}
        public string GetflashADsImg(int adType)
        {
            string s = "";
            try
            {
                FlashADDB fadb = new FlashADDB();
                DataTable dt = fadb.SearchFlashADs(adType).Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Same pipe-joined shape as the name list, with each entry prefixed by the
                    // Upload/flashAD/ folder.
                    s = s + "Upload/flashAD/" + dt.Rows[i][2].ToString() + "|";
                }
                s = s.Substring(0, s.Length - 1);
            }
            catch
            { }
            return s;
        }
        public string GetflashADsLink(int adType)
        {
            string s = "";
            try
            {
                FlashADDB fadb = new FlashADDB();
                DataTable dt = fadb.SearchFlashADs(adType).Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Column 3 holds the link; the three lists line up by position only while the
                    // same query returns rows in the same order.
                    s = s + dt.Rows[i][3].ToString() + "|";
                }
                s = s.Substring(0, s.Length - 1);
            }
            catch
            { }
            return s;
        }
		#endregion

		#region 商品属性
		/// <summary>
		/// 是否拥有Compare功能
		/// </summary>
		/// <returns></returns>
		public bool HaveCompare(string url)
		{
			bool hc = false;			
			LicxDetails LicxDetails=ConfigDB.ValidateLicense(url);			
			// Module 1 enables compare; the other checks use module 2 for gift apply, 3 for
			// coupons, 4 for agents, 5 for Tuangou and 6 for Paimai.
			if (Utils.LeeAddSign(LicxDetails.Modules).IndexOf(",1,") >=0 )
			{
				hc = true;
			}
			return hc;
		}
        public string Compare(string val, string pname, string url)
        {
            string str = "";
            
            LicxDetails LicxDetails = ConfigDB.ValidateLicense(url);
            // The compare checkbox renders only when module 1 is licensed; double quotes in pname
            // become &quot; so the name stays inside its attribute.
            if (Utils.LeeAddSign(LicxDetails.Modules).IndexOf(",1,") >= 0)
        	{
                //增加商品对比功能
                str = "<input type=\"checkbox\" name=\"auction_id\" class=\"cbCompare\" value=\"" + val + "\" title=\"" + GetResourceString("ProductCompareCheck") + "\" pname=\"" + pname.Replace("\"", "&quot;") + "\" />" + GetResourceString("Compare") + "";
            }
            return str;
        }
		#endregion

		#region 礼品申请功能
		/// <summary>
		/// 是否拥有礼品申请功能
		/// </summary>
		/// <returns></returns>
		public bool HaveGiftApply(string url)
		{
			bool hc = false;			
			LicxDetails LicxDetails=ConfigDB.ValidateLicense(url);
			if (Utils.LeeAddSign(LicxDetails.Modules).IndexOf(",2,") >=0 )
			{
				hc = true;
			}
			return hc;
		}
		#endregion

		#region 优惠券功能
		/// <summary>
		/// 是否拥有优惠券功能
		/// </summary>
		/// <returns></returns>
		public bool HaveCoupon(string url)
		{
			bool hc = false;			
			LicxDetails LicxDetails=ConfigDB.ValidateLicense(url);
			if (Utils.LeeAddSign(LicxDetails.Modules).IndexOf(",3,") >=0 )
			{
				hc = true;
			}
			return hc;
		}
		#endregion

		#region 代理分销

		/// <summary>
		/// 是否拥有代理功能
		/// </summary>
		/// <returns></returns>
		public bool HaveAgent(string url)
		{
			bool hc = false;
            ConfigDB ConfigDB=new ConfigDB();
			LicxDetails LicxDetails=ConfigDB.ValidateLicense(url);

			if (Utils.LeeAddSign(LicxDetails.Modules).IndexOf(",4,") >=0 )
			{
				hc = true;
			}
			return hc;
		}
		#endregion

		#region 拍卖功能
		/// <summary>
		/// 是否拥有拍卖功能
		/// </summary>
		/// <returns></returns>
		public bool HavePaimai(string url)
		{
			bool hc = false;			
			LicxDetails LicxDetails=ConfigDB.ValidateLicense(url);
			if (Utils.LeeAddSign(LicxDetails.Modules).IndexOf(",6,") >=0 )
			{
				hc = true;
			}
			return hc;
		}
		#endregion

		#region 团购功能
		/// <summary>
		/// 是否拥有团购功能
		/// </summary>
		/// <returns></returns>
		public bool HaveTuangou(string url)
		{
			bool hc = false;			
			LicxDetails LicxDetails=ConfigDB.ValidateLicense(url);
			if (Utils.LeeAddSign(LicxDetails.Modules).IndexOf(",5,") >=0 )
			{
				hc = true;
			}
			return hc;
		}
		#endregion

        #region 支付宝支付图片
        public string GetAliPayButton(string pid)
        {
            // Returns an empty string when AliPay is turned off, so pages can print the result
            // unconditionally.
            if (config.AliPayOpen)
            {
                return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region  获取有用户折扣的价格（不含币种

        /// <summary>
        /// 获取有用户折扣的价格
        /// </summary>
        /// <returns></returns>
        public decimal getMemberPrice(string productID)
        {
            // Applies the member group discount percentage to MemberPrice only for discounted
            // products and logged-in members; everyone else gets MemberPrice unchanged.
            ProductDB pDB = new ProductDB();            
			ProductDetails pd = pDB.GetProductDetails(Int32.Parse(productID));
            if (pd.IsDiscount)//是否参加优惠

                if (CurrentUser != null)
                {                
                // 100 means no reduction; e.g. MemberPrice 200 with group Discount "85" gives 200
                // * 85 / 100 = 170. Discount must parse as an int.
                int iGroupID =100;
				if(CurrentUser.GroupId==0)//如果为零则不会员
				{
                    iGroupID = 100;
				}
				else
				{	
					MemberGroupDB mgDB=new MemberGroupDB();
					MemberGroupDetails mgd=mgDB.GetMemberGroupDetails(CurrentUser.GroupId);
                    iGroupID = Int32.Parse(mgd.Discount);
				}				
					return pd.MemberPrice * iGroupID / 100;
                }
                else
                {
                    return pd.MemberPrice;
                }                  
            else
            {
                return pd.MemberPrice;
            }
         }


        #endregion

        #region  统计品牌商品数量
        public static string ProductNum(string categoryID)
        {
            ProductDB pdb = new ProductDB();
            // categoryID must parse as an int; the count is returned as text.
            return pdb.GetCategoryProductNum(int.Parse(categoryID)).ToString();
        }
        #endregion 

        #region 发送邮件
        /// <summary>
		/// 发送邮件
		/// </summary>
		/// <param name="to">发送到</param>
		/// <param name="subject">邮件主题</param>
		/// <param name="body">邮件内容</param>
		public void SendEMail(string to,string subject,string body)
		{
			MailMessage mymail=new MailMessage();
            // The sender's display name and address come from configuration, and the same mailbox
            // and password are passed as CDO authentication fields.
            mymail.From = "\"" +config.SmtpAccount  + "\" <" + config.SmtpMailbox + ">";
			mymail.BodyFormat=MailFormat.Html;

			//身份认证
			mymail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
			//身份认证时的用户名
			mymail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", config.SmtpMailbox);
			//身份认证时的用户密码
			mymail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", config.SmtpPassword);
			
			// SmtpServer is a static setting shared by every sender in the process.
			SmtpMail.SmtpServer=config.SmtpServer;
			mymail.To=to;
			// Every subject is prefixed with the site name and a dash.
			mymail.Subject=config.SiteName +"-"+ subject;
			mymail.Body=body;
			mymail.BodyEncoding=System.Text.Encoding.GetEncoding("utf-8");
			SmtpMail.Send(mymail);
		}
		#endregion
        #region 帮助文章
        public string GetHelp(int catID, int topNum, bool isShowTitle, string target)
        {
            string s = "";
            // target is HTML-encoded because it goes into a single-quoted attribute.
            target = EncodeAttribute(target);
            ArticleDB adb = new ArticleDB();
            SqlDataReader dr = adb.GetArticles("", catID, 4,"desc", topNum);
            while (dr.Read())
            {
                s += "<li>";
                // Links take the form /ShopFolder + help-category-article + . + config.html; the
                // title attribute is added only when isShowTitle is true.
                s += "<a href='/" + ShopFolder + "help-" + dr["ArticleCategoryID"] + "-" + dr["ArticleID"] + "." + config.html + "' " + (isShowTitle ? "title='" + dr["Title"] + "'" : "") + " target='" + target + "'>";
                s += dr["Title"];
                s += "</a>";
                s += "</li>";

            }
            // The reader holds a database connection until it is closed here, after all rows are
            // read.
            dr.Close();
            return s;
        }
        #endregion

        #region 获取文章类别名称
        /// <summary>
        /// 获取文章类别名称
        /// </summary>
        /// <param name="catID"></param>
        /// <returns></returns>
        public string GetAcitlceCatName(int catID)
        {
            ArticleCategoryDB acdb = new ArticleCategoryDB();
            return acdb.GetArticleCategoryDetails(catID).CategoryName;
        }
        #endregion

        #region 截断文本 如果超过len截断加上stext省略
        public string SplitText(string text, int len, string stext)
        {
            return MeltaRo.Common.Utils.SplitText(text, len, stext);
        }
        #endregion

        #region  获取商品编码前缀
        public string PPFolder(string cid)
        {
            // Keeps at most as many characters as Utils.MAX_VALUE has digits; shorter IDs are
            // returned unchanged.
            return cid.Length <= MeltaRo.Common.Utils.MAX_VALUE.ToString().Length ? cid : cid.Substring(0, MeltaRo.Common.Utils.MAX_VALUE.ToString().Length); 
        }
        #endregion

        #region 获取该商品主类ID
        public string GetRootCatID(string catID)
        {
            string rootCatID = "";
            // Returns "" for a null ID or an ID shorter than that prefix length; longer IDs are
            // cut to that length.
            if (catID != null && catID.Length >= MeltaRo.Common.Utils.MAX_VALUE.ToString().Length ) 
            { 
                rootCatID = catID.Substring(0, MeltaRo.Common.Utils.MAX_VALUE.ToString().Length); 
            }
            return rootCatID;
        }

        #endregion

        #region 发送短信
        public string SendSMSMessage(string mobile,string content)
        {
            // PhoneMessage holds the SMS settings separated by "|"; they are passed to SendSMS as
            // an array in that order.
            string[] p = config.PhoneMessage.Split('|');
            return MeltaRo.SMS.SMSUtils.SendSMS(p, mobile, content);
        }
        #endregion

        #region 页面刷新函数
        public void SetMetaRefresh(int sec, string info, string url)
        {
            // info and url are HTML-encoded first and then escaped for a JavaScript string,
            // because document.write parses the decoded string as HTML; a fresh GUID key lets
            // several calls on one page each register.
            this.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">document.write(\"<div class='refresh'>" + EncodeScriptString(EncodeAttribute(info)) + "</br>正在跳转......</div><meta http-equiv='refresh' content='" + sec + "; url=" + EncodeScriptString(EncodeAttribute(url)) + "' />\");</script>");
        }

        private static string EncodeAttribute(string s)
        {
            if (s == null) return "";
            // Any single quote still left after HtmlEncode is replaced with &#39;, since the
            // generated markup uses single-quoted attributes.
            return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
        }

        /// <summary>
        /// Escapes text so it can sit inside a single- or double-quoted JavaScript string within a
        /// script block.
        /// </summary>
        private static string EncodeScriptString(string s)
        {
            if (s == null) return "";
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    // <, > and & become hex escapes so a value such as "</script>" can't end the
                    // surrounding script element.
                    case '<': sb.Append("\\x3c"); break;
                    case '>': sb.Append("\\x3e"); break;
                    case '&': sb.Append("\\x26"); break;
                    // U+2028 and U+2029 end lines in older JavaScript string literals, so they are
                    // escaped too.
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        #endregion

        #region 消息框函数

        /// <summary>
        /// 弹出消息框
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMsg(string msg)
        {

            // The message is escaped for the alert's double-quoted string; each call gets its own
            // GUID key, so several messages can queue.
            ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">alert(\"" + EncodeScriptString(msg) + "\");</script>");

        }
        /// <summary>
        /// 跳转到提示页面
        /// </summary>
        /// <param name="msg">提示信息</param>
        /// <param name="url">跳转地址</param>
        public void ShowMsg(string msg, string url)
        {
            ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">alert(\"" + EncodeScriptString(msg) + "\");</script>");
            // url must not be null; an empty url reloads the current page after the alert, and any
            // other value navigates there, after the alert because startup scripts run in
            // registration order.
            if (url.Length == 0)
            {
                ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), "<script language=javascript>window.location=window.location.href;</script>");
            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), "<script language=javascript>this.location = \"" + EncodeScriptString(url) + "\";</script>");
            }
        }
        #endregion

	}
}



namespace MeltaRo.Utility
{
    #region 规格
    /// <summary>
    /// 规格信息
    /// </summary>
    public class SpecDetails
    {
        public SpecDetails()
        { }
        /// <summary>
        /// 规格编号
        /// </summary>
        public  int SpecID;
        /// <summary>
        /// 规格名称
        /// </summary>
        public  string SpecName;
        /// <summary>
        /// 规格值
        /// </summary>
        public  string SpecValue;		
        /// <summary>
        /// 是否为主规格
        /// </summary>
        public  bool IsMain;
    }
    ///<summary>
    /// SpecDB 数据处理类
    /// </summary>
    public class SpecDB
    {
        /// <summary>
        /// 描述:更新所有规格为非主规格
        /// </summary>
        private void UpdateIsMain()
        {
            // Clears the main flag on every row; it runs before a spec marked main is saved, so
            // that spec ends up the only main one.
            string strSql = "Update Spec Set IsMain = 0";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 描述:获取规格列表
        /// </summary>
        /// <returns>规格列表</returns>
        public  System.Data.SqlClient.SqlDataReader GetSpecs()
        {
            // Main spec first, then by ascending ID.
            string strSql = "SELECT * FROM Spec ORDER BY IsMain Desc, SpecID Asc";
            // The caller receives an open reader and must close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 描述:获取规格详情
        /// </summary>
        /// <param name="specID"></param>
        /// <returns></returns>
        public SpecDetails GetSpecDetails(int specID)
        {
            string strSql;
            // specID is an int, so concatenating it into the SQL can only add a number.
            strSql = "SELECT SpecID,SpecName,SpecValue,IsMain FROM Spec WHERE SpecID = " + specID;
            System.Data.SqlClient.SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            SpecDetails c = new SpecDetails();
            // With no matching row, an empty SpecDetails comes back with SpecID 0 and null
            // strings.
            if (dr.HasRows)
            {
                dr.Read();
                c.SpecID = specID;
                c.SpecName = dr.GetString(1);
                c.SpecValue = dr.GetString(2);
                c.IsMain = dr.GetValue(3).ToString() == "1" ? true : false;
                dr.Close();
            }
            return c;
        }

        /// <summary>
        /// 添加规格
        /// </summary>
        /// <param name="specName"></param>
        /// <param name="specValue"></param>
        /// <param name="isMain"></param>
        /// <returns></returns>
        public int AddSpec(string specName, string specValue, bool isMain)
        {
            string strSql;
            // The next ID is the current maximum plus one; on an empty table the scalar is a
            // database null whose text is empty, so the first spec gets ID 1.
            string strTemp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(SpecID) + 1 FROM Spec").ToString();                
            int specID = int.Parse(strTemp == "" ? "1" : strTemp.ToString());
            strSql = "INSERT INTO Spec (SpecID,SpecName,SpecValue,IsMain) VALUES ("
                        + specID + ",@SpecName,@SpecValue," + (isMain ? 1 : 0) + ")";
            SqlParameter[] parms = { new SqlParameter("@SpecName", specName), new SqlParameter("@SpecValue", specValue) };
            // Returns the new ID, or -1 if clearing the main flag or the insert throws.
            try
            {
                if (isMain) { this.UpdateIsMain(); }
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            }
            catch
            {
                specID = -1;
            }
            return specID;
        }

        /// <summary>
        /// 修改规格
        /// </summary>
        /// <param name="specID"></param>
        /// <param name="specName"></param>
        /// <param name="specValue"></param>
        /// <param name="isMain"></param>
        /// <returns></returns>
        public int UpdateSpec(int specID, string specName, string specValue, bool isMain)
        {
            int retVal = 0;
            string strSql;
            strSql = "UPDATE Spec Set SpecName = @SpecName,SpecValue = @SpecValue"
                + ",IsMain = " + (isMain ? 1 : 0) + " Where SpecID = " + specID;
            SqlParameter[] parms = { new SqlParameter("@SpecName", specName), new SqlParameter("@SpecValue", specValue) };
            try
            {
                if (isMain) { this.UpdateIsMain(); }
                // Returns the number of rows affected: 0 when no spec has that ID, and -1 on an
                // exception.
                retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            }
            catch
            {
                retVal = -1;
            }
            return retVal;
        }

        /// <summary>
        /// 删除规格
        /// </summary>
        /// <param name="specID"></param>
        /// <returns></returns>
        public int DeleteSpec(int specID)
        {
            int retVal = 0;
            string strSql;
            strSql = "DELETE FROM Spec Where SpecID = " + specID;
            try
            {
                // Same return convention as UpdateSpec: rows deleted, or -1 on an exception.
                retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                retVal = -1;
            }
            return retVal;
        }

    }
    #endregion
}
