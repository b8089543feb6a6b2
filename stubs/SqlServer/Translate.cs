// Part of the SQL Server stand-in (see Program.cs): rewrites one T-SQL statement or expression into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    static class Translate
    {
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "THEN", "ELSE", "WHEN", "AS", "ON", "SET", "BY", "IN", "IS", "LIKE",
            "BETWEEN", "RETURN", "IF", "TOP", "DISTINCT", "VALUES", "CASE", "HAVING", "GROUP", "ORDER", "UNION", "ALL", "EXISTS",
            "INTO", "JOIN", "LEFT", "RIGHT", "INNER", "OUTER", "CROSS", "ASC", "DESC", "LIMIT", "PRINT", "EXEC", "EXECUTE",
            "WHILE", "DECLARE", "UPDATE", "DELETE", "INSERT", "ESCAPE", "OVER", "PARTITION", "WITH" };

        // words SQLite reads as operators or keywords where T-SQL has plain names (a column NotNull)
        static readonly HashSet<string> SqliteOnly = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "notnull", "isnull", "glob", "regexp", "match", "raise", "indexed", "returning" };

        public static bool Kw(Tok t) => t.K == T.Word && Keywords.Contains(t.S);

        static Tok W(string s) => new Tok(T.Word, s);

        public static int MatchRight(List<Tok> t, int lp)
        {
            int d = 0;
            for (int i = lp; i < t.Count; i++)
            {
                if (t[i].K == T.LP) d++;
                else if (t[i].K == T.RP && --d == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: missing ')'.");
        }

        static int MatchLeft(List<Tok> t, int rp)
        {
            int d = 0;
            for (int i = rp; i >= 0; i--)
            {
                if (t[i].K == T.RP) d++;
                else if (t[i].K == T.LP && --d == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: missing '('.");
        }

        static int MatchEnd(List<Tok> t, int cs)
        {
            int d = 0;
            for (int i = cs; i < t.Count; i++)
            {
                if (t[i].Is("CASE")) d++;
                else if (t[i].Is("END") && --d == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: CASE without END.");
        }

        static int MatchCase(List<Tok> t, int end)
        {
            int d = 0;
            for (int i = end; i >= 0; i--)
            {
                if (t[i].Is("END")) d++;
                else if (t[i].Is("CASE") && --d == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax near 'END'.");
        }

        /// <summary>Splits at commas outside parentheses.</summary>
        public static List<List<Tok>> SplitCommas(List<Tok> t)
        {
            var r = new List<List<Tok>>();
            var cur = new List<Tok>();
            int d = 0;
            foreach (Tok k in t)
            {
                if (k.K == T.LP) d++;
                if (k.K == T.RP) d--;
                if (k.K == T.Comma && d == 0) { r.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(k);
            }
            if (cur.Count > 0 || r.Count > 0) r.Add(cur);
            return r;
        }

        public static string Text(List<Tok> t) => string.Join(" ", t.Select(k => k.K == T.Str ? "'" + k.S.Replace("'", "''") + "'" : k.S));

        /// <summary>T-SQL tokens to SQLite text; the variables it uses are added to vars.</summary>
        public static string Sql(List<Tok> src, HashSet<string> vars)
        {
            var t = new List<Tok>(src);
            Cleanup(t);
            Tops(t);
            Functions(t);
            Plus(t);
            var sb = new StringBuilder();
            foreach (Tok k in t)
            {
                if (sb.Length > 0) sb.Append(' ');
                switch (k.K)
                {
                    case T.Name: sb.Append('"').Append(k.S.Replace("\"", "\"\"")).Append('"'); break;
                    case T.Str: sb.Append('\'').Append(k.S.Replace("'", "''")).Append('\''); break;
                    case T.Var:
                        string v = k.S.ToLowerInvariant();
                        vars.Add(v);
                        sb.Append(v);
                        break;
                    case T.Op: sb.Append(k.S == "!<" ? ">=" : k.S == "!>" ? "<=" : k.S); break;
                    case T.Word when SqliteOnly.Contains(k.S) || k.S.StartsWith("#"): sb.Append('"').Append(k.S).Append('"'); break;
                    default: sb.Append(k.S); break;
                }
            }
            return sb.ToString();
        }

        static void Cleanup(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                // dbo.name, [dbo].[name]
                if ((k.K == T.Word || k.K == T.Name) && k.S.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].K == T.Dot)
                { t.RemoveRange(i, 2); i--; continue; }
                if ((k.K == T.Word) && k.S.Equals("sys", StringComparison.OrdinalIgnoreCase) && i + 2 < t.Count && t[i + 1].K == T.Dot
                    && (t[i + 2].Is("objects") || t[i + 2].Is("tables") || t[i + 2].Is("indexes")))
                { string view = "sys_" + t[i + 2].S.ToLowerInvariant(); t.RemoveRange(i, 3); t.Insert(i, W(view)); continue; }
                // table hints: WITH (NOLOCK), (NOLOCK)
                if (k.K == T.LP && i + 2 < t.Count && t[i + 1].K == T.Word && (t[i + 1].Is("NOLOCK") || t[i + 1].Is("READPAST") || t[i + 1].Is("ROWLOCK") || t[i + 1].Is("UPDLOCK")) && t[i + 2].K == T.RP)
                {
                    // Table hints such as NOLOCK or UPDLOCK are removed, with or without a WITH
                    // before them, so they have no effect here; SQL Server changes its locking for
                    // the table by them.
                    int from = i > 0 && t[i - 1].Is("WITH") ? i - 1 : i;
                    t.RemoveRange(from, i + 3 - from);
                    i = from - 1;
                    continue;
                }
                // @@SPID always becomes 51 and @@VERSION a fixed string, and any global not named
                // here becomes 0; SQL Server gives each its real value for the session and server.
                if (k.K == T.Global)
                {
                    string g = k.S.ToUpperInvariant();
                    t.RemoveAt(i);
                    if (g == "@@IDENTITY") t.InsertRange(i, new[] { W("last_insert_rowid"), new Tok(T.LP, "("), new Tok(T.RP, ")") });
                    else if (g == "@@ROWCOUNT") t.Insert(i, new Tok(T.Var, "@__rowcount"));
                    else if (g == "@@VERSION") t.Insert(i, new Tok(T.Str, "Microsoft SQL Server stand-in (SQLite)"));
                    else if (g == "@@SPID") t.Insert(i, new Tok(T.Num, "51"));
                    else if (g == "@@TRANCOUNT") t.Insert(i, new Tok(T.Var, "@__trancount"));
                    else t.Insert(i, new Tok(T.Num, "0"));
                }
            }
        }

        /// <summary>TOP n moves to a LIMIT at the end of its SELECT.</summary>
        static void Tops(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("SELECT")) continue;
                int j = i + 1;
                if (j < t.Count && (t[j].Is("DISTINCT") || t[j].Is("ALL"))) j++;
                if (j >= t.Count || !t[j].Is("TOP")) continue;
                int cEnd = t[j + 1].K == T.LP ? MatchRight(t, j + 1) : j + 1;
                var count = t.GetRange(j + 1, cEnd - j);
                int remove = cEnd - j + 1;
                bool percent = cEnd + 1 < t.Count && t[cEnd + 1].Is("PERCENT");
                // WITH TIES is dropped, so rows that tie with the last one are not added as SQL
                // Server adds them, and TOP n PERCENT gets no LIMIT at all (the continue below),
                // so every row comes back where SQL Server returns that share of them.
                if (percent) remove++;
                if (cEnd + 1 + (percent ? 1 : 0) < t.Count && t[cEnd + 1 + (percent ? 1 : 0)].Is("WITH")) remove += 2; // WITH TIES
                t.RemoveRange(j, remove);
                if (percent) continue;
                int d = 0, end = t.Count;
                for (int k = j; k < t.Count; k++)
                {
                    if (t[k].K == T.LP) d++;
                    else if (t[k].K == T.RP) { if (d == 0) { end = k; break; } d--; }
                    else if (d == 0 && (t[k].Is("UNION") || t[k].Is("EXCEPT") || t[k].Is("INTERSECT") || t[k].K == T.Semi)) { end = k; break; }
                }
                var lim = new List<Tok> { W("LIMIT") };
                lim.AddRange(count);
                // a member of UNION/EXCEPT/INTERSECT takes its LIMIT inside a subquery of its own
                bool member = (end < t.Count && t[end].K == T.Word) || (i > 0 && (t[i - 1].Is("ALL") || t[i - 1].Is("UNION") || t[i - 1].Is("EXCEPT") || t[i - 1].Is("INTERSECT")));
                if (member) lim.Add(new Tok(T.RP, ")"));
                t.InsertRange(end, lim);
                if (member) t.InsertRange(i, new[] { W("SELECT"), new Tok(T.Op, "*"), W("FROM"), new Tok(T.LP, "(") });
            }
        }

        static readonly Dictionary<string, string> Renames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            { "isnull", "ifnull" }, { "len", "tsql_len" }, { "left", "tsql_left" }, { "right", "tsql_right" }, { "substring", "substr" },
            { "newid", "tsql_newid" }, { "scope_identity", "last_insert_rowid" }, { "ceiling", "tsql_ceiling" }, { "floor", "tsql_floor" },
            { "str", "tsql_str" }, { "datalength", "tsql_datalength" } };

        static void Functions(List<Tok> t)
        {
            for (int i = 0; i + 1 < t.Count; i++)
            {
                Tok k = t[i];
                if (k.K != T.Word || t[i + 1].K != T.LP) continue;
                string n = k.S.ToLowerInvariant();
                int rp = MatchRight(t, i + 1);
                if (n == "convert" || n == "try_convert")
                {
                    int c = i + 2, d = 0;
                    while (c < rp && !(d == 0 && t[c].K == T.Comma)) { if (t[c].K == T.LP) d++; if (t[c].K == T.RP) d--; c++; }
                    string type = Text(t.GetRange(i + 2, c - i - 2));
                    t.RemoveRange(i + 2, c - i - 2);
                    t.Insert(i + 2, new Tok(T.Str, type));
                    t[i] = W("tsql_convert");
                }
                else if (n == "cast" || n == "try_cast")
                {
                    int d = 0, a = -1;
                    for (int c = i + 2; c < rp; c++)
                    {
                        if (t[c].K == T.LP) d++; else if (t[c].K == T.RP) d--;
                        else if (d == 0 && t[c].Is("AS")) a = c;
                    }
                    if (a < 0) throw new SqlError(102, "Incorrect syntax near 'cast'.");
                    string type = Text(t.GetRange(a + 1, rp - a - 1));
                    t.RemoveRange(a, rp - a);
                    t.Insert(i + 2, new Tok(T.Str, type));
                    t.Insert(i + 3, new Tok(T.Comma, ","));
                    t[i] = W("tsql_convert");
                }
                else if ((n == "datediff" || n == "dateadd" || n == "datepart" || n == "datename") && t[i + 2].K == T.Word)
                    t[i + 2] = new Tok(T.Str, t[i + 2].S);
                else if (n == "getdate" || n == "getutcdate" || n == "sysdatetime" || n == "current_timestamp")
                {
                    t.RemoveRange(i, rp - i + 1);
                    t.InsertRange(i, new[] { W("strftime"), new Tok(T.LP, "("), new Tok(T.Str, "%Y-%m-%d %H:%M:%f"), new Tok(T.Comma, ","),
                        new Tok(T.Str, "now"), new Tok(T.Comma, ","), new Tok(T.Str, n == "getutcdate" ? "utc" : "localtime"), new Tok(T.RP, ")") });
                    if (n == "getutcdate") { t.RemoveRange(i + 5, 2); }
                }
                else if (n == "object_id")
                {
                    t.Insert(rp + 1, new Tok(T.RP, ")"));
                    t[i] = W("tsql_objname");
                    t.InsertRange(i, new[] { new Tok(T.LP, "("), W("SELECT"), W("id"), W("FROM"), W("sysobjects"), W("WHERE"), W("name"), new Tok(T.Op, "=") });
                }
                else if (n == "error_message" || n == "error_number" || n == "error_severity" || n == "error_state" || n == "error_procedure" || n == "error_line")
                {
                    t.RemoveRange(i, rp - i + 1);
                    t.Insert(i, new Tok(T.Var, "@__" + n));
                }
                else if (Renames.TryGetValue(n, out string to)) t[i] = W(to);
            }
        }

        static bool OperandEnd(Tok k) => k.K == T.Str || k.K == T.Num || k.K == T.Var || k.K == T.Global || k.K == T.Name || k.K == T.RP || (k.K == T.Word && !Kw(k)) || k.Is("END");

        static int PrimaryEnd(List<Tok> t, int j)
        {
            while (j < t.Count && t[j].K == T.Op && (t[j].S == "-" || t[j].S == "+" || t[j].S == "~")) j++;
            if (j >= t.Count) throw new SqlError(102, "Incorrect syntax near '+'.");
            if (t[j].K == T.LP) return MatchRight(t, j) + 1;
            if (t[j].Is("CASE")) return MatchEnd(t, j) + 1;
            if (t[j].K == T.Word && j + 1 < t.Count && t[j + 1].K == T.LP) return MatchRight(t, j + 1) + 1;
            j++;
            while (j + 1 < t.Count && t[j].K == T.Dot) j += 2;
            return j;
        }

        /// <summary>a + b becomes tsql_add(a, b): it adds numbers and joins strings as SQL Server does.</summary>
        static void Plus(List<Tok> t)
        {
            while (true)
            {
                int i = -1;
                for (int x = 1; x < t.Count; x++)
                    if (t[x].IsOp("+") && OperandEnd(t[x - 1])) { i = x; break; }
                if (i < 0) return;
                int j = i - 1;
                while (j >= 0)
                {
                    Tok k = t[j];
                    if (k.K == T.RP)
                    {
                        j = MatchLeft(t, j) - 1;
                        if (j >= 0 && t[j].K == T.Word && !Kw(t[j])) j--;
                        continue;
                    }
                    if (k.Is("END")) { j = MatchCase(t, j) - 1; continue; }
                    if (k.K == T.Str || k.K == T.Num || k.K == T.Var || k.K == T.Global || k.K == T.Name || k.K == T.Dot || (k.K == T.Word && !Kw(k))) { j--; continue; }
                    if (k.K == T.Op && (k.S == "-" || k.S == "*" || k.S == "/" || k.S == "%")) { j--; continue; }
                    break;
                }
                int l = j + 1;
                int r = PrimaryEnd(t, i + 1);
                while (r < t.Count && t[r].K == T.Op && (t[r].S == "*" || t[r].S == "/" || t[r].S == "%")) r = PrimaryEnd(t, r + 1);
                t.Insert(r, new Tok(T.RP, ")"));
                t[i] = new Tok(T.Comma, ",");
                t.Insert(l, new Tok(T.LP, "("));
                t.Insert(l, W("tsql_add"));
            }
        }

        /// <summary>CREATE TABLE in T-SQL to SQLite: IDENTITY becomes INTEGER PRIMARY KEY AUTOINCREMENT, text compares without case.</summary>
        public static string CreateTable(string name, List<Tok> body)
        {
            var items = SplitCommas(body);
            string identity = null;
            var cols = new List<string>();
            var cons = new List<List<Tok>>();
            foreach (var it in items)
            {
                if (it.Count == 0) continue;
                if (it[0].Is("CONSTRAINT") || it[0].Is("PRIMARY") || it[0].Is("UNIQUE") || it[0].Is("FOREIGN") || it[0].Is("CHECK") || it[0].Is("INDEX"))
                { cons.Add(it); continue; }
                cols.Add(Column(it, ref identity));
            }
            foreach (var c in cons)
            {
                var k = new List<Tok>(c);
                if (k[0].Is("CONSTRAINT")) k.RemoveRange(0, 2);
                // FOREIGN KEY, CHECK and INDEX table constraints are dropped, so they are neither
                // enforced nor indexed here; SQL Server enforces the first two and builds the
                // index.
                if (k.Count == 0 || k[0].Is("FOREIGN") || k[0].Is("CHECK") || k[0].Is("INDEX")) continue;
                StripOptions(k);
                int lp = k.FindIndex(x => x.K == T.LP);
                if (lp < 0) continue;
                var keyCols = SplitCommas(k.GetRange(lp + 1, MatchRight(k, lp) - lp - 1));
                if (k[0].Is("PRIMARY") && identity != null && keyCols.Count == 1 && keyCols[0][0].S.Equals(identity, StringComparison.OrdinalIgnoreCase)) continue;
                cols.Add((k[0].Is("PRIMARY") ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", keyCols.Select(x => Q(x[0].S) + (x.Count > 1 ? " " + x[1].S : ""))) + ")");
            }
            return (name.StartsWith("#") ? "CREATE TEMP TABLE " : "CREATE TABLE ") + Q(name) + " (" + string.Join(", ", cols) + ")";
        }

        static void StripOptions(List<Tok> k)
        {
            for (int i = 0; i < k.Count; i++)
            {
                if (k[i].Is("CLUSTERED") || k[i].Is("NONCLUSTERED")) { k.RemoveAt(i--); continue; }
                if (k[i].Is("WITH") && i + 1 < k.Count && k[i + 1].K == T.LP) { k.RemoveRange(i, MatchRight(k, i + 1) - i + 1); i--; continue; }
                if (k[i].Is("ON") && i + 1 < k.Count && (k[i + 1].S.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase))) { k.RemoveRange(i, 2); i--; }
            }
        }

        public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        public static string Column(List<Tok> it, ref string identity)
        {
            string name = it[0].S;
            int i = 1;
            if (i < it.Count && it[i].Is("AS")) i++;
            string type = it[i++].S.ToLowerInvariant();
            if (i < it.Count && it[i].K == T.LP)
            {
                int rp = MatchRight(it, i);
                type += "(" + string.Join(",", it.GetRange(i + 1, rp - i - 1).Where(x => x.K != T.Comma).Select(x => x.S.Equals("max", StringComparison.OrdinalIgnoreCase) ? "2147483647" : x.S)) + ")";
                i = rp + 1;
            }
            var sb = new StringBuilder(Q(name));
            bool ident = false, notNull = false, pk = false, unique = false;
            string def = null;
            while (i < it.Count)
            {
                Tok k = it[i];
                // The seed and increment of IDENTITY(seed, increment) are skipped and the column
                // becomes INTEGER whatever its declared type; SQL Server starts at the seed and
                // steps by the increment, and AUTOINCREMENT here starts at 1 and steps by 1.
                if (k.Is("IDENTITY")) { ident = true; i++; if (i < it.Count && it[i].K == T.LP) i = MatchRight(it, i) + 1; }
                else if (k.Is("NOT") && i + 1 < it.Count && it[i + 1].Is("NULL")) { notNull = true; i += 2; }
                else if (k.Is("NOT") && i + 1 < it.Count && it[i + 1].Is("FOR")) i += 3;
                else if (k.Is("NULL") || k.Is("ROWGUIDCOL") || k.Is("CLUSTERED") || k.Is("NONCLUSTERED") || k.Is("SPARSE")) i++;
                else if (k.Is("PRIMARY")) { pk = true; i += 2; }
                else if (k.Is("UNIQUE")) { unique = true; i++; }
                else if (k.Is("CONSTRAINT") || k.Is("COLLATE")) i += 2;
                else if (k.Is("DEFAULT"))
                {
                    int e = PrimaryEnd(it, i + 1);
                    def = Sql(it.GetRange(i + 1, e - i - 1), new HashSet<string>());
                    i = e;
                }
                else if (k.Is("CHECK") || k.Is("REFERENCES"))
                {
                    // A column's CHECK condition and REFERENCES target are skipped, so neither is
                    // enforced, unlike SQL Server.
                    i++;
                    if (i < it.Count && it[i].K != T.LP) i++;
                    if (i < it.Count && it[i].K == T.LP) i = MatchRight(it, i) + 1;
                }
                else throw new SqlError(102, "Incorrect syntax near '" + k.S + "' in the definition of column " + name + ".");
            }
            if (ident)
            {
                identity = name;
                return sb.Append(" INTEGER PRIMARY KEY AUTOINCREMENT").ToString();
            }
            sb.Append(' ').Append(type);
            if (pk) sb.Append(" PRIMARY KEY");
            if (unique) sb.Append(" UNIQUE");
            if (notNull) sb.Append(" NOT NULL");
            if (def != null) sb.Append(" DEFAULT (").Append(def).Append(')');
            if (type.Contains("char") || type.Contains("text")) sb.Append(" COLLATE NOCASE");
            else if (type.StartsWith("date") || type.EndsWith("datetime")) sb.Append(" COLLATE TSQL_DATE");
            return sb.ToString();
        }
    }
}
