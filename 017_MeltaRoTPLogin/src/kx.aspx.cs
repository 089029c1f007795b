/*
 * Performs a three-leg OAuth 1.0 login with a remote service through OAuthBase.GenerateSignature,
 * then signs the user into the site from an XML profile. Page_Load loads credentials from
 * shared-login record 7 and branches on oauth_verifier. Without it, getRequestToKen obtains a
 * request token, saves it and its secret in Session and redirects to authorization. With it,
 * getAccessToken signs with the saved secret and the verifier and passes the new access token
 * straight to verify_credentials, which reads uid, name, gender and logo50 from the XML, logs the
 * member in via TPMemberDB, sets a forms cookie and sends the browser home.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Collections.Specialized;
using MeltaRo.Common;
using MeltaRo.WebUI;
using MeltaRo.Utility;

namespace MeltaRo.TPLogin
{
    public class KaixinLoginPage : MeltaRo.WebUI.WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region 参数
        private OAuthBase oAuth = new OAuthBase();
        private SharedLoginDB shDB = new SharedLoginDB();
        public SharedLoginDetails shareDesils = new SharedLoginDetails();
        private string apiKey = "";
        private string apiKeySecret = "";
        private string verify_url = "";
        private string fields = "uid,name,gender,hometown,city,status,logo120,logo50,birthday,bodyform,blood,marriage,trainwith,interest,favbook,favmovie,favtv,idol,motto,wishlist,intro,education,schooltype,school,class,year,career,company,dept,beginyear,beginmonth,endyear,endmonth,isStar";

        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // Key, secret and callback path must all be set before either branch, because every
            // request below is signed with them.
            shareDesils = shDB.GetSharedLoginDetails(7);
            apiKey = shareDesils.apiKey.ToString().Trim();
            apiKeySecret = shareDesils.apiKeySecret.ToString().Trim();
            verify_url = webSite + shareDesils.ShlonCallback.ToString().Trim();
            // The branch keys off oauth_verifier; on that callback oauth_token is also read with
            // ToString, so both must be in the query string.
            if (Request.QueryString["oauth_verifier"] != null)
            {
                getAccessToken(Request.QueryString["oauth_token"].ToString(), Request.QueryString["oauth_verifier"]);
            }
            else
            {
                getRequestToKen();
            }
        }

        #region 获取未授权的Request Token
        public void getRequestToKen()
        {
            Uri uri = new Uri("http://api.kaixin001.com/oauth/request_token");
            string timeStamp = oAuth.GenerateTimeStamp();
            string nonce = oAuth.GenerateNonce();
            string normalizedUrl, normalizedRequestParameters;
            string verify = verify_url.ToString();

            // Passes empty strings where getAccessToken passes the request token and its secret,
            // and hands in verify_url; the two normalized out values are not used afterward.
            string signature = oAuth.GenerateSignature(uri, apiKey, apiKeySecret, string.Empty, string.Empty,
"GET", timeStamp, nonce, string.Empty, verify, "", out normalizedUrl, out normalizedRequestParameters);

            // The signature is encoded once here and inserted as-is into the query, so it must not
            // be encoded again below.
            signature = oAuth.UrlEncode(signature);
            // The order of these pairs does not affect the signature, since OAuth 1.0 sorts
            // parameters when building the signature base string.
            StringBuilder sb = new StringBuilder(uri.ToString());
            sb.AppendFormat("?oauth_consumer_key={0}&", apiKey);
            sb.AppendFormat("oauth_signature_method={0}&", "HMAC-SHA1");
            sb.AppendFormat("oauth_signature={0}&", signature);
            sb.AppendFormat("oauth_timestamp={0}&", timeStamp);
            sb.AppendFormat("oauth_nonce={0}&", nonce);
            sb.AppendFormat("oauth_callback={0}&", oAuth.UrlEncode(verify_url));
            sb.AppendFormat("oauth_version={0}", "1.0");
            //获取未授权通过的token等
            string resultStr = oAuth.WebRequestGet(sb.ToString());
            // Masks oauth_token_secret before logging, e.g. "oauth_token_secret=s&x=1" is logged
            // as "oauth_token_secret=***&x=1".
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("kx->getRequestToKen:" + Regex.Replace(resultStr, "oauth_token_secret=[^&]*", "oauth_token_secret=***"));
            string oauthToken = string.Empty;
            string oauthToken_secret = string.Empty;
            // An empty reply, or one without oauth_token, leaves both values empty and the
            // redirect still runs.
            if (resultStr.Length > 0)
            {
                NameValueCollection qscoll = HttpUtility.ParseQueryString(resultStr);
                if (qscoll["oauth_token"] != null)
                {
                    oauthToken = qscoll["oauth_token"];
                    oauthToken_secret = qscoll["oauth_token_secret"];
                }
            }
            // Both are stored, but only the secret is read back later; getAccessToken takes the
            // token from the callback query instead.
            Session["oauth_token"] = oauthToken;
            Session["oauth_token_secret"] = oauthToken_secret;
            // Response.Redirect with default arguments ends this response, so the flow resumes
            // only when the provider calls back.
            Response.Redirect("http://api.kaixin001.com/oauth/authorize?oauth_token=" + oauthToken + "&oauth_callback=" + oAuth.UrlEncode(verify_url));
        }

        #endregion

        #region 获取授权的Request Token
        public void getAccessToken(string requestToken, string oauth_verifier)
        {
            Uri uri = new Uri("http://api.kaixin001.com/oauth/access_token");
            string timeStamp = oAuth.GenerateTimeStamp();
            string nonce = oAuth.GenerateNonce();
            string normalizedUrl, normalizedRequestParameters;
            string verify = verify_url;

            // Signs with the request token, its secret from Session and the callback's verifier;
            // Session must still hold the secret set on the first visit.
            string signature = oAuth.GenerateSignature(uri, apiKey, apiKeySecret, requestToken, Session["oauth_token_secret"].ToString(),
"GET", timeStamp, nonce, oauth_verifier, verify, "", out normalizedUrl, out normalizedRequestParameters);

            signature = oAuth.UrlEncode(signature);
            StringBuilder sb = new StringBuilder(uri.ToString());
            sb.AppendFormat("?oauth_consumer_key={0}&", apiKey);
            sb.AppendFormat("oauth_token={0}&", requestToken);
            sb.AppendFormat("oauth_signature_method={0}&", "HMAC-SHA1");
            sb.AppendFormat("oauth_signature={0}&", signature);
            sb.AppendFormat("oauth_timestamp={0}&", timeStamp);
            sb.AppendFormat("oauth_nonce={0}&", nonce);
            sb.AppendFormat("oauth_version={0}&", "1.0");
            sb.AppendFormat("oauth_callback={0}&", oAuth.UrlEncode(verify_url));
            // The verifier goes last, with no trailing "&", closing the query.
            sb.AppendFormat("oauth_verifier={0}", oauth_verifier);
            //获取授权
            string resultStr = oAuth.WebRequestGet(sb.ToString());
            // Same masking as the request-token step keeps the access token secret out of the log.
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("kx->getAccessToken:" + Regex.Replace(resultStr, "oauth_token_secret=[^&]*", "oauth_token_secret=***"));
            string oauthToken = string.Empty;
            string oauthToken_secret = string.Empty;
            // Without oauth_token in the reply, empty strings reach verify_credentials.
            if (resultStr.Length > 0)
            {
                NameValueCollection qscoll = HttpUtility.ParseQueryString(resultStr);
                if (qscoll["oauth_token"] != null)
                {
                    oauthToken = qscoll["oauth_token"];
                    oauthToken_secret = qscoll["oauth_token_secret"];
                }
            }
            // The access token and secret are used immediately in this request and are not stored.
            verify_credentials(oauthToken, oauthToken_secret);
        }

        #endregion

        #region 获取用户信息
        public void verify_credentials(string oauth_token, string oauth_token_secret)
        {
            Uri uri = new Uri("http://api.kaixin001.com/users/me.xml");
            string timeStamp = oAuth.GenerateTimeStamp();
            string nonce = oAuth.GenerateNonce();
            string normalizedUrl, normalizedRequestParameters;
            // No verifier or callback here; the access token and secret from getAccessToken form
            // the signing key.
            string signature = oAuth.GenerateSignature(uri, apiKey, apiKeySecret, oauth_token, oauth_token_secret,
"Get", timeStamp, nonce, string.Empty, "", "", out normalizedUrl, out normalizedRequestParameters);

            // Encoded with HttpUtility.UrlEncode rather than oAuth.UrlEncode as in the two token
            // steps.
            signature = HttpUtility.UrlEncode(signature);
            StringBuilder sb = new StringBuilder(uri.ToString());
            sb.AppendFormat("?oauth_consumer_key={0}&", apiKey);
            sb.AppendFormat("oauth_nonce={0}&", nonce);
            sb.AppendFormat("oauth_timestamp={0}&", timeStamp);
            sb.AppendFormat("oauth_signature_method={0}&", "HMAC-SHA1");
            sb.AppendFormat("oauth_signature={0}&", signature);
            sb.AppendFormat("oauth_token={0}&", oauth_token);
            sb.AppendFormat("oauth_version={0}", "1.0");
            string resultStr = oAuth.WebRequestGet(sb.ToString());
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("kx->verify_credentials:" + resultStr);
            string sresult = "";
            string userId = "";
            string userName = "";
            string sexual = "";
            string logo = "";
            // XmlResolver is null before loading, so external DTDs or entities are not fetched
            // while parsing the reply.
            System.Xml.XmlDataDocument xmlDoc = new System.Xml.XmlDataDocument();
            xmlDoc.XmlResolver = null;
            // LoadXml throws on an empty or non-XML reply, ending the request with an exception
            // before any check below.
            xmlDoc.LoadXml(resultStr);
            // Each loop keeps the inner XML of the last matching element anywhere in the document,
            // e.g. two name elements leave the second one's text; a missing tag leaves the empty
            // default.
            foreach (XmlNode xnode in xmlDoc.GetElementsByTagName("error_code")) { sresult = xnode.InnerXml; }
            foreach (XmlNode xnode in xmlDoc.GetElementsByTagName("uid")) { userId = xnode.InnerXml; }
            foreach (XmlNode xnode in xmlDoc.GetElementsByTagName("name")) { userName = xnode.InnerXml; }
            foreach (XmlNode xnode in xmlDoc.GetElementsByTagName("gender")) { sexual = xnode.InnerXml; }
            foreach (XmlNode xnode in xmlDoc.GetElementsByTagName("logo50")) { logo = xnode.InnerXml; }
            // Success is judged only by error_code being absent or empty.
            if (sresult.Length == 0)
            {
                // Gender text is parsed as an int, e.g. "1" gives 1; empty gives 0, and
                // non-numeric text makes int.Parse throw.
                int sex = sexual.Length > 0 ? int.Parse(sexual) : 0;

                MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
                int RetVal = 0;
                int MemberId = 0;
                string Message = string.Empty;
                string refeUrl = string.Empty;
                // The optional "code" cookie is upper-cased and DES-decrypted into a referrer
                // value; without it the value stays empty.
                if (Request.Cookies["code"] != null)
                {
                    refeUrl = MeltaRo.Common.Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(), "CHANGEME");
                }
                // Here the third argument is empty, the fourth is the parsed sex, the sixth is the
                // profile name and the tag is "kx"; results return by reference.
                TPMemberDB.TPMemberLogin(userId, MeltaRo.Common.Utils.CreatePicName(oAuth.GenerateNonce()), "", sex,
                                                        DateTime.Now, userName, refeUrl, "", MeltaRo.Common.Utils.GetIP(), "kx", ref RetVal, ref MemberId, ref Message);
                // A positive RetVal is used as the member id for Session and for the ticket's
                // name.
                if (RetVal > 0)
                {
                    this.Session["CurrentUser"] = memberDB.GetMemberDetails(RetVal);
                    //FormsAuthenticationTicket 类表示 ASP.NET 应用程序中所使用的标识的值
                    FormsAuthenticationTicket fat = new FormsAuthenticationTicket((1), RetVal.ToString(), DateTime.Now, DateTime.Now.AddDays(1), true, "Member");
                    // The ticket is version 1, persistent, valid one day, with user data "Member";
                    // encrypted, it becomes the forms cookie value.
                    string mkvalue = FormsAuthentication.Encrypt(fat);
                    HttpCookie mk = new HttpCookie(FormsAuthentication.FormsCookieName, mkvalue);
                    this.Context.Response.Cookies.Add(mk);
                }
                else
                {
                    // On refusal the message is written, and execution still falls through to the
                    // redirect below.
                    Response.Write(MeltaRo.Common.Utils.ShowMsg(Message.ToString()));
                }
            }
            else
            {
                // A non-empty error_code throws with the raw reply, skipping the redirect home.
                throw new Exception(resultStr);
            }
            // Runs after both success and refusal, writing Utils.Redirect output rather than
            // calling Response.Redirect.
            Response.Write(MeltaRo.Common.Utils.Redirect(webSite + "Default.aspx"));
        }
        #endregion
    }   
}
