using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The order upload, the fund upload, folio maintenance and the holding totals.</summary>
    public class UploadsTests
    {
        /// <summary>
        /// Uploads the CSV lines as a page does, FileParserFundUpload (node FUNDUPLOAD) or FileParserOrderUpload
        /// (TRANSORDER), for admin TESTUSER, not ODIN nor XPlaza; gives "total/success/failed" and the end-user log.
        /// </summary>
        private static string[] Upload(string strNode, params string[] arrLines)
        {
            return WebHost.Instance.Page(new[] { strNode, string.Join("\n", arrLines) }, a =>
            {
                string strTimeStamp = Guid.NewGuid().ToString("N");
                string strFile = Path.Combine(Path.GetTempPath(), strTimeStamp + ".csv");
                File.WriteAllText(strFile, a[1]);
                ParserCSV objParser = a[0] == "FUNDUPLOAD" ? (ParserCSV)new FileParserFundUpload { FileName = strFile, TimeStamp = strTimeStamp }
                    : new FileParserOrderUpload(MFCommonFunctions.MFConnString(), strFile, strTimeStamp) { ClientIPAddress = "10.0.0.1", ServerIPAddress = "10.0.0.2" };
                objParser.NodeName = a[0];
                objParser.MFFileFormatName = HttpContext.Current.Server.MapPath(MFConstants.STR_MF_FILE_FORMAT);
                if (objParser is FileParserFundUpload)
                    ((FileParserFundUpload)objParser).ParseData(WebHost.UserId, false);
                else
                    ((FileParserOrderUpload)objParser).ParseData(WebHost.UserId, false, false);
                File.Delete(strFile);
                string strLog = WebHost.UserLogPath(strTimeStamp);
                return new[] { objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.Exists(strLog) ? File.ReadAllText(strLog) : "" };
            });
        }

        private static string Balance(string strClientId)
        {
            return WebHost.Instance.Page(strClientId, c => MFCommonFunctions.GetClientAvailableBalance(c).ToString(CultureInfo.InvariantCulture));
        }

        private const string OrderHeader = "Client_ID,AMC_Code,Scheme_Code,Tran_Type,Folio_No,Bnk_Acc_Num,Bank_Id,Hold_Mode,Div_Reinv,Redeem_OR_Switch_Opt,"
            + "Redeem_OR_Switch_Units,Start_Date,Frequency,Enrol_Per,Amount,Option,Switch_OR_STP_In_Scheme,Switch_OR_STP_In_Scheme_Div_Rein,TNC";

        /// <summary>
        /// A line of the order upload: the client's bank account (InvestorTests.PlaceInvestor), single holding, growth, terms
        /// accepted; strRest is the columns from Redeem_OR_Switch_Opt to Switch_OR_STP_In_Scheme_Div_Rein (9 columns).
        /// </summary>
        private static string Order(string strClientId, string[] arrScheme, string strType, string strFolioNo, string strRest)
        {
            return string.Join(",", strClientId, arrScheme[0], arrScheme[1], strType, strFolioNo, "AC" + strClientId, "HDFC", "SI", "Z", strRest, "Y");
        }

        /// <summary>A credit, a debit and a debit above the balance, seen in GetClientAvailableBalance.</summary>
        [Fact]
        public void FundUploadCreditsAndDebitsAndRefusesADebitAboveTheBalance()
        {
            string strClientId = OrdersTests.FundedClient(1000);
            string[] arrResult = Upload("FUNDUPLOAD", "UserId,Credit Amount,Debit Amount", strClientId + ",500,", strClientId + ",,300.25", strClientId + ",,5000");
            Assert.Equal("3/2/1", arrResult[0]);
            Assert.Contains("IMPORT FAILED FOR - IMPORT FUND UPLOAD", arrResult[1]);
            Assert.Contains("====== FOR ROW : 4 ========\r\n- Please enter debit amount less than or equal to Net Available Fund.", arrResult[1]);
            Assert.Equal("1199.75", Balance(strClientId));
        }

        /// <summary>
        /// The fund upload's row rules: a debit may use the credit of its row; zero, three decimals, letters, no
        /// amount, a client of another admin and an unknown client are refused, and the import goes on after them.
        /// </summary>
        [Fact]
        public void FundUploadRowRules()
        {
            string strClientId = OrdersTests.FundedClient(100), strOther = InvestorTests.NewClientId();
            InvestorTests.PlaceInvestor(strOther, "OTHERADMIN");
            FundTests.Fund(strOther, 10);
            string[] arrResult = Upload("FUNDUPLOAD", strClientId + ",50,150", strClientId + ",0,", strClientId + ",10.555,", strClientId + ",,abc",
                strClientId + ",,", strOther + ",10,", "NOSUCH,10,", strClientId + ",10,");
            Assert.Equal("8/2/6", arrResult[0]);
            Assert.Contains("FOR ROW : 3 ========\r\n- Credit amount can not be less than zero.", arrResult[1]);
            Assert.Contains("FOR ROW : 4 ========\r\n- Please enter Credit amount with max 2 decimals.", arrResult[1]);
            Assert.Contains("FOR ROW : 5 ========\r\n- Debit amount contains invalid characters.", arrResult[1]);
            Assert.Contains("FOR ROW : 6 ========\r\n- Credit and Debit amount does not exist.", arrResult[1]);
            Assert.Contains("FOR ROW : 7 ========\r\n- Client ID is either invalid or inactive.", arrResult[1]);
            Assert.Contains("FOR ROW : 8 ========\r\n- Client ID is either invalid or inactive.\r\n- Client details not found.", arrResult[1]);
            Assert.Equal(new[] { "10", "10" }, new[] { Balance(strClientId), Balance(strOther) });
        }

        /// <summary>
        /// An investor's folios OLD, NEW and SPARE at an AMC, each with a holding (placed through the unit holding
        /// upload) and a redemption from OLD (order upload): the folio and holdings look-ups, SPARE deactivated, OLD merged
        /// into NEW with its orders (the pending one, then the history) and holdings, then the edited holding saved from the
        /// XML of the edit screen's DataSet. No call logs an error.
        /// </summary>
        [Fact]
        public void FolioMaintenanceDeactivatesAndMergesFoliosAndSavesEditedHoldings()
        {
            string[] arrScheme = OrdersTests.PlaceScheme();
            string strAMCCode = arrScheme[0], strSchemeCode = arrScheme[1], strClientId = InvestorTests.NewClientId();
            MastersTests.Upload("BrokerCode", null, strAMCCode + ",ARN-1234,U1,");
            InvestorTests.PlaceInvestor(strClientId);
            HoldingsTests.PlaceHolding(strClientId, strAMCCode, strSchemeCode, "OLD" + strClientId, 100);
            HoldingsTests.PlaceHolding(strClientId, strAMCCode, strSchemeCode, "NEW" + strClientId, 50);
            HoldingsTests.PlaceHolding(strClientId, strAMCCode, strSchemeCode, "SPARE" + strClientId, 5);
            Assert.Equal("1/1/0", Upload("TRANSORDER", Order(strClientId, arrScheme, "R", "OLD" + strClientId, "1,10,,,,,,,"))[0]);
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, strAMCCode }, a =>
            {
                string strLog = Path.Combine(ConfigParams.ERRORLOG_PATH, DateTime.Now.ToString("yyyyMMdd") + ".txt");
                Func<int> fnLogged = () => File.Exists(strLog) ? Regex.Matches(File.ReadAllText(strLog), "Page Name: EditHoldings.cs").Count : 0;
                int iLogged = fnLogged();
                EditHoldings objEdit = new EditHoldings(MFCommonFunctions.MFConnString());
                DataRow drFolio = objEdit.GetFolioDetails(a[0], a[1], "OLD" + a[0], "").Tables[0].Rows[0];
                string strHoldings = string.Join(",", objEdit.GetEditHoldings(a[0], 'Y').Tables[0].Rows.Cast<DataRow>().Select(r => r["sFolioNo"] + ":" + r["nBalanceUnits"]));
                string strCounts = string.Join(",", objEdit.InactiveFolio("SPARE" + a[0], a[1], 'I'), objEdit.InactiveMergeFolio("OLD" + a[0], a[1], 'I', "NEW" + a[0], "ADMIN2"),
                    objEdit.UpdateTranPending(a[0], "NEW" + a[0], "OLD" + a[0], a[1], "ADMIN2"), objEdit.UpdateTranHistory(a[0], "NEW" + a[0], "OLD" + a[0], a[1]),
                    objEdit.InactiveFolio("NOSUCH", a[1], 'I'));
                DataSet dsEdit = objEdit.GetEditHoldings(a[0], 'Y');
                DataRow drNew = dsEdit.Tables[0].Select("sFolioNo = 'NEW" + a[0] + "'")[0];
                drNew["nBalanceUnits"] = "160";
                drNew["nAvgPurchasePrice"] = "10.625";
                drNew["nCostValue"] = "1700";
                string strError;
                objEdit.SetEditHolding(dsEdit.DataSetName, dsEdit.Tables[0].TableName, dsEdit.GetXml(), out strError);
                return new[] { drFolio["sFolioNo"] + "|" + drFolio["sAccountNo"], strHoldings, strCounts, strError, (fnLogged() - iLogged).ToString() };
            });
            Assert.Equal(new[] { "OLD" + strClientId + "|AC" + strClientId, "NEW" + strClientId + ":50.0000,OLD" + strClientId + ":100.0000,SPARE" + strClientId + ":5.0000",
                "1,1,1,1,0", "", "0" }, arrResult);
            Assert.Equal("NEW" + strClientId + "\tA\t\tONLINE\nOLD" + strClientId + "\tI\tNEW" + strClientId + "\tONLINE\nSPARE" + strClientId + "\tI\t\tONLINE\n",
                Database.Sql("SELECT sFolioNo, sStatus, sMergedFolioNo, sFolioType FROM tblFolioDetails WHERE sUserId = '" + strClientId + "' ORDER BY 1"));
            Assert.Equal("NEW" + strClientId + "\t160.0000\t10.6250\t1700.00\t3\nSPARE" + strClientId + "\t5.0000\t10.0000\t50.00\t1\n",
                Database.Sql("SELECT h.sFolioNo, nBalanceUnits, nAvgPurchasePrice, nCostValue, (SELECT COUNT(*) FROM tblTransactionRequests t WHERE t.sUserId = h.sUserId AND t.sFolioNo = h.sFolioNo)"
                    + " FROM tblUnitHoldings h WHERE sUserId = '" + strClientId + "' ORDER BY 1"));
        }

        /// <summary>
        /// A purchase, a redemption, a switch, a SIP, an STP and an SWP for a funded client holding 1000 units (NAV 20), and
        /// a row that validation refuses: the counters, the orders and plans stored, the money blocked, the reasons logged.
        /// </summary>
        [Fact]
        public void OrderUploadPlacesEveryKindOfOrderAndLogsARefusedRow()
        {
            string[] arrScheme = OrdersTests.PlaceScheme(SchemeTests.arrFullScheme);
            string strSchemeIn = SchemeTests.ImportScheme(arrScheme[0], SchemeTests.arrFullScheme), strYear = "/" + (DateTime.Today.Year + 1);
            MastersTests.Upload("BrokerCode", null, arrScheme[0] + ",ARN-1234,U1,");
            string strClientId = OrdersTests.FundedClient(20000), strFolioNo = "F" + MastersTests.Letters(9);
            HoldingsTests.PlaceHolding(strClientId, arrScheme[0], arrScheme[1], strFolioNo, 1000);
            string[] arrResult = Upload("TRANSORDER", OrderHeader,
                Order(strClientId, arrScheme, "P", strFolioNo, ",,,,,6000,,,"),
                Order(strClientId, arrScheme, "R", strFolioNo, "1,10,,,,,,,"),
                Order(strClientId, arrScheme, "SWITCH", strFolioNo, "1,20,,,,,," + strSchemeIn + ",N"),
                Order(strClientId, arrScheme, "SIP", strFolioNo, ",,10/06" + strYear + ",M,12,1000,,,"),
                Order(strClientId, arrScheme, "STP", strFolioNo, ",,15/06" + strYear + ",M,6,1000,F," + strSchemeIn + ",Z"),
                Order(strClientId, arrScheme, "SWP", strFolioNo, ",,05/06" + strYear + ",M,6,1000,,,"),
                Order(strClientId, arrScheme, "X", strFolioNo, ",,,,,,,,").Replace(",Y", ",N"));
            Assert.Equal("7/6/1", arrResult[0]);
            Assert.Contains("====== FOR ROW : 8 ========\r\n- Transaction Type should be P (Purchase), R (Redeem), SIP , STP, SWP, Switch Provided."
                + "\r\n- TNC should be Y (Yes) Provided. TNC should be acceptable for placing the transactions.", arrResult[1]);
            Assert.Equal("P|0|6000|0|Z\nR|0|0|10|Z\nSO|0|0|20|Z\nSI|1|0|0|N\nSIP|0|1000|0|Z\nTO|0|1000|0|Z\nTI|1|1000|0|Z\nSWP|0|1000|0|Z\n",
                Database.Sql("SELECT CONCAT_WS('|', sTransactionType, sSchemeCode = '" + strSchemeIn + "', nAmount, nUnits, nReinvestFlag) FROM tblTransactionRequests WHERE sUserId = '"
                    + strClientId + "' AND sTransactionType <> 'IH' AND sFolioNo = '" + strFolioNo + "' AND sMode = '1' AND sClientIPAddress = '10.0.0.1' ORDER BY nTransactionSeqNo"));
            Assert.Equal("SIP|Monthly|06-10|12|\nSTP|Monthly|06-15|6|Fixed\nSWP|Monthly|06-05|6|Fixed\n", Database.Sql("SELECT CONCAT_WS('|', s.sTransactionType, sFrequency, DATE_FORMAT(dtStartDate, '%m-%d'), nTotalDues, sOption)"
                + " FROM tblSystematicTransactions s JOIN tblTransactionRequests t USING (nTransactionSeqNo) WHERE t.sUserId = '" + strClientId + "' ORDER BY nTransactionSeqNo"));
            Assert.Equal("13000", Balance(strClientId));
        }

        /// <summary>
        /// The order upload's row rules: a new investor after an existing one keeps the new investor's minimum, and a
        /// scheme without NAV gets no price from the row before; an unknown client, a folio unknown or missing, a scheme
        /// of another AMC, a switch by units without units into its own scheme, a SIP without a valid date and frequency
        /// and an order from another of the investor's accounts at the bank of the folio (registrar DISPL) are refused.
        /// </summary>
        [Fact]
        public void OrderUploadRowRules()
        {
            string[] arrScheme = OrdersTests.PlaceScheme(SchemeTests.arrFullScheme), arrOther = OrdersTests.PlaceScheme();
            string[] arrNoNAV = { arrScheme[0], SchemeTests.ImportScheme(arrScheme[0]) };
            MastersTests.Upload("BrokerCode", null, arrScheme[0] + ",ARN-1234,U1,");
            string strClientId = OrdersTests.FundedClient(20000), strNew = OrdersTests.FundedClient(20000), strFolioNo = "F" + MastersTests.Letters(9);
            HoldingsTests.PlaceHolding(strClientId, arrScheme[0], arrScheme[1], strFolioNo, 500);
            HoldingsTests.PlaceHolding(strClientId, arrNoNAV[0], arrNoNAV[1], strFolioNo, 500);
            string[] arrDispl = OrdersTests.PlaceScheme();
            Database.Sql("UPDATE tblAMCMaster SET sRTACode = 'DISPL' WHERE sAMCCode = '" + arrDispl[0] + "'");
            MastersTests.Upload("BrokerCode", null, arrDispl[0] + ",ARN-1234,U1,");
            HoldingsTests.PlaceHolding(strClientId, arrDispl[0], arrDispl[1], strFolioNo, 500);
            Database.Sql("INSERT INTO tblUserBankDetails VALUES ('AP" + strClientId + "', 2, 'HDFC', 'XX" + strClientId + "', 'SB', 'HDFC Bank', 'Kothrud', 'Pune')");
            string[] arrResult = Upload("TRANSORDER",
                Order(strClientId, arrScheme, "P", strFolioNo, ",,,,,2000,,,"),
                Order(strNew, arrScheme, "P", "", ",,,,,2000,,,"),
                Order(strClientId, arrScheme, "P", strFolioNo, ",,,,,2000,,,"),
                Order(strClientId, arrNoNAV, "P", strFolioNo, ",,,,,2000,,,"),
                Order("NOSUCH", arrScheme, "P", strFolioNo, ",,,,,2000,,,"),
                Order(strClientId, arrScheme, "R", "NOSUCH", "1,10,,,,,,,"),
                Order(strClientId, arrScheme, "R", "", "1,10,,,,,,,"),
                Order(strClientId, new[] { arrScheme[0], arrOther[1] }, "P", strFolioNo, ",,,,,2000,,,"),
                Order(strClientId, arrScheme, "SWITCH", strFolioNo, "1,,,,,,," + arrScheme[1] + ",N"),
                Order(strClientId, arrScheme, "SIP", strFolioNo, ",,2030-06-01,Y,12,1000,,,"),
                Order(strClientId, arrDispl, "P", strFolioNo, ",,,,,2000,,,").Replace("AC" + strClientId, "XX" + strClientId));
            Assert.Equal("11/3/8", arrResult[0]);
            foreach (string strReason in new[] { "3 ========\r\n-MF007:Please Enter Purchase Amount Greater than Minimum Purchase Amount.", "6 ========\r\n- User Id does not exist.",
                "7 ========\r\n- Folio No does not exist in system.Import failed", "8 ========\r\n- Please enter an existing Folio No.Import failed",
                "9 ========\r\n- Scheme Code does not exist under given AMC Code.",
                "10 ========\r\n- Switch Units is not Provided.\r\n- Please select different Switch In scheme.You can not Switch in same scheme.",
                "11 ========\r\n- Start Date should be in DD/MM/YYYY format.\r\n- Frequency should be M (Monthly), Q(Quarterly), W (Weekly), F(Fortnightly) Provided.",
                "12 ========\r\n- Existing bank details with AMC must match with user bank details.. Import failed" })
                Assert.Contains("====== FOR ROW : " + strReason, arrResult[1]);
            Assert.Equal(arrScheme[1] + "\t20\n" + arrScheme[1] + "\t20\n" + arrNoNAV[1] + "\t0\n",
                Database.Sql("SELECT sSchemeCode, nPrice FROM tblTransactionRequests WHERE sTransactionType = 'P' AND sUserId IN ('" + strClientId + "', '" + strNew + "') ORDER BY nTransactionSeqNo"));
        }

        /// <summary>The totals of a holding taken in (100 units at 10) and a purchase and a redemption of 10 units (NAV 20) placed by the order upload; none for an unknown user.</summary>
        [Fact]
        public void UserHoldingTotalsCountHoldingsAndOrders()
        {
            string[] arrScheme = OrdersTests.PlaceScheme();
            MastersTests.Upload("BrokerCode", null, arrScheme[0] + ",ARN-1234,U1,");
            string strClientId = OrdersTests.FundedClient(20000), strFolioNo = "F" + MastersTests.Letters(9);
            HoldingsTests.PlaceHolding(strClientId, arrScheme[0], arrScheme[1], strFolioNo, 100);
            Assert.Equal("2/2/0", Upload("TRANSORDER", Order(strClientId, arrScheme, "P", strFolioNo, ",,,,,5000,,,"), Order(strClientId, arrScheme, "R", strFolioNo, "1,10,,,,,,,"))[0]);
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, "NOSUCH" }, a => a.Select(c =>
            {
                UnitHoldings objHoldings = new UnitHoldings();
                objHoldings.GetUserHolding(c, "", "", "");
                return string.Join("|", objHoldings.PurchaseAmount, objHoldings.PurchaseUnits, objHoldings.AvgPurchaseAmount, objHoldings.RedeemAmount, objHoldings.RedeemUnits, objHoldings.AvgRedeemAmount);
            }).ToArray());
            Assert.Equal(new[] { "6000|100|10|0|10|20", "|||||" }, arrResult);
        }
    }
}
