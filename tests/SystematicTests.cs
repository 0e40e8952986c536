using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>SIP, STP and SWP plans with their instalments, the plan list, the alerts and the last error.</summary>
    public class SystematicTests
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>The date as the order page gives a plan's start date.</summary>
        private static string Day(DateTime dt)
        {
            return dt.ToString("MM-dd-yyyy", Inv);
        }

        /// <summary>The first weekday from the date on, going by iStep days.</summary>
        private static DateTime Weekday(DateTime dt, int iStep)
        {
            while (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday) dt = dt.AddDays(iStep);
            return dt;
        }

        /// <summary>
        /// Sets a plan request as the order page does: client a[0] (placed by PlaceInvestor: its applicant
        /// and bank account), AMC a[1], scheme a[2], instalment a[3], frequency a[4], dues a[5], start a[6]
        /// (MM-dd-yyyy), mode "1", growth; for STP and SWP also NAV a[7], holding value a[8] (folio "FO" + client),
        /// option a[9] and for STP the scheme transferred into a[10].
        /// </summary>
        internal static T Request<T>(T objRequest, string strType, string[] a) where T : TransactionRequest
        {
            objRequest.ClientId = a[0];
            objRequest.FirstApplicantId = "AP" + a[0];
            objRequest.AMCCode = a[1];
            objRequest.SchemeCode = a[2];
            objRequest.Amount = double.Parse(a[3], Inv);
            objRequest.Frequency = a[4];
            objRequest.EnrolmentPeriod = int.Parse(a[5], Inv);
            objRequest.StartingDate = a[6];
            objRequest.TransactionType = strType == "STP" ? "TransferOut" : strType;
            objRequest.SubTransactionType = strType;
            objRequest.Mode = "1";
            objRequest.HoldNature = "Single";
            objRequest.ModifiedBy = WebHost.UserId;
            objRequest.BrokerCode = "ARN-1234";
            objRequest.AMCUserCode = "U1";
            objRequest.ReinvestFlag = "GROWTH";
            objRequest.GetBankDetails("AC" + a[0], "HDFC");
            if (a.Length > 9)
            {
                objRequest.Price = double.Parse(a[7], Inv);
                objRequest.HoldingsValue = double.Parse(a[8], Inv);
                objRequest.Option = a[9];
                objRequest.FolioNo = "FO" + a[0];
            }
            TransactionRequestSTP objSTP = objRequest as TransactionRequestSTP;
            if (objSTP != null)
            {
                objSTP.STPInSchemeCode = a[10];
                objSTP.STPInTransactionType = "TransferIn";
                objSTP.STPInReinvestFlag = "GROWTH";
            }
            return objRequest;
        }

        /// <summary>The refusal's code, with its message when that shows another code.</summary>
        private static string Shown(TransactionError objError)
        {
            return objError.strErrorCode + (objError.strErrorMessage == "" || objError.strErrorMessage.StartsWith(objError.strErrorCode + ":") ? "" : " " + objError.strErrorMessage);
        }

        /// <summary>A date of next month with the day given.</summary>
        private static DateTime NextMonth(int iDay)
        {
            DateTime dtNext = DateTime.Today.AddMonths(1);
            return new DateTime(dtNext.Year, dtNext.Month, iDay);
        }

        /// <summary>
        /// Places a SIP plan as the order page does (new request, ValidateSIPRequest, ConfirmSIPRequest mode "1",
        /// the instalment blocked on the fund ledger) for client arrFields[0] (placed and funded) of AMC arrFields[1]
        /// in scheme arrFields[2]: instalment arrFields[3], frequency arrFields[4], dues arrFields[5], start
        /// arrFields[6] (MM-dd-yyyy). Gives the validation and confirmation codes and the plan's number.
        /// </summary>
        internal static string[] PlaceSIP(params string[] arrFields)
        {
            return WebHost.Instance.Page(arrFields, a =>
            {
                TransactionRequestSIP objSIP = Request(new TransactionRequestSIP(), "SIP", a);
                string strValid = objSIP.ValidateSIPRequest().strErrorCode;
                return new[] { strValid, strValid != "MF001" ? "" : objSIP.ConfirmSIPRequest(a[0], WebHost.UserId, "1", a[3], false, false).strErrorCode, objSIP.TransactionSeqNo };
            });
        }

        /// <summary>The plan as stored: type, instalment, total, frequency, start, dues, remaining, last instalment id, next date, transfer-in scheme, option.</summary>
        private static string Plan(string strSeqNo)
        {
            return Database.Sql("SELECT CONCAT_WS('|', sTransactionType, nInstallmentAmount, nTotalAmount, sFrequency, dtStartDate, nTotalDues, nRemainingDues,"
                + " nInstallmentId, dtNextTransactionDate, sSTPInSchemeCode, sOption) FROM tblSystematicTransactions WHERE nTransactionSeqNo = " + strSeqNo).Trim();
        }

        /// <summary>The plan's orders: type, instalment id, sub id, scheme, amount, transaction date.</summary>
        private static string[] Orders(string strSeqNo)
        {
            return Database.Sql("SELECT CONCAT_WS('|', sTransactionType, nInstallmentId, nSubTransactionId, sSchemeCode, nAmount, DATE(dtTransactionDateTime))"
                + " FROM tblTransactionRequests WHERE nBaseTransactionSeqNo = " + strSeqNo + " ORDER BY nInstallmentId, nSubTransactionId")
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A new SIP blocks its first instalment and stores the plan; a modify (mode "2") re-blocks the new
        /// amount under the same order; the plan's next instalment blocks again; a start day outside the list is refused.
        /// </summary>
        [Fact]
        public void SipPlanBlocksEachInstalmentStoresThePlanTakesAModifyAndRefusesADayOutsideTheList()
        {
            string strClientId = InvestorTests.NewClientId(), strAMCCode = MastersTests.NewAmc();
            InvestorTests.PlaceInvestor(strClientId);
            FundTests.Fund(strClientId, 20000);
            string strCode = SchemeTests.ImportScheme(strAMCCode, "SIPFlag=Y", "SIPFreq=Monthly", "SIPMonthlyStartingDate=1, 15", "SIPMinAmt=500");
            DateTime dtStart = NextMonth(15);
            string[] arrPlaced = PlaceSIP(strClientId, strAMCCode, strCode, "1000", "Monthly", "12", Day(dtStart));
            Assert.Equal(new[] { "MF001", "MF001" }, arrPlaced.Take(2));
            string strSeqNo = arrPlaced[2];
            // The first instalment allotted: the client's folio at the AMC, which the next instalment is placed into.
            HoldingsTests.PlaceHolding(strClientId, strAMCCode, strCode, "FO" + strClientId, 50);
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, strAMCCode, strCode, "1500", "Monthly", "12", Day(dtStart), strSeqNo, Day(NextMonth(16)) }, a =>
            {
                string strBalance = MFCommonFunctions.GetClientAvailableBalance(a[0]).ToString(Inv);
                TransactionRequestSIP objModify = Request(new TransactionRequestSIP(a[7], "2"), "SIP", a);
                objModify.Mode = "2";
                objModify.ModifiedAmount = 1000;
                string strModify = objModify.ValidateSIPRequest().strErrorCode + " " + objModify.ConfirmSIPRequest(a[0], WebHost.UserId, "2", a[3], false, false).strErrorCode;
                string strModified = MFCommonFunctions.GetClientAvailableBalance(a[0]).ToString(Inv);
                TransactionRequestSIP objNext = new TransactionRequestSIP(a[7]);
                string strNext = objNext.ValidateSIPInstalmentRequest().strErrorCode + " " + objNext.ConfirmSIPRequest(a[0], WebHost.UserId, "1", objNext.Amount.ToString(Inv), false, false).strErrorCode
                    + " " + objNext.StartingDate;
                a[6] = a[8];
                return new[] { strBalance, strModify, strModified, strNext, MFCommonFunctions.GetClientAvailableBalance(a[0]).ToString(Inv),
                    Shown(Request(new TransactionRequestSIP(), "SIP", a).ValidateSIPRequest()) };
            });
            Assert.Equal(new[] { "19000", "MF001 MF001", "18500", "MF001 MF001 " + Day(dtStart), "17000", "MF061" }, arrResult);
            string strStart = dtStart.ToString("yyyy-MM-dd");
            Assert.Equal("SIP|1500|18000|Monthly|" + strStart + "|12|12|2|" + strStart + "||", Plan(strSeqNo));
            Assert.Equal(new[] { "SIP|1|1|" + strCode + "|1500|" + strStart, "SIP|2|1|" + strCode + "|1500|" + strStart }, Orders(strSeqNo));
        }

        /// <summary>
        /// A new STP stores the transfer-out and transfer-in orders and the plan; the plan's next instalment
        /// keeps its start date; a modify after it changes the first instalment's two orders; a holding below the plan is refused.
        /// </summary>
        [Fact]
        public void StpPlanStoresBothLegsAndThePlanAndItsInstalmentKeepsTheStartDate()
        {
            string strClientId = InvestorTests.NewClientId();
            InvestorTests.PlaceInvestor(strClientId);
            string[] arrScheme = OrdersTests.PlaceScheme("STPFlag=Y", "STPOutFixAppFlag=Y", "STPFreq=Monthly", "STPMonthlyStartingDate=1, 15",
                "STPMonthlyMinAmt=1000", "STPMonthlyMinPeriod=6");
            string strAMCCode = arrScheme[0], strOut = arrScheme[1];
            string strIn = SchemeTests.ImportScheme(strAMCCode, "STPFlag=Y", "STPInFlag=Y");
            HoldingsTests.PlaceHolding(strClientId, strAMCCode, strOut, "FO" + strClientId, 450);
            DateTime dtStart = NextMonth(15);
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, strAMCCode, strOut, "1000", "Monthly", "6", Day(dtStart), "20", "9000", "Fixed", strIn }, a =>
            {
                TransactionRequestSTP objSTP = Request(new TransactionRequestSTP(), "STP", a);
                string strNew = objSTP.ValidateSTPRequest().strErrorCode + " " + objSTP.SaveSTPRequest();
                TransactionRequestSTP objNext = new TransactionRequestSTP(objSTP.TransactionSeqNo);
                string strNext = objNext.ValidateSTPInstalmentRequest().strErrorCode + " " + objNext.SaveSTPRequest() + " " + objNext.StartingDate;
                a[3] = "1200";
                TransactionRequestSTP objModify = Request(new TransactionRequestSTP(objSTP.TransactionSeqNo, "2"), "STP", a);
                string strModify = (objModify.STPInTransactionSeqNo == objSTP.STPInTransactionSeqNo) + " " + objModify.ValidateSTPRequest().strErrorCode + " " + objModify.SaveSTPRequest();
                a[3] = "1000";
                a[8] = "5000";
                return new[] { strNew, objSTP.TransactionSeqNo, strModify, strNext,
                    Request(new TransactionRequestSTP(), "STP", a).ValidateSTPRequest().strErrorCode };
            });
            string strStart = dtStart.ToString("yyyy-MM-dd");
            Assert.Equal(new[] { "MF001 True", arrResult[1], "True MF001 True", "MF001 True " + dtStart.ToString("MM/dd/yyyy", Inv), "MF021" }, arrResult);
            Assert.Equal("STP|1200|7200|Monthly|" + strStart + "|6|6|2|" + strStart + "|" + strIn + "|Fixed", Plan(arrResult[1]));
            Assert.Equal(new[] { "TO|1|1|" + strOut + "|1200|" + strStart, "TI|1|2|" + strIn + "|1200|" + strStart,
                "TO|2|1|" + strOut + "|1000|" + strStart, "TI|2|2|" + strIn + "|1000|" + strStart }, Orders(arrResult[1]));
        }

        /// <summary>A new SWP stores the order and the plan; its next instalment; an amount below the scheme's SWP amount is refused.</summary>
        [Fact]
        public void SwpPlanStoresTheOrderAndThePlanTakesAnInstalmentAndRefusesASmallAmount()
        {
            string strClientId = InvestorTests.NewClientId();
            InvestorTests.PlaceInvestor(strClientId);
            string[] arrScheme = OrdersTests.PlaceScheme("SWPFlag=Y", "SWPFixAppFlag=Y", "SWPFreq=Monthly", "SWPMonthlyStartingDate=15", "SWPAmt=1000", "SWPMinInstall=6");
            string strAMCCode = arrScheme[0], strCode = arrScheme[1];
            HoldingsTests.PlaceHolding(strClientId, strAMCCode, strCode, "FO" + strClientId, 450);
            DateTime dtStart = NextMonth(15);
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, strAMCCode, strCode, "1000", "Monthly", "6", Day(dtStart), "20", "9000", "Fixed" }, a =>
            {
                TransactionRequestSWP objSWP = Request(new TransactionRequestSWP(), "SWP", a);
                string strNew = objSWP.ValidateSWPRequest().strErrorCode + " " + objSWP.SaveSWPRequest();
                TransactionRequestSWP objNext = new TransactionRequestSWP(objSWP.TransactionSeqNo);
                string strNext = objNext.ValidateSWPInstalmentRequest().strErrorCode + " " + objNext.SaveSWPRequest() + " " + objNext.StartingDate;
                a[3] = "900";
                return new[] { strNew, objSWP.TransactionSeqNo, strNext, Shown(Request(new TransactionRequestSWP(), "SWP", a).ValidateSWPRequest()) };
            });
            string strStart = dtStart.ToString("yyyy-MM-dd");
            Assert.Equal(new[] { "MF001 True", arrResult[1], "MF001 True " + dtStart.ToString("MM/dd/yyyy", Inv), "MF063" }, arrResult);
            Assert.Equal("SWP|1000|6000|Monthly|" + strStart + "|6|6|2|" + strStart + "||Fixed", Plan(arrResult[1]));
            Assert.Equal(new[] { "SWP|1|1|" + strCode + "|1000|" + strStart, "SWP|2|1|" + strCode + "|1000|" + strStart }, Orders(arrResult[1]));
        }

        /// <summary>
        /// The plan list for an admin holds its users' running plans after writing off the missed
        /// instalments of a quarterly plan placed four months ago, a quarter at a time, ending a two-due one placed
        /// seven months ago at its last due and stopping a CAMS plan at its second missed instalment; the alerts of a date window for a client and, to be exported or to be
        /// placed, for an admin; a plan's last error.
        /// </summary>
        [Fact]
        public void PlanListWritesOffMissedInstalmentsAndAlertsAndLastErrorFollowThePlans()
        {
            string strAdminId = "ADM" + InvestorTests.NewClientId(), strClientId = InvestorTests.NewClientId(), strOther = InvestorTests.NewClientId();
            string strAMCCode = MastersTests.NewAmc();
            InvestorTests.PlaceInvestor(strClientId, strAdminId);
            InvestorTests.PlaceInvestor(strOther);
            FundTests.Fund(strClientId, 6000);
            FundTests.Fund(strOther, 5000);
            string strCode = SchemeTests.ImportScheme(strAMCCode, "SIPFlag=Y", "SIPFreq=Monthly/Quarterly", "SIPMonthlyStartingDate=15", "SIPQuarterlyStartingDate=Any Business Day");
            string strStart = Day(NextMonth(15));
            string[][] arrPlaced = { PlaceSIP(strClientId, strAMCCode, strCode, "1000", "Monthly", "12", strStart),
                PlaceSIP(strClientId, strAMCCode, strCode, "2000", "Quarterly", "8", Day(DateTime.Today)), PlaceSIP(strOther, strAMCCode, strCode, "1000", "Monthly", "6", strStart),
                PlaceSIP(strClientId, strAMCCode, strCode, "1000", "Quarterly", "2", Day(DateTime.Today)) };
            string[] arrCams = OrdersTests.PlaceScheme("SIPFlag=Y", "SIPFreq=Monthly", "SIPMonthlyStartingDate=Any Business Day");
            string[] arrCamsPlan = PlaceSIP(strClientId, arrCams[0], arrCams[1], "1000", "Monthly", "12", Day(DateTime.Today));
            Assert.All(arrPlaced.Concat(new[] { arrCamsPlan }), p => Assert.Equal("MF001 MF001", p[0] + " " + p[1]));
            // The quarterly plans four and seven months and the CAMS plan ten months after they were placed (time cannot pass in a test).
            DateTime dtPlaced = DateTime.Today.AddMonths(-4);
            Database.Sql("UPDATE tblSystematicTransactions SET dtStartDate = '" + dtPlaced.ToString("yyyy-MM-dd") + "', dtNextTransactionDate = dtStartDate"
                + " WHERE nTransactionSeqNo = " + arrPlaced[1][2] + "; UPDATE tblSystematicTransactions SET dtStartDate = '" + DateTime.Today.AddMonths(-7).ToString("yyyy-MM-dd")
                + "', dtNextTransactionDate = dtStartDate WHERE nTransactionSeqNo = " + arrPlaced[3][2] + "; UPDATE tblSystematicTransactions SET dtStartDate = '"
                + DateTime.Today.AddMonths(-10).ToString("yyyy-MM-dd") + "', dtNextTransactionDate = dtStartDate WHERE nTransactionSeqNo = " + arrCamsPlan[2]);
            string[] arrResult = WebHost.Instance.Page(new[] { strAdminId, strOther, arrPlaced[0][2], DateTime.Today.ToString("MM/dd/yyyy", Inv), DateTime.Today.AddMonths(4).ToString("MM/dd/yyyy", Inv) }, a =>
            {
                SystematicTransaction objST = new SystematicTransaction();
                Func<System.Data.DataTable, string> fnRows = t => string.Join(",", t.Rows.Cast<System.Data.DataRow>().Select(r => r["nTransactionSeqNo"]
                    + (t.Columns.Contains("nFailedAttempts") ? "|" + Convert.ToDateTime(r["dtNextTransactionDate"]).ToString("yyyy-MM-dd") + "|" + r["nRemainingDues"] + "|"
                        + r["nFailedAttempts"] + "|" + r["nInstallmentId"] + "|" + r["sLastErrorMessage"] : "")).OrderBy(r => r));
                string strList = fnRows(objST.GetSystematicTransactionList(a[0]));
                return new[] { strList, SystematicTransaction.UpdateLastErrorMessage(a[2], "SIP", "Mandate rejected") + " " + fnRows(objST.GetSystematicTransactionList(a[0])),
                    fnRows(objST.GetSysTransactionAlertList(a[1], true, a[3], a[4], "", "")), fnRows(objST.GetSysTransactionAlertList(a[0], false, a[3], a[4], "", "Y")),
                    fnRows(objST.GetSysTransactionAlertList(a[0], false, a[3], a[4], "Y", "")) };
            });
            string strMonthly = arrPlaced[0][2] + "|" + NextMonth(15).ToString("yyyy-MM-dd") + "|12|0|1|";
            string strQuarterly = arrPlaced[1][2] + "|" + dtPlaced.AddMonths(3).AddMonths(3).ToString("yyyy-MM-dd") + "|6|2|3|";
            Assert.Equal(new[] { strMonthly + "," + strQuarterly, "True " + strMonthly + "Mandate rejected," + strQuarterly, arrPlaced[2][2], arrPlaced[0][2], arrPlaced[1][2] }, arrResult);
            Assert.Equal("10|2|0", Database.Sql("SELECT CONCAT_WS('|', nRemainingDues, nFailedAttempts, nStatus) FROM tblSystematicTransactions WHERE nTransactionSeqNo = " + arrCamsPlan[2]).Trim());
            Assert.Equal("0|2|3|2", Database.Sql("SELECT CONCAT_WS('|', nRemainingDues, nFailedAttempts, nInstallmentId, nStatus) FROM tblSystematicTransactions WHERE nTransactionSeqNo = " + arrPlaced[3][2]).Trim());
        }

        /// <summary>
        /// The SIP days of each frequency (LBD and FBD against the non-business days at both ends of a month
        /// far ahead, ABD any day, listed days, none for an unknown frequency), then dues, amount, aggregate
        /// and a past start.
        /// </summary>
        [Fact]
        public void SipRulesCheckEachFrequencysDaysAgainstNonBusinessDaysThenDuesAndAmounts()
        {
            Random objRandom = new Random();
            DateTime dtMonth = new DateTime(objRandom.Next(2100, 2900), objRandom.Next(1, 13), 1);
            DateTime dtFirst = Weekday(dtMonth, 1), dtLast = Weekday(dtMonth.AddMonths(1).AddDays(-1), -1);
            Assert.Equal("2/2/0", MastersTests.Upload("NonBusinessDay", null, dtFirst.ToString("M/d/yyyy", Inv) + ",New year",
                dtLast.ToString("M/d/yyyy", Inv) + ",Year end")[0]);
            string strClientId = InvestorTests.NewClientId(), strAMCCode = MastersTests.NewAmc();
            InvestorTests.PlaceInvestor(strClientId);
            string strCode = SchemeTests.ImportScheme(strAMCCode, "SIPFlag=Y", "SIPFreq=Monthly/Quarterly/Weekly/Fortnightly",
                "SIPMonthlyStartingDate=Last Business Day", "SIPQuarterlyStartingDate=First Business Day", "SIPWeeklyStartingDate=Any Business Day",
                "SIPFortnightlyStartingDate=5, 20", "SIPMinAmt=500", "SIPMinDues=6", "SIPMaxDues=24", "SIPMinAggAmt=6000");
            string strLBD = Day(Weekday(dtLast.AddDays(-1), -1)), strFBD = Day(Weekday(dtFirst.AddDays(1), 1));
            string[][] arrCases =
            {
                new[] { "1000", "Monthly", "12", strLBD }, new[] { "1000", "Monthly", "12", Day(dtLast) },
                new[] { "1000", "Quarterly", "12", strFBD }, new[] { "1000", "Quarterly", "12", Day(dtFirst) },
                new[] { "1000", "Weekly", "12", Day(dtMonth.AddDays(12)) }, new[] { "1000", "Fortnightly", "12", Day(dtMonth.AddDays(19)) },
                new[] { "1000", "Fortnightly", "12", Day(dtMonth.AddDays(20)) }, new[] { "1000", "Daily", "12", strLBD },
                new[] { "1000", "Monthly", "5", strLBD }, new[] { "1000", "Monthly", "25", strLBD },
                new[] { "400", "Monthly", "12", strLBD }, new[] { "600", "Monthly", "6", strLBD },
                new[] { "1000", "Weekly", "12", Day(DateTime.Today.AddDays(-1)) }
            };
            string[] arrCodes = WebHost.Instance.Page(arrCases.Select(c => string.Join("|", new[] { strClientId, strAMCCode, strCode }.Concat(c))).ToArray(),
                a => a.Select(c => Request(new TransactionRequestSIP(), "SIP", c.Split('|')).ValidateSIPRequest().strErrorCode).ToArray());
            Assert.Equal(new[] { "MF001", "MF061", "MF001", "MF061", "MF001", "MF001", "MF061", "MF061", "MF058", "MF059", "MF057", "MF060", "MF049" }, arrCodes);
        }
    
        /// <summary>
        /// STP (the out scheme's option and facility, the in scheme's STP-in flag) and SWP (no listed days: any
        /// day): then period, amount, NAV, holding against the whole plan and the balance left.
        /// </summary>
        [Fact]
        public void StpAndSwpRulesCheckOptionsInSchemePeriodAmountNavHoldingAndBalanceLeft()
        {
            string strClientId = InvestorTests.NewClientId(), strAMCCode = MastersTests.NewAmc();
            InvestorTests.PlaceInvestor(strClientId);
            string strOut = SchemeTests.ImportScheme(strAMCCode, "STPFlag=Y", "STPOutFixAppFlag=Y", "STPFreq=Monthly", "STPMonthlyStartingDate=1, 15",
                "STPMonthlyMinAmt=1000", "STPMonthlyMinPeriod=6", "STPMinBalAmt=2000", "SWPFlag=Y", "SWPFixAppFlag=Y", "SWPFreq=Monthly",
                "SWPAmt=1000", "SWPMinInstall=6", "SWPMinBalAmt=2000");
            string strIn = SchemeTests.ImportScheme(strAMCCode, "STPFlag=Y", "STPInFlag=Y"), strNoIn = SchemeTests.ImportScheme(strAMCCode, "STPFlag=Y");
            DateTime dtNext = DateTime.Today.AddMonths(1);
            string strStart = Day(new DateTime(dtNext.Year, dtNext.Month, 15)), strOther = Day(new DateTime(dtNext.Year, dtNext.Month, 16));
            string[][] arrCases =
            {
                new[] { "1000", "6", strStart, "10", "9000", "Fixed", strIn }, new[] { "1000", "6", strStart, "10", "9000", "CapApp", strIn },
                new[] { "1000", "6", strStart, "10", "9000", "Fixed", strNoIn }, new[] { "1000", "5", strStart, "10", "9000", "Fixed", strIn },
                new[] { "1000", "6", strStart, "0", "9000", "Fixed", strIn }, new[] { "1000", "6", strStart, "10", "7000", "Fixed", strIn },
                new[] { "1000", "6", strOther, "10", "9000", "Fixed", strIn }
            };
            string[] arrCodes = WebHost.Instance.Page(arrCases.Select(c => string.Join("|", new[] { strClientId, strAMCCode, strOut, c[0], "Monthly" }.Concat(c.Skip(1)))).ToArray(),
                a => a.Select(c => Shown(Request(new TransactionRequestSTP(), "STP", c.Split('|')).ValidateSTPRequest()))
                    .Concat(a.Select(c => Shown(Request(new TransactionRequestSWP(), "SWP", c.Split('|')).ValidateSWPRequest()))).ToArray());
            Assert.Equal(new[] { "MF001", "MF067", "MF066", "MF062", "MF072", "MF047", "MF061", "MF001", "MF067", "MF001", "MF062", "MF072", "MF047", "MF001" }, arrCodes);
        }
    }
}
