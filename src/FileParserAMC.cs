/*
 * Imports AMC records from a delimited text file. ParseData reads the file line by line and maps
 * each line's columns into a Hashtable keyed by field name, using the column numbers from
 * LoadFormatData. It validates every field and passes each valid row to InsertUpdateAMC.
 * InsertUpdateAMC builds and runs a stored-procedure call that adds or edits the record, then
 * turns the returned code into a result. Each check appends its message to a per-row
 * StringBuilder, so all of a row's problems go into one end-user log entry. ParseData counts read
 * and rejected rows in TotalRecords and FailedRecords, and InsertUpdateAMC adds the outcome of
 * each database call to FailedRecords or SucessRecords.
 */
using System;
using System.Text;
using System.Collections;
using GenericDBManipulation;
//Import of User Defined Classes
using MFComp.Component;
using System.IO;

namespace MFComp
{
    /// <summary>
    /// Parses the AMC import file and saves each valid row.
    /// </summary>
    public class FileParserAMC : ParserCSV
    {
        /// <summary>
        /// Data access object for InsertUpdateAMC. Each call replaces it with a new DataFetcher,
        /// and that call's finally block closes its connection.
        /// </summary>
        private DataFetcher ObjGeneric;
        /// <summary>
        /// Maps each field name, such as "AMCCODE", to its 1-based column number in a CSV row.
        /// ParseData loads it once before reading any line and subtracts 1 to index the split
        /// array.
        /// </summary>
        private Hashtable htFileFormatData = null;
        /// <summary>
        /// Field values of the row being processed, rebuilt for every line. The keys added here are
        /// the ones InsertUpdateAMC reads back, so both methods must use the same names.
        /// </summary>
        private Hashtable htFileData = null;        

        public FileParserAMC()
        {
        }
       

        /// <summary>
        /// Purpose		:   To Parse the File and insert into the Database.
        /// </summary>
        public void ParseData()
        {
            // Some exceptions end the whole import: a missing format key, a column number outside
            // the split row, or a file that cannot be opened. The catch only writes the message to
            // the technical log, so later lines are neither counted nor reported.
            try
            {
                // Loaded before the file is opened, so every row is indexed with the same column
                // map.
                htFileFormatData = LoadFormatData();
                FileStream fs = new FileStream(strFileName, FileMode.Open);
                StreamReader sr = new StreamReader(fs);
                string strRecord;

                string[] arrCSVData = null;
                             
                // Each of these holds one value of the current row and is reassigned from the
                // split row on every iteration that gets past the column-count check.
                string strAMCCode = "";
                string strAMCAMCCode = "";
                string strAMCName = "";
                string strRTACode = "";
                string strAdd1 = "";
                string strAdd2= "";
                string strAdd3 = "";
                string strCity = "";
                string strState= "";
                string strPin = "";
                string strPhone = "";
                string strFaxRes = "";
                string strFaxOffice = "";
                string strEmail = "";
                string strWebsite = "";
                string strTrusteeName = "";
                string strChairManName = "";
                string strSponsorName = "";
                string strStatus = "";
                string strFolioStatus = "";

                // Goes false as soon as any check fails. The checks don't stop early, so one row
                // can collect several messages before it is rejected.
                bool isRowData = true;
                int iIndex = 0;
                StringBuilder sb = new StringBuilder();
                // Starts the end-user log with one heading line stamped as two-digit hour, minute
                // and second, so 9:05:03 is written as "09:05:03 : ". The per-row entries written
                // later follow under this heading.
                sb.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                sb.Append("IMPORT FAILED FOR - IMPORT AMC");
                LogWriter.WriteLogEndUser(TimeStamp,sb.ToString());
                while ((strRecord = sr.ReadLine()) != null)
                {
                    isRowData = true;
                    StringBuilder sb1 = new StringBuilder();
                    // The row label is TotalRecords + 2, taken before the increment below. When 5
                    // lines have been counted, the next one is reported as row 7.
                    sb1.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");

                    TotalRecords++;
                    // An empty line is flagged here but not skipped; whether it is dropped depends
                    // on the column count SplitCsv returns for it.
                    if (strRecord == "")
                    {
                        sb1.Append("\r\n- All fields are blank in record.");
                        isRowData = false;
                    }
                    arrCSVData = Utils.SplitCsv(strRecord);
                    // Any count other than 20 marks the row as failed, but only a short row is
                    // abandoned. A row with more than 20 columns still goes through the field
                    // checks, so their messages join the same log entry.
                    if (arrCSVData.Length != 20)
                    {
                        sb1.Append("\r\n- Wrong file uploaded.");
                        isRowData = false;
                    }
                    // Short rows leave the loop before any field is read, which keeps the indexing
                    // below inside the array. They count as failed and get their own log entry.
                    if (arrCSVData.Length < 20)
                    {
                        LogWriter.WriteLogEndUser(TimeStamp, sb1.ToString());
                        FailedRecords++;
                        continue;
                    }

                    htFileData = new Hashtable();

                    // Each field is read the same way: look up its 1-based column in the format
                    // map, subtract 1 and take that cell. With AMCCODE mapped to 1, the value
                    // comes from arrCSVData[0].
                    iIndex = int.Parse(htFileFormatData["AMCCODE"].ToString());
                    // The codes, the AMC name, the status and the folio status are upper-cased.
                    // This lets the header test and the Y/N check below accept lower-case input
                    // such as "y".
                    strAMCCode = arrCSVData[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("AMCCODE", strAMCCode);

                    iIndex = int.Parse(htFileFormatData["AMCAMCCODE"].ToString());
                    strAMCAMCCode = arrCSVData[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("AMCAMCCODE", strAMCAMCCode);

                    iIndex = int.Parse(htFileFormatData["AMCNAME"].ToString());
                    strAMCName = arrCSVData[iIndex - 1].Trim().ToUpper();
                    // The name goes through Utils.ReplaceApostrophe here, so the 100-character
                    // limit below is measured on the replaced text. InsertUpdateAMC then adds it
                    // to the SQL without another replacement.
                    strAMCName = Utils.ReplaceApostrophe(strAMCName);
                    htFileData.Add("AMCNAME", strAMCName);

                    iIndex = int.Parse(htFileFormatData["RTACODE"].ToString());
                    strRTACode = arrCSVData[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("RTACODE", strRTACode);

                    iIndex = int.Parse(htFileFormatData["ADDRESS1"].ToString());
                    strAdd1 = arrCSVData[iIndex - 1].Trim();
                    // The address lines, website and the three person-name fields are replaced
                    // here rather than in InsertUpdateAMC. The remaining text fields get the
                    // replacement there instead, so each string value passes through it exactly
                    // once.
                    strAdd1 = Utils.ReplaceApostrophe(strAdd1);
                    htFileData.Add("ADDRESS1", strAdd1);

                    iIndex = int.Parse(htFileFormatData["ADDRESS2"].ToString());
                    strAdd2 = arrCSVData[iIndex - 1].Trim();
                    strAdd2 = Utils.ReplaceApostrophe(strAdd2);
                    htFileData.Add("ADDRESS2", strAdd2);

                    iIndex = int.Parse(htFileFormatData["ADDRESS3"].ToString());
                    strAdd3 = arrCSVData[iIndex - 1].Trim();
                    strAdd3 = Utils.ReplaceApostrophe(strAdd3);
                    htFileData.Add("ADDRESS3", strAdd3);

                    iIndex = int.Parse(htFileFormatData["CITY"].ToString());
                    // City, state, PIN, phone, fax and email are only trimmed here; their
                    // apostrophe replacement happens when the SQL text is built.
                    strCity = arrCSVData[iIndex - 1].Trim();
                    htFileData.Add("CITY", strCity);

                    iIndex = int.Parse(htFileFormatData["STATE"].ToString());
                    strState = arrCSVData[iIndex - 1].Trim();
                    htFileData.Add("STATE", strState);

                    iIndex = int.Parse(htFileFormatData["PIN"].ToString());
                    strPin = arrCSVData[iIndex - 1].Trim();
                    htFileData.Add("PIN", strPin);

                    iIndex = int.Parse(htFileFormatData["PHONE"].ToString());
                    strPhone = arrCSVData[iIndex - 1].Trim();
                    htFileData.Add("PHONE", strPhone);

                    iIndex = int.Parse(htFileFormatData["FAXRES"].ToString());
                    strFaxRes = arrCSVData[iIndex - 1].Trim();
                    htFileData.Add("FAXRES", strFaxRes);

                    iIndex = int.Parse(htFileFormatData["FAXOFFICE"].ToString());
                    strFaxOffice = arrCSVData[iIndex - 1].Trim();
                    htFileData.Add("FAXOFFICE", strFaxOffice);

                    iIndex = int.Parse(htFileFormatData["EMAIL"].ToString());
                    strEmail = arrCSVData[iIndex - 1].Trim();
                    htFileData.Add("EMAIL", strEmail);

                    iIndex = int.Parse(htFileFormatData["WEBSITE"].ToString());
                    strWebsite = arrCSVData[iIndex - 1].Trim();
                    strWebsite = Utils.ReplaceApostrophe(strWebsite);
                    htFileData.Add("WEBSITE", strWebsite);

                    iIndex = int.Parse(htFileFormatData["TRUSTEENAME"].ToString());
                    strTrusteeName = arrCSVData[iIndex - 1].Trim();
                    strTrusteeName = Utils.ReplaceApostrophe(strTrusteeName);
                    htFileData.Add("TRUSTEENAME", strTrusteeName);

                    iIndex = int.Parse(htFileFormatData["CHAIRMANNAME"].ToString());
                    strChairManName = arrCSVData[iIndex - 1].Trim();
                    strChairManName = Utils.ReplaceApostrophe(strChairManName);
                    htFileData.Add("CHAIRMANNAME", strChairManName);

                    iIndex = int.Parse(htFileFormatData["SPONSORNAME"].ToString());
                    strSponsorName = arrCSVData[iIndex - 1].Trim();
                    strSponsorName = Utils.ReplaceApostrophe(strSponsorName);
                    htFileData.Add("SPONSORNAME", strSponsorName);

                    iIndex = int.Parse(htFileFormatData["STATUS"].ToString());
                    // Status keeps its text form here. It is parsed as an integer only in
                    // InsertUpdateAMC, after the check below has limited it to "0" or "1".
                    strStatus = arrCSVData[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("STATUS", strStatus);

                    iIndex = int.Parse(htFileFormatData["FOLIOSTATUS"].ToString());
                    strFolioStatus = arrCSVData[iIndex - 1].Trim().ToUpper();
                    htFileData.Add("FOLIOSTATUS", strFolioStatus);

                    // this is added to prevent saving the header row of the file
                    // ("AMC CODE", "AMC NAME", ..., "STATUS"),
                    // when the file is exported from database
                    if (strAMCCode == "AMC CODE" && strAMCName == "AMC NAME" && strStatus == "STATUS")
                    {
                        // A header row is taken back out of the total and produces neither a
                        // failure nor a save. Any column-count messages already in sb1 for it are
                        // never written.
                        TotalRecords--;
                    }
                    // Required
                    else
                    {
                        // The required fields are AMC code, external AMC code, AMC name, RTA code,
                        // status and folio status. Each logs "not Provided" when blank; otherwise
                        // its length, characters or allowed values are checked.
                        if (strAMCCode.Trim() == "")
                        {
                            sb1.Append("\r\n- AMC Code is not Provided.");
                            isRowData = false;
                        }
                        else
                        {
                            // Max - Length.
                            if (strAMCCode.Trim().Length > 15)
                            {
                                sb1.Append("\r\n- AMC Code contains more than 15 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.ContainSpecialCharacters(strAMCCode.Trim(), "N"))
                            {
                                sb1.Append("\r\n- AMC Code contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strAMCAMCCode.Trim() == "")
                        {
                            sb1.Append("\r\n- External AMC Code is not Provided.");
                            isRowData = false;
                        }
                        else
                        {
                            // Max - Length.
                            if (strAMCAMCCode.Trim().Length > 3)
                            {
                                sb1.Append("\r\n- External AMC Code contains more than 3 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.ContainSpecialCharacters(strAMCAMCCode.Trim(), "N"))
                            {
                                sb1.Append("\r\n- External AMC Code contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strAMCName.Trim() == "")
                        {
                            sb1.Append("\r\n- AMC Name is not Provided.");
                            isRowData = false;
                        }
                        else
                        {
                            // Max - Length.
                            if (strAMCName.Trim().Length > 100)
                            {
                                sb1.Append("\r\n- AMC Name contains more than 100 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsAlphaForName(strAMCName.Trim(),true))
                            {
                                sb1.Append("\r\n- AMC Name contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strRTACode.Trim() == "")
                        {
                            sb1.Append("\r\n- RTA Code is not Provided.");
                            isRowData = false;
                        }
                        else
                        {
                            // Max - Length.
                            if (strRTACode.Trim().Length > 15)
                            {
                                sb1.Append("\r\n- RTA Code contains more than 15 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.ContainSpecialCharacters(strRTACode.Trim(), "N"))
                            {
                                sb1.Append("\r\n- RTA Code contains invalid characters.");
                                isRowData = false;
                            }
                            // This database lookup runs even when the length or character checks
                            // above have already failed, so one bad RTA code can log all three
                            // messages.
                            if (!MFCommonFunctions.FindRTACode(strRTACode.Trim()))
                            {
                                sb1.Append("\r\n- Invalid RTA Code.RTA Code does not exist in system.");
                                isRowData = false;
                            }
                        }
                                                
                        if (strStatus.Trim() == "")
                        {
                            sb1.Append("\r\n- Status is not Provided.");
                            isRowData = false;
                        }
                        else if (strStatus.Trim() != "0" && strStatus.Trim() != "1")
                        {
                            sb1.Append("\r\n- Invalid Status.");
                            isRowData = false;
                        }
                        if (strFolioStatus.Trim() == "")
                        {
                            sb1.Append("\r\n-Folio Status is not Provided.");
                            isRowData = false;
                        }
                        else if (strFolioStatus.Trim() != "Y" && strFolioStatus.Trim() != "N")
                        {
                            sb1.Append("\r\n- Invalid Folio Status.");
                            isRowData = false;
                        }

                        // Optional Fields
                        if (strCity.Trim() != "")
                        {
                            // Max Length
                            if (strCity.Trim().Length > 35)
                            {
                                sb1.Append("\r\n- City contains more than 35 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsAlpha(strCity.Trim(), true))
                            {
                                sb1.Append("\r\n- City contains invalid characters.");
                                isRowData = false;
                            }

                        }

                        if (strState.Trim() != "")
                        {
                            // Max Length
                            if (strState.Trim().Length > 35)
                            {
                                sb1.Append("\r\n- State contains more than 35 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsAlpha(strState.Trim(), true))
                            {
                                sb1.Append("\r\n- State contains invalid characters.");
                                isRowData = false;
                            }

                        }
                        if (strPin.Trim() != "")
                        {
                            // Max Length
                            if (strPin.Trim().Length > 15)
                            {
                                sb1.Append("\r\n- Pin No contains more than 15 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsValidPinPhone(strPin.Trim(), false))
                            {
                                sb1.Append("\r\n- Pin Code contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strPhone.Trim() != "")
                        {
                            // Max Length
                            if (strPhone.Trim().Length > 35)
                            {
                                sb1.Append("\r\n- Phone contains more than 35 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsValidPinPhone(strPhone.Trim(), true))
                            {
                                sb1.Append("\r\n- Phone No contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strFaxRes.Trim() != "")
                        {
                            // Max Length
                            if (strFaxRes.Trim().Length > 35)
                            {
                                sb1.Append("\r\n- Fax Res contains more than 35 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsValidPinPhone(strFaxRes.Trim(), true))
                            {
                                sb1.Append("\r\n- Fax No(Res) contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strFaxOffice.Trim() != "")
                        {
                            // Max Length
                            if (strFaxOffice.Trim().Length > 35)
                            {
                                sb1.Append("\r\n- Fax Office contains more than 35 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsValidPinPhone(strFaxOffice.Trim(), true))
                            {
                                sb1.Append("\r\n- Fax No(Office) contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strEmail.Trim() != "")
                        {
                            // Max Length.
                            if (strEmail.Trim().Length > 50)
                            {
                                sb1.Append("\r\n- Email contains more than 50 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsValidEmail(strEmail.Trim()))
                            {
                                sb1.Append("\r\n- Please enter a valid Email Id (for example: abc@xyz.com).");
                                isRowData = false;
                            }
                        }

                        // The three person names are checked with IsAlphaForName and false,
                        // whereas the AMC name above uses true.
                        if (strChairManName.Trim() != "")
                        {
                            // Max Length.
                            if (strChairManName.Trim().Length > 100)
                            {
                                sb1.Append("\r\n- ChairMan Name contains more than 100 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsAlphaForName(strChairManName.Trim(),false))
                            {
                                sb1.Append("\r\n- ChairMan Name contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        if (strTrusteeName.Trim() != "")
                        {
                            // Max Length.
                            if (strTrusteeName.Trim().Length > 100)
                            {
                                sb1.Append("\r\n- Trustee Name contains more than 100 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsAlphaForName(strTrusteeName.Trim(),false))
                            {
                                sb1.Append("\r\n- Trustee Name contains invalid characters.");
                                isRowData = false;
                            }
                        }

                        if (strSponsorName.Trim() != "")
                        {
                            // Max Length.
                            if (strSponsorName.Trim().Length > 100)
                            {
                                sb1.Append("\r\n- Sponsor Name contains more than 100 characters.");
                                isRowData = false;
                            }
                            // Invalid Characters.
                            if (!MFValidation.IsAlphaForName(strSponsorName.Trim(),false))
                            {
                                sb1.Append("\r\n- Sponsor Name contains invalid characters.");
                                isRowData = false;
                            }
                        }
                        
                        // A failed row is logged once with all its messages. A valid row goes to
                        // InsertUpdateAMC in mode "E" when FindAMCCode reports the code exists,
                        // and in mode "A" otherwise. Valid rows are not counted here, because
                        // InsertUpdateAMC decides whether the save counts as a success or a
                        // failure.
                        if (isRowData == false)
                        {
                            LogWriter.WriteLogEndUser(TimeStamp,sb1.ToString());
                            FailedRecords++;
                        }
                        else
                        {
                            // update the AMC when its code already exists, else insert it
                            if (MFCommonFunctions.FindAMCCode(strAMCCode) == true)
                            {
                                // update AMC
                                InsertUpdateAMC(htFileData, "E", sb1);
                            }
                            else
                            {
                                // else insert AMC
                                InsertUpdateAMC(htFileData, "A", sb1);
                            }
                        }

                    }

                }
                // Closing the StreamReader also closes the FileStream it wraps.
                sr.Close();
            }
            catch (Exception objException)
            {
                // Only the message is recorded; the counters keep whatever values they had when
                // the exception occurred.
                LogWriter.WriteLog("FileParserAMC.cs","ParseData",objException.Message,"MF");
            }
        }

        /// <summary>
        /// Builds one exec call to stp_InsertUpdateAMCDetails from the row's Hashtable and runs it
        /// through ExecuteScalar. It then turns the returned code into a success or failure count.
        /// sb is the row's log buffer from ParseData, so any failure entry written here already
        /// starts with the row heading.
        /// </summary>
        public void InsertUpdateAMC(Hashtable htFileData, string strMode, StringBuilder sb)
        {
            try
            {
                int iAddEdit = 0 ;
                // Mode "E" sends 0 and mode "A" sends 1 as the last procedure argument; any other
                // mode falls through and also sends 0.
                if (strMode == "E")
                {
                    iAddEdit = 0;
                }
                else if (strMode == "A")
                {
                    iAddEdit = 1;
                }
                string strSQLQuery = "";
                string strErrMsg = "";
                int iErr = 0;
                // A new DataFetcher is created for every row, stored in the shared field and
                // closed in the finally block below.
                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
                strSQLQuery = "exec stp_InsertUpdateAMCDetails ";
                // The arguments are positional, so their order must match the procedure's
                // parameter list. The order is: code, external code, name, status, RTA code, three
                // address lines, city, state, PIN, phone, two faxes, email, website, trustee,
                // chairman, sponsor, folio status and the add/edit flag.
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["AMCCODE"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["AMCAMCCODE"].ToString()) + "',";
                // Name, address, website and person-name values were already passed through
                // ReplaceApostrophe in ParseData, so they are quoted here as they stand.
                strSQLQuery = strSQLQuery + " '" + htFileData["AMCNAME"].ToString() + "',";
                // Status is written unquoted as an integer. ParseData lets through only "0" or
                // "1", so int.Parse always gets a valid number on this path.
                strSQLQuery = strSQLQuery + "  " + int.Parse(htFileData["STATUS"].ToString().Trim()) + ",";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["RTACODE"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + htFileData["ADDRESS1"].ToString() + "',";
                strSQLQuery = strSQLQuery + " '" + htFileData["ADDRESS2"].ToString() + "',";
                strSQLQuery = strSQLQuery + " '" + htFileData["ADDRESS3"].ToString() + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["CITY"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["STATE"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["PIN"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["PHONE"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["FAXRES"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["FAXOFFICE"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["EMAIL"].ToString()) + "',";
                strSQLQuery = strSQLQuery + " '" + htFileData["WEBSITE"].ToString() + "',";
                strSQLQuery = strSQLQuery + " '" + htFileData["TRUSTEENAME"].ToString() + "',";
                strSQLQuery = strSQLQuery + " '" + htFileData["CHAIRMANNAME"].ToString() + "',";
                strSQLQuery = strSQLQuery + " '" + htFileData["SPONSORNAME"].ToString() + "',";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["FOLIOSTATUS"].ToString()) + "',";
                // The flag is appended without quotes, so in mode "A" the text ends with the folio
                // status followed by 1, for example 'Y',1.
                strSQLQuery = strSQLQuery + iAddEdit;
                object ret;
                try
                {
                    // Convert.ToInt32 turns a null result into 0, which the checks below treat as
                    // a success.
                    ret = Convert.ToInt32(ObjGeneric.ExecuteScalar(strSQLQuery, ref iErr, ref strErrMsg));
                }
                finally
                {
                    // The connection is closed whether or not the call throws, and only when it
                    // reports itself as connected.
                    if (ObjGeneric != null && ObjGeneric.IsConnected)
                        ObjGeneric.CloseConnection();
                }
                // ExecuteScalar fills iErr through its ref argument. Zero means no error was
                // reported, and only then is the returned value examined.
                if (iErr == 0)
                {
                    if (strMode == "A")
                    {
                        // In add mode, a return of -1 is logged as a duplicate AMC code and -2 as
                        // a duplicate AMC name; any other value counts as a success.
                        if (Convert.ToInt32(ret) == -1)
                        {
                            FailedRecords++;
                            sb.Append("\r\n- Record for this AMC code already exists.");
                            LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        }
                        else if (Convert.ToInt32(ret) == -2)
                        {
                            FailedRecords++;
                            sb.Append("\r\n- Record for this AMC Name already exists.");
                            LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        }
                        else
                        {
                            SucessRecords++;
                        }
                    }
                    else if (strMode == "E")
                    {
                        // In edit mode only -3 is a failure, logged as a duplicate name. Every
                        // other value counts as a success, including -1 and -2.
                        if (Convert.ToInt32(ret) == -3)
                        {
                            FailedRecords++;
                            sb.Append("\r\n- Record for this AMC Name already exists.");
                            LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        }
                        else
                        {
                            SucessRecords++;
                        }
                    }
                   
                   
                }
                else
                {
                    // A database error counts as a failure. The returned error text goes to the
                    // technical log, and a generic line is added to the row's end-user entry.
                    FailedRecords++;
                    LogWriter.WriteLog("FileParserAMC.cs","InsertUpdateAMC",strErrMsg,"MF");
                    sb.Append("\r\n- An Error occurred while processing Import.");
                    LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                }
            }
            catch (Exception objExp)
            {
                // An exception here leaves both counters unchanged and writes nothing to the
                // end-user log, so the row counts neither as a success nor as a failure.
                LogWriter.WriteLog("FileParserAMC.cs","InsertUpdateAMC",objExp.Message,"MF");
            }
        }

        /// <summary>
        /// Always returns 0 without opening or reading the file.
        /// </summary>
        public int IsValidFileFormat()
        {
            return 0;
        }
  

 
    }
}
