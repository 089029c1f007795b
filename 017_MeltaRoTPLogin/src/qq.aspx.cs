/*
 * Signs a visitor in with QQ through an OAuth authorization-code flow, using the key and secret
 * stored in SharedLogin row 1. Page_Load either redirects to the authorize endpoint with a
 * session-backed random state or, on a valid callback, starts a chain. getAccessToken passes the
 * token to getOpenID, which passes the token and openid to verify_credentials. That last step
 * reads the profile, calls TPMemberDB.TPMemberLogin with the tag "tx", sets a forms-authentication
 * cookie for a positive member id, and redirects home.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Collections.Specialized;

namespace MeltaRo.TPLogin
{
    public class QQ : MeltaRo.WebUI.WebUIBase
    {
        private SharedLoginDB shDB = new SharedLoginDB();
        public SharedLoginDetails shareDesils = new SharedLoginDetails();
        private OAuthBase oAuth = new OAuthBase();
        private string appKey = "";
        private string appSecret = "";
        private string verify_url = "";
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Settings are reread on every request, so admin edits apply to the next login.
            shareDesils = shDB.GetSharedLoginDetails(1);
            appKey = shareDesils.apiKey.ToString().Trim();
            appSecret = shareDesils.apiKeySecret.ToString().Trim();
            verify_url = webSite + shareDesils.ShlonCallback.ToString().Trim();
            if (Request.QueryString["code"] != null && IsValidState(Request.QueryString["state"]))
            {
                getAccessToken(Request.QueryString["code"].ToString().Trim());
            }
            else
            {
                GetCode();
            }
        }

        /// <summary>
        /// 获取QQ的Code
        /// </summary>
        /// <returns></returns>
        public void GetCode()
        {
            string uri = "https://graph.qq.com/oauth2.0/authorize";
            StringBuilder url = new StringBuilder(uri);
            url.AppendFormat("?response_type={0}&", "code");
            url.AppendFormat("client_id={0}&", appKey);
            // getAccessToken sends the same redirect_uri again, built the same way from webSite
            // and the page path, so the two must stay identical.
            url.AppendFormat("redirect_uri={0}&", webSite + "TPLogin/qq.aspx");
            url.AppendFormat("state={0}", CreateState());
            Response.Redirect(url.ToString());
        }

        private string CreateState()
        {
            // Same scheme as the Renren page but under its own session key, so a pending QQ login
            // and a pending Renren login do not overwrite each other.
            byte[] bytes = new byte[16];
            new RNGCryptoServiceProvider().GetBytes(bytes);
            string state = BitConverter.ToString(bytes).Replace("-", "");
            Session["qq_oauth_state"] = state;
            return state;
        }

        private bool IsValidState(string state)
        {
            object expected = Session["qq_oauth_state"];
            // The state is removed before the comparison, so it is accepted at most once.
            Session.Remove("qq_oauth_state");
            return expected != null && state != null && string.Equals(expected.ToString(), state, StringComparison.Ordinal);
        }

        /// <summary>
        ///  获取QQ 的access token
        /// </summary>
        /// <returns></returns>
        public void getAccessToken(string oauth_code)
        {
            string url = "https://graph.qq.com/oauth2.0/token";
            StringBuilder uri = new StringBuilder(url);
            uri.AppendFormat("?grant_type={0}&", "authorization_code");
            uri.AppendFormat("code={0}&", oauth_code);
            uri.AppendFormat("redirect_uri={0}&", webSite + "TPLogin/qq.aspx");
            uri.AppendFormat("client_id={0}&", appKey);
            uri.AppendFormat("client_secret={0}&", appSecret);
            uri.AppendFormat("state={0}", "meltaro");
            string result = oAuth.WebRequestGet(uri.ToString());
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("qq->getAccessToken: response length " + (result == null ? 0 : result.Length));
            string access_token = string.Empty;
            string expires_in = string.Empty;
            // The token reply is parsed as a query string, for example
            // access_token=abc&expires_in=3600 gives abc and 3600. If the reply is empty or has no
            // access_token, an empty token is still passed on to getOpenID.
            if (result.Length > 0)
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(result);
                if (nvc["access_token"] != null)
                {
                    access_token = nvc["access_token"];
                    expires_in = nvc["expires_in"];
                }
            }
            getOpenID(access_token);
        }

        /// <summary>
        ///  获取QQ 的 openID
        /// </summary>
        /// <returns></returns>
        public void getOpenID(string access_token)
        {
            string url = "https://graph.qq.com/oauth2.0/me";
            StringBuilder uri = new StringBuilder(url);
            uri.AppendFormat("?access_token={0}", access_token);
            string result = oAuth.WebRequestGet(uri.ToString());
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("qq->getOpenID:" + result);
            string Josn = string.Empty;
            string openId = string.Empty;
            // The openid reply is checked for the word callback and then for its parentheses. When
            // callback is absent, openId stays empty and is passed on as is.
            if (result.IndexOf("callback") > -1)
            {
                int first = result.IndexOf("(");
                int last = result.IndexOf(")");
                // Takes the text strictly between the first ( and the first ). For example, with (
                // at 8 and ) at 30, Substring(9, 21) covers indexes 9 to 29.
                Josn = result.Substring(first + 1, last - first - 1);
                QQResponse QQR = MeltaRo.DBUtility.MeltaRoJson.Deserialize<QQResponse>(Josn);
                openId = QQR.openid;
            }
            verify_credentials(access_token, openId);
        }

        /// <summary>
        ///  获取QQ用户的信息
        /// </summary>
        /// <returns></returns>
        public void verify_credentials(string access_token, string openID)
        {

            string url = "https://graph.qq.com/user/get_user_info";
            StringBuilder uri = new StringBuilder(url);

            // The profile call identifies the app by oauth_consumer_key and the user by openid,
            // alongside the token.
            uri.AppendFormat("?access_token={0}&", access_token);
            uri.AppendFormat("oauth_consumer_key={0}&", appKey);
            uri.AppendFormat("openid={0}&", openID);

            string result = oAuth.WebRequestGet(uri.ToString());
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("qq->verify_credentials:" + result);
            string ret = "";
            string msg = "";
            string nickname = "";
            string figureurl = "";
            // For an empty reply, ret stays empty, so the check below throws with that empty
            // reply.
            if (result.Length > 0)
            {
                QQResponse QQR = MeltaRo.DBUtility.MeltaRoJson.Deserialize<QQResponse>(result);
                ret = QQR.ret;
                msg = QQR.msg;
                nickname = QQR.nickname;
                figureurl = QQR.figureurl;//头像URL
            }
            // Only ret "0" counts as success. Any other value throws with the whole reply as the
            // message, which skips both the cookie and the redirect.
            if (ret.Equals("0"))
            {

                MeltaRo.Utility.MemberDB mb = new MeltaRo.Utility.MemberDB();
                int memberID = 0, errorFlag = 0;
                string errorMsg = string.Empty;
                string icode = string.Empty;
                if (Request.Cookies["code"] != null)
                {
                    icode = MeltaRo.Common.Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(), "CHANGEME");
                }
                // The openid is the uid, and "tx" tags the provider. Sex is always passed as 0,
                // and the other arguments are built the same way as on the Renren page.
                TPMemberDB.TPMemberLogin(openID,
                                         Utils.CreatePicName(oAuth.GenerateNonce()),
                                         "",
                                         0,
                                         DateTime.Now,
                                         nickname,
                                         icode,
                                         "",
                                         Utils.GetIP(),
                                         "tx",
                                         ref memberID,
                                         ref errorFlag,
                                         ref errorMsg);
                if (memberID > 0)
                {
                    Session["CurrentUser"] = mb.GetMemberDetails(memberID);
                    // Same one-day persistent ticket in a session-lifetime forms cookie as on the
                    // Renren page.
                    System.Web.Security.FormsAuthenticationTicket ticket = new System.Web.Security.FormsAuthenticationTicket(1, memberID.ToString(), System.DateTime.Now, System.DateTime.Now.AddDays(1), true, "Member");
                    string authCookie = System.Web.Security.FormsAuthentication.Encrypt(ticket);
                    HttpCookie cookie = new HttpCookie(System.Web.Security.FormsAuthentication.FormsCookieName, authCookie);
                    Context.Response.Cookies.Add(cookie);

                }
                else
                {
                    Response.Write(Utils.ShowMsg(errorMsg.ToString()));
                }

            }
            else
            {
                throw new Exception(result);
            }
            // Runs after both the success branch and the error-message branch.
            Response.Write(Utils.Redirect(webSite + "Default.aspx"));
        }
    }
}
