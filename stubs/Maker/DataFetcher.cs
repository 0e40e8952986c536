// Stand-in for the maker's GenericDBManipulation.DataFetcher (its library is not served by any
// registry). Called members only: it runs the caller's T-SQL through System.Data.SqlClient.
// Error code 0 means success; on failure the code is the SQL error number (or -1) and the
// message is set, ExecuteTable gives an empty table and ExecuteScalar gives null.
using System;
using System.Data;
using System.Data.SqlClient;

namespace GenericDBManipulation
{
    public class DataFetcher
    {
        private readonly SqlConnection objConnection;

        public DataFetcher(string strConnectionString)
        {
            objConnection = new SqlConnection(strConnectionString);
        }

        /// <summary>Seconds a command may run; 0 waits without limit.</summary>
        public int CommandTimeOut { get; set; } = 30;

        public bool IsConnected
        {
            get { return objConnection.State != ConnectionState.Closed; }
        }

        public void CloseConnection()
        {
            objConnection.Close();
        }

        /// <summary>
        /// Splits the catalogue out of a connection string: [0] the database name ("" when the
        /// string names none), [1] the string to open before changing to that database.
        /// </summary>
        public static string[] SharedConnStrModifier(string strConnectionString)
        {
            SqlConnectionStringBuilder objBuilder = new SqlConnectionStringBuilder(strConnectionString);
            string strDatabase = objBuilder.InitialCatalog;
            if (strDatabase == string.Empty)
                return new string[] { string.Empty, strConnectionString };
            objBuilder.Remove("Initial Catalog");
            return new string[] { strDatabase, objBuilder.ConnectionString };
        }

        /// <summary>Runs the query on the open connection; on failure gives objFailed.</summary>
        private T Run<T>(string strQuery, Func<SqlCommand, T> fnRun, T objFailed, ref int iErrorCode, ref string strErrorMsg)
        {
            try
            {
                if (objConnection.State == ConnectionState.Closed)
                    objConnection.Open();
                T objResult = fnRun(new SqlCommand(strQuery, objConnection) { CommandTimeout = CommandTimeOut });
                iErrorCode = 0;
                strErrorMsg = string.Empty;
                return objResult;
            }
            catch (Exception ex)
            {
                SqlException objSqlEx = ex as SqlException;
                iErrorCode = objSqlEx != null && objSqlEx.Number != 0 ? objSqlEx.Number : -1;
                strErrorMsg = ex.Message;
                return objFailed;
            }
        }

        public DataSet ExecuteDataSet(string strQuery, ref int iErrorCode, ref string strErrorMsg)
        {
            return Run(strQuery, c => { DataSet dsResult = new DataSet(); new SqlDataAdapter(c).Fill(dsResult); return dsResult; },
                new DataSet(), ref iErrorCode, ref strErrorMsg);
        }

        public DataTable ExecuteTable(string strQuery, out int iErrorCode, out string strErrorMsg)
        {
            int iCode = 0;
            string strMsg = string.Empty;
            DataTable dtResult = ExecuteTable(strQuery, ref iCode, ref strMsg, 0);
            iErrorCode = iCode;
            strErrorMsg = strMsg;
            return dtResult;
        }

        /// <summary>The result set at iTableIndex (0 is the first one).</summary>
        public DataTable ExecuteTable(string strQuery, ref int iErrorCode, ref string strErrorMsg, int iTableIndex)
        {
            DataSet dsResult = ExecuteDataSet(strQuery, ref iErrorCode, ref strErrorMsg);
            return iErrorCode == 0 && dsResult.Tables.Count > iTableIndex ? dsResult.Tables[iTableIndex] : new DataTable();
        }

        public object ExecuteScalar(string strQuery, ref int iErrorCode, ref string strErrorMsg)
        {
            return Run(strQuery, c => c.ExecuteScalar(), null, ref iErrorCode, ref strErrorMsg);
        }

        /// <summary>Runs a statement and gives the rows it affected (-1 on failure).</summary>
        public int ExecuteQuery(string strQuery, ref int iErrorCode, ref string strErrorMsg)
        {
            return Run(strQuery, c => c.ExecuteNonQuery(), -1, ref iErrorCode, ref strErrorMsg);
        }
    }
}
