/*
 * Holds one imported unit-holding record and writes it to the database, with most values, numbers
 * and dates included, kept as text. ProcessData rewrites fields in place: KARVY dates are
 * reordered from month-first to day-first, empty numeric fields become "0", and the transaction
 * type is mapped through Utils.getTransactionType. InsertTransactionDetails then runs three stored
 * procedures on one connection inside a single SQL transaction. They update unit holdings, update
 * folio and bank details, and add a transaction row, and the work is committed only if all three
 * succeed. The inserts read the fields directly, so they see normalized values only when
 * ProcessData has run first.
 */
#region using

using System;
using System.Data;
using System.Data.SqlClient;
using MFComp.Component;
using GenericDBManipulation;

#endregion

namespace MFComp
{
    /// <summary>
    /// An instance is filled through its properties and then describes one record. Each insert call
    /// opens, uses and disposes its own connection, so no database state is kept between calls.
    /// </summary>
    internal class ImportHoldings
    {
       
        #region ---Declarations---

        private int intRemainingDues;
        private string strAMCCode = string.Empty;
        private string strFolioNo = string.Empty;
        private string strProductCode = string.Empty;
        private string strSchemeCode = string.Empty;
        private string strProductName = string.Empty;
        private string strInvestorName = string.Empty;
        private string strTransactionType = string.Empty;
        private string strTransactionNo = string.Empty;
        private string strTransactionMode = string.Empty;
        private string strTransactionStatus = string.Empty;
        private string strUserCode = string.Empty;
        private string strUserTransactionNo = string.Empty;
        private string strSwitchInUserTransactionNo = string.Empty;
        private string strBaseTransactionNo = string.Empty;
        /// <summary>
        /// Value, posted and report dates are text. For KARVY input, ProcessData reorders them with
        /// ConvertToNDate, and a value that cannot be split there becomes an empty string.
        /// </summary>
        private string dtValueDate = string.Empty;
        private string dtPostedDate = string.Empty;
        /// <summary>
        /// Price, amount and units are text despite the int prefix, and they are passed to the
        /// stored procedures as trimmed strings. ProcessData turns an empty price or amount into
        /// "0", as it does for broker commission, broker percent and both TDS fields, but it leaves
        /// units exactly as given.
        /// </summary>
        private string intPrice = string.Empty;
        private string intAmount = string.Empty;
        private string intUnits = string.Empty;
        private string strBrokerCode = string.Empty;
        private string strSubBrokerCode = string.Empty;
        private string intBrokerPercent = string.Empty;
        private string intBrokerComm = string.Empty;
        private string strAltFolio = string.Empty;
        private string dtReportDate = string.Empty;
        private string strReportTime = string.Empty;
        private string strSubTransactionType = string.Empty;
        private string strApplicationNo = string.Empty;
        private string strTransactionNature = string.Empty;
        private string intBasicTds = string.Empty;
        private string intTotalTds = string.Empty;
        private string strForm15th = string.Empty;
        private string strMicrNo = string.Empty;
        private string strRemark = string.Empty;
        private string strSWflag = string.Empty;
        private string strSTT = string.Empty;
        private string strTaxStatus = string.Empty;
        private string strReinvestFlag = string.Empty;
        private string strOldFolio = string.Empty;
        private string strAltBroker = string.Empty;
        private string strAdminId = string.Empty;
        private string strSeqNo = string.Empty;
        private string strMultBrok = string.Empty;
        private string strLocation = string.Empty;
        private string strSchemeType = string.Empty;
        private string strEntryLoad = string.Empty;
        private string strScanRefNo = string.Empty;
        private string strPANNo = string.Empty;
        private string strINV_IIN = string.Empty;
        /// <summary>
        /// The string has equal day and month parts, so it parses to the same value whether the
        /// current culture reads dates day-first or month-first.
        /// </summary>
        private DateTime dtNextTransactionDate = Convert.ToDateTime("01/01/1980");
        private string strHoldingMode = string.Empty;
        private string strBankName = string.Empty;
        private string strBranchName = string.Empty;
        private string strBankCity = string.Empty;
        private string strAccountNo = string.Empty;
        private string strAccountType = string.Empty;
        private string strBankId = string.Empty;
        private string strNextTransactionDate;
        private string strStartingDate;
        private string strFrequency;
        #endregion

        #region ---Constructors---

        #endregion

        #region ---Accessors & Modifiers---
        /// <summary>
        /// User code, folio number and AMC code are sent, trimmed, to all three procedures in
        /// InsertTransactionDetails. Scheme code goes only to the holdings and transaction
        /// procedures.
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

        public string ProductCode
        {
            get
            {
                return strProductCode;
            }
            set
            {
                strProductCode = value;
            }

        }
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
        public string ProductName
        {
            get
            {
                return strProductName;
            }
            set
            {
                strProductName = value;
            }

        }
        public string InvestorName
        {
            get
            {
                return strInvestorName;
            }
            set
            {
                strInvestorName = value;
            }


        }
        /// <summary>
        /// ProcessData replaces this with the mapped code from Utils.getTransactionType.
        /// InsertTransactionDetails compares the mapped code against P, SIP, SI, TI and DR to
        /// decide which holding parameters receive the figures.
        /// </summary>
        public string TransactionType
        {
            get
            {
                return strTransactionType;
            }
            set
            {
                strTransactionType = value;
            }

        }
        /// <summary>
        /// InsertTransactionDetails does not send this value. It gets a new reference number into a
        /// local variable of the same name, which hides this field.
        /// </summary>
        public string TransactionNo
        {
            get
            {
                return strTransactionNo;
            }
            set
            {
                strTransactionNo = value;
            }


        }
        public string BaseTransactionNo
        {
            get
            {
                return strBaseTransactionNo;
            }
            set
            {
                strBaseTransactionNo = value;
            }


        }
        public string TransactionMode
        {
            get
            {
                return strTransactionMode;
            }
            set
            {
                strTransactionMode = value;
            }

        }
        public string TransactionStatus
        {
            get
            {
                return strTransactionStatus;
            }
            set
            {
                strTransactionStatus = value;
            }


        }
        public string UserCode
        {
            get
            {
                return strUserCode;
            }
            set
            {
                strUserCode = value;
            }

        }
        public string UserTransactionNo
        {
            get
            {
                return strUserTransactionNo;
            }
            set
            {
                strUserTransactionNo = value;
            }


        }
        public string SwitchInUserTransactionNo
        {
            get
            {
                return strSwitchInUserTransactionNo;
            }
            set
            {
                strSwitchInUserTransactionNo = value;
            }


        }
        public string ValueDate
        {
            get
            {
                return dtValueDate;
            }
            set
            {
                dtValueDate = value;
            }

        }
        public string PostedDate
        {
            get
            {
                return dtPostedDate;
            }
            set
            {
                dtPostedDate = value;
            }


        }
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
        public string Units
        {
            get
            {
                return intUnits;
            }
            set
            {
                intUnits = value;
            }


        }
        public string Price
        {
            get
            {
                return intPrice;
            }
            set
            {
                intPrice = value;
            }


        }
        public string Amount
        {
            get
            {
                return intAmount;
            }
            set
            {
                intAmount = value;
            }


        }
        public string SubBrokerCode
        {
            get
            {
                return strSubBrokerCode;
            }
            set
            {
                strSubBrokerCode = value;
            }


        }
        public string BrokerComm
        {
            get
            {
                return intBrokerComm;
            }
            set
            {
                intBrokerComm = value;
            }


        }
        public string BrokerPect
        {
            get
            {
                return intBrokerPercent;

            }
            set
            {
                intBrokerPercent = value;
            }


        }
        public string AltFolio
        {
            get
            {
                return strAltFolio;
            }
            set
            {
                strAltFolio = value;
            }


        }
        public string ReportDate
        {
            get
            {
                return dtReportDate;
            }
            set
            {
                dtReportDate = value;
            }

        }
        public string ReportTime
        {
            get
            {
                return strReportTime;
            }
            set
            {
                strReportTime = value;
            }

        }
        public string SubTransactionType
        {
            get
            {
                return strSubTransactionType;
            }
            set
            {
                strSubTransactionType = value;
            }


        }
        public string ApplicationNo
        {
            get
            {
                return strApplicationNo;
            }
            set
            {
                strApplicationNo = value;
            }


        }
        public string TransactionNature
        {
            get
            {
                return strTransactionNature;
            }
            set
            {
                strTransactionNature = value;
            }


        }
        public string BasicTds
        {
            get
            {
                return intBasicTds;
            }
            set
            {
                intBasicTds = value;
            }


        }
        public string TotalTds
        {
            get
            {
                return intTotalTds;
            }
            set
            {
                intTotalTds = value;
            }


        }
        public string Form15th
        {
            get
            {
                return strForm15th;
            }
            set
            {
                strForm15th = value;
            }


        }
        public string MicrNo
        {
            get
            {
                return strMicrNo;
            }
            set
            {
                strMicrNo = value;
            }


        }
        public string Remark
        {
            get
            {
                return strRemark;
            }
            set
            {
                strRemark = value;
            }


        }
        public string Swflag
        {
            get
            {
                return strSWflag;
            }
            set
            {
                strSWflag = value;
            }


        }
        public string STT
        {
            get
            {
                return strSTT;
            }
            set
            {
                strSTT = value;
            }


        }
        /// <summary>
        /// Sent to the holdings procedure and to the transaction procedure, but not to the folio
        /// procedure.
        /// </summary>
        public string ReinvestFlag
        {
            get
            {
                return strReinvestFlag;
            }
            set
            {
                strReinvestFlag = value;
            }

        }
        public string TaxStauts
        {
            get
            {
                return strTaxStatus;
            }
            set
            {
                strTaxStatus = value;
            }


        }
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
        public string OldFolio
        {
            get
            {
                return strOldFolio;
            }
            set
            {
                strOldFolio = value;
            }


        }
        public string AltBroker
        {
            get
            {
                return strAltBroker;
            }
            set
            {
                strAltBroker = value;
            }


        }
        public string Location
        {
            get
            {
                return strLocation;
            }
            set
            {
                strLocation = value;
            }


        }
        public string PANNo
        {
            get
            {
                return strPANNo;
            }
            set
            {
                strPANNo = value;
            }


        }
        public DateTime NextTransactionDate
        {
            get
            {
                return dtNextTransactionDate;
            }
            set
            {
                dtNextTransactionDate = value;
            }


        }

        /// <summary>
        /// Bank and account values reach only the folio procedure, which reads them through these
        /// properties. A null in any of them makes the Trim call there throw, and the whole
        /// transaction is rolled back.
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

        /// <summary>
        /// The holdings procedure reads this through the property and the transaction procedure
        /// reads the field; both give the same value. A null value makes Trim throw, which rolls
        /// back the transaction and makes the insert return -1.
        /// </summary>
        public string HoldingMode
        {
            get
            {
                return strHoldingMode;
            }
            set
            {
                strHoldingMode = value;
            }


        }

        #endregion

        #region ---Method / Subroutines---
        int intOrderStatus;

        /// <summary>
        /// Returns 0 after a successful commit and -1 after any failure. A failure is logged
        /// through LogWriter and is never rethrown. The three parameters are not read by this body;
        /// only the instance fields decide what is written.
        /// </summary>
        public int InsertTransactionDetails(string strImportId, string strRTAFormat, string strFileTransactionType)
        {
            try
            {
                intOrderStatus = MFConstants.C_V_COMPLETED_ORDER;
                string[] sharedConnStr = null;
                SqlConnection conn = new SqlConnection();
                SqlTransaction tran;
                SqlCommand cmd = new SqlCommand();
                // When element 0 of the returned array is non-empty, element 1 is used as the
                // connection string and element 0 as the database to switch to after opening.
                // Otherwise the plain connection string is used as it is.
                sharedConnStr = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());
                if (sharedConnStr[0] != "")
                {
                    conn.ConnectionString = sharedConnStr[1];
                    conn.Open();
                    conn.ChangeDatabase(sharedConnStr[0]);
                }
                else
                {
                    conn.ConnectionString = MFCommonFunctions.MFConnString(); 
                    conn.Open();
                }
                // All three commands run on this transaction through cmd.Transaction. Any
                // exception before Commit undoes every write made so far.
                tran = conn.BeginTransaction();
                try
                {
                    string sqlcomm = "";
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    cmd.CommandType = CommandType.Text;
                    //1 STP: stp_InsertUpdateUnitHoldings Insert/Update Unit Holding Details

                    string strAmount;
                    string strPrice;
                    string strUnits;
                    string strPurPrice;
                    string strPurUnits;
                    string strPurAmount;
                    try
                    {

                        strUnits = "0";
                        strPrice = "0";
                        strAmount = "0";
                        strPurUnits = "0";
                        strPurPrice = "0";
                        strPurAmount = "0";
                        // For example, a mapped type of "SIP" with units "12.5" sends @Units
                        // "12.5" and @PurUnits "0". Any code outside these five sends the same
                        // figures as the Pur parameters and leaves @Units, @Amount and @Price at
                        // "0".
                        if (strTransactionType == "P" || strTransactionType == "SIP" || strTransactionType == "SI" || strTransactionType == "TI" || strTransactionType == "DR")
                        {
                            // The initial "0" values are needed because only one of the two sets
                            // is overwritten. A null field makes Trim throw here, which leads to
                            // rollback and a return of -1.
                            strUnits = intUnits.Trim();
                            strPrice = intPrice.Trim();
                            strAmount = intAmount.Trim();
                        }
                        else
                        {
                            strPurUnits = intUnits.Trim();
                            strPurPrice = intPrice.Trim();
                            strPurAmount = intAmount.Trim();
                        }

                        // Inside the exec text the arguments are positional. The order of the
                        // names in this string must match the procedure's own parameter order, and
                        // the names in it must match those added below.
                        sqlcomm = "exec stp_InsertUpdateUnitHoldings @UserCode,@FolioNo," +
                                  " @SchemeCode,@AMCCode,@ReinvestFlag," +
                                  " @Units,@Amount, @Price,@PurUnits,@PurAmount,@PurPrice," +
                                  " @OrderStatus,@TransactionType, @HoldingMode,@AdminId";
                        cmd.CommandText = sqlcomm;
                        // The same SqlCommand is reused for all three statements, so its
                        // parameters are cleared each time. Otherwise values from an earlier
                        // statement would still be attached to the next one.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@UserCode", strUserCode.Trim());
                        cmd.Parameters.AddWithValue("@FolioNo", strFolioNo.Trim());
                        cmd.Parameters.AddWithValue("@SchemeCode", strSchemeCode.Trim());
                        cmd.Parameters.AddWithValue("@AMCCode", strAMCCode.Trim());
                        cmd.Parameters.AddWithValue("@ReinvestFlag", strReinvestFlag.Trim());
                        cmd.Parameters.AddWithValue("@Units", strUnits.Trim());
                        cmd.Parameters.AddWithValue("@Amount", strAmount.Trim());
                        cmd.Parameters.AddWithValue("@Price", strPrice.Trim());
                        cmd.Parameters.AddWithValue("@PurUnits", strPurUnits.Trim());
                        cmd.Parameters.AddWithValue("@PurAmount", strPurAmount.Trim());
                        cmd.Parameters.AddWithValue("@PurPrice", strPurPrice.Trim());
                        // The order status is added as an integer, while every other value in this
                        // call is trimmed text.
                        cmd.Parameters.AddWithValue("@OrderStatus", intOrderStatus);
                        cmd.Parameters.AddWithValue("@TransactionType", strTransactionType.Trim());
                        cmd.Parameters.AddWithValue("@HoldingMode", HoldingMode.Trim());
                        cmd.Parameters.AddWithValue("@AdminId", strAdminId.Trim());
                      
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        // Wrapping with e.ToString() makes the full inner text, stack trace
                        // included, the new exception's Message. The outer handler logs only
                        // ex.Message, so this is how that detail reaches the log.
                        throw new Exception(e.ToString());
                    }

                    //2 STP: stp_InsertFolioNo Insert/Update Folio No Details
                    try
                    {
                        // The folio row is always tagged with the fixed source "ONLINE", whatever
                        // the import format.
                        string strSource = "ONLINE";
                        sqlcomm = "exec stp_InsertFolioNo @UserCode,@FolioNo," +
                                  " @AMCCode,@AccountNo," +
                                  " @AccountType,@BankName," +
                                  " @BranchName,@BankCity," +
                                  " @BankId,@AdminId,@Source";
                        cmd.CommandText = sqlcomm;
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@UserCode", strUserCode.Trim());
                        cmd.Parameters.AddWithValue("@FolioNo", strFolioNo.Trim());
                        cmd.Parameters.AddWithValue("@AMCCode", strAMCCode.Trim());
                        cmd.Parameters.AddWithValue("@AccountNo", AccountNo.Trim());
                        cmd.Parameters.AddWithValue("@AccountType", AccountType.Trim());
                        cmd.Parameters.AddWithValue("@BankName", BankName.Trim());
                        cmd.Parameters.AddWithValue("@BranchName", BranchName.Trim());
                        cmd.Parameters.AddWithValue("@BankCity", BankCity.Trim());
                        cmd.Parameters.AddWithValue("@BankId", BankId.Trim());
                        cmd.Parameters.AddWithValue("@AdminId", strAdminId.Trim());
                        cmd.Parameters.AddWithValue("@Source", strSource.Trim());
                     
                        cmd.ExecuteNonQuery();

                    }
                    catch (Exception e)
                    {
                        throw new Exception(e.ToString());
                    }

                    //3 STP: stp_InsertTransactionForImportUnitHolding Insert transaction details
                    try
                    {
                        // A new reference number is fetched for every call, so inserting the same
                        // record twice produces two transaction rows with different numbers.
                        string strTransactionNo = MFCommonFunctions.GetNextTransactionRefNo();

                        string strTransactionSource;
                        strTransactionSource = "IH";
                        // This local hides the field of the same name and carries the same value.
                        int intOrderStatus;
                        intOrderStatus = MFConstants.C_V_COMPLETED_ORDER;
                        sqlcomm = "exec  stp_InsertTransactionForImportUnitHolding @TransactionNo,@SchemeCode," +
                                    " @AMCCode,@UserCode," +
                                    " @FolioNo,@TransactionSource," +
                                    " @Units,@Price,@Amount," +
                                    " @ReinvestFlag,@HoldingMode," +
                                    " @OrderStatus,@AdminId";
                        cmd.CommandText = sqlcomm;
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@TransactionNo", strTransactionNo.Trim());
                        cmd.Parameters.AddWithValue("@SchemeCode", strSchemeCode.Trim());
                        cmd.Parameters.AddWithValue("@AMCCode", strAMCCode.Trim());
                        cmd.Parameters.AddWithValue("@UserCode", strUserCode.Trim());
                        cmd.Parameters.AddWithValue("@FolioNo", strFolioNo.Trim());
                        cmd.Parameters.AddWithValue("@TransactionSource", strTransactionSource.Trim());
                        // Unlike the holdings call, this passes the raw figures whatever the
                        // transaction type is. For example, units "12.5" go here as "12.5" even
                        // when the holdings call sent them as @PurUnits.
                        cmd.Parameters.AddWithValue("@Units", intUnits.Trim());
                        cmd.Parameters.AddWithValue("@Price", intPrice.Trim());
                        cmd.Parameters.AddWithValue("@Amount", intAmount.Trim());
                        cmd.Parameters.AddWithValue("@ReinvestFlag", strReinvestFlag.Trim());
                        cmd.Parameters.AddWithValue("@HoldingMode", strHoldingMode.Trim());
                        cmd.Parameters.AddWithValue("@OrderStatus", intOrderStatus);
                        cmd.Parameters.AddWithValue("@AdminId", strAdminId.Trim());
                      
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        throw new Exception(e.ToString());
                    }
                    // Reached only after all three ExecuteNonQuery calls have succeeded.
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // If Rollback itself throws, the exception leaves this block. The finally
                    // block still runs, and the outer handler logs the exception and returns -1.
                    tran.Rollback();
                    LogWriter.WriteLog("ImportHoldings.cs", "InsertTransactionDetails()", ex.Message, "MF");
                    return -1;
                }
                finally
                {
                    // Runs on both the success and the failure path, before either return value is
                    // delivered. This means the connection is closed and disposed on every call
                    // that got as far as opening a transaction.
                    cmd.Dispose();
                    tran.Dispose();
                    if (conn.State != ConnectionState.Closed) conn.Close();
                    conn.Dispose();
                }
                return 0;
            }
            catch (Exception excep)
            {
                // Catches failures outside the inner block, such as opening the connection,
                // ChangeDatabase, BeginTransaction or a failed Rollback. Here, too, only the
                // message is logged.
                LogWriter.WriteLog("ImportHoldings.cs", "InsertTransactionDetails()", excep.Message, "MF");
                return -1;
            }
        }


        /// <summary>
        /// Mutates the instance fields in place and returns nothing. The strFileTransactionType
        /// argument is not read, and strRTAFormat only decides whether dates are reordered.
        /// </summary>
        public void ProcessData(string strRTAFormat, string strFileTransactionType)
        {
           

            strProductName = Utils.ReplaceApostrophe(strProductName);
            // The comparison is exact and case-sensitive, so "Karvy" or any other format leaves
            // all three dates untouched.
            if (strRTAFormat == "KARVY")
            {
                dtValueDate = ConvertToNDate(dtValueDate);
                dtPostedDate = ConvertToNDate(dtPostedDate);
                dtReportDate = ConvertToNDate(dtReportDate);

            }
            else
            {
            }
            // Only an exactly empty string is replaced. Whitespace-only values are kept, and their
            // trimmed empty form is what the procedures receive.
            if (intAmount == "") intAmount = "0";
            if (intBrokerComm == "") intBrokerComm = "0";
            if (intPrice == "") intPrice = "0";
            if (intBrokerPercent == "") intBrokerPercent = "0";
            if (intBasicTds == "") intBasicTds = "0";
            if (intTotalTds == "") intTotalTds = "0";
            // The value is trimmed and upper-cased before mapping, so " sip " and "SIP" go into
            // Utils.getTransactionType as the same input.
            strTransactionType = Utils.getTransactionType(strTransactionType.Trim().ToUpper());
           
        }
        #endregion

        #region Utility functions

        /// <summary>
        /// Splits on the first and last '/' and swaps the first two parts, padding each of them to
        /// two digits. Any failure, including null input, no slash, or a single slash that gives a
        /// negative length, returns an empty string instead of throwing.
        /// </summary>
        public static string ConvertToNDate(string strInputDate)
        {
            string functionReturnValue = "";
            try
            {
                string month = strInputDate.Substring(0, strInputDate.IndexOf("/"));
                // Takes the text between the first and last slash. With only one slash the
                // computed length is -1, so Substring throws and the catch produces "".
                string day = strInputDate.Substring(strInputDate.IndexOf("/") + 1, strInputDate.LastIndexOf("/") - strInputDate.IndexOf("/") - 1);
                string year = strInputDate.Substring(strInputDate.LastIndexOf("/") + 1);
                // Padding is applied before trimming, so a part such as " 4" is already two
                // characters long, is not padded, and becomes "4". An input whose parts are 4, 9
                // and year Y becomes "09/04/Y".
                functionReturnValue = day.PadLeft(2, '0').Trim() + "/" + month.PadLeft(2, '0').Trim() + "/" + year.Trim();
            }
            catch
            {
            }
            return functionReturnValue;
        }
        #endregion
    }

}
