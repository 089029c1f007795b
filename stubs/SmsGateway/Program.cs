// The SMS gateway stand-in for this project: an HTTP listener that takes the forms 014_MeltaRoSMS posts (ECardSMS, Winic) and keeps each message in a file; it also answers the back office's balance query (AdminBase.GetSMSNum).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace SmsGatewayStandIn
{
    static class Program
    {
        static string folder = "/tmp/meltaro-sms";
        static int sequence;
        // Messages the account may send; the balance query answers this less the messages kept.
        static int quota = 1000;

        static int Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string listen = "127.0.0.1";
            int port = 8025;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--listen": listen = args[++i]; break;
                    case "--dir": folder = args[++i]; break;
                    case "--quota": quota = int.Parse(args[++i]); break;
                    default:
                        if (args[i].StartsWith("-")) { Console.Error.WriteLine("usage: SmsGateway [--port N] [--listen ADDR] [--quota N] [--dir FOLDER | FOLDER]"); return 2; }
                        folder = args[i];
                        break;
                }
            }
            Directory.CreateDirectory(folder);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + listen + ":" + port + "/");
            listener.Start();
            Console.WriteLine("SMS gateway stand-in listening on http://" + listen + ":" + port + "/ (messages kept in " + folder + ")");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        static void Handle(HttpListenerContext context)
        {
            string answer;
            int status = 200;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                // The form is URL-encoded, so its raw text is ASCII; the escaped bytes are decoded below
                // in the encoding of the gateway class that sent it.
                string raw = Encoding.ASCII.GetString(body);
                if (context.Request.Url.Query.Length > 1)
                    raw = context.Request.Url.Query.Substring(1) + (raw.Length > 0 ? "&" + raw : "");
                answer = Accept(raw, context.Request.HttpMethod, out status);
            }
            catch (Exception ex)
            {
                status = 500;
                answer = "ERROR " + ex.Message;
            }
            Console.WriteLine(DateTime.Now.ToString("s") + " " + context.Request.HttpMethod + " " + context.Request.RawUrl + " -> " + status + " " + answer);
            byte[] reply = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        static string Accept(string raw, string method, out int status)
        {
            status = 200;
            // AdminBase.GetSMSNum posts ECODE, USERNAME and PASSWORD and reads the number of messages left.
            if (HasKey(raw, "ECODE") && !HasKey(raw, "content"))
                return Math.Max(0, quota - Directory.GetFiles(folder, "*.txt").Length).ToString();
            // ECardSMS sends mobileNumber (UTF-8); Winic sends id/pwd/to (GB2312).
            bool winic = HasKey(raw, "to") && !HasKey(raw, "mobileNumber");
            Encoding encoding = winic ? Encoding.GetEncoding("gb2312") : Encoding.UTF8;
            NameValueCollection form = HttpUtility.ParseQueryString(raw, encoding);

            string gateway, mobile, content;
            List<string> lines = new List<string>();
            if (winic)
            {
                gateway = "Winic";
                mobile = form["to"];
                content = form["content"];
                lines.Add("account: " + form["id"]);
                lines.Add("time: " + form["time"]);
            }
            else
            {
                gateway = "ECard";
                mobile = form["mobileNumber"];
                content = form["content"];
                string check = Md5Hex(form["sendType"] + form["isFree"] + mobile + content + form["account"], Encoding.GetEncoding("GBK"));
                if (!string.Equals(check, form["checkValue"], StringComparison.OrdinalIgnoreCase))
                {
                    status = 400;
                    return "ERROR checkValue does not match the message";
                }
                lines.Add("account: " + form["account"]);
                lines.Add("sendType: " + form["sendType"]);
                lines.Add("isFree: " + form["isFree"]);
            }
            if (string.IsNullOrEmpty(mobile) || content == null)
            {
                status = 400;
                return "ERROR mobile number and content are required";
            }

            int n = Interlocked.Increment(ref sequence);
            string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + n + ".txt";
            StringBuilder file = new StringBuilder();
            file.Append("gateway: " + gateway + "\n");
            file.Append("mobile: " + mobile + "\n");
            foreach (string line in lines) file.Append(line + "\n");
            file.Append("received: " + DateTime.Now.ToString("s") + "\n");
            file.Append("content:\n" + content + "\n");
            File.WriteAllText(Path.Combine(folder, name), file.ToString(), new UTF8Encoding(false));
            return "OK " + name;
        }

        static bool HasKey(string raw, string key)
        {
            foreach (string pair in raw.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if ((eq < 0 ? pair : pair.Substring(0, eq)) == key) return true;
            }
            return false;
        }

        static string Md5Hex(string text, Encoding encoding)
        {
            byte[] hash = MD5.HashData(encoding.GetBytes(text ?? ""));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
