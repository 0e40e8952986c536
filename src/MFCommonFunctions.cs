/*
 * Static helpers that read mutual fund data: user and admin mappings, AMC, RTA, broker and scheme
 * codes, placed-transaction fields, folio numbers, balances, unit holdings and lookup lists. Each
 * helper builds an "Exec" statement as text, quoting its arguments through SqlSafe. It opens a
 * GenericDBManipulation.DataFetcher, runs the statement, and closes the fetcher in a finally
 * block. Most connection strings come from the helpers near the end, which look up the user stored
 * in HttpContext.Current.Session["UserID"], so those methods only work inside a web request whose
 * session holds that key. Failures are written through LogWriter and turned into a default return
 * value (empty string, 0, false, -5 or null) instead of an exception. ClientName is the one lookup
 * that builds on another (GetUserDetails).
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LogWriter = MFComp.Component.LogWriter;

/// <summary>
/// MF Common Functions
/// </summary>
/// 
namespace MFComp
{
    /// <summary>
    /// Holds no fields, so calls share no state. Each call opens its own fetcher and connection and
    /// closes it before returning. The methods differ mainly in the procedure they run, the
    /// connection string they use, the column they read from the first row and the default they
    /// return on failure.
    /// </summary>
    public static class MFCommonFunctions
    {
        /// <summary>
        /// Doubles every single quote so the value stays inside the one '...' literal that the
        /// query builders wrap around it; for example it's becomes it''s. A null input comes back
        /// as null, and string concatenation turns that into an empty literal ''. Numbers spliced
        /// into queries without quotes, such as iPaymentMode or the literal 2, do not pass through
        /// here.
        /// </summary>
        private static string SqlSafe(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Runs stp_GetAllMappedUsers for the admin id on the web admin connection with the flag
        /// 'Y'. GetMappedAdminList is identical except that it passes 'A'. When the fetcher reports
        /// an error code, the error is logged and whatever table ExecuteTable produced is still
        /// returned. Null comes back only when an exception is thrown, so callers must handle both
        /// null and a table with no rows.
        /// </summary>
        public static DataTable GetMappedUserList(string strAdminId)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                DataTable dtUserList = new DataTable();

                // WAConnString reads the session user, so a missing HttpContext, session or UserID
                // throws here. That exception is caught by the outer try, which makes the method
                // return null.
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(WAConnString());

                strQuery = "Exec stp_GetAllMappedUsers '" + SqlSafe(strAdminId) + "','Y'";

                try
                {
                    // The finally runs whether ExecuteTable returns or throws, and it closes the
                    // connection only while the fetcher reports itself connected. If ExecuteTable
                    // throws, the exception then reaches the outer catch, which logs it and
                    // returns null.
                    dtUserList = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                // A nonzero iErrorCode is the fetcher's failure signal, and strErrorMsg carries
                // its text. This method only logs it and does not change the value it returns.
                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions", "GetMappedUserList", strErrorMsg, "MF");


                return dtUserList;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetMappedUserList", ex.Message, "MF");
                return null;
            }
        }

        /// <summary>
        /// Same query and handling as GetMappedUserList, with the second argument 'A' instead of
        /// 'Y'. The two methods differ in nothing else, so a change to one usually belongs in both.
        /// </summary>
        public static DataTable GetMappedAdminList(string strAdminId)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                DataTable dtUserList = new DataTable();

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(WAConnString());

                strQuery = "Exec stp_GetAllMappedUsers '" + SqlSafe(strAdminId) + "','A'";

                try
                {
                    dtUserList = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }


                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions", "GetMappedAdminList", strErrorMsg, "MF");

                return dtUserList;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetMappedAdminList", ex.Message, "MF");
                return null;
            }
        }

        /// <summary>
        /// Looks up an AMC with stp_GetAMCViewDetails on the MF connection and returns the trimmed
        /// sRTACode of the first row. It returns an empty string on a reported error, on an empty
        /// result and on an exception, so callers can only tell these cases apart through the log.
        /// GetAMCAMCCode runs the same procedure and reads a different column.
        /// </summary>
        public static string GetRTACode(string strAMCCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strRTACode = string.Empty;

                DataTable dtAMCDetails = new DataTable();
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetAMCViewDetails '" + SqlSafe(strAMCCode) + "' ";
                try
                {
                    dtAMCDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }


                if (iErrorCode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetRTACode", strErrorMsg,"MF");
                }
                else
                {
                    if (dtAMCDetails.Rows.Count > 0)
                    {
                        // Only the first row is read, and any further rows are ignored. A DBNull
                        // value prints as "", so a null column also yields "". A result that lacks
                        // the column throws from the DataRow indexer, and the catch turns that
                        // into "".
                        strRTACode = dtAMCDetails.Rows[0]["sRTACode"].ToString().Trim();
                    }
                }
                
                return strRTACode;
                
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetRTACode", ex.Message,"MF");
                return "";
            }
        }

        /// <summary>
        /// Returns the trimmed sBrokerCode from the first row of stp_GetBrokerCode, or an empty
        /// string on error, on an empty result or on an exception. GetBrokerAMCDetails runs the
        /// same procedure and reads sAMCUserCode from the same row as well.
        /// </summary>
        public static string GetBrokerCode(string strAMCCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strBrokerCode = string.Empty;

                DataTable dtAMCDetails = new DataTable();
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetBrokerCode '" + SqlSafe(strAMCCode) + "' ";
                try
                {
                    dtAMCDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }


                if (iErrorCode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetBrokerCode", strErrorMsg, "MF");
                }
                else
                {
                    if (dtAMCDetails.Rows.Count > 0)
                    {
                        strBrokerCode = dtAMCDetails.Rows[0]["sBrokerCode"].ToString().Trim();
                    }
                }

                return strBrokerCode;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetBrokerCode", ex.Message, "MF");
                return "";
            }
        }

        /// <summary>
        /// Runs stp_GetTransactionMappedSwitchInDetails with the trimmed transaction number and
        /// type, and returns the first row's nTransactionSeqNo as trimmed text. A null argument
        /// makes Trim throw before any query runs, and the catch turns that into "". An empty
        /// result or a reported error also gives "".
        /// </summary>
        public static string GetSwitchInDetails(string strTransactionNo, string strTransactionType)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSeqNo = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());
                DataTable dtSeqTable = new DataTable();

                strQuery = "Exec stp_GetTransactionMappedSwitchInDetails '" + SqlSafe(strTransactionNo.Trim()) + "','" + SqlSafe(strTransactionType.Trim()) + "'";

                try
                {
                    dtSeqTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                // Unlike GetRTACode, this log call joins the error text onto the method label in
                // the second argument and leaves the third argument empty. Log searches for these
                // entries must match on that combined label.
                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetSwitchInDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSeqTable.Rows.Count > 0)
                    {
                        strSeqNo = dtSeqTable.Rows[0]["nTransactionSeqNo"].ToString().Trim();
                    }
                }

                return strSeqNo;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetSwitchInDetails", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Same shape as GetSwitchInDetails but calls stp_GetTransactionMappedSTPInDetails, and it
        /// also reads nTransactionSeqNo from the first row. It returns "" on a null argument, an
        /// empty result, a reported error or an exception.
        /// </summary>
        public static string GetSTPInDetails(string strTransactionNo, string strTransactionType)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSeqNo = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());
                DataTable dtSeqTable = new DataTable();

                strQuery = "Exec stp_GetTransactionMappedSTPInDetails '" + SqlSafe(strTransactionNo.Trim()) + "','" + SqlSafe(strTransactionType.Trim()) + "'";

                try
                {
                    dtSeqTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetSTPInDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSeqTable.Rows.Count > 0)
                    {
                        strSeqNo = dtSeqTable.Rows[0]["nTransactionSeqNo"].ToString().Trim();
                    }
                }

                return strSeqNo;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetSTPInDetails", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Sends a third argument, the trimmed installment id, to stp_GetExportSTPInDetails, so a
        /// null in any of the three inputs makes Trim throw and the method returns "". Otherwise it
        /// returns the first row's nTransactionSeqNo as trimmed text, or "" when no row comes back.
        /// </summary>
        public static string GetExportSTPInDetails(string strTransactionNo, string strTransactionType, string strInstallmentId)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSeqNo = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());
                DataTable dtSeqTable = new DataTable();

                strQuery = "Exec stp_GetExportSTPInDetails '" + SqlSafe(strTransactionNo.Trim()) + "','" + SqlSafe(strTransactionType.Trim()) + "','" + SqlSafe(strInstallmentId.Trim()) + "'";

                try
                {
                    dtSeqTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetExportSTPInDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSeqTable.Rows.Count > 0)
                    {
                        strSeqNo = dtSeqTable.Rows[0]["nTransactionSeqNo"].ToString().Trim();
                    }
                }

                return strSeqNo;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetExportSTPInDetails", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Runs stp_GetTransactionSubTransType for one trimmed transaction number and returns the
        /// first row's sSubTransactionType as trimmed text. It returns "" on an empty result, a
        /// reported error or an exception, including the one a null argument causes.
        /// </summary>
        public static string GetSubTransType(string strTransactionNo)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSubTransType = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());
                DataTable dtSeqTable = new DataTable();

                strQuery = "Exec stp_GetTransactionSubTransType'" + SqlSafe(strTransactionNo.Trim()) + "'";

                try
                {
                    dtSeqTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetSubTransType" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSeqTable.Rows.Count > 0)
                    {
                        strSubTransType = dtSeqTable.Rows[0]["sSubTransactionType"].ToString().Trim();
                    }
                }

                return strSubTransType;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetSubTransType", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Returns the first row's nTransactionSeqNo from
        /// stp_GetTransactionMappedTransferInDetails, or "". An error is logged with the procedure
        /// name rather than the method name as its label, joined to the error text.
        /// </summary>
        public static string GetTransferInDetails(string strTransactionNo, string strTransactionType)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSeqNo = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());
                DataTable dtSeqTable = new DataTable();

                strQuery = "Exec stp_GetTransactionMappedTransferInDetails '" + SqlSafe(strTransactionNo.Trim()) + "','" + SqlSafe(strTransactionType.Trim()) + "'";

                try
                {
                    dtSeqTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetTransactionMappedTransferInDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSeqTable.Rows.Count > 0)
                    {
                        strSeqNo = dtSeqTable.Rows[0]["nTransactionSeqNo"].ToString().Trim();
                    }
                }

                return strSeqNo;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetTransferInDetails", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// This is one of four helpers (with GetTransactionOrderStatus, GetTransactionPGRefNo and
        /// GetTransactionMappedDivReinvest) that run the same stp_GetPlacedTransactionDetails call
        /// for a transaction and keep one column of the first row. A caller that needs several of
        /// these values makes one database round trip, and one session user lookup, for each value.
        /// </summary>
        public static string GetTransactionMappedSchemeCode(string strTransactionNo)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSchemeCode = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetPlacedTransactionDetails '" + SqlSafe(strTransactionNo.Trim()) + "' ";

                DataTable dtTransactions = new DataTable();
                try
                {
                    dtTransactions = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetPlacedTransactionDetails", strErrorMsg, "MF");
                else
                {
                    if (dtTransactions.Rows.Count > 0)
                    {
                        // Returns sSchemeCode trimmed. An unknown transaction gives no rows, and
                        // the method then returns "", the same value as a failure.
                        strSchemeCode = dtTransactions.Rows[0]["sSchemeCode"].ToString().Trim();
                    }
                }
                
                return strSchemeCode;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetTransactionMappedSchemeCode", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Returns nOrderStatus from the first placed-transaction row as an int. The value 0 comes
        /// back when there is no row, on a reported error, and on an exception. A DBNull or
        /// non-integer status text makes Convert.ToInt32 throw, so it also ends as 0, and callers
        /// cannot tell a real status of 0 from a failure.
        /// </summary>
        public static int GetTransactionOrderStatus(string strTransactionNo)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                int iOrderStatus = 0;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetPlacedTransactionDetails '" + SqlSafe(strTransactionNo.Trim()) + "' ";

                DataTable dtTransactions = new DataTable();
                try
                {
                    dtTransactions = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetPlacedTransactionDetails", strErrorMsg, "MF");
                else
                {
                    if (dtTransactions.Rows.Count > 0)
                    {
                        // The column is turned to text and then parsed. For example "3" gives 3,
                        // while "" (a DBNull status) or "3.5" throws FormatException, which the
                        // catch turns into 0.
                        iOrderStatus = Convert.ToInt32(dtTransactions.Rows[0]["nOrderStatus"].ToString());
                    }
                }

                return iOrderStatus;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetTransactionMappedSchemeCode", ex.Message.ToString(),"MF");
                return 0;
            }
        }

        /// <summary>
        /// Returns nPGRefNo as trimmed text without parsing it as a number, so leading zeros or a
        /// non-numeric reference pass through unchanged. It returns "" when no row comes back or on
        /// failure.
        /// </summary>
        public static string GetTransactionPGRefNo(string strTransactionNo)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strPGRefNo = "";

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetPlacedTransactionDetails '" + SqlSafe(strTransactionNo.Trim()) + "' ";

                DataTable dtTransactions = new DataTable();
                try
                {
                    dtTransactions = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetPlacedTransactionDetails", strErrorMsg, "MF");
                else
                {
                    if (dtTransactions.Rows.Count > 0)
                    {
                        strPGRefNo = dtTransactions.Rows[0]["nPGRefNo"].ToString().Trim();
                    }
                }

                return strPGRefNo;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetTransactionPGRefNo", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Returns the first row's nReinvestFlag as trimmed text. The flag's values are not
        /// interpreted here, and "" means no row, a reported error or an exception.
        /// </summary>
        public static string GetTransactionMappedDivReinvest(string strTransactionNo)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strReInvestFlag = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetPlacedTransactionDetails '" + SqlSafe(strTransactionNo.Trim()) + "' ";

                DataTable dtTransactions = new DataTable();
                try
                {
                    dtTransactions = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetPlacedTransactionDetails", strErrorMsg, "MF");
                else
                {
                    if (dtTransactions.Rows.Count > 0)
                    {
                        strReInvestFlag = dtTransactions.Rows[0]["nReinvestFlag"].ToString().Trim();
                    }
                }
                
                return strReInvestFlag;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetTransactionMappedDivReinvest", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// The out values are set to "" before the try, because C# requires every out parameter to
        /// be assigned on each path, including the catch. They keep those empty values unless the
        /// query succeeds and returns at least one row.
        /// </summary>
        public static void GetBrokerAMCDetails(string strAMCCode,  out string strBrokerCode, out string strAMCUserCode)
        {
            strBrokerCode = "";
            strAMCUserCode = "";
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());
                DataTable dtBrokerTable = new DataTable();

                // Same statement as GetBrokerCode. An error is logged under the label
                // "GetBrokerCode", while an exception is logged under this method's own name.
                strQuery = "Exec stp_GetBrokerCode '" + SqlSafe(strAMCCode) + "' ";

                try
                {
                    dtBrokerTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetBrokerCode", strErrorMsg, "MF");
                else
                {
                    if (dtBrokerTable.Rows.Count > 0)
                    {
                        // Both values come from the same first row, so they always describe the
                        // same broker record. If either column is missing, the indexer throws and
                        // the catch leaves both outputs at "". This holds even when the first
                        // assignment had already run, because strBrokerCode has not yet been given
                        // out at that point and the caller sees it only after return.
                        strBrokerCode = dtBrokerTable.Rows[0]["sBrokerCode"].ToString().Trim();
                        strAMCUserCode = dtBrokerTable.Rows[0]["sAMCUserCode"].ToString().Trim();
                    }
                }

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetBrokerAMCDetails", ex.Message,"MF");
            }
        }

        /// <summary>
        /// Reads sAMCSchemeCode and sProductCode together from the first row of
        /// stp_GetSchemeBasicDetails. GetAMCSchemeCode, GetProductCode and GetAMCCode run the same
        /// procedure and each read one column. The outputs are preset to "" so that every exit,
        /// including the catch, leaves them assigned.
        /// </summary>
        public static void GetKarvySchemeDetails(string strSchemeCode, out string strAMCSchemeCode, out string strProductCode)
        {
            strAMCSchemeCode = "";
            strProductCode = "";

            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetSchemeBasicDetails '" + SqlSafe(strSchemeCode) + "' ";

                DataTable dtSchemeDetails = new DataTable();
                try
                {
                    dtSchemeDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                // A reported error is logged under the label "ExportTransaction.cs", with the
                // procedure name and error text joined, rather than under this class's name. Log
                // searches need that label.
                if (iErrorCode != 0)
                    LogWriter.WriteLog("ExportTransaction.cs", "stp_GetSchemeDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSchemeDetails.Rows.Count > 0)
                    {
                        strAMCSchemeCode = dtSchemeDetails.Rows[0]["sAMCSchemeCode"].ToString().Trim();
                        strProductCode = dtSchemeDetails.Rows[0]["sProductCode"].ToString().Trim();
                    }
                }
                
                
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetKarvySchemeDetails", ex.Message.ToString(),"MF");
                
            }
        }

        /// <summary>
        /// Returns only sAMCSchemeCode from stp_GetSchemeBasicDetails, trimmed. It returns "" for
        /// an unknown scheme, a reported error or an exception.
        /// </summary>
        public static string GetAMCSchemeCode(string strSchemeCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSchemeDetails="";

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetSchemeBasicDetails '" + SqlSafe(strSchemeCode) + "'";

                DataTable dtSchemeDetails = new DataTable();
                try
                {
                    dtSchemeDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetSchemeBasicDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSchemeDetails.Rows.Count > 0)
                    {
                        strSchemeDetails = dtSchemeDetails.Rows[0]["sAMCSchemeCode"].ToString().Trim();
                    }
                }

                return strSchemeDetails.Trim();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetAMCSchemeCode", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Uses stp_GetAMCViewDetails, like GetRTACode, but reads sAMCAMCCode. Its error and
        /// exception log entries carry the labels "stp_GetSchemeBasicDetails" and
        /// "GetAMCSchemeCode", so entries from this method appear under those names.
        /// </summary>
        public static string GetAMCAMCCode(string strAMCCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strAMCAMCCode = "";

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetAMCViewDetails '" + SqlSafe(strAMCCode) + "'";

                DataTable dtAMCDetails = new DataTable();
                try
                {
                    dtAMCDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetSchemeBasicDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtAMCDetails.Rows.Count > 0)
                    {
                        strAMCAMCCode = dtAMCDetails.Rows[0]["sAMCAMCCode"].ToString().Trim();
                    }
                }

                return strAMCAMCCode.Trim();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetAMCSchemeCode", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Returns the trimmed sProductCode of the first stp_GetSchemeBasicDetails row, or "" on no
        /// row, a reported error or an exception.
        /// </summary>
        public static string GetProductCode(string strSchemeCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strSchemeDetails = "";

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetSchemeBasicDetails '" + SqlSafe(strSchemeCode) + "'";

                DataTable dtSchemeDetails = new DataTable();
                try
                {
                    dtSchemeDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetSchemeBasicDetails" + strErrorMsg, "", "MF");
                else
                {
                    if (dtSchemeDetails.Rows.Count > 0)
                    {
                        strSchemeDetails = dtSchemeDetails.Rows[0]["sProductCode"].ToString().Trim();
                    }
                }

                return strSchemeDetails;
                
                
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetProductCode", ex.Message.ToString(),"MF");
                return "";
            }
        }

        /// <summary>
        /// Returns the whole result of stp_GetSchemeCodeForKarvy for the trimmed AMC scheme code
        /// and product code, so callers choose among the rows themselves. A null argument makes
        /// Trim throw, and the method then returns null.
        /// </summary>
        public static DataTable GetKarvySchemeCode(string strAMCSchemeCode, string strProductCode)
        {
            DataTable dtSchemeTable= new DataTable();
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetSchemeCodeForKarvy '" + SqlSafe(strAMCSchemeCode.Trim()) + "','" + SqlSafe(strProductCode.Trim()) + "'";

                
                try
                {
                    dtSchemeTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                // A reported error is only logged. The table ExecuteTable produced is still
                // returned by the final return statement, so a failed query does not produce null.
                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetSchemeCodeForKarvy", strErrorMsg, "MF");
                
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetKarvySchemeCode", ex.Message.ToString(),"MF");
                return null;
            }
            // Sits outside the try, so every path that does not throw, including the error-code
            // path, ends here with the fetched table. Only the catch returns null.
            return dtSchemeTable;
        }

        /// <summary>
        /// Returns every row that stp_GetAMFIMappedSchemeCode gives for the trimmed code. Error
        /// handling matches GetKarvySchemeCode: a reported error is logged and the table is still
        /// returned, and only an exception yields null.
        /// </summary>
        public static DataTable GetAMFISchemeCode(string strAMFISchemeCode)
        {
            DataTable dtSchemeTable = new DataTable();
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetAMFIMappedSchemeCode '" + SqlSafe(strAMFISchemeCode.Trim()) + "'";

                
                try
                {
                    dtSchemeTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetAMFIMappedSchemeCode", strErrorMsg, "MF");
                
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetAMFISchemeCode", ex.Message.ToString(),"MF");
                return null;
            }
            return dtSchemeTable;
        }

        /// <summary>
        /// Passes the user id first and the AMC code second to stp_GetFolioNo, and returns the
        /// first row's sFolioNo trimmed. When a user has several folios for one AMC, only the first
        /// row the procedure returns is used. It returns "" on no row, a reported error or an
        /// exception.
        /// </summary>
        public static string GetFolioNo(string strlUserId,string strAMCCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strFolioNo = string.Empty;

                DataTable dtAMCDetails = new DataTable();
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetFolioNo '"+SqlSafe(strlUserId)+"','"+SqlSafe(strAMCCode)+"'";
                try
                {
                    dtAMCDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }


                if (iErrorCode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetFolioNo", strErrorMsg,"MF");
                }
                else
                {
                    if (dtAMCDetails.Rows.Count > 0)
                    {
                        strFolioNo = dtAMCDetails.Rows[0]["sFolioNo"].ToString().Trim();
                    }
                }

                return strFolioNo;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetFolioNo", ex.Message,"MF");
                return "";
            }
        }

        /// <summary>
        /// Returns true only when stp_CheckForDuplicateUserId returns a count of 0. Any positive
        /// count, a reported error or an exception gives false, so false does not by itself mean
        /// the id exists.
        /// </summary>
        public static bool FindUser(string strUserId)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = "";
                string strQuery = "";

                int iCount = 0;
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(WAConnString());

                strQuery = "exec stp_CheckForDuplicateUserId '" + SqlSafe(strUserId) + "'";

                object objscalar;

                try
                {
                    objscalar = objFetcher.ExecuteScalar(strQuery, ref iErrorCode, ref strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }
                

                if (iErrorCode == 0)
                {
                    // A null scalar makes ToString throw, and text that is not an integer makes
                    // Convert.ToInt32 throw. Both cases reach the catch and return false.
                    iCount = Convert.ToInt32(objscalar.ToString());
                    if (iCount == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_CheckForDuplicateUserId", strErrorMsg,"MF");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "FindUser", ex.Message,"MF");
                return false;
            }
        }

        /// <summary>
        /// Returns true only when stp_GetSchemeCount returns exactly 1. A count of 0 gives false,
        /// and so does a count of 2 or more. For example, a scheme code stored twice is treated
        /// like a missing one.
        /// </summary>
        public static bool FindScheme(string strSchemeCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = "";
                string strQuery = "";

                int iCount = 0;
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "exec stp_GetSchemeCount '" + SqlSafe(strSchemeCode) + "'";

                object objscalar;

                try
                {
                    objscalar = objFetcher.ExecuteScalar(strQuery, ref iErrorCode, ref strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }
                

                if (iErrorCode == 0)
                {
                    iCount = Convert.ToInt32(objscalar.ToString());
                    if (iCount == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetSchemeCount", strErrorMsg,"MF");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "FindScheme", ex.Message,"MF");
                return false;
            }
        }

        /// <summary>
        /// Takes no input and reads the first cell of the first result set from
        /// stp_GetUniqueTransactionNo. It returns "0" on a reported error or an exception, "" when
        /// the first table has no rows, and the trimmed value otherwise. Callers should check for
        /// both "0" and "" before using the result.
        /// </summary>
        public static string GetNextTransactionRefNo()
        {
            try
            {
                string strTransactionRefNo = string.Empty;
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "exec stp_GetUniqueTransactionNo";
                DataSet objds = null;
                
                
                try
                {
                    objds = objFetcher.ExecuteDataSet(strQuery, ref iErrorCode, ref strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }
                

                if (iErrorCode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetUniqueTransactionNo", strErrorMsg,"MF");
                    return "0";
                }

                // A null DataSet or one with no tables throws here, and the catch returns "0".
                if (objds.Tables[0].Rows.Count > 0)
                {
                    strTransactionRefNo = objds.Tables[0].Rows[0][0].ToString().Trim();
                }

                return strTransactionRefNo;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetNextTransactionRefNo", ex.Message,"MF");
                return "0";
            }
        }

        /// <summary>
        /// Runs stp_GetUniqueID with the unquoted number 12 on the PG connection and returns the
        /// first cell trimmed. A reported error or an empty result gives "", while an exception
        /// gives "0", so the failure value depends on how the call failed.
        /// </summary>
        public static string GetRMSTransactionRefNo()
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                DataTable dtAMCDetails = new DataTable();
                string strRef = string.Empty;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(PGConnString());

                strQuery = "Exec stp_GetUniqueID 12";

                try
                {
                    dtAMCDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetRMSTransactionRefNo", strErrorMsg ,"MF");
                else
                {
                    // Guards against a null table before reading the row count. When the table is
                    // null, the method returns the empty strRef rather than throwing.
                    if (dtAMCDetails != null)
                    {
                        if (dtAMCDetails.Rows.Count > 0)
                        {
                            strRef = dtAMCDetails.Rows[0][0].ToString().Trim();
                        }
                    }
                }

                return strRef;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetRMSTransactionRefNo", ex.Message ,"MF");
                return "0";
            }
        }

        /// <summary>
        /// Expects stp_GetFundDetails on the PG connection to return three result sets, each with
        /// one row, holding CreditAmount, DebitAmount and CancelledAmount in that order. An empty
        /// value counts as 0. A missing table or row makes the indexer throw, and the method then
        /// returns 0, as it does on a reported error.
        /// </summary>
        public static double GetClientAvailableBalance(string strClientId)
        {
            try
            {
                string strQuery = "";
                string strErrorMsg = "";
                int iErrorCode = 0;

                double dbCreditAmount = 0;
                double dbDebitAmount = 0;
                double dbAvailableBalance = 0;
                double dbCancelledAmount = 0;
                double dbOnHoldAmount = 0;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(PGConnString());

                DataSet dsResult = new DataSet();
                strQuery = "Exec stp_GetFundDetails '" + SqlSafe(strClientId) + "'";

                try
                {
                    dsResult = objFetcher.ExecuteDataSet(strQuery, ref iErrorCode, ref strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetFundDetails", strErrorMsg,"MF");
                }
                else
                {
                    
                    if (!string.IsNullOrEmpty(dsResult.Tables[0].Rows[0]["CreditAmount"].ToString().Trim()))
                    {
                        dbCreditAmount = Convert.ToDouble(dsResult.Tables[0].Rows[0]["CreditAmount"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dsResult.Tables[1].Rows[0]["DebitAmount"].ToString().Trim()))
                    {
                        dbDebitAmount = Convert.ToDouble(dsResult.Tables[1].Rows[0]["DebitAmount"].ToString());
                    }

                    if (!string.IsNullOrEmpty(dsResult.Tables[2].Rows[0]["CancelledAmount"].ToString().Trim()))
                    {
                        dbCancelledAmount = Convert.ToDouble(dsResult.Tables[2].Rows[0]["CancelledAmount"].ToString());
                    }


                    // For example, credit 1000.00, debit 300.50 and cancelled 50.25 give an
                    // on-hold amount of 300.50 − 50.25 = 250.25 and an available balance of
                    // 1000.00 − 250.25 = 749.75. Each step is rounded to two decimals. The result
                    // can be negative when the on-hold amount exceeds the credit.
                    dbOnHoldAmount = Math.Round((dbDebitAmount - dbCancelledAmount), 2);
                    dbAvailableBalance = Math.Round((dbCreditAmount - dbOnHoldAmount), 2);

                }



                return dbAvailableBalance;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetClientAvailableBalance()", ex.Message,"MF");
                return 0;
            }
        }

        /// <summary>
        /// Unlike most helpers here, this one uses the connection string the caller passes instead
        /// of the session user, so it does not need Session["UserID"]. It reads nAmount from the
        /// first row of stp_PGGetAvailableBalance, passes it through Utils.ConvertToRupee and
        /// returns the result. It returns 0 on no row, an empty amount, a reported error or an
        /// exception.
        /// </summary>
        public static double GetRMSClientAvailableBalance(string strConnString, string strClientId)
        {
            try
            {

                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                int iPaymentMode = 2;

                DataTable dtDPClients = new DataTable();
                double dbAmount = 0;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(strConnString);

                // The integer payment mode is concatenated as its decimal text without quotes, so
                // the statement reads "Exec stp_PGGetAvailableBalance 2,'<client>','S'".
                strQuery = "Exec stp_PGGetAvailableBalance " + iPaymentMode + ",'" + SqlSafe(strClientId) + "','S'";
                try
                {
                    dtDPClients = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_PGGetAvailableBalance", strErrorMsg ,"MF");
                else
                {
                    if (dtDPClients.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(dtDPClients.Rows[0]["nAmount"].ToString().Trim()))
                        {
                            dbAmount = Convert.ToDouble(dtDPClients.Rows[0]["nAmount"].ToString());
                            dbAmount = Utils.ConvertToRupee(dbAmount);
                        }
                    }
                }
                

                return dbAmount;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetRMSClientAvailableBalance", ex.Message ,"MF");
                return 0;
            }
        }
  
        /// <summary>
        /// Returns true only when stp_GetRTACount returns exactly 1. A count of 0 or more than 1, a
        /// null scalar, a reported error or an exception all give false.
        /// </summary>
        public static bool FindRTACode(string strRTACode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = "";
                string strQuery = "";

                int iCount = 0;
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "exec stp_GetRTACount '" + SqlSafe(strRTACode) + "'";

                object objscalar;

                try
                {
                    objscalar = objFetcher.ExecuteScalar(strQuery, ref iErrorCode, ref strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode == 0)
                {
                    iCount = Convert.ToInt32(objscalar.ToString());
                    if (iCount == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "FindRTACode",strErrorMsg,"MF");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "FindRTACode", ex.Message,"MF");
                return false;
            }
        }


        /// <summary>
        /// Same rule as FindRTACode, using stp_GetAMCCount. Only a count of exactly 1 returns true.
        /// A reported error is logged under the label "GetAMCCount".
        /// </summary>
        public static bool FindAMCCode(string strAMCCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = "";
                string strQuery = "";

                int iCount = 0;
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "exec stp_GetAMCCount '" + SqlSafe(strAMCCode) + "'";

                object objscalar;

                try
                {
                    objscalar = objFetcher.ExecuteScalar(strQuery, ref iErrorCode, ref strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode == 0)
                {
                    iCount = Convert.ToInt32(objscalar.ToString());
                    if (iCount == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetAMCCount",strErrorMsg,"MF");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "FindAMCCode", ex.Message,"MF");
                return false;
            }
        }

        /// <summary>
        /// Passes the scheme code and AMC code to stp_GetOptionStatusForKarvy and returns true only
        /// when the scalar it returns is 1. Any other number, a reported error or an exception
        /// gives false, so false is also the answer when the lookup failed.
        /// </summary>
        public static bool GetOptionStatusForKarvy(string  strSchemeCode,string strAMCCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = "";
                string strQuery = "";

                int iCount = 0;
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "exec stp_GetOptionStatusForKarvy '" + SqlSafe(strSchemeCode) + "','" + SqlSafe(strAMCCode) + "'";

                object objscalar;

                try
                {
                    objscalar = objFetcher.ExecuteScalar(strQuery, ref iErrorCode, ref strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode == 0)
                {
                    iCount = Convert.ToInt32(objscalar.ToString());
                    if (iCount == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetOptionStatusForKarvy",strErrorMsg,"MF");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetOptionStatusForKarvy", ex.Message,"MF");
                return false;
            }
        }

        /// <summary>
        /// Computes net units by subtracting the units tied up in orders from the balance units.
        /// Both inputs are trimmed, and the client id is also upper-cased, so client ids that
        /// differ only in letter case produce the same query. The first result set carries
        /// nBalanceUnits and the second carries one row per order. A reported error or an exception
        /// returns 0.
        /// </summary>
        public static double GetUserUnitHoldings(string strSchemeCode,string strClientId)
        {

            try
            {
                string strQuery = "";
                string strerrormsg = "";
                int ierrorcode = 0;
                GenericDBManipulation.DataFetcher objFetcher;

                DataSet dsResult = new DataSet();
                objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "exec stp_GetUserUnitHoldings '" + SqlSafe(strSchemeCode.Trim()) + "','" + SqlSafe(strClientId.ToUpper().Trim()) + "'";

                try
                {
                    dsResult = objFetcher.ExecuteDataSet(strQuery, ref ierrorcode, ref strerrormsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                double dbNetHoldings = 0;
                double dbBalanceUnits = 0;
                double dbOrderHoldings = 0;

                if (ierrorcode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetUserUnitHoldings", strerrormsg,"MF");
                    return 0;
                }


                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dsResult.Tables[0].Rows[0]["nBalanceUnits"].ToString()))
                    {
                        dbBalanceUnits = Convert.ToDouble(dsResult.Tables[0].Rows[0]["nBalanceUnits"].ToString());
                    }
                }
                
                if (dsResult.Tables[1].Rows.Count > 0)
                {
                    for (int rowCount = 0; rowCount < dsResult.Tables[1].Rows.Count;rowCount++)
                    {
                        // An order that carries units counts those units directly. An order with
                        // zero units is counted as amount divided by price, rounded to four
                        // places, and one whose price is not set counts none.
                        if (Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nUnits"].ToString()) != 0)
                        {
                            dbOrderHoldings = dbOrderHoldings + Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nUnits"].ToString());
                        }
                        else if (Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nPrice"].ToString()) > 0)
                        {
                            dbOrderHoldings = dbOrderHoldings + Math.Round((Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nAmount"].ToString()) / (Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nPrice"].ToString()))), 4);
                        }
                        
                    }
                }

                // For example, 100 balance units with one order of 10 units and one order of 0
                // units at amount 500 and price 33 give 10 + round(15.151515…, 4) = 25.1515 order
                // units and a net of 74.8485. The result goes negative when the orders exceed the
                // balance.
                dbNetHoldings = dbBalanceUnits - dbOrderHoldings;
                
                return dbNetHoldings;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetUserUnitHoldings", ex.Message,"MF");

                return 0;
            }

        }

        /// <summary>
        /// Same computation as the two-argument overload, but it sends the trimmed folio number as
        /// a third procedure argument, so the result covers only that folio. A null folio makes
        /// Trim throw, and the method returns 0. Changes to the order-unit rule need to be made in
        /// both overloads.
        /// </summary>
        public static double GetUserUnitHoldings(string strSchemeCode, string strClientId,string strFolioNo)
        {

            try
            {
                string strQuery = "";
                string strerrormsg = "";
                int ierrorcode = 0;
                GenericDBManipulation.DataFetcher objFetcher;

                DataSet dsResult = new DataSet();
                objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "exec stp_GetUserUnitHoldings '" + SqlSafe(strSchemeCode.Trim()) + "','" + SqlSafe(strClientId.ToUpper().Trim()) + "','" + SqlSafe(strFolioNo.Trim()) + "'";

                try
                {
                    dsResult = objFetcher.ExecuteDataSet(strQuery, ref ierrorcode, ref strerrormsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                double dbNetHoldings = 0;
                double dbBalanceUnits = 0;
                double dbOrderHoldings = 0;

                // The error check comes after the DataSet call and before any table is read. A
                // reported failure therefore returns 0 without touching dsResult, which might be
                // incomplete.
                if (ierrorcode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetUserUnitHoldings", strerrormsg,"MF");
                    return 0;
                }


                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dsResult.Tables[0].Rows[0]["nBalanceUnits"].ToString()))
                    {
                        dbBalanceUnits = Convert.ToDouble(dsResult.Tables[0].Rows[0]["nBalanceUnits"].ToString());
                    }
                }

                if (dsResult.Tables[1].Rows.Count > 0)
                {
                    for (int rowCount = 0; rowCount < dsResult.Tables[1].Rows.Count; rowCount++)
                    {
                        // Same rule as the overload without a folio: a nonzero unit count is used
                        // as is, otherwise amount divided by a set price, rounded to four places.
                        if (Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nUnits"].ToString()) != 0)
                        {
                            dbOrderHoldings = dbOrderHoldings + Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nUnits"].ToString());
                        }
                        else if (Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nPrice"].ToString()) > 0)
                        {
                            dbOrderHoldings = dbOrderHoldings + Math.Round((Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nAmount"].ToString()) / (Convert.ToDouble(dsResult.Tables[1].Rows[rowCount]["nPrice"].ToString()))), 4);
                        }
                    }
                }

                dbNetHoldings = dbBalanceUnits - dbOrderHoldings;

                return dbNetHoldings;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetUserUnitHoldings", ex.Message,"MF");

                return 0;
            }

        }
     
        //Getting values of current session 
        public static iNetNetAUTH.UserInfo SetUserInfo(string strUserId)
        {
            // Builds a new UserInfo on each call and returns whatever GetUserDetails yields for
            // the id. Nothing is kept between calls, so every connection string lookup below
            // repeats this work.
            iNetNetAUTH.UserInfo objUserInfo = new iNetNetAUTH.UserInfo();
            return (objUserInfo.GetUserDetails(strUserId));
        }

        //Getting the Connection String
        public static string WAConnString()
        {
            // Needs HttpContext.Current and its session. A missing "UserID" key makes ToString
            // throw a NullReferenceException, which the calling helper's catch turns into its
            // failure value. The connection string helpers here differ only in which property of
            // the returned UserInfo they read.
            return (SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).WEBADMINConString.ToString());
        }

        public static string MFConnString()
        {
            // This is the MF connection that most lookups in this class use.
            return (SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).MFConString.ToString());
        }

        public static string ODINConnString()
        {
            return (SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).OMConString.ToString());
        }

        public static string OCConnString()
        {
            return (SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).OCConString.ToString());
        }

        public static string PGConnString()
        {
            // The PG connection is the one used by GetRMSTransactionRefNo and
            // GetClientAvailableBalance.
            return (SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).PGWDBConString.ToString());
        }

        /// <summary>
        /// Takes no input and returns the full stp_GetNonBusinessDays table. A reported error is
        /// logged and the fetched table is still returned, while an exception returns null.
        /// </summary>
        public static DataTable GetNonBusinessDayList()
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                DataTable dtListTable = new DataTable();
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetNonBusinessDays";

                try
                {
                    dtListTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions", "stp_GetNonBusinessDays", strErrorMsg, "MF");

                return dtListTable;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetNonBusinessDayList", ex.Message, "MF");
                return null;
            }
        }

        /// <summary>
        /// Calls stp_GetErrorCodeMaster with one empty-string argument and returns the whole table.
        /// It returns null only when an exception is thrown.
        /// </summary>
        public static DataTable GetOrderStatusList()
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                DataTable dtListTable = new DataTable();
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetErrorCodeMaster ''";

                try
                {
                    dtListTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions", "stp_GetErrorCodeMaster", strErrorMsg, "MF");

                return dtListTable;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetOrderStatusList", ex.Message, "MF");
                return null;
            }
        }

        public static DataTable GetUserBankDetails(string strSoloAppId)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                DataTable dtListTable = new DataTable();
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(WAConnString());

                // The id is trimmed and quoted, the number 2 is spliced in unquoted, and two empty
                // literals fill the remaining arguments. A null id makes Trim throw, and the
                // method returns null.
                strQuery = "Exec stp_GetUserBankDetailsProductWise '" + SqlSafe(strSoloAppId.Trim()) + "'," + 2 + ",'',''";

                try
                {
                    dtListTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions", "stp_GetUserBankDetailsProductWise", strErrorMsg, "MF");

                return dtListTable;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetUserBankDetails", ex.Message, "MF");
                return null;
            }
        }

        /// <summary>
        /// Parses the first row's sNAV text as a double. No row, a reported error, or an sNAV that
        /// is empty or not numeric all give 0, so a returned 0 never confirms a real zero NAV. A
        /// reported error is logged under the label "stp_GetUserBankDetailsProductWise".
        /// </summary>
        public static double GetSchemeNAV(string strSchemeCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                double dbNAV=0;
                DataTable dtNAVTable;
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetSchemeNAV '" + SqlSafe(strSchemeCode.Trim()) + "'";

                try
                {
                    dtNAVTable = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions", "stp_GetUserBankDetailsProductWise", strErrorMsg, "MF");
                else
                {
                    if (dtNAVTable.Rows.Count > 0)
                    {
                        dbNAV = Convert.ToDouble(dtNAVTable.Rows[0]["sNAV"].ToString());
                    }
                }
                
                return dbNAV;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetSchemeNAV", ex.Message, "MF");
                return 0;
            }
        }

        /// <summary>
        /// The method takes user, folio and AMC in that order but sends user, AMC and folio to
        /// stp_ValidateFolio. It returns the procedure's scalar as an int, or -5 on a reported
        /// error or an exception. Both log calls use the label "FileParserUnitHolding.cs".
        /// </summary>
        public static int ValidateFolio(string strUserId,string strFoiloId, string strAMCCode)
        {
            try
            {
                string strQuery = "";
                string strErrorMsg = "";
                int iErrorCode = 0;
                int iReturnValue;

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());


                strQuery = "Exec stp_ValidateFolio '" + SqlSafe(strUserId) + "','" + SqlSafe(strAMCCode) + "','" + SqlSafe(strFoiloId) + "'";
                try
                {
                    object objscalar = objFetcher.ExecuteScalar(strQuery, ref iErrorCode, ref strErrorMsg);

                    // The conversion runs before iErrorCode is checked. A null scalar converts to
                    // 0 and is returned as 0, not -5, while a DBNull or non-numeric scalar throws
                    // and ends in -5.
                    iReturnValue = Convert.ToInt32(objscalar);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }
                


                if (iErrorCode == 0)
                {
                    return iReturnValue;
                }
                else
                {
                    LogWriter.WriteLog("FileParserUnitHolding.cs", "stp_ValidateFolio", strErrorMsg,"MF");
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserUnitHolding.cs", "ValidateFolio", ex.Message,"MF");
            }
            // Reached only when the method did not return the scalar, so -5 marks a failed
            // validation call rather than a result from the procedure.
            return -5;
        }

        //Verify Clinet Whether Mapped and also Clinet Status
        public static bool ClientIdIsValid(string strClientId, string strAdminId)
        {
            // Runs stp_CheckUserIsActive with the flags 'Y','Y' and returns true only when the
            // scalar's trimmed text is exactly "0". For example, "0" gives true, while "1" or ""
            // gives false. A nonzero error code also returns false, through the final return,
            // without being logged.
            try
            {
                string strQuery;
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strCount = "";

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(WAConnString());

                strQuery = "Exec stp_CheckUserIsActive '" + SqlSafe(strClientId) + "','" + SqlSafe(strAdminId) + "','Y','Y'";
                try
                {
                    object objscalar = objFetcher.ExecuteScalar(strQuery, ref iErrorCode, ref strErrorMsg);
                    // Reading ToString on a null scalar throws inside the try. The finally still
                    // closes the connection, and the catch logs the exception, after which the
                    // method returns false.
                    strCount = objscalar.ToString();
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode == 0)
                {
                    if (strCount.Trim() != "" && strCount.Trim() == "0")
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under a page-path label instead of this class's name.
                LogWriter.WriteLog("WebAdmin/frmPlaceOrderPurchase.aspx", "ClientIdIsValid", ex.Message,"MF");
            }
            return false;
        }

        /// <summary>
        /// Reads sAMCCode from the first stp_GetSchemeBasicDetails row for a scheme and returns it
        /// trimmed, or "" on no row, a reported error or an exception. Both log calls here use the
        /// label "GetRTACode".
        /// </summary>
        public static string GetAMCCode(string strSchemeCode)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;
                string strAMCCode = string.Empty;

                DataTable dtAMCDetails = new DataTable();
                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(MFConnString());

                strQuery = "Exec stp_GetSchemeBasicDetails '" + SqlSafe(strSchemeCode) + "' ";
                try
                {
                    dtAMCDetails = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }


                if (iErrorCode != 0)
                {
                    LogWriter.WriteLog("MFCommonFunctions.cs", "GetRTACode", strErrorMsg,"MF");
                }
                else
                {
                    if (dtAMCDetails.Rows.Count > 0)
                    {
                        strAMCCode = dtAMCDetails.Rows[0]["sAMCCode"].ToString().Trim();
                    }
                }

                return strAMCCode;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MFCommonFunctions.cs", "GetRTACode", ex.Message,"MF");
                return "";
            }
        }

        /// <summary>
        /// Uses the caller's connection string, not the session, and calls stp_GetUserDetails with
        /// the client id and an empty second argument. Its log calls use the three-argument
        /// WriteLog without the "MF" category. It returns the fetched table even after a reported
        /// error, and null only on an exception.
        /// </summary>
        public static DataTable GetUserDetails(string strConnString, string strClientId)
        {
            try
            {
                int iErrorCode = 0;
                string strErrorMsg = string.Empty;
                string strQuery = string.Empty;

                DataTable dtUserList = new DataTable();

                GenericDBManipulation.DataFetcher objFetcher = new GenericDBManipulation.DataFetcher(strConnString);

                strQuery = "Exec stp_GetUserDetails '" + SqlSafe(strClientId) + "', ''";

                try
                {
                    dtUserList = objFetcher.ExecuteTable(strQuery, out iErrorCode, out strErrorMsg);
                }
                finally { if (objFetcher != null && objFetcher.IsConnected) objFetcher.CloseConnection(); }

                if (iErrorCode != 0)
                    LogWriter.WriteLog("MFCommonFunctions", "GetUserDetails", strErrorMsg);

                return dtUserList;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("IPOCommonFunctions.cs", "GetUserDetails", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds a display name from the first row of GetUserDetails. The name is returned and any
        /// user-facing problem goes into strMessage, which starts empty so it is always assigned. A
        /// null or empty table gives "" with no message. An exception gives "" with the message
        /// "Error Occurred.".
        /// </summary>
        public static string ClientName(string strConnectionString, string strClientID, string strPageName, out string strMessage)
        {
            string strClientName = string.Empty;
            strMessage = string.Empty;

            try
            {
                // Both inputs are trimmed here, so a null connection string or client id throws.
                // The catch handles that and returns the error message.
                DataTable dtUserTable = GetUserDetails(strConnectionString.Trim(), strClientID.Trim());

                if (dtUserTable != null)
                {
                    if (dtUserTable.Rows.Count > 0)
                    {
                        // Only the first name is required. A DBNull SAFName prints as "" and also
                        // produces the message, and the method returns at once with an empty name.
                        if (dtUserTable.Rows[0]["SAFName"].ToString() == "")
                        {
                            strMessage = "Client Name for Client Id " + strClientID.Trim() + " is not provided.";
                            return "";
                        }
                        // The last name is not checked. A first name A with an empty SALName gives
                        // "A " with a trailing space, and with a last name B it gives "A B".
                        strClientName = dtUserTable.Rows[0]["SAFName"].ToString() + " " + dtUserTable.Rows[0]["SALName"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(strPageName.Trim(), "ClientName", ex.Message);
                strMessage = "Error Occurred.";
            }

            // Returns "" whenever no name was built: no row, a null table or an exception. Callers
            // should read strMessage to tell a missing first name or an error from a client that
            // was simply not found.
            return strClientName;
        }

    }
}
