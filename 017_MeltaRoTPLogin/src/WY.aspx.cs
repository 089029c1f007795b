/*
 * Runs a three-leg OAuth 1.0 HMAC-SHA1 login against a remote service and then signs the user into
 * the site. Page_Load reads the key, secret and callback path from shared-login record 8, then
 * either starts the flow or, when the callback brings back oauth_token, continues it.
 * getRequestToken keeps the temporary token secret in Session and redirects the browser to the
 * authorization page. On return, getAccessToken signs with that saved secret, trades it for an
 * access token and passes that straight to verify_credentials, which fetches the user, logs them
 * in through TPMemberDB and issues a forms-authentication cookie.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Collections.Specialized;
using MeltaRo.Common;
using MeltaRo.WebUI;
using MeltaRo.Utility;

namespace MeltaRo.TPLogin
{
    public class NeteaseLoginPage : MeltaRo.WebUI.WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region 参数
        /// <summary>
        /// One OAuthBase instance supplies every timestamp, nonce, URL encoding, signature and HTTP
        /// GET this page makes.
        /// </summary>
        private OAuthBase oAuth = new OAuthBase();
        private SharedLoginDB shDB = new SharedLoginDB();
        public SharedLoginDetails shareDesils = new SharedLoginDetails();
        private string apiKey = "";
        private string apiKeySecret = "";
        /// <summary>
        /// Absolute callback URL, site root plus the stored callback path; it is signed in the
        /// request-token call and sent again in the authorize redirect.
        /// </summary>
        private string verify_url = "";
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // apiKey and apiKeySecret must be loaded before either branch runs, because every
            // signature below depends on them.
            shareDesils = shDB.GetSharedLoginDetails(8);
            apiKey = shareDesils.apiKey.ToString().Trim();
            apiKeySecret = shareDesils.apiKeySecret.ToString().Trim();
            verify_url = webSite + shareDesils.ShlonCallback.ToString().Trim();
            // A present oauth_token marks the second visit, after the user authorized at the
            // provider; a first visit has no such parameter and starts the flow.
            if (Request.QueryString["oauth_token"] != null)
            {
                getAccessToken(Request.QueryString["oauth_token"].ToString().Trim());
            }
            else
            {
                // 显示授权
                getRequestToken();
            }
        }

        #region 获取未授权的Request Token
        public void getRequestToken()
        {
            string endPoint = "http://reg.163.com/services/oauth1/request_token";
            // Each entry is already a name=value pair; the callback is URL-encoded before signing
            // so the signed value matches the one sent.
            string[] pa = {
                             "oauth_timestamp=" + oAuth.GenerateTimeStamp(),
                             "oauth_signature_method=HMAC-SHA1",
                             "oauth_nonce=" + oAuth.GenerateNonce(),
                             "oauth_callback="+oAuth.UrlEncode(verify_url),
                             "oauth_version=1.0",
                             "oauth_consumer_key=" + apiKey
                         };
            // No token secret exists yet, so the HMAC key is the consumer secret followed by a
            // bare "&".
            string signature = oAuth.GenerateSign(endPoint, pa, "GET", apiKeySecret + "&");
            string PostString = string.Empty;
            // Appends every pair with a trailing "&", e.g. "a=1&b=2&", so the signature can be
            // added last without a separator check.
            for (int i = 0; i < pa.Length; i++)
            {
                PostString += pa[i] + "&";
            }
            endPoint = endPoint + "?" + PostString + "oauth_signature=" + oAuth.UrlEncode(signature);
            //获取未授权通过的token等
            string resultStr = oAuth.WebRequestGet(endPoint);
            // The regex masks the secret before logging, e.g. "oauth_token=t&oauth_token_secret=s"
            // is logged as "oauth_token=t&oauth_token_secret=***".
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("163->getRequestToken:" + Regex.Replace(resultStr, "oauth_token_secret=[^&]*", "oauth_token_secret=***"));
            string oauthToken = string.Empty;
            string oauthToken_secret = string.Empty;
            // An empty reply, or one without oauth_token, leaves token and secret empty, and the
            // redirect below still runs with an empty token.
            if (resultStr.Length > 0)
            {
                NameValueCollection qscoll = HttpUtility.ParseQueryString(resultStr);
                if (qscoll["oauth_token"] != null)
                {
                    oauthToken = qscoll["oauth_token"];
                    oauthToken_secret = qscoll["oauth_token_secret"];
                }
            }
            // Session carries the secret across the browser round trip; getAccessToken reads it
            // back to build its signing key.
            Session["oauth_token_secret"] = oauthToken_secret;
            // Response.Redirect with its default arguments ends the current response, so nothing
            // after it runs on this request.
            Response.Redirect("http://reg.163.com/oauth1/UserAuth.jsp?oauth_token=" + oauthToken + "&oauth_callback=" + oAuth.UrlEncode(verify_url));
        }
        #endregion

        #region 获取授权的Request Token
        public void getAccessToken(string oauth_token)
        {
            string endPoint = "http://reg.163.com/services/oauth1/access_token";
            string[] pa = {
                            "oauth_consumer_key=" + apiKey,
                            "oauth_token=" + oauth_token,
                            "oauth_signature_method=HMAC-SHA1",
                            "oauth_timestamp=" + oAuth.GenerateTimeStamp(),
                            "oauth_nonce=" + oAuth.GenerateNonce(),
                            "oauth_version=1.0"
                        };
            // Key is consumer secret, "&", then the request-token secret; this requires Session to
            // still hold the value stored on the first visit.
            string signature = oAuth.GenerateSign(endPoint, pa, "GET", apiKeySecret + "&" + Session["oauth_token_secret"].ToString());
            string PostString = string.Empty;
            for (int i = 0; i < pa.Length; i++)
            {
                PostString += pa[i] + "&";
            }
            endPoint = endPoint + "?" + PostString + "oauth_signature=" + oAuth.UrlEncode(signature);
            //获取授权
            string resultStr = oAuth.WebRequestGet(endPoint);
            // Same masking as in getRequestToken, so the access token secret never reaches the log
            // in clear.
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("163->getAccessToken:" + Regex.Replace(resultStr, "oauth_token_secret=[^&]*", "oauth_token_secret=***"));
            string oauthToken = string.Empty;
            string oauthToken_secret = string.Empty;
            // If the reply lacks oauth_token, empty strings go on to verify_credentials, whose
            // user lookup then finds no userId.
            if (resultStr.Length > 0)
            {
                NameValueCollection qscoll = HttpUtility.ParseQueryString(resultStr);
                if (qscoll["oauth_token"] != null)
                {
                    oauthToken = qscoll["oauth_token"];
                    oauthToken_secret = qscoll["oauth_token_secret"];
                }
            }
            // The access token and secret are used at once within this same request and are not
            // kept in Session.
            verify_credentials(oauthToken, oauthToken_secret);
        }
        #endregion

        #region 获取用户信息
        public void verify_credentials(string oauth_token, string oauth_token_secret)
        {
            string endPoint = "http://reg.163.com/services/oauth1/get_user_info";
            string[] pa = {
                             "oauth_consumer_key="+apiKey,
                             "oauth_signature_method=HMAC-SHA1",
                             "oauth_timestamp="+ oAuth.GenerateTimeStamp(),
                             "oauth_nonce="+ oAuth.GenerateNonce(),
                             "oauth_token=" + oauth_token,
                             "oauth_version=1.0"
                         };
            // Signed with the access token secret just received, not with the value held in
            // Session.
            string signature = oAuth.GenerateSign(endPoint, pa, "GET", apiKeySecret + "&" + oauth_token_secret);
            string PostString = string.Empty;
            for (int i = 0; i < pa.Length; i++)
            {
                PostString += pa[i] + "&";
            }
            endPoint = endPoint + "?" + PostString + "oauth_signature=" + oAuth.UrlEncode(signature);

            string resultStr = oAuth.WebRequestGet(endPoint);
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("163->verify_credentials:" + resultStr);
            string uid = string.Empty;
            string uname = string.Empty;
            if (resultStr.Length > 0)
            {
                // The reply is parsed as a query string; userId decides success, and username
                // becomes null if it is absent.
                NameValueCollection qscoll = HttpUtility.ParseQueryString(resultStr);
                if (qscoll["userId"] != null)
                {
                    uid = qscoll["userId"];
                    uname = qscoll["username"];
                }
            }
            // An empty uid raises an exception carrying the raw reply, so the final redirect home
            // is skipped.
            if (uid.Length > 0)
            {
                MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
                int RetVal = 0;
                int MemberId = 0;
                string Message = string.Empty;
                string refeUrl = string.Empty;
                // An optional "code" cookie is upper-cased and DES-decrypted into a referrer value
                // for the member login; without the cookie it stays empty.
                if (Request.Cookies["code"] != null)
                {
                    refeUrl = MeltaRo.Common.Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(), "CHANGEME");
                }
                // uname is passed in both the third and sixth positions, 0 in the fourth and the
                // tag "wy" near the end; RetVal, MemberId and Message come back by reference.
                TPMemberDB.TPMemberLogin(uid, MeltaRo.Common.Utils.CreatePicName(oAuth.GenerateNonce()), uname, 0,
                                                        DateTime.Now, uname, refeUrl, "", MeltaRo.Common.Utils.GetIP(), "wy", ref RetVal, ref MemberId, ref Message);

                // A positive RetVal is used as the member id: it loads the member into Session and
                // becomes the ticket's name.
                if (RetVal > 0)
                {
                    this.Session["CurrentUser"] = memberDB.GetMemberDetails(RetVal);
                    //FormsAuthenticationTicket 类表示 ASP.NET 应用程序中所使用的标识的值
                    FormsAuthenticationTicket fat = new FormsAuthenticationTicket((1), RetVal.ToString(), DateTime.Now, DateTime.Now.AddDays(1), true, "Member");
                    // The ticket is version 1, persistent, valid one day from now, with user data
                    // "Member"; its encrypted form becomes the forms cookie value.
                    string mkvalue = FormsAuthentication.Encrypt(fat);
                    HttpCookie mk = new HttpCookie(FormsAuthentication.FormsCookieName, mkvalue);
                    this.Context.Response.Cookies.Add(mk);
                }
                else
                {
                    // On a refused login the returned message is written out, and execution still
                    // falls through to the redirect below.
                    Response.Write(MeltaRo.Common.Utils.ShowMsg(Message.ToString()));
                }
            }
            else
            {
                throw new Exception(resultStr);
            }
            // Reached after both success and refusal; writes the output of Utils.Redirect instead
            // of calling Response.Redirect.
            Response.Write(MeltaRo.Common.Utils.Redirect(webSite + "Default.aspx"));
        }
        #endregion
    }   
}
