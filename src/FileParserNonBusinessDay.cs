/*
 * Reads a CSV file of non-business days line by line, checks each row's date and description, and
 * saves each valid row to the non-business-day master through stored procedures. ParseData drives
 * the loop. For each valid row, FindDate asks the database whether the date already exists, and
 * InsertUpdateDate then saves the row in add or edit mode. The inherited TotalRecords,
 * FailedRecords and SucessRecords counters are shared by all three methods. Each row's log text
 * travels in one StringBuilder, so InsertUpdateDate can append to it on a database error.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.IO;
using MFComp.Component;
namespace MFComp
{
    public class FileParserNonBusinessDay : ParserCSV
    {
        /// <summary>
        /// Column positions from LoadFormatData, keyed by field name; DATE and DESCRIPTION hold
        /// 1-based column numbers.
        /// </summary>
        private Hashtable htFileFormatData = null;
        /// <summary>
        /// Rebuilt for every row and passed to InsertUpdateDate with the DATE and DESCRIPTION keys.
        /// </summary>
        private Hashtable htFileData = null;
        /// <summary>
        /// Replaced by a new connection in each FindDate and InsertUpdateDate call, and closed in
        /// that call's finally block.
        /// </summary>
        private GenericDBManipulation.DataFetcher ObjGeneric;

        public FileParserNonBusinessDay()
        {
        }
        /// <summary>
        /// The format is loaded before the file is opened. Any exception is logged once and ends
        /// the whole import, leaving the counters as they stood.
        /// </summary>
        public void ParseData()
        {
            try
            {
                htFileFormatData = LoadFormatData();
                FileStream fs = new FileStream(strFileName, FileMode.Open);
                StreamReader sr = new StreamReader(fs);
                string strLine;
                string[] strArrFileData = null;
                string strDate = "";
                string strDescription = "";
                bool blnValidated = true;
                int intIndex = 0;
                StringBuilder buffer = new StringBuilder();
                // One timestamped heading goes to the end-user log before any line is read; each
                // failing row later adds its own block under it.
                buffer.Append(System.DateTime.Now.Hour.ToString("00") + ":"
                    + System.DateTime.Now.Minute.ToString("00") + ":"
                    + System.DateTime.Now.Second.ToString("00") + " : ");
                buffer.Append("IMPORT FAILED FOR - IMPORT NON BUSINESS DAY");
                LogWriter.WriteLogEndUser(TimeStamp, buffer.ToString());
                while ((strLine = sr.ReadLine()) != null)
                {
                    blnValidated = true;
                    buffer = new StringBuilder();
                    // The label is computed before the increment, so the first line is labelled 2.
                    // With a header line, that line is labelled 2, TotalRecords goes to 1 and back
                    // to 0, and the next line is labelled 2 again.
                    buffer.Append("\r\n====== FOR ROW : "  + (TotalRecords + 2)  + " ========");
                    TotalRecords++;
                    // A blank line is flagged but not skipped: it still goes through the split and
                    // the checks below, whose messages join this one.
                    if (strLine == "")
                    {
                        buffer.Append("\r\n- All fields are blank in record.");
                        blnValidated = false;
                    }
                    strArrFileData = Utils.SplitCsv(strLine, htFileFormatData.Count);
                    htFileData = new Hashtable();
                    //Split data according to file format
                    intIndex = int.Parse(htFileFormatData["DATE"].ToString());
                    strDate = strArrFileData[intIndex - 1].Trim();     //Minus 1 because array index starts from 0
                    htFileData.Add("DATE", strDate);
                    intIndex = int.Parse(htFileFormatData["DESCRIPTION"].ToString());
                    strDescription = strArrFileData[intIndex - 1].Trim();
                    strDescription = Utils.ReplaceApostrophe(strDescription);
                    htFileData.Add("DESCRIPTION", strDescription);
                    // The header is recognised only by these exact texts. It is dropped without a
                    // log entry, and the earlier increment is undone so it is not counted.
                    if (strDate == "Date(MM/DD/YYYY)" && strDescription == "Description")
                    {
                        TotalRecords = TotalRecords - 1;
                        continue;
                    }

                    //------------------ For Date -------------------//
                    if (string.IsNullOrEmpty(strDate.Trim()))
                    {
                        buffer.Append("\r\n- Date is not Provided.");
                        blnValidated = false;
                    }
                    else
                    {
                        bool blnDate = true;
                        try
                        {
                            // Parts are read as month, day, year: 12/25/2030 builds 25 Dec 2030,
                            // while 25/12/2030 throws because 25 is not a month, which lands in
                            // the catch.
                            string[] strDt = strDate.Trim().Split('/');
                            DateTime dtDate1 = new DateTime(Convert.ToInt16(strDt[2]), Convert.ToInt16(strDt[0]), Convert.ToInt16(strDt[1]));
                        }
                        catch
                        {
                            buffer.Append("\r\n- Please enter valid Date in MM/DD/YYYY format.");
                            blnValidated = false;
                            blnDate = false;
                        }
                        // Length is checked separately from parsing, so 012/025/2030 parses but
                        // still fails here with 12 characters.
                        if (strDate.Trim().Length > 10)
                        {
                            buffer.Append("\r\n- Date contains more than 10 characters.");
                            blnValidated = false;
                            blnDate = false;
                        }
                        // Only a date that passed both checks is compared with today; an earlier
                        // date fails, and today itself passes.
                        if (blnDate == true)
                        {
                            string[] strDt = strDate.Trim().Split('/');
                            DateTime dtDate = new DateTime(Convert.ToInt16(strDt[2]), Convert.ToInt16(strDt[0]), Convert.ToInt16(strDt[1]));
                            if (dtDate < DateTime.Today)
                            {
                                buffer.Append("\r\n- Please enter Date greater then or equal to current date.");
                                blnValidated = false;
                            }
                        }
                    }
                    
                    //------------------ For Description -------------------//
                    if (string.IsNullOrEmpty(strDescription.Trim()))
                    {
                        buffer.Append("\r\n- Description is not Provided.");
                        blnValidated = false;
                    }
                    else if (strDescription.Trim().Length > 100)
                    {
                        buffer.Append("\r\n- Description contains more than 100 characters.");
                        blnValidated = false;
                    }

                    // A failed row writes its messages and is counted here; valid rows are counted
                    // later by InsertUpdateDate.
                    if (blnValidated == false)
                    {
                        LogWriter.WriteLogEndUser(TimeStamp, buffer.ToString());
                        FailedRecords = (FailedRecords + 1);
                        continue;
                    }
                    else
                    {
                        // FindDate also returns false on a lookup error, so such rows take the add
                        // path.
                        if (!FindDate(strDate))
                        {
                            //Date not found: add it
                            InsertUpdateDate(htFileData, "A", buffer);
                        }
                        else
                        {
                            //Date found: edit it
                            InsertUpdateDate(htFileData, "E", buffer);
                        }
                    }//end else part
                } //End While
                sr.Close();
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("FileParserNonBusinessDay.cs", "ParseData", err.Message, "MF");
            }
        }

        /// <summary>
        /// Returns true only when stp_GetNonBusinessDayCount gives exactly 1. A count of 0 or 2, a
        /// non-zero error number, or an exception all give false.
        /// </summary>
        public bool FindDate(string strDate)
        {
            try
            {
                object intfindresult;
                int intReturn = 0;
                string sSql = "";
                string strErrorNo = "";
                int intErrorNo = 0;
                ObjGeneric = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                sSql = "exec stp_GetNonBusinessDayCount '" + (strDate ?? "").Replace("'", "''") + "'";

                try
                {
                    intfindresult = ObjGeneric.ExecuteScalar(sSql, ref intErrorNo, ref strErrorNo);
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
                }
                if (intErrorNo == 0)
                {
                    intReturn = Convert.ToInt32(intfindresult.ToString());
                    if (intReturn == 1)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    LogWriter.WriteLog("FileParserNonBusinessDay.cs", "FindDate", strErrorNo, "MF");
                    return false;
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("FileParserNonBusinessDay.cs", "FindPlanCode", err.Message, "MF");
                return false;
            }
        }
        /// <summary>
        /// Mode "E" sends 2 and "A" sends 1; any other text sends 0. The outcome is counted here as
        /// success or failure.
        /// </summary>
        public void InsertUpdateDate(Hashtable htFileData, string strMode, StringBuilder sb)
        {
            try
            {
                int intMode = 0;
                if (strMode == "E")
                {
                    intMode = 2;
                }
                else if (strMode == "A")
                {
                    intMode = 1;
                }
                string strSQL = "";
                string strErrorNo = "";
                int intErrorNo = 0;
                ObjGeneric = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());

                //status= 1: Add and 2 :Edit
                strSQL = "exec stp_InsertUpdateNonBusinessDayMaster ";
                strSQL = strSQL + " '" + htFileData["DATE"].ToString() + "',";
                strSQL = strSQL + " '" + htFileData["DESCRIPTION"].ToString() + "',";
                strSQL = strSQL + intMode;

                try
                {
                    // The converted scalar is not used; only intErrorNo decides the outcome.
                    Int32 intRtn = Convert.ToInt32(ObjGeneric.ExecuteScalar(strSQL, ref intErrorNo, ref strErrorNo));
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
                }
                // The row's buffer, which still holds its row heading, gets an error line and is
                // written to the end-user log.
                if (intErrorNo != 0)
                {
                    FailedRecords = (FailedRecords + 1);
                    LogWriter.WriteLog("FileParserNonBusinessDay.cs", "InsertUpdateDate", strErrorNo, "MF");
                    sb.Append("\r\n- An Error occurred while processing Import.");
                    LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                }
                else
                {
                    SucessRecords = (SucessRecords + 1);
                }

            }
            catch (Exception err)
            {
                // An exception is only logged, so that row is counted neither as a success nor as
                // a failure.
                LogWriter.WriteLog("FileParserNonBusinessDay.cs", "InsertUpdateDate", err.Message, "MF");
            }
        }


    }
}
