/*
 * Imports scheme bank details from a delimited file: each line is cut into columns at the
 * positions read from the format data and checked for its three required fields. For every valid
 * row, the schemes matching the AMC code and scheme name are looked up, and each one is given the
 * row's account number and bank name. Outcomes go into the inherited TotalRecords, SucessRecords
 * and FailedRecords. Each failed row's reasons go to the end-user log under TimeStamp.
 * strFileName, strMFFileFormatName and strNodeName must be set first, because the file path and
 * the column map come from them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using MFComp.Component;
using System.Data;
using GenericDBManipulation;

namespace MFComp
{
    /// <summary>
    /// ParseData never resets the inherited counters, so a second call on the same object adds to
    /// the totals of the first.
    /// </summary>
    public class FileParserSchemeBankDetails : ParserCSV
    {
        //MyVariables 
        private Hashtable htFileFormatData = null;
        private Hashtable htFileData = null;
        /// <summary>
        /// Kept as a field so that the next valid row and the finally block can close the
        /// connection opened for the previous row.
        /// </summary>
        private DataFetcher ObjGeneric;
        
        //Function Parse the Master Data
        public void ParseData(string strAMCCode)
        {
            // Any exception stops the remaining lines and is only written to the technical log,
            // and the counters keep the values reached so far. This includes a missing file, a
            // missing or non-numeric column number, or a column number of 0, which indexes -1.
            try
            {
                htFileFormatData = LoadFormatData();
                //Load Stream file and get all the data
                FileStream FStream = new FileStream(strFileName, FileMode.Open);
                StreamReader sr = new StreamReader(FStream);

                string sData;
                string[] saValues = null;
                string strSchemeName = "";
                string strAccountNo = "";
                string strBankName = "";
                bool bFlag = true;
                int intColumnNo = 0;
                #region Write to Log File

                StringBuilder sbFailLog = new StringBuilder();
                StringBuilder sbSuccessLog = new StringBuilder();

                // This heading is written once per call, before any line is read, even when every
                // row later succeeds.
                sbFailLog.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                //Get Time
                sbFailLog.Append("IMPORT FAILED FOR - IMPORT SCHEME BANK DETAILS");

                LogWriter.WriteLogEndUser(TimeStamp, sbFailLog.ToString());

                #endregion

                while ((sData = sr.ReadLine()) != null)
                {
                    bFlag = true;


                    StringBuilder sbFailLogFlag = new StringBuilder();
                    StringBuilder sbFlagMsg = new StringBuilder();
                    // The label uses TotalRecords before it is incremented, so the first line is
                    // labelled row 2. Because a header line takes the count back down, the line
                    // after a header is also labelled 2.
                    sbFlagMsg.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");
              

                    TotalRecords++; //Total Records Validated
                    // A blank line is split into empty fields, so it fails the checks below.
                    if (sData == "")
                    {
                        sbFlagMsg.Append("\r\n- All fields are blank in record.");
                        bFlag = false;
                    }
                    saValues = Utils.SplitCsv(sData, htFileFormatData.Count);
                    htFileData = new Hashtable();

                    // A missing format key fails at ToString, and a non-numeric value fails at
                    // int.Parse; either one ends the whole import.
                    intColumnNo = int.Parse(htFileFormatData["SCHEMENAME"].ToString());
                    // Column numbers from the format file are 1-based. A row with fewer fields
                    // than configured reads the missing ones as empty.
                    strSchemeName = saValues[intColumnNo - 1].Trim();
                    // Only the stored value is upper-cased; strSchemeName keeps its case for the
                    // header test and the scheme lookup.
                    strSchemeName = Utils.ReplaceApostrophe(strSchemeName);
                    htFileData.Add("SCHEMENAME", strSchemeName.ToUpper());

                    intColumnNo = int.Parse(htFileFormatData["ACCOUNTNO"].ToString());
                    strAccountNo = saValues[intColumnNo - 1].Trim();
                    htFileData.Add("ACCOUNTNO", strAccountNo);

                    intColumnNo = int.Parse(htFileFormatData["BANKNAME"].ToString());
                    strBankName = saValues[intColumnNo - 1].Trim();
                    htFileData.Add("BANKNAME", strBankName);

                    // A line is the header only when all three trimmed values match these captions
                    // exactly, case included. Such a line is neither validated nor counted.
                    if (strSchemeName == "SCHEME NAME" && strAccountNo == "ACCOUNT NO" && strBankName == "BANK NAME")
                    {
                        //If header row then we need to remove from Total Records
                        TotalRecords--;
                    }
                    else
                    {
                        //Empty Checks
                        if (String.IsNullOrEmpty(strSchemeName.Trim()))
                        {
                            sbFlagMsg.Append("\r\n-Scheme Name is not Provided.");
                            bFlag = false;
                        }
                        if (String.IsNullOrEmpty(strAccountNo.Trim()))
                        {
                            sbFlagMsg.Append("\r\n- Account No is not Provided.");
                           
                            bFlag = false;
                        }
                        if (String.IsNullOrEmpty(strBankName.Trim()))
                        {
                            sbFlagMsg.Append("\r\n- Bank Name is not Provided.");
                            bFlag = false;
                        }

                        // A row with missing fields gets all of its messages in one entry, and no
                        // database work is done for it.
                        if (!bFlag)
                        {
                            LogWriter.WriteLogEndUser(TimeStamp, sbFlagMsg.ToString());
                            FailedRecords++;
                        }
                        else
                        {
                            string strSQLSelect = "";
                            string strRetMessage = "";
                            int intRetVal = 0;

                            DataTable dtTmpRecord = new DataTable();

                            // A new DataFetcher is created for each valid row; the previous row's
                            // one is closed first, and the last one in finally.
                            if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
                            ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());

                            // Returns every scheme code for this AMC and scheme name; the result
                            // must have an sSchemeCode column.
                            strSQLSelect = "exec stp_GetSchemeListSchemeWise '" + EscapeSql(strAMCCode.Trim()) + "','" + strSchemeName.Trim() + "'";
                            dtTmpRecord = ObjGeneric.ExecuteTable(strSQLSelect, ref intRetVal, ref strRetMessage, 0);
                            // A nonzero return value marks a failed lookup: the procedure's
                            // message goes to the technical log, and the row is reported as a
                            // general error.
                            if (intRetVal != 0)
                            {
                                FailedRecords++;
                                LogWriter.WriteLog("FileParserSchemeBankDetails.cs", "stp_GetSchemeListSchemeWise" , strRetMessage, "MF");

                                sbFlagMsg.Append("\r\n- An Error occurred while processing Import.");
                                LogWriter.WriteLogEndUser(TimeStamp, sbFlagMsg.ToString());
                            }
                            else
                            {
                                if (dtTmpRecord.Rows.Count > 0)
                                {
                                    // Every matching scheme code gets the same account. A failed
                                    // update fails the row.
                                    for (int iCount = 0; iCount < dtTmpRecord.Rows.Count; iCount++)
                                    {
                                        string strExecSQLString = "";
                                        string strTmpRetMessage = "";
                                        int intTmpRetVal = 0;
                                        int intRetCode = 0;
                                        string strSchemeCode = "";

                                        strSchemeCode = dtTmpRecord.Rows[iCount]["sSchemeCode"].ToString();

                                        // Account number and bank name pass through EscapeSql, so
                                        // a value such as A'B reaches the procedure as the literal
                                        // 'A''B'.
                                        strExecSQLString = "exec stp_UpdateSchemeBankDetails" + " '" + strSchemeCode.Trim() + "'" + ",'" + EscapeSql(strAccountNo.Trim()) + "','" + EscapeSql(strBankName.Trim()) + "'";

                                        intRetCode = ObjGeneric.ExecuteQuery(strExecSQLString, ref intTmpRetVal, ref strTmpRetMessage);
                                        // A failed update clears bFlag, but the loop goes on with
                                        // the remaining scheme codes. Updates that succeeded for
                                        // this row stay applied while the row is counted as
                                        // failed.
                                        if (intTmpRetVal != 0)
                                        {
                                            LogWriter.WriteLog("FileParserSchemeBankDetails.cs", "stp_UpdateSchemeBankDetails" , strTmpRetMessage, "MF");
                                            bFlag = false;
                                        }
                                    }
                                    // The row succeeds only when every scheme code's update
                                    // returned zero.
                                    if (bFlag)
                                        SucessRecords++;
                                    else
                                    {
                                        FailedRecords++;
                                        sbFlagMsg.Append("\r\n- An Error occurred while processing Import.");
                                        LogWriter.WriteLogEndUser(TimeStamp, sbFlagMsg.ToString());
                                    }
                                }
                                else
                                {
                                    FailedRecords++;
                                    sbFlagMsg.Append("\r\n- No matching records found.");
                                    LogWriter.WriteLogEndUser(TimeStamp, sbFlagMsg.ToString());
                                }
                            }
                        }
                    }
                }
                // Closing the reader also closes FStream.
                sr.Close();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserSchemeBankDetails.cs", "ParseData", ex.Message,"MF");
            }
            finally
            {
                // Closes the last valid row's connection; each earlier one was closed when the
                // next valid row began.
                if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal, and turns null
        /// into an empty string; A'B becomes A''B.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? "" : strValue.Replace("'", "''");
        }

    }
}
