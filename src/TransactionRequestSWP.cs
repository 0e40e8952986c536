/*
 * Loads, validates and stores one kind of plan request on top of the general transaction data
 * handled by TransactionRequest. The single-argument constructor runs the base constructor and
 * then fills Option, Frequency, EnrolmentPeriod, StartingDate, Amount and intInstallmentId from a
 * stored procedure. ValidateSWPRequest and ValidateSWPInstalmentRequest first run the shared
 * ValidateTransaction and then apply plan checks against the scheme's settings, stopping at the
 * first failure. Both write their result into the inherited oTransactionError object and return
 * it. SaveSWPRequest writes the main request row and then the plan row inside one SQL transaction,
 * so both rows are kept or neither is. DateExists is the predicate the full validation passes to
 * Array.Exists and reads StartingDate on every call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Xml.Xsl;
using GenericDBManipulation;

namespace MFComp
{
    /// <summary>
    /// This class inherits  TransactionRequestproperties and MFOperations.Contains properties and
    /// methods pertaining to Systematic Withdrawal Plan transaction's request and processing.
    /// </summary>  
    public class TransactionRequestSWP : TransactionRequest
    {
        /// <summary>
        /// Set to EnrolmentPeriod inside SaveSWPRequest just before it is passed as the
        /// remaining-dues argument; it keeps that value on the instance after the save.
        /// </summary>
        int intRemainingDues = 0;

        /// <summary>
        /// Dafault constructor
        /// </summary>
        public TransactionRequestSWP()
        {
        }

        /// <summary>
        /// Overloaded Constructor which takes in one parameter  
        /// </summary>
        /// <param name="strTransactionSeqNo">string</param>
        public TransactionRequestSWP(string strTransactionSeqNo) : base(strTransactionSeqNo)
        {
            // Runs after the base constructor has loaded the general fields. Errors in this call
            // are logged, not thrown, so the object can end up with default or partly filled plan
            // fields.
            GetSWPTransactionDetails(strTransactionSeqNo, 2);//Get by mode: (2)TransactionSeqNo
        }


        /// <summary>
        /// Overloaded Constructor which takes in two parameters
        /// </summary>
        /// <param name="strTransactionSeqNo">string</param>
        /// <param name="strMode">string</param>
        public TransactionRequestSWP(string strTransactionSeqNo, string strMode)
            : base(strTransactionSeqNo, strMode)
        {
        }

        /// <summary>
        /// This method Gets Systematic transaction details
        /// </summary>
        /// <param name="strTransactionNo">string</param>
        /// <param name="intMode">int</param>
        private void GetSWPTransactionDetails(string strTransactionNo, int intMode)
        {
            // Builds an Exec string for stp_GetSystematicTransactionDetails and runs it through
            // DataFetcher. A non-zero intResult is logged and nothing is set. Otherwise the first
            // row is copied into the plan properties. Any exception, including a null
            // strTransactionNo or a failed conversion, is logged by the outer catch and not
            // rethrown.
            try
            {
                string strQry = "", strMessage = "";
                int intResult = 0;

                DataFetcher objFetchData = new DataFetcher(MFCommonFunctions.MFConnString());//Create object
                // The number is trimmed and each single quote doubled before being wrapped in
                // quotes. For example, AB'1 with mode 2 gives Exec
                // stp_GetSystematicTransactionDetails 'AB''1',2.
                strQry = "Exec stp_GetSystematicTransactionDetails '" + strTransactionNo.Trim().Replace("'", "''") + "'," + intMode + "";
                DataTable dtSysTransactionDetails = new DataTable();
                try
                {
                    dtSysTransactionDetails = objFetchData.ExecuteTable(strQry, ref intResult, ref strMessage, 0);//Execute query
                }
                finally
                {
                    // Closing in finally releases the connection even when ExecuteTable throws.
                    // That exception still reaches the outer catch.
                    if (objFetchData != null && objFetchData.IsConnected)
                        objFetchData.CloseConnection();
                }
                // ExecuteTable reports failure through intResult and strMessage rather than by
                // throwing, so the message is appended to the procedure name in the log.
                if (intResult != 0)
                    Component.LogWriter.WriteLog("TransactionRequestSWP.cs", "stp_GetSystematicTransactionDetails" + strMessage, "", "MF");
                else
                {
                    //Bind values to transaction properties.
                    if (dtSysTransactionDetails.Rows.Count > 0)
                    {
                        // Only the first row is used and any further rows are ignored. With zero
                        // rows every property keeps its earlier value.
                        Option = dtSysTransactionDetails.Rows[0]["sOption"].ToString();
                        Frequency = dtSysTransactionDetails.Rows[0]["sFrequency"].ToString();
                        // Each value goes through ToString before conversion, so a DBNull becomes
                        // an empty string and Convert throws a FormatException. The properties
                        // already assigned stay set and the later ones are skipped.
                        EnrolmentPeriod = Convert.ToInt32(dtSysTransactionDetails.Rows[0]["nTotalDues"].ToString());
                        StartingDate = dtSysTransactionDetails.Rows[0]["dtStartDate"].ToString();
                        Amount = Convert.ToDouble(dtSysTransactionDetails.Rows[0]["nInstallmentAmount"].ToString());
                        // Stores the fetched installment id plus one, for example 3 becomes 4.
                        // SaveSWPRequest passes this value to both procedures.
                        intInstallmentId = Convert.ToInt32(dtSysTransactionDetails.Rows[0]["nInstallmentId"].ToString()) + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the caller gets no sign that loading
                // failed.
                Component.LogWriter.WriteLog("TransactionRequestSWP.cs", "GetSWPTransactionDetails", ex.Message.ToString(), "MF");
            }

        }
        /// <summary>
        /// This method validates the SWP request.
        /// </summary>
        /// <returns>TransactionError</returns>
        public TransactionError ValidateSWPRequest()
        {
            // Runs the checks in a fixed order and returns at the first failure, always returning
            // the same oTransactionError instance updated in place. Callers compare strErrorCode
            // with STR_VALID_TRANSACTION. Any exception is turned into STR_INVALID_TRANSACTION.
            try
            {
                // This must run first. It sets oTransactionError, and the early return below
                // depends on the code it leaves there.
                ValidateTransaction();//validate general transaction properties.

                //if basic details are not valid return error object.
                if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                {
                    return oTransactionError;
                }
                // Loads the scheme's plan settings for SchemeCode. A blank SchemeCode coming back
                // on the loaded object is treated as an unknown scheme.
                SchemeDetails oSchemeDetail = new SchemeDetails(SchemeCode);//Create object
                oSchemeDetail.GetSchemeSWPDetails();//Get SWP details of scheme.

                if (String.IsNullOrEmpty(oSchemeDetail.SchemeCode.Trim()))//Validation for SchemeCode.
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
                    return oTransactionError;
                }
                // The scheme must be active and must allow this plan type before any option, date
                // or amount checks run.
                if (!oSchemeDetail.Status)//Validation for Status of Scheme
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_TEXT;
                    return oTransactionError;
                }
                if (!oSchemeDetail.SWPFlag)//Validation for SWP Flag of Scheme
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SWP;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SWP_TEXT;
                    return oTransactionError;
                }
                //Validation for banks of scheme in case of Karvy Scheme.
                if (RTACode.Trim() == "KARVY")//KARVY
                {
                    // Only for the RTA code tested above, both the depository bank and the account
                    // number must be non-blank. Either one missing gives the same error code.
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
                //Validation for SWP Fixexd and SWP Cap app flag of scheme with option of transaction.
                if (Option.Trim().ToUpper() == "FIXED")
                {
                    // Option is compared after trimming and upper-casing. Values other than the
                    // two literals tested here skip the option-flag check entirely.
                    if (!oSchemeDetail.SWPFixedFlag)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_FIXEDOPTION_SWP;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_FIXEDOPTION_SWP_TEXT;
                        return oTransactionError;
                    }  
                }
                else if (Option.Trim().ToUpper() == "CAPAPP")
                {
                    if (!oSchemeDetail.SWPCapAppFlag)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_CAPAPPOPTION_SWP;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_CAPAPPOPTION_SWP_TEXT;
                        return oTransactionError;
                    }
                }

               
                // Validate scheme start and end date. Scheme start date > Current date >Scheme end date>
                DateTime dtCurrentTime = DateTime.Today;
                // The parsed date is January 1, 1980, and the day and month are both 01, so the
                // culture's date order does not matter. It is used below as the one end date that
                // skips the expiry check.
                string s = "01/01/1980";
                DateTime dtSysEndDate = Convert.ToDateTime(s.ToString());

                // DateTime.Today has no time part, so a scheme starting today passes and one
                // starting tomorrow fails.
                if (dtCurrentTime < oSchemeDetail.StartDate)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_START_DATE;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_START_DATE_TEXT;
                    return oTransactionError;

                }
                if (dtCurrentTime > oSchemeDetail.EndDate)
                {
                    // A scheme whose end date has passed is accepted only when its EndDate equals
                    // exactly January 1, 1980.
                    if (oSchemeDetail.EndDate != dtSysEndDate)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_END_DATE;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_END_DATE_TEXT;
                        return oTransactionError;

                    }
                }
                /*Validation for given SWP Transaction Dates with the Scheme available Dates*/
                string strSWPAvailableDates = string.Empty;
                // Frequency picks which allowed-dates string of the scheme to check. An unmatched
                // frequency leaves the string empty, and the date check below is then skipped.
                if (Frequency.Trim().ToUpper() == "MONTHLY")
                {
                    strSWPAvailableDates = oSchemeDetail.SWPAvailableDatesMonthly;
                }
                else if (Frequency.Trim().ToUpper() == "QUARTERLY")
                {
                    strSWPAvailableDates = oSchemeDetail.SWPAvailableDatesQuarterly;
                }
                else if (Frequency.Trim().ToUpper() == "WEEKLY")
                {
                    strSWPAvailableDates = oSchemeDetail.SWPAvailableDatesWeekly;
                }
                else if (Frequency.Trim().ToUpper() == "FORTNIGHTLY")
                {
                    strSWPAvailableDates = oSchemeDetail.SWPAvailableDatesFortnightly;
                }
                // The requested start must be today or later. Equal passes because the comparison
                // is strict, and this error sets its own literal message instead of the constant
                // text.
                DateTime dtSysStartDate = Utils.ConvertToDateTime(StartingDate);
                if (dtSysStartDate < dtCurrentTime)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_START_DATE;
                    oTransactionError.strErrorMessage = "Please enter starting date greater than current date.";
                    return oTransactionError;
                }

                // The list is split on '/', so 1/15/LBD becomes ["1","15","LBD"]. Array.Exists
                // calls DateExists for each entry until one returns true, and an empty list means
                // no restriction.
                if (strSWPAvailableDates.Length > 0)
                {
                    string[] availDates;
                    availDates = strSWPAvailableDates.Split('/');
                    //Check for dates
                    if (!Array.Exists(availDates, DateExists))
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SYSTEMATIC_DATE;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SYSTEMATIC_DATE_TEXT;
                        return oTransactionError;
                    }

                }
                //Validation for Minimum System Months with System Enrolment Period
                if (oSchemeDetail.SWPMinMonths > 0)
                {
                    // SWPMinMonths is compared directly with EnrolmentPeriod, the number of dues.
                    // Zero or less disables the check, and equal values pass.
                    if (oSchemeDetail.SWPMinMonths > EnrolmentPeriod)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SYSTEMATIC_PERIOD;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SYSTEMATIC_PERIOD_TEXT;
                        return oTransactionError;
                    }
                }
                double dbAmount = Amount;
                // This is the total to be withdrawn over the whole plan; for example, 5000 × 12 =
                // 60000. The holdings and minimum-balance checks below both use it.
                double dbTotalSIPAmount = dbAmount * EnrolmentPeriod;
               
                //Validation for SWP Amount with Parameter Amount
                if (oSchemeDetail.SWPAmount > 0)
                {
                    // Each installment must be at least the scheme's SWPAmount; an amount equal to
                    // it passes.
                    if (oSchemeDetail.SWPAmount > dbAmount)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SYSTEMATIC_AMOUNT;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SYSTEMATIC_AMOUNT_TEXT;
                        return oTransactionError;

                    }
                }
               
                //Validation for nav value at the time of transaction request
                if (Price == 0)
                {

                    // Only a price of exactly zero is rejected here.
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_NAV;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_NAV_TEXT;
                    return oTransactionError;
                }
                //Validation for holdings value with SWP(Cash Withdrawal Plan) total amount
                if (HoldingsValue < dbTotalSIPAmount)
                {

                    // Holdings must cover the whole plan total. For example, 50000 against a total
                    // of 60000 fails.
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004_TEXT;
                    return oTransactionError;
                }
                //Validation for  minimum balance amount
                if (oSchemeDetail.SWPMinBalanceAmount > 0)
                {
                    // What is left after every installment must still reach the scheme minimum.
                    // With holdings of 80000 and a total of 60000, 20000 remains, so a minimum of
                    // 25000 fails and 20000 passes.
                    if ((HoldingsValue - dbTotalSIPAmount) < oSchemeDetail.SWPMinBalanceAmount)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_BALANCE_AMOUNT;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_BALANCE_AMOUNT_TEXT;
                        return oTransactionError;
                    }
                }

                // Only the code is set here. strErrorMessage is not touched, so it keeps whatever
                // earlier calls left in it.
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;//If all validation criteria matches
                return oTransactionError;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null Option or Frequency, ends here. The caller sees
                // STR_INVALID_TRANSACTION while strErrorMessage is left unchanged.
                Component.LogWriter.WriteLog("TransactionRequestSWP", "ValidateSIPRequest", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

        /// <summary>
        /// This method validates the SWP Instalment request.
        /// </summary>
        /// <returns>TransactionError</returns>
        public TransactionError ValidateSWPInstalmentRequest()
        {
            // Runs a shorter check for a single installment: the general checks, a non-zero price,
            // and holdings against one Amount instead of the plan total. It uses the same
            // first-failure return and the same shared error object as ValidateSWPRequest.
            try
            {
                ValidateTransaction();//validate general transaction properties.

                //if basic details are not valid return error object.
                if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                {
                    return oTransactionError;
                }
                SchemeDetails oSchemeDetail = new SchemeDetails(SchemeCode);//Create object
                oSchemeDetail.GetSchemeSWPDetails();//Get SWP details of scheme.


                //Validation for nav value at the time of transaction request

                if (Price == 0)
                {

                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_NAV;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_NAV_TEXT;
                    return oTransactionError;
                }
                //Validation for holdings value with SWP(Cash Withdrawal Plan) total amount
                if (HoldingsValue < Amount)
                {

                    // One installment must be covered: holdings of 4000 against an Amount of 5000
                    // fail, and equal values pass.
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004_TEXT;
                    return oTransactionError;
                }

                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;//If all validation criteria matches
                return oTransactionError;
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("TransactionRequestSWP", "ValidateSWPInstalmentRequest", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

        /// <summary>
        /// Predicate for Array.Exists that decides whether one allowed-date entry matches the
        /// requested StartingDate. ABD and ATD always match. LBD and FBD match when the start
        /// date's day equals the day returned by the matching Utils helper for that month. Any
        /// other entry matches when it equals the start date's day number. Matching is
        /// case-sensitive.
        /// </summary>
        public bool DateExists(string s)
        {
            // StartingDate is parsed again on every call, once for each list entry that is tested.
            DateTime dtCurrentTime = Utils.ConvertToDateTime(StartingDate);
            int i = 0;
            if (Int32.TryParse(s, out i))
            {
                // Normalises numeric entries so they compare with Day.ToString(), which has no
                // leading zero. For example, "05" becomes "5" and matches the 5th. TryParse also
                // accepts surrounding spaces, so " 5" matches too, while " LBD" does not.
                s = i.ToString();
            }
            //Check for Dates Exists or not
            if (s.Equals("ABD") || s.Equals("ATD"))
                return true;
            else if (s.Equals("LBD"))
            {
                // Only the day numbers are compared, as strings, not the full dates.
                if (dtCurrentTime.Day.ToString() == Utils.GetLBDOfMonth(dtCurrentTime, 0).Day.ToString())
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
                if (dtCurrentTime.Day.ToString() == Utils.GetFBDOfMonth(dtCurrentTime, true).Day.ToString())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (s.Equals(dtCurrentTime.Day.ToString()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// This method writes the SWP transaction details in database at server.
        /// </summary>
        /// <returns></returns>
        public bool SaveSWPRequest()//Call in case of normal Transaction 
        {
            // Opens a connection, starts one SQL transaction, and runs two procedures in order on
            // a single reused SqlCommand: the main request row, then the plan row. It returns true
            // only after the commit. A failure in either procedure rolls back both and returns
            // false.
            try
            {
                string strQry = "";
                SqlConnection sqlConn = new SqlConnection();
                SqlTransaction objTransaction;
                SqlCommand cmd = new SqlCommand();
                string strMessage = "";

                //Get DB connection
                string[] arrayConnStrDetails = null;
                // When the first element returned is non-empty, the code connects with the second
                // element and then switches to the database named by the first. Otherwise it uses
                // the configured connection string as it is.
                arrayConnStrDetails = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());
                if (arrayConnStrDetails[0] != "")
                {
                    sqlConn.ConnectionString = arrayConnStrDetails[1];
                    sqlConn.Open();
                    sqlConn.ChangeDatabase(arrayConnStrDetails[0]);
                }
                else
                {
                    sqlConn.ConnectionString = MFCommonFunctions.MFConnString();
                    sqlConn.Open();
                }

                // Both procedures run on this transaction, so the first insert is undone if the
                // second one fails.
                objTransaction = sqlConn.BeginTransaction();

                cmd.Connection = sqlConn;
                cmd.Transaction = objTransaction;
                try
                {
                    int iSIPExecutionStatus = 0;
                    // No installment has run yet, so the remaining dues start at the full period.
                    intRemainingDues = EnrolmentPeriod;
                    DateTime sipDateTime = Utils.ConvertToDateTime(StartingDate);//Convert string to datetime
                    double dbInstallmentAmount = Amount;
                    // This is the plan total sent to the second procedure; for example, 5000 × 12
                    // = 60000.
                    double dbSJPAmount = dbInstallmentAmount * EnrolmentPeriod;
                    DateTime dtTransactionDateTime;
                    DateTime dtCurrentTime = DateTime.Now;
                    // A Modified request is saved as New with the current time as its transaction
                    // time. Any other mode uses the plan start date. Mode is changed on the object
                    // itself, and both procedures receive the new value.
                    if (Mode == ((int)MFOrderEntry.TransactionMode.Modified).ToString())
                    {
                        Mode = ((int)MFOrderEntry.TransactionMode.New).ToString();
                        dtTransactionDateTime = dtCurrentTime;
                    }
                    else
                    {
                        dtTransactionDateTime = sipDateTime;
                    }
                    //Write to main transaction table.
                    //stp_InsertUpdateTransactionRequests proc name                
                    try
                    {

                        // Numeric values are written into the command text while strings are bound
                        // as parameters. Exec passes arguments by position, so their order must
                        // match the procedure's parameter list.
                        strQry = "Exec stp_InsertUpdateTransactionRequests @TransactionSeqNo,@BaseTransactionSeqNo," + intInstallmentId + "," + intSubTransactionId + ",@Message," +
                                  "@SchemeCode,@AMCCode,@ClientId," +
                                  "@FolioNo," +
                                  "@TransactionType,@SubTransactionType," + dbInstallmentAmount + "," + Units + "," + Price + "," +
                                  "@ReinvestFlag," + "";
                        strQry = strQry + "@HoldNature,@FirstApplicantId,@SecondApplicantId,@ThirdApplicantId," +
                                   "@CloseAccount,@OrderStatus,@Remarks,@ModifiedBy,@BrokerCode,@AMCUserCode,";

                        strQry = strQry + "@AccountNo,@AccountType,@BankName,@BranchName,@BankCity,@BankId," +
                                  "@TransactionDateTime,@CurrentDateTime,@Mode,@ClientIPAddress,@ServerIPAddress";

                        // Clearing is needed because the same command object is reused for the
                        // second procedure with a different parameter set.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@TransactionSeqNo", TransactionSeqNo.Trim());
                        cmd.Parameters.AddWithValue("@BaseTransactionSeqNo", strBaseTransactionSeqNo.Trim());
                        cmd.Parameters.AddWithValue("@Message", strMessage.Trim());
                        cmd.Parameters.AddWithValue("@SchemeCode", SchemeCode.Trim());
                        cmd.Parameters.AddWithValue("@AMCCode", AMCCode.Trim());
                        cmd.Parameters.AddWithValue("@ClientId", ClientId.Trim());
                        cmd.Parameters.AddWithValue("@FolioNo", FolioNo.Trim());
                        cmd.Parameters.AddWithValue("@TransactionType", TransactionType.Trim());
                        cmd.Parameters.AddWithValue("@SubTransactionType", SubTransactionType.Trim());
                        cmd.Parameters.AddWithValue("@ReinvestFlag", ReinvestFlag.Trim());
                        cmd.Parameters.AddWithValue("@HoldNature", HoldNature.Trim());
                        cmd.Parameters.AddWithValue("@FirstApplicantId", FirstApplicantId.Trim());
                        cmd.Parameters.AddWithValue("@SecondApplicantId", SecondApplicantId.Trim());
                        cmd.Parameters.AddWithValue("@ThirdApplicantId", ThirdApplicantId.Trim());
                        // Concatenating with an empty string turns the value into a string before
                        // it is bound.
                        cmd.Parameters.AddWithValue("@CloseAccount", CloseAccount + "");
                        cmd.Parameters.AddWithValue("@OrderStatus", OrderStatus + "");
                        cmd.Parameters.AddWithValue("@Remarks", Remarks.Trim());
                        cmd.Parameters.AddWithValue("@ModifiedBy", ModifiedBy.Trim());
                        cmd.Parameters.AddWithValue("@BrokerCode", BrokerCode.Trim());
                        cmd.Parameters.AddWithValue("@AMCUserCode", AMCUserCode.Trim());
                        cmd.Parameters.AddWithValue("@AccountNo", AccountNo.Trim());
                        cmd.Parameters.AddWithValue("@AccountType", AccountType.Trim());
                        cmd.Parameters.AddWithValue("@BankName", BankName.Trim());
                        cmd.Parameters.AddWithValue("@BranchName", BranchName.Trim());
                        cmd.Parameters.AddWithValue("@BankCity", BankCity.Trim());
                        cmd.Parameters.AddWithValue("@BankId", BankId.Trim());
                        // Dates are sent as text in month/day/year order with a 12-hour clock and
                        // an AM/PM marker.
                        cmd.Parameters.AddWithValue("@TransactionDateTime", dtTransactionDateTime.ToString("MM/dd/yyyy hh:mm:ss tt"));
                        cmd.Parameters.AddWithValue("@CurrentDateTime", dtCurrentTime.ToString("MM/dd/yyyy hh:mm:ss tt"));
                        cmd.Parameters.AddWithValue("@Mode", Mode.Trim());
                        // Null IP addresses are sent as empty strings instead of null parameter
                        // values.
                        cmd.Parameters.AddWithValue("@ClientIPAddress", ClientIPAddress ?? "");
                        cmd.Parameters.AddWithValue("@ServerIPAddress", ServerIPAddress ?? "");

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = strQry;

                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        // Rethrowing sends control to the outer catch, which rolls back; the
                        // second procedure never runs.
                        Component.LogWriter.WriteLog("TransactionRequestSWP.cs", "stp_InsertUpdateTransactionRequests : PlaceSWPOrder", e.Message.ToString(), "MF");
                        throw new Exception(e.ToString());
                    }
                    //
                    // Write SWP Transaction Request details to client's DB
                    try
                    {
                        // The plan row gets the base sequence number, installment and
                        // sub-transaction ids, plan total, installment amount, option, frequency,
                        // start date, period, remaining dues and an execution status of 0.
                        strQry = "Exec stp_InsertUpdateSWPTransactionRequests @BaseTransactionSeqNo," + intInstallmentId + "," + intSubTransactionId + ",@SchemeCode," + dbSJPAmount + "," + "";
                        strQry = strQry + dbInstallmentAmount + ",@Option,@Frequency,@StartDate," + EnrolmentPeriod +
                                     "," + intRemainingDues + "," + iSIPExecutionStatus + ",@ModifiedBy,";
                        strQry = strQry + "@Mode";

                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@BaseTransactionSeqNo", strBaseTransactionSeqNo.Trim());
                        cmd.Parameters.AddWithValue("@SchemeCode", SchemeCode.Trim());
                        cmd.Parameters.AddWithValue("@Option", Option.Trim());
                        cmd.Parameters.AddWithValue("@Frequency", Frequency.Trim());
                        cmd.Parameters.AddWithValue("@StartDate", sipDateTime.ToString("MM/dd/yyyy hh:mm:ss tt"));
                        cmd.Parameters.AddWithValue("@ModifiedBy", ModifiedBy.Trim());
                        cmd.Parameters.AddWithValue("@Mode", Mode.Trim());

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = strQry;

                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        Component.LogWriter.WriteLog("TransactionRequestSWP.cs", "stp_InsertUpdateTransactionRequestSWP : PlaceSWPOrder", e.Message.ToString(), "MF");
                        throw new Exception(e.ToString());
                    }

                    // The commit is reached only after both procedures have succeeded.
                    objTransaction.Commit();
                }
                catch (Exception ex)
                {
                    // This rollback undoes the main request row when the plan row fails.
                    objTransaction.Rollback();
                    Component.LogWriter.WriteLog("TransactionRequestSWP.cs", "SaveSWPRequest : PlaceSWPOrder", ex.Message.ToString(), "MF");
                    return false;
                }
                finally
                {
                    // These run after a commit and after a rollback alike, including when false is
                    // returned above.
                    cmd.Dispose();
                    objTransaction.Dispose();
                    if (sqlConn.State != ConnectionState.Closed)
                        sqlConn.Close();
                    sqlConn.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Reached for failures before the inner try, such as opening the connection or
                // starting the transaction. No rollback is needed there, and the caller just gets
                // false.
                Component.LogWriter.WriteLog("TransactionRequestSWP.cs", "SaveSWPRequest : SWPOrder", ex.Message.ToString(), "MF");
                return false;
            }
        }     
    }
}
