/*
 * Reads systematic transactions (SIP, SWP, and STP or TO) through stored procedures and keeps only
 * those of users mapped to a given user. GetSystematicTransactionList lists today's transactions,
 * and for each overdue one DeleteRow records a missed installment in a SQL transaction and moves
 * the next date forward by one frequency period. This repeats on freshly read details until the
 * date reaches today or a step stops, after which the list is read again.
 * GetSysTransactionAlertList returns a date-range list, and UpdateLastErrorMessage stores a
 * transaction's last error text. Errors go to the MF log and become null or false results rather
 * than exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    /// <summary>
    /// Has no fields; each method opens its own database access from
    /// MFCommonFunctions.MFConnString.
    /// </summary>
    public class SystematicTransaction
    {
        /// <summary>
        /// Returns today's transactions for users mapped to strUserId in the procedure's schema.
        /// The table is empty with no columns when the procedure reports an error, and null when
        /// anything throws.
        /// </summary>
        private DataTable GetSysTransactionList(string strUserId)
        {
            try
            {
                // The fixed pattern sends today as month-first text, for example 03-25 before the
                // year.
                string strBusinessDate = DateTime.Today.ToString("MM-dd-yyyy");
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                DataTable dtReturn = new DataTable();
                int intRetVal = 0;
                string strRetMessage = string.Empty;
                string sqlStr_select = string.Empty;

                DataFetcher objCommon = new DataFetcher(MFCommonFunctions.MFConnString());
                sqlStr_select = "Exec stp_GetSystematicTransactionList " + "'" + strBusinessDate + "'";

                try
                {
                    ds = objCommon.ExecuteDataSet(sqlStr_select, ref intRetVal, ref strRetMessage);
                }
                finally
                {
                    // Closes the connection right after the call, whether or not it threw, before
                    // the result is processed.
                    if (objCommon != null && objCommon.IsConnected) objCommon.CloseConnection();
                }

                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("SystematicTransaction.cs", "stp_GetSystematicTransactionList", strRetMessage, "MF");
                }
                else
                {
                    // Rows of every table in the returned set are gathered into dt, which takes
                    // its columns from the merged tables.
                    foreach (DataTable tab in ds.Tables)
                    {
                        dt.Merge(tab);
                    }

                    DataTable dtmappedUsers = new DataTable();
                    //Get the Mapped User List
                    dtmappedUsers = MFCommonFunctions.GetMappedUserList(strUserId);
                    dtReturn = dt.Clone();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // A transaction row is added once for each mapped-user row with the same
                        // sUserId, so a user listed twice is returned twice, and unmapped users
                        // are left out.
                        foreach (DataRow drmappedUsers in dtmappedUsers.Rows)
                        {
                            if (dr["sUserId"].ToString() == drmappedUsers["sUserId"].ToString())
                            {
                                // Thirteen columns, indexes 0 to 12, are copied by position. A
                                // result with fewer columns throws here, and the method returns
                                // null.
                                DataRow row = dtReturn.NewRow();
                                row[0] = dr[0];
                                row[1] = dr[1];
                                row[2] = dr[2];
                                row[3] = dr[3];
                                row[4] = dr[4];
                                row[5] = dr[5];
                                row[6] = dr[6];
                                row[7] = dr[7];
                                row[8] = dr[8];
                                row[9] = dr[9];
                                row[10] = dr[10];
                                row[11] = dr[11];
                                row[12] = dr[12];
                                dtReturn.Rows.Add(row);
                            }
                        }
                    }
                }


                return dtReturn;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("SystematicTransaction.cs", "GetSysTransactionList", ex.Message.ToString(),"MF");
                return null;
            }
        }

        //Function to retreive Systematic Transaction
        public DataTable GetSysTransactionAlertList(string strUserId, Boolean bClientFlag, string dtFromDate, string dtToDate, string strToBePlaced, string strToBeExported)
        {
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                DataTable dtClientTrans = new DataTable();
                int intRetVal = 0;
                string strRetMessage = string.Empty;
                string sqlStr_select = string.Empty;

                // With bClientFlag set, the user id goes to the procedure and every returned row
                // is kept. Otherwise an empty user id is sent and rows are filtered by the mapped
                // users.
                if (bClientFlag == true)
                {
                    // Text arguments are quote-doubled and passed as literals; the dates stay as
                    // the caller's strings, unparsed.
                    sqlStr_select = "Exec stp_GetSystematicTransactionAlertList " + "'" + EscapeSql(dtFromDate) + "','" + EscapeSql(dtToDate) + "','" + EscapeSql(strUserId) + "','" + EscapeSql(strToBePlaced) + "','" + EscapeSql(strToBeExported) + "'";
                }
                else
                {
                    sqlStr_select = "Exec stp_GetSystematicTransactionAlertList " + "'" + EscapeSql(dtFromDate) + "','" + EscapeSql(dtToDate) + "','','" + EscapeSql(strToBePlaced) + "','" + EscapeSql(strToBeExported) + "'";
                }
                DataFetcher objCommon = new DataFetcher(MFCommonFunctions.MFConnString());
                try
                {
                    ds = objCommon.ExecuteDataSet(sqlStr_select, ref intRetVal, ref strRetMessage);
                }
                finally
                {
                    if (objCommon != null && objCommon.IsConnected) objCommon.CloseConnection();
                }

                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("SystematicTransaction.cs", "stp_GetSystematicTransactionAlertList", strRetMessage, "MF");
                }
                else
                {
                    foreach (DataTable tab in ds.Tables)
                    {
                        dt.Merge(tab);
                    }

                    if (bClientFlag == true)
                    {
                        dtClientTrans = dt.Copy();
                    }
                    else
                    {
                        DataTable dtmappedUsers = new DataTable();
                        //Get the Mapped User List
                        dtmappedUsers = MFCommonFunctions.GetMappedUserList(strUserId);
                        dtClientTrans = dt.Clone();
                        foreach (DataRow dr in dt.Rows)
                        {

                            foreach (DataRow drmappedUsers in dtmappedUsers.Rows)
                            {
                                if (dr["sUserId"].ToString() == drmappedUsers["sUserId"].ToString())
                                {
                                    // Only twelve columns, indexes 0 to 11, are copied here; any
                                    // further column keeps its default.
                                    DataRow row = dtClientTrans.NewRow();
                                    row[0] = dr[0];
                                    row[1] = dr[1];
                                    row[2] = dr[2];
                                    row[3] = dr[3];
                                    row[4] = dr[4];
                                    row[5] = dr[5];
                                    row[6] = dr[6];
                                    row[7] = dr[7];
                                    row[8] = dr[8];
                                    row[9] = dr[9];
                                    row[10] = dr[10];
                                    row[11] = dr[11];
                                    dtClientTrans.Rows.Add(row);
                                }
                            }

                        }
                        
                    }
                }
                // Empty with no columns when the procedure reported an error.
                return dtClientTrans;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("SystematicTransaction.cs", "GetSysTransactionList", ex.Message.ToString(), "MF");
                return null;
            }
        }

        //Function to retreive Systematic Transaction
        public DataTable GetSystematicTransactionList(string strUserId)
        {
            DataFetcher objCommon = null;
            try
            {
                DataTable dtSysTransList = new DataTable();
                // A null from the first listing makes the Rows read throw, so the method returns
                // null. An error table without rows just skips the updates.
                dtSysTransList = GetSysTransactionList(strUserId);
             
                objCommon = new DataFetcher(MFCommonFunctions.MFConnString());
                DataTable dtNonBusinessDayList = new DataTable();
                dtNonBusinessDayList = MFCommonFunctions.GetNonBusinessDayList();
                dtNonBusinessDayList.PrimaryKey = new DataColumn[1] { dtNonBusinessDayList.Columns["dtNonBusinessDate"] };
                foreach (DataRow drTranaction in dtSysTransList.Rows)
                {
                    string strTransactionType = "";
                    // SIP and SWP keep their names and both STP and TO become STP. Any other type
                    // leaves the string empty, which DeleteRow turns into type code 0.
                    if (drTranaction["sTransactionType"].ToString() == "SIP")
                    {
                        strTransactionType = "SIP";
                    }
                    else if (drTranaction["sTransactionType"].ToString() == "SWP")
                    {
                        strTransactionType = "SWP";
                    }
                    else
                        if (drTranaction["sTransactionType"].ToString() == "STP" || drTranaction["sTransactionType"].ToString() == "TO")
                        {
                            strTransactionType = "STP";
                        }

                    DateTime dttmpNextDate;
                    // When the row is not yet overdue, DeleteRow writes nothing and returns
                    // 01/01/1980. Otherwise it returns the date one period on, and only that case
                    // enters the catch-up loop.
                    if (DeleteRow(drTranaction, dtNonBusinessDayList, strTransactionType, out dttmpNextDate))
                    {
                        if (dttmpNextDate != Convert.ToDateTime("01/01/1980"))
                        {
                            // Each pass re-reads the transaction and records one more missed
                            // installment while the next date is before today. For a MONTHLY plan,
                            // with today the 25th of March, each date judged overdue and each
                            // re-read row carrying the date just returned, 10 January becomes 10
                            // February, then 10 March, then 10 April, and the loop ends.
                            while (dttmpNextDate < DateTime.Today)
                            {
                                DataTable dtTransactionDetails = new DataTable();
                                string strRetMessage = "";
                                int intRetVal = 0;
                                string sqlStr_select = "";
                                string strTransactionNo = "";
                                int intTranType = 0;
                                strTransactionNo = drTranaction["nTransactionSeqNo"].ToString();
                                // The details procedure takes 1 for SIP, 2 for SWP and 3 for STP;
                                // TO was already mapped to STP.
                                if (strTransactionType == "SIP")
                                {
                                    intTranType = 1;
                                }
                                else if (strTransactionType == "SWP")
                                {
                                    intTranType = 2;
                                }
                                else if (strTransactionType == "STP" || strTransactionType == "TO")
                                {
                                    intTranType = 3;
                                }
                                sqlStr_select = "Exec stp_GetSystematicTransactionDetails " + "'" + strTransactionNo.Trim() + "'," + intTranType + "";
                                try
                                {
                                    dtTransactionDetails = objCommon.ExecuteTable(sqlStr_select, ref intRetVal, ref strRetMessage, 0);
                                }
                                finally
                                {
                                    if (objCommon != null && objCommon.IsConnected) objCommon.CloseConnection();
                                }

                                if (intRetVal != 0)
                                {
                                    LogWriter.WriteLog("SystematicTransaction.cs", "stp_GetSystematicTransactionDetails" + strRetMessage, "", "MF");
                                }
                                else if (dtTransactionDetails.Rows.Count > 0)
                                {
                                    string strAMCCode = dtTransactionDetails.Rows[0]["sAMCCode"].ToString();
                                    string strRTACode = MFCommonFunctions.GetRTACode(strAMCCode.Trim());
                                    // For RTA CAMS the catch-up stops once the re-read row shows
                                    // two or more failed attempts. Other RTAs go on until the date
                                    // reaches today, the details are empty or DeleteRow stops.
                                    if (strRTACode.Trim() == "CAMS")
                                    {
                                        int ilntFailedAttempts = Convert.ToInt32(dtTransactionDetails.Rows[0]["nFailedAttempts"].ToString());
                                        if (ilntFailedAttempts < 2)
                                        {
                                            // The empty branch continues with the new
                                            // dttmpNextDate; the 01/01/1980 date or a false return
                                            // ends the loop.
                                            if (DeleteRow(dtTransactionDetails.Rows[0], dtNonBusinessDayList, strTransactionType, out dttmpNextDate))
                                            {
                                                if (dttmpNextDate != Convert.ToDateTime("01/01/1980"))
                                                {
                                                }
                                                else
                                                    break;
                                            }
                                            else
                                                break;
                                        }
                                        else
                                            break;
                                    }
                                    else
                                    {
                                        if (DeleteRow(dtTransactionDetails.Rows[0], dtNonBusinessDayList, strTransactionType, out dttmpNextDate))
                                        {
                                            if (dttmpNextDate != Convert.ToDateTime("01/01/1980"))
                                            {
                                            }
                                            else
                                                break;
                                        }
                                        else
                                            break;
                                    }
                                }
                                else
                                    break;
                            }
                        }
                    }
                }
                // The list is fetched again so that the result is read after every installment
                // write above.
                DataTable dtSysTransactionList = new DataTable();
                dtSysTransactionList = GetSysTransactionList(strUserId);
                return dtSysTransactionList;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("SystematicTransaction.cs", "GetSystematicTransactionList", ex.Message.ToString(),"MF");
                return null;
            }
            finally
            {
                if (objCommon != null && objCommon.IsConnected) objCommon.CloseConnection();
            }
        }

        /// <summary>
        /// Records one missed installment for an overdue row and gives the date one frequency
        /// period after its next transaction date. It returns true with 01/01/1980 when the row is
        /// not overdue, true after a committed write, and false when the write is rolled back or a
        /// read of the row throws.
        /// </summary>
        private bool DeleteRow(DataRow drTranaction, DataTable dtNonBusinessDayList, string strTransactionType, out DateTime dttmpNextDate)
        {
            dttmpNextDate = Convert.ToDateTime("01/01/1980");
            try
            {
                DateTime dtNextTransactionDate = Convert.ToDateTime(drTranaction["dtNextTransactionDate"].ToString());
                DateTime dtBusinessDate = Utils.GetNextBusinessDate(dtNextTransactionDate, 0, dtNonBusinessDayList);

                bool bFlag = false;

                // A row is overdue only when today differs from its next transaction date and is
                // later than the business date computed for it.
                if (DateTime.Today != dtNextTransactionDate)
                {
                    if (DateTime.Today > dtBusinessDate)
                    {
                        bFlag = true;
                    }
                }
                    if (bFlag == true)
                    {


                        SqlConnection objSqlConn = new SqlConnection();
                        SqlCommand objCommand = new SqlCommand();
                        string[] strConnStr = null;
                        // Index 0 holds a database name and index 1 a connection string. When a
                        // name is present, the connection opens on index 1 and switches to that
                        // database; otherwise the MF string is used as is.
                        strConnStr = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());
                        if (strConnStr[0] != "")
                        {
                            objSqlConn.ConnectionString = strConnStr[1];
                            objSqlConn.Open();
                            objSqlConn.ChangeDatabase(strConnStr[0]);
                        }
                        else
                        {
                            objSqlConn.ConnectionString = MFCommonFunctions.MFConnString();
                            objSqlConn.Open();
                        }


                        // Both procedure calls below share this transaction, so a failure in the
                        // second undoes the first.
                        SqlTransaction objSQLTrans = objSqlConn.BeginTransaction();

                        string strRemainingDues = "";
                        string strTransactionNo = "";
                        string strNextTransDate = "";
                        int intFailedAttempts = 0;
                        string strFrequency = "";
                        string strAMCCode = "";
                        string strRTACode = "";
                        string lastErrorMessage = "";
                        strRemainingDues = drTranaction["nRemainingDues"].ToString();
                        strTransactionNo = drTranaction["nTransactionSeqNo"].ToString();
                        strNextTransDate = drTranaction["dtNextTransactionDate"].ToString();
                        // A blank or non-numeric count throws at Convert.ToInt32 and reaches the
                        // outer catch, which returns false.
                        intFailedAttempts = Convert.ToInt32(drTranaction["nFailedAttempts"].ToString());
                        strFrequency = drTranaction["sFrequency"].ToString();
                        strAMCCode = drTranaction["sAMCCode"].ToString();
                        strRTACode = MFCommonFunctions.GetRTACode(strAMCCode.Trim());
                        lastErrorMessage = drTranaction["sLastErrorMessage"].ToString();
                        int intInstallmentId = Convert.ToInt32(drTranaction["nInstallmentId"].ToString());
                        int intNewRemainingDues = Convert.ToInt32(strRemainingDues);
                        int intTranType = 0;
                        if (strTransactionType == "SIP")
                        {
                            intTranType = 1;
                        }
                        else
                            if (strTransactionType == "SWP")
                            {
                                intTranType = 2;
                            }
                            else
                                if (strTransactionType == "STP" || strTransactionType == "TO")
                                {
                                    intTranType = 3;
                                }

                        // Frequencies are compared trimmed and upper-cased, and an unlisted one
                        // keeps the date as read. AddMonths clamps to month end, so 31 January
                        // plus one month gives the last day of February.
                        if (DateTime.TryParse(strNextTransDate, out dttmpNextDate))
                        {
                            if (strFrequency.Trim().ToUpper() == "MONTHLY")
                            {
                                dttmpNextDate = dttmpNextDate.AddMonths(1);
                            }
                            else
                                if (strFrequency.Trim().ToUpper() == "QUARTERLY")
                                {
                                    // QUARTERLY adds 3 months, so 15 January becomes 15 April.
                                    dttmpNextDate = dttmpNextDate.AddMonths(3);
                                }
                                else
                                    if (strFrequency.Trim().ToUpper() == "WEEKLY")
                                    {
                                        dttmpNextDate = dttmpNextDate.AddDays(7);
                                    }
                                    else
                                        if (strFrequency.Trim().ToUpper() == "FORTNIGHTLY")
                                        {
                                            dttmpNextDate = dttmpNextDate.AddDays(14);
                                        }

                            // With nFailedAttempts 1, nInstallmentId 4 and nRemainingDues 10, the
                            // call sends 2, 5 and 9.
                            intFailedAttempts = intFailedAttempts + 1;
                            intInstallmentId = intInstallmentId + 1;
                            intNewRemainingDues = intNewRemainingDues - 1;

                            // BoolDel is 1 for the first procedure call and 0 for the CAMS
                            // follow-up call.
                            int intBoolDel = 1;

                            try
                            {
                                string strExecuteQuery = "";
                                objCommand.Connection = objSqlConn;
                                objCommand.Transaction = objSQLTrans;
                                objCommand.CommandType = CommandType.Text;

                                try
                                {
                                    strExecuteQuery = "exec stp_InsertUpdateFailedInstallment @TransactionNo,@RemainingDues,@NextTransactionDate,@BoolDel,@FailedAttempts,@TranType,@InstallmentId,@LastErrorMessage";
                                    objCommand.CommandText = strExecuteQuery;
                                    // Values travel as parameters, so quotes in lastErrorMessage
                                    // need no doubling.
                                    SetInstallmentParameters(objCommand, strTransactionNo, intNewRemainingDues, dttmpNextDate, intBoolDel, intFailedAttempts, intTranType, intInstallmentId, lastErrorMessage);
                                    objCommand.ExecuteNonQuery();
                                }
                                catch (Exception ex)
                                {
                                    // Wrapping with ex.ToString() makes the logged message carry
                                    // the inner exception's type and stack trace.
                                    throw new Exception(ex.ToString());
                                }

                                try
                                {
                                    strExecuteQuery = "";
                                    if (strRTACode.Trim() == "CAMS")
                                    {
                                        intBoolDel = 0;
                                        // A row read with nFailedAttempts 1 reaches 2 and gets the
                                        // second call; a row read with 0 gets only the first.
                                        if (intFailedAttempts >= 2)
                                        {
                                            strExecuteQuery = "exec stp_InsertUpdateFailedInstallment @TransactionNo,@RemainingDues,@NextTransactionDate,@BoolDel,@FailedAttempts,@TranType,@InstallmentId,@LastErrorMessage";
                                            objCommand.CommandText = strExecuteQuery;
                                            SetInstallmentParameters(objCommand, strTransactionNo, intNewRemainingDues, dttmpNextDate, intBoolDel, intFailedAttempts, intTranType, intInstallmentId, lastErrorMessage);
                                            objCommand.ExecuteNonQuery();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception(ex.ToString());
                                }

                                // Commits after both calls; dttmpNextDate already holds the
                                // advanced date.
                                objSQLTrans.Commit();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                // dttmpNextDate keeps the advanced date even though false is
                                // returned.
                                objSQLTrans.Rollback();
                                LogWriter.WriteLog("SystematicTransaction.cs", "stp_UpdateSystematicTransactionDetails", ex.Message, "MF");
                                return false;
                            }
                            finally
                            {
                                // Runs on every exit from the write block, including the returns
                                // inside it.
                                objCommand.Dispose();
                                objSQLTrans.Dispose();
                                if (objSqlConn.State != ConnectionState.Closed)
                                    objSqlConn.Close();
                                objSqlConn.Dispose();
                            }
                        }
                    }
                // Reached when the row was not overdue, with dttmpNextDate still 01/01/1980.
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("SystematicTransaction.cs", "GetSystematicTransactionList", ex.Message.ToString(),"MF");
                return false;
            }
        }

        /// <summary>
        /// Clears the parameters before refilling them, so the same SqlCommand can serve the second
        /// call.
        /// </summary>
        private static void SetInstallmentParameters(SqlCommand objCommand, string strTransactionNo, int intNewRemainingDues, DateTime dtNextDate, int intBoolDel, int intFailedAttempts, int intTranType, int intInstallmentId, string lastErrorMessage)
        {
            objCommand.Parameters.Clear();
            objCommand.Parameters.AddWithValue("@TransactionNo", strTransactionNo);
            objCommand.Parameters.AddWithValue("@RemainingDues", intNewRemainingDues);
            // Sent as 12-hour month-first text with AM or PM, so midnight is written with hour 12
            // and AM.
            objCommand.Parameters.AddWithValue("@NextTransactionDate", dtNextDate.ToString("MM/dd/yyyy hh:mm:ss tt"));
            objCommand.Parameters.AddWithValue("@BoolDel", intBoolDel);
            objCommand.Parameters.AddWithValue("@FailedAttempts", intFailedAttempts);
            objCommand.Parameters.AddWithValue("@TranType", intTranType);
            objCommand.Parameters.AddWithValue("@InstallmentId", intInstallmentId);
            objCommand.Parameters.AddWithValue("@LastErrorMessage", lastErrorMessage);
        }

        /// <summary>
        /// Doubles single quotes for quoted literals, and turns null into an empty string; A'B
        /// becomes A''B.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? "" : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when the procedure's return code is zero. A nonzero code or an
        /// exception is logged and gives false.
        /// </summary>
        public static bool UpdateLastErrorMessage(string strTransactionNo, string strTransType,  string strLastErrorMessage)
        {
            bool UpdateFlag= false;

            try
            {
                int intReturnCode = 0;
                string strRetMessage = "";
                string stDetailrSQL = "";
                int iCount;
                DataFetcher objCommon = new DataFetcher(MFCommonFunctions.MFConnString());
                // All three arguments are quote-doubled and sent as quoted text literals.
                stDetailrSQL = "exec stp_UpdateSystematicLastErrorMessage " + "'" + EscapeSql(strTransactionNo) + "'" + ",'" + EscapeSql(strTransType) + "'" + ",'" + EscapeSql(strLastErrorMessage) + "'";
                iCount = objCommon.ExecuteQuery(stDetailrSQL, ref intReturnCode, ref strRetMessage);

                if (intReturnCode != 0)
                {
                    LogWriter.WriteLog("SystematicTransaction.cs", "stp_UpdateSystematicLastErrorMessage", strRetMessage, "MF");
                    UpdateFlag = false;
                }
                else
                {
                    UpdateFlag = true;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("SystematicTransaction.cs", "UpdateLastErrorMessage", ex.Message.ToString(),"MF");
                UpdateFlag = false;
            }
            return UpdateFlag;
        }
    }
}
