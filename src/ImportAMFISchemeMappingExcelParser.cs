/*
 * Imports a spreadsheet of pairs that map a scheme code to an AMFI scheme code.
 * UploadAMFISchemeMapping parses the named sheet, loads an XML file that maps column names to
 * column positions, then walks each row. For each row, AssignFields builds a fresh
 * ImportAMFISchemeMapping from cells located through GetColumnIndex, and Validation checks both
 * codes and logs row-level messages. Valid rows are then processed and inserted. The clsImport and
 * dsXMLData fields carry state between these methods, so the XML must be read before any row is
 * assigned.
 */
using MFComp.Component;
using System;
using System.Data;
using System.IO;
using System.Text;

namespace MFComp
{
    public class ImportAMFISchemeMappingExcelParser : ParserExcel
    {
        /// <summary>
        /// The current row's import object; AssignFields replaces it for every row and Validation
        /// reads it, so it only means something within one loop iteration.
        /// </summary>
        ImportAMFISchemeMapping clsImport;
        /// <summary>
        /// Table of column names and column indexes read from the mapping XML; it is null until
        /// UploadAMFISchemeMapping loads it, and GetColumnIndex returns -1 while it is null.
        /// </summary>
        DataSet dsXMLData = null;

        public ImportAMFISchemeMappingExcelParser()
        {
        }
        
        #region Import AMFI Scheme Mapping

        /// <summary>
        /// Returns 1 once every row of a non-empty sheet has been visited, even if individual rows
        /// failed. Returns 0 when the sheet cannot be parsed, has no rows, or an exception escapes.
        /// Per-row outcomes show up only in the counters and the end-user log.
        /// </summary>
        public int UploadAMFISchemeMapping(string strFilepath, string strSheetName, string strMappingFilePath)
        {
            try
            {
                //Parse the file and save the data in data set.
                bool bFlag = ParseFile(strFilepath, strSheetName, "AMFI");

                StringBuilder objBuilder = new StringBuilder();
                // Prefixes the log line with the current time as hours, minutes and seconds, for
                // example "09:05:03 : ".
                objBuilder.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                // Write Log for Import File
                objBuilder.Append("IMPORT FAILED FOR - IMPORT AMFI SCHEME MAPPING");
                Component.LogWriter.WriteLogEndUser(TimeStamp, objBuilder.ToString());

                dsXMLData = new DataSet();
                // Loaded before the row loop because AssignFields finds every cell position
                // through this data set.
                dsXMLData.ReadXml(strMappingFilePath);
                clsImport = new ImportAMFISchemeMapping();

                if (bFlag)
                {
                    if (dsExcelData.Tables[0].Rows.Count != 0)
                    {
                        foreach (DataRow drNAVData in dsExcelData.Tables[0].Rows)
                        {                            
                            // Counted before validation, so the row number in log messages starts
                            // at 1 and includes rows that are later rejected.
                            TotalRecords++;
                            
                            //Assign all the fields values which is read from excel to an import object  
                            clsImport = AssignFields(drNAVData);

                            //Validate all columns
                            if (!Validation())
                                continue;

                            //Pass the import object to process the import
                            clsImport.ProcessData();

                            int iOutput = 0;
                            //Insert the scheme mapping
                            iOutput = clsImport.InsertMapping();

                            // InsertMapping signals success with 0, and any other value counts as
                            // a failure. Rows rejected by Validation were already counted as
                            // failed there and never reach this step.
                            if (iOutput == 0)
                            {
                                SucessRecords++;
                            }
                            else
                            {
                                FailedRecords++;
                                StringBuilder objBuilderError = new StringBuilder();
                                // Write Log for Import File
                                objBuilderError.Append("\r\n" + "====== FOR ROW : " + TotalRecords + " ========");
                                objBuilderError.Append("\r\n- An Error occurred while processing Import.");
                                // Written under the same row header format that Validation uses,
                                // so the end-user log groups every message by row number.
                                Component.LogWriter.WriteLogEndUser(TimeStamp, objBuilderError.ToString());
                            }
                        }
                    }
                    else
                    {
                        TotalRecords = 0;
                        Component.LogWriter.WriteLogEndUser(TimeStamp, "No records found.");
                        return 0;
                    }
                }
                else if (!bFlag)
                {
                    TotalRecords = 0;
                    Component.LogWriter.WriteLogEndUser(TimeStamp, "The file is not the valid .xls file or excel sheet name is wrong.");
                    return 0;
                }
                return 1;

            }        
            catch(Exception err)
            {
                // Only the stack trace is logged. The method then returns 0 with the counters as
                // they stood when the exception occurred.
                Component.LogWriter.WriteLog("ImportAMFISchemeMappingExcelParser.cs", "UploadAMFISchemeMapping()", err.StackTrace.ToString(), "MF");
            }
            return 0;
        }

        #endregion

        #region Validation

        public bool Validation()
        {
            try
            {
                StringBuilder objBuilder = new StringBuilder();
                objBuilder.Append("\r\n" + "====== FOR ROW : " + TotalRecords + " ========");
                // bError stays true while the row is valid. Each failed check sets it false and
                // appends a message, so all problems in a row are reported together.
                bool bError = true;

                if (string.IsNullOrEmpty(clsImport.SchemeCode.Trim()))
                {
                    objBuilder.Append("\r\n- Scheme Code is not Provided.");
                    bError = false;
                }
                else
                {
                    // bValidate gates FindScheme, so that lookup only runs for codes that pass the
                    // length and character checks. A 16-character code, for example, gets the
                    // length message and no lookup.
                    bool bValidate = true;
                    if (clsImport.SchemeCode.Trim().Length > 15)
                    {
                        objBuilder.Append("\r\n- Scheme Code contains more than 15 characters.");
                        bError = false;
                        bValidate = false;
                    }
                    if (!MFValidation.ContainSpecialCharacters(clsImport.SchemeCode.Trim(), "N"))
                    {
                        objBuilder.Append("\r\n- Scheme Code contains invalid characters.");
                        bError = false;
                        bValidate = false;
                    }
                    if (bValidate == true)
                    {
                        if (!MFCommonFunctions.FindScheme(clsImport.SchemeCode.Trim()))
                        {
                            objBuilder.Append("\r\n- Invalid Scheme Code.Scheme Code does not exist in system.");
                            bError = false;
                        }
                    }
                }

                // The AMFI code gets the same length and character checks but no existence lookup.
                if (string.IsNullOrEmpty(clsImport.AMFISchemeCode.Trim()))
                {
                    objBuilder.Append("\r\n- AMFI Scheme Code is not Provided.");
                    bError = false;
                }
                else
                {
                    if (clsImport.AMFISchemeCode.Trim().Length > 15)
                    {
                        objBuilder.Append("\r\n- AMFI Scheme Code contains more than 15 characters.");
                        bError = false;
                    }
                    if (!MFValidation.ContainSpecialCharacters(clsImport.AMFISchemeCode.Trim(), "N"))
                    {
                        objBuilder.Append("\r\n- AMFI Scheme Code contains invalid characters.");
                        bError = false;
                    }
                }

                // The buffered messages are written only when a check failed, so valid rows add
                // nothing to the log. The failure is counted here, not in the caller.
                if (!bError)
                {
                    Component.LogWriter.WriteLogEndUser(TimeStamp, objBuilder.ToString());
                    FailedRecords++;
                    return false;
                }
               
                return true;
            }


            catch (Exception err)
            {
                // An exception here rejects the row with a generic message. Unlike the failed
                // checks above, it does not increment FailedRecords.
                Component.LogWriter.WriteLog("ImportAMFISchemeMappingExcelParser.cs", "Validation()", err.StackTrace.ToString(), "MF");
                Component.LogWriter.WriteLogEndUser(TimeStamp, "An Error occurred while processing Import.");
            }
            return false;
        }

        #endregion

        private ImportAMFISchemeMapping AssignFields(DataRow drNAVData)
        {
            try
            {
                // A new object for each row keeps values from the previous row out of this one.
                clsImport = new ImportAMFISchemeMapping();

                //Fetch all the values from excel to data set. Assign all these values to the import object       
                clsImport.SchemeCode = Utils.GetColumnValue(drNAVData, GetColumnIndex("SchemeCode", dsXMLData));
                clsImport.AMFISchemeCode = Utils.GetColumnValue(drNAVData, GetColumnIndex("AMFISchemeCode", dsXMLData));

                return clsImport;
            }
            catch (Exception err)
            {
                Component.LogWriter.WriteLog("ImportAMFISchemeMappingExcelParser.cs", "AssignFields()", err.StackTrace.ToString(), "MF");
                // The caller stores this null in clsImport, so the Trim calls in Validation throw
                // and the row is rejected through that method's exception path.
                return null;
            }

        }

        /// <summary>
        /// Get the Index of the column.
        /// </summary>
        /// <param name="strColumnName">Name of the column whose Index is required.</param>
        /// <param name="dsXMLData">Data set which consists of Column Name and Index values.</param>
        /// <returns>Returns index of the specified column.</returns>
        public static int GetColumnIndex(string strColumnName, DataSet dsXMLData)
        {
            try
            {
                // Single quotes are doubled because DataTable.Select filters use them as string
                // delimiters. For SchemeCode the filter becomes ColumnName='SchemeCode'.
                string strQuery = "ColumnName='" + strColumnName.Trim().Replace("'", "''") + "'";
                // Reads the second column of the first matching row as the index. A missing name,
                // a missing table or a non-numeric value throws, which yields -1.
                return Convert.ToInt32(dsXMLData.Tables[0].Select(strQuery)[0][1].ToString());
            }
            catch
            {
                return -1;
            }
        }
    }
}
