/*
 * Serves as the shared base for the shop's ASP.NET pages. It loads the stored system configuration
 * before each page builds. It then offers helpers that markup and code-behind call to render HTML
 * fragments (news lists, help links, ad content, tag images, compare boxes), show prices in the
 * session's currency, check licensed modules, send mail or SMS, and show alerts or redirects.
 * State comes from the config field filled in OnPreInit, the Session slots "Currency" and
 * "CurrentUser", and the request URL. Because config is only replaced during PreInit, helpers that
 * read it earlier in the page lifecycle see an empty ConfigDetails.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Configuration;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.Common;
namespace MeltaRo.WebUI
{
    /// <summary>
    /// Derived pages inherit every helper; the only page lifecycle step overridden is OnPreInit.
    /// </summary>
    public class WebUIBase : Page
    {
        /// <summary>
        /// Starts as an empty ConfigDetails and is swapped for the stored settings in OnPreInit;
        /// the price, mail, AliPay, SMS and link helpers all read it.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Computed when the page object is constructed, so a current HTTP request must exist at
        /// that moment. The scheme is always http. Port 80 is left out and any other port follows a
        /// colon, e.g. port 8080 gives host + ":8080/". The ShopFolder setting is appended with no
        /// separator of its own.
        /// </summary>
        public string webSite = "http://" + HttpContext.Current.Request.Url.Host + (HttpContext.Current.Request.Url.Port == 80 ? "" : ":" + HttpContext.Current.Request.Url.Port) + "/"+ConfigurationSettings.AppSettings["ShopFolder"];
        /// <summary>
        /// Read once when the type is initialised and shared by every page instance. Links are
        /// built as "/" + ShopFolder + "upload/…", so any separator after the folder must be part
        /// of the setting itself.
        /// </summary>
        public static string ShopFolder = ConfigurationSettings.AppSettings["ShopFolder"];
        public static readonly string picPath = Utils.picPath;

        /// <summary>
        /// Loads a fresh copy of the system settings on every request; nothing is cached between
        /// requests here.
        /// </summary>
        private void initconfig()
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
        }


        protected override void OnPreInit(EventArgs e)
        {
            // Loading before base.OnPreInit means PreInit handlers in derived pages already see
            // the stored settings.
            initconfig();
            base.OnPreInit(e);
        }
        #region 授权

        /// <summary>
        /// Passes the full request URL, query string included, to the license check and reports
        /// only its Licensed flag.
        /// </summary>
        protected bool IsLicensed()
        {
            LicxDetails details = ConfigDB.ValidateLicense(Request.Url.ToString());
            if (details.Licensed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region 前台资源管理
        /// <summary>
        /// 获取Supplier资源
        /// </summary>
        /// <param name="name">资源名</param>
        /// <returns></returns>
        public string GetSupplierResource(string name)
        {
            // A new Resource is built for each lookup, and keys are lowercased first, so lookups
            // ignore the case of name. An empty text yields name followed by "未定义", the marker
            // that GetResourceString tests for.
            Resource r = new Resource("Supplier", "SupplierResources.xml");
            string resourceText = r[name.ToLower()];
            return ((resourceText.Equals("")) ? name + "未定义" : resourceText);
        }

        /// <summary>
        /// 获取WebUI资源
        /// </summary>
        /// <param name="name">资源名</param>
        /// <returns></returns>
        public string GetWebUIResource(string name)
        {
            Resource r = new Resource("WebUI", "WebUIResources.xml");
            string resourceText = r[name.ToLower()];
            return ((resourceText.Equals("")) ? name + "未定义" : resourceText);
        }

        /// <summary>
        /// 获取Manage资源
        /// </summary>
        /// <param name="name">资源名</param>
        /// <returns></returns>
        public string GetManageResource(string name)
        {
            Resource r = new Resource("Manage", "ManageResources.xml");
            string resourceText = r[name.ToLower()];
            return ((resourceText.Equals("")) ? name + "未定义" : resourceText);
        }
        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetResourceString(string name)
        {
            // Searches the WebUI file first, then Supplier, then Manage, moving on only while the
            // previous result equals name + "未定义". If all three miss, that marker string is
            // returned, e.g. GetResourceString("Foo") gives "Foo未定义".
            string resourceText = String.Empty;
            resourceText = GetWebUIResource(name);
            if (resourceText.Equals(name + "未定义"))
            {
                resourceText = GetSupplierResource(name);
            }
            if (resourceText.Equals(name + "未定义"))
            {
                resourceText = GetManageResource(name);
            }
            return resourceText;
        }
        #endregion

        /// <summary>
        /// A return address is followed only when it stays on this site: a path, or an http(s) address on this host.
        /// </summary>
        protected bool IsSafeReturnUrl(string url)
        {
            // Rejects null, empty, and any text holding a single or double quote, an angle
            // bracket, a backslash, CR or LF, before any parsing is attempted.
            if (url == null || url.Length == 0 || url.IndexOfAny(new char[] { '\'', '"', '<', '>', '\\', '\r', '\n' }) >= 0)
                return false;
            Uri u;
            // Text that does not start with "/" and parses as an absolute URI passes only with the
            // http or https scheme and this request's host, compared without case. Any other
            // scheme fails, and the port is not compared.
            if (!url.StartsWith("/") && Uri.TryCreate(url, UriKind.Absolute, out u))
                return (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps) && String.Compare(u.Host, Request.Url.Host, true) == 0;
            // Everything else is treated as relative. It passes unless it starts with "//"
            // (protocol-relative) or contains a colon anywhere, so "/cart.aspx" and
            // "list.aspx?id=3" pass while "//host/x" does not.
            return !url.StartsWith("//") && url.IndexOf(':') < 0;
        }

        protected bool MemberShowPrice()
        {
            // Prices are shown to everyone when config.MemberShowPrice is set; otherwise only to a
            // signed-in member, that is, when Session holds CurrentUser.
            if (config.MemberShowPrice)
            {
                return true;
            }
            else
            {
                if (CurrentUser != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public string UseBBS()
        {
            // Returns the "BBS" app setting as text; a missing key makes ToString throw a
            // NullReferenceException.
            return ConfigurationSettings.AppSettings["BBS"].ToString();
        }

        public string Currency
        {
            get
            {
                // Fills Session["Currency"] with the default currency ID on first read, then
                // always returns the stored value as a string; it needs an active session.
                HttpContext context = HttpContext.Current;
                HttpSessionState session = context.Session;
                if (session["Currency"] == null)
                {
                    CurrencyDB cURdb = new CurrencyDB();
                    session["Currency"] = cURdb.GetDefaultCurrencyCurrencyID();
                }
                return session["Currency"].ToString();
            }
        }
        public string GetCurrencySign()
        {
            CurrencyDB cURdb = new CurrencyDB();
            HttpContext context = HttpContext.Current;
            HttpSessionState session = context.Session;
            if (session["Currency"] == null)
            {
                // When this method runs first, the slot is filled from GetCurrentyID rather than
                // the default-currency ID that Currency uses. Whichever runs first decides the
                // stored value for the rest of the session.
                session["Currency"] = cURdb.GetCurrentyID().ToString();
            }
            string currentyid = session["Currency"].ToString();
            // The stored ID must be an integer string or int.Parse throws.
            return cURdb.GetDefaultCurrencySign(int.Parse(currentyid));
        }
        public string GetCurrency(string price)
        {
            CurrencyDB cURdb = new CurrencyDB();
            CurrencyDetails cURdet = new CurrencyDetails();
            // price must parse as a decimal in the current culture, or this throws.
            decimal p = decimal.Parse(price);
            // The Currency getter fills the session when needed, so this branch runs whenever a
            // non-empty ID is stored; an empty stored ID falls to the default currency.
            if (Currency != "")
            {
                cURdet = cURdb.GetCurrencyDetails(int.Parse(Currency));
                // The rate is added on top of the base price, p × (1 + Rate). Price "100" with
                // Rate 0.25 gives 125, shown as Sign + " 125.00", since {0:f} prints the culture's
                // default number of decimals, two in most cultures.
                p = p * cURdet.Rate + p;
                return cURdet.Sign + " " + string.Format("{0:f}", p);
            }
            else
            {
                cURdet = cURdb.GetCurrencyDetails(int.Parse(cURdb.GetDefaultCurrencyCurrencyID()));
                p = p * cURdet.Rate + p;
                return cURdet.Sign + " " + string.Format("{0:f}", p);
            }
        }

        #region 会员级别
        /// <summary>
        /// 当前会员
        /// </summary>
        public MemberDetails CurrentUser
        {
            get
            {
                // Null means nobody is signed in; a stored value that is not a MemberDetails makes
                // the cast throw.
                if (System.Web.HttpContext.Current.Session["CurrentUser"] != null)
                {
                    return (MemberDetails)System.Web.HttpContext.Current.Session["CurrentUser"];
                }
                else
                {
                    return null;
                }
            }
        }
        public string GetLevel(int groupID)
        {
            // Group 0 is the ordinary member level and is named from the "NormalMember" resource
            // instead of the database.
            if (groupID == 0)
            {
                return GetResourceString("NormalMember");
            }
            else
            {
                MemberGroupDB mmgrp = new MemberGroupDB();
                MemberGroupDetails mmdet = mmgrp.GetMemberGroupDetails(groupID);
                return mmdet.GroupName;
            }
        }
        #endregion
        public static ADDetails ADInfo(int adID)
        {
            // Returns the stored record whatever its IsOpen flag; GetAD and GetSpecialAD are the
            // ones that apply that flag.
            ADDB adbll = new ADDB();
            ADDetails det = adbll.GetADDetails(adID);
            return det;
        }

        /// <summary>
        /// 获取广告详细信息
        /// </summary>
        /// <param name="adID">广告ID</param>
        /// <returns></returns>
        public string GetAD(int adID)
        {
            ADDB adbll = new ADDB();
            ADDetails aminfoet = adbll.GetADDetails(adID);
            // Closed ads render as an empty string, so markup can embed the call unconditionally.
            if (aminfoet.IsOpen)
            {
                return aminfoet.Content;
            }
            else
            {
                return "";
            }
        }

        public string GetSpecialAD(int adID)
        {
            ADDB adbll = new ADDB();
            ADDetails aminfoet = adbll.GetADDetails(adID);
            if (aminfoet.IsOpen)
            {
                // Removes CRLF, then lone LF, then "<br>" and "</br>" so the content sits on one
                // line. A lone CR is kept, and other spellings such as "<br/>" are left as they
                // are.
                return aminfoet.Content.Replace("\r\n", "").Replace("\n", "").Replace("<br>", "").Replace("</br>", "");
            }
            else
            {
                return "";
            }
        }

        public string GetTagImg(int tagImgID, int width, int height)
        {
            string tagImgStr = "";
            TagImgDB tagImgBll = new TagImgDB();
            // The file name comes from TagImgDB and is placed under "/" + ShopFolder +
            // "upload/TagImg/".
            tagImgStr += "<img src=\"/" + ShopFolder + "upload/TagImg/" + tagImgBll.GetImg(tagImgID) + "\" ";
            // A zero width or height leaves that attribute out, so the browser uses the image's
            // own size on that axis.
            tagImgStr += width == 0 ? "" : "width=\"" + width + "\"";
            tagImgStr += height == 0 ? "" : "height=\"" + height + "\"";
            tagImgStr += "/>";
            return tagImgStr;
        }

        public string GetNews(int categoryID, int topNumber, int tlen, string image, string order, string sort, int isshowtime)
        {
            string news = "";
            string orderClause = "";
            // A caller's order is used only when order starts with a letter or underscore and
            // holds only letters, digits, underscores, dots and square brackets, and sort is ASC
            // or DESC in any case. E.g. ("Hits","desc") gives "Order By IsTop DESC,Hits desc".
            // Empty, null or other input falls back to newest first.
            if (order != "" && sort != "" && order != null && sort != null
                && System.Text.RegularExpressions.Regex.IsMatch(order, @"^[A-Za-z_][A-Za-z0-9_\.\[\]]*$")
                && (sort.ToUpper() == "ASC" || sort.ToUpper() == "DESC"))
            {
                // IsTop DESC always leads, so pinned items stay first whatever column the caller
                // picks.
                orderClause = "Order By IsTop DESC," + order + " " + sort;
            }
            else
            {
                orderClause = "Order By IsTop DESC,AddTime DESC";
            }
            string timestyle = "";
            NewsDB newsdb = new NewsDB();
            // Only the first table of the result is read, and the columns below are taken by
            // position, so the query's column order matters.
            DataTable newsdetails = newsdb.SearchNews("",categoryID, topNumber, 1,orderClause).Tables[0];
            for (int i = 0; i < newsdetails.Rows.Count; i++)
            {
                if (isshowtime == 1)
                {
                    // Column 7 is parsed as a date and shown in the current culture's short date
                    // format; timestyle stays empty when isshowtime is not 1.
                    timestyle = " [ " + DateTime.Parse(newsdetails.Rows[i][7].ToString()).ToString("d") + " ]";
                }
                string titlecolor = newsdetails.Rows[i][1].ToString();
                string stitlecolor = null;
                // With tlen 0 the title is used as stored, markup included, and the title
                // attribute gets null, which concatenates as empty. Otherwise tags are stripped,
                // the full stripped title goes into the attribute, and the text is cut to tlen
                // characters plus "...", e.g. tlen 5 turns "Summer Sale" into "Summe...".
                if (tlen != 0)
                {
                    titlecolor = System.Text.RegularExpressions.Regex.Replace(titlecolor, "<[^>]*?>", "");
                    stitlecolor = titlecolor;
                    if (titlecolor.Length > tlen)
                    {
                        titlecolor = titlecolor.Remove(tlen, titlecolor.Length - tlen) + "...";
                    }
                    // Column 20 must hold an integer; a value of 1 wraps the shortened title in
                    // red bold.
                    int istitlecolor = int.Parse(newsdetails.Rows[i][20].ToString());
                    if (istitlecolor == 1)
                    {
                        titlecolor = "<font color=red><b>" + titlecolor + "</b></font>";
                    }
                }
                // Links are relative (articles/News-{id}.{config.html}) and open in a new window.
                news += "<li><a href='articles/News-" + newsdetails.Rows[i][0] + "." + config.html + "' title='" + stitlecolor + "' target='_blank'>" + titlecolor + timestyle + "</a></li>";
            }
            return news;
        }
        /// <summary>
        /// 返回flashADs
        /// </summary>
        /// <param name="adCategoryID">广告分类ID</param>
        /// <returns>返回一个Flash广告表</returns>
        public static DataTable GetflashAD(int adCategoryID)
        {
            // The shop ID comes from the "sid" request parameter and is 0 when that parameter is
            // absent.
            int shopID = Utils.ReqIntParams("sid", 0);
            return FlashADDB.GetActivedFlashAD(shopID, adCategoryID);
        }
        /// <summary>
        /// 返回flashADsName
        /// </summary>
        /// <param name="adType">类型，0代表首页上侧滚动图，1首页下侧,2左侧滚动图,3品牌促销图</param>
        /// <returns>返回一个拟分割的互换图片标题字符串</returns>
        public static string GetflashADsName(int adType)
        {
            string adsname = "";
            try
            {
                FlashADDB flashbll = new FlashADDB();
                DataTable infodata = flashbll.SearchFlashADs(adType).Tables[0];
                for (int i = 0; i < infodata.Rows.Count; i++)
                {
                    adsname = adsname + infodata.Rows[i][1].ToString() + "|";
                }
                // Drops the trailing "|", so rows "A" and "B" give "A|B". With no rows,
                // Substring(0, -1) throws, the empty catch swallows it, and "" is returned; a
                // failing query ends the same way.
                adsname = adsname.Substring(0, adsname.Length - 1);
            }
            catch
            {
            }
            return adsname;
        }

        /// <summary>
        /// 返回flashADsImg
        /// </summary>
        /// <param name="adType">类型，0代表首页上侧滚动图，1首页下侧,2左侧滚动图,3品牌促销图</param>
        /// <returns>返回一个拟分割的互换图片链接字符串</returns>
        public string GetflashADsImg(int adType)
        {
            string adsimg = "";
            try
            {
                FlashADDB flashbll = new FlashADDB();
                DataTable infodata = flashbll.SearchFlashADs(adType).Tables[0];
                for (int i = 0; i < infodata.Rows.Count; i++)
                {
                    // Each image gets the relative prefix Upload/flashAD/. The name, image and
                    // link strings come from three separate SearchFlashADs calls, so they line up
                    // item by item only if the rows come back in the same order each time.
                    adsimg = adsimg + "Upload/flashAD/" + infodata.Rows[i][2].ToString() + "|";
                }
                adsimg = adsimg.Substring(0, adsimg.Length - 1);
            }
            catch
            {
            }
            return adsimg;
        }

        /// <summary>
        /// 返回flashADsLink
        /// </summary>
        /// <param name="adType">类型，0代表首页上侧滚动图，1首页下侧,2左侧滚动图,3品牌促销图</param>
        /// <returns>返回一个拟分割的互换图片链接字符串</returns>
        public string GetflashADsLink(int adType)
        {
            string adslink = "";
            try
            {
                FlashADDB flashbll = new FlashADDB();
                DataTable infodata = flashbll.SearchFlashADs(adType).Tables[0];
                for (int i = 0; i < infodata.Rows.Count; i++)
                {
                    // Column 3 supplies the link; the string is joined and trimmed the same way as
                    // the name list.
                    adslink = adslink + infodata.Rows[i][3].ToString() + "|";
                }
                adslink = adslink.Substring(0, adslink.Length - 1);
            }
            catch
            {
            }
            return adslink;
        }
        public string GetLicxTips()
        {
            return "此功能未授权，请联系提供商开通。";
        }
        /// <summary>
        /// 是否开通礼品申请模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveGiftApply(string url)
        {
            bool haveGiftApply = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            // The license for url is checked on every call, with no caching. The module list goes
            // through Utils.LeeAddSign, and the token is searched wrapped in commas, so a module
            // counts as enabled only when its name is a whole comma-delimited entry in that
            // result. Every Have… check below follows this pattern with its own token.
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "GiftApplySimplex" + ",") >= 0)
            {
                haveGiftApply = true;
            }
            return haveGiftApply;
        }
        /// <summary>
        /// 是否开通商品对比模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveCompare(string url)
        {
            // Ignores url and the license: comparison is always reported as available.
            return true;
        }
        /// <summary>
        /// 显示商品对比
        /// </summary>
        /// <param name="val">商品ID</param>
        /// <param name="pname">商品名称</param>
        /// <param name="url"></param>
        /// <returns></returns>
        public string Compare(string val, string pname, string url)
        {
            // Double quotes in pname become &quot; so the custom pname attribute stays intact. The
            // visible label after the checkbox comes from the "Compare" resource and the tooltip
            // from "ProductCompareCheck".
            return "<input type=\"checkbox\" name=\"auction_id\" class=\"cbCompare\" value=\"" + val + "\" title=\"" + GetResourceString("ProductCompareCheck") + "\" pname=\"" + pname.Replace("\"", "&quot;") + "\" />"+GetResourceString("Compare");
        }
        /// <summary>
        /// 是否开通限购模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveLimit(string url)
        {
            bool haveLimit = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "LimitSimplex" + ",") >= 0)
            {
                haveLimit = true;
            }
            return haveLimit;
        }
        /// <summary>
        /// 是否开通套餐模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveOrderCoupon(string url)
        {
            bool havePackage = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "OrderCouponSimplex" + ",") >= 0)
            {
                havePackage = true;
            }
            return havePackage;
        }
        /// <summary>
        /// 是否开通配件模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveFit(string url)
        {
            bool haveFit = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "FitSimplex" + ",") >= 0)
            {
                haveFit = true;
            }
            return haveFit;
        }
        /// <summary>
        /// 是否开通搭配销售模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveBinding(string url)
        {
            bool haveBinding = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "BindingSimplex" + ",") >= 0)
            {
                haveBinding = true;
            }
            return haveBinding;
        }
        /// <summary>
        /// 是否开通热销榜模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveTopSale(string url)
        {
            bool haveTopSale = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "TopSaleSimplex" + ",") >= 0)
            {
                haveTopSale = true;
            }
            return haveTopSale;
        }
        /// <summary>
        /// 是否开通商品评论模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HavePdtReview(string url)
        {
            bool havePdtReview = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "PdtReviewSimplex" + ",") >= 0)
            {
                havePdtReview = true;
            }
            return havePdtReview;
        }
        /// <summary>
        /// 是否开通指定频道
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveChannel(string url)
        {
            bool haveChannel = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "ChannelSimplex" + ",") >= 0)
            {
                haveChannel = true;
            }
            return haveChannel;
        }
        /// <summary>
        /// 是否开通专题模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveActivity(string url)
        {
            bool haveActivity = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            // Checks the same BrandSimplex token as HaveBrand, so the two always return the same
            // result.
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "BrandSimplex" + ",") >= 0)
            {
                haveActivity = true;
            }
            return haveActivity;
        }
        /// <summary>
        /// 是否开通品牌模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveBrand(string url)
        {
            bool haveBrand = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "BrandSimplex" + ",") >= 0)
            {
                haveBrand = true;
            }
            return haveBrand;
        }
        /// <summary>
        /// 是否开下单时添加运费及其他价格功能
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveOrderAdd(string url)
        {
            bool haveOrderAdd = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "OrderAddSimplex" + ",") >= 0)
            {
                haveOrderAdd = true;
            }
            return haveOrderAdd;
        }
        /// <summary>
        /// 是否开通标签模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveTag(string url)
        {
            bool haveTag = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "TagSimplex" + ",") >= 0)
            {
                haveTag = true;
            }
            return haveTag;
        }
        /// <summary>
        /// 是否开通开放登录
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveOpenLogin(string url)
        {
            bool haveOpenLogin = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "OpenLoginSimplex" + ",") >= 0)
            {
                haveOpenLogin = true;
            }
            return haveOpenLogin;
        }
        /// <summary>
        /// 是否开通短信模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveMobileMs(string url)
        {
            bool haveMobileMs = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "MobileMsSimplex" + ",") >= 0)
            {
                haveMobileMs = true;
            }
            return haveMobileMs;
        }

        /// <summary>
        /// 是否开通砍价模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveCut(string url)
        {
            bool haveCut = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "CutSimplex" + ",") >= 0)
            {
                haveCut = true;
            }
            return haveCut;
        }
        /// <summary>
        /// 是否开通送货模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveSend(string url)
        {
            bool haveSend = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "SendSimplex" + ",") >= 0)
            {
                haveSend = true;
            }
            return haveSend;
        }


        public bool HaveCoupon(string url)
        {
            bool haveSend = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            // Same pattern as the checks above, using the CouponSimplex token.
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "CouponSimplex" + ",") >= 0)
            {
                haveSend = true;
            }
            return haveSend;
        }
        /// <summary>
        /// 是否开通代理模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveAgent(string url)
        {
            bool haveAgent = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "AgentSimplex" + ",") >= 0)
            {
                haveAgent = true;
            }
            return haveAgent;
        }
        /// <summary>
        /// 是否开通团购模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveTG(string url)
        {
            bool haveTG = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "TGSimplex" + ",") >= 0)
            {
                haveTG = true;
            }
            return haveTG;
        }
        /// <summary>
        /// 是否开通供货商模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveSupplier(string url)
        {
            bool haveTG = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "SupplierSimplex" + ",") >= 0)
            {
                haveTG = true;
            }
            return haveTG;
        }
        /// <summary>
        /// 是否开通积分兑换模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveScoreCard(string url)
        {
            bool haveScoreCard = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "ScoreCardSimplex" + ",") >= 0)
            {
                haveScoreCard = true;
            }
            return haveScoreCard;
        }
        /// <summary>
        /// 是否开通会员卡模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HaveMemberCard(string url)
        {
            bool haveMemberCard = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "MemberCardSimplex" + ",") >= 0)
            {
                haveMemberCard = true;
            }
            return haveMemberCard;
        }

        /// <summary>
        /// 是否开通PMProduct模块
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool HavePMProduct(string url)
        {
            bool HavePMProduct = false;
            LicxDetails Licxdet = ConfigDB.ValidateLicense(url);
            if (Utils.LeeAddSign(Licxdet.Modules).IndexOf("," + "PMProductSimplex" + ",") >= 0)
            {
                HavePMProduct = true;
            }
            return HavePMProduct;
        }

        /// <summary>
        /// 获取支付宝支付按钮
        /// </summary>
        /// <param name="pid">所需支付的订单号</param>
        /// <returns></returns>
        public string GetAliPayButton(string pid)
        {
            // The button opens AliPay.aspx with the order number as Pid and shows the image named
            // in config; with AliPay off nothing is rendered.
            if (config.AliPayOpen)
            {
                return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
            }
            else
            {
                return "";
            }
        }
       /// <summary>
        /// 获取会员的折扣价格
        /// </summary>
        /// <param name="productID">商品ID</param>   
        public decimal getMemberPrice(string productID)
        {
            ProductDB pro = new ProductDB();
            // productID must be an integer string; the product is loaded fresh on each call.
            ProductDetails ewf = pro.GetProductDetails(int.Parse(productID));
            //当前商品是否参加会员折扣,当用户登录时判断，否则直接返回会员价格
            if (ewf.IsDiscount)
            {
                if (CurrentUser != null)
                {
                    // The group's Discount is a percentage of MemberPrice. Ordinary members (group
                    // 0) keep 100, so the price is unchanged, while a Discount of "85" turns 200
                    // into 200 × 85 / 100 = 170. Discount is stored as text and must parse as a
                    // decimal.
                    decimal groupid = 100;
                    if (CurrentUser.GroupId == 0)
                    {
                        groupid = 100;
                    }
                    else
                    {
                        MemberGroupDB mmgrp = new MemberGroupDB();
                        MemberGroupDetails mmdet = mmgrp.GetMemberGroupDetails(CurrentUser.GroupId);
                        groupid = decimal.Parse(mmdet.Discount);
                    }
                    return ewf.MemberPrice * groupid / 100;
                }
                else
                {
                    //未登录
                    return ewf.MemberPrice;
                }
            }
            else
            {
                //当前商品不参加会员折扣
                return ewf.MemberPrice;
            }
        }
        /// <summary>
        /// 获取目录下产品数量
        /// </summary>
        public static string ProductNum(string categoryID)
        {
            ProductDB pro = new ProductDB();
            // categoryID must parse as an integer; the count comes back as text.
            return pro.GetCategoryProductNum(int.Parse(categoryID)).ToString();  
        }
        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="to"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        public void SendEMail(string to, string subject, string body)
        {
            System.Web.Mail.MailMessage message = new System.Web.Mail.MailMessage();
            // The sender shows SmtpAccount as the display name with SmtpMailbox as the address.
            message.From = "\"" + config.SmtpAccount + "\" <" + config.SmtpMailbox + ">";
            message.BodyFormat = System.Web.Mail.MailFormat.Html;
            // These CDO configuration fields switch on SMTP authentication, using the mailbox and
            // password from config.
            message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
            message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", config.SmtpMailbox);
            message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", config.SmtpPassword);
            // SmtpMail.SmtpServer is static, so this sets the server for every sender in the
            // process, not just this message.
            System.Web.Mail.SmtpMail.SmtpServer = config.SmtpServer;
            message.To = to;
            // The site name leads every subject, e.g. subject "Order" becomes SiteName + "-Order".
            message.Subject = config.SiteName + "-" + subject;
            message.Body = body;
            message.BodyEncoding = System.Text.Encoding.GetEncoding("utf-8");
            System.Web.Mail.SmtpMail.Send(message);
        }

        public string GetHelp(int catID, int topNum, bool isShowTitle, string target)
        {
            string content = "";
            ArticleDB infob = new ArticleDB();
            // Reads up to topNum articles of catID through a SqlDataReader, which is closed once
            // the loop ends.
            SqlDataReader dr = infob.GetArticles("", catID, 4, "desc", topNum);
            while (dr.Read())
            {
                content += "<li>";
                // Each link points to "/" + ShopFolder + "help-{category}-{article}.{html}". The
                // title attribute is added only when isShowTitle is true, and target is used as
                // passed.
                content += "<a href='/" + ShopFolder + "help-" + dr["ArticleCategoryID"] + "-" + dr["ArticleID"] + "." + config.html + "' " + (isShowTitle ? "title='" + dr["Title"] + "'" : "") + " target='" + target + "'>";
                content += dr["Title"];
                content += "</a>";
                content += "</li>";
            }
            dr.Close();
            return content;
        }

        public string GetAcitlceCatName(int catID)
        {
            ArticleCategoryDB infob = new ArticleCategoryDB();
            return infob.GetArticleCategoryDetails(catID).CategoryName;
        }
        /// <summary>
        /// 分割字符串
        /// </summary>
        /// <param name="text">字符串</param>
        /// <param name="len">指定长度</param>
        /// <param name="stext">分割符号</param>
        /// <returns></returns>
        public string SplitText(string text, int len, string stext)
        {
            return Utils.SplitText(text, len, stext);
        }
        public string PPFolder(string cid)
        {
            // The prefix length is the number of characters in MAX_VALUE's text form. When that is
            // 3 long, "123456" becomes "123", while IDs of 3 characters or fewer come back
            // unchanged.
            if (cid.Length <= MeltaRo.Common.Utils.MAX_VALUE.ToString().Length)
                return cid;
            else
                return cid.Substring(0, MeltaRo.Common.Utils.MAX_VALUE.ToString().Length);
        }
        public string GetRootCatID(string catID)
        {
            string catid = "";
            // Unlike PPFolder, a null ID or one shorter than that length yields an empty string;
            // an ID of exactly that length is returned whole.
            if (catID == null || catID.Length < MeltaRo.Common.Utils.MAX_VALUE.ToString().Length)
            {
            }
            else
                catid = catID.Substring(0, MeltaRo.Common.Utils.MAX_VALUE.ToString().Length);
            return catid;
        }
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="mobile">手机号</param>
        /// <param name="content">发送内容</param>
        /// <returns></returns>
        public string SendSMSMessage(string type, string mobile, string content)
        {
            bool active = false;
            // Only "OrderMake" sends anything; "MemberRegister" and every other type return ""
            // without calling SMSUtils.
            switch (type)
            {
                case "MemberRegister":
                    active = false;
                    break;
                case "OrderMake":
                    active = true;
                    break;
                default:
                    active = false;
                    break;
            }
            if (active)
            {
                // config.PhoneMessage is split on '|' and passed along with mobile and content;
                // the return text is whatever SMSUtils.SendSMS reports.
                string[] mobilelist = config.PhoneMessage.Split('|');
                return MeltaRo.SMS.SMSUtils.SendSMS(mobilelist, mobile, content);
            }
            else
                return "";
        }

        /// <summary>
        /// 刷新，跳转
        /// </summary>
        /// <param name="sec"></param>
        /// <param name="info"></param>
        /// <param name="url"></param>
        public void SetMetaRefresh(int sec, string info, string url)
        {
            // info is HTML-encoded first so its markup shows as text, then JavaScript-encoded so
            // it fits inside the double-quoted document.write string. A fresh Guid key lets
            // repeated calls each register their own block rather than replace one. The meta tag
            // moves the browser to url after sec seconds.
            ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">document.write(\"<div class='refresh'>" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(info)) + "</br>正在跳转......</div><meta http-equiv='refresh' content='" + sec.ToString() + "; url=" + url + "' />\");</script>");
        }

        public string GetIP()
        {
            return Utils.GetIP();
        }

        public void ShowMsg(string msg)
        {
            // A new Guid key per call means several messages on one page are all registered and
            // shown, rather than the last replacing the others.
            this.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">alert(\"" + EscapeJsString(msg) + "\");</script>");
        }

        private static string EscapeJsString(string s)
        {
            // Null becomes an empty string. Each escape keeps the text valid inside a quoted
            // JavaScript literal. Backslash and quotes are escaped, CR and LF become \r and \n,
            // and <, > and & become hex escapes, so a sequence such as "</script>" never appears
            // literally in the page. U+2028 and U+2029 are escaped because JavaScript treats them
            // as line terminators. E.g. Say "hi" becomes Say \"hi\".
            if (s == null)
                return "";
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
                    case '<': sb.Append("\\x3c"); break;
                    case '>': sb.Append("\\x3e"); break;
                    case '&': sb.Append("\\x26"); break;
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public void ShowMsg(string msg, string url)
        {
            // Writes straight into the response instead of registering a startup script, then ends
            // the response.
            Response.Write("<script type=\"text/javascript\">alert(\"" + EscapeJsString(msg) + "\");</script>");
            // An empty url reloads the current page; a null url throws when Length is read.
            if (url.Length == 0)
            {
                Response.Write("<script language=javascript>window.location=window.location.href;</script>");
            }
            else
            {
                Response.Write("<script language=javascript>this.location = \"" + EscapeJsString(url) + "\";</script>");
            }
            // Response.End stops processing by raising ThreadAbortException, so nothing after this
            // call in the caller runs.
            Response.End();
        }
        /// <summary>
        /// 如没登录跳转到登录页
        /// </summary>
        public void CheckLogin()
        {
            // Because ShowMsg ends the response, a guest is sent to Login.aspx with the current
            // raw URL encoded as ReturnUrl, and the rest of the page does not run; signed-in
            // members pass straight through.
            if (CurrentUser == null)
                ShowMsg("请先登录", webSite + "Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl));
        }
    }
}
