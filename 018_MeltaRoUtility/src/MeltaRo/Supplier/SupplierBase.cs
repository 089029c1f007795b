/*
 * Base page for the supplier area. Before the PreInit event it loads system configuration and a
 * fresh key challenge. It then offers localized text lookups, HTML mail through the configured
 * SMTP server, browser alert messages, login and product-ownership checks, and removal of the
 * logged-in supplier's cached info. State shared with other code lives in the "CurrentSupplier"
 * session entry and in the "SupplierInfo"+ID cache entry that SupplierDB.GetSupplierInfo fills.
 * Members that read config rely on OnPreInit having run, since the field initializer holds only an
 * empty ConfigDetails.
 */
namespace MeltaRo.Supplier
{
    using System;
    using System.Configuration;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Mail;
    using System.Web.UI;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.Utility;

    public class SupplierBase : System.Web.UI.Page
    {
        /// <summary>
        /// Regenerated on every request by initconfig through Utils.GetUKeyChallengeString.
        /// </summary>
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        /// <summary>
        /// Empty placeholder until OnPreInit replaces it with the stored system configuration.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        public static string ShopFolder = ConfigurationSettings.AppSettings["ShopFolder"];
        public static string webSite;

        /// <summary>
        /// The base URL is root-relative, so it keeps each request's own host, port and scheme.
        /// </summary>
        static SupplierBase()
        {
            webSite = "/" + ConfigurationSettings.AppSettings["ShopFolder"];
        }

        private void initconfig()
        {
            ConfigDB db = new ConfigDB();
            this.config = db.GetSystemConfig();
            this.strChallenge = Utils.GetUKeyChallengeString();
            // Copied from config after it has been replaced, so they match the stored settings for
            // this request.
            this.uKeyEnabled = this.config.uKeyEnabled;
            this.strUKeyCode = this.config.UKeyCode;
        }

        protected override void OnPreInit(EventArgs e)
        {
            // Runs before base.OnPreInit, so config and the challenge are ready before any PreInit
            // event handler runs.
            this.initconfig();
            base.OnPreInit(e);
        }

        public string GetSupplierResource(string name)
        {
            // A new Resource is built for each lookup, here from the Supplier folder's
            // SupplierResources.xml. Keys are lowercased before indexing. An empty string from the
            // indexer, from a missing key or an empty value, becomes the name plus "未定义".
            Resource resource = new Resource("Supplier", "SupplierResources.xml");
            string resourceString = resource[name.ToLower()];
            return (resourceString.Equals("") ? (name + "未定义") : resourceString);
        }

        public string GetWebUIResource(string name)
        {
            // Same lookup and same "未定义" result, against WebUIResources.xml in the WebUI folder.
            Resource resource = new Resource("WebUI", "WebUIResources.xml");
            string resourceString = resource[name.ToLower()];
            return (resourceString.Equals("") ? (name + "未定义") : resourceString);
        }

        public string GetManageResource(string name)
        {
            // Same lookup against ManageResources.xml in the Manage folder; its result is the last
            // fallback of GetResourceString.
            Resource resource = new Resource("Manage", "ManageResources.xml");
            string resourceString = resource[name.ToLower()];
            return (resourceString.Equals("") ? (name + "未定义") : resourceString);
        }

        /// <summary>
        /// The getters return the name with the "未定义" suffix for a missing key, so that value
        /// leads to the fallbacks to Supplier and Manage resources.
        /// </summary>
        public string GetResourceString(string name)
        {
            string resourceText = string.Empty;
            resourceText = this.GetWebUIResource(name);
            if (resourceText.Equals(name + "未定义"))
            {
                resourceText = this.GetSupplierResource(name);
            }
            if (resourceText.Equals(name + "未定义"))
            {
                resourceText = this.GetManageResource(name);
            }
            // If no file has the key, the Manage result is returned, e.g. "Save" missing
            // everywhere gives "Save未定义".
            return resourceText;
        }

        public void SendEMail(string to, string subject, string body)
        {
            MailMessage message = new MailMessage();
            // The From header puts SmtpAccount in quotes as display name before SmtpMailbox in
            // angle brackets.
            message.From = "\"" + this.config.SmtpAccount + "\" <" + this.config.SmtpMailbox + ">";
            message.BodyFormat = MailFormat.Html;
            // These CDO configuration fields turn on basic SMTP authentication, with SmtpMailbox
            // as user name and SmtpPassword as password.
            message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
            message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", this.config.SmtpMailbox);
            message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", this.config.SmtpPassword);
            // SmtpMail.SmtpServer is static, so this sets the server for every send in the
            // process.
            SmtpMail.SmtpServer = this.config.SmtpServer;
            message.To = to;
            // The site name prefixes the subject, e.g. SiteName "Shop" and subject "Order" give
            // "Shop-Order".
            message.Subject = this.config.SiteName + "-" + subject;
            message.Body = body;
            message.BodyEncoding = System.Text.Encoding.GetEncoding("gb2312");
            SmtpMail.Send(message);
        }

        public string PPFolder(string cid)
        {
            // Returns as many leading characters of cid as Utils.MAX_VALUE has when written out. A
            // shorter cid makes Substring throw ArgumentOutOfRangeException.
            return cid.Substring(0, MeltaRo.Common.Utils.MAX_VALUE.ToString().Length);
        }

        public void ClearSupplierCache()
        {
            // The key matches the one SupplierDB.GetSupplierInfo caches under, so its next call
            // reloads from the database. With no supplier logged in, CurrentSupplier is null and
            // this line throws.
            string cacheKey = "SupplierInfo" + this.CurrentSupplier.SupplierID.ToString();
            if (HttpContext.Current.Cache[cacheKey] != null)
            {
                HttpContext.Current.Cache.Remove(cacheKey);
            }
        }

        public MeltaRo.Entity.ShopAdminDetail CurrentSupplier
        {
            get
            {
                if (HttpContext.Current.Session["CurrentSupplier"] != null)
                {
                    return (MeltaRo.Entity.ShopAdminDetail) HttpContext.Current.Session["CurrentSupplier"];
                }
                return null;
            }
        }

        public void ShowMsg(string msg)
        {
            // A new GUID key per call lets several messages on one page each register, since a
            // repeated key is ignored. Double quotes in msg are backslash-escaped to stay inside
            // the JavaScript string.
            base.ClientScript.RegisterStartupScript(base.GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">alert(\"" + msg.Replace("\"", "\\\"") + "\");</script>");
        }

        public void ShowMsg(string msg, string url)
        {
            // Writes straight to the response and then ends it, so nothing after the call in the
            // page runs. An empty url reloads the current page; otherwise the browser is sent to
            // url.
            base.Response.Write("<script type=\"text/javascript\">alert(\"" + msg.Replace("\"", "\\\"") + "\");</script>");
            if (url.Length == 0)
            {
                base.Response.Write("<script language=javascript>window.location=window.location.href;</script>");
            }
            else
            {
                base.Response.Write("<script language=javascript>this.location = \"" + url + "\";</script>");
            }
            base.Response.End();
        }

        /// <summary>
        /// 商品是否属于当前商家
        /// </summary>
        public bool IsOwnProduct(int productID)
        {
            MeltaRo.Entity.ProductDetail product = PdtDB.GetPdtDetail(productID);
            // False when the product doesn't exist. When it does exist and no supplier is logged
            // in, reading SupplierID throws.
            return product != null && product.SupplierID == this.CurrentSupplier.SupplierID;
        }

        public void CheckLogin()
        {
            if (this.CurrentSupplier == null)
            {
                // The current raw URL is URL-encoded as ReturnUrl, and ShowMsg ends the response.
                // E.g. with ShopFolder "shop/" the target is "/shop/SupplierLogin.aspx?ReturnUrl="
                // followed by the encoded URL.
                this.ShowMsg("请先登录", webSite + "SupplierLogin.aspx?ReturnUrl=" + HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl));
            }
        }
    }
}
