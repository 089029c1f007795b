/*
 * Handles third-party sign-in through a three-step OAuth-style flow on this one page. Page_Load
 * reads the app key, secret and callback path from the shared login details. It then either sends
 * the browser to the authorize endpoint or, when the query brings a code, calls getAccessToken.
 * getAccessToken exchanges the code for a session key, stores it in Session and calls
 * verify_credentials, which needs that Session value to fetch the user profile as XML. A non-empty
 * username goes to the member login routine, which on success puts the member in Session and
 * issues a forms authentication cookie, and the browser is then sent to the home page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.WebUI;
using MeltaRo.Utility ;
using System.Xml;
using MeltaRo.Common;
using MeltaRo.Logger;

namespace MeltaRo.TPLogin
{
    /// <summary>
    /// 139登录&注册处理页
    /// </summary>
    public class TpLoginPage : WebUIBase
    {
        protected HtmlForm form1;
        /// <summary>
        /// Two OAuthBase instances are kept: oAuth performs the HTTP GET requests, and oAut builds
        /// nonces, hashes, URL encoding and signatures.
        /// </summary>
        OAuthBase oAuth = new OAuthBase();
        SharedLoginDB shDB = new SharedLoginDB();
        /// <summary>
        /// Loaded in Page_Load with GetSharedLoginDetails(5), and its values feed the three strings
        /// below.
        /// </summary>
        public SharedLoginDetails shareDesils = new SharedLoginDetails();
        OAuthBase oAut = new OAuthBase();
        /// <summary>
        /// These are set in Page_Load before any other method runs, so calling the other methods
        /// first would send empty keys and an empty callback.
        /// </summary>
        string API_Key = "";
        string Secret_Key = "";
        string redirect_uri = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            shareDesils = shDB.GetSharedLoginDetails(5);
            API_Key = shareDesils.apiKey.ToString().Trim();
            Secret_Key = shareDesils.apiKeySecret.ToString().Trim();

            // The callback is webSite plus the stored callback path, and it is sent URL-encoded in
            // the authorize redirect.
            redirect_uri = webSite + shareDesils.ShlonCallback.ToString().Trim();

            #region 无oauth_token 第一调用

            // The query string decides the stage: a code means authorization came back, an
            // error_code means it failed, and neither means the flow has not started yet.
            if (Request.QueryString["code"] != null)
            {

                getAccessToken(Request.QueryString["code"].ToString());
            }
            else if (Request.QueryString["error_code"] != null)
            {
                // The query is HTML-encoded before it is echoed, and Response.End stops the page
                // so nothing else is written.
                Response.Write(HttpUtility.HtmlEncode(Request.Url.Query));
                Response.End();
            }
            else { getAuthorizationCode(); }
            #endregion

        }
        /// <summary>
        /// 用户授权获取Code 
        /// </summary>
        public void getAuthorizationCode()
        {
            Uri url = new Uri("http://jiekou.shequ.10086.cn/oauth/authorize.php");
            // Response.Redirect ends the request here, and only redirect_uri is encoded because
            // the key is placed in the URL as it is.
            Response.Redirect(url + "?api_key=" + API_Key + "&redirect_uri=" + oAut.UrlEncode(redirect_uri));
        }
        /// <summary>
        /// 根据应用Code交换AccesToken
        /// </summary>
        public void getAccessToken(string code)
        {
			MeltaRoLogger.AddTPLoginLogger("139->getAccessToken:" + code);
            Uri url = new Uri("http://jiekou.shequ.10086.cn/oauth/token.php");
            // Substring(4, 12) takes the characters at positions 4 through 15, so the nonce must
            // be at least 16 characters long or an ArgumentOutOfRangeException is thrown.
            string random = oAut.GenerateNonce16();
            // The hash input is the code, that 12-character slice, the secret and the literal
            // namespace value, joined in that order, while the full nonce travels separately as
            // the random parameter.
            string mig = oAut.MD5Encrpt(code + random.Substring(4, 12) + Secret_Key + "mig");
            StringBuilder strUrl = new StringBuilder(url.ToString());
            strUrl.AppendFormat("?api_key={0}&", API_Key);
            strUrl.AppendFormat("namespace={0}&", "mig");
            strUrl.AppendFormat("code={0}&", code);
            strUrl.AppendFormat("random={0}&", random);
            strUrl.AppendFormat("mig={0}", mig);
            // The reply is read as JSON, and its Session_key is kept in Session because
            // verify_credentials reads it from there instead of taking a parameter.
            string tokenResponse = oAuth.WebRequestGet(strUrl.ToString());
            MeltaRoLogger.AddTPLoginLogger("139->getAccessToken: response received");
            JsonToken accessToken = MeltaRo.DBUtility.MeltaRoJson.Deserialize<JsonToken>(tokenResponse);
            Session["Session_key"] = accessToken.Session_key.ToString();
            verify_credentials();

        }

        /// <summary>
        /// 验证用户合法性，获取用户基本数据
        /// </summary>
        public void verify_credentials()
        {
            // call_id is the millisecond part of the current time, a value from 0 to 999.
            string callId = System.DateTime.Now.Millisecond.ToString();

            #region 备用HttpWebRequest方式View
            //API系统级参数
            //系统级参数
            List<OAuthBase.QueryParameter> parameters = new List<OAuthBase.QueryParameter>();
            parameters.Add(new OAuthBase.QueryParameter("api_key", API_Key));
            parameters.Add(new OAuthBase.QueryParameter("method", "users.getInfo"));
            parameters.Add(new OAuthBase.QueryParameter("call_id", callId));
            parameters.Add(new OAuthBase.QueryParameter("session_key", Session["Session_key"].ToString()));
            parameters.Add(new OAuthBase.QueryParameter("v", "1.0"));
            //业务参数
            parameters.Add(new OAuthBase.QueryParameter("uids", ""));
            parameters.Add(new OAuthBase.QueryParameter("fields", ""));

            string strUri = "http://jiekou.shequ.10086.cn/restserver.php";
            // The signature covers the seven listed parameters, including the empty uids and
            // fields. mi_sig is appended to the URL only after signing, so any change to the query
            // below must be matched in this list.
            string COMMONSIGN = oAut.CalSig(parameters, Secret_Key).ToString();

            //业务级必填参数
            StringBuilder strUrl = new StringBuilder(strUri);
            strUrl.AppendFormat("?api_key={0}&", API_Key);
            strUrl.AppendFormat("method={0}&", "users.getInfo");
            strUrl.AppendFormat("call_id={0}&", callId);
            strUrl.AppendFormat("session_key={0}&", Session["Session_key"].ToString());
            strUrl.AppendFormat("v={0}&", "1.0");
            strUrl.AppendFormat("mi_sig={0}&", COMMONSIGN);
            strUrl.AppendFormat("uids={0}&", "");
            strUrl.AppendFormat("fields={0}", "");
            // The profile reply is parsed as XML, and a body that is not well-formed XML makes
            // LoadXml throw.
            string userInfoXml = oAuth.WebRequestGet(strUrl.ToString());
            MeltaRoLogger.AddTPLoginLogger("139->verify_credentials:" + userInfoXml);
            string nickname = "";
            string male = "";
            string birthday = "";
            string blood = "";
            string tinyurl = "";
            string middleurl = "";
            string bigurl = "";
            string iveprovince = "";
            string homeprovince = "";
            string homecity = "";
            string profileurl = "";
            string isonline = "";
            string interest = "";
            string introduction = "";
            string livecity = "";

            XmlDataDocument xmlDom = new XmlDataDocument();
            // A null resolver keeps LoadXml from fetching external resources that the response
            // refers to.
            xmlDom.XmlResolver = null;
            xmlDom.LoadXml(userInfoXml);
            // Each loop keeps the inner XML of the last matching element, and a missing tag leaves
            // the value empty.
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("livecity")))
            {
                livecity = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("homeprovince")))
            {
                homeprovince = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("username")))
            {
                nickname = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("gender")))
            {
                male = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("birthday")))
            {
                birthday = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("blood")))
            {
                blood = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("tinyurl")))
            {
                tinyurl = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("middleurl")))
            {
                middleurl = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("bigurl")))
            {
                bigurl = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("iveprovince")))
            {
                iveprovince = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("homecity")))
            {
                homecity = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("profileurl")))
            {
                profileurl = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("isonline")))
            {
                isonline = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("interest")))
            {
                interest = dataInfo.InnerXml;
            }
            foreach (XmlNode dataInfo in (xmlDom.GetElementsByTagName("introduction")))
            {
                introduction = dataInfo.InnerXml;
            }
            #endregion

            // An empty username means the reply carried no profile, and the raw reply becomes the
            // exception message.
            if (nickname.Length > 0)
            {
                MemberDB drdb = new MemberDB();
                int memberid = 0;
                int usergrade = 0;

                string Log_Error = string.Empty;
                string Log_ReferUsername = string.Empty;
                // An optional referrer cookie is upper-cased and DES-decrypted into the referring
                // username that is passed to the login call.
                if (Request.Cookies["code"] != null)
                {
                    Log_ReferUsername = Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(), "CHANGEME");
                }

                // The username serves as both login name and display name, a generated picture
                // name is passed, and memberid, usergrade and Log_Error come back by ref.
                TPMemberDB.TPMemberLogin(nickname, Utils.CreatePicName(oAut.GenerateNonce()), "", 0, DateTime.Now, nickname, Log_ReferUsername, "", Utils.GetIP(), "139", ref memberid, ref usergrade, ref Log_Error);
                // A positive member id marks success, and otherwise Log_Error holds the message to
                // show.
                if (memberid > 0)
                {
                    Session["CurrentUser"] = drdb.GetMemberDetails(memberid);
                    //写入用户验证cookie,为多个域下共享数据

                    FormsAuthenticationTicket tkt = new FormsAuthenticationTicket(1, memberid.ToString(), System.DateTime.Now, System.DateTime.Now.AddDays(1), true, "Member");
                    // The ticket names the member id, expires one day after it is issued, is
                    // persistent and carries Member as user data, and it is encrypted into the
                    // standard forms cookie.
                    string cookiestr = FormsAuthentication.Encrypt(tkt);
                    HttpCookie ck = new HttpCookie(FormsAuthentication.FormsCookieName, cookiestr);
                    this.Context.Response.Cookies.Add(ck);
                }
                else
                {
                    Response.Write(Utils.ShowMsg(Log_Error.ToString()));
                }
            }
            else
            {
                throw new Exception(userInfoXml);
            }
            // This runs after either branch, so a failed login writes its message and then the
            // home page redirect.
            Response.Write(Utils.Redirect(webSite + "Default.aspx"));
        }
    }
}
