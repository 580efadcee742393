// Part of the SQL Server stand-in (a test double, not the product): TDS byte reading/writing and the data types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn.Tds
{
    /// <summary>Reads little-endian values from a request's payload.</summary>
    sealed class Rd
    {
        readonly byte[] b;
        public int P;
        public Rd(byte[] b) { this.b = b; }
        public bool More => P < b.Length;
        public int Left => b.Length - P;
        public byte Peek => b[P];
        public byte U8() => b[P++];
        public int U16() { P += 2; return BitConverter.ToUInt16(b, P - 2); }
        public int I32() { P += 4; return BitConverter.ToInt32(b, P - 4); }
        public long I64() { P += 8; return BitConverter.ToInt64(b, P - 8); }
        public byte[] Bytes(int n) { P += n; return b.AsSpan(P - n, n).ToArray(); }
        public string Str(int chars) { P += chars * 2; return Encoding.Unicode.GetString(b, P - chars * 2, chars * 2); }
        public string BStr() => Str(U8());
        public long UInt(int n) { long v = 0; for (int i = 0; i < n; i++) v |= (long)U8() << (8 * i); return v; }
        /// <summary>ALL_HEADERS (transaction descriptor etc.): skipped.</summary>
        public void SkipHeaders() { P += I32(); }
    }

    /// <summary>Builds a reply's token stream.</summary>
    sealed class W
    {
        public readonly MemoryStream M = new MemoryStream();
        public int Pos => (int)M.Length;
        public void U8(int v) => M.WriteByte((byte)v);
        public void U16(int v) { U8(v); U8(v >> 8); }
        public void I32(int v) { U16(v); U16(v >> 16); }
        public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
        public void Raw(byte[] b) => M.Write(b, 0, b.Length);
        public void Str(string s) => Raw(Encoding.Unicode.GetBytes(s));
        public void BStr(string s) { s ??= ""; if (s.Length > 255) s = s.Substring(0, 255); U8(s.Length); Str(s); }
        /// <summary>A token with a 2-byte length before its body.</summary>
        public void Token(byte type, Action<W> body)
        {
            var w = new W();
            body(w);
            U8(type); U16(w.Pos); w.M.WriteTo(M);
        }
    }

    static class TdsData
    {
        /// <summary>Arabic_CI_AS (LCID 0x0401, code page 1256), the collation of the databases the DAL targets.</summary>
        public static readonly byte[] Collation = { 0x01, 0x04, 0xD0, 0x00, 0x00 };
        static readonly Encoding Ansi;
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static TdsData()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Ansi = Encoding.GetEncoding(1256);
        }

        static long Pow10(int n) { long v = 1; while (n-- > 0) v *= 10; return v; }

        static byte[] Plp(Rd r)
        {
            if (r.I64() == -1) return null;
            var ms = new MemoryStream();
            for (int n; (n = r.I32()) != 0;) ms.Write(r.Bytes(n));
            return ms.ToArray();
        }

        /// <summary>One RPC parameter: name, status flags, TYPE_INFO and value.</summary>
        public static Parameter ReadParam(Rd r)
        {
            var p = new Parameter { Name = r.BStr() };
            int flags = r.U8(), t = r.U8(), n;
            var c = p.Type = new Column { Name = p.Name };
            object v = DBNull.Value;
            switch (t)
            {
                case 0x26: // INTN
                    c.Type = r.U8() switch { 1 => SqlType.TinyInt, 2 => SqlType.SmallInt, 8 => SqlType.BigInt, _ => SqlType.Int };
                    n = r.U8();
                    if (n > 0) v = n switch { 1 => r.U8(), 2 => (short)r.U16(), 4 => r.I32(), _ => (object)r.I64() };
                    break;
                case 0x68: // BITN
                    r.U8(); c.Type = SqlType.Bit;
                    if (r.U8() > 0) v = r.U8() != 0;
                    break;
                case 0x6A: case 0x6C: // DECIMALN, NUMERICN
                    r.U8(); c.Type = SqlType.Decimal; c.Precision = r.U8(); c.Scale = r.U8();
                    n = r.U8();
                    if (n > 0)
                    {
                        bool neg = r.U8() == 0;
                        var m = r.Bytes(n - 1);
                        Array.Resize(ref m, 16);
                        v = new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), neg, c.Scale);
                    }
                    break;
                case 0x6E: // MONEYN
                    r.U8(); c.Type = SqlType.Money;
                    n = r.U8();
                    if (n == 8) { long hi = r.I32(); v = ((hi << 32) | (uint)r.I32()) / 10000m; }
                    else if (n == 4) v = r.I32() / 10000m;
                    break;
                case 0x6D: // FLTN
                    c.Type = r.U8() == 4 ? SqlType.Real : SqlType.Float;
                    n = r.U8();
                    if (n == 4) v = BitConverter.Int32BitsToSingle(r.I32());
                    else if (n == 8) v = BitConverter.Int64BitsToDouble(r.I64());
                    break;
                case 0x24: // GUIDTYPE
                    r.U8(); c.Type = SqlType.UniqueIdentifier;
                    if (r.U8() > 0) v = new Guid(r.Bytes(16));
                    break;
                case 0x6F: // DATETIMN
                    r.U8(); c.Type = SqlType.DateTime;
                    n = r.U8();
                    if (n == 8) v = Base1900.AddDays(r.I32()).AddTicks((long)((uint)r.I32() * 10_000_000.0 / 300 + 0.5));
                    else if (n == 4) { c.Type = SqlType.SmallDateTime; v = Base1900.AddDays(r.U16()).AddMinutes(r.U16()); }
                    break;
                case 0x28: // DATEN
                    c.Type = SqlType.Date;
                    if (r.U8() > 0) v = new DateTime(r.UInt(3) * TimeSpan.TicksPerDay);
                    break;
                case 0x29: case 0x2A: // TIMEN, DATETIME2N
                {
                    c.Type = t == 0x29 ? SqlType.Time : SqlType.DateTime;
                    long unit = Pow10(7 - r.U8());
                    n = r.U8();
                    if (n == 0) break;
                    long ticks = r.UInt(t == 0x29 ? n : n - 3) * unit;
                    v = t == 0x29 ? new TimeSpan(ticks) : (object)new DateTime(r.UInt(3) * TimeSpan.TicksPerDay + ticks);
                    break;
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // N/VARCHAR, N/CHAR, VARBINARY, BINARY
                {
                    int max = r.U16();
                    bool bin = t == 0xA5 || t == 0xAD, uni = t == 0xE7 || t == 0xEF;
                    if (!bin) r.Bytes(5); // collation
                    c.Type = t switch { 0xE7 => SqlType.NVarChar, 0xEF => SqlType.NChar, 0xA7 => SqlType.VarChar, 0xAF => SqlType.Char, _ => SqlType.VarBinary };
                    c.Length = max == 0xFFFF ? -1 : uni ? max / 2 : max;
                    byte[] b;
                    if (max == 0xFFFF) b = Plp(r);
                    else { n = r.U16(); b = n == 0xFFFF ? null : r.Bytes(n); }
                    if (b != null) v = bin ? b : (uni ? Encoding.Unicode : Ansi).GetString(b);
                    break;
                }
                case 0x63: case 0x23: case 0x22: // NTEXT, TEXT, IMAGE (SqlClient's type for text over 4000 characters)
                {
                    r.I32(); // max length
                    if (t != 0x22) r.Bytes(5); // collation
                    c.Type = t == 0x63 ? SqlType.NText : t == 0x23 ? SqlType.Text : SqlType.Image;
                    c.Length = -1;
                    n = r.I32();
                    if (n >= 0) { var b = r.Bytes(n); v = t == 0x22 ? b : (object)(t == 0x63 ? Encoding.Unicode : Ansi).GetString(b); }
                    break;
                }
                default:
                    throw new NotSupportedException($"parameter {p.Name}: TDS type 0x{t:X2} is not supported");
            }
            p.IsOutput = (flags & 1) != 0;
            p.Value = (flags & 2) != 0 ? null : v; // "default": SqlClient's C# null
            return p;
        }

        static bool IsBinary(Column c) => c.Type == SqlType.VarBinary || c.Type == SqlType.Image;
        static bool IsVarLen(Column c) => (c.Type >= SqlType.NVarChar && c.Type <= SqlType.Text) || IsBinary(c);
        static bool IsPlp(Column c) => IsVarLen(c) && (c.Length < 0 || c.Length > (IsBinary(c) ? 8000 : 4000));
        static int DecBytes(int precision) => precision <= 9 ? 4 : precision <= 19 ? 8 : precision <= 28 ? 12 : 16;

        /// <summary>A column with a concrete type: Variant (or no type) is chosen from the values.</summary>
        public static Column Concrete(Column c, IEnumerable<object> values)
        {
            if (c != null && c.Type != SqlType.Variant) return c;
            var vs = values.Where(x => x != null && !(x is DBNull)).ToList();
            var r = new Column { Name = c?.Name ?? "", Precision = 38 };
            r.Type = vs.FirstOrDefault() switch
            {
                bool _ => SqlType.Bit, byte _ => SqlType.TinyInt, short _ => SqlType.SmallInt, int _ => SqlType.Int,
                long _ => SqlType.BigInt, decimal _ => SqlType.Decimal, double _ => SqlType.Float, float _ => SqlType.Real,
                Guid _ => SqlType.UniqueIdentifier, DateTime _ => SqlType.DateTime, DateOnly _ => SqlType.Date,
                TimeSpan _ => SqlType.Time, TimeOnly _ => SqlType.Time, byte[] _ => SqlType.VarBinary, _ => SqlType.NVarChar
            };
            if (r.Type == SqlType.Decimal) r.Scale = (byte)Math.Min(vs.OfType<decimal>().Max(d => (int)d.Scale), 28);
            return r;
        }

        public static void TypeInfo(W w, Column c)
        {
            switch (c.Type)
            {
                case SqlType.Bit: w.U8(0x68); w.U8(1); break;
                case SqlType.TinyInt: w.U8(0x26); w.U8(1); break;
                case SqlType.SmallInt: w.U8(0x26); w.U8(2); break;
                case SqlType.Int: w.U8(0x26); w.U8(4); break;
                case SqlType.BigInt: w.U8(0x26); w.U8(8); break;
                case SqlType.Decimal: w.U8(0x6A); w.U8(DecBytes(c.Precision) + 1); w.U8(c.Precision); w.U8(c.Scale); break;
                case SqlType.Money: w.U8(0x6E); w.U8(8); break;
                case SqlType.Float: w.U8(0x6D); w.U8(8); break;
                case SqlType.Real: w.U8(0x6D); w.U8(4); break;
                case SqlType.UniqueIdentifier: w.U8(0x24); w.U8(16); break;
                case SqlType.DateTime: case SqlType.SmallDateTime: w.U8(0x6F); w.U8(8); break;
                case SqlType.Date: w.U8(0x28); break;
                case SqlType.Time: w.U8(0x29); w.U8(7); break;
                case SqlType.VarBinary: case SqlType.Image: w.U8(0xA5); w.U16(IsPlp(c) ? 0xFFFF : Math.Max(c.Length, 1)); break;
                default: w.U8(0xE7); w.U16(IsPlp(c) ? 0xFFFF : Math.Max(c.Length, 1) * 2); w.Raw(Collation); break;
            }
        }

        static DateTime ToDateTime(object v) => v switch
        {
            DateTime d => d, DateTimeOffset o => o.DateTime, DateOnly d => d.ToDateTime(TimeOnly.MinValue),
            _ => Convert.ToDateTime(v, Inv)
        };

        public static void Value(W w, Column c, object v)
        {
            if (v == null || v is DBNull)
            {
                if (IsPlp(c)) w.I64(-1);
                else if (IsVarLen(c)) w.U16(0xFFFF);
                else w.U8(0);
                return;
            }
            switch (c.Type)
            {
                case SqlType.Bit: w.U8(1); w.U8(Convert.ToBoolean(v, Inv) ? 1 : 0); break;
                case SqlType.TinyInt: w.U8(1); w.U8(Convert.ToByte(v, Inv)); break;
                case SqlType.SmallInt: w.U8(2); w.U16(Convert.ToInt16(v, Inv)); break;
                case SqlType.Int: w.U8(4); w.I32(Convert.ToInt32(v, Inv)); break;
                case SqlType.BigInt: w.U8(8); w.I64(Convert.ToInt64(v, Inv)); break;
                case SqlType.Decimal:
                {
                    int n = DecBytes(c.Precision);
                    decimal d = Math.Round(Convert.ToDecimal(v, Inv), Math.Min((int)c.Scale, 28), MidpointRounding.AwayFromZero);
                    var bits = decimal.GetBits(d);
                    var m = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
                    m *= BigInteger.Pow(10, Math.Max(0, c.Scale - d.Scale));
                    var b = m.ToByteArray();
                    Array.Resize(ref b, n);
                    w.U8(n + 1); w.U8(d < 0 ? 0 : 1); w.Raw(b);
                    break;
                }
                case SqlType.Money:
                {
                    long m = (long)Math.Round(Convert.ToDecimal(v, Inv) * 10000m);
                    w.U8(8); w.I32((int)(m >> 32)); w.I32((int)m);
                    break;
                }
                case SqlType.Float: w.U8(8); w.I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, Inv))); break;
                case SqlType.Real: w.U8(4); w.I32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v, Inv))); break;
                case SqlType.UniqueIdentifier:
                    w.U8(16);
                    w.Raw((v is Guid g ? g : v is byte[] gb ? new Guid(gb) : Guid.Parse(Convert.ToString(v, Inv))).ToByteArray());
                    break;
                case SqlType.DateTime: case SqlType.SmallDateTime:
                {
                    var d = ToDateTime(v);
                    long t = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    int days = (d.Date - Base1900).Days;
                    if (t >= 300L * 86400) { days++; t = 0; }
                    w.U8(8); w.I32(days); w.I32((int)t);
                    break;
                }
                case SqlType.Date:
                {
                    long days = ToDateTime(v).Ticks / TimeSpan.TicksPerDay;
                    w.U8(3); w.U16((int)days); w.U8((int)(days >> 16));
                    break;
                }
                case SqlType.Time:
                {
                    long t = v switch { TimeSpan s => s.Ticks, TimeOnly o => o.Ticks, DateTime d => d.TimeOfDay.Ticks, _ => TimeSpan.Parse(Convert.ToString(v, Inv), Inv).Ticks };
                    w.U8(5); w.I32((int)t); w.U8((int)(t >> 32));
                    break;
                }
                default:
                {
                    var b = IsBinary(c) ? (v is Guid bg ? bg.ToByteArray() : (byte[])v)
                        : Encoding.Unicode.GetBytes(v as string ?? (v is DateTime dt ? dt.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv) : Convert.ToString(v, Inv)));
                    if (!IsPlp(c)) { w.U16(b.Length); w.Raw(b); break; }
                    w.I64(b.Length);
                    if (b.Length > 0) { w.I32(b.Length); w.Raw(b); }
                    w.I32(0);
                    break;
                }
            }
        }

        /// <summary>COLMETADATA and the ROW tokens of a result set.</summary>
        public static void Table(W w, ResultSet rs)
        {
            var cols = rs.Columns.Select((c, i) => Concrete(c, rs.Rows.Select(r => r[i]))).ToList();
            w.U8(0x81); w.U16(cols.Count);
            foreach (var c in cols)
            {
                w.I32(0); w.U16(0x0009); // user type; flags: nullable, updatability unknown
                TypeInfo(w, c);
                w.BStr(c.Name);
            }
            foreach (var row in rs.Rows)
            {
                w.U8(0xD1);
                for (int i = 0; i < cols.Count; i++) Value(w, cols[i], row[i]);
            }
        }
    }
}
