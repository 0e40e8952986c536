/*
 * Reads a delimited text file of RTA records one line at a time, maps each column to a named field
 * using the column positions from LoadFormatData, and validates the fields. Rows that pass are
 * sent to the stored procedure stp_InsertUpdateRTA. ParseData builds a per-row Hashtable and hands
 * it to InsertUpdateRTA, choosing edit mode "E" when FindRTACode reports the code and add mode "A"
 * otherwise. Both methods update the shared counters TotalRecords, FailedRecords and
 * SucessRecords. Each rejected row's messages go to the end-user log under TimeStamp, as one block
 * per row.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Data.SqlClient;
using MFComp;
using MFComp.Component;
using GenericDBManipulation;
using System.Web;


namespace MFComp
{
    /// <summary>
    /// Imports RTA master records; ParseData is the entry point, and InsertUpdateRTA expects a
    /// Hashtable carrying every key ParseData adds, including STATUS.
    /// </summary>
    public class FileParserRTA:ParserCSV
    {
        /// <summary>
        /// Data access object, created afresh with the MF connection string on each InsertUpdateRTA
        /// call and closed after its single query.
        /// </summary>
        DataFetcher ObjGeneric;
        /// <summary>
        /// Field name mapped to a 1-based column number (stored as text), loaded once at the start
        /// of ParseData and read for every line.
        /// </summary>
        Hashtable htFileFormatData = null;
        /// <summary>
        /// Values of the current line keyed by field name; replaced with a new table for each line
        /// so keys from the previous row never collide on Add.
        /// </summary>
        Hashtable htFileData = null;

        public void ParseData()
        {
            try
            {
                // The format map must be loaded before the split below, because its entry count
                // decides how many columns SplitCsv produces.
                htFileFormatData = LoadFormatData();
                FileStream oStream = new FileStream(strFileName, FileMode.Open);
                StreamReader oReader = new StreamReader(oStream);
                string strLine;
                string[] SplittedLine = null;

                string strRTANAME = "";
                string strRTACODE = "";
                string strADDRESS1 = "";
                string strADDRESS2 = "";
                string strADDRESS3 = "";
                string strCITY = "";
                string strSTATE = "";
                string strPIN = "";
                string strPHONE = "";
                string strFAXRES = "";
                string strFAXOFFICE = "";
                string strEMAIL = "";
                string strWEBSITE = "";
                string strSTATUS = "";

                bool IsValidRec;
                int nIndex = 0;

                StringBuilder strBuilder = new StringBuilder();
                // Builds an HH:mm:ss prefix, e.g. 9:05:07 becomes "09:05:07 : ".
                strBuilder.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                strBuilder.Append("IMPORT FAILED FOR - IMPORT RTA");
                // Written once before any row is read, even if every row later succeeds; the
                // per-row blocks logged below follow this heading.
                LogWriter.WriteLogEndUser(TimeStamp, strBuilder.ToString());

                while ((strLine = oReader.ReadLine()) != null)
                {
                    IsValidRec = true;

                    StringBuilder strBuilderRecord = new StringBuilder();
                    // The row number is taken before the increment, so the first line read
                    // (TotalRecords 0) is reported as row 2.
                    strBuilderRecord.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");
                    TotalRecords += 1;
                    
                    // A blank line is marked invalid but still goes through the split and the
                    // checks below, so its other messages are added too.
                    if (strLine == "")
                    {
                        strBuilderRecord.Append("\r\n- All fields are blank in record.");
                        IsValidRec = false;
                    }

                    // Splits the line into as many columns as the format map has entries; every
                    // index used below assumes that count.
                    SplittedLine = Utils.SplitCsv(strLine, htFileFormatData.Count);
                    htFileData = new Hashtable();

                    // Format values are 1-based, so a stored "3" reads SplittedLine[2]; a missing
                    // key or non-numeric value throws and ends the whole import in the catch.
                    nIndex = int.Parse(htFileFormatData["RTACODE"].ToString());
                    // The code and name are upper-cased, which the header test below depends on.
                    strRTACODE = SplittedLine[nIndex - 1].Trim().ToUpper();
                    htFileData.Add("RTACODE", strRTACODE);

                    nIndex = int.Parse(htFileFormatData["RTANAME"].ToString());
                    strRTANAME = SplittedLine[nIndex - 1].Trim().ToUpper();
                    // Name and address fields go through ReplaceApostrophe here, while city,
                    // state, PIN, phone, fax, email and website are passed through SqlText when
                    // the query is built.
                    strRTANAME = Utils.ReplaceApostrophe(strRTANAME);
                    htFileData.Add("RTANAME", strRTANAME);

                    nIndex = int.Parse(htFileFormatData["ADDRESS1"].ToString());
                    strADDRESS1 = SplittedLine[nIndex - 1].Trim();
                    strADDRESS1 = Utils.ReplaceApostrophe(strADDRESS1);
                    htFileData.Add("ADDRESS1", strADDRESS1);

                    nIndex = int.Parse(htFileFormatData["ADDRESS2"].ToString());
                    strADDRESS2 = SplittedLine[nIndex - 1].Trim();
                    strADDRESS2 = Utils.ReplaceApostrophe(strADDRESS2);
                    htFileData.Add("ADDRESS2", strADDRESS2);

                    nIndex = int.Parse(htFileFormatData["ADDRESS3"].ToString());
                    strADDRESS3 = SplittedLine[nIndex - 1].Trim();
                    strADDRESS3 = Utils.ReplaceApostrophe(strADDRESS3);
                    htFileData.Add("ADDRESS3", strADDRESS3);


                    nIndex = int.Parse(htFileFormatData["CITY"].ToString());
                    strCITY = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("CITY", strCITY);

                    nIndex = int.Parse(htFileFormatData["STATE"].ToString());
                    strSTATE = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("STATE", strSTATE);


                    nIndex = int.Parse(htFileFormatData["PIN"].ToString());
                    strPIN = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("PIN", strPIN);



                    nIndex = int.Parse(htFileFormatData["PHONE"].ToString());
                    strPHONE = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("PHONE", strPHONE);

                    nIndex = int.Parse(htFileFormatData["FAXRES"].ToString());
                    strFAXRES = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("FAXRES", strFAXRES);


                    nIndex = int.Parse(htFileFormatData["FAXOFFICE"].ToString());
                    strFAXOFFICE = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("FAXOFFICE", strFAXOFFICE);

                    nIndex = int.Parse(htFileFormatData["EMAIL"].ToString());
                    strEMAIL = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("EMAIL", strEMAIL);

                    nIndex = int.Parse(htFileFormatData["WEBSITE"].ToString());
                    strWEBSITE = SplittedLine[nIndex - 1].Trim();
                    htFileData.Add("WEBSITE", strWEBSITE);


                    nIndex = int.Parse(htFileFormatData["STATUS"].ToString());
                    // STATUS is read but kept out of htFileData until the row has passed
                    // validation.
                    strSTATUS = SplittedLine[nIndex - 1].Trim();

                    //- 1 Added for not counting header.
                    if (strRTACODE == "RTA CODE" && strRTANAME == "RTA NAME" && strSTATUS == "Status")
                    {
                        TotalRecords = TotalRecords - 1;
                        continue;
                    }

                    // Every check below only appends a message and clears IsValidRec instead of
                    // stopping, so one log block lists all problems in the row.
                    if (string.IsNullOrEmpty(strRTACODE.Trim()))
                    {
                        strBuilderRecord.Append("\r\n- RTA Code is not Provided.");
                        IsValidRec = false;
                    }
                    else
                    {
                        // Code limit is 15 characters; a 16-character code fails here and may also
                        // fail the character test below.
                        if (strRTACODE.Trim().Length > 15)
                        {
                            strBuilderRecord.Append("\r\n- RTA Code contains more than 15 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.ContainSpecialCharacters(strRTACODE.Trim(), "N"))
                        {
                            strBuilderRecord.Append("\r\n- RTA Code contains invalid characters.");
                            IsValidRec = false;
                        }
                    }

                    // Name is required, at most 100 characters, and must pass IsAlphaForName.
                    if (string.IsNullOrEmpty(strRTANAME.Trim()))
                    {
                        strBuilderRecord.Append("\r\n- RTA Name is not Provided.");
                        IsValidRec = false;
                    }
                    else
                    {
                        if (strRTANAME.Trim().Length > 100)
                        {
                            strBuilderRecord.Append("\r\n- RTA Name contains more than 100 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.IsAlphaForName(strRTANAME.Trim(), false))
                        {
                            strBuilderRecord.Append("\r\n- RTA Name contains invalid characters.");
                            IsValidRec = false;
                        }
                    }

                    if (string.IsNullOrEmpty(strSTATUS.Trim()))
                    {
                        strBuilderRecord.Append("\r\n- Status is not Provided.");
                        IsValidRec = false;
                    }
                    else
                    {
                        // Status must be exactly "0" or "1"; for example "2" or "Y" is rejected.
                        // It is later placed unquoted in the SQL call.
                        if (strSTATUS.Trim() != "0" && strSTATUS.Trim() != "1")
                        {
                            strBuilderRecord.Append("\r\n- Invalid Status.");
                            IsValidRec = false;
                        }
                    }


                    // City, state, PIN, phone, fax and email are optional and only checked when
                    // non-blank; address and website are never validated.
                    if (strCITY.Trim() != "")
                    {
                        if (strCITY.Trim().Length > 35)
                        {
                            strBuilderRecord.Append("\r\n- City contains more than 35 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.IsAlpha(strCITY.Trim(), true))
                        {
                            strBuilderRecord.Append("\r\n- City contains invalid characters.");
                            IsValidRec = false;
                        }
                    }
                    if (strSTATE.Trim() != "")
                    {
                        if (strSTATE.Trim().Length > 35)
                        {
                            strBuilderRecord.Append("\r\n- State contains more than 35 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.IsAlpha(strSTATE.Trim(), true))
                        {
                            strBuilderRecord.Append("\r\n- State contains invalid characters.");
                            IsValidRec = false;
                        }
                    }
                    // PIN uses the same IsValidPinPhone check as phone and fax, but with false as
                    // its second argument instead of true.
                    if (strPIN.Trim() != "")
                    {
                        if (strPIN.Trim().Length > 15)
                        {
                            strBuilderRecord.Append("\r\n- Pin No contains more than 15 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.IsValidPinPhone(strPIN.Trim(), false))
                        {
                            strBuilderRecord.Append("\r\n- Pin Code contains invalid characters.");
                            IsValidRec = false;
                        }
                    }
                    if (strPHONE.Trim() != "")
                    {
                        if (strPHONE.Trim().Length > 35)
                        {
                            strBuilderRecord.Append("\r\n- Phone contains more than 35 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.IsValidPinPhone(strPHONE.Trim(), true))
                        {
                            strBuilderRecord.Append("\r\n- Phone No contains invalid characters.");
                            IsValidRec = false;
                        }
                    }
                    if (strFAXRES.Trim() != "")
                    {
                        if (strFAXRES.Trim().Length > 35)
                        {
                            strBuilderRecord.Append("\r\n- Fax Res contains more than 35 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.IsValidPinPhone(strFAXRES.Trim(), true))
                        {
                            strBuilderRecord.Append("\r\n- Fax No(Res) contains invalid characters.");
                            IsValidRec = false;
                        }
                    }

                    if (strFAXOFFICE.Trim() != "")
                    {
                        if (strFAXOFFICE.Trim().Length > 35)
                        {
                            strBuilderRecord.Append("\r\n- Fax Office contains more than 35 characters.");
                            IsValidRec = false;
                        }
                        if (!MFValidation.IsValidPinPhone(strFAXOFFICE.Trim(), true))
                        {
                            strBuilderRecord.Append("\r\n- Fax No(Office) contains invalid characters.");
                            IsValidRec = false;
                        }
                    }

                    // Email allows at most 50 characters and must also pass IsValidEmail.
                    if (strEMAIL.Trim() != "")
                    {
                        if (strEMAIL.Trim().Length > 50)
                        {
                            strBuilderRecord.Append("\r\n- Email contains more than 50 characters.");
                            IsValidRec = false;
                        }

                        if (!MFValidation.IsValidEmail(strEMAIL.Trim()))
                        {
                            strBuilderRecord.Append("\r\n- Please enter a valid Email Id (for example: abc@xyz.com).");
                            IsValidRec = false;
                        }


                    }
                    // A failed row writes its accumulated block, counts once in FailedRecords, and
                    // never reaches the database.
                    if (!IsValidRec)
                    {
                        LogWriter.WriteLogEndUser(TimeStamp, strBuilderRecord.ToString());
                        FailedRecords += 1; 
                        continue;
                    }
                    // Added only now, so valid rows are the only ones whose Hashtable has STATUS,
                    // as InsertUpdateRTA requires.
                    htFileData.Add("STATUS", strSTATUS);

                    //Checks For Validation On Database (Duplicate Records).                    
                    if (MFCommonFunctions.FindRTACode(strRTACODE))
                    {
                        //Update Records
                        InsertUpdateRTA(htFileData, "E", strBuilderRecord);
                    }
                    else
                    {
                        //Add Records
                        InsertUpdateRTA(htFileData, "A", strBuilderRecord);
                    }
                }
                // Reached only when every line has been read without an exception.
                oReader.Close();
            }
            catch (Exception exp)
            {
                // Any exception, such as a missing format key, a short line or a file that cannot
                // be opened, stops processing of the remaining lines and is written only to the
                // technical log.
                LogWriter.WriteLog("FileParserRTA.cs", "ParseData", exp.Message, "MF");

            }
        }

        /// <summary>
        /// Calls stp_InsertUpdateRTA for one validated row and classifies the outcome. A non-zero
        /// sqlRecAffected counts as a database error. Otherwise the scalar result is compared with
        /// codes that depend on strMode, and the row is counted as failed or successful. If the
        /// call throws instead, neither counter changes and only the technical log records it.
        /// </summary>
        public void InsertUpdateRTA(Hashtable htFileData, string strMode, StringBuilder sb)
        {
            try
            {
                //Decides weather the records are to be inserted or updated.
                int dataMode = 0;
                // "E" maps to 0 and "A" to 1; any other mode keeps the initial 0, the same value
                // as edit.
                if (strMode == "E") { dataMode = 0; }
                else if (strMode == "A") { dataMode = 1; }

                //Variables for Executing SQL Query
                string strSql = "";
                // Filled by ExecuteScalar with the error text, which is logged when sqlRecAffected
                // comes back non-zero.
                string strException = "";
                int sqlRecAffected = 0;

                //SQl Queries For Insert/Update Database.
                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
                // Parameters are positional: code, name, status, three address lines, city, state,
                // PIN, phone, two faxes, email, website, then the mode flag.
                strSql = "exec stp_InsertUpdateRTA ";
                strSql = strSql + " '" + SqlText(htFileData["RTACODE"]) + "',";
                strSql = strSql + " '" + htFileData["RTANAME"].ToString() + "',";
                // Status is the only unquoted argument apart from the mode, so it becomes a
                // numeric literal such as 1.
                strSql = strSql + "  " + htFileData["STATUS"].ToString() + ",";
                strSql = strSql + " '" + htFileData["ADDRESS1"].ToString() + "',";
                strSql = strSql + " '" + htFileData["ADDRESS2"].ToString() + "',";
                strSql = strSql + " '" + htFileData["ADDRESS3"].ToString() + "',";
                strSql = strSql + " '" + SqlText(htFileData["CITY"]) + "',";
                strSql = strSql + " '" + SqlText(htFileData["STATE"]) + "',";
                strSql = strSql + " '" + SqlText(htFileData["PIN"]) + "',";
                strSql = strSql + " '" + SqlText(htFileData["PHONE"]) + "',";
                strSql = strSql + " '" + SqlText(htFileData["FAXRES"]) + "',";
                strSql = strSql + " '" + SqlText(htFileData["FAXOFFICE"]) + "',";
                strSql = strSql + " '" + SqlText(htFileData["EMAIL"]) + "',";
                strSql = strSql + " '" + SqlText(htFileData["WEBSITE"]) + "',";
                // dataMode is the last, unquoted argument, e.g. " 1" for add mode.
                strSql = strSql + "" + dataMode + "";
                int nLeastCode;
                try
                {
                    // The scalar result carries the procedure's outcome code; it is only read when
                    // sqlRecAffected is zero.
                    nLeastCode = System.Convert.ToInt32(ObjGeneric.ExecuteScalar(strSql, ref sqlRecAffected, ref strException));
                }
                finally
                {
                    // Runs whether ExecuteScalar returns or throws, so the connection opened for
                    // this row is closed before the next row is processed.
                    if (ObjGeneric != null && ObjGeneric.IsConnected)
                        ObjGeneric.CloseConnection();
                }

                // A non-zero sqlRecAffected is treated as failure: the exception text goes to the
                // technical log and a generic message is appended to the row's block.
                if (sqlRecAffected != 0)
                {
                    FailedRecords += 1;
                    LogWriter.WriteLog("FileParserRTA.cs", "InsertUpdateRTA", strException, "MF");
                    sb.Append("\r\n- An Error occurred while processing Import.");
                    LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                }
                else
                {
                    if (strMode == "A")
                    {
                        // In add mode -1 means the code already exists and -2 means the name
                        // already exists; any other value counts as a success.
                        if (nLeastCode == -1)
                        {
                            FailedRecords += 1;
                            sb.Append("\r\n- Record for this RTA code already exists.");
                            LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        }
                        else if (nLeastCode == -2)
                        {
                            FailedRecords += 1;
                            sb.Append("\r\n- Record for this RTA Name already exists.");
                            LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        }
                        else
                        {
                            SucessRecords += 1;
                        }
                    }
                    else if (strMode == "E")
                    {
                        // In edit mode only -3 (name already used) is a failure; any other value
                        // counts as a success.
                        if (nLeastCode == -3)
                        {
                            FailedRecords += 1;
                            sb.Append("\r\n- Record for this RTA Name already exists.");
                            LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        }
                        else
                        {
                            SucessRecords += 1;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("FileParserRTA.cs", "InsertUpdateRTA", exp.Message, "MF");
            }
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside its quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns 0 without opening or reading the file.
        /// </summary>
        public int IsValidFileFormat()
        {
            return 0;
        }

    }//--------Class End.
}
