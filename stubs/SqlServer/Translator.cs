// The SQL Server stand-in for this project (TDS on PostgreSQL): splits T-SQL batches and rewrites T-SQL into PostgreSQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    enum T { Word, QIdent, BIdent, Str, NStr, Dollar, Num, Param, Punct, Comment, Space }

    class Tok
    {
        public T K;
        public string S;
        public Tok(T k, string s) { K = k; S = s; }
        public bool Is(string w) => (K == T.Word || K == T.Punct) && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
        public bool Sig => K != T.Space && K != T.Comment;
        public string Name => K == T.BIdent ? S.Substring(1, S.Length - 2) : K == T.QIdent ? S.Substring(1, S.Length - 2).Replace("\"\"", "\"") : S;
        public override string ToString() => S;
    }

    static class Lexer
    {
        public static List<Tok> Lex(string s)
        {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; r.Add(new Tok(T.Space, s.Substring(st, i - st))); continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; r.Add(new Tok(T.Comment, s.Substring(st, i - st))); continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    while (i < n)
                    {
                        if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                        else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                        else i++;
                    }
                    r.Add(new Tok(T.Comment, s.Substring(st, i - st))); continue;
                }
                if (c == '\'' || ((c == 'N' || c == 'n' || c == 'E' || c == 'e') && i + 1 < n && s[i + 1] == '\'' && (i == 0 || !IsIdent(s[i - 1]))))
                {
                    bool nstr = c != '\'';
                    if (nstr) i++;
                    i++;
                    while (i < n)
                    {
                        if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { i += 2; continue; } i++; break; }
                        if ((c == 'E' || c == 'e') && s[i] == '\\' && i + 1 < n) { i += 2; continue; }
                        i++;
                    }
                    var text = s.Substring(st, i - st);
                    r.Add(new Tok(nstr && (c == 'N' || c == 'n') ? T.NStr : T.Str, text)); continue;
                }
                if (c == '$' && i + 1 < n && (s[i + 1] == '$' || char.IsLetter(s[i + 1]) || s[i + 1] == '_'))
                {
                    int j = i + 1;
                    while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_')) j++;
                    if (j < n && s[j] == '$')
                    {
                        string tag = s.Substring(i, j - i + 1);
                        int end = s.IndexOf(tag, j + 1, StringComparison.Ordinal);
                        i = end < 0 ? n : end + tag.Length;
                        r.Add(new Tok(T.Dollar, s.Substring(st, i - st))); continue;
                    }
                }
                if (c == '$' && i + 1 < n && char.IsDigit(s[i + 1])) { i++; while (i < n && char.IsDigit(s[i])) i++; r.Add(new Tok(T.Param, s.Substring(st, i - st))); continue; }
                if (c == '"') { i++; while (i < n) { if (s[i] == '"') { if (i + 1 < n && s[i + 1] == '"') { i += 2; continue; } i++; break; } i++; } r.Add(new Tok(T.QIdent, s.Substring(st, i - st))); continue; }
                if (c == '[')
                {
                    int end = s.IndexOf(']', i);
                    if (end > i && IsBracketName(s.Substring(i + 1, end - i - 1))) { i = end + 1; r.Add(new Tok(T.BIdent, s.Substring(st, i - st))); continue; }
                }
                if (c == '@') { i++; while (i < n && (IsIdent(s[i]) || s[i] == '@' || s[i] == '#')) i++; r.Add(new Tok(T.Param, s.Substring(st, i - st))); continue; }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    r.Add(new Tok(T.Num, s.Substring(st, i - st))); continue;
                }
                if (IsIdent(c) || c == '#') { i++; while (i < n && (IsIdent(s[i]) || s[i] == '$' || s[i] == '#')) i++; r.Add(new Tok(T.Word, s.Substring(st, i - st))); continue; }
                string[] ops = { "::", "<>", "!=", ">=", "<=", "||", "=>", ":=", "!<", "!>" };
                string op = ops.FirstOrDefault(o => string.CompareOrdinal(s, i, o, 0, 2) == 0);
                if (op != null) { i += 2; r.Add(new Tok(T.Punct, op)); continue; }
                i++;
                r.Add(new Tok(T.Punct, c.ToString()));
            }
            return r;
        }

        static bool IsBracketName(string x) => x.Length > 0 && !char.IsDigit(x[0]) && x.All(ch => IsIdent(ch) || ch == ' ' || ch == '-' || ch == '#' || ch == '$');
        public static bool IsIdent(char c) => char.IsLetterOrDigit(c) || c == '_' || c > 127;
        public static string Join(IEnumerable<Tok> t) => string.Concat(t.Select(x => x.S));
    }

    /// <summary>A parsed piece of a batch: a plain statement, an IF, or a BEGIN...END block.</summary>
    class Node
    {
        public List<Tok> Toks;            // plain statement
        public List<Tok> Cond;            // IF condition
        public Node Then, Else;
        public List<Node> Block;          // BEGIN ... END
        public string Head => Toks?.FirstOrDefault(t => t.Sig)?.S.ToUpperInvariant() ?? "";
    }

    static class Splitter
    {
        static readonly HashSet<string> StmtStart = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "IF", "EXEC", "EXECUTE", "DECLARE", "TRUNCATE", "PRINT", "RETURN", "BEGIN", "WHILE", "MERGE", "USE" };
        public static readonly HashSet<string> PassThrough = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "CREATE", "ALTER", "DROP", "DO", "COMMENT", "GRANT", "REVOKE", "COPY", "VACUUM", "ANALYZE", "REINDEX", "CLUSTER", "LOCK", "REFRESH", "CALL", "START", "COMMIT", "ROLLBACK", "SAVEPOINT", "RELEASE", "ABORT", "LISTEN", "NOTIFY", "DISCARD", "RESET", "SHOW", "EXPLAIN" };

        public static List<Node> Parse(List<Tok> t)
        {
            var res = new List<Node>();
            int pos = 0;
            while (true)
            {
                var n = Read(t, ref pos);
                if (n == null) break;
                res.Add(n);
            }
            return res;
        }

        static int SkipSpace(List<Tok> t, int pos)
        {
            while (pos < t.Count && (!t[pos].Sig || (t[pos].K == T.Punct && t[pos].S == ";"))) pos++;
            return pos;
        }

        static bool IsTranWord(List<Tok> t, int i)
        {
            int j = i + 1;
            while (j < t.Count && !t[j].Sig) j++;
            return j >= t.Count || t[j].S == ";" || t[j].Is("TRAN") || t[j].Is("TRANSACTION") || t[j].Is("WORK") || t[j].Is("ISOLATION");
        }

        /// <summary>Reads one statement (or IF / BEGIN..END) from pos; null at the end.</summary>
        static Node Read(List<Tok> t, ref int pos)
        {
            pos = SkipSpace(t, pos);
            if (pos >= t.Count) return null;
            var first = t[pos];
            if (first.Is("IF"))
            {
                pos++;
                var cond = new List<Tok>();
                int d = 0, cs = 0;
                while (pos < t.Count)
                {
                    var x = t[pos];
                    if (x.S == "(") d++;
                    if (x.S == ")") d--;
                    if (x.Is("CASE")) cs++;
                    if (x.Is("END") && cs > 0) cs--;
                    else if (d == 0 && cs == 0 && x.K == T.Word && StmtStart.Contains(x.S)) break;
                    cond.Add(x); pos++;
                }
                var node = new Node { Cond = cond, Then = Read(t, ref pos) };
                int p2 = SkipSpace(t, pos);
                if (p2 < t.Count && t[p2].Is("ELSE")) { pos = p2 + 1; node.Else = Read(t, ref pos); }
                return node;
            }
            if (first.Is("BEGIN") && !IsTranWord(t, pos))
            {
                pos++;
                var block = new List<Node>();
                while (true)
                {
                    pos = SkipSpace(t, pos);
                    if (pos >= t.Count) break;
                    if (t[pos].Is("END")) { pos++; break; }
                    var n = Read(t, ref pos);
                    if (n == null) break;
                    block.Add(n);
                }
                return new Node { Block = block };
            }
            // a plain statement
            var cur = new List<Tok>();
            string head = first.S.ToUpperInvariant();
            bool pass = PassThrough.Contains(head) || (head == "BEGIN");
            bool insertHasBody = false, withHasBody = false;
            int depth = 0, caseDepth = 0;
            Tok prevSig = null;
            while (pos < t.Count)
            {
                var x = t[pos];
                if (x.K == T.Punct && x.S == ";" && depth == 0) { pos++; break; }
                if (!pass && x.K == T.Word && depth == 0 && cur.Count > 0)
                {
                    string w = x.S.ToUpperInvariant();
                    if (w == "CASE") caseDepth++;
                    else if (w == "END" && caseDepth > 0) caseDepth--;
                    else if ((w == "ELSE" || w == "END") && caseDepth == 0) break;
                    else if (StmtStart.Contains(w) && caseDepth == 0)
                    {
                        bool split = true;
                        string p = prevSig?.S.ToUpperInvariant();
                        if (w == "SELECT" && (p == "UNION" || p == "ALL" || p == "EXCEPT" || p == "INTERSECT" || p == "DISTINCT")) split = false;
                        if (w == "SELECT" && head == "INSERT" && !insertHasBody) { split = false; insertHasBody = true; }
                        if (head == "WITH" && !withHasBody && (w == "SELECT" || w == "INSERT" || w == "UPDATE" || w == "DELETE")) { split = false; withHasBody = true; }
                        if (w == "SET" && (head == "UPDATE" || p == "ON" || p == "DEFAULT")) split = false;
                        if ((w == "UPDATE" || w == "DELETE") && (p == "ON" || p == "FOR")) split = false;
                        if (split) break;
                    }
                }
                if (x.K == T.Punct && x.S == "(") depth++;
                if (x.K == T.Punct && x.S == ")") depth--;
                if (head == "INSERT" && depth == 0 && x.Is("VALUES")) insertHasBody = true;
                cur.Add(x);
                if (x.Sig) prevSig = x;
                pos++;
            }
            return new Node { Toks = cur };
        }
    }

    /// <summary>Rewrites one T-SQL statement (token list) into PostgreSQL.</summary>
    class Rewriter
    {
        public string LoginUser = "";

        static readonly Dictionary<string, string> TypeMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "nvarchar", "varchar" }, { "nchar", "char" }, { "ntext", "text" }, { "datetime", "timestamp" }, { "smalldatetime", "timestamp" },
            { "datetime2", "timestamp" }, { "bit", "boolean" }, { "tinyint", "smallint" }, { "money", "numeric(19,4)" }, { "smallmoney", "numeric(10,4)" },
            { "uniqueidentifier", "uuid" }, { "image", "bytea" }, { "varbinary", "bytea" }, { "float", "double precision" }, { "sysname", "varchar(128)" },
        };

        static readonly HashSet<string> DateParts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "year", "yy", "yyyy", "quarter", "qq", "q", "month", "mm", "m", "dayofyear", "dy", "y", "day", "dd", "d", "week", "wk", "ww", "weekday", "dw", "hour", "hh", "minute", "mi", "n", "second", "ss", "s", "millisecond", "ms" };

        public string Rewrite(List<Tok> toks)
        {
            var t = toks.Where(x => x.K != T.Comment).Select(x => new Tok(x.K, x.S)).ToList();
            // `= 1and ...`: SQL Server ends a number at the first letter; PostgreSQL wants a space
            for (int i = t.Count - 2; i >= 0; i--)
                if (t[i].K == T.Num && t[i + 1].K == T.Word) t.Insert(i + 1, new Tok(T.Space, " "));
            Basic(t);
            EmptyValues(t);
            Functions(t);
            Top(t);
            return Lexer.Join(t);
        }

        static int NextSig(List<Tok> t, int i) { for (int j = i + 1; j < t.Count; j++) if (t[j].Sig) return j; return -1; }
        static int PrevSig(List<Tok> t, int i) { for (int j = i - 1; j >= 0; j--) if (t[j].Sig) return j; return -1; }

        /// <summary>Index of the ')' matching the '(' at i.</summary>
        static int Close(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j < t.Count; j++)
            {
                if (t[j].K != T.Punct) continue;
                if (t[j].S == "(") d++;
                else if (t[j].S == ")") { d--; if (d == 0) return j; }
            }
            return t.Count - 1;
        }

        /// <summary>Splits the argument tokens between '(' at open and ')' at close on top-level commas.</summary>
        static List<List<Tok>> Args(List<Tok> t, int open, int close)
        {
            var res = new List<List<Tok>>();
            var cur = new List<Tok>();
            int d = 0;
            for (int j = open + 1; j < close; j++)
            {
                var x = t[j];
                if (x.K == T.Punct && x.S == "(") d++;
                if (x.K == T.Punct && x.S == ")") d--;
                if (d == 0 && x.K == T.Punct && x.S == ",") { res.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(x);
            }
            res.Add(cur);
            return res;
        }

        void Basic(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                var x = t[i];
                switch (x.K)
                {
                    case T.BIdent:
                        {
                            int p = PrevSig(t, i);
                            if (p >= 0 && t[p].Is("ARRAY")) break;
                            x.K = T.QIdent; x.S = "\"" + x.Name.ToLowerInvariant() + "\"";
                            break;
                        }
                    case T.NStr:
                        x.K = T.Str; x.S = x.S.Substring(1);
                        break;
                    case T.Param:
                        if (x.S.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) { x.K = T.Word; x.S = "scope_identity()"; }
                        else if (x.S.Equals("@@ROWCOUNT", StringComparison.OrdinalIgnoreCase)) { x.K = T.Word; x.S = "0"; }
                        else if (x.S.Equals("@@VERSION", StringComparison.OrdinalIgnoreCase)) { x.K = T.Word; x.S = "version()"; }
                        break;
                    case T.Word:
                        {
                            int nx = NextSig(t, i);
                            // dbo.name / [dbo].name / user.name: drop the owner
                            if (nx >= 0 && t[nx].S == "." && (x.S.Equals("dbo", StringComparison.OrdinalIgnoreCase) || (LoginUser.Length > 0 && x.S.Equals(LoginUser, StringComparison.OrdinalIgnoreCase))))
                            {
                                int p = PrevSig(t, i);
                                if (p < 0 || t[p].S != ".") { x.S = ""; t[nx].S = ""; x.K = T.Space; t[nx].K = T.Space; break; }
                            }
                            if (x.Is("LIKE")) { x.S = "ILIKE"; break; }
                            // (nolock) / WITH (NOLOCK)
                            if (x.Is("nolock") || x.Is("readpast") || x.Is("rowlock") || x.Is("updlock") || x.Is("holdlock"))
                            {
                                int p = PrevSig(t, i);
                                if (p >= 0 && t[p].S == "(" && nx >= 0 && t[nx].S == ")")
                                {
                                    int pp = PrevSig(t, p);
                                    if (pp >= 0 && t[pp].Is("WITH")) Blank(t[pp]);
                                    Blank(t[p]); Blank(x); Blank(t[nx]);
                                }
                            }
                            if (x.S.StartsWith("#")) x.S = "tmp_" + x.S.TrimStart('#');
                            break;
                        }
                }
            }
            // AS 'alias' -> AS "alias"
            for (int i = 0; i < t.Count; i++)
                if (t[i].K == T.Str && PrevSig(t, i) is int p && p >= 0 && t[p].Is("AS"))
                {
                    t[i].K = T.QIdent; t[i].S = "\"" + t[i].S.Substring(1, t[i].S.Length - 2).Replace("''", "'") + "\"";
                }
        }


        /// <summary>INSERT ... VALUES (.., '', ..): a bare '' goes as ''::tsql.empty_string, which an integer column takes as 0 (SQL Server's implicit conversion).</summary>
        static void EmptyValues(List<Tok> t)
        {
            int h = NextSig(t, -1), d = 0;
            if (h < 0 || !t[h].Is("INSERT")) return;
            bool values = false;
            for (int i = h + 1; i < t.Count; i++)
            {
                var x = t[i];
                if (x.K == T.Punct && x.S == "(") d++;
                else if (x.K == T.Punct && x.S == ")") d--;
                else if (d == 0 && x.Is("VALUES")) values = true;
                else if (values && d == 1 && x.K == T.Str && x.S == "''" && (t[PrevSig(t, i)].S == "(" || t[PrevSig(t, i)].S == ",")
                         && NextSig(t, i) is int n && n >= 0 && (t[n].S == "," || t[n].S == ")"))
                    x.S = "''::tsql.empty_string";
            }
        }

        static readonly HashSet<string> ListEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "FROM", "INTO", "WHERE", "GROUP", "ORDER", "UNION", "HAVING", "EXCEPT", "INTERSECT", "FOR", "OPTION" };

        /// <summary>For a SELECT, which result columns are unaliased expressions (SQL Server names them ""); null when unknown (a * item).</summary>
        public static bool[] UnnamedColumns(List<Tok> toks)
        {
            var t = toks.Where(x => x.Sig).ToList();
            if (t.Count == 0 || !t[0].Is("SELECT")) return null;
            int i = 1;
            if (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
            if (i < t.Count && t[i].Is("TOP"))
            {
                i++;
                if (i < t.Count && t[i].S == "(") { int d = 0; for (; i < t.Count; i++) { if (t[i].S == "(") d++; if (t[i].S == ")" && --d == 0) break; } }
                i++;
                if (i < t.Count && t[i].Is("PERCENT")) i++;
                if (i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Is("TIES")) i += 2;
            }
            var items = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            for (; i < t.Count; i++)
            {
                var x = t[i];
                if (x.S == "(") depth++;
                if (x.S == ")") depth--;
                if (depth == 0 && x.K == T.Word && ListEnd.Contains(x.S)) break;
                if (depth == 0 && x.S == ",") { items.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(x);
            }
            items.Add(cur);
            var res = new bool[items.Count];
            for (int k = 0; k < items.Count; k++)
            {
                var it = items[k];
                if (it.Count == 0) return null;
                if (it[it.Count - 1].S == "*") return null;
                bool simple = true;
                for (int j = 0; j < it.Count; j++)
                {
                    bool name = it[j].K == T.Word || it[j].K == T.QIdent || it[j].K == T.BIdent;
                    if (j % 2 == 0 ? !name : it[j].S != ".") { simple = false; break; }
                }
                if (simple && it.Count % 2 == 1) continue;
                var last = it[it.Count - 1];
                bool aliasForm = it.Count >= 2 && (last.K == T.Word || last.K == T.QIdent || last.K == T.BIdent || last.K == T.Str) && !last.Is("END") && !last.Is("NULL");
                if (aliasForm)
                {
                    var prev = it[it.Count - 2];
                    aliasForm = prev.Is("AS") || prev.K == T.Word || prev.K == T.QIdent || prev.K == T.BIdent || prev.S == ")" || prev.K == T.Num || prev.K == T.Str || prev.K == T.Param;
                    if (prev.Is("AND") || prev.Is("OR") || prev.Is("NOT") || prev.Is("THEN") || prev.Is("ELSE") || prev.Is("WHEN") || prev.Is("IS") || prev.Is("LIKE")) aliasForm = false;
                }
                bool eqAlias = it.Count >= 3 && (it[0].K == T.Word || it[0].K == T.BIdent || it[0].K == T.Str) && it[1].S == "=";
                res[k] = !aliasForm && !eqAlias;
            }
            return res;
        }

        static void Blank(Tok x) { x.K = T.Space; x.S = " "; }

        void Functions(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                var x = t[i];
                if (x.K != T.Word) continue;
                int open = NextSig(t, i);
                if (open < 0 || t[open].S != "(") continue;
                int p = PrevSig(t, i);
                if (p >= 0 && t[p].S == ".") continue; // qualified name: schema.function
                string w = x.S.ToLowerInvariant();
                switch (w)
                {
                    case "isnull": x.S = "coalesce"; break;
                    case "len": x.S = "len"; break;
                    case "char": case "nchar": x.S = "chr"; break;
                    case "scope_identity": case "ident_current": x.S = "scope_identity"; { int c = Close(t, open); for (int j = open + 1; j < c; j++) Blank(t[j]); } break;
                    case "datediff": case "dateadd": case "datepart": case "datename":
                        {
                            int a = NextSig(t, open);
                            if (a >= 0 && t[a].K == T.Word && DateParts.Contains(t[a].S)) { t[a].K = T.Str; t[a].S = "'" + t[a].S.ToLowerInvariant() + "'"; }
                            break;
                        }
                    case "cast":
                        {
                            int c = Close(t, open);
                            int d = 0;
                            for (int j = open + 1; j < c; j++)
                            {
                                if (t[j].S == "(") d++;
                                if (t[j].S == ")") d--;
                                if (d == 0 && t[j].Is("AS")) { MapType(t, NextSig(t, j), c); break; }
                            }
                            break;
                        }
                    case "convert":
                        {
                            int c = Close(t, open);
                            var args = Args(t, open, c);
                            if (args.Count < 2) break;
                            var typeToks = args[0].Where(z => z.Sig).ToList();
                            if (typeToks.Count == 0 || typeToks[0].K != T.Word) break;
                            string tname = typeToks[0].S.ToLowerInvariant();
                            string len = null;
                            if (typeToks.Count >= 4 && typeToks[1].S == "(") len = typeToks[2].S;
                            string expr = Lexer.Join(args[1]);
                            string style = args.Count > 2 ? Lexer.Join(args[2]).Trim() : null;
                            string repl;
                            bool isChar = tname.Contains("char") || tname == "ntext" || tname == "text";
                            if (isChar && style != null && StyleFormat(style) is string fmt)
                            {
                                repl = "to_char((" + expr + ")::timestamp, '" + fmt + "')";
                                if (len != null && !len.Equals("max", StringComparison.OrdinalIgnoreCase)) repl = "left(" + repl + ", " + len + ")";
                            }
                            else
                            {
                                var tmp = Lexer.Lex(Lexer.Join(args[0]));
                                MapType(tmp, NextSig(tmp, -1), tmp.Count);
                                repl = "CAST(" + expr + " AS " + Lexer.Join(tmp).Trim() + ")";
                            }
                            x.S = repl;
                            for (int j = open; j <= c; j++) Blank(t[j]);
                            // the expression's tokens were already joined into repl; re-lex the result so later passes see it
                            var re = Lexer.Lex(repl);
                            t.RemoveRange(i, c - i + 1);
                            t.InsertRange(i, re);
                            i--; // revisit: functions inside the expression
                            break;
                        }
                }
            }
        }

        static string StyleFormat(string style)
        {
            switch (style)
            {
                case "20": case "120": return "YYYY-MM-DD HH24:MI:SS";
                case "21": case "121": return "YYYY-MM-DD HH24:MI:SS.MS";
                case "23": return "YYYY-MM-DD";
                case "112": return "YYYYMMDD";
                case "111": return "YYYY/MM/DD";
                case "102": return "YYYY.MM.DD";
                case "101": return "MM/DD/YYYY";
                case "103": return "DD/MM/YYYY";
                case "108": case "8": case "24": return "HH24:MI:SS";
                case "126": return "YYYY-MM-DD\"T\"HH24:MI:SS.MS";
                default: return null;
            }
        }

        /// <summary>Maps the T-SQL type name at index i (up to end) to PostgreSQL's.</summary>
        static void MapType(List<Tok> t, int i, int end)
        {
            if (i < 0 || i >= end || t[i].K != T.Word && t[i].K != T.BIdent) return;
            string name = t[i].Name;
            int o = NextSig(t, i);
            bool hasLen = o >= 0 && o < end && t[o].S == "(";
            if (hasLen)
            {
                int a = NextSig(t, o);
                if (a >= 0 && t[a].Is("max"))
                {
                    int c = Close(t, o);
                    for (int j = o; j <= c; j++) Blank(t[j]);
                    t[i].K = T.Word;
                    t[i].S = name.ToLowerInvariant().Contains("binary") ? "bytea" : "text";
                    return;
                }
            }
            if (TypeMap.TryGetValue(name, out var pg))
            {
                t[i].K = T.Word; t[i].S = pg;
                if (hasLen && (pg == "bytea" || pg == "double precision" || pg.StartsWith("numeric") || pg == "timestamp"))
                {
                    int c = Close(t, o);
                    for (int j = o; j <= c; j++) Blank(t[j]);
                }
            }
        }

        static readonly HashSet<string> EndOfSelect = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "UNION", "EXCEPT", "INTERSECT" };

        /// <summary>SELECT [DISTINCT] TOP n [PERCENT] ... -> SELECT ... LIMIT n</summary>
        void Top(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("TOP")) continue;
                int p = PrevSig(t, i);
                if (p < 0) continue;
                int sel = p;
                if (t[p].Is("DISTINCT") || t[p].Is("ALL")) sel = PrevSig(t, p);
                if (sel < 0 || !(t[sel].Is("SELECT") || t[sel].Is("UPDATE") || t[sel].Is("DELETE"))) continue;
                int a = NextSig(t, i);
                if (a < 0) continue;
                string limit;
                int last;
                if (t[a].S == "(") { last = Close(t, a); limit = Lexer.Join(t.GetRange(a, last - a + 1)); }
                else { last = a; limit = t[a].S; }
                bool percent = false;
                int n2 = NextSig(t, last);
                if (n2 >= 0 && t[n2].Is("PERCENT")) { percent = true; last = n2; n2 = NextSig(t, n2); }
                if (n2 >= 0 && t[n2].Is("WITH")) { int n3 = NextSig(t, n2); if (n3 >= 0 && t[n3].Is("TIES")) last = n3; }
                for (int j = i; j <= last; j++) Blank(t[j]);
                if (percent) continue; // TOP n PERCENT: all rows
                if (!t[sel].Is("SELECT")) continue;
                // find the end of this SELECT
                int d = 0, end = t.Count;
                bool union = false;
                for (int j = last + 1; j < t.Count; j++)
                {
                    if (t[j].S == "(") d++;
                    else if (t[j].S == ")") { if (d == 0) { end = j; break; } d--; }
                    else if (d == 0 && t[j].K == T.Word && EndOfSelect.Contains(t[j].S)) { end = j; union = true; break; }
                }
                int ps = PrevSig(t, sel);
                if (ps >= 0 && (EndOfSelect.Contains(t[ps].S) || t[ps].Is("ALL"))) union = true;
                t.Insert(end, new Tok(T.Word, " LIMIT " + limit + (union ? ") " : " ")));
                if (union) t.Insert(sel, new Tok(T.Punct, "("));
            }
        }
    }
}
