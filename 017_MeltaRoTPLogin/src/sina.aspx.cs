/*
 * Signs a site member in through the provider's three-legged OAuth 1.0 flow, then issues a
 * forms-authentication cookie. On the first visit there is no oauth_verifier, so getRequestToken
 * gets a request token, keeps it and its secret in Session, and sends the browser to the authorize
 * page. The provider sends the browser back with oauth_token and oauth_verifier, and Page_Load
 * then calls getAccessToken. That method needs the secret saved by the first leg. It replaces the
 * Session entries with the access token pair and calls verify_credentials, which reads the profile
 * XML and maps the account id to a local member. Session is the only state carried between the two
 * requests, so both legs must run in the same session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections.Specialized;
using System.Xml;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Logger;

namespace MeltaRo.TPLogin
{
    public partial class sina : WebUI.WebUIBase
    {
        #region Preferences

        /// <summary>
        /// Generates nonces and timestamps, signs requests and performs the HTTP GETs used by all
        /// three methods.
        /// </summary>
        private OAuthBase oAuth = new OAuthBase();
        private SharedLoginDB shDB = new SharedLoginDB();
        /// <summary>
        /// Starts as an empty object and is replaced in Page_Load with the stored provider row.
        /// </summary>
        public SharedLoginDetails shareDesils = new SharedLoginDetails();

        private string apiKey = "";
        private string apiKeySecret = "";
        /// <summary>
        /// Built in Page_Load from webSite plus the stored ShlonCallback path and sent to the
        /// authorize page as oauth_callback, which is where the provider returns the browser for
        /// the second leg.
        /// </summary>
        private string verify_url = "";

        #endregion Preferences

        protected void Page_Load(object sender, EventArgs e)
        {
            // Row 2 holds this provider's consumer key, secret and callback path. It is reloaded
            // on every request, including the callback, because page fields are not kept between
            // requests.
            shareDesils = shDB.GetSharedLoginDetails(2);
            apiKey = shareDesils.apiKey.ToString().Trim();
            apiKeySecret = shareDesils.apiKeySecret.ToString().Trim();
            verify_url = webSite + shareDesils.ShlonCallback.ToString().Trim();

            // Only a non-empty oauth_verifier marks the callback. Any other request, even one
            // carrying oauth_token alone, starts the flow again with a new request token.
            if (!string.IsNullOrEmpty(Request["oauth_verifier"]))
            {
                getAccessToken(Request["oauth_token"].ToString(), Request["oauth_verifier"].ToString());
            }
            else
            {
                getRequestToken();
            }
        }

        /// <summary>
        /// 返回授权需要的Token和Signature
        /// </summary>
        public void getRequestToken()
        {
            Uri url = new Uri("https://api.t.sina.com.cn/oauth/request_token");// request_url

            string nonce = oAuth.GenerateNonce();
            string timeStamp = oAuth.GenerateTimeStamp();
            string normalizedUrl = "";
            string normalizedRequestParameters = "";
            // Request-token leg: there is no token and no token secret yet, so both are empty and
            // the signing key comes from the consumer secret alone. The verifier is empty too.
            string signature = oAuth.GenerateSignature(url, apiKey, apiKeySecret, string.Empty, string.Empty, "GET", timeStamp, nonce, string.Empty, "", "", out normalizedUrl, out normalizedRequestParameters);
            // The base64 signature can contain +, / and =, which a query string would misread, so
            // it is URL-encoded before it is appended.
            signature = HttpUtility.UrlEncode(signature);

            // The query repeats the nonce and timestamp that were signed. If they differed, the
            // provider could not rebuild the same signature.
            StringBuilder sbRequest = new StringBuilder(url.ToString());
            sbRequest.AppendFormat("?oauth_consumer_key={0}&", apiKey);
            sbRequest.AppendFormat("oauth_nonce={0}&", nonce);
            sbRequest.AppendFormat("oauth_signature={0}&", signature);
            sbRequest.AppendFormat("oauth_signature_method={0}&", "HMAC-SHA1");
            sbRequest.AppendFormat("oauth_timestamp={0}&", timeStamp);
            sbRequest.AppendFormat("oauth_version={0}", "1.0");
            // The reply is parsed as a form-encoded body such as
            // oauth_token=a&oauth_token_secret=b. Only its length is logged, which keeps the token
            // secret out of the log.
            string response = oAuth.WebRequestGet(sbRequest.ToString());
            MeltaRoLogger.AddTPLoginLogger("sina->getRequestToken: response length " + response.Length);

            string requestToken = string.Empty;
            string requestTokenSecret = string.Empty;
            //设置Session
            if (response.Length > 0)
            {
                NameValueCollection qs = HttpUtility.ParseQueryString(response);
                if (qs["oauth_token"] != null)
                {
                    requestToken = qs["oauth_token"];
                    requestTokenSecret = qs["oauth_token_secret"];
                }
            }
            // These entries are written even when the reply had no token, in which case both are
            // empty strings. getAccessToken signs with this secret on the callback request, so it
            // must still be in Session then.
            Session["oauth_token"] = requestToken;
            Session["oauth_token_secret"] = requestTokenSecret;

            // Response.Redirect ends the response here, so nothing after it runs on this request.
            Response.Redirect("https://api.t.sina.com.cn/oauth/authorize?oauth_token=" + requestToken + "&oauth_callback=" + this.verify_url);
        }

        /// <summary>
        /// 返回AccessToken
        /// </summary>
        public void getAccessToken(string requestToken, string oauth_verifier)
        {
            Uri url = new Uri("https://api.t.sina.com.cn/oauth/access_token");

            string nonce = oAuth.GenerateNonce();
            string timeStamp = oAuth.GenerateTimeStamp();
            string normalizedUrl = "";
            string normalizedRequestParameters = "";

            // Signs with the request token from the callback and the secret saved by
            // getRequestToken, and includes the verifier in the signed parameters. If the session
            // no longer holds the secret, ToString on null throws before any request is sent.
            string signature = oAuth.GenerateSignature(url, apiKey, apiKeySecret, requestToken, Session["oauth_token_secret"].ToString(), "Get", timeStamp, nonce, oauth_verifier, "", "", out normalizedUrl, out normalizedRequestParameters);
            signature = oAuth.UrlEncode(signature);

            StringBuilder sbRequest = new StringBuilder(url.ToString());
            sbRequest.AppendFormat("?oauth_consumer_key={0}&", apiKey);
            sbRequest.AppendFormat("oauth_nonce={0}&", nonce);
            sbRequest.AppendFormat("oauth_timestamp={0}&", timeStamp);
            sbRequest.AppendFormat("oauth_signature_method={0}&", "HMAC-SHA1");
            sbRequest.AppendFormat("oauth_version={0}&", "1.0");
            sbRequest.AppendFormat("oauth_signature={0}&", signature);
            sbRequest.AppendFormat("oauth_token={0}&", requestToken);
            sbRequest.AppendFormat("oauth_verifier={0}", oauth_verifier);
            string response = oAuth.WebRequestGet(sbRequest.ToString());
            MeltaRoLogger.AddTPLoginLogger("sina->getAccessToken: response length " + response.Length);
            string accessToken = string.Empty;
            string accessTokenSecret = string.Empty;
            string userId = string.Empty;
            //解析返回值，并写入Session
            if (response.Length > 0)
            {
                // Besides the token pair, the reply carries user_id, which is kept in Session as
                // User_Id.
                NameValueCollection qs = HttpUtility.ParseQueryString(response);
                if (qs["oauth_token"] != null)
                {
                    accessToken = qs["oauth_token"];
                    accessTokenSecret = qs["oauth_token_secret"];
                    userId = qs["user_id"];
                }
            }



            // Overwrites the request-token pair because verify_credentials reads the token and
            // secret from these same keys. Calling it before these writes would sign with the
            // request token instead of the access token.
            Session["oauth_token"] = accessToken;
            Session["oauth_token_secret"] = accessTokenSecret;
            Session["User_Id"] = userId;
            verify_credentials();
        }

        /// <summary>
        /// 测试是否授权成功，并取得用户信息
        /// </summary>
        public void verify_credentials()
        {
            Uri url = new Uri("https://api.t.sina.com.cn/account/verify_credentials.xml");
            string nonce = oAuth.GenerateNonce();
            string timeStamp = oAuth.GenerateTimeStamp();
            string normalizedUrl = "";
            string normalizedRequestParameters = "";

            // Signed with the access token pair from Session. No verifier is used at this step.
            string signature = oAuth.GenerateSignature(url, apiKey, apiKeySecret, Session["oauth_token"].ToString(), Session["oauth_token_secret"].ToString(), "Get", timeStamp, nonce, string.Empty, "", "", out normalizedUrl, out normalizedRequestParameters);
            signature = HttpUtility.UrlEncode(signature);

            StringBuilder sbRequest = new StringBuilder(url.ToString());
            sbRequest.AppendFormat("?oauth_consumer_key={0}&", apiKey);
            sbRequest.AppendFormat("oauth_nonce={0}&", nonce);
            sbRequest.AppendFormat("oauth_timestamp={0}&", timeStamp);
            sbRequest.AppendFormat("oauth_signature_method={0}&", "HMAC-SHA1");
            sbRequest.AppendFormat("oauth_version={0}&", "1.0");
            sbRequest.AppendFormat("oauth_signature={0}&", signature);
            sbRequest.AppendFormat("oauth_token={0}&", Session["oauth_token"].ToString());
            string response = oAuth.WebRequestGet(sbRequest.ToString());
            MeltaRoLogger.AddTPLoginLogger("sina->verify_credentials:" + response);
            string user_id = "";
            string nickname = "";
            string username = "";
            string province = "";
            string city = "";
            string location = "";
            string description = "";
            string userUrl = "";
            string head = "";
            string domain = "";
            string gender = "";
            string followers_count = "";
            string friends_count = "";
            string statuses_count = "";
            string favourites_count = "";
            string created_at = "";
            string following = "";
            string verified = "";

            // XmlResolver is null, so no external DTDs or entities are fetched while loading. An
            // empty or non-XML reply makes LoadXml throw before user_id is checked.
            XmlDataDocument doc = new XmlDataDocument();
            doc.XmlResolver = null;
            doc.LoadXml(response);



            // GetElementsByTagName matches at any depth and each loop overwrites its variable. The
            // value kept is therefore the last matching element in document order, or an empty
            // string when none exists; the same holds for every loop below.
            foreach (XmlNode node in doc.GetElementsByTagName("id"))
            {
                user_id = node.InnerXml;
            }

            foreach (XmlNode node in doc.GetElementsByTagName("screen_name"))
            {
                nickname = node.InnerXml;
            }

            foreach (XmlNode node in doc.GetElementsByTagName("name"))
            {
                username = node.InnerXml;
            }

            foreach (XmlNode node in doc.GetElementsByTagName("province"))
            {
                province = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("city"))
            {
                city = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("location"))
            {
                location = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("description"))
            {
                description = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("url"))
            {
                userUrl = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("profile_image_url"))
            {
                head = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("domain"))
            {
                domain = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("gender"))
            {
                gender = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("followers_count"))
            {
                followers_count = node.InnerXml;
            }

            foreach (XmlNode node in doc.GetElementsByTagName("friends_count"))
            {
                friends_count = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("statuses_count"))
            {
                statuses_count = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("favourites_count"))
            {
                favourites_count = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("created_at"))
            {
                created_at = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("following"))
            {
                following = node.InnerXml;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("verified"))
            {
                verified = node.InnerXml;
            }
            // openType is 1 only when gender is exactly "f". Any other value, including an empty
            // one, gives 0.
            int openType = 0;
            if (gender == "f")
            {
                openType = 1;
            }
            //测试是否授权成功，并取得用户资料
            if (user_id.Length > 0)
            {
                MemberDB memberDB = new MemberDB();
                int retailid = 0;
                int Ret_id = 0;
                string _error = string.Empty;
                string packCode = string.Empty;
                // The optional code cookie is upper-cased and DES-decrypted into packCode. Without
                // the cookie, packCode stays empty.
                if (Request.Cookies["code"]!=null)
                {
                    packCode = Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(), "CHANGEME");
                }
                // Passes the provider's id, a picture name made from a fresh nonce, an empty
                // email, openType, the name value, packCode, the client IP and the source tag
                // "sina". The local member id, a second id and an error text come back through the
                // ref parameters.
                TPMemberDB.TPMemberLogin(user_id, Utils.CreatePicName(oAuth.GenerateNonce()), "", openType, DateTime.Now, username,
                    packCode, "", Utils.GetIP(), "sina",
                    ref retailid, ref Ret_id, ref _error);
                // A positive retailid means TPMemberLogin returned a local member. Zero or less
                // leaves the user signed out and shows _error.
                if (retailid > 0)
                {
                    Session["CurrentUser"] = memberDB.GetMemberDetails(retailid);
                    // Ticket version 1, named with the member id, valid for one day, persistent,
                    // with "Member" as user data. FormsAuthentication reads it back from the forms
                    // cookie on later requests.
                    FormsAuthenticationTicket _ticket = new FormsAuthenticationTicket(1, retailid.ToString(), DateTime.Now, DateTime.Now.AddDays(1), true, "Member");
                    //字符加密
                    string _encryptedTicket = FormsAuthentication.Encrypt(_ticket);
                    //生成Cookies
                    HttpCookie _cookie = new HttpCookie(FormsAuthentication.FormsCookieName, _encryptedTicket);
                    Context.Response.Cookies.Add(_cookie);
                }
                else
                {

                    Response.Write(Utils.ShowMsg(_error.ToString()));
                }
            }
            else
            {
                // The profile reply has no id. The raw response becomes the exception message, and
                // the redirect below is skipped.
                throw new Exception(response);
            }
            // Both the success and the failure branch reach this line, so the redirect output
            // follows any message written by ShowMsg.
            Response.Write(Utils.Redirect(webSite + "Default.aspx"));
        }
    }
}
