using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace MeltaRo.Tests
{
    /// <summary>
    /// A browser of the running site (start.sh serves it on 127.0.0.1:8080): keeps cookies,
    /// reads a Web Forms page's hidden fields and posts them back with the form's fields.
    /// </summary>
    public class Site
    {
        public static readonly string Root = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/";
        public static readonly string Db = Environment.GetEnvironmentVariable("SITE_DB") ?? "server=127.0.0.1,1433;database=meltaro;uid=meltaro;pwd=meltaro";
        private readonly CookieContainer cookies = new CookieContainer();
        public int Status;
        public string Html;
        public string Url;

        public string Get(string path)
        {
            return Send(path, null);
        }

        /// <summary>Posts the last page's form back with these fields (a button's name and value among them).</summary>
        public string PostBack(IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = Attr(m.Value, "name");
                if (name != null) form[name] = WebUtility.HtmlDecode(Attr(m.Value, "value") ?? "");
            }
            foreach (var f in fields) form[f.Key] = f.Value;
            string action = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value;
            string target = action.Length == 0 ? Url : new Uri(new Uri(Url), WebUtility.HtmlDecode(action)).ToString();
            return Send(target, form);
        }

        public string Post(string path, IDictionary<string, string> fields)
        {
            return Send(path, fields);
        }

        private string Send(string path, IDictionary<string, string> form)
        {
            Url = path.StartsWith("http") ? path : Root + path.TrimStart('/');
            var req = (HttpWebRequest)WebRequest.Create(Url);
            req.CookieContainer = cookies;
            req.AllowAutoRedirect = true;
            req.Timeout = 300000;
            if (form != null)
            {
                var body = new StringBuilder();
                foreach (var f in form)
                    body.Append(body.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
                byte[] data = Encoding.UTF8.GetBytes(body.ToString());
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                using (var s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            HttpWebResponse resp;
            try { resp = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
            using (resp)
            using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                Status = (int)resp.StatusCode;
                Url = resp.ResponseUri.ToString();
                Html = r.ReadToEnd();
            }
            return Html;
        }

        private static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        public static object Scalar(string sql, params SqlParameter[] ps)
        {
            using (var c = new SqlConnection(Db))
            using (var cmd = new SqlCommand(sql, c))
            {
                cmd.Parameters.AddRange(ps);
                c.Open();
                return cmd.ExecuteScalar();
            }
        }
    }
}
