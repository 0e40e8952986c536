/*
 * Imports a CSV file of client credit and debit amounts into fund balances, one line at a time.
 * ParseData reads column positions from LoadFormatData, splits each line, skips a header line, and
 * validates the client id and both amounts. It also checks that a debit does not exceed the
 * available product balance plus the credit on the same line. Failed rows have their reasons
 * written to the end-user log under a row banner and are counted as failed. Valid rows go to
 * FundDetails.CreditDebitFundUpload, whose result decides success or failure. TotalRecords,
 * SucessRecords, FailedRecords, strFileName and TimeStamp are members of the ParserCSV base.
 */
namespace MFComp
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;

  
    /// <summary>
    /// The column map and admin id are kept in fields for the length of one ParseData call. The
    /// column map links USERID, CREDITAMOUNT and DEBITAMOUNT to 1-based positions, and its Count
    /// also sets how many fields SplitCsv is asked for.
    /// </summary>
    public class FileParserFundUpload : ParserCSV
    {
        //Holds File properties Table
        private Hashtable htFileFormatData = null;

       //Holds variable for Admin Id 
        private string strAdmin = "";

        //Procecce Data

        public void ParseData(string strAdmin, bool bOdinUser)
        {


            // A missing file, a format entry that does not parse as an int, or a split row shorter
            // than a position throws into the catch at the end, which logs only the message and
            // leaves the counters at the values reached so far.
            try
            {
                #region Variable Declaration
                //Assigning value in Global Variable
                this.strAdmin = strAdmin;

                //Initialize Local Variable
                htFileFormatData = LoadFormatData();

                // FileMode.Open requires the file to exist already; if it does not, control goes
                // straight to the catch and no row is counted.
                System.IO.FileStream fsRecords = new System.IO.FileStream(this.strFileName, System.IO.FileMode.Open);
                System.IO.StreamReader strmRecords = new System.IO.StreamReader(fsRecords);
                string strBuffer;
                string[] strSplitRow = null;
                string strClientID = "";
                string strCreditAmt = "";
                string strDebitAmt = "";
                string strAMCCode = "C";
                string strRTACode = "D";

               //Set Flag
                bool blnProcessRecord = true;

                // Reused for each column's 1-based position; the array index is intOrder - 1, so a
                // USERID position of 1 reads field 0.
                int intOrder = 0;
                #endregion

                System.Text.StringBuilder strTimeStamp = new StringBuilder();
                // Writes a heading with the current 24-hour time, such as 09:05:07, before any
                // line is read; each failed row's reasons are logged under it.
                strTimeStamp.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                strTimeStamp.Append("IMPORT FAILED FOR - IMPORT FUND UPLOAD");
                MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, strTimeStamp.ToString());

                //Reading File type 2
                while ((strBuffer = strmRecords.ReadLine()) != null)
                {
                    
                    // The flag starts true for each line, and any failed check below turns it off.
                    // The checks keep running, so one row can log several reasons.
                    blnProcessRecord = true;

                    //Enter Error Message for user
                    StringBuilder sbErrorLine = new StringBuilder();
                    // The banner uses TotalRecords + 2 before the increment, so the first counted
                    // line is reported as ROW 2 whether or not the file has a header line.
                    sbErrorLine.Append("\r\n====== FOR ROW : " + (TotalRecords + 2) + " ========");
                    TotalRecords++;

                    // An empty line is flagged here, but the column reads below still run on the
                    // split result, which has an empty field for each column that the line lacks.
                    if (strBuffer == "")
                    {
                        sbErrorLine.Append("\r\n- All fields are blank in record.");
                        blnProcessRecord = false;
                    }

                    //Split CSV string
                    strSplitRow = Utils.SplitCsv(strBuffer, htFileFormatData.Count);

                    //Fetch Client Id
                    intOrder = int.Parse(htFileFormatData["USERID"].ToString());
                    // The three cells are read before the header test because the header is
                    // recognised only by their values.
                    strClientID = strSplitRow[intOrder - 1];

                    //Fetch Credit Amount

                    intOrder = int.Parse(htFileFormatData["CREDITAMOUNT"].ToString());
                    strCreditAmt = strSplitRow[intOrder - 1];

                    //Fetch Debit Amount

                    intOrder = int.Parse(htFileFormatData["DEBITAMOUNT"].ToString());
                    strDebitAmt = strSplitRow[intOrder - 1];

                    //Do Not process the Header Line
                    if (strClientID.Trim() == "UserId" && strCreditAmt.Trim() == "Credit Amount" && strDebitAmt.Trim() == "Debit Amount")
                    {
                        // The header line is uncounted again and writes no log entry. It is
                        // recognised only when all three trimmed cells exactly equal the expected
                        // titles, so a header with other wording is validated as data.
                        this.TotalRecords--;
                        continue;
                    }

                    #region Validation

                    //Validate ClientId
                    if (string.IsNullOrEmpty(strClientID.Trim()))
                    {
                        // A blank id fails the row, but the client details lookup further down
                        // still runs with it.
                        sbErrorLine.Append("\r\n- Client Id is not provided.");
                        blnProcessRecord = false;
                    }
                    else
                    {
                        // blnFlag holds back the database check when the id already failed the
                        // length or character test.
                        bool blnFlag = true;

                        if (strClientID.Trim().Length > 10)
                        {
                            sbErrorLine.Append("\r\n- Client Id contains more than 10 characters.");
                            blnProcessRecord = false;
                            blnFlag = false;
                        }
                        if (!(MFValidation.ContainSpecialCharacters(strClientID.Trim(), "N")))
                        {
                            sbErrorLine.Append("\r\n- Client Id contains invalid characters.");
                            blnProcessRecord = false;
                            blnFlag = false;
                        }

                        if (blnFlag == true)
                        {
                            // Validity and activity are checked against the admin id stored at the
                            // start of this call.
                            if (!(MFCommonFunctions.ClientIdIsValid(strClientID,strAdmin)))
                            {
                                sbErrorLine.Append("\r\n- Client ID is either invalid or inactive.");
                                blnProcessRecord = false;
                            }
                        }


                    }

                    double dbCreditAmount = 0;
                    double dbDebitAmount = 0;
                    bool blnCreditAmtFlag = true;
                    bool blnDebitAmtFlag = true;

                    // Both amounts blank fails the row, but one blank amount is allowed and stays
                    // 0.
                    if (strCreditAmt.Trim() == "" && strDebitAmt.Trim() == "")
                    {
                        sbErrorLine.Append("\r\n- Credit and Debit amount does not exist.");
                        blnProcessRecord = false;
                    }

                    //Validate CreditAmount
                    if (strCreditAmt.Trim() != "")
                    {
                        // Double.TryParse uses the current culture. Blank is accepted, but an
                        // explicit 0 parses to 0 and fails with the less-than-zero message.
                        if (Double.TryParse(strCreditAmt, out dbCreditAmount))
                        {
                            if (dbCreditAmount > 0)
                            {
                                // The 2 passed here is the limit on decimal places that the
                                // message states, so 10.25 is accepted and 10.255 is not.
                                if (MFValidation.IsDecimalDigits(dbCreditAmount, 2))
                                {
                                    blnCreditAmtFlag = true;
                                }
                                else
                                {
                                    blnCreditAmtFlag = false;
                                    sbErrorLine.Append("\r\n- Please enter Credit amount with max 2 decimals.");
                                    blnProcessRecord = false;
                                }
                                
                            }
                            
                            else
                            {
                                blnCreditAmtFlag = false ;
                                sbErrorLine.Append("\r\n- Credit amount can not be less than zero.");
                                blnProcessRecord = false;
                            }
                        }
                        else
                        {
                            blnCreditAmtFlag = false;
                            sbErrorLine.Append("\r\n- Credit amount contains invalid characters.");
                            blnProcessRecord = false;
                        }
                    }



                    RMSComp.clsFundAllocation objFunds = new RMSComp.clsFundAllocation();
                    DataTable dtUserDetail = new DataTable();

                    // The user lookup runs even when the client id failed validation. If it
                    // returns no rows, the row fails and the import goes on.
                    dtUserDetail = objFunds.UserDetails(MFCommonFunctions.WAConnString(), strClientID);
                    string strGroupId = "";

                    // Only the first returned row's sGroupId is used when the lookup returns
                    // several.
                    if (dtUserDetail.Rows.Count > 0)
                    {
                        strGroupId = dtUserDetail.Rows[0]["sGroupId"].ToString();
                    }
                    else
                    {
                        sbErrorLine.Append("\r\n- Client details not found.");
                        blnProcessRecord = false;
                    }

                    //Validate DebitAmount
                    if (strDebitAmt.Trim() != "")
                    {
                        // The debit goes through the same parse, positive-value and decimal-place
                        // checks as the credit.
                        if (Double.TryParse(strDebitAmt, out dbDebitAmount))
                        {
                            if (dbDebitAmount > 0)
                            {
                                if (MFValidation.IsDecimalDigits(dbDebitAmount, 2))
                                {
                                    // The balance check runs only when the credit is valid and the
                                    // client was found. Otherwise blnDebitAmtFlag stays true, and
                                    // the row has already failed an earlier check.
                                    if (blnCreditAmtFlag == true && dtUserDetail.Rows.Count > 0)
                                    {
                                        //Amount
                                        double dbAmount = 0;

                                        if (bOdinUser)
                                        {
                                            // The balance source depends on the user type: the
                                            // ODIN connection for ODIN users and the PG connection
                                            // for others. The group id is passed through as it
                                            // is.
                                            dbAmount = objFunds.ProductBalance(MFCommonFunctions.ODINConnString(), strClientID, (int)ProductConstants.MUTUALFUND, strGroupId);
                                        }
                                        else
                                        {

                                            dbAmount = objFunds.ProductBalance(MFCommonFunctions.PGConnString(), strClientID, (int)ProductConstants.MUTUALFUND, strGroupId);
                                        }

                                        // The fetched balance passes through ConvertToRupee before
                                        // it is compared with the amounts from the file.
                                        dbAmount = Utils.ConvertToRupee(dbAmount);

                                        // The credit on the same line counts toward the funds:
                                        // with a balance of 100 and a credit of 50, a debit of 140
                                        // passes and a debit of 151 fails.
                                        if (dbAmount + dbCreditAmount < dbDebitAmount)
                                        {

                                            blnDebitAmtFlag = false;
                                            sbErrorLine.Append("\r\n- Please enter debit amount less than or equal to Net Available Fund.");
                                            blnProcessRecord = false;
                                        }
                                        else
                                        {
                                            blnDebitAmtFlag = true;
                                        }


                                    }
                                }
                               
                                else
                                {
                                    blnDebitAmtFlag = false;
                                    sbErrorLine.Append("\r\n- Please enter Debit amount with max 2 decimals.");
                                    blnProcessRecord = false;
                                }
                                    
                            
                            }
                            else
                            {
                                blnDebitAmtFlag = false; 
                                sbErrorLine.Append("\r\n- Debit amount can not be less than zero.");
                                blnProcessRecord = false;
                            }
                        }
                        else
                        {
                            blnDebitAmtFlag = false;
                            sbErrorLine.Append("\r\n- Debit amount contains invalid characters.");
                            blnProcessRecord = false;
                        }
                    }

                    #endregion

                    #region File Data

                   
                    // A row that failed any check is logged once with all its reasons and counted
                    // once as failed.
                    if (blnProcessRecord == false)
                    {
                        MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sbErrorLine.ToString());
                        FailedRecords++;
                    }
                    else if (blnCreditAmtFlag == true && blnDebitAmtFlag ==true)
                    {

                        string RMSConnection = MFCommonFunctions.PGConnString();
                        string ODINConnection = MFCommonFunctions.ODINConnString();
                        // The ODIN flag is sent as Y or N, and both connection strings are passed
                        // whatever the user type.
                        string strODINFlag = "N";
                        if (bOdinUser)
                        {
                            strODINFlag = "Y";
                        }
                        
                        // The client id is passed in two parameter positions. A false return
                        // counts the row as failed and adds a generic error under its banner.
                        if (FundDetails.CreditDebitFundUpload(strODINFlag, ODINConnection, RMSConnection, strClientID, dbCreditAmount, dbDebitAmount, strClientID, strGroupId))
                        {

                            SucessRecords++;                             
                        }
                        else
                        {
                            FailedRecords++;                            
                            sbErrorLine.Append("\r\n- An Error occurred while processing Import.");
                            MFComp.Component.LogWriter.WriteLogEndUser(TimeStamp, sbErrorLine.ToString());
                        }
                                                
                    }
                    else
                    {
                        FailedRecords++;
                    }



                    #endregion
                }

                // Closing the reader also closes the file stream under it.
                strmRecords.Close();
                
            }
            catch (Exception e)
            {
                MFComp.Component.LogWriter.WriteLog("FileParserFundUpload.cs", "ParseData", e.Message, "MF");
            }
        }

        //IsValid FileFormat
        public int IsValidFileFormat()
        {
            return 0;
        }

   }
}
