/*
 * Posts fund credits, debits and allocation requests by running stored procedures over SqlClient,
 * and cancels or rejects transactions while posting allocation requests for their amounts. Each
 * public method opens its own connections, resolving each connection string through
 * DataFetcher.SharedConnStrModifier, and begins one transaction per connection. Every method
 * relies on the private SetParameters helper, which rewrites a reused command's text and
 * positional parameters before each call. Each procedure call is written to the PG database and,
 * when the ODIN flag or user is set, repeated on a second connection. Commits happen only after
 * every statement succeeds, and failures are reported as false rather than thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;

using iNetNetAUTH;
using GenericDBManipulation;
using RMSComp;

namespace MFComp
{
    /// <summary>
    /// Summary description for FundDetails and FundAllocation
    /// </summary>
    public class FundDetails
    {
        private static void SetParameters(SqlCommand oCommand, string strCommandText, object[] arrValues)
        {
            oCommand.CommandText = strCommandText;
            oCommand.Parameters.Clear();
            for (int i = 0; i < arrValues.Length; i++)
            {
                // A null element is sent as an empty string, not as DBNull.
                oCommand.Parameters.AddWithValue("@p" + i, arrValues[i] ?? "");
            }
        }

        /// <summary>
        /// Posts a single credit or debit for one client. The amount is signed by strAction, then a
        /// withdrawal request and an allocation request are written to the PG database under one
        /// reference number. When strODINFlag is "Y", the same two requests are also written to the
        /// OMConString database. Returns true only after the transactions commit, and false on any
        /// failure.
        /// </summary>
        public static bool CreditDebitFund(string strODINFlag, string OMConString, string strPGConString, string strClientId, double dblAmount, string strAction, string strEnteredBy)
        {
            try
            {
                SqlConnection oCmdConArch = new SqlConnection();
                SqlCommand oCmdArch = new SqlCommand();
                SqlTransaction oCmdTranArch = null;

                string[] sConnParams = null;

                // The second connection is opened only for flag "Y"; otherwise oCmdTranArch stays
                // null, which is why every later use of it is guarded by the same test.
                if (strODINFlag == "Y")
                {
                    // When the first returned element is non-empty, the second element is used as
                    // the connection string and the session then switches to the database named by
                    // the first. An empty first element means the original string is used
                    // unchanged.
                    sConnParams = DataFetcher.SharedConnStrModifier(OMConString);
                    if (sConnParams[0] != "")
                    {
                        oCmdConArch.ConnectionString = sConnParams[1];
                        oCmdConArch.Open();
                        oCmdConArch.ChangeDatabase(sConnParams[0]);
                    }
                    else
                    {
                        oCmdConArch.ConnectionString = OMConString;
                        oCmdConArch.Open();
                    }

                    oCmdTranArch = oCmdConArch.BeginTransaction();
                    oCmdArch.Connection = oCmdConArch;
                    // A timeout of 0 lets these procedure calls run without a time limit.
                    oCmdArch.CommandTimeout = 0;
                    oCmdArch.Transaction = oCmdTranArch;
                }

                SqlConnection oCmdCon = new SqlConnection();
                SqlCommand oCmd = new SqlCommand();
                sConnParams = DataFetcher.SharedConnStrModifier(strPGConString);
                if (sConnParams[0] != "")
                {
                    oCmdCon.ConnectionString = sConnParams[1];
                    oCmdCon.Open();
                    oCmdCon.ChangeDatabase(sConnParams[0]);
                }
                else
                {
                    oCmdCon.ConnectionString = strPGConString;
                    oCmdCon.Open();
                }

                // The PG transaction is always opened, and every insert in this method goes
                // through it.
                SqlTransaction oCmdTran = oCmdCon.BeginTransaction();
                oCmd.Connection = oCmdCon;
                oCmd.CommandTimeout = 0;
                oCmd.Transaction = oCmdTran;

      

                clsFundAllocation ofundAllocation = new clsFundAllocation();
                DataTable dtUserDetails = new DataTable();
                // The user lookup runs on its own connection string after both transactions have
                // begun, and the group id from its first row is sent with every insert. An empty
                // result throws here, outside the inner try, so the outer catch logs it and the
                // method returns false.
                dtUserDetails = ofundAllocation.UserDetails(MFCommonFunctions.WAConnString(), strClientId); ;


                string sGroupId = "";
                sGroupId = dtUserDetails.Rows[0]["sGroupId"].ToString();


                try
                {
                    // Only "D" negates the amount, so 500 with "D" is posted as -500; "C" or any
                    // other action keeps it as passed.
                    if (strAction == "D")
                    {
                        dblAmount = -dblAmount;
                    }

                    if (strAction == "C")
                    {
                        dblAmount = dblAmount;
                    }

                    // Get UniqueRefNo
                    int moduleID = 12;
                    // The reference is read through the PG transaction before any insert, so the
                    // withdrawal and allocation rows below share it. The module id is written
                    // straight into the SQL text.
                    String strSQL = " Exec stp_GetUniqueID " + moduleID + " ";

                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = strSQL;
                    object obj = oCmd.ExecuteScalar();


                    // ExecuteScalar returns the first column of the first row; a procedure that
                    // returns no rows yields null, and this ToString call then throws into the
                    // catch below.
                    string strBaseTransRefno = obj.ToString();

                    int intResult;

                    // stp for odin insertion
                    strSQL = " Exec stp_PGInsertFundWithdrawalRequest @p0, @p1, @p2, @p3, @p4, @p5, @p6 ";
                    // The two leading 2 values and the argument order must match the procedure's
                    // parameter list, because SetParameters binds purely by position.
                    object[] arrParams = new object[] { 2, 2, strClientId.Trim(), dblAmount, strBaseTransRefno, strEnteredBy, sGroupId };

                    //Fund Credit and Debit
                    SetParameters(oCmd, strSQL, arrParams);
                    intResult = oCmd.ExecuteNonQuery();


                    if (strODINFlag == "Y")
                    {
                        // The same text and argument array are replayed on the second connection
                        // so both databases receive identical requests.
                        SetParameters(oCmdArch, strSQL, arrParams);
                        intResult = oCmdArch.ExecuteNonQuery();
                    }


                    //Fund allocation
                    strSQL = " Exec stp_PGInsertFundAllocationRequest @p0, @p1, @p2, @p3, 'PG', @p4, @p5 ";
                    // The allocation procedure takes one fewer leading code, and its fifth
                    // argument is the literal 'PG' inside the text, so placeholders @p4 and @p5
                    // carry the user and the group id.
                    arrParams = new object[] { 2, strClientId.Trim(), dblAmount, strBaseTransRefno, strEnteredBy, sGroupId };

                    SetParameters(oCmd, strSQL, arrParams);
                    intResult = oCmd.ExecuteNonQuery();


                    if (strODINFlag == "Y")
                    {
                        SetParameters(oCmdArch, strSQL, arrParams);
                        intResult = oCmdArch.ExecuteNonQuery();
                    }

                    // The ODIN-side transaction is committed before the PG one.
                    if (strODINFlag == "Y")
                        oCmdTranArch.Commit();

                    oCmdTran.Commit();
                    return true;

                }
                catch (Exception ex)
                {
                    // Rollback is guarded because oCmdTranArch is null when the flag is not "Y".
                    if (strODINFlag == "Y")
                    {
                        oCmdTranArch.Rollback();
                    }
                    oCmdTran.Rollback();
                    return false;
                }
                finally
                {
                    // The second command and connection are always constructed, so disposing them
                    // is valid even when they were never opened; Close runs only on a connection
                    // that is not already closed.
                    oCmdArch.Dispose();
                    if (oCmdConArch.State != ConnectionState.Closed)
                        oCmdConArch.Close();
                    oCmdConArch.Dispose();

                    oCmd.Dispose();
                    if (oCmdCon.State != ConnectionState.Closed)
                        oCmdCon.Close();
                    oCmdCon.Dispose();
                }
            }
            catch(Exception ex)
            {
                // Failures before the inner try, such as a connection that cannot open or the user
                // lookup, are logged here and reported as false.
                Component.LogWriter.WriteLog("FundDetails.cs","CreditDebitFunds",ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// Posts a credit and a debit for one client inside one pair of transactions. Unlike
        /// CreditDebitFund, the caller supplies the group id, amounts pass through
        /// Utils.ConvertToPaisa, and the credit and debit each get their own reference number.
        /// Either side is skipped when its amount is zero or negative, so credit 100 with debit 0
        /// posts only the credit rows. If both are zero, nothing is inserted, yet the transactions
        /// still commit and true is returned.
        /// </summary>
        public static  bool CreditDebitFundUpload(string strODINFlag, string OMConString, string strPGConString, string strClientId, double dblCreditAmount, double dblDebitAmount, string strEnteredBy,string strGroupId)
        {
            try
            {
                SqlConnection oCmdConArch = new SqlConnection();
                SqlCommand oCmdArch = new SqlCommand();
                SqlTransaction oCmdTranArch = null;

                string[] sConnParams = null;

                if (strODINFlag == "Y")
                {
                    sConnParams = DataFetcher.SharedConnStrModifier(OMConString);
                    if (sConnParams[0] != "")
                    {
                        oCmdConArch.ConnectionString = sConnParams[1];
                        oCmdConArch.Open();
                        oCmdConArch.ChangeDatabase(sConnParams[0]);
                    }
                    else
                    {
                        oCmdConArch.ConnectionString = OMConString;
                        oCmdConArch.Open();
                    }

                    oCmdTranArch = oCmdConArch.BeginTransaction();
                    oCmdArch.Connection = oCmdConArch;
                    oCmdArch.CommandTimeout = 0;
                    oCmdArch.Transaction = oCmdTranArch;
                }

                SqlConnection oCmdCon = new SqlConnection();
                SqlCommand oCmd = new SqlCommand();
                sConnParams = DataFetcher.SharedConnStrModifier(strPGConString);
                if (sConnParams[0] != "")
                {
                    oCmdCon.ConnectionString = sConnParams[1];
                    oCmdCon.Open();
                    oCmdCon.ChangeDatabase(sConnParams[0]);
                }
                else
                {
                    oCmdCon.ConnectionString = strPGConString;
                    oCmdCon.Open();
                }

                SqlTransaction oCmdTran = oCmdCon.BeginTransaction();
                oCmd.Connection = oCmdCon;
                oCmd.CommandTimeout = 0;
                oCmd.Transaction = oCmdTran;

                try
                {

                    // Get UniqueRefNo
                    int moduleID = 12;
                    String strSQL = " Exec stp_GetUniqueID " + moduleID + " ";

                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = strSQL;
                    object obj = oCmd.ExecuteScalar();


                    string strBaseTransRefno = obj.ToString();

                    // The same command is run a second time to fetch another reference, which is
                    // used only for the debit rows.
                    obj = oCmd.ExecuteScalar();
                   
                    string strTxnBaseRefNoAB = obj.ToString();

                    object[] arrParams;

                    // stp for odin insertion
                    if (dblCreditAmount > 0)
                    {
                        // The converted credit is posted as a positive value under the first
                        // reference, to PG and, for flag "Y", to the second connection.
                        dblCreditAmount = Utils.ConvertToPaisa(dblCreditAmount);
                        dblCreditAmount = dblCreditAmount;

                        strSQL = " Exec stp_PGInsertFundWithdrawalRequest @p0, @p1, @p2, @p3, @p4, @p5, @p6";
                        arrParams = new object[] { 2, 2, strClientId.Trim(), dblCreditAmount, strBaseTransRefno, strEnteredBy, strGroupId };

                        //Fund Credit and Debit
                        SetParameters(oCmd, strSQL, arrParams);
                        oCmd.ExecuteNonQuery();
                        if (strODINFlag == "Y")
                        {
                            SetParameters(oCmdArch, strSQL, arrParams);
                            oCmdArch.ExecuteNonQuery();
                        }
                        strSQL = " Exec stp_PGInsertFundAllocationRequest @p0, @p1, @p2, @p3, 'PG', @p4, @p5";
                        arrParams = new object[] { 2, strClientId.Trim(), dblCreditAmount, strBaseTransRefno, strEnteredBy, strGroupId };


                        SetParameters(oCmd, strSQL, arrParams);
                        oCmd.ExecuteNonQuery();
                        if (strODINFlag == "Y")
                        {
                            SetParameters(oCmdArch, strSQL, arrParams);
                            oCmdArch.ExecuteNonQuery();
                        }

                    }

                    if (dblDebitAmount > 0)
                    {
                        dblDebitAmount = Utils.ConvertToPaisa(dblDebitAmount);
                        // The converted debit is negated before posting, under the second
                        // reference.
                        dblDebitAmount = -dblDebitAmount;

                        strSQL = " Exec stp_PGInsertFundWithdrawalRequest @p0, @p1, @p2, @p3, @p4, @p5, @p6";
                        arrParams = new object[] { 2, 2, strClientId.Trim(), dblDebitAmount, strTxnBaseRefNoAB, strEnteredBy, strGroupId };

                        //Fund Credit and Debit
                        SetParameters(oCmd, strSQL, arrParams);
                        oCmd.ExecuteNonQuery();

                        if (strODINFlag == "Y")
                        {
                            SetParameters(oCmdArch, strSQL, arrParams);
                            oCmdArch.ExecuteNonQuery();
                        }

                        //Fund allocation
                        strSQL = " Exec stp_PGInsertFundAllocationRequest @p0, @p1, @p2, @p3, 'PG', @p4, @p5";
                        arrParams = new object[] { 2, strClientId.Trim(), dblDebitAmount, strTxnBaseRefNoAB, strEnteredBy, strGroupId };


                        SetParameters(oCmd, strSQL, arrParams);
                        oCmd.ExecuteNonQuery();

                        if (strODINFlag == "Y")
                        {
                            SetParameters(oCmdArch, strSQL, arrParams);
                            oCmdArch.ExecuteNonQuery();
                        }
                    }

                    // Credits and debits commit together, so a failure in the debit rows also
                    // rolls back the credit rows already written.
                    if (strODINFlag == "Y")
                        oCmdTranArch.Commit();

                    oCmdTran.Commit();
                    return true;

                }
                catch (Exception ex)
                {
                    if (strODINFlag == "Y")
                    {
                        oCmdTranArch.Rollback();
                    }
                    oCmdTran.Rollback();
                    return false;
                }
                finally
                {
                    oCmdArch.Dispose();
                    if (oCmdConArch.State != ConnectionState.Closed)
                        oCmdConArch.Close();
                    oCmdConArch.Dispose();

                    oCmd.Dispose();
                    if (oCmdCon.State != ConnectionState.Closed)
                        oCmdCon.Close();
                    oCmdCon.Dispose();
                }

            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("FundDetails.cs", "CreditDebitFunds", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Cancels or rejects one transaction and, for types "P" and "SIP", posts allocation
        /// requests for the amounts of its order rows. The cancel or reject procedure runs on the
        /// MF connection. Order details are read from ODIN when bOdinUser is set and from PG
        /// otherwise. Allocation requests go to PG and, for ODIN users, to ODIN as well. The open
        /// transactions commit together at the end, and a failure inside the inner try rolls them
        /// all back and returns false.
        /// </summary>
        public static bool CancelOrRejectTransaction(string strMode, string strTransType, string strClientId, string strAdminId, string strTransSeqNo, string strBaseTransSeqNo, string strSchemeCode, string strPGRefNo, string strRejectionReason, bool bXPlazaEnabled, bool bOdinUser)
        {
            try
            {
                if (strTransType == "P" || strTransType == "SIP")
                {
                    // For types "P" and "SIP", the stored reference for strTransSeqNo replaces the
                    // passed strPGRefNo when it is non-blank; a blank lookup keeps the caller's
                    // value. This reference is later used to match order rows.
                    string strPGRefNoTemp = MFCommonFunctions.GetTransactionPGRefNo(strTransSeqNo);

                    if (strPGRefNoTemp.Trim() != "") strPGRefNo = strPGRefNoTemp;
                }

                string sSQLString = "";
                object[] arrParams = null;
                string[] sConnParams = null;

                SqlConnection oCmdCon = new SqlConnection();
                SqlCommand oCmd = new SqlCommand();
                sConnParams = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());
                if (sConnParams[0] != "")
                {
                    oCmdCon.ConnectionString = sConnParams[1];
                    oCmdCon.Open();
                    oCmdCon.ChangeDatabase(sConnParams[0]);
                }
                else
                {
                    oCmdCon.ConnectionString = MFCommonFunctions.MFConnString();
                    oCmdCon.Open();
                }

                // No CommandTimeout is set on these commands, so they keep the SqlCommand default
                // of 30 seconds.
                SqlTransaction oCmdTran = oCmdCon.BeginTransaction();
                oCmd.Connection = oCmdCon;
                oCmd.Transaction = oCmdTran;

                SqlConnection oCmdConPG = new SqlConnection();
                SqlCommand oCmdPG = new SqlCommand();
                sConnParams = DataFetcher.SharedConnStrModifier(MFCommonFunctions.PGConnString());
                if (sConnParams[0] != "")
                {
                    oCmdConPG.ConnectionString = sConnParams[1];
                    oCmdConPG.Open();
                    oCmdConPG.ChangeDatabase(sConnParams[0]);
                }
                else
                {
                    oCmdConPG.ConnectionString = MFCommonFunctions.PGConnString();
                    oCmdConPG.Open();
                }

                SqlTransaction oCmdTranPG = oCmdConPG.BeginTransaction();
                oCmdPG.Connection = oCmdConPG;
                oCmdPG.Transaction = oCmdTranPG;

                #region Optimum Arch Con Instance

                bool bArchitectureEnabled = false;

                SqlConnection oCmdConArch = new SqlConnection();
                SqlTransaction oCmdTranArch = null;
                SqlCommand oCmdArch = new SqlCommand();

                // bArchitectureEnabled records whether the ODIN connection and its transaction
                // exist. Every later use of oCmdArch or oCmdTranArch checks it, because
                // oCmdTranArch stays null otherwise.
                if (bOdinUser)
                {
                    bArchitectureEnabled = true;

                    sConnParams = DataFetcher.SharedConnStrModifier(MFCommonFunctions.ODINConnString());
                    if (sConnParams[0] != "")
                    {
                        oCmdConArch.ConnectionString = sConnParams[1];
                        oCmdConArch.Open();
                        oCmdConArch.ChangeDatabase(sConnParams[0]);
                    }
                    else
                    {
                        oCmdConArch.ConnectionString = MFCommonFunctions.ODINConnString();
                        oCmdConArch.Open();
                    }

                    oCmdTranArch = oCmdConArch.BeginTransaction();
                    oCmdArch.Connection = oCmdConArch;
                    oCmdArch.Transaction = oCmdTranArch;
                }

                #endregion


                try
                {
                    // Only the exact text "REJECT" selects rejection; any other mode is treated as
                    // a cancel. Rejections pass 'REC' with the reason, and cancels pass 'CAN' with
                    // an empty reason.
                    if (strMode == "REJECT")
                    {
                        switch (strTransType)
                        {
                            // Types SI and SO go to the switch procedure and TI and TO to the STP
                            // procedure. Both are keyed by the base sequence number only, so
                            // strTransSeqNo and the scheme code are not sent.
                            case "SI":
                            case "SO":
                                sSQLString = "Exec stp_DeleteSwitchTransaction @p0,@p1,@p2,'REC',@p3";
                                arrParams = new object[] { strClientId, strBaseTransSeqNo, strAdminId, strRejectionReason };
                                break;

                            case "TI":
                            case "TO":
                                sSQLString = "Exec stp_DeleteSTPTransaction @p0,@p1,@p2,'REC',@p3";
                                arrParams = new object[] { strClientId, strBaseTransSeqNo, strAdminId, strRejectionReason };
                                break;

                            // Every other type, including "P" and "SIP", uses the generic
                            // procedure with both sequence numbers, the scheme code and the type.
                            default:
                                sSQLString = "Exec stp_RejectTransaction @p0,@p1,@p2,@p3,@p4,@p5,@p6";
                                arrParams = new object[] { strClientId, strTransSeqNo, strBaseTransSeqNo, strSchemeCode, strTransType, strAdminId, strRejectionReason };
                                break;
                        }
                    }
                    else
                    {
                        switch (strTransType)
                        {
                            case "SI":
                            case "SO":
                                sSQLString = "Exec stp_DeleteSwitchTransaction @p0,@p1,@p2,'CAN',''";
                                arrParams = new object[] { strClientId, strBaseTransSeqNo, strAdminId };
                                break;

                            case "TI":
                            case "TO":
                                sSQLString = "Exec stp_DeleteSTPTransaction @p0,@p1,@p2,'CAN',''";
                                arrParams = new object[] { strClientId, strBaseTransSeqNo, strAdminId };
                                break;

                            default:
                                sSQLString = "Exec stp_DeleteTransaction @p0,@p1,@p2,@p3,@p4,@p5";
                                arrParams = new object[] { strClientId, strTransSeqNo, strBaseTransSeqNo, strSchemeCode, strTransType, strAdminId };
                                break;
                        }
                    }

                    // The status change runs in the MF transaction first, so a failure further
                    // down rolls it back along with the allocation inserts.
                    SetParameters(oCmd, sSQLString, arrParams);
                    oCmd.ExecuteNonQuery();

                    if (strTransType == "P" || strTransType == "SIP")
                    {
                        String strWAConnectionstring = MFCommonFunctions.WAConnString();
                        clsFundAllocation objfundallocsystemGen = new clsFundAllocation();
                        DataTable dt = new DataTable();

                        // User details come from a separate connection string. The first row
                        // supplies the group id and sManagerIP used below, and an empty result
                        // throws into the catch.
                        dt = objfundallocsystemGen.UserDetails(strWAConnectionstring, strClientId);
                        DataTable dtTable = new DataTable();


                        sSQLString = "";
                        sSQLString = "Exec stp_GetOrderTxnDetails @p0,@p1,@p2";
                        arrParams = new object[] { strClientId, strPGRefNo, dt.Rows[0]["sGroupId"].ToString() };

                        // Order details are read inside the open transaction on whichever
                        // connection is chosen.
                        if (bArchitectureEnabled)
                        {
                            oCmdArch.CommandType = CommandType.Text;
                            SetParameters(oCmdArch, sSQLString, arrParams);

                            SqlDataAdapter sda1 = new SqlDataAdapter(oCmdArch);
                            sda1.Fill(dtTable);
                        }
                        else
                        {
                            oCmdPG.CommandType = CommandType.Text;
                            SetParameters(oCmdPG, sSQLString, arrParams);

                            SqlDataAdapter sda1 = new SqlDataAdapter(oCmdPG);
                            sda1.Fill(dtTable);
                        }

                        string strPGConnectionstring = MFCommonFunctions.PGConnString();
                        string sOdinConnectionstring = MFCommonFunctions.ODINConnString();
                        string sUniqueRefrenceNo;
                        // One reference number is fetched before the loop and shared by every
                        // allocation made for matching rows.
                        sUniqueRefrenceNo = objfundallocsystemGen.UniqueRefrenceNo(strPGConnectionstring);

                        if (dtTable.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtTable.Rows.Count; i++)
                            {
                                // Rows are checked again on client id and reference, so only rows
                                // for exactly this client and strPGRefNo are processed.
                                if (dtTable.Rows[i]["sClientId"].ToString() == strClientId && dtTable.Rows[i]["sTxnRefNo"].ToString() == strPGRefNo)
                                {

                                    string stramt = "";
                                    string strproductcode="";
                                    double dblamount=0;
                                    
                                    stramt = dtTable.Rows[i]["nAmount"].ToString();
                                    if (!string.IsNullOrEmpty(stramt))
                                    {
                                        dblamount = Convert.ToDouble(stramt);
                                    }
                                    // The stored amount is negated and only a positive result is
                                    // processed. nAmount -2500 becomes 2500 and is processed,
                                    // while 2500 becomes -2500 and is skipped, as is an empty
                                    // value, which stays 0.
                                    dblamount = dblamount * -1;

                                    strproductcode = dtTable.Rows[i]["nProductCode"].ToString();
                                    if (dblamount > 0)
                                    {

                                        // Product code "1" goes through
                                        // clsFundAllocation.FundAllocation with the amount passed
                                        // through Utils.ConvertToRupee. That call receives
                                        // connection strings rather than this method's open
                                        // commands.
                                        if (strproductcode == "1")
                                        {
                                            dblamount = Utils.ConvertToRupee(dblamount);
                                            String strRetResult = objfundallocsystemGen.FundAllocation(sUniqueRefrenceNo, dt.Rows[0]["sManagerIP"].ToString(), sOdinConnectionstring, strPGConnectionstring, strWAConnectionstring, strClientId, dt.Rows[0]["sGroupId"].ToString(), "1", "1", dblamount, "FA", bOdinUser, bXPlazaEnabled);
                                            // A result of "N" rolls back every open transaction,
                                            // including the status change above, and returns
                                            // false. The finally block still releases the
                                            // connections.
                                            if (strRetResult == "N")
                                            {
                                                oCmdTran.Rollback();
                                                oCmdTranPG.Rollback();
                                                if (bArchitectureEnabled)
                                                {
                                                    oCmdTranArch.Rollback();
                                                }
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            // Other product codes insert an allocation request
                                            // directly, with the product code as the first
                                            // argument and 'MF' in the text. The amount is not
                                            // converted here, unlike in the code "1" branch.
                                            double dblFundValue = dblamount;


                                            sSQLString = "";
                                            sSQLString = "Exec stp_PGInsertFundAllocationRequest @p0,@p1,@p2,@p3,'MF',@p4,@p5";
                                            arrParams = new object[] { strproductcode, strClientId.Trim(), dblFundValue, sUniqueRefrenceNo, strAdminId.Trim(), dt.Rows[0]["sGroupId"].ToString() };

                                            // For ODIN users the request is written to ODIN and
                                            // then to PG, each inside its open transaction.
                                            if (bArchitectureEnabled)
                                            {
                                                oCmdArch.CommandType = CommandType.Text;
                                                SetParameters(oCmdArch, sSQLString, arrParams);
                                                oCmdArch.ExecuteNonQuery();
                                            }

                                            oCmdPG.CommandType = CommandType.Text;
                                            SetParameters(oCmdPG, sSQLString, arrParams);
                                            oCmdPG.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Commit order is MF, PG, then ODIN.
                    oCmdTran.Commit();
                    oCmdTranPG.Commit();
                    if (bArchitectureEnabled)
                    {
                        oCmdTranArch.Commit();
                    }

                    return true;
                }
                catch(Exception ex)
                {
                    // The client id and the full exception are logged before the open transactions
                    // are rolled back.
                    Component.LogWriter.WriteLog("FundDetails.cs", strClientId + ": CancelOrRejectTransaction:stp failed due to : "+ex.ToString(), "","MF");
                    oCmdTran.Rollback();
                    oCmdTranPG.Rollback();
                    if (bArchitectureEnabled)
                    {
                        oCmdTranArch.Rollback();
                    }
                    return false;
                }
                finally
                {
                    // Each transaction is disposed along with its command, and the MF connection
                    // is closed when still open.
                    oCmd.Dispose();
                    oCmdTran.Dispose();
                    if (oCmdCon.State != ConnectionState.Closed)
                        oCmdCon.Close();
                    oCmdCon.Dispose();

                    oCmdPG.Dispose();
                    oCmdTranPG.Dispose();
                    if (oCmdConPG.State != ConnectionState.Closed)
                        oCmdConPG.Close();
                    oCmdPG.Dispose();

                    // ODIN objects are released only when they were set up, because oCmdTranArch
                    // is null otherwise and calling Dispose on it would throw.
                    if (bArchitectureEnabled)
                    {
                        oCmdArch.Dispose();
                        oCmdTranArch.Dispose();

                        if (oCmdConArch.State != ConnectionState.Closed)
                            oCmdConArch.Close();
                        oCmdConArch.Dispose();
                    }

                   
                }


            }
            catch (Exception ex)
            {
                // Errors before the inner try, such as the reference lookup or a connection that
                // fails to open, are logged here and returned as false.
                Component.LogWriter.WriteLog("FundDetails.cs", "CancelOrRejectTransaction", ex.ToString());
                return false;
            }
        }
    }
}
