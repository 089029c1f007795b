// Stand-in for Discuz.Common (Utils, DNTRequest): the helpers the shop's forum hand-over calls, written from those calls.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Discuz.Common
{
    public class Utils
    {
        /// <summary>HTML-encodes a string (null gives "").</summary>
        public static string HtmlEncode(string str)
        {
            return HttpUtility.HtmlEncode(str ?? "");
        }

        /// <summary>The MD5 digest of a string (UTF-8) as 32 lower-case hex digits.</summary>
        public static string MD5(string str)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? ""));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>Now, as "yyyy-MM-dd HH:mm:ss".</summary>
        public static string GetDateTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>False when the string holds characters used to break out of SQL (quotes, semicolons, comments ...).</summary>
        public static bool IsSafeSqlString(string str)
        {
            return !Regex.IsMatch(str ?? "", @"[-|;|,|\/|\(|\)|\[|\]|\}|\{|%|@|\*|!|\']");
        }

        /// <summary>The string as an int, or defValue when it isn't one.</summary>
        public static int StrToInt(string str, int defValue)
        {
            int value;
            return int.TryParse(str, out value) ? value : defValue;
        }
    }

    public class DNTRequest
    {
        /// <summary>A form or query-string value by name ("" when absent).</summary>
        public static string GetString(string name)
        {
            HttpRequest request = HttpContext.Current.Request;
            string value = request.Form[name] ?? request.QueryString[name];
            return value ?? "";
        }

        /// <summary>A form or query-string value as an int, or defValue.</summary>
        public static int GetInt(string name, int defValue)
        {
            return Utils.StrToInt(GetString(name), defValue);
        }

        /// <summary>The client's IP address.</summary>
        public static string GetIP()
        {
            HttpRequest request = HttpContext.Current.Request;
            string ip = request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (string.IsNullOrEmpty(ip))
                ip = request.UserHostAddress;
            return string.IsNullOrEmpty(ip) ? "127.0.0.1" : ip.Split(',')[0].Trim();
        }
    }
}
