/*
 * Imports option master records from a delimited text file into the database through stored
 * procedures, one row per line. ParseData loads column positions via LoadFormatData, splits each
 * line and skips a header row. It then validates code, name and status, collecting every problem
 * for the row before deciding. For valid rows, FindOptionCode's yes/no answer picks edit or add
 * mode for InsertUpdateOption. The three methods share the TotalRecords, FailedRecords and
 * SucessRecords counters and the end-user log keyed by TimeStamp, so a counted data row normally
 * ends as one failure or one success.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using GenericDBManipulation;

namespace MFComp
{
	public class FileParserOption : ParserCSV
	{
		/// <summary>
		/// Maps OPTIONCODE, OPTIONNAME and STATUS to 1-based column positions; its Count is also
		/// passed to Utils.SplitCsv as the expected field count.
		/// </summary>
		private Hashtable htFileFormatData = null;
		/// <summary>
		/// Rebuilt for every line with that row's cleaned values; ParseData hands it to
		/// InsertUpdateOption as an argument.
		/// </summary>
		private Hashtable htFileData	= null;
		/// <summary>
		/// Reassigned to a fresh DataFetcher on each FindOptionCode and InsertUpdateOption call,
		/// and closed in their finally blocks.
		/// </summary>
		private DataFetcher  ObjGeneric=null ;

        /// <summary>
        /// Reads the file named by strFileName line by line until ReadLine returns null. Any
        /// exception, from opening the file onward, is logged once and ends the run; rows already
        /// handled keep their database changes and counts.
        /// </summary>
        public void ParseData()
        {
            try
            {
                this.htFileFormatData = this.LoadFormatData();
                System.IO.FileStream objStreamReader = new System.IO.FileStream(this.strFileName, System.IO.FileMode.Open);
                System.IO.StreamReader objReader = new System.IO.StreamReader(objStreamReader);

                string strInputStream;
                string[] strValues = null;
                string strOptioncode = string.Empty;
                string strOptionname = string.Empty;
                string strStatus = string.Empty;
                bool boolImport = true;

                int intArrPosition = 0;

                StringBuilder sw;
                StringBuilder sbCommon = new StringBuilder();

                // Header line, stamped with the current time as HH:mm:ss, is written once per run
                // before any row block.
                sbCommon.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                sbCommon.Append("IMPORT FAILED FOR - IMPORT OPTION");
                Component.LogWriter.WriteLogEndUser(TimeStamp, sbCommon.ToString());

                while ((strInputStream = objReader.ReadLine()) != null)
                {

                    boolImport = true;
                    sw = new StringBuilder();
                    // The row label is computed before the increment: if TotalRecords is 0 at the
                    // first line, that line is labelled row 2.
                    sw.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");

                    TotalRecords++;

                    // A blank line is flagged, then split into empty fields and checked below, so the
                    // per-field "not Provided" messages are added after this one.
                    if (strInputStream == "")
                    {
                        sw.Append("\r\n- All fields are blank in record.");
                        boolImport = false;
                    }

                    strValues = Utils.SplitCsv(strInputStream, htFileFormatData.Count);

                    htFileData = new Hashtable();

                    // Positions in the format data are 1-based, so a value of 1 maps to
                    // strValues[0]; a row with fewer fields than the highest position reads the
                    // missing ones as empty.
                    intArrPosition = int.Parse(htFileFormatData["OPTIONCODE"].ToString());
                    strOptioncode = strValues[intArrPosition - 1].Trim();
                    // The code is stored upper-cased, but the checks below use the trimmed
                    // original text.
                    htFileData.Add("OPTIONCODE", strOptioncode.ToUpper());

                    intArrPosition = int.Parse(htFileFormatData["OPTIONNAME"].ToString());
                    strOptionname = strValues[intArrPosition - 1].Trim();
                    // ReplaceApostrophe runs before the header comparison and the length check, so
                    // the 50-character limit applies to the replaced text.
                    strOptionname = Utils.ReplaceApostrophe(strOptionname);
                    htFileData.Add("OPTIONNAME", strOptionname.ToUpper());

                    intArrPosition = int.Parse(htFileFormatData["STATUS"].ToString());
                    strStatus = strValues[intArrPosition - 1].Trim();
                    // Status is stored as given; it later goes into the query unquoted, and only
                    // "0" or "1" gets past the checks below.
                    htFileData.Add("STATUS", strStatus);

                    // A header line is recognised only when all three fields match these captions
                    // exactly, case included. Its increment is undone, so the next line is
                    // labelled row 2 again and the header counts as neither success nor failure.
                    if (strOptioncode.Equals("Option Code") && strOptionname.Equals("Option Name") && strStatus.Equals("Status"))
                    {
                        TotalRecords -= 1;
                    }
                    else
                    {

                        if (string.IsNullOrEmpty(strOptioncode.Trim()))
                        {
                            sw.Append("\r\n- Option Code is not Provided.");
                            boolImport = false;
                        }
                        else
                        {
                            // Checks are not exclusive: a code with bad characters and over 30
                            // characters gets both messages, so the user sees every problem in one
                            // pass.
                            if (MFValidation.ContainSpecialCharacters(strOptioncode.Trim(), "Y") == false)
                            {
                                sw.Append("\r\n- Option Code contains invalid characters.");
                                boolImport = false;
                            }

                            if (strOptioncode.Trim().Length > 30)
                            {
                                sw.Append("\r\n- Option Code contains more than 30 characters.");
                                boolImport = false;
                            }
                        }

                        if (string.IsNullOrEmpty(strOptionname.Trim()))
                        {
                            sw.Append("\r\n- Option Name is not Provided.");
                            boolImport = false;
                        }
                        else
                        {
                            if (MFValidation.IsAlpha(strOptionname.Trim(), true) == false)
                            {
                                sw.Append("\r\n- Option Name contains invalid characters.");
                                boolImport = false;
                            }

                            if (strOptionname.Trim().Length > 50)
                            {
                                sw.Append("\r\n- Option Name contains more than 50 characters.");
                                boolImport = false;
                            }
                        }

                        if (string.IsNullOrEmpty(strStatus.Trim()))
                        {
                            sw.Append("\r\n- Status is not Provided.");
                            boolImport = false;
                        }
                        else
                        {
                            if ((strStatus.Trim() != "0") && (strStatus.Trim() != "1"))
                            {
                                sw.Append("\r\n- Invalid Status.");
                                boolImport = false;
                            }
                        }


                        // A failed row's block goes to the end-user log here; rows that pass
                        // validation can still fail in InsertUpdateOption, which writes the block
                        // itself.
                        if (boolImport == false)
                        {
                            Component.LogWriter.WriteLogEndUser(TimeStamp, sw.ToString());

                            FailedRecords++;
                        }
                        else if (FindOptionCode(strOptioncode))
                        {
                            InsertUpdateOption(htFileData, "E", sw);
                        }
                        else
                        {
                            InsertUpdateOption(htFileData, "A", sw);
                        }

                    }
                }

                objReader.Close();
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("FileParserOption.cs", "ParseData", ex.Message, "MF");
            }
        }

		/// <summary>
		/// Runs stp_GetOptionCount for the code and converts the scalar to an int. Returns true
		/// only for a count of exactly 1. A count of 0, a count of 2 or more, an error reported
		/// through iError, or any exception returns false; the last two are logged first.
		/// </summary>
		public bool FindOptionCode(string strOptionCode)
		{
		
			Object obj;
			int intCount = 0;
			string ErrMsg ="";
			string strQuery ="";
			int iError=0;

			try
			{
				ObjGeneric = new GenericDBManipulation.DataFetcher( MFCommonFunctions.MFConnString());

				// Single quotes are doubled so the code stays inside its quoted literal; for
				// example O'NE becomes O''NE.
				strQuery = "exec stp_GetOptionCount '" + (strOptionCode ?? "").Replace("'", "''") + "'";
				try
				{
					obj=ObjGeneric.ExecuteScalar(strQuery,ref iError,ref ErrMsg);
				}
				finally
				{
					// The connection is closed before the result is read, so it is released even
					// when ExecuteScalar throws.
					if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
				}
                
				if (iError == 0)
				{
					intCount=Convert.ToInt32(obj.ToString());
					if (intCount == 1)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					Component.LogWriter.WriteLog("FileParserOption.cs","FindOptionCode",ErrMsg,"MF");
					return false;
				}
			}
			catch (Exception exp)
			{
				Component.LogWriter.WriteLog("FileParserOption.cs","FindOptionCode",exp.Message,"MF");
				return false;
			}		
		
		}

       
		/// <summary>
		/// Builds one stp_InsertUpdateOption call from htFileData and strMode, then updates the
		/// counters and the row's log block from the returned scalar.
		/// </summary>
		public void InsertUpdateOption(Hashtable htFileData, string strMode, StringBuilder sb)
		{
			try
			{
				int iMode=0;

				// "E" sends 0 and "A" sends 1. Any other mode leaves 0, but then neither result
				// branch below runs, so no counter moves.
				if (strMode == "E")
				{
					iMode=0;
				}
				else if (strMode == "A")
				{
					iMode=1;
				}

				string strQuery = "";
				string ErrMsg ="";
				int iError=0;

				ObjGeneric = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());

				strQuery ="exec stp_InsertUpdateOption ";
				strQuery =strQuery + " '" + htFileData["OPTIONCODE"].ToString().Replace("'", "''") + "',";
				// The name is sent as ParseData stored it, after Utils.ReplaceApostrophe; status
				// follows unquoted, then the numeric mode.
				strQuery =strQuery + " '" + htFileData["OPTIONNAME"].ToString() + "',";
				strQuery =strQuery + "  " + htFileData["STATUS"].ToString() + ",";
				strQuery =strQuery + ""+ iMode;

				int Result;
				try
				{
					Result = Convert.ToInt32(ObjGeneric.ExecuteScalar(strQuery,ref iError,ref ErrMsg));
				}
				finally
				{
					if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
				}

				// A database error counts the row as failed, writes the technical message to the
				// error log and a generic line to the end-user log.
				if (iError != 0)
				{
					FailedRecords++;
					Component.LogWriter.WriteLog("FileParserOption.cs","InsertUpdateOption",ErrMsg,"MF");
					sb.Append("\r\n- An Error occurred while processing Import.");
					Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                    
				}
				else
				{
                    
					if (strMode == "A")
					{

						// Add-mode results: -1 means the code exists and -2 the name exists; any
						// other value counts as success.
						if (Result == -1)
						{
							FailedRecords++;
							sb.Append("\r\n- Record for this Option code already exists.");
							Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
						}
						else if (Result == -2)
						{
							FailedRecords++;
							sb.Append("\r\n- Record for this Option Name already exists.");
							Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
						}
						else
						{
							SucessRecords++;
						}
					}
					else if (strMode == "E")
					{
						// In edit mode only -3 signals a name clash; every other value counts as
						// success.
						if (Result == -3)
						{
							FailedRecords++;
							sb.Append("\r\n- Record for this Option Name already exists.");
							Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
						}
						else
						{
							SucessRecords++;
						}
					}

				}

			}

			catch(Exception e)
			{
				// An exception here, including a non-numeric scalar, is logged but counts the row
				// neither as failed nor as succeeded.
				Component.LogWriter.WriteLog("FileParserOption.cs","InsertUpdateOption",e.Message,"MF");
			}
			
		}



		/// <summary>
		/// Returns 0 for any file without inspecting it.
		/// </summary>
		public int  IsValidFileFormat()
		{
			return 0;
		}
    }

}
