/*
 * Imports scheme master rows from an Excel sheet into the database, one row at a time.
 * UploadSchemeMaster has the base parser read the sheet and loads a column map from an XML file.
 * For each row it then calls AssignScheme to build an ImportSchemeMaster, ValidateSchemeDetails to
 * check it, and the ImportSchemeMaster insert methods to store it. The AMC code passed in chooses
 * which column of the XML map gives each field's position in the sheet, through the static
 * GetColumnIndex. The current row's object is shared through the clsSchemeMaster field and the map
 * through dsXMLData, so the map must be loaded before AssignScheme runs, and validation reads
 * whatever AssignScheme left in the field. Per-row results go to the TotalRecords, SucessRecords
 * and FailedRecords counters and to the end-user log, not to the return value.
 */
using System.Data;
using System.Data.SqlClient;
using GenericDBManipulation;
using System.Web;
using System;
using System.Linq;
using System.Text;
using MFComp.Component;

namespace MFComp
{
    public class ImportSchemeMasterExcelParser : ParserExcel
    {
        #region " Private Member Variable Declaration "

        /// <summary>
        /// Holds the row currently being imported. AssignScheme replaces it for each row.
        /// ValidateSchemeDetails and the insert calls in UploadSchemeMaster all read this same
        /// object, so it must be set for the current row before validation runs.
        /// </summary>
        ImportSchemeMaster clsSchemeMaster;
        /// <summary>
        /// Column map read from SchemeFileFormat.xml. Its first table has a ColumnName column plus
        /// one position column per AMC code, and GetColumnIndex reads it. It is loaded only after
        /// the sheet parses, and before any row is assigned.
        /// </summary>
        DataSet dsXMLData;

        String strAMC = String.Empty;
        string strQuery = string.Empty;
        string strSchemeCode = string.Empty;
        string strErrorMessage = string.Empty;
        #endregion
        #region " Constructor "

        //Default Constructor
        public ImportSchemeMasterExcelParser()
        {

        }

        #endregion
        // Read the sheet of the excel file and store each row of an excel in a table in a dataset
        public int UploadSchemeMaster(string strFilepath, String strSheetName, string strAMCCode)
        {
           
            // Returns 1 once the sheet has been read and every row has been tried, even if every
            // row failed. Returns 0 when the sheet can't be parsed, when it has no rows, or when
            // an exception escapes. How each row turned out is recorded only in the counters and
            // the log.
            try
            {

                // Makes the log entry in log file for user defined log file 
                StringBuilder sb = new StringBuilder();
                // The prefix is hour, minute and second, each padded to two digits, for example
                // 09:05:07. This header line goes to the end-user log on every call, before the
                // file is parsed.
                sb.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                sb.Append("IMPORT FAILED FOR - IMPORT SCHEME");
                LogWriter.WriteLogEndUser(this.TimeStamp, sb.ToString());
                //Call ParseFile function to read the excel file and set the value in DataSet
                bool Parsed = base.ParseFile(strFilepath, strSheetName, "SchemeMaster");

                // Stays empty when the AMC code is DEFAULT. Otherwise it is resolved from the AMC
                // code and later compared with each row's AMCCode in ValidateSchemeDetails.
                string strAMCAMCCode = "";
                if (strAMCCode.Trim() != "DEFAULT")
                    strAMCAMCCode = MFCommonFunctions.GetAMCAMCCode(strAMCCode);
                //instantiate the ImportSchemeMaster class
                clsSchemeMaster = new ImportSchemeMaster();
                // Holds the master insert result for the current row; only 0 is treated as success
                // below.
                int intResult = 0;

                // If file is verified and data has been read in dsExcelData
                if (Parsed)
                {

                    dsXMLData = new DataSet();
                    // MapPath resolves the format file against the current request, so this step
                    // needs a live HttpContext. Without one, the exception is caught below and the
                    // call returns 0.
                    dsXMLData.ReadXml(HttpContext.Current.Server.MapPath("XMLFileFormats\\SchemeFileFormat.xml"));

                    // Initialize the datatable name and no. of rows read from the excel
                    if (base.dsExcelData.Tables[0].Rows.Count != 0)
                    {
                        // To read each and every row of excel file one by one
                        foreach (DataRow drSchemeData in base.dsExcelData.Tables[0].Rows)
                        {
                            //Increment the Total record counter
                            TotalRecords++;

                            //call the function to assign the field
                            clsSchemeMaster = AssignScheme(drSchemeData, strAMCCode);
                            //To Validate all the fields 
                            if (ValidateSchemeDetails(strAMCCode, strAMCAMCCode) == false)
                            {
                                // Skips the row. ValidateSchemeDetails has already logged its
                                // errors and counted it in FailedRecords, so nothing more is done
                                // here.
                                continue;
                            }
                            else
                            {
                                //If everything seems to be fine then process the field after processing is finished call the insert method
                                clsSchemeMaster.ProcessData(strAMCCode, strAMCAMCCode);

 
                                // The FindScheme result picks the argument passed to
                                // InsertSchemeMaster: true passes 0 and false passes 1. The insert
                                // decides what each value means.
                                bool flag = MFCommonFunctions.FindScheme(clsSchemeMaster.SchemeCode);
                                if (flag)
                                {
                                    intResult = clsSchemeMaster.InsertSchemeMaster(0);
                                }
                                else
                                {
                                 
                                    intResult = clsSchemeMaster.InsertSchemeMaster(1);
                                }

                                //if no error occurs inserting the Scheme
                                if (intResult == 0)
                                {
                                        // The row counts as a success as soon as the master insert
                                        // returns 0. The ten detail inserts below run after that
                                        // and their results are not checked. If one of them
                                        // throws, the outer catch ends the whole import with 0,
                                        // and the remaining rows are not processed.
                                        SucessRecords++;
                                        // The detail inserts are reached only after a successful
                                        // master insert, so a row whose master insert fails gets
                                        // no detail records here.
                                        clsSchemeMaster.InsertSchemePurchase();
                                        clsSchemeMaster.InsertSchemeRedeem();
                                        clsSchemeMaster.InsertSchemeOthers();
                                        clsSchemeMaster.InsertSchemeInvestmentDetails();

                                        clsSchemeMaster.InsertSchemeFundDetails();
                                        clsSchemeMaster.InsertSchemeTransaction();
                                        clsSchemeMaster.InsertSchemeSIPDetails();
                                        clsSchemeMaster.InsertSchemeSwitchDetails();
                                        // Only the SWP and STP inserts receive the AMC code passed
                                        // to this method.
                                        clsSchemeMaster.InsertSchemeSWPDetails(strAMCCode);
                                        clsSchemeMaster.InsertSchemeSTPDetails(strAMCCode);
                                  
                                    
                                }// end if counter
                                //else there is error in inserting the scheme
                                else
                                {
                                    //incremnet the failed record counter
                                    FailedRecords++;
                                    //Log the error of that scheme in logfile for user

                                    StringBuilder sb1 = new StringBuilder();
                                    // TotalRecords was incremented before validation. This header
                                    // therefore shows the counter's value for the current row, the
                                    // same number ValidateSchemeDetails uses in its messages.
                                    sb1.Append("\r\n====== FOR ROW : " + TotalRecords + " ========");
                                    sb1.Append("\r\n- An Error occurred while processing Import.");

                                    LogWriter.WriteLogEndUser(this.TimeStamp, sb1.ToString());
                                }
                            }// end if-else
                        }// end for each
                    }// if no record found then message will be shown on the grid with no record found message
                    else
                    {
                        //make total records = 0 for blank grid display
                        TotalRecords = 0;
                        //Log the error for end-user 
                        LogWriter.WriteLogEndUser(this.TimeStamp, "No records found.");

                        // An empty sheet ends the import with 0 before any row is processed,
                        // although the format file has already been loaded.
                        return 0;
                    }
                }
                else
                {
                    //make total records = 0 for blank grid display
                    TotalRecords = 0;

                    //Log the error for end-user 
                    LogWriter.WriteLogEndUser(this.TimeStamp, "The file is not the valid .xls file or excel sheet name is wrong.");

                    // function fails due to some error
                    return 0;
                }
                //Function succeed
                return 1;
            }// end try
            catch (Exception e)
            {//if any error occur then log the error in error file with stack trace
                // Only the stack trace is logged, not the exception message. The counters keep the
                // values they had reached, so rows already inserted stay counted.
                LogWriter.WriteLog("ImportSchemeMasterExcelParser.cs", "UploadSchemeMaster", e.StackTrace.ToString(), "MF");
                //function gets failed
                return 0;
            }
        }//end function


        /// <summary>
        /// Builds a new ImportSchemeMaster from one sheet row. Each field comes from the cell whose
        /// position GetColumnIndex finds for the given AMC code; the parameter named strFileFormat
        /// receives that AMC code. The new object is also stored in clsSchemeMaster. On an
        /// exception it returns null, and the caller assigns that null to clsSchemeMaster.
        /// ValidateSchemeDetails then throws on the null, catches the exception, and counts the row
        /// as failed.
        /// </summary>
        private ImportSchemeMaster AssignScheme(DataRow drSchemeData, string strFileFormat)
        {
            try
            {
                //instantiate the ImportSchemeMaster class
                clsSchemeMaster = new ImportSchemeMaster();
                // For AMC code HSBC, GetColumnIndex returns the number held in map column 6 of the
                // AMCSchemeCode row. If that number is 2, Utils.GetColumnValue is called with this
                // row and 2.
                clsSchemeMaster.AMCSchemeCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("AMCSchemeCode", strFileFormat, dsXMLData)).ToUpper();
                // Only the AMC scheme code, scheme code, product code and scheme name are
                // upper-cased. Every other field keeps the text returned for its cell.
                clsSchemeMaster.SchemeCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SchemeCode", strFileFormat, dsXMLData)).ToUpper();
                clsSchemeMaster.ProductCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("ProductCode", strFileFormat, dsXMLData)).ToUpper();
                clsSchemeMaster.SchemeName = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SchemeName", strFileFormat, dsXMLData)).ToUpper();
                clsSchemeMaster.AMCCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("AMCCode", strFileFormat, dsXMLData));

                // Each assignment repeats the map lookup, so every row runs one DataTable.Select
                // per field, and the same positions are found again for every row.
                clsSchemeMaster.PlanCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("PlanCode", strFileFormat, dsXMLData));
                clsSchemeMaster.OptionCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("OptionCode", strFileFormat, dsXMLData));
                clsSchemeMaster.SubOptionCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SubOptionCode", strFileFormat, dsXMLData));
                // DeleteFlag is read from the field mapped as Status, not from a field of its own
                // name.
                clsSchemeMaster.DeleteFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("Status", strFileFormat, dsXMLData));
                clsSchemeMaster.CreationDateTime = Utils.GetColumnValue(drSchemeData, GetColumnIndex("CreationDateTime", strFileFormat, dsXMLData));

                clsSchemeMaster.OpenCloseType = Utils.GetColumnValue(drSchemeData, GetColumnIndex("OpenCloseType", strFileFormat, dsXMLData));
                clsSchemeMaster.HoldingMode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("HoldingMode", strFileFormat, dsXMLData));
                clsSchemeMaster.Expenses = Utils.GetColumnValue(drSchemeData, GetColumnIndex("Expenses", strFileFormat, dsXMLData));
                clsSchemeMaster.Remark = Utils.GetColumnValue(drSchemeData, GetColumnIndex("Remark", strFileFormat, dsXMLData));
                clsSchemeMaster.LockInPeriod = Utils.GetColumnValue(drSchemeData, GetColumnIndex("LockInPeriod", strFileFormat, dsXMLData));

                clsSchemeMaster.TermsCondition = Utils.GetColumnValue(drSchemeData, GetColumnIndex("TermsCondition", strFileFormat, dsXMLData));
                clsSchemeMaster.BusinessDay = Utils.GetColumnValue(drSchemeData, GetColumnIndex("BusinessDay", strFileFormat, dsXMLData));
                clsSchemeMaster.PurchaseCutOffTime = Utils.GetColumnValue(drSchemeData, GetColumnIndex("PurchaseCutOffTime", strFileFormat, dsXMLData));
                clsSchemeMaster.IntialPurchaseAmount = Utils.GetColumnValue(drSchemeData, GetColumnIndex("IntialPurchaseAmount", strFileFormat, dsXMLData));


                clsSchemeMaster.MinInitialMultiplesAmount = Utils.GetColumnValue(drSchemeData, GetColumnIndex("MinInitialMultiplesAmount", strFileFormat, dsXMLData));

                clsSchemeMaster.MinPurchaseAmountForNewInvestors = Utils.GetColumnValue(drSchemeData, GetColumnIndex("MinPurchaseAmountForNewInvestors", strFileFormat, dsXMLData));
                clsSchemeMaster.PurchaseMultiplesAmountForNewInvestors = Utils.GetColumnValue(drSchemeData, GetColumnIndex("PurchaseMultiplesAmountForNewInvestors", strFileFormat, dsXMLData));
                clsSchemeMaster.AddInInvestmentAmountForExistingInvestors = Utils.GetColumnValue(drSchemeData, GetColumnIndex("AddInInvestmentAmountForExistingInvestors", strFileFormat, dsXMLData));
                clsSchemeMaster.AdditionAllInvestmentMultiplesForExistingInvestors = Utils.GetColumnValue(drSchemeData, GetColumnIndex("AdditionAllInvestmentMultiplesForExistingInvestors", strFileFormat, dsXMLData));
                clsSchemeMaster.RedeemCutOffTime = Utils.GetColumnValue(drSchemeData, GetColumnIndex("RedeemCutOffTime", strFileFormat, dsXMLData));

                clsSchemeMaster.MinRedeemAmount = Utils.GetColumnValue(drSchemeData, GetColumnIndex("MinRedeemAmount", strFileFormat, dsXMLData));
                clsSchemeMaster.RedeemMultiplesAmount = Utils.GetColumnValue(drSchemeData, GetColumnIndex("RedeemMultiplesAmount", strFileFormat, dsXMLData));
                clsSchemeMaster.MinBalanceAmount = Utils.GetColumnValue(drSchemeData, GetColumnIndex("MinBalanceAmount", strFileFormat, dsXMLData));
                clsSchemeMaster.MinRedeemUnits = Utils.GetColumnValue(drSchemeData, GetColumnIndex("MinRedeemUnits", strFileFormat, dsXMLData));
                clsSchemeMaster.RedeemMultiplesUnits = Utils.GetColumnValue(drSchemeData, GetColumnIndex("RedeemMultiplesUnits", strFileFormat, dsXMLData));

                clsSchemeMaster.MinBalanceUnits = Utils.GetColumnValue(drSchemeData, GetColumnIndex("MinBalanceUnits", strFileFormat, dsXMLData));
                clsSchemeMaster.PurchaseFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("PurchaseFlag", strFileFormat, dsXMLData));

                //*********Redeem********
                clsSchemeMaster.RedeemFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("RedeemFlag", strFileFormat, dsXMLData));
                // The facility flags are read here. The detail inserts in UploadSchemeMaster are
                // called for every successful row whatever these flags hold; any use of the flags
                // is left to ImportSchemeMaster.
                clsSchemeMaster.SIPFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.STPFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.SwitchFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SwitchFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.EntryLoad = Utils.GetColumnValue(drSchemeData, GetColumnIndex("EntryLoad", strFileFormat, dsXMLData));
                clsSchemeMaster.EntryLoadInstruction = Utils.GetColumnValue(drSchemeData, GetColumnIndex("EntryLoadInstruction", strFileFormat, dsXMLData));
                clsSchemeMaster.ExitLoad = Utils.GetColumnValue(drSchemeData, GetColumnIndex("ExitLoad", strFileFormat, dsXMLData));

                clsSchemeMaster.ExitLoadInstruction = Utils.GetColumnValue(drSchemeData, GetColumnIndex("ExitLoadInstruction", strFileFormat, dsXMLData));
                clsSchemeMaster.DividendDeclareDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("DividendDeclareDate", strFileFormat, dsXMLData));
                clsSchemeMaster.DividendPolicy = Utils.GetColumnValue(drSchemeData, GetColumnIndex("DividendPolicy", strFileFormat, dsXMLData));
                clsSchemeMaster.DivReInvestFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("DivReInvestFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.EligibilityCode = Utils.GetColumnValue(drSchemeData, GetColumnIndex("EligibilityCode", strFileFormat, dsXMLData));

                // Dates are copied as cell text. Nothing in this file checks or converts their
                // format.
                clsSchemeMaster.LaunchDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("LaunchDate", strFileFormat, dsXMLData));
                clsSchemeMaster.EndDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("EndDate", strFileFormat, dsXMLData));
                clsSchemeMaster.FundManagername = Utils.GetColumnValue(drSchemeData, GetColumnIndex("FundManagername", strFileFormat, dsXMLData));
                clsSchemeMaster.BenchMarkIndex = Utils.GetColumnValue(drSchemeData, GetColumnIndex("BenchMarkIndex", strFileFormat, dsXMLData));
                clsSchemeMaster.AssetAllocationDetails = Utils.GetColumnValue(drSchemeData, GetColumnIndex("AssetAllocationDetails", strFileFormat, dsXMLData));


                //********BankDetails************
                clsSchemeMaster.SchemeBankName = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SchemeBank", strFileFormat, dsXMLData));
                clsSchemeMaster.SchemeBankAccountNo = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SchemeBankAccountNo", strFileFormat, dsXMLData));
                clsSchemeMaster.BankTransferInFavourOf = Utils.GetColumnValue(drSchemeData, GetColumnIndex("BankTransferInFavourOf", strFileFormat, dsXMLData));
                clsSchemeMaster.SchemeBankBranch = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SchemeBankBranch", strFileFormat, dsXMLData));

                clsSchemeMaster.UnitFaceValue = Utils.GetColumnValue(drSchemeData, GetColumnIndex("UnitFaceValue", strFileFormat, dsXMLData));
                // SIP, SWP and STP settings from here on are kept as raw text. No frequency, date
                // or amount is parsed in this file.
                clsSchemeMaster.SIPFreq = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPFreq", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPMinAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPMinAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPMinDues = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPMinDues", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPMaxDues = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPMaxDues", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPMonthlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPMonthlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPQuarterlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPQuarterlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPWeeklyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPWeeklyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPFortnightlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPFortnightlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPMinAggAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPMinAggAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.SIPMinEliAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SIPMinEliAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPFreq = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPFreq", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPFixAppFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPFixAppFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPCapAppFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPCapAppFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPMonthlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPMonthlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPQuarterlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPQuarterlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPWeeklyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPWeeklyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPFortnightlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPFortnightlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPMinInstall = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPMinInstall", strFileFormat, dsXMLData));
                clsSchemeMaster.SWPMinBalAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SWPMinBalAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.STPFreq = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPFreq", strFileFormat, dsXMLData));
                clsSchemeMaster.STPOutFixAppFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPOutFixAppFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.STPOutCapAppFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPOutCapAppFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.STPInFlag = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPInFlag", strFileFormat, dsXMLData));
                clsSchemeMaster.STPMonthlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPMonthlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.STPQuarterlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPQuarterlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.STPWeeklyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPWeeklyStartingDate", strFileFormat, dsXMLData));

                clsSchemeMaster.STPMonthlyMinAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPMonthlyMinAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.STPQuarterlyMinAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPQuarterlyMinAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.STPWeeklyMinAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPWeeklyMinAmt", strFileFormat, dsXMLData));

                clsSchemeMaster.STPMonthlyMinPeriod = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPMonthlyMinPeriod", strFileFormat, dsXMLData));
                clsSchemeMaster.STPQuarterlyMinPeriod = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPQuarterlyMinPeriod", strFileFormat, dsXMLData));
                clsSchemeMaster.STPWeeklyMinPeriod = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPWeeklyMinPeriod", strFileFormat, dsXMLData));

                clsSchemeMaster.STPMinBalAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPMinBalAmt", strFileFormat, dsXMLData));

                clsSchemeMaster.STPFortnightlyMinAmt = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPFortnightlyMinAmt", strFileFormat, dsXMLData));
                clsSchemeMaster.STPFortnightlyMinPeriod = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPFortnightlyMinPeriod", strFileFormat, dsXMLData));
                clsSchemeMaster.STPFortnightlyStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("STPFortnightlyStartingDate", strFileFormat, dsXMLData));
                clsSchemeMaster.SwitchStartingDate = Utils.GetColumnValue(drSchemeData, GetColumnIndex("SwitchStartingDate", strFileFormat, dsXMLData));

                // Returns the same object that is now held in clsSchemeMaster.
                return clsSchemeMaster;
            }
            catch (Exception e)
            { //If any error occurs while importing the scheme then log the error for developer 
                //with error message and stack trace
                LogWriter.WriteLog("ImportSchemeMasterExcelParser.cs", "AssignScheme", e.StackTrace.ToString(), "MF");
                return null;
            }
        }


        /// <summary>
        /// Finds a field's position in the sheet for one AMC code. It selects the map rows whose
        /// ColumnName equals the trimmed field name, takes the first, and reads the position column
        /// chosen by the upper-cased code. The codes map as follows: RMF 1, FTI 2, DEFAULT 4, BSL
        /// 5, HSBC 6, ICICI 7, SCMF 8, PMF 9, DBS 10, KMF 11, ING 12, SBI 13, TATA 14, UTI 15, SBMF
        /// 16, OMF 17. An unlisted code gives 0. Any failure, such as no matching row, a
        /// non-numeric cell or a null map, gives -1. For example, for SchemeName with code icici,
        /// if cell 7 holds 4, it returns 4.
        /// </summary>
        public static int GetColumnIndex(string strColumnName, string strAMC, DataSet dsXMLData)
        {
            try
            {
                // Puts the name in quotes inside a DataTable.Select filter. A name that contains a
                // single quote makes the filter invalid and ends in the -1 path.
                string strdsParameter = "ColumnName='" + strColumnName.Trim() + "'";

                //if FileFormat i.e. RMF
                if (strAMC.ToUpper() == "RMF")
                {
                    // Select returns all matching rows and [0] takes the first. If the map has the
                    // same ColumnName twice, the first of those rows wins.
                    return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][1].ToString());
                }
                else if (strAMC.ToUpper() == "FTI")
                {
                    return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][2].ToString());
                }
                else
                    if (strAMC.ToUpper() == "DEFAULT")
                    {
                        // DEFAULT is also the code for which UploadSchemeMaster skips the AMC
                        // lookup and validation applies the FT code checks.
                        return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][4].ToString());
                    }
                    else
                        if (strAMC.ToUpper() == "BSL")
                        {
                            return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][5].ToString());
                        }
                        else
                            if (strAMC.ToUpper() == "HSBC")
                            {
                                return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][6].ToString());
                            }
                            else
                                if (strAMC.ToUpper() == "ICICI")
                                {
                                    return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][7].ToString());
                                }
                                else
                                    if (strAMC.ToUpper() == "SCMF")
                                    {
                                        return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][8].ToString());
                                    }
                                    else
                                        if (strAMC.ToUpper() == "PMF")
                                        {
                                            return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][9].ToString());
                                        }
                                        else
                                            if (strAMC.ToUpper() == "DBS")
                                            {
                                                return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][10].ToString());
                                            }
                                            else
                                                if (strAMC.ToUpper() == "KMF")
                                                {
                                                    return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][11].ToString());
                                                }
                                                else
                                                    if (strAMC.ToUpper() == "ING")
                                                    {
                                                        return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][12].ToString());
                                                    }
                                                    else
                                                        if (strAMC.ToUpper() == "SBI")
                                                        {
                                                            return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][13].ToString());
                                                        }
                                                        else
                                                            if (strAMC.ToUpper() == "TATA")
                                                            {
                                                                return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][14].ToString());
                                                            }
                                                            else
                                                                if (strAMC.ToUpper() == "UTI")
                                                                {
                                                                    return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][15].ToString());
                                                                }
                                                                else
                                                                    if (strAMC.ToUpper() == "SBMF")
                                                                    {
                                                                        return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][16].ToString());
                                                                    }
                                                                    else
                                                                        if (strAMC.ToUpper() == "OMF")
                                                                        {
                                                                            return Convert.ToInt32(dsXMLData.Tables[0].Select(strdsParameter)[0][17].ToString());
                                                                        }
                                                                        else
                                                                            return 0;
            }
            catch
            {
                //Structure of XML or relative path has been changed, so return -1 instead of raising the error
                return -1;
            }
        }


        /// <summary>
        /// Checks the row held in clsSchemeMaster, not a parameter, so AssignScheme must have run
        /// for this row first. Every check runs and appends its message rather than stopping at the
        /// first failure, so one log entry lists all of the row's problems. On failure, this method
        /// writes that entry and counts the row in FailedRecords itself; the caller only skips the
        /// row.
        /// </summary>
        private bool ValidateSchemeDetails(string strAMCCode, string strAMCAMCCode)
        {
            try
            {
                // This local builder hides the strErrorMessage field, which this method leaves
                // untouched.
                StringBuilder strErrorMessage = new StringBuilder();
                // The header uses the already incremented TotalRecords. If every check passes,
                // this text is discarded.
                strErrorMessage.Append("\r\n====== FOR ROW : " + TotalRecords + " ========");
                bool IsValid = true;
                // This is the first read of clsSchemeMaster. If AssignScheme returned null, the
                // exception is raised here and handled by the catch below.
                strSchemeCode = clsSchemeMaster.SchemeCode.Trim();

                string strSchemeCODE = "";
                if (strAMCCode.Trim() == "DEFAULT")
                    strSchemeCODE = "For FT Scheme Code ";
                else
                    strSchemeCODE = "For Scheme Code ";

                //" Checking Validation on basis of AMC Code "
                if (strAMCCode.Trim() == "DEFAULT")
                {
                    // DEFAULT rows must carry their own AMC code, a scheme code and an AMC scheme
                    // code. Other AMC codes require only the scheme code here; their row AMC code
                    // is compared with the selected AMC further down.
                    if (String.IsNullOrEmpty(clsSchemeMaster.AMCCode.Trim()))
                    {
                        strErrorMessage.Append("\r\n- FT AMC Code is not Provided.");
                        IsValid = false;
                    }
                    else
                    {
                        // Length is measured after Trim, so a 15-character code with spaces around
                        // it still passes.
                        if (clsSchemeMaster.AMCCode.Trim().Length > 15)
                        {
                            strErrorMessage.Append("\r\n- FT AMC Code contains more than 15 characters.");
                            IsValid = false;
                        }


                        // A false result from ContainSpecialCharacters with the argument N marks
                        // the code as invalid.
                        if (MFValidation.ContainSpecialCharacters(clsSchemeMaster.AMCCode.Trim(), "N") == false)
                        {
                            strErrorMessage.Append("\r\n- FT AMC Code contains invalid characters.");
                            IsValid = false;
                        }
                    }
                  

                    if (String.IsNullOrEmpty(clsSchemeMaster.SchemeCode.Trim()))
                    {
                        strErrorMessage.Append("\r\n- FT Scheme Code is not Provided.");
                        IsValid = false;
                    }
                    else
                    {
                        if (clsSchemeMaster.SchemeCode.Trim().Length > 15)
                        {
                            strErrorMessage.Append("\r\n- FT Scheme Code contains more than 15 characters.");
                            IsValid = false;
                        }


                        if (MFValidation.ContainSpecialCharacters(clsSchemeMaster.SchemeCode.Trim(), "N") == false)
                        {
                            strErrorMessage.Append("\r\n- FT Scheme Code contains invalid characters.");
                            IsValid = false;
                        }
                    }
                    if (String.IsNullOrEmpty(clsSchemeMaster.AMCSchemeCode.Trim()))
                    {
                        strErrorMessage.Append("\r\n- AMC Scheme Code is not Provided.");
                        IsValid = false;
                    }
                    else
                    {
                        // The AMC scheme code has a tighter limit of 5 characters: ABCDE passes,
                        // while ABCDEF fails.
                        if (clsSchemeMaster.AMCSchemeCode.Trim().Length > 5)
                        {
                            strErrorMessage.Append("\r\n- AMC Scheme Code contains more than 5 characters.");
                            IsValid = false;
                        }


                        if (MFValidation.ContainSpecialCharacters(clsSchemeMaster.AMCSchemeCode.Trim(), "N") == false)
                        {
                            strErrorMessage.Append("\r\n- AMC Scheme Code contains invalid characters.");
                            IsValid = false;
                        }
                    }
                }
                else
                {
                    // For every code other than DEFAULT, the scheme code has the same required,
                    // 15-character and character checks as in the DEFAULT branch.
                    if (String.IsNullOrEmpty(clsSchemeMaster.SchemeCode.Trim()))
                    {
                        strErrorMessage.Append("\r\n- Scheme Code is not Provided.");
                        IsValid = false;
                    }
                    else
                    {
                        if (clsSchemeMaster.SchemeCode.Trim().Length > 15)
                        {
                            strErrorMessage.Append("\r\n- Scheme Code contains more than 15 characters.");
                            IsValid = false;
                        }


                        if (MFValidation.ContainSpecialCharacters(clsSchemeMaster.SchemeCode.Trim(), "N") == false)
                        {
                            strErrorMessage.Append("\r\n- Scheme Code contains invalid characters.");
                            IsValid = false;
                        }
                    }
                }
                // The scheme name is required for every AMC code, with at most 200 characters
                // after trimming.
                if (String.IsNullOrEmpty(clsSchemeMaster.SchemeName.Trim()))
                {
                    strErrorMessage.Append("\r\n- Scheme Name is not Provided.");
                    IsValid = false;
                }
                else
                {
                    if (clsSchemeMaster.SchemeName.Trim().Length > 200)
                    {
                        strErrorMessage.Append("\r\n- Scheme Name contains more than 200 characters.");
                        IsValid = false;
                    }
                   
                }
                // For a non-DEFAULT import, a row with an empty AMC code passes this check. A
                // non-empty code must match the code resolved in UploadSchemeMaster, ignoring case
                // and surrounding spaces. If the selected AMC resolves to ABC, a row with abc
                // passes and a row with XYZ fails.
                if (clsSchemeMaster.AMCCode.Trim() != "" && strAMCCode != "DEFAULT")
                {
                    if (clsSchemeMaster.AMCCode.Trim().ToUpper() != strAMCAMCCode.Trim().ToUpper())
                    {
                        strErrorMessage.Append("\r\n- Please select valid AMC.");
                        IsValid = false;
                    }
                }

                // Writes one log entry per invalid row and counts the row as failed here, so the
                // caller must not count it again.
                if (!IsValid)
                {
                    LogWriter.WriteLogEndUser(this.TimeStamp, strErrorMessage.ToString());
                    FailedRecords++;
                    return false;
                }


                return true;
            }
            catch (Exception e)
            {
                // The developer log gets only the exception message, and the end user gets a
                // generic message. This path counts the row as failed without adding the
                // row-number header.
                LogWriter.WriteLog("ImportSchemeMasterExcelParser.cs", "ValidateSchemeDetails", e.Message, "MF");
                LogWriter.WriteLogEndUser(this.TimeStamp, "An Error occurred while processing Import.");
                FailedRecords++;
                return false;
            }
        }
    }
}
