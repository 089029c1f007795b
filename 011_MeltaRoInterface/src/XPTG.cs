/*
 * Signs shop users in to and out of the group-buying system by posting signed form requests to the
 * XPTGApiUrl setting. It also records invitations read from browser cookies into that system's
 * database. TGLogin and TGLogout both go through GetResponse, which carries a CookieContainer so
 * that cookies set by the API are kept. Login stores that container in the session under "xptg"
 * and logout reads it back from there, so logout depends on an earlier login in the same session.
 * Every public method catches its own exceptions and only writes them to the login log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using MeltaRo.Common;
using MeltaRo.Logger;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Interface
{
    /// <summary>
    /// 与团购系统单点集成
    /// </summary>
    public class XPTG
    {
        #region 遍历定义

       
        /// <summary>
        /// 团购系统接口地址
        /// </summary>
        public static readonly string XPTGApiUrl = System.Configuration.ConfigurationSettings.AppSettings["XPTGApiUrl"];

        /// <summary>
        /// 获取或设置团购签名密钥，与的团购系统必须相同，否则无法集成。
        /// </summary>
        public static readonly string SecurityKey = System.Configuration.ConfigurationSettings.AppSettings["XPTGSecurityKey"];

        /// <summary>
        /// This is the domain given to the "xptg" browser cookie, so other hosts under that domain
        /// receive it too.
        /// </summary>
        public static readonly string CookieDomain = System.Configuration.ConfigurationSettings.AppSettings["CookieDomain"];

        /// <summary>
        /// Connection string for the group-buying database used by RecordInviter.
        /// </summary>
        public static readonly string SQLTGConnString = System.Configuration.ConfigurationSettings.AppSettings["SQLTGConnString"];
	
        #endregion	

        #region 接口方法
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pwd"></param>
        /// 
        public void TGLogin(string name, string pwd)
        {
            try
            {
                List<MeltaRoParam> parameters = new List<MeltaRoParam>();
                parameters.Add(MeltaRoParam.Add("action", "loginuser"));
                parameters.Add(MeltaRoParam.Add("name", name));
                parameters.Add(MeltaRoParam.Add("pass", pwd));
                // The sign is MeltaRoEncrypt.MD5Encrypt(name + SecurityKey, 16), so it covers the
                // name only; the password goes in the pass field.
                parameters.Add(MeltaRoParam.Add("sign", MeltaRoEncrypt.MD5Encrypt(name + SecurityKey,16)));

                
                // A fresh container is made for each login, and HttpWebRequest fills it with the
                // cookies the API sets in its response.
                CookieContainer cookieContainer = new CookieContainer();

                string content = GetResponse(cookieContainer, parameters.ToArray());

                // Stored before the reply is checked, so the session holds a container even when
                // the login is refused.
                HttpContext.Current.Session["xptg"] = cookieContainer ;

                MeltaRoLogger.AddTGLoginLogger("login:" + content + "|cookie:" + cookieContainer.GetCookieHeader(new Uri(XPTGApiUrl)));

                // Only an exact "4" reply leads to the browser cookie; "error" from GetResponse or
                // any other text skips it.
                if (content == "4")
                {
                    HttpCookie cookie = new HttpCookie("xptg");
                    // Takes the text after the first "=" of the cookie header, so "sid=abc" gives
                    // "abc". An empty header makes index 1 fail, and the catch below logs that.
                    cookie.Value = cookieContainer.GetCookieHeader(new Uri(XPTGApiUrl)).Split('=')[1];
                    // The browser cookie lasts 60 minutes from now, by server local time.
                    cookie.Expires = DateTime.Now.AddMinutes(60);
                    cookie.Domain = CookieDomain;
                    HttpContext.Current.Response.AppendCookie(cookie);
                    HttpContext.Current.Session["xptg"] = cookieContainer;

                }
            }
            catch (Exception ex)
            {
                MeltaRoLogger.AddTGLoginLogger("TGLogin Error:" + ex.Message);
            }

        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="name"></param>
        /// 
        public void TGLogout(string name)
        {
            try
            {
                List<MeltaRoParam> parameters = new List<MeltaRoParam>();
                parameters.Add(MeltaRoParam.Add("action", "logoutuser"));
                parameters.Add(MeltaRoParam.Add("name", name));
                parameters.Add(MeltaRoParam.Add("sign", MeltaRoEncrypt.MD5Encrypt(name + SecurityKey,16)));
                // Reuses the container saved by TGLogin so the API receives the login cookies.
                // With no container in the session, GetResponse throws on its first use of it; the
                // catch below logs that and the session is left untouched.
                string content = GetResponse((CookieContainer)HttpContext.Current.Session["xptg"], parameters.ToArray());
                MeltaRoLogger.AddTGLoginLogger("logout:" + content + "|cookie:" + ((CookieContainer)HttpContext.Current.Session["xptg"]).GetCookieHeader(new Uri(XPTGApiUrl)));
                HttpContext.Current.Response.Cookies.Remove("xptg");
                if (HttpContext.Current.Session["xptg"] != null)
                {
                    // Clearing the entry drops the container, so a later logout has no login
                    // cookies to send.
                    HttpContext.Current.Session["xptg"] = null;
                }
            }
            catch (Exception ex)
            {
                MeltaRoLogger.AddTGLoginLogger("TGLogout Error:" + ex.Message);
            }
        }
        #endregion

        #region 通用方法
         

        #region 发送 HTTP 请求并返回响应内容
        /// <summary>
        /// Makes the same kind of form post as the cache-clearing helper, but always to XPTGApiUrl
        /// and with the given container attached. Stored cookies go out with the request, and new
        /// ones are stored back into the container.
        /// </summary>
        public string GetResponse(CookieContainer cookieContainer, params MeltaRoParam[] parameters)
        {
            StringBuilder postData = new StringBuilder();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i > 0) postData.Append("&");
                postData.Append(parameters[i].ToEncodedString());
            }

            string requestData = postData.ToString();

            // 创建 HttpWebRequest 对象。
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(XPTGApiUrl);
            
            httpRequest.Method = "POST";
            // POST请求的 HTML 用格式编码内容。
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            httpRequest.CookieContainer = cookieContainer;
            // 设置提交的数据大小
            httpRequest.ContentLength = requestData.Length;

            // 设置超时

            httpRequest.Timeout = 20000;

            HttpWebResponse httpResponse = null;
            // This runs outside the try block, so a null cookieContainer throws to the caller
            // here.
            MeltaRoLogger.AddTGLoginLogger("apiUrl:" + XPTGApiUrl + "|" + "cookie:" + cookieContainer.GetCookieHeader(new Uri(XPTGApiUrl)));
            try {
                
                StreamWriter writer = new StreamWriter(httpRequest.GetRequestStream());
                writer.Write(requestData);
                if (writer != null) writer.Close();

                
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                
                using (StreamReader stmReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
                {
                    string htmlResponseContent = stmReader.ReadToEnd();
                    return htmlResponseContent;
                };

            }
            catch(Exception ex){
                // Failures are logged and reported as the text "error", which callers compare like
                // any other reply.
                MeltaRoLogger.AddTGLoginLogger("TGLogin Response Error:" + ex.Message);
                return "error";
            }
            finally{
                if (httpResponse != null)
                    httpResponse.Close();
            }
        }
        #endregion

        #region 更新邀请记录
        /// <summary>
        /// Makes two independent records: a friend link from the "inviter" cookie and a lottery
        /// friend link from the "cj_inviter" cookie. Each early return leaves the whole method, so
        /// a zero inviter id in the first part also skips the second.
        /// </summary>
        public static void RecordInviter(int mid, string name)
        {
          
            try
            {
                HttpContext context = HttpContext.Current;
                // A user carrying the "inviterMyself" cookie is not recorded as anyone's friend by
                // this part.
                if ( context.Request.Cookies["inviterMyself"]==null && context.Request.Cookies["inviter"] != null)
                {
                   
                    // Utils.GetIntValue is called with default 0, and a result of 0 ends the
                    // method.
                    int inviterid = Utils.GetIntValue(context.Request.Cookies["inviter"].Value, 0);
                    if (inviterid == 0)
                        return;
                    SqlParameter[] pams = new SqlParameter[]{
                            MeltaRoDB.AddInParam("@FriendID",SqlDbType.Int,4,mid),
                            MeltaRoDB.AddInParam("@FriendName",SqlDbType.NVarChar,50,name),
                            MeltaRoDB.AddInParam("@MemberID ",SqlDbType.Int,4,inviterid)
                       };
                    MeltaRoDB.ExecuteNonQuery(SQLTGConnString, CommandType.StoredProcedure, "AddFriend_Proc", pams);
                 
                }
                if (context.Request.Cookies["cj_inviter"] != null)
                {
                    string cj_inviter = context.Request.Cookies["cj_inviter"].Value;
                    // Expects "inviterId,tuangouId", so "12,345" gives inviter 12 and group-buy
                    // entry 345; text without a comma ends the method.
                    if (cj_inviter.IndexOf(",") == -1)
                        return;
                    int inviterid = Utils.GetIntValue(cj_inviter.Split(',')[0], 0);
                    string membername = MeltaRo.Utility.MemberDB.GetMemberNameByMemberID(inviterid);
                    // An inviter with no member name ends the method without a record.
                    if (membername.Equals(""))
                        return;
                    int tuangouid = Utils.GetIntValue(cj_inviter.Split(',')[1], 0);
                    SqlParameter[] pams = new SqlParameter[]{
                            MeltaRoDB.AddInParam("@FriendID",SqlDbType.Int,4,mid),
                            MeltaRoDB.AddInParam("@FriendName",SqlDbType.NVarChar,50,name),
                            MeltaRoDB.AddInParam("@MemberID ",SqlDbType.Int,4,inviterid),
                            MeltaRoDB.AddInParam("@MemberName",SqlDbType.NVarChar,50,membername),
                            MeltaRoDB.AddInParam("@TuanGouInfoID  ",SqlDbType.Int,4,tuangouid)
                       };
                    // Unlike the plain friend record above, the lottery record carries both names
                    // and the group-buy entry id.
                    MeltaRoDB.ExecuteNonQuery(SQLTGConnString, CommandType.StoredProcedure, "AddLotteryFriend_Proc", pams);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a database failure, is only logged.
                MeltaRoLogger.AddTGLoginLogger("RecordInviter Error:" + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
