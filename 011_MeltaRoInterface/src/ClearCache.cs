/*
 * Posts a clear-all-cache request to every client site listed in the WebUrl setting, each at that
 * site's ClearCache.aspx page. ClearAllCache builds the form fields once and hands them to
 * GetResponse for each site in turn. GetResponse URL-encodes the fields into a form body, posts it
 * with a 20-second timeout and returns the response text, or "error" on any failure. Both settings
 * are read once, when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Web;
using System.IO;

namespace MeltaRo.Interface
{
    /// <summary>
    /// 清除客户端缓存
    /// </summary>
    public class ClearCache
    {
        /// <summary>
        /// 客户端站点URL，多个以"|"分隔
        /// </summary>
        public static readonly string WebUrl = System.Configuration.ConfigurationSettings.AppSettings["WebUrl"];

        /// <summary>
        /// 缓存签名密钥
        /// </summary>
        public static readonly string CacheSecurityKey = System.Configuration.ConfigurationSettings.AppSettings["CacheSecurityKey"];

        /// <summary>
        /// 清除所有客户端缓存数据
        /// </summary>
        public static void ClearAllCache()
        {
            // An empty WebUrl setting sends nothing.
            if (WebUrl.Length > 0)
            {
                // Splitting on "|" gives one target per entry: "siteA|siteB" posts to
                // "siteA/ClearCache.aspx" and then to "siteB/ClearCache.aspx".
                string[] WebUrls = WebUrl.Split('|');
                List<MeltaRoParam> parameters = new List<MeltaRoParam>();
                parameters.Add(MeltaRoParam.Add("action", "clearcache"));
                parameters.Add(MeltaRoParam.Add("key", "all"));
                // The configured key itself goes out as the sign field, URL-encoded like the other
                // values.
                parameters.Add(MeltaRoParam.Add("sign", CacheSecurityKey));
                for (int i = 0; i < WebUrls.Length; i++)
                {
                    // The result is discarded, and GetResponse returns "error" instead of
                    // throwing, so a site that fails or times out does not stop the remaining
                    // sites.
                    GetResponse(WebUrls[i] + "/ClearCache.aspx", parameters.ToArray());
                }
            }
        }

        private static string GetResponse(string url, params MeltaRoParam[] parameters)
        {
            // Fields are joined as name=encoded value with "&", e.g.
            // "action=clearcache&key=all&sign=..."; only the values are encoded.
            StringBuilder postData = new StringBuilder();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i > 0) postData.Append("&");
                postData.Append(parameters[i].ToEncodedString());
            }

            // The character count of this string is sent as ContentLength, so it equals the bytes
            // written only while the body is plain ASCII.
            string requestData = postData.ToString();

            // 创建 HttpWebRequest 对象。
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);

            httpRequest.Method = "POST";
            // POST请求的 HTML 用格式编码内容。
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            // 设置提交的数据大小
            httpRequest.ContentLength = requestData.Length;

            // 设置超时

            httpRequest.Timeout = 20000;

            HttpWebResponse httpResponse = null;

            try
            {

                StreamWriter writer = new StreamWriter(httpRequest.GetRequestStream());
                writer.Write(requestData);
                if (writer != null) writer.Close();

                // 向互联网资源返回一个响应，在本例中为POST返回响应。

                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                // 创建一个用于读取响应内容的 Stream 对象。

                using (StreamReader stmReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
                {

                    //////// 使用 ReadToEnd 方法将响应正文内容返回为一个字符串。

                    string htmlResponseContent = stmReader.ReadToEnd();
                    return htmlResponseContent;

                };

            }
            catch (Exception)
            {
                // Any failure while writing, waiting or reading, including the 20000 ms timeout,
                // ends up here; the finally block still closes a response that was obtained.
                return "error";
            }
            finally
            {
                // 释放为响应正文定义的资源。 
                if (httpResponse != null)
                    httpResponse.Close();
            }
        }
    }
}
