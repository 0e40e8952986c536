// Stand-in for SQL Server: reads an RPC request for sp_executesql (what SqlCommand sends when it has
// parameters): @stmt, @params, then the values by name.
using System.Text;

namespace SqlServerStandIn;

static class RpcReader
{
    public static (string Sql, Dictionary<string, object> Variables) Read(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data));
        r.BaseStream.Position = r.ReadInt32();                               // ALL_HEADERS
        int nameLength = r.ReadUInt16();
        string proc = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "#proc")
                                           : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
        // Real SQL Server accepts RPC calls to any procedure, by name or by ID. This stub takes
        // only sp_executesql, given either as its name or as ID 10, and throws for every other
        // call.
        if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            throw new NotSupportedException($"RPC {proc} is not supported; send T-SQL `exec` statements.");
        r.ReadUInt16();                                                      // option flags
        var values = new List<(string Name, object Value)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            // The status byte is skipped, so an OUTPUT parameter gets no RETURNVALUE back, unlike
            // SQL Server.
            r.ReadByte();                                                    // status flags
            values.Add((name, Value(r)));
        }
        var variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        // The second value (@params) is ignored. SQL Server uses it to type the variables, while
        // this stub keeps each value as it was sent.
        foreach (var (name, value) in values.Skip(2)) variables[name.TrimStart('@')] = value;
        return (values.Count > 0 ? values[0].Value as string ?? "" : "", variables);
    }

    /// <summary>A parameter's TYPE_INFO and value.</summary>
    static object Value(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F:                      // INTN, BITN, FLTN, DATETIMEN
            {
                r.ReadByte();
                byte[] b = r.ReadBytes(r.ReadByte());
                if (b.Length == 0) return DBNull.Value;
                var day = new DateTime(1900, 1, 1);
                return type switch
                {
                    0x26 => b.Length switch { 1 => (object)(int)b[0], 2 => (int)BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) },
                    0x68 => b[0] != 0,
                    0x6D => b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                    _ => b.Length == 4 ? day.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                                       : day.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3)),
                };
            }
            case 0x6A: case 0x6C:                                            // DECIMALN, NUMERICN
            {
                r.ReadByte(); r.ReadByte();
                byte scale = r.ReadByte();
                int length = r.ReadByte();
                if (length == 0) return DBNull.Value;
                bool negative = r.ReadByte() == 0;
                byte[] b = r.ReadBytes(length - 1);
                Array.Resize(ref b, 16);
                return new decimal(BitConverter.ToInt32(b, 0), BitConverter.ToInt32(b, 4), BitConverter.ToInt32(b, 8), negative, scale);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
            {
                int max = r.ReadUInt16();
                if (type != 0xA5 && type != 0xAD) r.ReadBytes(5);            // collation
                byte[] b = max == 0xFFFF ? Plp(r) : r.ReadUInt16() is var n && n == 0xFFFF ? null : r.ReadBytes(n);
                return Decode(type, b);
            }
            case 0x63: case 0x23: case 0x22:                                 // NTEXT, TEXT, IMAGE
            {
                r.ReadInt32();
                if (type != 0x22) r.ReadBytes(5);
                int n = r.ReadInt32();
                return Decode(type, n < 0 ? null : r.ReadBytes(n));
            }
            default: throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported.");
        }
    }

    static object Decode(byte type, byte[] b) => b == null ? DBNull.Value : type switch
    {
        0xE7 or 0xEF or 0x63 => Encoding.Unicode.GetString(b),
        0xA7 or 0xAF or 0x23 => Encoding.Latin1.GetString(b),
        _ => b,
    };

    static byte[] Plp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int n; (n = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(n));
        return ms.ToArray();
    }
}
