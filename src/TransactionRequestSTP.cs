/*
 * Validates and stores a systematic transfer between two schemes as a pair of linked transaction
 * legs plus a schedule record. The out leg uses the inherited transaction fields, and the in leg
 * uses the STPIn fields. The constructor either generates the in leg's sequence number or looks it
 * up. Constructors that take an existing sequence number can load schedule details from the
 * database. ValidateSTPRequest, or ValidateSTPInstalmentRequest for a single instalment, then
 * checks the request, and SaveSTPRequest writes the three records in one SQL transaction.
 * Validation results come back in the inherited oTransactionError, whose code equals
 * STR_VALID_TRANSACTION on success.
 */
using System;
using System.Text;
using GenericDBManipulation;
using System.Data.SqlClient;
using System.Data;
using MFComp.Component;


namespace MFComp
{
    public class TransactionRequestSTP : TransactionRequest
    {
        #region Properties

        #region Private Members
        /// <summary>
        /// Remaining instalments written with the schedule record; SaveSTPRequest sets it to
        /// EnrolmentPeriod before saving.
        /// </summary>
        private int intRemainingDues = 0;

        private string strSTPInSchemeCode = string.Empty;   
        private string strSTPInReinvestFlag = string.Empty;
        private string strSTPInTransactionSeqNo = string.Empty;
        private string strSTPInTransactionType = string.Empty;

        #endregion
       
        /// <summary>
        /// The in leg gets a fresh reference number from MFCommonFunctions.GetNextTransactionRefNo,
        /// and no schedule details are loaded.
        /// </summary>
        public TransactionRequestSTP()
        {
            strSTPInTransactionSeqNo = MFCommonFunctions.GetNextTransactionRefNo();
        }
        /// <summary>
        /// Builds on an existing transaction: the in leg gets a new reference number, and the
        /// schedule fields are then loaded by GetSTPTransactionDetails in mode 3.
        /// </summary>
        public TransactionRequestSTP(string strTransactionSeqNo) : base(strTransactionSeqNo)
        {
            strSTPInTransactionSeqNo = MFCommonFunctions.GetNextTransactionRefNo();
            GetSTPTransactionDetails(strTransactionSeqNo, 3);
        }
        /// <summary>
        /// With a mode, the in leg's sequence number is looked up from the existing transaction's
        /// transfer-in record (type TI) instead of generated, and no schedule details are loaded.
        /// </summary>
        public TransactionRequestSTP(string strTransactionSeqNo,string strMode) : base(strTransactionSeqNo,strMode )
        {
            strSTPInTransactionSeqNo = MFCommonFunctions.GetTransferInDetails(strTransactionSeqNo, "TI");
        }

        #region Public Properties
        
        public string STPInSchemeCode
        {
            get { return strSTPInSchemeCode; }
            set { strSTPInSchemeCode = value; }
        }

        public string STPInTransactionSeqNo
        {
            get { return strSTPInTransactionSeqNo; }
            set { strSTPInTransactionSeqNo = value; }
        }
        /// <summary>
        /// The setter accepts TransferIn or TI and TransferOut or TO and stores the two-letter
        /// code; any other value leaves the current code unchanged.
        /// </summary>
        public string STPInTransactionType
        {
            get { return strSTPInTransactionType; }
            set
            {
                switch (value)
                {
                    case ("TransferIn"): strSTPInTransactionType = "TI"; break;
                    case ("TransferOut"): strSTPInTransactionType = "TO"; break;
                    case ("TI"): strSTPInTransactionType = "TI"; break;
                    case ("TO"): strSTPInTransactionType = "TO"; break;
                    default: break;
                }
            }
        }

        public string STPInReinvestFlag
        {
            get { return strSTPInReinvestFlag; }
            // Maps REINVESTMENT or Y to Y, DIVIDEND or N to N, and GROWTH, BONUS or Z to Z.
            // Anything else, including a different case such as "y", clears the flag to an empty
            // string.
            set
            {
                if (value == "REINVESTMENT" || value == "Y") { strSTPInReinvestFlag = "Y"; }
                else if (value == "DIVIDEND" || value == "N") { strSTPInReinvestFlag = "N"; }
                else if (value == "GROWTH" || value == "BONUS" || value == "Z") { strSTPInReinvestFlag = "Z"; }
                else { strSTPInReinvestFlag = ""; }
            }
        }

        #endregion Public Properties
            

        #endregion

        #region Public Methods

         /// <summary>
         /// Runs stp_GetSystematicTransactionDetails for the transaction number and copies the
         /// first returned row into the schedule fields. Errors are only logged, so on failure the
         /// fields keep their previous values. Doubling each quote keeps a quote in the number from
         /// ending the SQL string literal.
         /// </summary>
         private void GetSTPTransactionDetails(string strTransactionNo, int intMode)
        {
            try
            {
                //Execute the STP
                string strProcedure = "Exec stp_GetSystematicTransactionDetails '" + strTransactionNo.Trim().Replace("'", "''") + "'," + intMode + "";
                string strSqlException = "";
                int intErrNum = 0;
                GenericDBManipulation.DataFetcher oDataFetcher = new DataFetcher(MFCommonFunctions.MFConnString());
                DataTable oDt = new DataTable();
                try
                {
                    oDt = oDataFetcher.ExecuteTable(strProcedure, ref intErrNum, ref strSqlException, 0);
                }
                finally
                {
                    // The connection is closed even when ExecuteTable throws, before the result or
                    // the error number is examined.
                    if (oDataFetcher != null && oDataFetcher.IsConnected)
                        oDataFetcher.CloseConnection();
                }

                //If Any problem while excetuting write error in the logs
                if (intErrNum != 0)
                {
                    LogWriter.WriteLog("TransactionRequestSTP.cs", "stp_GetSystematicTransactionDetails" + strSqlException, "", "MF");
                }
                else
                {
                    // Zero returned rows leaves every field untouched, and nothing is logged.
                    if (oDt.Rows.Count > 0)
                    {
                        Option = oDt.Rows[0]["sOption"].ToString();
                        Frequency = oDt.Rows[0]["sFrequency"].ToString();
                        EnrolmentPeriod = Convert.ToInt32(oDt.Rows[0]["nTotalDues"].ToString());
                        StartingDate = oDt.Rows[0]["dtStartDate"].ToString();
                        Amount = Convert.ToDouble(oDt.Rows[0]["nInstallmentAmount"].ToString());
                        // One is added to the stored nInstallmentId, so a stored 4 gives
                        // intInstallmentId 5 for the rows SaveSTPRequest writes.
                        intInstallmentId = Convert.ToInt32(oDt.Rows[0]["nInstallmentId"].ToString()) + 1;
                        strSTPInSchemeCode = oDt.Rows[0]["sSTPInSchemeCode"].ToString();
                        // These three fields are assigned directly, so they skip the mapping in
                        // the STPInTransactionType and STPInReinvestFlag setters and keep the
                        // values exactly as the database returns them.
                        strSTPInTransactionType = oDt.Rows[0]["sSTPInTransactionType"].ToString();
                        strSTPInReinvestFlag = oDt.Rows[0]["nSTPInReinvestFlag"].ToString();
                    }
                }
            }
            catch (Exception odbex)
            {
                LogWriter.WriteLog("TransactionRequestSTP.cs", "GetSTPTransactionDetails", odbex.Message.ToString(), "MF");
            }
        }

        /// <summary>
        /// Runs the common ValidateTransaction first, then checks in a fixed order and returns at
        /// the first failure. The order is: the out scheme's existence, status, STP flag, bank
        /// details for one registrar and option flag; then the in scheme's existence, status and
        /// flags; scheme dates; start date and day; minimum period; minimum amount; NAV; holdings.
        /// Only when every check passes is the code set to STR_VALID_TRANSACTION.
        /// </summary>
        public TransactionError ValidateSTPRequest()
        {
            try
            {
                ValidateTransaction();
                if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                {
                    return oTransactionError;
                }
                else
                {
                    //Checking The SchemeDetails like SchemeCode,Date
                    SchemeDetails oSchemeDetail = new SchemeDetails(SchemeCode);
                    oSchemeDetail.GetSchemeSTPDetails();
                    if (string.IsNullOrEmpty(oSchemeDetail.SchemeCode.Trim()))
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
                        return oTransactionError;
                    }
                    if (!oSchemeDetail.Status)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS_STPOUT;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_STPOUT_TEXT;
                        return oTransactionError;
                    }
                    if (!oSchemeDetail.STPFlag)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STPOUT;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STPOUT_TEXT;
                        return oTransactionError;
                    }

                    // The out scheme's bank details are required only when RTACode, trimmed,
                    // equals the registrar code tested here; an empty depository bank or account
                    // number gives the same bank-details error.
                    if (RTACode.Trim() == "KARVY")
                    {
                        if (oSchemeDetail.DepositoryBank.Trim() == "")
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
                            return oTransactionError;
                        }
                        if (oSchemeDetail.BankAcountNo.Trim() == "")
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
                            return oTransactionError;
                        }
                    }

                    // Option is compared trimmed and upper-cased, so "fixed" and " Fixed " both
                    // require STPOutFixedFlag. Options other than FIXED and CAPAPP skip this
                    // check.
                    if (Option.Trim().ToUpper() == "FIXED")
                    {
                        if (!oSchemeDetail.STPOutFixedFlag)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_FIXEDOPTION_STPOUT;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_FIXEDOPTION_STPOUT_TEXT;
                            return oTransactionError;
                        }
                    }
                    else if (Option.Trim().ToUpper() == "CAPAPP")
                    {
                        if (!oSchemeDetail.STPOutCapAppFlag)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_CAPAPPOPTION_STPOUT;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_CAPAPPOPTION_STPOUT_TEXT;
                            return oTransactionError;
                        }
                    }


                    SchemeDetails oSchemeDetailIn = new SchemeDetails(STPInSchemeCode);
                    oSchemeDetailIn.GetSchemeSTPDetails();
                    if (string.IsNullOrEmpty(oSchemeDetailIn.SchemeCode.Trim()))
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
                        return oTransactionError;
                    }
                    if (!oSchemeDetailIn.Status)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS_STPIN;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_STPIN_TEXT;
                        return oTransactionError;
                    }
                    if (!oSchemeDetailIn.STPFlag)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STPIN_SCHEME;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STPIN_SCHEME_TEXT;
                        return oTransactionError;
                    }
                    //Check STP in flag
                    if (!oSchemeDetailIn.STPInFlag)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STPIN;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STPIN_TEXT;
                        return oTransactionError;
                    }
                    //STP Out Scheme
                    DateTime datToday = DateTime.Today;
                    string strd = "01/01/1980";
                    // Convert.ToDateTime parses this text with the current culture. An out scheme
                    // whose EndDate equals this value is treated as having no end date below, so
                    // today being past it is not an error.
                    DateTime datblank = Convert.ToDateTime(strd.ToString());
                    if (datToday < oSchemeDetail.StartDate)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_START_DATE;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_START_DATE_TEXT;
                        return oTransactionError;
                    }
                    if (datToday > oSchemeDetail.EndDate)
                    {
                        if (oSchemeDetail.EndDate != datblank)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_END_DATE;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_END_DATE_TEXT;
                            return oTransactionError;
                        }
                    }

                    string StdouttranDates = string.Empty;
                    double doubleout_monthly = 0;
                    int intout_minperiod = 0;
                    // Picks the out scheme's allowed dates, minimum period and minimum amount for
                    // the chosen frequency. An unmatched frequency leaves the dates empty and both
                    // limits at zero. The period and amount checks are then skipped, and the date
                    // check fails.
                    if (Frequency.Trim().ToUpper() == "MONTHLY")
                    {
                        StdouttranDates = oSchemeDetail.STPAvailableDatesMonthly;
                        intout_minperiod = oSchemeDetail.STPMinPeriodMonthly;
                        doubleout_monthly = oSchemeDetail.STPOutFixedAmtMonthly;
                    }
                    else if (Frequency.Trim().ToUpper() == "QUARTERLY")
                    {
                        StdouttranDates = oSchemeDetail.STPAvailableDatesQuarterly;
                        intout_minperiod = oSchemeDetail.STPMinPeriodQuarterly;
                        doubleout_monthly = oSchemeDetail.STPOutFixedAmtQuarterly;
                    }
                    else if (Frequency.Trim().ToUpper() == "WEEKLY")
                    {
                        StdouttranDates = oSchemeDetail.STPAvailableDatesWeekly;
                        intout_minperiod = oSchemeDetail.STPMinPeriodWeekly;
                        doubleout_monthly = oSchemeDetail.STPOutFixedAmtWeekly;
                    }
                    else if (Frequency.Trim().ToUpper() == "FORTNIGHTLY")
                    {
                        StdouttranDates = oSchemeDetail.STPAvailableDatesFortnightly;
                        intout_minperiod = oSchemeDetail.STPMinPeriodFortnightly;
                        doubleout_monthly = oSchemeDetail.STPOutFixedAmtFortnightly;
                    }

                    DateTime tranStartDate = Utils.ConvertToDateTime(StartingDate);
                    // The start date is compared with today at midnight, so an earlier day fails
                    // with its own message instead of the coded text.
                    if (tranStartDate < datToday)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_START_DATE;
                        oTransactionError.strErrorMessage = "Please enter starting date greater than current date.";
                        return oTransactionError;
                    }
                    string tranDateOut = StdouttranDates;

                    // The allowed dates form a slash-separated list; DateExists is applied to each
                    // entry, and at least one must match the start date. For example, "1/10/20"
                    // passes a start on the 10th and fails a start on the 15th.
                    string[] arr_tranDateOut = tranDateOut.Split('/');
                    if (!Array.Exists(arr_tranDateOut, DateExists))
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SYSTEMATIC_DATE;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SYSTEMATIC_DATE_TEXT;
                        return oTransactionError;
                    }

                    //Check Instalment Details
                    if (intout_minperiod > 0)
                    {
                        // With a minimum of 6 instalments, an enrolment period of 4 is rejected; a
                        // minimum of 0 disables the check.
                        if (intout_minperiod > EnrolmentPeriod)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SYSTEMATIC_PERIOD;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SYSTEMATIC_PERIOD_TEXT;
                            return oTransactionError;
                        }
                    }

                    double doubAmt = Amount;
                    // The total to move out is the instalment amount times the number of
                    // instalments, for example 1000 × 12 = 12000. doubleout_monthly acts as a
                    // minimum per instalment, so a minimum of 500 passes against 1000 and a
                    // minimum of 1500 fails.
                    double doubTotalAmt = doubAmt * EnrolmentPeriod;
                    if (doubleout_monthly > 0)
                    {
                        if (doubleout_monthly > doubAmt)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SYSTEMATIC_AMOUNT;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SYSTEMATIC_AMOUNT_TEXT;
                            return oTransactionError;
                        }
                    }

                    if (Price == 0)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_NAV;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_NAV_TEXT;
                        return oTransactionError;
                    }

                    if (HoldingsValue < doubTotalAmt)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004_TEXT;
                        return oTransactionError;
                    }

                    // Holdings must cover the whole schedule and still keep the scheme's minimum
                    // balance. For example, holdings of 15000 against a 12000 total leave 3000,
                    // which fails a 5000 minimum.
                    if (oSchemeDetail.STPMinBalanceAmount > 0)
                    {
                        if (HoldingsValue - doubTotalAmt < oSchemeDetail.STPMinBalanceAmount)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_BALANCE_AMOUNT;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_BALANCE_AMOUNT_TEXT;
                            return oTransactionError;
                        }
                    }
                    
                    oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                    return oTransactionError;
                }
            }
            catch (Exception ex)
            {
              // Any exception is logged and returned as STR_INVALID_TRANSACTION, keeping whatever
              // message an earlier step had set.
              LogWriter.WriteLog("TransactionRequestSTP", "ValidateSTPRequest", ex.Message, "MF");
              oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
              return oTransactionError;
            }
          
        }

        /// <summary>
        /// A lighter check for one instalment of an existing schedule. After the common validation,
        /// it checks only that a NAV is present and that holdings cover a single Amount rather than
        /// the whole schedule, so holdings of 1000 pass for a 1000 instalment.
        /// </summary>
        public TransactionError ValidateSTPInstalmentRequest()
        {
            try
            {
                //Common Validation
                ValidateTransaction();
                if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                {
                    return oTransactionError;
                }
                else
                {
                    //Checking The SchemeDetails like SchemeCode,Date
                    SchemeDetails oSchemeDetail = new SchemeDetails(SchemeCode);
                    oSchemeDetail.GetSchemeSTPDetails();

                    double doubAmt = Amount;
                    double doubTotalAmt = doubAmt * EnrolmentPeriod;

                    if (Price == 0)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_NAV;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_NAV_TEXT;
                        return oTransactionError;
                    }

                    if (HoldingsValue < Amount)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004_TEXT;
                        return oTransactionError;
                    }

                    oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                    return oTransactionError;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequestSTP", "ValidateSTPRequest", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }

        }
        /// <summary>
        /// Predicate for Array.Exists over the allowed-date list; decides whether one entry fits
        /// the request's start date. Numeric entries are reparsed, so "05" becomes "5" and matches
        /// Day.ToString() for the 5th. ABD and ATD match any date. LBD and FBD match only when the
        /// start day equals the day returned by Utils.GetLBDOfMonth or Utils.GetFBDOfMonth for that
        /// month. Text entries are compared case-sensitively, so "lbd" never matches.
        /// </summary>
        public bool DateExists(string s)
        {
            DateTime datestartdate = Utils.ConvertToDateTime(StartingDate);
            int temp;
            if (int.TryParse(s, out temp))
            {
                s = temp.ToString();
            }

            if (s.Equals("ABD") || s.Equals("ATD")) return true;
            else if (s.Equals("LBD"))
            {
                if (datestartdate.Day.ToString() == Utils.GetLBDOfMonth(datestartdate, 0).Day.ToString())
                {
                    return true;
                }
                else { return false; }
            }
            else if (s.Equals("FBD"))
            {
                if (datestartdate.Day.ToString() == Utils.GetFBDOfMonth(datestartdate, true).Day.ToString())
                {
                    return true;
                }
                else { return false; }
            }
            else if (s.Equals(datestartdate.Day.ToString())) return true;
            else return false;
        }

        private static void ExecuteProcedure(SqlCommand oSqlCmd, string strProcedureName, object[] arrValues)
        {
            oSqlCmd.Parameters.Clear();
            StringBuilder sbCommand = new StringBuilder("Exec " + strProcedureName);
            for (int i = 0; i < arrValues.Length; i++)
            {
                string strParamName = "@p" + i;
                sbCommand.Append(i == 0 ? " " : ",").Append(strParamName);
                oSqlCmd.Parameters.AddWithValue(strParamName, arrValues[i] ?? string.Empty);
            }
            oSqlCmd.CommandText = sbCommand.ToString();
            oSqlCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes the out leg, the in leg and the schedule record in one SQL transaction and
        /// commits only after all three succeed; any failure rolls back, is logged and returns
        /// false. A failure before the transaction starts, such as opening the connection, is
        /// caught by the outer handler and also returns false.
        /// </summary>
        public bool SaveSTPRequest()
        {
            try
            {
                string strBankCode = "";

                SqlConnection oSqlConnection = new SqlConnection();
                SqlTransaction oSqlTransaction;
                SqlCommand oSqlCmd = new SqlCommand();
                string[] arrList = null;

                // When the first entry returned by SharedConnStrModifier is non-empty, the
                // connection uses the second entry and then switches to the database named by the
                // first. Otherwise the configured string is used as is.
                arrList = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());
                if (arrList[0] != "")
                {
                    oSqlConnection.ConnectionString = arrList[1];
                    oSqlConnection.Open();
                    oSqlConnection.ChangeDatabase(arrList[0]);
                }
                else
                {
                    oSqlConnection.ConnectionString = MFCommonFunctions.MFConnString();
                    oSqlConnection.Open();
                }

                oSqlTransaction = oSqlConnection.BeginTransaction();
                int instID = 0;
                intRemainingDues = EnrolmentPeriod;
                DateTime instdt = Utils.ConvertToDateTime(StartingDate);
                double douamt = Amount;
                double dblTotalInv = douamt * EnrolmentPeriod;
                DateTime dtTransFrom;
                DateTime datTransactionSystemDate = DateTime.Now;
                // An order in Execution mode is saved as AllotmentAndExecution and takes effect
                // from the current time; other modes take effect from the start date. Changing
                // Mode here also changes the mode written in every record below.
                if (Mode == ((int)Constants.TransactionOrderMode.Execution).ToString())
                {
                    Mode = ((int)Constants.TransactionOrderMode.AllotmentAndExecution).ToString();
                    dtTransFrom = datTransactionSystemDate;
                }
                else dtTransFrom = instdt;
                try
                {
                    #region "Place Systematic Out"
                    oSqlCmd.Connection = oSqlConnection;
                    oSqlCmd.Transaction = oSqlTransaction;
                    oSqlCmd.CommandType = CommandType.Text;

                    try
                    {
                        // The out leg: the inherited scheme, transaction type and reinvest flag
                        // with the original sub-transaction id.
                        ExecuteProcedure(oSqlCmd, "stp_InsertUpdateTransactionRequests", new object[] {
                            TransactionSeqNo.Trim(), strBaseTransactionSeqNo.Trim(), intInstallmentId, intSubTransactionId, strBankCode.Trim(), SchemeCode.Trim(), AMCCode.Trim(), ClientId.Trim(), FolioNo.Trim(), TransactionType.Trim(), SubTransactionType.Trim(), Amount, Units, Price, ReinvestFlag.Trim(),
                            HoldNature.Trim(), FirstApplicantId.Trim(), SecondApplicantId.Trim(), ThirdApplicantId.Trim(), Convert.ToString(CloseAccount), Convert.ToString(OrderStatus), Remarks.Trim(), ModifiedBy.Trim(), BrokerCode.Trim(), AMCUserCode.Trim(),
                            AccountNo.Trim(), AccountType.Trim(), BankName.Trim(), BranchName.Trim(), BankCity.Trim(), BankId.Trim(), dtTransFrom.ToString("MM/dd/yyyy hh:mm:ss tt"), datTransactionSystemDate.ToString("MM/dd/yyyy hh:mm:ss tt"), Mode.Trim(), ClientIPAddress, ServerIPAddress });

                    }
                    catch (Exception errsave)
                    {
                        // The new Exception carries the original's full ToString text, including
                        // its stack, as the message the outer handler logs.
                        throw new Exception(errsave.ToString());
                    }
                    #endregion

                    #region "Place Systematic In"
                    try
                    {
                        // The in leg shares the base sequence number and instalment id and takes
                        // the next sub-transaction id, for example 1 for the out leg and 2 for the
                        // in leg. It uses the in scheme, type and reinvest flag.
                        int intsubtranid = intSubTransactionId + 1;
                        ExecuteProcedure(oSqlCmd, "stp_InsertUpdateTransactionRequests", new object[] {
                            STPInTransactionSeqNo.Trim(), strBaseTransactionSeqNo.Trim(), intInstallmentId, intsubtranid, strBankCode.Trim(), STPInSchemeCode.Trim(), AMCCode.Trim(), ClientId.Trim(), FolioNo.Trim(), STPInTransactionType.Trim(), SubTransactionType.Trim(), Amount, Units, Price, STPInReinvestFlag.Trim(),
                            HoldNature.Trim(), FirstApplicantId.Trim(), SecondApplicantId.Trim(), ThirdApplicantId.Trim(), Convert.ToString(CloseAccount), Convert.ToString(OrderStatus), Remarks.Trim(), ModifiedBy.Trim(), BrokerCode.Trim(), AMCUserCode.Trim(),
                            AccountNo.Trim(), AccountType.Trim(), BankName.Trim(), BranchName.Trim(), BankCity.Trim(), BankId.Trim(), dtTransFrom.ToString("MM/dd/yyyy hh:mm:ss tt"), datTransactionSystemDate.ToString("MM/dd/yyyy hh:mm:ss tt"), Mode.Trim(), ClientIPAddress, ServerIPAddress });
                    }
                    catch (Exception errsave)
                    {
                        throw new Exception(errsave.ToString());
                    }
                    #endregion

                    #region "STP Order"
                    try
                    {
                        oSqlCmd.CommandType = CommandType.Text;
                        // The schedule record carries both schemes, the total dblTotalInv, the
                        // per-instalment amount and the start date, with remaining dues equal to
                        // the full period and an id of 0.
                        ExecuteProcedure(oSqlCmd, "stp_InsertUpdateSTPTransactionRequests", new object[] {
                            strBaseTransactionSeqNo.Trim(), intInstallmentId, intSubTransactionId, SchemeCode.Trim(), STPInSchemeCode.Trim(), STPInTransactionType.Trim(), STPInReinvestFlag.Trim(), dblTotalInv,
                            douamt, Option.Trim(), Frequency.Trim(), instdt.ToString("MM/dd/yyyy hh:mm:ss tt"), EnrolmentPeriod, intRemainingDues, instID, ModifiedBy.Trim(), Mode.Trim() });

                    }
                    catch (Exception errsave)
                    {
                        LogWriter.WriteLog("TransactionRequestSTP.cs", "stp_InsertUpdateSTPTransactionRequests : PlaceSTPOrder", errsave.Message.ToString(), "MF");
                        throw new Exception(errsave.ToString());
                    }
                    #endregion

                    // The commit comes only after all three writes, so either every record is
                    // saved or none is.
                    oSqlTransaction.Commit();

                }
                catch (Exception ex)
                {
                    oSqlTransaction.Rollback();
                    LogWriter.WriteLog("TransactionRequestSTP", "SavePurchaseRequest : STPOrder", ex.Message, "MF");
                    return false;
                }
                finally
                {
                    // Runs on success and failure alike; the connection is closed if still open
                    // and then disposed.
                    oSqlCmd.Dispose();
                    oSqlTransaction.Dispose();
                    if (oSqlConnection.State != ConnectionState.Closed)
                        oSqlConnection.Close();
                    oSqlConnection.Dispose();

                }
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequestSTP", "SavePurchaseRequest : STPOrder", ex.Message, "MF");
                return false;
            }
        }
        
        #endregion Public Methods

    }
}
