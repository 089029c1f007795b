using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace MeltaRo.TPLogin
{
    /// <summary>
    /// 开放平台登录的签名与请求方法：OAuth 1.0 HMAC-SHA1 签名、时间戳与随机串、
    /// 人人/139 的 MD5 签名、淘宝 TOP 接口调用，以及 GET/POST 请求
    /// </summary>
    public class OAuthBase
    {
        /// <summary>
        /// 请求参数（名称、值），用于参与签名的参数列表
        /// </summary>
        public class QueryParameter
        {
            private string name = null;
            private string value = null;

            public QueryParameter(string name, string value)
            {
                this.name = name;
                this.value = value;
            }

            public string Name
            {
                get { return name; }
            }

            public string Value
            {
                get { return value; }
            }
        }

        /// <summary>
        /// 按名称、再按值排序
        /// </summary>
        protected class QueryParameterComparer : IComparer<QueryParameter>
        {
            public int Compare(QueryParameter x, QueryParameter y)
            {
                if (x.Name == y.Name)
                    return string.CompareOrdinal(x.Value, y.Value);
                return string.CompareOrdinal(x.Name, y.Name);
            }
        }

        /// <summary>
        /// RFC 3986 中不编码的字符
        /// </summary>
        protected const string UnreservedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.~";

        private static readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

        #region 编码、时间戳、随机串
        /// <summary>
        /// OAuth 方式的 URL 编码：UTF-8 字节，保留字符以外写作大写的 %XX
        /// </summary>
        public string UrlEncode(string value)
        {
            if (value == null)
                return string.Empty;
            StringBuilder result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                char c = (char)b;
                if (b < 0x80 && UnreservedChars.IndexOf(c) != -1)
                    result.Append(c);
                else
                    result.Append('%' + string.Format("{0:X2}", b));
            }
            return result.ToString();
        }

        /// <summary>
        /// 自 1970-01-01 UTC 起的秒数
        /// </summary>
        public string GenerateTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }

        /// <summary>
        /// 随机串（32 位十六进制）
        /// </summary>
        public string GenerateNonce()
        {
            return RandomHex(16);
        }

        /// <summary>
        /// 16 位随机串
        /// </summary>
        public string GenerateNonce16()
        {
            return RandomHex(8);
        }

        private static string RandomHex(int byteCount)
        {
            byte[] bytes = new byte[byteCount];
            lock (rng)
            {
                rng.GetBytes(bytes);
            }
            return BitConverter.ToString(bytes).Replace("-", "").ToLower();
        }
        #endregion

        #region MD5 签名
        /// <summary>
        /// UTF-8 字符串的 MD5，小写十六进制
        /// </summary>
        public string MD5Encrpt(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// 人人/139 接口签名：参数按名称排序后以 name=value 依次连接，末尾加密钥，取 MD5
        /// </summary>
        public string CalSig(List<QueryParameter> parameters, string secret)
        {
            List<QueryParameter> sorted = new List<QueryParameter>(parameters);
            sorted.Sort(new QueryParameterComparer());
            StringBuilder sb = new StringBuilder();
            foreach (QueryParameter p in sorted)
            {
                sb.Append(p.Name).Append("=").Append(p.Value);
            }
            sb.Append(secret);
            return MD5Encrpt(sb.ToString());
        }
        #endregion

        #region OAuth 1.0 签名
        /// <summary>
        /// 由已写成 name=value 的参数（值已编码）计算 HMAC-SHA1 签名（Base64），
        /// key 为 "consumerSecret&amp;tokenSecret"
        /// </summary>
        public string GenerateSign(string endPoint, string[] parameters, string httpMethod, string key)
        {
            List<string> pa = new List<string>(parameters);
            pa.Sort(string.CompareOrdinal);
            string signatureBase = httpMethod.ToUpper() + "&" + UrlEncode(endPoint) + "&" + UrlEncode(string.Join("&", pa.ToArray()));
            return HmacSha1(key, signatureBase);
        }

        /// <summary>
        /// OAuth 1.0 HMAC-SHA1 签名（Base64）。token、verifier、callback 为空时不参与签名；
        /// url 自带的查询参数与 postData（name=value&amp;...）中的参数一并参与签名
        /// </summary>
        public string GenerateSignature(Uri url, string consumerKey, string consumerSecret, string token, string tokenSecret, string httpMethod, string timeStamp, string nonce, string verifier, string callback, string postData, out string normalizedUrl, out string normalizedRequestParameters)
        {
            List<QueryParameter> parameters = GetQueryParameters(url.Query);
            parameters.AddRange(GetQueryParameters(postData));
            parameters.Add(new QueryParameter("oauth_version", "1.0"));
            parameters.Add(new QueryParameter("oauth_nonce", nonce));
            parameters.Add(new QueryParameter("oauth_timestamp", timeStamp));
            parameters.Add(new QueryParameter("oauth_signature_method", "HMAC-SHA1"));
            parameters.Add(new QueryParameter("oauth_consumer_key", consumerKey));
            if (!string.IsNullOrEmpty(token))
                parameters.Add(new QueryParameter("oauth_token", token));
            if (!string.IsNullOrEmpty(verifier))
                parameters.Add(new QueryParameter("oauth_verifier", verifier));
            if (!string.IsNullOrEmpty(callback))
                parameters.Add(new QueryParameter("oauth_callback", callback));
            parameters.Sort(new QueryParameterComparer());

            normalizedUrl = url.Scheme + "://" + url.Host;
            if (!url.IsDefaultPort)
                normalizedUrl += ":" + url.Port;
            normalizedUrl += url.AbsolutePath;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i > 0) sb.Append("&");
                sb.AppendFormat("{0}={1}", UrlEncode(parameters[i].Name), UrlEncode(parameters[i].Value));
            }
            normalizedRequestParameters = sb.ToString();

            string signatureBase = httpMethod.ToUpper() + "&" + UrlEncode(normalizedUrl) + "&" + UrlEncode(normalizedRequestParameters);
            string key = UrlEncode(consumerSecret) + "&" + (string.IsNullOrEmpty(tokenSecret) ? "" : UrlEncode(tokenSecret));
            return HmacSha1(key, signatureBase);
        }

        private List<QueryParameter> GetQueryParameters(string query)
        {
            List<QueryParameter> result = new List<QueryParameter>();
            if (string.IsNullOrEmpty(query))
                return result;
            if (query.StartsWith("?"))
                query = query.Substring(1);
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0 || pair.StartsWith("oauth_"))
                    continue;
                int i = pair.IndexOf('=');
                if (i > -1)
                    result.Add(new QueryParameter(HttpUtility.UrlDecode(pair.Substring(0, i)), HttpUtility.UrlDecode(pair.Substring(i + 1))));
                else
                    result.Add(new QueryParameter(HttpUtility.UrlDecode(pair), string.Empty));
            }
            return result;
        }

        private static string HmacSha1(string key, string data)
        {
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }
        #endregion

        #region 淘宝 TOP 接口
        /// <summary>
        /// 调用淘宝 TOP 接口：加上系统参数（method、timestamp、format=xml、app_key、v=2.0、sign_method=md5、session），
        /// 以 MD5(secret + 按名称排序的 name value 连接 + secret) 大写十六进制签名后 POST，返回响应内容
        /// </summary>
        public string Post(string url, string appKey, string appSecret, string method, string session, IDictionary<string, string> parameters)
        {
            SortedDictionary<string, string> all = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, string> kv in parameters)
                all[kv.Key] = kv.Value;
            all["method"] = method;
            all["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            all["format"] = "xml";
            all["app_key"] = appKey;
            all["v"] = "2.0";
            all["sign_method"] = "md5";
            if (!string.IsNullOrEmpty(session))
                all["session"] = session;

            StringBuilder signText = new StringBuilder(appSecret);
            foreach (KeyValuePair<string, string> kv in all)
            {
                if (!string.IsNullOrEmpty(kv.Key) && !string.IsNullOrEmpty(kv.Value))
                    signText.Append(kv.Key).Append(kv.Value);
            }
            signText.Append(appSecret);
            all["sign"] = MD5Encrpt(signText.ToString()).ToUpper();

            StringBuilder postData = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in all)
            {
                if (postData.Length > 0) postData.Append("&");
                postData.Append(kv.Key).Append("=").Append(HttpUtility.UrlEncode(kv.Value, Encoding.UTF8));
            }
            return HttpPost(url, postData.ToString());
        }
        #endregion

        #region HTTP 请求
        /// <summary>
        /// GET 请求，返回响应内容（UTF-8）；服务器返回错误时返回错误响应的内容，连不上时返回空串
        /// </summary>
        public string WebRequestGet(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = 20000;
            return ReadResponse(request);
        }

        /// <summary>
        /// POST 请求（application/x-www-form-urlencoded），返回响应内容（UTF-8）
        /// </summary>
        public string HttpPost(string url, string postData)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
            request.Timeout = 20000;
            byte[] bytes = Encoding.UTF8.GetBytes(postData ?? string.Empty);
            request.ContentLength = bytes.Length;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (WebException)
            {
                return string.Empty;
            }
            return ReadResponse(request);
        }

        private static string ReadResponse(HttpWebRequest request)
        {
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                if (response == null)
                    return string.Empty;
            }
            try
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            finally
            {
                response.Close();
            }
        }
        #endregion
    }
}
