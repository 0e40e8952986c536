/*
 * Imports plan records from a comma-separated file. Each line is split, and its plan code, name
 * and status are picked out by column positions from the loaded format. The values are checked,
 * and the row is either logged as a failure or sent to a stored procedure that adds or edits the
 * plan. ParseData drives the run and calls FindPlanCode to choose the mode before InsertUpdatePlan
 * writes the row, updating the inherited TotalRecords, FailedRecords and SucessRecords counters
 * along the way. Per-row messages are built in a StringBuilder that reaches the end-user log only
 * when the row fails.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace MFComp
{
	/// <summary>
	/// This class is mainly used to parse incoming Plan file. And insert the parsed data in the database
	/// </summary>
	/// <remarks>
	/// The class makes sense to use if 
	/// the input file is comma separated file.
	/// it inserts the data in database on basis of the command 
	/// either insert or update.
	/// </remarks>
    public class FileParserPlan : ParserCSV
	{
		/// <summary>
		/// declare the variabled used for the purpose
		/// </summary>
		private Hashtable htFileFormatData = null;
		/// <summary>
		/// Rebuilt for every line; holds the upper-cased PLANCODE and PLANNAME and the raw STATUS
		/// that are passed to InsertUpdatePlan.
		/// </summary>
		private Hashtable htFileData = null;
        /// <summary>
        /// Shared by FindPlanCode and InsertUpdatePlan; each replaces it with a new fetcher and
        /// closes its connection in a finally block, so no connection stays open between calls.
        /// </summary>
        GenericDBManipulation.DataFetcher ObjGeneric;		        

        /// <summary>
		/// This function is called from out side to parse the data. 
		/// It first loads data format, parse the file and fill the database.
		/// </summary>
        public void ParseData()
		{
			try
			{	
				// Maps each field name (PLANCODE, PLANNAME, STATUS) to its 1-based column
				// position; its entry count also tells SplitCsv how many tokens to produce.
				htFileFormatData = LoadFormatData( );

				FileStream fsFileOpen = new FileStream( strFileName, FileMode.Open );				
				StreamReader objFileReader = new StreamReader( fsFileOpen );
				string strFileData;				
				string[] strTokens = null;
                string strPlanCode = "",strPlanName = "",strStatus="";
				bool isRecordValid = true;
				int intIndex	= 0;

				System.Text.StringBuilder strLog = new System.Text.StringBuilder();
				// Heading for the end-user log, stamped HH:mm:ss; it is written once before any
				// row is read, whether or not a row later fails.
				strLog.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
				strLog.Append("IMPORT FAILED FOR - IMPORT PLAN");
                MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, strLog.ToString());

				while(  (strFileData=objFileReader.ReadLine( ) )!= null )
				{
					isRecordValid = true;
					System.Text.StringBuilder sb = new System.Text.StringBuilder();

					// The row label is the count before this line plus 2. With a count starting at
					// zero, a header line is labelled 2 and the count is then taken back, so the
					// first data line is also labelled 2, matching a spreadsheet row under a
					// header.
					sb.Append("\r\n====== FOR ROW : " + (TotalRecords + 2 ) + " ========");
					TotalRecords += 1;
				
					// A blank line is only flagged; processing goes on, so the field checks below
					// add further messages for the same row.
					if( strFileData == "" )
					{
						
						sb.Append("\r\n- All fields are blank in record.");								
						isRecordValid = false;						
					}
				
				
					strTokens = Utils.SplitCsv ( strFileData, htFileFormatData.Count );
				
                    htFileData = new Hashtable();

					// Positions are 1-based, hence the minus one; a position of 3 reads
					// strTokens[2].
					intIndex = int.Parse( htFileFormatData["PLANCODE"].ToString() );
					strPlanCode = strTokens[(intIndex-1)].Trim();					
					htFileData.Add("PLANCODE", strPlanCode.ToUpper());

					intIndex = int.Parse(htFileFormatData["PLANNAME"].ToString());
					strPlanName = strTokens[(intIndex-1)].Trim();
					// The later character and length checks on the name run on the value after
					// ReplaceApostrophe, not on the raw text.
					strPlanName = Utils.ReplaceApostrophe(strPlanName);   
					htFileData.Add("PLANNAME", strPlanName.ToUpper());

					intIndex = int.Parse(htFileFormatData["STATUS"].ToString());
                    strStatus = strTokens[(intIndex - 1)].Trim();
                    htFileData.Add("STATUS", strStatus);

                    // A line whose trimmed fields exactly match the header captions is skipped and
                    // not counted; the match is case-sensitive, so a header written as PLAN CODE
                    // would be validated as data.
                    if ((strPlanCode == "Plan Code") && (strPlanName == "Plan Name") && (strStatus == "Status"))
                    {
                        this.TotalRecords = this.TotalRecords - 1;
                        continue;
                    }
			
				   
					if( strPlanCode.Trim()=="" || strPlanCode.Trim()==null )
					{
						sb.Append("\r\n- Plan Code is not Provided.");						
						isRecordValid = false;						
					}
					else
					{	
					 	
						// ContainSpecialCharacters returns false when the code is not acceptable,
						// which is why its result is negated.
						if( !(MFValidation.ContainSpecialCharacters( strPlanCode.Trim(),"N" ))) 
						{
							sb.Append("\r\n- Plan Code contains invalid characters.");							
							isRecordValid = false;
							
						}
						
                        if (strPlanCode.Trim().Length > 15)
						{
							sb.Append("\r\n- Plan Code contains more than 15 characters.");
							isRecordValid= false;							
						}
					}

					if( strPlanName.Trim()=="" || strPlanName.Trim()==null )
					{
						sb.Append("\r\n- Plan Name is not Provided.");							
						isRecordValid = false;							
					}
					else
					{
						if(!(MFValidation.IsAlpha(strPlanName.Trim(),true)))
						{
							sb.Append("\r\n- Plan Name contains invalid characters.");							
							isRecordValid = false;
						}

						if(strPlanName.Trim().Length > 50 )
						{
							sb.Append("\r\n- Plan Name contains more than 50 characters.");							
							isRecordValid = false;
						}  					 			
					}			
				
					if(strStatus.Trim()=="" || strStatus.Trim()==null)
					{
						sb.Append("\r\n- Status is not Provided.");							
						isRecordValid = false;						
					}
					else
					{
						// Only the exact strings 0 and 1 pass, which also keeps the unquoted
						// status in the InsertUpdatePlan query a plain number.
						if(strStatus.Trim()!="0" && strStatus.Trim()!="1")					
						{
							sb.Append("\r\n- Invalid Status.");											
							isRecordValid = false;
						}
					}				
								
					// All failed checks for the row are reported together, and nothing is written
					// to the database.
					if( !isRecordValid )
					{
					MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
                        FailedRecords += 1;
					}				
					else
					{
						//check whether Plan Code already exists
						if(FindPlanCode(strPlanCode))
						{							
                            // FindPlanCode is given the trimmed code as read, while the query uses
                            // the upper-cased copy held in htFileData.
                            InsertUpdatePlan(htFileData, "E", sb);
						}					
						else
						{
                            InsertUpdatePlan(htFileData, "A", sb);
						}

					}

				}
				objFileReader.Close();
			}
			catch(Exception ex)
			{
                // Any exception, such as a missing file or a format entry that is absent or not a
                // number, ends the whole import; lines after the failing one are not read and only
                // the message is logged.
                MFComp.Component.LogWriter.WriteLog("FileParserPlan.cs", "ParseData", ex.Message, "MF");
			}
            
		}

        /// <summary>
        /// To check whether Plan Code already exists
        /// </summary>
        /// <param name="strPlanCode"></param>
        /// <returns></returns> return True if it exists else False
        public bool FindPlanCode(string strPlanCode)
		{
			try
			{
				object objResult;
				int intResult = 0;
				string strQuery = "";
				string strErrMsg = "";
				int intRetVal = 0;
                ObjGeneric = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
				
				// EscapeSql doubles single quotes so the code stays inside the quoted literal.
				strQuery="exec stp_GetPlanCount '" + EscapeSql(strPlanCode) + "'";
				try
				{
					objResult = ObjGeneric.ExecuteScalar(strQuery,ref intRetVal,ref strErrMsg);
				}
				finally
				{
					if(ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
				}		
				if(intRetVal==0)
				{
					intResult=System.Convert.ToInt32(objResult.ToString());

					// Only a count of exactly 1 means the plan exists; 0 or any other count leads
					// to add mode.
					if(intResult==1)
					{								
						return true;
					}
					
				}
				else
				{
					MFComp.Component.LogWriter.WriteLog("FileParserPlan.cs", "FindPlanCode", strErrMsg, "MF");
					
				}				
				// A database error or an exception also ends in false, so the caller falls back to
				// add mode and the procedure's own duplicate checks decide.
				return false;

			}
			catch(Exception ex)
			{
                MFComp.Component.LogWriter.WriteLog("FileParserPlan.cs", "FindPlanCode", ex.Message, "MF");
			}
            return false;
		}

        /// <summary>
        /// To Insert and update Plan
        /// </summary>
        /// <param name="htFileData"></param>
        /// <param name="strMode"></param>
        /// <param name="sb"></param>
        public void InsertUpdatePlan(Hashtable htFileData, string strMode, System.Text.StringBuilder sb)
		{
			try
			{				
			    int intMode=0;					
				// E maps to 0 and A to 1; any other string leaves 0.
				if(strMode=="E")
				{
					intMode=0;
				}
				else if(strMode=="A")
				{
					intMode =1;
				}
			
				string strQuery="",strErrMsg="";                
				int intRetVal=0; 			
				ObjGeneric = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
				
				// For a new plan this builds, for example, exec stp_InsertUpdatePlan  'P01',
				// 'GROWTH',  1,1 with code, name, status and mode in that order.
				strQuery="exec stp_InsertUpdatePlan ";						
				strQuery = strQuery + " '" + EscapeSql(htFileData["PLANCODE"].ToString()) + "',";
                strQuery = strQuery + " '" + htFileData["PLANNAME"].ToString() + "',";
				strQuery = strQuery + "  " + htFileData["STATUS"].ToString() + ",";
				strQuery=strQuery + intMode;
						
				int Result;

				object objResult;				
                try
                {
                    objResult = ObjGeneric.ExecuteScalar(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
                }
                // Convert.ToInt32 turns a null scalar into 0, which the checks below treat as
                // success.
                Result = Convert.ToInt32(objResult);
				
				// A nonzero return code counts as a failure in either mode, before the result
				// value is looked at.
				if(intRetVal !=0)
				{
					FailedRecords += 1;	
					MFComp.Component.LogWriter.WriteLog("FileParserPlan.cs", "InsertUpdatePlan", strErrMsg , "MF");	
					sb.Append("\r\n- An Error occurred while processing Import.");
					MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());						
				}
				else
				{
					if(strMode=="A")
					{
						// In add mode the procedure reports -1 for a duplicate plan code and -2
						// for a duplicate plan name; any other value counts as success.
						if(Result==-1)
						{
							FailedRecords += 1;	
							sb.Append("\r\n- Record for this Plan code already exists.");	
							MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
							
						}

						else if(Result==-2)
						{
							FailedRecords += 1;
							sb.Append("\r\n- Record for this Plan Name already exists.");	
							MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());
						}
						else
						{
							SucessRecords += 1;
						}
					}
					else if(strMode=="E")
					{
						// In edit mode only -3, a plan name already held by another record, is a
						// failure.
						if(Result==-3)
						{
							FailedRecords += 1;
							sb.Append("\r\n- Record for this Plan Name already exists.");	
							MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sb.ToString());

						}
						else
						{
							SucessRecords += 1;									
						}
					}					
				}

			}
			catch(Exception ex)
			{
                // An exception here is logged, but the row is then counted neither as failed nor
                // as successful.
                MFComp.Component.LogWriter.WriteLog("FileParserPlan.cs", "InsertUpdatePlan", ex.Message, "MF");
			}
		}
			
        /// <summary>
        /// Checking File Format 
        /// </summary>
        /// <returns></returns>
        public int IsValidFileFormat()
        {
            // Always reports 0; no check of the file is made.
            int iCount = 0;
            return iCount;
        }

        private static string EscapeSql(string strValue)
        {
            // Doubles each single quote for use inside a T-SQL string literal; null is returned
            // unchanged.
            return strValue == null ? null : strValue.Replace("'", "''");
        }
		
	}
}
