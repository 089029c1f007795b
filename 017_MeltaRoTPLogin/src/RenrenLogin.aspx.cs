/*
 * Signs a visitor in through Renren's OAuth authorization-code flow, and defines the SharedLoginDB
 * data access and the data holders that the QQ and admin pages also use. When a request has no
 * valid code and state, Page_Load redirects to the authorize endpoint with a fresh random state
 * kept in session. On the callback it exchanges the code for an access token stored in session,
 * fetches a session key, and calls users.getInfo with a signed POST. The uid from the XML reply
 * drives TPMemberDB.TPMemberLogin, and a positive member id gets a forms-authentication cookie
 * before the browser is sent home. Each step calls the next, so the methods work only in that
 * order.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.WebUI;

namespace MeltaRo.TPLogin
{
    public class RenrenLogin : MeltaRo.WebUI.WebUIBase
    {
        private OAuthBase oAuth = new OAuthBase();
        private SharedLoginDB shDB = new SharedLoginDB();
        public SharedLoginDetails shareDesils = new SharedLoginDetails();
        private string apiKey = "";
        private string apiKeySecret = "";
        private string redirect_uri = "";
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Settings are reread from SharedLogin row 4 on every request, so edits made on the
            // admin page apply to the next login. The stored callback path is appended to webSite
            // to form redirect_uri, which both the authorize and token requests send.
            shareDesils = shDB.GetSharedLoginDetails(4);
            apiKey = shareDesils.apiKey.ToString().Trim();
            apiKeySecret = shareDesils.apiKeySecret.ToString().Trim();
            redirect_uri = webSite + shareDesils.ShlonCallback.ToString().Trim();
            // A callback is accepted only when a code is present and its state matches the value
            // saved in session. Anything else, including a missing or reused state, restarts the
            // flow with a new redirect.
            if (Request.QueryString["code"] != null && IsValidState(Request.QueryString["state"]))
            {
                getAccessToken(Request.QueryString["code"].ToString());
            }
            else
            {
                GetAuthorizationCode();
            }
        }

        /// <summary>
        ///获取授权码code
        /// </summary>
        public void GetAuthorizationCode()
        {
            // The user comes back to redirect_uri with code and state in the query string, and
            // Page_Load checks them there.
            Uri url = new Uri("https://graph.renren.com/oauth/authorize");
            StringBuilder str = new StringBuilder(url.ToString());
            str.AppendFormat("?client_id={0}&", apiKey);
            str.AppendFormat("response_type={0}&", "code");
            str.AppendFormat("redirect_uri={0}&", redirect_uri);
            // Building the URL calls CreateState, which also saves the state in session before the
            // redirect is sent.
            str.AppendFormat("state={0}", CreateState());
            System.Web.HttpContext.Current.Response.Redirect(str.ToString());
        }

        private string CreateState()
        {
            // 16 random bytes from the cryptographic generator become hex text. BitConverter gives
            // 47 characters in dash-separated uppercase pairs (for example 0A-1B-…), and removing
            // the 15 dashes leaves 32 characters.
            byte[] bytes = new byte[16];
            new RNGCryptoServiceProvider().GetBytes(bytes);
            string state = BitConverter.ToString(bytes).Replace("-", "");
            // Only one pending state is kept per session under this key, so starting a second
            // Renren login in another tab replaces the first tab's state.
            Session["rr_oauth_state"] = state;
            return state;
        }

        private bool IsValidState(string state)
        {
            object expected = Session["rr_oauth_state"];
            // The stored state is removed before the comparison, so each state validates at most
            // once, and a failed check discards it too.
            Session.Remove("rr_oauth_state");
            // The comparison is ordinal and therefore case-sensitive. A null stored or supplied
            // value fails.
            return expected != null && state != null && string.Equals(expected.ToString(), state, StringComparison.Ordinal);
        }

        /// <summary>
        /// 获取访问令牌access_token
        /// </summary>
        public void getAccessToken(string code)
        {
            Uri url = new Uri("https://graph.renren.com/oauth/token");
            StringBuilder str = new StringBuilder(url.ToString());
            // The token request repeats the redirect_uri from the authorize step and sends the
            // secret in the query of a GET.
            str.AppendFormat("?code={0}&", code);
            str.AppendFormat("client_id={0}&", apiKey);
            str.AppendFormat("client_secret={0}&", apiKeySecret);
            str.AppendFormat("redirect_uri={0}&", redirect_uri);
            str.AppendFormat("grant_type={0}", "authorization_code");
            string Josn = oAuth.WebRequestGet(str.ToString());
            // Only the response length is logged here, not the response body.
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("rrw->getAccessToken: response length " + (Josn == null ? 0 : Josn.Length));
            // The JSON is mapped onto Friend. If Access_token is missing, the ToString call throws
            // and the login stops.
            Friend EF = MeltaRo.DBUtility.MeltaRoJson.Deserialize<Friend>(Josn);
            // The token is handed on through session: GetSessionKey and verify_credentials read it
            // back from this key instead of taking it as a parameter.
            this.Session["oauth_token"] = EF.Access_token.ToString();
            verify_credentials();
        }

        /// <summary>
        /// 获取会话密钥
        /// </summary>
        /// <returns></returns>
        public string GetSessionKey()
        {
            string sessKey = "";
            // The key is cached in session, so the two GetSessionKey calls in verify_credentials
            // make at most one HTTP request, and later calls in the same session make none.
            if (this.Session["sessionKey"] == null)
            {
                string access_token = this.Session["oauth_token"].ToString();
                if (this.Session["oauth_token"] == null) { return ""; }
                access_token = access_token.Replace("\"", "");
                StringBuilder wur = new StringBuilder("https://graph.renren.com/renren_api/session_key");
                wur.AppendFormat("?oauth_token={0}", access_token);

                string Josn = oAuth.WebRequestGet(wur.ToString());
                MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("rrw->GetSessionKey: response length " + (Josn == null ? 0 : Josn.Length));

                // The session key is cut out of the raw reply instead of the whole reply being
                // parsed. The text runs from index 16 up to, but not including, the character just
                // before oauth_token. For example, if oauth_token starts at 60, Substring(16, 43)
                // takes indexes 16 to 58. If oauth_token is absent, IndexOf returns -1 and
                // Substring throws.
                int index = Josn.IndexOf("oauth_token");
                string jonType = Josn.Substring(16, index - 17);
                // The cut-out text must itself be JSON that ReuAccSess can read with a Session_key
                // value.
                ReuAccSess rus = MeltaRo.DBUtility.MeltaRoJson.Deserialize<ReuAccSess>(jonType);
                sessKey = rus.Session_key.ToString();
                this.Session["sessionKey"] = sessKey.ToString();//将sessionKey存入session
            }
            else
            {
                sessKey = this.Session["sessionKey"].ToString();
            }
            // Quotes are removed on both paths, so a cached key and a freshly fetched key come
            // back in the same form.
            sessKey = sessKey.Replace("\"", "");
            return sessKey;
        }

        public void verify_credentials()
        {
            // This list is used only to compute sig together with the secret. The POST body below
            // repeats the same eight name/value pairs in its own order next to sig, so any change
            // to a parameter must be made in both places.
            List<OAuthBase.QueryParameter> parameters = new List<OAuthBase.QueryParameter>();
            parameters.Add(new OAuthBase.QueryParameter("v", "1.0"));
            parameters.Add(new OAuthBase.QueryParameter("api_key", apiKey));
            parameters.Add(new OAuthBase.QueryParameter("method", "users.getInfo"));
            parameters.Add(new OAuthBase.QueryParameter("session_key", GetSessionKey()));
            parameters.Add(new OAuthBase.QueryParameter("access_token", this.Session["oauth_token"].ToString()));
            parameters.Add(new OAuthBase.QueryParameter("count", "1000"));
            // Asking for XML is what makes the XmlDataDocument parsing below possible.
            parameters.Add(new OAuthBase.QueryParameter("format", "XML"));
            parameters.Add(new OAuthBase.QueryParameter("page", "1"));
            string sig = oAuth.CalSig(parameters, apiKeySecret).ToString();

            string baseUri = "http://api.renren.com/restserver.do";
            StringBuilder data = new StringBuilder();
            data.AppendFormat("sig={0}&", sig);
            data.AppendFormat("method={0}&", "users.getInfo");
            data.AppendFormat("v={0}&", "1.0");
            data.AppendFormat("api_key={0}&", apiKey);
            data.AppendFormat("session_key={0}&", GetSessionKey());
            data.AppendFormat("access_token={0}&", this.Session["oauth_token"].ToString());
            data.AppendFormat("format={0}&", "XML");
            data.AppendFormat("page={0}&", "1");
            data.AppendFormat("count={0}", "1000");
            string Xml = oAuth.HttpPost(baseUri, data.ToString()).ToString();
            MeltaRo.Logger.MeltaRoLogger.AddTPLoginLogger("rrw->verify_credentials:" + Xml);
            string rID = "";
            string rNickname = "";
            string sex = "";
            string star = "";
            string zidou = "";
            string birthday = "";
            string email = "";//email地址
            string tinyurl = "";
            XmlDataDocument xmldoc = new XmlDataDocument();
            // With no resolver, external resources that the reply references are not fetched while
            // loading.
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(Xml.ToString());

            // Each loop keeps the last matching element anywhere in the document, so when a tag
            // repeats, the last one wins. An absent tag leaves its value empty.
            foreach (XmlNode element in xmldoc.GetElementsByTagName("uid"))
            {
                rID = element.InnerXml;
            }
            foreach (XmlNode element in xmldoc.GetElementsByTagName("name"))
            {
                rNickname = element.InnerXml;
            }
            foreach (XmlNode element in xmldoc.GetElementsByTagName("sex"))
            {
                sex = element.InnerXml;
            }
            foreach (XmlNode element in xmldoc.GetElementsByTagName("star"))
            {
                star = element.InnerXml;
            }
            foreach (XmlNode element in xmldoc.GetElementsByTagName("zidou"))
            {
                zidou = element.InnerXml;
            }
            foreach (XmlNode element in xmldoc.GetElementsByTagName("birthday"))
            {
                birthday = element.InnerXml;
            }
            foreach (XmlNode element in xmldoc.GetElementsByTagName("email"))
            {
                email = element.InnerXml;
            }
            foreach (XmlNode element in xmldoc.GetElementsByTagName("tinyurl"))
            {
                tinyurl = element.InnerXml;
            }
            // An empty uid means the reply was not a user record. The raw XML becomes the
            // exception message, so no cookie is set and the final redirect is never reached.
            if (rID.Length > 0)
            {

                MeltaRo.Utility.MemberDB mb = new MeltaRo.Utility.MemberDB();
                int memberID = 0, errorFlag = 0;
                string errorMsg = string.Empty;
                int nsex = 0;
                // A reply value of "0" becomes 1. Every other value, including an empty one,
                // becomes 0.
                if (sex == "0")
                {
                    nsex = 1;
                }
                string icode = string.Empty;
                // The optional code cookie is upper-cased, decrypted by Utils.DESDecrypt, and
                // passed unchanged to the stored procedure as the code argument.
                if (Request.Cookies["code"] != null)
                {
                    icode = MeltaRo.Common.Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(), "CHANGEME");
                }
                // The Renren uid becomes the uid, and "rr" tags the provider. The password
                // argument is Utils.CreatePicName applied to a fresh nonce, birthday is the
                // current time, and email and remark are empty.
                TPMemberDB.TPMemberLogin(rID,
                                         Utils.CreatePicName(oAuth.GenerateNonce()),
                                         "",
                                         nsex,
                                         DateTime.Now,
                                         rNickname,
                                         icode,
                                         "",
                                         Utils.GetIP(),
                                         "rr",
                                         ref memberID,
                                         ref errorFlag,
                                         ref errorMsg);
                // A positive member id from the procedure is the success test here.
                if (memberID > 0)
                {
                    Session["CurrentUser"] = mb.GetMemberDetails(memberID);
                    // The ticket is version 1, named by the member id, valid for one day,
                    // persistent, and carries "Member" as user data. The encrypted ticket goes
                    // into the forms cookie, which gets no Expires value here and so lasts for the
                    // browser session.
                    System.Web.Security.FormsAuthenticationTicket ticket = new System.Web.Security.FormsAuthenticationTicket(1, memberID.ToString(), System.DateTime.Now, System.DateTime.Now.AddDays(1), true, "Member");
                    string authCookie = System.Web.Security.FormsAuthentication.Encrypt(ticket);
                    HttpCookie cookie = new HttpCookie(System.Web.Security.FormsAuthentication.FormsCookieName, authCookie);
                    Context.Response.Cookies.Add(cookie);
                }
                else
                {
                    // On failure, the procedure's message is written through Utils.ShowMsg, and
                    // the redirect below still follows it.
                    Response.Write(Utils.ShowMsg(errorMsg.ToString()));
                }
            }
            else
            {
                throw new Exception(Xml);
            }
            // Reached on both success and failure once a uid was found. The home page path is
            // appended to webSite.
            Response.Write(Utils.Redirect(webSite + "/Default.aspx"));
        }
    }

    /// <summary>
    /// Row holder for one SharedLogin record. GetSharedLoginDetails leaves it at its defaults
    /// (nulls, 0, false) when no row matches.
    /// </summary>
    public class SharedLoginDetails
    {
        public int ShlonID;
        public string ShlonName;
        public bool ShlonStatus;
        public string ShlonCallback;
        public string apiKey;
        public string apiKeySecret;
        public string ShlonText;
    }

    /// <summary>
    /// 开放平台登录方法类
    /// </summary>
    public class SharedLoginDB
    {
        /// <summary>
        /// The caller receives an open reader and must close it, as BindPayments does after
        /// binding.
        /// </summary>
        public System.Data.SqlClient.SqlDataReader GetSharedLogins()
        {
            string sql = "SELECT * FROM SharedLogin ORDER BY ShlonID";
            return MeltaRo.DBUtility.MeltaRoDB.ExecuteReader(System.Data.CommandType.Text, sql, null);
        }

        public SharedLoginDetails GetSharedLoginDetails(int shlonID)
        {
            // The reads below use column ordinals 1 to 6 in the order selected here, so the select
            // list and the ordinals must change together. ShlonID is copied from the argument
            // instead of being read.
            string sql = "SELECT ShlonID,ShlonName,ShlonStatus,ShlonCallback,apiKey,apiKeySecret,ShlonText FROM SharedLogin WHERE ShlonID = " + shlonID;
            System.Data.SqlClient.SqlDataReader reader = MeltaRo.DBUtility.MeltaRoDB.ExecuteReader(System.Data.CommandType.Text, sql, null);
            SharedLoginDetails details = new SharedLoginDetails();

            // GetString throws if any of these text columns holds NULL.
            if (reader.HasRows)
            {
                reader.Read();
                details.ShlonID = shlonID;
                details.ShlonName = reader.GetString(1);
                // Status is true only when the value's text is exactly "1".
                details.ShlonStatus = reader.GetValue(2).ToString() == "1" ? true : false;
                details.ShlonCallback = reader.GetString(3);
                details.apiKey = reader.GetString(4);
                details.apiKeySecret = reader.GetString(5);
                details.ShlonText = reader.GetString(6);
                reader.Close();
            }

            return details;
        }
        public int AddSharedLogin(string shlonName, bool shlonStatus, string shlonCallback, string apiKey, string apiKeySecret, string shlonText)
        {
            // The next id is the current maximum plus one, for example 1, 2 and 5 give 6. When the
            // query's result has empty text, as an empty table's NULL maximum does, the id falls
            // back to 1.
            string temp = (MeltaRo.DBUtility.MeltaRoDB.ExecuteScalar(System.Data.CommandType.Text, "SELECT Max(ShlonID) + 1 FROM SharedLogin", null)).ToString();
            int shlonId = int.Parse(temp == "" ? "1" : temp.ToString());
            // The id and the status are inlined as numbers, while the text fields are passed as
            // parameters.
            string sql = "INSERT INTO SharedLogin (ShlonID,ShlonName,ShlonStatus,ShlonCallback,apiKey,apiKeySecret,ShlonText) VALUES (" +
                                        shlonId + ",@ShlonName," +
                                        (shlonStatus ? 1 : 0) + ",@ShlonCallback,@apiKey,@apiKeySecret,@ShlonText)";
            System.Data.SqlClient.SqlParameter[] prams = {
                                        new System.Data.SqlClient.SqlParameter("@ShlonName", shlonName),
                                        new System.Data.SqlClient.SqlParameter("@ShlonCallback", shlonCallback),
                                        new System.Data.SqlClient.SqlParameter("@apiKey", apiKey),
                                        new System.Data.SqlClient.SqlParameter("@apiKeySecret", apiKeySecret),
                                        new System.Data.SqlClient.SqlParameter("@ShlonText", shlonText)
                                    };

            try
            {
                MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(System.Data.CommandType.Text, sql, prams);
            }
            catch
            {
                // Any insert failure is reported as -1 instead of the new id.
                shlonId = -1;
            }

            return shlonId;
        }

        /// <summary>
        /// Returns the affected row count from ExecuteNonQuery, which is 0 when no row has that id,
        /// or -1 if the statement throws.
        /// </summary>
        public int UpdateSharedLogin(int shlonID, string shlonName, bool shlonStatus, string shlonCallback, string apiKey, string apiKeySecret, string shlonText)
        {
            int result = 0;

            string sql = "UPDATE SharedLogin Set ShlonName = @ShlonName" +
                                        ",ShlonStatus = " + (shlonStatus ? 1 : 0) +
                                        ",ShlonCallback = @ShlonCallback" +
                                        ",apiKey = @apiKey" +
                                        ",apiKeySecret = @apiKeySecret" +
                                        ",ShlonText = @ShlonText" +
                                        " Where ShlonID = " + shlonID;
            System.Data.SqlClient.SqlParameter[] prams = {
                                        new System.Data.SqlClient.SqlParameter("@ShlonName", shlonName),
                                        new System.Data.SqlClient.SqlParameter("@ShlonCallback", shlonCallback),
                                        new System.Data.SqlClient.SqlParameter("@apiKey", apiKey),
                                        new System.Data.SqlClient.SqlParameter("@apiKeySecret", apiKeySecret),
                                        new System.Data.SqlClient.SqlParameter("@ShlonText", shlonText)
                                    };

            try
            {
                result = MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(System.Data.CommandType.Text, sql, prams);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Same return convention as UpdateSharedLogin: rows removed, 0 for an unknown id, or -1 on
        /// an exception.
        /// </summary>
        public int DeleteSharedLogin(int shlonID)
        {
            int result = 0;

            string sql = "DELETE FROM SharedLogin Where ShlonID = " + shlonID;

            try
            {
                result = MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(System.Data.CommandType.Text, sql, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }
    }
    /// <summary>
    /// Holds fields from two different QQ replies: client_id and openid come from the openid
    /// lookup, and ret, msg, nickname and figureurl come from the user-info call.
    /// </summary>
    public class QQResponse
    {
        private string clientIdValue;
        public string client_id
        {
            get { return clientIdValue; }
            set { clientIdValue = value; }
        }
        private string openidValue;
        public string openid
        {
            get { return openidValue; }
            set { openidValue = value; }
        }
        private string retValue;
        public string ret
        {
            get { return retValue; }
            set { retValue = value; }
        }
        private string msgValue;
        public string msg
        {
            get { return msgValue; }
            set { msgValue = value; }
        }
        private string nicknameValue;
        public string nickname
        {
            get { return nicknameValue; }
            set { nicknameValue = value; }
        }
        private string figureurlValue;
        public string figureurl
        {
            get { return figureurlValue; }
            set { figureurlValue = value; }
        }
    }
}
