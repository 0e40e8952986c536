// Stand-in for SQL Server: writes one TDS response message (tokens), split into packets of the
// negotiated size. A DONE token is held back until the next token shows whether more follows.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>A result column as sent in COLMETADATA.</summary>
sealed record TdsColumn(string Name, byte Type, byte Size, byte Scale = 0, bool Plp = false)
{
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    /// <summary>The TDS type for a MariaDB column: int, long, decimal, double, DateTime, else NVARCHAR.</summary>
    public static TdsColumn For(string name, Type type, int? scale, int? size)
    {
        if (type == typeof(int) || type == typeof(short) || type == typeof(ushort) || type == typeof(sbyte) || type == typeof(byte))
            return new(name, 0x26, 4);                                   // INTN 4
        if (type == typeof(long) || type == typeof(uint) || type == typeof(ulong))
            return new(name, 0x26, 8);                                   // INTN 8
        if (type == typeof(double) || type == typeof(float)) return new(name, 0x6D, 8);   // FLTN 8
        if (type == typeof(decimal)) return new(name, 0x6A, 17, (byte)Math.Clamp(scale ?? 0, 0, 28)); // DECIMALN(38, s)
        if (type == typeof(DateTime)) return new(name, 0x6F, 8);         // DATETIMEN 8
        // Any other type, including byte[] (decoded as UTF-8) and bool, is sent as NVARCHAR text.
        // Clients get strings where SQL Server would send binary or bit values.
        return new(name, 0xE7, 0, 0, size is null or <= 0 or > 4000);    // NVARCHAR(4000) or NVARCHAR(MAX)
    }
}

sealed class TdsWriter
{
    static readonly DateTime Epoch = new(1900, 1, 1);
    readonly Stream net;
    readonly int packetSize, spid;
    readonly MemoryStream buf = new();
    readonly BinaryWriter w;
    byte packetId = 1;
    (ushort Status, ushort Cmd, long Count)? done;

    public TdsWriter(Stream net, int packetSize, int spid)
    {
        this.net = net; this.packetSize = packetSize; this.spid = spid;
        w = new BinaryWriter(buf);
    }

    public void Raw(byte[] bytes) => w.Write(bytes);

    /// <summary>Ends the message: the last DONE (a plain one when none) without the MORE flag.</summary>
    public void End(bool tokens = true)
    {
        if (tokens) { if (done == null) Done(0, 0); WriteDone(false); }
        Send(true);
    }

    /// <summary>DONE: status 0x02 error, 0x10 count valid, 0x20 attention ack; cmd 0xC1 for a SELECT.</summary>
    public void Done(ushort status, long count, ushort cmd = 0)
    {
        WriteDone(true);
        done = (status, cmd, count);
    }

    public void Error(int number, string message)
    {
        Sized(0xAA, b =>
        {
            // Class is fixed at 16 and state at 1. Below, the server and procedure names are left
            // empty and the line is always 1, where SQL Server reports the actual values.
            b.Write(number); b.Write((byte)1); b.Write((byte)16);
            if (message.Length > 4000) message = message[..4000];
            b.Write((ushort)message.Length); b.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(b, ""); BVarChar(b, ""); b.Write(1);
        });
    }

    public void EnvChange(byte type, string newValue, string oldValue) =>
        Sized(0xE3, b => { b.Write(type); BVarChar(b, newValue); BVarChar(b, oldValue); });

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue) =>
        Sized(0xE3, b => { b.Write(type); b.Write((byte)newValue.Length); b.Write(newValue); b.Write((byte)oldValue.Length); b.Write(oldValue); });

    public void LoginAck() => Sized(0xAD, b =>
    {
        b.Write((byte)1); b.Write(new byte[] { 0x74, 0, 0, 4 });             // TDS 7.4
        BVarChar(b, "Microsoft SQL Server"); b.Write(new byte[] { 16, 0, 0x10, 0 });
    });

    public void ColMetadata(IList<TdsColumn> cols)
    {
        Token(0x81);
        w.Write((ushort)cols.Count);
        foreach (var c in cols)
        {
            // Every column is flagged nullable, whatever the MariaDB column allows. SQL Server
            // sends each column's real nullability.
            w.Write(0); w.Write((ushort)0x0001);                             // user type, flags: nullable
            w.Write(c.Type);
            if (c.Type == 0xE7) { w.Write((ushort)(c.Plp ? 0xFFFF : 8000)); w.Write(TdsColumn.Collation); }
            else w.Write(c.Size);
            if (c.Type == 0x6A) { w.Write((byte)38); w.Write(c.Scale); }
            BVarChar(w, c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
    }

    /// <summary>One ROW; it is built whole first, so a value that can't be sent leaves nothing behind.</summary>
    public void Row(IList<TdsColumn> cols, object[] values)
    {
        var row = new MemoryStream();
        var b = new BinaryWriter(row);
        for (int i = 0; i < cols.Count; i++)
        {
            var c = cols[i];
            // Dates before 1753 are sent as NULL, since SQL Server's datetime cannot hold them.
            object v = values[i] is DateTime d && d.Year < 1753 ? DBNull.Value : values[i];
            if (c.Type == 0xE7) { WriteString(b, c.Plp, v); continue; }
            if (v is DBNull || v == null) { b.Write((byte)0); continue; }
            b.Write(c.Size);
            switch (c.Type)
            {
                case 0x26 when c.Size == 4: b.Write(Convert.ToInt32(v)); break;
                case 0x26: b.Write(Convert.ToInt64(v)); break;
                case 0x6D: b.Write(Convert.ToDouble(v)); break;
                case 0x6F:
                    var t = (DateTime)v;
                    b.Write((t.Date - Epoch).Days);
                    b.Write((uint)Math.Min(Math.Round(t.TimeOfDay.Ticks * 3 / 100000.0), 25919999));
                    break;
                default:                                                     // DECIMALN: sign, 16-byte integer
                    decimal m = decimal.Round((decimal)v, c.Scale);
                    int[] bits = decimal.GetBits(m);
                    var n = (new BigInteger((uint)bits[2]) << 64 | new BigInteger((uint)bits[1]) << 32 | (uint)bits[0])
                        * BigInteger.Pow(10, c.Scale - ((bits[3] >> 16) & 0xFF));
                    byte[] mag = n.ToByteArray(true);
                    if (mag.Length > 16) throw new OverflowException($"{v} does not fit DECIMAL(38,{c.Scale})");
                    b.Write((byte)(m < 0 ? 0 : 1)); b.Write(mag); b.Write(new byte[16 - mag.Length]);
                    break;
            }
        }
        Token(0xD1);
        w.Write(row.GetBuffer(), 0, (int)row.Length);
    }

    static void WriteString(BinaryWriter b, bool plp, object v)
    {
        if (v is DBNull || v == null) { if (plp) b.Write(ulong.MaxValue); else b.Write(ushort.MaxValue); return; }
        string s = v switch
        {
            string x => x,
            byte[] x => Encoding.UTF8.GetString(x),
            IFormattable x => x.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            _ => v.ToString(),
        };
        if (!plp && s.Length > 4000) s = s[..4000];
        byte[] bytes = Encoding.Unicode.GetBytes(s);
        if (!plp) { b.Write((ushort)bytes.Length); b.Write(bytes); return; }
        b.Write((ulong)bytes.Length);
        if (bytes.Length > 0) { b.Write(bytes.Length); b.Write(bytes); }
        b.Write(0);                                                          // PLP terminator
    }

    static void BVarChar(BinaryWriter b, string s) { b.Write((byte)s.Length); b.Write(Encoding.Unicode.GetBytes(s)); }

    void Sized(byte token, Action<BinaryWriter> body)
    {
        var ms = new MemoryStream();
        body(new BinaryWriter(ms));
        Token(token);
        w.Write((ushort)ms.Length); w.Write(ms.GetBuffer(), 0, (int)ms.Length);
    }

    void Token(byte token)
    {
        WriteDone(true);
        if (buf.Length >= packetSize) Send(false);
        w.Write(token);
    }

    void WriteDone(bool more)
    {
        if (done is not { } d) return;
        done = null;
        w.Write((byte)0xFD); w.Write((ushort)(d.Status | (more ? 1 : 0))); w.Write(d.Cmd); w.Write(d.Count);
    }

    /// <summary>Sends whole packets (and, when last, the rest with the end-of-message flag).</summary>
    void Send(bool last)
    {
        int body = packetSize - 8, len = (int)buf.Length, pos = 0;
        byte[] data = buf.GetBuffer();
        for (; len - pos > body; pos += body) Packet(data, pos, body, false);
        if (last) { Packet(data, pos, len - pos, true); pos = len; }
        byte[] rest = data[pos..len];
        buf.SetLength(0); buf.Write(rest);
    }

    void Packet(byte[] data, int pos, int count, bool last)
    {
        int n = count + 8;
        net.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(n >> 8), (byte)n, (byte)(spid >> 8), (byte)spid, packetId++, 0 });
        net.Write(data, pos, count);
    }
}
