/*
 * Imports mutual fund unit holdings from a delimited text file: each line is checked, and the
 * lines that pass are written to the database. ParseData loads the column layout with
 * LoadFormatData and reads the file named by strFileName line by line. It checks each field
 * against fixed rules and against lookups through MFCommonFunctions and stored procedures,
 * collecting every failure for the row in one StringBuilder. A row with any failure goes to the
 * end-user log and counts in FailedRecords. A clean row goes to UpdateFund, which runs three
 * stored procedures in one SQL transaction and does no validation of its own, so it depends on
 * ParseData's checks. Both methods update the counters TotalRecords, FailedRecords and
 * SucessRecords and log under TimeStamp, none of which are declared in this class.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MFComp.Component;
using GenericDBManipulation;
using System.Collections;

namespace MFComp
{
    /// <summary>
    /// Parser for the unit holding import; the file name, counters, log time stamp and
    /// LoadFormatData it uses are not declared here, and come from ParserCSV or beyond.
    /// </summary>
    public class FileParserUnitHolding : ParserCSV
    {
        #region private variable
        /// <summary>
        /// Maps each column key to a 1-based column position stored as text; it is filled at the
        /// start of every ParseData call, and its entry count is also passed to Utils.SplitCsv.
        /// Each of the sixteen keys read in the loop must be present and hold an integer, or the
        /// lookup throws and the outer catch ends the whole import.
        /// </summary>
        private Hashtable htFileFormatData = null;
        /// <summary>
        /// Keeps the strAdmin value of the latest ParseData call; the body of ParseData reads its
        /// own parameter of the same name, which shadows this field.
        /// </summary>
        private string strAdmin = "";
        #endregion
        #region ParseData
        /// <summary>
        /// parse data frpm file
        /// </summary>
        /// <param name="strAdmin"></param>
        public void ParseData(string strAdmin)
        {
            // Any exception that escapes the per-row handling, such as a missing file, a bad
            // format entry or a failure in the bank-detail lookup, lands in the catch at the end
            // and stops the import at the current row; rows already handed to UpdateFund stay
            // committed.
            try
            {
                this.strAdmin = strAdmin;
                // Must run before the loop, since every field read below indexes through this
                // table.
                htFileFormatData = LoadFormatData();
                string temp;
                FileStream fileStream;
                // FileMode.Open throws if the file does not exist, which the outer catch logs;
                // once opened, the stream is closed through strmReader.Close in the inner finally.
                fileStream = new FileStream(strFileName, System.IO.FileMode.Open);
                //get stream for reading file
                StreamReader strmReader = new StreamReader(fileStream);
                // This inner try exists so the reader is closed whether the loop finishes or
                // throws.
                try
                {
                string[] strArrOfData = null;
                // Declared once outside the loop and overwritten for each line; all sixteen are
                // reassigned before any check runs, so no value carries over from one row to the
                // next.
                string strUserId = "", strSchemeCode = "", strAMCCode = "", strReinvestFlag = "", strFolioNo = "",
                    strHoldingType = "", strBalanceUnits = "", strAvgPurchasePrice = "", strCostValue = "", strAccountNo = "",
                    strAccountType = "", strBankId = "", strBankName = "", strBranchName = "", strBankCity = "", strFolioType = "";

                // Set back to true for each line and cleared by any failed check; the row is
                // written only if it is still true at the end.
                bool blnAbleToProceed = true;


                int intRow = 0;

                //loop while all rows are not read
                StringBuilder sbTimeStamp = new StringBuilder();
                // This heading goes to the end-user log once per import, before any row is read,
                // so it appears even when every row later succeeds; the per-row failure reports
                // follow it.
                sbTimeStamp.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                sbTimeStamp.Append("IMPORT FAILED FOR - IMPORT UNIT HOLDINGS");
                LogWriter.WriteLogEndUser(TimeStamp, sbTimeStamp.ToString());
                // Each line is one record; only a header line is skipped, and a blank line is
                // still counted and validated.
                while ((temp = strmReader.ReadLine()) != null)
                {
                    blnAbleToProceed = true;

                    StringBuilder sb = new StringBuilder();
                    // The reported row number is TotalRecords + 2, taken before the increment,
                    // which counts the header as row 1: the first data line after a header gets
                    // ROW : 2 and the second ROW : 3.
                    sb.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");
                    // TotalRecords counts every line read, blank ones included; only a header line
                    // is taken back out below.
                    TotalRecords++;

                    // An empty line is marked failed but not skipped, so the split and field
                    // checks still run and add their own not-provided messages to the same report.
                    if (temp == "")
                    {
                        sb.Append("\r\n- All fields are blank in record."); blnAbleToProceed = false;
                    }

                    // The format table supplies the expected column count along with the raw line.
                    strArrOfData = Utils.SplitCsv(temp, htFileFormatData.Count);

                    // Column positions come from the format data and are 1-based, hence the -1.
                    // A position that the line lacks reads as empty.
                    intRow = int.Parse(htFileFormatData["USERID"].ToString());
                    // Codes and flags are trimmed and upper-cased on read, so the later
                    // comparisons with Y, SI, ONLINE and the header titles ignore case; folio
                    // number, amounts, account number and bank text are kept as read and trimmed
                    // where they are compared.
                    strUserId = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    intRow = int.Parse(htFileFormatData["SCHEMECODE"].ToString());
                    strSchemeCode = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    intRow = int.Parse(htFileFormatData["AMCCODE"].ToString());
                    strAMCCode = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    intRow = int.Parse(htFileFormatData["DIVREINVEST"].ToString());
                    strReinvestFlag = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    intRow = int.Parse(htFileFormatData["FOLIONO"].ToString());
                    // The folio number keeps its case and surrounding spaces; it is trimmed at
                    // each lookup and when written.
                    strFolioNo = strArrOfData[intRow - 1].ToString();

                    intRow = int.Parse(htFileFormatData["HOLDINGMODE"].ToString());
                    strHoldingType = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    intRow = int.Parse(htFileFormatData["BALANCEUNITS"].ToString());
                    // Amounts stay raw strings; MFValidation checks them below, and they are
                    // passed to the database as text.
                    strBalanceUnits = strArrOfData[intRow - 1].ToString();

                    intRow = int.Parse(htFileFormatData["AVGPURPRICE"].ToString());
                    strAvgPurchasePrice = strArrOfData[intRow - 1].ToString();

                    intRow = int.Parse(htFileFormatData["COSTVALUE"].ToString());
                    strCostValue = strArrOfData[intRow - 1].ToString();

                    intRow = int.Parse(htFileFormatData["ACCOUNTNO"].ToString());
                    strAccountNo = strArrOfData[intRow - 1].ToString();

                    intRow = int.Parse(htFileFormatData["ACCOUNTTYPE"].ToString());
                    strAccountType = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    intRow = int.Parse(htFileFormatData["BANKID"].ToString());
                    strBankId = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    intRow = int.Parse(htFileFormatData["BANKNAME"].ToString());
                    strBankName = strArrOfData[intRow - 1].ToString();

                    intRow = int.Parse(htFileFormatData["BRANCHNAME"].ToString());
                    strBranchName = strArrOfData[intRow - 1].ToString();

                    intRow = int.Parse(htFileFormatData["BANKCITY"].ToString());
                    strBankCity = strArrOfData[intRow - 1].ToString();

                    //folio type
                    intRow = int.Parse(htFileFormatData["FOLIOTYPE"].ToString());
                    strFolioType = strArrOfData[intRow - 1].ToString().Trim().ToUpper();

                    // check column names
                    if (strUserId.Trim() == "CLIENT ID" && strSchemeCode.Trim() == "SCHEME CODE" && strAMCCode.Trim() == "AMC CODE")
                    {
                        // A line whose first three mapped fields hold the column titles is the
                        // header: its count is undone and nothing is logged for it. Because the
                        // values were upper-cased, a header written as Client Id also matches.
                        TotalRecords--;
                        continue;
                    }

                    // blnClientValid, blnAMCValid and blnSchemeValid record whether each code
                    // passed all of its own checks; the later lookups that need a code run only
                    // when that code is valid, so no lookup is made with a code already known to
                    // be bad.
                    bool blnClientValid = true;
                    // The three client checks are chained with else-if, so only the first failing
                    // one is reported: an empty id never reaches the length check, and an id of 11
                    // or more characters is never looked up.
                    if (strUserId.Trim() == "")
                    {
                        blnClientValid = false;
                        sb.Append("\r\n- Client Id is not provided.");
                        blnAbleToProceed = false;
                    }
                    else if (strUserId.Trim().Length > 10)
                    {
                        blnClientValid = false;
                        sb.Append("\r\n- Client Id contains more than 10 characters.");
                        blnAbleToProceed = false;
                    }
                    //check valid or Not
                    else if (!MFCommonFunctions.ClientIdIsValid(strUserId, strAdmin))
                    {
                        // ClientIdIsValid is the only client check that leaves this class; it
                        // receives the strAdmin parameter of ParseData.
                        blnClientValid = false;
                        sb.Append("\r\n- Client ID is either invalid or inactive.");
                        blnAbleToProceed = false;
                    }

                    bool blnAMCValid = true;
                    // Same pattern as the client id, with a 15 character limit; the AMC code must
                    // then exist in the system to pass.
                    if (strAMCCode.Trim() == "")
                    {
                        blnAMCValid = false;
                        sb.Append("\r\n- AMC Code is not Provided.");
                        blnAbleToProceed = false;
                    }
                    else if (strAMCCode.Trim().Length > 15)
                    {
                        blnAMCValid = false;
                        sb.Append("\r\n- AMC Code contains more than 15 characters.");
                        blnAbleToProceed = false;
                    }
                    // check AMC CODE
                    else if (!MFCommonFunctions.FindAMCCode(strAMCCode.Trim()))
                    {
                        // FindAMCCode gets the trimmed code, which was already upper-cased on
                        // read.
                        blnAMCValid = false;
                        sb.Append("\r\n- Invalid AMC Code.AMC Code does not exist in system.");
                        blnAbleToProceed = false;
                    }

                    //check SchemeName
                    bool blnSchemeValid = true;
                    // Same three-step pattern for the scheme code, again limited to 15 characters
                    // and looked up by FindScheme.
                    if (strSchemeCode.Trim() == "")
                    {
                        blnSchemeValid = false;
                        sb.Append("\r\n- Scheme Code is not Provided.");
                        blnAbleToProceed = false;
                    }
                    else if (strSchemeCode.Trim().Length > 15)
                    {
                        blnSchemeValid = false;
                        sb.Append("\r\n- Scheme Code contains more than 15 characters.");
                        blnAbleToProceed = false;
                    }
                    // check SCHEME CODE
                    else if (!MFCommonFunctions.FindScheme(strSchemeCode.Trim()))
                    {
                        blnSchemeValid = false;
                        sb.Append("\r\n- Invalid Scheme Code.Scheme Code does not exist in system.");
                        blnAbleToProceed = false;
                    }

                    // The scheme-to-AMC check runs only when both codes exist on their own.
                    // GetAMCCode gives the scheme's AMC, which must equal the trimmed, upper-cased
                    // AMC code exactly, so a scheme of AMC X listed under AMC Y fails with its own
                    // message even though both codes are valid.
                    if (blnAMCValid && blnSchemeValid)
                    {
                        // check scheme belongs to AMC CODE
                        string strAMC = MFCommonFunctions.GetAMCCode(strSchemeCode.Trim());
                        if (strAMC != strAMCCode.Trim())
                        {
                            sb.Append("\r\n- Scheme Code does not exist under given AMC Code.");
                            blnAbleToProceed = false;
                        }
                    }

                    // Only Y, N and Z are accepted, the three options named in the message; the
                    // value was upper-cased on read, so a lower-case y also passes.
                    if (strReinvestFlag.Trim() == "")
                    {
                        sb.Append("\r\n- Dividend Reinvestment Flag is not Provided.");
                        blnAbleToProceed = false;
                    }
                    else if (strReinvestFlag.ToUpper().Trim() != "Y" && strReinvestFlag.ToUpper().Trim() != "Z" && strReinvestFlag.ToUpper().Trim() != "N")
                    {
                        sb.Append("\r\n- Dividend Reinvestment Flag should be Y (Dividend Reinvestment), N (Dividend Payout), Z (Growth/Bonus).");
                        blnAbleToProceed = false;
                    }

                    //checking the user has same scheme which has same dividend option

                    if (blnClientValid && blnSchemeValid)
                    {
                        // Runs only with a valid client and scheme, because the lookup is keyed by
                        // both plus the folio number as given. Errors here are logged but never
                        // fail the row, so when the lookup fails the dividend-option check is
                        // skipped and the record is not rejected.
                        try
                        {
                            string sErrMsg = "";
                            int iRetVal = 0;
                            string strSQL = "";
                            string strExistingSchemeCode = "", strExistingReinvestFlag = "";

                            DataFetcher dfData = new DataFetcher(MFCommonFunctions.MFConnString());
                            // Values are spliced into the Exec text, so SqlText doubles any single
                            // quote first: a folio of AB'1 is sent as 'AB''1'.
                            strSQL = "Exec stp_GetUserUnitHoldings '" + SqlText(strSchemeCode.Trim()) + "'," +
                                                                  "'" + SqlText(strUserId.Trim()) + "'," +
                                                                "'" + SqlText(strFolioNo.Trim()) + "'";
                            DataSet dsSchemes = new DataSet();
                            try
                            {
                                dsSchemes = dfData.ExecuteDataSet(strSQL, ref iRetVal, ref sErrMsg);
                            }
                            finally
                            {
                                // The connection is closed whether the query succeeds or throws.
                                if (dfData != null && dfData.IsConnected == true)
                                    dfData.CloseConnection();
                            }
                            // A non-zero iRetVal is logged with the text in sErrMsg, and the
                            // comparison below is skipped.
                            if (iRetVal != 0)
                            {
                                LogWriter.WriteLog("FileParserUnitHolding.cs", "stp_GetUserUnitHoldings", sErrMsg, "MF");
                            }
                            else
                            {
                                // Only the first returned row is used, and only when its scheme
                                // code equals the imported one; the imported flag, already
                                // upper-cased, must then equal the stored flag, so an existing N
                                // holding in this scheme and folio cannot be imported as Y.
                                if (dsSchemes.Tables[0].Rows.Count > 0)
                                {
                                    strExistingSchemeCode = dsSchemes.Tables[0].Rows[0]["sSchemeCode"].ToString();
                                    strExistingReinvestFlag = dsSchemes.Tables[0].Rows[0]["sReinvestFlag"].ToString();
                                    if (strExistingSchemeCode.Trim() == strSchemeCode.Trim())
                                    {
                                        if (strReinvestFlag != strExistingReinvestFlag)
                                        {
                                            sb.Append("\r\n- Dividend Reinvestment Flag should be same as existing Holding scheme Dividend Reinvestment Flag.");
                                            blnAbleToProceed = false;
                                        }
                                    }
                                }

                            }

                        }
                        catch (Exception ex)
                        {
                            LogWriter.WriteLog("FileParserUnitHolding.cs", "check existing dividend option", ex.Message.ToString(), "MF");
                        }
                    }



                    // Holding mode must be SI, JO or AS; as with the flag, a lower-case value
                    // passes because it was upper-cased on read.
                    if (strHoldingType.Trim() == "")
                    {
                        sb.Append("\r\n- Holding Mode is not Provided.");
                        blnAbleToProceed = false;
                    }
                    else if (strHoldingType.ToUpper().Trim() != "SI" && strHoldingType.ToUpper().Trim() != "JO" && strHoldingType.ToUpper().Trim() != "AS")
                    {
                        sb.Append("\r\n- Holding Mode should be SI (Single), JO (Joint), AS (Anyone or Survivor).");
                        blnAbleToProceed = false;
                    }

                    //folio type
                    if (strFolioType.Trim() == "")
                    {
                        // Folio type must be ONLINE or OFFLINE, again case-insensitive; the type
                        // decides which folio and bank checks run below and whether bank fields
                        // are cleared before the insert.
                        sb.Append("\r\n- Folio Type is not Provided.");
                        blnAbleToProceed = false;
                    }
                    else if (strFolioType.Trim() != "ONLINE" && strFolioType.Trim() != "OFFLINE")
                    {
                        sb.Append("\r\n- Invalid Folio Type.Folio Type should be ONLINE or OFFLINE.");
                        blnAbleToProceed = false;
                    }

                    //check FOLIO NO
                    if (strFolioNo.Trim() == "")
                    {
                        sb.Append("\r\n- Folio No is not Provided.");
                        blnAbleToProceed = false;
                    }
                    else if (blnClientValid && blnAMCValid)
                    {
                        // ValidateFolio runs only with a valid client and AMC. Its result is read
                        // as: -1 fails outright, -2 fails only for an OFFLINE row, -3 fails only
                        // for an ONLINE row, and any other value passes. So a row typed ONLINE
                        // passes when the result is -2.
                        int iFolioStatus = MFCommonFunctions.ValidateFolio(strUserId, strFolioNo.Trim(), strAMCCode);
                        if (iFolioStatus == -1)
                        {
                            sb.Append("\r\n- Folio No already exist in system.");
                            blnAbleToProceed = false;
                        }
                        else if (iFolioStatus == -2)
                        {
                            if (strFolioType.Trim() == "OFFLINE")
                            {
                                sb.Append("\r\n- Folio No already exist as ONLINE Folio.");
                                blnAbleToProceed = false;
                            }
                        }
                        else if (iFolioStatus == -3)
                        {
                            if (strFolioType.Trim() == "ONLINE")
                            {
                                sb.Append("\r\n- Folio No already exist as OFFLINE Folio.");
                                blnAbleToProceed = false;
                            }
                        }

                    }
                    string strMsg = "";
                    //check for BalanceUnits
                    strMsg = "";
                    // ValidationForAmountUnitinImportedFile returns an empty string when the value
                    // passes and otherwise a message reported as is; the numeric arguments differ
                    // per field (9 and 4 for units and price, 11 and 2 for cost value) and are
                    // passed through unchanged.
                    strMsg = MFValidation.ValidationForAmountUnitinImportedFile(strBalanceUnits.Trim(), "Balance Units", 9, 4, false);
                    if (strMsg != "")
                    {
                        sb.Append("\r\n- " + strMsg);
                        blnAbleToProceed = false;
                    }

                    //check for AvgPurchasePrice
                    strMsg = "";
                    strMsg = MFValidation.ValidationForAmountUnitinImportedFile(strAvgPurchasePrice.Trim(), "Avg. Purchase Price", 9, 4, false);
                    if (strMsg != "")
                    {
                        sb.Append("\r\n- " + strMsg);
                        blnAbleToProceed = false;
                    }

                    //check for CostValue
                    strMsg = "";
                    strMsg = MFValidation.ValidationForAmountUnitinImportedFile(strCostValue.Trim(), "Cost Value", 11, 2, false);
                    if (strMsg != "")
                    {
                        sb.Append("\r\n- " + strMsg);
                        blnAbleToProceed = false;
                    }

                    // Bank fields are required only for ONLINE folios, and each missing one is
                    // reported separately, unlike the chained code checks above.
                    if (strFolioType.Trim() == "ONLINE")
                    {
                        if (strAccountNo.Trim() == "")
                        {
                            sb.Append("\r\n- Account No is not provided.");
                            blnAbleToProceed = false;
                        }

                        if (strAccountType.Trim() == "")
                        {
                            sb.Append("\r\n- Account Type is not provided.");
                            blnAbleToProceed = false;
                        }

                        if (strBankName.Trim() == "")
                        {
                            sb.Append("\r\n- Bank Name is not provided.");
                            blnAbleToProceed = false;
                        }

                        if (strBankId.Trim() == "")
                        {
                            sb.Append("\r\n- Bank Id is not provided.");
                            blnAbleToProceed = false;
                        }

                        if (strBranchName.Trim() == "")
                        {
                            sb.Append("\r\n- Branch Name is not provided.");
                            blnAbleToProceed = false;
                        }

                        if (strBankCity.Trim() == "")
                        {
                            sb.Append("\r\n- Bank City is not provided.");
                            blnAbleToProceed = false;
                        }

                    }

                    // Hold the stored folio and bank values for comparison; they stay empty when
                    // the lookup finds nothing or fails.
                    string strExAccountNo = string.Empty;
                    string strExAccountType = string.Empty;
                    string strExBankId = string.Empty;
                    string strExBankName = string.Empty;
                    string strExBranchName = string.Empty;
                    string strExBankCity = string.Empty;
                    string strExFolioNo = string.Empty;

                    // The database comparisons run only for a row that has passed every check so
                    // far, so a row with basic errors is reported without them.
                    if (blnAbleToProceed)
                    {
                        try
                        {
                            string sErrMsg = "";
                            int iRetVal = 0;
                            string strSQL = "";

                            // stp_GetFolioNo is keyed by client, AMC and folio number; its first
                            // row, if any, gives the stored folio and that folio's bank details.
                            DataFetcher dfData = new DataFetcher(MFCommonFunctions.MFConnString());
                            strSQL = "Exec stp_GetFolioNo '" + SqlText(strUserId.Trim()) + "','" +
                                                                 SqlText(strAMCCode.Trim()) + "','" +
                                                                 SqlText(strFolioNo.Trim()) + "'";
                            DataTable dtFolioDetails = new DataTable();
                            try
                            {
                                dtFolioDetails = dfData.ExecuteTable(strSQL, ref iRetVal, ref sErrMsg, 0);
                            }
                            finally
                            {
                                if (dfData != null && dfData.IsConnected == true)
                                    dfData.CloseConnection();
                            }
                            // On a reported error the stored values stay empty, so the row is
                            // treated below as having no stored folio.
                            if (iRetVal != 0)
                            {
                                LogWriter.WriteLog("FileParserUnitHolding.cs", "stp_GetFolioNo", sErrMsg, "MF");
                            }
                            else
                            {
                                if (dtFolioDetails.Rows.Count > 0)
                                {
                                    strExFolioNo = dtFolioDetails.Rows[0]["sFolioNo"].ToString();
                                    strExAccountNo = dtFolioDetails.Rows[0]["sAccountNo"].ToString();
                                    strExAccountType = dtFolioDetails.Rows[0]["sAccountType"].ToString();
                                    strExBankId = dtFolioDetails.Rows[0]["sBankId"].ToString();
                                    strExBankName = dtFolioDetails.Rows[0]["sBankName"].ToString();
                                    strExBranchName = dtFolioDetails.Rows[0]["sBranchName"].ToString();
                                    strExBankCity = dtFolioDetails.Rows[0]["sBankCity"].ToString();
                                }

                            }

                        }
                        catch (Exception ex)
                        {
                            // A thrown error is logged and handled the same way: empty stored
                            // values and the no-folio path.
                            LogWriter.WriteLog("FileParserUnitHolding.cs", "GetFolio No", ex.Message.ToString(), "MF");
                        }
                        // A non-empty stored folio number means the folio already exists. For
                        // ONLINE rows every field must match it, each mismatch reported
                        // separately: folio, account number, account type and bank id exactly
                        // after trimming, and bank name, city and branch also ignoring case. An
                        // existing folio imported as OFFLINE is not compared.
                        if (strExFolioNo.Trim() != "")
                        {
                            if (strFolioType.Trim() == "ONLINE")
                            {
                                if (strExFolioNo.Trim() != strFolioNo.Trim())
                                {
                                    sb.Append("\r\n- Online Folio No is not matched with existing Folio No.");
                                    blnAbleToProceed = false;
                                }
                                if (strExAccountNo.Trim() != strAccountNo.Trim())
                                {
                                    sb.Append("\r\n- Account No is not matched with existing Account No.");
                                    blnAbleToProceed = false;
                                }
                                if (strExAccountType.Trim() != strAccountType.Trim())
                                {
                                    sb.Append("\r\n- Account Type is not matched with existing Account Type.");
                                    blnAbleToProceed = false;
                                }
                                if (strExBankName.Trim().ToUpper() != strBankName.Trim().ToUpper())
                                {
                                    sb.Append("\r\n- Bank Name is not matched with existing Bank Name.");
                                    blnAbleToProceed = false;
                                }
                                if (strExBankId.Trim() != strBankId.Trim())
                                {
                                    sb.Append("\r\n- Bank Id is not matched with existing Bank Id.");
                                    blnAbleToProceed = false;
                                }
                                if (strExBankCity.Trim().ToUpper() != strBankCity.Trim().ToUpper())
                                {
                                    sb.Append("\r\n- Bank City is not matched with existing Bank City.");
                                    blnAbleToProceed = false;
                                }
                                if (strExBranchName.Trim().ToUpper() != strBranchName.Trim().ToUpper())
                                {
                                    sb.Append("\r\n- Branch Name is not matched with existing Branch Name.");
                                    blnAbleToProceed = false;
                                }
                            }
                        }
                        else
                        {
                            // With no stored folio, an ONLINE row must use bank details already
                            // registered for the client, looked up through WAConnString; an
                            // OFFLINE row needs no lookup on this path.
                            if (strFolioType.Trim() == "ONLINE")
                            {
                                string sErrMsg = "";
                                int iRetVal = 0;
                                string strSQL = "";
                                UserDetails objUser;
                                // UserDetails supplies the SoleAppId that keys the bank lookup.
                                objUser = new UserDetails(strUserId, "");

                                // This lookup has no catch of its own; an exception here escapes
                                // to the outer catch of ParseData and ends the import at this row,
                                // unlike the two lookups above.
                                DataFetcher dfData = new DataFetcher(MFCommonFunctions.WAConnString());
                                // The literal 2 is passed unchanged as the procedure's second
                                // argument, between the quoted app id and the account number.
                                strSQL = "Exec stp_GetUserBankDetailsProductWise '" + SqlText(objUser.SoleAppId.Trim()) + "'," + 2 + ",'" +
                                    SqlText(strAccountNo.Trim()) + "','" + SqlText(strBankId.Trim()) + "'";
                                DataTable dtbankDetails = new DataTable();
                                try
                                {
                                    dtbankDetails = dfData.ExecuteTable(strSQL, ref iRetVal, ref sErrMsg, 0);
                                }
                                finally
                                {
                                    if (dfData != null && dfData.IsConnected == true)
                                        dfData.CloseConnection();
                                }
                                if (iRetVal != 0)
                                {
                                    // On a reported error the row is neither failed nor compared,
                                    // so it goes on to UpdateFund with the bank values from the
                                    // file.
                                    LogWriter.WriteLog("FileParserUnitHolding.cs", "stp_GetUserBankDetailsProductWise" + sErrMsg, "", "MF");
                                }
                                else
                                {
                                    // No returned row means the account is not registered for this
                                    // client, and the row fails.
                                    if (dtbankDetails.Rows.Count == 0)
                                    {
                                        sb.Append("\r\n- Provided Bank Details do not exist in system.kindly add bank details.");
                                        blnAbleToProceed = false;
                                    }
                                    else
                                    {
                                        // The values from the folio lookup are reset before
                                        // reading this row; on this path they were already empty,
                                        // since it runs only when no folio was found.
                                        strExAccountNo = "";
                                        strExAccountType = "";
                                        strExBankId = "";
                                        strExBankName = "";
                                        strExBranchName = "";
                                        strExBankCity = "";

                                        // Only the first row is compared. Here the city comes from
                                        // column sBranchCity, while the folio lookup reads
                                        // sBankCity.
                                        strExAccountNo = dtbankDetails.Rows[0]["sAccountNo"].ToString();
                                        strExAccountType = dtbankDetails.Rows[0]["sAccountType"].ToString();
                                        strExBankId = dtbankDetails.Rows[0]["sBankId"].ToString();
                                        strExBankName = dtbankDetails.Rows[0]["sBankName"].ToString();
                                        strExBranchName = dtbankDetails.Rows[0]["sBranchName"].ToString();
                                        strExBankCity = dtbankDetails.Rows[0]["sBranchCity"].ToString();

                                        // Comparison rules match the existing-folio branch:
                                        // account number, type and bank id exactly after trimming,
                                        // and names and city ignoring case as well.
                                        if (strExAccountNo.Trim() != strAccountNo.Trim())
                                        {
                                            sb.Append("\r\n- Provided Account No does not exist in system.kindly add bank details.");
                                            blnAbleToProceed = false;
                                        }
                                        if (strExAccountType.Trim() != strAccountType.Trim())
                                        {
                                            sb.Append("\r\n- Provided Account Type does not exist in system.kindly add bank details.");
                                            blnAbleToProceed = false;
                                        }
                                        if (strExBankName.Trim().ToUpper() != strBankName.Trim().ToUpper())
                                        {
                                            sb.Append("\r\n- Provided Bank Name does not exist in system.kindly add bank details.");
                                            blnAbleToProceed = false;
                                        }
                                        if (strExBankId.Trim() != strBankId.Trim())
                                        {
                                            sb.Append("\r\n- Provided Bank Id does not exist in system.kindly add bank details.");
                                            blnAbleToProceed = false;
                                        }
                                        if (strExBankCity.Trim().ToUpper() != strBankCity.Trim().ToUpper())
                                        {
                                            sb.Append("\r\n- Provided Bank City does not exist in system.kindly add bank details.");
                                            blnAbleToProceed = false;
                                        }
                                        if (strExBranchName.Trim().ToUpper() != strBranchName.Trim().ToUpper())
                                        {
                                            sb.Append("\r\n- Provided Branch Name does not exist in system.kindly add bank details.");
                                            blnAbleToProceed = false;
                                        }

                                    }


                                }
                            }

                        }

                    }

                    //blank folio detail in case of offline
                    if (strFolioType.Trim() == "OFFLINE")
                    {
                        // An OFFLINE row's bank values are dropped after all checks, so UpdateFund
                        // inserts its folio with empty bank fields; failed rows pass through here
                        // too but never reach the insert.
                        strAccountNo = "";
                        strAccountType = "";

                        strBankName = "";
                        strBankId = "";
                        strBankCity = "";
                        strBranchName = "";

                    }


                    // A failed row is written with all of its messages as one log entry and
                    // counted here; a passing row is counted inside UpdateFund, which may still
                    // count it as failed.
                    if (!blnAbleToProceed)
                    {
                        LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        FailedRecords++;
                    }
                    else
                        UpdateFund(strUserId, strAMCCode, strSchemeCode, strFolioType, strReinvestFlag,
                            strFolioNo, strHoldingType, strBalanceUnits, strAvgPurchasePrice, strCostValue, strAdmin,
                            strAccountNo, strAccountType, strBankName, strBranchName, strBankCity, strBankId, sb);
                }
                }
                finally
                {
                    // Closing the reader also closes the FileStream it wraps.
                    strmReader.Close();
                }
            }
            catch (Exception e)
            {
                // The import stops here; the counters keep whatever they had reached, and the
                // message goes only to the technical log, not the end-user log.
                LogWriter.WriteLog("FileParserUnitHolding.cs", "ParseData", e.Message, "MF");
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted literal of the Exec text, as in
        /// O'Neil becoming O''Neil. A null input stays null, and string concatenation then turns it
        /// into an empty literal.
        /// </summary>
        private static string SqlText(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }
        #endregion
        #region UpdateFund
        /// <summary>
        /// insert into database
        /// </summary>
        /// <param name="strUserId"></param>
        public void UpdateFund(string strUserId, string strAMCCode, string strSchemeCode, string strFolioType, string strReinvestFlag, string strFolioNo,
            string strHoldingMode, string strBalanceUnits, string strAvgPurchasePrice, string strCostValue, string strEnteredBy,
            string strAccountNo, string strAccountType, string strBankName, string strBranchName, string strBankCity, string strBankId, StringBuilder sb)
        {
            // The outer try catches failures before the transaction exists, such as opening the
            // connection; those are only logged, so such a row is counted neither as success nor
            // as failure and gets no end-user message.
            try
            {
                System.Data.SqlClient.SqlConnection oConn = new SqlConnection();
                System.Data.SqlClient.SqlTransaction oTransaction;
                System.Data.SqlClient.SqlCommand obj_dcmd = new SqlCommand();
                // The returned pair is read as a database name at index 0 and a connection string
                // at index 1: with a name, the connection opens on the second part and then
                // switches database; otherwise the MF connection string is used as is.
                String[] ConnDetails = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());

                if (ConnDetails[0] != "")
                {
                    oConn.ConnectionString = ConnDetails[1];
                    oConn.Open();
                    oConn.ChangeDatabase(ConnDetails[0]);
                }
                else
                {
                    oConn.ConnectionString = MFCommonFunctions.MFConnString();
                    oConn.Open();
                }

                // All three inserts share this transaction, so either every table gets the row or
                // none does.
                oTransaction = oConn.BeginTransaction();
                try
                {
                    string strSQL = "";

                    // One command object is reused for the three calls; Parameters.Clear before
                    // each keeps the previous call's parameters from being sent again, since the
                    // calls share names such as @UserId.
                    obj_dcmd.Connection = oConn;
                    obj_dcmd.Transaction = oTransaction;
                    obj_dcmd.CommandType = CommandType.Text;



                    #region Insert IN UNITHOLDING TABLE

                    try
                    {
                        // In an Exec statement the listed parameters bind to the procedure by
                        // position, so this text must follow the procedure's argument order; the
                        // order of AddWithValue calls does not matter.
                        strSQL = "exec stp_ImportUnitHoldings @UserId, @AMCCode,";

                        strSQL += " @SchemeCode, @ReinvestFlag, @FolioNo,";

                        strSQL += " @HoldingMode, @BalanceUnits,";

                        strSQL += " @AvgPurchasePrice, @CostValue, @EnteredBy, @FolioType";

                        obj_dcmd.CommandText = strSQL;
                        obj_dcmd.Parameters.Clear();
                        // Every value goes as a trimmed string, so AddWithValue types it as
                        // nvarchar and any conversion of the amounts to numbers happens on the
                        // server.
                        obj_dcmd.Parameters.AddWithValue("@UserId", strUserId.Trim());
                        obj_dcmd.Parameters.AddWithValue("@AMCCode", strAMCCode.Trim());
                        obj_dcmd.Parameters.AddWithValue("@SchemeCode", strSchemeCode.Trim());
                        obj_dcmd.Parameters.AddWithValue("@ReinvestFlag", strReinvestFlag.Trim());
                        obj_dcmd.Parameters.AddWithValue("@FolioNo", strFolioNo.Trim());
                        obj_dcmd.Parameters.AddWithValue("@HoldingMode", strHoldingMode.Trim());
                        obj_dcmd.Parameters.AddWithValue("@BalanceUnits", strBalanceUnits.Trim());
                        obj_dcmd.Parameters.AddWithValue("@AvgPurchasePrice", strAvgPurchasePrice.Trim());
                        obj_dcmd.Parameters.AddWithValue("@CostValue", strCostValue.Trim());
                        obj_dcmd.Parameters.AddWithValue("@EnteredBy", strEnteredBy.Trim());
                        obj_dcmd.Parameters.AddWithValue("@FolioType", strFolioType.Trim());

                        obj_dcmd.ExecuteNonQuery();

                    }
                    #region 'Insert statements failed
                    catch (Exception e)
                    {
                        // Rethrowing with e.ToString() puts the original type, message and stack
                        // trace into the new message, which the catch below logs through
                        // e.Message.
                        throw new System.Exception(e.ToString());
                    }
                    #endregion
                    #endregion

                    #region Insert In Folio No TABLE
                    try
                    {
                        // The folio row is written with the bank fields as received; for OFFLINE
                        // rows ParseData has already blanked them.
                        strSQL = "exec stp_InsertFolioNo @UserId, @FolioNo,";

                        strSQL += " @AMCCode, @AccountNo,";

                        strSQL += " @AccountType, @BankName,";

                        strSQL += " @BranchName, @BankCity,";

                        strSQL += " @BankId, @EnteredBy, @FolioType";

                        obj_dcmd.CommandText = strSQL;
                        obj_dcmd.Parameters.Clear();
                        obj_dcmd.Parameters.AddWithValue("@UserId", strUserId.Trim());
                        obj_dcmd.Parameters.AddWithValue("@FolioNo", strFolioNo.Trim());
                        obj_dcmd.Parameters.AddWithValue("@AMCCode", strAMCCode.Trim());
                        obj_dcmd.Parameters.AddWithValue("@AccountNo", strAccountNo.Trim());
                        obj_dcmd.Parameters.AddWithValue("@AccountType", strAccountType.Trim());
                        obj_dcmd.Parameters.AddWithValue("@BankName", strBankName.Trim());
                        obj_dcmd.Parameters.AddWithValue("@BranchName", strBranchName.Trim());
                        obj_dcmd.Parameters.AddWithValue("@BankCity", strBankCity.Trim());
                        obj_dcmd.Parameters.AddWithValue("@BankId", strBankId.Trim());
                        obj_dcmd.Parameters.AddWithValue("@EnteredBy", strEnteredBy.Trim());
                        obj_dcmd.Parameters.AddWithValue("@FolioType", strFolioType.Trim());
                        obj_dcmd.ExecuteNonQuery();

                    }
                    #region 'Insert statements failed
                    catch (Exception e)
                    {
                        throw new System.Exception(e.ToString());
                    }
                    #endregion
                    #endregion


                    #region Insert IN Transaction TABLE
                    try
                    {
                        string strTransNo = string.Empty;
                        string strTransType = string.Empty;
                        // The value 3 is passed unchanged as @LatestNav.
                        int intLatestNav = 3;

                        // A new transaction reference is taken for each imported row.
                        strTransNo = MFCommonFunctions.GetNextTransactionRefNo();
                        // Every imported row is recorded with the type code IH.
                        strTransType = "IH";

                        // Writes the transaction record for the imported balance, using the same
                        // units, price, cost value, flag and holding mode as the holding row.
                        strSQL = "exec  stp_InsertTransactionForImportUnitHolding @TransNo, @SchemeCode,";

                        strSQL += " @AMCCode, @UserId,";

                        strSQL += " @FolioNo, @TransType,";

                        strSQL += " @BalanceUnits, @AvgPurchasePrice, @CostValue,";

                        strSQL += " @ReinvestFlag, @HoldingMode, @LatestNav, @EnteredBy";

                        obj_dcmd.CommandText = strSQL;
                        obj_dcmd.Parameters.Clear();
                        obj_dcmd.Parameters.AddWithValue("@TransNo", strTransNo.Trim());
                        obj_dcmd.Parameters.AddWithValue("@SchemeCode", strSchemeCode.Trim());
                        obj_dcmd.Parameters.AddWithValue("@AMCCode", strAMCCode.Trim());
                        obj_dcmd.Parameters.AddWithValue("@UserId", strUserId.Trim());
                        obj_dcmd.Parameters.AddWithValue("@FolioNo", strFolioNo.Trim());
                        obj_dcmd.Parameters.AddWithValue("@TransType", strTransType.Trim());
                        obj_dcmd.Parameters.AddWithValue("@BalanceUnits", strBalanceUnits.Trim());
                        obj_dcmd.Parameters.AddWithValue("@AvgPurchasePrice", strAvgPurchasePrice.Trim());
                        obj_dcmd.Parameters.AddWithValue("@CostValue", strCostValue.Trim());
                        obj_dcmd.Parameters.AddWithValue("@ReinvestFlag", strReinvestFlag.Trim());
                        obj_dcmd.Parameters.AddWithValue("@HoldingMode", strHoldingMode.Trim());
                        obj_dcmd.Parameters.AddWithValue("@LatestNav", intLatestNav);
                        obj_dcmd.Parameters.AddWithValue("@EnteredBy", strEnteredBy.Trim());
                        obj_dcmd.ExecuteNonQuery();

                    }
                    #region 'Insert statements failed
                    catch (Exception e)
                    {
                        throw new System.Exception(e.ToString());
                    }
                    #endregion
                    #endregion


                    // The row counts as a success only after the commit.
                    oTransaction.Commit();
                    SucessRecords++;

                }
                #region catch
                catch (Exception e)
                {
                    // A failure in any of the three calls lands here: the row is counted as failed
                    // and everything it wrote is rolled back. Its report, with a general error
                    // line added, goes to the end-user log and the detail to the technical log.
                    FailedRecords++;
                    oTransaction.Rollback();
                    sb.Append("\r\n- An Error occurred while processing Import.");
                    LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                    LogWriter.WriteLog("FileParserUnitHolding.cs", "UpdateFund()", e.Message, "MF");
                }
                #endregion

                finally
                {
                    // Runs in every case; the connection is closed before disposal when still
                    // open.
                    obj_dcmd.Dispose();
                    oTransaction.Dispose();
                    if (!(oConn.State == System.Data.ConnectionState.Closed))
                        oConn.Close();
                    oConn.Dispose();
                }

            }
            #region catch
            catch (Exception e)
            {
                // Only logs; a failure caught here changes no counter, as noted at the outer try.
                LogWriter.WriteLog("FileParserUnitHolding.cs", "UpdateFund()", e.Message, "MF");

            }
            #endregion
        }
        #endregion
    }
}
