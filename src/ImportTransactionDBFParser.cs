/*
 * Imports mutual fund transaction rows from a parsed .DBF table and checks each one against an
 * order already placed in the database before recording it. UploadImportTransaction drives the
 * whole run: ParseFile fills dsDBFData, GetImportId creates an import history entry, the column
 * mapping XML is loaded into dsXMLData, and ValidateAMCDateFormat fixes the date format for the
 * AMC. After that, each row goes through AssignTransaction, ValidateTransactionDetails and
 * InsertTransactionDetails in that order. The methods pass state through fields rather than
 * arguments: the current row's ImportTransaction, the RTA code, the admin id, the date format and
 * the mapping DataSet. For that reason the date check must come before the row loop, and each row
 * must be assigned before it is validated. Row results go to the end-user log and to the
 * TotalRecords, SucessRecords and FailedRecords counters.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Globalization;
using System.Text;
using System.Collections;

using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{	
    /// <summary>
    /// This class implements logic to Import Redeem/Purchase Transactions from .DBF files
    /// </summary>
    public class ImportTransactionDBFParser : ParserDBF
    {
        /// <summary>
        /// Column mapping read from ImportTransactionDBF.xml on each upload. Utils.GetColumnIndex
        /// looks up every logical field name in it together with the RTA format, so it must be
        /// loaded before any AssignTransaction call.
        /// </summary>
        private DataSet dsXMLData;

        /// <summary>
        /// The transaction for the row being handled. AssignTransaction replaces it, and
        /// ValidateTransactionDetails reads and changes it, so the two must run one after the other
        /// on the same row.
        /// </summary>
        private ImportTransaction	clsImportTransaction=null;
        /// <summary>
        /// RTA code for the AMC, set once per upload. ValidateTransactionDetails branches on the
        /// values "KARVY", "FRANKLIN" and "DISPL".
        /// </summary>
        private string strRTAFormat="";
        /// <summary>
        /// Kept so that ValidateAMCDateFormat can pass it to AssignTransaction without taking it as
        /// a parameter.
        /// </summary>
        private string strAdminId="";
        /// <summary>
        /// Set by ValidateAMCDateFormat to "DDMMYYYY" or "MMDDYYYY". Each later AssignTransaction
        /// call passes it on to ProcessData.
        /// </summary>
        private string strImportDateFormat="";

        /// <summary>
        /// All state is set by UploadImportTransaction, so the constructor does nothing.
        /// </summary>
        public ImportTransactionDBFParser()
        {}

        /// <summary>
        /// Upload Transaction 
        /// </summary>
        /// <param name="strFilepath"></param>
        /// <param name="strFileName"></param>
        /// <param name="strAMC"></param>
        /// <param name="strAdminId"></param>
        /// <param name="strDateMappingFilePath"></param>
        /// <returns>integer value</returns>
        public int UploadImportTransaction(string strFilepath,string strFileName,string strAMC,string strAdminId,string strFileTransactionType,string strDateMappingFilePath)
        {
            // Any exception in the run is logged with its full text and returns 0, the same value
            // as an invalid file or a date mapping failure. A return of 1 only means the row loop
            // finished, even if every row failed.
            try
            {	bool Flag=ParseFile(strFilepath,strFileName);

                // Builds a time-stamped header, e.g. 9:05:03 gives "09:05:03 : IMPORT FAILED FOR -
                // IMPORT TRANSACTION". It is written before Flag is checked, so it is logged on
                // every call that gets past ParseFile.
                System.Text.StringBuilder sbFailed=new System.Text.StringBuilder();
                sbFailed.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");	
                sbFailed.Append("IMPORT FAILED FOR - IMPORT TRANSACTION");
            
                LogWriter.WriteLogEndUser(TimeStamp,sbFailed.ToString());
                if(Flag)
                {
                    // The RTA code returned for the AMC also serves as the file format key, both
                    // for the column lookup and for the RTA-specific branches in validation.
                    string strFileFormat=MFCommonFunctions.GetRTACode(strAMC);	

                    this.strRTAFormat=strFileFormat;
                    this.strAdminId=strAdminId;
                    clsImportTransaction=new ImportTransaction();

                    // The import history entry is created before any validation, so an id exists
                    // even when the date mapping check then returns 0. The value is empty after a
                    // database error and "0" after an exception.
                    string strImportID=GetImportId(strAdminId,strFileName);

                    int intResult=0;

                    dsXMLData=new DataSet();
                    // MapPath needs the current request's HttpContext. Outside a web request,
                    // HttpContext.Current is null and the resulting exception ends in the catch
                    // below with a return of 0.
                    dsXMLData.ReadXml(HttpContext.Current.Server.MapPath("XMLFileFormats\\ImportTransactionDBF.xml"));

                    // Must run before the loop because it sets strImportDateFormat, which every
                    // later AssignTransaction call passes on. On failure no row is processed.
                    if(!ValidateAMCDateFormat(strDateMappingFilePath,strAMC,strFileTransactionType))
                        return 0;		
				
                    // Only the first table of the parsed DBF is imported.
                    foreach(DataRow dr in dsDBFData.Tables[0].Rows)
                    {
                        // Incremented before validation, so it acts as the 1-based row number in
                        // log headers; the third row logs "FOR ROW : 3".
                        TotalRecords+=1;

                        // The returned object is written back to the field, which
                        // ValidateTransactionDetails then reads and may change.
                        clsImportTransaction=AssignTransaction(dr,strFileFormat,strAdminId,strFileTransactionType,strAMC,strImportDateFormat);
                        // ValidateTransactionDetails adds to FailedRecords itself whenever it
                        // returns false, so a skipped row is not counted here again.
                        if(!ValidateTransactionDetails(strFileFormat,strFileTransactionType))
                            continue;

                        // A result of 0 means success; any other value counts the row as failed.
                        intResult=clsImportTransaction.InsertTransactionDetails(strImportID,strFileFormat,strFileTransactionType);
                        if(intResult==0)
                        {
                            SucessRecords+=1;
                        }
                        else
                        {
                            FailedRecords+=1;
                            StringBuilder sb = new StringBuilder();
                            // For SI rows, and for TI rows of the three listed RTAs, this number
                            // has already been replaced by validation with the switch-in or STP-in
                            // number.
                            sb.Append("\r\n====== FOR ROW : " + TotalRecords + " and User Transaction No : " + clsImportTransaction.UserTransactionNo + " ========");
                            sb.Append("\r\n- An Error occurred while processing Import.");
                            LogWriter.WriteLogEndUser(TimeStamp,sb.ToString());
                        }
                    }
                    // The send-mail update for this import id runs only when at least one row was
                    // inserted.
                    if(SucessRecords>0)
                        InsertSendMessages(strImportID);
                }
                else
                {
                    // An unparsable file leaves the total at 0 so that no row counts are reported
                    // for it.
                    TotalRecords=0;
                    LogWriter.WriteLogEndUser(TimeStamp,"The file is not the valid .dbf file.Import Failed");
                    return 0;
                }

                // Success and failure per row are carried by the counters, not by this return
                // value.
                return 1;
            }
            catch(Exception ex)
            {
                LogWriter.WriteLog("ImportTransactionDBFParser.cs","UploadImportTransaction",ex.ToString(),"MF");
                return 0;
            }
        }

        /// <summary>
        /// This method assigns value to private members of ImportTransaction 
        /// </summary>
        /// <param name="DR"></param>
        /// <param name="strFileFormat"></param>
        /// <param name="strAdminId"></param>
        /// <returns></returns>
        private ImportTransaction AssignTransaction(DataRow DR,string strFileFormat,string strAdminId,string strFileTransactionType,string strAMCFormat,string strImportDateFormat)
        {
            // Each property is filled by mapping a logical column name such as "AMC_CODE" to a
            // column index for the given format through dsXMLData, then reading that cell of the
            // row as a string. Supporting another format means adding mapping rows to the XML, not
            // changing this method.
            try
            {
                // The new object is stored in the field as well as returned, and both callers
                // assign the return value back to the field.
                clsImportTransaction=new ImportTransaction();
                // AdminId is used later by ClientIdIsValid to check that the client is mapped to
                // this admin.
                clsImportTransaction.AdminId=strAdminId;
                clsImportTransaction.AMCCode=Utils.GetColumnValue(DR,Utils.GetColumnIndex("AMC_CODE",strFileFormat,dsXMLData));
                clsImportTransaction.FolioNo=Utils.GetColumnValue(DR,Utils.GetColumnIndex("FOLIO_NO",strFileFormat,dsXMLData));
                clsImportTransaction.ProductCode=Utils.GetColumnValue(DR,Utils.GetColumnIndex("PRODCODE",strFileFormat,dsXMLData));
                clsImportTransaction.ProductName=Utils.GetColumnValue(DR,Utils.GetColumnIndex("SCHEME",strFileFormat,dsXMLData));
                clsImportTransaction.InvestorName=Utils.GetColumnValue(DR,Utils.GetColumnIndex("INV_NAME",strFileFormat,dsXMLData));
                clsImportTransaction.TransactionType=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TRXNTYPE",strFileFormat,dsXMLData));
                clsImportTransaction.TransactionNo=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TRXNNO",strFileFormat,dsXMLData));
                clsImportTransaction.TransactionMode=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TRXNMODE",strFileFormat,dsXMLData));
                clsImportTransaction.TransactionStatus=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TRXNSTAT",strFileFormat,dsXMLData));
                clsImportTransaction.UserCode=Utils.GetColumnValue(DR,Utils.GetColumnIndex("USERCODE",strFileFormat,dsXMLData));
                clsImportTransaction.UserTransactionNo=Utils.GetColumnValue(DR,Utils.GetColumnIndex("USRTRXNO",strFileFormat,dsXMLData));
                // ValueDate comes from TRADDATE. For the first row, ValidateAMCDateFormat parses
                // this value to test the configured date format.
                clsImportTransaction.ValueDate=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TRADDATE",strFileFormat,dsXMLData));
                clsImportTransaction.PostedDate=Utils.GetColumnValue(DR,Utils.GetColumnIndex("POSTDATE",strFileFormat,dsXMLData));
                clsImportTransaction.Price=Utils.GetColumnValue(DR,Utils.GetColumnIndex("PURPRICE",strFileFormat,dsXMLData));
                clsImportTransaction.Amount=Utils.GetColumnValue(DR,Utils.GetColumnIndex("AMOUNT",strFileFormat,dsXMLData));
                clsImportTransaction.Units=Utils.GetColumnValue(DR,Utils.GetColumnIndex("UNITS",strFileFormat,dsXMLData));
                clsImportTransaction.BrokerCode=Utils.GetColumnValue(DR,Utils.GetColumnIndex("BROKCODE",strFileFormat,dsXMLData));
                clsImportTransaction.SubBrokerCode=Utils.GetColumnValue(DR,Utils.GetColumnIndex("SUBBROK",strFileFormat,dsXMLData));
                clsImportTransaction.BrokerPect=Utils.GetColumnValue(DR,Utils.GetColumnIndex("BROKPERC",strFileFormat,dsXMLData));
                clsImportTransaction.BrokerComm=Utils.GetColumnValue(DR,Utils.GetColumnIndex("BROKCOMM",strFileFormat,dsXMLData));
                clsImportTransaction.AltFolio=Utils.GetColumnValue(DR,Utils.GetColumnIndex("ALTFOLIO",strFileFormat,dsXMLData));
                clsImportTransaction.ReportDate=Utils.GetColumnValue(DR,Utils.GetColumnIndex("REP_DATE",strFileFormat,dsXMLData));
                clsImportTransaction.ReportTime=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TIME",strFileFormat,dsXMLData));
                clsImportTransaction.SubTransactionType=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TRXNSUBTYP",strFileFormat,dsXMLData));
                clsImportTransaction.ApplicationNo=Utils.GetColumnValue(DR,Utils.GetColumnIndex("APPLICATIO",strFileFormat,dsXMLData));
                clsImportTransaction.TransactionNature=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TRXN_NATUR",strFileFormat,dsXMLData));
                clsImportTransaction.BasicTds=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TAX",strFileFormat,dsXMLData));
                clsImportTransaction.TotalTds=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TOTAL_TAX",strFileFormat,dsXMLData));
                clsImportTransaction.Form15th=Utils.GetColumnValue(DR,Utils.GetColumnIndex("COMPUTE_00",strFileFormat,dsXMLData));
                clsImportTransaction.MicrNo=Utils.GetColumnValue(DR,Utils.GetColumnIndex("MICR_NO",strFileFormat,dsXMLData));
                clsImportTransaction.Remark=Utils.GetColumnValue(DR,Utils.GetColumnIndex("REMARKS",strFileFormat,dsXMLData));
                clsImportTransaction.Swflag=Utils.GetColumnValue(DR,Utils.GetColumnIndex("swflag",strFileFormat,dsXMLData));
                clsImportTransaction.STT=Utils.GetColumnValue(DR,Utils.GetColumnIndex("STT",strFileFormat,dsXMLData));
                clsImportTransaction.ReinvestFlag=Utils.GetColumnValue(DR,Utils.GetColumnIndex("REINVEST_FLAG",strFileFormat,dsXMLData));
                clsImportTransaction.OldFolio=Utils.GetColumnValue(DR,Utils.GetColumnIndex("OLD_FOLIO",strFileFormat,dsXMLData));
                clsImportTransaction.AltBroker=Utils.GetColumnValue(DR,Utils.GetColumnIndex("ALT_BROKER",strFileFormat,dsXMLData));
                clsImportTransaction.Dummy1=Utils.GetColumnValue(DR,Utils.GetColumnIndex("DUMMY1",strFileFormat,dsXMLData));
                clsImportTransaction.Dummy2=Utils.GetColumnValue(DR,Utils.GetColumnIndex("DUMMY2",strFileFormat,dsXMLData));
                clsImportTransaction.Dummy3=Utils.GetColumnValue(DR,Utils.GetColumnIndex("DUMMY3",strFileFormat,dsXMLData));
                clsImportTransaction.TaxStatus=Utils.GetColumnValue(DR,Utils.GetColumnIndex("TAX_STATUS",strFileFormat,dsXMLData));
                clsImportTransaction.SequenceNo=Utils.GetColumnValue(DR,Utils.GetColumnIndex("SEQUENCENO",strFileFormat,dsXMLData));
                clsImportTransaction.Location=Utils.GetColumnValue(DR,Utils.GetColumnIndex("LOCATION",strFileFormat,dsXMLData));
                clsImportTransaction.SchemeType=Utils.GetColumnValue(DR,Utils.GetColumnIndex("SCHEMETYPE",strFileFormat,dsXMLData));
                clsImportTransaction.EntryLoad=Utils.GetColumnValue(DR,Utils.GetColumnIndex("ENTRYLOAD",strFileFormat,dsXMLData));
                clsImportTransaction.SCANRefNo=Utils.GetColumnValue(DR,Utils.GetColumnIndex("SCANREFNO",strFileFormat,dsXMLData));
                clsImportTransaction.InvestorPAN=Utils.GetColumnValue(DR,Utils.GetColumnIndex("INVESTORPAN",strFileFormat,dsXMLData));
                clsImportTransaction.InvestorMIN=Utils.GetColumnValue(DR,Utils.GetColumnIndex("INVESTORMIN",strFileFormat,dsXMLData));
                // ProcessData receives the format, transaction type, AMC and date format, and runs
                // only after every column has been copied in.
                clsImportTransaction.ProcessData(strFileFormat,strFileTransactionType,strAMCFormat,strImportDateFormat);
                return clsImportTransaction;
            }
            catch(Exception ex)
            {
                // Only the stack trace is logged, and the partly filled object is returned, so the
                // caller goes on to validate whatever fields were set before the failure.
                LogWriter.WriteLog("ImportTransactionDBFParser.cs","AssignTransaction",ex.StackTrace.ToString(),"MF");
                return clsImportTransaction;
            }
        }

        /// <summary>
        /// This method inserts entry in Import History and returns the Import Id
        /// </summary>
        /// <param name="strAdminId"></param>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private string GetImportId(string strAdminId,string strFileName)
        {
            try
            {
                string strSql=string.Empty;
                string strErrMsg=string.Empty;
                string strImportHistoryID=string.Empty;
                int intErrNo=0;

                DataFetcher objData=new DataFetcher(MFCommonFunctions.MFConnString());
                // Calls the history procedure with the file name twice, the admin id, an empty
                // string and 1. Each value goes through SqlText, so a name such as a'b.dbf is sent
                // as 'a''b.dbf'.
                strSql="exec stp_InsertUpdateImportHistory '" + SqlText(strFileName) + "','" + SqlText(strFileName) + "','" + SqlText(strAdminId) + "','',1";
				
                DataTable dt=new DataTable();
                try
                {
                    dt=objData.ExecuteTable(strSql,out intErrNo,out strErrMsg);
                }
                finally
                {
                    // Runs even if ExecuteTable throws; that exception then reaches the outer
                    // catch and the method returns "0".
                    if(objData!=null && objData.IsConnected)
                        objData.CloseConnection();
                }
                // A non-zero error number is logged and leaves the id empty. Otherwise the first
                // cell of the first row is the id. An empty result table throws and ends in the
                // catch with "0".
                if(intErrNo!=0)
                    LogWriter.WriteLog("ImportTransactionDBFParser.cs","GetImportId",strErrMsg,"MF");
                else
                {
                    strImportHistoryID=dt.Rows[0][0].ToString();
                }

                return strImportHistoryID;
            }
            catch(Exception Ex)
            {
                LogWriter.WriteLog("ImportTransactionDBFParser.cs","GetImportId",Ex.ToString(),"MF");
                return "0";
            }
        }

        /// <summary>
        /// Validating Import Entries
        /// </summary>
        /// <param name="strFileFormat"></param>
        /// <returns></returns>
        private bool ValidateTransactionDetails(string strFileFormat,string strFileTransactionType)
        {
            // Checks run in a fixed order. Most failures add a line to sb and clear blnFlag, so
            // that every problem in a row is logged together at the end. A missing user
            // transaction number, switch-in number or STP-in number returns at once instead. Every
            // path that returns false adds exactly one to FailedRecords.
            try
            {
                string strUserTransNo=clsImportTransaction.UserTransactionNo;
                // These hold the placed order's values. They stay empty when the order is not
                // found or the lookup fails, so the later comparisons are then made against "".
                string strMFSchemeCode=string.Empty;
                string strAMCCode=string.Empty;
                string strClientCode=string.Empty;
                string strFolioNo=string.Empty;
                string strTransactionType=string.Empty;
                string strBrokerCode=string.Empty;
                string strClientCodeFromDP=string.Empty;
                string strSubBrokerCode=string.Empty;
                string strOrderStatus=string.Empty;
                string strReinvestFlag=string.Empty;

                StringBuilder sb=new StringBuilder();
                // For row 3 with user transaction number A1, the header reads "====== FOR ROW : 3
                // and User Transaction No : A1 ========".
                sb.Append("\r\n====== FOR ROW : " + TotalRecords + " and User Transaction No : " + clsImportTransaction.UserTransactionNo + " ========");
             
                bool blnFlag=true;

                //Check User Transaction No
                if(clsImportTransaction.UserTransactionNo.Trim()=="")
                {
                    // This message is logged on its own, without the row header, and the row is
                    // rejected before any other check.
                    FailedRecords+=1;
                    LogWriter.WriteLogEndUser(TimeStamp,"User Transaction No is not Provided.Import Failed");				
                    return false;
                }

                //AMC Code Validation
                if(clsImportTransaction.AMCCode.Trim()=="")
                {
                    // This checks the file's AMC code. Further down, AMCCode is overwritten with
                    // the placed order's value, which is what the folio check and the insert then
                    // use.
                    sb.Append("\r\n- AMC Code is not Provided.");
                    blnFlag=false;
                }
                     
                if(clsImportTransaction.TransactionType=="SI")
                {
                    // For switch-in rows the placed order is looked up by
                    // SwitchInUserTransactionNo. This replacement must come before the lookup
                    // below.
                    clsImportTransaction.UserTransactionNo=clsImportTransaction.SwitchInUserTransactionNo;

                    if(clsImportTransaction.SwitchInUserTransactionNo.Trim()=="")
                    {
                        FailedRecords+=1;
                        LogWriter.WriteLogEndUser(TimeStamp,"Switch In order User Transaction No must be same as Switch Out order User Transaction No.Import Failed");				
                        return false;
                    }
                }
                // TI rows take the STP-in number only for these three RTA codes; TI rows from
                // other RTAs keep their own number for the lookup.
                if(clsImportTransaction.TransactionType=="TI" && (strRTAFormat=="KARVY" || strRTAFormat=="FRANKLIN" || strRTAFormat=="DISPL"))
                {
                    clsImportTransaction.UserTransactionNo=clsImportTransaction.STPInUserTransactionNo;

                    if(clsImportTransaction.STPInUserTransactionNo.Trim()=="")
                    {
                        FailedRecords+=1;
                        LogWriter.WriteLogEndUser(TimeStamp,"STP In order User Transaction No must be same as STP Out order User Transaction No.Import Failed");				
                        return false;
                    }
                }

                //Validating Placed Transacion No
                if(clsImportTransaction.UserTransactionNo.Trim()!="")
                {
                    // A lookup failure is logged and swallowed, and the method continues with
                    // empty placed-order values. The later comparisons then report the row as
                    // mismatched instead of aborting.
                    try
                    {
                        string strSql="",strErrMsg="" ; int intErrNo=0;
                        DataFetcher objData=new DataFetcher(MFCommonFunctions.MFConnString()) ;			

                        strSql="Exec stp_GetPlacedTransactionDetails '" + SqlText(clsImportTransaction.UserTransactionNo.Trim()) + "' "; 

                        DataTable dt=new DataTable();
                        try
                        {
                            dt=objData.ExecuteTable(strSql,out intErrNo,out strErrMsg);
                        }
                        finally
                        {
                            if(objData!=null && objData.IsConnected)
                                objData.CloseConnection();
                        }
                        // On a database error number nothing is added to sb and blnFlag is not
                        // cleared, so only the later comparisons against empty values can reject
                        // the row.
                        if(intErrNo!=0)
                            LogWriter.WriteLog("ExportTransaction.cs","stp_GetSchemeCode" + strErrMsg,"","MF");
                        else
                        {
                            // Only the first returned row is used.
                            if(dt.Rows.Count>0)
                            {
                                // BaseTransactionNo is passed to GetSystematicTransactionDetails
                                // further down for SIP, SWP and STP rows.
                                clsImportTransaction.BaseTransactionNo=dt.Rows[0]["nBaseTransactionSeqNo"].ToString();
                                strMFSchemeCode=dt.Rows[0]["sSchemeCode"].ToString();
                                strAMCCode=dt.Rows[0]["sAMCCode"].ToString();
                                strClientCode=dt.Rows[0]["sUserId"].ToString();
                                strBrokerCode=dt.Rows[0]["sBrokerCode"].ToString();
                                // sAMCUserCode is compared with the client id from the file, while
                                // sUserId replaces it once they match.
                                strClientCodeFromDP=dt.Rows[0]["sAMCUserCode"].ToString();
                                strSubBrokerCode=dt.Rows[0]["sSubBrokerCode"].ToString();
                                strFolioNo=dt.Rows[0]["sFolioNo"].ToString();
                                strTransactionType=dt.Rows[0]["sTransactionType"].ToString();
                                strReinvestFlag=dt.Rows[0]["nReinvestFlag"].ToString();
                                strOrderStatus=dt.Rows[0]["nOrderStatus"].ToString();
                                clsImportTransaction.HoldingMode=dt.Rows[0]["nHoldNature"].ToString();

                                // Bank and account details of the placed order are copied onto the
                                // transaction, since the file row does not supply them.
                                clsImportTransaction.AccountNo=dt.Rows[0]["sAccountNo"].ToString();
                                clsImportTransaction.AccountType=dt.Rows[0]["sAccountType"].ToString();
                                clsImportTransaction.BankId=dt.Rows[0]["sBankId"].ToString();
                                clsImportTransaction.BankName=dt.Rows[0]["sBankName"].ToString();
                                clsImportTransaction.BankCity=dt.Rows[0]["sBankCity"].ToString();
                                clsImportTransaction.BranchName=dt.Rows[0]["sBranchName"].ToString();
                            }
                            else
                            {
                                sb.Append("\r\n- User Transaction No does not exist in system.It should be same as placed order Transacion No.");
                                blnFlag=false;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        LogWriter.WriteLog("ImportTransactionDBFparser.cs","Get Placed Transaction Details",ex.Message.ToString(),"MF");
                    }
                }

                /*Order Status Validation*/
                if(clsImportTransaction.TransactionType.Trim()!="DR")
                {
                    // An empty status means no order was found, and the status check is skipped.
                    // Rows other than DR must match the pending-order constant, compared as a
                    // string.
                    if(strOrderStatus.Trim()!="")
                    {
                        if(strOrderStatus!=MFConstants.C_V_PENDING_ORDER.ToString())
                        {
                            sb.Append("\r\n- Only Pending orders can be imported.");
                            blnFlag=false;			
                        }
                    }
                }
                else
                {
                    if(strOrderStatus.Trim()!="")
                    {
                        // A DR row must point at a completed order, and, when the reinvest flag is
                        // present, that flag must be "Y".
                        if(strOrderStatus!=MFConstants.C_V_COMPLETED_ORDER.ToString())
                        {
                            sb.Append("\r\n- No Purchase is available for which the Dividend Re-Investment can be taken place.");
                            blnFlag=false;		
                        }
                    }
                
                    if(strReinvestFlag.Trim()!="")
                    {
                        if(strReinvestFlag!="Y")
                        {
                            sb.Append("\r\n- Purchase is undertaken for the scheme for which Dividend Re-Investment checkbox is not checked.");
                            blnFlag=false;	
                        }

                    }
                }
              
                // From here on, the AMC and scheme codes come from the placed order, not from the
                // file. They are empty when no order was found.
                clsImportTransaction.AMCCode=strAMCCode;
                clsImportTransaction.ProductCode=strMFSchemeCode;

                //Folio Validation
                if(clsImportTransaction.FolioNo.Trim()=="")
                {
                    sb.Append("\r\n- Folio No is not Provided.");
                    blnFlag=false;
                }	
                else
                {
                    // ValidateFolio gets the order's client and AMC with the file's folio. A
                    // result of -1 or -3 rejects the row; any other value goes on to compare the
                    // folio with the order's folio when that folio is non-empty.
                    int intSuccess=MFCommonFunctions.ValidateFolio(strClientCode,clsImportTransaction.FolioNo,clsImportTransaction.AMCCode);

                    if(intSuccess==-1)
                    {
                        sb.Append("\r\n- Folio No already exist in system.");
                        blnFlag=false;	
                    }
                    else if(intSuccess==-3)
                    {
                        sb.Append("\r\n- Folio No already exist as OFFLINE Folio.");
                        blnFlag=false;
                    }
                    else
                    {
                        if(strFolioNo.Trim()!="")
                        {
                            if(clsImportTransaction.FolioNo.Trim()!=strFolioNo.Trim())
                            {
                                sb.Append("\r\n- Folio No is not matched with placed Transaction Folio No.");
                                blnFlag=false;		
                            }      
                        }
                    }
                }

                //Transaction Type Validation
                string strFileTransType=clsImportTransaction.TransactionType.Trim();
                // Only these seven codes are accepted, compared after trimming.
                if(strFileTransType!="P" && strFileTransType!="R" && strFileTransType!="SI" && strFileTransType!="SO" && strFileTransType!="TI" && strFileTransType!="TO" && strFileTransType!="DR")
                {
                    sb.Append("\r\n- Please enter valid Transaction Type.");
                    blnFlag=false;
                }
                else
                {
                    // An empty file type stands for the ALL import, which rejects TI and TO rows.
                    if(strFileTransactionType=="" && (strFileTransType=="TI" || strFileTransType=="TO"))
                    {
                        sb.Append("\r\n- Transaction Type should be P (Purchase), R (Redeem), SI (Switch In), SO (Switch Out) for ALL Transaction File Import.");
                        blnFlag=false;
                    }
                    else if(strFileTransactionType=="P" && strFileTransType!="P")
                    {
                        sb.Append("\r\n- Transaction Type should be P (Purchase) for Purchase Transaction File Import.");
                        blnFlag=false;
                    }
                    else if(strFileTransactionType=="R" && strFileTransType!="R")
                    {
                        sb.Append("\r\n- Transaction Type should be R (Redeem) for Redeem Transaction File Import.");
                        blnFlag=false;
                    }
                    else if(strFileTransactionType=="SIP" && strFileTransType!="P")
                    {
                        sb.Append("\r\n- Transaction Type should be P (Purchase) for SIP Transaction File Import.");
                        blnFlag=false;
                    }
                    else if(strFileTransactionType=="SWP" && strFileTransType!="R")
                    {
                        sb.Append("\r\n- Transaction Type should be R (Redeem) for SWP Transaction File Import.");
                        blnFlag=false;
                    }
                    else if(strFileTransactionType=="Switch" && (strFileTransType!="SI" && strFileTransType!="SO"))
                    {
                        sb.Append("\r\n- Transaction Type should be SI (Switch In), SO (Switch Out) for Switch Transaction File Import.");
                        blnFlag=false;
                    }
                    else if(strFileTransactionType=="STP" && (strFileTransType!="TI" && strFileTransType!="TO"))
                    {
                        // The message wording depends on the RTA code, but the row is rejected the
                        // same way in every case.
                        if(strRTAFormat=="KARVY" || strRTAFormat=="DISPL")
                            sb.Append("\r\n- Transaction Type should be SI (Transfer In), SO (Transfer Out) for STP Transaction File Import.");
                        else if(strRTAFormat=="FRANKLIN")
                            sb.Append("\r\n- Transaction Type should be SI (Transfer In), STPO (Transfer Out) for STP Transaction File Import.");
                        else
                            sb.Append("\r\n- Transaction Type should be TI (Transfer In), TO (Transfer Out) for STP Transaction File Import.");

                        blnFlag=false;
                    }
                    else
                    {
                        // For SIP and SWP imports, P and R are renamed to SIP and SWP before the
                        // comparison with the order's sTransactionType. For example, a SIP import
                        // with a file type of P must match an order of type SIP. DR rows skip the
                        // comparison.
                        if(strFileTransactionType=="SIP")
                        {
                            if(strFileTransType=="P")
                                strFileTransType="SIP";
                        }
                        else if(strFileTransactionType=="SWP")
                        {
                            if(strFileTransType=="R")
                                strFileTransType="SWP";
                        }
                        if(clsImportTransaction.TransactionType.Trim()!="DR")
                        {
                            if(strFileTransType.Trim()!=strTransactionType.Trim())
                            {
                                sb.Append("\r\n- Transaction Type is not matched with placed Transaction Transaction Type.Kindly select proper Transaction file.");
                                blnFlag=false;
                            }
                        }
                    }
                }

                //Transaction No Validation
                if(clsImportTransaction.TransactionNo.Trim()=="")
                {
                    sb.Append("\r\n- Transaction No is not Provided.");
                    blnFlag=false;
                }

                //UserCode Validation
                if(clsImportTransaction.UserCode.Trim()=="")
                {
                    sb.Append("\r\n- Client Id is not Provided.");
                    blnFlag=false;
                }
                else
                {
                    // The file's client id must equal the order's sAMCUserCode. On a match it is
                    // replaced by the internal sUserId, which is then checked against the clients
                    // mapped to the admin.
                    if(clsImportTransaction.UserCode.Trim()!=strClientCodeFromDP.Trim())
                    {
                        sb.Append("\r\n- Client Id is not matched with placed Transaction Client Id.");
                        blnFlag=false;
                    }
                    else
                    {
                        clsImportTransaction.UserCode=strClientCode;
                        if(!MFCommonFunctions.ClientIdIsValid(clsImportTransaction.UserCode,clsImportTransaction.AdminId))
                        {
                            sb.Append("\r\n- Only transactions of mapped clients can be imported.");
                            blnFlag=false;
                        }
                    }
                }

                //Broker Code  Validation
                if(clsImportTransaction.BrokerCode.Trim()=="")
                {
                    sb.Append("\r\n- Broker Code is not Provided.");
                    blnFlag=false;
                }
                else
                {
                    if(clsImportTransaction.BrokerCode.Trim()!=strBrokerCode.Trim())
                    {
                        sb.Append("\r\n- Broker Code is not matched with placed Transaction Broker Code.");
                        blnFlag=false;
                    }
                }

                //Sub Broker Code Validation
                if(clsImportTransaction.SubBrokerCode.Trim()!=strSubBrokerCode.Trim())
                {
                    // The comparison runs even when both values are empty, and "" equals "", so a
                    // row with no sub broker on either side passes.
                    sb.Append("\r\n- Sub Broker Code is not matched with placed Transaction Sub Broker Code.");
                    blnFlag=false;
                }
                /*-----------------------------*/

                /*Price Validation*/
                double dbl=0.0;
                // Price must be present, numeric, above zero and have at most 4 decimals. A value
                // of "0" parses but fails the test for being above zero, so it gets the "less than
                // zero" message. dbl is reused for Units and Amount.
                if(clsImportTransaction.Price.Trim()=="")
                {
                    sb.Append("\r\n- Price is not Provided.");
                    blnFlag=false;
                }
                else
                {						
                    if(double.TryParse(clsImportTransaction.Price, out dbl))
                    {
                        if(dbl>0)
                        {
                            if(!MFValidation.IsDecimalDigits(dbl,4))
                            {
                                sb.Append("\r\n- Please enter Price with max 4 decimals.");
                                blnFlag=false;
                            }
                        }
                        else
                        {
                            sb.Append("\r\n- Price can not be less than zero.");
                            blnFlag=false;
                        }
                    }
                    else
                    {
                        sb.Append("\r\n- Price contains invalid characters.");
                        blnFlag=false;
                    }

                    // IsValidAmount runs whatever the parse result was, so one bad price can add
                    // two messages.
                    if(!MFValidation.IsValidAmount(clsImportTransaction.Price,9))
                    {
                        sb.Append("\r\n- Please enter Price in (9,4) format.");
                        blnFlag=false;
                    }
                }
                /*-----------------------------*/

                /*Unit Validation*/
                if(clsImportTransaction.Units.Trim()=="")
                {
                    sb.Append("\r\n- Units is not Provided.");
                    blnFlag=false;
                }
                else
                {
                    // Units follow the same steps as Price, with 4 decimals and a limit of 10
                    // passed to IsValidAmount.
                    if(double.TryParse(clsImportTransaction.Units, out dbl))
                    {
                        if(dbl>0)
                        {
                            if(!MFValidation.IsDecimalDigits(dbl,4))
                            {
                                sb.Append("\r\n- Please enter Units with max 4 decimals.");
                                blnFlag=false;
                            }
                        }
                        else
                        {
                            sb.Append("\r\n- Units can not be less than zero.");
                            blnFlag=false;
                        }
                    }
                    else
                    {
                        sb.Append("\r\n- Units contains invalid characters.");
                        blnFlag=false;
                    }

                    if(!MFValidation.IsValidAmount(clsImportTransaction.Units,10))
                    {
                        sb.Append("\r\n- Please enter Units in (9,4) format.");
                        blnFlag=false;
                    }
                }
                /*-----------------------------*/

                /*Amount Validation*/
                if(clsImportTransaction.Amount.Trim()=="")
                {
                    sb.Append("\r\n- Amount is not Provided.");
                    blnFlag=false;
                }
                else
                {
                    // Amount allows at most 2 decimals, and 11 is passed to IsValidAmount.
                    if(double.TryParse(clsImportTransaction.Amount, out dbl))
                    {
                        if(dbl>0)
                        {
                            if(!MFValidation.IsDecimalDigits(dbl,2))
                            {
                                sb.Append("\r\n- Please enter Amount with max 2 decimals.");
                                blnFlag=false;
                            }
                        }
                        else
                        {
                            sb.Append("\r\n- Amount can not be less than zero.");
                            blnFlag=false;
                        }
                    }
                    else
                    {
                        sb.Append("\r\n- Amount contains invalid characters.");
                        blnFlag=false;
                    }

                    if(!MFValidation.IsValidAmount(clsImportTransaction.Amount,11))
                    {
                        sb.Append("\r\n- Please enter Amount in (11,2) format.");
                        blnFlag=false;
                    }
                }
                /*-----------------------------*/

                /*Next Transaction Date Calculation*/
                if(strFileTransactionType=="SIP")
                {
                    // The second argument selects the schedule kind: 1 for SIP, 2 for SWP and 3
                    // for STP TO rows. The call runs even when earlier checks have already failed.
                    clsImportTransaction.GetSystematicTransactionDetails(clsImportTransaction.BaseTransactionNo,1,strFileFormat);
                }
                else if(strFileTransactionType=="SWP")
                {
                    clsImportTransaction.GetSystematicTransactionDetails(clsImportTransaction.BaseTransactionNo,2,strFileFormat);
                }
                else if(strFileTransactionType=="STP" && clsImportTransaction.TransactionType=="TO")
                {
                    clsImportTransaction.GetSystematicTransactionDetails(clsImportTransaction.BaseTransactionNo,3,strFileFormat);
                }
                /*-----------------------------*/
			
                if(blnFlag==true && (strFileTransactionType=="SIP" || strFileTransactionType=="SWP" || (strFileTransactionType=="STP" && clsImportTransaction.TransactionType=="TO")))
                {
                    // A NextTransactionDate equal to 01/01/1980 is treated as a failure to
                    // generate the date. That literal reads the same whichever of day or month
                    // comes first, so the culture does not matter here.
                    if(clsImportTransaction.NextTransactionDate==Convert.ToDateTime("01/01/1980"))
                    {
                        sb.Append("\r\n- An error occurred in generating Next Transaction Date.");
                        blnFlag=false;
                    }
                }

                if(!blnFlag)
                {
                    // One log entry per rejected row holds the header and every message gathered
                    // for it.
                    LogWriter.WriteLogEndUser(TimeStamp,sb.ToString());
                    FailedRecords+=1;
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                // Any unexpected exception rejects the row and counts it once as failed.
                FailedRecords+=1;
                LogWriter.WriteLogEndUser(TimeStamp,"An Error occurred while processing Import.");
                LogWriter.WriteLog("ImportTransactionDBFParser.cs","ValidateTransactionDetails",ex.Message,"MF");
                return false;
            }
        }

        /// <summary>
        /// This function validates date formats as per xml file
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="strAMCCode"></param>
        /// <returns></returns>
        private bool ValidateAMCDateFormat(string strFilePath,string strAMCCode,string strFileTransactionType)
        {
            StringBuilder sbFailed=null;
            try
            {
                // An empty table makes Rows[0] throw, which ends in the catch with the generic
                // date-format message.
                DataRow dr=dsDBFData.Tables[0].Rows[0];
                // Only the first row is used to test the date format. The field set here is
                // replaced again by the first iteration of the upload loop.
                clsImportTransaction=AssignTransaction(dr,strRTAFormat,strAdminId,strFileTransactionType,strAMCCode,strImportDateFormat);

                sbFailed=new StringBuilder();

                // The mapping file is read as plain text with one "AMC,format" pair per non-blank
                // line; for example, "X01,DDMMYYYY" maps X01 to DDMMYYYY. A line without a comma
                // or a repeated AMC key throws, and the catch then returns false.
                if(File.Exists(strFilePath))
                {
                    FileStream fs = new FileStream(strFilePath, FileMode.Open,FileAccess.ReadWrite, FileShare.ReadWrite);
                    StreamReader oSR = new StreamReader(fs);
							
                    string strLine=null;
                    string[] strSplit=null;
                    Hashtable htAMC=new Hashtable();
							
                    while((strLine = oSR.ReadLine())!=null)
                    {
                        if(strLine.Trim()!="")
                        {
                            strSplit=strLine.Split(',');
                            htAMC.Add(strSplit[0],strSplit[1]);
                        }
                    }
                    oSR.Close();
                    oSR=null;
                    fs.Close();
                    fs=null;

                    // The lookup is exact and case-sensitive. Keys are stored untrimmed while
                    // values are trimmed, so a line "X01 ,DDMMYYYY" is stored under the key "X01
                    // ".
                    if(htAMC.ContainsKey(strAMCCode))
                    {
                        strImportDateFormat=htAMC[strAMCCode].ToString().Trim();
                        // Any value other than the two accepted formats stops the import before
                        // any row is processed.
                        if(strImportDateFormat!="DDMMYYYY" && strImportDateFormat!="MMDDYYYY")

                        {
                            sbFailed.Append("\r\n- In Import Transaction Date mapping file Import Date Format should be \"MMDDYYYY\" or \"DDMMYYYY\".");
                            LogWriter.WriteLogEndUser(TimeStamp,sbFailed.ToString());
                            return false;
                        }
                        else
                        {
                            try
                            {
                                // For DDMMYYYY, the first row's ValueDate is rewritten by
                                // ConvertToNDate and then parsed with en-US. For MMDDYYYY, it is
                                // parsed with the current culture. The parsed date is discarded;
                                // only whether parsing throws matters.
                                if(strImportDateFormat.Trim().ToUpper()=="DDMMYYYY")
                                {
                                    CultureInfo cltEnglish = new CultureInfo("en-US",true);
                                    clsImportTransaction.ValueDate=ImportTransaction.ConvertToNDate(clsImportTransaction.ValueDate);
                                    Convert.ToDateTime(clsImportTransaction.ValueDate,cltEnglish);
                                }
                                else
                                {
                                    Convert.ToDateTime(clsImportTransaction.ValueDate);
                                }

                            }
                            catch
                            {
                                // Any parse failure means the configured format does not match the
                                // dates in the file.
                                sbFailed.Append("\r\n- In Import Transaction Date mapping file Import Date Format should be according to date fields format of Transaction File.");
                                LogWriter.WriteLogEndUser(TimeStamp,sbFailed.ToString());
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // An AMC with no entry in the mapping file cannot be imported.
                        sbFailed.Append("\r\n- Import Transaction Date mapping not Found.");
                        LogWriter.WriteLogEndUser(TimeStamp,sbFailed.ToString());
                        LogWriter.WriteLog("ImportTransaction.cs","GetAMCDateFormat()","Import Transaction Date mapping not Found","MF");
                        return false;
                    }
                    htAMC=null;
                }
                else
                {
                    // Without the mapping file no format can be chosen, so the whole import stops.
                    sbFailed.Append("\r\n- Import Transaction Date mapping file not Found.");
                    LogWriter.WriteLogEndUser(TimeStamp,sbFailed.ToString());
                    LogWriter.WriteLog("ImportTransaction.cs","GetAMCDateFormat()","Import Transaction Date mapping file not Found","MF");
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                // sbFailed is created again because the exception may occur before it was first
                // created.
                sbFailed=new StringBuilder();
                sbFailed.Append("\r\n- An error occurred while validating date format.");
                LogWriter.WriteLogEndUser(TimeStamp,sbFailed.ToString());
                LogWriter.WriteLog("ImportTransaction.cs","ValidateAMCDateFormat()",ex.Message,"MF");
                return false;
            }
        }

        /// <summary>
        /// Runs stp_UpdateSendMailTable for the import id. Errors are only logged, never thrown,
        /// and the caller gets no result.
        /// </summary>
        private void InsertSendMessages(string strImportId)
        {
            try
            {
                string strSql=string.Empty,strErrMsg=string.Empty;
                int intErrNo=0;
                DataFetcher objData=new DataFetcher(MFCommonFunctions.MFConnString()) ;
                // The id goes through SqlText, like every other value placed in these SQL strings.
                strSql="exec stp_UpdateSendMailTable '" + SqlText(strImportId) + "'"; 

                int intRecordAffected;
                try
                {
                    intRecordAffected=objData.ExecuteQuery(strSql,ref intErrNo,ref strErrMsg);
                }
                finally
                {
                    // The connection is closed even when ExecuteQuery throws; that exception then
                    // reaches the outer catch.
                    if(objData!=null && objData.IsConnected)
                        objData.CloseConnection();
                }
                if(intErrNo!=0)
                {
                    LogWriter.WriteLog("ImportTransactionDBFParser.cs","GetImportId",strErrMsg,"MF");
                    LogWriter.WriteLog("ImportTransactionDBFParser.cs","Failed in inserting Sent Messages",strErrMsg,"MF");
                }
            }
            catch(Exception Ex)
            {
                LogWriter.WriteLog("ImportTransactionDBFParser.cs","InsertSendMessages",Ex.ToString(),"MF");
            }
        }

        /// <summary>
        /// Escapes single quotes of a value placed inside a quoted SQL literal
        /// </summary>
        private static string SqlText(string strValue)
        {
            // Returns null unchanged. Otherwise each single quote is doubled, so "a'b" becomes
            // "a''b" and the value stays inside its quoted SQL literal.
            return strValue==null ? strValue : strValue.Replace("'","''");
        }
    }
}
