// The SQL Server stand-in for this project (TDS on PostgreSQL): TDS 7.4 packets, tokens and type encodings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    static class Tds
    {
        // packet types
        public const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, TransMgr = 0x0E, Login7 = 0x10, PreLogin = 0x12;
        // tokens
        public const byte ColMetadata = 0x81, Row = 0xD1, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF, Error = 0xAA, Info = 0xAB,
            LoginAck = 0xAD, EnvChange = 0xE3, ReturnStatus = 0x79, ReturnValue = 0xAC;
        // DONE status
        public const ushort DoneFinal = 0, DoneMore = 1, DoneError = 2, DoneInXact = 4, DoneCount = 0x10, DoneAttn = 0x20;
        // DONE CurCmd
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5, CmdExec = 0xE0;
        // data types
        public const byte NULLTYPE = 0x1F, INT1 = 0x30, BIT = 0x32, INT2 = 0x34, INT4 = 0x38, INT8 = 0x7F, DATETIM4 = 0x3A, FLT4 = 0x3B,
            MONEY = 0x3C, DATETIME = 0x3D, FLT8 = 0x3E, MONEY4 = 0x7A, GUID = 0x24, INTN = 0x26, BITN = 0x68, DECIMALN = 0x6A,
            NUMERICN = 0x6C, FLTN = 0x6D, MONEYN = 0x6E, DATETIMN = 0x6F, DATE = 0x28, TIME = 0x29, DATETIME2 = 0x2A, DATETIMEOFFSET = 0x2B,
            BIGVARBIN = 0xA5, BIGVARCHAR = 0xA7, BIGBINARY = 0xAD, BIGCHAR = 0xAF, NVARCHAR = 0xE7, NCHAR = 0xEF,
            IMAGE = 0x22, TEXT = 0x23, NTEXT = 0x63, XML = 0xF1, VARBINARY = 0x25, VARCHAR = 0x27, BINARY = 0x2D, CHAR = 0x2F;

        public static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);
    }

    /// <summary>Reads and writes whole TDS messages (one or more packets) on a socket.</summary>
    class PacketIO
    {
        readonly Stream s;
        public int PacketSize = 4096;
        byte packetId;
        public PacketIO(Stream stream) { s = stream; }

        void ReadExact(byte[] buf, int off, int len)
        {
            while (len > 0)
            {
                int n = s.Read(buf, off, len);
                if (n <= 0) throw new EndOfStreamException();
                off += n; len -= n;
            }
        }

        /// <summary>Returns null at end of stream.</summary>
        public byte[] ReadMessage(out byte type, out byte status)
        {
            var ms = new MemoryStream();
            var hdr = new byte[8];
            type = 0; status = 0;
            while (true)
            {
                try { ReadExact(hdr, 0, 8); }
                catch (EndOfStreamException) { if (ms.Length == 0) return null; throw; }
                catch (IOException) { return null; }
                type = hdr[0];
                status |= hdr[1];
                int len = (hdr[2] << 8) | hdr[3];
                var body = new byte[len - 8];
                ReadExact(body, 0, body.Length);
                ms.Write(body, 0, body.Length);
                if ((hdr[1] & 0x01) != 0) return ms.ToArray();
            }
        }

        public void WriteMessage(byte type, byte[] data)
        {
            int max = PacketSize - 8;
            int off = 0;
            var ms = new MemoryStream();
            do
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n >= data.Length;
                ms.WriteByte(type);
                ms.WriteByte((byte)(last ? 1 : 0));
                ms.WriteByte((byte)((n + 8) >> 8));
                ms.WriteByte((byte)((n + 8) & 0xFF));
                ms.WriteByte(0); ms.WriteByte(0x33); // SPID
                ms.WriteByte(++packetId);
                ms.WriteByte(0);
                ms.Write(data, off, n);
                off += n;
            } while (off < data.Length);
            var buf = ms.ToArray();
            s.Write(buf, 0, buf.Length);
            s.Flush();
        }
    }

    /// <summary>Little-endian reader over a message payload.</summary>
    class TdsReader
    {
        public readonly byte[] B;
        public int Pos;
        public TdsReader(byte[] b, int pos = 0) { B = b; Pos = pos; }
        public bool Eof => Pos >= B.Length;
        public byte U8() => B[Pos++];
        public ushort U16() { var v = (ushort)(B[Pos] | (B[Pos + 1] << 8)); Pos += 2; return v; }
        public int I32() { var v = BitConverter.ToInt32(B, Pos); Pos += 4; return v; }
        public uint U32() { var v = BitConverter.ToUInt32(B, Pos); Pos += 4; return v; }
        public long I64() { var v = BitConverter.ToInt64(B, Pos); Pos += 8; return v; }
        public ulong U64() { var v = BitConverter.ToUInt64(B, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(B, Pos, r, 0, n); Pos += n; return r; }
        public string UStr(int chars) { var r = Encoding.Unicode.GetString(B, Pos, chars * 2); Pos += chars * 2; return r; }
        public string BVarChar() => UStr(U8());
        public string USVarChar() => UStr(U16());
        public void SkipAllHeaders()
        {
            if (B.Length - Pos >= 4)
            {
                int total = BitConverter.ToInt32(B, Pos);
                if (total >= 4 && total <= B.Length - Pos) Pos += total;
            }
        }
    }

    /// <summary>Little-endian writer for a token stream.</summary>
    class TdsWriter
    {
        public readonly MemoryStream M = new MemoryStream();
        public void U8(int v) => M.WriteByte((byte)v);
        public void U16(int v) { M.WriteByte((byte)v); M.WriteByte((byte)(v >> 8)); }
        public void U16BE(int v) { M.WriteByte((byte)(v >> 8)); M.WriteByte((byte)v); }
        public void I32(int v) => M.Write(BitConverter.GetBytes(v), 0, 4);
        public void U32(uint v) => M.Write(BitConverter.GetBytes(v), 0, 4);
        public void I64(long v) => M.Write(BitConverter.GetBytes(v), 0, 8);
        public void Bytes(byte[] b) => M.Write(b, 0, b.Length);
        public void UStr(string s) { var b = Encoding.Unicode.GetBytes(s); Bytes(b); }
        public void BVarChar(string s) { s = s ?? ""; if (s.Length > 255) s = s.Substring(0, 255); U8(s.Length); UStr(s); }
        public void USVarChar(string s) { s = s ?? ""; U16(s.Length); UStr(s); }
        public long Length => M.Length;
        public byte[] ToArray() => M.ToArray();
        public void Clear() { M.SetLength(0); }

        /// <summary>Writes a token whose body is prefixed with a 2-byte length.</summary>
        public void Token(byte token, Action<TdsWriter> body)
        {
            var w = new TdsWriter();
            body(w);
            U8(token);
            U16((int)w.Length);
            Bytes(w.ToArray());
        }

        public void Done(byte token, ushort status, ushort curCmd, long rows)
        {
            U8(token); U16(status); U16(curCmd); I64(rows);
        }

        public void Error(int number, byte state, byte cls, string msg, string server, string proc, int line)
        {
            if (msg.Length > 4000) msg = msg.Substring(0, 4000);
            Token(Tds.Error, w =>
            {
                w.I32(number); w.U8(state); w.U8(cls); w.USVarChar(msg); w.BVarChar(server); w.BVarChar(proc); w.I32(line);
            });
        }

        public void EnvChange(byte type, string newV, string oldV)
        {
            Token(Tds.EnvChange, w => { w.U8(type); w.BVarChar(newV); w.BVarChar(oldV); });
        }

        public void EnvChangeBytes(byte type, byte[] newV, byte[] oldV)
        {
            Token(Tds.EnvChange, w =>
            {
                w.U8(type);
                w.U8(newV.Length); w.Bytes(newV);
                w.U8(oldV.Length); w.Bytes(oldV);
            });
        }
    }

    enum Kind { Int, Bit, Decimal, Money, Float, DateTime, NVarChar, VarBinary, Guid }

    /// <summary>A TDS column/parameter type as this stand-in sends it.</summary>
    class SendType
    {
        public Kind Kind;
        public int Len;          // Int: 1/2/4/8; Float: 4/8; NVarChar/VarBinary: max bytes, 0xFFFF = max (PLP)
        public byte Precision = 38, Scale;

        public static SendType Of(Kind k, int len = 0) => new SendType { Kind = k, Len = len };

        public void WriteTypeInfo(TdsWriter w, byte[] collation)
        {
            switch (Kind)
            {
                case Kind.Int: w.U8(Tds.INTN); w.U8(Len); break;
                case Kind.Bit: w.U8(Tds.BITN); w.U8(1); break;
                case Kind.Decimal: w.U8(Tds.DECIMALN); w.U8(17); w.U8(Precision); w.U8(Scale); break;
                case Kind.Money: w.U8(Tds.MONEYN); w.U8(8); break;
                case Kind.Float: w.U8(Tds.FLTN); w.U8(Len); break;
                case Kind.DateTime: w.U8(Tds.DATETIMN); w.U8(8); break;
                case Kind.Guid: w.U8(Tds.GUID); w.U8(16); break;
                case Kind.NVarChar: w.U8(Tds.NVARCHAR); w.U16(Len); w.Bytes(collation); break;
                case Kind.VarBinary: w.U8(Tds.BIGVARBIN); w.U16(Len); break;
            }
        }

        public void WriteValue(TdsWriter w, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (Kind)
            {
                case Kind.Int:
                    if (isNull) { w.U8(0); break; }
                    long l = Convert.ToInt64(v, System.Globalization.CultureInfo.InvariantCulture);
                    w.U8(Len);
                    if (Len == 1) w.U8((byte)l); else if (Len == 2) w.U16((short)l); else if (Len == 4) w.I32((int)l); else w.I64(l);
                    break;
                case Kind.Bit:
                    if (isNull) { w.U8(0); break; }
                    w.U8(1); w.U8(ToBool(v) ? 1 : 0);
                    break;
                case Kind.Decimal:
                    if (isNull) { w.U8(0); break; }
                    {
                        decimal d = Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture);
                        d = Math.Round(d, Scale, MidpointRounding.AwayFromZero);
                        var bi = new System.Numerics.BigInteger(d * Pow10(Scale));
                        w.U8(17);
                        w.U8(bi.Sign < 0 ? 0 : 1);
                        var mag = System.Numerics.BigInteger.Abs(bi).ToByteArray();
                        var b16 = new byte[16];
                        Array.Copy(mag, b16, Math.Min(16, mag.Length));
                        w.Bytes(b16);
                    }
                    break;
                case Kind.Money:
                    if (isNull) { w.U8(0); break; }
                    {
                        long m = (long)Math.Round(Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture) * 10000m);
                        w.U8(8); w.I32((int)(m >> 32)); w.U32((uint)(m & 0xFFFFFFFF));
                    }
                    break;
                case Kind.Float:
                    if (isNull) { w.U8(0); break; }
                    if (Len == 4) { w.U8(4); w.Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); }
                    else { w.U8(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); }
                    break;
                case Kind.DateTime:
                    if (isNull) { w.U8(0); break; }
                    {
                        DateTime dt = v is DateTimeOffset dto ? dto.DateTime : v is DateOnly don ? don.ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(v);
                        int days = (int)Math.Floor((dt.Date - Tds.Epoch1900).TotalDays);
                        long ticks = (long)Math.Round((dt - dt.Date).TotalMilliseconds * 0.3);
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        w.U8(8); w.I32(days); w.U32((uint)ticks);
                    }
                    break;
                case Kind.Guid:
                    if (isNull) { w.U8(0); break; }
                    w.U8(16); w.Bytes((v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray());
                    break;
                case Kind.NVarChar:
                    {
                        byte[] b = isNull ? null : Encoding.Unicode.GetBytes(ValueText(v));
                        WriteVar(w, b);
                    }
                    break;
                case Kind.VarBinary:
                    WriteVar(w, isNull ? null : v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString()));
                    break;
            }
        }

        void WriteVar(TdsWriter w, byte[] b)
        {
            if (Len == 0xFFFF)
            {
                if (b == null) { w.I64(-1); return; }
                w.I64(b.Length);
                if (b.Length > 0) { w.I32(b.Length); w.Bytes(b); }
                w.I32(0);
            }
            else
            {
                if (b == null) { w.U16(0xFFFF); return; }
                w.U16(b.Length); w.Bytes(b);
            }
        }

        static decimal Pow10(int n) { decimal r = 1; for (int i = 0; i < n; i++) r *= 10; return r; }

        public static bool ToBool(object v)
        {
            if (v is bool b) return b;
            if (v is string s) { s = s.Trim().ToLowerInvariant(); return s == "1" || s == "true" || s == "t" || s == "y" || s == "yes"; }
            return Convert.ToDecimal(v) != 0;
        }

        public static string ValueText(object v)
        {
            switch (v)
            {
                case string s: return s;
                case bool b: return b ? "1" : "0";
                case DateTime dt: return dt.ToString(dt.Millisecond != 0 ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                case IFormattable f: return f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                case byte[] bytes: return "\\x" + Convert.ToHexString(bytes);
                default: return v.ToString();
            }
        }
    }

    /// <summary>A TYPE_INFO read from the client (RPC parameter), with the value decoding for it.</summary>
    class ClientType
    {
        public byte Type;
        public int MaxLen;
        public byte Precision, Scale;
        public byte[] Collation;
        public bool Plp;

        public static ClientType Read(TdsReader r)
        {
            var t = new ClientType { Type = r.U8() };
            switch (t.Type)
            {
                case Tds.NULLTYPE: t.MaxLen = 0; break;
                case Tds.INT1: case Tds.BIT: t.MaxLen = 1; break;
                case Tds.INT2: t.MaxLen = 2; break;
                case Tds.INT4: case Tds.DATETIM4: case Tds.FLT4: case Tds.MONEY4: t.MaxLen = 4; break;
                case Tds.INT8: case Tds.MONEY: case Tds.DATETIME: case Tds.FLT8: t.MaxLen = 8; break;
                case Tds.GUID: case Tds.INTN: case Tds.BITN: case Tds.FLTN: case Tds.MONEYN: case Tds.DATETIMN:
                case Tds.VARBINARY: case Tds.VARCHAR: case Tds.BINARY: case Tds.CHAR:
                    t.MaxLen = r.U8(); break;
                case Tds.DECIMALN: case Tds.NUMERICN:
                    t.MaxLen = r.U8(); t.Precision = r.U8(); t.Scale = r.U8(); break;
                case Tds.DATE: t.MaxLen = 3; break;
                case Tds.TIME: case Tds.DATETIME2: case Tds.DATETIMEOFFSET: t.Scale = r.U8(); break;
                case Tds.BIGVARBIN: case Tds.BIGBINARY:
                    t.MaxLen = r.U16(); t.Plp = t.MaxLen == 0xFFFF; break;
                case Tds.BIGVARCHAR: case Tds.BIGCHAR: case Tds.NVARCHAR: case Tds.NCHAR:
                    t.MaxLen = r.U16(); t.Plp = t.MaxLen == 0xFFFF; t.Collation = r.Bytes(5); break;
                case Tds.XML:
                    if (r.U8() != 0) { r.BVarChar(); r.BVarChar(); r.USVarChar(); }
                    t.Plp = true; t.MaxLen = 0xFFFF; break;
                case Tds.IMAGE: t.MaxLen = r.I32(); break;
                case Tds.TEXT: case Tds.NTEXT: t.MaxLen = r.I32(); t.Collation = r.Bytes(5); break;
                default: throw new NotSupportedException("TDS type 0x" + t.Type.ToString("X2") + " is not supported by the stand-in");
            }
            return t;
        }

        public bool IsString => Type == Tds.BIGVARCHAR || Type == Tds.BIGCHAR || Type == Tds.NVARCHAR || Type == Tds.NCHAR
            || Type == Tds.TEXT || Type == Tds.NTEXT || Type == Tds.XML || Type == Tds.VARCHAR || Type == Tds.CHAR;
        public bool IsBinary => Type == Tds.BIGVARBIN || Type == Tds.BIGBINARY || Type == Tds.IMAGE || Type == Tds.VARBINARY || Type == Tds.BINARY;
        bool IsUnicode => Type == Tds.NVARCHAR || Type == Tds.NCHAR || Type == Tds.NTEXT || Type == Tds.XML;

        public object ReadValue(TdsReader r, Encoding ansi)
        {
            byte[] raw;
            switch (Type)
            {
                case Tds.NULLTYPE: return null;
                case Tds.INT1: return (int)r.U8();
                case Tds.BIT: return r.U8() != 0;
                case Tds.INT2: return (int)(short)r.U16();
                case Tds.INT4: return r.I32();
                case Tds.INT8: return r.I64();
                case Tds.FLT4: return (double)BitConverter.ToSingle(r.Bytes(4), 0);
                case Tds.FLT8: return BitConverter.ToDouble(r.Bytes(8), 0);
                case Tds.MONEY4: return r.I32() / 10000m;
                case Tds.MONEY: { long hi = r.I32(); long lo = r.U32(); return ((hi << 32) | lo) / 10000m; }
                case Tds.DATETIME: { int d = r.I32(); uint t = r.U32(); return Tds.Epoch1900.AddDays(d).AddMilliseconds(Math.Round(t / 0.3)); }
                case Tds.DATETIM4: { int d = r.U16(); int m = r.U16(); return Tds.Epoch1900.AddDays(d).AddMinutes(m); }
                case Tds.TEXT: case Tds.NTEXT: case Tds.IMAGE:
                    {
                        // the text pointer/timestamp are not sent for RPC parameters; a 4-byte length is
                        int len = r.I32();
                        if (len == -1) return null;
                        raw = r.Bytes(len);
                        break;
                    }
                default:
                    if (Plp)
                    {
                        ulong total = r.U64();
                        if (total == ulong.MaxValue) return null;
                        var ms = new MemoryStream();
                        while (true)
                        {
                            int chunk = r.I32();
                            if (chunk == 0) break;
                            ms.Write(r.B, r.Pos, chunk); r.Pos += chunk;
                        }
                        raw = ms.ToArray();
                    }
                    else if (Type == Tds.BIGVARBIN || Type == Tds.BIGBINARY || Type == Tds.BIGVARCHAR || Type == Tds.BIGCHAR || Type == Tds.NVARCHAR || Type == Tds.NCHAR)
                    {
                        int len = r.U16();
                        if (len == 0xFFFF) return null;
                        raw = r.Bytes(len);
                    }
                    else
                    {
                        int len = r.U8();
                        if (len == 0) return null;
                        raw = r.Bytes(len);
                        return Decode(raw);
                    }
                    break;
            }
            if (IsBinary) return raw;
            return IsUnicode ? Encoding.Unicode.GetString(raw) : ansi.GetString(raw);
        }

        object Decode(byte[] b)
        {
            switch (Type)
            {
                case Tds.INTN:
                    return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                case Tds.BITN: return b[0] != 0;
                case Tds.FLTN: return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                case Tds.MONEYN:
                    if (b.Length == 4) return BitConverter.ToInt32(b, 0) / 10000m;
                    return (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                case Tds.DATETIMN:
                    if (b.Length == 4) return Tds.Epoch1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    return Tds.Epoch1900.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                case Tds.GUID: return new Guid(b);
                case Tds.DECIMALN: case Tds.NUMERICN:
                    {
                        var mag = new byte[b.Length];
                        Array.Copy(b, 1, mag, 0, b.Length - 1);
                        var bi = new System.Numerics.BigInteger(mag);
                        if (b[0] == 0) bi = -bi;
                        return (decimal)bi / (decimal)System.Numerics.BigInteger.Pow(10, Scale);
                    }
                case Tds.DATE: return new DateTime(1, 1, 1).AddDays(b[0] | (b[1] << 8) | (b[2] << 16));
                case Tds.TIME: case Tds.DATETIME2: case Tds.DATETIMEOFFSET:
                    {
                        int tlen = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
                        long units = 0;
                        for (int i = tlen - 1; i >= 0; i--) units = (units << 8) | b[i];
                        long ticks = units * (long)Math.Pow(10, 7 - Scale);
                        if (Type == Tds.TIME) return new TimeSpan(ticks);
                        int days = b[tlen] | (b[tlen + 1] << 8) | (b[tlen + 2] << 16);
                        return new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks);
                    }
                case Tds.VARBINARY: case Tds.BINARY: return b;
                case Tds.VARCHAR: case Tds.CHAR: return Encoding.Latin1.GetString(b);
            }
            return b;
        }

        /// <summary>The type this stand-in sends back for an output parameter declared with this type.</summary>
        public SendType ToSendType(int valueChars)
        {
            switch (Type)
            {
                case Tds.INT1: return SendType.Of(Kind.Int, 1);
                case Tds.INT2: return SendType.Of(Kind.Int, 2);
                case Tds.INT4: return SendType.Of(Kind.Int, 4);
                case Tds.INT8: return SendType.Of(Kind.Int, 8);
                case Tds.INTN: return SendType.Of(Kind.Int, MaxLen);
                case Tds.BIT: case Tds.BITN: return SendType.Of(Kind.Bit);
                case Tds.DECIMALN: case Tds.NUMERICN: return new SendType { Kind = Kind.Decimal, Precision = Precision == 0 ? (byte)38 : Precision, Scale = Scale };
                case Tds.MONEY: case Tds.MONEY4: case Tds.MONEYN: return SendType.Of(Kind.Money);
                case Tds.FLT4: return SendType.Of(Kind.Float, 4);
                case Tds.FLT8: return SendType.Of(Kind.Float, 8);
                case Tds.FLTN: return SendType.Of(Kind.Float, MaxLen == 4 ? 4 : 8);
                case Tds.DATETIME: case Tds.DATETIM4: case Tds.DATETIMN: case Tds.DATE: case Tds.DATETIME2: case Tds.DATETIMEOFFSET:
                    return SendType.Of(Kind.DateTime);
                case Tds.GUID: return SendType.Of(Kind.Guid);
            }
            if (IsBinary) return SendType.Of(Kind.VarBinary, Plp || MaxLen > 8000 || MaxLen <= 0 ? 0xFFFF : MaxLen);
            int bytes = Math.Max(valueChars * 2, (IsUnicode ? 1 : 2) * Math.Max(MaxLen, 1));
            return SendType.Of(Kind.NVarChar, Plp || bytes > 8000 ? 0xFFFF : bytes);
        }
    }
}
