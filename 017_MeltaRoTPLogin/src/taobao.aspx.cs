/*
 * Signs a site member in through the provider's OAuth 2.0 authorization-code flow, then issues a
 * forms-authentication cookie. A visit without code goes to GetCode, which stores a random state
 * in Session and redirects to the authorize page. The return visit brings code and state, and
 * Page_Load accepts it only when state matches the stored value. GetToken trades the code for an
 * access token with a form POST, and verify_credentials calls the user API with that token, parses
 * the XML profile and logs the member in through TPMemberDB.TPMemberLogin, the same way the sina
 * page does.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using MeltaRo.Utility;
using System.Security.Cryptography;
using MeltaRo.Common;
using MeltaRo.Logger;

namespace MeltaRo.TPLogin
{
    public partial class taobao : WebUI.WebUIBase
    {
        #region Preferences

        private OAuthBase oAuth = new OAuthBase();
        private SharedLoginDB shDB = new SharedLoginDB();
        public SharedLoginDetails shareDesils = new SharedLoginDetails();

        private string appkey = "";
        private string secret = "";

        #endregion Preferences
        protected void Page_Load(object sender, EventArgs e)
        {

            // Row 6 holds this provider's app key and secret. They are reloaded on every request
            // because page fields do not persist.
            shareDesils = shDB.GetSharedLoginDetails(6);
            appkey = shareDesils.apiKey.ToString().Trim();
            secret = shareDesils.apiKeySecret.ToString().Trim();

            if (Request.QueryString["code"] != null)
            {
                // The stored state is removed before the comparison, so each value can be used
                // only once. A missing, empty or different state sends the browser back through
                // GetCode for a fresh state instead of redeeming the code.
                string expectedState = Session["taobao_oauth_state"] as string;
                Session.Remove("taobao_oauth_state");
                if (string.IsNullOrEmpty(expectedState) || expectedState != Request.QueryString["state"])
                {
                    GetCode();
                    return;
                }
                GetToken(Request.QueryString["code"].ToString());
            }
            else
            {
                GetCode();
            }
        }

        /// <summary>
        /// 获得授权Code
        /// </summary>
        public void GetCode()
        {
            string getCodeUrl = "https://oauth.taobao.com/authorize";
            StringBuilder sbRequest = new StringBuilder(getCodeUrl);
            sbRequest.AppendFormat("?response_type={0}&", "code");
            sbRequest.AppendFormat("client_id={0}&", appkey);
            // GetToken sends this same redirect_uri, because the token endpoint checks it against
            // the one used in the authorize request.
            sbRequest.AppendFormat("redirect_uri={0}", webSite + "TPLogin/taobao.aspx");            
            // Each attempt uses a fresh nonce as state. It is saved before the redirect so the
            // return visit has something to compare against.
            string state = oAuth.GenerateNonce();
            Session["taobao_oauth_state"] = state;
            sbRequest.AppendFormat("&state={0}", HttpUtility.UrlEncode(state));
            // Response.Redirect ends the response, so nothing after it runs on this request.
            Response.Redirect(sbRequest.ToString());
        }

        /// <summary>
        /// 获得令牌
        /// </summary>
        /// <param name="code"></param>
        public void GetToken(string code)
        {
            MeltaRoLogger.AddTPLoginLogger("taobao->GetToken: code received");
            string getTokenUrl = "https://oauth.taobao.com/token";
            // Builds a form-encoded POST body rather than a query string, so the code and client
            // secret go to the token endpoint in the body.
            StringBuilder sbRequest = new StringBuilder();
            sbRequest.AppendFormat("grant_type={0}&", "authorization_code");
            sbRequest.AppendFormat("code={0}&", code);

                

            sbRequest.AppendFormat("redirect_uri={0}&", webSite+"TPLogin/taobao.aspx");
            sbRequest.AppendFormat("client_id={0}&", appkey);
            sbRequest.AppendFormat("client_secret={0}", secret);
            
            // The reply is JSON, and only access_token is taken from it.
            string token = oAuth.HttpPost(getTokenUrl, sbRequest.ToString());
            MeltaRoLogger.AddTPLoginLogger("taobao->GetToken: response length " + token.Length);
            string sessionKey = string.Empty;
            // If the reply is empty, sessionKey stays empty and verify_credentials is still called
            // with the empty key.
            if (token.Length > 0)
            {
                TaoBaoToken jsTaobaoToken = MeltaRo.DBUtility.MeltaRoJson.Deserialize<TaoBaoToken>(token);
                sessionKey = jsTaobaoToken.access_token;
                
            }
            verify_credentials(sessionKey);
        }

        /// <summary>
        /// 测试是否授权成功，并取得用户信息
        /// </summary>
        /// <param name="sessionKey"></param>
        public void verify_credentials(string sessionKey)
        {
            string url = "https://gw.api.taobao.com/router/rest";


            IDictionary<string, string> parameters = new Dictionary<string, string>();
            // Only the listed fields are requested. Of these, user_id, nick, sex and email are the
            // ones used afterwards.
            parameters.Add("fields", "user_id,nick,created,buyer_credit,type,sex,email,alipay_account,ipay_no");

            // The call is signed with appkey and secret and carries the method name and the
            // session key. The reply is parsed as XML below.
            string response = oAuth.Post(url, appkey, secret,  "taobao.user.get", sessionKey, parameters);
            MeltaRoLogger.AddTPLoginLogger("taobao->verify_credentials:" + response);


            string user_id = "";
            string nick = "";
            string sex = "";
            string buyer_credit = "";
            string created = "";
            string email = "";
            string location = "";
            string description = "";
            string alipay_account = "";
            string birthday = "";
            int openType = 0;
            
            // On an empty reply, parsing is skipped and every field stays empty, so the user_id
            // check below throws.
            if (response.Length > 0)
            {
                XmlDataDocument doc = new XmlDataDocument();
                doc.XmlResolver = null;
                doc.LoadXml(response);



                // Matches at any depth and overwrites on each pass, so each loop keeps the last
                // matching element in document order, or an empty string when none exists.
                foreach (XmlNode node in doc.GetElementsByTagName("user_id"))
                {
                    user_id = node.InnerXml;
                }

                foreach (XmlNode node in doc.GetElementsByTagName("birthday"))
                {
                    birthday = node.InnerXml;
                }

                foreach (XmlNode node in doc.GetElementsByTagName("nick"))
                {
                    nick = node.InnerXml;
                }

                foreach (XmlNode node in doc.GetElementsByTagName("created"))
                {
                    created = node.InnerXml;
                }
                foreach (XmlNode node in doc.GetElementsByTagName("buyer_credit"))
                {
                    buyer_credit = node.InnerXml;
                }


                foreach (XmlNode node in doc.GetElementsByTagName("ipay_no"))
                {
                    location = node.InnerXml;
                }
                foreach (XmlNode node in doc.GetElementsByTagName("type"))
                {
                    description = node.InnerXml;
                }
                foreach (XmlNode node in doc.GetElementsByTagName("sex"))
                {            
                    sex = node.InnerXml;
                }
                foreach (XmlNode node in doc.GetElementsByTagName("email"))
                {
                    email = node.InnerXml;
                }

                foreach (XmlNode node in doc.GetElementsByTagName("alipay_account"))
                {
                    alipay_account = node.InnerXml;
                }
            }

            // openType is 1 only for a sex value of exactly "f", and 0 otherwise.
            if (sex == "f")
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
                if (Request.Cookies["code"] != null)
                {
                    packCode = Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(),"CHANGEME");
                }
                // Unlike the sina page, this call passes the profile email, uses nick as the name
                // and tags the source as "tb". The results come back through the ref parameters.
                TPMemberDB.TPMemberLogin(user_id, Utils.CreatePicName(oAuth.GenerateNonce()), email, openType, DateTime.Now, nick,
                    packCode, "", Utils.GetIP(),"tb",
                    ref retailid, ref Ret_id, ref _error);
                // A positive retailid means a local member was returned. Zero or less leaves the
                // user signed out and shows _error.
                if (retailid > 0)
                {
                    Session["CurrentUser"] = memberDB.GetMemberDetails(retailid);
                    // One-day persistent ticket named with the member id, with "Member" as user
                    // data, stored in the forms cookie.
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
                // No user_id was found, so the raw response, possibly empty, becomes the exception
                // message and the redirect is skipped.
                throw new Exception(response);
            }
            // Both the success and the failure branch reach this line, so the redirect output
            // follows any message written by ShowMsg.
            Response.Write(Utils.Redirect(webSite + "Default.aspx"));
        }
    }
}
