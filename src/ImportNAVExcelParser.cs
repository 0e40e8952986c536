/*
 * Imports NAV records for one AMC from an Excel sheet. UploadNAVMaster looks up the AMC's RTA
 * code, has ParseFile fill dsExcelData, and loads the column layouts for each RTA from
 * NAVExcel.xml. AssignNAV maps each row into the shared clsNAV field, Validation checks it, and a
 * valid record is processed and inserted. Validation reads clsNAV and the running TotalRecords, so
 * it must run after AssignNAV for the same row. The counters, TimeStamp and dsExcelData are
 * members of the ParserExcel base.
 */
namespace MFComp
{
    using System;
    using System.Data;
    using System.Text;
    using System.Web;


    public class ImportNAVExcelParser : ParserExcel
    {
        /// <summary>
        /// The current row's NAV record; AssignNAV replaces it for each row, and Validation reads
        /// it.
        /// </summary>
        private ImportNAV clsNAV;
        private GenericDBManipulation.DataFetcher DF;
        private DataTable DT;
        /// <summary>
        /// Column layouts read from NAVExcel.xml; AssignNAV uses them to find each field's column
        /// for the RTA format.
        /// </summary>
        private DataSet dsXMLData;
        /// <summary>
        /// Upper-cased, trimmed RTA code of the chosen AMC; Validation requires each scheme's RTA
        /// code to equal it.
        /// </summary>
        private string strRTAFormat = "";

        public ImportNAVExcelParser()
        {
        }

        /// <summary>
        /// Returns 1 when the sheet had rows, even if every row failed, and 0 for an unreadable
        /// file, an empty sheet or an exception. Results for each row appear only in the counters
        /// and the end-user log.
        /// </summary>
        public int UploadNAVMaster(string strFilepath, string strSheetName, string strAMC)
        {
            DF = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());

            try
            {
                // strRTA keeps its original case and goes to AssignNAV as the layout key, while
                // the upper-cased copy is used for the scheme check.
                string strRTA = MFCommonFunctions.GetRTACode(strAMC.Trim());
                strRTAFormat = strRTA.ToUpper().Trim();

                //Parsing Excel file
                bool blnResult = this.ParseFile(strFilepath, strSheetName, "NAV");

                StringBuilder ERRTimeStamp = new StringBuilder();
                ERRTimeStamp.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                ERRTimeStamp.Append("IMPORT FAILED FOR - IMPORT NAV");
                // The heading is written before any row is read, and each failed row's reasons
                // follow under it.
                MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, ERRTimeStamp.ToString());

                //Creating dataset for XML data
                dsXMLData = new DataSet();

                // The layout file path is resolved through the current web request. Outside a
                // request HttpContext.Current is null, so the access throws and the catch returns
                // 0.
                dsXMLData.ReadXml(HttpContext.Current.Server.MapPath("XMLFileFormats\\NAVExcel.xml"));
                int IntLoopCtr;

                clsNAV = new ImportNAV();

                if (blnResult)
                {
                    // A sheet with no data rows resets TotalRecords, logs that nothing was found,
                    // and returns 0.
                    if (this.dsExcelData.Tables[0].Rows.Count != 0)
                    {
                        foreach (DataRow dr in this.dsExcelData.Tables[0].Rows)
                        {
                            TotalRecords += 1;
                           
                            // If AssignNAV fails it returns null. Validation then throws on
                            // clsNAV, logs a generic error, and returns false, so the row is
                            // skipped.
                            clsNAV = AssignNAV(dr, strRTA, strAMC);

                            //Validation
                            if (!(Validation()))
                                continue;

                            // Only rows that passed Validation reach here, because failed rows
                            // were already counted inside Validation.
                            clsNAV.ProcessData("");

                            IntLoopCtr = 0;

                            // InsertNAVDetails returning 0 means success; any other value counts
                            // the row as failed and logs a banner.
                            IntLoopCtr = clsNAV.InsertNAVDetails();

                            if (IntLoopCtr == 0)
                            {
                                SucessRecords += 1;
                            }
                            else
                            {
                                FailedRecords += 1;                              
                                StringBuilder sbErrorLine = new StringBuilder();
                                // The row number here is TotalRecords, which counts data rows from
                                // 1.
                                sbErrorLine.Append("\r\n====== FOR ROW : " + TotalRecords + " ========");
                                sbErrorLine.Append("\r\n- An Error occurred while processing Import.");
                                MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sbErrorLine.ToString());
                            }
                        }
                    }                    
                    else
                    {
                        //insert Error
                        this.TotalRecords = 0;
                        MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, "No records found.");
                        return 0;
                    }
                }
                else if (!blnResult)
                {
                    //insert Error
                    this.TotalRecords = 0;
                    MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, "The file is not the valid .xls file or excel sheet name is wrong.");
                    return 0;
                }
                //Import Completed Successfully
                return 1;
            }
            catch (Exception e)
            {
                MFComp.Component.LogWriter.WriteLog("ImportNAVExcelParser.cs", "UploadNAVMaster", e.StackTrace.ToString(), "MF");
                return 0;
            }
        }

        //Validation function
        public bool Validation()
        {
            // Every failed check is collected under one row banner, and the collected reasons are
            // logged together. The method returns true only when no check failed, and it counts a
            // failed row itself.
            try
            {
                StringBuilder sbErrorLine = new StringBuilder();
                sbErrorLine.Append("\r\n====== FOR ROW : " + TotalRecords + " ========");
                bool blnResult = true;

                //SchemeCode
                string strSchemeCode = clsNAV.AMCSchemeCode.Trim();

                if (string.IsNullOrEmpty(strSchemeCode))
                {
                    sbErrorLine.Append("\r\n- Scheme Code is not Provided.");                   
                    blnResult = false;
                }
                else
                {                  
                        bool blnFlag = true;
                        // The length and character checks run on the bare sheet code, and blnFlag
                        // holds back the scheme lookup when either one fails.
                        if (strSchemeCode.Trim().Length > 15)
                        {
                            blnFlag = false;
                            sbErrorLine.Append("\r\n- Scheme Code contains more than 15 characters.");
                            blnResult = false;
                        }
                        if (!(MFValidation.ContainSpecialCharacters(strSchemeCode, "N")))
                        {
                            blnFlag = false;
                            sbErrorLine.Append("\r\n- Scheme Code contains invalid characters.");
                            blnResult = false;
                        }

                        if (blnFlag == true)
                        {
                            // The lookup uses SchemeCode, which is the AMC code followed by the
                            // sheet's code, so for AMC X and code 123 the key is X123.
                            SchemeDetails scheme = new SchemeDetails(clsNAV.SchemeCode.Trim());

                            if (!(scheme.IsExist))
                            {
                                sbErrorLine.Append("\r\n- Scheme Code does not exist in system.");
                                blnResult = false;
                            }
                            else if (scheme.RTACode.Trim() != strRTAFormat)
                            {
                                sbErrorLine.Append("\r\n- Please select valid RTA.");
                                blnResult = false;
                            }

                        }                        
                }

                //Nav Date
                if (string.IsNullOrEmpty(clsNAV.NAVDate.Trim()))
                {
                    sbErrorLine.Append("\r\n- NAV Date is not Provided.");                   
                    blnResult = false;
                }

                //Nav value
                string strErrNav = "";
                // The NAV value is always checked, while the repurchase and sale prices get the
                // same check, with the same arguments, only when they are not blank.
                strErrNav = MFValidation.ValidationForAmountUnitinImportedFile(clsNAV.NAVValue.Trim(), "NAV value", 9, 4, false);
                if (strErrNav != "")
                {
                    sbErrorLine.Append("\r\n- " + strErrNav);
                    blnResult = false;
                }

                //RepurchasePrice
                if (!(string.IsNullOrEmpty(clsNAV.RepurchasePrice.Trim())))
                {                   
                    strErrNav = "";
                    strErrNav = MFValidation.ValidationForAmountUnitinImportedFile(clsNAV.RepurchasePrice.Trim(), "Repurchase Price", 9, 4, false);
                    if (strErrNav != "")
                    {
                        sbErrorLine.Append("\r\n- " + strErrNav);
                        blnResult = false;
                    }
                }

                //Salee Price
                if (!(string.IsNullOrEmpty(clsNAV.SalePrice.Trim())))
                {
                    strErrNav = "";
                    strErrNav = MFValidation.ValidationForAmountUnitinImportedFile(clsNAV.SalePrice.Trim(), "Sale Price", 9, 4, false);
                    if (strErrNav != "")
                    {
                        sbErrorLine.Append("\r\n- " + strErrNav);
                        blnResult = false;
                    }
                }


                if (!(blnResult))
                {
                    MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sbErrorLine.ToString());                   
                    FailedRecords += 1;
                    return false;
                }

                //Return true if no validation errors
                return (true);

            }
            catch (Exception e)
            {
                // On an exception the row is reported with a generic message and no banner, and
                // FailedRecords is not incremented here.
                MFComp.Component.LogWriter.WriteLog("ImportNAVExcel.cs", "Validation" + (clsNAV != null ? clsNAV.AMCSchemeCode : ""), e.StackTrace.ToString(), "MF");
                MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, "An Error occurred while processing Import.");
                return (false);
            }
        }
        
        
        
        
        /// <summary>
        /// Builds a new ImportNAV, stores it in clsNAV and returns it; on failure it logs the error
        /// and returns null, which also leaves clsNAV holding the partly filled record.
        /// </summary>
        private ImportNAV AssignNAV(DataRow drNAVData, string strFileFormat, string strAMCCode)
        {
            try
            {
                clsNAV = new ImportNAV();

                // SchemeCode and AMCSchemeCode both receive the sheet's scheme code first, and
                // SchemeCode is overwritten below.
                clsNAV.SchemeCode = Utils.GetColumnValue(drNAVData, Utils.GetColumnIndex("SchemeCode", strFileFormat, dsXMLData));
                clsNAV.AMCSchemeCode = Utils.GetColumnValue(drNAVData, Utils.GetColumnIndex("SchemeCode", strFileFormat, dsXMLData));
                clsNAV.SchemeName = Utils.GetColumnValue(drNAVData, Utils.GetColumnIndex("SchemeName", strFileFormat, dsXMLData));
                clsNAV.NAVDate = Utils.GetColumnValue(drNAVData, Utils.GetColumnIndex("NAVDate", strFileFormat, dsXMLData));
                clsNAV.NAVValue = Utils.GetColumnValue(drNAVData, Utils.GetColumnIndex("NAVValue", strFileFormat, dsXMLData));
                clsNAV.RepurchasePrice = Utils.GetColumnValue(drNAVData, Utils.GetColumnIndex("RepurchasePrice", strFileFormat, dsXMLData));
                clsNAV.SalePrice = Utils.GetColumnValue(drNAVData, Utils.GetColumnIndex("SalePrice", strFileFormat, dsXMLData));
                // The AMC code and the sheet code are joined with no separator; this joined code
                // is the key that Validation's scheme lookup uses.
                clsNAV.SchemeCode = strAMCCode + clsNAV.AMCSchemeCode;

                return clsNAV;
            }
            catch (Exception e)
            {
                MFComp.Component.LogWriter.WriteLog("ImportNAVExcelParser.cs", "AssignNAV", e.StackTrace.ToString(), "MF");
                return null;
            }
        }
    }
}
