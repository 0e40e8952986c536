/*
 * Copies scheme master data from the database into a new sheet of an Excel workbook. ExportMaster
 * pulls every scheme row from stp_ExportSchemeMaster through a DataFetcher, opens the workbook
 * with the Jet OLE DB provider and creates a sheet whose columns are all fixed-width text. It then
 * hands each row to AssignScheme, which reuses that same DataFetcher to fetch SIP, SWP and STP
 * detail rows and turns raw flags and amounts into export text. Each result is written to the
 * sheet as one INSERT. The call returns true or false: empty results set ErrorMessage, and
 * database or runtime failures go only to LogWriter.
 */
using System;
using System.Data;
using GenericDBManipulation;
using MFComp;
using MFComp.Component;
using System.Data.OleDb;

namespace MFComp
{
    /// <summary>
    /// Holds per-call state in instance fields, so one instance should not run two exports at the
    /// same time.
    /// </summary>
    public class ExportSchemeMaster
    {
        /// <summary>
        /// intRetVal and strErrorMessage are passed by ref to every DataFetcher call, and a
        /// non-zero intRetVal marks a failed call. AssignScheme resets and reuses them for its
        /// detail queries, so after the loop they describe the last detail query rather than the
        /// master query. intNoOfRecords counts the sheet rows inserted.
        /// </summary>
        int intRetVal = 0, intNoOfRecords = 0;
        /// <summary>
        /// Receives the database error text from DataFetcher and is written to the log. It is never
        /// surfaced through ErrorMessage.
        /// </summary>
        string strErrorMessage = string.Empty;
        string strQuery = string.Empty;
        /// <summary>
        /// Backing value for ErrorMessage, set only for the two no-data outcomes.
        /// </summary>
        string strErrMessage = string.Empty;
        /// <summary>
        /// Created in ExportMaster and passed into AssignScheme, so the detail queries run over the
        /// same connection that the finally block closes.
        /// </summary>
        DataFetcher df;
        DataTable dtSchemeMaster;
        /// <summary>
        /// Replaced on every loop pass by the object AssignScheme returns.
        /// </summary>
        ImportSchemeMaster clsSchemeMaster;
        /// <summary>
        /// After a false return, this is non-empty only when nothing was exported. Query failures
        /// and exceptions return false with the message in the log instead.
        /// </summary>
        public string ErrorMessage
        {
            get { return strErrMessage; }
        }

        /// <summary>
        /// strExcelFilePath is the workbook passed to Jet as Data Source, while strExcelFileName
        /// becomes the name of the sheet (table) created inside it. The method returns true only
        /// after the sheet is created and every row is inserted. Any exception, including one from
        /// a single row, returns false and leaves the rows already inserted in the workbook.
        /// </summary>
        public bool ExportMaster(string strExcelFilePath, string strExcelFileName)
        {
            // Declared before the try so the finally block can close and dispose them on every
            // exit path, including the early returns.
            OleDbConnection oConnection = new OleDbConnection();
            OleDbCommand oCommand = new OleDbCommand();
            try
            {
                // Cleared before the master query so that an error left over from an earlier call
                // cannot be mistaken for a failure of this one.
                intRetVal = 0;
                strErrorMessage = string.Empty;
                strQuery = string.Empty;
             

                // A DataFetcher on the application connection string; it stays open through the
                // row loop because AssignScheme issues further queries on it.
                df =new DataFetcher(MFCommonFunctions.MFConnString());
                df.CommandTimeOut = 0;

                dtSchemeMaster = new DataTable();
                strQuery = "Exec stp_ExportSchemeMaster";
                // Loads the whole export result set into memory before anything is written to
                // Excel.
                dtSchemeMaster = df.ExecuteTable(strQuery, ref intRetVal, ref strErrorMessage, 0);
                // A failed master query is logged and returns false without touching the workbook
                // or setting ErrorMessage.
                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("ExportSchemeMaster.cs", "ExportAddresses", strErrorMessage, "MF");
                    return false;
                }

                // An empty result is reported through ErrorMessage and no sheet is created.
                if (dtSchemeMaster.Rows.Count == 0)
                {
                    strErrMessage = "No records found for export.";
                    return false;
                }

                // In ADO.NET a CommandTimeout of 0 means the create and insert commands wait
                // without limit.
                oCommand.CommandTimeout=0;

                // Jet 4.0 with Excel 8.0 addresses an .xls workbook. With HDR=YES, the first sheet
                // row holds the column names from the CREATE TABLE below.
                string cnnstr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strExcelFilePath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";

                oConnection.ConnectionString=cnnstr;
                // Opening the connection can fail if the path is unreachable or the provider is
                // not installed. That exception reaches the catch and the method returns false.
                oConnection.Open();

                string strCreate = string.Empty;
                // Every column is char, so the sheet receives text only. Columns are matched by
                // position in the INSERT below, so adding, removing or reordering a column here
                // needs the same change there. If a sheet with this name already exists,
                // ExecuteNonQuery throws and the method returns false.
                strCreate = "Create Table " + strExcelFileName + " (FT_AMC_Code char(15),FT_Scheme_Code char(15),AMC_Scheme_Code char(15),Product_Code char(15),Scheme_Name char(200),Scheme_Bank char(200),Scheme_BankAccNo char(50),BankTransferInFavourOf char(200),Scheme_BankBranch char(100),UnitFace_Value char(5),Business_Day char(10),";
                strCreate += " PLAN char(20),OptionCode char(100),SubOption char(15),Dividend_Reinvestment_Flag char(1),Dividend_DeclareDate char(200),Launch_Date char(200),End_Date char(200),Initial_Purchase_Amount char(25),Minimum_Initial_Multiples_Amount char(25),Minimum_Purchase_Amount_ForNewInvestors char(25),";
                strCreate += " Purchase_Multiples_Amount_ForNewInvestors char(25),AddIn_Investment_Amount_For_ExistingInvestors char(25),Addition_all_investment_Multiples_For_ExistingInvestors char(25),";
                strCreate += " EntryLoad_Percent char(10),EntryLoad_Remark char(255),ExitLoad_Percent char(10),ExitLoad_Remark char(255),Min_Redemption_Amount char(25),Redemption_Multiples_Amount char(25),";
                strCreate += " Min_Balance_Amount char(25),Min_Redemption_Units char(25),Redemption_Multiples_Units char(25),Min_Balance_Units char(25),CutOffTime_Purchase char(50),CutOffTime_Redemption char(50),";
                strCreate += " Purchase_Flag char(1),Redeem_Flag char(1),SIP_Flag char(1),SIP_Frequency char(200),SIP_Monthly_Starting_Dates char(200),SIP_Quarterly_Starting_Dates char(200),SIP_Weekly_Starting_Dates char(200),";
                strCreate += " SIP_Fortnightly_Starting_Dates char(200),SIP_Min_Amt char(25),SIP_Min_Dues char(5),SIP_Max_Dues char(5),SIP_Min_Aggregate_Amt char(25),SIP_Min_Eligible_Amt char(25),";
                strCreate += " Switch_Flag char(1),Switch_strating_date char(200),STP_Flag char(1),STP_Out_Fixed_Available char(1),STP_Out_Cap_App_Available char(1),STP_In_Available char(1),STP_Frequency char(200),";
                strCreate += " STP_Avaliable_Dates_Monthly char(200),STP_Avaliable_Dates_Quarterly char(200),STP_Avaliable_Dates_Weekly char(200),STP_Avaliable_Dates_Fortnightly char(200),STP_Amt_Monthly char(200),";
                strCreate += " STP_Amt_Quarterly char(200),STP_Amt_Weekly char(200),STP_Amt_Fortnightly char(200),STP_Min_Period_Monthly char(5),STP_Min_Period_Quarterly char(5),STP_Min_Period_Weekly char(5),";
                strCreate += " STP_Min_Period_Fortnightly char(5),STP_Min_Balance_Amount char(25),SWP_Flag char(1),SWP_Fixed_Available char(1),SWPCap_App_Available char(1),SWP_Frequency char(200),";
                strCreate += " SWP_Avaliable_Dates_Monthly char(200),SWP_Avaliable_Dates_Quarterly char(200),SWP_Avaliable_Dates_Weekly char(200),SWP_Avaliable_Dates_Fortnightly char(200),SWP_Amount char(25),Min_Months_for_SWP char(5),";
                strCreate += " SWP_Min_Balance_Amount char(25),Holding_Mode char(50),Remarks char(250),IsActive char(1),LockInPeriod char(5),Expenses char(255),TermsConditions char(255),DividendPolicy char(100),FundManager char(50),BenchMarkIndex char(50),AssetAllocationDetails char(50))";

                oCommand.CommandText = strCreate;
                oCommand.Connection = oConnection;
                // Creates the sheet and writes its header row before any data is inserted.
                oCommand.ExecuteNonQuery();


                // This instance is overwritten on the first pass and only has to exist if the loop
                // does not run.
                clsSchemeMaster = new ImportSchemeMaster();
                if (dtSchemeMaster.Rows.Count > 0)
                {
                    foreach (DataRow drSchemeMaster in dtSchemeMaster.Rows)
                    {                        
                        // A null result from AssignScheme, which means the row failed, makes the
                        // property reads below throw, so the whole export stops in the outer
                        // catch.
                        clsSchemeMaster = AssignScheme(drSchemeMaster, df);                                                
                            
                        // The values are listed positionally in CREATE TABLE order, each wrapped
                        // in single quotes. The target is bracketed here but not in the CREATE
                        // statement, so a sheet name that needs brackets will fail at creation
                        // first.
                        strCreate = "INSERT INTO [" + strExcelFileName + "] Values('" + clsSchemeMaster.AMCCode + "','" + clsSchemeMaster.SchemeCode + "','" + clsSchemeMaster.AMCSchemeCode + "','" + clsSchemeMaster.ProductCode + "','" + clsSchemeMaster.SchemeName + "','" + clsSchemeMaster.SchemeBankName +
                                    "','" + clsSchemeMaster.SchemeBankAccountNo + "','" + clsSchemeMaster.BankTransferInFavourOf + "','" + clsSchemeMaster.SchemeBankBranch + "','" + clsSchemeMaster.UnitFaceValue + "','" + clsSchemeMaster.BusinessDay + "','" + clsSchemeMaster.PlanCode +
                                    "','" + clsSchemeMaster.OptionCode + "','" + clsSchemeMaster.SubOptionCode + "','" + clsSchemeMaster.DivReInvestFlag + "','" + clsSchemeMaster.DividendDeclareDate + "','" + clsSchemeMaster.LaunchDate + "','" + clsSchemeMaster.EndDate + "','" + clsSchemeMaster.IntialPurchaseAmount + "','" + clsSchemeMaster.MinInitialMultiplesAmount + "','" + clsSchemeMaster.MinPurchaseAmountForNewInvestors +
                                    "','" + clsSchemeMaster.PurchaseMultiplesAmountForNewInvestors + "','" + clsSchemeMaster.AddInInvestmentAmountForExistingInvestors + "','" + clsSchemeMaster.AdditionAllInvestmentMultiplesForExistingInvestors + "',";

                        // Entry and exit load percent and remark columns follow the new and
                        // existing investor amount columns.
                        strCreate = strCreate + "'" + clsSchemeMaster.EntryLoad + "','" + clsSchemeMaster.EntryLoadInstruction + "','" + clsSchemeMaster.ExitLoad + "','" + clsSchemeMaster.ExitLoadInstruction + "',";

                        strCreate = strCreate + "'" + clsSchemeMaster.MinRedeemAmount + "','" + clsSchemeMaster.RedeemMultiplesAmount + "','" + clsSchemeMaster.MinBalanceAmount + "','" + clsSchemeMaster.MinRedeemUnits +
                                 "','" + clsSchemeMaster.RedeemMultiplesUnits + "','" + clsSchemeMaster.MinBalanceUnits + "',";

                        strCreate = strCreate + "'" + clsSchemeMaster.PurchaseCutOffTime + "','" + clsSchemeMaster.RedeemCutOffTime + "','" + clsSchemeMaster.PurchaseFlag + "','" + clsSchemeMaster.RedeemFlag + "',";
                        strCreate = strCreate + "'" + clsSchemeMaster.SIPFlag + "','" + clsSchemeMaster.SIPFreq + "','" + clsSchemeMaster.SIPMonthlyStartingDate + "','" + clsSchemeMaster.SIPQuarterlyStartingDate + "','" + clsSchemeMaster.SIPWeeklyStartingDate + "','" + clsSchemeMaster.SIPFortnightlyStartingDate +
                                 "','" + clsSchemeMaster.SIPMinAmt + "','" + clsSchemeMaster.SIPMinDues + "','" + clsSchemeMaster.SIPMaxDues + "','" + clsSchemeMaster.SIPMinAggAmt + "','" + clsSchemeMaster.SIPMinEliAmt + "',";

                        strCreate = strCreate + "'" + clsSchemeMaster.SwitchFlag + "','" + clsSchemeMaster.SwitchStartingDate + "','" + clsSchemeMaster.STPFlag + "','" + clsSchemeMaster.STPOutFixAppFlag + "','" + clsSchemeMaster.STPOutCapAppFlag +
                                 "','" + clsSchemeMaster.STPInFlag + "','" + clsSchemeMaster.STPFreq + "','" + clsSchemeMaster.STPMonthlyStartingDate + "','" + clsSchemeMaster.STPQuarterlyStartingDate + "','" + clsSchemeMaster.STPWeeklyStartingDate + "','" + clsSchemeMaster.STPFortnightlyStartingDate +
                                 "','" + clsSchemeMaster.STPMonthlyMinAmt + "','" + clsSchemeMaster.STPQuarterlyMinAmt + "','" + clsSchemeMaster.STPWeeklyMinAmt + "','" + clsSchemeMaster.STPFortnightlyMinAmt +
                                 "','" + clsSchemeMaster.STPMonthlyMinPeriod + "','" + clsSchemeMaster.STPQuarterlyMinPeriod + "','" + clsSchemeMaster.STPWeeklyMinPeriod + "','" + clsSchemeMaster.STPFortnightlyMinPeriod + "','" + clsSchemeMaster.STPMinBalAmt + "','" + clsSchemeMaster.SWPFlag + "',";

                        strCreate = strCreate + "'" + clsSchemeMaster.SWPFixAppFlag + "','" + clsSchemeMaster.SWPCapAppFlag + "','" + clsSchemeMaster.SWPFreq + "','" + clsSchemeMaster.SWPMonthlyStartingDate + "','" + clsSchemeMaster.SWPQuarterlyStartingDate + "','" + clsSchemeMaster.SWPWeeklyStartingDate +
                                 "','" + clsSchemeMaster.SWPFortnightlyStartingDate + "','" + clsSchemeMaster.SWPAmt + "','" + clsSchemeMaster.SWPMinInstall + "','" + clsSchemeMaster.SWPMinBalAmt + "',";
 
                        // DeleteFlag fills the IsActive column. After the last value the statement
                        // is closed with the final parenthesis.
                        strCreate = strCreate + "'" + clsSchemeMaster.HoldingMode + "','" + clsSchemeMaster.Remark + "','" + clsSchemeMaster.DeleteFlag + "','" + clsSchemeMaster.LockInPeriod + "','" + clsSchemeMaster.Expenses + "','" + clsSchemeMaster.TermsCondition + "','" + clsSchemeMaster.DividendPolicy + "','" + clsSchemeMaster.FundManagername + "','" + clsSchemeMaster.BenchMarkIndex + "','" + clsSchemeMaster.AssetAllocationDetails + "')";
                        
                        
                        // One INSERT per row on the shared command, so any failing row aborts the
                        // rest.
                        oCommand.CommandText = strCreate;
                        oCommand.Connection = oConnection;
                        oCommand.ExecuteNonQuery();
                        // Counts a row only after its INSERT succeeds.
                        intNoOfRecords = intNoOfRecords + 1;
                        
                    }
                }
                // Reached only after the loop, which runs at least once because empty results
                // returned earlier. This guards the count of rows actually written.
                if (intNoOfRecords <= 0)
                {
                    strErrMessage = "No Records found.";
                    return false ;
                }

                // Closed here on success, then closed again in finally. A second Close on an
                // OleDbConnection is allowed.
                oConnection.Close();
                oCommand.Dispose();


                return true;
            }
            catch (Exception e)
            {
                // Logs the full exception text, including its stack trace, and returns false
                // without setting ErrorMessage.
                LogWriter.WriteLog("ExportSchemeMaster.cs", "ExportAddresses()", e.ToString(), "MF");
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns before the workbook connection
                // was ever opened.
                oConnection.Close();
                oCommand.Dispose();
                // Closes the database connection that AssignScheme also used, so the DataFetcher
                // is not released until every row has been processed.
                if (df != null)
                    if(df.IsConnected)
                        df.CloseConnection();
            }
        }
        /// <summary>
        /// Builds one export-ready ImportSchemeMaster from a master row and returns null if any
        /// step throws. It reads raw columns, runs text fields through ReplaceApostrophe, reformats
        /// the dates, and maps the 1 flags to Y or N. For each enabled facility (SIP, SWP, STP) it
        /// queries the detail procedure, and for each disabled one it blanks or sets to NA the
        /// related amounts. df must be open, and the intRetVal and strErrorMessage fields are
        /// overwritten.
        /// </summary>
        private ImportSchemeMaster AssignScheme(DataRow drSchemeData, DataFetcher df)
        {
            try 
            {
                // A DBNull column turns into an empty string through ToString, so missing values
                // reach the later checks as "".
                ImportSchemeMaster clsScheme = new ImportSchemeMaster();
                clsScheme.AMCCode = drSchemeData["sAMCCode"].ToString();
                clsScheme.SchemeCode = drSchemeData["sSchemeCode"].ToString();
                clsScheme.AMCSchemeCode = drSchemeData["sAMCSchemeCode"].ToString();
                clsScheme.ProductCode = drSchemeData["sProductCode"].ToString();
                clsScheme.SchemeName = drSchemeData["sSchemeName"].ToString();
                clsScheme.PlanCode = drSchemeData["sPlanCode"].ToString();
                clsScheme.OptionCode = drSchemeData["sOptionCode"].ToString();
                clsScheme.SubOptionCode = drSchemeData["sSubOptionCode"].ToString();
                clsScheme.DeleteFlag = drSchemeData["nDeleteFlag"].ToString();
                clsScheme.OpenCloseType = drSchemeData["sOpenCloseType"].ToString();
                clsScheme.HoldingMode = drSchemeData["sHoldingMode"].ToString();
                clsScheme.Expenses = drSchemeData["sExpenses"].ToString();
                clsScheme.Remark = drSchemeData["sRemark"].ToString();
                clsScheme.LockInPeriod = drSchemeData["sLockInPeriod"].ToString();
                clsScheme.TermsCondition = drSchemeData["sTermsCondition"].ToString();
                clsScheme.BusinessDay = drSchemeData["sBusinessDay"].ToString();
                
                clsScheme.PurchaseCutOffTime = drSchemeData["sPurchaseCutOffTime"].ToString();
                // Amount columns pass through Utils.tryAmountParse. If the purchase or redeem flag
                // later proves off, these results are replaced with NA.
                clsScheme.IntialPurchaseAmount = Utils.tryAmountParse(drSchemeData["nIntialPurchaseAmount"].ToString());
                clsScheme.MinInitialMultiplesAmount = Utils.tryAmountParse(drSchemeData["nMinInitialMultiplesAmount"].ToString());
                clsScheme.MinPurchaseAmountForNewInvestors = Utils.tryAmountParse(drSchemeData["nMinPurchaseAmountForNewInvestors"].ToString());
                clsScheme.PurchaseMultiplesAmountForNewInvestors = Utils.tryAmountParse(drSchemeData["nPurchaseMultiplesAmountForNewInvestors"].ToString());
                clsScheme.AddInInvestmentAmountForExistingInvestors = Utils.tryAmountParse(drSchemeData["nAddInInvestmentAmountForExistingInvestors"].ToString());
                clsScheme.AdditionAllInvestmentMultiplesForExistingInvestors = Utils.tryAmountParse(drSchemeData["nAdditionAllInvestmentMultiplesForExistingInvestors"].ToString());

                clsScheme.RedeemCutOffTime = drSchemeData["sRedeemCutOffTime"].ToString();
                clsScheme.MinRedeemAmount = Utils.tryAmountParse(drSchemeData["nMinRedeemAmount"].ToString());
                clsScheme.RedeemMultiplesAmount = Utils.tryAmountParse(drSchemeData["nRedeemMultiplesAmount"].ToString());
                clsScheme.MinBalanceAmount = Utils.tryAmountParse(drSchemeData["nMinBalanceAmount"].ToString());
                clsScheme.MinRedeemUnits = Utils.tryAmountParse(drSchemeData["nMinRedeemUnits"].ToString());
                clsScheme.RedeemMultiplesUnits = Utils.tryAmountParse(drSchemeData["nRedeemMultiplesUnits"].ToString());
                clsScheme.MinBalanceUnits = Utils.tryAmountParse(drSchemeData["nMinBalanceUnits"].ToString());

                clsScheme.PurchaseFlag = drSchemeData["nPurchaseFlag"].ToString();
                clsScheme.RedeemFlag = drSchemeData["nRedeemFlag"].ToString();
                clsScheme.SIPFlag = drSchemeData["nSIPFlag"].ToString();
                clsScheme.SWPFlag = drSchemeData["nSWPFlag"].ToString();
                clsScheme.STPFlag = drSchemeData["nSTPFlag"].ToString();
                clsScheme.SwitchFlag = drSchemeData["nSwitchFlag"].ToString();

                clsScheme.EntryLoad = drSchemeData["nEntryLoad"].ToString();
                clsScheme.EntryLoadInstruction = drSchemeData["sEntryLoadInstruction"].ToString();
                clsScheme.ExitLoad = drSchemeData["nExitLoad"].ToString();
                clsScheme.ExitLoadInstruction = drSchemeData["sExitLoadInstruction"].ToString();
                clsScheme.DividendDeclareDate = drSchemeData["sDividendDeclareDate"].ToString();
                clsScheme.DividendPolicy = drSchemeData["sDividendPolicy"].ToString();
                clsScheme.DivReInvestFlag = drSchemeData["nDivReInvestFlag"].ToString();
                // The dates hold the DataRow value's text form here and are reparsed and
                // reformatted further down.
                clsScheme.LaunchDate =drSchemeData["dtLaunchDate"].ToString();
                clsScheme.EndDate = drSchemeData["dtEndDate"].ToString();
                clsScheme.FundManagername = drSchemeData["sFundManagerName"].ToString();
                clsScheme.BenchMarkIndex = drSchemeData["sBenchmarkIndex"].ToString();
                clsScheme.AssetAllocationDetails = drSchemeData["sAssetAllocationDetails"].ToString();
                clsScheme.SchemeBankName = drSchemeData["sSchemeBankName"].ToString();
                clsScheme.SchemeBankAccountNo = drSchemeData["sSchemeBankAccountNo"].ToString();
                clsScheme.BankTransferInFavourOf = drSchemeData["sBankTransferInFavourOf"].ToString();
                clsScheme.SchemeBankBranch = drSchemeData["sSchemeBankBranch"].ToString();
                clsScheme.UnitFaceValue = drSchemeData["nUnitFaceValue"].ToString();

                // Trim runs before TrimEnd, so " Monthly/Quarterly/ " becomes "Monthly/Quarterly";
                // a trailing slash hidden behind spaces is removed as well.
                clsScheme.SIPFreq = drSchemeData["sSIPFreq"].ToString().Trim().TrimEnd('/');
                clsScheme.SIPMinAmt = Utils.tryAmountParse(drSchemeData["sSIPMinAmount"].ToString());

                clsScheme.SIPMinDues = Utils.tryAmountParse(drSchemeData["sSIPMinDues"].ToString());
                clsScheme.SIPMaxDues = Utils.tryAmountParse(drSchemeData["sSIPMaxDues"].ToString());

                // Preset to blank so that each frequency the SIP detail query does not return, or
                // a failed query, leaves an empty cell rather than a stale value.
                clsScheme.SIPMonthlyStartingDate = "";
                clsScheme.SIPQuarterlyStartingDate = "";
                clsScheme.SIPWeeklyStartingDate = "";
                clsScheme.SIPFortnightlyStartingDate = "";
                clsScheme.SIPMinAggAmt = Utils.tryAmountParse(drSchemeData["sSIPMinAggAmount"].ToString());
                clsScheme.SIPMinEliAmt = Utils.tryAmountParse(drSchemeData["sSIPMinEligibleAmount"].ToString());

                // Same trimming as SIP frequency; the fixed and capital-appreciation flags are raw
                // here and turned into Y or N near the end.
                clsScheme.SWPFreq = drSchemeData["sSWPFreq"].ToString().Trim().TrimEnd('/');
                clsScheme.SWPFixAppFlag = drSchemeData["sSWPFixedFlag"].ToString();
                clsScheme.SWPCapAppFlag = drSchemeData["sSWPCapAppFlag"].ToString();
                clsScheme.SWPMonthlyStartingDate = "";
                clsScheme.SWPQuarterlyStartingDate ="";
                clsScheme.SWPWeeklyStartingDate = "";
                clsScheme.SWPFortnightlyStartingDate = "";
                clsScheme.SWPAmt =Utils.tryAmountParse(drSchemeData["sSWPAmount"].ToString());
                clsScheme.SWPMinInstall = Utils.tryAmountParse(drSchemeData["sSWPMinMonths"].ToString());
                clsScheme.SWPMinBalAmt = Utils.tryAmountParse(drSchemeData["sSWPMinBalanceAmount"].ToString());

                clsScheme.STPFreq = drSchemeData["sSTPFreq"].ToString().Trim().TrimEnd('/');
                clsScheme.STPOutFixAppFlag = drSchemeData["sSTPOutFixedFlag"].ToString();
                clsScheme.STPOutCapAppFlag = drSchemeData["sSTPOuCapAppFlag"].ToString();
                clsScheme.STPInFlag = drSchemeData["sSTPInFlag"].ToString();
                // All four STP frequencies start blank for amount, period and date, and only
                // frequencies present in the STP detail rows are filled in.
                clsScheme.STPMonthlyStartingDate = "";
                clsScheme.STPQuarterlyStartingDate = "";
                clsScheme.STPWeeklyStartingDate = "";
                clsScheme.STPMonthlyMinAmt = "";
                clsScheme.STPQuarterlyMinAmt = "";
                clsScheme.STPWeeklyMinAmt = "";
                clsScheme.STPMonthlyMinPeriod = "";
                clsScheme.STPQuarterlyMinPeriod = "";
                clsScheme.STPWeeklyMinPeriod = "";
                clsScheme.STPFortnightlyMinAmt = "";
                clsScheme.STPFortnightlyMinPeriod = "";
                clsScheme.STPFortnightlyStartingDate = "";
                // The one STP amount read from the master row; it becomes NA if STP is off.
                clsScheme.STPMinBalAmt = Utils.tryAmountParse(drSchemeData["sSTPMinBalanceAmount"].ToString());

                clsScheme.SwitchStartingDate = drSchemeData["sSwitchStartingDate"].ToString();

                // These text fields pass through Utils.ReplaceApostrophe before they are embedded
                // between single quotes in the INSERT.
                clsScheme.SchemeName = Utils.ReplaceApostrophe(clsScheme.SchemeName);
                clsScheme.PlanCode = Utils.ReplaceApostrophe(clsScheme.PlanCode);
                clsScheme.OptionCode = Utils.ReplaceApostrophe(clsScheme.OptionCode);
                clsScheme.SubOptionCode = Utils.ReplaceApostrophe(clsScheme.SubOptionCode);
                clsScheme.FundManagername = Utils.ReplaceApostrophe(clsScheme.FundManagername);
                clsScheme.BenchMarkIndex = Utils.ReplaceApostrophe(clsScheme.BenchMarkIndex);
                clsScheme.AssetAllocationDetails = Utils.ReplaceApostrophe(clsScheme.AssetAllocationDetails);
                clsScheme.BankTransferInFavourOf = Utils.ReplaceApostrophe(clsScheme.BankTransferInFavourOf);
                clsScheme.SchemeBankAccountNo = Utils.ReplaceApostrophe(clsScheme.SchemeBankAccountNo);
                clsScheme.SchemeBankBranch = Utils.ReplaceApostrophe(clsScheme.SchemeBankBranch);
                clsScheme.SchemeBankName = Utils.ReplaceApostrophe(clsScheme.SchemeBankName);
                clsScheme.EntryLoad = Utils.ReplaceApostrophe(clsScheme.EntryLoad);
                clsScheme.EntryLoadInstruction = Utils.ReplaceApostrophe(clsScheme.EntryLoadInstruction);
                clsScheme.ExitLoad = Utils.ReplaceApostrophe(clsScheme.ExitLoad);
                clsScheme.ExitLoadInstruction = Utils.ReplaceApostrophe(clsScheme.ExitLoadInstruction);
                clsScheme.DividendDeclareDate = Utils.ReplaceApostrophe(clsScheme.DividendDeclareDate);
                clsScheme.DividendPolicy = Utils.ReplaceApostrophe(clsScheme.DividendPolicy);
                clsScheme.PurchaseCutOffTime = Utils.ReplaceApostrophe(clsScheme.PurchaseCutOffTime);
                clsScheme.RedeemCutOffTime = Utils.ReplaceApostrophe(clsScheme.RedeemCutOffTime);
                clsScheme.Expenses = Utils.ReplaceApostrophe(clsScheme.Expenses);
                clsScheme.Remark = Utils.ReplaceApostrophe(clsScheme.Remark);
                clsScheme.BusinessDay = Utils.ReplaceApostrophe(clsScheme.BusinessDay);
                clsScheme.LockInPeriod = Utils.ReplaceApostrophe(clsScheme.LockInPeriod);
                clsScheme.HoldingMode = Utils.ReplaceApostrophe(clsScheme.HoldingMode);
                clsScheme.OpenCloseType = Utils.ReplaceApostrophe(clsScheme.OpenCloseType);
                clsScheme.TermsCondition = Utils.ReplaceApostrophe(clsScheme.TermsCondition);

                // Parses the text form of the stored date and reformats it, so 7 March 2005
                // becomes "07-Mar-2005". An empty value from DBNull cannot be parsed, so the catch
                // returns null for the row. The month abbreviation follows the current culture.
                clsScheme.LaunchDate = Convert.ToDateTime(clsScheme.LaunchDate).ToString("dd-MMM-yyyy");
                // A launch date that formats to 01-Jan-1980 is exported as an empty cell; the
                // comparison is on the formatted text.
                if (clsScheme.LaunchDate == "01-Jan-1980") clsScheme.LaunchDate = "";
                clsScheme.EndDate = Convert.ToDateTime(clsScheme.EndDate).ToString("dd-MMM-yyyy");
                if (clsScheme.EndDate == "01-Jan-1980") clsScheme.EndDate = "";

                // A face value equal to zero, such as "0" or "0.00", is exported blank. Empty or
                // non-numeric text throws and the row becomes null.
                if (Convert.ToDecimal(clsScheme.UnitFaceValue) == 0) clsScheme.UnitFaceValue = "";

                // Only the exact text "1" means purchase is on and gives Y. Anything else,
                // including "0" or an empty value, gives N, and all six purchase amount columns
                // are replaced with NA.
                if (clsScheme.PurchaseFlag == "1") clsScheme.PurchaseFlag = "Y"; else { clsScheme.PurchaseFlag = "N"; clsScheme.IntialPurchaseAmount = "NA"; clsScheme.MinInitialMultiplesAmount = "NA"; clsScheme.MinPurchaseAmountForNewInvestors = "NA"; clsScheme.PurchaseMultiplesAmountForNewInvestors = "NA"; clsScheme.AddInInvestmentAmountForExistingInvestors = "NA"; clsScheme.AdditionAllInvestmentMultiplesForExistingInvestors = "NA"; }
                // Same rule for redemption: anything but "1" gives N and sets the six redemption
                // amount and unit columns to NA.
                if (clsScheme.RedeemFlag == "1") clsScheme.RedeemFlag = "Y"; else { clsScheme.RedeemFlag = "N"; clsScheme.MinRedeemAmount = "NA"; clsScheme.RedeemMultiplesAmount = "NA"; clsScheme.MinBalanceAmount = "NA"; clsScheme.MinRedeemUnits = "NA"; clsScheme.RedeemMultiplesUnits = "NA"; clsScheme.MinBalanceUnits = "NA"; } 
                
                // When SIP is on, the starting dates come from a separate detail query. When it is
                // off, the amounts become NA and the frequency and dates are blanked.
                if (clsScheme.SIPFlag == "1")
                {
                    clsScheme.SIPFlag = "Y";
                    intRetVal = 0;
                    strErrorMessage = string.Empty;
                    strQuery = string.Empty;
                    DataSet dsSIPDetails = new DataSet();
                    // The scheme code is trimmed and any single quote doubled before it is placed
                    // inside the quoted procedure argument.
                    strQuery = "Exec stp_GetSchemeSIPDetails '" + clsScheme.SchemeCode.Trim().Replace("'", "''") + "'";
                    dsSIPDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrorMessage);
                    // A failed detail query is logged only; the row is still exported with the SIP
                    // dates left blank.
                    if (intRetVal != 0)
                    {
                        LogWriter.WriteLog("ExportSchemeMaster.cs", "stp_GetSchemeSIPDetails", strErrorMessage, "MF");
                    }
                    else
                    {
                        // Reads the second table of the result set, so a result with fewer than
                        // two tables throws and the catch returns null.
                        if (dsSIPDetails.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow dr in dsSIPDetails.Tables[1].Rows)
                            {
                                // Frequency names must match exactly after trimming; any other
                                // value is ignored. If two rows share a frequency, the later row's
                                // date wins.
                                if (dr["sSIPFreq"].ToString().Trim() == "Monthly")
                                {
                                    clsScheme.SIPMonthlyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSIPFreq"].ToString().Trim() == "Quarterly")
                                {
                                    clsScheme.SIPQuarterlyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSIPFreq"].ToString().Trim() == "Weekly")
                                {
                                    clsScheme.SIPWeeklyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSIPFreq"].ToString().Trim() == "Fortnightly")
                                {
                                    clsScheme.SIPFortnightlyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                                }                        
                            }
                        }
                    }
                }
                else
                {
                    // Every SIP amount column gets NA, while the frequency and starting date
                    // columns get an empty string.
                    clsScheme.SIPFlag = "N";
                    clsScheme.SIPMinAmt = "NA";
                    clsScheme.SIPMinDues = "NA";
                    clsScheme.SIPMaxDues = "NA";
                    clsScheme.SIPMinAggAmt = "NA";
                    clsScheme.SIPMinEliAmt = "NA";

                    clsScheme.SIPFreq = "";
                    clsScheme.SIPMonthlyStartingDate = "";
                    clsScheme.SIPQuarterlyStartingDate ="";
                    clsScheme.SIPWeeklyStartingDate = "";
                    clsScheme.SIPFortnightlyStartingDate = "";
                }

                // SWP follows the SIP pattern. The fixed and capital-appreciation flags stay raw
                // inside this branch and are converted to Y or N further down.
                if (clsScheme.SWPFlag == "1")
                {
                    clsScheme.SWPFlag = "Y";
                    intRetVal = 0;
                    strErrorMessage = string.Empty;
                    strQuery = string.Empty;
                    DataSet dsSWPDetails = new DataSet();
                    // The scheme code is quoted the same way as for the SIP query.
                    strQuery = "Exec stp_GetSchemeSWPDetails '" + clsScheme.SchemeCode.Trim().Replace("'", "''") + "'";
                    dsSWPDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrorMessage);
                    if (intRetVal != 0)
                    {
                        LogWriter.WriteLog("ExportSchemeMaster.cs", "stp_GetSchemeSIPDetails", strErrorMessage, "MF");
                    }
                    else
                    {
                        // Like the SIP case, this uses the second table and throws, giving a null
                        // row, if it is missing.
                        if (dsSWPDetails.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow dr in dsSWPDetails.Tables[1].Rows)
                            {
                                // Weekly, Monthly, Quarterly and Fortnightly each set their own
                                // date; other frequencies are skipped and a repeated frequency
                                // keeps the last date.
                                if (dr["sSWPFreq"].ToString().Trim() == "Weekly")
                                {
                                    clsScheme.SWPWeeklyStartingDate = dr["sSWPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSWPFreq"].ToString().Trim() == "Monthly")
                                {
                                    clsScheme.SWPMonthlyStartingDate = dr["sSWPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSWPFreq"].ToString().Trim() == "Quarterly")
                                {
                                    clsScheme.SWPQuarterlyStartingDate = dr["sSWPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSWPFreq"].ToString().Trim() == "Fortnightly")
                                {
                                    clsScheme.SWPFortnightlyStartingDate = dr["sSWPStartDate"].ToString().Trim();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The starting dates need no reset here because they were preset to blank
                    // above. Setting the sub-flags to "N" makes the later 1-to-Y mapping leave
                    // them as N.
                    clsScheme.SWPFlag = "N";
                    clsScheme.SWPFixAppFlag = "N";
                    clsScheme.SWPCapAppFlag = "N";
                    clsScheme.SWPFreq = "";
                    clsScheme.SWPAmt = "NA";
                    clsScheme.SWPMinInstall = "NA";
                    clsScheme.SWPMinBalAmt = "NA";
                }

                // STP also fills a minimum amount and period per frequency from the detail rows,
                // not just a starting date.
                if (clsScheme.STPFlag == "1")
                {
                    clsScheme.STPFlag = "Y";
                    intRetVal = 0;
                    strErrorMessage = string.Empty;
                    strQuery = string.Empty;
                    DataSet dsSTPDetails = new DataSet();
                    strQuery = "Exec stp_GetSchemeSTPDetails '" + clsScheme.SchemeCode.Trim().Replace("'", "''") + "'";
                    dsSTPDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrorMessage);
                    if (intRetVal != 0)
                    {
                        LogWriter.WriteLog("ExportSchemeMaster.cs", "stp_GetSchemeSIPDetails", strErrorMessage, "MF");
                    }
                    else
                    {
                        // The second table again, with the same null-row outcome if it is absent.
                        if (dsSTPDetails.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow dr in dsSTPDetails.Tables[1].Rows)
                            {
                                // Each matched frequency sets its amount, period and date
                                // together, so the three cells for one frequency always come from
                                // the same detail row.
                                if (dr["sSTPFreq"].ToString().Trim() == "Weekly")
                                {
                                    clsScheme.STPWeeklyMinAmt = Utils.tryAmountParse(dr["sSTPMinAmt"].ToString().Trim());
                                    clsScheme.STPWeeklyMinPeriod = Utils.tryAmountParse(dr["sSTPMinPeriod"].ToString().Trim());
                                    clsScheme.STPWeeklyStartingDate = dr["sSTPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSTPFreq"].ToString().Trim() == "Monthly")
                                {
                                    clsScheme.STPMonthlyMinAmt = Utils.tryAmountParse(dr["sSTPMinAmt"].ToString().Trim());
                                    clsScheme.STPMonthlyMinPeriod = Utils.tryAmountParse(dr["sSTPMinPeriod"].ToString().Trim());
                                    clsScheme.STPMonthlyStartingDate = dr["sSTPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSTPFreq"].ToString().Trim() == "Quarterly")
                                {
                                    clsScheme.STPQuarterlyMinAmt = Utils.tryAmountParse(dr["sSTPMinAmt"].ToString().Trim());
                                    clsScheme.STPQuarterlyMinPeriod = Utils.tryAmountParse(dr["sSTPMinPeriod"].ToString().Trim());
                                    clsScheme.STPQuarterlyStartingDate = dr["sSTPStartDate"].ToString().Trim();
                                }
                                else if (dr["sSTPFreq"].ToString().Trim() == "Fortnightly")
                                {
                                    clsScheme.STPFortnightlyMinAmt = Utils.tryAmountParse(dr["sSTPMinAmt"].ToString().Trim());
                                    clsScheme.STPFortnightlyMinPeriod = Utils.tryAmountParse(dr["sSTPMinPeriod"].ToString().Trim());
                                    clsScheme.STPFortnightlyStartingDate = dr["sSTPStartDate"].ToString().Trim();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Every STP amount and period column gets NA; the starting dates stay at the
                    // blanks preset above.
                    clsScheme.STPFlag = "N";
                    clsScheme.STPOutCapAppFlag = "N";
                    clsScheme.STPOutFixAppFlag = "N";
                    clsScheme.STPInFlag = "N";
                    clsScheme.STPFreq = "";
                    clsScheme.STPMonthlyMinAmt = "NA";
                    clsScheme.STPQuarterlyMinAmt = "NA";
                    clsScheme.STPWeeklyMinAmt = "NA";
                    clsScheme.STPFortnightlyMinAmt = "NA";
                    clsScheme.STPMonthlyMinPeriod = "NA";
                    clsScheme.STPQuarterlyMinPeriod = "NA";
                    clsScheme.STPWeeklyMinPeriod = "NA";
                    clsScheme.STPFortnightlyMinPeriod = "NA";
                    clsScheme.STPMinBalAmt = "NA";
                }

                // The same 1-to-Y rule for the remaining flags. For SWP and STP sub-flags already
                // forced to "N" in the disabled branches, the result stays N.
                if (clsScheme.SwitchFlag == "1") clsScheme.SwitchFlag = "Y"; else clsScheme.SwitchFlag = "N";
                if (clsScheme.DivReInvestFlag == "1") clsScheme.DivReInvestFlag = "Y"; else clsScheme.DivReInvestFlag = "N";
                if (clsScheme.SWPCapAppFlag == "1") clsScheme.SWPCapAppFlag = "Y"; else clsScheme.SWPCapAppFlag = "N";
                if (clsScheme.SWPFixAppFlag == "1") clsScheme.SWPFixAppFlag = "Y"; else clsScheme.SWPFixAppFlag = "N";
                if (clsScheme.STPOutCapAppFlag == "1") clsScheme.STPOutCapAppFlag = "Y"; else clsScheme.STPOutCapAppFlag = "N";
                if (clsScheme.STPOutFixAppFlag == "1") clsScheme.STPOutFixAppFlag = "Y"; else clsScheme.STPOutFixAppFlag = "N";
                if (clsScheme.STPInFlag == "1") clsScheme.STPInFlag = "Y"; else clsScheme.STPInFlag = "N";

                	
                // Returned with every export field filled with text, blank or NA, in the form the
                // INSERT in ExportMaster expects.
                return clsScheme ;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message. The null return makes
                // ExportMaster fail on this row and end the export.
                LogWriter.WriteLog("ExportSchemeMaster.cs", "AssignScheme", ex.StackTrace.ToString(), "MF");
                return null;
            }
        }

    }
}
