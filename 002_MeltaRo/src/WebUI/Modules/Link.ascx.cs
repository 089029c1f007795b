/*
 * Builds the link block of a page as HTML strings, and can also bind the same links to a DataList.
 * Page_Load loads the system configuration into config first. The string builders read
 * config.LinkLogoHeight and config.LinkLogoWidth, so they only give correct logo sizes after Load
 * has run. Each builder gets a SqlDataReader from LinkDB and walks it once, writing an image link
 * when the Logo column is non-empty and a text link otherwise, then closes the reader. The
 * three-argument GetLinks also checks a cached license record and may append one extra link before
 * closing the table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
    /// <summary>
    /// Link 的摘要说明。
    /// </summary>
    public class Link : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.DataList dlLink;
        protected System.Web.UI.WebControls.DataList dlLinks;
        /// <summary>
        /// Starts as a default ConfigDetails and is replaced on every Load, so logo sizes read
        /// before that come from the default object.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Page.Load Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();            
        }
        #region 调用多国语言包
        /// <summary>
        /// Passes the key to WebUtils.GetString and returns its result unchanged.
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #endregion
        /// <summary>
        /// getLinks
        /// </summary>
        /// <returns></returns>
        public string GetLinks()
        {
            LinkDB myLink = new LinkDB();
            // The whole list sits in one upward-scrolling marquee that pauses while the mouse is
            // over it; each entry gets a <br> before and after, so consecutive links are separated
            // by two breaks.
            string mystr = "<marquee direction=up onmouseover=this.stop() onmouseout=this.start() scrollamount=1 scrolldelay=4 width=100%><table width=100% cellspacing=0 cellpadding=0><tr><td align=center>";
            SqlDataReader myReader = myLink.GetLinks("pass", 1);
            while (myReader.Read())
            {
                // A non-empty Logo gives an image sized from config; an empty one falls back to
                // the Name text styled with linkstyle.
                if (myReader["Logo"].ToString() != "")
                {
                    // Url, Remark and Logo all go through HtmlText, because each lands inside a
                    // single-quoted attribute.
                    mystr = mystr + "<br><a href='" + HtmlText(myReader["Url"]) + "' target=_blank title='" + HtmlText(myReader["Remark"]) + "'><img src='" + HtmlText(myReader["Logo"]) + "' border='0' height=" + config.LinkLogoHeight + " width=" + config.LinkLogoWidth + "></a>";
                }
                else
                {
                    mystr = mystr + "<br><a href='" + HtmlText(myReader["Url"]) + "' target=_blank title='" + HtmlText(myReader["Remark"]) + "' class='linkstyle'>" + HtmlText(myReader["Name"]) + "</a>";
                }
                mystr = mystr + "<br>";
            }
            myReader.Close();
            mystr = mystr + "</td></tr></table></marquee>";
            return mystr;
        }
        /// <summary>
        /// HtmlEncode escapes &lt;, &gt;, &amp; and double quotes, and the Replace makes sure
        /// single quotes are escaped too; for example O'Brien becomes O&amp;#39;Brien. DBNull turns
        /// into an empty string through ToString.
        /// </summary>
        private static string HtmlText(object value)
        {
            return HttpUtility.HtmlEncode(value.ToString()).Replace("'", "&#39;");
        }
        /// <summary>
        /// scrollType picks the layout: 1 scrolls up and puts two breaks after each entry, 2
        /// scrolls left and puts a full-width space after each entry, and other values give no
        /// opening marquee. The marquee is only emitted when isMove is true. sum is passed through
        /// to LinkDB as an extra filter.
        /// </summary>
        public string GetLinks(string sum, int scrollType, bool isMove)
        {
            LinkDB myLink = new LinkDB();
            string mystr = "";
            // For example, scrollType 2 with isMove true opens a left-scrolling marquee, and the
            // links then run in a single row separated by full-width spaces.
            if (scrollType == 1)
            {
                if (isMove)
                    mystr = "<marquee direction=up onmouseover=this.stop() onmouseout=this.start() scrollamount=1 scrolldelay=4 width=100%>";
            }
            if (scrollType == 2)
            {
                if (isMove)
                    mystr = "<marquee direction=left onmouseover=this.stop() onmouseout=this.start() scrollamount=1 scrolldelay=4 width=100%>";
            }
            mystr = mystr + "<table width=100% cellspacing=0 cellpadding=0><tr><td align=center>";
            SqlDataReader myReader = myLink.GetLinks("pass", 1, sum); 
            while (myReader.Read())
            {
                if (myReader["Logo"].ToString() != "")
                {
                    mystr = mystr + "<a href='" + HtmlText(myReader["Url"]) + "' target=_blank title='" + HtmlText(myReader["Remark"]) + "'><img src='" + HtmlText(myReader["Logo"]) + "' border='0' height=" + config.LinkLogoHeight + " width=" + config.LinkLogoWidth + "></a>";
                }
                else
                {
                    mystr = mystr + "<a href='" + HtmlText(myReader["Url"]) + "' target=_blank title='" + HtmlText(myReader["Remark"]) + "'>" + HtmlText(myReader["Name"]) + "</a>";
                }
                // The separator follows every entry, including the last one.
                if (scrollType == 1)
                    mystr = mystr + "<br><br/>";
                else
                    mystr = mystr + "　";
            }
            myReader.Close();

            // The license record is shared application-wide through the ASP.NET cache under the
            // key Licenses, so validation only runs when the entry is absent.
            LicxDetails license = (LicxDetails)(HttpContext.Current.Cache["Licenses"]);

            if (license == null)
            {
                ConfigDB configDB = new ConfigDB();
                // Validation uses the full URL of the request that missed the cache, and that
                // result is then reused by every later request.
                license = ConfigDB.ValidateLicense(this.Request.Url.ToString());
                // DateTime.MaxValue means no absolute expiry, so the one-day sliding window drops
                // the entry after a day without reads. High priority keeps it late in eviction,
                // and Add leaves an entry alone if another request stored one first.
                HttpContext.Current.Cache.Add("Licenses", license, null, DateTime.MaxValue, TimeSpan.FromDays(1), System.Web.Caching.CacheItemPriority.High, null);
            }
            // Unlicensed installs, and licensed ones past ExpireDate, get one extra link after the
            // database links, using the same separator rule.
            if (!license.Licensed)
            {
                mystr = mystr + "<a href='http://www.vendor.example' target=_blank title='xpshop商城系统'>商城系统</a>";
                if (scrollType == 1)
                    mystr = mystr + "<br><br/>";
                else
                    mystr = mystr + "　";
            }
            else
            {
                // ExpireDate is a string parsed with the current culture on every call; a format
                // DateTime.Parse cannot read throws FormatException.
                if (DateTime.Now > DateTime.Parse(license.ExpireDate))
                {
                    mystr = mystr + "<a href='http://www.vendor.example' target=_blank title='xpshop商城系统'>商城系统</a>";
                    if (scrollType == 1)
                        mystr = mystr + "<br><br/>";
                    else
                        mystr = mystr + "　";
                }
            }
            mystr = mystr + "</td></tr></table>";
            // The closing tag depends only on isMove.
            if (isMove)
                mystr = mystr + "</marquee>";
            return mystr;
        }
        /// <summary>
        /// 设置Logo图片
        /// </summary> 
        public string GetTitlePic(string picMember,string title)
        {
            string str;
            // A whitespace-only picMember counts as empty and gives the title in a span of class
            // tt; Trim requires picMember to be non-null.
            if (picMember.Trim() != "")
            {
                str = "<img src=" + picMember + " border=0 alt=" + title + ">";
            }
            else
            {
                str = "<span class=tt>" + title + "</span>";
            }
            return str;
        }
        public string GetFrameCss(string cssMember,string defaultCss)
        {
            // Returns defaultCss when cssMember is blank after trimming; otherwise returns
            // cssMember as given, untrimmed.
            if (cssMember.Trim() == "")
            {
                return defaultCss;
            }
            else
            {
                return cssMember;
            }
        }
        /// <summary>
        /// Binds the same LinkDB query as GetLinks() to dlLinks; DataBind reads every row before
        /// the reader is closed.
        /// </summary>
        public void BindLinkList()
        {
            LinkDB mylink = new LinkDB();
            SqlDataReader myReader = mylink.GetLinks("pass", 1);
            dlLinks.DataSource = myReader;
            dlLinks.DataBind();
            myReader.Close();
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

    }
}
