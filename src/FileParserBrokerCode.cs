/*
 * Imports broker codes from a CSV file. ParseData reads strFileName line by line, splits each line
 * and picks four fields by the column numbers from LoadFormatData. It validates those fields and
 * passes each valid row to InsertUpdateBroker, which calls a stored procedure to insert or update
 * the broker code. Per-row problems are collected in a StringBuilder and written to the end-user
 * log under the instance TimeStamp. TotalRecords, FailedRecords and SucessRecords, which are not
 * declared in this class, count the outcome, and a header line is recognised by its text and left
 * out of the count.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    /// <summary>
    /// This class extends the FileParser object to provide
    /// encapsulating of business rules while parsing CSV data of Broker Codes.
    /// </summary>
    public class FileParserBrokerCode : ParserCSV
    {
        /// <summary>
        ///  This is the database connector object. It
        /// handles all the DB related opertaions and transactions.
        /// </summary>
        private DataFetcher ObjGeneric;


        /// <summary>
        /// This hastable will have the information for determining
        /// the positions of each of the fields required for the
        /// FileParserBrokerCode operation
        /// </summary>
        private Hashtable htBrokerXMLData = null;



        /// <summary>
        /// This hashtable will store all the FileParserBrokerCode fields from the
        /// specified CSV line.
        /// </summary>
        private Hashtable htBroker = null;



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FileParserBrokerCode class
        /// </summary>
        public FileParserBrokerCode()
        {
        }
        #endregion

        /// <summary>
        /// Parses the file content into a file and starts processing the
        /// FileParserBrokerCode data.
        /// </summary>
        /// <returns>Void.</returns>
        public void ParseData()

        {

            // The whole read loop sits inside this try, so an exception on any line, such as a
            // column position past the end of the row, ends the import at that line with only
            // ex.Message logged.
            try
            {
                // LoadFormatData maps each field name to its 1-based column number as text and is
                // read afresh on each ParseData call.
                htBrokerXMLData = LoadFormatData();

                // FileMode.Open needs an existing file; a missing file throws before any row is
                // read or counted.
                FileStream fs = new FileStream(strFileName, FileMode.Open);
                StreamReader sr = new StreamReader(fs);
                string dataLine;


                string[] strColumns = null;





                string strAMCCode = "";
                string strBrokerCode = "";
                string strAMCUserCode = "";
                string strAMCRemittanceCode = "";


                bool blnValid = true;

                int intColNo = 0;

                StringBuilder sb = new StringBuilder();


                // The prefix is the current time as HH:mm:ss with two digits each, for example
                // "09:05:03 : ", written once before the rows as the heading of this import's
                // end-user log.
                sb.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") +
                    ":" + System.DateTime.Now.Second.ToString("00") + " : ");

                sb.Append("IMPORT FAILED FOR - IMPORT BROKER CODE");
                LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                while ((dataLine = sr.ReadLine()) != null)
                {
                    blnValid = true;
                    StringBuilder sbRowwise = new StringBuilder();



                    // The row label is taken before TotalRecords is increased. If TotalRecords is
                    // 0 on entry, the first line is labelled ROW : 2; when that line is the
                    // header, the counter drops back to 0 and the next line is labelled 2 as well,
                    // matching a sheet with its header in row 1.
                    sbRowwise.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");


                    TotalRecords++;

                    // An empty line is marked invalid but is still split; the column-count checks
                    // below decide whether it is logged and skipped.
                    if (dataLine == "")
                    {
                        sbRowwise.Append("\r\n- All fields are blank in record.");
                        blnValid = false;
                    }
                    // parse the csv line.

                    strColumns = Utils.SplitCsv(dataLine);

                    // Any count other than four flags the row, but only fewer than four stops it
                    // here; a line with more columns goes on through the field extraction and
                    // checks below with blnValid already false.
                    if (strColumns.Length != 4)
                    {
                        sbRowwise.Append("\r\n- Wrong file uploaded.");
                        blnValid = false;
                    }

                    // Too few columns cannot be indexed by position, so the row is logged, counted
                    // as failed and skipped.
                    if (strColumns.Length < 4)
                    {
                        LogWriter.WriteLogEndUser(this.TimeStamp, sbRowwise.ToString());
                        FailedRecords++;
                        continue;
                    }


                    // A fresh table is needed for each row because Hashtable.Add throws on a key
                    // that is already present.
                    htBroker = new Hashtable();


                    // Positions are 1-based: a configured value of 3 reads strColumns[2].
                    intColNo = int.Parse(htBrokerXMLData["AMCCODE"].ToString());
                    strAMCCode = strColumns[intColNo - 1].Trim();
                    // Only the stored copy is uppercased; the checks and the UTI test below use
                    // the trimmed value as typed.
                    htBroker.Add("AMCCODE", strAMCCode.ToUpper());

                    intColNo = int.Parse(htBrokerXMLData["BROKERCODE"].ToString());
                    strBrokerCode = strColumns[intColNo - 1].Trim();
                    htBroker.Add("BROKERCODE", strBrokerCode);

                    intColNo = int.Parse(htBrokerXMLData["AMCUSERCODE"].ToString());
                    strAMCUserCode = strColumns[intColNo - 1].Trim();
                    htBroker.Add("AMCUSERCODE", strAMCUserCode);


                    intColNo = int.Parse(htBrokerXMLData["AMCREMITTANCECODE"].ToString());
                    strAMCRemittanceCode = strColumns[intColNo - 1].Trim();
                    htBroker.Add("AMCREMITTANCECODE", strAMCRemittanceCode);

                    // A line whose AMC, broker and user code fields hold exactly the header labels
                    // is not counted or checked, and nothing is logged for it.
                    if ((strAMCCode.Trim() == "AMC Code") && (strBrokerCode.Trim() == "Broker Code") && (strAMCUserCode.Trim() == "User Code"))
                    { TotalRecords = TotalRecords - 1; }
                    else
                    {

                        if ((strAMCCode.Trim() == ""))
                        {
                            sbRowwise.Append("\r\n- AMC Code is not Provided.");
                            blnValid = false;
                        }
                        else
                        {
                            // The length test comes first, so a code longer than 15 characters is
                            // rejected without the database lookup.
                            if (strAMCCode.Trim().Length > 15)
                            {
                                sbRowwise.Append("\r\n- AMC Code contains more than 15 characters.");
                                blnValid = false;
                            }
                            else if (!MFCommonFunctions.FindAMCCode(strAMCCode.Trim()))
                            {
                                sbRowwise.Append("\r\n- Invalid AMC Code.AMC Code does not exist in system.");
                                blnValid = false;
                            }
                        }
                        if ((strBrokerCode.Trim() == ""))
                        {
                            sbRowwise.Append("\r\n- Broker Code is not Provided.");
                            blnValid = false;
                        }
                        else
                        {
                            // The length and character checks are independent, so one broker code
                            // can add both messages; the user code below works the same way, with
                            // a limit of 10.
                            if (strBrokerCode.Trim().Length > 20)
                            {
                                sbRowwise.Append("\r\n- Broker Code contains more than 20 characters.");
                                blnValid = false;
                            }
                            if (!(MFValidation.IsAlphaForSchemeName(strBrokerCode.Trim(), true)))
                            {
                                sbRowwise.Append("\r\n- Broker Code contains invalid characters.");
                                blnValid = false;
                            }
                        }


                        if ((strAMCUserCode.Trim() == ""))
                        {
                            sbRowwise.Append("\r\n- User Code is not Provided.");
                            blnValid = false;
                        }else
                        {
                            if (strAMCUserCode.Trim().Length > 10)
                            {
                                sbRowwise.Append("\r\n- User Code contains more than 10 characters.");
                                blnValid = false;
                            }
                            if (!(MFValidation.IsAlphaForSchemeName(strAMCUserCode.Trim(), true)))
                            {
                                sbRowwise.Append("\r\n- User Code contains invalid characters.");
                                blnValid = false;
                            }
                        }

                        // The remittance code is checked only when the AMC code is exactly UTI;
                        // for any other AMC the column is passed on unchecked, blank included.
                        if (strAMCCode == "UTI")
                        {
                            if ((strAMCRemittanceCode.Trim() == ""))
                            {
                                sbRowwise.Append("\r\n- Remittance Code is mandatory for UTI AMC.");
                                blnValid = false;
                            }else
                            {
                                // Length is tested on the trimmed text and IsInteger on the text
                                // as read; a value such as 123 fails the 2-digit limit whatever
                                // IsInteger returns.
                                if (strAMCRemittanceCode.Trim().Length > 2)
                                {
                                    sbRowwise.Append("\r\n- Remittance Code contains more than 2 digits.");
                                    blnValid = false;
                                }
                                if (!(MFValidation.IsInteger(strAMCRemittanceCode)))
                                {
                                    sbRowwise.Append("\r\n- Remittance Code should be integer only.");
                                    blnValid = false;
                                }
                            }

						}



                        // An invalid row is logged with all its messages and counted as failed
                        // here. A valid row is counted by InsertUpdateBroker, which gets sbRowwise
                        // so a database failure is reported under the same row heading.
                        if (!blnValid)
                        {
                            LogWriter.WriteLogEndUser(this.TimeStamp, sbRowwise.ToString());
                            FailedRecords++;
                        }

                        else
                            InsertUpdateBroker(htBroker, sbRowwise);

                       
                    }
                }
                sr.Close();


            }

            catch (Exception ex)
            {
                // Rows already saved stay saved, and the counters keep the values they had reached
                // before the failure.
                LogWriter.WriteLog("FileParserBrokerCode.cs", "ParseData", ex.Message, "MF");
            }
        }





        /// <summary>
        /// FindAMCCode method will determine whether the given AMC exist or not.
        /// </summary>
        /// <returns>Bool.</returns>
        public bool FindAMCCode(string strAMCCode)
        {
            // FindAMCCode returns true only when stp_GetBrokerCodeCount returns exactly 1 for the
            // code; 0, any higher count, a database error or an exception all give false.
            try
            {
                object intRecCount;
                int retValue = 0;
                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
                string strSQL = "";
                string strException = "";
                int iError = 0;

                strSQL = "exec stp_GetBrokerCodeCount '" + EscapeQuote(strAMCCode) + "'";
                try
                {
                    intRecCount = ObjGeneric.ExecuteScalar(strSQL, ref iError, ref strException);
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
                }

                if (iError == 0)
                {
                    retValue = Convert.ToInt32((intRecCount).ToString());

                    if (retValue == 1)
                        //THE ID EXISTS
                        return true;
                    else
                        return false;
                }
                else
                {
                    LogWriter.WriteLog("FileParserBrokerCode.cs", "FindAMCCode", strException, "MF");
                    return false;
                }

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserBrokerCode.cs", "FindAMCCode", ex.Message, "MF");
                return false;
            }
        }


        /// <summary>
        /// InsertUpdateBroker expects the four keys that ParseData adds. The command is built as
        /// text, with quotes inside values doubled; for example, a blank remittance code gives
        /// stp_InsertUpdateBrokerCode  'X', 'Y', 'Z', ''.
        /// </summary>
        public void InsertUpdateBroker(Hashtable htFileData, StringBuilder sb)
        {
            try
            {
                string strQuery = "";
                string strExp = "";
                int intErrNo = 0;
                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "stp_InsertUpdateBrokerCode ";
                strQuery = strQuery + " '" + EscapeQuote(htFileData["AMCCODE"].ToString()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(htFileData["BROKERCODE"].ToString()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(htFileData["AMCUSERCODE"].ToString()) + "',";
                strQuery = strQuery + " '" + EscapeQuote(htFileData["AMCREMITTANCECODE"].ToString()) + "'";

                try
                {
                    // Success is judged afterwards by intErrNo, not by this value.
                    int iRecordsAffected = Convert.ToInt32(ObjGeneric.ExecuteScalar(strQuery, ref intErrNo, ref strExp));
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
                }

                // On a database error the row is counted as failed, the error goes to the
                // technical log, and the end-user log gets the row heading with a general message.
                if (intErrNo != 0)
                {
                    FailedRecords++;

                    LogWriter.WriteLog("FileParserBrokerCode.cs", "InsertUpdateBroker", strExp, "MF");

                    sb.Append("\r\n- An Error occurred while processing Import.");
                    LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                }
                else
                {
                    SucessRecords++;
                }

            }
            catch (Exception ex)
            {
                // An exception here, such as one caused by a key missing from htFileData, is only
                // logged, so the row is counted neither as failed nor as successful.
                LogWriter.WriteLog("FileParserBrokerCode.cs", "InsertUpdateBroker", ex.Message, "MF");
            }
        }

        /// <summary>
        /// Same quote doubling as in the export: it's becomes it''s, and null is returned
        /// unchanged.
        /// </summary>
        private static string EscapeQuote(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }



        #region Overrides

        /// <summary>
        /// Always returns 0, whatever the file holds.
        /// </summary>
        public int IsValidFileFormat()
        {
            return 0;
        }

        #endregion
    }
}
