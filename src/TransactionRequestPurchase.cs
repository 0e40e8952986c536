/*
 * Validates a purchase order against its scheme's rules and, on confirmation, moves funds through
 * the PG fund methods and records the order in the database. ValidatePurchaseRequest runs the
 * inherited ValidateTransaction first, then scheme, RTACode, date and amount checks, and returns
 * at the first failure. ConfirmPurchaseRequest draws a final reference number, checks funds for
 * non-bOdinUser callers, deletes earlier PG transactions in Confirm mode, and transfers funds. It
 * then calls SavePurchaseRequest and deletes the new PG transactions if saving fails. Both methods
 * report through the inherited oTransactionError, whose code is STR_VALID_TRANSACTION on success.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GenericDBManipulation;

#region NameSpace : MFComp

namespace MFComp
{
	/// <summary>
	/// This is a class to create a PurchaseRequest and Save it in Database.
	/// </summary>
    /// 
    #region TransactionRequestPurchase

    public class TransactionRequestPurchase : TransactionRequest
	{
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
		public TransactionRequestPurchase()
		{
		}
        /// <summary>
        /// Constructor
        /// </summary>
        public TransactionRequestPurchase(string strTransactionSeqNo)
            : base(strTransactionSeqNo)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public TransactionRequestPurchase(string strTransactionSeqNo, string strMode)
            : base(strTransactionSeqNo, strMode)
        {
            // The two-argument form also loads PGRefNo for the trimmed sequence number, which
            // ConfirmPurchaseRequest uses when deleting earlier PG transactions; a null sequence
            // number throws here.
            PGRefNo = MFCommonFunctions.GetTransactionPGRefNo(strTransactionSeqNo.Trim());
        }
        #endregion Constructors
        
        #region ValidatePurchaseRequest
        /// <summary>
        /// Validate the Provided Purchase Request
        /// </summary>
        public TransactionError ValidatePurchaseRequest()
        {
            // Checks run in a fixed order and the first failure is returned, so a request with
            // several problems reports only the earliest one.
            try
            {
                //Checking the Fields
                ValidateTransaction();

                // ValidateTransaction reports through oTransactionError; any code other than
                // STR_VALID_TRANSACTION is returned unchanged before the scheme is loaded.
                if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                {
                    return oTransactionError;
                }

                // Scheme details are fetched for SchemeCode; a loaded scheme whose code is blank
                // is treated as not found.
                SchemeDetails oSchemeDetails = new SchemeDetails(SchemeCode);
                oSchemeDetails.GetSchemePurchaseDetails();

                if (string.IsNullOrEmpty(oSchemeDetails.SchemeCode.Trim()))
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
                    return oTransactionError;
                }

                // Inactive schemes, and then schemes whose PurchaseFlag is off, are rejected in
                // that order.
                if (!oSchemeDetails.Status)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_TEXT;
                    return oTransactionError;
                }

                if (!oSchemeDetails.PurchaseFlag)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_PURCHASE;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_PURCHASE_TEXT;
                    return oTransactionError;
                }

                //karvy specific
                if (RTACode.Trim() == "KARVY")
                {
                    // Only for RTACode KARVY: the scheme must have both a depository bank and an
                    // account number, and either one being blank gives the same error code.
                    if (oSchemeDetails.DepositoryBank.Trim() == "")
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
                        return oTransactionError;
                    }
                    if (oSchemeDetails.BankAcountNo.Trim() == "")
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
                        return oTransactionError;
                    }
                }

                // Comparisons use today's date at midnight, so when scheme dates carry no time
                // part, a scheme starting today or ending today is open.
                DateTime dtToday = System.DateTime.Today;
                string strNullDt = "01/01/1980";
                // Day and month in this string are both 01, so the parse gives the same value
                // under day-first and month-first cultures. A scheme end date equal to it is
                // treated as no end date and is not enforced.
                DateTime dtNull = Convert.ToDateTime(strNullDt.ToString());

                if (dtToday < oSchemeDetails.StartDate)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_START_DATE;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_START_DATE_TEXT;
                    return oTransactionError;
                }

                if (dtToday > oSchemeDetails.EndDate)
                {
                    if (oSchemeDetails.EndDate != dtNull)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_END_DATE;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_END_DATE_TEXT;
                        return oTransactionError;
                    }
                }

                // A null or empty NewOrExistingUser selects the new-investor limits; any other
                // value selects the existing-investor limits.
                if (string.IsNullOrEmpty(NewOrExistingUser))
                {
                    // Amount must reach the minimum and then be a whole multiple of the step: a
                    // step of 1000 accepts 5000 but rejects 5500, whose remainder is 500. With
                    // double operands, a zero step makes the remainder NaN, and the multiple test
                    // is skipped.
                    if (Amount < oSchemeDetails.MinPurchaseAmountNewInvestors)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_PURCHASE_AMOUNT_NEW;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_PURCHASE_AMOUNT_NEW_TEXT;
                        return oTransactionError;
                    }
                    else if (!double.IsNaN(Amount % oSchemeDetails.MinPurchaseMulAmountNewInvestors))
                    {
                        if ((Amount % oSchemeDetails.MinPurchaseMulAmountNewInvestors) != 0)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_NEW;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_NEW_TEXT;
                            return oTransactionError;
                        }
                    }
                }
                else
                {
                    // Same two checks against the existing-investor minimum and step, each with
                    // its own error code.
                    if (Amount < oSchemeDetails.MinPurchaseAmountExistingInvestors)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_PURCHASE_AMOUNT_EXISTING;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_PURCHASE_AMOUNT_EXISTING_TEXT;
                        return oTransactionError;
                    }
                    else if (!double.IsNaN(Amount % oSchemeDetails.MinPurchaseMulAmountExistingInvestors))
                    {
                        if ((Amount % oSchemeDetails.MinPurchaseMulAmountExistingInvestors) != 0)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_EXISTING;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_EXISTING_TEXT;
                            return oTransactionError;
                        }
                    }
                }

                //Valid Status
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                // Only the code is set on success; strErrorMessage keeps whatever it already held.
                return oTransactionError;
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("TransactionRequestPurchase", "ValidatePurchaseRequest", ex.Message, "MF");
                // Any exception is logged and reported as STR_INVALID_TRANSACTION, with the
                // message text left unchanged.
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }
        #endregion ValidatePurchaseRequest

        #region Operations
        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal
        /// </summary>
        private static string SqlEscape(object value)
        {
            // Convert.ToString turns null into an empty string, and each apostrophe is doubled so
            // the value stays inside its quoted literal; for example, it's becomes it''s.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// This function is to save Purchase Order details
        /// </summary>
        public bool SavePurchaseRequest(string strPGRefNo)
        {
            // Returns true only after the commit; an exception while opening the connection is
            // caught by the outer handler, which returns false.
            try
            {
                string strSQL = "";
                SqlConnection objConn = new SqlConnection();
                SqlTransaction objTran;
                SqlCommand objCommandSQL = new SqlCommand();

                string[] rstr = null;
                // Index 0 of the result is used as a database name and index 1 as a connection
                // string; a non-empty name means connecting with the second value and then
                // switching to that database.
                rstr = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());

                if (rstr[0] != "")
                {
                    objConn.ConnectionString = rstr[1];
                    objConn.Open();
                    objConn.ChangeDatabase(rstr[0]);
                }
                else
                {
                    objConn.ConnectionString = MFCommonFunctions.MFConnString();
                    objConn.Open();
                }

                // The insert runs inside an explicit transaction so a failure can be rolled back.
                objTran = objConn.BeginTransaction();

                // SqlClient requires a command on a connection with a pending local transaction to
                // carry that transaction, so both are set before execution.
                objCommandSQL.Connection = objConn;
                objCommandSQL.Transaction = objTran;

                try
                {
                    // Arguments are positional and must match the parameter order of
                    // stp_InsertUpdateTransactionRequests. Text values are trimmed and escaped,
                    // numbers go in unquoted as their ToString text, and the two timestamps are
                    // local time on a 12-hour clock with AM/PM. The PG reference is the strPGRefNo
                    // argument, not the PGRefNo property.
                    strSQL = "Exec stp_InsertUpdateTransactionRequests " +
                        "'" + SqlEscape(TransactionSeqNo.Trim()) + "'," +
                        "'" + SqlEscape(strBaseTransactionSeqNo.Trim()) + "'," +
                        "" + intInstallmentId + "," +
                        "" + intSubTransactionId + "," +
                        "'" + SqlEscape(strPGRefNo.Trim()) + "'," +
                        "'" + SqlEscape(SchemeCode.Trim()) + "'," +
                        "'" + SqlEscape(AMCCode.Trim()) + "'," +
                        "'" + SqlEscape(ClientId.Trim()) + "'," +
                        "'" + SqlEscape(FolioNo.Trim()) + "'," +
                        "'" + SqlEscape(TransactionType.Trim()) + "'," +
                        "'" + SqlEscape(SubTransactionType.Trim()) + "'," +
                        "" + Amount + "," +
                        "" + Units + "," +
                        "" + Price + "," +
                        "'" + SqlEscape(ReinvestFlag.Trim()) + "'," +
                        "'" + SqlEscape(HoldNature.Trim()) + "'," +
                        "'" + SqlEscape(FirstApplicantId.Trim()) + "'," +
                        "'" + SqlEscape(SecondApplicantId.Trim()) + "'," +
                        "'" + SqlEscape(ThirdApplicantId.Trim()) + "'," +
                        "'" + SqlEscape(CloseAccount) + "'," +
                        "'" + SqlEscape(OrderStatus) + "'," +
                        "'" + SqlEscape(Remarks.Trim()) + "'," +
                        "'" + SqlEscape(ModifiedBy.Trim()) + "'," +
                        "'" + SqlEscape(BrokerCode.Trim()) + "'," +
                        "'" + SqlEscape(AMCUserCode.Trim()) + "'," +
                        "'" + SqlEscape(AccountNo.Trim()) + "'," +
                        "'" + SqlEscape(AccountType.Trim()) + "'," +
                        "'" + SqlEscape(BankName.Trim()) + "'," +
                        "'" + SqlEscape(BranchName.Trim()) + "'," +
                        "'" + SqlEscape(BankCity.Trim()) + "'," +
                        "'" + SqlEscape(BankId.Trim()) + "'," + 
                        "'" + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") + "'," +
                        "'" + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") + "'," +
                        "'" + SqlEscape(Mode.Trim()) + "'," +
                        "'" + SqlEscape(ClientIPAddress) + "'," +
                        "'" + SqlEscape(ServerIPAddress) + "'";

                    objCommandSQL.CommandType = CommandType.Text;
                    objCommandSQL.CommandText = strSQL;
                    // Only an exception counts as failure; the affected-row count is not examined.
                    objCommandSQL.ExecuteNonQuery();
                    
                    objTran.Commit();

                }
                catch (Exception ex)
                {
                    // Rollback undoes the insert, and the finally below still runs before false is
                    // returned.
                    objTran.Rollback();
                    Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "SavePurchaseRequest : PlacePurchaseOrder", ex.Message.ToString(), "MF");
                    return false;
                }
                finally
                {
                    // On success and failure alike, the command and transaction are disposed, then
                    // the connection is closed if open and disposed.
                    objCommandSQL.Dispose();
                    objTran.Dispose();

                    if (objConn.State != ConnectionState.Closed) objConn.Close();
                    objConn.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "SavePurchaseRequest : PurchaseOrder", ex.Message.ToString(), "MF");
                return false;
            }            
        }
        /// <summary>
        /// This function is to Confirm the Purchase Request
        /// </summary>
        public TransactionError ConfirmPurchaseRequest(string strClientId, string strAdminId, string strMode, string strAmount, bool bXPlazaEnabled, bool bOdinUser)
        {
            // Every failure branch returns oTransactionError carrying an error code;
            // STR_VALID_TRANSACTION is set only when the end is reached.
            try
            {
                //Check whether order status is valid or not
                //Status of the Transaction can be modified only in case of Modify mode when the Request is in Confirm i.e. 2 stage
                if (Mode == ((int)MFComp.Mode.Confirm).ToString())
                {
                    // When the request's own Mode is Confirm, its current status must allow the
                    // change, and PGRefNo is then reloaded so the later steps use the reference
                    // now stored.
                    ValidateTransactionStatus();
                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        return oTransactionError;
                    }

                    PGRefNo = MFCommonFunctions.GetTransactionPGRefNo(TransactionSeqNo.Trim());
                }

                //propose the final PG refno
                RMSComp.clsFundAllocation oFundAlloc = new RMSComp.clsFundAllocation();
                string strFinalRefNo;
                // A new reference number is drawn from the PG connection before any check; the
                // fund transfer, the saved order and the deletion after a failed save all use it.
                strFinalRefNo = oFundAlloc.UniqueRefrenceNo(MFCommonFunctions.PGConnString());

                // Funds are validated only when bOdinUser is false, so the value passed to
                // ValidateFund here is always false.
                if (!bOdinUser)
                {
                    //Validate Fund Availablity
                    oTransactionError = ValidateFund(bOdinUser);
                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        return oTransactionError;
                    }
                }

                // When the strMode argument is Confirm, PG transactions under the previous PGRefNo
                // are deleted before new funds move; if that fails, the request stops with
                // STR_FAILED_OPERATION.
                if (strMode == ((int)MFComp.Mode.Confirm).ToString())
                {
                    //delete transacstions if PGRefNo Exist in PG database
                    if (!PGDeleteTransactions(PGRefNo, strClientId, strAdminId, bXPlazaEnabled, bOdinUser))
                    {
                        Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "PGDeleteTransactions", "failed in modify order old transaction fund release", "MF");
                        oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                        return oTransactionError;
                    }
                }

                if (bOdinUser)
                {
                    //Fund Transfer based on ClientId or PID based user
                    oTransactionError = PGRMSFundTransfer(strFinalRefNo, Convert.ToDouble(strAmount), strClientId, strAdminId, bXPlazaEnabled, bOdinUser);
                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "PGRMSFundTransfer", "failed in PG RMS Fund Transfer", "MF");
                        return oTransactionError;
                    }
                }
                else
                {
                    //Fund Transfer
                    oTransactionError = PGFundTransfer(strFinalRefNo, Convert.ToDouble(strAmount), strClientId, strAdminId, bXPlazaEnabled, bOdinUser);
                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "PGFundTransfer", "failed in PG Fund Transfer", "MF");
                        return oTransactionError;
                    }
                }

                //Save Purchase Order
                if (!SavePurchaseRequest(strFinalRefNo))
                {
                    // Funds have already moved under strFinalRefNo, so a failed save triggers
                    // PGDeleteTransactions for that reference. If the deletion also fails, that is
                    // only logged, and the request still returns STR_FAILED_OPERATION.
                    Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "SavePurchaseRequest", "failed in saving mutual fund Purchase Request", "MF");
                    //release fund if any problem occured in Purchase Request
                    if (!PGDeleteTransactions(strFinalRefNo, strClientId, strAdminId, bXPlazaEnabled, bOdinUser))
                    {
                        Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "PGDeleteTransactions", "failed in release fund for failed in saving mutual fund Purchase Request ", "MF");
                    }
                    oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                    return oTransactionError;
                }

                //Confirm OrderSuccess
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                return oTransactionError;
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("TransactionRequestPurchase.cs", "ConfirmPurchaseRequest", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }
        #endregion Operations
	}
    #endregion TransactionRequestPurchase
}

#endregion NameSpace : MFComp
