/*
 * Exports one date range of an AMC's transactions into dBase tables through the Jet OLE DB
 * provider, shaping each row to the layout of the RTA code found for that AMC. ExportTransactions
 * is the only public entry: it reads transactions, keeps those whose user is mapped to the admin,
 * records each through InsertTransactionDetails under an id from GetExportId, then re-reads the
 * export rows and writes each match to the main table. Purchase rows also go to a summary table,
 * plus a remittance table for "UTI", and "KARVY" runs add a periodic-plan MIS table and batched
 * annexure tables. The folder and table-name setters used by "KARVY" runs must be called first,
 * and the counters read back afterwards are fields shared by all methods.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.OleDb;
using System.Web;
using GenericDBManipulation;
using MFComp.Component;


namespace MFComp
{
    /// <summary>
    /// All working state sits in fields, so one instance carries counters, flags and annexure
    /// handles from call to call. The record counters exposed as properties only ever grow, and
    /// they are read after ExportTransactions returns.
    /// </summary>
    public class ExportTransaction
    {
        /// <summary>
        /// Status code that DataFetcher fills through a ref argument; zero means the last query
        /// succeeded, and any other value sends the caller down a logging path.
        /// InsertTransactionDetails overwrites it for every transaction it records.
        /// </summary>
        private int intRetVal = 0;
        /// <summary>
        /// Rows written to the summary table. A row is counted only after the purchase insert and,
        /// for the "UTI" AMC code, its remittance insert both complete without an exception.
        /// </summary>
        private int intFundFileNoOfRecords = 0;
        /// <summary>
        /// Rows inserted into the main transaction table. A row whose insert throws is logged and
        /// not counted, so this can be lower than the number of matched export rows.
        /// </summary>
        private int intNoOfExportedRecords = 0;
        /// <summary>
        /// Database error text returned by DataFetcher; it is only written to the log and never
        /// reaches ErrorMessage.
        /// </summary>
        private string strErrorMessage = string.Empty;
        /// <summary>
        /// Text of the last command built by ExportTransactions or InsertTransactionDetails; both
        /// clear and rebuild it before use, while GetExportId works with its own local of the same
        /// name.
        /// </summary>
        private string strQuery = string.Empty;
        /// <summary>
        /// Message exposed through ErrorMessage. It is set only on the no-records, missing RTA code
        /// and unmapped-user exits, so database and file failures return false without changing it.
        /// </summary>
        private string strErrMessage = string.Empty;
        /// <summary>
        /// Database helper shared by the methods. GetExportId assigns a new instance here, so the
        /// queries after that call, and the connection closed in the finally block, belong to that
        /// newer instance.
        /// </summary>
        private DataFetcher df;
        /// <summary>
        /// Users mapped to the admin; both the recording pass and the writing pass keep only rows
        /// whose sUserId appears here.
        /// </summary>
        private DataTable dtUserDetails;
        /// <summary>
        /// Rows from stp_GetTransactionDetails, used only to decide which transactions are passed
        /// to InsertTransactionDetails.
        /// </summary>
        private DataTable dtTransactionDetails;
        /// <summary>
        /// Rows from stp_GetExportTransactionDetails; every per-row value written to the export
        /// tables is read from these rows.
        /// </summary>
        private DataTable dtExportTransactionDetails;
        /// <summary>
        /// Client details for the transaction being recorded, rebuilt by InsertTransactionDetails
        /// for each call.
        /// </summary>
        private UserDetails oUserDetails;
        /// <summary>
        /// Folder used as the Jet data source for the MIS table; with the dBase property each table
        /// in that folder is a separate file.
        /// </summary>
        private string strMISFilePath = string.Empty;
        /// <summary>
        /// MIS table name, used in its Create Table and in every MIS insert.
        /// </summary>
        private string strMISFileName = string.Empty;
        /// <summary>
        /// Folder that receives the annexure tables; every batch table is created in it.
        /// </summary>
        private string strKarvyAnnexureFilePath = string.Empty;
        /// <summary>
        /// Name of the annexure table currently open, rebuilt by CreateKarvyAnnexureFile from the
        /// clock time and intKarvyAnnexureFileSerial.
        /// </summary>
        private string strKarvyAnnexureFileName = string.Empty;
        /// <summary>
        /// Rows already written to the current annexure table. It is compared with
        /// intKarvyAnnexureBatchSize before each insert and reset to zero when a new table is
        /// started.
        /// </summary>
        private int intKarvyAnnexureSerialNo = 0;
        /// <summary>
        /// Batch number written into every row of the current annexure table; a new one is drawn
        /// for each new table.
        /// </summary>
        private string strKarvyAnnexureBatchNo = string.Empty;
        /// <summary>
        /// Annexure rows written across all batch tables, exposed through KarvyAnnexureNoOfRecords.
        /// </summary>
        private int intKarvyAnnexureNoOfRecords = 0;
        /// <summary>
        /// Maximum rows per annexure table before a new table is started; 50 unless the setter
        /// changes it.
        /// </summary>
        private int intKarvyAnnexureBatchSize = 50;
        /// <summary>
        /// Suffix of the annexure table name, starting at 1 and raised by one at each rollover so
        /// table names within a run differ.
        /// </summary>
        private int intKarvyAnnexureFileSerial = 1;
        /// <summary>
        /// Rows written to the MIS table; a failed MIS insert is logged and not counted.
        /// </summary>
        private int intMISFileNoOfRecords = 0;
        /// <summary>
        /// Set when a MIS table is being created; the cleanup after the loop closes the MIS
        /// connection only when it is true.
        /// </summary>
        private bool bExportMISFiles = false;
        /// <summary>
        /// Set when the first annexure table is created; the cleanup after the loop calls
        /// CloseKarvyAnnexureFile only when it is true.
        /// </summary>
        private bool bKarvyAnnexureFiles = false;
        /// <summary>
        /// Connection to the annexure folder. CreateKarvyAnnexureFile replaces it and its command,
        /// so the old pair must be closed before a new table is created.
        /// </summary>
        private OleDbConnection conKarvyAnnexure1Export = null;
        private OleDbCommand cmdKarvyAnnexure1ExportData = null;
        /// <summary>
        /// Source of annexure batch numbers, created once per instance, so all batch numbers of one
        /// instance come from one sequence.
        /// </summary>
        Random randToken = new Random();

        /// <summary>
        /// Read after a false result from ExportTransactions; database and file errors leave it
        /// unchanged and only go to the log.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return strErrMessage;
            }
        }
        /// <summary>
        /// Rows in the summary table; only purchase rows are counted.
        /// </summary>
        public int FundFileNoOfRecords
        {
            get
            {
                return intFundFileNoOfRecords;
            }
        }
        /// <summary>
        /// Rows written to the main transaction table across all calls on this instance.
        /// </summary>
        public int ExportedRecords
        {
            get
            {
                return intNoOfExportedRecords;
            }
        }
        /// <summary>
        /// Must be set before a "KARVY" export of type SIP, SWP or STP, because only then is the
        /// MIS connection opened on this folder.
        /// </summary>
        public string MISFilePath
        {
            set
            {
                strMISFilePath = value;
            }
        }
        /// <summary>
        /// MIS table name; needed in the same cases as MISFilePath.
        /// </summary>
        public string MISFileName
        {
            set
            {
                strMISFileName = value;
            }
        }
        /// <summary>
        /// Rows written to the MIS table.
        /// </summary>
        public int MISFileNoOfRecords
        {
            get
            {
                return intMISFileNoOfRecords;
            }
        }
        /// <summary>
        /// Rows per annexure table. With 0 or a negative value the rollover test is true before
        /// every insert, so each row gets its own table and the first table created stays empty.
        /// </summary>
        public int KarvyAnnexureBatchSize
        {
            set
            {
                intKarvyAnnexureBatchSize = value;
            }
        }
        /// <summary>
        /// Rows written to all annexure tables together.
        /// </summary>
        public int KarvyAnnexureNoOfRecords
        {
            get
            {
                return intKarvyAnnexureNoOfRecords;
            }
        }
        /// <summary>
        /// Folder for the annexure tables; must be set before any "KARVY" export, since the first
        /// table is created before any row is written.
        /// </summary>
        public string KarvyAnnexureFilePath
        {
            set
            {
                strKarvyAnnexureFilePath = value;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, and turns null
        /// into an empty string; for example it's becomes it''s.
        /// </summary>
        private static string EscapeQuote(string strValue)
        {
            return strValue == null ? string.Empty : strValue.Replace("'", "''");
        }
        /// <summary>
        /// Draws a new annexure batch number: the prefix followed by Random.Next(99999999), a value
        /// from 0 to 99999998 without padding, so the result is 4 to 11 characters, for example
        /// SMF4521 or SMF98765432.
        /// </summary>
        private void GenerateKarvyAnnexureBatchNo()
        {
            strKarvyAnnexureBatchNo = "SMF" + randToken.Next(99999999);
        }
        /// <summary>
        /// Opens a new Jet connection to the annexure folder and creates an empty annexure table in
        /// it, leaving connection and command in the fields for the inserts that follow. The caller
        /// must close the previous table first, because both fields are replaced.
        /// </summary>
        private void CreateKarvyAnnexureFile()
        {
            string strKarvyAnnexure1ExportData = string.Empty;
            string strConnectionKarvyAnnexure1 = string.Empty;

            // The previous connection and command are overwritten here; once replaced they can no
            // longer be closed through the fields.
            conKarvyAnnexure1Export = new OleDbConnection();
            cmdKarvyAnnexure1ExportData = new OleDbCommand();
            // Create new Karvy Annexure file
            strKarvyAnnexureFileName = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + "_" + intKarvyAnnexureFileSerial;
            // The table name built just above is hour and minute plus the file serial, for example
            // 0930_1 at 09:30 for the first table and 0930_2 after one rollover in that minute.
            // With the dBase property the data source is a folder and each table becomes a file in
            // it.
            strConnectionKarvyAnnexure1 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strKarvyAnnexureFilePath + ";Extended Properties=\"DBASE 5.0;\";";

            conKarvyAnnexure1Export.ConnectionString = strConnectionKarvyAnnexure1;
            conKarvyAnnexure1Export.Open();
            // Annexure inserts give values without column names, so the sixteen columns here fix
            // the order in which every annexure row must supply its values.
            strKarvyAnnexure1ExportData = "Create Table " + strKarvyAnnexureFileName + " (BatchNo char(20),SerialNo numeric(15),ImageRefNo char(15),AMCCode char(3),BrokerCode char(20),ARNCode char(20),SubBrokerCode char(15),FolioNo char(10),InvestorName char(70),HolderNo char(1),NonIndInvestor char(1),ACCOpeningSource char(20),DocType char(30),PANNo char(10),CPUnqNo char(20),POAType char(1))";
            cmdKarvyAnnexure1ExportData.CommandText = strKarvyAnnexure1ExportData;
            cmdKarvyAnnexure1ExportData.Connection = conKarvyAnnexure1Export;
            // A failure here throws to the caller: for the first table that is the outer catch of
            // ExportTransactions, which ends the export, and for a rollover it is the annexure
            // catch, which logs and moves on.
            cmdKarvyAnnexure1ExportData.ExecuteNonQuery();
        }
        /// <summary>
        /// Closes the current annexure connection if open and disposes its command. It relies on
        /// CreateKarvyAnnexureFile having run, since a null connection field would throw on the
        /// State check.
        /// </summary>
        private void CloseKarvyAnnexureFile()
        {
            if (conKarvyAnnexure1Export.State == ConnectionState.Open) conKarvyAnnexure1Export.Close();
            if (cmdKarvyAnnexure1ExportData != null) cmdKarvyAnnexure1ExportData.Dispose();
        }
        /// <summary>
        /// Runs a complete export and returns true when it reaches the end, even if single rows
        /// failed and were only logged; it returns false on the early no-data exits or when a
        /// query, table creation or other unguarded step throws. strDBFFilepath and
        /// strExcelFilePath are folders, strDBFFileName, strExcelFileName and strRemittName are
        /// tables in them, and strTransactiontype also chooses the MIS layout for "KARVY".
        /// </summary>
        public bool ExportTransactions(string strAMCCode, string strTransactiontype, string strAdminId, string strDBFFilepath, string strDBFFileName, string strExcelFilePath, string strExcelFileName, string strFromDate, string strToDate, int intExportOption, string strSelSchemeCode, string strRemittName)
        {
            string strFundCreateData = string.Empty;
            string strDOB = string.Empty;
            string strExpTransaction = string.Empty;
            string strMobileNo = string.Empty;
            int intRecordCount = 0;

            // Per-row text values; each is cleared at the start of every matched export row so
            // nothing carries over from the previous row.
            string d_FirstName = string.Empty;
            string d_JointName1 = string.Empty;
            string d_JointName2 = string.Empty;
            string d_Address1 = string.Empty;
            string d_Address2 = string.Empty;
            string d_Address3 = string.Empty;
            string d_Guardian = string.Empty;
            string d_Nominee = string.Empty;
            string d_Bank = string.Empty;
            string d_BankBranch = string.Empty;
            string d_NomineeRelation = string.Empty;
            string d_KYC = string.Empty;

            // Pieces of the "UTI" batch number, rebuilt for each UTI row.
            string strUFCCode = string.Empty;
            string strUserNumber = string.Empty;
            string strBatchNoFormat = string.Empty;
            string strBatchNo = string.Empty;
            string strRemittanceDate = string.Empty;
            string strDepositDate = string.Empty;

            // Payment values; all except d_PaymentMechanism2 are cleared per row, and that one is
            // assigned before it is read on the only path that reads it.
            string d_PaymentMechanism1 = string.Empty;
            string d_PaymentMechanism2 = string.Empty;
            string d_IFSCCode = string.Empty;
            string d_RTGSCode = string.Empty;
            string d_NEFTCode = string.Empty;

            string strTransAmcSchemeCode = string.Empty;
            string strTransSchemeCode = string.Empty;
            string strTrastnDate = string.Empty;
            string strTrastnTime = string.Empty;
            string strTrans = string.Empty;
            string strTransUnit = string.Empty;
            string strTransAmount = string.Empty;
            string strArrBranchName = string.Empty;
            string strTransTotalDues = string.Empty;
            string strEndDate = string.Empty;
            string strTransStartDate = string.Empty;
            string strTransInstID = string.Empty;
            string strSTPBaseId = string.Empty;
            string strPFromFolioNo = string.Empty;
            string strPFromCheckDigitNo = string.Empty;
            string strPAYMECBankID = string.Empty;
            string strBackupDatabase1 = string.Empty;

            string strSubBrokerCode = string.Empty;
            string strCloseAccount = string.Empty;
            string strFrequency = string.Empty;
            string strTaxStatus = string.Empty;

            // Serial number text and individual flag for the annexure row being built.
            string strKarvyAnnexureBatchSerialNo = string.Empty;
            string strKarvyAnnexureNonIndivInvestor = string.Empty;

            try
            {
                // Clears the shared status fields so a value left by an earlier call cannot be
                // mistaken for a failure of this query.
                intRetVal = 0;
                strErrorMessage = "";
                strQuery = "";

                // Opens a DataFetcher for this run; the finally block closes whichever instance df
                // holds when the method ends.
                df = new DataFetcher(MFCommonFunctions.MFConnString());
                // Text arguments are quoted and escaped, while intExportOption is an int and is
                // appended bare; for example AMC code AB1, type SIP and option 2 give Exec
                // stp_GetTransactionDetails 'AB1','SIP','<from>','<to>',2,'<scheme>'.
                strQuery = "Exec stp_GetTransactionDetails '" + EscapeQuote(strAMCCode) + "','" + EscapeQuote(strTransactiontype) + "','" + EscapeQuote(strFromDate) + "','" + EscapeQuote(strToDate) + "'," + intExportOption + ",'" + EscapeQuote(strSelSchemeCode) + "'";
                // ExecuteTable reports failure through the ref arguments rather than by throwing,
                // so intRetVal is checked right after.
                dtTransactionDetails = df.ExecuteTable(strQuery, ref intRetVal, ref strErrorMessage, 0);
                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("ExportTransaction.cs", "GetTransactionDetails", strErrorMessage, "MF");
                    return false;
                }

                // An empty period is reported through ErrorMessage and stops before any table or
                // file is created.
                if (dtTransactionDetails.Rows.Count == 0)
                {
                    strErrMessage = "No Records found.";
                    return false;
                }

                string strRTACode = "";
                // The RTA code decides every layout choice below. Trim is called on the result, so
                // a null return throws into the outer catch instead of reaching the empty check.
                strRTACode = MFCommonFunctions.GetRTACode(strAMCCode);
                if (String.IsNullOrEmpty(strRTACode.Trim()))
                {
                    strErrMessage = "RTA Code not found.";
                    LogWriter.WriteLog("ExportTransaction.cs", "RTACode", "RTA Code Not Found", "MF");
                    return false;
                }

                // The user lookup has its own catch so its failure is logged under a separate tag;
                // either way the method returns false before GetExportId runs.
                try
                {
                    dtUserDetails = new DataTable();
                    // The DataTable created on the line above is replaced at once by the returned
                    // table.
                    dtUserDetails = MFCommonFunctions.GetMappedUserList(strAdminId);
                    if (dtUserDetails.Rows.Count == 0)
                    {
                        strErrMessage = "No Records found.Users not mapped to this Admin.";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteLog("ExportTransaction.cs", "GetAllMappedUsers", ex.Message, "MF");
                    return false;
                }

                // Gets the export id before any transaction is recorded, because every
                // InsertTransactionDetails call stores it. On failure GetExportId returns "0", and
                // recording continues with that id.
                string strExportId = GetExportId(strAdminId, strDBFFileName);

                // Becomes true when at least one transaction has a mapped user; a failure inside
                // InsertTransactionDetails is only logged and still counts as found.
                bool transactionFound = false;

                if (intRetVal == 0)
                {

                    // Recording pass: each transaction is compared with the mapped users and
                    // recorded once on the first match. With T transactions and U users this is up
                    // to T×U string comparisons.
                    for (int i = 0; i < dtTransactionDetails.Rows.Count; i++)
                    {
                        for (int m = 0; m < dtUserDetails.Rows.Count; m++)
                        {
                            // Plain string equality on sUserId, so case and trailing spaces must
                            // agree between the two result sets.
                            if (dtTransactionDetails.Rows[i]["sUserId"].ToString() == dtUserDetails.Rows[m]["sUserId"].ToString())
                            {
                                transactionFound = true;
                                // Passes the trimmed sequence number, the user id, the hold nature
                                // code that chooses which holder names are recorded, and the
                                // admin, export id and RTA code.
                                InsertTransactionDetails(dtTransactionDetails.Rows[i]["nTransactionSeqNo"].ToString().Trim(), dtTransactionDetails.Rows[i]["sUserId"].ToString(), dtTransactionDetails.Rows[i]["nHoldNature"].ToString(), strAdminId, strExportId, strRTACode);
                                // Stops at the first matching user, so a user listed twice in the
                                // mapping does not record the same transaction twice.
                                break;
                            }
                        }
                    }

                    // None of the transactions belong to a mapped user; no export table exists
                    // yet, but GetExportId has already run.
                    if (!transactionFound)
                    {
                        strErrMessage = "No Records found.";
                        return false;
                    }

                    // Clears the status fields again because InsertTransactionDetails left its own
                    // values in them.
                    intRetVal = 0;
                    strErrorMessage = "";
                    strQuery = "";

                    dtExportTransactionDetails = new DataTable();
                    // Same arguments as the first read, run only after every matching transaction
                    // has been passed to InsertTransactionDetails.
                    strQuery = "Exec stp_GetExportTransactionDetails '" + EscapeQuote(strAMCCode) + "','" + EscapeQuote(strTransactiontype) + "','" + EscapeQuote(strFromDate) + "','" + EscapeQuote(strToDate) + "'," + intExportOption + ",'" + EscapeQuote(strSelSchemeCode) + "'";
                    dtExportTransactionDetails = df.ExecuteTable(strQuery, ref intRetVal, ref strErrorMessage, 0);
                    if (intRetVal != 0)
                    {
                        LogWriter.WriteLog("ExportTransaction.cs", "GetExportTransactionDetails", strErrorMessage, "MF");
                        return false;
                    }


                    // Main table connection and command; the command is reused for every row
                    // insert and disposed only after the loop.
                    OleDbConnection con1Export = new OleDbConnection();
                    OleDbCommand cmd1ExportData = new OleDbCommand();
                    // The folder in strDBFFilepath is the data source, so strDBFFileName names the
                    // table, and file, inside it.
                    string strFundsql = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strDBFFilepath + ";Extended Properties=\"DBASE 5.0;\";";

                    con1Export.ConnectionString = strFundsql;
                    con1Export.Open();
                    strFundCreateData = "";
                    try
                    {
                        // Each of the three named RTA codes gets its own column set built here;
                        // any other code falls to copying a prepared table, whose column names the
                        // default insert relies on.
                        if (strRTACode == "FRANKLIN")
                        {
                            strFundCreateData = "Create Table " + strDBFFileName + " (AMC_CODE char(15),BROKE_CD char(20),SBBR_CODE char(20),USER_CODE char(10),USR_TXN_NO char(15),APPL_NO char(20),FOLIO_NO char(13),CK_DIG_NO char(10),TRXN_TYPE char(7),SCH_CODE char(15),FIRST_NAME char(70),JONT_NAME1 char(35),JONT_NAME2 char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),PINCODE char(15),PHONE_OFF char(35),TRXN_DATE date,TRXN_TIME char(10),UNITS numeric(25,3),AMOUNT numeric(25,2),CLOS_AC_CH char(1),DOB char(10),GUARDIAN char(35),TAX_NUMBER char(40),PHONE_RES char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(50),ACCT_NO char(40),ACCT_TYPE char(5),BANK_NAME char(40),BR_NAME char(40),BANK_CITY char(35),REINV_TAG char(1),HOLD_NATUR char(2),OCC_CODE char(2),TAX_STATUS char(2),REMARKS char(100),STATE char(2),SUB_TRXN_T char(10),DIV_PY_MEC char(7),ECS_NO char(10),BANK_CODE char(40),ALT_FOLIO char(40),ALT_BROKER char(20),LOCATION char(10),RED_PY_MEC char(7),PRICING char(10),PAN_2_HLDR char(10),PAN_3_HLDR char(10),NOM_NAME char(70),NOM_RELAT char(40),GUARDIAN_P char(45),INSTRMNO char(15),UINNO char(15),VALID_PAN char(1),GVALID_PAN char(1),JH1VALPAN char(1),JH2VALPAN char(1),FORM6061RE char(1),JH1F6061RE char(1),JH2F6061RE char(1),GF6061RE char(1),REG_DATE char(15),FH_MIN char(15),JH1_MIN char(15),JH2_MIN char(15),GH_MIN char(15),NEFT_CODE char(11),RTGS_CODE char(11),KYC_FLAG char(1),POA_STAT char(1),MOD_TRXN char(1),SIGN_VF char(1),LOG char(70))";
                        }
                        else if (strRTACode == "KARVY")
                        {
                            // Adds MOBILE_NO and deposit, SIP and customer columns that the other
                            // layouts lack; the "KARVY" insert must use exactly these column
                            // names.
                            strFundCreateData = "Create Table " + strDBFFileName + " (AMC_CODE char(3),BROKE_CD char(20),SBBR_CODE char(15),USER_CODE char(10),USR_TXN_NO char(10),APPL_NO char(10),FOLIO_NO char(15),CK_DIG_NO char(10),TRXN_TYPE char(7),SCH_CODE char(5),FIRST_NAME char(70),JONT_NAME1 char(35),JONT_NAME2 char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),PINCODE char(15),PHONE_OFF char(35),MOBILE_NO char(15),TRXN_DATE date,TRXN_TIME char(10),UNITS Numeric(20,4),AMOUNT Numeric(20,2),CLOS_AC_CH char(1),DOB date,GUARDIAN char(35),TAX_NUMBER char(40),PHONE_RES char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(50),ACCT_NO char(40),ACCT_TYPE char(5),BANK_NAME char(40),BR_NAME char(40),BANK_CITY char(35),REINV_TAG char(1),HOLD_NATUR char(2),OCC_CODE char(2),TAX_STATUS char(2),REMARKS char(250),STATE char(2),PAN_2_HLDR char(40),PAN_3_HLDR char(40),Guard_PAN char(40),LOCATION char(10),UINNO char(15),FORM6061 char(1),FORM6061J1 char(1),FORM6061J2 char(1),PAY_MEC char(1),RTGS_CD char(11),NEFT_CD char(15),MICR_CD char(9),DEPBANK char(40),DEP_ACNO char(50),DEP_DATE date,DEP_RFNo char(25),SUB_TRXN_T char(6),SIP_RFNO char(25),SIP_RGDT date,NOM_NAME char(40),NOM_RELA char(40),KYC_FLG char(1),POA_STAT char(1),MOD_TRXN char(1),SIGN_VF char(1),CUST_ID char(12),LOG_WT char(70),LOG_PE char(70),DPID char(25),ClientID char(25),NRI_SOF char(25))";
                        }
                        else if (strRTACode == "DISPL")
                        {
                            // Column names differ from the "FRANKLIN" set (for example INSTRM_NO
                            // and UIN_NO), and ECS_NO and the holder MIN columns are numeric,
                            // which is why the "DISPL" insert writes those values without quotes.
                            strFundCreateData = "Create Table " + strDBFFileName + " (AMC_CODE char(3),BROKE_CD char(20),SBBR_CODE char(15),USER_CODE char(10),USR_TXN_NO char(10),APPL_NO char(20),FOLIO_NO char(10),CK_DIG_NO char(2),TRXN_TYPE char(7),SCH_CODE char(5),FIRST_NAME char(70),JONT_NAME1 char(35),JONT_NAME2 char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),PINCODE char(15),PHONE_OFF char(35), TRXN_DATE date,TRXN_TIME char(20),UNITS Numeric(20,4),AMOUNT Numeric(20,4),CLOS_AC_CH char(1),DOB date,GUARDIAN char(35),TAX_NUMBER char(40),PHONE_RES char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(50),ACCT_NO char(40),ACCT_TYPE char(5),BANK_NAME char(40),BR_NAME char(40),BANK_CITY char(35),REINV_TAG char(1),HOLD_NATUR char(2),OCC_CODE char(2),TAX_STATUS char(2),REMARKS char(200),STATE char(2),SUB_TRXN_T char(6),DIV_PY_MEC char(7),ECS_NO numeric(9),BANK_CODE char(40),ALT_FOLIO char(40),ALT_BROKER char(20),LOCATION char(10),RED_PY_MEC char(7),PRICING char(10),PAN_2_HLDR char(10),PAN_3_HLDR char(10),NOM_NAME char(70),NOM_RELAT char(40),GUARDIAN_P char(45),INSTRM_NO char(15),UIN_NO char(15),VALID_PAN char(1),G_VALID_PAN char(1),JH1_VALID_PAN char(1),JH2_VALID_PAN char(1),FORM_60_61_RECD char(1),JH1_F60_61_RECD char(1),JH2_F60_61_RECD char(1),G_F60_61_RECD char(1),G_SIP_CODE char(1),REG_DATE char(15),FH_MIN numeric(10),JH1_MIN numeric(10),JH2_MIN numeric(10),GH_MIN numeric(10),NEFT_CODE char(11), RTGS_CODE char(11), EMAIL_ACST char(1), MOBILE_NO char(15), DP_ID char(16), POA_type char(1),Trxn_Mode char(1), Trxn_Sign_Confn char(1))";
                        }
                        else
                        {
                            // Copy Created Master Transaction File
                            string strSourceFile = HttpContext.Current.Server.MapPath("Masters\\Transaction\\CAMS.dbf");
                            // The copy has its own catch so a missing master or an existing
                            // destination is logged specifically; File.Copy without the overwrite
                            // flag throws when the destination file already exists.
                            try
                            {
                                // The destination joins the folder and strDBFFileName with a
                                // backslash, and the inserts later address the same strDBFFileName
                                // as their table.
                                System.IO.File.Copy(strSourceFile, strDBFFilepath + "\\" + strDBFFileName);
                            }
                            catch (Exception er)
                            {
                                LogWriter.WriteLog("ExportTransaction.cs", "Copy table : Unable to Copy master Transaction File ", er.ToString(), "MF");
                                // Releases the main connection opened above before returning,
                                // since the finally block only closes the DataFetcher.
                                con1Export.Close();
                                cmd1ExportData.Dispose();
                                return false;
                            }
                        }

                        // Only the three layouts built above need a Create Table; for any other
                        // code the copied file already holds the table.
                        if (strRTACode == "FRANKLIN" || strRTACode == "KARVY" || strRTACode == "DISPL")   // other RTAs use the copied master file
                        {
                            cmd1ExportData.CommandText = strFundCreateData;
                            cmd1ExportData.Connection = con1Export;
                            cmd1ExportData.ExecuteNonQuery();
                        }

                    }
                    catch (Exception ex)
                    {
                        // Logs the full Create Table text as well as the exception, so the failing
                        // column definition can be found in the log.
                        LogWriter.WriteLog("ExportTransaction.cs", "Create table", strFundCreateData, "MF");
                        LogWriter.WriteLog("ExportTransaction.cs", "Create table : Unable to Create Transaction File ", ex.ToString(), "MF");
                        con1Export.Close();
                        cmd1ExportData.Dispose();
                        return false;
                    }
                    // Summary table connection and command, used for purchase rows only.
                    OleDbConnection con2Export = new OleDbConnection();
                    OleDbCommand cmd2ExportData = new OleDbCommand();
                    // Remittance connection for the "UTI" AMC code; for other codes it is never
                    // opened, and closing an unopened OleDbConnection at the end does nothing.
                    OleDbConnection conUTIExport = new OleDbConnection();
                    OleDbCommand cmdUTIExportData = new OleDbCommand();
                    // The summary and remittance tables share the folder in strExcelFilePath, each
                    // through its own connection.
                    string strBoisql = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strExcelFilePath + ";Extended Properties=\"DBASE 5.0;\";";
                    string strInsertFundExportData = string.Empty;
                    string strInsertRemitt = string.Empty;
                    // The "UTI" summary layout adds AMTDEPOSITBANK and a remittance table is
                    // created beside it; other AMC codes get only the eight-column summary table.
                    if (strAMCCode == "UTI")
                    {
                        strInsertFundExportData = "Create Table " + strExcelFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70),AMTDEPOSITBANK char(20))";
                        strInsertRemitt = "Create Table " + strRemittName + " (Scheme_Code char(15),UFC_Code char(3),BatchNo char(10),Remittance_Date char(15),Deposit_Date char(15),Sale char(1),AMOUNT numeric(25,2))";
                    }
                    else
                    {
                        strInsertFundExportData = "Create Table " + strExcelFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70))";
                    }
                    con2Export.ConnectionString = strBoisql;
                    con2Export.Open();
                    cmd2ExportData.CommandText = strInsertFundExportData;
                    cmd2ExportData.Connection = con2Export;
                    // Creates the summary table before any row is processed, so it exists even
                    // when no purchase row follows.
                    cmd2ExportData.ExecuteNonQuery();

                    if (strAMCCode == "UTI")
                    {
                        // A second connection to the same folder carries the remittance inserts.
                        conUTIExport.ConnectionString = strBoisql;
                        conUTIExport.Open();
                        cmdUTIExportData.CommandText = strInsertRemitt;
                        cmdUTIExportData.Connection = conUTIExport;
                        cmdUTIExportData.ExecuteNonQuery();
                    }

                    // Stays null unless the RTA code is "KARVY" and the export type is SIP, SWP or
                    // STP.
                    OleDbConnection con3ExportMIS = null;
                    OleDbCommand cmd3ExpoartMISData = null;
                    if (strRTACode == "KARVY")
                    {
                        // The first annexure table is created before the loop and its batch number
                        // drawn right after; both must exist before the first annexure insert.
                        bKarvyAnnexureFiles = true;
                        CreateKarvyAnnexureFile();
                        GenerateKarvyAnnexureBatchNo();

                        // The MIS layout follows the export type passed in, not each row's own
                        // type; other export types get no MIS table.
                        if (strTransactiontype == "SIP" || strTransactiontype == "SWP" || strTransactiontype == "STP")
                        {
                            bExportMISFiles = true;
                            con3ExportMIS = new OleDbConnection();
                            cmd3ExpoartMISData = new OleDbCommand();
                            string strSIPMISql = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strMISFilePath + ";Extended Properties=\"DBASE 5.0;\";";
                            con3ExportMIS.ConnectionString = strSIPMISql;
                            con3ExportMIS.Open();
                            strExpTransaction = "";
                            if (strTransactiontype == "SIP")
                            {
                                // SIP layout, split over two strings; its insert names every
                                // column except Date_of_Birth, which is left empty.
                                strExpTransaction = "Create Table " + strMISFileName + " (Fund char(3),Schemecode char(5),Option1 char(1),Account_number char(15),Investor_name char(70),Frequency char(1),Starting_Date date,Ending_Date	date,No_of_Instalments numeric(3,0),Amount numeric(25,2),Agent_Code char(20),SIP_Ref_No char(10),Appl_No char(10),Dep_Bank_Name char(40),SIP_Due_date date,Nominee_Name char(40),Nominee_Relation char(40),Date_of_Birth date,";
                                strExpTransaction += "Insurance_Flag char(1),Pan_Number char(10),DOC_Category char(200),DOC_Number char(100),Remarks char(250))";
                            }
                            else if (strTransactiontype == "SWP")
                            {
                                // SWP layout; its Type column receives the option value from
                                // Utils.GetOptionExportValue.
                                strExpTransaction = "Create Table " + strMISFileName + " (Fund char(3),Schemecode char(5),Option1 char(1),Acno char(15),Investor_name char(70),Frequency char(1),Starting_Date date,Ending_Date date,No_of_Instalments numeric(3,0),Amount numeric(25,2),Agent_Code char(20),SWD_Ref_No	char(10),Appl_No char(10),Bank_Name char(40),SWD_Due_date date,Type char(1))";
                            }
                            else if (strTransactiontype == "STP")
                            {
                                // STP layout with from-scheme (F) and to-scheme (T) columns; only
                                // rows whose type ends up as SO are written to it.
                                strExpTransaction = "Create Table " + strMISFileName + " (Fund char(3),FSchemecode char(5),FOption char(1),Acno char(15),Investor_name char(70),TSchemecode char(5),TOption char(1),Frequency char(1),Starting_Date date,Ending_Date date,No_of_Instalments numeric(3,0),Amount numeric(25,2),Agent_Code char(20),STP_Ref_No char(10),Appl_No char(10),Bank_Name char(40),STP_Due_date date,Type char(1))";
                            }

                            cmd3ExpoartMISData.CommandText = strExpTransaction;
                            cmd3ExpoartMISData.Connection = con3ExportMIS;
                            // A failure creating the MIS table throws to the outer catch and the
                            // whole export returns false.
                            cmd3ExpoartMISData.ExecuteNonQuery();
                        }
                    }
                    // Values used while building each row. strInfo and the strECSNo to strFSIPCode
                    // group are not part of the per-row reset below.
                    string strInsertTrans = string.Empty;
                    string strInfo = string.Empty;
                    string strECSNo = string.Empty;
                    string strBankCode = string.Empty;
                    string strAltFolioNo = string.Empty;
                    string strAltBroker = string.Empty;
                    string strPricing = string.Empty;
                    string strInstrumentNo = string.Empty;
                    string strFSIPCode = string.Empty;
                    string strFTseq = string.Empty;
                    string strVal1 = string.Empty;
                    string strVal2 = string.Empty;
                    string strTrasnDispatchDate = string.Empty;
                    string strTransCertificate = string.Empty;
                    string strAMCAMCCode = string.Empty;
                    string strFSP = string.Empty;
                    string strMSP = string.Empty;
                    string strMN1 = string.Empty;
                    string strGH1 = string.Empty;
                    string sDBPAN = string.Empty;
                    string strAccNo = string.Empty;
                    string strAMCCodeExp = string.Empty;
                    string strCustomerNo = string.Empty;
                    string strTrand = string.Empty;
                    string strTcert = string.Empty;
                    string datADF = string.Empty;
                    string strKarvyFrequency = string.Empty;
                    string strKarvyFlag = string.Empty;
                    string strKarvyCode = string.Empty;
                    string strKarvyDescription = string.Empty;
                    string strKarvyDocNo = string.Empty;
                    string strInsertSIP = string.Empty;
                    string strInsertKarvyAnnexure = string.Empty;
                    // Parsed units and amount; reset per row and used only to decide whether the
                    // text values are blanked or reformatted.
                    decimal nTrxnAmount = 0;
                    decimal nTrxnUnit = 0;

                    if (dtExportTransactionDetails.Rows.Count > 0)
                    {
                        // Writing pass: each export row is matched to the mapped users as in the
                        // recording pass, and the user scan stops at the first match unless the
                        // main insert fails.
                        for (int i = 0; i < dtExportTransactionDetails.Rows.Count; i++)
                        {
                            for (int m = 0; m < dtUserDetails.Rows.Count; m++)
                            {
                                if (dtExportTransactionDetails.Rows[i]["sUserId"].ToString() == dtUserDetails.Rows[m]["sUserId"].ToString())
                                {
                                    // Resets every per-row value so a field absent from this row
                                    // cannot carry the previous row's value into its insert.
                                    d_FirstName = string.Empty;
                                    d_JointName1 = string.Empty;
                                    d_JointName2 = string.Empty;
                                    d_Address1 = string.Empty;
                                    d_Address2 = string.Empty;
                                    d_Address3 = string.Empty;
                                    d_Guardian = string.Empty;
                                    d_Nominee = string.Empty;
                                    d_Bank = string.Empty;
                                    d_BankBranch = string.Empty;
                                    strTransSchemeCode = string.Empty;
                                    strTransAmcSchemeCode = string.Empty;
                                    nTrxnUnit = 0;
                                    nTrxnAmount = 0;
                                    strTrans = string.Empty;
                                    strFTseq = string.Empty;
                                    strCloseAccount = string.Empty;
                                    strTransUnit = string.Empty;
                                    strTransAmount = string.Empty;
                                    strTransStartDate = string.Empty;
                                    strTransInstID = string.Empty;
                                    strVal1 = string.Empty;
                                    strVal2 = string.Empty;
                                    strTrasnDispatchDate = string.Empty;
                                    strTransCertificate = string.Empty;
                                    d_KYC = string.Empty;
                                    strTrastnDate = string.Empty;
                                    // TRXN_TIME is the clock time at which this row is prepared,
                                    // not a time from the data.
                                    strTrastnTime = DateTime.Now.ToString("HH:mm:ss");
                                    d_NomineeRelation = string.Empty;
                                    d_PaymentMechanism1 = string.Empty;
                                    d_RTGSCode = string.Empty;
                                    d_IFSCCode = string.Empty;
                                    d_NEFTCode = string.Empty;
                                    strSTPBaseId = string.Empty;
                                    strBatchNo = string.Empty;
                                    strRemittanceDate = string.Empty;
                                    strDepositDate = string.Empty;
                                    strArrBranchName = "";
                                    strPFromFolioNo = string.Empty;
                                    strPFromCheckDigitNo = string.Empty;
                                    strFSP = string.Empty;
                                    strMSP = string.Empty;
                                    strMN1 = string.Empty;
                                    strGH1 = string.Empty;
                                    strCustomerNo = string.Empty;
                                    strTrand = string.Empty;
                                    strTcert = string.Empty;
                                    strAccNo = string.Empty;
                                    strAMCCodeExp = string.Empty;
                                    strTaxStatus = string.Empty;
                                    sDBPAN = string.Empty;
                                    strSubBrokerCode = string.Empty;
                                    strKarvyAnnexureNonIndivInvestor = string.Empty;
                                    strBackupDatabase1 = string.Empty;
                                    strPAYMECBankID = string.Empty;

                                    // The user id is also written as the "KARVY" CUST_ID and the
                                    // annexure CPUnqNo.
                                    strCustomerNo = EscapeQuote(dtExportTransactionDetails.Rows[i]["sUserId"].ToString());
                                    // Broker code; for "KARVY" the text between its first and
                                    // second hyphen also becomes the ARN part used in LOG_PE and
                                    // the annexure.
                                    strAMCCodeExp = EscapeQuote(dtExportTransactionDetails.Rows[i]["sBrokerCode"].ToString());
                                    // Left unescaped because SI and TI rows may replace it; it is
                                    // escaped once after those replacements.
                                    strFTseq = dtExportTransactionDetails.Rows[i]["nTransactionSeqNo"].ToString().Trim();
                                    strTaxStatus = EscapeQuote(dtExportTransactionDetails.Rows[i]["sTaxStatus"].ToString().Trim());
                                    strSubBrokerCode = EscapeQuote(dtExportTransactionDetails.Rows[i]["sSubBrokerCode"].ToString());
                                    sDBPAN = EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderPANNo"].ToString());
                                    strAMCAMCCode = EscapeQuote(dtExportTransactionDetails.Rows[i]["sAMCAMCCode"].ToString().Trim());
                                    strTransSchemeCode = dtExportTransactionDetails.Rows[i]["sSchemeCode"].ToString().Trim();
                                    strTransAmcSchemeCode = EscapeQuote(dtExportTransactionDetails.Rows[i]["sAMCSchemeCode"].ToString().Trim());
                                    // DOB arrives as the DataTable's text form; an empty value
                                    // stays empty and anything else is reparsed below, so an
                                    // unparsable value throws into the outer catch and ends the
                                    // export.
                                    strDOB = dtExportTransactionDetails.Rows[i]["dtDateOfBirth"].ToString().Trim();

                                    // "KARVY" and "DISPL" get day-first dates and every other code
                                    // month-first.
                                    if (strRTACode == "KARVY" || strRTACode == "DISPL")
                                    {
                                        if (!String.IsNullOrEmpty(strDOB.Trim())) strDOB = Convert.ToDateTime(strDOB).ToString("dd/MM/yyyy");
                                    }
                                    else
                                    {
                                        if (!String.IsNullOrEmpty(strDOB.Trim())) strDOB = Convert.ToDateTime(strDOB).ToString("MM/dd/yyyy");
                                    }
                                    // 1 January 1900 is treated as no date; it formats to
                                    // 01/01/1900 in both day-first and month-first order, so one
                                    // comparison covers every RTA code.
                                    if (strDOB == "01/01/1900") strDOB = "";

                                    // TRXN_DATE is always today in the RTA's order, not a date
                                    // from the row.
                                    if (strRTACode == "KARVY" || strRTACode == "DISPL")
                                    {
                                        strTrastnDate = DateTime.Today.ToString("dd/MM/yyyy");
                                    }
                                    else
                                    {
                                        strTrastnDate = DateTime.Today.ToString("MM/dd/yyyy");
                                    }
                                    if (strRTACode == "KARVY")
                                    {
                                        // "KARVY" log string for LOG_WT: month-first date, time
                                        // and sequence number joined by $, in the form
                                        // MMddyyyy$HH:mm:ss$seq.
                                        strTrand = DateTime.Today.ToString("MMddyyyy") + "$" + DateTime.Now.ToString("HH:mm:ss") + "$" + strFTseq;
                                        // For a broker code such as ARN-4321 the part 4321 is
                                        // kept; without a hyphen it stays empty. strTcert then
                                        // joins AMC code, that part and the sequence number with
                                        // ~, for example AB1~4321~12345.
                                        if (strAMCCodeExp.Trim().Contains("-"))
                                        {
                                            string[] words = strAMCCodeExp.Split('-');
                                            strBackupDatabase1 = words[1].ToString();
                                        }
                                        strTcert = strAMCAMCCode + "~" + strBackupDatabase1 + "~" + strFTseq;
                                    }
                                    else if (strRTACode == "FRANKLIN")
                                    {
                                        // "FRANKLIN" log string for LOG: day-first date, time,
                                        // client IP, server IP and sequence number joined by $;
                                        // the other codes leave strTrand empty.
                                        strTrand = DateTime.Today.ToString("ddMMyyyy") + "$" + DateTime.Now.ToString("HH:mm:ss") + "$";
                                        strTrand += EscapeQuote(dtExportTransactionDetails.Rows[i]["sClientIPAddress"].ToString().Trim()) + "$";
                                        strTrand += EscapeQuote(dtExportTransactionDetails.Rows[i]["sServerIPAddress"].ToString().Trim()) + "$";
                                        strTrand += strFTseq;
                                    }
                                    if (strTrastnDate == "01/01/1900") strTrastnDate = "";
                                    // Holder MIN values are kept raw because the "DISPL" insert
                                    // appends them unquoted into numeric columns, and only when
                                    // present.
                                    strFSP = dtExportTransactionDetails.Rows[i]["sFirstHolderMIN"].ToString();
                                    strMSP = dtExportTransactionDetails.Rows[i]["sSecondHolderMIN"].ToString();
                                    strMN1 = dtExportTransactionDetails.Rows[i]["sThirdHolderMIN"].ToString();
                                    strGH1 = dtExportTransactionDetails.Rows[i]["sGuradianMIN"].ToString();
                                    // For "UTI" the REMARKS value becomes a batch number: 6, the
                                    // row's remittance code, a user number of 2 for "CAMS" or 3
                                    // for "KARVY" (empty for other codes) and today's ddMMyy.
                                    // Remittance code R1 under "CAMS" gives 6R12 followed by the
                                    // six date digits.
                                    if (strAMCCode == "UTI")
                                    {
                                        strUFCCode = "";
                                        strUserNumber = "";
                                        strBatchNoFormat = "";
                                        if (strRTACode == "CAMS")
                                        {
                                            strUserNumber = "2";
                                        }
                                        else if (strRTACode == "KARVY")
                                        {
                                            strUserNumber = "3";
                                        }
                                        strUFCCode = EscapeQuote(dtExportTransactionDetails.Rows[i]["sRemittanceCode"].ToString());
                                        // Remittance and deposit dates are both today; they go to
                                        // the remittance table with the batch number.
                                        strRemittanceDate = DateTime.Today.ToString("dd/MM/yyyy");
                                        strDepositDate = DateTime.Today.ToString("dd/MM/yyyy");
                                        strBatchNoFormat = DateTime.Today.ToString("ddMMyy");
                                        strBatchNo = "6" + strUFCCode + strUserNumber + strBatchNoFormat;
                                        strArrBranchName = strBatchNo;
                                    }
                                    else
                                    {
                                        // Other AMC codes put the row's remarks in REMARKS.
                                        strArrBranchName = EscapeQuote(dtExportTransactionDetails.Rows[i]["sRemarks"].ToString());
                                    }
                                    strTrans = EscapeQuote(dtExportTransactionDetails.Rows[i]["sTransactionType"].ToString().Trim());
                                    strCloseAccount = EscapeQuote(dtExportTransactionDetails.Rows[i]["sCloseAccount"].ToString().Trim());
                                    // Units, amount and instalment id are kept as text here and
                                    // then blanked, reformatted or left as read below.
                                    strTransUnit = dtExportTransactionDetails.Rows[i]["nUnits"].ToString().Trim();
                                    strTransAmount = dtExportTransactionDetails.Rows[i]["nAmount"].ToString().Trim();
                                    strTransInstID = dtExportTransactionDetails.Rows[i]["nInstallmentId"].ToString().Trim();

                                    // Start date and base sequence apply only to periodic and
                                    // switch rows; the raw type is tested here, before SIP and SWP
                                    // are renamed.
                                    if (strTrans == "SIP" || strTrans == "SWP" || strTrans == "STP" || strTrans == "TI" || strTrans == "TO")
                                    {
                                        strTransStartDate = dtExportTransactionDetails.Rows[i]["dtStartDate"].ToString().Trim();
                                        strSTPBaseId = dtExportTransactionDetails.Rows[i]["nBaseTransactionSeqNo"].ToString().Trim();
                                        if (strRTACode == "KARVY" || strRTACode == "DISPL")
                                        {
                                            if (!String.IsNullOrEmpty(strTransStartDate.Trim())) strTransStartDate = Convert.ToDateTime(strTransStartDate).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            if (!String.IsNullOrEmpty(strTransStartDate.Trim())) strTransStartDate = Convert.ToDateTime(strTransStartDate).ToString("MM/dd/yyyy");
                                        }
                                        // Same 1900 check as for DOB; an empty start date later
                                        // drops the optional start-date column.
                                        if (strTransStartDate == "01/01/1900") strTransStartDate = "";
                                    }

                                    // SIP rows are exported as purchases (P) and SWP rows as
                                    // redemptions (R); every later test uses these renamed codes.
                                    if (strTrans == "SIP") strTrans = "P";
                                    else if (strTrans == "SWP") strTrans = "R";

                                    // A purchase is written by amount, so units are blanked and
                                    // UNITS will be left out of the column list.
                                    if (strTrans == "P")
                                    {
                                        strTransUnit = "";
                                    }
                                    else if (strTrans == "SI")
                                    {
                                        strFTseq = dtExportTransactionDetails.Rows[i]["nBaseTransactionSeqNo"].ToString().Trim();
                                        strTransUnit = "";
                                        strTransAmount = "";
                                    }
                                    else if (strTrans == "SO" || strTrans == "R")
                                    {
                                        if (strCloseAccount == "Y")
                                        {
                                            strTransUnit = "";
                                            strTransAmount = "";
                                        }
                                    }

                                    // TI rows become SI and take their sequence number from
                                    // GetExportSTPInDetails, looked up from the base sequence, the
                                    // TO type and the instalment id; TO becomes SO. "DISPL"
                                    // repeats this exactly.
                                    if (strRTACode == "KARVY")
                                    {
                                        if (strTrans == "TI")
                                        {
                                            strTrans = "SI";
                                            strFTseq = dtExportTransactionDetails.Rows[i]["nBaseTransactionSeqNo"].ToString().Trim();
                                            strFTseq = MFCommonFunctions.GetExportSTPInDetails(strFTseq, "TO", strTransInstID);
                                        }
                                        else if (strTrans == "TO")
                                        {
                                            strTrans = "SO";
                                        }
                                    }

                                    // Same as above, except that the outgoing leg is renamed STPO.
                                    if (strRTACode == "FRANKLIN")
                                    {
                                        if (strTrans == "TI")
                                        {
                                            strTrans = "SI";
                                            strFTseq = dtExportTransactionDetails.Rows[i]["nBaseTransactionSeqNo"].ToString().Trim();
                                            strFTseq = MFCommonFunctions.GetExportSTPInDetails(strFTseq, "TO", strTransInstID);
                                        }
                                        else if (strTrans == "TO")
                                        {
                                            strTrans = "STPO";
                                        }
                                    }

                                    if (strRTACode == "DISPL")
                                    {
                                        if (strTrans == "TI")
                                        {
                                            strTrans = "SI";
                                            strFTseq = dtExportTransactionDetails.Rows[i]["nBaseTransactionSeqNo"].ToString().Trim();
                                            strFTseq = MFCommonFunctions.GetExportSTPInDetails(strFTseq, "TO", strTransInstID);
                                        }
                                        else if (strTrans == "TO")
                                        {
                                            strTrans = "SO";
                                        }
                                    }

                                    // Escaped only now, after every step that can replace the
                                    // sequence number, since it goes into quoted values in several
                                    // tables.
                                    strFTseq = EscapeQuote(strFTseq);

                                    // Units that parse are rounded to four places for "FRANKLIN"
                                    // and "DISPL", for example 12.345678 becomes 12.3457; other
                                    // codes keep the text as read.
                                    if (Decimal.TryParse(strTransUnit, out nTrxnUnit))
                                    {
                                        if (strRTACode == "FRANKLIN" || strRTACode == "DISPL")
                                        {
                                            nTrxnUnit = Math.Round(nTrxnUnit, 4);
                                            strTransUnit = nTrxnUnit.ToString("0.0000");
                                        }

                                        // Zero or negative units are blanked, which removes UNITS
                                        // from the column list; the amount check below does the
                                        // same for AMOUNT.
                                        if (nTrxnUnit <= 0)
                                            strTransUnit = "";
                                    }
                                    if (Decimal.TryParse(strTransAmount, out nTrxnAmount))
                                    {
                                        if (nTrxnAmount <= 0)
                                            strTransAmount = "";
                                    }

                                    // For "KARVY" the scheme bank name and account number become
                                    // DEPBANK and DEP_ACNO, the sequence number DEP_RFNo and
                                    // today's date DEP_DATE; strVal1 is also reused in the summary
                                    // and MIS tables.
                                    if (strRTACode == "KARVY")
                                    {
                                        strVal1 = EscapeQuote(dtExportTransactionDetails.Rows[i]["sSchemeBankName"].ToString().Trim());
                                        strVal2 = EscapeQuote(dtExportTransactionDetails.Rows[i]["sSchemeBankAccountNo"].ToString().Trim());
                                        strTransCertificate = strFTseq.Trim();
                                        strTrasnDispatchDate = strTrastnDate;
                                    }
                                    // Names, addresses, guardian, nominee and bank names go
                                    // through Utils.ReplaceApostrophe rather than EscapeQuote
                                    // before being quoted.
                                    d_FirstName = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sFirstName"].ToString());
                                    d_JointName1 = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sJointName1"].ToString());
                                    d_JointName2 = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sJointName2"].ToString());
                                    d_Address1 = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sAddress1"].ToString());
                                    d_Address2 = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sAddress2"].ToString());
                                    d_Address3 = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sAddress3"].ToString());
                                    d_Guardian = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sGuardian"].ToString());
                                    d_Nominee = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sNomineeName"].ToString());
                                    d_Bank = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sBankName"].ToString());
                                    d_BankBranch = Utils.ReplaceApostrophe(dtExportTransactionDetails.Rows[i]["sBranchName"].ToString());
                                    d_NomineeRelation = EscapeQuote(dtExportTransactionDetails.Rows[i]["sNomineeRelation"].ToString());

                                    d_KYC = dtExportTransactionDetails.Rows[i]["sKYC"].ToString();

                                    // A relation without a nominee name is dropped, and any KYC
                                    // value other than Y after trimming and upper-casing is
                                    // written as N.
                                    if (d_Nominee.Trim() == "") d_NomineeRelation = "";
                                    if (d_KYC.ToUpper().Trim() != "Y") d_KYC = "N";

                                    // For "KARVY" and "DISPL" the row's PAYMEC decides where its
                                    // code goes: N fills the NEFT code, R the RTGS code and E the
                                    // IFSC code, which only "KARVY" writes (as MICR_CD); other
                                    // values leave all three empty.
                                    d_PaymentMechanism1 = EscapeQuote(dtExportTransactionDetails.Rows[i]["sPAYMEC"].ToString());
                                    if (strRTACode == "KARVY" || strRTACode == "DISPL")
                                    {
                                        d_PaymentMechanism1 = EscapeQuote(dtExportTransactionDetails.Rows[i]["sPAYMEC"].ToString());
                                        if (d_PaymentMechanism1 == "N")
                                            d_NEFTCode = EscapeQuote(dtExportTransactionDetails.Rows[i]["sPAYMECCode"].ToString().Trim());
                                        else if (d_PaymentMechanism1 == "R")
                                            d_RTGSCode = EscapeQuote(dtExportTransactionDetails.Rows[i]["sPAYMECCode"].ToString().Trim());
                                        else if (d_PaymentMechanism1 == "E")
                                            d_IFSCCode = EscapeQuote(dtExportTransactionDetails.Rows[i]["sPAYMECCode"].ToString().Trim());
                                    }
                                    else if (strRTACode == "CAMS")
                                    {
                                        d_PaymentMechanism1 = EscapeQuote(dtExportTransactionDetails.Rows[i]["sUSERCAMSPAYMEC"].ToString());
                                        strPAYMECBankID = EscapeQuote(dtExportTransactionDetails.Rows[i]["sPAYMECBankId"].ToString());
                                        if (d_PaymentMechanism1.Trim() == "CHEQUE")
                                        {
                                            d_PaymentMechanism1 = "CHEQUE";
                                            strPAYMECBankID = "";
                                        }
                                        else
                                        {
                                            d_PaymentMechanism2 = EscapeQuote(dtExportTransactionDetails.Rows[i]["sCAMSPAYMEC"].ToString().Trim());
                                            if (d_PaymentMechanism2 == "")
                                            {
                                                d_PaymentMechanism2 = "CHEQUE";
                                                strPAYMECBankID = "";
                                            }
                                            d_PaymentMechanism1 = d_PaymentMechanism2;
                                        }
                                        strInfo = d_PaymentMechanism1;
                                    }

                                    // A folio stored as 12345/6 is split into folio 12345 and
                                    // check digit 6; without a slash the check digit stays empty,
                                    // and any part after a second slash is dropped.
                                    strPFromFolioNo = EscapeQuote(dtExportTransactionDetails.Rows[i]["sFolioNo"].ToString());

                                    // split the check digit from the folio number
                                    if (strPFromFolioNo.Contains("/"))
                                    {
                                        string[] strFolioWords = strPFromFolioNo.Split('/');
                                        strPFromFolioNo = strFolioWords[0].ToString();
                                        strPFromCheckDigitNo = strFolioWords[1].ToString();
                                    }


                                    // The column list has four variants depending on whether units
                                    // and amount are blank; the values appended below follow the
                                    // same four cases, so both places must change together. A
                                    // blank number is left out rather than written as empty text.
                                    if (strRTACode == "FRANKLIN")
                                    {
                                        if (strTransUnit == "" && strTransAmount == "")
                                        {
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG) Values('";
                                            strInsertTrans = strInsertTrans + strAMCAMCCode + "',";
                                        }
                                        else if (strTransUnit == "")
                                        {
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG) Values('";
                                            strInsertTrans = strInsertTrans + strAMCAMCCode + "',";
                                        }
                                        else if (strTransAmount == "")
                                        {
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG) Values('";
                                            strInsertTrans = strInsertTrans + strAMCAMCCode + "',";
                                        }
                                        else
                                        {
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG) Values('";
                                            strInsertTrans = strInsertTrans + strAMCAMCCode + "',";
                                        }
                                    }

                                    else if (strRTACode == "KARVY")
                                    {
                                        if (strTransUnit == "" && strTransAmount == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,";
                                        else if (strTransUnit == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,AMOUNT,";
                                        else if (strTransAmount == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,UNITS,";
                                        else
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,";

                                        // SIP_RGDT is named only when a start date exists,
                                        // matching the conditional value further down.
                                        strInsertTrans += "CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,PAN_2_HLDR,PAN_3_HLDR,Guard_PAN,LOCATION,UINNO,FORM6061,FORM6061J1,FORM6061J2,PAY_MEC,RTGS_CD,NEFT_CD,MICR_CD,DEPBANK,DEP_ACNO,DEP_DATE,DEP_RFNo,SUB_TRXN_T,SIP_RFNO,";
                                        if (strTransStartDate.Trim() != "")
                                        {
                                            strInsertTrans += "SIP_RGDT,";
                                        }
                                        // Closes the column list and opens the values with the AMC
                                        // code; the common values appended next start with the
                                        // broker code.
                                        strInsertTrans = strInsertTrans + "NOM_NAME,NOM_RELA,KYC_FLG,POA_STAT,MOD_TRXN,SIGN_VF,CUST_ID,LOG_WT,LOG_PE,DPID,ClientID,NRI_SOF) Values('" + strAMCAMCCode + "',";
                                    }
                                    else if (strRTACode == "DISPL")
                                    {
                                        // "DISPL" uses the same four-way choice, then optional
                                        // columns: ECS_NO, ALT_FOLIO, REG_DATE and the four MIN
                                        // columns are each named only when their value is present,
                                        // and the "DISPL" values below repeat each test in the
                                        // same order.
                                        if (strTransUnit == "" && strTransAmount == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,";
                                        else if (strTransUnit == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,";
                                        else if (strTransAmount == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,";
                                        else
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,";

                                        strInsertTrans += "CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,";
                                        if (strECSNo.Trim() != "")
                                        {
                                            strInsertTrans += "ECS_NO,";
                                        }
                                        strInsertTrans += "BANK_CODE,";
                                        if (strAltFolioNo.Trim() != "")
                                        {
                                            strInsertTrans += "ALT_FOLIO,";
                                        }
                                        strInsertTrans += "ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRM_NO,UIN_NO,VALID_PAN,G_VALID_PAN,JH1_VALID_PAN,JH2_VALID_PAN,FORM_60_61_RECD,JH1_F60_61_RECD,JH2_F60_61_RECD,G_F60_61_RECD,G_SIP_CODE";
                                        if (strTransStartDate.Trim() != "")
                                        {
                                            strInsertTrans += ",REG_DATE";
                                        }
                                        if (strFSP.Trim() != "")
                                        {
                                            strInsertTrans += ",FH_MIN";
                                        }
                                        if (strMSP.Trim() != "")
                                        {
                                            strInsertTrans += ",JH1_MIN";
                                        }
                                        if (strMN1.Trim() != "")
                                        {
                                            strInsertTrans += ",JH2_MIN";
                                        }
                                        if (strGH1.Trim() != "")
                                        {
                                            strInsertTrans += ",GH_MIN";
                                        }
                                        // Fixed tail whose values come last in the "DISPL" value
                                        // list.
                                        strInsertTrans += ", NEFT_CODE, RTGS_CODE, EMAIL_ACST, MOBILE_NO, DP_ID, POA_type,Trxn_Mode, Trxn_Sign_Confn";
                                        strInsertTrans = strInsertTrans + ") Values('" + strAMCAMCCode + "',";
                                    }
                                    else
                                    {
                                        // Columns of the copied master table; names such as
                                        // SIP_REG_DATE, FIRST_HLDR_MIN and TRXN_SIGN must exist in
                                        // that master file.
                                        if (strTransUnit == "" && strTransAmount == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,";
                                        else if (strTransUnit == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,";
                                        else if (strTransAmount == "")
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,";
                                        else
                                            strInsertTrans = "Insert into " + strDBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,";

                                        strInsertTrans += "CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,";
                                        if (strECSNo.Trim() != "")
                                        {
                                            strInsertTrans += "ECS_NO,";
                                        }
                                        strInsertTrans += "BANK_CODE,";
                                        if (strAltFolioNo.Trim() != "")
                                        {
                                            strInsertTrans += "ALT_FOLIO,";
                                        }
                                        strInsertTrans += "ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,GSIP_CODE,";
                                        if (strTransStartDate.Trim() != "")
                                        {
                                            strInsertTrans += "SIP_REG_DATE,";
                                        }
                                        // Ends the default column list with the MIN, bank code and
                                        // flag columns, then opens the values with the AMC code.
                                        strInsertTrans = strInsertTrans + "FIRST_HLDR_MIN,JH1_MIN,JH2_MIN,GUARDIAN_MIN,NEFT_CODE,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRXN_SIGN) Values('" + strAMCAMCCode + "',";
                                    }

                                    // Values shared by every layout, in column-list order: broker
                                    // code, sub-broker, AMC user code, sequence number,
                                    // application, folio, check digit, type, AMC scheme code,
                                    // names, address, city, pin and office phone.
                                    strInsertTrans = strInsertTrans + " '" + strAMCCodeExp + "',";
                                    strInsertTrans = strInsertTrans + " '" + strSubBrokerCode + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sAMCUserCode"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + strFTseq + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sApplicationNo"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + strPFromFolioNo + "','" + strPFromCheckDigitNo + "',";

                                    strInsertTrans = strInsertTrans + " '" + strTrans + "',";

                                    strInsertTrans = strInsertTrans + " '" + strTransAmcSchemeCode + "',";
                                    strInsertTrans = strInsertTrans + " '" + d_FirstName + "','" + d_JointName1 + "',";
                                    strInsertTrans = strInsertTrans + " '" + d_JointName2 + "','" + d_Address1 + "',";
                                    strInsertTrans = strInsertTrans + " '" + d_Address2 + "','" + d_Address3 + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sCity"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sPinCode"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sOfficePhoneNo"].ToString()) + "',";

                                    // Only the "KARVY" column list has MOBILE_NO at this position;
                                    // the number is cut to its first 15 characters to fit
                                    // char(15).
                                    if (strRTACode == "KARVY")
                                    {
                                        strMobileNo = "";
                                        strMobileNo = dtExportTransactionDetails.Rows[i]["sMobileNo"].ToString();
                                        if (strMobileNo.Trim().Length > 15) strMobileNo = strMobileNo.Substring(0, 15);
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(strMobileNo) + "',";
                                    }

                                    // Transaction date and time come next, quoted.
                                    strInsertTrans = strInsertTrans + " '" + strTrastnDate + "',";
                                    strInsertTrans = strInsertTrans + " '" + strTrastnTime + "',";
                                    // Units and amount are appended bare, as numbers, in the same
                                    // four cases as the column list; when both are blank nothing
                                    // is added.
                                    if (strTransUnit == "" && strTransAmount == "")
                                        strInsertTrans = strInsertTrans;
                                    else if (strTransUnit == "")
                                        strInsertTrans = strInsertTrans + " " + strTransAmount + ",";
                                    else if (strTransAmount == "")
                                        strInsertTrans = strInsertTrans + " " + strTransUnit + ",";
                                    else
                                    {
                                        strInsertTrans = strInsertTrans + " " + strTransUnit + ",";
                                        strInsertTrans = strInsertTrans + " " + strTransAmount + ",";
                                    }
                                    // Remaining shared values: close flag, DOB, guardian, first
                                    // holder PAN as TAX_NUMBER, phones, faxes, email, account,
                                    // bank, branch and city, reinvest flag, hold nature,
                                    // occupation and tax status.
                                    strInsertTrans = strInsertTrans + " '" + strCloseAccount + "',";
                                    strInsertTrans = strInsertTrans + " '" + strDOB + "',";
                                    strInsertTrans = strInsertTrans + " '" + d_Guardian + "',";
                                    strInsertTrans = strInsertTrans + " '" + sDBPAN + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sResPhoneNo"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sOfficeFAXNo"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sResFAXNo"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sEmail"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sAccountNo"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sAccountType"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + d_Bank.Trim() + "',";
                                    strInsertTrans = strInsertTrans + " '" + d_BankBranch.Trim() + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sBankCity"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["nReinvestFlag"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["nHoldNature"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sOccupationCode"].ToString()) + "',";
                                    strInsertTrans = strInsertTrans + " '" + strTaxStatus + "',";
                                    // REMARKS is the "UTI" batch number or the row's remarks, as
                                    // chosen above.
                                    strInsertTrans = strInsertTrans + " '" + strArrBranchName + "',";
                                    strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sState"].ToString()) + "',";
                                    // "FRANKLIN" tail in column-list order, with REG_DATE taken
                                    // from the start date, then fixed Y, N, W and Y for KYC_FLAG,
                                    // POA_STAT, MOD_TRXN and SIGN_VF, so KYC_FLAG does not come
                                    // from the row's KYC value, and finally the log string.
                                    if (strRTACode == "FRANKLIN")
                                    {
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSubTransactionType"].ToString()) + "','" + strInfo + "','" + strECSNo + "','" + strBankCode + "','" + strAltFolioNo + "','" + strAltBroker + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sLocationCode"].ToString()) + "','" + d_PaymentMechanism1 + "','" + strPricing + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderPANNo"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderPANNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + d_Nominee + "','" + d_NomineeRelation + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianPANNo"].ToString()) + "','" + strInstrumentNo + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sUINNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderValidPAN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianValidPAN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderValidPAN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderValidPAN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderForm6061"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderForm6061"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderForm6061"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianForm6061"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderMIN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderMIN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderMIN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianMIN"].ToString()) + "','" + strTransStartDate + "',";
                                        strInsertTrans = strInsertTrans + " 'Y','N','W','Y','" + strTrand + "')";
                                    }
                                    else if (strRTACode == "KARVY")
                                    {
                                        // "KARVY" tail: PANs, location, UIN, the Form6061 flags,
                                        // payment mechanism and codes, deposit bank details,
                                        // sub-type and SIP reference, then the optional start
                                        // date, nominee, relation and KYC.
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderPANNo"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderPANNo"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianPANNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sLocationCode"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sUINNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderForm6061"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderForm6061"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderForm6061"].ToString()) + "','" + d_PaymentMechanism1 + "','" + d_RTGSCode + "','" + d_NEFTCode + "','" + d_IFSCCode + "','" + strVal1 + "','" + strVal2 + "','" + strTrasnDispatchDate + "','" + strTransCertificate + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSubTransactionType"].ToString()) + "','" + strSTPBaseId + "',";
                                        if (strTransStartDate.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + " '" + strTransStartDate + "',";
                                        }
                                        strInsertTrans = strInsertTrans + " '" + d_Nominee + "','" + d_NomineeRelation + "','" + d_KYC.ToUpper().Trim() + "',";
                                        // NRI_SOF gets the bank account number only for tax status
                                        // codes 11, 21, 24, 26 and 27; other codes leave it empty.
                                        if (strTaxStatus == "11" || strTaxStatus == "21" || strTaxStatus == "24" || strTaxStatus == "26" || strTaxStatus == "27")
                                        {
                                            strAccNo = EscapeQuote(dtExportTransactionDetails.Rows[i]["sAccountNo"].ToString());
                                        }
                                        // Fixed POA_STAT N, MOD_TRXN W and SIGN_VF Y, then the
                                        // user id as CUST_ID, the two log strings, empty DPID and
                                        // ClientID, and NRI_SOF.
                                        strInsertTrans = strInsertTrans + " 'N','W','Y','" + strCustomerNo + "','" + strTrand + "','" + strTcert + "','','','" + strAccNo + "')";
                                    }
                                    else if (strRTACode == "DISPL")
                                    {
                                        // "DISPL" tail: each optional value is added under the
                                        // same test as its column, with ECS_NO and the MIN values
                                        // unquoted because those columns are numeric.
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSubTransactionType"].ToString()) + "','" + strInfo + "',";
                                        if (strECSNo.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + " " + strECSNo + ",";
                                        }
                                        strInsertTrans = strInsertTrans + " '" + strBankCode + "',";
                                        if (strAltFolioNo.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + " '" + strAltFolioNo + "',";
                                        }
                                        strInsertTrans = strInsertTrans + " '" + strAltBroker + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sLocationCode"].ToString()) + "','" + d_PaymentMechanism1 + "','" + strPricing + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderPANNo"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderPANNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + d_Nominee + "','" + d_NomineeRelation + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianPANNo"].ToString()) + "','" + strInstrumentNo + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sUINNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderValidPAN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianValidPAN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderValidPAN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderValidPAN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderForm6061"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderForm6061"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderForm6061"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianForm6061"].ToString()) + "','" + strFSIPCode + "'";
                                        if (strTransStartDate.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + " ,'" + strTransStartDate + "'";
                                        }
                                        if (strFSP.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + "," + strFSP;
                                        }
                                        if (strMSP.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + "," + strMSP;
                                        }
                                        if (strMN1.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + "," + strMN1;
                                        }
                                        if (strGH1.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + "," + strGH1;
                                        }
                                        // The mobile number is trimmed and cut to 15 characters;
                                        // E, N and W are fixed values for EMAIL_ACST, POA_type and
                                        // Trxn_Mode.
                                        strMobileNo = "";
                                        strMobileNo = Convert.ToString(dtExportTransactionDetails.Rows[i]["sMobileNo"]).Trim();
                                        if (strMobileNo.Length > 15) strMobileNo = strMobileNo.Substring(0, 15);
                                        strInsertTrans = strInsertTrans + ",'" + d_NEFTCode + "','" + d_RTGSCode + "','E','" + EscapeQuote(strMobileNo) + "', '', 'N','W',''";
                                        strInsertTrans += ")";
                                    }
                                    else
                                    {
                                        // Tail for the copied master layout: BANK_CODE takes the
                                        // "CAMS" bank id, INSTRMNO is empty, and the MIN values
                                        // are quoted.
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSubTransactionType"].ToString()) + "','" + strInfo + "',";
                                        if (strECSNo.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + " '" + strECSNo + "',";
                                        }
                                        strInsertTrans = strInsertTrans + " '" + strPAYMECBankID + "',";
                                        if (strAltFolioNo.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + " '" + strAltFolioNo + "',";
                                        }
                                        strInsertTrans = strInsertTrans + " '" + strAltBroker + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sLocationCode"].ToString()) + "','" + d_PaymentMechanism1 + "','" + strPricing + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderPANNo"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderPANNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + d_Nominee + "','" + d_NomineeRelation + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianPANNo"].ToString()) + "','','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sUINNo"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderValidPAN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianValidPAN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderValidPAN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderValidPAN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderForm6061"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderForm6061"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderForm6061"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianForm6061"].ToString()) + "','" + strFSIPCode + "',";
                                        if (strTransStartDate.Trim() != "")
                                        {
                                            strInsertTrans = strInsertTrans + " '" + strTransStartDate + "',";
                                        }
                                        // E is written to EMAIL_ACST, followed by fixed N and W
                                        // for POA_TYPE and TRXN_MODE.
                                        datADF = "E";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFirstHolderMIN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSecondHolderMIN"].ToString()) + "',";
                                        strInsertTrans = strInsertTrans + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sThirdHolderMIN"].ToString()) + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sGuradianMIN"].ToString()) + "','','','" + datADF + "',";
                                        strInsertTrans = strInsertTrans + "'','','N','W','')";
                                    }
                                    // Only the main-table insert decides whether the row counts;
                                    // the summary, MIS and annexure writes each sit in their own
                                    // try, so their failures are logged without undoing the main
                                    // row.
                                    try
                                    {
                                        cmd1ExportData.CommandText = strInsertTrans;
                                        cmd1ExportData.Connection = con1Export;
                                        cmd1ExportData.ExecuteNonQuery();
                                        intNoOfExportedRecords = intNoOfExportedRecords + 1;
                                        try
                                        {
                                            intRetVal = 0;
                                            strErrorMessage = "";
                                            strQuery = "";
                                            int statusid = MFConstants.C_V_PENDING_ORDER;
                                            // After the row is written its order status is set to
                                            // MFConstants.C_V_PENDING_ORDER; a failed update is
                                            // only logged and the row stays counted.
                                            strQuery = "exec stp_UpdateOrderStatus '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["nTransactionSeqNo"].ToString()) + "'," + statusid + ",'" + EscapeQuote(strAdminId) + "'";
                                            intRecordCount = df.ExecuteQuery(strQuery, ref intRetVal, ref strErrorMessage);
                                            if (intRetVal != 0)
                                            {
                                                LogWriter.WriteLog("ExportTransaction.cs", "update order status", strErrorMessage, "MF");
                                            }
                                            // Only purchase rows reach the summary table; SIP rows
                                            // were renamed P above, so they arrive here as P. A
                                            // blank amount is written as 0.00, and TRXN_DATE is
                                            // month-first regardless of RTA code.
                                            if (strTrans == "P" || strTrans == "SIP")
                                            {
                                                if (strTransAmount.Trim() == "") strTransAmount = "0.00";
                                                if (strAMCCode == "UTI")
                                                {
                                                    // The "UTI" row adds AMTDEPOSITBANK from strVal1,
                                                    // which holds the scheme bank name only for "KARVY"
                                                    // and is empty otherwise.
                                                    strInsertFundExportData = "INSERT INTO [" + strExcelFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName,AMTDEPOSITBANK) Values('" + strAMCAMCCode + "',";
                                                    strInsertFundExportData = strInsertFundExportData + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSchemeBankAccountNo"].ToString()) + "','" + strTransAmcSchemeCode + "',";
                                                    strInsertFundExportData = strInsertFundExportData + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFolioNo"].ToString()) + "','" + strFTseq + "',";
                                                    strInsertFundExportData = strInsertFundExportData + " '" + DateTime.Today.ToString("MM/dd/yyyy") + "','" + strTransAmount + "','" + d_FirstName + "','" + strVal1 + "')";

                                                    // Remittance row: AMC scheme code, a fixed UFC_Code
                                                    // of 500, the batch number, today's remittance and
                                                    // deposit dates, S, and the amount.
                                                    strInsertRemitt = "INSERT INTO [" + strRemittName + "](Scheme_Code,UFC_Code,BatchNo,Remittance_Date,Deposit_Date,Sale,AMOUNT) Values('" + strTransAmcSchemeCode + "',";
                                                    strInsertRemitt = strInsertRemitt + " '500','" + strBatchNo + "',";
                                                    strInsertRemitt = strInsertRemitt + " '" + strRemittanceDate + "','" + strDepositDate + "',";
                                                    strInsertRemitt = strInsertRemitt + " 'S','" + strTransAmount + "')";
                                                }
                                                else
                                                {
                                                    strInsertFundExportData = "INSERT INTO [" + strExcelFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName) Values('" + strAMCAMCCode + "',";
                                                    strInsertFundExportData = strInsertFundExportData + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSchemeBankAccountNo"].ToString()) + "','" + strTransAmcSchemeCode + "',";
                                                    strInsertFundExportData = strInsertFundExportData + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFolioNo"].ToString()) + "','" + strFTseq + "',";
                                                    strInsertFundExportData = strInsertFundExportData + " '" + DateTime.Today.ToString("MM/dd/yyyy") + "','" + strTransAmount + "','" + d_FirstName + "')";
                                                }
                                                // Both connections were opened before the loop, so
                                                // each row's insert reuses them.
                                                cmd2ExportData.CommandText = strInsertFundExportData;
                                                cmd2ExportData.Connection = con2Export;
                                                cmd2ExportData.ExecuteNonQuery();

                                                if (strAMCCode == "UTI")
                                                {
                                                    cmdUTIExportData.CommandText = strInsertRemitt;
                                                    cmdUTIExportData.Connection = conUTIExport;
                                                    cmdUTIExportData.ExecuteNonQuery();
                                                }

                                                // Counted only after the summary insert and, for
                                                // "UTI", the remittance insert both succeed.
                                                intFundFileNoOfRecords = intFundFileNoOfRecords + 1;

                                            }

                                        }
                                        catch (Exception er)
                                        {
                                            // A summary failure is logged with its command text;
                                            // the MIS and annexure steps below still run for this
                                            // row.
                                            LogWriter.WriteLog("ExportTransaction.cs", "Failed in Insert record in fund details File", strInsertFundExportData, "MF");
                                            LogWriter.WriteLog("ExportTransaction.cs", "Insert Transactions : Unable to Insert record in fund details File", er.ToString(), "MF");
                                        }

                                        if (strRTACode == "KARVY")
                                        {
                                            // MIS rows follow the export type: every row of a SIP
                                            // or SWP export, but in an STP export only rows
                                            // renamed SO, so TI rows turned into SI are skipped.
                                            if (strTransactiontype == "SIP" || strTransactiontype == "SWP" || (strTransactiontype == "STP" && strTrans == "SO"))
                                            {
                                                try
                                                {
                                                    // The raw frequency drives CalculateEndDate, while
                                                    // Utils.GetFrequencyValue supplies the value written
                                                    // to the Frequency column.
                                                    strFrequency = dtExportTransactionDetails.Rows[i]["sFrequency"].ToString();
                                                    strKarvyFrequency = Utils.GetFrequencyValue(dtExportTransactionDetails.Rows[i]["sFrequency"].ToString());
                                                    strTransTotalDues = dtExportTransactionDetails.Rows[i]["nTotalDues"].ToString();
                                                    // An empty or non-numeric nTotalDues makes
                                                    // CalculateEndDate throw, which the catch below
                                                    // logs, skipping only this MIS row.
                                                    strEndDate = CalculateEndDate(strRTACode, strFrequency, strTransTotalDues, dtExportTransactionDetails.Rows[i]["dtStartDate"].ToString());
                                                    strKarvyFlag = "N";
                                                    strKarvyCode = "";
                                                    strKarvyDescription = "";
                                                    strKarvyDocNo = "";
                                                    // Total dues and amount go into numeric columns
                                                    // unquoted, so a blank amount is written as 0.00 to
                                                    // keep the statement complete.
                                                    if (strTransAmount.Trim() == "") strTransAmount = "0.00";
                                                    if (strTransactiontype == "SIP")
                                                    {
                                                        // End date from calculated
                                                        strInsertSIP = "INSERT INTO [" + strMISFileName + "](Fund,Schemecode,Option1,Account_number,Investor_name,Frequency,Starting_Date,Ending_Date,No_of_Instalments,Amount,Agent_Code,SIP_Ref_No,Appl_No,Dep_Bank_Name,SIP_Due_date,Nominee_Name,Nominee_Relation,Insurance_Flag,Pan_Number,DOC_Category,DOC_Number,Remarks)";
                                                        // SIP values: option from nReinvestFlag, the full
                                                        // folio text, name, frequency, start and end dates,
                                                        // instalments, amount, broker code, base sequence as
                                                        // SIP_Ref_No, application, scheme bank, today as due
                                                        // date, nominee, flag N, PAN and three empty
                                                        // document values.
                                                        strInsertSIP = strInsertSIP + " Values('" + strAMCAMCCode + "','" + strTransAmcSchemeCode + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["nReinvestFlag"].ToString()) + "',";
                                                        strInsertSIP = strInsertSIP + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFolioNo"].ToString()) + "','" + d_FirstName + "','" + strKarvyFrequency + "','" + strTransStartDate + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strEndDate + "'," + strTransTotalDues + "," + strTransAmount + ",'" + strAMCCodeExp + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strSTPBaseId + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sApplicationNo"].ToString()) + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strVal1 + "','" + strTrastnDate + "','" + d_Nominee + "','" + d_NomineeRelation + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strKarvyFlag + "','" + sDBPAN + "','" + strKarvyCode + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strKarvyDescription + "','" + strKarvyDocNo + "')";
                                                    }
                                                    else if (strTransactiontype == "SWP")
                                                    {
                                                        // End date from calculated
                                                        strInsertSIP = "INSERT INTO [" + strMISFileName + "](Fund,Schemecode,Option1,Acno,Investor_name,Frequency,Starting_Date,Ending_Date,No_of_Instalments,Amount,Agent_Code,SWD_Ref_No,Appl_No,Bank_Name,SWD_Due_date,Type)";
                                                        strInsertSIP = strInsertSIP + " Values('" + strAMCAMCCode + "','" + strTransAmcSchemeCode + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["nReinvestFlag"].ToString()) + "',";
                                                        strInsertSIP = strInsertSIP + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFolioNo"].ToString()) + "','" + d_FirstName + "','" + strKarvyFrequency + "','" + strTransStartDate + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strEndDate + "'," + strTransTotalDues + "," + strTransAmount + ",'" + strAMCCodeExp + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strSTPBaseId + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sApplicationNo"].ToString()) + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strVal1 + "','" + strTrastnDate + "','" + Utils.GetOptionExportValue(dtExportTransactionDetails.Rows[i]["sOption"].ToString()) + "')";
                                                    }
                                                    else if (strTransactiontype == "STP" && strTrans == "SO")
                                                    {
                                                        // End date from calculated
                                                        strInsertSIP = "INSERT INTO [" + strMISFileName + "](Fund,FSchemecode,FOption,Acno,Investor_name,TSchemecode,TOption,Frequency,Starting_Date,Ending_Date,No_of_Instalments,Amount,Agent_Code,STP_Ref_No,Appl_No,Bank_Name,STP_Due_date,Type)";
                                                        strInsertSIP = strInsertSIP + " Values('" + strAMCAMCCode + "','" + strTransAmcSchemeCode + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["nReinvestFlag"].ToString()) + "',";
                                                        // STP rows add the target scheme and its reinvest
                                                        // flag after the investor name.
                                                        strInsertSIP = strInsertSIP + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFolioNo"].ToString()) + "','" + d_FirstName + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sSTPInAMCSchemeCode"].ToString()) + "',";
                                                        strInsertSIP = strInsertSIP + " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["nSTPInReinvestFlag"].ToString()) + "','" + strKarvyFrequency + "','" + strTransStartDate + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strEndDate + "'," + strTransTotalDues + "," + strTransAmount + ",'" + strAMCCodeExp + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strSTPBaseId + "','" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sApplicationNo"].ToString()) + "',";
                                                        strInsertSIP = strInsertSIP + " '" + strVal1 + "','" + strTrastnDate + "','" + Utils.GetOptionExportValue(dtExportTransactionDetails.Rows[i]["sOption"].ToString()) + "')";
                                                    }
                                                    // Uses the MIS connection opened before the loop; it
                                                    // exists because this branch runs only for the
                                                    // export types that created it.
                                                    cmd3ExpoartMISData.CommandText = strInsertSIP;
                                                    cmd3ExpoartMISData.Connection = con3ExportMIS;
                                                    cmd3ExpoartMISData.ExecuteNonQuery();

                                                    intMISFileNoOfRecords = intMISFileNoOfRecords + 1;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // The MIS command text is logged with the exception,
                                                    // and the MIS counter does not move.
                                                    LogWriter.WriteLog("ExportTransaction.cs", "Failed in Insert record in SIP/SWP/STP MIS File", strInsertSIP, "MF");
                                                    LogWriter.WriteLog("ExportTransaction.cs", "Insert Transactions : Unable to Insert record in MISjk File", ex.ToString(), "MF");
                                                }
                                            }
                                            try
                                            {
                                                // Annexure rows are written only when the row's
                                                // KarvyCount reads exactly "0".
                                                if (dtExportTransactionDetails.Rows[i]["KarvyCount"].ToString() == "0")
                                                {
                                                    // Starts a new table once the current one holds
                                                    // intKarvyAnnexureBatchSize rows. With the default
                                                    // 50, rows 1 to 50 go to the table ending _1 and row
                                                    // 51 starts the _2 table with serial 1 and a new
                                                    // batch number. The old table is closed first
                                                    // because creating replaces the connection fields.
                                                    if (intKarvyAnnexureSerialNo >= intKarvyAnnexureBatchSize)
                                                    {
                                                        intKarvyAnnexureFileSerial = intKarvyAnnexureFileSerial + 1;
                                                        CloseKarvyAnnexureFile();
                                                        CreateKarvyAnnexureFile();
                                                        intKarvyAnnexureSerialNo = 0;
                                                        GenerateKarvyAnnexureBatchNo();
                                                    }
                                                    // Only a tax status of exactly 1 gives N; any other
                                                    // text, even 01, gives Y.
                                                    if (strTaxStatus == "1")
                                                        strKarvyAnnexureNonIndivInvestor = "N";
                                                    else
                                                        strKarvyAnnexureNonIndivInvestor = "Y";

                                                    // SerialNo counts from 1 within each table and is
                                                    // appended bare for its numeric column.
                                                    strKarvyAnnexureBatchSerialNo = (intKarvyAnnexureSerialNo + 1).ToString();
                                                    strInsertKarvyAnnexure = "INSERT INTO [" + strKarvyAnnexureFileName + "]";
                                                    // Values follow the annexure table's column order,
                                                    // since the insert names no columns: ImageRefNo
                                                    // joins the ARN part of the broker code with the
                                                    // PAN, and ARNCode repeats that part.
                                                    strInsertKarvyAnnexure += " Values('" + strKarvyAnnexureBatchNo + "'," + strKarvyAnnexureBatchSerialNo + ",'" + strBackupDatabase1 + sDBPAN + "',";
                                                    strInsertKarvyAnnexure += " '" + strAMCAMCCode + "','" + strAMCCodeExp + "','" + strBackupDatabase1 + "','" + strSubBrokerCode + "',";
                                                    strInsertKarvyAnnexure += " '" + EscapeQuote(dtExportTransactionDetails.Rows[i]["sFolioNo"].ToString()) + "','" + d_FirstName + "','1','" + strKarvyAnnexureNonIndivInvestor + "',";
                                                    // HolderNo 1, source ON and document type AOF and
                                                    // PAN are fixed; CPUnqNo is the user id and POAType
                                                    // N.
                                                    strInsertKarvyAnnexure += " 'ON','AOF and PAN','" + sDBPAN + "','" + strCustomerNo + "','N')";

                                                    cmdKarvyAnnexure1ExportData.CommandText = strInsertKarvyAnnexure;
                                                    cmdKarvyAnnexure1ExportData.Connection = conKarvyAnnexure1Export;
                                                    cmdKarvyAnnexure1ExportData.ExecuteNonQuery();

                                                    // Both counters move only after a successful insert,
                                                    // so a failed row does not use up a serial number.
                                                    intKarvyAnnexureNoOfRecords = intKarvyAnnexureNoOfRecords + 1;
                                                    intKarvyAnnexureSerialNo = intKarvyAnnexureSerialNo + 1;
                                                }
                                            }
                                            catch (Exception er)
                                            {
                                                LogWriter.WriteLog("ExportTransaction.cs", "Failed in Insert record in Karvy Annexure File", strInsertKarvyAnnexure, "MF");
                                                LogWriter.WriteLog("ExportTransaction.cs", "Insert Transactions : Unable to Insert record in Karvy Annexure File", er.ToString(), "MF");
                                            }
                                        }
                                    }
                                    catch (Exception er)
                                    {
                                        LogWriter.WriteLog("ExportTransaction.cs", "Failed in Insert Tranastion in Export File", strInsertTrans, "MF");
                                        LogWriter.WriteLog("ExportTransaction.cs", "Insert Transactions : Unable to Insert Transactions in Transaction File", er.ToString(), "MF");
                                        // On a failed main insert the scan continues with the next
                                        // mapped user instead of stopping, so the row is tried
                                        // again only if its user id appears again in the mapping.
                                        continue;
                                    }
                                    // The row has been handled, so stop scanning users and keep it
                                    // from being written twice.
                                    break;
                                }
                            }

                        }

                        // Closes the main, summary and remittance connections after the last row.
                        con1Export.Close();
                        cmd1ExportData.Dispose();

                        con2Export.Close();
                        cmd2ExportData.Dispose();

                        conUTIExport.Close();
                        cmdUTIExportData.Dispose();

                        // The MIS connection is touched only when the flag says a MIS table was
                        // created.
                        if (bExportMISFiles)
                        {
                            if (con3ExportMIS.State == ConnectionState.Open)
                                con3ExportMIS.Close();
                            if (cmd3ExpoartMISData != null)
                                cmd3ExpoartMISData.Dispose();
                        }
                        if (bKarvyAnnexureFiles) CloseKarvyAnnexureFile();
                    }
                }
                // True means the run finished, not that every row was written; ExportedRecords and
                // the other counters show how many actually were.
                return true;
            }
            catch (Exception er)
            {
                // Any failure not caught closer, such as a bad date or a failed table creation, is
                // logged and returns false; tables already created stay in their folders.
                LogWriter.WriteLog("ExportTransaction.cs", "ExportTransactions()", er.ToString(), "MF");
                return false;
            }
            finally
            {
                // Closes the DataFetcher on every exit path, but only when it reports itself
                // connected.
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
        }
        /// <summary>
        /// Returns the last instalment date: start plus (instalments − 1) periods of one month,
        /// three months, seven days or fourteen days. For example 12 MONTHLY instalments end 11
        /// months after the start and 4 WEEKLY ones 21 days after it. Only "KARVY" gets a formatted
        /// date; other RTA codes get an empty string.
        /// </summary>
        private string CalculateEndDate(string strRTA, string strFrequency, string strNoOfInstalments, string strStartDate)
        {
            string strCalculatedEndDate = string.Empty;
            // 1 January 1980 marks that no frequency matched, so the result becomes empty.
            DateTime dtEndDate = Convert.ToDateTime("01/01/1980");
            // Convert.ToInt32 returns 0 for null but throws on an empty or non-numeric string, and
            // Convert.ToDateTime throws on a bad start date; the caller's catch handles both.
            int intInstalments = Convert.ToInt32(strNoOfInstalments);
            DateTime dtStartDate = Convert.ToDateTime(strStartDate);
            // The first instalment falls on the start date, hence one fewer period; zero
            // instalments gives −1, an end one period before the start.
            intInstalments--;
            // Frequency comparison ignores case and surrounding spaces; any other text, such as
            // DAILY, leaves the marker date.
            if (strFrequency.Trim().ToUpper() == "MONTHLY")
            {
                // AddMonths keeps the day where possible and clamps to the month's last day, so a
                // plan starting on the 31st may end on the 30th or earlier.
                dtEndDate = dtStartDate.AddMonths(intInstalments);
            }
            else if (strFrequency.Trim().ToUpper() == "QUARTERLY")
            {
                dtEndDate = dtStartDate.AddMonths((3 * intInstalments));
            }
            else if (strFrequency.Trim().ToUpper() == "WEEKLY")
            {
                dtEndDate = dtStartDate.AddDays((7 * intInstalments));
            }
            else if (strFrequency.Trim().ToUpper() == "FORTNIGHTLY")
            {
                dtEndDate = dtStartDate.AddDays((14 * intInstalments));
            }

            if (strRTA == "KARVY")
            {
                // Day-first, matching the other "KARVY" date columns.
                strCalculatedEndDate = dtEndDate.ToString("dd/MM/yyyy");
            }
            // The marker date formats to exactly this text, so an unmatched frequency yields an
            // empty end date.
            if (strCalculatedEndDate == "01/01/1980") strCalculatedEndDate = "";

            return strCalculatedEndDate;
        }
        /// <summary>
        /// Calls the export history procedure and returns the first cell of its first result row as
        /// the export id; any exception, including an empty result, is logged and gives "0".
        /// </summary>
        private string GetExportId(string strAdminId, string strDBFFileName)
        {
            // this procedure write export id and Destination file no in Export History file and returns ExportId

            try
            {
                String strQuery;
                String strErrorMessage = "";
                int intRetVal = 0;
                // Assigns a new DataFetcher to the shared df field, so ExportTransactions carries
                // on with this instance after the call.
                df = new DataFetcher(MFCommonFunctions.MFConnString());

                // The file name is passed twice, then the admin id, an empty value and 1; the
                // locals strQuery, strErrorMessage and intRetVal leave the fields of the same
                // names untouched.
                strQuery = "exec stp_InsertUpdateExportHistory '" + EscapeQuote(strDBFFileName) + "','" + EscapeQuote(strDBFFileName) + "','" + EscapeQuote(strAdminId) + "','',1";
                DataTable dtTemp = new DataTable();
                dtTemp = df.ExecuteTable(strQuery, ref intRetVal, ref strErrorMessage, 0);
                // A non-zero status is only logged; the first row is still read, so an empty table
                // throws and falls to the catch.
                if (intRetVal != 0) LogWriter.WriteLog("ExportTransaction.cs", "InsertUpdateExportHistory", strErrorMessage, "MF");
                string strEId = dtTemp.Rows[0][0].ToString();
                return strEId;
            }
            catch (Exception er)
            {
                LogWriter.WriteLog("ExportTransaction.cs", "GetExportId", er.ToString(), "MF");
                return "0";
            }
        }

        /// <summary>
        /// Records one transaction with its client's details by calling
        /// stp_InsertUpdateExportTransaction with positional arguments, so their order here must
        /// match the procedure's parameter list. Failures are logged and swallowed, so the
        /// recording pass continues either way.
        /// </summary>
        private void InsertTransactionDetails(string strTransactionSeqNo, string strClientId, string strHoldNature, string strAdminId, string strExportId, string strRTACode)
        {

            try
            {
                // UserDetails is built from the client id and RTA code and supplies the client
                // values passed below.
                oUserDetails = new UserDetails(strClientId, strRTACode);

                // Resets the shared status fields; ExportTransactions clears them again before its
                // next query.
                intRetVal = 0;
                strQuery = "";
                strErrorMessage = "";
                int recCount = 0;
                int intFolioNo = 0;
                string strFirstName = "";
                string strSecondName = "";
                string strThirdName = "";
                string strAddress1 = "";
                string strAddress2 = "";
                string strAddress3 = "";
                string strGuradian = "";
                string strNomineeName = "";
                string strBankName = "";
                string strBranchName = "";
                string strAddressDetails1 = "";
                string strAddressDetails2 = "";
                string strBankDetails = "";
                string strPFirstHolderPANNo = "";
                string strPSecondHolderPANNo = "";
                string strPThirdHolderPANNo = "";

                // Address, guardian, nominee and address-detail values go through
                // Utils.ReplaceApostrophe and are quoted below without EscapeQuote.
                strAddress1 = Utils.ReplaceApostrophe(oUserDetails.Address1);
                strAddress2 = Utils.ReplaceApostrophe(oUserDetails.Address2);
                strAddress3 = Utils.ReplaceApostrophe(oUserDetails.Address3);
                strGuradian = Utils.ReplaceApostrophe(oUserDetails.GuradianName);
                strNomineeName = Utils.ReplaceApostrophe(oUserDetails.NomineeName);
                strAddressDetails1 = Utils.ReplaceApostrophe(oUserDetails.AddressDetails1);
                strAddressDetails2 = Utils.ReplaceApostrophe(oUserDetails.AddressDetails2);
                strBankName = Utils.ReplaceApostrophe(oUserDetails.BankName);
                strBranchName = Utils.ReplaceApostrophe(oUserDetails.BranchName);
                strBankDetails = Utils.ReplaceApostrophe(oUserDetails.BankDetails);

                // Hold nature chooses which holders are recorded: SI sends only the first name and
                // PAN, JO and AS send all three names and PANs, and any other code sends all of
                // them empty.
                if (strHoldNature == "SI")
                {
                    strFirstName = Utils.ReplaceApostrophe(oUserDetails.SoloAppFullName);
                    strPFirstHolderPANNo = oUserDetails.FirstHolderPANNo;

                }
                else if (strHoldNature == "JO")
                {
                    strFirstName = Utils.ReplaceApostrophe(oUserDetails.SoloAppFullName);
                    strSecondName = Utils.ReplaceApostrophe(oUserDetails.JontFullName1);
                    strThirdName = Utils.ReplaceApostrophe(oUserDetails.JontFullName2);
                    strPFirstHolderPANNo = oUserDetails.FirstHolderPANNo;
                    strPSecondHolderPANNo = oUserDetails.SecondHolderPANNo;
                    strPThirdHolderPANNo = oUserDetails.ThirdHolderPANNo;

                }
                else if (strHoldNature == "AS")
                {
                    strFirstName = Utils.ReplaceApostrophe(oUserDetails.SoloAppFullName);
                    strSecondName = Utils.ReplaceApostrophe(oUserDetails.JontFullName1);
                    strThirdName = Utils.ReplaceApostrophe(oUserDetails.JontFullName2);
                    strPFirstHolderPANNo = oUserDetails.FirstHolderPANNo;
                    strPSecondHolderPANNo = oUserDetails.SecondHolderPANNo;
                    strPThirdHolderPANNo = oUserDetails.ThirdHolderPANNo;
                }
                // DOB is converted by Utils.ConvertToNormalDate before being quoted.
                string strDate = Utils.ConvertToNormalDate(oUserDetails.DOB);
                strQuery = "Exec stp_InsertUpdateExportTransaction";
                strQuery = strQuery + " '" + EscapeQuote(strTransactionSeqNo.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(strClientId.Trim()) + "',";
                // The third argument is intFolioNo, always 0 here and appended without quotes;
                // this.strQuery is the same field as the surrounding strQuery.
                this.strQuery = this.strQuery + " " + intFolioNo + ",";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.FolioNo.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.SubBrokerCode.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.ChkDigitNo.Trim()) + "',";
                strQuery = strQuery + " '" + strFirstName.Trim() + "',";
                strQuery = strQuery + " '" + strSecondName.Trim() + "',";
                strQuery = strQuery + " '" + strThirdName.Trim() + "',";
                strQuery = strQuery + " '" + strAddress1.Trim() + "',";
                strQuery = strQuery + " '" + strAddress2.Trim() + "',";
                strQuery = strQuery + " '" + strAddress3.Trim() + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.City.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.Pin.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.PhoneNoOffice.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(strDate.Trim()) + "',";
                strQuery = strQuery + " '" + strGuradian.Trim() + "',";
                strQuery = strQuery + " '" + EscapeQuote(strPFirstHolderPANNo.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.PhoneNoRes.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.FaxOffice.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.FaxRes.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.Email.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.OccupationCode.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.TaxStatus.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.TransRemark.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.State.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(strPSecondHolderPANNo.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(strPThirdHolderPANNo.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.LocationCode.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.UINNO.Trim()) + "',";
                strQuery = strQuery + " '" + strNomineeName.Trim() + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.NomineeRelation.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.GuradianPANNo.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.FirstHolderValidPAN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.SecondHolderValidPAN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.ThirdHolderValidPAN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.GuradianValidPAN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.FirstHolderForm6061.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.SecondHolderForm6061.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.ThirdHolderForm6061.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.GuradianForm6061.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.FirstHolderMIN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.SecondHolderMIN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.ThirdHolderMIN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.GuradianMIN.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(strAdminId.Trim()) + "',";
                strQuery = strQuery + " '" + strAddressDetails1.Trim() + "',";
                strQuery = strQuery + " '" + strAddressDetails2.Trim() + "',";
                // The export id from GetExportId links this record to the export history entry.
                strQuery = strQuery + " '" + EscapeQuote(strExportId.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.KYCFlag.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.PaymentMechanism.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.PaymentMechanismCode.Trim()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.UserCAMSPAYMEC.Trim()) + "',";
                // Last argument, so no trailing comma follows it.
                strQuery = strQuery + " '" + EscapeQuote(oUserDetails.MobileNo.Trim()) + "'";


                // ExecuteQuery reports failure through intRetVal; a null property would instead
                // have thrown at its Trim call and landed in the catch below.
                recCount = df.ExecuteQuery(strQuery, ref intRetVal, ref strErrorMessage);
                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("ExportTransaction.cs", "InsertUpdateExportTransaction", strErrorMessage, "MF");
                    return;
                }
            }
            catch (Exception er)
            {
                // Only the exception message is logged here, without the stack trace.
                LogWriter.WriteLog("ExportTransaction.cs", "InsertTransactionDetails", er.Message, "MF");
            }
        }
    }
}
