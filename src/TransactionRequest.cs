/*
 * Holds one mutual-fund order (scheme, client, folio, amounts, holdings and bank details) in a
 * single mutable object and runs the database work around it. A caller either sets properties
 * directly or loads a stored order through the constructors and LoadTransactionRequest, whose
 * setters normalise incoming type, reinvest and holding codes; LoadHoldingDetails then prices
 * holdings from the scheme NAV. ValidateTransaction chains the status, profile and bank checks,
 * ValidateFund, PGRMSFundTransfer and PGFundTransfer check or charge the client's balance through
 * RMSComp.clsFundAllocation, and PGDeleteTransactions re-credits a deleted order's debits inside
 * SQL transactions. Each Validate method and both fund transfer methods write their outcome into
 * the shared oTransactionError object and return that same object, so callers read strErrorCode
 * after each call.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    /// <summary>
    /// Transaction class to place transaction, amend transaction and cancel transaction request.
    /// </summary>
    public class TransactionRequest
    {
        //Transaction Class variables
        string strMode = string.Empty;
        /// <summary>
        /// Reference of this request. The parameterless and single-argument constructors draw a
        /// fresh one from GetNextTransactionRefNo, while the MODIFY constructor reuses the number
        /// it is given; ValidateTransactionStatus and LoadHoldingDetails look the order up by it.
        /// </summary>
        string strTransactionSeqNo = string.Empty;
        /// <summary>
        /// Number of the order this request is based on. It equals strTransactionSeqNo for a
        /// brand-new request, and holds the passed number when an existing order is loaded or
        /// modified, so a loaded request keeps its link to the stored order while carrying its own
        /// new reference.
        /// </summary>
        protected string strBaseTransactionSeqNo = string.Empty;
        string strPGRefNo = string.Empty;
        string strSchemeCode = string.Empty;
        string strAMCCode = string.Empty;
        string strRTACode = string.Empty;
        string strClientId = string.Empty;
        string strFolioNo = string.Empty;
        /// <summary>
        /// Holds the short code produced by the TransactionType setter (P, R, SI, SO, TI, TO, SIP
        /// or SWP); ValidateUserDetails compares this field directly against P and SIP for the KYC
        /// rule.
        /// </summary>
        string strTransactionType = string.Empty;
        string strReinvestFlag = string.Empty;
        /// <summary>
        /// Short holding code written by the HoldNature setter; ValidateUserDetails requires a
        /// second holder PAN only when it is JO or AS.
        /// </summary>
        string strHoldNature = string.Empty;
        string strFirstApplicantId = string.Empty;
        string strSecondApplicantId = string.Empty;
        string strThirdApplicantId = string.Empty;
        string strRemarks = string.Empty;
        string strModifiedBy = string.Empty;
        string strAdminId = string.Empty;
        string strSubTransactionType = string.Empty;
        string strBrokerCode = string.Empty;
        string strAMCUserCode = string.Empty;
        string strStartingDate = string.Empty;
        /// <summary>
        /// Starts as a space character, not a letter code, until a caller assigns CloseAccount.
        /// </summary>
        char chCloseAccount = ' ';
        string strNewOrExistingUser = "";

        /// <summary>
        /// Order amount. ValidateFund checks the balance against it, and ValidateUserDetails
        /// applies the KYC rule to purchases and SIPs when it exceeds 50000.
        /// </summary>
        double dblAmount = 0;
        double dblUnits = 0;
        double dblPrice = 0;
        double dblUnitHoldings = 0;
        double dblHoldingsValue = 0;
        /// <summary>
        /// In MODIFY mode ValidateFund only needs fresh balance for Amount minus this value, so
        /// only an increase over it is checked.
        /// </summary>
        double dblModifiedAmount = 0;
        double dblModifiedUnits = 0;

        string strBankName = string.Empty;
        string strBranchName = string.Empty;
        string strBankCity = string.Empty;
        string strAccountNo = string.Empty;
        string strAccountType = string.Empty;
        string strBankId = string.Empty;

        /// <summary>
        /// New requests start in the placed state until a caller changes OrderStatus.
        /// </summary>
        int intOrderStatus = (int)TransactionStatus.LocalStatus.TRANSACTION_PALCED;
        /// <summary>
        /// These SIP fields have no initialiser, so Frequency and Option return null, and
        /// EnrolmentPeriod returns 0, until they are set.
        /// </summary>
        string strFrequency;
        string strOption;
        int intEnrolmentPeriod;
        /// <summary>
        /// Starts as DateTime.MinValue, the default of the struct, until ModifiedTime is assigned.
        /// </summary>
        DateTime nModifiedTime;
        string strQry = string.Empty;
        string strErrorMessage = string.Empty;
        /// <summary>
        /// Protected counters visible to derived classes; both start at 1.
        /// </summary>
        protected int intInstallmentId = 1;
        protected int intSubTransactionId = 1;
        string strClientIPAddress = string.Empty;
        string strServerIPAddress = string.Empty;

        //Error codes container
        public TransactionError oTransactionError=new TransactionError("","");

        /// <summary>
        /// Constructor.
        /// </summary>
        public TransactionRequest()
        {
            // A new request gets a freshly generated reference and treats itself as its own base
            // order.
            strTransactionSeqNo = MFCommonFunctions.GetNextTransactionRefNo();
            strBaseTransactionSeqNo = strTransactionSeqNo;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strTransactionNo">AMC/RTA Order ID.</param>
        public TransactionRequest(string strTransactionNo)
        {
            // Even when an existing order is loaded, this request gets its own new reference; the
            // passed number is kept only as the base and used to fill the fields from the
            // database.
            strTransactionSeqNo = MFCommonFunctions.GetNextTransactionRefNo();
            strBaseTransactionSeqNo = strTransactionNo;
            // Runs the database load at once, so constructing the object triggers the
            // stored-procedure call plus the holding and bank lookups inside
            // LoadTransactionRequest; failures there are logged and leave fields at their
            // defaults.
            LoadTransactionRequest(strTransactionNo);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strTransactionNo">Transaction No.</param>
        /// <param name="strMode">Transaction Mode.</param>
        public TransactionRequest(string strTransactionNo, string strMode)
        {
            // Only MODIFY mode sets the references, and it is matched as the enum's integer
            // written as text, not as the word MODIFY. Any other mode leaves both references
            // empty. The strMode parameter hides the field of the same name, so the Mode property
            // is not set here and stays empty until assigned.
            if (strMode == ((int)Utils.TransactionMode.MODIFY).ToString())
            {
                strTransactionSeqNo = strTransactionNo;
                strBaseTransactionSeqNo = strTransactionNo;
            }
        }

        /// <summary>
        /// Enquiry Mode.
        /// </summary>
        public string Mode
        {
            get
            {
                return strMode;
            }
            set
            {
                strMode = value;
            }
        }

        /// <summary>
        /// Transaction Sequence No.
        /// </summary>
        public string TransactionSeqNo
        {
            get
            {
                return strTransactionSeqNo;
            }
            set
            {
                strTransactionSeqNo = value;
            }
        }

        /// <summary>
        /// PG Reference No.
        /// </summary>
        public string PGRefNo
        {
            get
            {
                return strPGRefNo;
            }
            set
            {
                strPGRefNo = value;
            }
        }

        /// <summary>
        /// Scheme Code.
        /// </summary>
        public string SchemeCode
        {
            get
            {
                return strSchemeCode;
            }
            set
            {
                strSchemeCode = value;
            }
        }

        /// <summary>
        /// AMC Code.
        /// </summary>
        public string AMCCode
        {
            get
            {
                return strAMCCode;
            }
            set
            {
                strAMCCode = value;
            }
        }

        /// <summary>
        /// RTA Code.
        /// </summary>
        public string RTACode
        {
            get
            {
                return strRTACode;
            }
            set
            {
                strRTACode = value;
            }
        }

        /// <summary>
        /// Client Id.
        /// </summary>
        public string ClientId
        {
            get
            {
                return strClientId;
            }
            set
            {
                strClientId = value;
            }
        }

        /// <summary>
        /// Admin Id.
        /// </summary>
        public string AdminId
        {
            get
            {
                return strAdminId;
            }
            set
            {
                strAdminId = value;
            }
        }

        /// <summary>
        /// Folio Number.
        /// </summary>
        public string FolioNo
        {
            get
            {
                return strFolioNo;
            }
            set
            {
                strFolioNo = value;
            }
        }

        /// <summary>
        /// Transaction Type.
        /// </summary>
        public string TransactionType
        {
            get
            {
                return strTransactionType;
            }
            set
            {
                // Long names and short codes map to the same code, so values read back from the
                // database, already short, pass through unchanged. A value not listed, such as
                // "Switch" or an empty string, matches no case and leaves the previous type in
                // place rather than clearing it.
                switch (value)
                {
                    case "Purchase":
                    case "P":
                        strTransactionType = "P";
                        break;
                    case "Redeem":
                    case "R":
                        strTransactionType = "R";
                        break;
                    case "SwitchIn":
                        strTransactionType = "SI";
                        break;
                    case "SwitchOut":
                        strTransactionType = "SO";
                        break;
                    case "TransferIn":
                        strTransactionType = "TI";
                        break;
                    case "TransferOut":
                        strTransactionType = "TO";
                        break;
                    case "SIP":
                        strTransactionType = "SIP";
                        break;
                    case "SWP":
                        strTransactionType = "SWP";
                        break;
                    case "SO":
                        strTransactionType = "SO";
                        break;
                    case "SI":
                        strTransactionType = "SI";
                        break;
                    case "TI":
                        strTransactionType = "TI";
                        break;
                    case "TO":
                        strTransactionType = "TO";
                        break;
                }
            }
        }

        /// <summary>
        /// SubTransaction Type.
        /// </summary>
        public string SubTransactionType
        {
            get
            {
                return strSubTransactionType;
            }
            set
            {
                // Collapses inputs to two codes: Purchase, Redeem, Switch and Normal become
                // Normal; SIP, SWP, STP and S become S. Any other value, including an empty one,
                // keeps the earlier code.
                if (value == "Purchase" || value == "Redeem" || value == "Switch")
                {
                    strSubTransactionType = "Normal";
                }
                else if (value == "SIP" || value == "SWP" || value == "STP")
                {
                    strSubTransactionType = "S";
                }
                else if (value == "Normal")
                {
                    strSubTransactionType = "Normal";
                }
                else if (value == "S")
                {
                    strSubTransactionType = "S";
                }
            }
        }

        /// <summary>
        /// Amount.
        /// </summary>
        public double Amount
        {
            get
            {
                return dblAmount;
            }
            set
            {
                dblAmount = value;
            }
        }

        /// <summary>
        /// Units.
        /// </summary>
        public double Units
        {
            get
            {
                return dblUnits;
            }
            set
            {
                dblUnits = value;
            }
        }

        /// <summary>
        /// Price.
        /// </summary>
        public double Price
        {
            // Filled from the NAV by LoadHoldingDetails or LoadTransactionRequest, which clamp a
            // negative value to 0.
            get
            {
                return dblPrice;
            }
            set
            {
                dblPrice = value;
            }
        }


        /// <summary>
        /// UnitHoldings.
        /// </summary>
        public double UnitHoldings
        {
            get
            {
                return dblUnitHoldings;
            }
            set
            {
                dblUnitHoldings = value;
            }
        }

        /// <summary>
        /// HoldingsValue.
        /// </summary>
        public double HoldingsValue
        {
            // When computed here it is Price times UnitHoldings rounded to two decimals.
            get
            {
                return dblHoldingsValue;
            }
            set
            {
                dblHoldingsValue = value;
            }
        }

        /// <summary>
        /// ReinvestFlag.
        /// </summary>
        public string ReinvestFlag
        {
            get
            {
                return strReinvestFlag;
            }
            set
            {
                // Unlike the type setters, an unrecognised value clears the flag: for example
                // "Payout" stores an empty string. GROWTH, BONUS and Z all give Z.
                if (value == "REINVESTMENT" || value == "Y")
                {
                    strReinvestFlag = "Y";
                }
                else if (value == "DIVIDEND" || value == "N")
                {
                    strReinvestFlag = "N";
                }
                else if (value == "GROWTH" || value == "BONUS" || value == "Z")
                {
                    strReinvestFlag = "Z";
                }
                else
                {
                    strReinvestFlag = "";
                }
            }
        }

        /// <summary>
        /// Hold Nature.
        /// </summary>
        public string HoldNature
        {
            get
            {
                return strHoldNature;
            }
            set
            {
                // The three long names map to SI, JO and AS; the default branch stores anything
                // else as given, so short codes already in that form, or unknown text, are kept as
                // they are.
                switch (value)
                {
                    case "Single":
                        strHoldNature = "SI";
                        break;
                    case "Joint":
                        strHoldNature = "JO";
                        break;
                    case "Anyone":
                        strHoldNature = "AS";
                        break;
                    default:
                        strHoldNature = value;
                        break;
                }
            }
        }

        /// <summary>
        /// First Applicant Id.
        /// </summary>
        public string FirstApplicantId
        {
            get
            {
                return strFirstApplicantId;
            }
            set
            {
                strFirstApplicantId = value;
            }
        }

        /// <summary>
        /// Second Applicant Id.
        /// </summary>
        public string SecondApplicantId
        {
            get
            {
                return strSecondApplicantId;
            }
            set
            {
                strSecondApplicantId = value;
            }
        }

        /// <summary>
        /// Third Applicant Id.
        /// </summary>
        public string ThirdApplicantId
        {
            get
            {
                return strThirdApplicantId;
            }
            set
            {
                strThirdApplicantId = value;
            }
        }

        /// <summary>
        /// CloseAccount.
        /// </summary>
        public char CloseAccount
        {
            get
            {
                return chCloseAccount;
            }
            set
            {
                chCloseAccount = value;
            }
        }

        /// <summary>
        /// Status of order.
        /// </summary>
        public int OrderStatus
        {
            get
            {
                return intOrderStatus;
            }
            set
            {
                intOrderStatus = value;
            }
        }

        public string Remarks
        {
            get
            {
                return strRemarks;
            }
            set
            {
                strRemarks = value;
            }
        }

        public string ModifiedBy
        {
            get
            {
                return strModifiedBy;
            }
            set
            {
                strModifiedBy = value;
            }
        }


        /// <summary>
        /// BrokerCode.
        /// </summary>
        public string BrokerCode
        {
            get
            {
                return strBrokerCode;
            }
            set
            {
                strBrokerCode = value;
            }
        }

        /// <summary>
        /// AMCUserCode.
        /// </summary>
        public string AMCUserCode
        {
            get
            {
                return strAMCUserCode;
            }
            set
            {
                strAMCUserCode = value;
            }
        }


        public DateTime ModifiedTime
        {
            get
            {
                return nModifiedTime;
            }
            set
            {
                nModifiedTime = value;
            }
        }

        //Variables for Insertion of SIP Data

        /// <summary>
        /// SIP Frequency.
        /// </summary>
        public string Frequency
        {
            get
            {
                return strFrequency;
            }
            set
            {
                strFrequency = value;
            }
        }

        /// <summary>
        /// SIP Option.
        /// </summary>
        public string Option
        {
            get
            {
                return strOption;
            }
            set
            {
                strOption = value;
            }
        }

        /// <summary>
        /// SIP Enrolment Period.
        /// </summary>
        public int EnrolmentPeriod
        {
            get
            {
                return intEnrolmentPeriod;
            }
            set
            {
                intEnrolmentPeriod = value;
            }
        }

        /// <summary>
        /// SIP StartingDate.
        /// </summary>
        public string StartingDate
        {
            get
            {
                return strStartingDate;
            }
            set
            {
                strStartingDate = value;
            }
        }

        /// <summary>
        /// New or Existing User.
        /// </summary>

        public string NewOrExistingUser
        {
            get
            {
                return strNewOrExistingUser;
            }
            set
            {
                strNewOrExistingUser = value;
            }
        }

        /// <summary>
        /// Bank fields are filled by LoadTransactionRequest from UserAMCDetails or by
        /// GetBankDetails. ValidateTransaction calls Trim on each, so a null here throws and is
        /// reported as STR_INVALID_TRANSACTION.
        /// </summary>
        public string BankId
        {
            get
            {
                return strBankId;
            }
            set
            {
                strBankId = value;
            }
        }

        public string BankName
        {
            get
            {
                return strBankName;
            }
            set
            {
                strBankName = value;
            }
        }

        public string BranchName
        {
            get
            {
                return strBranchName;
            }
            set
            {
                strBranchName = value;
            }
        }

        public string BankCity
        {
            get
            {
                return strBankCity;
            }
            set
            {
                strBankCity = value;
            }
        }

        public string AccountNo
        {
            get
            {
                return strAccountNo;
            }
            set
            {
                strAccountNo = value;
            }
        }

        public string AccountType
        {
            get
            {
                return strAccountType;
            }
            set
            {
                strAccountType = value;
            }
        }

        public double ModifiedAmount
        {
            get
            {
                return dblModifiedAmount;
            }
            set
            {
                dblModifiedAmount = value;
            }
        }

        /// <summary>
        /// Copied from the stored TransactionDetails by LoadHoldingDetails when the stored folio
        /// matches the current one.
        /// </summary>
        public double ModifiedUnits
        {
            get
            {
                return dblModifiedUnits;
            }
            set
            {
                dblModifiedUnits = value;
            }
        }

        public string ClientIPAddress
        {
            get
            {
                return strClientIPAddress;
            }
            set
            {
                strClientIPAddress = value;
            }
        }

        public string ServerIPAddress
        {
            get
            {
                return strServerIPAddress;
            }
            set
            {
                strServerIPAddress = value;
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted T-SQL literal built by
        /// string concatenation; for example ab'c becomes ab''c. Null stays null, and concatenating
        /// null into a C# string adds nothing, giving an empty literal.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Fills Price, UnitHoldings and HoldingsValue for the current scheme, client and folio, so
        /// SchemeCode, ClientId, FolioNo and Mode must be set first. Any exception is logged and
        /// swallowed, leaving whichever of the three values were already assigned.
        /// </summary>
        protected void LoadHoldingDetails()
        {
            try
            {

                // In MODIFY mode the stored order's figures are reused only when its folio matches
                // the current one; with a changed folio the stored holdings do not match FolioNo,
                // so they are recomputed from the current NAV and holdings.
                if (strMode == ((int)Utils.TransactionMode.MODIFY).ToString())
                {
                    // Looks the stored order up by this request's own reference, trimmed.
                    TransactionDetails oTD = new TransactionDetails(TransactionSeqNo.Trim());
                    if (oTD.FolioNo == FolioNo)
                    {
                        Price = oTD.Price;
                        UnitHoldings = oTD.UnitHoldings;
                        HoldingsValue = oTD.HoldingsValue;
                        ModifiedUnits = oTD.ModifiedUnits;
                    }
                    else
                    {
                        // A negative NAV is clamped to 0, so HoldingsValue cannot turn negative
                        // through the price.
                        Price = MFCommonFunctions.GetSchemeNAV(SchemeCode);
                        double dblUnitHoldings = 0, dblHoldingValue = 0;
                        if (Price < 0)
                            Price = 0;
                        dblUnitHoldings = MFCommonFunctions.GetUserUnitHoldings(SchemeCode, ClientId, FolioNo);
                        // Worked example: NAV 25.5 and 100.123 units give 2553.1365, stored as
                        // 2553.14. Math.Round without a mode uses banker's rounding at exact
                        // midpoints.
                        dblHoldingValue = Math.Round((Price * dblUnitHoldings), 2);
                        UnitHoldings = dblUnitHoldings;
                        HoldingsValue = dblHoldingValue;
                    }
                }
                else
                {
                    // Requests not in MODIFY mode always price from the current NAV and holdings,
                    // with the same steps as the changed-folio branch above.
                    Price = MFCommonFunctions.GetSchemeNAV(SchemeCode);
                    double dblUnitHoldings = 0, dblHoldingValue = 0;
                    if (Price < 0)
                        Price = 0;
                    dblUnitHoldings = MFCommonFunctions.GetUserUnitHoldings(SchemeCode, ClientId, FolioNo);
                    dblHoldingValue = Math.Round((Price * dblUnitHoldings), 2);
                    UnitHoldings = dblUnitHoldings;
                    HoldingsValue = dblHoldingValue;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ExportTransaction.cs", "LoadHoldingDetails", ex.Message.ToString(), "MF");
            }
        }

        /// <summary>
        /// Rebuilds an order from the database. One stored procedure supplies the scheme, client,
        /// folio, codes and NAV; holdings are then priced and bank, reinvest and holding details
        /// come from UserAMCDetails. Nothing is set when the procedure reports an error or returns
        /// no rows, and any exception is logged and swallowed, possibly after some fields were
        /// already filled. The parameter hides the field of the same name and is not stored.
        /// </summary>
        public void LoadTransactionRequest(string strTransactionSeqNo)
        {
            try
            {
                string stQry;
                string strErr = "";
                int inserr = 0;
                DataFetcher oDF = new DataFetcher(MFCommonFunctions.MFConnString());
                // The trimmed number is escaped and quoted into the EXEC text; Trim throws on
                // null, which the outer catch logs.
                stQry = "Exec stp_GetPlacedTransactionDetails '" + EscapeSql(strTransactionSeqNo.Trim()) + "' ";
                DataTable dtScheme = new DataTable();
                try
                {
                    dtScheme = oDF.ExecuteTable(stQry, out inserr, out strErr);
                }
                finally
                {
                    // The connection is closed whether or not ExecuteTable throws, before the
                    // results are examined.
                    if (oDF != null && oDF.IsConnected)
                        oDF.CloseConnection();
                }
                // A nonzero code from ExecuteTable means failure: the driver's message is logged
                // appended to the procedure name, and no field is changed.
                if (inserr != 0)
                    LogWriter.WriteLog("TransactionRequest.cs", "stp_GetSchemeCode" + strErr, "", "MF");
                else
                {
                    if (dtScheme.Rows.Count > 0)
                    {
                        // Only the first row is read; any further rows are ignored.
                        SchemeCode = dtScheme.Rows[0]["sSchemeCode"].ToString().Trim();
                        AMCCode = dtScheme.Rows[0]["sAMCCode"].ToString().Trim();
                        ClientId = dtScheme.Rows[0]["sUserId"].ToString().Trim();
                        BrokerCode = dtScheme.Rows[0]["sBrokerCode"].ToString().Trim();
                        AMCUserCode = dtScheme.Rows[0]["sAMCUserCode"].ToString().Trim();
                        FolioNo = dtScheme.Rows[0]["sFolioNo"].ToString().Trim();
                        // Assigned through the setters, so stored codes go through the
                        // TransactionType and SubTransactionType mappings, and unknown codes leave
                        // the earlier values.
                        TransactionType = dtScheme.Rows[0]["sTransactionType"].ToString().Trim();
                        SubTransactionType = dtScheme.Rows[0]["sSubTransactionType"].ToString().Trim();
                        FirstApplicantId = dtScheme.Rows[0]["sFirstApplicantId"].ToString().Trim();
                        SecondApplicantId = dtScheme.Rows[0]["sSecondApplicantId"].ToString().Trim();
                        ThirdApplicantId = dtScheme.Rows[0]["sThirdApplicantId"].ToString().Trim();

                        double dblUnitHoldings = 0, dblHoldingValue = 0;
                        // The NAV is read as text and converted; an empty or non-numeric value
                        // throws, and the catch below leaves the fields already set above in
                        // place.
                        Price = Convert.ToDouble(dtScheme.Rows[0]["sNAV"].ToString());
                        if (Price < 0)
                            Price = 0;
                        // Holdings use the folio from the order row, before UserAMCDetails may
                        // replace FolioNo below.
                        dblUnitHoldings = MFCommonFunctions.GetUserUnitHoldings(SchemeCode, ClientId, FolioNo);
                        dblHoldingValue = Math.Round((Price * dblUnitHoldings), 2);
                        UnitHoldings = dblUnitHoldings;
                        HoldingsValue = dblHoldingValue;

                        // UserAMCDetails receives the order's folio and its FolioNo then
                        // overwrites it. Bank fields, the reinvest flag and the holding mode come
                        // from the same object, with ReinvestFlag and HoldNature passing through
                        // their mapping setters.
                        UserAMCDetails oUA = new UserAMCDetails(ClientId, AMCCode, SchemeCode, FolioNo);
                        FolioNo = oUA.FolioNo;
                        AccountNo = oUA.AccountNo;
                        AccountType = oUA.AccountType;
                        BankCity = oUA.BankCity;
                        BankName = oUA.BankName;
                        BranchName = oUA.BranchName;
                        BankId = oUA.BankId;
                        ReinvestFlag = oUA.ReinvestFlag;
                        HoldNature = oUA.HoldingMode;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ExportTransaction.cs", "GetSchemeCode", ex.Message.ToString(), "MF");
            }
        }

        /// <summary>
        /// Checks that the investor's profile has the fields an order needs, listing every missing
        /// one in a single message rather than stopping at the first, then applies the KYC rule.
        /// The profile is loaded for ClientId and the RTA of AMCCode, so both must be set. Any
        /// exception, including Trim on a null profile field, returns STR_INVALID_USER_DETAILS.
        /// </summary>
        public TransactionError ValidateUserDetails()
        {
            try
            {
                UserDetails objUser = new UserDetails(ClientId, MFCommonFunctions.GetRTACode(AMCCode));

                StringBuilder sb = new StringBuilder();

                if (string.IsNullOrEmpty(objUser.SoloAppFullName.Trim()))
                {
                    sb.Append("Name,");
                }

                if (string.IsNullOrEmpty(objUser.Address123.Trim()))
                {
                    sb.Append("Address,");
                }

                if (string.IsNullOrEmpty(objUser.City.Trim()))
                {
                    sb.Append("City,");
                }

                if (string.IsNullOrEmpty(objUser.Pin.Trim()))
                {
                    sb.Append("Pin Code,");
                }

                if (string.IsNullOrEmpty(objUser.Email.Trim()))
                {
                    sb.Append("Email Id,");
                }

                if (string.IsNullOrEmpty(objUser.FirstHolderPANNo.Trim()))
                {
                    sb.Append("PAN No,");
                }

                // A second holder PAN is required only for holding codes JO and AS, the values the
                // HoldNature setter gives for Joint and Anyone.
                if (HoldNature == "JO" || HoldNature == "AS")
                {
                    if (string.IsNullOrEmpty(objUser.SecondHolderPANNo.Trim()))
                    {
                        sb.Append("Joint Holder PAN No,");
                    }
                }
                // A blank DOB skips the minor checks. Otherwise the time between year 1 and the
                // birth date is subtracted from now, which leaves a date whose year is one more
                // than the completed years of age, so one year is taken off. For someone who
                // turned 17 a few months ago the result lands in year 18 and nAge is 17. If it
                // lands in year 1, nAge stays 1.
                if (!string.IsNullOrEmpty(objUser.DOB.Trim()))
                {
                    string DOB = Utils.ConvertToNormalDate(objUser.DOB);
                    DateTime birthdate = Utils.ConvertToDateTime(DOB.ToString());
                    TimeSpan span = birthdate - new DateTime(1, 1, 1);
                    DateTime age = DateTime.Now.Subtract(span);
                    int nAge = 1;
                    if (age.Year != 1)
                        nAge = age.AddYears(-1).Year;

                    // Investors under 18 must also have a guardian name and a guardian PAN on
                    // file.
                    if (nAge < 18)
                    {
                        if (string.IsNullOrEmpty(objUser.GuradianName.Trim()))
                        {
                            sb.Append("Guardian Name,");
                        }
                        if (string.IsNullOrEmpty(objUser.GuradianPANNo.Trim()))
                        {
                            sb.Append("Guradian PAN No,");
                        }
                    }
                }
                // Worked example: with name and city missing, sb holds "Name,City,"; the trailing
                // comma is dropped and the text becomes "Investor Name,City not found.Kindly
                // submit user details."
                string strNotFound = sb.ToString();
                if (strNotFound.Trim() != "")
                {
                    if (strNotFound.EndsWith(","))
                        strNotFound = strNotFound.Remove(strNotFound.Length - 1);
                    strNotFound = strNotFound.Insert(0, "Investor ");
                    strNotFound += " not found.Kindly submit user details.";

                    // Missing profile details are reported with STR_VALID_USER_NAME and this
                    // message; ValidateTransaction treats any code other than
                    // STR_VALID_USER_DETAILS as a stop.
                    oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_USER_NAME;
                    oTransactionError.strErrorMessage = strNotFound;
                    return oTransactionError;
                }

                // KYC applies only to purchases and SIPs strictly above 50000: exactly 50000
                // passes, while 50000.01 with a KYC flag of N or blank fails.
                if (strTransactionType == "P" || strTransactionType == "SIP")
                {
                    if (dblAmount > 50000)
                    {
                        if (objUser.KYCFlag.Trim() == "N" || objUser.KYCFlag.Trim() == "")
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_KYC;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_KYC_TEXT;
                            return oTransactionError;
                        }
                    }
                }

                // Success sets only the code; strErrorMessage keeps whatever an earlier call on
                // this object wrote.
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_USER_DETAILS;

                return oTransactionError;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequest.cs", "ValidateUserDetails", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_USER_DETAILS;
                oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_USER_DETAILS_TEXT;
                return oTransactionError;
            }
        }

        /// <summary>
        /// Checks that the client's mutual-fund product balance covers the order, reading it
        /// through the ODIN connection when bOdinUser is true and through the PG connection
        /// otherwise. The group id comes from the first user-details row; an empty table throws and
        /// returns STR_INVALID_TRANSACTION. It only reads balances and moves no funds.
        /// </summary>
        public TransactionError ValidateFund(bool bOdinUser)
        {
            try
            {
                double dblFundBalance = 0.00, dblFundBalToPlace = 0.00, dblbalFund = 0.00;

                RMSComp.clsFundAllocation objFund = new RMSComp.clsFundAllocation();
                DataTable oGDt = new DataTable();

                oGDt = objFund.UserDetails(MFCommonFunctions.WAConnString(), ClientId);
                string strGID = "";
                strGID = oGDt.Rows[0]["sGroupId"].ToString();

                if (bOdinUser)
                {
                    dblFundBalance = objFund.ProductBalance(MFCommonFunctions.ODINConnString(), ClientId, (int)ProductConstants.MUTUALFUND, strGID);
                }
                else
                {
                    dblFundBalance = objFund.ProductBalance(MFCommonFunctions.PGConnString(), ClientId, (int)ProductConstants.MUTUALFUND, strGID);
                }

                // The raw balance goes through ConvertToRupee before it is compared with Amount.
                dblFundBalance = Utils.ConvertToRupee(dblFundBalance);

                if (Mode == ((int)Utils.TransactionMode.MODIFY).ToString())//Modify transaction
                {
                    // For a modification only the increase needs funds: Amount 15000 against
                    // ModifiedAmount 10000 needs 5000, so a balance of 4000 fails and one of 6000
                    // passes. A reduction or no change skips the check.
                    dblFundBalToPlace = Amount - ModifiedAmount;

                    if (dblFundBalToPlace > 0)
                    {
                        dblbalFund = dblFundBalance - dblFundBalToPlace;

                        if (dblbalFund < 0)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_FUND_FUND0002;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_FUND_FUND0002_TEXT;
                            return oTransactionError;
                        }
                    }
                }
                else
                {
                    // A new order needs the full amount: a balance of 10000 with Amount 10000
                    // leaves 0, which passes; only a negative remainder fails.
                    dblFundBalToPlace = Convert.ToDouble(Amount);
                    dblbalFund = dblFundBalance - dblFundBalToPlace;

                    if (dblbalFund < 0)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_FUND_FUND0002;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_FUND_FUND0002_TEXT;
                        return oTransactionError;
                    }
                }
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;

                return oTransactionError;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequest", "ValidateFund", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

        /// <summary>
        /// Blocks further action on an order whose stored status is money transferred, NAV
        /// allocated, redeemed or failed, returning STR_FAILED_OPERATION. Any other status,
        /// including whatever GetTransactionOrderStatus returns for an unknown reference, counts as
        /// valid. Every path sets strErrorCode.
        /// </summary>
        public TransactionError ValidateTransactionStatus()
        {
            try
            {
                //Check whether order exists with specified transaction ref. no.
                int nStatus = MFCommonFunctions.GetTransactionOrderStatus(TransactionSeqNo);
                switch (nStatus)
                {
                    case (int)TransactionStatus.LocalStatus.TRANSACTION_MONEY_TRANSFERED:
                    case (int)TransactionStatus.LocalStatus.TRANSACTION_NAV_ALLOCATED:
                    case (int)TransactionStatus.LocalStatus.TRANSACTION_REDEEMED:
                    case (int)TransactionStatus.LocalStatus.TRANSACTION_FAILED:
                        oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                        // The message is "Transaction already " followed by getOrderStatusText for
                        // that status.
                        oTransactionError.strErrorMessage = "Transaction already " + Utils.getOrderStatusText(nStatus);
                        return oTransactionError;
                    default:
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                            return oTransactionError;

                        }
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequest", "ValidateFund", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure: stored status (MODIFY
        /// only), investor profile and KYC, broker code, then bank fields. The called validators
        /// write into oTransactionError, so their return values are not kept and the shared
        /// object's code is inspected instead.
        /// </summary>
        public TransactionError ValidateTransaction()
        {

            try
            {
                if (Mode == ((int)Utils.TransactionMode.MODIFY).ToString())
                {
                    ValidateTransactionStatus();
                    // strErrorCode is always set by ValidateTransactionStatus, so Equals here has
                    // a value to compare.
                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        return oTransactionError;
                    }
                }

                //validating user details
                ValidateUserDetails();

                if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_USER_DETAILS))
                {
                    //return error code
                    return oTransactionError;
                }

                //validating brokercode

                if (string.IsNullOrEmpty(BrokerCode.Trim()))
                {
                    // BrokerCode is trimmed before the test, so a value made only of spaces fails
                    // like an empty one.
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_BROKERCODE;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_BROKERCODE_TEXT;
                    return oTransactionError;
                }

                // Bank fields are gathered like the profile fields in ValidateUserDetails: every
                // missing name is listed, for example "Investor Account No,Branch City not
                // found.Kindly submit bank details." BankCity is reported as Branch City.
                StringBuilder sb = new StringBuilder();

                if (string.IsNullOrEmpty(AccountNo.Trim()))
                {
                    sb.Append("Account No,");
                }

                if (string.IsNullOrEmpty(AccountType.Trim()))
                {
                    sb.Append("Account Type,");
                }

                if (string.IsNullOrEmpty(BankName.Trim()))
                {
                    sb.Append("Bank Name,");
                }

                if (string.IsNullOrEmpty(BranchName.Trim()))
                {
                    sb.Append("Branch Name,");
                }

                if (string.IsNullOrEmpty(BankCity.Trim()))
                {
                    sb.Append("Branch City,");
                }

                string strNotFound = sb.ToString();
                if (strNotFound.Trim() != "")
                {
                    if (strNotFound.EndsWith(","))
                        strNotFound = strNotFound.Remove(strNotFound.Length - 1);
                    strNotFound = strNotFound.Insert(0, "Investor ");
                    strNotFound += " not found.Kindly submit bank details.";

                    // Missing bank data is reported with STR_VALID_USER_ACCOUNTNO as its code.
                    oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_USER_ACCOUNTNO;
                    oTransactionError.strErrorMessage = strNotFound;
                    return oTransactionError;
                }

                // Reaching here means every check passed; the code moves from
                // STR_VALID_USER_DETAILS to STR_VALID_TRANSACTION.
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                return oTransactionError;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequest.cs", "ValidateTransaction", ex.Message, "MF");
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_TRANSACTION_TEXT;
                return oTransactionError;
            }
        }


        /// <summary>
        /// Replaces this request's bank fields with the row for FirstApplicantId, the given account
        /// and the given bank id under the mutual-fund product. Returns true only when a row was
        /// found and copied; a procedure error or an empty result returns false and changes
        /// nothing. Values are stored untrimmed, unlike in LoadTransactionRequest.
        /// </summary>
        public bool GetBankDetails(string strAccountNo, string strBankId)
        {
            try
            {
                string stQry;
                string strErr = "";
                int inserr = 0;
                DataFetcher oDF = new DataFetcher(MFCommonFunctions.WAConnString());
                // Mixes quoted, escaped text arguments with the product constant written as an
                // unquoted integer.
                stQry = "Exec stp_GetUserBankDetailsProductWise '" + EscapeSql(FirstApplicantId.Trim()) + "'," + ((int)ProductConstants.MUTUALFUND) + ",'"
                    + EscapeSql(strAccountNo.Trim()) + "','" + EscapeSql(strBankId.Trim()) + "'";

                DataTable dtScheme = new DataTable();
                try
                {
                    dtScheme = oDF.ExecuteTable(stQry, out inserr, out strErr);
                }
                finally
                {
                    if (oDF != null && oDF.IsConnected)
                        oDF.CloseConnection();
                }
                if (inserr != 0)
                {
                    LogWriter.WriteLog("TransactionRequest.cs", "GetBankDetails" + strErr, "", "MF");
                    return false;
                }
                else
                {
                    if (dtScheme.Rows.Count > 0)
                    {
                        AccountNo = dtScheme.Rows[0]["sAccountNo"].ToString();
                        AccountType = dtScheme.Rows[0]["sAccountType"].ToString();
                        BankName = dtScheme.Rows[0]["sBankName"].ToString();
                        BranchName = dtScheme.Rows[0]["sBranchName"].ToString();
                        BankCity = dtScheme.Rows[0]["sBranchCity"].ToString();
                        BankId = dtScheme.Rows[0]["sBankId"].ToString();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequest.cs", "GetBankDetails", ex.Message, "MF");
                return false;
            }
        }

        /// <summary>
        /// Same as the overload above, but looks the bank row up for strUserId instead of
        /// FirstApplicantId, through a different stored procedure, and upper-cases the bank id
        /// before sending it.
        /// </summary>
        public bool GetBankDetails(string strAccountNo, string strBankId, string strUserId)
        {
            try
            {
                string stQry;
                string strErr = "";
                int inserr = 0;
                DataFetcher oDF = new DataFetcher(MFCommonFunctions.WAConnString());
                stQry = "Exec stp_GetBankDetailsUserProductWise '" + EscapeSql(strUserId.Trim()) + "'," + ((int)ProductConstants.MUTUALFUND) + ",'"
                    + EscapeSql(strAccountNo.Trim()) + "','" + EscapeSql(strBankId.ToUpper().Trim()) + "'";

                DataTable dtScheme = new DataTable();
                try
                {
                    dtScheme = oDF.ExecuteTable(stQry, out inserr, out strErr);
                }
                finally
                {
                    if (oDF != null && oDF.IsConnected)
                        oDF.CloseConnection();
                }
                if (inserr != 0)
                {
                    LogWriter.WriteLog("TransactionRequest.cs", "GetBankDetails" + strErr, "", "MF");
                    return false;
                }
                else
                {
                    if (dtScheme.Rows.Count > 0)
                    {
                        AccountNo = dtScheme.Rows[0]["sAccountNo"].ToString();
                        AccountType = dtScheme.Rows[0]["sAccountType"].ToString();
                        BankName = dtScheme.Rows[0]["sBankName"].ToString();
                        BranchName = dtScheme.Rows[0]["sBranchName"].ToString();
                        BankCity = dtScheme.Rows[0]["sBranchCity"].ToString();
                        BankId = dtScheme.Rows[0]["sBankId"].ToString();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequest.cs", "GetBankDetails", ex.Message, "MF");
                return false;
            }
        }

        /// <summary>
        /// Reverses the fund movements of a deleted order by re-crediting each debited product,
        /// inside one transaction on the MF database and, for ODIN users, a second one on the ODIN
        /// database. Returns true only when the work is committed, and false when it is rolled back
        /// or the connections fail to open.
        /// </summary>
        public bool PGDeleteTransactions(string strTxnNo, string strClientId, string strAdminId, bool bXPlazaEnabled, bool bOdinUser)
        {

            try
            {
                string strSP = "";
                // mfConnectionString here is the PG connection; it is used for the MF-side
                // transaction and for generating the reference number below.
                string mfConnectionString = MFCommonFunctions.PGConnString();
                string strODINPGConnectionString = MFCommonFunctions.ODINConnString();
                string strWAConnectionString = MFCommonFunctions.WAConnString();
                string[] tempArray = null;

                //Create an SQL Connection and transaction object.
                SqlConnection connection = new System.Data.SqlClient.SqlConnection();
                SqlCommand MycommandMF = new SqlCommand();
                // SharedConnStrModifier returns a pair: when the first element is not empty, the
                // connection opens with the second element and then switches to the database named
                // by the first; otherwise the original string is used as it is.
                tempArray = DataFetcher.SharedConnStrModifier(mfConnectionString);
                if (tempArray[0] != "")
                {
                    connection.ConnectionString = tempArray[1];
                    connection.Open();
                    //changeing Database
                    connection.ChangeDatabase(tempArray[0]);
                }
                else
                {

                    connection.ConnectionString = mfConnectionString;
                    connection.Open();
                }
                // The MF transaction is opened for every caller; it is committed or rolled back
                // together with the ODIN one below.
                SqlTransaction sTrans = connection.BeginTransaction();
                MycommandMF.Connection = connection;
                MycommandMF.Transaction = sTrans;


                bool bNonMFTransactions = false;
                SqlConnection connectionODIN = new System.Data.SqlClient.SqlConnection();
                SqlTransaction sTransODIN = null;
                SqlCommand MycommandODIN = new SqlCommand();

                // ODIN users get a second connection and transaction; bNonMFTransactions records
                // that both must be committed, rolled back and disposed together.
                if (bOdinUser)
                {
                    bNonMFTransactions = true;

                    tempArray = DataFetcher.SharedConnStrModifier(MFCommonFunctions.ODINConnString());
                    if (tempArray[0] != "")
                    {
                        connectionODIN.ConnectionString = tempArray[1];
                        connectionODIN.Open();
                        //changeing Database
                        connectionODIN.ChangeDatabase(tempArray[0]);
                    }
                    else
                    {
                        connectionODIN.ConnectionString = MFCommonFunctions.ODINConnString();
                        connectionODIN.Open();
                    }
                    sTransODIN = connectionODIN.BeginTransaction();
                    MycommandODIN.Connection = connectionODIN;
                    MycommandODIN.Transaction = sTransODIN;
                }
                try
                {
                    RMSComp.clsFundAllocation objFund = new RMSComp.clsFundAllocation();
                    DataTable dtDetails = new DataTable();
                    dtDetails = objFund.UserDetails(strWAConnectionString, strClientId);
                    DataTable oDs = new DataTable();

                    // Order details are fetched for this client, order and group; for ODIN users
                    // the query runs inside the ODIN transaction, otherwise inside the MF one.
                    strSP = "Exec stp_GetOrderTxnDetails '" + EscapeSql(strClientId) + "','" + EscapeSql(strTxnNo) + "','" + EscapeSql(dtDetails.Rows[0]["sGroupId"].ToString()) + "'";

                    SqlDataAdapter oda;
                    if (bNonMFTransactions)
                    {
                        MycommandODIN.CommandType = CommandType.Text;
                        MycommandODIN.CommandText = strSP;
                        oda = new SqlDataAdapter(MycommandODIN);
                        oda.Fill(oDs);
                    }
                    else
                    {
                        MycommandMF.CommandType = CommandType.Text;
                        MycommandMF.CommandText = strSP;
                        oda = new SqlDataAdapter(MycommandMF);
                        oda.Fill(oDs);
                    }
                    // One new reference number is generated per delete and shared by every
                    // re-credit below.
                    string strPGRefNo = objFund.UniqueRefrenceNo(mfConnectionString);

                    if (oDs.Rows.Count > 0)
                    {

                        for (int i = 0; i < oDs.Rows.Count; i++)
                        {
                            // Rows whose client or order number differ from the arguments are
                            // skipped.
                            if (oDs.Rows[i]["sClientId"].ToString() == strClientId && oDs.Rows[i]["sTxnRefNo"].ToString() == strTxnNo)
                            {
                                string strAmount = "";
                                string strProductCode = "";
                                double dblAmount = 0;
                                strAmount = oDs.Rows[i]["nAmount"].ToString();

                                // A blank amount stays 0 and, after negation, is not re-credited.
                                if (!string.IsNullOrEmpty(strAmount))
                                {
                                    dblAmount = Convert.ToDouble(strAmount);
                                }

                                // Negating turns each stored debit into a positive credit: nAmount
                                // -5000 becomes 5000 and is re-credited, while +3000 becomes -3000
                                // and is skipped.
                                dblAmount = (-1) * dblAmount;
                                strProductCode = oDs.Rows[i]["nProductCode"].ToString();
                                if (dblAmount > 0)
                                {
                                    // TRADE credits go through FundAllocation with purpose FA; it
                                    // is handed connection strings, not the open SQL transactions.
                                    if (strProductCode == ((int)ProductConstants.TRADE).ToString())
                                    {

                                        dblAmount = Utils.ConvertToRupee(dblAmount);
                                        string strResponseFundAllocation = objFund.FundAllocation(strPGRefNo, dtDetails.Rows[0]["sManagerIP"].ToString(),
                            strODINPGConnectionString, mfConnectionString, strWAConnectionString, strClientId, dtDetails.Rows[0]["sGroupId"].ToString(),
                            ((int)ProductConstants.TRADE).ToString(), ((int)ProductConstants.TRADE).ToString(), dblAmount, "FA", bOdinUser, bXPlazaEnabled);

                                        // A refused allocation rolls back both transactions and
                                        // ends the reversal as failed.
                                        if (strResponseFundAllocation == "N")
                                        {
                                            sTrans.Rollback();
                                            if (bNonMFTransactions)
                                            {
                                                sTransODIN.Rollback();
                                            }
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        double temp = dblAmount;
                                        // Other products are re-credited by inserting an
                                        // allocation request row; the double is written into the
                                        // SQL text with its default ToString and sent quoted.
                                        strSP = "Exec stp_PGInsertFundAllocationRequest '" + EscapeSql(strProductCode) + "','" + EscapeSql(strClientId.Trim()) + "','" + temp
                                            + "','" + EscapeSql(strPGRefNo) + "','MF','" + EscapeSql(strAdminId.Trim()) + "','" + EscapeSql(dtDetails.Rows[0]["sGroupId"].ToString()) + "'";

                                        // ODIN users get the row on both databases, other users
                                        // only on the MF database.
                                        if (bNonMFTransactions)
                                        {
                                            MycommandODIN.CommandType = CommandType.Text;
                                            MycommandODIN.CommandText = strSP;
                                            MycommandODIN.ExecuteNonQuery();
                                        }
                                        MycommandMF.CommandType = CommandType.Text;
                                        MycommandMF.CommandText = strSP;
                                        MycommandMF.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                    }
                    // Commits MF first, then ODIN; reaching here means every row was handled
                    // without a refused allocation or an exception.
                    sTrans.Commit();
                    if (bNonMFTransactions)
                    {
                        sTransODIN.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading or writing rows rolls back both transactions and
                    // returns false.
                    LogWriter.WriteLog("TransactionRequest.cs", "DeleteOrder:stp failed due to : ", ex.ToString());
                    sTrans.Rollback();
                    if (bNonMFTransactions)
                    {
                        sTransODIN.Rollback();
                    }
                    return false;

                }
                finally
                {
                    // Runs on every exit from the inner try, including the early return after a
                    // refused allocation, so commands and transactions are disposed and
                    // connections closed after the commit or rollback.
                    MycommandMF.Dispose();
                    sTrans.Dispose();
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
                    MycommandMF.Dispose();

                    if (bNonMFTransactions)
                    {
                        MycommandODIN.Dispose();
                        sTransODIN.Dispose();
                        if (connectionODIN.State != ConnectionState.Closed)
                            connectionODIN.Close();
                        connectionODIN.Dispose();
                    }

                }

                // True only after the commits above.
                return true;
            }
            catch (Exception ex)
            {
                // This outer catch covers failures in opening the connections or beginning a
                // transaction, before any order rows are read.
                LogWriter.WriteLog("TransactionRequest.cs", "PGDeleteTransactions", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Charges dblAmount for a mutual-fund order under reference stPGRefNo, drawing first on
        /// the client's mutual-fund balance and, when that is short, taking the shortfall from
        /// other products in the client's priority order. Negative amounts passed to FundAllocation
        /// are debits, as in the direct-debit branch. Each FundAllocation call stands alone: no
        /// step here reverses an earlier allocation when a later one fails.
        /// </summary>
        public TransactionError PGRMSFundTransfer(string stPGRefNo, double dblAmount, string strClientId, string strAdminId, bool bXPlazaEnabled, bool bOdinUser)
        {
            try
            {
                string strMF_PGConnectionString = MFCommonFunctions.PGConnString();
                string strAdamToPGConnectionString = MFCommonFunctions.ODINConnString();
                string strWebappConnectionString = MFCommonFunctions.WAConnString();
                int nProductCode;

                RMSComp.clsFundAllocation objFund = new RMSComp.clsFundAllocation();

                string strResponseFundAllocation = string.Empty;
                string strDebitPGRefNo = string.Empty;
                double dblFundBalance = 0;

                DataTable oDs = new DataTable();
                oDs = objFund.UserDetails(strWebappConnectionString, strClientId);
                string strGID = "";
                // The group id comes from the first user-details row; an empty table throws and
                // ends in the catch below.
                strGID = oDs.Rows[0]["sGroupId"].ToString();

                if (bOdinUser)
                {
                    dblFundBalance = objFund.ProductBalance(strAdamToPGConnectionString, strClientId, (int)ProductConstants.MUTUALFUND, strGID);
                }
                else
                {
                    dblFundBalance = objFund.ProductBalance(strMF_PGConnectionString, strClientId, (int)ProductConstants.MUTUALFUND, strGID);
                }

                // Balances are divided by 100 before being compared with dblAmount.
                dblFundBalance = dblFundBalance / 100;
                // The balance left after the order; a negative value is the shortfall, e.g.
                // balance 3000 and order 5000 give -2000.
                double dblProdBalance = dblFundBalance - dblAmount;

                double dblNewProductBalance = 0;

                double dblNewProductBalance1 = 0;

                // This local strMode hides the Mode field; it is the Y/N flag PGPrioritySettings
                // takes, Y for ODIN users.
                string strMode = "Y";
                if (!bOdinUser)
                    strMode = "N";

                DataTable priorityPrdCodes = new DataTable();
                // Products to draw from, tried in row order; the mutual-fund product itself is
                // skipped when it appears in the list.
                priorityPrdCodes = objFund.PGPrioritySettings(strMF_PGConnectionString, strClientId, strMode, strGID);
                if (dblProdBalance < 0)
                {
                    if (priorityPrdCodes.Rows.Count > 0)
                    {
                        for (int rowCtr = 0; rowCtr < priorityPrdCodes.Rows.Count; rowCtr++)
                        {
                            if (((int)ProductConstants.MUTUALFUND).ToString() != priorityPrdCodes.Rows[rowCtr]["nProductCode"].ToString())
                            {
                                nProductCode = Convert.ToInt32(priorityPrdCodes.Rows[rowCtr]["nProductCode"]);
                                dblNewProductBalance = 0;

                                if (bOdinUser)
                                {
                                    dblNewProductBalance = objFund.ProductBalance(strAdamToPGConnectionString, strClientId, nProductCode, strGID);
                                }
                                else
                                {
                                    dblNewProductBalance = objFund.ProductBalance(strMF_PGConnectionString, strClientId, nProductCode, strGID);
                                }
                                dblNewProductBalance = dblNewProductBalance / 100;
                                // Adds the negative shortfall to this product's balance: 10000 +
                                // (-2000) = 8000 covers it, 1500 + (-2000) = -500 does not.
                                double dblRemainingBalance = dblNewProductBalance + dblProdBalance;
                                if (dblRemainingBalance >= 0)
                                {
                                    // This product covers the shortfall alone: it is charged
                                    // dblProdBalance, the negative shortfall, and the mutual-fund
                                    // product is then charged its whole balance. With mutual fund
                                    // 3000, order 5000 and trade 10000, FundAllocation gets -2000
                                    // on trade and -3000 on the mutual fund, 5000 in total.
                                    strDebitPGRefNo = stPGRefNo;

                                    //Credit Productwise (Old product)
                                    strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                                strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                                nProductCode.ToString(), nProductCode.ToString(), dblProdBalance, "MF", bOdinUser, bXPlazaEnabled);

                                    // The product charge must answer exactly Y; any other response
                                    // fails the order.
                                    if (strResponseFundAllocation == "Y")
                                    {
                                        // For TRADE the charge must also be confirmed by
                                        // CheckResponse on the ODIN connection before the
                                        // mutual-fund balance is charged; other products go
                                        // straight to that charge.
                                        if (nProductCode == (int)ProductConstants.TRADE)
                                        {
                                            //Check status Y it to be recorded.
                                            if (objFund.CheckResponse(strDebitPGRefNo, strAdamToPGConnectionString) == "Y")
                                            {
                                                strDebitPGRefNo = stPGRefNo;
                                                // Negating the mutual-fund balance gives the amount
                                                // to take from it: a balance of 3000 is passed as
                                                // -3000.
                                                dblFundBalance = -1 * dblFundBalance;
                                                strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                                        strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                                        ((int)ProductConstants.MUTUALFUND).ToString(),
                                                                        ((int)ProductConstants.MUTUALFUND).ToString(), dblFundBalance, "MF", bOdinUser, bXPlazaEnabled);

                                                // The mutual-fund charge fails only on N, whereas
                                                // the product charge above needed Y exactly.
                                                if (strResponseFundAllocation == "N")
                                                {
                                                    oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                                    oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                                    return oTransactionError;
                                                }

                                            }
                                            else
                                            {
                                                oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                                oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                                return oTransactionError;
                                            }
                                        }
                                        else
                                        {
                                            strDebitPGRefNo = stPGRefNo;
                                            dblFundBalance = -1 * dblFundBalance;
                                            strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                                        strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                                        ((int)ProductConstants.MUTUALFUND).ToString(),
                                                                        ((int)ProductConstants.MUTUALFUND).ToString(), dblFundBalance, "MF", bOdinUser, bXPlazaEnabled);

                                            if (strResponseFundAllocation == "N")
                                            {
                                                oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                                oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                                return oTransactionError;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                        oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                        return oTransactionError;
                                    }
                                    // Stops at the first product that covers the shortfall.
                                    break;
                                }
                                else
                                {
                                    // Only ODIN users may combine two products; for other users a
                                    // product that cannot cover the shortfall alone ends with
                                    // STR_INSUFFICIENT_FUND at once, without trying later rows.
                                    if (bOdinUser)
                                    {
                                        // The row after the current one is the partner product; if
                                        // it is the mutual-fund row, rowCtr is advanced past it so
                                        // the following row is used instead.
                                        if (((int)ProductConstants.MUTUALFUND).ToString() == priorityPrdCodes.Rows[rowCtr + 1]["nProductCode"].ToString())
                                        {
                                            rowCtr++;
                                        }

                                        // Adds the partner product's balance to what remained
                                        // uncovered: a trade balance of 1500 leaves -2500 of a
                                        // 4000 shortfall, and a partner holding 3000 brings it to
                                        // 500, so the pair covers the order.
                                        dblNewProductBalance1 = objFund.ProductBalance(strAdamToPGConnectionString, strClientId, Convert.ToInt32(priorityPrdCodes.Rows[rowCtr + 1]["nProductCode"]), strGID);
                                        dblNewProductBalance1 = dblNewProductBalance1 / 100;
                                        dblNewProductBalance1 = dblNewProductBalance1 + dblRemainingBalance;
                                        if (dblNewProductBalance1 >= 0)
                                        {
                                            // dblNewProductBalance becomes the negative of the
                                            // first product's whole balance, while
                                            // dblRemainingBalance is the negative part the partner
                                            // must supply.
                                            dblNewProductBalance = (-1) * dblNewProductBalance;

                                            strDebitPGRefNo = stPGRefNo;

                                            strResponseFundAllocation = "";
                                            // Which code gets which amount depends on the first
                                            // product. For TRADE, TRADE is charged its full
                                            // balance here and SAVINGSACCOUNT the remainder later;
                                            // for SAVINGSACCOUNT, the TRADE code is charged the
                                            // remainder here and SAVINGSACCOUNT its full balance
                                            // later. Any other first product leaves the response
                                            // empty, which the check below treats as failure.
                                            if (nProductCode == (int)ProductConstants.TRADE)
                                            {
                                                strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                    strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                    ((int)ProductConstants.TRADE).ToString(), ((int)ProductConstants.TRADE).ToString(), dblNewProductBalance, "MF", bOdinUser, bXPlazaEnabled);
                                               
                                            }
                                            else if (nProductCode == (int)ProductConstants.SAVINGSACCOUNT)
                                            {
                                                strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                     strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                     ((int)ProductConstants.TRADE).ToString(), ((int)ProductConstants.TRADE).ToString(), dblRemainingBalance, "MF", bOdinUser, bXPlazaEnabled);
                                              
                                            }

                                            if (strResponseFundAllocation == "Y")
                                            {
                                                // Both this first charge's response and
                                                // CheckResponse must be Y before the mutual fund is
                                                // charged.
                                                if (objFund.CheckResponse(strDebitPGRefNo, strAdamToPGConnectionString) == "Y")
                                                {
                                                    //Credit Productwise (New product)
                                                    strDebitPGRefNo = stPGRefNo;
                                                    // Example: mutual fund 1000, order 5000, trade 1500
                                                    // and partner 3000 lead to -1500 on TRADE, -1000
                                                    // here on the mutual fund and -2500 on
                                                    // SAVINGSACCOUNT below, 5000 in total.
                                                    dblFundBalance = -1 * dblFundBalance;

                                                    strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                        strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                        ((int)ProductConstants.MUTUALFUND).ToString(),
                                                        ((int)ProductConstants.MUTUALFUND).ToString(), dblFundBalance, "MF", bOdinUser, bXPlazaEnabled);

                                                    if (strResponseFundAllocation == "N")
                                                    {
                                                        oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                                        oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                                        return oTransactionError;
                                                    }

                                                    //Credit Productwise (Old product)
                                                    strDebitPGRefNo = stPGRefNo;
                                                    strResponseFundAllocation = "";
                                                    if (nProductCode == (int)ProductConstants.SAVINGSACCOUNT)
                                                    {
                                                        strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                            strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                            ((int)ProductConstants.SAVINGSACCOUNT).ToString(),
                                                            ((int)ProductConstants.SAVINGSACCOUNT).ToString(), dblNewProductBalance, "MF", bOdinUser, bXPlazaEnabled);
                                                       
                                                    }
                                                    else if(nProductCode == (int)ProductConstants.TRADE)
                                                    {
                                                        strResponseFundAllocation = objFund.FundAllocation(strDebitPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                                             strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                             ((int)ProductConstants.SAVINGSACCOUNT).ToString(),
                                                             ((int)ProductConstants.SAVINGSACCOUNT).ToString(), dblRemainingBalance, "MF", bOdinUser, bXPlazaEnabled);
                                                    }

                                                    if (strResponseFundAllocation == "N")
                                                    {
                                                        oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                                        oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                                        return oTransactionError;
                                                    }
                                                }
                                                else
                                                {
                                                    oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                                    oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                                    return oTransactionError;
                                                }
                                            }
                                            else
                                            {
                                                oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                                                oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                                                return oTransactionError;
                                            }
                                            // Ends the loop after a successful two-product draw.
                                            break;

                                        }
                                        else
                                        {
                                            // Even the two products together fall short, so the
                                            // order is refused before any allocation is made.
                                            oTransactionError.strErrorCode = MFErrorCodes.STR_INSUFFICIENT_FUND;
                                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INSUFFICIENT_FUND_TEXT;
                                            return oTransactionError;
                                        }
                                    }
                                    else
                                    {
                                        oTransactionError.strErrorCode = MFErrorCodes.STR_INSUFFICIENT_FUND;
                                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INSUFFICIENT_FUND_TEXT;
                                        return oTransactionError;
                                    }
                                }
                            }
                        }
                    }
                    // No product of the priority list covered the shortfall (none listed, or only
                    // the mutual fund itself), so nothing was debited.
                    if (strResponseFundAllocation == string.Empty)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INSUFFICIENT_FUND;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INSUFFICIENT_FUND_TEXT;
                        return oTransactionError;
                    }
                }
                else
                {
                    //direct debit
                    dblAmount = (-1) * dblAmount;

                    // The balance covers the order (remainder 0 or more), so only the mutual-fund
                    // product is charged the negated amount, e.g. -5000 for a 5000 order.
                    strResponseFundAllocation = objFund.FundAllocation(stPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                              strMF_PGConnectionString, strWebappConnectionString, strClientId, strGID,
                                                 ((int)ProductConstants.MUTUALFUND).ToString(), ((int)ProductConstants.MUTUALFUND).ToString(), dblAmount, "MF", bOdinUser, bXPlazaEnabled);

                    if (strResponseFundAllocation == "N")
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                        return oTransactionError;
                    }
                }
                // Reached after either the shortfall path or the direct debit succeeds.
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                return oTransactionError;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing user-details row, returns
                // STR_INVALID_TRANSACTION without setting a message.
                LogWriter.WriteLog("TransactionRequest.cs", "PGRMSFundTransfer", ex.Message);
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

        /// <summary>
        /// Charges dblAmount to the mutual-fund product in a single FundAllocation call, with no
        /// balance check and no fallback to other products, unlike PGRMSFundTransfer. Only a
        /// response of N counts as failure; any other response returns STR_VALID_TRANSACTION.
        /// </summary>
        public TransactionError PGFundTransfer(string stPGRefNo, double dblAmount, string strClientId, string strAdminId, bool bXPlazaEnabled, bool bOdinUser)
        {
            try
            {
                string strMF_PGConnectionString = MFCommonFunctions.PGConnString();
                string strAdamToPGConnectionString = MFCommonFunctions.ODINConnString();
                string strWebappConnectionString = MFCommonFunctions.WAConnString();

                RMSComp.clsFundAllocation objFund = new RMSComp.clsFundAllocation();

                string strResponseFundAllocation = string.Empty;

                DataTable oDs = new DataTable();
                // Manager IP and group id are read from the first user-details row; an empty table
                // throws and returns STR_INVALID_TRANSACTION.
                oDs = objFund.UserDetails(strWebappConnectionString, strClientId);


                // Negated so the allocation is a debit: 2500 is passed as -2500.
                dblAmount = -1 * dblAmount;

                strResponseFundAllocation = objFund.FundAllocation(stPGRefNo, oDs.Rows[0]["sManagerIP"].ToString(), strAdamToPGConnectionString,
                                        strMF_PGConnectionString, strWebappConnectionString, strClientId, oDs.Rows[0]["sGroupId"].ToString(),
                                           ((int)ProductConstants.MUTUALFUND).ToString(), ((int)ProductConstants.MUTUALFUND).ToString(), dblAmount, "MF", bOdinUser, bXPlazaEnabled);

                if (strResponseFundAllocation == "N")
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_FAILED_OPERATION;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_FAILED_OPERATION_TEXT;
                    return oTransactionError;
                }
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;

                return oTransactionError;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequest.cs", "PGFundTransfer", ex.Message);
                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return oTransactionError;
            }
        }

    }
}
