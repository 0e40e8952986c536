using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>
    /// Orders placed, modified, loaded, cancelled and
    /// rejected through the order pages' calls, on schemes of the scheme import.
    /// </summary>
    public class OrdersTests
    {
        private const string Unknown = "999999999";

        /// <summary>
        /// An AMC of the registrar CAMS (RTA and AMC uploads) and a scheme of it (scheme import, SchemeTests.ImportScheme
        /// fields) whose NAV is 20 (NAV import); gives { AMC code, scheme code }.
        /// </summary>
        internal static string[] PlaceScheme(params string[] arrFields)
        {
            string strAMCCode = "A" + MastersTests.Letters();
            MastersTests.Upload("RTA", null, MastersTests.RtaRow("CAMS"));
            Assert.Equal("1/1/0", MastersTests.Upload("AMC", null, MastersTests.AmcRow(strAMCCode, "CAMS"))[0]);
            string strSchemeCode = SchemeTests.ImportScheme(strAMCCode, arrFields);
            string strFile = SchemeTests.Workbook("NAV", new[] { "Scheme Code", "Scheme Name", "NAV Date", "NAV", "Repurchase Price", "Sale Price" },
                new[] { strSchemeCode.Substring(strAMCCode.Length), "", "01/15/2015", "20", "", "" });
            Assert.Equal(1, WebHost.Instance.Page(new[] { strFile, strAMCCode }, a =>
                new ImportNAVExcelParser { TimeStamp = Guid.NewGuid().ToString("N") }.UploadNAVMaster(a[0], "NAV", a[1])));
            return new[] { strAMCCode, strSchemeCode };
        }

        /// <summary>A new investor (InvestorTests.PlaceInvestor with arrSet) with the rupees credited to the fund ledger.</summary>
        internal static string FundedClient(double dblRupees, params string[] arrSet)
        {
            string strClientId = InvestorTests.NewClientId();
            InvestorTests.PlaceInvestor(strClientId, WebHost.UserId, arrSet);
            FundTests.Fund(strClientId, dblRupees);
            return strClientId;
        }

        /// <summary>What every order page sets: client a[0], AMC a[1], scheme a[2], single holding, growth, the broker, the NAV and the investor's bank account.</summary>
        private static void Fill(TransactionRequest objOrder, string[] a)
        {
            objOrder.ClientId = a[0];
            objOrder.AMCCode = a[1];
            objOrder.SchemeCode = a[2];
            objOrder.HoldNature = "Single";
            objOrder.ReinvestFlag = "GROWTH";
            objOrder.BrokerCode = "ARN-1234";
            objOrder.AMCUserCode = "U1";
            objOrder.FirstApplicantId = "AP" + a[0];
            objOrder.ModifiedBy = WebHost.UserId;
            objOrder.Price = MFCommonFunctions.GetSchemeNAV(a[2]);
            objOrder.GetBankDetails("AC" + a[0], "hdfc", a[0]);
        }

        /// <summary>
        /// The purchase page: a new order, or with strSeqNo a modify of it (mode 2, its amount as ModifiedAmount);
        /// validated, then confirmed (funds blocked, order saved). Gives the code, the order id and the message.
        /// </summary>
        private static string[] Purchase(string strClientId, string strAMCCode, string strSchemeCode, double dblAmount, string strSeqNo = "", bool bOdinUser = false, string strExisting = "")
        {
            return WebHost.Instance.Page(new[] { strClientId, strAMCCode, strSchemeCode, dblAmount.ToString(CultureInfo.InvariantCulture), strSeqNo, bOdinUser.ToString(), strExisting }, a =>
            {
                string strMode = a[4] == "" ? "1" : "2";
                TransactionRequestPurchase objOrder = a[4] == "" ? new TransactionRequestPurchase() : new TransactionRequestPurchase(a[4], strMode);
                Fill(objOrder, a);
                objOrder.TransactionType = "Purchase";
                objOrder.SubTransactionType = "Purchase";
                objOrder.Mode = strMode;
                objOrder.NewOrExistingUser = a[6];
                objOrder.Amount = double.Parse(a[3], CultureInfo.InvariantCulture);
                if (a[4] != "") objOrder.ModifiedAmount = new TransactionDetails(a[4]).Amount;
                TransactionError objError = objOrder.ValidatePurchaseRequest();
                if (objError.strErrorCode == MFErrorCodes.STR_VALID_TRANSACTION)
                    objError = objOrder.ConfirmPurchaseRequest(a[0], WebHost.UserId, strMode, a[3], false, bool.Parse(a[5]));
                return new[] { objError.strErrorCode, objOrder.TransactionSeqNo, objError.strErrorMessage };
            });
        }

        /// <summary>
        /// Places a purchase of the rupees by a client placed and funded as FundedClient does, through the purchase
        /// page (ValidatePurchaseRequest, ConfirmPurchaseRequest); gives the order id.
        /// </summary>
        internal static string PlacePurchase(string strClientId, string strAMCCode, string strSchemeCode, double dblAmount)
        {
            string[] arrResult = Purchase(strClientId, strAMCCode, strSchemeCode, dblAmount);
            Assert.Equal(MFErrorCodes.STR_VALID_TRANSACTION, arrResult[0]);
            return arrResult[1];
        }

        /// <summary>
        /// The redemption page: the units (or, with units 0, the amount; "Y" closes the account) from the folio;
        /// validated, then saved. Gives the code ("saved" false as "not saved") and the order id.
        /// </summary>
        private static string[] Redeem(string strClientId, string[] arrScheme, string strFolioNo, double dblUnits, double dblAmount, string strCloseAccount = " ")
        {
            return WebHost.Instance.Page(new[] { strClientId, arrScheme[0], arrScheme[1], strFolioNo, dblUnits.ToString(CultureInfo.InvariantCulture),
                dblAmount.ToString(CultureInfo.InvariantCulture), strCloseAccount }, a =>
            {
                TransactionRequestRedeem objOrder = new TransactionRequestRedeem();
                Fill(objOrder, a);
                objOrder.FolioNo = a[3];
                objOrder.TransactionType = "Redeem";
                objOrder.SubTransactionType = "Redeem";
                objOrder.Mode = "1";
                objOrder.Units = double.Parse(a[4], CultureInfo.InvariantCulture);
                objOrder.Amount = double.Parse(a[5], CultureInfo.InvariantCulture);
                objOrder.CloseAccount = a[6][0];
                string strCode = objOrder.ValidateRedeemRequest(objOrder.Units > 0, objOrder.Amount > 0).strErrorCode;
                if (strCode == MFErrorCodes.STR_VALID_TRANSACTION && !objOrder.SaveRedeemRequest()) strCode = "not saved";
                return new[] { strCode, objOrder.TransactionSeqNo };
            });
        }

        /// <summary>
        /// The switch page: the units from the folio of scheme arrScheme[1] into the switch-in scheme with its reinvest
        /// flag; the page sets the holding and its value; validated, then both legs saved (strSwitchInSeqNo replaces the
        /// switch-in leg's id). Gives the code ("not saved"), the switch-out and the switch-in order ids.
        /// </summary>
        private static string[] Switch(string strClientId, string[] arrScheme, string strFolioNo, double dblUnits, string strSwitchInCode, string strSwitchInFlag, string strSwitchInSeqNo = null)
        {
            return WebHost.Instance.Page(new[] { strClientId, arrScheme[0], arrScheme[1], strFolioNo, dblUnits.ToString(CultureInfo.InvariantCulture), strSwitchInCode,
                strSwitchInFlag, strSwitchInSeqNo }, a =>
            {
                TransactionRequestSwitch objOrder = new TransactionRequestSwitch();
                Fill(objOrder, a);
                objOrder.FolioNo = a[3];
                objOrder.TransactionType = "SwitchOut";
                objOrder.SubTransactionType = "Switch";
                objOrder.Mode = "1";
                objOrder.Units = double.Parse(a[4], CultureInfo.InvariantCulture);
                objOrder.UnitHoldings = MFCommonFunctions.GetUserUnitHoldings(a[2], a[0], a[3]);
                objOrder.HoldingsValue = Math.Round(objOrder.Price * objOrder.UnitHoldings, 2);
                objOrder.SwitchInSchemeCode = a[5];
                objOrder.SwitchInReinvestFlag = a[6];
                objOrder.SwitchInTransactionType = "SwitchIn";
                if (a[7] != null) objOrder.SwitchInTransactionSeqNo = a[7];
                string strCode = objOrder.ValidateSwitchRequest(true, false).strErrorCode;
                if (strCode == MFErrorCodes.STR_VALID_TRANSACTION && !objOrder.SaveSwitchRequest()) strCode = "not saved";
                return new[] { strCode, objOrder.TransactionSeqNo, objOrder.SwitchInTransactionSeqNo };
            });
        }

        /// <summary>An investor (InvestorTests.PlaceInvestor) holding the units of the scheme in a new folio (HoldingsTests.PlaceHolding); gives { client id, folio }.</summary>
        private static string[] Holder(string[] arrScheme, double dblUnits)
        {
            string strClientId = InvestorTests.NewClientId(), strFolioNo = "F" + MastersTests.Letters(9);
            InvestorTests.PlaceInvestor(strClientId);
            HoldingsTests.PlaceHolding(strClientId, arrScheme[0], arrScheme[1], strFolioNo, dblUnits);
            return new[] { strClientId, strFolioNo };
        }

        /// <summary>The stored order's columns, tab-separated.</summary>
        private static string Row(string strSeqNo, string strColumns)
        {
            return Database.Sql("SELECT " + strColumns + " FROM tblTransactionRequests WHERE nTransactionSeqNo = " + strSeqNo).TrimEnd('\n');
        }

        private static double Balance(string strClientId)
        {
            return WebHost.Instance.Page(strClientId, c => MFCommonFunctions.GetClientAvailableBalance(c));
        }

        /// <summary>The order keeps its PG reference and blocks the amount; a modify moves the block; an uncovered order is refused.</summary>
        [Fact]
        public void PurchaseBlocksItsAmountAModifyMovesTheBlockAndAnUncoveredOneStoresNothing()
        {
            string[] arrScheme = PlaceScheme();
            string strClientId = FundedClient(20000);
            string strSeqNo = PlacePurchase(strClientId, arrScheme[0], arrScheme[1], 8000);
            string strPGRefNo = Row(strSeqNo, "nPGRefNo");
            Assert.Equal(string.Join("\t", strClientId, arrScheme[1], "P", "Normal", "8000", "20", "Z", "SI", "AC" + strClientId, "SB", "HDFC Bank", "HDFC", "1", "1"),
                Row(strSeqNo, "sUserId, sSchemeCode, sTransactionType, sSubTransactionType, nAmount, nPrice, nReinvestFlag, nHoldNature, sAccountNo, sAccountType, sBankName, sBankId, nOrderStatus, sMode"));
            Assert.Equal("-800000.00\n", Database.Sql("SELECT SUM(nAmount) FROM tblPGFundAllocation WHERE sTxnRefNo = '" + strPGRefNo + "'"));
            Assert.Equal(12000, Balance(strClientId));

            // 8000 raised to 15000: the old block is released and 15000 blocked under a new reference.
            Assert.Equal(new[] { "MF001", strSeqNo }, Purchase(strClientId, arrScheme[0], arrScheme[1], 15000, strSeqNo).Take(2));
            string strNewRefNo = Row(strSeqNo, "nPGRefNo");
            Assert.NotEqual(strPGRefNo, strNewRefNo);
            Assert.Equal("15000\t2", Row(strSeqNo, "nAmount, sMode"));
            Assert.Equal("-1500000.00\n", Database.Sql("SELECT SUM(nAmount) FROM tblPGFundAllocation WHERE sTxnRefNo = '" + strNewRefNo + "'"));
            Assert.Equal(5000, Balance(strClientId));

            string[] arrResult = Purchase(strClientId, arrScheme[0], arrScheme[1], 6000, "", true);
            Assert.Equal(MFErrorCodes.STR_INSUFFICIENT_FUND, arrResult[0]);
            Assert.Equal("", Row(arrResult[1], "1"));
            Assert.Equal(5000, Balance(strClientId));
        }

        /// <summary>The placed order's details, and a request loaded from it, give back its fields; an unknown order gives none.</summary>
        [Fact]
        public void PlacedOrderDetailsAndALoadedRequestGiveBackThePurchase()
        {
            string[] arrScheme = PlaceScheme();
            string strClientId = FundedClient(10000);
            string strSeqNo = PlacePurchase(strClientId, arrScheme[0], arrScheme[1], 6000);
            string[] arrResult = WebHost.Instance.Page(new[] { strSeqNo, Unknown }, a =>
            {
                TransactionDetails objDetails = new TransactionDetails(a[0]);
                TransactionRequest objLoaded = new TransactionRequest();
                objLoaded.LoadTransactionRequest(a[0]);
                TransactionRequestPurchase objNew = new TransactionRequestPurchase(a[0]);
                return new[]
                {
                    string.Join("|", objDetails.PGRefNo == MFCommonFunctions.GetTransactionPGRefNo(a[0]), objDetails.SchemeCode, objDetails.AMCCode, objDetails.ClientId,
                        objDetails.BrokerCode, objDetails.AMCUserCode, objDetails.TransactionType, objDetails.SubTransactionType, objDetails.ReinvestFlag, objDetails.HoldNature,
                        objDetails.FirstApplicantId, "[" + objDetails.CloseAccount + "]", objDetails.AccountNo, objDetails.BankName, objDetails.BranchName, objDetails.BankCity,
                        objDetails.Amount, objDetails.Price, objDetails.NAV),
                    string.Join("|", objLoaded.SchemeCode, objLoaded.AMCCode, objLoaded.ClientId, objLoaded.BrokerCode, objLoaded.AMCUserCode, objLoaded.TransactionType,
                        objLoaded.SubTransactionType, objLoaded.FirstApplicantId, objLoaded.Price),
                    objNew.TransactionType + "|" + (objNew.TransactionSeqNo != a[0]),
                    new TransactionDetails(a[1]).SchemeCode + new TransactionRequest(a[1]).SchemeCode
                };
            });
            Assert.Equal(new[]
            {
                string.Join("|", "True", arrScheme[1], arrScheme[0], strClientId, "ARN-1234", "U1", "P", "Normal", "Z", "SI", "AP" + strClientId, "[ ]", "AC" + strClientId,
                    "HDFC Bank", "Kothrud", "Pune", "6000", "20", "20"),
                string.Join("|", arrScheme[1], arrScheme[0], strClientId, "ARN-1234", "U1", "P", "Normal", "AP" + strClientId, "20"),
                "P|True",
                ""
            }, arrResult);
        }

        /// <summary>A cancel and a reject set the orders' statuses and refund what they blocked, once; a cancelled order can no longer be modified.</summary>
        [Fact]
        public void CancelAndRejectRefundTheBlockedMoneyAndLockTheOrder()
        {
            string[] arrScheme = PlaceScheme();
            string strClientId = FundedClient(20000);
            string strCancelled = PlacePurchase(strClientId, arrScheme[0], arrScheme[1], 6000);
            string strRejected = PlacePurchase(strClientId, arrScheme[0], arrScheme[1], 9000);
            Assert.Equal(5000, Balance(strClientId));
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, arrScheme[1], strCancelled, strRejected }, a => new[]
            {
                FundDetails.CancelOrRejectTransaction("CANCEL", "P", a[0], WebHost.UserId, a[2], a[2], a[1], "", "", false, false).ToString(),
                FundDetails.CancelOrRejectTransaction("REJECT", "P", a[0], WebHost.UserId, a[3], a[3], a[1], "", "Cheque bounced", false, false).ToString(),
                FundDetails.CancelOrRejectTransaction("CANCEL", "P", a[0], WebHost.UserId, a[2], a[2], a[1], "", "", false, false).ToString(),
                FundDetails.CancelOrRejectTransaction("REJECT", "P", a[0], WebHost.UserId, a[3], a[3], a[1], "", "Again", false, false).ToString(),
                MFCommonFunctions.GetClientAvailableBalance(a[0]).ToString(CultureInfo.InvariantCulture),
                MFCommonFunctions.GetRMSClientAvailableBalance(MFCommonFunctions.PGConnString(), a[0]).ToString(CultureInfo.InvariantCulture)
            });
            Assert.Equal(new[] { "True", "True", "False", "False", "20000", "20000" }, arrResult);
            Assert.Equal("5\t\t" + WebHost.UserId, Row(strCancelled, "nOrderStatus, sRejectionReason, sModifiedBy"));
            Assert.Equal("4\tCheque bounced", Row(strRejected, "nOrderStatus, sRejectionReason"));
            Assert.Equal(new[] { "MF074", strCancelled, "Transaction already cancelled" }, Purchase(strClientId, arrScheme[0], arrScheme[1], 7000, strCancelled));
        }

        /// <summary>The look-ups of a placed purchase and switch give their fields, and their failure values for an unknown order.</summary>
        [Fact]
        public void OrderLookUpsGiveThePlacedOrdersFieldsAndFailureValuesForAnUnknownOne()
        {
            string[] arrScheme = PlaceScheme("SwitchFlag=Y");
            string strSwitchIn = SchemeTests.ImportScheme(arrScheme[0], "SwitchFlag=Y"), strClientId = FundedClient(10000), strFolioNo = "F" + MastersTests.Letters(9);
            string strSeqNo = PlacePurchase(strClientId, arrScheme[0], arrScheme[1], 5000);
            HoldingsTests.PlaceHolding(strClientId, arrScheme[0], arrScheme[1], strFolioNo, 50);
            string[] arrSwitch = Switch(strClientId, arrScheme, strFolioNo, 10, strSwitchIn, "N");
            string[] arrResult = WebHost.Instance.Page(new[] { strSeqNo, arrSwitch[2], Unknown, arrSwitch[1] }, a => a.Take(3).Select(n => string.Join("|",
                MFCommonFunctions.GetTransactionMappedSchemeCode(n), MFCommonFunctions.GetTransactionOrderStatus(n), MFCommonFunctions.GetTransactionPGRefNo(n) == "",
                MFCommonFunctions.GetTransactionMappedDivReinvest(n), MFCommonFunctions.GetSubTransType(n)))
                .Concat(new[] { a[3], a[2] }.Select(n => string.Join("|", MFCommonFunctions.GetSwitchInDetails(n, "SI"), MFCommonFunctions.GetSTPInDetails(n, "SI"),
                    MFCommonFunctions.GetTransferInDetails(n, "SI"), MFCommonFunctions.GetExportSTPInDetails(n, "SO", "1")))).ToArray());
            Assert.Equal(new[] { arrScheme[1] + "|1|False|Z|Normal", strSwitchIn + "|1|True|N|Normal", "|0|True||",
                string.Join("|", arrSwitch[2], arrSwitch[2], arrSwitch[2], arrSwitch[1]), "|||" }, arrResult);
        }

        /// <summary>
        /// The purchase rules, checked before any money moves: the new and the existing investor's minimum and
        /// multiple, KYC above 50,000 and a guardian for a minor.
        /// </summary>
        [Fact]
        public void PurchaseRulesMinimumsMultiplesKycAndAMinorsGuardian()
        {
            string[] arrScheme = PlaceScheme("PurchaseMultiplesAmountForNewInvestors=100", "AdditionAllInvestmentMultiplesForExistingInvestors=50");
            string strClientId = FundedClient(2000), strNoKYC = FundedClient(50000, "sKYC = 'N'"), strMinor = InvestorTests.NewClientId();
            InvestorTests.PlaceInvestor(strMinor, WebHost.UserId, "dtSADOB = DATE_SUB(CURDATE(), INTERVAL 10 YEAR)");
            Func<string, double, string, string> fnCode = (c, d, e) => Purchase(c, arrScheme[0], arrScheme[1], d, "", false, e)[0];
            Assert.Equal(new[] { "MF007", "MF008", "MF009", "MF010", "MF001" },
                new[] { fnCode(strClientId, 4900, ""), fnCode(strClientId, 5050, ""), fnCode(strClientId, 900, "Y"), fnCode(strClientId, 1025, "Y"), fnCode(strClientId, 1050, "Y") });
            Assert.Equal(new[] { "MF076", "MF001" }, new[] { fnCode(strNoKYC, 50100, ""), fnCode(strNoKYC, 50000, "") });
            Assert.Equal(new[] { "MF027", "Investor Guardian Name,Guradian PAN No not found.Kindly submit user details." },
                Purchase(strMinor, arrScheme[0], arrScheme[1], 5000).Where((x, i) => i != 1));
        }

        /// <summary>Redemptions by units and by amount are stored against the holding (NAV 20), which they reduce; one above what is left is refused.</summary>
        [Fact]
        public void RedemptionsByUnitsAndByAmountTakeFromTheHoldingAndOneAboveItIsRefused()
        {
            string[] arrScheme = PlaceScheme();
            string[] arrHolder = Holder(arrScheme, 100);
            string[] arrUnits = Redeem(arrHolder[0], arrScheme, arrHolder[1], 30, 0), arrAmount = Redeem(arrHolder[0], arrScheme, arrHolder[1], 0, 1000);
            Assert.Equal(new[] { "MF001", "MF001" }, new[] { arrUnits[0], arrAmount[0] });
            const string strColumns = "sUserId, sSchemeCode, sFolioNo, sTransactionType, sSubTransactionType, nUnits, nAmount, nPrice, nPGRefNo, sAccountNo, nOrderStatus, sCloseAccount";
            Assert.Equal(string.Join("\t", arrHolder[0], arrScheme[1], arrHolder[1], "R", "Normal", "30", "0", "20", "", "AC" + arrHolder[0], "1", " "), Row(arrUnits[1], strColumns));
            Assert.Equal(string.Join("\t", arrHolder[0], arrScheme[1], arrHolder[1], "R", "Normal", "0", "1000", "20", "", "AC" + arrHolder[0], "1", " "), Row(arrAmount[1], strColumns));

            // 100 - 30 - 1000 / 20 leaves 20 units worth 400.
            string[] arrOver = { Redeem(arrHolder[0], arrScheme, arrHolder[1], 25, 0)[0], Redeem(arrHolder[0], arrScheme, arrHolder[1], 0, 600)[0] };
            Assert.Equal(new[] { MFErrorCodes.STR_INVALID_REDEEM_REDEEM002, MFErrorCodes.STR_INVALID_REDEEM_REDEEM004 }, arrOver);

            // The amount order's details add its units back at its price; while its price is not set it takes no units.
            Func<string> fnDetails = () => WebHost.Instance.Page(arrAmount[1], n =>
            {
                TransactionDetails objDetails = new TransactionDetails(n);
                return string.Join("|", objDetails.ModifiedUnits, objDetails.UnitHoldings, objDetails.HoldingsValue);
            });
            Assert.Equal("50|70|1400", fnDetails());
            Database.Sql("UPDATE tblTransactionRequests SET nPrice = 0 WHERE nTransactionSeqNo = " + arrAmount[1]);
            Assert.Equal("0|70|1400", fnDetails());
            Assert.Equal("2\n", Database.Sql("SELECT COUNT(*) FROM tblTransactionRequests WHERE sUserId = '" + arrHolder[0] + "' AND sTransactionType = 'R'"));
        }

        /// <summary>The redemption rules: minimum and multiple of units and of amount, the minimum balance left, and a redemption of all units that closes the account.</summary>
        [Fact]
        public void RedemptionRulesMinimumsMultiplesAndTheBalanceLeft()
        {
            string[] arrScheme = PlaceScheme("MinRedeemUnits=10", "RedeemMultiplesUnits=5", "MinBalanceUnits=20", "RedeemMultiplesAmount=100", "MinBalanceAmount=1000");
            string[] arrHolder = Holder(arrScheme, 100);
            Func<double, double, string> fnCode = (u, d) => Redeem(arrHolder[0], arrScheme, arrHolder[1], u, d)[0];
            Assert.Equal(new[] { "MF013", "MF014", "MF046", "MF011", "MF012", "MF047" },
                new[] { fnCode(5, 0), fnCode(12, 0), fnCode(90, 0), fnCode(0, 400), fnCode(0, 550), fnCode(0, 1500) });
            Assert.Equal("MF001", Redeem(arrHolder[0], arrScheme, arrHolder[1], 100, 0, "Y")[0]);
        }

        /// <summary>A switch stores both legs under one SQL transaction, the switch-in leg with its reinvest flag; cancelling it cancels both legs, and a reject then finds none.</summary>
        [Fact]
        public void SwitchStoresBothLegsTogetherAndACancelTakesBoth()
        {
            string[] arrScheme = PlaceScheme("SwitchFlag=Y");
            string strSwitchIn = SchemeTests.ImportScheme(arrScheme[0], "SwitchFlag=Y");
            string[] arrHolder = Holder(arrScheme, 100);
            string[] arrSwitch = Switch(arrHolder[0], arrScheme, arrHolder[1], 40, strSwitchIn, "Y");
            Assert.Equal("MF001", arrSwitch[0]);
            const string strColumns = "nBaseTransactionSeqNo, nSubTransactionId, sSchemeCode, sTransactionType, sSubTransactionType, nUnits, nPrice, nReinvestFlag, sFolioNo, nOrderStatus";
            Assert.Equal(string.Join("\t", arrSwitch[1], "1", arrScheme[1], "SO", "Normal", "40", "20", "Z", arrHolder[1], "1"), Row(arrSwitch[1], strColumns));
            Assert.Equal(string.Join("\t", arrSwitch[1], "2", strSwitchIn, "SI", "Normal", "0", "0", "Y", arrHolder[1], "1"), Row(arrSwitch[2], strColumns));

            Assert.Equal(string.Join("|", arrSwitch[2], strSwitchIn, "Y", "100", "2000"), WebHost.Instance.Page(arrSwitch[1], n =>
            {
                TransactionDetails objDetails = new TransactionDetails(n, 4);
                return string.Join("|", objDetails.SwitchInTransactionSeqNo, objDetails.SwitchInSchemeCode, objDetails.SwitchInReinvestFlag, objDetails.UnitHoldings, objDetails.HoldingsValue);
            }));

            // A switch-in leg that cannot be stored (no id) takes its switch-out leg with it.
            string[] arrFailed = Switch(arrHolder[0], arrScheme, arrHolder[1], 10, strSwitchIn, "N", "");
            Assert.Equal(new[] { "not saved", "" }, new[] { arrFailed[0], Row(arrFailed[1], "1") });

            Assert.True(WebHost.Instance.Page(new[] { arrHolder[0], arrScheme[1], arrSwitch[1] }, a =>
                FundDetails.CancelOrRejectTransaction("CANCEL", "SO", a[0], WebHost.UserId, a[2], a[2], a[1], "", "", false, false)));
            Assert.Equal("5\n5\n", Database.Sql("SELECT nOrderStatus FROM tblTransactionRequests WHERE nBaseTransactionSeqNo = " + arrSwitch[1]));
            Assert.False(WebHost.Instance.Page(new[] { arrHolder[0], arrScheme[1], arrSwitch[1] }, a =>
                FundDetails.CancelOrRejectTransaction("REJECT", "SO", a[0], WebHost.UserId, a[2], a[2], a[1], "", "Again", false, false)));
        }
    }
}
