// The mail server stand-in for this project: an SMTP sink that accepts every mail the shop sends (System.Web.Mail) and keeps each one as a .eml file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MailServerStandIn
{
    static class Program
    {
        static string folder = "/tmp/meltaro-mail";
        static int sequence;

        static int Main(string[] args)
        {
            string listen = "127.0.0.1";
            int port = 2525;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--listen": listen = args[++i]; break;
                    case "--dir": folder = args[++i]; break;
                    default:
                        if (args[i].StartsWith("-")) { Console.Error.WriteLine("usage: MailServer [--port N] [--listen ADDR] [--dir FOLDER | FOLDER]"); return 2; }
                        folder = args[i];
                        break;
                }
            }
            Directory.CreateDirectory(folder);
            TcpListener listener = new TcpListener(IPAddress.Parse(listen), port);
            listener.Start();
            Console.WriteLine("Mail server stand-in listening on " + listen + ":" + port + " (mails kept in " + folder + ")");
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
                using (NetworkStream stream = client.GetStream())
                {
                    // Lines are read as Latin-1 so the bytes of the message are kept exactly as sent.
                    Encoding latin1 = Encoding.Latin1;
                    StreamReader reader = new StreamReader(stream, latin1);
                    StreamWriter writer = new StreamWriter(stream, latin1) { NewLine = "\r\n", AutoFlush = true };
                    writer.WriteLine("220 localhost ESMTP mail server stand-in");
                    string from = null;
                    StringBuilder to = new StringBuilder();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                        switch (verb)
                        {
                            case "EHLO":
                                writer.WriteLine("250-localhost");
                                writer.WriteLine("250-AUTH LOGIN PLAIN");
                                writer.WriteLine("250-8BITMIME");
                                writer.WriteLine("250 HELP");
                                break;
                            case "HELO":
                                writer.WriteLine("250 localhost");
                                break;
                            case "AUTH":
                                Authenticate(line, reader, writer);
                                break;
                            case "MAIL":
                                from = Address(line);
                                to.Clear();
                                writer.WriteLine("250 OK");
                                break;
                            case "RCPT":
                                if (from == null) { writer.WriteLine("503 MAIL first"); break; }
                                if (to.Length > 0) to.Append(", ");
                                to.Append(Address(line));
                                writer.WriteLine("250 OK");
                                break;
                            case "DATA":
                                if (from == null || to.Length == 0) { writer.WriteLine("503 MAIL and RCPT first"); break; }
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                string name = Keep(from, to.ToString(), reader);
                                writer.WriteLine("250 OK kept as " + name);
                                Console.WriteLine(DateTime.Now.ToString("s") + " mail from <" + from + "> to " + to + " -> " + name);
                                from = null;
                                to.Clear();
                                break;
                            case "RSET":
                                from = null;
                                to.Clear();
                                writer.WriteLine("250 OK");
                                break;
                            case "NOOP":
                                writer.WriteLine("250 OK");
                                break;
                            case "VRFY":
                                writer.WriteLine("252 Cannot verify, will accept");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Command not implemented");
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("s") + " connection error: " + ex.Message);
            }
        }

        // AUTH LOGIN and AUTH PLAIN: any account is taken, as the shop's settings name whatever mailbox they like.
        static void Authenticate(string line, StreamReader reader, StreamWriter writer)
        {
            string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string mechanism = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
            if (mechanism == "LOGIN")
            {
                if (parts.Length < 3)
                {
                    writer.WriteLine("334 VXNlcm5hbWU6");
                    if (reader.ReadLine() == null) return;
                }
                writer.WriteLine("334 UGFzc3dvcmQ6");
                if (reader.ReadLine() == null) return;
                writer.WriteLine("235 Authentication successful");
            }
            else if (mechanism == "PLAIN")
            {
                if (parts.Length < 3)
                {
                    writer.WriteLine("334 ");
                    if (reader.ReadLine() == null) return;
                }
                writer.WriteLine("235 Authentication successful");
            }
            else
            {
                writer.WriteLine("504 Unrecognized authentication type");
            }
        }

        static string Address(string line)
        {
            int colon = line.IndexOf(':');
            string rest = colon < 0 ? "" : line.Substring(colon + 1).Trim();
            int lt = rest.IndexOf('<'), gt = rest.IndexOf('>');
            if (lt >= 0 && gt > lt) return rest.Substring(lt + 1, gt - lt - 1);
            int space = rest.IndexOf(' ');
            return space < 0 ? rest : rest.Substring(0, space);
        }

        // Reads the message up to the lone "." line, undoes the dot-stuffing and writes it as <time>-<n>.eml.
        static string Keep(string from, string to, StreamReader reader)
        {
            StringBuilder message = new StringBuilder();
            message.Append("X-Envelope-From: <" + from + ">\r\n");
            message.Append("X-Envelope-To: " + to + "\r\n");
            string line;
            while ((line = reader.ReadLine()) != null && line != ".")
            {
                if (line.StartsWith("..")) line = line.Substring(1);
                message.Append(line).Append("\r\n");
            }
            int n = Interlocked.Increment(ref sequence);
            string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + n + ".eml";
            File.WriteAllText(Path.Combine(folder, name), message.ToString(), Encoding.Latin1);
            return name;
        }
    }
}
