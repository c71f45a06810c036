// The SQL Server stand-in: a TDS front for PostgreSQL, replacing SQL Server which can't be had here.
// This file reads and writes TDS: packets and messages, tokens, and the wire form of the data types.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServer;

/// <summary>One client message (all packets up to end-of-message joined).</summary>
sealed class TdsMessage
{
    public const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;
    public byte Type;
    public byte Status; // 0x08 / 0x10: reset the connection before this request
    public byte[] Data;
    public bool ResetConnection => (Status & 0x18) != 0;
}

/// <summary>Reads packets from the socket and sends replies split into packets of the agreed size.</summary>
sealed class TdsChannel
{
    readonly NetworkStream stream;
    public int PacketSize = 4096;

    public TdsChannel(NetworkStream stream) { this.stream = stream; }

    /// <summary>The next whole message, or null when the client has closed the connection.</summary>
    public TdsMessage Read()
    {
        var header = new byte[8];
        var body = new MemoryStream();
        TdsMessage msg = null;
        while (true)
        {
            if (!ReadExactly(header)) return null;
            int len = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            var part = new byte[len - 8];
            if (!ReadExactly(part)) return null;
            msg ??= new TdsMessage { Type = header[0], Status = header[1] };
            body.Write(part);
            if ((header[1] & 0x01) != 0) break; // end of message
        }
        msg.Data = body.ToArray();
        return msg;
    }

    bool ReadExactly(byte[] buf)
    {
        int got = 0;
        while (got < buf.Length)
        {
            int n = stream.Read(buf, got, buf.Length - got);
            if (n == 0) return false;
            got += n;
        }
        return true;
    }

    public void Send(byte type, byte[] data)
    {
        int max = PacketSize - 8, off = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var pkt = new byte[n + 8];
            pkt[0] = type;
            // Header bytes 4 and 5, which carry the server process id in SQL Server's reply
            // packets, are left at zero here.
            pkt[1] = (byte)(off + n >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(pkt.AsSpan(2), (ushort)(n + 8));
            pkt[6] = id++;
            Array.Copy(data, off, pkt, 8, n);
            stream.Write(pkt);
            off += n;
        } while (off < data.Length);
    }
}

/// <summary>Little-endian reader over a message body.</summary>
sealed class TdsReader
{
    readonly byte[] buf;
    public int Pos;
    public TdsReader(byte[] buf, int pos = 0) { this.buf = buf; Pos = pos; }
    public bool End => Pos >= buf.Length;
    public byte Peek() => buf[Pos];
    public byte Byte() => buf[Pos++];
    public ushort UInt16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(buf.AsSpan(Pos)); Pos += 2; return v; }
    public int Int32() { var v = BinaryPrimitives.ReadInt32LittleEndian(buf.AsSpan(Pos)); Pos += 4; return v; }
    public uint UInt32() => (uint)Int32();
    public long Int64() { var v = BinaryPrimitives.ReadInt64LittleEndian(buf.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var v = buf.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
    public string Unicode(int chars) { var v = Encoding.Unicode.GetString(buf, Pos, chars * 2); Pos += chars * 2; return v; }
    public string BVarChar() => Unicode(Byte());
    public string UsVarChar() => Unicode(UInt16());
    public ulong UInt(int n) { ulong v = 0; for (int i = 0; i < n; i++) v |= (ulong)buf[Pos++] << (8 * i); return v; }

    /// <summary>A partly length-prefixed value (varchar(max) etc.): null when the value is NULL.</summary>
    public byte[] Plp()
    {
        ulong total = (ulong)Int64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int n = Int32(); n != 0; n = Int32()) ms.Write(Bytes(n));
        return ms.ToArray();
    }
}

/// <summary>Builds the tokens of one reply.</summary>
sealed class TdsWriter
{
    public readonly MemoryStream Buf = new();
    public void Byte(byte v) => Buf.WriteByte(v);
    public void UInt16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); Buf.Write(b); }
    public void Int32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); Buf.Write(b); }
    public void Int64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); Buf.Write(b); }
    public void UInt(ulong v, int n) { for (int i = 0; i < n; i++) Byte((byte)(v >> (8 * i))); }
    public void Bytes(byte[] v) => Buf.Write(v);
    public void BVarChar(string s) { Byte((byte)(s ?? "").Length); Bytes(Encoding.Unicode.GetBytes(s ?? "")); }
    public void UsVarChar(string s) { UInt16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public byte[] ToArray() => Buf.ToArray();

    // DONE, DONEPROC, DONEINPROC
    public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

    public void DoneToken(byte token, int status, long rows = 0)
    {
        // The current-command field is always the same fixed value, whatever statement ran, and
        // the transaction-state bytes SQL Server sends are never written.
        Byte(token); UInt16(status); UInt16(0xC1); Int64(rows);
    }

    /// <summary>ENVCHANGE with string values (database 1, language 2, packet size 4).</summary>
    public void EnvChange(byte type, string newValue, string oldValue)
    {
        var b = new TdsWriter();
        b.Byte(type); b.BVarChar(newValue); b.BVarChar(oldValue);
        Byte(0xE3); UInt16((int)b.Buf.Length); Bytes(b.ToArray());
    }

    /// <summary>ENVCHANGE with byte values (collation 7, reset-connection acknowledgement 18).</summary>
    public void EnvChange(byte type, byte[] newValue)
    {
        Byte(0xE3); UInt16(3 + newValue.Length); Byte(type); Byte((byte)newValue.Length); Bytes(newValue); Byte(0);
    }

    public void LoginAck(uint tdsVersion)
    {
        const string prog = "Microsoft SQL Server";
        Byte(0xAD); UInt16(1 + 4 + 1 + prog.Length * 2 + 4);
        Byte(1);
        Span<byte> v = stackalloc byte[4]; BinaryPrimitives.WriteUInt32BigEndian(v, tdsVersion); Buf.Write(v);
        BVarChar(prog);
        Byte(16); Byte(0); Byte(0x10); Byte(0); // reports itself as version 16.0
    }

    /// <summary>ERROR (0xAA) or INFO (0xAB) token.</summary>
    public void Message(byte token, int number, byte cls, string text, string server)
    {
        if (text.Length > 4000) text = text.Substring(0, 4000);
        var b = new TdsWriter();
        b.Int32(number); b.Byte(1); b.Byte(cls); b.UsVarChar(text); b.BVarChar(server); b.BVarChar(""); b.Int32(1);
        Byte(token); UInt16((int)b.Buf.Length); Bytes(b.ToArray());
    }

    public void ReturnStatus(int v) { Byte(0x79); Int32(v); }
}

/// <summary>A TDS data type as it stands in a TYPE_INFO, with the reading and writing of its values.</summary>
sealed class TdsType
{
    public byte Type;
    public int MaxLen;
    public byte Precision, Scale;
    public byte[] Collation;

    // type codes
    public const byte Guid = 0x24, IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, MoneyN = 0x6E, DateTimeN = 0x6F,
        DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A, DateTimeOffsetN = 0x2B,
        BigVarBinary = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF,
        Text = 0x23, NText = 0x63, Image = 0x22, Xml = 0xF1;

    /// <summary>Latin letters with Turkish code page 1254 (Turkish_CI_AS), so varchar parameters keep ş, ğ, ı.</summary>
    public static readonly byte[] DefaultCollation = { 0x1F, 0x04, 0xD0, 0x00, 0x00 };

    public bool IsPlp => MaxLen == 0xFFFF && (Type == BigVarBinary || Type == BigVarChar || Type == NVarChar) || Type == Xml;
    public bool IsChar => Type == BigVarChar || Type == BigChar || Type == Text;
    public bool IsNChar => Type == NVarChar || Type == NChar || Type == NText || Type == Xml;
    public bool IsBinary => Type == BigVarBinary || Type == BigBinary || Type == Image;

    public static TdsType Read(TdsReader r)
    {
        var t = new TdsType { Type = r.Byte() };
        switch (t.Type)
        {
            case 0x30: case 0x32: t.MaxLen = 1; break;           // INT1, BIT
            case 0x34: t.MaxLen = 2; break;                      // INT2
            case 0x38: case 0x3A: case 0x3B: case 0x7A: t.MaxLen = 4; break; // INT4, DATETIM4, FLT4, MONEY4
            case 0x7F: case 0x3C: case 0x3D: case 0x3E: t.MaxLen = 8; break; // INT8, MONEY, DATETIME, FLT8
            case 0x1F: break;                                    // NULL
            case Guid: case IntN: case BitN: case FltN: case MoneyN: case DateTimeN: t.MaxLen = r.Byte(); break;
            case DecimalN: case NumericN: case 0x37: case 0x3F: t.MaxLen = r.Byte(); t.Precision = r.Byte(); t.Scale = r.Byte(); break;
            case DateN: t.MaxLen = 3; break;
            case TimeN: case DateTime2N: case DateTimeOffsetN: t.Scale = r.Byte(); break;
            case BigVarBinary: case BigBinary: t.MaxLen = r.UInt16(); break;
            case BigVarChar: case BigChar: case NVarChar: case NChar: t.MaxLen = r.UInt16(); t.Collation = r.Bytes(5); break;
            case Text: case NText: t.MaxLen = r.Int32(); t.Collation = r.Bytes(5); break;
            case Image: t.MaxLen = r.Int32(); break;
            case Xml:
                if (r.Byte() != 0) { r.BVarChar(); r.BVarChar(); r.UsVarChar(); }
                break;
            // Types that have no case here, such as sql_variant, user-defined types and
            // table-valued parameters, throw NotSupportedException. SQL Server accepts them as
            // parameters, but here the whole call fails.
            default: throw new NotSupportedException($"TDS type 0x{t.Type:X2} is not supported");
        }
        return t;
    }

    /// <summary>The value of a parameter as .NET object, null for SQL NULL.</summary>
    public object ReadValue(TdsReader r)
    {
        switch (Type)
        {
            case 0x30: return (short)r.Byte();
            case 0x32: return r.Byte() != 0;
            case 0x34: return (short)r.UInt16();
            case 0x38: return r.Int32();
            case 0x7F: return r.Int64();
            case 0x3B: return BitConverter.Int32BitsToSingle(r.Int32());
            case 0x3E: return BitConverter.Int64BitsToDouble(r.Int64());
            case 0x3C: case 0x7A: case 0x3D: case 0x3A: return Fixed(r, Type, MaxLen);
            case 0x1F: return null;
            case Text: case NText: case Image:
                {
                    int n = r.Int32();
                    return n == -1 ? null : Bytes(r.Bytes(n));
                }
        }
        if (IsPlp) { var b = r.Plp(); return b == null ? null : Bytes(b); }
        if (Type == BigVarBinary || Type == BigBinary || Type == BigVarChar || Type == BigChar || Type == NVarChar || Type == NChar)
        {
            int n = r.UInt16();
            return n == 0xFFFF ? null : Bytes(r.Bytes(n));
        }
        int len = r.Byte();
        if (len == 0) return null;
        switch (Type)
        {
            case IntN: return len switch { 1 => (short)r.Byte(), 2 => (short)r.UInt16(), 4 => r.Int32(), _ => (object)r.Int64() };
            case BitN: return r.Byte() != 0;
            case FltN: return len == 4 ? BitConverter.Int32BitsToSingle(r.Int32()) : BitConverter.Int64BitsToDouble(r.Int64());
            case MoneyN: return Fixed(r, 0x3C, len);
            case DateTimeN: return Fixed(r, 0x3D, len);
            case Guid: return new System.Guid(r.Bytes(16));
            case DecimalN: case NumericN: case 0x37: case 0x3F:
                {
                    bool positive = r.Byte() == 1;
                    var mag = new BigInteger(r.Bytes(len - 1), isUnsigned: true);
                    decimal d = (decimal)mag / (decimal)BigInteger.Pow(10, Scale);
                    return positive ? d : -d;
                }
            case DateN: return new DateTime(1, 1, 1).AddDays(r.UInt(3));
            case TimeN: return new TimeSpan(TimeTicks(r, len));
            case DateTime2N: { long t = TimeTicks(r, len - 3); return new DateTime(1, 1, 1).AddDays(r.UInt(3)).AddTicks(t); }
            case DateTimeOffsetN:
                {
                    long t = TimeTicks(r, len - 5);
                    var utc = new DateTime(1, 1, 1).AddDays(r.UInt(3)).AddTicks(t);
                    var off = TimeSpan.FromMinutes((short)r.UInt16());
                    return new DateTimeOffset(utc + off, off);
                }
        }
        throw new NotSupportedException($"TDS type 0x{Type:X2} is not supported");
    }

    long TimeTicks(TdsReader r, int len) => (long)r.UInt(len) * (long)Math.Pow(10, 7 - Scale);

    static object Fixed(TdsReader r, byte type, int len)
    {
        if (type == 0x3C || type == 0x7A)
        {
            if (len == 4) return r.Int32() / 10000m;
            long hi = r.Int32(); uint lo = r.UInt32();
            return ((hi << 32) | lo) / 10000m;
        }
        if (len == 4) { int days = r.UInt16(); int mins = r.UInt16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
        int d = r.Int32(); uint ticks = r.UInt32();
        return new DateTime(1900, 1, 1).AddDays(d).AddTicks((long)Math.Round(ticks * (10_000_000m / 300m)));
    }

    object Bytes(byte[] b)
    {
        if (IsBinary) return b;
        if (IsNChar)
        {
            var s = Encoding.Unicode.GetString(b);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }
        return CodePage(Collation).GetString(b);
    }

    /// <summary>The code page of a collation (its Windows locale id, or the sort id of the SQL_ collations).</summary>
    public static Encoding CodePage(byte[] collation)
    {
        int lcid = collation[0] | collation[1] << 8 | (collation[2] & 0x0F) << 16;
        int cp = 1252;
        if (collation[4] == 0 && lcid != 0x0409)
        {
            try { cp = System.Globalization.CultureInfo.GetCultureInfo(lcid).TextInfo.ANSICodePage; } catch (Exception) { }
            if (lcid == 0x041F) cp = 1254;
        }
        return Encoding.GetEncoding(cp);
    }

    // ---- writing ----

    public void Write(TdsWriter w)
    {
        w.Byte(Type);
        switch (Type)
        {
            case Guid: case IntN: case BitN: case FltN: case MoneyN: case DateTimeN: w.Byte((byte)MaxLen); break;
            case DecimalN: case NumericN: w.Byte((byte)MaxLen); w.Byte(Precision); w.Byte(Scale); break;
            case DateN: break;
            case TimeN: case DateTime2N: case DateTimeOffsetN: w.Byte(Scale); break;
            case BigVarBinary: case BigBinary: w.UInt16(MaxLen); break;
            case BigVarChar: case BigChar: case NVarChar: case NChar: w.UInt16(MaxLen); w.Bytes(Collation ?? DefaultCollation); break;
            case Xml: w.Byte(0); break;
            default: throw new NotSupportedException($"TDS type 0x{Type:X2} can't be written");
        }
    }

    /// <summary>The type answered for a value the client declared with this type (fixed and long forms become their nullable/max forms).</summary>
    public TdsType AsReplyType()
    {
        switch (Type)
        {
            case 0x30: case 0x34: case 0x38: case 0x7F: return new TdsType { Type = IntN, MaxLen = MaxLen };
            case 0x32: return new TdsType { Type = BitN, MaxLen = 1 };
            case 0x3B: case 0x3E: return new TdsType { Type = FltN, MaxLen = MaxLen };
            case 0x3C: case 0x7A: return new TdsType { Type = MoneyN, MaxLen = MaxLen };
            case 0x3A: case 0x3D: return new TdsType { Type = DateTimeN, MaxLen = MaxLen };
            case 0x37: return new TdsType { Type = DecimalN, MaxLen = MaxLen, Precision = Precision, Scale = Scale };
            case 0x3F: return new TdsType { Type = NumericN, MaxLen = MaxLen, Precision = Precision, Scale = Scale };
            case Text: return new TdsType { Type = BigVarChar, MaxLen = 0xFFFF, Collation = Collation };
            case NText: return new TdsType { Type = NVarChar, MaxLen = 0xFFFF, Collation = Collation };
            case Image: return new TdsType { Type = BigVarBinary, MaxLen = 0xFFFF };
            case 0x1F: return new TdsType { Type = NVarChar, MaxLen = 0xFFFF };
        }
        return this;
    }

    /// <summary>Writes a value (already converted to the type's .NET form; null for NULL).</summary>
    public void WriteValue(TdsWriter w, object v)
    {
        if (IsPlp || IsChar || IsNChar || IsBinary)
        {
            byte[] b = v switch
            {
                null => null,
                byte[] a => a,
                string s when IsNChar => Encoding.Unicode.GetBytes(s),
                string s => CodePage(Collation ?? DefaultCollation).GetBytes(s),
                _ => throw new InvalidCastException()
            };
            if (IsPlp)
            {
                if (b == null) { w.Int64(-1); return; }
                w.Int64(b.Length);
                if (b.Length > 0) { w.Int32(b.Length); w.Bytes(b); }
                w.Int32(0);
                return;
            }
            if (b == null) { w.UInt16(0xFFFF); return; }
            if (b.Length > MaxLen) b = b.AsSpan(0, MaxLen).ToArray();
            w.UInt16(b.Length); w.Bytes(b);
            return;
        }
        if (v == null) { w.Byte(0); return; }
        switch (Type)
        {
            case IntN: w.Byte((byte)MaxLen); w.UInt((ulong)Convert.ToInt64(v), MaxLen); break;
            case BitN: w.Byte(1); w.Byte((byte)((bool)v ? 1 : 0)); break;
            case FltN:
                w.Byte((byte)MaxLen);
                if (MaxLen == 4) w.Int32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v))); else w.Int64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v)));
                break;
            case MoneyN:
                {
                    long m = (long)decimal.Round((decimal)v * 10000m);
                    w.Byte((byte)MaxLen);
                    if (MaxLen == 4) w.Int32((int)m); else { w.Int32((int)(m >> 32)); w.Int32((int)m); }
                    break;
                }
            case DecimalN: case NumericN:
                {
                    decimal d = decimal.Round((decimal)v, Math.Min((int)Scale, 28));
                    int[] bits = decimal.GetBits(d);
                    var mantissa = (new BigInteger((uint)bits[2]) << 64) | (new BigInteger((uint)bits[1]) << 32) | (uint)bits[0];
                    var mag = mantissa * BigInteger.Pow(10, Scale - ((bits[3] >> 16) & 0xFF));
                    w.Byte((byte)MaxLen); w.Byte((byte)(d < 0 ? 0 : 1));
                    var bytes = new byte[MaxLen - 1];
                    mag.ToByteArray(isUnsigned: true).CopyTo(bytes, 0);
                    w.Bytes(bytes);
                    break;
                }
            case DateTimeN:
                {
                    var dt = (DateTime)v;
                    var start = new DateTime(1900, 1, 1);
                    if (MaxLen == 4)
                    {
                        w.Byte(4); w.UInt16((int)(dt.Date - start).TotalDays); w.UInt16((int)Math.Round(dt.TimeOfDay.TotalMinutes));
                    }
                    else
                    {
                        long ticks300 = (long)Math.Round(dt.TimeOfDay.Ticks * 300m / 10_000_000m);
                        int days = (int)(dt.Date - start).TotalDays;
                        if (ticks300 >= 300L * 86400) { days++; ticks300 = 0; }
                        w.Byte(8); w.Int32(days); w.Int32((int)ticks300);
                    }
                    break;
                }
            case DateN: w.Byte(3); w.UInt((ulong)((DateTime)v).Date.Subtract(DateTime.MinValue).Days, 3); break;
            case TimeN:
                {
                    int n = TimeLen;
                    w.Byte((byte)n); WriteTime(w, ((TimeSpan)v).Ticks, n);
                    break;
                }
            case DateTime2N:
                {
                    var dt = (DateTime)v; int n = TimeLen;
                    w.Byte((byte)(n + 3)); WriteTime(w, dt.TimeOfDay.Ticks, n); w.UInt((ulong)dt.Date.Subtract(DateTime.MinValue).Days, 3);
                    break;
                }
            case DateTimeOffsetN:
                {
                    var dto = (DateTimeOffset)v; var utc = dto.UtcDateTime; int n = TimeLen;
                    w.Byte((byte)(n + 5)); WriteTime(w, utc.TimeOfDay.Ticks, n); w.UInt((ulong)utc.Date.Subtract(DateTime.MinValue).Days, 3);
                    w.UInt16((short)dto.Offset.TotalMinutes);
                    break;
                }
            case Guid: w.Byte(16); w.Bytes(((System.Guid)v).ToByteArray()); break;
            default: throw new NotSupportedException($"TDS type 0x{Type:X2} can't be written");
        }
    }

    int TimeLen => Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;

    void WriteTime(TdsWriter w, long ticks, int n) => w.UInt((ulong)(ticks / (long)Math.Pow(10, 7 - Scale)), n);
}
