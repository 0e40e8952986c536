/*
 * Imports unit holdings from an Excel sheet. Each row is mapped to an ImportHoldings object using
 * column positions from an XML map, validated against length rules and database lookups, and saved
 * under one import id. UploadImportHoldings drives the flow. AssignTransaction fills the shared
 * clsImportHoldings field, ValidateRecord reads that same field and may add bank details to it,
 * and only then does InsertTransactionDetails run. So dsXMLData must be loaded before
 * AssignTransaction, and AssignTransaction must run before ValidateRecord for each row. Whichever
 * step rejects a row adds it to FailedRecords and writes to the end-user log under TimeStamp.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using MFComp.Component;

namespace MFComp
{
    public class ImportHoldingsExcelParser : ParserExcel
    {
        /// <summary>
        /// Column map read from XMLFileFormats\ImporHoldings.xml; GetColumnIndex searches its first
        /// table.
        /// </summary>
        private DataSet dsXMLData;
        /// <summary>
        /// The row being imported: AssignTransaction replaces it for each row, and ValidateRecord
        /// reads it.
        /// </summary>
        ImportHoldings clsImportHoldings = null;
        private string strRTAFormat = "";
        /// <summary>
        /// Set by UploadImportHoldings and used by ValidateRecord when checking the client id.
        /// </summary>
        private string strAdminId = "";
        public ImportHoldingsExcelParser()
        {
        }

        /// <summary>
        /// Returns 1 once the row loop has run. Returns 0 when the sheet could not be parsed, has
        /// no rows, or an exception escapes. Per-row outcomes show only in TotalRecords,
        /// SucessRecords and FailedRecords, not in the return value.
        /// </summary>
        public int UploadImportHoldings(string strFilepath, string strFileName, string strRTAFormat,string strAdminId,string strFileTransactionType,string strSheetName)
        {
            try
            {
                this.strRTAFormat = strRTAFormat;
                this.strAdminId = strAdminId;
                // ParseFile fills dsExcelData from the named sheet; its result decides between the
                // row loop and the invalid-file message.
                bool b = ParseFile(strFilepath, strSheetName, "Importholdings");
                StringBuilder bufferUpload = new StringBuilder();
                bufferUpload.Append(System.DateTime.Now.Hour.ToString("00") + ":"
                    + System.DateTime.Now.Minute.ToString("00") + ":"
                    + System.DateTime.Now.Second.ToString("00") + " : ");
                bufferUpload.Append("IMPORT FAILED FOR - IMPORT UNIT HOLDINGS");
                LogWriter.WriteLogEndUser(TimeStamp,bufferUpload.ToString());
                clsImportHoldings = new ImportHoldings();
                // The history insert runs before the parse result is checked, so it happens even
                // when parsing failed. GetImportId gives an empty string after a logged error and
                // "0" after an exception, and the loop passes on whatever it gets.
                string strImportId = GetImportId(strAdminId,strFileName);
                int iReturn = 0;
                if (b)
                {
                    dsXMLData = new DataSet();
                    // MapPath goes through HttpContext.Current, so this needs a running web
                    // request; without one, the exception path returns 0.
                    dsXMLData.ReadXml(HttpContext.Current.Server.MapPath("XMLFileFormats\\ImporHoldings.xml"));
                    if (dsExcelData.Tables[0].Rows.Count != 0)
                    {
                        foreach (DataRow dr in dsExcelData.Tables[0].Rows)
                        {
                            TotalRecords = TotalRecords + 1;
                            // Must come before ValidateRecord, which reads the clsImportHoldings
                            // field this call sets.
                            clsImportHoldings = AssignTransaction(dr, strRTAFormat, strAdminId, strFileTransactionType);
                            bool flagvalidation;
                            // ValidateRecord has already logged and counted a rejected row, so the
                            // loop only skips it.
                            flagvalidation = ValidateRecord(strRTAFormat, strFileTransactionType);
                            if (flagvalidation == false)
                            {
                                continue;
                            }
                            // A return of 0 means success. Any other value counts as a failure and
                            // logs a generic message for the row, numbered from 1 by TotalRecords.
                            iReturn = clsImportHoldings.InsertTransactionDetails(strImportId, strRTAFormat, strFileTransactionType);
                            if (iReturn == 0) SucessRecords = (SucessRecords + 1);
                            else
                            {
                                FailedRecords = (FailedRecords + 1);
                                StringBuilder buffer = new StringBuilder();
                                buffer.Append("\r\n====== FOR ROW : "  + TotalRecords  + " ========");
                                buffer.Append("\r\n- An Error occurred while processing Import.");
                                LogWriter.WriteLogEndUser(TimeStamp,buffer.ToString());
                            }
                        }//End for "For Each" loop for TRANSACTIONS Entryset
                    }
                    else
                    {
                        // A sheet with no rows resets TotalRecords and returns 0, the same as a
                        // parse failure.
                        TotalRecords = 0;
                        LogWriter.WriteLogEndUser(TimeStamp, "No records found.");
                        return 0;
                    }
                }
                else
                {
                    TotalRecords = 0;
                    LogWriter.WriteLogEndUser(TimeStamp,"The file is not the valid .xls file or excel sheet name is wrong.");
                    return 0;
                }
                return 1;
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "UploadImportHoldings()", err.ToString(), "MF");
                return 0;
            }
        }
        /// <summary>
        /// Looks up each field's column in dsXMLData, then calls ProcessData with the format and
        /// transaction type. On an exception it logs the stack trace and returns the partly filled
        /// object, which ValidateRecord then checks as it is.
        /// </summary>
        private ImportHoldings AssignTransaction(DataRow DR, string strFileFormat, string strAdminId, string strFileTransactionType)
        {
            try
            {
                clsImportHoldings = new ImportHoldings();
                //------------------ Added For Common File Format ------------------
                clsImportHoldings.AdminId = strAdminId;
                clsImportHoldings.AMCCode = Utils.GetColumnValue(DR, GetColumnIndex("AMC_CODE", strFileFormat, dsXMLData));
                clsImportHoldings.FolioNo = Utils.GetColumnValue(DR, GetColumnIndex("FOLIO_NO", strFileFormat, dsXMLData));
                clsImportHoldings.ProductCode = Utils.GetColumnValue(DR, GetColumnIndex("PRODCODE", strFileFormat, dsXMLData));
                clsImportHoldings.ProductName = Utils.GetColumnValue(DR, GetColumnIndex("SCHEME", strFileFormat, dsXMLData));
                clsImportHoldings.SchemeCode = Utils.GetColumnValue(DR, GetColumnIndex("SCHEMECODE", strFileFormat, dsXMLData));
                clsImportHoldings.InvestorName = Utils.GetColumnValue(DR, GetColumnIndex("INV_NAME", strFileFormat, dsXMLData));
                clsImportHoldings.TransactionType = Utils.GetColumnValue(DR, GetColumnIndex("TRXNTYPE", strFileFormat, dsXMLData));
                clsImportHoldings.TransactionNo = Utils.GetColumnValue(DR, GetColumnIndex("TRXNNO", strFileFormat, dsXMLData));
                clsImportHoldings.TransactionMode = Utils.GetColumnValue(DR, GetColumnIndex("TRXNMODE", strFileFormat, dsXMLData));
                clsImportHoldings.TransactionStatus = Utils.GetColumnValue(DR, GetColumnIndex("TRXNSTAT", strFileFormat, dsXMLData));
                clsImportHoldings.UserCode = Utils.GetColumnValue(DR, GetColumnIndex("USERCODE", strFileFormat, dsXMLData));
                clsImportHoldings.UserTransactionNo = Utils.GetColumnValue(DR, GetColumnIndex("USRTRXNO", strFileFormat, dsXMLData));
                clsImportHoldings.ValueDate = Utils.GetColumnValue(DR, GetColumnIndex("TRADDATE", strFileFormat, dsXMLData));
                clsImportHoldings.PostedDate = Utils.GetColumnValue(DR, GetColumnIndex("POSTDATE", strFileFormat, dsXMLData));
                clsImportHoldings.Price = Utils.GetColumnValue(DR, GetColumnIndex("PURPRICE", strFileFormat, dsXMLData));
                clsImportHoldings.Amount = Utils.GetColumnValue(DR, GetColumnIndex("AMOUNT", strFileFormat, dsXMLData));
                clsImportHoldings.Units = Utils.GetColumnValue(DR, GetColumnIndex("UNITS", strFileFormat, dsXMLData));
                clsImportHoldings.BrokerCode = Utils.GetColumnValue(DR, GetColumnIndex("BROKCODE", strFileFormat, dsXMLData));
                clsImportHoldings.SubBrokerCode = Utils.GetColumnValue(DR, GetColumnIndex("SUBBROK", strFileFormat, dsXMLData));
                clsImportHoldings.BrokerPect = Utils.GetColumnValue(DR, GetColumnIndex("BROKPERC", strFileFormat, dsXMLData));
                clsImportHoldings.BrokerComm = Utils.GetColumnValue(DR, GetColumnIndex("BROKCOMM", strFileFormat, dsXMLData));
                clsImportHoldings.AltFolio = Utils.GetColumnValue(DR, GetColumnIndex("ALTFOLIO", strFileFormat, dsXMLData));
                clsImportHoldings.ReportDate = Utils.GetColumnValue(DR, GetColumnIndex("REP_DATE", strFileFormat, dsXMLData));
                clsImportHoldings.ReportTime = Utils.GetColumnValue(DR, GetColumnIndex("TIME", strFileFormat, dsXMLData));
                clsImportHoldings.SubTransactionType = Utils.GetColumnValue(DR, GetColumnIndex("TRXNSUBTYP", strFileFormat, dsXMLData));
                clsImportHoldings.ApplicationNo = Utils.GetColumnValue(DR, GetColumnIndex("APPLICATIO", strFileFormat, dsXMLData));
                clsImportHoldings.TransactionNature = Utils.GetColumnValue(DR, GetColumnIndex("TRXN_NATUR", strFileFormat, dsXMLData));
                clsImportHoldings.BasicTds = Utils.GetColumnValue(DR, GetColumnIndex("TAX", strFileFormat, dsXMLData));
                clsImportHoldings.TotalTds = Utils.GetColumnValue(DR, GetColumnIndex("TOTAL_TAX", strFileFormat, dsXMLData));
                clsImportHoldings.Form15th = Utils.GetColumnValue(DR, GetColumnIndex("COMPUTE_00", strFileFormat, dsXMLData));
                clsImportHoldings.MicrNo = Utils.GetColumnValue(DR, GetColumnIndex("MICR_NO", strFileFormat, dsXMLData));
                clsImportHoldings.Remark = Utils.GetColumnValue(DR, GetColumnIndex("REMARKS", strFileFormat, dsXMLData));
                clsImportHoldings.Swflag = Utils.GetColumnValue(DR, GetColumnIndex("swflag", strFileFormat, dsXMLData));
                clsImportHoldings.STT = Utils.GetColumnValue(DR, GetColumnIndex("STT", strFileFormat, dsXMLData));
                // Only the reinvest flag is upper-cased here; ValidateRecord trims and upper-cases
                // it again before testing it.
                clsImportHoldings.ReinvestFlag = Utils.GetColumnValue(DR, GetColumnIndex("REINVEST_FLAG", strFileFormat, dsXMLData)).ToUpper();
                clsImportHoldings.OldFolio = Utils.GetColumnValue(DR, GetColumnIndex("OLD_FOLIO", strFileFormat, dsXMLData));
                clsImportHoldings.AltBroker = Utils.GetColumnValue(DR, GetColumnIndex("ALT_BROKER", strFileFormat, dsXMLData));
                clsImportHoldings.PANNo = Utils.GetColumnValue(DR, GetColumnIndex("PAN", strFileFormat, dsXMLData));
                // ProcessData runs after every field is set, so it sees the whole row.
                clsImportHoldings.ProcessData(strFileFormat, strFileTransactionType);
                return clsImportHoldings;
            }
            catch(Exception err)
            {
                LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "AssignTransaction()", err.StackTrace.ToString(), "MF");
                return clsImportHoldings;
            }
        }//End AssignTransactionQuery

        /// <summary>
        /// Returns the second column of the first map row whose ColumnName equals the trimmed name,
        /// converted to int. Only the CAMS format, in any letter case, is looked up; every other
        /// format gives 0. A missing name makes Select return an empty array, so [0] throws and the
        /// catch gives -1; a non-numeric value does the same. For example, FOLIO_NO mapped to 3
        /// under "cams" gives 3.
        /// </summary>
        public static int GetColumnIndex(string strColumnName, string strFileFormat, DataSet dsXMLData)
        {
            try
            {
                string strFilter = "ColumnName='" + strColumnName.Trim() + "'";
                if (strFileFormat.ToUpper() == "CAMS")
                    return Convert.ToInt32(dsXMLData.Tables[0].Select(strFilter)[0][1].ToString());
                else
                    return 0;
            }
            catch 
            {
                return -1;
            }
        }//End GetColumn value function
        
        /// <summary>
        /// Inserts a row through stp_InsertUpdateImportHistory, passing the file name twice, the
        /// admin id, an empty string and 1. Returns the first cell of the first returned row as the
        /// import id. Single quotes in the name and the id are doubled first.
        /// </summary>
        private string GetImportId(string strAdminId,string strFileName)
        {
            try
            {
                string ssql = string.Empty;
                string strerrordesc = string.Empty;
                string strReturnId = string.Empty;
                int inoofrows = 0;
                GenericDBManipulation.DataFetcher objData = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                //INSERTING ROW IN IMPORT HISTORY TABLE AND GENERATING IMPORT ID
                string strSafeFileName = (strFileName ?? "").Replace("'", "''");
                string strSafeAdminId = (strAdminId ?? "").Replace("'", "''");
                ssql = "exec stp_InsertUpdateImportHistory '" + strSafeFileName + "','" + strSafeFileName + "','" + strSafeAdminId + "','',1";
                DataTable dsInsert = new DataTable();
                try
                {
                    dsInsert = objData.ExecuteTable(ssql, ref inoofrows, ref strerrordesc, 0);
                }
                finally
                {
                    if (objData != null && objData.IsConnected) objData.CloseConnection();
                }
                // A non-zero value in this slot is treated as an error: the description is logged
                // and the empty id is returned.
                if (inoofrows != 0)
                    LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "GetImportId", strerrordesc, "MF");
                else
                {
                    // If no row comes back, this throws and the catch returns "0".
                    strReturnId = dsInsert.Rows[0][0].ToString();
                }
                return strReturnId;
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "GetImportId()", err.ToString(), "MF");
                return "0";
            }
        }//End ImportID

        /// <summary>
        /// Returns true only when every check passes. Each failing check appends a line to one
        /// buffer, so a row can report several problems in a single log block. On failure the
        /// buffer is written and FailedRecords rises by one. Database lookups that fail are logged
        /// but do not reject the row by themselves.
        /// </summary>
        private bool ValidateRecord(string strFileFormat,string strFileTransactionType)
        {
            try
            {
                StringBuilder buffer = new StringBuilder();
                // The caller has already incremented TotalRecords, so the first sheet row is
                // labelled 1.
                buffer.Append("\r\n====== FOR ROW : "  + TotalRecords  + " ========");
                bool ValidateFlag = true;
                //Validate for ClientId
                bool clidflag = true;
                if (string.IsNullOrEmpty(clsImportHoldings.UserCode.Trim()))
                {
                    clidflag = false;
                    buffer.Append("\r\n- Client Id is not provided.");
                    ValidateFlag = false;
                }
                else if (clsImportHoldings.UserCode.Trim().Length > 10)
                {
                    clidflag = false;
                    buffer.Append("\r\n- Client Id contains more than 10 characters.");
                    ValidateFlag = false;
                }
                else
                {
                    // The database check runs only after the empty and length checks pass. For
                    // example, an 11-character id fails without any lookup.
                    if (!MFCommonFunctions.ClientIdIsValid(clsImportHoldings.UserCode, strAdminId))
                    {
                        clidflag = false;
                        buffer.Append("\r\n- Client ID is either invalid or inactive");
                        ValidateFlag = false;
                    }
                }
                //check Scheme Code
                bool flagscheme = true;
                if (string.IsNullOrEmpty(clsImportHoldings.SchemeCode.Trim()))
                {
                    flagscheme = false;
                    buffer.Append("\r\n- Scheme Code is not Provided.");
                    ValidateFlag = false;
                }
                else if (clsImportHoldings.SchemeCode.Trim().Length > 15)
                {
                    flagscheme = false;
                    buffer.Append("\r\n- Scheme Code contains more than 15 characters.");
                    ValidateFlag = false;
                }
                else
                {
                    if (!MFCommonFunctions.FindScheme(clsImportHoldings.SchemeCode.Trim()))
                    {
                        flagscheme = false;
                        buffer.Append("\r\n- Invalid Scheme Code.Scheme Code does not exist in system.");
                        ValidateFlag = false;
                    }
                }
                
                //Check folios
                string strFolio = clsImportHoldings.FolioNo.Trim();
                if (string.IsNullOrEmpty(strFolio))
                {
                    buffer.Append("\r\n- Folio No is not Provided.");
                    ValidateFlag = false;
                }
                else if (clidflag == true)
                {
                    int returnFolio;
                    returnFolio = MFCommonFunctions.ValidateFolio(clsImportHoldings.UserCode, clsImportHoldings.FolioNo, clsImportHoldings.AMCCode);
                    if (returnFolio == -1)
                    {
                        buffer.Append("\r\n- Folio No already exist in system.");
                        ValidateFlag = false;
                    }
                    if (returnFolio == -3)
                    {
                        buffer.Append("\r\n- Folio No already exist as OFFLINE Folio.");
                        ValidateFlag = false;
                    }
                }

                //Check reinvest flag
                string strReinvestFlag = clsImportHoldings.ReinvestFlag.ToUpper().Trim();
                if (string.IsNullOrEmpty(strReinvestFlag))
                {
                    buffer.Append("\r\n- Dividend Reinvestment Flag is not Provided.");
                    ValidateFlag = false;
                }
                else if (strReinvestFlag != "Y" && strReinvestFlag != "Z" && strReinvestFlag != "N")
                {
                    buffer.Append("\r\n- Dividend Reinvestment Flag should be Y (Dividend Reinvestment), N (Dividend Payout), Z (Growth/Bonus).");
                    ValidateFlag = false;
                }


                //Check existing dividend option
                if (clidflag == true && flagscheme == true)
                {
                    try
                    {
                        
                        string strQry;
                        string strErrMsg = "";
                        int intError = 0;
                        string strExistingFolioNo = "";
                        string strExistingReinvestFlag = "";
                        GenericDBManipulation.DataFetcher objData;
                        strQry = "Exec stp_GetUserUnitHoldings '" + clsImportHoldings.SchemeCode.Trim().Replace("'", "''") + "','" + clsImportHoldings.UserCode.Trim().Replace("'", "''") + "','" + clsImportHoldings.FolioNo.Trim().Replace("'", "''") + "'"; 
                        DataSet ds = new DataSet();
                        objData = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                        try
                        {
                            ds = objData.ExecuteDataSet(strQry, ref intError, ref strErrMsg);
                        }
                        finally
                        {
                            if (objData != null && objData.IsConnected) objData.CloseConnection();
                        }
                        // A query error is only logged; it does not reject the row.
                        if (intError != 0)
                        {
                            LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "stp_GetUserUnitHoldings", strErrMsg, "MF");
                        }
                        else 
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // strExistingFolioNo receives the sSchemeCode column, and that
                                // value is compared with the row's scheme code below.
                                strExistingFolioNo = ds.Tables[0].Rows[0]["sSchemeCode"].ToString();
                                strExistingReinvestFlag = ds.Tables[0].Rows[0]["sReinvestFlag"].ToString();
                                if (strExistingFolioNo.Trim() == clsImportHoldings.SchemeCode.Trim())
                                {
                                    if (strReinvestFlag != strExistingReinvestFlag)
                                    {
                                        buffer.Append("\r\n- Dividend Reinvestment Flag should be same as existing Holding scheme Dividend Reinvestment Flag.");
                                        ValidateFlag = false;
                                    }
                                }
                            }
                        }           
                    }//End outer try
                    catch (Exception err)
                    {
                        LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "check existing dividend option", err.Message.ToString(), "MF");
                    }
                }
                string strGlobalErrMsg = "";
                // Amount, Price and Units each go to ValidationForAmountUnitinImportedFile with
                // their own pair of limits. Any non-empty returned text is the message to report.
                strGlobalErrMsg = MFValidation.ValidationForAmountUnitinImportedFile(clsImportHoldings.Amount.Trim(), "Amount", 11, 2, false);
                if (strGlobalErrMsg != "")
                {
                    buffer.Append("\r\n- " + strGlobalErrMsg);
                    ValidateFlag = false;
                }
//-------------for Price validation---------------//
                strGlobalErrMsg = "";
                strGlobalErrMsg = MFValidation.ValidationForAmountUnitinImportedFile(clsImportHoldings.Price.Trim(), "Price", 9, 4, false);
                if (strGlobalErrMsg != "")
                {
                    buffer.Append("\r\n- " + strGlobalErrMsg);
                    ValidateFlag = false;
                }
                strGlobalErrMsg = "";
                strGlobalErrMsg = MFValidation.ValidationForAmountUnitinImportedFile(clsImportHoldings.Units.Trim(), "Units", 9, 4, false);
                if (strGlobalErrMsg != "")
                {
                    buffer.Append("\r\n- " + strGlobalErrMsg);
                    ValidateFlag = false;
                }
                // The folio and bank lookup runs only for rows that have passed every check so
                // far.
                if (ValidateFlag)
                {
                    //Check values for folio, accountno and bankid, setting all coloum values
                    string strFolioNo = string.Empty;
                    string strAccountNo = string.Empty;
                    string strAccountType = string.Empty;
                    string strBankId = string.Empty;
                    string strBankName = string.Empty;
                    string strBranchName = string.Empty;
                    string strBankCity = string.Empty;
                    
                    try
                    {
                        string strQry;
                        string strErrDesc = "";
                        int intErrorNo = 0;
                        GenericDBManipulation.DataFetcher objData;
                        // Looks up the folio for this client, AMC code and folio number. The first
                        // returned row supplies the bank details copied onto clsImportHoldings for
                        // the later insert.
                        strQry = "Exec stp_GetFolioNo '" + clsImportHoldings.UserCode.Trim().Replace("'", "''") + "','" + clsImportHoldings.AMCCode.Trim().Replace("'", "''") + "','" + clsImportHoldings.FolioNo.Trim().Replace("'", "''") + "'";
                        DataTable dtFolio = new DataTable();
                        objData = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                        try
                        {
                            dtFolio = objData.ExecuteTable(strQry, ref intErrorNo, ref strErrDesc, 0);
                        }
                        finally
                        {
                            if (objData != null && objData.IsConnected) objData.CloseConnection();
                        }
                        if (intErrorNo != 0)
                            LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "stp_GetFolioNo", strErrDesc, "MF");
                        else
                        {
                            if (dtFolio.Rows.Count > 0)
                            {
                                strFolioNo = dtFolio.Rows[0]["sFolioNo"].ToString();
                                strAccountNo = dtFolio.Rows[0]["sAccountNo"].ToString();
                                strAccountType = dtFolio.Rows[0]["sAccountType"].ToString();
                                strBankId = dtFolio.Rows[0]["sBankId"].ToString();
                                strBankName = dtFolio.Rows[0]["sBankName"].ToString();
                                strBranchName = dtFolio.Rows[0]["sBranchName"].ToString();
                                strBankCity = dtFolio.Rows[0]["sBankCity"].ToString();
                                clsImportHoldings.AccountNo = strAccountNo;
                                clsImportHoldings.AccountType = strAccountType;
                                clsImportHoldings.BankId = strBankId;
                                clsImportHoldings.BankName = strBankName;
                                clsImportHoldings.BranchName = strBranchName;
                                clsImportHoldings.BankCity = strBankCity;
                            } 
                        }
                    }//End outer try
                    catch (Exception err)
                    {
                        LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "Get Folio details", err.Message.ToString(), "MF");
                    }
                    //Check if folio added different by user vs what was already there
                    if (strFolioNo.Trim() != "")
                    {
                        if (strFolioNo.Trim() != clsImportHoldings.FolioNo.Trim())
                        {
                            buffer.Append("\r\n- Folio No is not matched with existing Folio No.");
                            ValidateFlag = false;
                        }
                    }
                } 
                if (ValidateFlag == false)
                {
                    LogWriter.WriteLogEndUser(TimeStamp,buffer.ToString());
                    FailedRecords = (FailedRecords + 1);
                    return false;
                }
                else
                    return true;
            }
            catch (Exception err)
            {
                // An exception counts the row as failed once and writes a generic line without the
                // row heading.
                FailedRecords = (FailedRecords + 1);
                LogWriter.WriteLogEndUser(TimeStamp,"An Error occurred while processing Import.");
                LogWriter.WriteLog("ImportHoldingsExcelParser.cs", "ValidateRecord", err.Message, "MF");
                return false;
            }
        }//End ValidateRecords	
    }
}
