// The sign-in sites' stand-in for this project: the HTTP proxy that web.config's defaultProxy names. It answers the calls the /TPLogin pages
// (017_MeltaRoTPLogin: qq, taobao, sina, RenrenLogin, kx, WY, TpLoginPage) make to the sites at the addresses written in their code: plain
// http arrives as proxy requests, https through CONNECT, spoken with a certificate for the host signed by the CA given with --ca/--ca-key.
// The authorization code (OAuth 2), the verifier (OAuth 1.0a: sina, kaixin) or the authorized request token (163's OAuth 1.0) names the
// user: the id and nickname come from it, and the tokens given for it carry it on to the user-info call. A code that begins with "bad" gets
// the site's error answer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace SignInSitesStandIn
{
    static class Program
    {
        // The hosts the pages call; CONNECT to any other host is refused.
        static readonly HashSet<string> hosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "graph.qq.com", "oauth.taobao.com", "gw.api.taobao.com", "api.t.sina.com.cn", "api.kaixin001.com", "reg.163.com",
            "graph.renren.com", "api.renren.com", "jiekou.shequ.10086.cn" };
        static X509Certificate2 ca;
        static readonly ConcurrentDictionary<string, X509Certificate2> certificates = new ConcurrentDictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);
        // Request tokens the OAuth 1.0a sites gave out (token -> host); each is good for one access token.
        static readonly ConcurrentDictionary<string, string> requestTokens = new ConcurrentDictionary<string, string>();

        class Request
        {
            public string Method, Target;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public string Body = "";
        }

        class Reply
        {
            public int Status;
            public string Type, Body;
            public Reply(int status, string type, string body) { Status = status; Type = type; Body = body; }
        }

        static int Main(string[] args)
        {
            string listen = "127.0.0.1", caCert = null, caKey = null;
            int port = 8026;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--listen": listen = args[++i]; break;
                    case "--ca": caCert = args[++i]; break;
                    case "--ca-key": caKey = args[++i]; break;
                    default: Console.Error.WriteLine("usage: SignInSites [--port N] [--listen ADDR] [--ca CA.crt --ca-key CA.key]"); return 2;
                }
            }
            if (caCert != null) ca = X509Certificate2.CreateFromPemFile(caCert, caKey);
            TcpListener listener = new TcpListener(IPAddress.Parse(listen), port);
            listener.Start();
            Console.WriteLine("Sign-in sites stand-in: proxy on " + listen + ":" + port + (ca == null ? " (no CA: https refused)" : " (https certificates from " + caCert + ")"));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client));
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    client.ReceiveTimeout = 30000;
                    Stream stream = client.GetStream();
                    Request request = Read(stream);
                    if (request == null) return;
                    string url = request.Target;
                    if (request.Method == "CONNECT")
                    {
                        string host = request.Target.Split(':')[0];
                        if (ca == null || !hosts.Contains(host))
                        {
                            Write(stream, new Reply(502, "text/plain", "the sign-in sites' stand-in does not serve " + host));
                            Console.WriteLine(DateTime.Now.ToString("s") + " CONNECT " + request.Target + " -> 502");
                            return;
                        }
                        byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                        stream.Write(ok, 0, ok.Length);
                        SslStream ssl = new SslStream(stream);
                        ssl.AuthenticateAsServer(certificates.GetOrAdd(host, Certificate), false, SslProtocols.None, false);
                        stream = ssl;
                        request = Read(stream);
                        if (request == null) return;
                        url = "https://" + host + request.Target;
                    }
                    Reply reply;
                    Uri uri;
                    if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) reply = new Reply(400, "text/plain", "a proxy request names the whole address");
                    else if (!hosts.Contains(uri.Host)) reply = new Reply(502, "text/plain", "the sign-in sites' stand-in does not serve " + uri.Host);
                    else
                    {
                        NameValueCollection q = HttpUtility.ParseQueryString(uri.Query);
                        q.Add(HttpUtility.ParseQueryString(request.Body));
                        reply = Answer(uri.Host.ToLowerInvariant() + uri.AbsolutePath, q);
                    }
                    Write(stream, reply);
                    Console.WriteLine(DateTime.Now.ToString("s") + " " + request.Method + " " + url + " -> " + reply.Status + " " + reply.Body);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("s") + " connection error: " + ex.Message);
            }
        }

        // One call of a sign-in page: where it goes and its parameters (query and form).
        static Reply Answer(string call, NameValueCollection q)
        {
            string code;
            switch (call)
            {
                // QQ (qq.aspx, OAuth 2): the token as a query string, the openid wrapped in callback( ), the user as JSON.
                case "graph.qq.com/oauth2.0/token":
                    code = Code(q["code"]);
                    if (code == null) return Text("callback( {\"error\":100019,\"error_description\":\"code to access token error\"} );\n");
                    return Text("access_token=" + Token("qq", code) + "&expires_in=7776000&refresh_token=" + Token("qqr", code));
                case "graph.qq.com/oauth2.0/me":
                    code = FromToken("qq", q["access_token"]);
                    if (code == null) return Text("callback( {\"error\":100016,\"error_description\":\"access token check failed\"} );\n");
                    return Text("callback( {\"openid\":" + Js(OpenId(code)) + "} );\n");
                case "graph.qq.com/user/get_user_info":
                    code = FromToken("qq", q["access_token"]);
                    if (code == null) return Json(200, "{\"ret\":100016,\"msg\":\"access token check failed\"}");
                    if (q["openid"] != OpenId(code)) return Json(200, "{\"ret\":-1,\"msg\":\"client request's parameters are invalid, invalid openid\"}");
                    return Json(200, "{\"ret\":0,\"msg\":\"\",\"nickname\":" + Js(code) + ",\"gender\":\"男\",\"figureurl\":" + Js("http://qzapp.qlogo.cn/qzapp/" + q["oauth_consumer_key"] + "/" + OpenId(code) + "/30") + "}");

                // Taobao (taobao.aspx, OAuth 2): the token as JSON, then taobao.user.get through the TOP router as XML.
                case "oauth.taobao.com/token":
                    code = Code(q["code"]);
                    if (code == null) return Json(400, "{\"error\":\"invalid_grant\",\"error_description\":\"authorize code is invalid\"}");
                    return Json(200, "{\"access_token\":" + Js(Token("tb", code)) + ",\"token_type\":\"Bearer\",\"expires_in\":86400,\"refresh_token\":" + Js(Token("tbr", code))
                        + ",\"re_expires_in\":86400,\"taobao_user_id\":" + Js(Id(code)) + ",\"taobao_user_nick\":" + Js(code) + "}");
                case "gw.api.taobao.com/router/rest":
                    code = FromToken("tb", q["session"]);
                    if (q["method"] != "taobao.user.get") return Xml("<error_response><code>22</code><msg>Invalid method</msg></error_response>");
                    if (code == null) return Xml("<error_response><code>27</code><msg>Invalid session</msg></error_response>");
                    return Xml("<user_get_response><user><user_id>" + Id(code) + "</user_id><nick>" + X(code) + "</nick><sex>m</sex><type>C</type>"
                        + "<created>2010-01-01 00:00:00</created></user></user_get_response>");

                // Sina (sina.aspx, OAuth 1.0a): tokens as query strings, the user as XML.
                case "api.t.sina.com.cn/oauth/request_token":
                    return Text("oauth_token=" + RequestToken("sina") + "&oauth_token_secret=" + Random());
                case "api.t.sina.com.cn/oauth/access_token":
                    code = Verified("sina", q);
                    if (code == null) return new Reply(401, "text/plain", "oauth_problem=token_rejected");
                    return Text("oauth_token=" + Token("sina", code) + "&oauth_token_secret=" + Random() + "&user_id=" + Id(code));
                case "api.t.sina.com.cn/account/verify_credentials.xml":
                    code = FromToken("sina", q["oauth_token"]);
                    if (code == null) return new Reply(401, "text/xml", XmlHead + "<hash><request>/account/verify_credentials.xml</request><error_code>401</error_code><error>token rejected</error></hash>");
                    return Xml("<user><id>" + Id(code) + "</id><screen_name>" + X(code) + "</screen_name><name>" + X(code) + "</name><province>11</province><city>1</city>"
                        + "<location></location><description></description><url></url><profile_image_url>http://tp1.sinaimg.cn/" + Id(code) + "/50/0/1</profile_image_url>"
                        + "<domain></domain><gender>m</gender><followers_count>0</followers_count><friends_count>0</friends_count><statuses_count>0</statuses_count>"
                        + "<favourites_count>0</favourites_count><created_at>Fri Jan 01 00:00:00 +0800 2010</created_at><following>false</following><verified>false</verified></user>");

                // Kaixin (kx.aspx, OAuth 1.0a): tokens as query strings, the user as XML.
                case "api.kaixin001.com/oauth/request_token":
                    return Text("oauth_token=" + RequestToken("kx") + "&oauth_token_secret=" + Random() + "&oauth_callback_confirmed=true");
                case "api.kaixin001.com/oauth/access_token":
                    code = Verified("kx", q);
                    if (code == null) return new Reply(401, "text/plain", "oauth_problem=token_rejected");
                    return Text("oauth_token=" + Token("kx", code) + "&oauth_token_secret=" + Random());
                case "api.kaixin001.com/users/me.xml":
                    code = FromToken("kx", q["oauth_token"]);
                    if (code == null) return new Reply(401, "text/xml", XmlHead + "<response><error_code>401</error_code><error>token rejected</error><request>/users/me.xml</request></response>");
                    return Xml("<response><uid>" + Id(code) + "</uid><name>" + X(code) + "</name><gender>0</gender><logo50>http://pic.kaixin001.com/logo/" + Id(code) + "_50.jpg</logo50></response>");

                // NetEase (WY.aspx, OAuth 1.0): the callback brings back only the authorized request token, so that token names the user.
                case "reg.163.com/services/oauth1/request_token":
                    return Text("oauth_token=" + Random() + "&oauth_token_secret=" + Random());
                case "reg.163.com/services/oauth1/access_token":
                    code = Code(q["oauth_token"]);
                    if (code == null) return new Reply(401, "text/plain", "oauth_problem=token_rejected");
                    return Text("oauth_token=" + Token("wy", code) + "&oauth_token_secret=" + Random());
                case "reg.163.com/services/oauth1/get_user_info":
                    code = FromToken("wy", q["oauth_token"]);
                    if (code == null) return new Reply(401, "text/plain", "oauth_problem=token_rejected");
                    return Text("userId=" + Id(code) + "&username=" + HttpUtility.UrlEncode(code));

                // Renren (RenrenLogin.aspx, OAuth 2): the token and the session key as JSON, users.getInfo as XML.
                case "graph.renren.com/oauth/token":
                    code = Code(q["code"]);
                    if (code == null) return Json(400, "{\"error\":\"invalid_grant\",\"error_description\":\"Invalid authorization code: " + JsonEncodedText.Encode(q["code"] ?? "") + "\"}");
                    return Json(200, "{\"access_token\":" + Js(Token("rr", code)) + ",\"expires_in\":2592000,\"refresh_token\":" + Js(Token("rrr", code)) + ",\"scope\":\"\"}");
                case "graph.renren.com/renren_api/session_key":
                    code = FromToken("rr", q["oauth_token"]);
                    if (code == null) return Json(401, "{\"error\":\"invalid_token\",\"error_description\":\"Invalid access token\"}");
                    return Json(200, "{\"renren_token\":{\"session_secret\":" + Js(Random()) + ",\"expires_in\":2592000,\"session_key\":" + Js(Token("rrs", code)) + "},"
                        + "\"oauth_token\":" + Js(q["oauth_token"]) + ",\"user\":{\"id\":" + Id(code) + "}}");
                case "api.renren.com/restserver.do":
                    code = FromToken("rr", q["access_token"]) ?? FromToken("rrs", q["session_key"]);
                    if (q["method"] != "users.getInfo") return Xml("<error_response><error_code>3</error_code><error_msg>Unknown method</error_msg></error_response>");
                    if (code == null) return Xml("<error_response><error_code>450</error_code><error_msg>Session key invalid</error_msg></error_response>");
                    return Xml("<users_getInfo_response list=\"true\"><user><uid>" + Id(code) + "</uid><name>" + X(code) + "</name><sex>1</sex><star>0</star><zidou>0</zidou>"
                        + "<tinyurl>http://hdn.xnimg.cn/photos/" + Id(code) + "/tiny.jpg</tinyurl></user></users_getInfo_response>");

                // 139 (TpLoginPage.aspx): the session key as JSON (error_code and session_key, as the page's JsonToken holds), users.getInfo as XML.
                case "jiekou.shequ.10086.cn/oauth/token.php":
                    code = Code(q["code"]);
                    if (code == null) return Json(200, "{\"error_code\":\"10001\",\"error_msg\":\"invalid code\",\"session_key\":\"\"}");
                    return Json(200, "{\"error_code\":\"0\",\"session_key\":" + Js(Token("139", code)) + "}");
                case "jiekou.shequ.10086.cn/restserver.php":
                    code = FromToken("139", q["session_key"]);
                    if (q["method"] != "users.getInfo") return Xml("<error_response><error_code>3</error_code><error_msg>Unknown method</error_msg></error_response>");
                    if (code == null) return Xml("<error_response><error_code>102</error_code><error_msg>Session key invalid</error_msg></error_response>");
                    return Xml("<users_getInfo_response><user><uid>" + Id(code) + "</uid><username>" + X(code) + "</username><gender>1</gender></user></users_getInfo_response>");
            }
            return new Reply(404, "text/plain", "not a call the sign-in pages make: " + call);
        }

        // A code the user brought back from the site: refused when empty or when it begins with "bad".
        static string Code(string code)
        {
            return string.IsNullOrEmpty(code) || code.StartsWith("bad", StringComparison.Ordinal) ? null : code;
        }

        // A token given for a code carries the code (hex after the site's prefix), so later calls know the user.
        static string Token(string kind, string code)
        {
            return kind + "." + Convert.ToHexString(Encoding.UTF8.GetBytes(code)).ToLowerInvariant();
        }

        static string FromToken(string kind, string token)
        {
            if (token == null || !token.StartsWith(kind + ".", StringComparison.Ordinal)) return null;
            try { return Code(Encoding.UTF8.GetString(Convert.FromHexString(token.Substring(kind.Length + 1)))); }
            catch (FormatException) { return null; }
        }

        static string RequestToken(string kind)
        {
            string token = Random();
            requestTokens[token] = kind;
            return token;
        }

        // OAuth 1.0a: the request token must be one this site gave out (used once), and the verifier names the user.
        static string Verified(string kind, NameValueCollection q)
        {
            string site;
            if (q["oauth_token"] == null || !requestTokens.TryRemove(q["oauth_token"], out site) || site != kind) return null;
            return Code(q["oauth_verifier"]);
        }

        // The user's number at the site, the same for the same code.
        static string Id(string code)
        {
            return (BitConverter.ToUInt32(MD5.HashData(Encoding.UTF8.GetBytes(code)), 0) % 900000000 + 100000000).ToString();
        }

        static string OpenId(string code)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("openid:" + code)));
        }

        static string Random()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }

        const string XmlHead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        static string Js(string text) { return JsonSerializer.Serialize(text); }
        static string X(string text) { return SecurityElement.Escape(text); }
        static Reply Text(string body) { return new Reply(200, "text/plain", body); }
        static Reply Json(int status, string body) { return new Reply(status, "application/json", body); }
        static Reply Xml(string body) { return new Reply(200, "text/xml", XmlHead + body); }

        // A certificate for the host, signed by the CA that start.sh made (and put in Mono's trust store).
        static X509Certificate2 Certificate(string host)
        {
            using (RSA key = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, false));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                // Within the CA's own validity, which may have begun only moments ago.
                DateTimeOffset from = DateTimeOffset.UtcNow.AddDays(-1), to = DateTimeOffset.UtcNow.AddYears(1);
                if (from < ca.NotBefore) from = ca.NotBefore;
                if (to > ca.NotAfter) to = ca.NotAfter;
                using (X509Certificate2 signed = request.Create(ca, from, to, RandomNumberGenerator.GetBytes(12)))
                using (X509Certificate2 withKey = signed.CopyWithPrivateKey(key))
                    return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
            }
        }

        // One HTTP request: the head up to the blank line, then a Content-Length body (after a 100 Continue when asked for).
        static Request Read(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head[head.Length - 1] == '\n' && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
                if (head.Length > 65536) return null;
            }
            string[] lines = head.ToString().Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            if (b < 0 || lines.Length == 0) return null;
            string[] first = lines[0].Split(' ');
            if (first.Length < 3) return null;
            Request request = new Request { Method = first[0].ToUpperInvariant(), Target = first[1] };
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            string value;
            int length = request.Headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0;
            if (length > 0)
            {
                if (request.Headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(go, 0, go.Length);
                }
                byte[] body = new byte[length];
                stream.ReadExactly(body, 0, length);
                request.Body = Encoding.UTF8.GetString(body);
            }
            return request;
        }

        static void Write(Stream stream, Reply reply)
        {
            byte[] body = Encoding.UTF8.GetBytes(reply.Body);
            string reason = reply.Status == 200 ? "OK" : reply.Status == 400 ? "Bad Request" : reply.Status == 401 ? "Unauthorized" : reply.Status == 404 ? "Not Found" : "Bad Gateway";
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + reply.Status + " " + reason + "\r\nContent-Type: " + reply.Type + "; charset=utf-8\r\nContent-Length: "
                + body.Length + "\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
