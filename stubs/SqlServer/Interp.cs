// Part of the SQL Server stand-in (see Program.cs): runs T-SQL batches and stored procedures. Statements go to
// SQLite through Translate; DECLARE/SET/IF/WHILE/RETURN/EXEC and procedure calls are interpreted here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Runs parsed T-SQL by walking its statement tree. Control flow, variables and procedure calls
    /// are handled in the interpreter. Each query is rewritten by Translate and run on a SQLite
    /// connection, with variables bound as parameters, and its results and done counts go to an
    /// ISink. Store keeps one SQLite file per database under Program.DataDir, builds it from its
    /// script on first use, and adds temp views that mimic the system catalog. A Frame holds the
    /// variables of one batch or procedure call. Procedures are kept as source text in a __procs
    /// table and parsed when called.
    /// </summary>
    class Var { public string Type; public object Value; }

    class Frame
    {
        public Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        public bool InProc, Returned, Break, Continue;
        public int? Ret;
        public string Proc;
        public List<string> Temps = new List<string>();
    }

    class ProcDef
    {
        public string Name;
        public List<(string Name, string Type, List<Tok> Default, bool Output)> Params = new List<(string, string, List<Tok>, bool)>();
        public List<Stmt> Body;
    }

    class NullSink : ISink
    {
        public void Result(List<Col> cols, List<object[]> rows, bool browse) { }
        public void Done(bool inProc, ushort curCmd, long count, bool countValid) { }
        public void DbChanged(string from, string to) { }
    }

    static class Store
    {
        static readonly object gate = new object();

        public static string PathOf(string db) => Path.Combine(Program.DataDir, db.ToLowerInvariant() + ".db");

        /// <summary>True when the database exists or was just created from its script.</summary>
        public static bool Ensure(string db)
        {
            if (db.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || db.Contains("..")) return false;
            lock (gate)
            {
                string path = PathOf(db);
                if (File.Exists(path)) return true;
                Program.Scripts.TryGetValue(db, out string script);
                if (script == null && !db.Equals("master", StringComparison.OrdinalIgnoreCase)) return false;
                try
                {
                    using (var c = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
                    {
                        c.Open();
                        Run(c, "PRAGMA journal_mode=WAL; CREATE TABLE __procs (name TEXT PRIMARY KEY COLLATE NOCASE, src TEXT)");
                        Prepare(c);
                        if (script != null)
                        {
                            var it = new Interp(new NullSink());
                            it.Attach(db, c);
                            string[] files = Directory.Exists(script) ? Directory.GetFiles(script, "*.sql") : new[] { script };
                            Array.Sort(files, StringComparer.Ordinal);
                            foreach (string file in files)
                            {
                                int n = 0;
                                foreach (string batch in Lexer.Batches(File.ReadAllText(file)))
                                {
                                    n++;
                                    try { it.RunBatch(batch); }
                                    catch (SqlError e) { throw new Exception(file + ": batch " + n + ": " + e.Message); }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    foreach (string f in new[] { path, path + "-wal", path + "-shm" }) if (File.Exists(f)) File.Delete(f);
                    throw;
                }
                Console.WriteLine("created database " + db + (script != null ? " from " + script : ""));
                return true;
            }
        }

        /// <summary>CREATE DATABASE: a new, empty database (its tables come from the scripts the client then runs).</summary>
        public static void Create(string db)
        {
            lock (gate)
            {
                if (db.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || db.Contains("..")) throw new SqlError(1801, "Database '" + db + "' is not a valid name.");
                if (File.Exists(PathOf(db)) || Program.Scripts.ContainsKey(db) || db.Equals("master", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(1801, "Database '" + db + "' already exists. Choose a different database name.");
                using (var c = new SqliteConnection("Data Source=" + PathOf(db) + ";Pooling=False"))
                {
                    c.Open();
                    Run(c, "PRAGMA journal_mode=WAL; CREATE TABLE __procs (name TEXT PRIMARY KEY COLLATE NOCASE, src TEXT)");
                }
                Console.WriteLine("created database " + db);
            }
        }

        /// <summary>DROP DATABASE: its file goes (a database named at start-up would be made again from its script).</summary>
        public static void Drop(string db)
        {
            lock (gate)
            {
                string path = PathOf(db);
                if (db.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || db.Contains("..") || !File.Exists(path) || db.Equals("master", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(3701, "Cannot drop the database '" + db + "', because it does not exist or you do not have permission.");
                foreach (string f in new[] { path, path + "-wal", path + "-shm" }) if (File.Exists(f)) File.Delete(f);
                Console.WriteLine("dropped database " + db);
            }
        }

        static void Run(SqliteConnection c, string sql)
        {
            using (var cmd = c.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
        }

        public static SqliteConnection Open(string db)
        {
            var c = new SqliteConnection("Data Source=" + PathOf(db) + ";Pooling=False;Default Timeout=30");
            c.Open();
            Prepare(c);
            return c;
        }

        static void Prepare(SqliteConnection c)
        {
            Fn.Register(c);
            Run(c, "CREATE TEMP VIEW sysobjects AS SELECT rowid AS id, name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype, " +
                "CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND name <> '__procs' " +
                "UNION ALL SELECT 1000000 + rowid, name, 'P', 'P' FROM main.__procs");
            Run(c, "CREATE TEMP VIEW sys_objects AS SELECT id AS object_id, name, type FROM sysobjects");
            Run(c, "CREATE TEMP VIEW sys_tables AS SELECT id AS object_id, name FROM sysobjects WHERE type = 'U'");
            Run(c, "CREATE TEMP VIEW syscolumns AS SELECT o.rowid AS id, p.name AS name, p.cid + 1 AS colid FROM main.sqlite_master o, pragma_table_info(o.name) p WHERE o.type = 'table'");
            Run(c, "CREATE TEMP VIEW sys_indexes AS SELECT t.rowid AS object_id, substr(i.name, length(i.tbl_name) + 2) AS name FROM main.sqlite_master i " +
                "JOIN main.sqlite_master t ON t.type = 'table' AND t.name = i.tbl_name WHERE i.type = 'index' AND i.sql IS NOT NULL");
        }
    }

    class Interp : IDisposable
    {
        readonly ISink sink;
        SqliteConnection conn;
        bool ownConn;
        public string Db;
        public bool FmtOnly, Browse, NoCount;
        long rowcount;
        int tranCount;
        int depth;
        static readonly Dictionary<string, ProcDef> procCache = new Dictionary<string, ProcDef>();

        public Interp(ISink s) { sink = s; }

        public void Attach(string db, SqliteConnection c) { Db = db; conn = c; ownConn = false; }

        public void Use(string db)
        {
            if (!Store.Ensure(db)) throw new SqlError(4060, "Cannot open database \"" + db + "\" requested by the login. The login failed.");
            if (ownConn) conn.Dispose();
            conn = Store.Open(db);
            ownConn = true;
            Db = db;
        }

        public void BeginTran()
        {
            if (tranCount++ == 0) Exec("BEGIN");
        }

        public void Commit()
        {
            if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (--tranCount == 0) Exec("COMMIT");
        }

        public void Rollback()
        {
            if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            tranCount = 0;
            Exec("ROLLBACK");
        }

        public void ResetState()
        {
            if (tranCount > 0) Rollback();
            FmtOnly = Browse = NoCount = false;
            rowcount = 0;
            var temps = new List<string>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM sqlite_temp_master WHERE type = 'table'";
                using (var rd = cmd.ExecuteReader()) while (rd.Read()) temps.Add(rd.GetString(0));
            }
            foreach (string t in temps) Exec("DROP TABLE temp." + Translate.Q(t));
        }

        public void Dispose()
        {
            if (tranCount > 0) Rollback();
            if (ownConn) conn?.Dispose();
        }

        public void RunBatch(string text, Frame f = null)
        {
            var stmts = new Parser(Lexer.Lex(text), text).ParseAll();
            f = f ?? new Frame();
            foreach (Stmt s in stmts)
            {
                Exec(s, f);
                if (f.Returned) break;
            }
        }

        void Exec(Stmt s, Frame f)
        {
            switch (s)
            {
                case Block b:
                    foreach (Stmt x in b.Body)
                    {
                        Exec(x, f);
                        if (f.Returned || f.Break || f.Continue) break;
                    }
                    break;
                case If i:
                    if (Truth(i.Cond, f)) Exec(i.Then, f);
                    else if (i.Else != null) Exec(i.Else, f);
                    break;
                case While w:
                    for (int n = 0; !f.Returned && Truth(w.Cond, f); n++)
                    {
                        // The cap of ten million iterations ends a loop with error 50000, whereas
                        // SQL Server has no such limit and runs a loop until its condition fails
                        // or BREAK is reached.
                        if (n > 10000000) throw new SqlError(50000, "WHILE loop runs away.");
                        Exec(w.Body, f);
                        f.Continue = false;
                        if (f.Break) { f.Break = false; break; }
                    }
                    break;
                case TryCatch tc:
                    try { Exec(tc.Try, f); }
                    catch (SqlError e)
                    {
                        f.Vars["@__error_message"] = new Var { Value = e.Message };
                        f.Vars["@__error_number"] = new Var { Value = (long)e.Number };
                        f.Vars["@__error_severity"] = new Var { Value = (long)e.Class };
                        // The state and line kept for the CATCH block are always 1 here, whereas
                        // SQL Server reports the error's real state and the line it was raised on.
                        f.Vars["@__error_state"] = new Var { Value = 1L };
                        f.Vars["@__error_procedure"] = new Var { Value = e.Proc };
                        f.Vars["@__error_line"] = new Var { Value = 1L };
                        Exec(tc.Catch, f);
                    }
                    break;
                case Simple x:
                    try { ExecSimple(x, f); }
                    catch (SqliteException e) { throw Map(e, x); }
                    break;
            }
        }

        static SqlError Map(SqliteException e, Simple x)
        {
            SqlError last = SqlError.Last;
            SqlError.Last = null;
            if (last != null && e.Message.Contains(last.Message)) return last;
            string m = e.Message;
            int at = m.IndexOf(": '", StringComparison.Ordinal);
            if (at >= 0 && m.EndsWith("'.")) m = m.Substring(at + 3, m.Length - at - 5);
            m = m.TrimEnd('.').Trim();
            if (m.StartsWith("no such table: ")) return new SqlError(208, "Invalid object name '" + m.Substring(15).Replace("main.", "") + "'.");
            if (m.StartsWith("no such column: ")) return new SqlError(207, "Invalid column name '" + m.Substring(16) + "'.");
            if (m.StartsWith("UNIQUE constraint failed")) return new SqlError(2627, "Violation of UNIQUE KEY constraint: " + m + ".");
            if (m.StartsWith("NOT NULL constraint failed: ")) return new SqlError(515, "Cannot insert the value NULL into column '" + m.Substring(28) + "'.");
            return new SqlError(50000, m + " (in: " + (x.Source.Length > 200 ? x.Source.Substring(0, 200) + "..." : x.Source) + ")");
        }

        SqliteCommand Cmd(string sql, HashSet<string> vars, Frame f)
        {
            var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (string v in vars)
            {
                object val;
                if (v == "@__rowcount") val = rowcount;
                else if (v == "@__trancount") val = (long)tranCount;
                else if (v.StartsWith("@__error_")) val = f.Vars.TryGetValue(v, out Var ev) ? ev.Value : null;
                else if (f.Vars.TryGetValue(v, out Var var)) val = var.Value;
                else if (FmtOnly) val = null;
                else throw new SqlError(137, "Must declare the scalar variable \"" + v + "\".");
                cmd.Parameters.AddWithValue(v, val ?? DBNull.Value);
            }
            return cmd;
        }

        object Scalar(string sql, HashSet<string> vars, Frame f)
        {
            using (var cmd = Cmd(sql, vars, f))
            {
                object r = cmd.ExecuteScalar();
                return r is DBNull ? null : r;
            }
        }

        object Eval(List<Tok> expr, Frame f)
        {
            if (expr.Count == 0) throw new SqlError(102, "Incorrect syntax: an expression is missing.");
            var vars = new HashSet<string>();
            string sql = "SELECT " + Translate.Sql(expr, vars);
            try { return Scalar(sql, vars, f); }
            catch (SqliteException e) { throw Map(e, new Simple { Source = Translate.Text(expr) }); }
        }

        bool Truth(List<Tok> cond, Frame f)
        {
            var vars = new HashSet<string>();
            string sql = "SELECT CASE WHEN " + Translate.Sql(cond, vars) + " THEN 1 ELSE 0 END";
            try { return Convert.ToInt64(Scalar(sql, vars, f)) == 1; }
            catch (SqliteException e) { throw Map(e, new Simple { Source = Translate.Text(cond) }); }
        }

        void ExecSimple(Simple s, Frame f)
        {
            List<Tok> k = s.Toks;
            switch (k[0].S.ToUpperInvariant())
            {
                case "SELECT": Select(k, f); break;
                case "INSERT": case "UPDATE": case "DELETE": Dml(k, f); break;
                case "TRUNCATE":
                    var del = new List<Tok> { new Tok(T.Word, "DELETE"), new Tok(T.Word, "FROM") };
                    del.AddRange(k.Skip(2));
                    Dml(del, f);
                    break;
                case "DECLARE": Declare(k, f); break;
                case "SET": Set(k, f); break;
                case "RETURN":
                    if (k.Count > 1) f.Ret = Convert.ToInt32(Eval(k.GetRange(1, k.Count - 1), f));
                    f.Returned = true;
                    break;
                case "EXEC": case "EXECUTE": ExecStmt(k, f); break;
                case "CREATE": case "ALTER": case "DROP": Ddl(s, f); break;
                case "USE":
                    string old = Db;
                    // USE of a database that neither exists nor has a script fails inside Use with
                    // error 4060, where SQL Server answers USE with error 911. A database that has
                    // a script is created on the spot instead.
                    Use(k[1].S);
                    sink.DbChanged(old, Db);
                    break;
                case "BREAK": f.Break = true; break;
                case "CONTINUE": f.Continue = true; break;
                case "BEGIN": BeginTran(); break;
                case "COMMIT": Commit(); break;
                // Any transaction or savepoint name after ROLLBACK is ignored, and the whole
                // transaction is always undone. SQL Server rolls back only to the savepoint when
                // one is named, and SAVE TRANSACTION has no case in this switch.
                case "ROLLBACK": Rollback(); break;
                // PRINT neither evaluates its expression nor sends the text to the client, while
                // SQL Server returns it as an informational message.
                case "PRINT": break;
                // Only the message and severity arguments are used. The state and any substitution
                // arguments are never evaluated, so %d or %s stay in the text as written. A
                // severity of 10 or below drops the message instead of sending it as SQL Server
                // does. A numeric first argument becomes the message text under number 50000
                // rather than being looked up as a message id.
                case "RAISERROR":
                    var a = Translate.SplitCommas(k[1].K == T.LP ? k.GetRange(2, Translate.MatchRight(k, 1) - 2) : k.GetRange(1, k.Count - 1));
                    var err = new SqlError(50000, Convert.ToString(Eval(a[0], f)));
                    if (a.Count > 1) err.Class = (byte)Math.Min(25, Convert.ToInt32(Eval(a[1], f)));
                    if (err.Class > 10) throw err;
                    break;
                default: throw new SqlError(156, "Incorrect syntax near '" + k[0].S + "'.");
            }
        }

        static bool ClauseEnd(Tok t) => t.Is("FROM") || t.Is("WHERE") || t.Is("GROUP") || t.Is("ORDER") || t.Is("HAVING") || t.Is("UNION") || t.Is("INTO");

        void Select(List<Tok> k, Frame f)
        {
            int st = 1;
            if (st < k.Count && (k[st].Is("DISTINCT") || k[st].Is("ALL"))) st++;
            if (st < k.Count && k[st].Is("TOP"))
            {
                st = k[st + 1].K == T.LP ? Translate.MatchRight(k, st + 1) + 1 : st + 2;
                if (st < k.Count && k[st].Is("PERCENT")) st++;
            }
            if (k.Count > st + 1 && k[st].K == T.Var && k[st + 1].IsOp("="))
            {
                // SELECT @a = expr, @b = expr FROM ...: the last row's values go to the variables
                int d = 0, end = k.Count;
                for (int i = st; i < k.Count; i++)
                {
                    if (k[i].K == T.LP) d++; else if (k[i].K == T.RP) d--;
                    else if (d == 0 && ClauseEnd(k[i])) { end = i; break; }
                }
                var names = new List<string>();
                var fold = new List<bool>();
                var q = k.GetRange(0, st);
                foreach (var item in Translate.SplitCommas(k.GetRange(st, end - st)))
                {
                    if (item.Count < 3 || item[0].K != T.Var || !item[1].IsOp("=")) throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
                    names.Add(item[0].S);
                    if (q.Count > st) q.Add(new Tok(T.Comma, ","));
                    // @v = @v + expr over several rows adds up row by row (the list-building idiom)
                    bool f2 = item.Count > 4 && item[2].K == T.Var && item[2].S.Equals(item[0].S, StringComparison.OrdinalIgnoreCase) && item[3].IsOp("+");
                    fold.Add(f2);
                    q.AddRange(item.Skip(f2 ? 4 : 2));
                }
                q.AddRange(k.Skip(end));
                var vars = new HashSet<string>();
                // Only the @v = @v + expr form folds across rows. Any other reference to a
                // variable in the list, such as @v = COALESCE(@v + ',', '') + name, is bound once
                // with its value from before the statement. In SQL Server, each row sees what the
                // previous row assigned.
                string sql = Translate.Sql(q, vars);
                long n = 0;
                using (var cmd = Cmd(sql, vars, f))
                using (var rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        n++;
                        for (int i = 0; i < names.Count; i++)
                        {
                            object val = rd.IsDBNull(i) ? null : rd.GetValue(i);
                            Assign(f, names[i], fold[i] ? Fn.Add(f.Vars[names[i]].Value, val) : val);
                        }
                    }
                }
                rowcount = n;
                return;
            }
            var v2 = new HashSet<string>();
            string text = Translate.Sql(k, v2);
            var cols = new List<Col>();
            var rows = new List<object[]>();
            using (var cmd = Cmd(text, v2, f))
            using (var rd = cmd.ExecuteReader())
            {
                var schema = rd.GetSchemaTable();
                int n = rd.FieldCount;
                while (rd.Read())
                {
                    var row = new object[n];
                    for (int i = 0; i < n; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                    rows.Add(row);
                }
                for (int i = 0; i < n; i++)
                {
                    var r = schema.Rows[i];
                    var c = new Col { Name = rd.GetName(i) };
                    string baseCol = r["BaseColumnName"] as string, baseTable = r["BaseTableName"] as string;
                    string decl = string.IsNullOrEmpty(baseTable) || string.IsNullOrEmpty(baseCol) ? null : DeclType(baseTable, baseCol);
                    if (!string.IsNullOrEmpty(baseCol) && !string.IsNullOrEmpty(baseTable))
                    {
                        c.BaseColumn = baseCol; c.BaseTable = baseTable;
                        c.Key = r["IsKey"] is bool key && key;
                        c.Identity = r["IsAutoIncrement"] is bool ai && ai;
                        c.Updatable = !c.Identity;
                        if (!Fn.KindOf(decl, out c.Kind, out c.Len)) Infer(c, rows, i);
                        if (c.Kind == Kind.Decimal) c.Scale = c.Len;
                    }
                    else
                    {
                        if (c.Name.Length == 0 || c.Name.IndexOfAny("( +*-/'|,@".ToCharArray()) >= 0 || char.IsDigit(c.Name[0])) c.Name = "";
                        Infer(c, rows, i);
                    }
                    cols.Add(c);
                }
            }
            rowcount = rows.Count;
            sink.Result(cols, FmtOnly ? null : rows, Browse);
            sink.Done(f.InProc, 0xC1, FmtOnly ? 0 : rows.Count, !NoCount);
        }

        readonly Dictionary<string, Dictionary<string, string>> declTypes = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The column's type as its CREATE TABLE wrote it, lengths included.</summary>
        string DeclType(string table, string column)
        {
            if (!declTypes.TryGetValue(table, out var cols))
            {
                cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT name, type FROM pragma_table_info(@t)";
                    cmd.Parameters.AddWithValue("@t", table);
                    using (var rd = cmd.ExecuteReader()) while (rd.Read()) cols[rd.GetString(0)] = rd.GetString(1);
                }
                declTypes[table] = cols;
            }
            cols.TryGetValue(column, out string decl);
            return decl;
        }

        static void Infer(Col c, List<object[]> rows, int i)
        {
            bool str = false, dbl = false, lng = false, big = false, blob = false;
            int len = 1;
            foreach (object[] r in rows)
            {
                switch (r[i])
                {
                    case string s: str = true; len = Math.Max(len, s.Length); break;
                    case double _: dbl = true; break;
                    case long l: lng = true; if (l > int.MaxValue || l < int.MinValue) big = true; break;
                    case byte[] _: blob = true; break;
                }
            }
            if (blob && !str) c.Kind = Kind.VarBinMax;
            else if (str || (!dbl && !lng)) { c.Kind = len > 4000 ? Kind.NVarMax : Kind.NVar; c.Len = 4000; }
            else if (dbl) c.Kind = Kind.Float;
            else c.Kind = big ? Kind.Int8 : Kind.Int4;
        }

        void Assign(Frame f, string name, object value)
        {
            if (!f.Vars.TryGetValue(name, out Var v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
            v.Value = Fn.Coerce(v.Type, value, 1);
        }

        void Dml(List<Tok> k, Frame f)
        {
            var t = new List<Tok>(k);
            ushort cmdCode = 0xC3;
            if (t[0].Is("INSERT")) { if (!t[1].Is("INTO")) t.Insert(1, new Tok(T.Word, "INTO")); }
            else if (t[0].Is("DELETE")) { cmdCode = 0xC4; if (!t[1].Is("FROM")) t.Insert(1, new Tok(T.Word, "FROM")); }
            else cmdCode = 0xC5;
            if (FmtOnly) return;
            var vars = new HashSet<string>();
            string sql = Translate.Sql(t, vars);
            int n;
            using (var cmd = Cmd(sql, vars, f)) n = cmd.ExecuteNonQuery();
            rowcount = n;
            sink.Done(f.InProc, cmdCode, n, !NoCount);
        }

        void Declare(List<Tok> k, Frame f)
        {
            foreach (var d in Translate.SplitCommas(k.GetRange(1, k.Count - 1)))
            {
                if (d.Count < 2 || d[0].K != T.Var) throw new SqlError(102, "Incorrect syntax near 'DECLARE'.");
                int i = 1;
                if (d[i].Is("AS")) i++;
                // Table variables and cursors are refused with error 50000, whereas SQL Server
                // supports both.
                if (d[i].Is("TABLE") || d[i].Is("CURSOR")) throw new SqlError(50000, "DECLARE " + d[i].S + " is not supported by this server.");
                int e = i + 1;
                if (e < d.Count && d[e].K == T.LP) e = Translate.MatchRight(d, e) + 1;
                string type = Translate.Text(d.GetRange(i, e - i)).Replace(" ", "");
                var v = new Var { Type = type };
                f.Vars[d[0].S] = v;
                if (e < d.Count && d[e].IsOp("=")) v.Value = Fn.Coerce(type, Eval(d.GetRange(e + 1, d.Count - e - 1), f), 1);
            }
        }

        void Set(List<Tok> k, Frame f)
        {
            if (k[1].K == T.Var)
            {
                if (k.Count < 4 || k[2].K != T.Op) throw new SqlError(102, "Incorrect syntax near '" + k[1].S + "'.");
                var expr = k.GetRange(3, k.Count - 3);
                if (k[2].S == "+=" || k[2].S == "-=")
                {
                    var e2 = new List<Tok> { k[1], new Tok(T.Op, k[2].S.Substring(0, 1)), new Tok(T.LP, "(") };
                    e2.AddRange(expr); e2.Add(new Tok(T.RP, ")"));
                    expr = e2;
                }
                Assign(f, k[1].S, Eval(expr, f));
                return;
            }
            string opt = k[1].S.ToUpperInvariant();
            bool on = k.Count > 2 && k[k.Count - 1].Is("ON");
            if (opt == "FMTONLY") FmtOnly = on;
            else if (opt == "NOCOUNT") NoCount = on;
            else if (opt == "NO_BROWSETABLE") Browse = on;
            // IDENTITY_INSERT (SQLite takes explicit keys anyway), ANSI options, DATEFORMAT ...: nothing to do
        }

        void ExecStmt(List<Tok> k, Frame f)
        {
            int i = 1;
            if (k.Count > 1 && k[1].K == T.LP)
            {
                int rp = Translate.MatchRight(k, 1);
                string text = Convert.ToString(Eval(k.GetRange(2, rp - 2), f));
                Nested(() => RunBatch(text, new Frame { InProc = f.InProc }));
                return;
            }
            string retVar = null;
            if (k.Count > 3 && k[1].K == T.Var && k[2].IsOp("=")) { retVar = k[1].S; i = 3; }
            string name = k[i].S;
            i++;
            // Schema and database prefixes are dropped, so a qualified name resolves to the
            // procedure of that bare name in the current database file. SQL Server, by contrast,
            // looks the name up in the schema and database given.
            while (i + 1 < k.Count && k[i].K == T.Dot) { name = k[i + 1].S; i += 2; }
            var args = new List<Arg>();
            var outVars = new List<string>();
            if (i < k.Count)
            {
                foreach (var a in Translate.SplitCommas(k.GetRange(i, k.Count - i)))
                {
                    var arg = new Arg { Name = "" };
                    var e = a;
                    if (e.Count > 2 && e[0].K == T.Var && e[1].IsOp("=")) { arg.Name = e[0].S; e = e.GetRange(2, e.Count - 2); }
                    if (e.Count > 1 && (e[e.Count - 1].Is("OUTPUT") || e[e.Count - 1].Is("OUT"))) { arg.Output = true; e = e.GetRange(0, e.Count - 1); }
                    outVars.Add(arg.Output && e.Count == 1 && e[0].K == T.Var ? e[0].S : null);
                    arg.Value = e.Count == 1 && e[0].Is("DEFAULT") ? null : Eval(e, f);
                    args.Add(arg);
                }
            }
            int ret = 0;
            Nested(() => ret = Call(name, args, true));
            for (int j = 0; j < args.Count; j++) if (outVars[j] != null) Assign(f, outVars[j], args[j].Value);
            if (retVar != null) Assign(f, retVar, (long)ret);
        }

        void Nested(Action a)
        {
            if (++depth > 32) { depth = 0; throw new SqlError(217, "Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32)."); }
            try { a(); } finally { depth--; }
        }

        /// <summary>Runs a stored procedure (or sp_executesql) with the given arguments; output values are written back into them.</summary>
        public int Call(string name, List<Arg> args, bool inner = false)
        {
            // SET options made inside a procedure or sp_executesql end with it, as in SQL Server
            bool fmtOnly = FmtOnly, browse = Browse, noCount = NoCount;
            try { return CallScoped(name, args, inner); }
            finally { FmtOnly = fmtOnly; Browse = browse; NoCount = noCount; }
        }

        int CallScoped(string name, List<Arg> args, bool inner)
        {
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                if (args.Count == 0 || !(args[0].Value is string stmt)) throw new SqlError(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
                var f = new Frame { InProc = inner };
                var decls = new List<(string, string, bool)>();
                if (args.Count > 1 && args[1].Value is string decl && decl.Trim().Length > 0)
                {
                    foreach (var d in Translate.SplitCommas(Lexer.Lex(decl)))
                    {
                        bool output = d[d.Count - 1].Is("OUTPUT") || d[d.Count - 1].Is("OUT");
                        int te = output ? d.Count - 1 : d.Count;
                        string type = Translate.Text(d.GetRange(1, te - 1)).Replace(" ", "");
                        decls.Add((d[0].S, type, output));
                        f.Vars[d[0].S] = new Var { Type = type };
                    }
                }
                for (int i = 2; i < args.Count; i++)
                {
                    string pn = args[i].Name.Length > 0 ? args[i].Name : (i - 2 < decls.Count ? decls[i - 2].Item1 : "");
                    if (!f.Vars.TryGetValue(pn, out Var v)) throw new SqlError(8145, pn + " is not a parameter for procedure sp_executesql.");
                    v.Value = Fn.Coerce(v.Type, args[i].Value, 1);
                }
                RunBatch(stmt, f);
                for (int i = 2; i < args.Count; i++)
                    if (args[i].Output)
                    {
                        string pn = args[i].Name.Length > 0 ? args[i].Name : decls[i - 2].Item1;
                        args[i].Value = f.Vars[pn].Value;
                    }
                return 0;
            }
            ProcDef p = GetProc(name);
            var pf = new Frame { InProc = true, Proc = p.Name };
            foreach (var prm in p.Params) pf.Vars[prm.Name] = new Var { Type = prm.Type };
            var given = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var bound = new string[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                string pn;
                if (args[i].Name.Length == 0)
                {
                    if (i >= p.Params.Count) throw new SqlError(8144, "Procedure or function " + p.Name + " has too many arguments specified.");
                    pn = p.Params[i].Name;
                }
                else
                {
                    pn = args[i].Name.Trim();
                    if (!pn.StartsWith("@")) pn = "@" + pn;
                    if (!pf.Vars.ContainsKey(pn)) throw new SqlError(8145, pn + " is not a parameter for procedure " + p.Name + ".") { Proc = p.Name };
                }
                bound[i] = pn;
                given.Add(pn);
                pf.Vars[pn].Value = Fn.Coerce(pf.Vars[pn].Type, args[i].Value, 1);
            }
            foreach (var prm in p.Params)
            {
                if (given.Contains(prm.Name)) continue;
                if (prm.Default == null) throw new SqlError(201, "Procedure or function '" + p.Name + "' expects parameter '" + prm.Name + "', which was not supplied.") { Proc = p.Name };
                pf.Vars[prm.Name].Value = Fn.Coerce(prm.Type, Eval(prm.Default, pf), 1);
            }
            try
            {
                foreach (Stmt s in p.Body)
                {
                    Exec(s, pf);
                    if (pf.Returned) break;
                }
            }
            catch (SqlError e) { if (e.Proc == null) e.Proc = p.Name; throw; }
            finally
            {
                // a #table made in a procedure ends with it
                foreach (string t in pf.Temps) Exec("DROP TABLE IF EXISTS temp." + Translate.Q(t));
            }
            for (int i = 0; i < args.Count; i++) if (args[i].Output) args[i].Value = pf.Vars[bound[i]].Value;
            return pf.Ret ?? 0;
        }

        ProcDef GetProc(string name)
        {
            string src;
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT src FROM __procs WHERE name = @n";
                cmd.Parameters.AddWithValue("@n", name);
                src = cmd.ExecuteScalar() as string;
            }
            if (src == null) throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            lock (procCache)
            {
                if (procCache.TryGetValue(src, out ProcDef cached)) return cached;
            }
            var d = ParseProc(src);
            lock (procCache) procCache[src] = d;
            return d;
        }

        static ProcDef ParseProc(string src)
        {
            var t = Lexer.Lex(src);
            var d = new ProcDef();
            int i = 2;
            while (i + 1 < t.Count && t[i + 1].K == T.Dot) i += 2;
            d.Name = t[i++].S;
            if (i < t.Count && t[i].K == T.Num) i++; // ;1 numbering is not kept
            bool paren = i < t.Count && t[i].K == T.LP;
            if (paren) i++;
            while (i < t.Count && t[i].K == T.Var)
            {
                string pn = t[i++].S;
                if (t[i].Is("AS")) i++;
                int ts = i++;
                if (i < t.Count && t[i].K == T.LP) i = Translate.MatchRight(t, i) + 1;
                string type = Translate.Text(t.GetRange(ts, i - ts)).Replace(" ", "");
                List<Tok> def = null;
                bool output = false;
                if (i < t.Count && t[i].IsOp("="))
                {
                    int ds = ++i;
                    while (i < t.Count && !(t[i].K == T.Comma || t[i].Is("OUTPUT") || t[i].Is("OUT") || t[i].Is("AS") || t[i].Is("READONLY") || t[i].K == T.RP || t[i].Is("WITH"))) i++;
                    def = t.GetRange(ds, i - ds);
                }
                while (i < t.Count && (t[i].Is("OUTPUT") || t[i].Is("OUT") || t[i].Is("READONLY"))) { if (!t[i].Is("READONLY")) output = true; i++; }
                d.Params.Add((pn, type, def, output));
                if (i < t.Count && t[i].K == T.Comma) i++;
            }
            if (paren && i < t.Count && t[i].K == T.RP) i++;
            // WITH options such as RECOMPILE or EXECUTE AS are skipped and have no effect, unlike
            // in SQL Server.
            if (i < t.Count && t[i].Is("WITH")) { i++; while (i < t.Count && !t[i].Is("AS")) i++; }
            if (i >= t.Count || !t[i].Is("AS")) throw new SqlError(102, "Incorrect syntax in CREATE PROCEDURE " + d.Name + ": AS expected.");
            i++;
            d.Body = new Parser(t.GetRange(i, t.Count - i), src).ParseAll();
            return d;
        }

        void Exec(string sql)
        {
            using (var cmd = conn.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
        }

        static string ObjName(List<Tok> k, ref int i)
        {
            string n = k[i++].S;
            while (i + 1 < k.Count && k[i].K == T.Dot) { n = k[i + 1].S; i += 2; }
            return n;
        }

        void Ddl(Simple s, Frame f)
        {
            List<Tok> k = s.Toks;
            string verb = k[0].S.ToUpperInvariant(), what = k[1].S.ToUpperInvariant();
            int i = 2;
            if (FmtOnly) return;
            declTypes.Clear();
            if (what == "DATABASE" && verb != "ALTER")
            {
                if (verb == "CREATE") Store.Create(k[2].S);
                else Store.Drop(k[2].S);
                return;
            }
            if (what == "PROC" || what == "PROCEDURE")
            {
                if (verb == "DROP")
                {
                    if (k[i].Is("IF")) i += 2;
                    foreach (var n in Translate.SplitCommas(k.GetRange(i, k.Count - i)))
                    {
                        int j = 0;
                        string name = ObjName(n, ref j);
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "DELETE FROM __procs WHERE name = @n";
                            cmd.Parameters.AddWithValue("@n", name);
                            if (cmd.ExecuteNonQuery() == 0 && !k[2].Is("IF")) throw new SqlError(3701, "Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission.");
                        }
                    }
                    return;
                }
                var def = ParseProc(s.Source);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT count(*) FROM sysobjects WHERE name = @n";
                    cmd.Parameters.AddWithValue("@n", def.Name);
                    bool exists = Convert.ToInt64(cmd.ExecuteScalar()) > 0;
                    if (exists && verb == "CREATE") throw new SqlError(2714, "There is already an object named '" + def.Name + "' in the database.");
                    if (!exists && verb == "ALTER") throw new SqlError(208, "Invalid object name '" + def.Name + "'.");
                    cmd.CommandText = "INSERT OR REPLACE INTO __procs (name, src) VALUES (@n, @s)";
                    cmd.Parameters.AddWithValue("@s", "CREATE" + s.Source.Substring(k[0].S.Length));
                    cmd.ExecuteNonQuery();
                }
                return;
            }
            if (what == "TABLE" && verb == "CREATE")
            {
                string name = ObjName(k, ref i);
                Exec(Translate.CreateTable(name, k.GetRange(i + 1, Translate.MatchRight(k, i) - i - 1)));
                if (name.StartsWith("#") && f.InProc) f.Temps.Add(name);
                return;
            }
            if (what == "VIEW" && verb != "DROP")
            {
                string name = ObjName(k, ref i);
                int asAt = k.FindIndex(i, x => x.Is("AS"));
                string cols = "";
                if (k[i].K == T.LP) cols = " (" + string.Join(", ", Translate.SplitCommas(k.GetRange(i + 1, Translate.MatchRight(k, i) - i - 1)).Select(c => Translate.Q(c[0].S))) + ")";
                if (verb == "ALTER") Exec("DROP VIEW IF EXISTS " + Translate.Q(name));
                var vars = new HashSet<string>();
                Exec("CREATE VIEW " + Translate.Q(name) + cols + " AS " + Translate.Sql(k.GetRange(asAt + 1, k.Count - asAt - 1), vars));
                return;
            }
            if ((what == "TABLE" || what == "VIEW") && verb == "DROP")
            {
                bool ifExists = k[i].Is("IF");
                if (ifExists) i += 2;
                foreach (var n in Translate.SplitCommas(k.GetRange(i, k.Count - i)))
                {
                    int j = 0;
                    string name = ObjName(n, ref j);
                    Exec("DROP " + what + (ifExists ? " IF EXISTS " : " ") + Translate.Q(name));
                }
                return;
            }
            if (what == "TABLE" && verb == "ALTER")
            {
                string name = ObjName(k, ref i);
                if (k[i].Is("ADD"))
                {
                    foreach (var c in Translate.SplitCommas(k.GetRange(i + 1, k.Count - i - 1)))
                    {
                        string ident = null;
                        Exec("ALTER TABLE " + Translate.Q(name) + " ADD COLUMN " + Translate.Column(c, ref ident));
                    }
                    return;
                }
                if (k[i].Is("DROP") && k[i + 1].Is("COLUMN")) { Exec("ALTER TABLE " + Translate.Q(name) + " DROP COLUMN " + Translate.Q(k[i + 2].S)); return; }
                throw new SqlError(50000, "ALTER TABLE form not supported by this server.");
            }
            // CREATE [UNIQUE] [NON]CLUSTERED INDEX name ON table (cols); DROP INDEX table.name | name ON table
            int idx = k.FindIndex(x => x.Is("INDEX"));
            if (idx > 0)
            {
                if (verb == "DROP")
                {
                    int j = idx + 1;
                    string a = k[j].S, b = j + 2 < k.Count && k[j + 1].K == T.Dot ? k[j + 2].S : (j + 2 < k.Count && k[j + 1].Is("ON") ? k[j + 2].S : null);
                    string table = k[j + 1].K == T.Dot ? a : b, name = k[j + 1].K == T.Dot ? b : a;
                    Exec("DROP INDEX IF EXISTS " + Translate.Q(table + "_" + name));
                    return;
                }
                string iname = k[idx + 1].S;
                int on = idx + 2;
                int j2 = on + 1;
                string tname = ObjName(k, ref j2);
                int rp = Translate.MatchRight(k, j2);
                var vars = new HashSet<string>();
                Exec("CREATE " + (k.Take(idx).Any(x => x.Is("UNIQUE")) ? "UNIQUE " : "") + "INDEX " + Translate.Q(tname + "_" + iname) + " ON " + Translate.Q(tname) + " (" + Translate.Sql(k.GetRange(j2 + 1, rp - j2 - 1), vars) + ")");
                return;
            }
            throw new SqlError(50000, verb + " " + what + " is not supported by this server.");
        }
    }
}
