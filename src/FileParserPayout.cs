/*
 * Imports a CSV file of payout mechanisms into the payout master, checking each row before it
 * reaches the database. ParseData loads the column map and the bank list from GetBankIdList. It
 * then reads the file one line at a time, copies six mapped fields into htFileData, skips a
 * heading line, validates the rest, and passes valid rows to InsertUpdatePayout. Row errors go to
 * the end-user log under TimeStamp, and both ParseData and InsertUpdatePayout update the
 * TotalRecords, FailedRecords and SucessRecords counters inherited from ParserCSV. GetPayoutMaster
 * is a static read of the stored payout rows and uses none of the parser state.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using GenericDBManipulation;
using MFComp.Component;

#region NameSpace : MFComp

namespace MFComp
{
    /// <summary>
    /// This class is to Parse the PAyOut file and insert/modify values
    /// </summary>
    /// 
    #region FileParserPayout

    public class FileParserPayout : ParserCSV
    {

        #region Private Variables

        /// <summary>
        /// Data access object for the import procedure; InsertUpdatePayout replaces it with a new
        /// instance on every call and closes its connection before checking the result.
        /// </summary>
        private DataFetcher ObjGeneric;
        /// <summary>
        /// Maps each field key (AMCCODE, PAYMEC, PAYMECDESC, BANKCODE, DEFAULT, PAYMECBANKCODE) to
        /// its 1-based column position, which is read back with int.Parse; its entry count is also
        /// passed to the CSV splitter as the column count.
        /// </summary>
        private Hashtable htFileFormatData = null;
        /// <summary>
        /// Field values of the row being processed, rebuilt for each line and handed to
        /// InsertUpdatePayout; its keys match those of htFileFormatData.
        /// </summary>
        private Hashtable htFileData = null;
        #endregion Private Variables

        #region ParseData Function

        /// <summary>
        /// This function split the record of the file and get the value for particular field
        /// </summary>
        public void ParseData()
        {
            // Any exception ends the whole import in the catch below, for example a missing file,
            // a column map without one of the six keys, or a mapped position past the end of the
            // split fields; rows already handled keep their counts.
            try
            {
                // LoadFormatData must run first, because every field lookup and the split width
                // below depend on this map.
                htFileFormatData = LoadFormatData();

                #region File Reading

                // FileMode.Open requires the file to exist; otherwise the constructor throws, and
                // the catch logs it before any row is read.
                FileStream aFileStream = new FileStream(strFileName, FileMode.Open);

                StreamReader objStreamReader = new StreamReader(aFileStream);

                #endregion File Reading

                Hashtable htBank = null;
                // Loaded once for the whole file so bank codes are checked in memory; bank ids are
                // the keys.
                htBank = GetBankIdList();

                string strRow;

                string[] strArr = null;

                string strAMCCode = "";
                string strPayMech = "";
                string strPayMechDesc = "";
                string strBankCode = "";
                string strDefault = "";
                string strPayMechBankCode = "";

                bool isValidRow = true;

                // Holds the 1-based column position of the field currently being read.
                int iIndex = 0;

                #region  Error Log For Start  Of Import

                StringBuilder strMsg = new StringBuilder();

                // Same instance as strMsg, so the timestamp appended through it and the text
                // appended to strMsg form one message.
                StringBuilder strbldrLog = strMsg;


                // Two-digit hour, minute and second from the local clock, e.g. 9:05:03 becomes
                // "09:05:03 : ".
                strbldrLog.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");

                strMsg.Append("IMPORT FAILED FOR - IMPORT PAYOUT MASTER");

                // Written once before any row is processed, as the opening line of this import's
                // end-user log entries.
                LogWriter.WriteLogEndUser(TimeStamp, strMsg.ToString());

                #endregion  Error Log For Start  Of Import

                // Each line is one record; the loop ends when ReadLine returns null at end of
                // file.
                while ((strRow = objStreamReader.ReadLine()) != null)
                {

                    isValidRow = true;

                    // Collects every error message of this row so they are logged together in a
                    // single entry.
                    StringBuilder strBldrError = new StringBuilder();

                    // The label is TotalRecords before the increment below, plus 2. With a count
                    // starting at 0 and a file that opens with the uncounted heading, the first
                    // data line is labelled row 2, matching its position under the heading.
                    strBldrError.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");

                    TotalRecords += 1;

                    // A blank line is flagged invalid here, but processing of the line continues
                    // below.
                    if (strRow == "")
                    {
                        strBldrError.Append("\r\n- All fields are blank in record.");
                        isValidRow = false;
                    }

                    // The number of mapped fields is passed as the expected column count.
                    strArr = Utils.SplitCsv(strRow, htFileFormatData.Count);

                    htFileData = new Hashtable();

                    // Positions are 1-based, so a map value of "1" reads strArr[0]. Codes are
                    // trimmed and upper-cased, so the comparisons below are made against
                    // upper-case values.
                    iIndex = int.Parse((htFileFormatData["AMCCODE"]).ToString());
                    strAMCCode = strArr[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("AMCCODE", strAMCCode);

                    // Payout mechanism and its description also pass through
                    // Utils.ReplaceApostrophe before being stored; InsertUpdatePayout adds these
                    // two values without the quote doubling it applies to the other four.
                    iIndex = int.Parse((htFileFormatData["PAYMEC"]).ToString());
                    strPayMech = strArr[iIndex - 1].Trim().ToUpper();
                    strPayMech = Utils.ReplaceApostrophe(strPayMech);
                    htFileData.Add("PAYMEC", strPayMech);

                    iIndex = int.Parse((htFileFormatData["PAYMECDESC"]).ToString());
                    strPayMechDesc = strArr[iIndex - 1].Trim().ToUpper();
                    strPayMechDesc = Utils.ReplaceApostrophe(strPayMechDesc);
                    htFileData.Add("PAYMECDESC", strPayMechDesc);

                    iIndex = int.Parse((htFileFormatData["BANKCODE"]).ToString());
                    strBankCode = strArr[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("BANKCODE", strBankCode);

                    iIndex = int.Parse((htFileFormatData["DEFAULT"]).ToString());
                    strDefault = strArr[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("DEFAULT", strDefault);

                    iIndex = int.Parse((htFileFormatData["PAYMECBANKCODE"]).ToString());
                    // Unlike the other fields, this one keeps its original case; only whitespace
                    // is trimmed.
                    strPayMechBankCode = strArr[iIndex - 1].Trim();
                    htFileData.Add("PAYMECBANKCODE", strPayMechBankCode);

                    ///// To Ignore Heading  in Excel File
                    if (strAMCCode == "AMC_CODE" && strPayMech == "PAYOUT_MECHANISM" && strPayMechDesc == "PAYOUT_DESC" && strBankCode == "BANK_CODE" && strDefault == "DEFAULT")
                    {
                        // A line whose first five fields equal the column titles is the heading,
                        // so it is uncounted and neither validated nor imported; PAYMECBANKCODE is
                        // not part of that test.
                        TotalRecords -= 1;
                    }
                    else
                    {
                        #region ValidateData

                        // The AMC code checks stop at the first failure: the code is required, may
                        // have at most 15 characters, and must then exist according to
                        // MFCommonFunctions.FindAMCCode, which is called only for codes that pass
                        // the first two checks.
                        if (string.IsNullOrEmpty(strAMCCode.Trim()))
                        {
                            strBldrError.Append("\r\n- AMC Code is not Provided.");
                            isValidRow = false;
                        }
                        else if (strAMCCode.Trim().Length > 15)
                        {
                            strBldrError.Append("\r\n- AMC Code contains more than 15 characters.");
                            isValidRow = false;
                        }
                        else if (!MFCommonFunctions.FindAMCCode(strAMCCode.Trim()))
                        {
                            strBldrError.Append("\r\n- Invalid AMC Code.AMC Code does not exist in system.");
                            isValidRow = false;
                        }

                        // Payout mechanism is required and limited to 7 characters, so an
                        // 8-character value such as "NEFTIMPS" fails.
                        if (string.IsNullOrEmpty(strPayMech.Trim()))
                        {
                            strBldrError.Append("\r\n- Payout Mechanism is not Provided.");
                            isValidRow = false;
                        }
                        else if (strPayMech.Trim().Length > 7)
                        {
                            strBldrError.Append("\r\n- Payout Mechanism contains more than 7 characters.");
                            isValidRow = false;
                        }

                        // Description is required and limited to 100 characters.
                        if (string.IsNullOrEmpty(strPayMechDesc.Trim()))
                        {
                            strBldrError.Append("\r\n- Payout Mechanism Description is not Provided.");
                            isValidRow = false;
                        }
                        else if (strPayMechDesc.Trim().Length > 100)
                        {
                            strBldrError.Append("\r\n- Payout Mechanism Description contains more than 100 characters.");
                            isValidRow = false;
                        }

                        // Bank code is optional; when given, it must be a key of the bank list.
                        // The Hashtable lookup is case-sensitive and the code was upper-cased, so
                        // it matches only bank ids stored in upper case.
                        if (strBankCode.Trim() != "")
                        {
                            if (!htBank.ContainsKey(strBankCode))
                            {
                                strBldrError.Append("\r\n- Bank Id is invalid.");
                                isValidRow = false;
                            }
                        }

                        // Default is optional; when present, only Y or N is accepted, so "YES" is
                        // rejected.
                        if (strDefault.Trim() != "")
                        {
                            if (strDefault.Trim() != "Y" && strDefault.Trim() != "N")
                            {
                                strBldrError.Append("\r\n- Invalid default.");
                                isValidRow = false;
                            }
                        }

                        // Payout bank code is optional and limited to 15 characters.
                        if (strPayMechBankCode.Trim() != "")
                        {
                            if (strPayMechBankCode.Trim().Length > 15)
                            {
                                strBldrError.Append("\r\n- Payout Bank Code contains more than 15 characters.");
                                isValidRow = false;
                            }
                        }

                        // This cross-field rule applies only when every other check passed: a row
                        // tied to a specific bank may not be marked default. A bank code with
                        // DEFAULT Y fails, while N or blank passes.
                        if (isValidRow)
                        {
                            if (strBankCode.Trim() != "")
                            {
                                if (strDefault.Trim() == "Y")
                                {
                                    strBldrError.Append("\r\n- default can not be set for particular Bank Id.");
                                    isValidRow = false;
                                }
                            }
                        }

                        #endregion ValidateData

                        // Invalid rows are logged with all their messages and counted as failed
                        // here; valid rows are counted inside InsertUpdatePayout, which also
                        // counts database failures.
                        if (!isValidRow)
                        {
                            LogWriter.WriteLogEndUser(TimeStamp, strBldrError.ToString());
                            FailedRecords += 1;
                        }
                        else
                        {
                            InsertUpdatePayout(htFileData, strBldrError);
                        }
                    }
                }
                // Closing the reader also closes the underlying FileStream.
                objStreamReader.Close();
            }
            catch (Exception ex)
            {
                // Only the exception text goes to the technical log; the counters keep the values
                // reached before the failure.
                LogWriter.WriteLog("FileParserPayout.cs", "ParseData", ex.Message, "MF");

            }
        }
        #endregion ParseData Function

        #region IsBankExist

        /// <summary>
        /// This function to check availability of the particular entry
        /// </summary>
        private bool IsBankExist(string strAMCCode, string strBankId, string strPayMech)
        {
            DataFetcher ObjGen = null;

            try
            {
                string strMsg = "";
                string strSQL = "";
                int iSQLResult = 0;

                ObjGen = new DataFetcher(MFCommonFunctions.MFConnString());
                // Apostrophes are doubled so each value stays inside its quoted literal; null
                // arguments are sent as empty strings.
                strSQL = "Exec stp_CheckBankIdForPayout '" + (strAMCCode ?? "").Replace("'", "''") + "', '" + (strBankId ?? "").Replace("'", "''") + "','" + (strPayMech ?? "").Replace("'", "''") + "'";

                object theCount = ObjGen.ExecuteScalar(strSQL, ref iSQLResult, ref strMsg);

                int iCount = Convert.ToInt32(theCount);
                // The entry counts as existing only when the scalar is exactly 1. A null result
                // converts to 0 and, like any count above 1, yields false.
                if (iCount == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false, the same answer as a missing entry.
                LogWriter.WriteLog("FileParserPayout.cs", "ParseData", ex.Message, "MF");
                return false;
            }
            finally
            {
                // Runs on every exit path and closes the connection only if it is open.
                if (ObjGen != null)
                    if (ObjGen.IsConnected) ObjGen.CloseConnection();
            }
        }

        /// <summary>
        /// This function to Get Bank Id
        /// </summary>
        private Hashtable GetBankIdList()
        {
            DataFetcher ObjGen = null;
            DataTable dtBank = new DataTable();

            try
            {
                string strMsg = "";
                string strSQL = "";
                int iResult = 0;

                Hashtable hsBank = null;

                // The bank master is read through the WAConnString connection, not the MF
                // connection used by the other queries.
                ObjGen = new DataFetcher(MFCommonFunctions.WAConnString());

                strSQL = "Exec stp_GetBankMaster ";
                dtBank = ObjGen.ExecuteTable(strSQL, ref iResult, ref strMsg, 0);

                // A non-zero result code means the procedure failed: strMsg is logged and hsBank
                // stays null, so the caller receives null rather than an empty Hashtable.
                if (iResult != 0)
                {
                    LogWriter.WriteLog("FileParserPayout.aspx", "stp_GetBankMaster", strMsg, "MF");
                }
                else
                {
                    hsBank = new Hashtable();
                    // An empty result gives an empty Hashtable, against which every non-blank bank
                    // code is rejected.
                    if (dtBank.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtBank.Rows)
                        {
                            // Keyed by sBankId with sBankName as the value; a repeated sBankId
                            // makes Add throw, and the catch turns that into a null return.
                            hsBank.Add(dr["sBankId"].ToString(), dr["sBankName"].ToString());
                        }
                    }
                }

                return hsBank;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserPayout.cs", "GetBankIdList", ex.Message, "MF");
                return null;
            }
            finally
            {
                if (ObjGen != null)
                    if (ObjGen.IsConnected) ObjGen.CloseConnection();
            }
        }

        #endregion IsBankExist

        #region Record Operation

        /// <summary>
        /// This function to insert or update the particular Payout
        /// </summary>
        public void InsertUpdatePayout(Hashtable htFileData, StringBuilder sb)
        {
            try
            {
                string strSQL = "";
                string strMsg = "";
                int iResult = 0;

                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());

                // Arguments are positional and must follow the procedure's parameter order: AMC
                // code, mechanism, description, bank code, default, payout bank code.
                strSQL = "exec stp_ImportPayoutMaster ";
                strSQL += " '" + htFileData["AMCCODE"].ToString().Replace("'", "''") + "',";
                strSQL += " '" + htFileData["PAYMEC"].ToString() + "',";
                strSQL += " '" + htFileData["PAYMECDESC"].ToString() + "',";
                strSQL += " '" + htFileData["BANKCODE"].ToString().Replace("'", "''") + "',";
                strSQL += " '" + htFileData["DEFAULT"].ToString().Replace("'", "''") + "',";
                strSQL += " '" + htFileData["PAYMECBANKCODE"].ToString().Replace("'", "''") + "'";

                // The inner finally closes the connection even when ExecuteScalar throws, and it
                // runs before the result code is examined.
                try
                {
                    int retVal = Convert.ToInt32(ObjGeneric.ExecuteScalar(strSQL, ref iResult, ref strMsg));
                }
                finally
                {
                    if (ObjGeneric != null)
                        if (ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
                }

                // A non-zero iResult counts the row as failed, logs strMsg, and appends a generic
                // message to the row's error builder before writing it to the end-user log; zero
                // counts a success.
                if (iResult != 0)
                {
                    FailedRecords += 1;
                    LogWriter.WriteLog("FileParserPayout.cs", "InsertUpdatePlan", strMsg, "MF");
                    sb.Append("\r\n- An Error occurred while processing Import.");
                    LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                }
                else
                {
                    SucessRecords += 1;
                }

            }
            catch (Exception ex)
            {
                // An exception here, such as a key missing from htFileData, is only logged;
                // neither FailedRecords nor SucessRecords changes for that row.
                LogWriter.WriteLog("FileParserPayout.cs", "InsertUpdatePlan", ex.Message, "MF");
            }
        }

        #endregion Record Operation

        #region Validations
        public int IsValidFileFormat()
        {
            return 0;
        }

        /// <summary>
        /// This function will get PayoutMaster Table Data.
        /// </summary>
        public static DataTable GetPayoutMaster()
        {
            // Static and independent of any parse: it opens its own MF connection for a single
            // read.
            DataFetcher ObjGen = null;
            DataTable dtPayout = new DataTable();

            try
            {
                string strMsg = "";
                string strSQL = "";
                int iResult = 0;

                ObjGen = new DataFetcher(MFCommonFunctions.MFConnString());

                strSQL = "Exec stp_GetPayoutMaster ";
                dtPayout = ObjGen.ExecuteTable(strSQL, ref iResult, ref strMsg, 0);

                // A non-zero result is logged, but the table from ExecuteTable is still returned;
                // only an exception gives null, so callers must handle both cases.
                if (iResult != 0)
                {
                    LogWriter.WriteLog("FileParserPayout.aspx", "stp_GetPayoutMaster", strMsg, "MF");
                }

                return dtPayout;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserPayout.cs", "GetPayoutMaster", ex.Message, "MF");
                return null;
            }
            finally
            {
                if (ObjGen != null)
                    if (ObjGen.IsConnected) ObjGen.CloseConnection();
            }
        }
        #endregion Validations
    }
    #endregion FileParserPayout
}
#endregion NameSpace : MFComp
