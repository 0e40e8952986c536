/*
 * Handles a recurring (systematic) investment request built on TransactionRequest: it loads an
 * existing schedule from the database, checks a new request against the scheme's rules, and
 * confirms it by moving funds and then saving rows. ConfirmSIPRequest runs in this order: an
 * optional status check in modify mode, fund validation or transfer, release of the old reference
 * when modifying, and then SaveSIPRequest. SaveSIPRequest writes two rows inside one SQL
 * transaction and rolls back if either write fails. ValidateSIPRequest passes DateExists to
 * Array.Exists as a predicate, and both read the inherited StartingDate, so StartingDate,
 * Frequency, EnrolmentPeriod and Amount must be set before validating or saving. The public
 * methods report failures through the shared oTransactionError object or a bool rather than by
 * throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    public class TransactionRequestSIP : TransactionRequest
    {
        /// <summary>
        /// Set to EnrolmentPeriod just before saving and passed as the remaining-dues value of the
        /// schedule row, so a newly saved schedule starts with remaining equal to total.
        /// </summary>
        private int intRemainingDues = 0;

        
        /// <summary>
        /// Leaves every inherited field at its default, so the caller must fill the request
        /// properties before calling ValidateSIPRequest or SaveSIPRequest.
        /// </summary>
        public TransactionRequestSIP() 
        {
 
        }

        /// <summary>
        /// Loads the base transaction, then overlays the schedule fields from the database with
        /// mode 1. A failed fetch that throws propagates out of this constructor as a plain
        /// Exception.
        /// </summary>
        public TransactionRequestSIP(string strTransactionSeqNo)
            :base(strTransactionSeqNo)
        {
            GetSIPTransactionDetails(strTransactionSeqNo, 1);
        }

        /// <summary>
        /// This overload fetches only the payment reference number, not the schedule fields, so
        /// Frequency, EnrolmentPeriod and the other schedule properties are not loaded here.
        /// </summary>
        public TransactionRequestSIP(string strTransactionSeqNo, string strMode)
            : base(strTransactionSeqNo, strMode)
        {
            PGRefNo = MFCommonFunctions.GetTransactionPGRefNo(strTransactionSeqNo.Trim());
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted T-SQL literal, for
        /// example a'b becomes a''b. A null input is returned as null.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        private static string AddSqlParameters(SqlCommand oSqlComm, params object[] values)
        {
            oSqlComm.Parameters.Clear();
            string[] names = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                names[i] = "@p" + i;
                oSqlComm.Parameters.AddWithValue(names[i], values[i] ?? (object)DBNull.Value);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Reads only the first returned row. An empty result leaves every property unchanged.
        /// </summary>
        private void GetSIPTransactionDetails(string strTransactionNo, int intMode)
        {
            try
            {
                string strSPName;

                #region Fetch the SIP Details
                string strError = "";
                int intResult = 0;

                DataFetcher oDataFetcher = new DataFetcher(MFCommonFunctions.MFConnString());
                // For sequence number T1 and mode 1 the text is: Exec
                // stp_GetSystematicTransactionDetails 'T1',1.
                strSPName = "Exec stp_GetSystematicTransactionDetails '" + EscapeSql(strTransactionNo.Trim()) + "'," + intMode + "";
                DataTable dt = new DataTable();
                try
                {
                    dt = oDataFetcher.ExecuteTable(strSPName, out intResult, out strError);
                }
                finally
                {
                    // The connection is closed whether ExecuteTable returns or throws, and before
                    // the result code is inspected.
                    if (oDataFetcher != null && oDataFetcher.IsConnected)
                        oDataFetcher.CloseConnection();
                }

                // A non-zero result code means the fetch failed. It is logged and the properties
                // are left as they were; no exception is raised.
                if (intResult != 0)
                {
                    LogWriter.WriteLog(@"TransactionRequestSIP.cs","stp_GetSystematicTransactionDetails" + strError ,"", "MF");
                }
                else if (dt.Rows.Count > 0)
                {
                    this.Frequency = dt.Rows[0]["sFrequency"].ToString();
                    this.EnrolmentPeriod = Convert.ToInt32(dt.Rows[0]["nTotalDues"].ToString());
                    this.StartingDate = dt.Rows[0]["StartDate"].ToString();
                    // Converts the stored start date into MM-dd-yyyy text. Convert.ToDateTime
                    // parses the column text using the current culture.
                    this.StartingDate = Convert.ToDateTime(this.StartingDate).ToString("MM-dd-yyyy");
                    this.Amount = Convert.ToDouble(dt.Rows[0]["nInstallmentAmount"].ToString());
                    // Stores the next installment number: a last stored id of 3 gives 4.
                    this.intInstallmentId = Convert.ToInt32(dt.Rows[0]["nInstallmentId"].ToString()) + 1;
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(@"TransactionRequestSIP.cs","GetSIPTransactionDetails", ex.Message.ToString(), "MF");
                // The rethrow wraps the full exception text in a plain Exception, so callers do
                // not see the original exception type.
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Runs only the base ValidateTransaction. Both branches return the same shared error
        /// object, and any exception is turned into STR_INVALID_TRANSACTION.
        /// </summary>
        public TransactionError ValidateSIPInstalmentRequest()
        {
            try
            {
                ValidateTransaction();
                if (!(oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION)))
                {
                    return oTransactionError;
                }
                else
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                    return oTransactionError;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(@"TransactionRequestSIP.cs","ValidateSIPInstalmentRequest",ex.Message,"MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure returns at once: base validation,
        /// scheme found, scheme status, SIP flag, bank details for one RTA code, scheme date
        /// window, starting date not in the past, starting day allowed for the frequency, minimum
        /// and maximum dues, minimum amount, and minimum aggregate.
        /// </summary>
        public TransactionError ValidateSIPRequest()
        {
            try
            {
                ValidateTransaction();
                if (!(oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION)))
                {
                    return oTransactionError;
                }

                SchemeDetails oSchemeDetails = new SchemeDetails(this.SchemeCode);
                oSchemeDetails.GetSchemeSIPDetails();

                // An empty SchemeCode after GetSchemeSIPDetails is how a scheme that was not found
                // shows up here.
                if (string.IsNullOrEmpty(oSchemeDetails.SchemeCode.Trim()))
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
                    return oTransactionError;
                }

                if (!(oSchemeDetails.Status))
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_TEXT;
                    return oTransactionError;
                }

                if (!(oSchemeDetails.SIPFlag))
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SIP;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SIP_TEXT;
                    return oTransactionError;
                }

                // Only for this one RTA code must the scheme carry both a depository bank and an
                // account number; a blank value in either one fails.
                if (this.RTACode.Trim() == "KARVY")
                {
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

                DateTime TodaysDate = DateTime.Today;
                string defaultDateString = "01/01/1980";
                DateTime defaultDateTime = Convert.ToDateTime(defaultDateString.ToString());

                if (TodaysDate < oSchemeDetails.StartDate)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_START_DATE;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_START_DATE_TEXT;
                    return oTransactionError;
                }

                // An EndDate equal to the default sentinel date counts as open-ended, so a scheme
                // with that end date never fails the past-end check.
                if (TodaysDate > oSchemeDetails.EndDate)
                {
                    if (oSchemeDetails.EndDate != defaultDateTime)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_END_DATE;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_END_DATE_TEXT;
                        return oTransactionError;
                    }
                }

                DateTime dtTransactionStartingDate = Utils.ConvertToDateTime(StartingDate);

                // Only starting dates strictly earlier than today are rejected by this comparison.
                if (dtTransactionStartingDate < TodaysDate)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_START_DATE;
                    oTransactionError.strErrorMessage = "Please enter starting date greater than current date.";
                    return oTransactionError;
                }

                string dates = string.Empty;

                // The frequency is matched without regard to case or surrounding spaces. Any other
                // frequency leaves dates empty, so the split gives one empty token, DateExists
                // matches nothing, and STR_INVALID_SYSTEMATIC_DATE is returned.
                if (this.Frequency.Trim().ToUpper() == "MONTHLY")
                {
                    dates = oSchemeDetails.SIPMonthlyStartingDate;
                }
                else if (this.Frequency.Trim().ToUpper() == "QUARTERLY")
                {
                    dates = oSchemeDetails.SIPQuarterlyStartingDate;
                }
                else if (this.Frequency.Trim().ToUpper() == "WEEKLY")
                {
                    dates = oSchemeDetails.SIPWeeklyStartingDate;
                }
                else if (this.Frequency.Trim().ToUpper() == "FORTNIGHTLY")
                {
                    dates = oSchemeDetails.SIPFortnightlyStartingDate;
                }


                // The scheme stores its allowed day tokens separated by slashes, for example
                // "1/5/10/LBD". The request passes if any token matches the starting date, so a
                // starting day of 10 matches the token "10".
                string[] valueArray = dates.Split('/');
                if (!Array.Exists(valueArray, DateExists))
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SYSTEMATIC_DATE;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SYSTEMATIC_DATE_TEXT;
                    return oTransactionError;
                }

                // A limit of zero or less disables this check. With SIPMinDues 6 and
                // EnrolmentPeriod 4, the request is rejected.
                if (oSchemeDetails.SIPMinDues > 0)
                {
                    if (oSchemeDetails.SIPMinDues > this.EnrolmentPeriod)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_SIP_DUES;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_SIP_DUES_TEXT;
                        return oTransactionError;
                    }
                }

                // A limit of zero or less means no maximum. With SIPMaxDues 12 and EnrolmentPeriod
                // 24, the request is rejected.
                if (oSchemeDetails.SIPMaxDues > 0)
                {
                    if (oSchemeDetails.SIPMaxDues < this.EnrolmentPeriod)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MAX_SIP_DUES;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MAX_SIP_DUES_TEXT;
                        return oTransactionError;
                    }
                }

                double SIPAmount = this.Amount;
                // The aggregate is the installment amount times the number of dues: 500 × 12 =
                // 6000.
                double SIPTotalAggregateAmount = SIPAmount * this.EnrolmentPeriod;

                if (oSchemeDetails.MinSIPAmount > 0)
                {
                    if (oSchemeDetails.MinSIPAmount > SIPAmount)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_SIP_AMOUNT;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_SIP_AMOUNT_TEXT;
                        return oTransactionError;
                    }
                }

                // With a minimum aggregate of 6000 and 500 × 10 = 5000, the request is rejected
                // even if each installment meets the minimum amount.
                if (oSchemeDetails.SIPMinAggregateAmount > 0)
                {
                    if (oSchemeDetails.SIPMinAggregateAmount > SIPTotalAggregateAmount)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_SIP_AGGREGATEAMOUNT;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_SIP_AGGREGATEAMOUNT_TEXT;
                        return oTransactionError;
                    }
                }

                // Reached only when every check above has passed.
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                return oTransactionError;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(@"TransactionRequestSIP.cs","ValidateSIPRequest",ex.Message,"MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

        /// <summary>
        /// Called once per token by Array.Exists, and re-reads StartingDate on each call. Tokens
        /// are compared by case-sensitive equality against the day of that date, or against the
        /// special words handled below.
        /// </summary>
        public bool DateExists(string s)
        {
            DateTime dateValue = Utils.ConvertToDateTime(StartingDate);
            int i;
            // Numeric tokens are normalised so that "05" becomes "5" and matches Day.ToString(),
            // which has no leading zero. int.TryParse also accepts leading and trailing spaces, so
            // " 5" matches too, but " LBD" does not.
            if (int.TryParse(s, out i))
            {
                s = i.ToString();
            }
            // An ABD or ATD token matches any starting date.
            if (s.Equals("ABD") || s.Equals("ATD")) return true;
            else if (s.Equals("LBD"))
            {
                // Only the day numbers are compared, so the result depends on the day that
                // Utils.GetLBDOfMonth returns for the starting date's month.
                if (dateValue.Day.ToString() == Utils.GetLBDOfMonth(dateValue, 0).Day.ToString())
                {
                    return true;
                    
                }
                else
                {
                    return false;
                }
            }
            else if (s.Equals("FBD"))
            {
                // Like the LBD case, this compares only the day against the day returned by
                // Utils.GetFBDOfMonth.
                if (dateValue.Day.ToString() == Utils.GetFBDOfMonth(dateValue, true).Day.ToString())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (s.Equals(dateValue.Day.ToString())) return true;
            else return false;
        }

        /// <summary>
        /// Writes the request row and then the schedule row on its own connection inside one
        /// transaction. It returns false instead of throwing. The strPGRefNo argument is stored in
        /// the request row.
        /// </summary>
        public bool SaveSIPRequest(string strPGRefNo)
        {
            try
            {
                #region Insert Purchase Details

                string strSPName = "";
                SqlConnection oSqlConn = new SqlConnection();
                string[] n1 = null;
                // When the first element is non-empty, the connection opens with the second
                // element and then switches to the database named by the first; otherwise the full
                // connection string is used unchanged.
                n1 = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());
                if (n1[0] != "")
                {
                    oSqlConn.ConnectionString = n1[1];
                    oSqlConn.Open();
                    oSqlConn.ChangeDatabase(n1[0]);
                }
                else
                {
                    oSqlConn.ConnectionString = MFCommonFunctions.MFConnString();
                    oSqlConn.Open();
                }

                // Both statements share this transaction, so either both rows are written or
                // neither is.
                SqlTransaction oSqlTran = oSqlConn.BeginTransaction();
                SqlCommand oSqlComm = new SqlCommand();
                oSqlComm.Connection = oSqlConn;
                oSqlComm.Transaction = oSqlTran;

                try
                {
                    int nRetValue = 0;
                    intRemainingDues = EnrolmentPeriod;
                    DateTime dtStartingDate = Utils.ConvertToDateTime(StartingDate);
                    double nAmount = this.Amount;
                    // The total is the installment amount times the dues: 1000 × 12 = 12000 is
                    // passed as the total amount.
                    double nTotalAmount = nAmount * EnrolmentPeriod;

                    DateTime dtTransactionDate;

                    DateTime dtTransactionModifiedDate = DateTime.Now;

                    // Mode Others is rewritten to MobileTrading on this object, and the
                    // transaction date becomes now instead of the starting date. The schedule
                    // insert below and any later read of Mode see the rewritten value.
                    if (Mode == Convert.ToString((int)Modes.Others))
                    {
                        Mode = Convert.ToString((int)Modes.MobileTrading);
                        dtTransactionDate = dtTransactionModifiedDate;
                    }
                    else
                    {
                        dtTransactionDate = dtStartingDate;
                    }

                    // The values must follow the procedure's parameter order, because @p0 to @pN
                    // bind by position. Dates are sent as 12-hour text with AM/PM. Each trimmed
                    // property must be non-null; a null one throws before any statement runs,
                    // which leads to a rollback and false.
                    strSPName = "Exec stp_InsertUpdateTransactionRequests " + AddSqlParameters(oSqlComm,
                        TransactionSeqNo.Trim(), strBaseTransactionSeqNo.Trim(), intInstallmentId, intSubTransactionId, strPGRefNo.Trim(), SchemeCode.Trim(), AMCCode.Trim(), ClientId.Trim(), FolioNo.Trim(), TransactionType.Trim(), SubTransactionType.Trim(), nAmount, Units, Price, ReinvestFlag.Trim(),
                        HoldNature.Trim(), FirstApplicantId.Trim(), SecondApplicantId.Trim(), ThirdApplicantId.Trim(), Convert.ToString((object)CloseAccount), Convert.ToString((object)OrderStatus), Remarks.Trim(), ModifiedBy.Trim(), BrokerCode.Trim(), AMCUserCode.Trim(),
                        AccountNo.Trim(), AccountType.Trim(), BankName.Trim(), BranchName.Trim(), BankCity.Trim(), BankId.Trim(), dtTransactionDate.ToString("MM/dd/yyyy hh:mm:ss tt"), dtTransactionModifiedDate.ToString("MM/dd/yyyy hh:mm:ss tt"), Mode.Trim(), Convert.ToString((object)ClientIPAddress), Convert.ToString((object)ServerIPAddress));

                    try
                    {
                        
                        oSqlComm.CommandType = CommandType.Text;
                        oSqlComm.CommandText = strSPName;
                        oSqlComm.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        LogWriter.WriteLog(@"TransactionRequestSIP.cs","stp_InsertUpdateTransactionRequests : PlaceSIPOrder",ex.Message.ToString(),"MF");
                        throw new Exception(ex.ToString());
                    }
                    // AddSqlParameters clears the first statement's parameters before binding
                    // these. nRetValue is sent as 0.
                    try
                    {
                        strSPName = "Exec stp_InsertUpdateSIPTransactionRequests " + AddSqlParameters(oSqlComm,
                            strBaseTransactionSeqNo.Trim(), intInstallmentId, intSubTransactionId, SchemeCode.Trim(), nTotalAmount,
                            nAmount, Frequency.Trim(), dtStartingDate.ToString("MM/dd/yyyy hh:mm:ss tt"), EnrolmentPeriod, intRemainingDues,
                            nRetValue, ModifiedBy.Trim(), Mode.Trim());
                        
                        oSqlComm.CommandType = CommandType.Text;
                        oSqlComm.CommandText = strSPName;
                        oSqlComm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        LogWriter.WriteLog(@"TransactionRequestSIP.cs","stp_InsertUpdateSIPTransactionRequests : PlaceSIPOrder",ex.Message.ToString(),"MF");
                        throw new Exception(ex.ToString());
                    }

                    // Reached only after both statements have succeeded.
                    oSqlTran.Commit();
                }
                catch (Exception ex)
                {
                    // The inner catches rethrow to here, so a failure in either insert rolls back
                    // both rows and the method returns false.
                    oSqlTran.Rollback();
                    LogWriter.WriteLog(@"TransactionRequestSIP.cs","SaveSIPRequest : PlaceSIPOrder",ex.Message.ToString(),"MF");
                    return false;
                }
                finally
                {
                    // Runs after a commit and also after the rollback-and-return path, releasing
                    // the command, the transaction and the connection.
                    oSqlComm.Dispose();
                    oSqlTran.Dispose();
                    if (!(oSqlConn.State == ConnectionState.Closed))
                        oSqlConn.Close();
                    oSqlConn.Dispose();
                }
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                // Covers failures that happen before the transaction exists, such as opening the
                // connection or changing the database.
                LogWriter.WriteLog(@"TransactionRequestSIP.cs","SaveSIPRequest : SIPOrder",ex.Message.ToString(),"MF");
                return false;
            }
        }

        /// <summary>
        /// Moves funds under a newly generated reference and then saves the request. In modify mode
        /// it first releases the funds held under the old reference.
        /// </summary>
        public TransactionError ConfirmSIPRequest(string strClientId, string strAdminId, string strMode, string strAmount, bool bXPlazaEnabled, bool bOdinUser)
        {
            try
            {
                #region Odin Fund Validation and Transfer

                // This tests the object's Mode property, while the release step below tests the
                // strMode parameter, so the two can differ. In this mode the status must be valid,
                // and PGRefNo is refreshed for the later release.
                if (Mode == Convert.ToString((int)Modes.TWithRefNo))
                {
                    ValidateTransactionStatus();
                    if (!(oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION)))
                    {
                        return oTransactionError;
                    }
                    PGRefNo = MFCommonFunctions.GetTransactionPGRefNo(TransactionSeqNo.Trim()); 
                }

                RMSComp.clsFundAllocation objfund = new RMSComp.clsFundAllocation();
                // One new reference is generated up front and used for both the fund transfer and
                // the saved rows.
                string strNewPGRefNo = objfund.UniqueRefrenceNo(MFCommonFunctions.PGConnString());

                // Fund validation runs only when bOdinUser is false; when it is true, the RMS
                // transfer path below is used instead.
                if (!bOdinUser)
                {
                    oTransactionError = ValidateFund(bOdinUser);
                    if (!(oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION)))
                    {
                        return oTransactionError;
                    }
                }

                // The old reference's funds are released before the new transfer, so a failed
                // release stops the confirmation before any new funds move.
                if (strMode == Convert.ToString((int)Modes.TWithRefNo))
                {
                    if (!PGDeleteTransactions(PGRefNo, strClientId, strAdminId, bXPlazaEnabled, bOdinUser))
                    {
                        LogWriter.WriteLog(@"TransactionRequestSIP.cs","PGDeleteTransactions", "failed in modify order old transaction fund release", "MF");
                        oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                        return oTransactionError;
                    }
                }

                if (bOdinUser)
                {
                    oTransactionError = PGRMSFundTransfer(strNewPGRefNo, Convert.ToDouble(strAmount), strClientId, strAdminId, bXPlazaEnabled, bOdinUser);
                    if (!(oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION)))
                    {
                        LogWriter.WriteLog(@"TransactionRequestSIP.cs","PGRMSFundTransfer", "failed in PG RMS Fund Transfer", "MF");
                        return oTransactionError;
                    }
                }
                else
                {
                    oTransactionError = PGFundTransfer(strNewPGRefNo, Convert.ToDouble(strAmount), strClientId, strAdminId, bXPlazaEnabled, bOdinUser);
                    if (!(oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION)))
                    {
                        LogWriter.WriteLog(@"TransactionRequestSIP.cs","PGFundTransfer", "failed in PG Fund Transfer", "MF");
                        return oTransactionError;
                    }
                }
                
                #endregion

                #region Save SIP Transaction Request

                // If saving fails after the funds have moved, the code tries to release the new
                // reference. A failed release is only logged, and STR_FAILED_OPERATION is returned
                // either way.
                if (!SaveSIPRequest(strNewPGRefNo))
                {
                    LogWriter.WriteLog(@"TransactionRequestSIP.cs","SavePurchaseRequest", "failed in saving mutual fund Purchase Request", "MF");

                    if (!PGDeleteTransactions(strNewPGRefNo, strClientId, strAdminId, bXPlazaEnabled, bOdinUser))
                    {
                        LogWriter.WriteLog(@"TransactionRequestSIP.cs","PGDeleteTransactions", "failed in release fund for failed in saving mutual fund Purchase Request ", "MF");
                    }

                    oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                    return oTransactionError;
                }
                #endregion

                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                return oTransactionError;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(@"TransactionRequestSIP.cs","ConfirmSIPRequest",ex.Message,"MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }
    }
}
