/*
 * Writes the address and bank details of users for one AMC into an Excel worksheet.
 * ExportAddresses turns the given code into RTA, broker and AMC codes and fetches the users for a
 * date range from stp_GetUserDetailsForExport. It then opens the workbook at strExcelFilePath
 * through the Jet OLE DB provider and creates a sheet whose columns depend on the RTA code. Each
 * fetched user gets a folio number looked up one by one; users without one are skipped, and the
 * rest are written with one INSERT each. Failures return false: the no-records cases are described
 * in ErrorMessage and the others are written to the log.
 */
using System;
using System.Data;
using System.Data.OleDb;
using GenericDBManipulation;
using MFComp.Component;
namespace MFComp
{
    public class ExportAddres
    {
        #region "Overridable Function"

        /// <summary>
        /// Caller-facing reason for a false result. It is set to "No Records found." when the query
        /// returns no users or when no user has a folio; database and exception failures are logged
        /// instead and leave whatever text it held before.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return strErrMessage;
            }
        }

        /// <summary>
        /// The two dates are passed as text into the stored procedure, together with the RTA code
        /// and strUserId, to select the users. strExcelFilePath names the workbook file and
        /// strExcelFileName becomes the name of the sheet created in it.
        /// </summary>
        public bool ExportAddresses(string strAMCCode, string dtFromDate, string dtToDate, string strAdminId,
                                     string strExcelFilePath, string strExcelFileName, string strUserId)
        {
            // Both objects are created before the try so the finally at the end can close and
            // dispose them on every path, including when Open fails or a branch returns early.
            OleDbConnection objOleDbConnection = new OleDbConnection();
            OleDbCommand objOleDbCommand = new OleDbCommand();
            try
            {
                // Reset per call, including intNoOfRecords, so each call counts only its own rows.
                intRetVal = 0;
                intNoOfRecords = 0;
                // strErrorMessage receives the DataFetcher's error text for the log and is
                // separate from strErrMessage, which backs ErrorMessage.
                strErrorMessage = string.Empty;
                strQuery = string.Empty;
                string strRTACode = string.Empty;
                string strFolioNo = string.Empty;
                string strBrokerCode = string.Empty;
                string strAMCCODE = string.Empty;
                // All three lookups key on the caller's code. strRTACode filters the query and
                // picks the sheet layout, strAMCCODE fills AMC_CODE on every row, and
                // strBrokerCode is used only by the default layout.
                strRTACode = MFCommonFunctions.GetRTACode(strAMCCode);
                strBrokerCode = MFCommonFunctions.GetBrokerCode(strAMCCode);
                strAMCCODE = MFCommonFunctions.GetAMCAMCCode(strAMCCode);
                dfWA = new DataFetcher(MFCommonFunctions.WAConnString());
                dtAddressChangeDetails = new System.Data.DataTable();
                // Each argument is wrapped in single quotes with its own quotes doubled, so
                // from-date F, to-date T, RTA code KARVY and user U1 give Exec
                // stp_GetUserDetailsForExport 'F','T','KARVY','U1'.
                strQuery = "Exec stp_GetUserDetailsForExport '" + EscapeQuote(dtFromDate) + "','" + EscapeQuote(dtToDate) + "','" + EscapeQuote(strRTACode) + "','" + EscapeQuote(strUserId) + "'";
                try
                {
                    dtAddressChangeDetails = dfWA.ExecuteTable(strQuery, ref intRetVal, ref strErrorMessage, 0);
                }
                finally
                {
                    // Closing in a finally releases the WA connection even when ExecuteTable
                    // throws; that exception then reaches the outer catch and the method returns
                    // false.
                    if (dfWA != null && dfWA.IsConnected) dfWA.CloseConnection();
                }
                // A nonzero intRetVal is the DataFetcher's failure code; its message is logged and
                // ErrorMessage is left as it was.
                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("ExportAddress.cs", "ExportAddresses", strErrorMessage, "MF");
                    return false;
                }

                // An empty result returns before the Excel connection is opened, so in this case
                // no workbook or sheet is touched.
                if (dtAddressChangeDetails.Rows.Count == 0)
                {
                    strErrMessage = "No Records found.";


                    return false;
                }

                // Excel 8.0 is the .xls workbook format, and HDR=YES makes the first sheet row
                // hold column names, so the CREATE TABLE below writes the header row and each
                // INSERT matches its values to those header names.
                string strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strExcelFilePath + ";" + "Extended Properties=\"Excel 8.0;HDR=YES;\"";
                objOleDbConnection.ConnectionString = strConnection;
                objOleDbConnection.Open();
                // The layout is chosen by an exact, case-sensitive match on the RTA code; every
                // value other than FRANKLIN and KARVY takes the final, default layout.
                if (strRTACode == "FRANKLIN")
                {

                }
                else if (strRTACode == "KARVY")
                {
                    string str = string.Empty;

                    // The KARVY sheet has 24 columns, with sizes given as char(n). ECS_NO is
                    // declared here but is not named in the INSERT below, so that column stays
                    // empty on every row.
                    str = "Create Table " + strExcelFileName + " (AMC_CODE char(30),FOLIO_NO char(15),FIRST_NAME char(20),JOINT_NAME1 char(70),JOINT_NAME2 char(70),GRD_NAME char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),PINCODE char(15),STATE char(2),PHONE_RES char(35),PHONE_OFF char(35),FAX_OFF char(35),FAX_RES char(35),MOBILE_NO char(35),EMAIL char(100),ACCT_NO char(40),ACC_TYPE char(5),BANK_NAME char(75),BR_NAME char(50),BANK_CITY char(50),ECS_NO char(9))";
                    objOleDbCommand.CommandText = str;
                    objOleDbCommand.Connection = objOleDbConnection;
                    objOleDbCommand.ExecuteNonQuery();
                    string a_strUserId = "";
                    if (dtAddressChangeDetails.Rows.Count > 0)
                    {
                        for (int a_intCounter = 0; a_intCounter < dtAddressChangeDetails.Rows.Count; a_intCounter++)
                        {

                            // sUserId is trimmed before the folio lookup, which also takes the
                            // caller's AMC code.
                            a_strUserId = dtAddressChangeDetails.Rows[a_intCounter]["sUserId"].ToString().Trim();
                            strFolioNo = MFCommonFunctions.GetFolioNo(a_strUserId, strAMCCode);
                            // A blank or whitespace-only folio skips the user without a message
                            // and without counting it.
                            if (strFolioNo.Trim() == "")
                            {
                            }
                            else
                            {

                                // VALUES must follow the INSERT column list, 23 entries in all.
                                // FIRST_NAME joins the holder's first and last names with a space:
                                // parts A and B give "A B", and two blank parts give a single
                                // space. The joint holders and the guardian below are built the
                                // same way.
                                str = "INSERT INTO [" + strExcelFileName + "](AMC_CODE,FOLIO_NO,FIRST_NAME,JOINT_NAME1,JOINT_NAME2,GRD_NAME,ADD1,ADD2,ADD3,CITY,PINCODE,STATE,PHONE_RES,PHONE_OFF,FAX_OFF,FAX_RES,MOBILE_NO,EMAIL,ACCT_NO,ACC_TYPE,BANK_NAME,BR_NAME,BANK_CITY)" +
                                    " Values('" + EscapeQuote(strAMCCODE) + "','" + EscapeQuote(strFolioNo) + "','" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["SAFName"].ToString() + " " + dtAddressChangeDetails.Rows[a_intCounter]["SALName"]) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["A2FName"].ToString() + " " +
                                           dtAddressChangeDetails.Rows[a_intCounter]["A2LName"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["A3FName"].ToString() + " " +
                                          dtAddressChangeDetails.Rows[a_intCounter]["A3LName"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sGuardianFName"].ToString() + " " +
                                            dtAddressChangeDetails.Rows[a_intCounter]["sGuardianLName"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAddress1"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAddress2"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAddress3"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sCity"].ToString()) + "',";
                                // PIN, phone, fax, mobile, email and account type go through
                                // EscapeQuote, while names, addresses and bank fields go through
                                // Utils.ReplaceApostrophe; a quote left unescaped in any value
                                // would end the SQL literal early.
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sPIN"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sState"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sPhoneNo"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sPhoneNoOff"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sFaxOff"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sFax"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sMobile"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sEmail"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAccountNo"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sAccountType"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sBankName"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sBranchName"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sBranchCity"].ToString()) + "')";
                                objOleDbCommand.CommandText = str;
                                objOleDbCommand.Connection = objOleDbConnection;
                                // An INSERT that fails throws to the outer catch, which ends the
                                // export with false; the counter below rises only after a
                                // successful insert.
                                objOleDbCommand.ExecuteNonQuery();
                                intNoOfRecords = intNoOfRecords + 1;

                            }
                        }
                    }

                    // Every user was skipped for lack of a folio. The workbook and its empty sheet
                    // are already created.
                    if (intNoOfRecords <= 0)
                    {
                        strErrMessage = "No Records found.";
                        return false;
                    }
                    objOleDbConnection.Close();
                    objOleDbCommand.Dispose();
                }
                else
                {
                    string str = string.Empty;

                    // The default sheet has 41 columns, of which the INSERT below fills 28; the
                    // other 13, such as USER_TRANS_NO, CHECK_NO, REMARKS and ECS_NO, stay empty.
                    str = "Create Table " + strExcelFileName + " (AMC_CODE char(30),USER_CODE char(10),USER_TRANS_NO char(10),BROKER_CODE char(20),FOLIO_NO char(15),CHECK_NO char(5),TRANS_TYPE char(7),FIRST_NAME char(20),MIDDLE_NAME char(35),LAST_NAME char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),STATE char(2),COUNTRY char(40),PINCODE char(20),PHONE_RES char(35),PHONE_OFF char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(100),PAN_NO char(10),DIV_PAYMENT_MECH char(7),PAYMENT_MECHANISM char(7),SCHEME_CODE char(5),ALL_PLANS char(1),HOLDING_NATURE char(2),REMARKS char(250),REINVEST_TAG char(1),BANK_NAME char(75),BR_NAME char(50),BANK_CITY char(50),ECS_NO char(9),ACCT_NO char(40),ACC_TYPE char(5),NOM_RELATION char(20),NOM_DOB char(20),NOM_DATE char(20),NOM_GUARDIAN char(20),INVESTOR_TAX_STATUS char(5))";
                    objOleDbCommand.CommandText = str;
                    objOleDbCommand.Connection = objOleDbConnection;
                    objOleDbCommand.ExecuteNonQuery();
                    string a_strUserId = "";
                    if (dtAddressChangeDetails.Rows.Count > 0)
                    {
                        for (int a_intCounter = 0; a_intCounter < dtAddressChangeDetails.Rows.Count; a_intCounter++)
                        {

                            a_strUserId = dtAddressChangeDetails.Rows[a_intCounter]["sUserId"].ToString().Trim();
                            strFolioNo = MFCommonFunctions.GetFolioNo(a_strUserId, strAMCCode);
                            if (strFolioNo.Trim() == "")
                            {
                            }
                            else
                            {

                                // The column list here is in a different order from the CREATE
                                // TABLE, for example BANK_CITY before ACCT_NO, and VALUES follows
                                // this list. USER_CODE gets sUserId untrimmed, while the folio
                                // lookup above used the trimmed id.
                                str = "INSERT INTO [" + strExcelFileName + "](AMC_CODE,USER_CODE,TRANS_TYPE,BROKER_CODE,FOLIO_NO,FIRST_NAME,LAST_NAME,ADD1,ADD2,ADD3,CITY,STATE,COUNTRY,PINCODE,PHONE_RES,PHONE_OFF,FAX_OFF,FAX_RES,EMAIL,PAN_NO,BANK_NAME,BR_NAME,BANK_CITY,ACCT_NO,ACC_TYPE,NOM_RELATION,NOM_DOB,INVESTOR_TAX_STATUS)" +
                                    " Values('" + EscapeQuote(strAMCCODE) + "','" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sUserId"].ToString()) + "',";
                                // TRANS_TYPE is the fixed text COA on every row, and BROKER_CODE
                                // is the same for all rows because it comes from the per-AMC
                                // lookup.
                                str = str + "'COA','" + EscapeQuote(strBrokerCode) + "','" + EscapeQuote(strFolioNo) + "',";
                                // Here first and last names go to separate columns, unlike the
                                // KARVY layout, which joins them.
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["SAFName"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["SALName"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAddress1"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAddress2"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAddress3"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sCity"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sState"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sCountry"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sPIN"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sPhoneNo"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sPhoneNoOff"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sFaxOff"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sFax"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sEmail"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["SAPAN"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sBankName"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sBranchName"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sBranchCity"].ToString()) + "','" +
                                    Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sAccountNo"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sAccountType"].ToString()) + "',";
                                str = str + "'" + Utils.ReplaceApostrophe(dtAddressChangeDetails.Rows[a_intCounter]["sNomineeRelation"].ToString()) + "','" +
                                    EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sNomineeDOB"].ToString()) + "',";
                                str = str + "'" + EscapeQuote(dtAddressChangeDetails.Rows[a_intCounter]["sTaxStatusCode"].ToString()) + "')";
                                objOleDbCommand.CommandText = str;
                                objOleDbCommand.Connection = objOleDbConnection;
                                objOleDbCommand.ExecuteNonQuery();
                                intNoOfRecords = intNoOfRecords + 1;

                            }
                        }
                    }

                    // As in the KARVY branch, a sheet holding only its header row makes the call
                    // return false with "No Records found.".
                    if (intNoOfRecords <= 0)
                    {
                        strErrMessage = "No Records found.";
                        return false;
                    }
                    objOleDbConnection.Close();
                    objOleDbCommand.Dispose();
                }

                // Repeats the close and dispose from the branches, as the finally below does
                // again on every path.
                objOleDbConnection.Close();
                objOleDbCommand.Dispose();
                return true;

            }
            catch (Exception ex)
            {
                // Any exception from opening the workbook, creating the sheet or inserting a row
                // lands here; the full exception text is logged, ErrorMessage is not set and the
                // method returns false.
                LogWriter.WriteLog("ExportAddress.cs", "ExportAddresses()", ex.ToString(), "MF");
                return false;
            }
            finally
            {
                // This finally also runs after the early returns inside the try, so the Excel
                // connection is closed on the no-records paths too; closing an OleDbConnection
                // that is already closed does nothing.
                objOleDbConnection.Close();
                objOleDbCommand.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example,
        /// it's becomes it''s. A null value is returned as null, and string concatenation then adds
        /// nothing for it.
        /// </summary>
        private static string EscapeQuote(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        #region "private variables"
        /// <summary>
        /// Working state of ExportAddresses kept on the instance; each call overwrites it, so an
        /// instance runs one export at a time.
        /// </summary>
        int intRetVal = 0;
        /// <summary>
        /// intNoOfRecords counts the rows inserted in the current call and decides between true and
        /// "No Records found.".
        /// </summary>
        int intNoOfRecords = 0;
        string strErrorMessage = string.Empty;
        string strQuery = string.Empty;
        string strErrMessage = string.Empty;
        DataFetcher dfWA;
        /// <summary>
        /// Holds the users returned by the latest call and stays filled after the method returns.
        /// </summary>
        System.Data.DataTable dtAddressChangeDetails;
        #endregion
    }
}
