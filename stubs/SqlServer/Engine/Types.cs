// SQL Server stand-in (a test double, not the product): T-SQL and PostgreSQL types, value conversions, errors.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn.Engine
{
    /// <summary>A SQL Server error raised by the engine; Line 0 means "not yet placed".</summary>
    sealed class SqlError : Exception
    {
        public int Number; public byte Class, State; public string Proc = ""; public int Line;
        public SqlError(int number, string message, byte cls = 16, byte state = 1) : base(message)
        { Number = number; Class = cls; State = state; }
    }

    static class Types
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static Column Col(SqlType t, int len = -1, byte p = 18, byte s = 0, string name = null) =>
            new Column { Name = name, Type = t, Length = len, Precision = p, Scale = s };

        public static Column Named(Column c, string name) =>
            new Column { Name = name, Type = c.Type, Length = c.Length, Precision = c.Precision, Scale = c.Scale };

        /// <summary>A declared T-SQL type.</summary>
        public static Column FromTsql(DataTypeReference d)
        {
            // User-defined alias types other than sysname become nvarchar(max) here, while SQL
            // Server resolves them to their base types.
            if (d is not SqlDataTypeReference s)
                return d?.Name?.BaseIdentifier?.Value?.ToLowerInvariant() == "sysname" ? Col(SqlType.NVarChar, 128) : Col(SqlType.NVarChar);
            int Arg(int i, int def) => s.Parameters.Count <= i ? def : s.Parameters[i] is MaxLiteral ? -1 : int.Parse(s.Parameters[i].Value);
            switch (s.SqlDataTypeOption)
            {
                case SqlDataTypeOption.Bit: return Col(SqlType.Bit);
                case SqlDataTypeOption.TinyInt: return Col(SqlType.TinyInt);
                case SqlDataTypeOption.SmallInt: return Col(SqlType.SmallInt);
                case SqlDataTypeOption.Int: return Col(SqlType.Int);
                case SqlDataTypeOption.BigInt: return Col(SqlType.BigInt);
                case SqlDataTypeOption.Decimal: case SqlDataTypeOption.Numeric:
                    return Col(SqlType.Decimal, -1, (byte)Arg(0, 18), (byte)Arg(1, 0));
                case SqlDataTypeOption.Money: return Col(SqlType.Money, -1, 19, 4);
                // smallmoney shares money's storage here, so values outside smallmoney's range of
                // about ±214,748 are not rejected as SQL Server rejects them.
                case SqlDataTypeOption.SmallMoney: return Col(SqlType.Money, -1, 10, 4);
                case SqlDataTypeOption.Float: return Arg(0, 53) <= 24 ? Col(SqlType.Real) : Col(SqlType.Float);
                case SqlDataTypeOption.Real: return Col(SqlType.Real);
                case SqlDataTypeOption.NVarChar: return Col(SqlType.NVarChar, Arg(0, -1));
                case SqlDataTypeOption.VarChar: return Col(SqlType.VarChar, Arg(0, -1));
                case SqlDataTypeOption.NChar: return Col(SqlType.NChar, Arg(0, 1));
                case SqlDataTypeOption.Char: return Col(SqlType.Char, Arg(0, 1));
                case SqlDataTypeOption.NText: return Col(SqlType.NText);
                case SqlDataTypeOption.Text: return Col(SqlType.Text);
                case SqlDataTypeOption.UniqueIdentifier: return Col(SqlType.UniqueIdentifier);
                // datetime2 and datetimeoffset both become plain datetime here, unlike SQL Server,
                // which keeps datetime2's up to seven fractional digits and datetimeoffset's
                // time-zone offset.
                case SqlDataTypeOption.DateTime: case SqlDataTypeOption.DateTime2: case SqlDataTypeOption.DateTimeOffset:
                    return Col(SqlType.DateTime);
                case SqlDataTypeOption.SmallDateTime: return Col(SqlType.SmallDateTime);
                case SqlDataTypeOption.Date: return Col(SqlType.Date);
                case SqlDataTypeOption.Time: return Col(SqlType.Time);
                // binary(n) becomes varbinary here, so values are not padded with zero bytes to n
                // as SQL Server pads binary.
                case SqlDataTypeOption.VarBinary: case SqlDataTypeOption.Binary: return Col(SqlType.VarBinary, Arg(0, -1));
                case SqlDataTypeOption.Image: return Col(SqlType.Image);
                default: return Col(SqlType.NVarChar);
            }
        }

        /// <summary>The PostgreSQL type that stores a T-SQL type (bit and tinyint as smallint; text as citext, which
        /// compares, sorts and matches case-insensitively as SQL Server's default collation does).</summary>
        public static string Pg(Column c) => c.Type switch
        {
            SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt => "smallint",
            SqlType.Int => "integer",
            SqlType.BigInt => "bigint",
            SqlType.Decimal => $"numeric({c.Precision},{c.Scale})",
            SqlType.Money => "numeric(19,4)",
            SqlType.Float => "double precision",
            SqlType.Real => "real",
            SqlType.NVarChar or SqlType.VarChar or SqlType.NText or SqlType.Text => "citext",
            SqlType.NChar or SqlType.Char => $"char({Math.Max(c.Length, 1)})",
            SqlType.UniqueIdentifier => "uuid",
            SqlType.DateTime => "timestamp(3)",
            SqlType.SmallDateTime => "timestamp(0)",
            SqlType.Date => "date",
            SqlType.Time => "time",
            SqlType.VarBinary or SqlType.Image => "bytea",
            _ => "text",
        };

        /// <summary>A result column's type from PostgreSQL's type name (as Npgsql spells it).</summary>
        public static Column FromPg(string n)
        {
            var m = Regex.Match(n, @"\(([\d, ]+)\)");
            string b = m.Success ? n.Replace(m.Value, "") : n;
            string[] args = m.Success ? m.Groups[1].Value.Replace(" ", "").Split(',') : new string[0];
            switch (b.Trim())
            {
                case "smallint": return Col(SqlType.SmallInt);
                case "integer": return Col(SqlType.Int);
                case "bigint": return Col(SqlType.BigInt);
                case "numeric": return args.Length == 2 ? Col(SqlType.Decimal, -1, byte.Parse(args[0]), byte.Parse(args[1])) : Col(SqlType.Decimal, -1, 38, 255);
                case "double precision": return Col(SqlType.Float);
                case "real": return Col(SqlType.Real);
                case "boolean": return Col(SqlType.Bit);
                case "uuid": return Col(SqlType.UniqueIdentifier);
                case "timestamp without time zone": case "timestamp with time zone": return Col(SqlType.DateTime);
                case "date": return Col(SqlType.Date);
                case "time without time zone": return Col(SqlType.Time);
                case "bytea": return Col(SqlType.VarBinary);
                case "character varying": return Col(SqlType.NVarChar, args.Length == 1 ? int.Parse(args[0]) : -1);
                case "character": return Col(SqlType.NChar, args.Length == 1 ? int.Parse(args[0]) : 1);
                default: return Col(SqlType.NVarChar);
            }
        }

        /// <summary>1 numbers, 2 strings, 3 Guid, 4 dates, 5 binary.</summary>
        public static int Cat(SqlType t) => t switch
        {
            SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt or SqlType.Int or SqlType.BigInt or SqlType.Decimal
                or SqlType.Money or SqlType.Float or SqlType.Real => 1,
            SqlType.UniqueIdentifier => 3,
            SqlType.DateTime or SqlType.SmallDateTime or SqlType.Date or SqlType.Time => 4,
            SqlType.VarBinary or SqlType.Image => 5,
            _ => 2,
        };

        public static bool IsString(SqlType t) => Cat(t) == 2;

        /// <summary>A .NET value as the value of a T-SQL type; conversion failures are SQL Server's errors.</summary>
        public static object To(object v, Column c)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (v is DateOnly d0) v = d0.ToDateTime(TimeOnly.MinValue);
            try
            {
                switch (c.Type)
                {
                    case SqlType.Bit:
                        if (v is bool) return v;
                        if (v is string bs) { bs = bs.Trim().ToLowerInvariant(); if (bs == "true") return true; if (bs == "false") return false; }
                        return Num(v) != 0;
                    case SqlType.TinyInt: return Convert.ToByte(Int(v));
                    case SqlType.SmallInt: return Convert.ToInt16(Int(v));
                    case SqlType.Int: return Convert.ToInt32(Int(v));
                    case SqlType.BigInt: return Convert.ToInt64(Int(v));
                    case SqlType.Decimal: case SqlType.Money:
                        // Values are only rounded to the scale here, and a value too large for the
                        // precision is not rejected, whereas SQL Server raises error 8115, for
                        // example when converting 12345 to decimal(3,0).
                        return c.Scale > 28 ? Num(v) : Math.Round(Num(v), c.Type == SqlType.Money ? 4 : c.Scale, MidpointRounding.AwayFromZero);
                    case SqlType.Float: return v is string fs ? double.Parse(fs, Inv) : Convert.ToDouble(v, Inv);
                    case SqlType.Real: return v is string rs ? float.Parse(rs, Inv) : Convert.ToSingle(v, Inv);
                    case SqlType.UniqueIdentifier: return v is Guid ? v : v is byte[] gb ? new Guid(gb) : Guid.Parse(Str(v).Trim());
                    case SqlType.DateTime: case SqlType.SmallDateTime: case SqlType.Date:
                        if (v is DateTime) return v;
                        return DateTime.Parse(Str(v).Trim(), Inv);
                    case SqlType.Time: return v is TimeSpan ? v : v is DateTime dt ? dt.TimeOfDay : TimeSpan.Parse(Str(v), Inv);
                    case SqlType.VarBinary: case SqlType.Image:
                        return v is byte[] ? v : v is Guid g ? g.ToByteArray() : Encoding.Unicode.GetBytes(Str(v));
                    default:
                        var s = Str(v);
                        // char and nchar values are only cut to Length here and are never padded
                        // with spaces, whereas SQL Server pads char(n).
                        return c.Length > 0 && s.Length > c.Length ? s.Substring(0, c.Length) : s;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                // For values other than strings the .NET type name is used, so messages say int32
                // or double where SQL Server says int or float.
                string from = v is string ? "nvarchar" : v.GetType().Name.ToLowerInvariant();
                if (e is OverflowException) throw new SqlError(8115, $"Arithmetic overflow error converting expression to data type {Name(c)}.");
                if (c.Type == SqlType.UniqueIdentifier) throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
                if (Cat(c.Type) == 4) throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
                if (c.Type == SqlType.Decimal || c.Type == SqlType.Money) throw new SqlError(8114, $"Error converting data type {from} to numeric.");
                throw new SqlError(245, $"Conversion failed when converting the {from} value '{v}' to data type {Name(c)}.");
            }
        }

        public static string Name(Column c) => c.Type.ToString().ToLowerInvariant();

        static decimal Num(object v) => v switch
        {
            bool b => b ? 1 : 0,
            string s => decimal.Parse(s.Trim(), NumberStyles.Float, Inv),
            double d => (decimal)d,
            float f => (decimal)f,
            _ => Convert.ToDecimal(v, Inv),
        };

        static decimal Int(object v)
        {
            if (v is string s) return decimal.Parse(s.Trim(), NumberStyles.Integer, Inv);
            return decimal.Truncate(Num(v));
        }

        /// <summary>A value as SQL Server turns it into text.</summary>
        public static string Str(object v) => v switch
        {
            string s => s,
            bool b => b ? "1" : "0",
            DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.fff", Inv),
            Guid g => g.ToString().ToUpperInvariant(),
            byte[] a => Encoding.Unicode.GetString(a),
            IFormattable f => f.ToString(null, Inv),
            _ => v.ToString(),
        };

        /// <summary>A value bound as a PostgreSQL parameter: strings go untyped so PostgreSQL infers their type
        /// from the context, as SQL Server converts them implicitly.</summary>
        public static NpgsqlParameter Param(object v, Column c)
        {
            var p = new NpgsqlParameter();
            if (v is DateOnly d0) v = d0.ToDateTime(TimeOnly.MinValue);
            switch (v)
            {
                case null: case DBNull:
                    p.Value = DBNull.Value;
                    p.NpgsqlDbType = c == null ? NpgsqlDbType.Unknown : Cat(c.Type) switch
                    {
                        1 => c.Type is SqlType.Int ? NpgsqlDbType.Integer : c.Type is SqlType.BigInt ? NpgsqlDbType.Bigint
                            : c.Type is SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt ? NpgsqlDbType.Smallint
                            : c.Type is SqlType.Float or SqlType.Real ? NpgsqlDbType.Double : NpgsqlDbType.Numeric,
                        3 => NpgsqlDbType.Uuid,
                        4 => c.Type == SqlType.Date ? NpgsqlDbType.Date : c.Type == SqlType.Time ? NpgsqlDbType.Time : NpgsqlDbType.Timestamp,
                        5 => NpgsqlDbType.Bytea,
                        _ => NpgsqlDbType.Unknown,
                    };
                    return p;
                case string s: p.Value = s; p.NpgsqlDbType = NpgsqlDbType.Unknown; return p;
                case bool b: p.Value = (short)(b ? 1 : 0); p.NpgsqlDbType = NpgsqlDbType.Smallint; return p;
                case byte x: p.Value = (short)x; p.NpgsqlDbType = NpgsqlDbType.Smallint; return p;
                case short x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Smallint; return p;
                case int x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Integer; return p;
                case long x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Bigint; return p;
                case decimal x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Numeric; return p;
                case double x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Double; return p;
                case float x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Real; return p;
                case Guid x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Uuid; return p;
                case DateTime x: p.Value = DateTime.SpecifyKind(x, DateTimeKind.Unspecified); p.NpgsqlDbType = NpgsqlDbType.Timestamp; return p;
                case TimeSpan x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Time; return p;
                case byte[] x: p.Value = x; p.NpgsqlDbType = NpgsqlDbType.Bytea; return p;
                default: p.Value = Str(v); p.NpgsqlDbType = NpgsqlDbType.Unknown; return p;
            }
        }

        /// <summary>A T-SQL declaration text for error messages, e.g. nvarchar(50).</summary>
        public static string Decl(Column c) => c.Type switch
        {
            SqlType.NVarChar or SqlType.VarChar or SqlType.NChar or SqlType.Char or SqlType.VarBinary =>
                $"{Name(c)}({(c.Length < 0 ? "max" : c.Length.ToString())})",
            SqlType.Decimal => $"decimal({c.Precision},{c.Scale})",
            _ => Name(c),
        };
    }
}
