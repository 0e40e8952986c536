/*
 * Imports an order-upload file row by row and turns each valid row into a purchase, redeem, SIP,
 * SWP, STP or switch request. ParseData reads each line, places its columns into instance fields
 * using the position table from LoadFormatData, skips a header row, runs Validations, and then
 * dispatches on the transaction type to one of the InsertTransaction methods. Each insert method
 * first calls GetTransactionDetails, which queries the database for the client's folio, bank,
 * holding mode, RTA code and NAV and leaves some of them in fields that the insert then copies
 * onto the request object. All per-row values live in shared fields, so these steps must run in
 * this order for each row, and rows are handled strictly one after another. A row's error messages
 * collect in a StringBuilder that is written to the end-user log under TimeStamp; an exception
 * inside an insert goes to the general log and only makes that row fail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using MFComp.Component;
using System.Data.SqlClient;

namespace MFComp
{
    /// <summary>
    /// File Parser Class is responsible for Parsing the order upload file.
    /// </summary>
    public class FileParserOrderUpload : ParserCSV
    {

        #region Variables
        /// <summary>
        /// Set by the constructor; GetTransactionDetails opens its connection from
        /// MFCommonFunctions.MFConnString() rather than from this value.
        /// </summary>
        private string strConnectionString;

        /// <summary>
        /// Copied onto every request object the insert methods build, so it has to be assigned
        /// before ParseData runs for the value to reach the saved transactions.
        /// </summary>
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

        /// <summary>
        /// Like ClientIPAddress, this value is passed to each request object just before that
        /// request is validated.
        /// </summary>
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
        /// Holds the result of the latest Validate or Confirm call. A row succeeds only when
        /// strErrorCode equals MFErrorCodes.STR_VALID_TRANSACTION; otherwise strErrorMessage is
        /// appended to the row's log text.
        /// </summary>
        private TransactionError oTransactionError;
        /// <summary>
        /// Only read in the finally block of GetTransactionDetails, which closes it when it is
        /// non-null and connected.
        /// </summary>
        private GenericDBManipulation.DataFetcher ObjGeneric;

        /// <summary>
        /// Maps each column name, such as "Client_ID", to its 1-based position in a record. It is
        /// loaded once at the start of ParseData and read for every line, so a missing key or a
        /// non-numeric position throws and ends the import.
        /// </summary>
        private Hashtable htFileFormatData = null;
        private Hashtable htFileData = null;

        /// <summary>
        /// Filled by GetTransactionDetails from the holding mode stored for the client. It is reset
        /// to empty for every lookup and passed to the purchase request as NewOrExistingUser.
        /// </summary>
        private string strExistingorNew = "";
        /// <summary>
        /// Raw NAV text from the sixth result set of the stored procedure. Like dblNAV, it is reset
        /// for every row before the query runs.
        /// </summary>
        private string strNAV = "";
        /// <summary>
        /// Parsed NAV that every request receives as Price. It stays 0 when the NAV result set is
        /// empty or its text does not parse, because double.TryParse writes 0 on failure.
        /// </summary>
        private double dblNAV = 0;
        /// <summary>
        /// Units the client holds in the scheme and folio. Redeem, SWP, Switch and STP fetch this
        /// value again for each row before using it.
        /// </summary>
        private double dblUnitHoldings = 0;
        /// <summary>
        /// NAV times held units, rounded to 2 places. For example, NAV 12.3456 and 100.5 units give
        /// 1240.7328, stored as 1240.73.
        /// </summary>
        private double dblHoldingsValue = 0;
        /// <summary>
        /// Set from the strModifiedBy argument at the start of ParseData; the insert methods use
        /// their own parameter instead.
        /// </summary>
        private string strModifyBy = "";
        /// <summary>
        /// RTA code from the fifth result set, copied onto every request. GetTransactionDetails
        /// also compares it before checking bank details against an existing folio.
        /// </summary>
        private string strRTACode = "";

        private List<string> lstUserFolioList = null;

        //Upload Data
        private string strClientId = "";
        /// <summary>
        /// The AMC code is trimmed and uppercased while it is read. The header check and the
        /// scheme-to-AMC comparison in Validations depend on that uppercase form.
        /// </summary>
        private string strAMCCode = "";
        private string strSchemeCode = "";
        private string strTransType = "";
        private string strFolioNo = "";
        private string strBankAccNo = "";
        private string strBankId = "";
        private string strHoldMode = "";
        /// <summary>
        /// The dividend reinvestment flag for the scheme on the source side. Validations accepts
        /// only Y, Z or N, in any case.
        /// </summary>
        private string strDivReinv = "";
        /// <summary>
        /// The option shared by Redeem and Switch. "0" means all units and closes the account, "1"
        /// means a unit count from the next field, and "2" means an amount.
        /// </summary>
        private string strRedeemSwitchOpt = "";
        private string strRedeemSwitchUnits = "";
        private string strStartDate = "";
        private string strFrequency = "";
        private string strEnrolPer = "";
        private string strAmount = "";
        /// <summary>
        /// Option for SWP and STP. Validations turns an empty value into "F", and the insert
        /// methods later overwrite this field with "CapApp" or "Fixed".
        /// </summary>
        private string strOption = "";
        /// <summary>
        /// The target scheme for STP and Switch. Validations checks that it exists, belongs to the
        /// same AMC and differs from the source scheme.
        /// </summary>
        private string strSwitchSTPInScheme = "";
        private string strSwitch_ORSTPInSchemeDivRein = "";
        private string strTNC = "";
        private string strClientIPAddress = String.Empty;
        private string strServerIPAddress = String.Empty;
        #endregion Variables


        /// <summary>
        /// Keeps the file name and the timestamp on the base class. TimeStamp is the key under
        /// which every end-user log entry for this upload is written.
        /// </summary>
        public FileParserOrderUpload(string strConnString, string strFileName, string strTimeStamp)
        {
            this.strConnectionString = strConnString;
            this.FileName = strFileName;
            this.TimeStamp = strTimeStamp;
        }

        /// <summary>
        /// To parse the data of uploaded file.
        /// </summary>
        /// <param name="strModifiedBy"></param>
        public void ParseData(string strModifiedBy, bool bXPlazaEnabled, bool bOdinUser)
        {
            // Reset for every line. At the end of the loop body it decides whether the row adds to
            // SucessRecords.
            bool bResult = true;
            try
            {
                // The column layout is loaded once per call and reused for every line. Each lookup
                // below expects the key to exist and hold a 1-based number, otherwise the outer
                // catch ends the whole import.
                htFileFormatData = LoadFormatData();

                #region read file and transform data into records

                // FileMode.Open needs the file to exist already. If it does not, the exception is
                // caught below and no row is processed.
                FileStream oFStream = new FileStream(this.strFileName, FileMode.Open);
                StreamReader oSReader = new StreamReader(oFStream);
                string strFileRecord = "";
                strModifyBy = strModifiedBy;

                string[] sRecord = null;
                // Reused for every column lookup and holds the 1-based position read from
                // htFileFormatData.
                int iKey = 0;
                while ((strFileRecord = oSReader.ReadLine()) != null)
                {
                    // The count rises for every physical line, including a header. The header
                    // branch below subtracts it again, so a header line is never counted as a
                    // record.
                    TotalRecords = TotalRecords + 1;
                    bResult = true;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("\r\n====== FOR ROW : " + (TotalRecords + 1) + " ========");
                    // A blank line only gets a note here and is not skipped. It still goes through
                    // field extraction and then Validations, which rejects it because its required
                    // fields are empty.
                    if (strFileRecord == "")
                    {
                        sb.Append("\r\n- All fields are blank in record.");
                        bResult = false;
                    }


                    // The number of configured columns is passed with the line. Every index below
                    // is read from the resulting array, so a line with too few fields throws and
                    // stops the remaining rows.
                    sRecord = Utils.SplitCsv(strFileRecord, htFileFormatData.Count);
                    htFileData = new Hashtable();


                    #region Take Data from the File

                    // Example: if the layout maps Client_ID to "1", iKey is 1 and the client id
                    // comes from sRecord[0]. Every field below uses the same minus-one conversion.
                    iKey = int.Parse(htFileFormatData["Client_ID"].ToString());
                    // Only the client id and the AMC code are uppercased here. Scheme code and
                    // transaction type are uppercased later, wherever they are compared.
                    strClientId = sRecord[iKey - 1].Trim().ToUpper();


                    iKey = int.Parse(htFileFormatData["AMC_Code"].ToString());
                    strAMCCode = sRecord[iKey - 1].Trim().ToUpper();

                    // Only the AMC code, transaction type, folio, bank account, amount, option and
                    // switch-in scheme pass through Utils.ReplaceApostrophe. The other fields are
                    // only trimmed.
                    strAMCCode = Utils.ReplaceApostrophe(strAMCCode);

                    iKey = int.Parse(htFileFormatData["Scheme_Code"].ToString());
                    strSchemeCode = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Tran_Type"].ToString());
                    strTransType = sRecord[iKey - 1].Trim();
                    strTransType = Utils.ReplaceApostrophe(strTransType);

                    iKey = int.Parse(htFileFormatData["Folio_No"].ToString());
                    strFolioNo = sRecord[iKey - 1].Trim();
                    strFolioNo = Utils.ReplaceApostrophe(strFolioNo);

                    iKey = int.Parse(htFileFormatData["Bnk_Acc_Num"].ToString());
                    strBankAccNo = sRecord[iKey - 1].Trim();
                    strBankAccNo = Utils.ReplaceApostrophe(strBankAccNo);

                    iKey = int.Parse(htFileFormatData["Bank_Id"].ToString());
                    strBankId = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Hold_Mode"].ToString());
                    strHoldMode = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Div_Reinv"].ToString());
                    strDivReinv = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Redeem_OR_Switch_Opt"].ToString());
                    // Redeem and Switch share this column and the units column after it. What they
                    // hold is checked in Validations against the option value.
                    strRedeemSwitchOpt = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Redeem_OR_Switch_Units"].ToString());
                    strRedeemSwitchUnits = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Start_Date"].ToString());
                    strStartDate = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Frequency"].ToString());
                    strFrequency = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Enrol_Per"].ToString());
                    strEnrolPer = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["Amount"].ToString());
                    strAmount = sRecord[iKey - 1].Trim();
                    strAmount = Utils.ReplaceApostrophe(strAmount);

                    iKey = int.Parse(htFileFormatData["Option"].ToString());
                    strOption = sRecord[iKey - 1].Trim();
                    strOption = Utils.ReplaceApostrophe(strOption);

                    iKey = int.Parse(htFileFormatData["Switch_OR_STP_In_Scheme"].ToString());
                    strSwitchSTPInScheme = sRecord[iKey - 1].Trim();
                    strSwitchSTPInScheme = Utils.ReplaceApostrophe(strSwitchSTPInScheme);

                    iKey = int.Parse(htFileFormatData["Switch_OR_STP_In_Scheme_Div_Rein"].ToString());
                    strSwitch_ORSTPInSchemeDivRein = sRecord[iKey - 1].Trim();

                    iKey = int.Parse(htFileFormatData["TNC"].ToString());
                    strTNC = sRecord[iKey - 1].Trim();
                    #endregion Take Data from the File
                    //Check For Header Row and Skip It
                    if (strClientId == "CLIENT_ID" && strAMCCode == "AMC_CODE" && strSchemeCode.ToUpper() == "SCHEME_CODE" && strTransType.ToUpper() == "TRAN_TYPE")
                    {
                        // A line counts as the header only when all four columns hold their header
                        // names. The decrement undoes the count taken at the top of the loop, so
                        // the header is neither a success nor a failure.
                        TotalRecords = TotalRecords - 1;
                        continue;
                    }
                    else
                    {
                        //do validations before insert
                        if (!Validations(sb))
                        {
                            // Validations has already written this row's messages to the end-user
                            // log. The row is counted as failed and no insert is tried.
                            FailedRecords += 1;
                            bResult = false;
                            continue;
                        }
                    
                        //Insert Into Database
                        //Check for Purchase
                        if (strTransType.ToUpper().Trim() == "P")
                        {
                            // Each branch compares the trimmed, uppercased type. Validations
                            // rejects any type other than these six, so a row that gets this far
                            // matches exactly one branch, and a failed insert skips the success
                            // count through continue.
                            if (!InsertTransactionPurchase(strModifiedBy, sb, bXPlazaEnabled, bOdinUser))
                            {
                                FailedRecords = FailedRecords + 1;
                                bResult = false;
                                continue;
                            }
                            else
                            {
                                bResult = true;
                            }
                        }
                        else if (strTransType.ToUpper().Trim() == "R") //Check for Redeem
                        {
                            if (!InsertTransactionRedeem(strModifiedBy, sb))
                            {
                                FailedRecords = FailedRecords + 1;
                                bResult = false;
                                continue;
                            }
                            else
                            {
                                bResult = true;
                            }
                        }
                        else if (strTransType.ToUpper().Trim() == "SIP") //Check for SIP
                        {
                            if (!InsertTransactionSIP(strModifiedBy, sb, bXPlazaEnabled, bOdinUser))
                            {
                                FailedRecords = FailedRecords + 1;
                                bResult = false;
                                continue;
                            }
                            else
                            {
                                bResult = true;
                            }
                        }
                        else if (strTransType.ToUpper().Trim() == "SWP") //Check for SWP
                        {
                            if (!InsertTransactionSWP(strModifiedBy, sb))
                            {
                                FailedRecords = FailedRecords + 1;
                                bResult = false;
                                continue;
                            }
                            else
                            {
                                bResult = true;
                            }
                        }
                        else if (strTransType.ToUpper().Trim() == "STP") //Check for STP
                        {
                            if (!InsertTransactionSTP(strModifiedBy, sb))
                            {
                                FailedRecords = FailedRecords + 1;
                                bResult = false;
                                continue;
                            }
                            else
                            {
                                bResult = true;
                            }
                        }
                        else if (strTransType.ToUpper().Trim() == "SWITCH") //Check for SWITCH
                        {
                            if (!InsertTransactionSwitch(strModifiedBy, sb))
                            {
                                FailedRecords = FailedRecords + 1;
                                bResult = false;
                                continue;
                            }
                            else
                            {
                                bResult = true;
                            }
                        }

                        // Reached only after the chosen insert returned true, so SucessRecords
                        // plus FailedRecords equals the number of non-header rows that were fully
                        // processed.
                        if (bResult == true)
                            SucessRecords = SucessRecords + 1;                        
                    }                
                }

                #endregion End of Read File


                // Reached only after the last line has been read. An exception thrown earlier
                // jumps straight to the catch.
                oSReader.Close();
            }
            catch (Exception ex)
            {
                // Any exception here ends the loop, so the rows after the failing one are not
                // read. The counters keep the values they had reached.
                LogWriter.WriteLog("FileParserAMC.cs", "ParseData", ex.Message);
                
            }
        }

        /// <summary>
        /// To insert the transaction type purchase.
        /// </summary>
        /// <param name="strModifiedBy"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public bool InsertTransactionPurchase(string strModifiedBy, StringBuilder sb, bool bXPlazaEnabled, bool bOdinUser)
        {
            // The method returns true only when the lookup, the validation and the confirmation
            // all succeed.
            bool bResult = true;
            try
            {
                TransactionRequestPurchase oPurchase = new TransactionRequestPurchase();
                string strBrokerCode = "";
                string strAMCUserCode = "";
                // Broker and AMC user codes are looked up from the row's AMC code. Each insert
                // method repeats this lookup before building its request.
                MFCommonFunctions.GetBrokerAMCDetails(strAMCCode, out strBrokerCode, out strAMCUserCode);
                
                // This call has to come first, because it sets dblNAV, strRTACode and
                // strExistingorNew, which the lines below read. When it returns false, the row
                // fails without any message from this method.
                if (GetTransactionDetails(strSchemeCode, strClientId, strFolioNo))
                {
                    oPurchase.SchemeCode = strSchemeCode.Trim();
                    oPurchase.ClientId = strClientId.Trim();
                    oPurchase.TransactionType = "Purchase";
                    oPurchase.HoldNature = strHoldMode.Trim();
                    oPurchase.FolioNo = strFolioNo.Trim();
                    oPurchase.ModifiedBy = strModifiedBy.Trim();
                    // Example: "1500.456" becomes 1500.46. Text that is not numeric throws, and
                    // the catch below turns the row into a failure.
                    oPurchase.Amount = Math.Round(Convert.ToDouble(strAmount.Trim()), 2);
                    oPurchase.AMCCode = strAMCCode.Trim();
                    oPurchase.RTACode = strRTACode.Trim();
                    // Price is the NAV found for this row, or 0 when none was found.
                    oPurchase.Price = dblNAV;
                    oPurchase.SubTransactionType = "Purchase";
                    oPurchase.BrokerCode = strBrokerCode.Trim();
                    oPurchase.AMCUserCode = strAMCUserCode.Trim();
                    // The holding mode found for the client, or empty when neither result set
                    // supplied one.
                    oPurchase.NewOrExistingUser = strExistingorNew.Trim();
                    oPurchase.AccountNo = strBankAccNo.Trim();
                    oPurchase.BankId = strBankId.Trim();
                    // Every insert method sets Mode to "1" and passes the same "1" to the Confirm
                    // calls.
                    oPurchase.Mode = "1";
                    oPurchase.ReinvestFlag = strDivReinv.Trim();
                    // Called after AccountNo and BankId are set, with the untrimmed file values
                    // and the client id.
                    oPurchase.GetBankDetails(strBankAccNo, strBankId, strClientId);
                    oPurchase.ClientIPAddress = strClientIPAddress;
                    oPurchase.ServerIPAddress = strServerIPAddress;

                    // Purchase is checked in two steps. Confirm is reached only when validation
                    // returns the valid-transaction code, and either failure appends that call's
                    // message to the row's log text.
                    oTransactionError = oPurchase.ValidatePurchaseRequest();

                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        // The whole row text is logged, including the row label, so each end-user
                        // entry is self-contained.
                        sb.Append("\r\n-" + oTransactionError.strErrorMessage);
                        LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                        bResult = false;
                    }
                    else
                    {
                        // Confirm receives the raw amount string rather than the rounded Amount,
                        // together with the flags ParseData was given.
                        oTransactionError = oPurchase.ConfirmPurchaseRequest(strClientId, strModifiedBy, "1", strAmount, bXPlazaEnabled, bOdinUser);
                        if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                        {
                            sb.Append("\r\n- " + oTransactionError.strErrorMessage);
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                        }
                        else
                        {
                            string strTransactionSeqNo = oPurchase.TransactionSeqNo;
                            bResult = true;
                        }
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {                
                // An exception, for example from converting the amount, is written only to the
                // general log. The end-user log gets nothing from this method for the row.
                LogWriter.WriteLog("FileParserOrderUpload.cs", "InsertTransactionPurchase", ex.Message);
                bResult = false;
            }
            return bResult;
        }

        #region Redeem
        /// <summary>
        /// To Insert transaction type Redeem.
        /// </summary>
        /// <param name="strModifiedBy"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public bool InsertTransactionRedeem(string strModifiedBy, StringBuilder sb)
        {
            bool bResult = true;
            try
            {
                TransactionRequestRedeem oRedeem = new TransactionRequestRedeem();
                string strBrokerCode = "";
                string strAMCUserCode = "";
                MFCommonFunctions.GetBrokerAMCDetails(strAMCCode, out strBrokerCode, out strAMCUserCode);

                // Must run before the NAV is used below, because dblNAV is reset and then refilled
                // for this row inside the call.
                if (GetTransactionDetails(strSchemeCode, strClientId, strFolioNo))
                {
                    oRedeem.SchemeCode = strSchemeCode.Trim();
                    oRedeem.ClientId = strClientId.Trim();
                    oRedeem.TransactionType = "Redeem";
                    oRedeem.Mode = "1";
                    oRedeem.HoldNature = strHoldMode.Trim();
                    oRedeem.FolioNo = strFolioNo.Trim();
                    oRedeem.ModifiedBy = strModifiedBy.Trim();
                    oRedeem.AMCCode = strAMCCode.Trim();
                    oRedeem.RTACode = strRTACode.Trim();
                    oRedeem.SubTransactionType = "Redeem";
                    oRedeem.BrokerCode = strBrokerCode.Trim();
                    oRedeem.AMCUserCode = strAMCUserCode.Trim();
                    oRedeem.AccountNo = strBankAccNo.Trim();
                    oRedeem.ReinvestFlag = strDivReinv.Trim();
                    oRedeem.BankId = strBankId.Trim();
                    oRedeem.ClientIPAddress = strClientIPAddress;
                    oRedeem.ServerIPAddress = strServerIPAddress;
                    // Example: NAV 12.3456 and 100.5 held units give a HoldingsValue of 1240.73.
                    dblUnitHoldings = MFCommonFunctions.GetUserUnitHoldings(strSchemeCode, strClientId, strFolioNo);
                    dblHoldingsValue = Math.Round(dblNAV * dblUnitHoldings, 2);
                    oRedeem.UnitHoldings = dblUnitHoldings;
                    oRedeem.HoldingsValue = dblHoldingsValue;
                    oRedeem.Price = dblNAV;
                    // Option "0" redeems every held unit and marks the account to close.
                    // Validations has already cleared the amount and units fields for this option.
                    if (strRedeemSwitchOpt.Trim() == "0")
                    {
                        oRedeem.Units = dblUnitHoldings;
                        oRedeem.CloseAccount = 'Y';
                    }
                    else if (strRedeemSwitchOpt.Trim() == "1")
                    {
                        // The units text is rounded to 4 places, so "10.123456" becomes 10.1235.
                        oRedeem.Units = Math.Round(Convert.ToDouble(strRedeemSwitchUnits), 4);
                    }
                    else if (strRedeemSwitchOpt.Trim() == "2")
                    {
                        // The amount text is rounded to 2 places. For this option, Validations
                        // requires the amount to be present and to pass the amount check.
                        oRedeem.Amount = Math.Round(Convert.ToDouble(strAmount), 2);
                    }
                    oRedeem.GetBankDetails(strBankAccNo, strBankId, strClientId);
                    // Unlike Purchase, Redeem has no Confirm step. A valid request is saved
                    // directly, and a false result from the save gets a generic message.
                    oTransactionError = oRedeem.ValidateRedeemRequest(true, true);

                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        sb.Append("\r\n- " + oTransactionError.strErrorMessage);
                        LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                        bResult = false;
                    }
                    else
                    {
                        // SaveRedeemRequest reports failure only as false, so the row text gets a
                        // fixed message instead of an error code.
                        if (!oRedeem.SaveRedeemRequest())
                        {
                            sb.Append("\r\n- An Error occurred while processing Import.");
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                        }
                        else
                        {
                            string strTransactionSeqNo = oRedeem.TransactionSeqNo;
                            bResult = true;
                        }
                    }

                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {                
                LogWriter.WriteLog("FileParserOrderUpload.cs", "InsertTransactionRedeem", ex.Message);
                bResult = false;
            }
            return bResult;
        }
        #endregion Redeem

        /// <summary>
        /// To Insert transaction type SIP.
        /// </summary>
        /// <param name="strModifiedBy"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public bool InsertTransactionSIP(string strModifiedBy, StringBuilder sb, bool bXPlazaEnabled, bool bOdinUser)
        {
            bool bResult = true;
            try
            {
                TransactionRequestSIP oSIP = new TransactionRequestSIP();
                string strBrokerCode = "";
                string strAMCUserCode = "";
                MFCommonFunctions.GetBrokerAMCDetails(strAMCCode, out strBrokerCode, out strAMCUserCode);

                if (GetTransactionDetails(strSchemeCode, strClientId, strFolioNo))
                {
                    oSIP.SchemeCode = strSchemeCode.Trim();
                    oSIP.ClientId = strClientId.Trim();
                    oSIP.TransactionType = "SIP";
                    oSIP.Mode = "1";
                    oSIP.HoldNature = strHoldMode.Trim();
                    oSIP.FolioNo = strFolioNo.Trim();
                    oSIP.ModifiedBy = strModifiedBy.Trim();
                    oSIP.Amount = Math.Round(Convert.ToDouble(strAmount.Trim()), 2);
                    oSIP.Price = dblNAV;
                    oSIP.AMCCode = strAMCCode.Trim();
                    oSIP.RTACode = strRTACode.Trim();
                    oSIP.SubTransactionType = "SIP";
                    oSIP.BrokerCode = strBrokerCode.Trim();
                    oSIP.AMCUserCode = strAMCUserCode.Trim();
                    // Validations allows only M, Q, W or F here. Utils.GetFrequencyText turns the
                    // code into the text the request carries.
                    oSIP.Frequency = Utils.GetFrequencyText(strFrequency.Trim());
                    // Validations has confirmed an integer of at most 4 characters, so this
                    // conversion only throws if validation was bypassed.
                    oSIP.EnrolmentPeriod = Convert.ToInt32(strEnrolPer.Trim());
                    // Input in dd/MM/yyyy becomes dd-MM-yyyy before Utils.ConvertToNormalDate
                    // receives it. Validations has already checked that the date exists.
                    oSIP.StartingDate = Utils.ConvertToNormalDate(strStartDate.Replace('/', '-').Trim());
                    oSIP.AccountNo = strBankAccNo.Trim();
                    oSIP.ReinvestFlag = strDivReinv.Trim();
                    oSIP.BankId = strBankId.Trim();
                    oSIP.GetBankDetails(strBankAccNo, strBankId, strClientId);
                    oSIP.ClientIPAddress = strClientIPAddress;
                    oSIP.ServerIPAddress = strServerIPAddress;

                    oTransactionError = oSIP.ValidateSIPRequest();
                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        sb.Append("\r\n- " + oTransactionError.strErrorMessage);
                        LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                        bResult = false;
                    }
                    else
                    {
                        // As with Purchase, confirmation runs only after validation passes, and it
                        // receives the raw amount string.
                        oTransactionError = oSIP.ConfirmSIPRequest(strClientId, strModifiedBy, "1", strAmount, bXPlazaEnabled, bOdinUser);
                        if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                        {
                            sb.Append("\r\n- " + oTransactionError.strErrorMessage);
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                        }
                        else
                        {
                            string strTransactionSeqNo = oSIP.TransactionSeqNo;
                            bResult = true;
                        }
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {
                
                LogWriter.WriteLog("FileParserOrderUpload.cs", "InsertTransactionSIP", ex.Message);
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// To Insert transction type SWP.
        /// </summary>
        /// <param name="strModifiedBy"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public bool InsertTransactionSWP(string strModifiedBy, StringBuilder sb)
        {
            bool bResult = true;
            try
            {
                TransactionRequestSWP oSWP = new TransactionRequestSWP();
                string strBrokerCode = "";
                string strAMCUserCode = "";
                MFCommonFunctions.GetBrokerAMCDetails(strAMCCode, out strBrokerCode, out strAMCUserCode);

                if (GetTransactionDetails(strSchemeCode, strClientId, strFolioNo))
                {
                    oSWP.SchemeCode = strSchemeCode.Trim();
                    oSWP.ClientId = strClientId.Trim();
                    oSWP.TransactionType = "SWP";
                    oSWP.AccountNo = strBankAccNo.Trim();
                    oSWP.BankId = strBankId.Trim();
                    oSWP.ReinvestFlag = strDivReinv.Trim();
                    oSWP.HoldNature = strHoldMode.Trim();
                    oSWP.FolioNo = strFolioNo.Trim();
                    oSWP.ModifiedBy = strModifiedBy.Trim();
                    oSWP.Amount = Math.Round(Convert.ToDouble(strAmount.Trim()), 2);
                    oSWP.Price = dblNAV;
                    oSWP.AMCCode = strAMCCode.Trim();
                    oSWP.RTACode = strRTACode.Trim();
                    oSWP.SubTransactionType = "SWP";
                    oSWP.BrokerCode = strBrokerCode.Trim();
                    oSWP.AMCUserCode = strAMCUserCode.Trim();
                    oSWP.ClientIPAddress = strClientIPAddress;
                    oSWP.ServerIPAddress = strServerIPAddress;


                    // The comparison is case-sensitive, so only an uppercase C gives "CapApp". An
                    // F, an empty value that Validations set to "F", and a lowercase c, which
                    // validation accepts, all give "Fixed".
                    if (strOption == "C")
                        strOption = "CapApp";
                    else
                        strOption = "Fixed";

                    oSWP.Option = strOption.Trim();
                    oSWP.Frequency = Utils.GetFrequencyText(strFrequency.Trim());
                    oSWP.EnrolmentPeriod = Convert.ToInt32(strEnrolPer.Trim());
                    oSWP.StartingDate = Utils.ConvertToNormalDate(strStartDate.Replace('/', '-').Trim());
                    oSWP.Mode = "1";
                    // SWP receives only the holdings value; the unit count is looked up to compute
                    // that value.
                    dblUnitHoldings = MFCommonFunctions.GetUserUnitHoldings(strSchemeCode, strClientId, strFolioNo);
                    dblHoldingsValue = Math.Round(dblNAV * dblUnitHoldings, 2);
                    oSWP.HoldingsValue = dblHoldingsValue;
                    oSWP.GetBankDetails(strBankAccNo, strBankId, strClientId);
                    oTransactionError = oSWP.ValidateSWPRequest();

                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        sb.Append("\r\n- " + oTransactionError.strErrorMessage);
                        LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                        bResult = false;
                    }
                    else
                    {
                        // The request is saved only after ValidateSWPRequest returns the
                        // valid-transaction code.
                        if (!oSWP.SaveSWPRequest())
                        {
                            sb.Append("\r\n- An Error occurred while processing Import.");
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                        }
                        else
                        {
                            string strTransactionSeqNo = oSWP.TransactionSeqNo;
                            bResult = true;
                        }
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {
                
                LogWriter.WriteLog("FileParserOrderUpload.cs", "InsertTransactionSWP", ex.Message);
                bResult = false;
            }
            return bResult;
        }
        
        #region Switch
        /// <summary>
        /// To Insert transaction type Switch
        /// </summary>
        /// <param name="strModifiedBy"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public bool InsertTransactionSwitch(string strModifiedBy, StringBuilder sb)
        {
            bool bResult = true;
            try
            {
                TransactionRequestSwitch oSwitch = new TransactionRequestSwitch();

                string strBrokerCode = "";
                string strAMCUserCode = "";
                MFCommonFunctions.GetBrokerAMCDetails(strAMCCode, out strBrokerCode, out strAMCUserCode);

                if (GetTransactionDetails(strSchemeCode, strClientId, strFolioNo))
                {
                    oSwitch.SchemeCode = strSchemeCode.Trim();
                    oSwitch.ClientId = strClientId.Trim();
                    // A switch is recorded as SwitchOut from the source scheme and SwitchIn to the
                    // target scheme, each with its own reinvestment flag.
                    oSwitch.TransactionType = "SwitchOut";
                    oSwitch.Price = dblNAV;
                    oSwitch.HoldNature = strHoldMode.Trim();
                    oSwitch.FolioNo = strFolioNo.Trim();
                    oSwitch.ModifiedBy = strModifiedBy.Trim();
                    oSwitch.AMCCode = strAMCCode.Trim();
                    oSwitch.RTACode = strRTACode.Trim();
                    oSwitch.BrokerCode = strBrokerCode.Trim();
                    oSwitch.AMCUserCode = strAMCUserCode.Trim();
                    oSwitch.AccountNo = strBankAccNo.Trim();
                    oSwitch.BankId = strBankId.Trim();
                    oSwitch.ReinvestFlag = strDivReinv.Trim();
                    oSwitch.Mode = "1";
                    oSwitch.SubTransactionType = "Switch";
                    oSwitch.ClientIPAddress = strClientIPAddress;
                    oSwitch.ServerIPAddress = strServerIPAddress;

                    // The target scheme and its flag come from the two switch/STP-in columns,
                    // which Validations checked for existence, AMC match and difference from the
                    // source scheme.
                    oSwitch.SwitchInSchemeCode = strSwitchSTPInScheme.Trim();
                    oSwitch.SwitchInReinvestFlag = strSwitch_ORSTPInSchemeDivRein.Trim();
                    oSwitch.SwitchInTransactionType = "SwitchIn";
                    oSwitch.GetBankDetails(strBankAccNo, strBankId, strClientId);
                    dblUnitHoldings = MFCommonFunctions.GetUserUnitHoldings(strSchemeCode, strClientId, strFolioNo);
                    dblHoldingsValue = Math.Round(dblNAV * dblUnitHoldings, 2);
                    oSwitch.UnitHoldings = dblUnitHoldings;
                    oSwitch.HoldingsValue = dblHoldingsValue;
                    oSwitch.Price = dblNAV;
                    // Same option rules as Redeem: "0" moves every held unit and closes the
                    // account, "1" uses the unit count rounded to 4 places, and "2" uses the
                    // amount rounded to 2 places.
                    if (strRedeemSwitchOpt.Trim() == "0")
                    {
                        oSwitch.Units = dblUnitHoldings;
                        oSwitch.CloseAccount = 'Y';
                    }
                    else if (strRedeemSwitchOpt.Trim() == "1")
                    {
                        oSwitch.Units = Math.Round(Convert.ToDouble(strRedeemSwitchUnits), 4);
                    }
                    else if (strRedeemSwitchOpt.Trim() == "2")
                    {
                        oSwitch.Amount = Math.Round(Convert.ToDouble(strAmount), 2);
                    }
                    // The two true arguments match those used for Redeem. Only a valid result
                    // reaches SaveSwitchRequest.
                    oTransactionError = oSwitch.ValidateSwitchRequest(true, true);
                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        sb.Append("\r\n- " + oTransactionError.strErrorMessage);
                        LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                        bResult = false;
                    }
                    else
                    {
                        if (!oSwitch.SaveSwitchRequest())
                        {
                            sb.Append("\r\n- An Error occurred while processing Import.");
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                        }
                        else
                        {
                            string strTransactionSeqNo = oSwitch.TransactionSeqNo;
                            bResult = true;
                        }
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserOrderUpload.cs", "InsertTransactionSwitch", ex.Message);
                bResult = false;
            }
            return bResult;
        }
        #endregion Switch

        /// <summary>
        /// To Insert transction type STP.
        /// </summary>
        /// <param name="strModifiedBy"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public bool InsertTransactionSTP(string strModifiedBy, StringBuilder sb)
        {
            bool bResult = true;
            try
            {
                TransactionRequestSTP oSTP = new TransactionRequestSTP();
                string strBrokerCode = "";
                string strAMCUserCode = "";
                MFCommonFunctions.GetBrokerAMCDetails(strAMCCode, out strBrokerCode, out strAMCUserCode);

                if (GetTransactionDetails(strSchemeCode, strClientId, strFolioNo))
                {
                    oSTP.SchemeCode = strSchemeCode.Trim();
                    oSTP.ClientId = strClientId.Trim();
                    // STP is recorded as TransferOut from the source scheme and TransferIn to the
                    // STP-in scheme given in the file.
                    oSTP.TransactionType = "TransferOut";
                    oSTP.HoldNature = strHoldMode.Trim();
                    oSTP.FolioNo = strFolioNo.Trim();
                    oSTP.ModifiedBy = strModifiedBy.Trim();
                    oSTP.Amount = Math.Round(Convert.ToDouble(strAmount.Trim()), 2);
                    oSTP.Price = dblNAV;
                    oSTP.AMCCode = strAMCCode.Trim();
                    oSTP.RTACode = strRTACode.Trim();
                    oSTP.BrokerCode = strBrokerCode.Trim();
                    oSTP.SubTransactionType = "STP";

                    // Same mapping as SWP: only an uppercase C gives "CapApp", and every other
                    // value gives "Fixed".
                    if (strOption == "C")
                        strOption = "CapApp";
                    else
                        strOption = "Fixed";

                    oSTP.Option = strOption.Trim();
                    oSTP.Frequency = Utils.GetFrequencyText(strFrequency.Trim());
                    oSTP.EnrolmentPeriod = Convert.ToInt32(strEnrolPer.Trim());
                    oSTP.StartingDate = Utils.ConvertToNormalDate(strStartDate.Replace('/', '-').Trim());

                    oSTP.AMCUserCode = strAMCUserCode.Trim();
                    oSTP.AccountNo = strBankAccNo.Trim();
                    oSTP.BankId = strBankId.Trim();

                    oSTP.ReinvestFlag = strDivReinv.Trim();
                    oSTP.Mode = "1";
                    // Taken from the same columns Switch uses for its target scheme and flag.
                    oSTP.STPInReinvestFlag = strSwitch_ORSTPInSchemeDivRein.Trim();
                    oSTP.STPInSchemeCode = strSwitchSTPInScheme.Trim();
                    oSTP.STPInTransactionType = "TransferIn";
                    // Like SWP, STP receives only the rounded holdings value.
                    dblUnitHoldings = MFCommonFunctions.GetUserUnitHoldings(strSchemeCode, strClientId, strFolioNo);
                    dblHoldingsValue = Math.Round(dblNAV * dblUnitHoldings, 2);
                    oSTP.HoldingsValue = dblHoldingsValue;
                    oSTP.ClientIPAddress = strClientIPAddress;
                    oSTP.ServerIPAddress = strServerIPAddress;

                    oSTP.GetBankDetails(strBankAccNo, strBankId, strClientId);
                    // Validation must return the valid-transaction code before SaveSTPRequest
                    // runs.
                    oTransactionError = oSTP.ValidateSTPRequest();


                    if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
                    {
                        sb.Append("\r\n- " + oTransactionError.strErrorMessage);
                        LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                        bResult = false;
                    }
                    else
                    {
                        if (!oSTP.SaveSTPRequest())
                        {
                            sb.Append("\r\n- An Error occurred while processing Import.");
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                        }
                        else
                        {
                            string strTransactionSeqNo = oSTP.TransactionSeqNo;
                            bResult = true;
                        }
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {
                
                LogWriter.WriteLog("FileParserOrderUpload.cs", "InsertTransactionSTP", ex.Message);
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// To Validate the all transaction.
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        private bool Validations(StringBuilder sb)
        {
            // Checks do not stop at the first problem. Each failure appends its own line and
            // clears bResult, so one log entry lists every fault in the row.
            bool bResult = true;
            try
            {
                // The checks are nested so the user lookup runs only for an id of 1 to 10
                // characters.
                if (string.IsNullOrEmpty(strClientId.Trim()))
                {
                    sb.Append("\r\n- User Id is not provided.");
                    bResult = false;
                }
                else
                {
                    if (strClientId.Trim().Length > 10)
                    {
                        sb.Append("\r\n- User Id contains more than 10 characters. ");
                        bResult = false;
                    }
                    else
                    {
                        // FindUser is true when the id is free, that is, when no such user exists.
                        if (MFCommonFunctions.FindUser(strClientId))
                        {
                            sb.Append("\r\n- User Id does not exist. ");
                            bResult = false;
                        }
                    }
                }

                // Stays true only if the AMC code is present, at most 15 characters long, and
                // found. That gates the scheme-to-AMC cross-checks below.
                bool bAMCCode = true;
                if (string.IsNullOrEmpty(strAMCCode.Trim()))
                {
                    sb.Append("\r\n- AMC Code is not Provided. ");
                    bResult = false;
                    bAMCCode = false;
                }
                else
                {
                    if (strAMCCode.Trim().Length > 15)
                    {
                        sb.Append("\r\n- AMC Code contains more than 15 characters. ");
                        bResult = false;
                        bAMCCode = false;
                    }
                    else
                    {
                        if (!MFCommonFunctions.FindAMCCode(strAMCCode.Trim()))
                        {
                            sb.Append("\r\n- Invalid AMC Code.AMC Code does not exist in system.");
                            bResult = false;
                            bAMCCode = false;
                        }
                    }
                }

                // Stays true only if the scheme code passes its checks. The enrolment-period
                // length check below also clears it.
                bool bSchemeCode = true;
                if (string.IsNullOrEmpty(strSchemeCode.Trim()))
                {
                    sb.Append("\r\n- Scheme Code is not Provided.");
                    bResult = false;
                    bSchemeCode = false;
                }
                else
                {
                    if (strSchemeCode.Trim().Length > 15)
                    {
                        sb.Append("\r\n- Scheme Code contains more than 15 characters.");
                        bResult = false;
                        bSchemeCode = false;
                    }
                    else
                    {
                        if (!MFCommonFunctions.FindScheme(strSchemeCode.Trim()))
                        {
                            sb.Append("\r\n- Invalid Scheme Code.Scheme Code does not exist in system.");
                            bResult = false;
                            bSchemeCode = false;
                        }
                    }
                }

                // Runs only when both codes are valid. The AMC that GetAMCCode returns for the
                // scheme must equal the uppercased AMC code from the file exactly.
                if (bAMCCode && bSchemeCode)
                {
                    if (MFCommonFunctions.GetAMCCode(strSchemeCode.Trim()) != strAMCCode.Trim())
                    {
                        sb.Append("\r\n- Scheme Code does not exist under given AMC Code.");
                        bResult = false;
                    }
                }

                if (string.IsNullOrEmpty(strTransType.Trim()))
                {
                    sb.Append("\r\n- Transaction Type is not Provided.");
                    bResult = false;
                }
                else
                {
                    // Any case is accepted because the value is uppercased. ParseData dispatches
                    // on these same six values.
                    if (strTransType.ToUpper().Trim() != "P" && strTransType.ToUpper().Trim() != "R" && strTransType.ToUpper().Trim() != "SIP" && strTransType.ToUpper().Trim() != "SWP" && strTransType.ToUpper().Trim() != "STP" && strTransType.ToUpper().Trim() != "SWITCH")
                    {
                        sb.Append("\r\n- Transaction Type should be P (Purchase), R (Redeem), SIP , STP, SWP, Switch Provided.");
                        bResult = false;
                    }
                }

                // Bank account and bank id are required for every transaction type, including
                // Redeem and Switch.
                if (string.IsNullOrEmpty(strBankAccNo.Trim()))
                {
                    sb.Append("\r\n- Bank Acc No is not Provided.");
                    bResult = false;
                }

                if (string.IsNullOrEmpty(strBankId.Trim()))
                {
                    sb.Append("\r\n- Bank Id is not Provided.");
                    bResult = false;
                }


                if (string.IsNullOrEmpty(strDivReinv.Trim()))
                {
                    sb.Append("\r\n- Dividend Reinvestment Flag is not Provided.");
                    bResult = false;
                }
                else
                {
                    // Only Y, Z and N pass, in any case.
                    if (strDivReinv.ToUpper().Trim() != "Y" && strDivReinv.ToUpper().Trim() != "Z" && strDivReinv.ToUpper().Trim() != "N")
                    {
                        sb.Append("\r\n- Dividend Reinvestment Flag should be Y (Dividend Reinvestment), N (Dividend Payout), Z (Growth)and B(Bonus) Provided.");
                        bResult = false;
                    }
                }

                if (string.IsNullOrEmpty(strHoldMode.Trim()))
                {
                    sb.Append("\r\n- Holding Mode is not Provided.");
                    bResult = false;
                }
                else
                {
                    // Only SI, JO and AS pass, in any case.
                    if (strHoldMode.ToUpper().Trim() != "SI" && strHoldMode.ToUpper().Trim() != "JO" && strHoldMode.ToUpper().Trim() != "AS")
                    {
                        sb.Append("\r\n- Holding Mode should be SI (Single), JO (Joint), AS (Anyone or Survivor) Provided.");
                        bResult = false;
                    }
                }

                string strAmtStatus = "";
                string strTransName;
                // Redeem and Switch share the option and units columns. strTransName only changes
                // the wording of the messages.
                if (strTransType.Trim().ToUpper() == "R" || strTransType.Trim().ToUpper() == "SWITCH")
                {

                    strTransName = string.Empty;

                    if (strTransType.Trim().ToUpper() == "R")
                        strTransName = "Redeem";
                    else if (strTransType.Trim().ToUpper() == "SWITCH")
                        strTransName = "Switch";

                    if (string.IsNullOrEmpty(strRedeemSwitchOpt.Trim()))
                    {
                        sb.Append("\r\n- " + strTransName + " Option is not Provided.");
                        bResult = false;
                    }
                    else
                    {
                        if (strRedeemSwitchOpt.ToUpper().Trim() != "0" && strRedeemSwitchOpt.ToUpper().Trim() != "1" && strRedeemSwitchOpt.ToUpper().Trim() != "2")
                        {
                            sb.Append("\r\n- " + strTransName + " Option should be 0, 1, 2 Provided.");
                            bResult = false;
                        }
                    }

                    // Option "0" clears the amount and units fields. These fields are shared, so
                    // the insert methods later see them empty, and the amount check below is
                    // skipped for this option.
                    if (!string.IsNullOrEmpty(strRedeemSwitchOpt.Trim()))
                    {
                        if (strRedeemSwitchOpt.Trim() == "0")
                        {
                            strAmount = string.Empty;

                            strRedeemSwitchUnits = string.Empty;
                        }
                        else if (strRedeemSwitchOpt.Trim() == "1")
                        {
                            if (string.IsNullOrEmpty(strRedeemSwitchUnits.Trim()))
                            {
                                sb.Append("\r\n- " + strTransName + " Units is not Provided.");
                                bResult = false;
                            }
                            else
                            {
                                // The units text is checked with the limits 9 and 4. Any non-empty
                                // result is an error message to report.
                                strAmtStatus = MFComp.MFValidation.ValidationForAmountUnitinImportedFile(strRedeemSwitchUnits.Trim(), strTransName + " Units", 9, 4, true);
                                if (strAmtStatus != "")
                                {
                                    sb.Append("\r\n- " + strAmtStatus);
                                    bResult = false;
                                }
                            }
                        }
                    }
                }

                // Amount is required for P, SIP, STP and SWP, and for Redeem or Switch only with
                // option "2".
                if (strTransType.Trim().ToUpper() == "P" || strTransType.Trim().ToUpper() == "SIP" || strTransType.Trim().ToUpper() == "STP" || strTransType.Trim().ToUpper() == "SWP" || ((strTransType.Trim().ToUpper() == "R" || strTransType.Trim().ToUpper() == "SWITCH") && strRedeemSwitchOpt.Trim() == "2"))
                {
                    if (string.IsNullOrEmpty(strAmount.Trim()))
                    {
                        sb.Append("\r\n- Amount is not Provided.");
                        bResult = false;
                    }
                    else
                    {
                        // The amount is checked with the limits 11 and 2. Any non-empty text
                        // returned is reported as an error.
                        strAmtStatus = MFComp.MFValidation.ValidationForAmountUnitinImportedFile(strAmount.Trim(), "Amount", 11, 2, true);
                        if (strAmtStatus != "")
                        {
                            sb.Append("\r\n- " + strAmtStatus);
                            bResult = false;
                        }
                    }
                }

                // Only the scheduled types SIP, SWP and STP need a start date, a frequency and an
                // enrolment period.
                if (strTransType.ToUpper().Trim() == "SIP" || strTransType.Trim().ToUpper() == "SWP" || strTransType.Trim().ToUpper() == "STP")
                {
                    if (string.IsNullOrEmpty(strStartDate.Trim()))
                    {
                        sb.Append("\r\n- Start Date is not Provided.");
                        bResult = false;
                    }
                    else
                    {
                        // The format check alone accepts an impossible day. The next block also
                        // builds a DateTime from the parts.
                        if (!MFComp.Utils.IsValidDateFormat(strStartDate, "dd/MM/yyyy"))
                        {

                            sb.Append("\r\n- Start Date should be in DD/MM/YYYY format.");
                            bResult = false;
                        }
                        else
                        {
                            try
                            { 
                                // The parts are read as day, month and year. A day of 31 in a
                                // 30-day month makes the DateTime constructor throw, and the catch
                                // reports an invalid date.
                                string[] strStartDateArr = strStartDate.Trim().Split('/');
                                DateTime dtStartDate = new DateTime(Convert.ToInt16(strStartDateArr[2]), Convert.ToInt16(strStartDateArr[1]), Convert.ToInt16(strStartDateArr[0]));
                            }
                            catch
                            {
                                sb.Append("\r\n- Please enter valid Start Date.");
                                bResult = false;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(strFrequency.Trim()))
                    {
                        sb.Append("\r\n- Frequency is not Provided.");
                        bResult = false;
                    }
                    else
                    {
                        // Only M, Q, W and F pass, in any case. These are the codes
                        // Utils.GetFrequencyText receives in the insert methods.
                        if (strFrequency.ToUpper().Trim() != "M" && strFrequency.ToUpper().Trim() != "Q" && strFrequency.ToUpper().Trim() != "W" && strFrequency.ToUpper().Trim() != "F")
                        {
                            sb.Append("\r\n- Frequency should be M (Monthly), Q(Quarterly), W (Weekly), F(Fortnightly) Provided.");
                            bResult = false;
                        }
                    }

                    if (string.IsNullOrEmpty(strEnrolPer.Trim()))
                    {
                        sb.Append("\r\n- Enrol Per(Enrollment Period) is not provided.");
                        bResult = false;
                    }
                    else
                    {
                        // The length check and the integer check both run, so a long non-numeric
                        // value produces two messages.
                        if (strEnrolPer.Trim().Length > 4)
                        {
                            sb.Append("\r\n- Enrol Per(Enrollment Period) contains more than 4 characters.");
                            bResult = false;
                            bSchemeCode = false;
                        }

                        if (!MFValidation.IsInteger(strEnrolPer.Trim()))
                        {
                            sb.Append("\r\n- Enrol Per(Enrollment Period) should be integer only.");
                            bResult = false;
                        }
                    }
                }

                if (strTransType.Trim().ToUpper() == "SWP" || strTransType.Trim().ToUpper() == "STP")
                {
                    // An empty option is allowed and becomes "F". The insert methods then map it
                    // to "Fixed".
                    if (string.IsNullOrEmpty(strOption.Trim()))
                    {
                        strOption = "F";
                    }                    
                    else
                    {
                        if (strOption.ToUpper().Trim() != "F" && strOption.ToUpper().Trim() != "C")
                        {
                            sb.Append("\r\n- Option should be F (Fixed), C(Capital Appreciation) Provided.");
                            bResult = false;
                        }
                    }
                }

                // STP and Switch both need a target scheme. strStpSwitch only picks the label used
                // in the messages.
                if (strTransType.Trim().ToUpper() == "STP" || strTransType.Trim().ToUpper() == "SWITCH")
                {
                    string strStpSwitch = string.Empty;

                    if (strTransType.Trim().ToUpper() == "STP")
                        strStpSwitch = "STP";
                    else if (strTransType.Trim().ToUpper() == "SWITCH")
                        strStpSwitch = "Switch";

                    bool bStpSwitchScheme = true;

                    if (string.IsNullOrEmpty(strSwitchSTPInScheme.Trim()))
                    {
                        sb.Append("\r\n- " + strStpSwitch + " In Scheme Code is not Provided.");
                        bResult = false;
                        bStpSwitchScheme = false;
                    }
                    else
                    {
                        if (strSwitchSTPInScheme.Trim().Length > 15)
                        {
                            sb.Append("\r\n- " + strStpSwitch + " In Scheme Code contains more than 15 characters.");
                            bResult = false;
                            bStpSwitchScheme = false;
                        }

                        // Runs even when the length check above failed, so a too-long code can
                        // also be reported as not found.
                        if (!MFCommonFunctions.FindScheme(strSwitchSTPInScheme.Trim()))
                        {
                            sb.Append("\r\n- Invalid " + strStpSwitch + " In Scheme Code." + strStpSwitch + " In Scheme Code does not exist in system.");
                            bResult = false;
                            bStpSwitchScheme = false;
                        }
                    }

                    // The target scheme must belong to the same AMC as the source scheme, and this
                    // is checked only when both codes are usable.
                    if (bAMCCode && bStpSwitchScheme)
                    {
                        if (MFCommonFunctions.GetAMCCode(strSwitchSTPInScheme.Trim()) != strAMCCode.Trim())
                        {
                            sb.Append("\r\n- " + strStpSwitch + " In Scheme Code does not exist under given AMC Code.");
                            bResult = false;
                        }
                    }

                    // Runs only when both schemes passed their own checks. It blocks a transfer or
                    // switch into the scheme being left.
                    if (bSchemeCode && bStpSwitchScheme)
                    {
                        if (strSchemeCode == strSwitchSTPInScheme)
                        {
                            if (strTransType.Trim().ToUpper() == "STP")
                                sb.Append("\r\n- Please select different STP In scheme.You can not Transfer in same scheme.");
                            else
                                sb.Append("\r\n- Please select different Switch In scheme.You can not Switch in same scheme.");

                            bResult = false;
                        }
                    }

                    // The target scheme's reinvestment flag follows the same Y, Z or N rule as the
                    // source flag.
                    if (string.IsNullOrEmpty(strSwitch_ORSTPInSchemeDivRein.Trim()))
                    {
                        sb.Append("\r\n- " + strStpSwitch + " In Scheme Dividend Reinvestment Flag is not Provided.");
                        bResult = false;
                    }
                    else
                    {
                        if (strSwitch_ORSTPInSchemeDivRein.ToUpper().Trim() != "Y" && strSwitch_ORSTPInSchemeDivRein.ToUpper().Trim() != "Z" && strSwitch_ORSTPInSchemeDivRein.ToUpper().Trim() != "N")
                        {
                            sb.Append("\r\n- " + strStpSwitch + " In Scheme Dividend Reinvestment Flag should be Y (Dividend Reinvestment), N (Dividend Payout), Z (Growth)and B(Bonus) Provided.");
                            bResult = false;
                        }
                    }
                }

                // Every row must carry Y in the TNC column, in any case, or it is rejected.
                if (string.IsNullOrEmpty(strTNC.Trim()))
                {
                    sb.Append("\r\n- TNC(Terms and Conditions) is not Provided.");
                    bResult = false;
                }
                else
                {
                    if (strTNC.ToUpper().Trim() != "Y")
                    {
                        sb.Append("\r\n- TNC should be Y (Yes) Provided. TNC should be acceptable for placing the transactions.");
                        bResult = false;
                    }
                }
            }
            catch (Exception ex)
            {
                
                LogWriter.WriteLog("FileParserOrderUpload.cs", "Validations", ex.Message);
            }
            // The row's messages are written to the end-user log once, here, after all checks have
            // run.
            if (!bResult)
            {
                LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// To get the transaction details.
        /// </summary>
        /// <param name="strSchemeCode"></param>
        /// <param name="strClientId"></param>
        /// <param name="strProvidedFolioNo"></param>
        /// <returns></returns>
        private bool GetTransactionDetails(string strSchemeCode
            , string strClientId
            , string strProvidedFolioNo)            
        {
            // False means the row must not be inserted. Failures with a message write their own
            // end-user log entry before returning.
            bool bResult = true;
            #region Get Transaction Details
            try
            {
                //Get all the transaction Details related to the user and the scheme.
                StringBuilder sb = new StringBuilder();
                // A separate StringBuilder with the same row label as ParseData's, so these
                // messages form their own log entry.
                sb.Append("\r\n====== FOR ROW : " + (TotalRecords + 1) + " ========");
                DataSet dsUserTransaction=new DataSet();
                // Set below only when their result set has a row, so the previous row's values are cleared first.
                strNAV = ""; dblNAV = 0; strRTACode = ""; strExistingorNew = "";
                // Scheme, client and folio come from the parameters, while the AMC code is read
                // from the current row's field.
                string strCommand = "Exec stp_GetUserTransactionDetailsAMCWise @SchemeCode, @ClientId, @AMCCode, @FolioNo";
                // The connection and command are disposed at the end of the using blocks. The
                // adapter opens and closes the connection itself during Fill.
                using (SqlConnection oConnection = new SqlConnection(MFCommonFunctions.MFConnString()))
                using (SqlCommand oCommand = new SqlCommand(strCommand, oConnection))
                {
                    oCommand.Parameters.AddWithValue("@SchemeCode", strSchemeCode);
                    oCommand.Parameters.AddWithValue("@ClientId", strClientId);
                    oCommand.Parameters.AddWithValue("@AMCCode", strAMCCode);
                    oCommand.Parameters.AddWithValue("@FolioNo", strProvidedFolioNo);
                    using (SqlDataAdapter oAdapter = new SqlDataAdapter(oCommand))
                    {
                        // Each result set of the procedure becomes one table, in order. The code
                        // below reads Tables[0] through Tables[6], so fewer than seven result sets
                        // throw and the row fails in the catch.
                        oAdapter.Fill(dsUserTransaction);
                    }
                }

                int iCountCategory = 0;
                string strClientHoldMode = string.Empty;
                string strClientMandateFolio = string.Empty;
                string strClientExistingHoldMode = string.Empty;
                string strClientReinvestFlag = string.Empty;
                string strExistingFolioNo = string.Empty;
                string strExistingAccNo = string.Empty;
                string strExistingBankId = string.Empty;
                int iBankCount = 0;

                // The first result set holds the existing folio and the bank account and bank id
                // stored with it. Empty values here mean no existing folio was found.
                if (dsUserTransaction.Tables[0].Rows.Count > 0)
                {
                    strExistingFolioNo = dsUserTransaction.Tables[0].Rows[0]["sFolioNo"].ToString().Trim();
                    strExistingAccNo = dsUserTransaction.Tables[0].Rows[0]["sAccountNo"].ToString().Trim();
                    strExistingBankId = dsUserTransaction.Tables[0].Rows[0]["sBankId"].ToString().Trim();
                }

                // A blank count is left as 0. A non-zero count matters only for the
                // mandatory-folio check further down.
                if (dsUserTransaction.Tables[1].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dsUserTransaction.Tables[1].Rows[0][0].ToString().Trim()))
                        iCountCategory = Convert.ToInt32(dsUserTransaction.Tables[1].Rows[0][0].ToString());
                }

                if (dsUserTransaction.Tables[2].Rows.Count > 0)
                    strClientExistingHoldMode = dsUserTransaction.Tables[2].Rows[0]["nHoldNature"].ToString().Trim();

                // Holding mode and reinvestment flag already recorded for the client. The holding
                // mode here takes priority when strExistingorNew is set at the end.
                if (dsUserTransaction.Tables[3].Rows.Count > 0)
                {
                    strClientReinvestFlag = dsUserTransaction.Tables[3].Rows[0]["sReinvestFlag"].ToString();
                    strClientHoldMode = dsUserTransaction.Tables[3].Rows[0]["sHoldingMode"].ToString();
                }

                // The mandatory-folio flag decides the rules for rows with no folio, and the RTA
                // code is kept in the field for the request.
                if (dsUserTransaction.Tables[4].Rows.Count > 0)
                {
                    strClientMandateFolio = dsUserTransaction.Tables[4].Rows[0]["sMandateFolioNo"].ToString();
                    strRTACode = dsUserTransaction.Tables[4].Rows[0]["sRTACode"].ToString();
                }

                // Example: "23.4567" gives 23.4567. Text that does not parse leaves dblNAV at 0
                // rather than throwing.
                if (dsUserTransaction.Tables[5].Rows.Count > 0)
                {
                    strNAV = dsUserTransaction.Tables[5].Rows[0]["sNAV"].ToString();
                    double.TryParse(strNAV, out dblNAV);
                }

                // Only the number of rows is used. A positive count blocks an empty folio when the
                // folio is mandatory.
                if (dsUserTransaction.Tables[6].Rows.Count > 0)
                {
                    iBankCount = dsUserTransaction.Tables[6].Rows.Count;
                }

                // A folio given in the file must already exist for this client, scheme and AMC,
                // otherwise the row fails at once.
                if (strProvidedFolioNo.Trim() != "") //FolioNumber has been provided by the client, so following validations will be done 
                {
                    if (strExistingFolioNo.Trim() == "") //does not exist
                    {
                        sb.Append("\r\n- Folio No does not exist in system.Import failed");
                        LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                        bResult = false;
                        return bResult;
                    }
                }
                else
                {//If the AMC is CAMS then FolioNo is mandatory and for Karvy/Franklin it can be generated by the AMC. In case of New folio creation with these two AMCs,
                    //We will not give folio number, AMC will generate it and gives back to us and update in our DB
                    if (strClientMandateFolio == "Y")
                    {
                        // With a mandatory folio, the folio may be left empty only when the
                        // seventh result set has no rows.
                        if (iBankCount > 0)
                        {
                            sb.Append("\r\n- Please enter an existing Folio No.Import failed");
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                            return bResult;
                        }

                    }
                    else
                    {
                        // Because of the first comparison, only a Redeem row reaches this error.
                        // Other types may leave the folio empty when it is not mandatory.
                        if (strTransType.ToUpper().Trim() == "R" && strTransType.ToUpper().Trim() != "SWP" && strTransType.ToUpper().Trim() != "STP" && strTransType.ToUpper().Trim() != "SWITCH") //In Redemption Folio number should be existing folio number.
                        {
                            sb.Append("\r\n- Please enter an existing Folio No.Import failed");
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                            return bResult;
                        }
                    }
                }
                // This branch is reached only when no folio was given, because a given folio that
                // was not found has already returned.
                if (string.IsNullOrEmpty(strExistingFolioNo.Trim()))
                {
                    if (strClientMandateFolio == "Y")
                    {
                        // This failure does not return, so strExistingorNew is still set below
                        // before false comes back.
                        if (iCountCategory != 0)
                        {
                            sb.Append("\r\n- Folio No has not been generated. Import failed");
                            LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                            bResult = false;
                        }
                    }

                }
                else // Folio is existing so Provided bank details will be validated according to AMC Code.
                {
                    // Bank details are compared only when the RTA code differs from the value
                    // excluded here and both stored values are non-empty. The comparison ignores
                    // case and surrounding spaces.
                    if (strRTACode.Trim() != "CAMS")//RTA should not be CAMS
                    {
                        if (strExistingAccNo != "" && strExistingBankId != "")
                        {
                            if (strExistingAccNo.ToUpper().Trim() != strBankAccNo.ToUpper().Trim() || strExistingBankId.ToUpper().Trim() != strBankId.ToUpper().Trim())
                            {

                                sb.Append("\r\n- Existing bank details with AMC must match with user bank details.. Import failed");
                                LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                                bResult = false;
                            }
                        }
                    }
                }

                // The holding mode from the fourth result set is preferred, then the hold nature
                // from the third. If neither has one, the value stays empty from the reset above.
                if (!string.IsNullOrEmpty(strClientHoldMode.Trim()))
                {                                               
                    strExistingorNew = strClientHoldMode;
                }
                else if (!string.IsNullOrEmpty(strClientExistingHoldMode.Trim()))
                {
                    strExistingorNew = strClientExistingHoldMode;
                }

            }
            catch (Exception ex)
            {
                // A failed query or a missing result set is logged to the general log only. The
                // row fails without an end-user message from this method.
                LogWriter.WriteLog("FileParserOrderUpload.cs", "GetTransactionDetails", ex.Message, "MF");
                bResult = false;
            }
            finally
            {
                // Runs on every path, including the early returns above.
                if (ObjGeneric != null)
                {
                    if (ObjGeneric.IsConnected)
                        ObjGeneric.CloseConnection();
                }
            }
            #endregion Get Transaction Details
            return bResult;
        }


    }
}
