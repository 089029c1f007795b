// The SQL Server stand-in for this project (TDS on PostgreSQL): helper SQL, procedure lookup and column-name case.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn
{
    static class Bridge
    {
        const int Version = 7;

        /// <summary>T-SQL functions and operators the project's SQL uses, created in schema tsql of the served database.</summary>
        const string HelperSql = @"
CREATE SCHEMA IF NOT EXISTS tsql;
CREATE OR REPLACE FUNCTION tsql.getdate() RETURNS timestamp LANGUAGE sql VOLATILE AS $f$ SELECT localtimestamp(3) $f$;
CREATE OR REPLACE FUNCTION tsql.getutcdate() RETURNS timestamp LANGUAGE sql VOLATILE AS $f$ SELECT (now() AT TIME ZONE 'utc')::timestamp(3) $f$;
CREATE OR REPLACE FUNCTION tsql.sysdatetime() RETURNS timestamp LANGUAGE sql VOLATILE AS $f$ SELECT localtimestamp $f$;
CREATE OR REPLACE FUNCTION tsql.newid() RETURNS uuid LANGUAGE sql VOLATILE AS $f$ SELECT gen_random_uuid() $f$;
CREATE OR REPLACE FUNCTION tsql.len(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT length(rtrim($1)) $f$;
CREATE OR REPLACE FUNCTION tsql.len(numeric) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT length($1::text) $f$;
CREATE OR REPLACE FUNCTION tsql.datalength(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT octet_length($1) $f$;
-- CHARINDEX, = , <> and LIKE on text compare case-insensitively, as the server collation Chinese_PRC_CI_AS does
CREATE OR REPLACE FUNCTION tsql.charindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT strpos(lower($2), lower($1)) $f$;
CREATE OR REPLACE FUNCTION tsql.charindex(text, text, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
  SELECT CASE WHEN coalesce($3, 1) <= 1 THEN strpos(lower($2), lower($1))
              WHEN strpos(lower(substr($2, $3)), lower($1)) OPERATOR(pg_catalog.=) 0 THEN 0 ELSE strpos(lower(substr($2, $3)), lower($1)) + $3 - 1 END $f$;
CREATE OR REPLACE FUNCTION tsql.charindex(text, numeric) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT strpos($2::text, $1) $f$;
CREATE OR REPLACE FUNCTION tsql.ci_eq(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT lower($1) OPERATOR(pg_catalog.=) lower($2) $f$;
CREATE OR REPLACE FUNCTION tsql.ci_ne(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT lower($1) OPERATOR(pg_catalog.<>) lower($2) $f$;
CREATE OR REPLACE FUNCTION tsql.ci_like(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 OPERATOR(pg_catalog.~~*) $2 $f$;
CREATE OR REPLACE FUNCTION tsql.ci_notlike(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 OPERATOR(pg_catalog.!~~*) $2 $f$;
CREATE OR REPLACE FUNCTION tsql.isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS $f$ SELECT coalesce($1, $2) $f$;
CREATE OR REPLACE FUNCTION tsql.space(integer) RETURNS text LANGUAGE sql IMMUTABLE AS $f$ SELECT repeat(' ', $1) $f$;
CREATE OR REPLACE FUNCTION tsql.replicate(text, integer) RETURNS text LANGUAGE sql IMMUTABLE AS $f$ SELECT repeat($1, $2) $f$;
CREATE OR REPLACE FUNCTION tsql.round(double precision, integer) RETURNS double precision LANGUAGE sql IMMUTABLE AS $f$ SELECT round($1::numeric, $2)::double precision $f$;
CREATE OR REPLACE FUNCTION tsql.scope_identity() RETURNS bigint LANGUAGE plpgsql VOLATILE AS $f$
BEGIN RETURN lastval(); EXCEPTION WHEN others THEN RETURN NULL; END $f$;
CREATE OR REPLACE FUNCTION tsql.unit(text) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
  SELECT CASE lower($1)
    WHEN 'year' THEN 'year' WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year'
    WHEN 'quarter' THEN 'quarter' WHEN 'qq' THEN 'quarter' WHEN 'q' THEN 'quarter'
    WHEN 'month' THEN 'month' WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month'
    WHEN 'dayofyear' THEN 'doy' WHEN 'dy' THEN 'doy' WHEN 'y' THEN 'doy'
    WHEN 'day' THEN 'day' WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day'
    WHEN 'week' THEN 'week' WHEN 'wk' THEN 'week' WHEN 'ww' THEN 'week'
    WHEN 'weekday' THEN 'dow' WHEN 'dw' THEN 'dow' WHEN 'w' THEN 'dow'
    WHEN 'hour' THEN 'hour' WHEN 'hh' THEN 'hour' WHEN 'h' THEN 'hour'
    WHEN 'minute' THEN 'minute' WHEN 'mi' THEN 'minute' WHEN 'n' THEN 'minute'
    WHEN 'second' THEN 'second' WHEN 'ss' THEN 'second' WHEN 's' THEN 'second'
    WHEN 'millisecond' THEN 'millisecond' WHEN 'ms' THEN 'millisecond'
    ELSE lower($1) END $f$;
CREATE OR REPLACE FUNCTION tsql.datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
  SELECT (CASE tsql.unit($1)
    WHEN 'year' THEN extract(year FROM $3) - extract(year FROM $2)
    WHEN 'quarter' THEN (extract(year FROM $3) - extract(year FROM $2)) * 4 + extract(quarter FROM $3) - extract(quarter FROM $2)
    WHEN 'month' THEN (extract(year FROM $3) - extract(year FROM $2)) * 12 + extract(month FROM $3) - extract(month FROM $2)
    WHEN 'week' THEN ((($3::date - extract(dow FROM $3)::integer) - ($2::date - extract(dow FROM $2)::integer)) / 7)
    WHEN 'hour' THEN floor((extract(epoch FROM date_trunc('hour', $3)) - extract(epoch FROM date_trunc('hour', $2))) / 3600)
    WHEN 'minute' THEN floor((extract(epoch FROM date_trunc('minute', $3)) - extract(epoch FROM date_trunc('minute', $2))) / 60)
    WHEN 'second' THEN floor(extract(epoch FROM date_trunc('second', $3)) - extract(epoch FROM date_trunc('second', $2)))
    WHEN 'millisecond' THEN floor((extract(epoch FROM $3) - extract(epoch FROM $2)) * 1000)
    ELSE ($3::date - $2::date) END)::integer $f$;
CREATE OR REPLACE FUNCTION tsql.dateadd(text, double precision, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
  SELECT CASE tsql.unit($1)
    WHEN 'quarter' THEN $3 + make_interval(months => 3 * trunc($2)::integer)
    WHEN 'week' THEN $3 + make_interval(days => 7 * trunc($2)::integer)
    WHEN 'doy' THEN $3 + make_interval(days => trunc($2)::integer)
    WHEN 'dow' THEN $3 + make_interval(days => trunc($2)::integer)
    WHEN 'millisecond' THEN $3 + make_interval(secs => trunc($2) / 1000)
    ELSE $3 + (trunc($2)::text || ' ' || tsql.unit($1))::interval END $f$;
CREATE OR REPLACE FUNCTION tsql.datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
  SELECT CASE tsql.unit($1)
    WHEN 'dow' THEN extract(dow FROM $2)::integer + 1
    WHEN 'week' THEN extract(week FROM $2)::integer
    WHEN 'millisecond' THEN (extract(milliseconds FROM $2)::integer % 1000)
    WHEN 'second' THEN floor(extract(second FROM $2))::integer
    ELSE date_part(tsql.unit($1), $2)::integer END $f$;
CREATE OR REPLACE FUNCTION tsql.datename(text, timestamp) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
  SELECT CASE tsql.unit($1) WHEN 'month' THEN to_char($2, 'FMMonth') WHEN 'dow' THEN to_char($2, 'FMDay') ELSE tsql.datepart($1, $2)::text END $f$;
CREATE OR REPLACE FUNCTION tsql.year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT extract(year FROM $1)::integer $f$;
CREATE OR REPLACE FUNCTION tsql.month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT extract(month FROM $1)::integer $f$;
CREATE OR REPLACE FUNCTION tsql.day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT extract(day FROM $1)::integer $f$;
CREATE OR REPLACE FUNCTION tsql.plus_text(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 || $2 $f$;
CREATE OR REPLACE FUNCTION tsql.plus_days(timestamp, double precision) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 + make_interval(secs => $2 * 86400) $f$;
CREATE OR REPLACE FUNCTION tsql.minus_days(timestamp, double precision) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 - make_interval(secs => $2 * 86400) $f$;
CREATE OR REPLACE FUNCTION tsql.bool_eq_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 = ($2 <> 0) $f$;
CREATE OR REPLACE FUNCTION tsql.int_eq_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT ($1 <> 0) = $2 $f$;
CREATE OR REPLACE FUNCTION tsql.bool_ne_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 <> ($2 <> 0) $f$;
CREATE OR REPLACE FUNCTION tsql.int_ne_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT ($1 <> 0) <> $2 $f$;
DO $d$
DECLARE o text[]; op text; fn text;
BEGIN
  FOREACH op IN ARRAY ARRAY['=', '<>', '<', '<=', '>', '>='] LOOP
    fn := CASE op WHEN '=' THEN 'eq' WHEN '<>' THEN 'ne' WHEN '<' THEN 'lt' WHEN '<=' THEN 'le' WHEN '>' THEN 'gt' ELSE 'ge' END;
    EXECUTE format('CREATE OR REPLACE FUNCTION tsql.text_%s_ts(text, timestamp) RETURNS boolean LANGUAGE sql IMMUTABLE AS $q$ SELECT $1::timestamp %s $2 $q$', fn, op);
    EXECUTE format('CREATE OR REPLACE FUNCTION tsql.ts_%s_text(timestamp, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $q$ SELECT $1 %s $2::timestamp $q$', fn, op);
  END LOOP;
  FOREACH o SLICE 1 IN ARRAY ARRAY[
      ['+', 'text', 'text', 'tsql.plus_text'],
      ['=', 'text', 'text', 'tsql.ci_eq'], ['<>', 'text', 'text', 'tsql.ci_ne'],
      ['~~', 'text', 'text', 'tsql.ci_like'], ['!~~', 'text', 'text', 'tsql.ci_notlike'],
      ['+', 'timestamp', 'double precision', 'tsql.plus_days'],
      ['-', 'timestamp', 'double precision', 'tsql.minus_days'],
      ['=', 'boolean', 'integer', 'tsql.bool_eq_int'], ['=', 'integer', 'boolean', 'tsql.int_eq_bool'],
      ['<>', 'boolean', 'integer', 'tsql.bool_ne_int'], ['<>', 'integer', 'boolean', 'tsql.int_ne_bool'],
      ['=', 'text', 'timestamp', 'tsql.text_eq_ts'], ['<>', 'text', 'timestamp', 'tsql.text_ne_ts'],
      ['<', 'text', 'timestamp', 'tsql.text_lt_ts'], ['<=', 'text', 'timestamp', 'tsql.text_le_ts'],
      ['>', 'text', 'timestamp', 'tsql.text_gt_ts'], ['>=', 'text', 'timestamp', 'tsql.text_ge_ts'],
      ['=', 'timestamp', 'text', 'tsql.ts_eq_text'], ['<>', 'timestamp', 'text', 'tsql.ts_ne_text'],
      ['<', 'timestamp', 'text', 'tsql.ts_lt_text'], ['<=', 'timestamp', 'text', 'tsql.ts_le_text'],
      ['>', 'timestamp', 'text', 'tsql.ts_gt_text'], ['>=', 'timestamp', 'text', 'tsql.ts_ge_text']] LOOP
    IF NOT EXISTS (SELECT 1 FROM pg_operator p JOIN pg_namespace n ON n.oid = p.oprnamespace
                   WHERE n.nspname = 'tsql' AND p.oprname = o[1] AND p.oprleft = o[2]::regtype AND p.oprright = o[3]::regtype) THEN
      EXECUTE format('CREATE OPERATOR tsql.%s (LEFTARG = %s, RIGHTARG = %s, FUNCTION = %s)', o[1], o[2], o[3], o[4]);
    END IF;
  END LOOP;
END $d$;
-- numbers mixed with text, as SQL Server converts them: numeric LIKE '1001%' compares the number's text,
-- numeric = varchar / varchar = 12 compare as numbers ('' is 0)
CREATE OR REPLACE FUNCTION tsql.num(text) RETURNS numeric LANGUAGE sql IMMUTABLE AS $f$ SELECT CASE WHEN btrim($1) = '' THEN 0 ELSE btrim($1)::numeric END $f$;
DO $d$
DECLARE op text; fn text; nt text;
BEGIN
  FOREACH nt IN ARRAY ARRAY['numeric', 'integer', 'bigint', 'smallint'] LOOP
    FOREACH op IN ARRAY ARRAY['~~', '!~~', '~~*', '!~~*'] LOOP
      fn := 'tsql.' || nt || '_' || CASE op WHEN '~~' THEN 'like' WHEN '!~~' THEN 'notlike' WHEN '~~*' THEN 'ilike' ELSE 'notilike' END;
      EXECUTE format('CREATE OR REPLACE FUNCTION %s(%s, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $q$ SELECT $1::text %s $2 $q$', fn, nt, op);
      IF NOT EXISTS (SELECT 1 FROM pg_operator p JOIN pg_namespace n ON n.oid = p.oprnamespace
                     WHERE n.nspname = 'tsql' AND p.oprname = op AND p.oprleft = nt::regtype AND p.oprright = 'text'::regtype) THEN
        EXECUTE format('CREATE OPERATOR tsql.%s (LEFTARG = %s, RIGHTARG = text, FUNCTION = %s)', op, nt, fn);
      END IF;
    END LOOP;
  END LOOP;
  FOREACH op IN ARRAY ARRAY['=', '<>', '<', '<=', '>', '>='] LOOP
    fn := CASE op WHEN '=' THEN 'eq' WHEN '<>' THEN 'ne' WHEN '<' THEN 'lt' WHEN '<=' THEN 'le' WHEN '>' THEN 'gt' ELSE 'ge' END;
    EXECUTE format('CREATE OR REPLACE FUNCTION tsql.num_%s_text(numeric, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $q$ SELECT $1 %s tsql.num($2) $q$', fn, op);
    EXECUTE format('CREATE OR REPLACE FUNCTION tsql.text_%s_num(text, numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS $q$ SELECT tsql.num($1) %s $2 $q$', fn, op);
    IF NOT EXISTS (SELECT 1 FROM pg_operator p JOIN pg_namespace n ON n.oid = p.oprnamespace
                   WHERE n.nspname = 'tsql' AND p.oprname = op AND p.oprleft = 'numeric'::regtype AND p.oprright = 'text'::regtype) THEN
      EXECUTE format('CREATE OPERATOR tsql.%s (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql.num_%s_text)', op, fn);
      EXECUTE format('CREATE OPERATOR tsql.%s (LEFTARG = text, RIGHTARG = numeric, FUNCTION = tsql.text_%s_num)', op, fn);
    END IF;
  END LOOP;
END $d$;
-- a 0/1 given for a bit (boolean) column is taken, as SQL Server takes it
UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype AND castcontext = 'e';
-- '' given for an integer column in INSERT ... VALUES is 0, as SQL Server converts it implicitly: the rewriter sends such a '' as
-- ''::tsql.empty_string, which the assignment casts below make 0 for integer types (and string types take as '')
DO $d$
DECLARE nt text;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_type t JOIN pg_namespace n ON n.oid = t.typnamespace WHERE n.nspname = 'tsql' AND t.typname = 'empty_string') THEN
    CREATE TYPE tsql.empty_string AS ENUM ('');
  END IF;
  FOREACH nt IN ARRAY ARRAY['smallint', 'integer', 'bigint'] LOOP
    EXECUTE format('CREATE OR REPLACE FUNCTION tsql.empty_to_%s(tsql.empty_string) RETURNS %s LANGUAGE sql IMMUTABLE AS $q$ SELECT 0::%s $q$', nt, nt, nt);
    IF NOT EXISTS (SELECT 1 FROM pg_cast WHERE castsource = 'tsql.empty_string'::regtype AND casttarget = nt::regtype) THEN
      EXECUTE format('CREATE CAST (tsql.empty_string AS %s) WITH FUNCTION tsql.empty_to_%s(tsql.empty_string) AS ASSIGNMENT', nt, nt);
    END IF;
  END LOOP;
END $d$;
";

        public static void EnsureHelpers(NpgsqlConnection c)
        {
            // asked on every login: a database dropped and made again under the same name needs them again
            try
            {
                using (var cmd = new NpgsqlCommand("SELECT tsql.bridge_version()", c))
                    if (Convert.ToInt32(cmd.ExecuteScalar()) == Version) return;
            }
            catch (PostgresException) { }
            using (var tx = c.BeginTransaction())
            {
                using (var cmd = new NpgsqlCommand("SELECT pg_advisory_xact_lock(1433143314)", c, tx)) cmd.ExecuteNonQuery();
                string sql = HelperSql;
                sql = sql +
                      "CREATE OR REPLACE FUNCTION tsql.bridge_version() RETURNS integer LANGUAGE sql AS $f$ SELECT " + Version + " $f$;";
                using (var cmd = new NpgsqlCommand(sql, c, tx)) cmd.ExecuteNonQuery();
                tx.Commit();
            }
        }

        // ---------- stored procedures ----------

        public class Proc
        {
            public string Schema, Name;
            public char Kind;                 // f function, p procedure
            public List<Arg> Args = new List<Arg>();
            public string RetType;            // format_type of prorettype
            public bool RetSet;
            public int NDefaults;
            public string Src;
            public HashSet<string> TsqlArgs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);   // COMMENT ON FUNCTION f IS 'tsql: a, b'
            public string Sql => Quote(Schema) + "." + Quote(Name);
        }

        public class Arg
        {
            public string Name, Type;
            public char Mode;                 // i, o, b, v, t
            public bool HasDefault;
            public bool IsIn => Mode == 'i' || Mode == 'b' || Mode == 'v';
            public bool IsOut => Mode == 'o' || Mode == 'b' || Mode == 't';
        }

        public static string Quote(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";

        public static List<Proc> FindProcs(NpgsqlConnection c, string name)
        {
            const string q = @"SELECT n.nspname, p.proname, p.prokind::text, p.proargnames,
  coalesce(p.proargmodes::text[], array_fill('i'::text, ARRAY[p.pronargs::integer])),
  ARRAY(SELECT format_type(t, NULL) FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY AS u(t, k) ORDER BY k),
  format_type(p.prorettype, NULL), p.proretset, p.pronargdefaults, p.prosrc, coalesce(obj_description(p.oid, 'pg_proc'), '')
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
WHERE lower(p.proname) = lower(@n) AND n.nspname = ANY (current_schemas(false))
ORDER BY array_position(current_schemas(false), n.nspname)";
            var res = new List<Proc>();
            using (var cmd = new NpgsqlCommand(q, c))
            {
                cmd.Parameters.AddWithValue("n", name);
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        var p = new Proc { Schema = r.GetString(0), Name = r.GetString(1), Kind = r.GetString(2)[0], RetType = r.GetString(6), RetSet = r.GetBoolean(7), NDefaults = r.GetInt16(8), Src = r.IsDBNull(9) ? "" : r.GetString(9) };
                        var tm = Regex.Match(r.GetString(10), @"tsql:\s*([A-Za-z0-9_, ]*)");
                        if (tm.Success) foreach (var a in tm.Groups[1].Value.Split(',')) if (a.Trim() != "") p.TsqlArgs.Add(a.Trim());
                        var names = r.IsDBNull(3) ? new string[0] : r.GetFieldValue<string[]>(3);
                        var modes = r.GetFieldValue<string[]>(4);
                        var types = r.GetFieldValue<string[]>(5);
                        for (int i = 0; i < types.Length; i++)
                            p.Args.Add(new Arg { Name = i < names.Length ? names[i] : "", Type = types[i], Mode = i < modes.Length ? modes[i][0] : 'i' });
                        var ins = p.Args.Where(a => a.IsIn).ToList();
                        for (int i = ins.Count - p.NDefaults; i < ins.Count; i++) if (i >= 0) ins[i].HasDefault = true;
                        res.Add(p);
                    }
            }
            return res;
        }

        /// <summary>Picks the overload that the given argument names fit best.</summary>
        public static Proc Choose(List<Proc> procs, IEnumerable<string> given)
        {
            var g = new HashSet<string>(given.Select(x => x.TrimStart('@').ToLowerInvariant()));
            Proc best = null; int bestScore = int.MinValue;
            foreach (var p in procs)
            {
                var ins = p.Args.Where(a => a.IsIn).ToList();
                int matched = ins.Count(a => g.Contains(a.Name.ToLowerInvariant()));
                int unknown = g.Count(n => !p.Args.Any(a => a.Name.Equals(n, StringComparison.OrdinalIgnoreCase)));
                int missing = ins.Count(a => !a.HasDefault && !g.Contains(a.Name.ToLowerInvariant()));
                int score = matched * 10 - unknown * 20 - missing * 15;
                if (score > bestScore) { best = p; bestScore = score; }
            }
            return best;
        }

        // ---------- column name case ----------

        static Dictionary<string, string> schemaNames = new Dictionary<string, string>();
        static DateTime schemaStamp = DateTime.MinValue, lastCheck = DateTime.MinValue;
        static readonly object schemaLock = new object();
        public static string SchemaDir;
        public static Func<string> FindSchemaDir;
        static readonly Regex IdentRx = new Regex(@"[A-Za-z_][A-Za-z0-9_]*", RegexOptions.Compiled);

        static int CaseScore(string s) => (s.Any(char.IsUpper) ? 1 : 0) + (s.Any(char.IsUpper) && s.Any(char.IsLower) ? 1 : 0);

        public static Dictionary<string, string> NamesOf(string text) => NamesOf(new[] { Tuple.Create(text, 1) });

        /// <summary>For each identifier (lower case), its best-cased form: mixed case first, then the most (weighted) frequent.</summary>
        public static Dictionary<string, string> NamesOf(IEnumerable<Tuple<string, int>> texts)
        {
            var counts = new Dictionary<string, Dictionary<string, int>>();
            foreach (var tw in texts)
                foreach (Match m in IdentRx.Matches(tw.Item1))
                {
                    string k = m.Value.ToLowerInvariant();
                    if (!counts.TryGetValue(k, out var forms)) counts[k] = forms = new Dictionary<string, int>();
                    forms[m.Value] = (forms.TryGetValue(m.Value, out var n) ? n : 0) + tw.Item2;
                }
            return counts.ToDictionary(kv => kv.Key, kv => kv.Value.OrderByDescending(f => CaseScore(f.Key)).ThenByDescending(f => f.Value).ThenByDescending(f => char.IsUpper(f.Key[0])).First().Key);
        }

        static Dictionary<string, string> SchemaNames()
        {
            lock (schemaLock)
            {
                if ((DateTime.UtcNow - lastCheck).TotalSeconds < 2) return schemaNames;
                lastCheck = DateTime.UtcNow;
                if (SchemaDir == null && FindSchemaDir != null) SchemaDir = FindSchemaDir();
                if (SchemaDir == null || !Directory.Exists(SchemaDir)) return schemaNames;
                var files = Directory.GetFiles(SchemaDir, "*.sql");
                var stamp = files.Length == 0 ? DateTime.MinValue : files.Max(f => File.GetLastWriteTimeUtc(f));
                if (stamp == schemaStamp && files.Length > 0) return schemaNames;
                schemaStamp = stamp;
                // table and view definitions name the columns that results carry: they count most
                schemaNames = NamesOf(files.Select(f => Tuple.Create(File.ReadAllText(f),
                    Path.GetFileName(f).StartsWith("setup2.1") ? 20 : Path.GetFileName(f).StartsWith("setup2.3") ? 5 : 1)).ToList());
                return schemaNames;
            }
        }

        /// <summary>The name the client sees for a PostgreSQL result column.</summary>
        public static string ClientName(string pgName, Dictionary<string, string> batchNames)
        {
            if (pgName == "?column?") return "";
            if (pgName != pgName.ToLowerInvariant()) return pgName; // created quoted: keep
            string b = null;
            if (batchNames != null && batchNames.TryGetValue(pgName, out b) && CaseScore(b) >= 1) return b;
            if (SchemaNames().TryGetValue(pgName, out var s)) return s;
            return b ?? pgName;
        }

        // ---------- identity and tinyint columns, by (table oid, column number) ----------

        static readonly ConcurrentDictionary<string, Tuple<DateTime, Dictionary<(uint, short), int>>> colFlags = new ConcurrentDictionary<string, Tuple<DateTime, Dictionary<(uint, short), int>>>();
        public const int Identity = 1, TinyInt = 2;

        /// <summary>Flags of table columns: Identity (attidentity or a nextval default), TinyInt (domain tinyint).</summary>
        public static Dictionary<(uint, short), int> ColumnFlags(NpgsqlConnection c)
        {
            if (colFlags.TryGetValue(c.Database, out var e) && (DateTime.UtcNow - e.Item1).TotalSeconds < 30) return e.Item2;
            var map = new Dictionary<(uint, short), int>();
            const string q = @"SELECT a.attrelid::oid::bigint, a.attnum,
  (a.attidentity <> '' OR coalesce(pg_get_expr(d.adbin, d.adrelid), '') LIKE 'nextval(%')::integer + (t.typname = 'tinyint')::integer * 2
FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace JOIN pg_type t ON t.oid = a.atttypid
LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum
WHERE a.attnum > 0 AND NOT a.attisdropped AND n.nspname NOT IN ('pg_catalog', 'information_schema', 'tsql')
  AND (a.attidentity <> '' OR t.typname = 'tinyint' OR pg_get_expr(d.adbin, d.adrelid) LIKE 'nextval(%')";
            using (var cmd = new NpgsqlCommand(q, c))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) map[((uint)r.GetInt64(0), r.GetInt16(1))] = r.GetInt32(2);
            colFlags[c.Database] = Tuple.Create(DateTime.UtcNow, map);
            return map;
        }

        /// <summary>Names of tinyint table columns: a function's result (RETURNS SETOF table) carries no column origin.</summary>
        public static HashSet<string> TinyintColumns(NpgsqlConnection c)
        {
            if (tinyints.TryGetValue(c.Database, out var e) && (DateTime.UtcNow - e.Item1).TotalSeconds < 30) return e.Item2;
            var set = new HashSet<string>();
            using (var cmd = new NpgsqlCommand("SELECT DISTINCT lower(column_name::text) FROM information_schema.columns WHERE domain_name = 'tinyint' AND table_schema NOT IN ('pg_catalog', 'information_schema', 'tsql')", c))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) set.Add(r.GetString(0));
            tinyints[c.Database] = Tuple.Create(DateTime.UtcNow, set);
            return set;
        }

        static readonly ConcurrentDictionary<string, Tuple<DateTime, HashSet<string>>> tinyints = new ConcurrentDictionary<string, Tuple<DateTime, HashSet<string>>>();

        // ---------- real bigint columns (other int8 results go back as int, as SQL Server's COUNT/SUM give int) ----------

        static readonly ConcurrentDictionary<string, Tuple<DateTime, HashSet<string>>> bigints = new ConcurrentDictionary<string, Tuple<DateTime, HashSet<string>>>();

        public static HashSet<string> BigintColumns(NpgsqlConnection c)
        {
            if (bigints.TryGetValue(c.Database, out var e) && (DateTime.UtcNow - e.Item1).TotalSeconds < 30) return e.Item2;
            var set = new HashSet<string>();
            using (var cmd = new NpgsqlCommand("SELECT DISTINCT lower(column_name::text) FROM information_schema.columns WHERE data_type = 'bigint' AND table_schema NOT IN ('pg_catalog', 'information_schema', 'tsql')", c))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) set.Add(r.GetString(0));
            bigints[c.Database] = Tuple.Create(DateTime.UtcNow, set);
            return set;
        }
    }
}
