// Part of the SQL Server stand-in (see Program.cs): T-SQL tokens and statement structure.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Turns T-SQL text into tokens that carry their source offsets, splits a script into batches
    /// at GO lines, and groups a batch's tokens into statements and BEGIN/END, IF, WHILE and
    /// TRY/CATCH blocks. Lex runs first; Parser takes its token list together with the same source
    /// string, because each statement's Source is cut from that string using token offsets.
    /// </summary>
    enum T { Word, Name, Var, Global, Str, Num, Op, LP, RP, Comma, Semi, Dot }

    class Tok
    {
        public T K;
        public string S;
        public int Pos, End;
        public Tok(T k, string s) { K = k; S = s; }
        public bool Is(string word) => K == T.Word && string.Equals(S, word, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string op) => K == T.Op && S == op;
        public override string ToString() => S;
    }

    static class Lexer
    {
        public static List<Tok> Lex(string s)
        {
            var r = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? s.Length : e + 2;
                    continue;
                }
                Tok t;
                if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < s.Length && s[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder();
                    i++;
                    // A string with no closing quote runs to the end of input without error, where
                    // SQL Server reports an unclosed quotation mark.
                    while (i < s.Length)
                    {
                        if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    t = new Tok(T.Str, sb.ToString());
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    i++;
                    while (i < s.Length)
                    {
                        if (s[i] == close) { if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    t = new Tok(T.Name, sb.ToString());
                }
                else if (c == '@')
                {
                    bool global = i + 1 < s.Length && s[i + 1] == '@';
                    i += global ? 2 : 1;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                    t = new Tok(global ? T.Global : T.Var, s.Substring(st, i - st));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    if (c == '0' && i + 1 < s.Length && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                    {
                        i += 2;
                        while (i < s.Length && Uri.IsHexDigit(s[i])) i++;
                    }
                    else
                    {
                        while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                        if (i < s.Length && (s[i] == 'e' || s[i] == 'E') && i + 1 < s.Length && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                        {
                            i += 2;
                            while (i < s.Length && char.IsDigit(s[i])) i++;
                        }
                    }
                    t = new Tok(T.Num, s.Substring(st, i - st));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                    t = new Tok(T.Word, s.Substring(st, i - st));
                }
                else if (c == '(') { i++; t = new Tok(T.LP, "("); }
                else if (c == ')') { i++; t = new Tok(T.RP, ")"); }
                else if (c == ',') { i++; t = new Tok(T.Comma, ","); }
                else if (c == ';') { i++; t = new Tok(T.Semi, ";"); }
                else if (c == '.') { i++; t = new Tok(T.Dot, "."); }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" || two == "+=" || two == "-=" || two == "||")
                    { i += 2; t = new Tok(T.Op, two); }
                    else { i++; t = new Tok(T.Op, c.ToString()); }
                }
                t.Pos = st; t.End = i;
                r.Add(t);
            }
            return r;
        }

        /// <summary>Splits a script into batches at lines holding only GO.</summary>
        public static List<string> Batches(string script)
        {
            var r = new List<string>();
            var sb = new StringBuilder();
            foreach (string line in script.Replace("\r\n", "\n").Split('\n'))
            {
                // Only a bare GO separates batches; a count such as GO 5, which sqlcmd and SSMS
                // accept, stays in the batch text.
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase)) { r.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(line).Append('\n');
            }
            if (sb.ToString().Trim().Length > 0) r.Add(sb.ToString());
            return r;
        }
    }

    abstract class Stmt { }
    class Block : Stmt { public List<Stmt> Body = new List<Stmt>(); }
    class If : Stmt { public List<Tok> Cond; public Stmt Then, Else; }
    class While : Stmt { public List<Tok> Cond; public Stmt Body; }
    class TryCatch : Stmt { public Block Try, Catch; }
    class Simple : Stmt { public List<Tok> Toks; public string Source; }

    /// <summary>Cuts a token list into statements (T-SQL needs no ';' between them) and control-flow blocks.</summary>
    class Parser
    {
        /// <summary>
        /// Only these words start a new statement, so a statement opening with another keyword,
        /// such as MERGE or THROW, is joined to the one before it unless a semicolon comes between
        /// them, unlike SQL Server.
        /// </summary>
        static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END", "RETURN", "EXEC", "EXECUTE",
            "CREATE", "DROP", "ALTER", "USE", "PRINT", "WHILE", "TRUNCATE", "BREAK", "CONTINUE", "RAISERROR", "COMMIT", "ROLLBACK" };

        readonly List<Tok> t;
        readonly string src;
        int p;
        public Parser(List<Tok> toks, string source) { t = toks; src = source; }

        Tok Cur => p < t.Count ? t[p] : null;

        public List<Stmt> ParseAll()
        {
            var r = new List<Stmt>();
            while (true)
            {
                while (Cur != null && Cur.K == T.Semi) p++;
                if (Cur == null) break;
                if (Cur.Is("END") || Cur.Is("ELSE")) throw new SqlError(156, "Incorrect syntax near the keyword '" + Cur.S + "'.");
                r.Add(ParseStmt());
            }
            return r;
        }

        Stmt ParseStmt()
        {
            while (Cur != null && Cur.K == T.Semi) p++;
            if (Cur == null) throw new SqlError(102, "Incorrect syntax near the end of the batch.");
            if (Cur.Is("BEGIN") && p + 1 < t.Count && t[p + 1].Is("TRY"))
            {
                var tc = new TryCatch { Try = ParseBlock("TRY") };
                if (!(Cur != null && Cur.Is("BEGIN") && p + 1 < t.Count && t[p + 1].Is("CATCH"))) throw new SqlError(102, "Incorrect syntax: END TRY must be followed by BEGIN CATCH.");
                tc.Catch = ParseBlock("CATCH");
                return tc;
            }
            if (Cur.Is("BEGIN") && !(p + 1 < t.Count && (t[p + 1].Is("TRAN") || t[p + 1].Is("TRANSACTION"))))
                return ParseBlock(null);
            if (Cur.Is("IF"))
            {
                p++;
                var s = new If { Cond = Collect(true) };
                s.Then = ParseStmt();
                int save = p;
                while (Cur != null && Cur.K == T.Semi) p++;
                if (Cur != null && Cur.Is("ELSE")) { p++; s.Else = ParseStmt(); } else p = save;
                return s;
            }
            if (Cur.Is("WHILE"))
            {
                p++;
                var w = new While { Cond = Collect(true) };
                w.Body = ParseStmt();
                return w;
            }
            int from = p;
            // There is no check that CREATE or ALTER of a procedure, view, function or trigger
            // comes first in its batch, which SQL Server requires; the statement simply takes
            // every remaining token.
            if ((Cur.Is("CREATE") || Cur.Is("ALTER")) && p + 1 < t.Count && (t[p + 1].Is("PROC") || t[p + 1].Is("PROCEDURE") || t[p + 1].Is("VIEW") || t[p + 1].Is("FUNCTION") || t[p + 1].Is("TRIGGER")))
                p = t.Count;
            else
            {
                p++;
                Collect(false);
            }
            var toks = t.GetRange(from, p - from);
            while (toks.Count > 1 && toks[toks.Count - 1].K == T.Semi) toks.RemoveAt(toks.Count - 1);
            return new Simple { Toks = toks, Source = src.Substring(toks[0].Pos, toks[toks.Count - 1].End - toks[0].Pos) };
        }

        /// <summary>BEGIN [TRY|CATCH] statements END [TRY|CATCH]</summary>
        Block ParseBlock(string kind)
        {
            p += kind == null ? 1 : 2;
            var b = new Block();
            while (true)
            {
                while (Cur != null && Cur.K == T.Semi) p++;
                if (Cur == null) throw new SqlError(102, "Incorrect syntax: BEGIN without END.");
                if (Cur.Is("END"))
                {
                    p++;
                    if (kind != null && Cur != null && Cur.Is(kind)) p++;
                    break;
                }
                b.Body.Add(ParseStmt());
            }
            return b;
        }

        /// <summary>Advances to the end of the current statement (or IF/WHILE condition).</summary>
        List<Tok> Collect(bool cond)
        {
            int from = p, depth = 0, cases = 0;
            Tok first = cond ? null : t[from - 1];
            bool insert = first != null && first.Is("INSERT"), update = first != null && first.Is("UPDATE");
            bool sawSelect = false, sawSet = false;
            while (p < t.Count)
            {
                Tok k = t[p];
                if (k.K == T.LP) depth++;
                else if (k.K == T.RP) depth--;
                else if (depth == 0 && k.K == T.Semi) { if (!cond) { p++; } break; }
                else if (depth == 0 && k.Is("CASE")) cases++;
                else if (depth == 0 && k.Is("END") && cases > 0) cases--;
                else if (depth == 0 && cases == 0 && k.K == T.Word && Starts.Contains(k.S))
                {
                    Tok prev = p > 0 ? t[p - 1] : null;
                    bool cont = false;
                    if (k.Is("SELECT") && prev != null && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT"))) cont = true;
                    else if (k.Is("SELECT") && insert && !sawSelect) { cont = true; sawSelect = true; }
                    else if (k.Is("SET") && update && !sawSet) { cont = true; sawSet = true; }
                    else if (prev != null && prev.Is("BEGIN") && (k.Is("TRAN") || k.Is("TRANSACTION"))) cont = true;
                    if (!cont) break;
                }
                else if (depth == 0 && k.Is("VALUES")) sawSelect = true;
                p++;
            }
            var r = t.GetRange(from, p - from);
            if (r.Count > 0 && r[r.Count - 1].K == T.Semi) r.RemoveAt(r.Count - 1);
            if (cond && r.Count == 0) throw new SqlError(102, "Incorrect syntax: a condition is missing.");
            return r;
        }
    }
}
