// The SQL Server stand-in for this project: TDS on PostgreSQL. Listens like SQL Server and runs everything on PostgreSQL.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    class Config
    {
        public int Port = 1433;
        public string Listen = "127.0.0.1";
        public string PgHost = "127.0.0.1";
        public int PgPort = 5432;
        public string PgUser = "meltaro", PgPassword = "meltaro";
        public string DefaultDatabase = "meltaro";
        public string ServerName = "MELTARO";
        public bool Verbose;
        // Chinese_PRC_CI_AS: LCID 0x0804, code page 936; the client encodes varchar parameters with it
        public byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
        public Encoding Ansi;
    }

    static class Program
    {
        static string Env(string name) => Environment.GetEnvironmentVariable(name);

        static int Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var cfg = new Config();
            if (Env("TDS_PORT") is string p && p != "") cfg.Port = int.Parse(p);
            if (Env("TDS_LISTEN") is string l && l != "") cfg.Listen = l;
            if (Env("PGHOST") is string h && h != "") cfg.PgHost = h;
            if (Env("PGPORT") is string pp && pp != "") cfg.PgPort = int.Parse(pp);
            if (Env("TDS_VERBOSE") == "1") cfg.Verbose = true;
            Bridge.SchemaDir = Env("TDS_SCHEMA_DIR");
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value after " + a);
                switch (a)
                {
                    case "--port": cfg.Port = int.Parse(Next()); break;
                    case "--listen": cfg.Listen = Next(); break;
                    case "--pg-host": cfg.PgHost = Next(); break;
                    case "--pg-port": cfg.PgPort = int.Parse(Next()); break;
                    case "--schema-dir": Bridge.SchemaDir = Next(); break;
                    case "--verbose": case "-v": cfg.Verbose = true; break;
                    case "--help": case "-h":
                        Console.WriteLine("SqlServer stand-in (TDS on PostgreSQL)\n  --port N (TDS_PORT, default 1433)  --listen ADDR (TDS_LISTEN, default 127.0.0.1)\n" +
                                          "  --pg-host H (PGHOST) --pg-port N (PGPORT)  --schema-dir DIR (TDS_SCHEMA_DIR)  --verbose (TDS_VERBOSE=1)");
                        return 0;
                    default:
                        if (int.TryParse(a, out int port)) cfg.Port = port;
                        else { Console.Error.WriteLine("unknown argument " + a); return 2; }
                        break;
                }
            }
            if (Bridge.SchemaDir == null) Bridge.FindSchemaDir = FindSchemaDir;
            cfg.Ansi = Encoding.GetEncoding(936);

            var listener = new TcpListener(IPAddress.Parse(cfg.Listen), cfg.Port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on " + cfg.Listen + ":" + cfg.Port + " -> PostgreSQL " + cfg.PgHost + ":" + cfg.PgPort +
                              (" (column-name case from " + (Bridge.SchemaDir ?? FindSchemaDir() ?? "web/Install/sqlscript when it appears") + ")"));
            while (true)
            {
                var c = listener.AcceptTcpClient();
                c.NoDelay = true;
                var t = new Thread(() => new Session(c, cfg).Run()) { IsBackground = true };
                t.Start();
            }
        }

        /// <summary>web/Install/sqlscript above the working directory or the program.</summary>
        static string FindSchemaDir()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                var d = new DirectoryInfo(start);
                while (d != null)
                {
                    var cand = Path.Combine(d.FullName, "web", "Install", "sqlscript");
                    if (Directory.Exists(cand)) return cand;
                    d = d.Parent;
                }
            }
            return null;
        }
    }
}
