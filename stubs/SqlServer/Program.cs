// Stand-in for SQL Server: a small TDS server on 127.0.0.1 that Mono's System.Data.SqlClient talks to
// (without encryption); it hands every call on to MariaDB through MySqlConnector.
// Settings: MFCOMP_TDS_PORT (default 14330), MFCOMP_MARIADB (MariaDB connection string).
// SIGHUP makes it forget the procedures' parameter lists (stubs/start.sh sends it after re-creating the database).
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using MySqlConnector;

namespace SqlServerStandIn;

static class Program
{
    static void Main()
    {
        var settings = new Settings();
        using var hangup = PosixSignalRegistration.Create(PosixSignal.SIGHUP, signal =>
        {
            signal.Cancel = true;
            MariaDbBridge.ForgetProcedures();
            Log.Write("SIGHUP: procedure parameter lists forgotten");
        });
        var listener = new TcpListener(IPAddress.Loopback, settings.Port);
        listener.Start();
        Log.Write($"listening on 127.0.0.1:{settings.Port}, default database {settings.DefaultDatabase}");
        for (int id = 1; ; id++)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            int spid = id;
            new Thread(() => new TdsSession(client, spid, settings).Run()) { IsBackground = true }.Start();
        }
    }
}

/// <summary>The stand-in's settings, from the environment.</summary>
sealed class Settings
{
    public readonly int Port = int.TryParse(Environment.GetEnvironmentVariable("MFCOMP_TDS_PORT"), out int p) ? p : 14330;
    public readonly string DefaultDatabase;
    readonly MySqlConnectionStringBuilder mariaDb;

    public Settings()
    {
        string cs = Environment.GetEnvironmentVariable("MFCOMP_MARIADB");
        mariaDb = new MySqlConnectionStringBuilder(string.IsNullOrEmpty(cs)
            ? "Server=127.0.0.1;Port=13306;User ID=root;Password=;Database=mfcomp;AllowUserVariables=true" : cs)
        {
            // Values come back as SQL Server would type them: TINYINT as a number, CHAR(36) as text,
            // zero dates as NULL. No pool: each client connection (pooled by SqlClient) has its own.
            TreatTinyAsBoolean = false, GuidFormat = MySqlGuidFormat.None, ConvertZeroDateTime = true, Pooling = false,
        };
        DefaultDatabase = mariaDb.Database;
    }

    /// <summary>The MariaDB connection string for one database.</summary>
    public string MariaDb(string database) => new MySqlConnectionStringBuilder(mariaDb.ConnectionString) { Database = database }.ConnectionString;
}

static class Log
{
    public static void Write(string message) => Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {message}");
}
