/*
 * Exports the scheme bank details for one AMC code and type to an Excel worksheet.
 * ExportSchemeBankDetailsFile fetches the rows through a stored procedure, then opens the workbook
 * with the Jet OLE DB provider. It creates a sheet with five text columns and inserts each row
 * with positional parameters. It returns false when the fetch fails, no rows come back, the sheet
 * cannot be created or an exception escapes; ErrorMessage is filled by the fetch or by the no-rows
 * case.
 */
using System;
using System.Data;
using System.IO;
using System.Data.OleDb;
namespace MFComp
{
    public class SchemeBankDetailsReport
    {
        #region "member variable declaration "

        private string strQuery = "";
        private string strErrMsg = "";
        private int intRetVal = 0;
        /// <summary>
        /// Replaced on each export call, so the fields reflect only the most recent run.
        /// </summary>
        private DataTable dtSchemeBankDetails;

        private GenericDBManipulation.DataFetcher dfMF;
        #endregion

        #region "Property"
        /// <summary>
        /// Holds the fetcher's message after a failed query, or No Records found. when the query
        /// returns nothing; other failures leave it as the fetch left it.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return strErrMsg;
            }
        }

        /// <summary>
        /// To Export Scheme Bank Details File
        /// </summary>
        /// <param name="strExcelFilePath"></param> excel file 
        /// <param name="strExcelFileName"></param>
        /// <returns></returns>
        public bool ExportSchemeBankDetailsFile(string strAMCCode, string strExcelFilePath, string strExcelFileName,string strType)
        {
            try
            {
                // Reset first because these fields survive between calls on the same instance.
                intRetVal = 0;
                strErrMsg = "";
                strQuery = "";
                dtSchemeBankDetails = new DataTable();
                dfMF = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());

                // Both arguments are quote-escaped and passed to the procedure as string literals.
                strQuery = "Exec stp_GetSchemeBankDetailsList '" + EscapeSql(strAMCCode) + "','" + EscapeSql(strType) +"' ";

                try
                {
                    dtSchemeBankDetails = dfMF.ExecuteTable(strQuery, ref intRetVal, ref strErrMsg, 0);
                }
                finally
                {
                    if(dfMF != null && dfMF.IsConnected) dfMF.CloseConnection();
                }

                // A nonzero return code is a fetch failure; its message stays in strErrMsg for
                // ErrorMessage.
                if (intRetVal != 0)
                {
                    MFComp.Component.LogWriter.WriteLog("MFComp/SchemeBankDetailsReport.cs", "stp_GetSchemeBankDetailsList", strErrMsg, "MF");
                    return false;
                }

                if (dtSchemeBankDetails.Rows.Count == 0)
                {
                    strErrMsg = "No Records found.";
                    return false;
                }
                if (dtSchemeBankDetails.Rows.Count > 0)
                {
                    // Throws for an empty name or one containing brackets; the outer catch then
                    // logs it and returns false.
                    string strSheetName = QuoteExcelName(strExcelFileName);

                    OleDbConnection myConnection = new OleDbConnection();
                    OleDbCommand myCommand = new OleDbCommand();

                    // Excel 8.0 selects the .xls workbook format, and HDR=YES makes the first
                    // sheet row hold the column names given in Create Table.
                    string myConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
                            + strExcelFilePath + @";Extended Properties=""Excel 8.0;HDR=YES;""";

                    myConnection.ConnectionString = myConnectionString;
                    myConnection.Open();

                   
                    string strCommand = "";
                    // These five columns, in this order, fix the order in which the positional
                    // parameters below must be added.
                    strCommand = "Create Table " + strSheetName + " (SchemeCode char(15),AMCSchemeCode char(15),SchemeName char(255),SchemeBankName char(100),SchemeBankAccountNo char(50))";

                    try
                    {
                        myCommand.CommandText = strCommand;
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MFComp.Component.LogWriter.WriteLog("WebAdmin/MFComp/SchemeBankDetailsReport.cs", "Create table : Unable to Create Excel File ", ex.ToString(), "MF");
                        myConnection.Close();
                        myCommand.Dispose();
                        return false;
                    }

                    if (dtSchemeBankDetails.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtSchemeBankDetails.Rows.Count; i++)
                        {
                            try
                            {
                                
                                // OLE DB binds ? placeholders by position, so the parameter names
                                // are ignored and only the order of the AddWithValue calls counts.
                                strCommand = "INSERT INTO " + strSheetName + " Values(?,?,?,?,?)";
                                // The same command is reused for every row, so the previous row's
                                // parameters must be cleared first.
                                myCommand.Parameters.Clear();
                                myCommand.Parameters.AddWithValue("@SchemeCode", dtSchemeBankDetails.Rows[i]["sSchemeCode"].ToString().Trim());
                                myCommand.Parameters.AddWithValue("@AMCSchemeCode", dtSchemeBankDetails.Rows[i]["sAMCSchemeCode"].ToString().Trim());
                                myCommand.Parameters.AddWithValue("@SchemeName", dtSchemeBankDetails.Rows[i]["sSchemeName"].ToString().Trim());
                                myCommand.Parameters.AddWithValue("@SchemeBankName", dtSchemeBankDetails.Rows[i]["sSchemeBankName"].ToString().Trim());
                                myCommand.Parameters.AddWithValue("@SchemeBankAccountNo", dtSchemeBankDetails.Rows[i]["sSchemeBankAccountNo"].ToString().Trim());
                                myCommand.CommandText = strCommand;
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();

                            }
                            catch (Exception ex)
                            {
                                // A failing row is logged and skipped; the export still returns
                                // true.
                                MFComp.Component.LogWriter.WriteLog("WebAdmin/MFComp/SchemeBankDetailsReport.cs", "Insert Record : Unable to Insert record in Export File", ex.ToString(), "MF");
                            }
                        }
                        myConnection.Close();
                        myCommand.Dispose();
                    }
                   
                    
                }
                return true;
            }
            catch (Exception ex)
            {
                MFComp.Component.LogWriter.WriteLog("WebAdmin/MFComp/SchemeBankDetailsReport.cs", "ExportSchemeBankDetailsFile", ex.Message, "MF");
                return false;
            }
        }
        #endregion

        private static string EscapeSql(string strValue)
        {
            // Doubles single quotes so a value cannot end the quoted literal; null passes through.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        private static string QuoteExcelName(string strName)
        {
            // Brackets are rejected because the name is itself wrapped in brackets; Banks becomes
            // [Banks].
            if (string.IsNullOrEmpty(strName) || strName.IndexOfAny(new char[] { '[', ']' }) >= 0)
            {
                throw new ArgumentException("Invalid sheet name.", "strExcelFileName");
            }
            return "[" + strName + "]";
        }
    }//class
}//namespace
