/*
 * Exports an AMC's pending dividend-modification records to an Excel sheet and marks each exported
 * record in the database. ExportDividendFile checks the RTA code, loads the users mapped to the
 * admin, and fetches rows through stp_GetModifyDividend. It then creates a sheet through the Jet
 * OLE DB provider. For each fetched row whose sUserId matches a mapped user, it inserts a sheet
 * row and calls stp_UpdateExportDividendModify. Failures set ErrorMessage or are logged and return
 * false; the instance fields carry working state between steps, so concurrent calls on one
 * instance would overwrite each other.
 */
using System;
using System.Web;
using System.Data;
using GenericDBManipulation;
using System.Data.OleDb;
namespace MFComp 
{
	public class ExportDividend
	{
		string strQuery = "";
		string strErrMsg ="";
		string strFName = "";
		string strFolio = "";
		string strTrxnDate = "";
		string strReinvFlag = "";
		string strAMCSchemeCode ="";
		string strSchemeCode ="";
		string strUnitId ="";
		string strUserId ="";
		int	intRetVal = 0;
		DataTable dtExportOrder;
		DataTable dtUserDetails;
		DataFetcher dfMF;
		public string ErrorMessage
		{
			get
			{
				return (strErrMsg);
			}
		}
		/// <summary>
		/// Wraps the name in brackets and doubles any closing bracket so it reads as one
		/// identifier, e.g. "Div]1" becomes "[Div]]1]"; null becomes "[]".
		/// </summary>
		private static string QuoteSheetName(string strName)
		{
			return "[" + (strName ?? "").Replace("]", "]]") + "]";
		}
		public bool ExportDividendFile(string strAMCCode,string strAdminId,string strExcelFilePath,string strExcelFileName)
		{
			try
			{
				string strRTACode = "";

				strRTACode = MFCommonFunctions.GetRTACode(strAMCCode);
				// A blank RTA code stops the export before any database or file work.
				if (strRTACode.Trim() == "" || strRTACode.Trim() == null)
				{
					strErrMsg = "RTA Code not found.";
					MFComp.Component.LogWriter.WriteLog("MFcomp/ExportDividend.cs","ExportDividendFile/RTACode","RTA Code Not Found","MF");
					return false;
				}
			
				try
				{
					dtUserDetails = new DataTable();
					// This list decides which fetched rows get exported; an empty list ends the
					// call with a message.
					dtUserDetails = MFCommonFunctions.GetMappedUserList(strAdminId);
					if (dtUserDetails.Rows.Count == 0)
					{
						strErrMsg = "No Records found.Users not mapped to this Admin.";
						return false;
					}
				}
				catch ( Exception ex)
				{
					// Only logged; strErrMsg is not set here, so ErrorMessage keeps its earlier
					// value.
					MFComp.Component.LogWriter.WriteLog("MFComp/ExportDividend.cs","ExportDividendFile/GetAllMappedUsers",ex.Message,"MF");
					return false;
				}
				
				
				// Reset so ExecuteTable reports only this call's status and message.
				intRetVal=0;
				strErrMsg="";
				strQuery="";
				
				int iSetModify = 1;
				dtExportOrder = new DataTable();
				dfMF=new DataFetcher(MFCommonFunctions.MFConnString());
				// Apostrophes in the AMC code are doubled so it stays one literal, e.g. O'X
				// becomes 'O''X'; the modify flag 1 is passed as quoted text.
				strQuery="Exec stp_GetModifyDividend '" + (strAMCCode ?? "").Replace("'", "''") + "','','" +  iSetModify + "' ";
				try
				{
					dtExportOrder= dfMF.ExecuteTable(strQuery,ref intRetVal,ref strErrMsg,0);
				}
				finally
				{
					// Runs even when ExecuteTable throws; the exception then reaches the outer
					// catch.
					if (dfMF != null && dfMF.IsConnected)
						dfMF.CloseConnection();
				}
				
				// A nonzero intRetVal marks a failed fetch, and strErrMsg then holds the fetcher's
				// message.
				if (intRetVal != 0)
				{
					MFComp.Component.LogWriter.WriteLog("WebAdmin/MFComp/ExportDividend.cs","ExportDividendFile", strErrMsg,"MF");
					return false;
				}
				if (dtExportOrder.Rows.Count == 0)
				{
					strErrMsg = "No Records found.";
					return false;
				}
				if ( dtExportOrder.Rows.Count > 0)
				{
					OleDbConnection xlConnection = new OleDbConnection();
					OleDbCommand xlCommand = new OleDbCommand ();
					string strConnectString;
					string strCreateFile;
					string strInsertQuery;

					// The path names the workbook and strExcelFileName names the sheet; HDR=YES
					// makes the first row the column names.
					strConnectString = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + strExcelFilePath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";
					xlConnection.ConnectionString = strConnectString;
					xlConnection.Open();

					// Create Excel File
					strCreateFile="";
				
					strCreateFile ="Create Table " + QuoteSheetName(strExcelFileName) + " (PROD_CODE char(15),FOLIO_NO char(15),FIRST_NAME char(20),TRXN_DATE date,MODIFY_TAG char(1))";
					
					try
					{
						xlCommand.CommandText= strCreateFile;
						xlCommand.Connection = xlConnection;
						xlCommand.ExecuteNonQuery();
					}
					catch (Exception e)
					{
						MFComp.Component.LogWriter.WriteLog("WebAdmin/MFComp/ExportDividend.cs","Create table : Unable to Create Excel File ",e.ToString(),"MF");
						xlConnection.Close();
						xlCommand.Dispose();
						return false;
					}
						
						//Inserting  Transactions

					if ( dtExportOrder.Rows.Count > 0)
					{
					
						// Each export row is checked against every mapped user, so a row is
						// inserted once per matching user row; rows with no match are neither
						// written nor marked.
						for ( int i=0;i<dtExportOrder.Rows.Count;i++)
						{
							for (int j=0; j < dtUserDetails.Rows.Count;j++)
							{
								if (dtExportOrder.Rows[i]["sUserId"].ToString() == dtUserDetails.Rows[j]["sUserId"].ToString())
								{
									try
									{
										strAMCCode =dtExportOrder.Rows[i]["sAMCCode"].ToString().Trim();
										strSchemeCode = dtExportOrder.Rows[i]["sSchemeCode"].ToString().Trim();
										// Internal codes are mapped to the AMC's own codes, and
										// the mapped scheme code becomes PROD_CODE.
										strAMCCode =MFCommonFunctions.GetAMCAMCCode(strAMCCode);
										strSchemeCode = MFCommonFunctions.GetAMCSchemeCode(strSchemeCode);
										strUnitId = dtExportOrder.Rows[i]["nUnitId"].ToString().Trim();
										strUserId = dtExportOrder.Rows[i]["sUserId"].ToString().Trim();
										strFolio = dtExportOrder.Rows[i]["sFolioNo"].ToString().Trim();
										// The first name is escaped by Utils.ReplaceApostrophe,
										// while the other fields are escaped by inline quote
										// doubling.
										strFName =Utils.ReplaceApostrophe(dtExportOrder.Rows[i]["sFirstName"].ToString());
										// The date text comes from the value's ToString, and the
										// provider then converts it into the date column.
										strTrxnDate = dtExportOrder.Rows[i]["dtTrxnDate"].ToString().Trim();
										strReinvFlag = dtExportOrder.Rows[i]["sModifyTag"].ToString().Trim();
										strInsertQuery="INSERT INTO " + QuoteSheetName(strExcelFileName) + "(PROD_CODE,FOLIO_NO,FIRST_NAME,TRXN_DATE,MODIFY_TAG) Values('" + (strSchemeCode ?? "").Replace("'", "''") + "'," +
											" '" + strFolio.Replace("'", "''") + "','" + strFName.Trim() + "'," +
											" '" + strTrxnDate.Replace("'", "''") + "','" + strReinvFlag.Replace("'", "''") + "' )";
							
										xlCommand.CommandText=strInsertQuery;
										xlCommand.Connection = xlConnection;
										xlCommand.ExecuteNonQuery();		
									
										 intRetVal=0;
										 strErrMsg="";
										 strQuery="";
										// A fresh fetcher per row marks the record by unit and
										// user id, only after its sheet insert has succeeded.
										dfMF=new DataFetcher(MFCommonFunctions.MFConnString());
										strQuery="exec stp_UpdateExportDividendModify '" + strUnitId.Replace("'", "''") + "','" + strUserId.Replace("'", "''") + "'";
										try
										{
											int iRetVal = dfMF.ExecuteQuery(strQuery,ref intRetVal,ref strErrMsg);
										}
										finally
										{
											if (dfMF != null && dfMF.IsConnected)
												dfMF.CloseConnection();
										}
										// A failed mark is only logged, and the loop continues
										// with the next row.
										if (intRetVal != 0) 
										{
											MFComp.Component.LogWriter.WriteLog("ExportDividend.cs","Update Export Dividend Modify",strErrMsg,"MF");
										}
									}
									catch (Exception e)
									{
										// Any failure closes the workbook and returns false; rows
										// already written stay in the sheet, and rows already
										// marked stay marked.
										MFComp.Component.LogWriter.WriteLog("WebAdmin/MFComp/ExportDividend.cs","Insert Transactions : Unable to Insert Transactions in Transaction Files",e.ToString(),"MF");
										xlConnection.Close();
										xlCommand.Dispose();
										return false;
									}
							
							
								} // if (sUserId == sUserId)
							
							
							} // for (int j=0; j < dtUserDetails.Rows.Count;j++)
						
						}
				
						xlConnection.Close();
						xlCommand.Dispose();

					} // if ( dtExportOrder.Rows.Count > 0)
			
				}
				// Also true when no row matched a mapped user, in which case the sheet holds only
				// its header.
				return true;
			}
			catch (Exception e)
			{
				// Catches unexpected exceptions, including a failure to open the workbook.
				MFComp.Component.LogWriter.WriteLog("WebAdmin/MFComp/frmExportDividend.aspx","ExportDividendFile",e.Message,"MF");
				return false;
			}
		
		}
	}
}
