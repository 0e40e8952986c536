// Stand-in for SQL Server: one client connection's MariaDB side. Each `exec` becomes
// CALL proc(?, …) with the values as parameters (named arguments placed by the procedure's parameter
// list, arguments left off passed as NULL); every result set goes back in order.
using System.Collections.Concurrent;
using System.Data;
using MySqlConnector;

namespace SqlServerStandIn;

/// <summary>
/// A constructor opens one MariaDB connection in the login database, and Run parses each batch with
/// TsqlParser. A USE switches the database and reports the change to the TdsWriter. Each exec goes
/// to Call, which places the arguments by the procedure's parameter list and streams every result
/// set as column metadata, rows and a done token. Begin and End keep at most one transaction, which
/// CALLs made while it is open join. Reset clears it and returns to the login database. The static
/// parameter-list cache is shared by all connections, and ForgetProcedures empties it.
/// </summary>
sealed class MariaDbBridge : IDisposable
{
    static readonly ConcurrentDictionary<string, string[]> ParameterLists = new(StringComparer.OrdinalIgnoreCase);
    static readonly IsolationLevel[] Isolation = { IsolationLevel.Unspecified, IsolationLevel.ReadUncommitted,
        IsolationLevel.ReadCommitted, IsolationLevel.RepeatableRead, IsolationLevel.Serializable, IsolationLevel.Snapshot };
    readonly MySqlConnection conn;
    readonly string loginDatabase;
    MySqlTransaction tx;
    long txCount;

    public MariaDbBridge(Settings settings, string database)
    {
        loginDatabase = database;
        conn = new MySqlConnection(settings.MariaDb(database));
        conn.Open();
    }

    public void Dispose() => conn.Dispose();

    public static void ForgetProcedures() => ParameterLists.Clear();

    /// <summary>The pool's reset flag: a fresh session in the login database, no open transaction.</summary>
    public void Reset()
    {
        tx?.Dispose();
        tx = null;
        conn.ResetConnectionAsync().GetAwaiter().GetResult();
        conn.ChangeDatabase(loginDatabase);
    }

    public byte[] Begin(byte isolation)
    {
        if (tx != null) throw new InvalidOperationException("A transaction is already open on this connection.");
        tx = conn.BeginTransaction(isolation < Isolation.Length ? Isolation[isolation] : IsolationLevel.Unspecified);
        return BitConverter.GetBytes(++txCount);
    }

    public byte[] End(bool commit)
    {
        if (tx == null) throw new InvalidOperationException("The COMMIT/ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        try { if (commit) tx.Commit(); else tx.Rollback(); }
        finally { tx.Dispose(); tx = null; }
        return BitConverter.GetBytes(txCount);
    }

    /// <summary>Runs a batch; an exception stops it (the caller reports it).</summary>
    public void Run(string sql, IDictionary<string, object> variables, TdsWriter w)
    {
        foreach (var statement in TsqlParser.Parse(sql, variables))
        {
            if (statement is UseStatement use)
            {
                string old = conn.Database;
                conn.ChangeDatabase(use.Database);
                w.EnvChange(1, use.Database, old);
                w.Done(0, 0);
            }
            else Call((ExecStatement)statement, w);
        }
    }

    void Call(ExecStatement call, TdsWriter w)
    {
        string[] names = Parameters(call.Procedure);
        var values = new List<object>();
        foreach (var (name, value) in call.Args)
        {
            int at = values.Count;
            if (name != null)
            {
                at = Array.FindIndex(names, n => n.TrimStart('@').Equals(name, StringComparison.OrdinalIgnoreCase));
                if (at < 0 && names.Length > 0) throw new ArgumentException($"@{name} is not a parameter for procedure {call.Procedure}.");
                if (at < 0) at = values.Count;                               // unknown procedure: MariaDB will say so
            }
            while (values.Count <= at) values.Add(DBNull.Value);
            values[at] = value;
        }
        while (values.Count < names.Length) values.Add(DBNull.Value);
        Log.Write($"CALL {call.Procedure}({values.Count})");

        // Qualified, so that a session whose database was dropped and re-created still finds it.
        using var cmd = new MySqlCommand($"CALL {Quote(conn.Database)}.{Quote(call.Procedure)}({string.Join(", ", values.Select(_ => "?"))})", conn, tx);
        foreach (var v in values) cmd.Parameters.Add(new MySqlParameter { Value = v });
        using var r = cmd.ExecuteReader();
        bool results = false;
        do
        {
            if (r.FieldCount == 0) continue;
            results = true;
            var cols = r.GetColumnSchema().Select(c => TdsColumn.For(c.ColumnName, c.DataType, c.NumericScale, c.ColumnSize)).ToList();
            w.ColMetadata(cols);
            long rows = 0;
            var row = new object[cols.Count];
            for (; r.Read(); rows++) { r.GetValues(row); w.Row(cols, row); }
            w.Done(0x10, rows, 0xC1);
        } while (r.NextResult());
        if (!results) w.Done(0x10, Math.Max(r.RecordsAffected, 0));
    }

    static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

    /// <summary>The procedure's parameter names in order, from information_schema (cached when found).</summary>
    string[] Parameters(string procedure)
    {
        string key = conn.Database + "." + procedure;
        if (ParameterLists.TryGetValue(key, out var names)) return names;
        using var cmd = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = @db " +
            "AND SPECIFIC_NAME = @p AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", conn, tx);
        cmd.Parameters.AddWithValue("@db", conn.Database);
        cmd.Parameters.AddWithValue("@p", procedure);
        var list = new List<string>();
        using (var r = cmd.ExecuteReader()) while (r.Read()) list.Add(r.GetString(0));
        names = list.ToArray();
        if (names.Length > 0) ParameterLists[key] = names;
        return names;
    }
}
