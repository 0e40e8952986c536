/*
 * Imports error-code records from a delimited file. ParseData reads each line and maps the code,
 * description and status columns into a Hashtable, using the column numbers from LoadFormatData.
 * It validates them and sends each valid row to InsertUpdateErrorCode, in edit or add mode
 * depending on FindErrorCodeCode. The checks form one else-if chain, so each rejected row logs
 * only its first problem. TotalRecords, FailedRecords and SucessRecords are shared by ParseData
 * and InsertUpdateErrorCode. Each database call puts a fresh DataFetcher in ObjGeneric and closes
 * it before examining the result.
 */
using System;
using System.Collections;
using GenericDBManipulation;
//Import of User Defined Classes
using MFComp.Component;
using System.IO;

namespace MFComp
{
    /// <summary>
    /// Parses the Error Code import file and saves each valid row.
    /// </summary>
    public class FileParserErrorCode : ParserCSV
    {
        /// <summary>
        /// Replaced by FindErrorCodeCode and by InsertUpdateErrorCode on every call, so it only
        /// ever holds the connection of the call in progress.
        /// </summary>
        private DataFetcher ObjGeneric;
		/// <summary>
		/// Maps each field name to its 1-based column number; its entry count is also passed to
		/// SplitCsv for every row.
		/// </summary>
		private Hashtable htFileFormatData = null;
        /// <summary>
        /// Rebuilt for each row. STATUS is added only after all checks pass, so
        /// InsertUpdateErrorCode always finds that key.
        /// </summary>
        private Hashtable htFileData = null;        

        public FileParserErrorCode()
        {
        }
        /// <summary>
        /// Purpose		:   To Parse the File and insert into the Database.
        /// </summary>
        public void ParseData()
        {
			
			// An exception, such as a column number beyond the split row, stops the loop. The
			// catch only logs the message, so the remaining lines are not processed.
			try
			{
				htFileFormatData = LoadFormatData();
          
				FileStream fs = new FileStream(strFileName,FileMode.Open);
				StreamReader sr = new StreamReader(fs);
				string strRecord;

				string[] arrCSVData = null;
                string strErrorCodeCode = "";
                string strErrorCodeName = "";
                string strStatus = "";
                int iIndex = 0;
				while ((strRecord=sr.ReadLine())!=null)
				{		
					TotalRecords++;
					// An empty line is counted and failed without being split, so no format
					// lookups run for it.
					if(strRecord=="")
					{
						FailedRecords++;
                        LogWriter.WriteLogEndUser(TimeStamp,"Import Error Code","All fields are blank in record. Import Failed");
					}
					else
					{
						arrCSVData = Utils.SplitCsv(strRecord, htFileFormatData.Count);  
						htFileData = new Hashtable();
                        
						iIndex = int.Parse(htFileFormatData["ERRORCODECODE"].ToString());
						// The code and description are upper-cased before trimming, so the header
						// test and the checks below see them without surrounding spaces.
						strErrorCodeCode = arrCSVData[iIndex-1].ToUpper().Trim();
						htFileData.Add("ERRORCODECODE",strErrorCodeCode);

						iIndex = int.Parse(htFileFormatData["ERRORCODENAME"].ToString());
						strErrorCodeName = arrCSVData[iIndex-1].ToUpper().Trim();
						strErrorCodeName = Utils.ReplaceApostrophe(strErrorCodeName);
						htFileData.Add("ERRORCODENAME",strErrorCodeName);
						
                        iIndex = int.Parse(htFileFormatData["STATUS"].ToString());
						// Status is kept untrimmed and in its original case, so the header test
						// needs exactly "Status". The checks below trim it, so " 1" passes and is
						// stored with its space.
						strStatus = arrCSVData[iIndex-1];

                        // this is added to prevent saving the header row of the file
                        // ("ERROR CODE", "ERROR DESCRIPTION", "Status"),
                        // when the file is exported from database
                        if (strErrorCodeCode == "ERROR CODE" && strErrorCodeName == "ERROR DESCRIPTION" && strStatus == "Status")
                        {
                            // The header row is removed from the total and is neither failed nor
                            // saved.
                            TotalRecords--;
                        }
                        // Required
                        else if (strErrorCodeCode.Trim() == "")
                        {
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp,"Import Error Code","Error Code is not Provided.Import Failed");
                        }
                            // Invalid Characters.
                        else if (!MFValidation.ContainSpecialCharacters(strErrorCodeCode.Trim(), "N"))
                        {
                            // The character test comes before the 15-character limit, so a code
                            // with both problems is reported only for its characters.
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp, "Import Error Code", "For ERROR Code " + strErrorCodeCode + ": Error Code contains invalid characters.Import Failed");
                        }
                            // Max - Length.
                        else if (strErrorCodeCode.Trim().Length > 15)
                        {
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp,"Import Error Code","For ERROR Code "+ strErrorCodeCode +": Error Code contains more than 15 characters.Import Failed");
                        }
                        else if (strErrorCodeName.Trim() == "")
                        {
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp,"Import Error Code","For ERROR Code "+ strErrorCodeCode +": Error Description is not Provided.Import Failed");
                        }
                            // Invalid Characters.
                        else if (!MFValidation.IsAlpha(strErrorCodeName.Trim(),false))
                        {
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp, "Import Error Code", "For ERROR Code " + strErrorCodeCode + ": Error Description contains invalid characters.Import Failed");
                        }
                            // Max - Length.
                        else if (strErrorCodeName.Trim().Length > 50)
                        {
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp, "Import Error Code", "For ERROR Code " + strErrorCodeCode + ": Error Description contains more than 50 characters.Import Failed");
                        }
                        else if (strStatus.Trim() == "")
                        {
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp, "Import Error Code", "For ERROR Code " + strErrorCodeCode + ": Status is not Provided.Import Failed");
                        }
                        else if (strStatus.Trim() != "0" && strStatus.Trim() != "1")
                        {
                            // Anything other than "0" or "1" after trimming, such as "2", is
                            // rejected here.
                            FailedRecords++;
                            LogWriter.WriteLogEndUser(TimeStamp, "Import Error Code", "For ERROR Code " + strErrorCodeCode + ": Invalid Status.Import Failed");
                        }
                        else
                        {
                            // Added only on this valid path, where the int.Parse in
                            // InsertUpdateErrorCode is sure to succeed.
                            htFileData.Add("STATUS", strStatus);
                            // update the Error Code when its code already exists, else insert it
                            if (FindErrorCodeCode(strErrorCodeCode) == true)
                            {
                                // update Error Code
                                InsertUpdateErrorCode(htFileData,"E");
                            }
                            else
                            {
                                // else insert Error Code
                                InsertUpdateErrorCode(htFileData,"A");
                            }
                        }

					}
				}
                // Closing the StreamReader also closes the FileStream it wraps.
                sr.Close();
			}
			catch (Exception objException)
			{
                LogWriter.WriteLog("FileParserErrorCode.cs","ParseData",objException.Message,"MF");
			}
        }
        // function added to check duplicate ERROR code within system , for new entries
        public bool FindErrorCodeCode(string strErrorCode)
        {
            // Returns true only when stp_GetErrorCodeCount yields exactly 1. A count of 0, a count
            // of 2 or more, a reported database error or any exception gives false, which sends
            // the row down the add path.
            try
            {
                object objExistanceGroupCode;
                int iExistanceGroupCode = 0;
                string strSqlQuery = "";
                string strErrMsg = "";
                int iErrNum = 0;
                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
                strSqlQuery = "exec stp_GetErrorCodeCount '" + Utils.ReplaceApostrophe(strErrorCode) + "'";
                try
                {
                    objExistanceGroupCode = ObjGeneric.ExecuteScalar(strSqlQuery, ref iErrNum, ref strErrMsg);
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected)
                        ObjGeneric.CloseConnection();
                }
                if (iErrNum == 0)
                {
                    // If the scalar is null, ToString throws, and the outer catch turns that into
                    // false.
                    iExistanceGroupCode = Convert.ToInt32(objExistanceGroupCode.ToString());
                    if (iExistanceGroupCode == 1)
                        return true;
                    else
                        return false;
                }
                else
                {
                    LogWriter.WriteLog("FileParserErrorCode.cs", "FindErrorCodeCode", strErrMsg,"MF");
                    return false;
                }
            }
            catch (Exception objException)
            {
                LogWriter.WriteLog("FileParserErrorCode.cs","FindErrorCodeCode",objException.Message,"MF");
                return false;
            }

        }
         
        
        /// <summary>
        /// Runs stp_InsertUpdateErrorCode with the code, the description, the integer status and an
        /// add/edit flag. It then counts the row as a success or failure from the returned value.
        /// Mode "E" sends 0, "A" sends 1, and any other mode also sends 0.
        /// </summary>
        public void InsertUpdateErrorCode(Hashtable htFileData, string strMode)
        {
            try
            {
                int iAddEdit = 0 ;
                if (strMode == "E")
                {
                    iAddEdit = 0;
                }
                else if (strMode == "A")
                {
                    iAddEdit = 1;
                }
                int iRecordAffected;
                string strSQLQuery = "";
                string strErrMsg = "";
                int iErr = 0;
                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
                strSQLQuery = "exec stp_InsertUpdateErrorCode ";
                strSQLQuery = strSQLQuery + " '" + Utils.ReplaceApostrophe(htFileData["ERRORCODECODE"].ToString()) + "',";
                // The description already went through ReplaceApostrophe in ParseData, so it is
                // quoted here unchanged; the code gets its replacement on the line above instead.
                strSQLQuery = strSQLQuery + " '" + htFileData["ERRORCODENAME"].ToString() + "',";
                // Trimmed here because ParseData stores the status untrimmed, so " 1" becomes 1.
                strSQLQuery = strSQLQuery + int.Parse(htFileData["STATUS"].ToString().Trim())+",";
                strSQLQuery = strSQLQuery + iAddEdit;
                try
                {
                    iRecordAffected = Convert.ToInt32(ObjGeneric.ExecuteScalar(strSQLQuery, ref iErr, ref strErrMsg));
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected)
                        ObjGeneric.CloseConnection();
                }
                // A database error counts as a failure and goes to the technical log only; no
                // end-user entry is written for it.
                if (iErr != 0)
                {
                    // Record Failed scenario
                    FailedRecords++;
                    LogWriter.WriteLog("ErrorCodeMaster", "btnSave_Click", strErrMsg,"MF");
                }
                else
                {
                    // Records Affected Scenario

                    if (strMode == "A")
                    {
                        // In add mode, -1 is logged as a duplicate code and -2 as a duplicate
                        // description, in both the technical and end-user logs. Any other value
                        // counts as a success.
                        if (iRecordAffected == -1)
                        {
                            FailedRecords++;
                            LogWriter.WriteLog("ErrorCodeMaster.cs", "btnSave_Click()", "For ERROR Code " + htFileData["ERRORCODECODE"].ToString() + ": Record for this ERROR code already exists.","MF");
                            LogWriter.WriteLogEndUser(TimeStamp,"Import Error Code ","For ERROR Code "+ htFileData["ERRORCODECODE"].ToString() +": Record for this ERROR code already exists.Import Failed");
                        }
                        else if (iRecordAffected == -2)
                        {
                            FailedRecords++;
                            LogWriter.WriteLog("ErrorCodeMaster.cs", "btnSave_Click()", "For ERROR Code " + htFileData["ERRORCODECODE"].ToString() + " : Record for this ERROR Description already exists.", "MF");
                            LogWriter.WriteLogEndUser(TimeStamp,"Import Error Code ","For ERROR Code "+ htFileData["ERRORCODECODE"].ToString() +": Record for this ERROR Description already exists.Import Failed");
                        }
                        else
                        {
                            SucessRecords++;
                        }
                    }
                    else if (strMode == "E")
                    {
                        // Edit mode fails only on -3, logged as a duplicate description. Every
                        // other value, including -1 and -2, counts as a success.
                        if(iRecordAffected == -3)
                        {
                            FailedRecords++;
                            LogWriter.WriteLog("ErrorCodeMaster.cs", "btnSave_Click()", "For ERROR Code " + htFileData["ERRORCODECODE"].ToString() + ": Record for this ERROR Description already exists.","MF");
                            LogWriter.WriteLogEndUser(TimeStamp, "Import Error Code ", "For ERROR Code " + htFileData["ERRORCODECODE"].ToString() + ": Record for this ERROR Description already exists.Import Failed");
                        }
                        else
                        {
                            SucessRecords++;
                        }
                    }
                 
                }
            }
            catch (Exception objExp)
            {
                // An exception here changes no counter, so the row counts neither as a success nor
                // as a failure.
                LogWriter.WriteLog("FileParserErrorCode.cs", "InsertUpdateErrorCode", objExp.Message,"MF");
            }
        }

        /// <summary>
        /// Always returns 0 without reading the file.
        /// </summary>
        public int IsValidFileFormat()
        {
            return 0;
        }
  
    }
}
