/*
 * Checks the client fund ledger. Fund seeds a client's ledger row and credits rupees to it, and
 * Balances reads the two available-balance look-ups. The tests trace credits, debits, upload
 * entries and order debits through these helpers. Amounts given to CreditDebitFund are in paise,
 * while balances and order amounts are in rupees. A fresh client id per test keeps each ledger
 * separate.
 */
using System;
using System.Globalization;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The client fund ledger (credits, debits, balances) and the order debits resting on it.</summary>
    public class FundTests
    {
        /// <summary>
        /// Places the client's ledger user row (group G1) as the web admin does, if missing, and
        /// credits the rupees to the mutual-fund product through CreditDebitFund in a page.
        /// </summary>
        internal static void Fund(string strClientId, double dblRupees)
        {
            // INSERT IGNORE lets Fund be called again for a client that already has its ledger
            // row, without failing on the duplicate.
            Database.Sql("INSERT IGNORE INTO tblPGUserDetails (sClientId, sGroupId, sManagerIP) VALUES ('" + strClientId + "', 'G1', '127.0.0.1');");
            // CreditDebitFund takes the ledger's unit, paise.
            Assert.True(WebHost.Instance.Page(new[] { strClientId, dblRupees.ToString(CultureInfo.InvariantCulture) }, a =>
                FundDetails.CreditDebitFund("N", MFCommonFunctions.ODINConnString(), MFCommonFunctions.PGConnString(), a[0],
                    Utils.ConvertToPaisa(double.Parse(a[1], CultureInfo.InvariantCulture)), "C", WebHost.UserId)));
        }

        /// <summary>GetClientAvailableBalance and GetRMSClientAvailableBalance (PG database) of the client.</summary>
        private static string[] Balances(string strClientId)
        {
            // Both balances are formatted with the invariant culture, so tests can compare them as
            // plain strings such as 4600.5.
            return WebHost.Instance.Page(new[] { strClientId }, a => new[]
            {
                MFCommonFunctions.GetClientAvailableBalance(a[0]).ToString(CultureInfo.InvariantCulture),
                MFCommonFunctions.GetRMSClientAvailableBalance(MFCommonFunctions.PGConnString(), a[0]).ToString(CultureInfo.InvariantCulture)
            });
        }

        [Fact]
        public void CreditsAndDebitsShowInBothBalancesAndAnUnknownClientHasNone()
        {
            string strClientId = InvestorTests.NewClientId(), strUnknown = InvestorTests.NewClientId();
            Fund(strClientId, 5000);
            // This debits 120000 paise, that is 1200 rupees, and then posts an upload entry with
            // 1000.5 and 200. The balance asserted next is 5000 − 1200 + 1000.5 − 200 = 4600.5, so
            // the upload call must net 800.5.
            Assert.True(WebHost.Instance.Page(new[] { strClientId }, a =>
                FundDetails.CreditDebitFund("N", MFCommonFunctions.ODINConnString(), MFCommonFunctions.PGConnString(), a[0], 120000, "D", WebHost.UserId)
                && FundDetails.CreditDebitFundUpload("N", MFCommonFunctions.ODINConnString(), MFCommonFunctions.PGConnString(), a[0], 1000.5, 200, a[0], "G1")));
            Assert.Equal(new[] { "4600.5", "4600.5" }, Balances(strClientId));
            // A client that was never funded has no ledger row, and both look-ups give 0 for it.
            Assert.Equal(new[] { "0", "0" }, Balances(strUnknown));
            // Crediting that same client fails, because Fund never placed its ledger row.
            Assert.False(WebHost.Instance.Page(new[] { strUnknown }, a =>
                FundDetails.CreditDebitFund("N", MFCommonFunctions.ODINConnString(), MFCommonFunctions.PGConnString(), a[0], 100, "C", WebHost.UserId)));
        }

        [Fact]
        public void AnOrderDebitNeedsTheBalanceAndItsReferenceRefundsIt()
        {
            string strClientId = InvestorTests.NewClientId();
            Fund(strClientId, 3000);
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId }, a =>
            {
                // ValidateFund checks this Amount of 2000 against the balance; the transfer calls
                // take their own amounts as arguments.
                TransactionRequest objRequest = new TransactionRequest { ClientId = a[0], Amount = 2000 };
                // The first reference is kept so PGDeleteTransactions can reverse exactly that
                // debit at the end.
                string strRefNo = MFCommonFunctions.GetRMSTransactionRefNo();
                return new[]
                {
                    objRequest.ValidateFund(false).strErrorCode,
                    objRequest.PGFundTransfer(strRefNo, 2000, a[0], "ADMIN", false, false).strErrorCode,
                    objRequest.ValidateFund(false).strErrorCode,
                    objRequest.PGFundTransfer(MFCommonFunctions.GetRMSTransactionRefNo(), 1500, a[0], "ADMIN", false, false).strErrorCode,
                    objRequest.PGRMSFundTransfer(MFCommonFunctions.GetRMSTransactionRefNo(), 1500, a[0], "ADMIN", false, true).strErrorCode,
                    objRequest.PGRMSFundTransfer(MFCommonFunctions.GetRMSTransactionRefNo(), 600, a[0], "ADMIN", false, true).strErrorCode,
                    MFCommonFunctions.GetClientAvailableBalance(a[0]).ToString(CultureInfo.InvariantCulture),
                    objRequest.PGDeleteTransactions(strRefNo, a[0], "ADMIN", false, false).ToString(),
                    MFCommonFunctions.GetClientAvailableBalance(a[0]).ToString(CultureInfo.InvariantCulture)
                };
            });
            // 3000 - 2000 leaves 1000: a second 2000 fails the check, 1500 is refused by either
            // transfer, 600 is debited; the refund of the first reference brings back 2000.
            Assert.Equal(new[] { "MF001", "MF001", "MF017", "MF074", "MF075", "MF001", "400", "True", "2400" }, arrResult);
        }
    }
}
