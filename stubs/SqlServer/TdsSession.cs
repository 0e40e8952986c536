// Stand-in for SQL Server: one client connection. Reads TDS messages (packets reassembled) and answers
// PRELOGIN (no encryption), LOGIN7, SQL batches, RPC sp_executesql, transaction-manager requests and
// attention; the pool's reset flag (status 0x08) resets the MariaDB session.
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn;

sealed class TdsSession
{
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly int id;
    readonly Settings settings;
    int packetSize = 4096;
    MariaDbBridge db;

    public TdsSession(TcpClient client, int id, Settings settings)
    {
        this.client = client; this.id = id; this.settings = settings;
        net = client.GetStream();
    }

    public void Run()
    {
        try { while (Read(out byte type, out bool reset, out byte[] data) && Handle(type, reset, data)) { } }
        catch (Exception ex) { Log.Write($"#{id} {ex.GetType().Name}: {ex.Message}"); }
        finally { db?.Dispose(); client.Dispose(); Log.Write($"#{id} closed"); }
    }

    /// <summary>One client message: the type and reset flag of its first packet, the joined payloads.</summary>
    bool Read(out byte type, out bool reset, out byte[] data)
    {
        type = 0; reset = false; data = null;
        var payload = new MemoryStream();
        var head = new byte[8];
        for (bool first = true; ; first = false)
        {
            if (net.ReadAtLeast(head, 8, false) < 8) return false;
            if (first) { type = head[0]; reset = (head[1] & 0x08) != 0; }
            var body = new byte[(head[2] << 8 | head[3]) - 8];
            if (net.ReadAtLeast(body, body.Length, false) < body.Length) return false;
            payload.Write(body);
            if ((head[1] & 0x01) != 0) break;
        }
        data = payload.ToArray();
        return true;
    }

    bool Handle(byte type, bool reset, byte[] data)
    {
        var w = new TdsWriter(net, packetSize, id);
        switch (type)
        {
            case 0x12:                                                       // PRELOGIN: version, encryption 2 = not supported, instance, MARS off
                w.Raw(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 16, 0, 0x10, 0, 0, 0, 2, 0, 0 });
                w.End(false);
                return true;
            case 0x10:
                bool ok = Login(data, w);
                w.End();
                return ok;
            case 0x06:                                                       // attention: acknowledge
                w.Done(0x20, 0);
                break;
            default:
                try
                {
                    if (db == null) throw new InvalidOperationException("Login first.");
                    if (reset) db.Reset();
                    int start = BitConverter.ToInt32(data, 0);               // after ALL_HEADERS
                    if (type == 0x01) db.Run(Encoding.Unicode.GetString(data, start, data.Length - start), null, w);
                    else if (type == 0x03) { var (sql, vars) = RpcReader.Read(data); db.Run(sql, vars, w); }
                    else if (type == 0x0E) Transaction(data, start, w);
                    else throw new NotSupportedException($"TDS message type 0x{type:X2} is not supported.");
                }
                catch (Exception ex) when (ex is not IOException)
                {
                    // MariaDB's own error number is passed on, so the number differs from SQL
                    // Server's for the same failure. Parse errors get 102, and anything else gets
                    // 50000.
                    int number = ex is MySqlException m ? m.Number : ex is FormatException ? 102 : 50000;
                    Log.Write($"#{id} error {number}: {ex.Message}");
                    w.Error(number, ex.Message);
                    w.Done(0x02, 0);
                }
                break;
        }
        w.End();
        return true;
    }

    /// <summary>
    /// Only the packet size and the database name are read. Unlike SQL Server, the user name and
    /// password are never checked.
    /// </summary>
    bool Login(byte[] d, TdsWriter w)
    {
        int size = BitConverter.ToInt32(d, 8);
        int at = BitConverter.ToUInt16(d, 68), length = BitConverter.ToUInt16(d, 70);
        string database = length > 0 ? Encoding.Unicode.GetString(d, at, length * 2) : settings.DefaultDatabase;
        try { db = new MariaDbBridge(settings, database); }
        catch (Exception ex)
        {
            Log.Write($"#{id} login to {database} failed: {ex.Message}");
            w.Error(4060, $"Cannot open database \"{database}\" requested by the login. {ex.Message}");
            w.Done(0x02, 0);
            return false;
        }
        packetSize = size == 0 ? 4096 : Math.Clamp(size, 512, 32767);
        w.EnvChange(1, database, "master");
        w.EnvChange(7, TdsColumn.Collation, Array.Empty<byte>());
        w.LoginAck();
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(0, 0);
        Log.Write($"#{id} login: database {database}, packet size {packetSize}");
        return true;
    }

    /// <summary>Transaction-manager request: 5 begin, 7 commit, 8 rollback.</summary>
    void Transaction(byte[] d, int start, TdsWriter w)
    {
        // SQL Server knows more transaction-manager requests than begin, commit and rollback. This
        // stub throws for any request other than 5, 7 and 8.
        int request = BitConverter.ToUInt16(d, start);
        if (request == 5) w.EnvChange(8, db.Begin(d[start + 2]), Array.Empty<byte>());
        else if (request is 7 or 8) w.EnvChange((byte)(request == 7 ? 9 : 10), Array.Empty<byte>(), db.End(request == 7));
        else throw new NotSupportedException($"Transaction request {request} is not supported.");
        w.Done(0, 0);
    }
}
