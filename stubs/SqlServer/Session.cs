// The SQL Server stand-in for this project (TDS on PostgreSQL): one client connection, its login, batches and RPCs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    class RpcParam
    {
        public string Name;               // as the client sent it, with '@'
        public bool Output;
        public ClientType Type;
        public object Value;
        // SQL Server compares names as padded strings: "@MemberID " names the parameter @MemberID.
        public string Key => (Name ?? "").TrimEnd(' ').TrimStart('@').ToLowerInvariant();
    }

    class SqlRunError : Exception
    {
        public int Number;
        public SqlRunError(string msg, int number = 50000) : base(msg) { Number = number; }
    }

    class Session
    {
        readonly TcpClient client;
        readonly PacketIO io;
        readonly Config cfg;
        NpgsqlConnection pg;
        string database = "", user = "";
        readonly Rewriter rw = new Rewriter();
        TdsWriter o = new TdsWriter();
        bool inRpc;                       // statements' DONE tokens are DONEINPROC
        Dictionary<string, string> batchNames;
        readonly int id;
        static int counter;

        public Session(TcpClient c, Config config)
        {
            client = c; cfg = config;
            io = new PacketIO(c.GetStream());
            id = System.Threading.Interlocked.Increment(ref counter);
        }

        void Log(string s) { if (cfg.Verbose) Console.Error.WriteLine("[" + id + "] " + s); }

        public void Run()
        {
            try
            {
                while (true)
                {
                    var msg = io.ReadMessage(out byte type, out byte status);
                    if (msg == null) break;
                    o = new TdsWriter();
                    switch (type)
                    {
                        case Tds.PreLogin: PreLogin(); break;
                        case Tds.Login7: if (!Login(msg)) { Send(); return; } break;
                        case Tds.SqlBatch: Batch(msg); break;
                        case Tds.Rpc: Rpc(msg); break;
                        case Tds.Attention: o.Done(Tds.Done, Tds.DoneAttn, 0, 0); break;
                        case Tds.TransMgr: TransMgr(msg); break;
                        default:
                            o.Error(50000, 1, 16, "TDS message type 0x" + type.ToString("X2") + " is not supported by the SQL Server stand-in", cfg.ServerName, "", 1);
                            o.Done(Tds.Done, Tds.DoneError, 0, 0);
                            break;
                    }
                    Send();
                }
            }
            catch (Exception e) when (e is System.IO.IOException || e is System.IO.EndOfStreamException || e is ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("[" + id + "] session error: " + e); }
            finally
            {
                try { pg?.Dispose(); } catch { }
                try { client.Close(); } catch { }
            }
        }

        void Send()
        {
            if (o.Length > 0) io.WriteMessage(Tds.Reply, o.ToArray());
            o = new TdsWriter();
        }

        // ---------------- login ----------------

        void PreLogin()
        {
            // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS
            var opts = new List<Tuple<byte, byte[]>>
            {
                Tuple.Create((byte)0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }),
                Tuple.Create((byte)1, new byte[] { 2 }),
                Tuple.Create((byte)2, new byte[] { 0 }),
                Tuple.Create((byte)3, new byte[0]),
                Tuple.Create((byte)4, new byte[] { 0 }),
            };
            int off = opts.Count * 5 + 1;
            foreach (var op in opts)
            {
                o.U8(op.Item1); o.U16BE(off); o.U16BE(op.Item2.Length);
                off += op.Item2.Length;
            }
            o.U8(0xFF);
            foreach (var op in opts) o.Bytes(op.Item2);
        }

        bool Login(byte[] m)
        {
            var r = new TdsReader(m);
            string Field(int at)
            {
                int offs = BitConverter.ToUInt16(m, at), len = BitConverter.ToUInt16(m, at + 2);
                return len == 0 ? "" : Encoding.Unicode.GetString(m, offs, len * 2);
            }
            int packetSize = BitConverter.ToInt32(m, 8);
            user = Field(40);
            int pwOff = BitConverter.ToUInt16(m, 44), pwLen = BitConverter.ToUInt16(m, 46);
            var pw = new byte[pwLen * 2];
            for (int i = 0; i < pw.Length; i++)
            {
                byte b = (byte)(m[pwOff + i] ^ 0xA5);
                pw[i] = (byte)((b << 4) | (b >> 4));
            }
            string password = Encoding.Unicode.GetString(pw);
            database = Field(68);
            if (database == "") database = cfg.DefaultDatabase;
            rw.LoginUser = user;
            var csb = new NpgsqlConnectionStringBuilder
            {
                Host = cfg.PgHost, Port = cfg.PgPort, Database = database.ToLowerInvariant(),
                Username = user == "" ? cfg.PgUser : user, Password = user == "" ? cfg.PgPassword : password,
                SearchPath = "public,tsql,pg_catalog", IncludeErrorDetail = true, CommandTimeout = 300, Timeout = 15,   // pg_catalog after tsql: its case-insensitive text operators come first
                ApplicationName = "tds:" + Field(48), Pooling = false,   // one PostgreSQL connection a TDS session: SqlClient pools them
            };
            try
            {
                pg = new NpgsqlConnection(csb.ConnectionString);
                pg.Open();
                Bridge.EnsureHelpers(pg);
            }
            catch (Exception e)
            {
                Log("login failed: " + e.Message);
                o.Error(18456, 1, 14, "Login failed for user '" + user + "'. " + e.Message, cfg.ServerName, "", 1);
                o.Done(Tds.Done, Tds.DoneError, 0, 0);
                return false;
            }
            Log("login " + user + " db=" + database + " app=" + Field(48));
            o.EnvChange(1, database, "master");
            o.EnvChangeBytes(7, cfg.Collation, new byte[0]);
            o.EnvChange(2, "us_english", "");
            o.Token(Tds.LoginAck, w =>
            {
                w.U8(1);
                w.U8(0x74); w.U8(0x00); w.U8(0x00); w.U8(0x04);
                w.BVarChar("Microsoft SQL Server");
                w.U8(15); w.U8(0); w.U8(0x07); w.U8(0xD0);
            });
            if (packetSize < 512 || packetSize > 32767) packetSize = 4096;
            o.EnvChange(4, packetSize.ToString(), "4096");
            o.Done(Tds.Done, Tds.DoneFinal, 0, 0);
            Send();
            io.PacketSize = packetSize;
            return true;
        }

        // ---------------- transactions (SqlTransaction) ----------------

        NpgsqlTransaction clientTx;
        long txId;

        void TransMgr(byte[] m)
        {
            var r = new TdsReader(m);
            r.SkipAllHeaders();
            int req = r.U16();
            byte[] desc = BitConverter.GetBytes(txId);
            try
            {
                switch (req)
                {
                    case 5: // begin
                        clientTx?.Rollback();
                        clientTx = pg.BeginTransaction();
                        txId++;
                        o.EnvChangeBytes(8, BitConverter.GetBytes(txId), new byte[0]);
                        break;
                    case 7: // commit
                    case 8: // rollback
                        if (clientTx != null) { if (req == 7) clientTx.Commit(); else clientTx.Rollback(); clientTx = null; }
                        o.EnvChangeBytes((byte)(req == 7 ? 9 : 10), new byte[0], desc);
                        break;
                    default:
                        throw new SqlRunError("transaction request " + req + " is not supported by the SQL Server stand-in");
                }
                o.Done(Tds.Done, Tds.DoneFinal, 0, 0);
            }
            catch (Exception e)
            {
                o.Error(50000, 1, 16, e.Message, cfg.ServerName, "", 1);
                o.Done(Tds.Done, Tds.DoneError, 0, 0);
            }
        }

        // ---------------- SQL batch ----------------

        void Batch(byte[] m)
        {
            var r = new TdsReader(m);
            r.SkipAllHeaders();
            string sql = Encoding.Unicode.GetString(m, r.Pos, m.Length - r.Pos);
            inRpc = false;
            Log("batch: " + Short(sql));
            RunText(sql, new Dictionary<string, RpcParam>());
            FinishDone(false);
        }

        static string Short(string s) { s = s.Replace("\r", " ").Replace("\n", " "); return s.Length > 300 ? s.Substring(0, 300) + "..." : s; }

        /// <summary>Runs a T-SQL text; on error writes the ERROR token and stops. Returns false on error.</summary>
        bool RunText(string sql, Dictionary<string, RpcParam> ps)
        {
            batchNames = Bridge.NamesOf(sql);
            var toks = Lexer.Lex(sql);
            try
            {
                foreach (var n in Splitter.Parse(toks)) RunNode(n, ps);
                return true;
            }
            catch (Exception e) { WriteError(e); return false; }
        }

        void WriteError(Exception e)
        {
            string msg; int number = 50000; byte cls = 16;
            if (e is PostgresException pe)
            {
                msg = pe.MessageText + (string.IsNullOrEmpty(pe.Detail) ? "" : " (" + pe.Detail + ")");
                if (pe.SqlState == "23505") number = 2627;       // unique violation
                else if (pe.SqlState == "42P01") number = 208;   // invalid object name
                else if (pe.SqlState == "42703") number = 207;   // invalid column name
                else if (pe.SqlState == "23503") number = 547;
                else if (pe.SqlState == "42883" ) number = 2812;
                Log("error " + pe.SqlState + ": " + msg + (pe.InternalQuery != null ? " in " + pe.InternalQuery : "") + (pe.Where != null ? " at " + pe.Where : ""));
            }
            else if (e is SqlRunError se) { msg = se.Message; number = se.Number; Log("error: " + msg); }
            else if (e is NpgsqlException ne) { msg = ne.Message; Log("error: " + ne); }
            else { msg = e.GetType().Name + ": " + e.Message; Console.Error.WriteLine("[" + id + "] " + e); }
            o.Error(number, 1, cls, msg, cfg.ServerName, "", 1);
            hadError = true;
        }

        bool hadError;

        /// <summary>Ends the response to a batch: the last DONE has no MORE bit.</summary>
        void FinishDone(bool proc)
        {
            ushort st = hadError ? Tds.DoneError : Tds.DoneFinal;
            if (proc) o.Done(Tds.DoneProc, st, Tds.CmdExec, 0);
            else if (lastDonePos >= 0 && !hadError)
            {
                // clear DONE_MORE of the last statement's DONE
                var buf = o.M.GetBuffer();
                buf[lastDonePos + 1] &= unchecked((byte)~Tds.DoneMore);
            }
            else o.Done(Tds.Done, st, 0, 0);
            lastDonePos = -1; hadError = false;
        }

        long lastDonePos = -1;

        void StatementDone(ushort status, ushort cmd, long rows)
        {
            lastDonePos = o.Length;
            o.Done(inRpc ? Tds.DoneInProc : Tds.Done, (ushort)(status | Tds.DoneMore), cmd, rows);
            if (inRpc) lastDonePos = -1;
        }

        void RunNode(Node n, Dictionary<string, RpcParam> ps)
        {
            if (n.Block != null) { foreach (var c in n.Block) RunNode(c, ps); return; }
            if (n.Cond != null)
            {
                var cond = new List<Tok>();
                cond.AddRange(Lexer.Lex("SELECT CASE WHEN "));
                cond.AddRange(n.Cond);
                cond.AddRange(Lexer.Lex(" THEN 1 ELSE 0 END"));
                var res = Scalar(cond, ps);
                bool yes = res != null && !(res is DBNull) && Convert.ToInt32(res) == 1;
                var next = yes ? n.Then : n.Else;
                if (next != null) RunNode(next, ps);
                return;
            }
            RunStatement(n.Toks, ps);
        }

        static readonly HashSet<string> NoopSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "NOCOUNT", "ANSI_NULLS", "QUOTED_IDENTIFIER", "ANSI_WARNINGS", "ANSI_PADDING", "ARITHABORT", "XACT_ABORT", "DATEFORMAT", "DATEFIRST", "LANGUAGE",
          "CONCAT_NULL_YIELDS_NULL", "LOCK_TIMEOUT", "IDENTITY_INSERT", "ROWCOUNT", "TEXTSIZE", "NO_BROWSETABLE", "FMTONLY", "NUMERIC_ROUNDABORT", "ANSI_NULL_DFLT_ON", "IMPLICIT_TRANSACTIONS", "CURSOR_CLOSE_ON_COMMIT", "DEADLOCK_PRIORITY" };

        void RunStatement(List<Tok> toks, Dictionary<string, RpcParam> ps)
        {
            var sig = toks.Where(t => t.Sig).ToList();
            if (sig.Count == 0) return;
            string head = sig[0].S.ToUpperInvariant();
            if (head == "SET" && sig.Count > 1 && (NoopSet.Contains(sig[1].S) || (sig[1].Is("TRANSACTION")))) return;
            if (head == "PRINT" || head == "USE" || head == "GO") return;
            if (head == "SET" && sig.Count > 1 && sig[1].K == T.Param) throw new SqlRunError("T-SQL variables (SET @var) are not supported by the SQL Server stand-in");
            if (head == "DECLARE") throw new SqlRunError("T-SQL variables (DECLARE) are not supported by the SQL Server stand-in");
            if (head == "RETURN") return;
            if (head == "EXEC" || head == "EXECUTE") { ExecText(sig, ps); return; }

            string sql;
            var args = new List<RpcParam>();
            if (Splitter.PassThrough.Contains(head) || head == "BEGIN")
                sql = Lexer.Join(toks);
            else
            {
                var sub = SubstituteParams(toks, ps, args);
                sql = rw.Rewrite(sub);
            }
            ushort cmd = head == "INSERT" ? Tds.CmdInsert : head == "UPDATE" ? Tds.CmdUpdate : head == "DELETE" ? Tds.CmdDelete : head == "SELECT" ? Tds.CmdSelect : (ushort)0;
            Log("  pg: " + Short(sql));
            unnamed = head == "SELECT" ? Rewriter.UnnamedColumns(toks) : null;
            ExecPg(sql, args, cmd, head);
            unnamed = null;
        }

        List<Tok> SubstituteParams(List<Tok> toks, Dictionary<string, RpcParam> ps, List<RpcParam> args)
        {
            var res = new List<Tok>();
            foreach (var t in toks)
            {
                if (t.K == T.Param && !t.S.StartsWith("@@") && t.S.StartsWith("@"))
                {
                    string key = t.S.Substring(1).ToLowerInvariant();
                    if (!ps.TryGetValue(key, out var p)) throw new SqlRunError("Must declare the scalar variable \"" + t.S + "\".", 137);
                    int k = args.IndexOf(p);
                    if (k < 0) { args.Add(p); k = args.Count - 1; }
                    res.Add(new Tok(T.Param, "$" + (k + 1)));
                }
                else res.Add(t);
            }
            return res;
        }

        object Scalar(List<Tok> toks, Dictionary<string, RpcParam> ps)
        {
            var args = new List<RpcParam>();
            string sql = rw.Rewrite(SubstituteParams(toks, ps, args));
            Log("  pg: " + Short(sql));
            using (var cmd = Command(sql, args, false))
                return cmd.ExecuteScalar();
        }

        NpgsqlCommand Command(string sql, List<RpcParam> args, bool typed, IList<string> casts = null)
        {
            bigs = Bridge.BigintColumns(pg);
            tinys = Bridge.TinyintColumns(pg);
            colFlags = Bridge.ColumnFlags(pg);
            var cmd = new NpgsqlCommand(sql, pg, clientTx);
            foreach (var a in args)
            {
                var p = new NpgsqlParameter();
                object v = a.Value;
                if (v == null) { p.Value = DBNull.Value; if (!typed) p.NpgsqlDbType = NpgsqlDbType.Unknown; }
                else if (v is byte[]) { p.NpgsqlDbType = NpgsqlDbType.Bytea; p.Value = v; }
                else if (!typed) { p.NpgsqlDbType = NpgsqlDbType.Unknown; p.Value = SendType.ValueText(v).Replace("\0", ""); }
                else
                {
                    switch (v)
                    {
                        case string s: p.NpgsqlDbType = NpgsqlDbType.Text; p.Value = s.Replace("\0", ""); break;
                        case DateTime dt: p.NpgsqlDbType = NpgsqlDbType.Timestamp; p.Value = DateTime.SpecifyKind(dt, DateTimeKind.Unspecified); break;
                        case byte b: p.Value = (int)b; break;
                        case float f: p.Value = (double)f; break;
                        default: p.Value = v; break;
                    }
                }
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>Runs one PostgreSQL statement and writes its result set / row count.</summary>
        void ExecPg(string sql, List<RpcParam> args, ushort cmdKind, string head)
        {
            bool typed = false;
            while (true)
            {
                try
                {
                    using (var cmd = Command(sql, args, typed))
                    using (var r = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (r.FieldCount > 0)
                            {
                                long n = WriteResultSet(r);
                                StatementDone(Tds.DoneCount, Tds.CmdSelect, n);
                            }
                            else if (cmdKind == Tds.CmdInsert || cmdKind == Tds.CmdUpdate || cmdKind == Tds.CmdDelete || (cmdKind == Tds.CmdSelect && r.RecordsAffected >= 0))
                                StatementDone(Tds.DoneCount, cmdKind == Tds.CmdSelect ? Tds.CmdInsert : cmdKind, Math.Max(0, r.RecordsAffected));
                            else
                                StatementDone(0, 0, 0);
                        } while (r.NextResult());
                    }
                    return;
                }
                catch (PostgresException e) when (!typed && args.Count > 0 && e.SqlState == "42P18") { typed = true; }
            }
        }

        // ---------------- result sets ----------------

        HashSet<string> bigs = new HashSet<string>();
        HashSet<string> tinys = new HashSet<string>();
        Dictionary<(uint, short), int> colFlags = new Dictionary<(uint, short), int>();
        bool[] unnamed;     // the next result set's unaliased expression columns

        long WriteResultSet(NpgsqlDataReader r)
        {
            int n = r.FieldCount;
            var names = new string[n];
            var pgTypes = new string[n];
            var typmods = new int[n];
            for (int i = 0; i < n; i++)
            {
                names[i] = r.GetName(i);
                // "character varying(100)", "numeric(18,2)", "timestamp(3) without time zone"
                string tn = r.GetDataTypeName(i);
                var mm = System.Text.RegularExpressions.Regex.Match(tn, @"\((\d+)(, *\d+)?\)");
                if (mm.Success) { typmods[i] = int.Parse(mm.Groups[1].Value); tn = tn.Remove(mm.Index, mm.Length); }
                pgTypes[i] = tn;
            }
            // the table column each result column comes from: identity flag, tinyint domain
            var flags = new int[n];
            try
            {
                var cs = r.GetColumnSchema();
                for (int i = 0; i < n && i < cs.Count; i++)
                    if (cs[i].TableOID != 0 && cs[i].ColumnAttributeNumber is short an && colFlags.TryGetValue((cs[i].TableOID, an), out var f)) flags[i] = f;
                    else if (cs[i].TableOID == 0 && tinys.Contains(names[i].ToLowerInvariant())) flags[i] = Bridge.TinyInt;
            }
            catch (Exception e) { Log("column origins: " + e.Message); }
            var rows = new List<object[]>();
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    if (r.IsDBNull(i)) { row[i] = null; continue; }
                    try { row[i] = r.GetValue(i); }
                    catch (Exception) { try { row[i] = r.GetFieldValue<string>(i); } catch { row[i] = null; } }
                    if (row[i] is Array arr && !(row[i] is byte[])) row[i] = "{" + string.Join(",", arr.Cast<object>()) + "}";
                }
                rows.Add(row);
            }
            var types = new SendType[n];
            for (int i = 0; i < n; i++)
            {
                int col = i;
                switch (pgTypes[i])
                {
                    case "integer": types[i] = SendType.Of(Kind.Int, 4); break;
                    case "smallint": case "tinyint": types[i] = SendType.Of(Kind.Int, (flags[i] & Bridge.TinyInt) != 0 || pgTypes[i] == "tinyint" ? 1 : 2); break;
                    case "bigint":
                        bool fits = rows.All(x => x[col] == null || (Convert.ToInt64(x[col]) >= int.MinValue && Convert.ToInt64(x[col]) <= int.MaxValue));
                        types[i] = SendType.Of(Kind.Int, !bigs.Contains(names[i]) && fits ? 4 : 8);
                        break;
                    case "boolean": types[i] = SendType.Of(Kind.Bit); break;
                    case "numeric":
                        {
                            int scale = 0;
                            foreach (var x in rows) if (x[col] is decimal d) scale = Math.Max(scale, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                            types[i] = new SendType { Kind = Kind.Decimal, Precision = 38, Scale = (byte)scale };
                            break;
                        }
                    case "money": types[i] = SendType.Of(Kind.Money); break;
                    case "double precision": types[i] = SendType.Of(Kind.Float, 8); break;
                    case "real": types[i] = SendType.Of(Kind.Float, 4); break;
                    case "timestamp without time zone": case "timestamp with time zone": case "date":
                        types[i] = SendType.Of(Kind.DateTime); break;
                    case "uuid": types[i] = SendType.Of(Kind.Guid); break;
                    case "bytea": types[i] = SendType.Of(Kind.VarBinary, 0xFFFF); break;
                    default:
                        {
                            int max = 0;
                            foreach (var x in rows) if (x[col] != null) max = Math.Max(max, SendType.ValueText(x[col]).Length);
                            int declared = (pgTypes[i] == "character varying" || pgTypes[i] == "character") && typmods[i] > 0 && typmods[i] <= 4000 ? typmods[i] * 2 : 8000;
                            types[i] = SendType.Of(Kind.NVarChar, max > 4000 ? 0xFFFF : Math.Max(declared, max * 2));
                            break;
                        }
                }
            }
            var un = unnamed != null && unnamed.Length == n ? unnamed : null;
            unnamed = null;
            o.U8(Tds.ColMetadata);
            o.U16(n);
            for (int i = 0; i < n; i++)
            {
                o.U32(0);
                o.U16(0x0001 | 0x0008 | ((flags[i] & Bridge.Identity) != 0 ? 0x0010 : 0));
                types[i].WriteTypeInfo(o, cfg.Collation);
                o.BVarChar(un != null && un[i] ? "" : Bridge.ClientName(names[i], batchNames));
            }
            foreach (var row in rows)
            {
                o.U8(Tds.Row);
                for (int i = 0; i < n; i++) types[i].WriteValue(o, row[i]);
            }
            return rows.Count;
        }

        // ---------------- RPC ----------------

        void Rpc(byte[] m)
        {
            var r = new TdsReader(m);
            r.SkipAllHeaders();
            string name;
            int nameLen = r.U16();
            if (nameLen == 0xFFFF)
            {
                int pid = r.U16();
                name = pid == 10 ? "sp_executesql" : pid == 11 ? "sp_prepare" : pid == 12 ? "sp_execute" : pid == 13 ? "sp_prepexec" : pid == 15 ? "sp_unprepare" : "proc#" + pid;
            }
            else name = r.UStr(nameLen);
            r.U16(); // option flags
            var ps = new List<RpcParam>();
            try
            {
                while (!r.Eof)
                {
                    byte b = r.B[r.Pos];
                    if (b == 0x80 || b == 0xFF || b == 0xFE) break; // further RPCs of a batch are not supported
                    var p = new RpcParam { Name = r.BVarChar() };
                    p.Output = (r.U8() & 1) != 0;
                    p.Type = ClientType.Read(r);
                    p.Value = p.Type.ReadValue(r, cfg.Ansi);
                    ps.Add(p);
                }
            }
            catch (Exception e)
            {
                WriteError(e);
                o.Done(Tds.DoneProc, Tds.DoneError, 0, 0);
                hadError = false;
                return;
            }
            inRpc = true;
            Log("rpc " + name + "(" + string.Join(", ", ps.Select(p => p.Name + "=" + (p.Value == null ? "NULL" : Short(SendType.ValueText(p.Value))) + (p.Output ? " OUT" : ""))) + ")");
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string sql = ps.Count > 0 ? ps[0].Value as string ?? "" : "";
                var dict = new Dictionary<string, RpcParam>();
                foreach (var p in ps.Skip(2)) dict[p.Key] = p;
                bool ok = RunText(sql, dict);
                if (ok) WriteReturn(0, ps.Skip(2).ToList(), null);
                o.Done(Tds.DoneProc, ok ? Tds.DoneFinal : Tds.DoneError, Tds.CmdExec, 0);
                hadError = false;
                return;
            }
            batchNames = null;
            try
            {
                var res = CallProc(name, ps.Select(p => Tuple.Create(p.Key, (object)p)).ToList());
                WriteReturn(res.Status, ps, res.Outputs);
                if (res.RowCount.HasValue) o.Done(Tds.DoneProc, Tds.DoneCount, Tds.CmdExec, res.RowCount.Value);
                else o.Done(Tds.DoneProc, Tds.DoneFinal, Tds.CmdExec, 0);
            }
            catch (Exception e)
            {
                WriteError(e);
                o.Done(Tds.DoneProc, Tds.DoneError, Tds.CmdExec, 0);
            }
            hadError = false;
        }

        void WriteReturn(int status, List<RpcParam> ps, Dictionary<string, object> outputs)
        {
            o.U8(Tds.ReturnStatus); o.I32(status);
            for (int i = 0; i < ps.Count; i++)
            {
                var p = ps[i];
                if (!p.Output) continue;
                object v = p.Value;
                if (outputs != null && outputs.TryGetValue(p.Key, out var ov)) v = ov;
                var st = p.Type.ToSendType(v == null ? 0 : SendType.ValueText(v).Length);
                o.U8(Tds.ReturnValue);
                o.U16(i);
                o.BVarChar(p.Name.StartsWith("@") ? p.Name : "@" + p.Name);
                o.U8(1);
                o.U32(0);
                o.U16(0);
                st.WriteTypeInfo(o, cfg.Collation);
                try { st.WriteValue(o, v); }
                catch (Exception) { throw new SqlRunError("cannot convert the output value of " + p.Name + " (" + v + ") to the parameter's type"); }
            }
        }

        class ProcResult { public int Status; public long? RowCount; public Dictionary<string, object> Outputs = new Dictionary<string, object>(); }

        /// <summary>Calls the PostgreSQL function standing for a stored procedure. Each argument is (name or null, RpcParam or a SQL expression string).</summary>
        ProcResult CallProc(string procName, List<Tuple<string, object>> given)
        {
            string bare = procName.Trim();
            int dot = bare.LastIndexOf('.');
            if (dot >= 0) bare = bare.Substring(dot + 1);
            bare = bare.Trim('[', ']', '"');
            var procs = Bridge.FindProcs(pg, bare);
            if (procs.Count == 0) throw new SqlRunError("Could not find stored procedure '" + procName + "'.", 2812);
            var proc = Bridge.Choose(procs, given.Where(g => g.Item1 != null).Select(g => g.Item1));
            var ins = proc.Args.Where(a => a.IsIn).ToList();
            var saveNames = batchNames;
            batchNames = Bridge.NamesOf(proc.Src);

            var sqlArgs = new List<string>();
            var values = new List<RpcParam>();
            int positional = 0;
            var byArg = new Dictionary<Bridge.Arg, object>();
            foreach (var g in given)
            {
                Bridge.Arg a = g.Item1 != null && g.Item1 != ""
                    ? ins.FirstOrDefault(x => x.Name.Equals(g.Item1, StringComparison.OrdinalIgnoreCase))
                    : (positional < ins.Count ? ins[positional++] : null);
                if (a == null) { Log("  (no argument " + g.Item1 + " in " + proc.Name + ")"); continue; }
                byArg[a] = g.Item2;
            }
            foreach (var a in proc.Args)
            {
                if (proc.Kind == 'p' && a.Mode == 'o') { sqlArgs.Add(Bridge.Quote(a.Name) + " => NULL::" + a.Type); continue; }
                if (!a.IsIn) continue;
                if (byArg.TryGetValue(a, out var v))
                {
                    // T-SQL fragments the function takes as text (contract: COMMENT ON FUNCTION f IS 'tsql: a, b')
                    if (v is RpcParam tp && tp.Value is string frag && proc.TsqlArgs.Contains(a.Name))
                    {
                        string pgFrag = rw.Rewrite(Lexer.Lex(frag));
                        if (pgFrag != frag) Log("  tsql " + a.Name + ": " + Short(pgFrag));
                        v = new RpcParam { Name = tp.Name, Output = tp.Output, Type = tp.Type, Value = pgFrag };
                    }
                    if (v is RpcParam rp) { values.Add(rp); sqlArgs.Add(Bridge.Quote(a.Name) + " => $" + values.Count + "::" + a.Type); }
                    else sqlArgs.Add(Bridge.Quote(a.Name) + " => (" + v + ")::" + a.Type);
                }
                else if (!a.HasDefault) sqlArgs.Add(Bridge.Quote(a.Name) + " => NULL::" + a.Type);
            }
            string call = (proc.Kind == 'p' ? "CALL " : "SELECT * FROM ") + proc.Sql + "(" + string.Join(", ", sqlArgs) + ")";
            Log("  pg: " + Short(call));

            var res = new ProcResult();
            var outArgs = proc.Args.Where(a => a.Mode == 'o' || a.Mode == 'b').ToList();
            bool cursors = proc.RetType == "refcursor" || outArgs.Any(a => a.Type == "refcursor");
            NpgsqlTransaction own = null;
            if (cursors && clientTx == null) own = pg.BeginTransaction();
            var saveTx = clientTx;
            try
            {
                if (own != null) clientTx = own;
                var cursorNames = new List<string>();
                using (var cmd = Command(call, values, false))
                using (var r = cmd.ExecuteReader())
                {
                    if (proc.RetType == "refcursor" && outArgs.Count == 0)
                    {
                        while (r.Read()) if (!r.IsDBNull(0)) cursorNames.Add(r.GetString(0));
                    }
                    else if (outArgs.Count > 0 && !(proc.RetSet && proc.Args.Any(a => a.Mode == 't')))
                    {
                        if (r.Read())
                            for (int i = 0; i < r.FieldCount; i++)
                            {
                                string col = r.GetName(i);
                                var a = outArgs.FirstOrDefault(x => x.Name.Equals(col, StringComparison.OrdinalIgnoreCase));
                                object v = r.IsDBNull(i) ? null : r.GetValue(i);
                                if ((a != null && a.Type == "refcursor") || r.GetDataTypeName(i) == "refcursor") { if (v != null) cursorNames.Add(v.ToString()); }
                                else if (col.Equals("_rowcount", StringComparison.OrdinalIgnoreCase)) { if (v != null) res.RowCount = Convert.ToInt64(v); }
                                else res.Outputs[col.ToLowerInvariant()] = v;
                            }
                        while (r.Read()) { }
                    }
                    else if (proc.RetType == "void" || (proc.Kind == 'p' && r.FieldCount == 0)) { while (r.Read()) { } }
                    else if (!proc.RetSet && (proc.RetType == "integer" || proc.RetType == "smallint" || proc.RetType == "bigint"))
                    {
                        if (r.Read() && !r.IsDBNull(0)) res.Status = Convert.ToInt32(r.GetValue(0));
                    }
                    else if (r.FieldCount > 0)
                    {
                        long n = WriteResultSet(r);
                        o.Done(inRpc ? Tds.DoneInProc : Tds.Done, Tds.DoneMore | Tds.DoneCount, Tds.CmdSelect, n);
                    }
                }
                foreach (var c in cursorNames)
                {
                    using (var cmd = new NpgsqlCommand("FETCH ALL FROM " + Bridge.Quote(c), pg, clientTx))
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.FieldCount == 0) continue;
                        long n = WriteResultSet(r);
                        o.Done(inRpc ? Tds.DoneInProc : Tds.Done, Tds.DoneMore | Tds.DoneCount, Tds.CmdSelect, n);
                    }
                }
                own?.Commit();
            }
            catch
            {
                try { own?.Rollback(); } catch { }
                throw;
            }
            finally { clientTx = saveTx; batchNames = saveNames; }
            return res;
        }

        /// <summary>EXEC name args in a text batch.</summary>
        void ExecText(List<Tok> sig, Dictionary<string, RpcParam> ps)
        {
            int i = 1;
            // EXEC @ret = name ...
            if (i + 1 < sig.Count && sig[i].K == T.Param && sig[i + 1].S == "=") i += 2;
            var nameSb = new StringBuilder();
            while (i < sig.Count && (sig[i].K == T.Word || sig[i].K == T.BIdent || sig[i].K == T.QIdent || sig[i].S == "."))
            {
                nameSb.Append(sig[i].K == T.Word ? sig[i].S : sig[i].Name);
                i++;
                if (i < sig.Count && sig[i].S != ".") { if (sig[i - 1].S != ".") break; }
            }
            string name = nameSb.ToString();
            // arguments: [@name =] expr [OUTPUT], ...
            var given = new List<Tuple<string, object>>();
            var cur = new List<Tok>();
            var all = new List<List<Tok>>();
            int d = 0;
            for (; i < sig.Count; i++)
            {
                var t = sig[i];
                if (t.S == "(") d++;
                if (t.S == ")") d--;
                if (d == 0 && t.S == ",") { all.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(t);
            }
            if (cur.Count > 0) all.Add(cur);
            var args = new List<RpcParam>();
            foreach (var a in all)
            {
                var x = a.ToList();
                if (x.Count > 0 && (x[x.Count - 1].Is("OUTPUT") || x[x.Count - 1].Is("OUT"))) x.RemoveAt(x.Count - 1);
                string argName = null;
                if (x.Count >= 3 && x[0].K == T.Param && x[1].S == "=") { argName = x[0].S.Substring(1); x = x.Skip(2).ToList(); }
                var spaced = new List<Tok>();
                foreach (var t in x) { spaced.Add(t); spaced.Add(new Tok(T.Space, " ")); }
                var sub = SubstituteParams(spaced, ps, args);
                string expr = rw.Rewrite(sub);
                given.Add(Tuple.Create(argName ?? "", (object)expr));
            }
            if (args.Count > 0)
            {
                // parameters inside EXEC arguments: inline them as literals
                for (int k = 0; k < given.Count; k++)
                {
                    string e = (string)given[k].Item2;
                    for (int j = args.Count; j >= 1; j--)
                        e = e.Replace("$" + j, args[j - 1].Value == null ? "NULL" : "'" + SendType.ValueText(args[j - 1].Value).Replace("'", "''") + "'");
                    given[k] = Tuple.Create(given[k].Item1, (object)e);
                }
            }
            var res = CallProc(name, given.Select(g => Tuple.Create(g.Item1 == "" ? null : g.Item1, g.Item2)).ToList());
            if (res.RowCount.HasValue) StatementDone(Tds.DoneCount, Tds.CmdUpdate, res.RowCount.Value);
            else StatementDone(0, Tds.CmdExec, 0);
        }
    }
}
