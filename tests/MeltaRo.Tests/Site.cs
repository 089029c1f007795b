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
    /// reads a Web Forms page's fields and posts them back as the form asks (Referer, multipart).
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
            return Send(path, null, null);
        }

        /// <summary>A cookie the site set (a captcha's value), or null.</summary>
        public string Cookie(string name)
        {
            return cookies.GetCookies(new Uri(Root))[name]?.Value;
        }

        /// <summary>Posts the last page's form back with its hidden fields and these fields (a button's name and value among them).</summary>
        public string PostBack(IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = Attr(m.Value, "name");
                if (name != null) form[name] = Attr(m.Value, "value") ?? "";
            }
            foreach (var f in fields) form[f.Key] = f.Value;
            return SendForm(form);
        }

        /// <summary>Posts the last page's whole form with these values and the named button, as a browser does.</summary>
        public string Submit(string button, IDictionary<string, string> values)
        {
            var form = new Dictionary<string, string>();
            foreach (var f in FormFields(Html)) if (!form.ContainsKey(f.Key)) form[f.Key] = f.Value;
            foreach (var v in values) form[v.Key] = v.Value;
            form[button] = button;
            return SendForm(form);
        }

        /// <summary>Submits the last page's form as Submit does, with a picture (a 1x1 GIF) under this file name in the file field.</summary>
        public string Upload(string button, IDictionary<string, string> values, string fileField, string fileName)
        {
            picture = new KeyValuePair<string, string>(fileField, fileName);
            try { return Submit(button, values); }
            finally { picture = default(KeyValuePair<string, string>); }
        }

        private KeyValuePair<string, string> picture;
        private static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP8AAAAAACwAAAAAAQABAAACAkQBADs=");

        /// <summary>The value the last page's form holds for this field.</summary>
        public string Field(string name)
        {
            foreach (var f in FormFields(Html)) if (f.Key == name) return f.Value;
            return null;
        }

        /// <summary>The fields a browser sends for the page's form, submit buttons and files left out.</summary>
        public static List<KeyValuePair<string, string>> FormFields(string html)
        {
            var fields = new List<KeyValuePair<string, string>>();
            string pattern = "<input\\b[^>]*>|<select\\b[^>]*>.*?</select>|<textarea\\b[^>]*>.*?</textarea>";
            foreach (Match m in Regex.Matches(html, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string tag = Regex.Match(m.Value, "^<[^>]*>").Value, name = Attr(tag, "name");
                if (name == null) continue;
                if (m.Value.StartsWith("<select", StringComparison.OrdinalIgnoreCase))
                {
                    MatchCollection opts = Regex.Matches(m.Value, "<option\\b[^>]*>", RegexOptions.IgnoreCase);
                    string value = null;
                    foreach (Match o in opts)
                        if (o.Value.IndexOf("selected", StringComparison.OrdinalIgnoreCase) >= 0) { value = Attr(o.Value, "value"); break; }
                    if (value == null && opts.Count > 0) value = Attr(opts[0].Value, "value");
                    if (value != null) fields.Add(new KeyValuePair<string, string>(name, value));
                }
                else if (m.Value.StartsWith("<textarea", StringComparison.OrdinalIgnoreCase))
                    fields.Add(new KeyValuePair<string, string>(name, WebUtility.HtmlDecode(Regex.Match(m.Value, ">(.*)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value)));
                else
                {
                    string type = (Attr(tag, "type") ?? "text").ToLowerInvariant();
                    if (type == "submit" || type == "button" || type == "image" || type == "reset" || type == "file") continue;
                    if ((type == "checkbox" || type == "radio") && tag.IndexOf("checked", StringComparison.OrdinalIgnoreCase) < 0) continue;
                    fields.Add(new KeyValuePair<string, string>(name, Attr(tag, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "")));
                }
            }
            return fields;
        }

        public string Post(string path, IDictionary<string, string> fields)
        {
            return Send(path, fields, null);
        }

        /// <summary>Posts to the last page's form action, as multipart/form-data with empty file parts where the form says so.</summary>
        private string SendForm(IDictionary<string, string> form)
        {
            string formTag = Regex.Match(Html, "<form[^>]*>", RegexOptions.IgnoreCase).Value;
            string target = new Uri(new Uri(Url), Attr(formTag, "action") ?? "").ToString();
            if (!(Attr(formTag, "enctype") ?? "").StartsWith("multipart", StringComparison.OrdinalIgnoreCase))
                return Send(target, form, null);
            var files = new List<string>();
            foreach (Match m in Regex.Matches(Html, "<input\\b[^>]*type=\"file\"[^>]*>", RegexOptions.IgnoreCase)) files.Add(Attr(m.Value, "name"));
            return Send(target, form, files);
        }

        /// <summary>A GET, or a POST of the form (with the last page as Referer; multipart when files are given).</summary>
        private string Send(string path, IDictionary<string, string> form, List<string> files)
        {
            string referer = Url;
            Url = path.StartsWith("http") ? path : Root + path.TrimStart('/');
            var req = (HttpWebRequest)WebRequest.Create(Url);
            req.CookieContainer = cookies;
            req.AllowAutoRedirect = true;
            req.Timeout = 300000;
            if (form != null)
            {
                var body = new MemoryStream();
                Action<string> write = text => { byte[] b = Encoding.UTF8.GetBytes(text); body.Write(b, 0, b.Length); };
                if (files != null)
                {
                    string boundary = "----" + Guid.NewGuid().ToString("N");
                    foreach (var f in form)
                        write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                    foreach (string f in files)
                    {
                        bool pic = f == picture.Key;
                        write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f + "\"; filename=\"" + (pic ? picture.Value : "") + "\"\r\nContent-Type: "
                              + (pic ? "image/gif" : "application/octet-stream") + "\r\n\r\n");
                        if (pic) body.Write(Gif, 0, Gif.Length);
                        write("\r\n");
                    }
                    write("--" + boundary + "--\r\n");
                    req.ContentType = "multipart/form-data; boundary=" + boundary;
                }
                else
                {
                    foreach (var f in form)
                        write((body.Length == 0 ? "" : "&") + Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""));
                    req.ContentType = "application/x-www-form-urlencoded";
                }
                byte[] data = body.ToArray();
                req.Method = "POST";
                if (referer != null) req.Referer = referer;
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

        /// <summary>A tag's attribute, entities decoded.</summary>
        private static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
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
