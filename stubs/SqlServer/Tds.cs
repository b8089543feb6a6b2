// Part of the SQL Server stand-in (see Program.cs): TDS token writing and reading of RPC parameter values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>A T-SQL error, sent to the client as an ERROR token (SqlException there).</summary>
    class SqlError : Exception
    {
        public int Number;
        public byte Class = 16;
        public string Proc;
        // the last error made on this thread, so that one raised inside a SQLite function keeps its number
        [ThreadStatic] public static SqlError Last;
        public SqlError(int number, string message) : base(message) { Number = number; Last = this; }
    }

    interface ISink
    {
        void Result(List<Col> cols, List<object[]> rows, bool browse);
        void Done(bool inProc, ushort curCmd, long count, bool countValid);
        void DbChanged(string from, string to);
    }

    /// <summary>
    /// Result columns can only be one of these kinds, so columns SQL Server would send as tinyint,
    /// smallint, real, money, date or uniqueidentifier reach the client as int, float, decimal,
    /// datetime or nvarchar.
    /// </summary>
    enum Kind { Int4, Int8, Bit, Float, Decimal, DateTime, NVar, NVarMax, VarBin, VarBinMax }

    /// <summary>A result column: its TDS type and, for browse mode, where it comes from.</summary>
    class Col
    {
        public string Name = "";
        public Kind Kind = Kind.NVar;
        public int Len = 4000, Scale;
        public bool Identity, Key, Updatable;
        public string BaseTable, BaseColumn;
    }

    /// <summary>A parameter as the client typed it.</summary>
    class ParamType
    {
        public byte Code;
        public int Len, Prec, Scale;
        public byte[] Collation;
        public bool Plp;
        public string SqlType = "nvarchar(4000)";
    }

    class Arg
    {
        public string Name;
        public bool Output;
        public ParamType Type;
        public object Value;
    }

    class TdsOut
    {
        readonly MemoryStream m = new MemoryStream();
        public int Length => (int)m.Length;
        public byte[] ToArray() => m.ToArray();
        public void Byte(byte b) => m.WriteByte(b);
        public void Bytes(byte[] b) => m.Write(b, 0, b.Length);
        public void UShort(ushort v) { Byte((byte)v); Byte((byte)(v >> 8)); }
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));
        public void BVarChar(string s) { s = s ?? ""; Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { s = s ?? ""; UShort((ushort)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        // Chinese_PRC_CI_AS: LCID 0x804 (code page 936), ignore case/kana/width
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };

        void Token(byte token, TdsOut body) { Byte(token); UShort((ushort)body.Length); Bytes(body.ToArray()); }

        public void EnvChange(byte type, string now, string old)
        {
            var b = new TdsOut(); b.Byte(type); b.BVarChar(now); b.BVarChar(old);
            Token(0xE3, b);
        }

        /// <summary>Transaction begun (8: new descriptor) or ended (9 commit, 10 rollback: old descriptor).</summary>
        public void EnvTran(byte type, long descriptor)
        {
            var b = new TdsOut(); b.Byte(type);
            if (type == 8) { b.Byte(8); b.Long(descriptor); b.Byte(0); }
            else { b.Byte(0); b.Byte(8); b.Long(descriptor); }
            Token(0xE3, b);
        }

        public void EnvCollation()
        {
            var b = new TdsOut(); b.Byte(7); b.Byte(5); b.Bytes(Collation); b.Byte(0);
            Token(0xE3, b);
        }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            Byte(token); UShort(status); UShort(curCmd); Long(count);
        }

        public void Error(int number, byte cls, string msg, string proc)
        {
            var b = new TdsOut();
            // The server name is fixed, and the state and line number are always 1, whereas SQL
            // Server reports the line of the failing statement.
            b.Int(number); b.Byte(1); b.Byte(cls); b.USVarChar(msg); b.BVarChar("caldero"); b.BVarChar(proc); b.Int(1);
            Token(0xAA, b);
        }

        public void ReturnStatus(int v) { Byte(0x79); Int(v); }

        public void ReturnValue(int ordinal, Arg a)
        {
            Col c = ColFor(a.Type, a.Value);
            Byte(0xAC); UShort((ushort)ordinal); BVarChar(a.Name.StartsWith("@") ? a.Name : "@" + a.Name);
            Byte(1); Int(0); UShort(1);
            TypeInfo(c);
            Value(c, a.Value);
        }

        static Col ColFor(ParamType t, object v)
        {
            var c = new Col();
            switch (t.Code)
            {
                case 0x26: case 0x38: case 0x34: case 0x30: case 0x7F:
                    c.Kind = t.Len == 8 || t.Code == 0x7F ? Kind.Int8 : Kind.Int4; break;
                case 0x68: case 0x32: c.Kind = Kind.Bit; break;
                case 0x6D: case 0x3E: case 0x3B: c.Kind = Kind.Float; break;
                case 0x6A: case 0x6C: c.Kind = Kind.Decimal; c.Scale = t.Scale; break;
                case 0x6E: case 0x3C: case 0x7A: c.Kind = Kind.Decimal; c.Scale = 4; break;
                case 0x6F: case 0x3D: case 0x3A: case 0x28: case 0x2A: c.Kind = Kind.DateTime; break;
                case 0xA5: case 0xAD: case 0x22: c.Kind = Kind.VarBinMax; break;
                default:
                    string s = v as string;
                    c.Kind = s != null && s.Length > 4000 ? Kind.NVarMax : Kind.NVar;
                    c.Len = 4000; break;
            }
            return c;
        }

        public void ColMetaData(List<Col> cols)
        {
            Byte(0x81); UShort((ushort)cols.Count);
            foreach (Col c in cols)
            {
                Int(0);
                // Every column is flagged nullable, whatever its definition.
                UShort((ushort)(1 | (c.Updatable ? 8 : 0) | (c.Identity ? 0x10 : 0)));
                TypeInfo(c);
                BVarChar(c.Name);
            }
        }

        void TypeInfo(Col c)
        {
            switch (c.Kind)
            {
                case Kind.Int4: Byte(0x26); Byte(4); break;
                case Kind.Int8: Byte(0x26); Byte(8); break;
                case Kind.Bit: Byte(0x68); Byte(1); break;
                case Kind.Float: Byte(0x6D); Byte(8); break;
                // Decimals are always declared with precision 38 and 17 bytes, not with the
                // column's own precision.
                case Kind.Decimal: Byte(0x6A); Byte(17); Byte(38); Byte((byte)c.Scale); break;
                case Kind.DateTime: Byte(0x6F); Byte(8); break;
                case Kind.NVar: Byte(0xE7); UShort((ushort)(Math.Min(c.Len, 4000) * 2)); Bytes(Collation); break;
                case Kind.NVarMax: Byte(0xE7); UShort(0xFFFF); Bytes(Collation); break;
                // Varbinary columns that are not max are always declared 8000 bytes long.
                case Kind.VarBin: Byte(0xA5); UShort(8000); break;
                case Kind.VarBinMax: Byte(0xA5); UShort(0xFFFF); break;
            }
        }

        public void BrowseInfo(List<Col> cols)
        {
            var tables = new List<string>();
            foreach (Col c in cols)
                if (c.BaseTable != null && !tables.Contains(c.BaseTable)) tables.Add(c.BaseTable);
            var t = new TdsOut();
            foreach (string name in tables) { t.Byte(1); t.USVarChar(name); }
            Token(0xA4, t);
            var ci = new TdsOut();
            for (int i = 0; i < cols.Count; i++)
            {
                Col c = cols[i];
                ci.Byte((byte)(i + 1));
                ci.Byte((byte)(c.BaseTable == null ? 0 : tables.IndexOf(c.BaseTable) + 1));
                bool diff = c.BaseColumn != null && c.BaseColumn != c.Name;
                ci.Byte((byte)((c.BaseTable == null ? 4 : 0) | (c.Key ? 8 : 0) | (diff ? 0x20 : 0)));
                if (diff) ci.BVarChar(c.BaseColumn);
            }
            Token(0xA5, ci);
        }

        public void Row(List<Col> cols, object[] row)
        {
            Byte(0xD1);
            for (int i = 0; i < cols.Count; i++) Value(cols[i], row[i]);
        }

        void Value(Col c, object v)
        {
            if (v is DBNull) v = null;
            try
            {
                switch (c.Kind)
                {
                    case Kind.Int4:
                    case Kind.Int8:
                        long? l = v == null ? (long?)null : v is string s0 ? (long.TryParse(s0.Trim(), out long pl) ? pl : (long?)null) : Convert.ToInt64(v, CultureInfo.InvariantCulture);
                        if (l == null) { Byte(0); break; }
                        if (c.Kind == Kind.Int4) { Byte(4); Int((int)l.Value); } else { Byte(8); Long(l.Value); }
                        break;
                    case Kind.Bit:
                        if (v == null) { Byte(0); break; }
                        Byte(1); Byte((byte)(Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0)); break;
                    case Kind.Float:
                        if (v == null) { Byte(0); break; }
                        Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))); break;
                    case Kind.Decimal:
                        if (v == null) { Byte(0); break; }
                        decimal dec = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), c.Scale, MidpointRounding.AwayFromZero);
                        var mag = System.Numerics.BigInteger.Abs(new System.Numerics.BigInteger(dec * (decimal)Math.Pow(10, c.Scale)));
                        byte[] mb = new byte[16];
                        byte[] raw = mag.ToByteArray(isUnsigned: true);
                        Buffer.BlockCopy(raw, 0, mb, 0, Math.Min(16, raw.Length));
                        Byte(17); Byte((byte)(dec < 0 ? 0 : 1)); Bytes(mb);
                        break;
                    case Kind.DateTime:
                        DateTime? d = v is DateTime dt ? dt : Fn.ParseDate(v);
                        if (d == null) { Byte(0); break; }
                        Byte(8);
                        DateTime day = d.Value.Date;
                        Int((int)(day - new DateTime(1900, 1, 1)).TotalDays);
                        Int((int)Math.Round((d.Value - day).TotalMilliseconds * 0.3));
                        break;
                    case Kind.NVar:
                        if (v == null) { UShort(0xFFFF); break; }
                        byte[] b = Encoding.Unicode.GetBytes(Fn.Text(v));
                        UShort((ushort)b.Length); Bytes(b); break;
                    case Kind.VarBin:
                        if (v == null) { UShort(0xFFFF); break; }
                        byte[] vb = v as byte[] ?? Encoding.UTF8.GetBytes(Fn.Text(v));
                        UShort((ushort)vb.Length); Bytes(vb); break;
                    case Kind.NVarMax:
                    case Kind.VarBinMax:
                        if (v == null) { Long(-1); break; }
                        byte[] p = c.Kind == Kind.NVarMax ? Encoding.Unicode.GetBytes(Fn.Text(v)) : v as byte[] ?? Encoding.UTF8.GetBytes(Fn.Text(v));
                        Long(p.Length);
                        if (p.Length > 0) { Int(p.Length); Bytes(p); }
                        Int(0);
                        break;
                }
            }
            catch (FormatException) { throw new SqlError(245, "Conversion failed when converting the value '" + v + "' for column '" + c.Name + "'."); }
            catch (InvalidCastException) { throw new SqlError(245, "Conversion failed when converting the value '" + v + "' for column '" + c.Name + "'."); }
        }
    }

    /// <summary>Reads RPC parameters.</summary>
    class TdsIn
    {
        readonly byte[] b;
        int p;
        public TdsIn(byte[] data, int start) { b = data; p = start; }
        public bool More => p < b.Length;
        public byte Peek() => b[p];
        public byte Byte() => b[p++];
        public ushort UShort() { ushort v = BitConverter.ToUInt16(b, p); p += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(b, p); p += 4; return v; }
        public long Long() { long v = BitConverter.ToInt64(b, p); p += 8; return v; }
        public string Chars(int n) { string s = Encoding.Unicode.GetString(b, p, n * 2); p += n * 2; return s; }
        byte[] Take(int n) { byte[] r = new byte[n]; Buffer.BlockCopy(b, p, r, 0, n); p += n; return r; }

        public ParamType TypeInfo()
        {
            var t = new ParamType { Code = Byte() };
            switch (t.Code)
            {
                case 0x30: t.Len = 1; t.SqlType = "tinyint"; break;
                case 0x34: t.Len = 2; t.SqlType = "smallint"; break;
                case 0x38: t.Len = 4; t.SqlType = "int"; break;
                case 0x7F: t.Len = 8; t.SqlType = "bigint"; break;
                case 0x32: t.Len = 1; t.SqlType = "bit"; break;
                case 0x3B: t.Len = 4; t.SqlType = "real"; break;
                case 0x3E: t.Len = 8; t.SqlType = "float"; break;
                case 0x3D: t.Len = 8; t.SqlType = "datetime"; break;
                case 0x3A: t.Len = 4; t.SqlType = "smalldatetime"; break;
                case 0x3C: t.Len = 8; t.SqlType = "money"; break;
                case 0x7A: t.Len = 4; t.SqlType = "smallmoney"; break;
                case 0x1F: t.Len = 0; t.SqlType = "int"; break;
                case 0x26: t.Len = Byte(); t.SqlType = t.Len == 8 ? "bigint" : t.Len == 2 ? "smallint" : t.Len == 1 ? "tinyint" : "int"; break;
                case 0x68: t.Len = Byte(); t.SqlType = "bit"; break;
                case 0x6D: t.Len = Byte(); t.SqlType = "float"; break;
                case 0x6F: t.Len = Byte(); t.SqlType = "datetime"; break;
                case 0x6E: t.Len = Byte(); t.SqlType = "money"; break;
                case 0x24: t.Len = Byte(); t.SqlType = "uniqueidentifier"; break;
                case 0x6A: case 0x6C: t.Len = Byte(); t.Prec = Byte(); t.Scale = Byte(); t.SqlType = "decimal(" + t.Prec + "," + t.Scale + ")"; break;
                case 0x28: t.SqlType = "date"; break;
                case 0x29: case 0x2A: case 0x2B: t.Scale = Byte(); t.SqlType = "datetime2"; break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    t.Len = UShort(); t.Collation = Take(5); t.Plp = t.Len == 0xFFFF;
                    bool wide = t.Code == 0xE7 || t.Code == 0xEF;
                    t.SqlType = (wide ? "nvarchar(" : "varchar(") + (t.Plp ? "max" : (wide ? t.Len / 2 : t.Len).ToString()) + ")";
                    break;
                case 0xA5: case 0xAD:
                    t.Len = UShort(); t.Plp = t.Len == 0xFFFF; t.SqlType = "varbinary(" + (t.Plp ? "max" : t.Len.ToString()) + ")"; break;
                case 0x23: case 0x63:
                    t.Len = Int(); t.Collation = Take(5); t.SqlType = t.Code == 0x23 ? "text" : "ntext"; break;
                case 0x22: t.Len = Int(); t.SqlType = "image"; break;
                // Types such as sql_variant, xml, CLR user-defined types and table-valued
                // parameters are refused here, though SQL Server accepts them.
                default: throw new SqlError(8016, "The parameter type 0x" + t.Code.ToString("X2") + " is not supported by this server.");
            }
            return t;
        }

        Encoding Narrow(ParamType t)
        {
            int lcid = t.Collation == null ? 0x409 : (t.Collation[0] | (t.Collation[1] << 8) | ((t.Collation[2] & 0x0F) << 16));
            // Only four East Asian locale ids get their own code page. Narrow text under any other
            // collation is decoded as Windows-1252, where SQL Server would use the collation's own
            // code page.
            int cp = lcid == 0x804 ? 936 : lcid == 0x404 ? 950 : lcid == 0x411 ? 932 : lcid == 0x412 ? 949 : 1252;
            return Encoding.GetEncoding(cp);
        }

        byte[] Plp()
        {
            ulong total = (ulong)Long();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int n = Int();
                if (n == 0) break;
                ms.Write(Take(n), 0, n);
            }
            return ms.ToArray();
        }

        /// <summary>The value as SQLite stores it: long, double, string (dates 'yyyy-MM-dd HH:mm:ss.fff') or byte[].</summary>
        public object Value(ParamType t)
        {
            switch (t.Code)
            {
                case 0x1F: return null;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                {
                    byte[] raw;
                    if (t.Plp) raw = Plp();
                    else { int n = UShort(); raw = n == 0xFFFF ? null : Take(n); }
                    if (raw == null) return null;
                    if (t.Code == 0xA5 || t.Code == 0xAD) return raw;
                    return t.Code == 0xE7 || t.Code == 0xEF ? Encoding.Unicode.GetString(raw) : Narrow(t).GetString(raw);
                }
                case 0x23: case 0x63: case 0x22:
                {
                    int n = Int();
                    if (n == -1) return null;
                    byte[] raw = Take(n);
                    return t.Code == 0x22 ? raw : t.Code == 0x63 ? Encoding.Unicode.GetString(raw) : (object)Narrow(t).GetString(raw);
                }
            }
            int len;
            bool fixedLen = t.Code == 0x30 || t.Code == 0x34 || t.Code == 0x38 || t.Code == 0x7F || t.Code == 0x32 || t.Code == 0x3B
                || t.Code == 0x3E || t.Code == 0x3D || t.Code == 0x3A || t.Code == 0x3C || t.Code == 0x7A;
            len = fixedLen ? t.Len : Byte();
            if (len == 0) return null;
            switch (t.Code)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26: case 0x32: case 0x68:
                    long l = 0;
                    for (int i = 0; i < len; i++) l |= (long)b[p + i] << (8 * i);
                    if (len == 2) l = (short)l; else if (len == 4) l = (int)l;
                    p += len;
                    return l;
                case 0x3B: case 0x3E: case 0x6D:
                    double d = len == 4 ? BitConverter.ToSingle(b, p) : BitConverter.ToDouble(b, p);
                    p += len;
                    return d;
                case 0x3C: case 0x7A: case 0x6E:
                    long money = len == 4 ? Int() : ((long)Int() << 32) | (uint)Int();
                    // Money becomes a double here, as decimals do below, so digits beyond double
                    // precision are lost, unlike SQL Server, which keeps the exact value.
                    return money / 10000.0;
                case 0x3D: case 0x3A: case 0x6F:
                    DateTime dt = len == 4
                        ? new DateTime(1900, 1, 1).AddDays(UShort()).AddMinutes(UShort())
                        : new DateTime(1900, 1, 1).AddDays(Int()).AddMilliseconds(Math.Round((uint)Int() / 0.3));
                    return Fn.DateText(dt);
                case 0x24: return new Guid(Take(16)).ToString().ToUpperInvariant();
                case 0x6A: case 0x6C:
                {
                    bool pos = Byte() == 1;
                    byte[] mag = Take(len - 1);
                    var big = new System.Numerics.BigInteger(mag, isUnsigned: true);
                    double v = (double)big / Math.Pow(10, t.Scale);
                    return pos ? v : -v;
                }
                case 0x28: case 0x2A: case 0x2B:
                {
                    byte[] raw = Take(len);
                    int tb = t.Code == 0x28 ? 0 : len - 3;
                    DateTime r = new DateTime(1, 1, 1).AddDays(raw[tb] | (raw[tb + 1] << 8) | (raw[tb + 2] << 16));
                    if (tb > 0)
                    {
                        long ticks = 0;
                        for (int i = 0; i < tb; i++) ticks |= (long)raw[i] << (8 * i);
                        r = r.AddTicks(ticks * (long)Math.Pow(10, 7 - t.Scale));
                    }
                    return Fn.DateText(r);
                }
            }
            // Types that TypeInfo accepts but this method does not decode, such as time (0x29),
            // have their bytes skipped and arrive as null.
            p += len;
            return null;
        }
    }
}
