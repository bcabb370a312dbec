// SQL Server stand-in: TDS 7.4 encoding helpers (tokens, parameter decoding, result column encoding) for the stand-in server.
using System.Data.Common;
using System.Data.SqlTypes;
using System.Text;

namespace SqlServerStandIn;

/// <summary>An error to send back to the client as a SQL Server ERROR token.</summary>
sealed class TdsError(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

/// <summary>Reads little-endian TDS fields from a message body.</summary>
sealed class Reader(byte[] data, int pos = 0)
{
    public int Pos = pos;
    public bool More => Pos < data.Length;
    public byte Peek => data[Pos];
    public byte U8() => data[Pos++];
    public ushort U16() { var v = BitConverter.ToUInt16(data, Pos); Pos += 2; return v; }
    public uint U32() { var v = BitConverter.ToUInt32(data, Pos); Pos += 4; return v; }
    public ulong U64() { var v = BitConverter.ToUInt64(data, Pos); Pos += 8; return v; }
    public byte[] Take(int n) { var v = data.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
    public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));
    public string BVar() => Str(U8());
    public string UsVar() => Str(U16());

    /// <summary>Skips the ALL_HEADERS block (transaction descriptor etc.) of RPC, SQL batch and TM requests.</summary>
    public void SkipAllHeaders() { int total = (int)BitConverter.ToUInt32(data, Pos); Pos += total; }
}

/// <summary>A TYPE_INFO as the client sends it for an RPC parameter.</summary>
sealed class TypeInfo
{
    public byte Type;
    public int Len;          // fixed length, max length, or 0xFFFF for PLP (max) types
    public byte Prec, Scale;
    public bool Fixed, Plp;

    public static TypeInfo Read(Reader r)
    {
        var t = new TypeInfo { Type = r.U8() };
        switch (t.Type)
        {
            case 0x1F: t.Fixed = true; break;                                           // NULL
            case 0x30: case 0x32: t.Fixed = true; t.Len = 1; break;                     // INT1, BIT
            case 0x34: t.Fixed = true; t.Len = 2; break;                                // INT2
            case 0x38: case 0x3A: case 0x3B: case 0x7A: t.Fixed = true; t.Len = 4; break; // INT4, DATETIM4, FLT4, MONEY4
            case 0x7F: case 0x3D: case 0x3E: case 0x3C: t.Fixed = true; t.Len = 8; break; // INT8, DATETIME, FLT8, MONEY
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: t.Len = r.U8(); break; // GUID, INTN, BITN, FLTN, MONEYN, DATETIMN
            case 0x6A: case 0x6C: t.Len = r.U8(); t.Prec = r.U8(); t.Scale = r.U8(); break; // DECIMALN, NUMERICN
            case 0x28: break;                                                           // DATEN
            case 0x29: case 0x2A: case 0x2B: t.Scale = r.U8(); break;                   // TIMEN, DATETIME2N, DATETIMEOFFSETN
            case 0xA5: case 0xAD: t.Len = r.U16(); t.Plp = t.Len == 0xFFFF; break;     // BIGVARBINARY, BIGBINARY
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:                                 // BIGVARCHAR, BIGCHAR, NVARCHAR, NCHAR
                // The five collation bytes are read and dropped, and Decode turns every varchar,
                // char and text value into a string as Latin-1, whereas SQL Server decodes such
                // values by the code page of the collation that the client sent.
                t.Len = r.U16(); t.Plp = t.Len == 0xFFFF; r.Take(5); break;
            case 0x22: t.Len = (int)r.U32(); break;                                     // IMAGE
            case 0x23: case 0x63: t.Len = (int)r.U32(); r.Take(5); break;               // TEXT, NTEXT
            case 0xF1:                                                                  // XML
                t.Plp = true;
                // The XML schema collection names are read and dropped, so a typed XML parameter
                // is never checked against its schema, as SQL Server would check it.
                if (r.U8() != 0) { r.BVar(); r.BVar(); r.UsVar(); }
                break;
            // Any other type, such as sql_variant, a user-defined type or a table-valued
            // parameter, fails here with error 8016, though SQL Server accepts these as RPC
            // parameters.
            default: throw new TdsError(8016, $"The stand-in does not support TDS type 0x{t.Type:X2} in RPC parameters.");
        }
        return t;
    }

    /// <summary>Reads the value that follows this TYPE_INFO and turns it into a value for MySqlConnector (null for NULL).</summary>
    public object ReadValue(Reader r)
    {
        byte[] b;
        if (Fixed) b = r.Take(Len);
        else if (Plp)
        {
            ulong total = r.U64();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (uint n = r.U32(); n != 0; n = r.U32()) ms.Write(r.Take((int)n));
            b = ms.ToArray();
        }
        else if (Type is 0xA5 or 0xAD or 0xA7 or 0xAF or 0xE7 or 0xEF)
        {
            int n = r.U16();
            if (n == 0xFFFF) return null;
            b = r.Take(n);
        }
        else if (Type is 0x22 or 0x23 or 0x63)
        {
            int n = (int)r.U32();
            if (n == -1) return null;
            b = r.Take(n);
        }
        else
        {
            int n = r.U8();
            if (n == 0) return null;
            b = r.Take(n);
        }
        if (Type == 0x1F) return null;
        return Decode(b);
    }

    object Decode(byte[] b)
    {
        switch (Type)
        {
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                return b.Length switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => (object)BitConverter.ToInt64(b) };
            case 0x32: case 0x68: return b[0] != 0;
            case 0x3B: case 0x3E: case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x3C: case 0x7A: case 0x6E:
                return b.Length == 4 ? BitConverter.ToInt32(b) / 10000m
                    : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
            case 0x3D: case 0x3A: case 0x6F:
                if (b.Length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
                // 1/300 s ticks, rounded to whole milliseconds as SQL Server shows datetime values
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds((BitConverter.ToUInt32(b, 4) * 10L + 1) / 3);
            case 0x6A: case 0x6C:
                {
                    var bits = new int[4];
                    Buffer.BlockCopy(b, 1, bits, 0, b.Length - 1);
                    var d = new SqlDecimal(Prec, Scale, b[0] == 1, bits);
                    try { return d.Value; } catch (OverflowException) { return d.ToString(); }
                }
            case 0x28: return DateTime.MinValue.AddDays(Int(b, 0, 3));
            case 0x29: return new TimeSpan(Ticks(b, 0, b.Length));
            case 0x2A: return DateTime.MinValue.AddDays(Int(b, b.Length - 3, 3)).AddTicks(Ticks(b, 0, b.Length - 3));
            case 0x2B:
                {
                    var utc = DateTime.MinValue.AddDays(Int(b, b.Length - 5, 3)).AddTicks(Ticks(b, 0, b.Length - 5));
                    return utc.AddMinutes(BitConverter.ToInt16(b, b.Length - 2));
                }
            case 0x24: return new Guid(b).ToString();
            case 0xA7: case 0xAF: case 0x23: return Encoding.Latin1.GetString(b);
            case 0xE7: case 0xEF: case 0x63: case 0xF1: return Encoding.Unicode.GetString(b);
            default: return b; // binary types
        }
    }

    static long Int(byte[] b, int at, int n) { long v = 0; for (int i = n - 1; i >= 0; i--) v = (v << 8) | b[at + i]; return v; }
    long Ticks(byte[] b, int at, int n) { long v = Int(b, at, n); for (int s = Scale; s < 7; s++) v *= 10; return v; }
}

/// <summary>The TDS type a result column or output value goes back as.</summary>
enum Kind { Bit, Int, BigInt, Dec, Float, Date, DateTime, Time, Text, Binary }

sealed record Col(string Name, Kind Kind, byte Prec = 0, byte Scale = 0)
{
    public static Col For(string name, Type t, string dbType, DbColumn schema)
    {
        if (t == typeof(bool)) return new Col(name, Kind.Bit);
        if (t == typeof(sbyte) || t == typeof(byte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int)) return new Col(name, Kind.Int);
        if (t == typeof(uint) || t == typeof(long)) return new Col(name, Kind.BigInt);
        if (t == typeof(ulong)) return new Col(name, Kind.Dec, 20, 0);
        if (t == typeof(decimal))
        {
            // TDS stops at precision 38; wider MariaDB decimals (e.g. user variables: 81,38) keep at most 12 decimals
            int p = schema?.NumericPrecision ?? 39, s = Math.Clamp(schema?.NumericScale ?? 12, 0, 38);
            if (p > 38) { p = 38; s = Math.Min(s, 12); }
            return new Col(name, Kind.Dec, (byte)Math.Max(p, 1), (byte)Math.Min(s, Math.Max(p, 1)));
        }
        if (t == typeof(float) || t == typeof(double)) return new Col(name, Kind.Float);
        if (t == typeof(DateTime)) return new Col(name, dbType.Equals("DATE", StringComparison.OrdinalIgnoreCase) ? Kind.Date : Kind.DateTime);
        if (t == typeof(DateOnly)) return new Col(name, Kind.Date);
        if (t == typeof(TimeSpan)) return new Col(name, Kind.Time);
        if (t == typeof(byte[])) return new Col(name, Kind.Binary);
        return new Col(name, Kind.Text);
    }

    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // SQL_Latin1_General_CP1_CI_AS

    public void WriteTypeInfo(BinaryWriter w)
    {
        // Every column goes out as one of ten fixed types. Text is always nvarchar(max) with one
        // collation, binary is varbinary(max), date-times are datetime2(7) and times are time(7),
        // whereas SQL Server describes each column by its declared type.
        switch (Kind)
        {
            case Kind.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
            case Kind.Int: w.Write((byte)0x26); w.Write((byte)4); break;
            case Kind.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
            case Kind.Dec: w.Write((byte)0x6A); w.Write((byte)17); w.Write(Prec); w.Write(Scale); break;
            case Kind.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
            case Kind.Date: w.Write((byte)0x28); break;
            case Kind.DateTime: w.Write((byte)0x2A); w.Write((byte)7); break;
            case Kind.Time: w.Write((byte)0x29); w.Write((byte)7); break;
            case Kind.Text: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
            case Kind.Binary: w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
        }
    }

    public void WriteValue(BinaryWriter w, object v)
    {
        if (v == null || v is DBNull)
        {
            if (Kind is Kind.Text or Kind.Binary) w.Write(ulong.MaxValue); else w.Write((byte)0);
            return;
        }
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        switch (Kind)
        {
            case Kind.Bit: w.Write((byte)1); w.Write((byte)(Convert.ToBoolean(v, inv) ? 1 : 0)); break;
            case Kind.Int: w.Write((byte)4); w.Write(Convert.ToInt32(v, inv)); break;
            case Kind.BigInt: w.Write((byte)8); w.Write(Convert.ToInt64(v, inv)); break;
            case Kind.Float: w.Write((byte)8); w.Write(Convert.ToDouble(v, inv)); break;
            case Kind.Dec:
                {
                    var d = SqlDecimal.ConvertToPrecScale(new SqlDecimal(Convert.ToDecimal(v, inv)), Prec, Scale);
                    w.Write((byte)17); w.Write((byte)(d.IsPositive ? 1 : 0));
                    foreach (int x in d.Data) w.Write(x);
                    break;
                }
            case Kind.Date: w.Write((byte)3); Bytes(w, Days(v), 3); break;
            case Kind.DateTime:
                {
                    var dt = (DateTime)v;
                    w.Write((byte)8); Bytes(w, dt.TimeOfDay.Ticks, 5); Bytes(w, Days(dt), 3);
                    break;
                }
            case Kind.Time:
                {
                    var ts = (TimeSpan)v;
                    if (ts < TimeSpan.Zero || ts.Ticks >= TimeSpan.TicksPerDay) throw new TdsError(50000, $"TIME value {ts} is outside 00:00..24:00.");
                    w.Write((byte)5); Bytes(w, ts.Ticks, 5);
                    break;
                }
            case Kind.Text: Plp(w, Encoding.Unicode.GetBytes(v is string s ? s : Convert.ToString(v, inv))); break;
            case Kind.Binary: Plp(w, v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, inv))); break;
        }
    }

    static long Days(object v) => v is DateOnly d ? d.DayNumber : ((DateTime)v - DateTime.MinValue).Days;
    static void Bytes(BinaryWriter w, long v, int n) { for (int i = 0; i < n; i++, v >>= 8) w.Write((byte)v); }

    static void Plp(BinaryWriter w, byte[] b)
    {
        w.Write((ulong)b.Length);
        if (b.Length > 0) { w.Write((uint)b.Length); w.Write(b); }
        w.Write(0u);
    }
}

/// <summary>Writers for the server's tokens.</summary>
static class Tokens
{
    public static void BVar(BinaryWriter w, string s) { s ??= ""; if (s.Length > 255) s = s[..255]; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    public static void UsVar(BinaryWriter w, string s) { if (s.Length > 65535) s = s[..65535]; w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    /// <summary>A token with a 2-byte length before its body.</summary>
    static void Sized(BinaryWriter w, byte token, Action<BinaryWriter> body)
    {
        var ms = new MemoryStream();
        using (var b = new BinaryWriter(ms, Encoding.Unicode, true)) body(b);
        w.Write(token); w.Write((ushort)ms.Length); w.Write(ms.ToArray());
    }

    public static void EnvChange(BinaryWriter w, byte type, string newValue, string oldValue) =>
        Sized(w, 0xE3, b => { b.Write(type); BVar(b, newValue); BVar(b, oldValue); });

    public static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue) =>
        Sized(w, 0xE3, b => { b.Write(type); b.Write((byte)newValue.Length); b.Write(newValue); b.Write((byte)oldValue.Length); b.Write(oldValue); });

    public static void Error(BinaryWriter w, int number, byte severity, string message, string proc = "") =>
        Sized(w, 0xAA, b => { b.Write(number); b.Write((byte)1); b.Write(severity); UsVar(b, message); BVar(b, "SQLSTANDIN"); BVar(b, proc); b.Write(1); });

    /// <summary>
    /// The reply names TDS 7.4 and one fixed program version whatever the client asked for, while
    /// SQL Server answers with the TDS version it agrees on with the client.
    /// </summary>
    public static void LoginAck(BinaryWriter w) =>
        Sized(w, 0xAD, b => { b.Write((byte)1); b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BVar(b, "Microsoft SQL Server"); b.Write(new byte[] { 15, 0, 0x07, 0xD0 }); });

    public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    public const ushort More = 0x01, HasError = 0x02, Count = 0x10, Attention = 0x20;

    public static void DoneToken(BinaryWriter w, byte token, ushort status, ushort curCmd, long rows)
    {
        w.Write(token); w.Write(status); w.Write(curCmd); w.Write(rows);
    }

    public static void ColMetadata(BinaryWriter w, Col[] cols)
    {
        w.Write((byte)0x81); w.Write((ushort)cols.Length);
        foreach (var c in cols)
        {
            // Each column gets user type 0 and only the nullable flag, never identity or
            // updatable, while SQL Server sets these per column.
            w.Write(0u); w.Write((ushort)0x0001); // user type, flags: nullable
            c.WriteTypeInfo(w);
            BVar(w, c.Name);
        }
    }

    public static void ReturnValue(BinaryWriter w, int ordinal, string name, Col c, object value)
    {
        w.Write((byte)0xAC); w.Write((ushort)ordinal); BVar(w, name);
        w.Write((byte)0x01); w.Write(0u); w.Write((ushort)0x0001); // output parameter, user type, flags: nullable
        c.WriteTypeInfo(w);
        c.WriteValue(w, value);
    }
}
