// SQL Server stand-in (a test double, not the product): databases on PostgreSQL, each loaded from db/.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;

namespace SqlServerStandIn.Engine
{
    /// <summary>A table, view or #temp table with its columns as db/ declares them.</summary>
    sealed class TableInfo
    {
        public string Name, Identity, Pk;
        public List<Column> Cols = new List<Column>();
        public Column Col(string n) => Cols.Find(c => string.Equals(c.Name, n, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>One database: its PostgreSQL connection string and the engine's catalog of it.</summary>
    sealed class Db
    {
        public string Name, ConnectionString;
        public readonly ConcurrentDictionary<string, TableInfo> Tables = new(StringComparer.OrdinalIgnoreCase);
        public readonly ConcurrentDictionary<string, ProcedureStatementBody> Procs = new(StringComparer.OrdinalIgnoreCase);
        public readonly ConcurrentDictionary<string, FunctionStatementBody> Funcs = new(StringComparer.OrdinalIgnoreCase);
        public readonly ConcurrentDictionary<string, Column> ColByName = new(StringComparer.OrdinalIgnoreCase);
        public readonly ConcurrentDictionary<string, string> Constraints = new(StringComparer.OrdinalIgnoreCase);
        public readonly ConcurrentDictionary<long, (string rel, string att)> Attrs = new();

        public void AddTable(TableInfo t)
        {
            Tables[t.Name] = t;
            foreach (var c in t.Cols) ColByName.TryAdd(c.Name, c);
        }
    }

    public sealed class PgEngine : IEngine
    {
        readonly Settings settings;
        readonly Dictionary<string, Lazy<Db>> dbs = new Dictionary<string, Lazy<Db>>();

        public PgEngine(Settings settings) { this.settings = settings; }

        public ISession Open(string database)
        {
            // Any name opens here, because an unknown database is created on first use, whereas
            // SQL Server refuses a login whose Initial Catalog does not exist.
            string name = database ?? "", key = name.ToLowerInvariant();
            Lazy<Db> db;
            lock (dbs)
                if (!dbs.TryGetValue(key, out db))
                    dbs[key] = db = new Lazy<Db>(() => Create(name), LazyThreadSafetyMode.ExecutionAndPublication);
            try { return new PgSession(db.Value); }
            catch (Exception) { lock (dbs) if (dbs.GetValueOrDefault(key) == db && db.IsValueCreated == false) dbs.Remove(key); throw; }
        }

        string Cs(string database) => new NpgsqlConnectionStringBuilder(settings.PostgreSql) { Database = database, IncludeErrorDetail = true }.ConnectionString;

        /// <summary>Drops and recreates the PostgreSQL database, installs the prelude and runs db/.</summary>
        Db Create(string name)
        {
            string pg = "sqlstandin_" + (name == "" ? "default" : name.ToLowerInvariant());
            using (var c = new NpgsqlConnection(Cs("postgres")))
            {
                c.Open();
                // The first Open of each name in this engine drops the PostgreSQL database and
                // rebuilds it from db/, so data written by an earlier run is gone, while a SQL
                // Server database keeps its data across connections and restarts.
                new NpgsqlCommand($"DROP DATABASE IF EXISTS {Tr.Q(pg)} WITH (FORCE)", c).ExecuteNonQuery();
                new NpgsqlCommand($"CREATE DATABASE {Tr.Q(pg)} TEMPLATE template0 ENCODING 'UTF8' LOCALE_PROVIDER icu ICU_LOCALE 'und'", c).ExecuteNonQuery();
            }
            // An empty Initial Catalog gets a database named master that is built from the same
            // prelude and db/ scripts as any other, unlike SQL Server's own master.
            var db = new Db { Name = name == "" ? "master" : name, ConnectionString = Cs(pg) };
            using var s = new PgSession(db);
            s.Raw(Prelude());
            s.ReloadTypes();   // citext came with the prelude
            if (settings.Scripts != null && Directory.Exists(settings.Scripts))
            {
                var files = Directory.GetFiles(settings.Scripts, "*.sql", SearchOption.AllDirectories)
                    .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ThenBy(f => Path.GetDirectoryName(f), StringComparer.Ordinal);
                foreach (var file in files)
                {
                    int line = 1;
                    foreach (var batch in Batches(File.ReadAllText(file)))
                    {
                        foreach (var e in s.ExecuteBatch(batch.text, null).OfType<ErrorResult>())
                            Console.Error.WriteLine($"[engine] {Path.GetRelativePath(settings.Scripts, file)}:{batch.line + e.Line - 1}: error {e.Number}: {e.Message}");
                        line = batch.line;
                    }
                }
            }
            s.SyncIdentities();
            s.Reset();
            return db;
        }

        /// <summary>A script's batches, split on lines that are just GO, with their first line numbers.</summary>
        static IEnumerable<(string text, int line)> Batches(string script)
        {
            var sb = new StringBuilder();
            int start = 1, n = 0;
            foreach (var l in script.Replace("\r\n", "\n").Split('\n'))
            {
                n++;
                // Only a line holding GO alone separates batches; sqlcmd also takes a repeat count
                // such as GO 2, which here stays inside the batch text.
                if (l.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    if (sb.ToString().Trim() != "") yield return (sb.ToString(), start);
                    sb.Clear(); start = n + 1;
                }
                else sb.Append(l).Append('\n');
            }
            if (sb.ToString().Trim() != "") yield return (sb.ToString(), start);
        }

        /// <summary>PostgreSQL functions and operators that the translated T-SQL relies on.</summary>
        static string Prelude()
        {
            // isnumeric accepts only plain decimals with an optional sign and point, where SQL
            // Server's ISNUMERIC also gives 1 for forms such as '1e5' or '$'; datepart's 'dow'
            // counts Sunday as 1 whatever SET DATEFIRST says; tsql_fmt writes YYYY-MM-DD
            // HH24:MI:SS for any style not listed, 0 and 100 included, where SQL Server writes mon
            // dd yyyy hh:miAM.
            var sb = new StringBuilder(@"
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
CREATE EXTENSION citext;
CREATE VIEW sys_objects AS SELECT c.oid::int AS object_id, c.relname::citext AS name, (CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END)::citext AS type
  FROM pg_class c WHERE c.relnamespace = 'public'::regnamespace AND c.relkind IN ('r', 'v');
CREATE VIEW sys_tables AS SELECT object_id, name FROM sys_objects WHERE type = 'U';
CREATE VIEW sys_columns AS SELECT a.attrelid::int AS object_id, a.attname::citext AS name FROM pg_attribute a
  JOIN pg_class c ON c.oid = a.attrelid WHERE c.relnamespace = 'public'::regnamespace AND a.attnum > 0 AND NOT a.attisdropped;
CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql VOLATILE AS 'SELECT clock_timestamp()::timestamp(3)';
CREATE FUNCTION tsql_bit(numeric) RETURNS smallint LANGUAGE sql IMMUTABLE AS 'SELECT (CASE WHEN $1 <> 0 THEN 1 WHEN $1 = 0 THEN 0 END)::smallint';
CREATE FUNCTION tsql_bit(text) RETURNS smallint LANGUAGE sql IMMUTABLE AS
  $$SELECT CASE lower(trim($1)) WHEN 'true' THEN 1::smallint WHEN 'false' THEN 0::smallint ELSE tsql_bit(trim($1)::numeric) END$$;
CREATE FUNCTION tsql_adddays(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 + $2 * interval ''1 day''';
CREATE FUNCTION tsql_subdays(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 - $2 * interval ''1 day''';
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_adddays);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_subdays);
CREATE FUNCTION tsql_int(integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION tsql_int(numeric) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)::int';
CREATE FUNCTION tsql_int(double precision) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)::int';
CREATE FUNCTION tsql_int(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN btrim($1) = '''' THEN 0 ELSE $1::int END';
CREATE FUNCTION tsql_bigint(bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION tsql_bigint(numeric) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)::bigint';
CREATE FUNCTION tsql_bigint(double precision) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)::bigint';
CREATE FUNCTION tsql_bigint(text) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN btrim($1) = '''' THEN 0 ELSE trunc($1::numeric)::bigint END';
CREATE FUNCTION charindex(text, text, integer DEFAULT 1) RETURNS integer LANGUAGE sql IMMUTABLE AS
  $$SELECT CASE strpos(lower(substr($2, greatest($3, 1))), lower($1)) WHEN 0 THEN 0 ELSE strpos(lower(substr($2, greatest($3, 1))), lower($1)) + greatest($3, 1) - 1 END$$;
CREATE FUNCTION isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS
  $$SELECT CASE WHEN $1 ~ '^\s*[-+]?(\d+\.?\d*|\.\d+)\s*$' THEN 1 ELSE 0 END$$;
CREATE FUNCTION datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS
  $$SELECT CASE $1 WHEN 'dow' THEN date_part('dow', $2)::int + 1 WHEN 'millisecond' THEN date_part('milliseconds', $2)::int % 1000 ELSE date_part($1, $2)::int END$$;
CREATE FUNCTION datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$SELECT (CASE $1
  WHEN 'year' THEN date_part('year', $3) - date_part('year', $2)
  WHEN 'quarter' THEN (date_part('year', $3) - date_part('year', $2)) * 4 + date_part('quarter', $3) - date_part('quarter', $2)
  WHEN 'month' THEN (date_part('year', $3) - date_part('year', $2)) * 12 + date_part('month', $3) - date_part('month', $2)
  WHEN 'week' THEN (date_trunc('week', $3 + interval '1 day')::date - date_trunc('week', $2 + interval '1 day')::date) / 7
  WHEN 'hour' THEN date_part('epoch', date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600
  WHEN 'minute' THEN date_part('epoch', date_trunc('minute', $3) - date_trunc('minute', $2)) / 60
  WHEN 'second' THEN date_part('epoch', date_trunc('second', $3) - date_trunc('second', $2))
  WHEN 'millisecond' THEN date_part('epoch', $3 - $2) * 1000
  ELSE $3::date - $2::date END)::int$$;
CREATE FUNCTION tsql_fmt(timestamp, integer) RETURNS text LANGUAGE sql IMMUTABLE AS $$SELECT to_char($1, CASE $2
  WHEN 1 THEN 'MM/DD/YY' WHEN 101 THEN 'MM/DD/YYYY' WHEN 2 THEN 'YY.MM.DD' WHEN 102 THEN 'YYYY.MM.DD'
  WHEN 3 THEN 'DD/MM/YY' WHEN 103 THEN 'DD/MM/YYYY' WHEN 4 THEN 'DD.MM.YY' WHEN 104 THEN 'DD.MM.YYYY'
  WHEN 5 THEN 'DD-MM-YY' WHEN 105 THEN 'DD-MM-YYYY' WHEN 8 THEN 'HH24:MI:SS' WHEN 108 THEN 'HH24:MI:SS'
  WHEN 10 THEN 'MM-DD-YY' WHEN 110 THEN 'MM-DD-YYYY' WHEN 11 THEN 'YY/MM/DD' WHEN 111 THEN 'YYYY/MM/DD'
  WHEN 12 THEN 'YYMMDD' WHEN 112 THEN 'YYYYMMDD' WHEN 14 THEN 'HH24:MI:SS:MS' WHEN 114 THEN 'HH24:MI:SS:MS'
  WHEN 21 THEN 'YYYY-MM-DD HH24:MI:SS.MS' WHEN 121 THEN 'YYYY-MM-DD HH24:MI:SS.MS' WHEN 23 THEN 'YYYY-MM-DD'
  WHEN 126 THEN 'YYYY-MM-DD""T""HH24:MI:SS.MS' ELSE 'YYYY-MM-DD HH24:MI:SS' END)$$;
CREATE FUNCTION tsql_fmt(text, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION tsql_fmt(numeric, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';
CREATE FUNCTION tsql_fmt(uuid, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';
");
            // SQL Server adds a string and a number by converting the string: '000041' + 1 is 42.
            foreach (var (l, r, t) in new[] { ("text", "integer", "integer"), ("integer", "text", "integer"), ("text", "numeric", "numeric"), ("numeric", "text", "numeric") })
                sb.Append($"CREATE FUNCTION tsql_add_{l}_{r}({l}, {r}) RETURNS {t} LANGUAGE sql IMMUTABLE AS 'SELECT $1::{t} + $2::{t}';\n")
                  .Append($"CREATE OPERATOR + (LEFTARG = {l}, RIGHTARG = {r}, FUNCTION = tsql_add_{l}_{r});\n");
            // SQL Server compares a string with a number or a uniqueidentifier by converting the string.
            var ops = new[] { ("=", "eq"), ("<>", "ne"), ("<", "lt"), (">", "gt"), ("<=", "le"), (">=", "ge") };
            foreach (var (l, r, t) in new[] { ("text", "numeric", "numeric"), ("numeric", "text", "numeric"), ("text", "uuid", "uuid"), ("uuid", "text", "uuid") })
                foreach (var (op, n) in ops)
                    sb.Append($"CREATE FUNCTION tsql_{n}_{l}_{r}({l}, {r}) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1::{t} {op} $2::{t}';\n")
                      .Append($"CREATE OPERATOR {op} (LEFTARG = {l}, RIGHTARG = {r}, FUNCTION = tsql_{n}_{l}_{r});\n");
            // A string compared with an integer is converted to the integer type, and an empty or blank string is 0.
            sb.Append("CREATE FUNCTION tsql_intval(text) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$SELECT CASE WHEN btrim($1) = '' THEN 0 ELSE $1::numeric END$$;\n");
            foreach (var it in new[] { "integer", "smallint", "bigint" })
                foreach (var (l, r) in new[] { ("text", it), (it, "text") })
                    foreach (var (op, n) in ops)
                        sb.Append($"CREATE FUNCTION tsql_{n}_{l}_{r}({l}, {r}) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT {(l == "text" ? "tsql_intval($1)" : "$1")} {op} {(r == "text" ? "tsql_intval($2)" : "$2")}';\n")
                          .Append($"CREATE OPERATOR {op} (LEFTARG = {l}, RIGHTARG = {r}, FUNCTION = tsql_{n}_{l}_{r});\n");
            return sb.ToString();
        }
    }
}
