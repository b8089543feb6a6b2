// Part of the SQL Server stand-in (see Program.cs): T-SQL functions and conversions registered in SQLite.
using System;
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    static class Fn
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy/M/d H:mm:ss", "yyyy/M/d", "yyyy-M-d H:mm:ss", "yyyy-M-d" };

        public static DateTime? ParseDate(object v)
        {
            if (v is DateTime d) return d;
            if (!(v is string s)) return null;
            s = s.Trim();
            if (DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.None, out DateTime r)) return r;
            if (DateTime.TryParse(s, Inv, DateTimeStyles.None, out r)) return r;
            return null;
        }

        public static string DateText(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

        public static string Text(object v)
        {
            switch (v)
            {
                case null: return null;
                case DBNull _: return null;
                case string s: return s;
                case double d: return d.ToString("G15", Inv);
                case byte[] b: return "0x" + Convert.ToHexString(b);
                default: return Convert.ToString(v, Inv);
            }
        }

        static bool Number(object v, out double d)
        {
            d = 0;
            if (v is long l) { d = l; return true; }
            if (v is double x) { d = x; return true; }
            return v is string s && double.TryParse(s.Trim(), NumberStyles.Float, Inv, out d);
        }

        /// <summary>The T-SQL type name's result-column kind and length (the scale for decimals); false when it names no known type.</summary>
        public static bool KindOf(string decl, out Kind kind, out int len)
        {
            kind = Kind.NVar; len = 4000;
            if (string.IsNullOrEmpty(decl)) return false;
            string t = decl.ToLowerInvariant().Replace(" ", "");
            int p = t.IndexOf('(');
            string b = p < 0 ? t : t.Substring(0, p);
            if (p >= 0 && int.TryParse(t.Substring(p + 1).TrimEnd(')').Split(',')[0], out int n)) len = n;
            switch (b)
            {
                case "int": case "integer": case "smallint": case "tinyint": kind = Kind.Int4; return true;
                case "bigint": kind = Kind.Int8; return true;
                case "bit": kind = Kind.Bit; return true;
                case "float": case "real": case "double": kind = Kind.Float; return true;
                case "money": case "smallmoney": kind = Kind.Decimal; len = 4; return true;
                case "decimal": case "numeric":
                    string[] ps = p < 0 ? new string[0] : t.Substring(p + 1).TrimEnd(')').Split(',');
                    kind = Kind.Decimal; len = ps.Length > 1 ? int.Parse(ps[1], Inv) : 0; return true;
                case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset": kind = Kind.DateTime; return true;
                case "char": case "varchar": case "nchar": case "nvarchar":
                    if (p < 0) len = 4000;
                    kind = len > 4000 ? Kind.NVarMax : Kind.NVar; return true;
                case "text": case "ntext": case "xml": kind = Kind.NVarMax; return true;
                case "uniqueidentifier": len = 36; return true;
                case "binary": case "varbinary": case "image": case "blob": kind = Kind.VarBinMax; return true;
            }
            return false;
        }

        /// <summary>CONVERT/CAST and assignment to a typed variable; charLen is the length of a char type written without one.</summary>
        public static object Coerce(string type, object v, int charLen, object style = null)
        {
            if (v == null || v is DBNull) return null;
            if (string.IsNullOrEmpty(type)) return v;
            string t = type.ToLowerInvariant().Replace(" ", "");
            int p = t.IndexOf('(');
            string b = p < 0 ? t : t.Substring(0, p);
            int len = charLen;
            if (p >= 0) len = t.Contains("max") ? int.MaxValue : int.Parse(t.Substring(p + 1).TrimEnd(')').Split(',')[0], Inv);
            switch (b)
            {
                case "int": case "integer": case "smallint": case "tinyint": case "bigint":
                    // The integer types get no range check: a value too large for int, smallint or
                    // tinyint is returned whole, where SQL Server raises an arithmetic overflow
                    // error.
                    if (v is long) return v;
                    if (v is double d0) return (long)Math.Truncate(d0);
                    string s0 = Text(v).Trim();
                    if (long.TryParse(s0, NumberStyles.Integer, Inv, out long l0)) return l0;
                    if (s0.Length == 0) return 0L;
                    throw new SqlError(245, "Conversion failed when converting the varchar value '" + s0 + "' to data type " + b + ".");
                case "bit":
                    if (Number(v, out double d1)) return d1 != 0 ? 1L : 0L;
                    string s1 = Text(v).Trim().ToLowerInvariant();
                    if (s1 == "true") return 1L;
                    if (s1 == "false") return 0L;
                    throw new SqlError(245, "Conversion failed when converting the varchar value '" + s1 + "' to data type bit.");
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney":
                    if (Number(v, out double d2))
                    {
                        if ((b == "decimal" || b == "numeric") && p >= 0)
                        {
                            string[] ps = t.Substring(p + 1).TrimEnd(')').Split(',');
                            return Math.Round(d2, ps.Length > 1 ? int.Parse(ps[1], Inv) : 0, MidpointRounding.AwayFromZero);
                        }
                        // float, real, money and smallmoney all come back as an unrounded double,
                        // while SQL Server keeps real in single precision and rounds money to four
                        // decimals.
                        return d2;
                    }
                    throw new SqlError(8114, "Error converting data type varchar to " + b + ".");
                case "datetime": case "smalldatetime": case "datetime2": case "date":
                    DateTime? dt = ParseDate(v);
                    if (dt == null)
                    {
                        // Numbers count days from 1900-01-01, as SQL Server does for datetime, but
                        // here also for date and datetime2, which SQL Server will not convert from
                        // a number.
                        if (Number(v, out double days)) dt = new DateTime(1900, 1, 1).AddDays(days);
                        else throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
                    }
                    return b == "date" ? dt.Value.ToString("yyyy-MM-dd", Inv) : DateText(dt.Value);
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname":
                    string s = Text(v);
                    if (style != null && !(style is DBNull) && ParseDate(v) is DateTime sd)
                        s = sd.ToString(StyleFormat(Convert.ToInt32(style, Inv)), Inv);
                    if (b == "text" || b == "ntext") return s;
                    if (b == "sysname") len = 128;
                    if (s.Length > len) s = s.Substring(0, len);
                    if ((b == "char" || b == "nchar") && s.Length < len && len < 8000) s = s.PadRight(len);
                    return s;
                case "uniqueidentifier": return Text(v).ToUpperInvariant();
                case "varbinary": case "binary": case "image": return v is byte[] ? v : Encoding.Unicode.GetBytes(Text(v));
            }
            // Any type name not listed returns the value unchanged, whereas SQL Server rejects a
            // type it does not define.
            return v;
        }

        static string StyleFormat(int style)
        {
            switch (style)
            {
                case 1: return "MM/dd/yy";
                case 101: return "MM/dd/yyyy";
                case 2: return "yy.MM.dd";
                case 102: return "yyyy.MM.dd";
                case 111: return "yyyy/MM/dd";
                case 11: return "yy/MM/dd";
                case 112: return "yyyyMMdd";
                case 12: return "yyMMdd";
                case 23: return "yyyy-MM-dd";
                case 8: case 108: case 24: return "HH:mm:ss";
                case 20: case 120: return "yyyy-MM-dd HH:mm:ss";
                case 21: case 121: case 25: return "yyyy-MM-dd HH:mm:ss.fff";
                case 126: case 127: return "yyyy-MM-ddTHH:mm:ss.fff";
                default: return "MMM d yyyy h:mmtt";
            }
        }

        public static object Add(object a, object b)
        {
            if (a == null || b == null || a is DBNull || b is DBNull) return null;
            bool sa = a is string, sb = b is string;
            if (sa && sb) return (string)a + (string)b;
            if (a is long la && b is long lb) return la + lb;
            if (Number(a, out double da) && Number(b, out double db))
            {
                if (!sa && !sb) return da + db;
                double r = da + db;
                return (!(a is double) && !(b is double) && r == Math.Truncate(r)) ? (object)(long)r : r;
            }
            // A string that is not a number is concatenated with the other operand, while SQL
            // Server converts it to a number and fails: 'a' + 1 gives 'a1' here.
            return Text(a) + Text(b);
        }

        static long DateDiff(string part, DateTime a, DateTime b)
        {
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return b.Year - a.Year;
                case "quarter": case "qq": case "q": return (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3;
                case "month": case "mm": case "m": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "week": case "wk": case "ww": return (long)Math.Floor((b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7);
                case "hour": case "hh": return (long)(Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)).TotalHours;
                case "minute": case "mi": case "n": return (long)(Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes;
                case "second": case "ss": case "s": return (long)(Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds;
                case "millisecond": case "ms": return (long)(b - a).TotalMilliseconds;
                default: return (long)(b.Date - a.Date).TotalDays;
            }
        }

        static DateTime Trunc(DateTime d, long ticks) => new DateTime(d.Ticks - d.Ticks % ticks);

        static DateTime DateAdd(string part, long n, DateTime d)
        {
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return d.AddYears((int)n);
                case "quarter": case "qq": case "q": return d.AddMonths((int)n * 3);
                case "month": case "mm": case "m": return d.AddMonths((int)n);
                case "week": case "wk": case "ww": return d.AddDays(7 * n);
                case "hour": case "hh": return d.AddHours(n);
                case "minute": case "mi": case "n": return d.AddMinutes(n);
                case "second": case "ss": case "s": return d.AddSeconds(n);
                case "millisecond": case "ms": return d.AddMilliseconds(n);
                default: return d.AddDays(n);
            }
        }

        static object DatePart(string part, DateTime d)
        {
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return (long)d.Year;
                case "quarter": case "qq": case "q": return (long)((d.Month - 1) / 3 + 1);
                case "month": case "mm": case "m": return (long)d.Month;
                case "dayofyear": case "dy": case "y": return (long)d.DayOfYear;
                // Sunday is always 1, which matches SQL Server only under its us_english default
                // of SET DATEFIRST 7; no such setting is read here.
                case "weekday": case "dw": return (long)d.DayOfWeek + 1;
                case "hour": case "hh": return (long)d.Hour;
                case "minute": case "mi": case "n": return (long)d.Minute;
                case "second": case "ss": case "s": return (long)d.Second;
                case "millisecond": case "ms": return (long)d.Millisecond;
                // week and every other part not listed fall through to the day of the month, so
                // week of 2020-03-15 gives 15 where SQL Server gives the week number.
                default: return (long)d.Day;
            }
        }

        static DateTime D(object v) => ParseDate(v) ?? (Number(v, out double n) ? new DateTime(1900, 1, 1).AddDays(n)
            : throw new SqlError(241, "Conversion failed when converting date and/or time from character string."));

        static object N(object v) => v is DBNull ? null : v;

        public static void Register(SqliteConnection c)
        {
            // datetime columns compare as dates with a date text (SQL Server converts the text to datetime)
            c.CreateCollation("TSQL_DATE", (a, b) => ParseDate(a) is DateTime x && ParseDate(b) is DateTime y ? x.CompareTo(y) : string.CompareOrdinal(a, b));
            c.CreateFunction("tsql_add", (object a, object b) => Add(N(a), N(b)));
            c.CreateFunction("tsql_convert", (string t, object v) => Coerce(t, N(v), 30));
            c.CreateFunction("tsql_convert", (string t, object v, object s) => Coerce(t, N(v), 30, N(s)));
            c.CreateFunction("charindex", (string f, string s) => f == null || s == null ? (long?)null : s.IndexOf(f, StringComparison.OrdinalIgnoreCase) + 1);
            c.CreateFunction("charindex", (string f, string s, long st) => f == null || s == null ? (long?)null : s.IndexOf(f, (int)Math.Min(Math.Max(st - 1, 0), s.Length), StringComparison.OrdinalIgnoreCase) + 1);
            c.CreateFunction("isnumeric", (object v) => N(v) is string s ? (double.TryParse(s.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Inv, out _) ? 1L : 0L) : N(v) == null ? 0L : 1L);
            c.CreateFunction("tsql_len", (object v) => N(v) == null ? (long?)null : Text(v).TrimEnd(' ').Length);
            // Every string counts two bytes a character, as for nvarchar; SQL Server gives one
            // byte a character for a varchar in a single-byte code page.
            c.CreateFunction("tsql_datalength", (object v) => N(v) == null ? (long?)null : N(v) is byte[] b ? b.Length : Encoding.Unicode.GetByteCount(Text(v)));
            c.CreateFunction("tsql_left", (object v, long n) => N(v) == null ? null : Text(v).Substring(0, (int)Math.Min(Math.Max(n, 0), Text(v).Length)));
            c.CreateFunction("tsql_right", (object v, long n) => N(v) == null ? null : Text(v).Substring(Text(v).Length - (int)Math.Min(Math.Max(n, 0), Text(v).Length)));
            c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
            c.CreateFunction("tsql_ceiling", (double v) => Math.Ceiling(v));
            c.CreateFunction("tsql_floor", (double v) => Math.Floor(v));
            c.CreateFunction("tsql_str", (double v) => v.ToString("0", Inv).PadLeft(10));
            c.CreateFunction("quotename", (string s) => s == null ? null : "[" + s.Replace("]", "]]") + "]");
            // A negative count gives an empty string here and in space, where SQL Server returns
            // NULL.
            c.CreateFunction("replicate", (string s, long n) => s == null ? null : new StringBuilder().Insert(0, s, (int)Math.Max(n, 0)).ToString());
            c.CreateFunction("space", (long n) => new string(' ', (int)Math.Max(n, 0)));
            c.CreateFunction("tsql_objname", (string s) => ObjName(s));
            c.CreateFunction("tsql_objname", (string s, string type) => ObjName(s));
            c.CreateFunction("datediff", (string p, object a, object b) => N(a) == null || N(b) == null ? (long?)null : DateDiff(p, D(a), D(b)));
            c.CreateFunction("dateadd", (string p, long n, object d) => N(d) == null ? null : DateText(DateAdd(p, n, D(d))));
            c.CreateFunction("datepart", (string p, object d) => N(d) == null ? null : DatePart(p, D(d)));
            // Returns the part's number as text, so month gives "3" for March where SQL Server
            // gives the month name, and weekday likewise gives a number instead of a day name.
            c.CreateFunction("datename", (string p, object d) => N(d) == null ? null : Text(DatePart(p, D(d))));
            c.CreateFunction("year", (object d) => N(d) == null ? (long?)null : D(d).Year);
            c.CreateFunction("month", (object d) => N(d) == null ? (long?)null : D(d).Month);
            c.CreateFunction("day", (object d) => N(d) == null ? (long?)null : D(d).Day);
        }

        static string ObjName(string s)
        {
            if (s == null) return null;
            string[] parts = s.Split('.');
            return parts[parts.Length - 1].Trim().Trim('[', ']', '"');
        }
    }
}
