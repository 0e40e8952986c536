/*
 * Holds one imported mutual-fund transaction row as text fields, normalises it, and writes it to
 * the database. ProcessData maps the raw transaction type, looks up linked numbers and the
 * reinvest flag, rewrites dates to month/day/year and turns empty numeric fields into "0".
 * GetSystematicTransactionDetails loads the remaining dues and failed attempts for a systematic
 * plan and works out the next instalment date. InsertTransactionDetails reads all of these fields.
 * It runs up to five stored procedures on one connection inside one SQL transaction and commits
 * only if every step succeeds. The fields filled by the first two methods must be set before it
 * runs.
 */
using System;
using MFComp.Component;
using System.Data.SqlClient;
using System.Data;
using System.Runtime.Remoting.Lifetime;
using GenericDBManipulation;


namespace MFComp
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly. Each instance
    /// carries the mutable state of one row, and its three instance methods read and overwrite the
    /// same private fields.
    /// </summary>
    class ImportTransaction
    {
        #region Member variable declaration	

        /// <summary>
        /// All values are kept as text, including fields whose names begin with int or dt. Fields
        /// on this line have no initialiser and stay null until set. InsertTransactionDetails calls
        /// Trim on every one of them, so any that is left unset makes the insert fail, log and
        /// return -1.
        /// </summary>
        private string strAMCCode, strFolioNo, strProductCode, strProductName, strInvestorName, strTransactionType, strTransactionNo, strTransactionMode, strTransactionStatus;
        /// <summary>
        /// Only strBaseTransactionNo gets string.Empty here; strUserCode and strUserTransactionNo
        /// start as null.
        /// </summary>
        private string strUserCode, strUserTransactionNo, strBaseTransactionNo = string.Empty;
        private string strSwitchInUserTransactionNo;
        private string strSTPInUserTransactionNo;
        private string strReportTime = "", strSubTransactionType = "", strApplicationNo = "";
        private string strTransactionNature = "";
        private string intBasicTds = "", intTotalTds = "";
        /// <summary>
        /// Only strForm15th, strMicrNo, strRemark and strSWflag are initialised to empty.
        /// ProcessData replaces an empty price, amount, broker percent or broker commission with
        /// "0", but a null value is left as it is.
        /// </summary>
        private string dtValueDate, dtPostedDate, intPrice, intAmount, intUnits, strBrokerCode, strSubBrokerCode,
                       strForm15th = "", strMicrNo = "", intBrokerPercent, intBrokerComm, strRemark = "", strAltFolio, strSWflag = "", dtReportDate;
        private string strSTT = "", strTaxStatus = "";
        private string strSubTransType;
        private string strReinvestFlag = "", strOldFolio = "", strAltBroker = "", strDummy1 = "", strDummy2 = "", intDummy3 = "", strAdminId;
        private string strSequenceNo = "", strLocation = "", strSchemeType = "", strEntryLoad = "", strSCANRefNo = "", strInvestorPAN = "", strInvestorMIN = "";
        /// <summary>
        /// Set to the completed-order constant at the start of each InsertTransactionDetails call
        /// and passed to both the import procedure and the unit-holding procedure.
        /// </summary>
        private int intOrderStatus;
        /// <summary>
        /// Stays 0 unless GetSystematicTransactionDetails finds a row. In that case it holds the
        /// fetched dues minus one and is sent to the systematic update procedure.
        /// </summary>
        private int intRemainingDues;
        /// <summary>
        /// The start value acts as a sentinel meaning no valid schedule date.
        /// GetSystematicTransactionDetails compares against the same literal, and the literal is
        /// parsed with the current culture, which reads it the same way whether day or month comes
        /// first.
        /// </summary>
        private DateTime dtNextTransactionDate = Convert.ToDateTime("01/01/1980");
        /// <summary>
        /// Filled as raw text from the fetched systematic row. strFailedAttempts is passed straight
        /// to the systematic update, so it stays null if GetSystematicTransactionDetails found no
        /// row.
        /// </summary>
        private string strNextTransactionDate;
        private string strStartingDate;
        private string strFrequency;
        private string strFailedAttempts;
        /// <summary>
        /// The holding mode and bank fields default to string.Empty, so the Trim calls in
        /// InsertTransactionDetails succeed even when a row supplies no bank details.
        /// </summary>
        private string strHoldingMode = string.Empty;
        private string strBankName = string.Empty;
        private string strBranchName = string.Empty;
        private string strBankCity = string.Empty;
        private string strAccountNo = string.Empty;
        private string strAccountType = string.Empty;
        private string strBankId = string.Empty;
        #endregion
        #region Properties Area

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
        /// <summary>
        /// Key of the systematic plan row updated by stp_UpdateSystematicTransactionDetails for
        /// SIP, SWP and qualifying STP files.
        /// </summary>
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
        /// <summary>
        /// ProcessData uses this number to look up the sub-transaction type, the switch-in and
        /// STP-in numbers, and the dividend reinvest flag.
        /// </summary>
        public string UserTransactionNo
        {
            get { return strUserTransactionNo; }
            set { strUserTransactionNo = value; }
        }
        public string SwitchInUserTransactionNo
        {
            get { return strSwitchInUserTransactionNo; }
            set { strSwitchInUserTransactionNo = value; }
        }
        public string STPInUserTransactionNo
        {
            get { return strSTPInUserTransactionNo; }
            set { strSTPInUserTransactionNo = value; }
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
        /// <summary>
        /// Backs intBrokerPercent despite the shortened property name.
        /// </summary>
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
            get { return strReportTime; }
            set { strReportTime = value; }
        }
        public string SubTransactionType
        {
            get { return strSubTransactionType; }
            set { strSubTransactionType = value; }
        }
        public string ApplicationNo
        {
            get { return strApplicationNo; }
            set { strApplicationNo = value; }
        }
        public string TransactionNature
        {
            get { return strTransactionNature; }
            set { strTransactionNature = value; }
        }
        public string BasicTds
        {
            get { return intBasicTds; }
            set { intBasicTds = value; }
        }
        public string TotalTds
        {
            get { return intTotalTds; }
            set { intTotalTds = value; }
        }
        public string Form15th
        {
            get { return strForm15th; }
            set { strForm15th = value; }
        }
        public string MicrNo
        {
            get { return strMicrNo; }
            set { strMicrNo = value; }
        }
        public string Remark
        {
            get { return strRemark; }
            set { strRemark = value; }
        }
        public string Swflag
        {
            get { return strSWflag; }
            set { strSWflag = value; }
        }
        public string STT
        {
            get { return strSTT; }
            set { strSTT = value; }
        }
        public string ReinvestFlag
        {
            get { return strReinvestFlag; }
            set { strReinvestFlag = value; }
        }
        public string TaxStatus
        {
            get { return strTaxStatus; }
            set { strTaxStatus = value; }
        }

        public string AdminId
        {
            get { return strAdminId; }
            set { strAdminId = value; }
        }
        public string OldFolio
        {
            get { return strOldFolio; }
            set { strOldFolio = value; }
        }
        public string AltBroker
        {
            get { return strAltBroker; }
            set { strAltBroker = value; }
        }
        public string Dummy1
        {
            get { return strDummy1; }
            set { strDummy1 = value; }
        }
        public string Dummy2
        {
            get { return strDummy2; }
            set { strDummy2 = value; }
        }
        public string Dummy3
        {
            get { return intDummy3; }
            set { intDummy3 = value; }
        }
        public string SequenceNo
        {
            get { return strSequenceNo; }
            set { strSequenceNo = value; }
        }
        public string Location
        {
            get { return strLocation; }
            set { strLocation = value; }
        }
        public string SchemeType
        {
            get { return strSchemeType; }
            set { strSchemeType = value; }
        }
        public string EntryLoad
        {
            get { return strEntryLoad; }
            set { strEntryLoad = value; }
        }
        public string SCANRefNo
        {
            get { return strSCANRefNo; }
            set { strSCANRefNo = value; }
        }
        public string InvestorPAN
        {
            get { return strInvestorPAN; }
            set { strInvestorPAN = value; }
        }
        public string InvestorMIN
        {
            get { return strInvestorMIN; }
            set { strInvestorMIN = value; }
        }
        /// <summary>
        /// The only DateTime property. It is written to the database as text formatted "MM/dd/yyyy
        /// hh:mm:ss tt", a 12-hour time with an AM/PM designator taken from the current culture.
        /// </summary>
        public DateTime NextTransactionDate
        {
            get { return dtNextTransactionDate; }
            set { dtNextTransactionDate = value; }
        }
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

        #region InsertTransactionDetails

        /// <summary>
        /// Returns 0 after a commit and -1 after any failure, which is logged. Each step's
        /// exception is rewrapped, then caught by the handler that rolls back. Errors raised before
        /// the SQL transaction exists fall to the outermost handler instead.
        /// </summary>
        public int InsertTransactionDetails(string strImportId, string strRTAFormat, string strFileTransactionType)
        {
            try
            {
                // Renames the generic type only for systematic files. For example, file type "SIP"
                // with type " P " becomes "SIP", while "R" in a SIP file stays "R". A null
                // strTransactionType throws here and ends in the outer catch.
                if (strFileTransactionType == "SIP")
                {
                    if (strTransactionType.Trim() == "P")
                    {
                        strTransactionType = "SIP";
                    }
                }
                else if (strFileTransactionType == "SWP")
                {
                    if (strTransactionType.Trim() == "R")
                    {
                        strTransactionType = "SWP";
                    }
                }
                // The completed status is written to both the transaction row and the unit
                // holding for every imported row.
                intOrderStatus = MFConstants.C_V_COMPLETED_ORDER;
                // The connection is opened before BeginTransaction because a transaction can only
                // start on an open connection. A failure up to that point leaves nothing to roll
                // back and goes to the outer catch.
                SqlConnection conn = new SqlConnection();
                SqlTransaction sqlTrn = null;
                SqlCommand cmd = new SqlCommand();

                //**********************Getting connection*************************//
                conn.ConnectionString = MFCommonFunctions.MFConnString();
                conn.Open();
                //*******Starting Transaction***********//
                sqlTrn = conn.BeginTransaction();

                try
                {

                    // The same command object carries every procedure call. AddParameters clears
                    // the previous parameters each time, so the steps must run one after another.
                    string s;
                    cmd.Connection = conn;
                    cmd.Transaction = sqlTrn;
                    cmd.CommandType = System.Data.CommandType.Text;

                    ////*******************Inserting data into Import MF Transaction Table*************************////

                    try
                    {
                        // Passes the values by position. strTransactionNo and dtReportDate each
                        // appear twice, and a literal empty string fills one slot. strImportId,
                        // strSequenceNo and strSchemeType are null-coalesced rather than trimmed,
                        // so only those three may be null here.
                        s = "exec stp_InsertUpdateImportTransaction " + AddParameters(cmd,
                            strTransactionNo.Trim(), strAMCCode.Trim(),
                            strFolioNo.Trim(), strProductCode.Trim(),
                            strProductName.Trim(), strInvestorName.Trim(),
                            strTransactionType.Trim(), strTransactionNo.Trim(),
                            strUserCode.Trim(), strUserTransactionNo.Trim(),
                            dtValueDate.Trim(), dtPostedDate.Trim(),
                            intPrice.Trim(), intUnits.Trim(),
                            intAmount.Trim(), strBrokerCode.Trim(), strSubBrokerCode.Trim(),
                            dtReportDate.Trim(), strApplicationNo.Trim(),
                            strTransactionNature.Trim(), strTaxStatus.Trim(),
                            strReinvestFlag.Trim(), strTransactionMode.Trim(),
                            strTransactionStatus.Trim(), intBrokerPercent.Trim(),
                            intBrokerComm.Trim(), strAltFolio.Trim(),
                            dtReportDate.Trim(), strReportTime.Trim(),
                            strSubTransactionType.Trim(), intBasicTds.Trim(),
                            intTotalTds.Trim(), strForm15th.Trim(),
                            strMicrNo.Trim(), strRemark.Trim(),
                            strSWflag.Trim(), strSTT.Trim(), "",
                            strImportId ?? string.Empty, strAdminId.Trim(), intOrderStatus,
                            strOldFolio.Trim(), strAltBroker.Trim(), strDummy1.Trim(),
                            strDummy2.Trim(), intDummy3.Trim(),
                            strSequenceNo ?? string.Empty, strLocation.Trim(), strSchemeType ?? string.Empty,
                            strEntryLoad.Trim(), strSCANRefNo.Trim(),
                            strInvestorPAN.Trim(), strInvestorMIN.Trim());
                        cmd.CommandText = s;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // Rewrapping puts the whole original ToString text, including its type and
                        // stack trace, into the new Message. That Message is what the rollback
                        // handler logs.
                        throw (new Exception(ex.ToString()));

                    }
                    ////***********updating data into Systematic Transaction Table *******************///
                    try
                    {
                        // The last argument distinguishes plan kinds: 1 for SIP, 2 for SWP, 3 for
                        // STP. An STP file is updated only when the mapped type is "TO". Every
                        // other file type skips this step, and the transaction still commits.
                        int n = 1;
                        if (strFileTransactionType == "SIP")
                        {
                            s = "exec stp_UpdateSystematicTransactionDetails " + AddParameters(cmd,
                                strBaseTransactionNo.Trim(), intRemainingDues, dtNextTransactionDate.ToString("MM/dd/yyyy hh:mm:ss tt"),
                                n, strFailedAttempts, 1);
                            cmd.CommandText = s;
                            cmd.ExecuteNonQuery();
                        }
                        else if (strFileTransactionType == "SWP")
                        {
                            s = "exec stp_UpdateSystematicTransactionDetails " + AddParameters(cmd,
                                strBaseTransactionNo.Trim(), intRemainingDues, dtNextTransactionDate.ToString("MM/dd/yyyy hh:mm:ss tt"),
                                n, strFailedAttempts, 2);
                            cmd.CommandText = s;
                            cmd.ExecuteNonQuery();
                        }
                        else if (strFileTransactionType == "STP" && TransactionType == "TO")
                        {
                            s = "exec stp_UpdateSystematicTransactionDetails " + AddParameters(cmd,
                                strBaseTransactionNo.Trim(), intRemainingDues, dtNextTransactionDate.ToString("MM/dd/yyyy hh:mm:ss tt"),
                                n, strFailedAttempts, 3);
                            cmd.CommandText = s;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw (new Exception(ex.ToString()));

                    }
                    //******Inserting data into UNIT HOLDINGS table
                    try
                    {
                        // Each of the six amounts starts at "0", so the unit-holding procedure
                        // always receives numbers in both the pending and the approved triples.
                        string strUnitsForUnitHolding = "0";
                        string strPriceForUnitHolding = "0";
                        string strAmountForUnitHolding = "0";
                        string strApprovedUnitsForUnitHolding = "0";
                        string strApprovedPriceForUnitHolding = "0";
                        string strApprovedAmountForUnitHolding = "0";
                        // Exactly one triple is filled from the row. Types P, SIP, SI, TI and DR
                        // fill units, price and amount; every other type, including the "SWP" set
                        // above, fills the approved triple. For example, type "R" with 10.5 units
                        // sends approved units "10.5" and units "0".
                        if (strTransactionType == "P" || strTransactionType == "SIP" || strTransactionType == "SI" || strTransactionType == "TI" || strTransactionType == "DR")
                        {

                            strUnitsForUnitHolding = intUnits.Trim();
                            strPriceForUnitHolding = intPrice.Trim();
                            strAmountForUnitHolding = intAmount.Trim();
                        }
                        else
                        {
                            strApprovedUnitsForUnitHolding = intUnits.Trim();
                            strApprovedPriceForUnitHolding = intPrice.Trim();
                            strApprovedAmountForUnitHolding = intAmount.Trim();
                        }
                        // The transaction type is passed along so the procedure can tell which
                        // kind of movement produced the holding change.
                        s = "exec stp_InsertUpdateUnitHoldings " + AddParameters(cmd,
                            strUserCode.Trim(), strFolioNo.Trim(),
                            strProductCode.Trim(), strAMCCode.Trim(), strReinvestFlag.Trim(),
                            strUnitsForUnitHolding.Trim(), strAmountForUnitHolding.Trim(),
                            strPriceForUnitHolding.Trim(), strApprovedUnitsForUnitHolding.Trim(),
                            strApprovedAmountForUnitHolding.Trim(), strApprovedPriceForUnitHolding.Trim(),
                            intOrderStatus, strTransactionType.Trim(), // Passing Transaction Type as Kept Data in Text Transaction Field //
                            HoldingMode.Trim(), strAdminId.Trim());
                        cmd.CommandText = s;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw (new Exception(ex.ToString()));

                    }
                    //**************Inserting data into Folio Bank Details*************//
                    try
                    {
                        // Every imported folio is registered with the fixed mode "ONLINE",
                        // together with whatever bank fields were set, or empty strings if none
                        // were.
                        string strOnlineOffline = "ONLINE";
                        s = "exec stp_InsertFolioNo " + AddParameters(cmd,
                            strUserCode.Trim(), strFolioNo.Trim(),
                            strAMCCode.Trim(), AccountNo.Trim(),
                            AccountType.Trim(), BankName.Trim(),
                            BranchName.Trim(), BankCity.Trim(),
                            BankId.Trim(), strAdminId.Trim(), strOnlineOffline.Trim());
                        cmd.CommandText = s;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw (new Exception(ex.ToString()));

                    }
                    //*********Inserting Demat Transaction Reference against the USTD Demat Imported *****************//
                    try
                    {

                        // A dematerialisation also gets its own reference row under a freshly
                        // generated transaction number, with the completed status, besides the
                        // imported transaction row.
                        if (TransactionType.Trim() == "DR")
                        {
                            string strTransactionNumber = MFCommonFunctions.GetNextTransactionRefNo();
                            string strTrasactionTypeActual = "DR";
                            int intOrderStatusActual = MFConstants.C_V_COMPLETED_ORDER;
                            //**********Inserting refernce for Dematerialisation transaction***********//
                            s = "exec  stp_InsertTransactionForImportUnitHolding " + AddParameters(cmd,
                                strTransactionNumber.Trim(), strProductCode.Trim(),
                                strAMCCode.Trim(), strUserCode.Trim(),
                                strFolioNo.Trim(), strTrasactionTypeActual.Trim(),
                                intUnits.Trim(), intPrice.Trim(), intAmount.Trim(),
                                strReinvestFlag.Trim(), strHoldingMode.Trim(), intOrderStatusActual, strAdminId.Trim());
                            cmd.CommandText = s;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw (new Exception(ex.ToString()));

                    }
                    // Reached only when the import, systematic, holding, folio and demat steps
                    // have all run without throwing, so either all of their writes persist or none
                    // do.
                    sqlTrn.Commit();
                }
                catch (Exception ex)
                {
                    // Undoes every step already executed in this call. The caller receives only
                    // -1; the cause is written to the log.
                    sqlTrn.Rollback();
                    Component.LogWriter.WriteLog("ImportTransaction.cs", "InsertUpdateImportTransaction", ex.Message, "MF");
                    return -1;
                }
                finally
                {
                    // Runs on both the commit path and the -1 path, so the command, transaction
                    // and connection are released before either return takes effect.
                    cmd.Dispose();
                    sqlTrn.Dispose();
                    if (conn.State != ConnectionState.Closed) conn.Close();
                    conn.Dispose();
                }
                return 0;
            }
            catch (Exception ecn)
            {
                // Catches failures before or outside the SQL transaction, such as a null type in
                // the mapping step, a bad connection string or a failed Open.
                Component.LogWriter.WriteLog("ImportTransaction.cs", "InsertUpdateImportTransaction", ecn.Message, "MF");
                return -1;
            }
        }

        private static string AddParameters(SqlCommand cmd, params object[] values)
        {
            cmd.Parameters.Clear();
            string[] names = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                names[i] = "@p" + i;
                cmd.Parameters.AddWithValue(names[i], values[i]);
            }
            return string.Join(", ", names);
        }

        #endregion

        #region GetSystematicTransactionDetails

        //**********Fetch Systematic Transaction Details*************//

        public void GetSystematicTransactionDetails(string strTransactionNo, int intMode, string strRTAFormat)
        {
            // Reads the plan row for strTransactionNo and intMode, then fills intRemainingDues,
            // strFailedAttempts and dtNextTransactionDate for a later InsertTransactionDetails.
            // strRTAFormat is not read. Errors are logged and never reach the caller.
            string str, ErrorMessage;
            int intErrorCode;
            DataFetcher oDataFetcher;
            DataTable dtSystematicTransaction;
            int n;
            DateTime intTime;
            try
            {

                ErrorMessage = "";
                intErrorCode = 0;
                oDataFetcher = new DataFetcher(MFCommonFunctions.MFConnString());
                // The number is embedded as a quoted literal, and doubling each apostrophe keeps
                // any quote inside it from ending the literal. intMode is appended as a bare
                // number.
                str = "Exec stp_GetSystematicTransactionDetails '" + strTransactionNo.Trim().Replace("'", "''") + "'," + intMode + "";
                dtSystematicTransaction = new DataTable();
                try
                {
                    // DataFetcher reports failure through intErrorCode and ErrorMessage, which are
                    // checked below.
                    dtSystematicTransaction = oDataFetcher.ExecuteTable(str, ref intErrorCode, ref ErrorMessage, 0);
                }
                finally
                {
                    // Closes the fetcher's connection whether or not ExecuteTable threw, before
                    // the result is examined.
                    if (oDataFetcher != null && oDataFetcher.IsConnected)
                        oDataFetcher.CloseConnection();
                }

                if (intErrorCode != 0)
                {
                    Component.LogWriter.WriteLog("ImportTransaction.cs", "stp_GetSystematicTransactionDetails", ErrorMessage, "MF");
                }
                else
                {
                    // Only the first row is used. With no rows, every systematic field keeps its
                    // previous value, so dtNextTransactionDate stays at the sentinel for a new
                    // instance.
                    if (dtSystematicTransaction.Rows.Count > 0)
                    {
                        // A null database value becomes empty text and makes Convert.ToInt32
                        // throw. The catch at the end then logs it, leaving any fields already
                        // assigned in place.
                        intRemainingDues = Convert.ToInt32(dtSystematicTransaction.Rows[0]["nRemainingDues"].ToString());
                        strStartingDate = dtSystematicTransaction.Rows[0]["dtStartDate"].ToString();
                        strNextTransactionDate = dtSystematicTransaction.Rows[0]["dtNextTransactionDate"].ToString();
                        strFrequency = dtSystematicTransaction.Rows[0]["sFrequency"].ToString();
                        strFailedAttempts = dtSystematicTransaction.Rows[0]["nFailedAttempts"].ToString();
                        n = Convert.ToInt32(dtSystematicTransaction.Rows[0]["nInstallmentId"]);
                        // The fetched count is reduced by one for the instalment being imported;
                        // for example, 12 fetched dues are sent as 11.
                        intRemainingDues--;
                        DateTime dtIntrest = Convert.ToDateTime("01/01/1980");
                        // A start date that does not parse in the current culture leaves the
                        // sentinel in place, which routes to the else branch below.
                        if (DateTime.TryParse(strStartingDate, out intTime))
                        {
                            dtIntrest = intTime;
                        }
                        if (dtIntrest != Convert.ToDateTime("01/01/1980"))
                        {
                            // The next date is the start date plus nInstallmentId periods. With n
                            // = 3, monthly adds 3 months, quarterly adds 9, weekly adds 21 days
                            // and fortnightly adds 42 days. AddMonths clamps to the month's last
                            // day, so the 31st moves to the 30th of a 30-day month. Any other
                            // frequency leaves dtNextTransactionDate unchanged.
                            if (strFrequency.Trim().ToUpper() == "MONTHLY")
                            {
                                dtNextTransactionDate = dtIntrest.AddMonths(n);
                            }
                            else if (strFrequency.Trim().ToUpper() == "QUARTERLY")
                            {
                                dtNextTransactionDate = dtIntrest.AddMonths(3 * n);
                            }
                            else if (strFrequency.Trim().ToUpper() == "WEEKLY")
                            {
                                dtNextTransactionDate = dtIntrest.AddDays(7 * n);
                            }
                            else if (strFrequency.Trim().ToUpper() == "FORTNIGHTLY")
                            {
                                dtNextTransactionDate = dtIntrest.AddDays(14 * n);
                            }
                        }
                        else
                        {
                            // An unparsable start date resets the next date to the sentinel
                            // instead of computing from it.
                            dtNextTransactionDate = dtIntrest;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Conversion and parse errors are only logged. Fields set before the failure keep
                // their new values, and the caller is not told.
                Component.LogWriter.WriteLog("ImportTransaction.cs", "GetSystematicTransactionDetails", exp.Message.ToString(), "MF");
            }
        }

        #endregion
        #region ProcessData
        /// <summary>
        /// Must run before InsertTransactionDetails, which expects mapped types, month-first dates
        /// and "0" in place of empty numbers. It dereferences strProductName, strUserTransactionNo,
        /// strTransactionType and the three date fields. strAMCFormat is not read.
        /// </summary>
        public void ProcessData(string strRTAFormat, string strFileTransactionType, string strAMCFormat, string strImportDateFormat)
        {

            strProductName = Utils.ReplaceApostrophe(strProductName);
            // The sub-type is derived before the mapping because Utils.getTransactionType takes it
            // as an input.
            strSubTransType = MFCommonFunctions.GetSubTransType(strUserTransactionNo);
            // The checks below test the mapped value, so this mapping must come before them.
            strTransactionType = Utils.getTransactionType(strTransactionType.Trim().ToUpper(), strSubTransType, strRTAFormat);
            // STP-in numbers are looked up only for the KARVY, FRANKLIN and DISPL formats.
            // Switch-in numbers are looked up for every format.
            if (TransactionType == "TI" && (strRTAFormat == "KARVY" || strRTAFormat == "FRANKLIN" || strRTAFormat == "DISPL"))
            {
                STPInUserTransactionNo = MFCommonFunctions.GetSTPInDetails(strUserTransactionNo, TransactionType);
            }
            if (TransactionType == "SI")
            {
                SwitchInUserTransactionNo = MFCommonFunctions.GetSwitchInDetails(strUserTransactionNo, TransactionType);
            }
            // Overwrites any reinvest flag set earlier with the value mapped from the user
            // transaction number.
            strReinvestFlag = MFCommonFunctions.GetTransactionMappedDivReinvest(strUserTransactionNo);
            // In the DDMMYYYY branch, day and month are swapped as text by ConvertToNDate. For
            // example, "5/3/" plus a year becomes "03/05/" plus that year. Otherwise the text is
            // parsed with the current culture and reprinted as MM/dd/yyyy, and a value that does
            // not parse throws out of ProcessData.
            if (strImportDateFormat.Trim().ToUpper() == "DDMMYYYY")
            {
                dtValueDate = ConvertToNDate(dtValueDate);
                dtPostedDate = ConvertToNDate(dtPostedDate);
                dtReportDate = ConvertToNDate(dtReportDate);
            }
            else
            {
                dtValueDate = Convert.ToDateTime(dtValueDate).ToString("MM/dd/yyyy");
                dtPostedDate = Convert.ToDateTime(dtPostedDate).ToString("MM/dd/yyyy");
                dtReportDate = Convert.ToDateTime(dtReportDate).ToString("MM/dd/yyyy");
            }
            if (intAmount == "")
                intAmount = "0";
            if (strRTAFormat == "DISPL")
            {
                // Rounds to two decimals, for example 1234.5678 to 1234.57. The default ToString
                // drops trailing zeros, so 10.50 is stored as "10.5".
                double DecAmt;
                DecAmt = Convert.ToDouble(intAmount);
                DecAmt = Math.Round(DecAmt, 2);
                intAmount = DecAmt.ToString();
            }
            if (intBrokerComm == "")
                intBrokerComm = "0";
            if (intPrice == "")
                intPrice = "0";
            if (intBrokerPercent == "")
                intBrokerPercent = "0";
            if (intBasicTds == "")
                intBasicTds = "0";
            if (intTotalTds == "")
                intTotalTds = "0";
            if (intDummy3 == "")
                intDummy3 = "0";
        }

        #endregion

        #region AuxilaryFunctions
        // To convert To Datetime
        public static DateTime ConvertToDateTime(string strSource)
        {
            // Treats the first part as the month, the second as the day and the third as the year.
            // Text with fewer than three parts or an impossible date is logged and returns the
            // sentinel value.
            DateTime tmpDate = Convert.ToDateTime("01/01/1980");
            try
            {
                string[] arrDateElements = strSource.Split('/');
                tmpDate = new DateTime(Convert.ToInt16(arrDateElements[2]), Convert.ToInt16(arrDateElements[0]), Convert.ToInt16(arrDateElements[1]));
            }
            catch (Exception ecn)
            {
                Component.LogWriter.WriteLog("ImportTransaction.cs", "ConvertToDateTime()", ecn.Message, "MF");
            }
            return tmpDate;
        }
        //To Convert DD/MM/YYYY to MM/DD/YYYY
        public static string ConvertToNDate(string strInputDate)
        {
            // Swaps the first two slash-separated parts and left-pads each to two digits, keeping
            // the third part, including anything after the year, as it is. Null input or fewer
            // than three parts returns an empty string without logging.
            string DDMMYYDate = "";
            try
            {
                string[] arrDateElements = strInputDate.Split('/');
                DDMMYYDate = arrDateElements[1].PadLeft(2, '0').Trim() + "/" + arrDateElements[0].PadLeft(2, '0').Trim() + "/" + arrDateElements[2].Trim();
            }
            catch
            {

            }
            return DDMMYYDate;
        }
        #endregion
    }
}
