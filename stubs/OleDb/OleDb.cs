// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0) behind System.Data.OleDb.
// Jet is Windows-only and Mono's System.Data.OleDb throws NotImplementedException, so these
// internal types, compiled into MFComp, take the code's own OleDb calls. This file holds the ADO
// classes (only the members the code calls), the small Jet SQL parser (SELECT, CREATE TABLE,
// INSERT INTO) and Jet's value conversions. Excel 8.0 workbooks: JetExcel.cs; dBASE: JetDbase.cs.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    /// <summary>
    /// ADO-style connection, command and adapter classes run a small Jet SQL dialect against a
    /// JetStore that the connection builds when it opens. Open reads the connection string and
    /// creates the Excel or dBASE store. A command parses its text with JetStatement, fills the ?
    /// marks from Parameters in order, and hands a SELECT, CREATE TABLE or INSERT to the store,
    /// turning any other exception into an OleDbException. The data adapter opens a closed
    /// connection around one SELECT and merges the result into the caller's table, and JetValue
    /// converts each inserted value to the column's type letter.
    /// </summary>
    internal sealed class OleDbException : DbException
    {
        /// <summary>
        /// Unlike System.Data.OleDb, whose OleDbException has no public constructors and carries an
        /// Errors collection, this stub builds the exception from a message alone.
        /// </summary>
        public OleDbException(string message) : base(message) { }
        public OleDbException(string message, Exception inner) : base(message, inner) { }
    }

    internal sealed class OleDbConnection : IDisposable
    {
        private string strConnectionString = "";
        internal JetStore Store;

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        public ConnectionState State { get; private set; }

        public string ConnectionString
        {
            get { return strConnectionString; }
            set
            {
                if (State != ConnectionState.Closed) throw new InvalidOperationException("Not allowed to change the 'ConnectionString' property. The connection's current state is open.");
                strConnectionString = value ?? "";
            }
        }

        /// <summary>Reads Provider, Data Source and Extended Properties and picks the ISAM.</summary>
        public void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = strConnectionString;
            string strProvider = Get(b, "Provider"), strSource = Get(b, "Data Source"), strExt = Get(b, "Extended Properties");
            if (strProvider == "") throw new InvalidOperationException("An OLE DB Provider was not specified in the ConnectionString.  An example would be, 'Provider=SQLOLEDB;'.");
            if (!Regex.IsMatch(strProvider, @"^Microsoft\.(Jet|ACE)\.OLEDB\.", RegexOptions.IgnoreCase))
                throw new InvalidOperationException("The '" + strProvider + "' provider is not registered on the local machine.");
            // Jet takes Windows paths; on this platform the separators become '/'.
            string strPath = LocalPath(strSource);
            // The Jet provider opens an Access database when Extended Properties is empty, but
            // this stub only knows the Excel and dBASE ISAMs and throws for every other source.
            if (strExt.IndexOf("excel", StringComparison.OrdinalIgnoreCase) >= 0)
                Store = new JetExcel(strPath, !Regex.IsMatch(strExt, @"HDR\s*=\s*NO", RegexOptions.IgnoreCase));
            else if (strExt.IndexOf("dbase", StringComparison.OrdinalIgnoreCase) >= 0)
                Store = new JetDbase(strPath);
            else
                throw new OleDbException(strExt == "" ? "Unrecognized database format '" + strSource + "'." : "Could not find installable ISAM.");
            State = ConnectionState.Open;
        }

        public void Close() { Store = null; State = ConnectionState.Closed; }
        public void Dispose() { Close(); }

        private static string Get(DbConnectionStringBuilder b, string key)
        {
            object o;
            return b.TryGetValue(key, out o) && o != null ? o.ToString().Trim() : "";
        }

        private static string LocalPath(string s)
        {
            return IO.Path.DirectorySeparatorChar == '/' ? s.Replace('\\', '/') : s;
        }
    }

    internal sealed class OleDbParameter
    {
        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Jet binds parameters by position (the "?" marks), whatever their names.</summary>
    internal sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter p = new OleDbParameter(parameterName, value);
            Add(p);
            return p;
        }
    }

    internal sealed class OleDbCommand : IDisposable
    {
        private readonly OleDbParameterCollection colParameters = new OleDbParameterCollection();

        public OleDbCommand() { CommandTimeout = 30; }
        public OleDbCommand(string cmdText) : this() { CommandText = cmdText; }
        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText) { Connection = connection; }

        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbParameterCollection Parameters { get { return colParameters; } }

        /// <summary>Runs CREATE TABLE or INSERT (1 row affected); a SELECT runs and gives -1.</summary>
        public int ExecuteNonQuery()
        {
            DataTable dt;
            return Execute(out dt);
        }

        internal int Execute(out DataTable dtResult)
        {
            dtResult = null;
            if (Connection == null) throw new InvalidOperationException("ExecuteNonQuery: Connection property has not been initialized.");
            if (Connection.State != ConnectionState.Open) throw new InvalidOperationException("ExecuteNonQuery requires an open and available Connection. The connection's current state is closed.");
            JetStatement st = JetStatement.Parse(CommandText ?? "");
            try
            {
                switch (st.Verb)
                {
                    case "SELECT":
                        dtResult = Connection.Store.Select(st.Table);
                        if (st.Columns != null) dtResult = dtResult.DefaultView.ToTable(st.Table, false, st.Columns.ToArray());
                        return -1;
                    case "CREATE":
                        Connection.Store.Create(st.Table, st.Definitions);
                        return 0;
                    default:
                        int p = 0;
                        for (int i = 0; i < st.Values.Count; i++)
                        {
                            if (st.Values[i] != JetStatement.Parameter) continue;
                            if (p >= colParameters.Count) throw new OleDbException("No value given for one or more required parameters.");
                            st.Values[i] = colParameters[p++].Value ?? DBNull.Value;
                        }
                        Connection.Store.Insert(st.Table, st.Columns, st.Values);
                        return 1;
                }
            }
            catch (Exception ex) when (!(ex is OleDbException))
            {
                throw new OleDbException(ex.Message, ex);
            }
        }

        public void Dispose() { }
    }

    internal sealed class OleDbDataAdapter : IDisposable
    {
        public OleDbDataAdapter() { }
        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) { SelectCommand = new OleDbCommand(selectCommandText, selectConnection); }
        public OleDbDataAdapter(string selectCommandText, string selectConnectionString) : this(selectCommandText, new OleDbConnection(selectConnectionString)) { }

        public OleDbCommand SelectCommand { get; set; }

        /// <summary>Fills (or adds) the DataSet's table "Table", as DbDataAdapter does.</summary>
        public int Fill(DataSet dataSet)
        {
            DataTable dt = Read();
            dt.TableName = "Table";
            if (dataSet.Tables.Contains("Table")) dataSet.Tables["Table"].Merge(dt);
            else dataSet.Tables.Add(dt);
            return dt.Rows.Count;
        }

        public int Fill(DataTable dataTable)
        {
            DataTable dt = Read();
            dt.TableName = dataTable.TableName;
            dataTable.Merge(dt);
            return dt.Rows.Count;
        }

        /// <summary>A closed connection is opened for the read and closed again.</summary>
        private DataTable Read()
        {
            if (SelectCommand == null || SelectCommand.Connection == null) throw new InvalidOperationException("Fill: SelectCommand.Connection property has not been initialized.");
            OleDbConnection con = SelectCommand.Connection;
            bool bOpened = con.State == ConnectionState.Closed;
            if (bOpened) con.Open();
            try
            {
                DataTable dt;
                SelectCommand.Execute(out dt);
                if (dt == null) throw new OleDbException("The command is not a SELECT.");
                return dt;
            }
            finally
            {
                if (bOpened) con.Close();
            }
        }

        public void Dispose() { }
    }

    /// <summary>A column of CREATE TABLE (Type: C text, N number, D date, L logical; sizes as dBASE takes them) or of a dBASE header.</summary>
    internal sealed class JetColumn
    {
        public string Name;
        public char Type;
        public int Size, Dec;

        public static JetColumn FromType(string strName, string strType, int p, int s)
        {
            JetColumn c = new JetColumn { Name = strName };
            switch (strType.ToUpperInvariant())
            {
                case "CHAR": case "CHARACTER": case "VARCHAR": case "TEXT": case "STRING": case "NCHAR": case "NVARCHAR": case "ALPHANUMERIC":
                    c.Type = 'C'; c.Size = Math.Min(p > 0 ? p : 255, 254); break;
                case "MEMO": case "LONGTEXT": case "LONGCHAR": case "NOTE": case "NTEXT":
                    c.Type = 'C'; c.Size = 254; break;
                case "NUMERIC": case "DECIMAL": case "DEC":
                    c.Type = 'N'; c.Dec = Math.Max(s, 0); c.Size = Math.Min(p > 0 ? p : 18, 20);
                    if (c.Dec > 0 && c.Size < c.Dec + 2) c.Size = Math.Min(c.Dec + 2, 20);
                    break;
                case "DOUBLE": case "FLOAT": case "REAL": case "SINGLE": case "NUMBER": case "FLOAT8": case "FLOAT4": case "IEEEDOUBLE": case "IEEESINGLE":
                    c.Type = 'N'; c.Size = 20; c.Dec = 5; break;
                case "INT": case "INTEGER": case "LONG": case "INTEGER4": case "COUNTER": case "AUTOINCREMENT": case "BIGINT":
                    c.Type = 'N'; c.Size = 11; break;
                case "SMALLINT": case "SHORT": case "INTEGER2":
                    c.Type = 'N'; c.Size = 6; break;
                case "BYTE": case "TINYINT": case "INTEGER1":
                    c.Type = 'N'; c.Size = 4; break;
                case "MONEY": case "CURRENCY":
                    c.Type = 'N'; c.Size = 20; c.Dec = 4; break;
                case "DATE": case "DATETIME": case "TIME": case "TIMESTAMP":
                    c.Type = 'D'; c.Size = 8; break;
                case "BIT": case "LOGICAL": case "LOGICAL1": case "YESNO": case "BOOLEAN":
                    c.Type = 'L'; c.Size = 1; break;
                default:
                    throw new OleDbException("Syntax error in field definition.");
            }
            return c;
        }
    }

    /// <summary>
    /// The Jet SQL the code sends: SELECT * (or a column list) FROM t; CREATE TABLE t (col type[(n[,m])] ..., ...);
    /// INSERT INTO t [(cols)] VALUES (v, ...) with 'text' ('' doubled), "text", numbers, NULL, TRUE/FALSE,
    /// #m/d/yyyy# dates and ? (or @name) parameters. Names may be bare, [bracketed] (]] doubled) or `quoted`.
    /// </summary>
    internal sealed class JetStatement
    {
        public static readonly object Parameter = new object();
        public string Verb, Table;
        public List<string> Columns;
        public List<JetColumn> Definitions;
        public List<object> Values;

        private List<KeyValuePair<char, string>> lstTokens;
        private int intPos;

        /// <summary>
        /// Unlike Jet, this parser rejects any verb other than SELECT, CREATE and INSERT with the
        /// syntax error. It also rejects a SELECT with anything after its table name, such as
        /// WHERE, ORDER BY or JOIN.
        /// </summary>
        public static JetStatement Parse(string strSql)
        {
            JetStatement st = new JetStatement { lstTokens = Tokenize(strSql) };
            st.Verb = st.Word().ToUpperInvariant();
            if (st.Verb == "SELECT")
            {
                if (st.Peek('*')) st.intPos++;
                else st.Columns = st.Names();
                st.Keyword("FROM");
                st.Table = st.Name();
            }
            else if (st.Verb == "CREATE")
            {
                st.Keyword("TABLE");
                st.Table = st.Name();
                st.Definitions = new List<JetColumn>();
                st.Expect('(');
                do
                {
                    string strCol = st.Name(), strType = st.Word();
                    int p = -1, s = -1;
                    if (st.Peek('('))
                    {
                        st.intPos++;
                        p = st.Integer();
                        if (st.Peek(',')) { st.intPos++; s = st.Integer(); }
                        st.Expect(')');
                    }
                    while (st.Peek('w')) st.intPos++;   // NOT NULL, PRIMARY KEY ... are ignored
                    st.Definitions.Add(JetColumn.FromType(strCol, strType, p, s));
                } while (st.Next(','));
                st.Expect(')');
            }
            else if (st.Verb == "INSERT")
            {
                st.Keyword("INTO");
                st.Table = st.Name();
                if (st.Peek('(')) { st.intPos++; st.Columns = st.Names(); st.Expect(')'); }
                st.Keyword("VALUES");
                st.Expect('(');
                st.Values = new List<object>();
                do st.Values.Add(st.Value()); while (st.Next(','));
                st.Expect(')');
            }
            else throw Syntax();
            if (st.Peek(';')) st.intPos++;
            if (st.intPos < st.lstTokens.Count) throw Syntax();
            return st;
        }

        private static OleDbException Syntax()
        {
            return new OleDbException("Invalid SQL statement; expected 'DELETE', 'INSERT', 'PROCEDURE', 'SELECT', or 'UPDATE'.");
        }

        /// <summary>Token kinds: w word, i quoted name, s string, d #date#, or the symbol itself.</summary>
        private static List<KeyValuePair<char, string>> Tokenize(string s)
        {
            List<KeyValuePair<char, string>> l = new List<KeyValuePair<char, string>>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '[' || c == '`' || c == '\'' || c == '"' || c == '#')
                {
                    char e = c == '[' ? ']' : c;
                    StringBuilder sb = new StringBuilder();
                    for (i++; ; i++)
                    {
                        if (i >= s.Length) throw new OleDbException("Syntax error in query expression '" + s + "'.");
                        if (s[i] == e)
                        {
                            if (i + 1 < s.Length && s[i + 1] == e && c != '#') { sb.Append(e); i++; continue; }
                            break;
                        }
                        sb.Append(s[i]);
                    }
                    i++;
                    l.Add(new KeyValuePair<char, string>(c == '\'' || c == '"' ? 's' : c == '#' ? 'd' : 'i', sb.ToString()));
                    continue;
                }
                if ("(),;?*".IndexOf(c) >= 0) { l.Add(new KeyValuePair<char, string>(c, c.ToString())); i++; continue; }
                int j = i;
                while (j < s.Length && !char.IsWhiteSpace(s[j]) && "(),;?*[]`'\"".IndexOf(s[j]) < 0) j++;
                l.Add(new KeyValuePair<char, string>('w', s.Substring(i, j - i)));
                i = j;
            }
            return l;
        }

        private bool Peek(char k) { return intPos < lstTokens.Count && lstTokens[intPos].Key == k; }
        private bool Next(char k) { if (!Peek(k)) return false; intPos++; return true; }
        private void Expect(char k) { if (!Next(k)) throw new OleDbException("Syntax error in " + (Verb == "CREATE" ? "CREATE TABLE statement." : Verb == "INSERT" ? "INSERT INTO statement." : "FROM clause.")); }
        private string Word() { Expect('w'); return lstTokens[intPos - 1].Value; }
        private void Keyword(string k) { if (!string.Equals(Word(), k, StringComparison.OrdinalIgnoreCase)) { intPos--; Expect('\0'); } }

        private string Name()
        {
            if (Peek('w') || Peek('i') || Peek('s')) return lstTokens[intPos++].Value;
            Expect('\0');
            return null;
        }

        private List<string> Names()
        {
            List<string> l = new List<string>();
            do l.Add(Name()); while (Next(','));
            return l;
        }

        private int Integer()
        {
            int n;
            if (!int.TryParse(Word(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) throw new OleDbException("Syntax error in field definition.");
            return n;
        }

        private object Value()
        {
            if (Next('?')) return Parameter;
            if (Next('s')) return lstTokens[intPos - 1].Value;
            if (Next('d'))
            {
                DateTime d;
                if (DateTime.TryParse(lstTokens[intPos - 1].Value, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return d;
                throw new OleDbException("Syntax error in date in query expression '#" + lstTokens[intPos - 1].Value + "#'.");
            }
            string w = Word();
            double x;
            if (string.Equals(w, "NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            if (string.Equals(w, "TRUE", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(w, "FALSE", StringComparison.OrdinalIgnoreCase)) return false;
            if (w.StartsWith("@")) return Parameter;
            if (double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return x;
            // Jet takes any other bare word for a parameter that has no value.
            throw new OleDbException("No value given for one or more required parameters.");
        }
    }

    /// <summary>Jet's conversions of a value to the type of the column it goes into.</summary>
    internal static class JetValue
    {
        private static readonly string[] DayFirst = { "d/M/yyyy", "d/M/yyyy H:mm:ss", "d/M/yyyy h:mm:ss tt", "d-M-yyyy", "d.M.yyyy", "d/M/yy" };

        public static OleDbException Mismatch() { return new OleDbException("Data type mismatch in criteria expression."); }

        public static bool IsNull(object v) { return v == null || v is DBNull; }

        /// <summary>'' into a number, date or logical column is stored as Null (Jet would refuse it).</summary>
        public static object Coerce(object v, char chType)
        {
            if (IsNull(v)) return DBNull.Value;
            string s = v as string;
            if (chType != 'C' && s != null && s.Trim() == "") return DBNull.Value;
            switch (chType)
            {
                case 'N':
                case 'F':
                case 'I':
                    double d;
                    if (s != null)
                    {
                        if (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out d) || double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
                        throw Mismatch();
                    }
                    if (v is bool) return (bool)v ? -1.0 : 0.0;
                    if (v is DateTime) return ((DateTime)v).ToOADate();
                    return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case 'D':
                    DateTime t;
                    if (v is DateTime) return v;
                    if (s != null)
                    {
                        // The locale's order first, then day-first when that fails, as Jet's date parsing does.
                        if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out t) || DateTime.TryParseExact(s.Trim(), DayFirst, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out t)) return t;
                        throw Mismatch();
                    }
                    if (v is bool) throw Mismatch();
                    return DateTime.FromOADate(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                case 'L':
                    if (v is bool) return v;
                    if (s == null) return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
                    switch (s.Trim().ToUpperInvariant())
                    {
                        case "TRUE": case "YES": case "ON": case "T": case "Y": case "-1": case "1": return true;
                        case "FALSE": case "NO": case "OFF": case "F": case "N": case "0": return false;
                    }
                    throw Mismatch();
                default:
                    return s ?? Convert.ToString(v, CultureInfo.CurrentCulture);
            }
        }
    }

    /// <summary>One opened Jet database: an Excel workbook or a dBASE folder.</summary>
    internal abstract class JetStore
    {
        public abstract DataTable Select(string strTable);
        public abstract void Create(string strTable, List<JetColumn> lstColumns);
        public abstract void Insert(string strTable, List<string> lstColumns, List<object> lstValues);

        protected static OleDbException NotFound(string strTable)
        {
            return new OleDbException("The Microsoft Jet database engine could not find the object '" + strTable + "'.  Make sure the object exists and that you spell its name and the path name correctly.");
        }

        /// <summary>For each value, the index of the field it goes into (all fields in order when no list is given).</summary>
        protected static int[] MapColumns(IList<string> lstFields, List<string> lstColumns, int intValues, Func<string, string> fnName)
        {
            if ((lstColumns == null ? lstFields.Count : lstColumns.Count) != intValues)
                throw new OleDbException("Number of query values and destination fields are not the same.");
            int[] map = new int[intValues];
            for (int i = 0; i < intValues; i++)
            {
                if (lstColumns == null) { map[i] = i; continue; }
                string n = fnName(lstColumns[i].Trim());
                map[i] = -1;
                for (int j = 0; j < lstFields.Count && map[i] < 0; j++)
                    if (string.Equals(lstFields[j], n, StringComparison.OrdinalIgnoreCase)) map[i] = j;
                if (map[i] < 0) throw new OleDbException("The INSERT INTO statement contains the following unknown field name: '" + lstColumns[i] + "'.  Make sure you have typed the name correctly, and try the operation again.");
            }
            return map;
        }
    }
}
