/*
 * Imports sub options from a delimited file into the database, one row at a time. ParseData loads
 * the column layout, splits each line, and validates the code, name and status. It then calls
 * FindSubOptionCode to choose edit or add, and InsertUpdateSubOption to write the row. The
 * counters TotalRecords, FailedRecords and SucessRecords and the TimeStamp log are inherited, and
 * ParseData and InsertUpdateSubOption update them. Row errors are gathered per row in a
 * StringBuilder and written to the end-user log.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using GenericDBManipulation;
using MFComp.Component;
namespace MFComp
{
	public class FileParserSubOption:ParserCSV
	{
		/// <summary>
		/// Maps each field name to its 1-based column number, as returned by LoadFormatData; read
		/// on every row.
		/// </summary>
		private Hashtable htFileFormatData=null;
		/// <summary>
		/// Rebuilt for each row and handed to InsertUpdateSubOption; the code and name are stored
		/// upper-cased.
		/// </summary>
		private Hashtable htFileData=null;
		/// <summary>
		/// Replaced with a new connection on every call of FindSubOptionCode and
		/// InsertUpdateSubOption.
		/// </summary>
		private DataFetcher  ObjGeneric;

		public FileParserSubOption()
		{
		}
		public void ParseData()
		{
			try
			{
				htFileFormatData=LoadFormatData();
				FileStream objReadFile = new FileStream(strFileName,FileMode.Open);
				StreamReader sr= new StreamReader(objReadFile);

				string strInputLine="";
				string[] strIPdata=null;
				string strSubOptionCode="";
				string strSubOptionName="";
				string strStatus="";
				bool isRowOk=true;
				int i=0;

				StringBuilder sb=new StringBuilder();
				// This heading goes to the end-user log once per run, before any row; each failed
				// row's details follow it.
				sb.Append(System.DateTime.Now.Hour.ToString("00") +":"+System.DateTime.Now.Minute.ToString("00")+":"+System.DateTime.Now.Second.ToString("00")+" : ");
				sb.Append("IMPORT FAILED FOR - IMPORT SUB OPTION");
				LogWriter.WriteLogEndUser(TimeStamp , sb.ToString());
				while((strInputLine = sr.ReadLine()) !=null)
				{
					//Check For Ok RecordData 
					isRowOk=true;
					StringBuilder sberr=new StringBuilder();
					//Checking For Row Number in Stringbuilder
					sberr.Append("\r\n====== FOR ROW : "+(TotalRecords+2) + " ========");
					TotalRecords = TotalRecords+1;

					if(strInputLine == "")
					{
						sberr.Append("\r\n- All fields are blank in record.");
						isRowOk=false;
						
					}
					
					// The format entry count tells SplitCsv how many fields to expect.
					strIPdata=Utils.SplitCsv(strInputLine, htFileFormatData.Count);
					htFileData=new Hashtable();

					// Columns in the format data are 1-based. A value of "1" reads strIPdata[0].
					i=int.Parse(htFileFormatData["SUBOPTIONCODE"].ToString());
					strSubOptionCode=strIPdata[i-1].Trim();
					htFileData.Add("SUBOPTIONCODE",strSubOptionCode.ToUpper());
					
					i=int.Parse(htFileFormatData["SUBOPTIONNAME"].ToString());
					strSubOptionName=strIPdata[i-1].Trim();
					strSubOptionName=Utils.ReplaceApostrophe(strSubOptionName);
					htFileData.Add("SUBOPTIONNAME",strSubOptionName.ToUpper());

					i=int.Parse(htFileFormatData["STATUS"].ToString());
					strStatus=strIPdata[i-1].Trim();
					htFileData.Add("STATUS",strStatus);
					

					// The header is recognised only when all three trimmed fields match exactly,
					// case included. It is skipped without validation, and its count is undone.
					if( strSubOptionCode == "SubOption Code" && strSubOptionName== "SubOption Name" && strStatus=="Status")
					{
						// This Row is Header Row. Set Total Rec as -1 (as its Header)
						TotalRecords = TotalRecords - 1;
					}
					else
					{
						//Check for Null
						if (strSubOptionCode.Trim()=="" || strSubOptionCode.Trim()==null)
						{
							sberr.Append("\r\n- SubOption Code is not Provided.");
							isRowOk=false;
						}
						else
						{
							// Check for Valid String 
							if (MFValidation.ContainSpecialCharacters(strSubOptionCode.Trim(), "N")==false)
							{
								sberr.Append("\r\n- Sub Option Code contains invalid characters.");
								isRowOk=false;
							}
							//Check for Length
							if (strSubOptionCode.Trim().Length > 15)
							{
								sberr.Append("\r\n- Sub Option Code contains more than 15 characters.");
								isRowOk=false;
							}
						}		
						if (strSubOptionName.Trim()=="" || strSubOptionName.Trim()==null)
						{
							sberr.Append("\r\n- Sub Option Name is not Provided.");
							isRowOk=false;
						}
						else
						{
							// Check for Valid String 
							if (MFValidation.IsAlpha(strSubOptionName.Trim(),true)==false)
							{
								sberr.Append("\r\n- Sub Option Name contains invalid characters.");
								isRowOk=false;
							}
							//Check for Length
							if (strSubOptionName.Trim().Length > 50)
							{
								sberr.Append("\r\n- Sub Option Name contains more than 50 characters.");
								isRowOk=false;
							}
						}		
						if (strStatus.Trim()=="" || strStatus.Trim()==null)
						{
							sberr.Append("\r\n- Status is not Provided.");
							isRowOk=false;
						}
						else
						{
							if (strStatus.Trim()!="0" && strStatus.Trim()!="1")
							{
								sberr.Append("\r\n- Invalid Status.");
								isRowOk=false;
							}
						}

						// A row with any failed check is logged with all of its messages together
						// and never reaches the database.
						if(isRowOk==false)
						{
							LogWriter.WriteLogEndUser(TimeStamp , sberr.ToString());
							FailedRecords=FailedRecords+1;
						}
						else
						{
							// An existing code is sent as an edit ("E"); otherwise the row is sent
							// as an add ("A"). A lookup error also leads to "A".
							if(FindSubOptionCode(strSubOptionCode)==true)
							{
								InsertUpdateSubOption(htFileData, "E" , sberr);
							}
							else
							{
								InsertUpdateSubOption(htFileData, "A" , sberr);
							}

						}
					}

				}
				// Any exception thrown inside the try block ends the import at that row, and only
				// its message is logged.
				sr.Close();
			}
			
			catch(Exception e)
			{
				LogWriter.WriteLog("FileParserSubOption.cs","ParseData", e.Message , "MF");
			}
		}
		/// <summary>
		/// Returns true only when the stored procedure reports a count of exactly 1. A count of 0
		/// or 2, or any error, gives false.
		/// </summary>
		public bool FindSubOptionCode(string strSubOptionCode)
		{
			try
			{
				object retVal = null ;
				int countNumbers = 0;

				string strErrorMessage="";
				string strQuery = "";

				ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
				
				// Single quotes are doubled so the code stays inside its SQL string literal.
				strQuery="exec stp_GetSubOptionCount '"+(strSubOptionCode ?? "").Replace("'","''")+"'";
				try
				{
					retVal = ObjGeneric.ExecuteScalar( strQuery,ref countNumbers,ref strErrorMessage);
				}
				finally
				{
					if(ObjGeneric!=null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
				}
				
				// Here countNumbers is treated as an error indicator: 0 means the call succeeded
				// and retVal holds the count. Any other value logs strErrorMessage.
				if (countNumbers==0)
				{
					countNumbers=Convert.ToInt32(retVal.ToString());
					if(countNumbers==1)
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
					LogWriter.WriteLog("FileParserSubOption.cs","FindSubOptionCode", strErrorMessage , "MF");
					return false;
				}

			}
			catch(Exception e)
			{
				LogWriter.WriteLog("FileParserSubOption.cs","FindSubOptionCode", e.Message , "MF");
				return false;
			}

		}
		/// <summary>
		/// The mode selects the fourth procedure argument, 1 for "A" and 0 for "E". The returned
		/// number then decides the outcome: for "A", -1 means the code exists and -2 means the name
		/// exists; for "E", -3 means the name exists. Any other value counts as a success. sb is
		/// the row's error text, which is completed and logged on failure.
		/// </summary>
		public void InsertUpdateSubOption(Hashtable htFileData , string strMode , StringBuilder sb)
		{
			try
			{
				int intuserstatus=0;
				if(strMode=="E")
				{
					intuserstatus=0;
				}
				else if(strMode == "A")
				{
					intuserstatus=1;
				}

				object retVal = null ;
				string strQuery = "";
				
				string strErrorMessage="";
				int countNumbers = 0;

				ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
				strQuery="exec stp_InsertUpdateSubOption ";
				strQuery=strQuery+ " '"+htFileData["SUBOPTIONCODE"].ToString().Replace("'","''") +"'," ;
				// The name is inserted as ParseData left it after Utils.ReplaceApostrophe; no
				// quote doubling happens here.
				strQuery=strQuery+ " '"+htFileData["SUBOPTIONNAME"].ToString() +"'," ;
				// Status is passed unquoted as a number; ParseData admits only "0" or "1".
				strQuery=strQuery+ "  "+htFileData["STATUS"].ToString() +"," ;
				strQuery=strQuery+ " "+intuserstatus +"";

				try
				{
					retVal = ObjGeneric.ExecuteScalar( strQuery,ref countNumbers,ref strErrorMessage);
				}
				finally
				{
					if(ObjGeneric!=null && ObjGeneric.IsConnected) ObjGeneric.CloseConnection();
				}
				
				// A nonzero countNumbers counts the row as failed, whatever retVal holds.
				if (countNumbers!=0)
				{
					FailedRecords = FailedRecords + 1;
					LogWriter.WriteLog("FileParserSubOption.cs" , "InsertUpdateSubOption" , strErrorMessage , "MF");
					sb.Append("\r\n- An Error occurred while processing Import.");
					LogWriter.WriteLogEndUser(TimeStamp , sb.ToString());
				}
				else
				{
					int SubOptionCode=Convert.ToInt32(retVal);
					if (strMode=="A")
					{
						
						if (SubOptionCode == -1)
						{
							FailedRecords = FailedRecords + 1;
							LogWriter.WriteLog("FileParserSubOption.cs","InsertUpdateSubOption()", "For Sub Option Code " + htFileData["SUBOPTIONCODE"].ToString() + ": Record for this Sub Option code already exists." , "MF");
							sb.Append("\r\n- Record for this Sub Option code already exists.");
							LogWriter.WriteLogEndUser(TimeStamp , sb.ToString());
						}		
						else if (SubOptionCode == -2)
						{						
							FailedRecords = FailedRecords + 1;
							LogWriter.WriteLog("FileParserSubOption.cs","InsertUpdateSubOption()", "For Sub Option Code " + htFileData["SUBOPTIONCODE"].ToString() + ": Record for this Sub Option Name already exists." , "MF");
							sb.Append("\r\n- Record for this Sub Option Name already exists.");
							LogWriter.WriteLogEndUser(TimeStamp , sb.ToString());
						}
						else
						{					
							SucessRecords = SucessRecords + 1;
						}
					}
					else if (strMode=="E")
					{
						if (SubOptionCode == -3)
						{
							FailedRecords = FailedRecords + 1;
							LogWriter.WriteLog("FileParserSubOption.cs","InsertUpdateSubOption()", "For SubOption Code " + htFileData["SUBOPTIONCODE"].ToString() + ": Record for this Sub Option Name already exists." , "MF");
							sb.Append("\r\n- Record for this Sub Option Name already exists.");
							LogWriter.WriteLogEndUser(TimeStamp , sb.ToString());

						}
						else
						{
							SucessRecords = SucessRecords + 1;
						}
						
					}

				}

				}	
				catch(Exception e)
				{
					LogWriter.WriteLog("FileParserSubOption.cs" , "InsertUpdateSubOption" , e.Message , "MF");

				}
			}

		public int IsValidFileFormat()
		{
			return 0;
		}
		
	}
}
