/*
 * Exercises the ways holdings reach the database and are read back. Upload sends CSV lines built
 * by Row through the unit holding upload, and Import sends a CAMS-style Excel sheet through the
 * holdings import. Both run their parser inside a page and return a count string plus the user
 * log, whose per-row blocks end in a line of asterisks and list each rejection reason.
 * PlaceHolding is the one-line upload other test classes use for setup; it relies on
 * InvestorTests.PlaceInvestor having stored the bank account that Row writes. Units and Taken then
 * check the stored units and the IH transactions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The unit holding upload (CSV), the holdings import (Excel), and the investor's bank and folio for an AMC.</summary>
    public class HoldingsTests
    {
        /// <summary>
        /// These sixteen columns are in the order Row writes them. Only the first test sends this
        /// header, and the counts it gets back leave the header line out.
        /// </summary>
        private const string Header = "Client Id,Scheme Code,AMC Code,Div Reinvest,Folio No,Holding Mode,Balance Units,Avg Pur Price,Cost Value,Account No,Account Type,Bank Id,Bank Name,Branch Name,Bank City,Folio Type";

        /// <summary>Uploads the lines with FileParserUnitHolding as a page does (admin TESTUSER); gives "total/success/failed" and the user log.</summary>
        internal static string[] Upload(params string[] arrLines)
        {
            return WebHost.Instance.Page(string.Join("\n", arrLines), s =>
            {
                // One GUID names both the temp CSV and the user log that WebHost.UserLogPath finds
                // afterwards, so separate uploads never read each other's log.
                string strTimeStamp = Guid.NewGuid().ToString("N");
                string strFile = Path.Combine(Path.GetTempPath(), strTimeStamp + ".csv");
                File.WriteAllText(strFile, s);
                // MapPath needs HttpContext.Current, which is why the parser is set up inside the
                // page rather than before it.
                FileParserUnitHolding objParser = new FileParserUnitHolding { FileName = strFile, NodeName = MFConstants.STR_UNITHOLDINGS_NODENAME,
                    MFFileFormatName = HttpContext.Current.Server.MapPath(MFConstants.STR_MF_FILE_FORMAT), TimeStamp = strTimeStamp };
                objParser.ParseData(WebHost.UserId);
                // The CSV is deleted before the result is built; the log is still read from its
                // timestamped path.
                File.Delete(strFile);
                return new[] { objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.ReadAllText(WebHost.UserLogPath(strTimeStamp)) };
            });
        }

        /// <summary>A line of the upload: holding mode SI, price 10, and the bank account PlaceInvestor gives the investor.</summary>
        internal static string Row(string strClientId, string strSchemeCode, string strAMCCode, string strFolioNo, double dblUnits, string strReinvestFlag = "Z", string strFolioType = "ONLINE")
        {
            // Cost value is units times the fixed price 10, so 100.5 units give 1005. The account
            // AC + client id, bank id HDFC, type SB and branch Kothrud, Pune are exactly what
            // PlaceInvestor stores.
            return string.Join(",", strClientId, strSchemeCode, strAMCCode, strReinvestFlag, strFolioNo, "SI", dblUnits.ToString(CultureInfo.InvariantCulture), "10",
                (dblUnits * 10).ToString(CultureInfo.InvariantCulture), "AC" + strClientId, "SB", "HDFC", "HDFC Bank", "Kothrud", "Pune", strFolioType);
        }

        /// <summary>
        /// Places a holding as a page does, through the unit holding upload: the units at price 10 in an ONLINE
        /// folio (new, or the investor's) paying into the investor's bank account (InvestorTests.PlaceInvestor), mode SI.
        /// </summary>
        internal static void PlaceHolding(string strClientId, string strAMCCode, string strSchemeCode, string strFolioNo, double dblUnits, string strReinvestFlag = "Z")
        {
            // "1/1/0" means one line read, one stored and none failed; any other result fails the
            // calling test at setup.
            Assert.Equal("1/1/0", Upload(Row(strClientId, strSchemeCode, strAMCCode, strFolioNo, dblUnits, strReinvestFlag))[0]);
        }

        /// <summary>
        /// Imports the rows (AMC, folio, scheme code, type, client, price, amount, units, dividend flag) on a CAMS
        /// sheet with ImportHoldingsExcelParser as a page does; gives "result:total/success/failed" and the user log.
        /// </summary>
        private static string[] Import(params string[][] arrRows)
        {
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            // These are the sheet columns that take, in order, AMC, folio, scheme code, type,
            // client, price, amount, units and dividend flag; every other column stays empty.
            int[] arrColumns = { 0, 1, 4, 6, 10, 14, 15, 16, 34 };
            IWorkbook objBook = new HSSFWorkbook();
            ISheet objSheet = objBook.CreateSheet("Holdings");
            IRow objHeader = objSheet.CreateRow(0);
            // A 38-cell header named F0 to F37 fills the first row, so data starts on the second
            // sheet row.
            for (int i = 0; i < 38; i++) objHeader.CreateCell(i).SetCellValue("F" + i);
            for (int r = 0; r < arrRows.Length; r++)
            {
                IRow objRow = objSheet.CreateRow(r + 1);
                for (int j = 0; j < arrColumns.Length; j++)
                    if (arrRows[r][j] != "") objRow.CreateCell(arrColumns[j]).SetCellValue(arrRows[r][j]);
            }
            using (FileStream fs = File.Create(strFile)) objBook.Write(fs);
            return WebHost.Instance.Page(strFile, f =>
            {
                ImportHoldingsExcelParser objParser = new ImportHoldingsExcelParser { TimeStamp = Guid.NewGuid().ToString("N") };
                // The return value is the import's own result code, 1 in every test here, and is
                // reported before the counts in the first string.
                int iResult = objParser.UploadImportHoldings(f, Path.GetFileName(f), "CAMS", WebHost.UserId, "", "Holdings");
                return new[] { iResult + ":" + objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.ReadAllText(WebHost.UserLogPath(objParser.TimeStamp)) };
            });
        }

        /// <summary>MFCommonFunctions.GetUserUnitHoldings of the investor for each "scheme" or "scheme|folio".</summary>
        private static string[] Units(string strClientId, params string[] arrSchemeFolio)
        {
            // Element 0 carries the client id. Each later entry is either a scheme alone, giving
            // that scheme's total over all folios, or scheme|folio, giving one folio's units.
            return WebHost.Instance.Page(new[] { strClientId }.Concat(arrSchemeFolio).ToArray(), a => a.Skip(1).Select(s => s.Split('|')).Select(p =>
                (p.Length == 1 ? MFCommonFunctions.GetUserUnitHoldings(p[0], a[0]) : MFCommonFunctions.GetUserUnitHoldings(p[0], a[0], p[1])).ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        /// <summary>The investor's "IH" transactions (completed orders) as stored.</summary>
        private static string Taken(string strClientId)
        {
            // Only IH rows with nOrderStatus 3 are selected, in sequence order, so each upload or
            // import row that stores a holding shows as one more output line.
            return Database.Sql("SELECT sFolioNo, nUnits, nPrice, nAmount, nReinvestFlag, nHoldNature FROM tblTransactionRequests WHERE sUserId = '" + strClientId
                + "' AND sTransactionType = 'IH' AND nOrderStatus = 3 ORDER BY nTransactionSeqNo");
        }

        [Fact]
        public void UnitHoldingUploadStoresOnlineAndOfflineHoldingsWithTheirTransactionsLogsABlankAndARejectedRowAndReplacesAHolding()
        {
            string strClientId = InvestorTests.NewClientId(), strAMCCode = MastersTests.NewAmc(), strSchemeCode = SchemeTests.ImportScheme(strAMCCode);
            string strFolioNo = "F" + strClientId, strOffline = "O" + strClientId;
            InvestorTests.PlaceInvestor(strClientId);
            // The lines are the header, an ONLINE row, a blank line, an OFFLINE row in a second
            // folio, and a row from an unknown client with a bad flag, a bad folio type and
            // negative units and cost.
            string[] arrResult = Upload(Header, Row(strClientId, strSchemeCode, strAMCCode, strFolioNo, 100.5, "Y"), "", Row(strClientId, strSchemeCode, strAMCCode, strOffline, 20, "Y", "OFFLINE"),
                Row(InvestorTests.NewClientId(), strSchemeCode, strAMCCode, "X1", -5, "Q", "PAPER"));
            // There are four lines after the header: the blank one and the unknown client's row
            // fail, and the two good rows are stored.
            Assert.Equal("4/2/2", arrResult[0]);
            Assert.Contains("====== FOR ROW : 3 ========\r\n- All fields are blank in record.", arrResult[1]);
            Assert.Contains("====== FOR ROW : 5 ========\r\n- Client ID is either invalid or inactive.\r\n- Dividend Reinvestment Flag should be Y (Dividend Reinvestment), N (Dividend Payout), Z (Growth/Bonus)."
                + "\r\n- Invalid Folio Type.Folio Type should be ONLINE or OFFLINE.\r\n- Balance Units contains negative value.\r\n- Cost Value contains negative value.\n***", arrResult[1]);
            // The folios hold 100.5 and 20 units; without a folio the look-up sums them to 120.5.
            Assert.Equal(new[] { "100.5", "20", "120.5" }, Units(strClientId, strSchemeCode + "|" + strFolioNo, strSchemeCode + "|" + strOffline, strSchemeCode));
            // The OFFLINE folio is stored with no account number and the ONLINE one with the
            // investor's. ORDER BY sFolioType puts OFFLINE first.
            Assert.Equal(strOffline + "\tOFFLINE\t\n" + strFolioNo + "\tONLINE\tAC" + strClientId + "\n",
                Database.Sql("SELECT sFolioNo, sFolioType, sAccountNo FROM tblFolioDetails WHERE sUserId = '" + strClientId + "' ORDER BY sFolioType"));

            // Uploading the same folio and scheme again replaces the 100.5 units with 150 rather
            // than adding to them.
            Assert.Equal("1/1/0", Upload(Row(strClientId, strSchemeCode, strAMCCode, strFolioNo, 150, "Y"))[0]);
            Assert.Equal(new[] { "150" }, Units(strClientId, strSchemeCode + "|" + strFolioNo));
            // Each upload still writes its own IH transaction, so three rows appear: 100.5 × 10 =
            // 1005, 20 × 10 = 200 and 150 × 10 = 1500, all with hold nature SI.
            Assert.Equal(strFolioNo + "\t100.5\t10\t1005\tY\tSI\n" + strOffline + "\t20\t10\t200\tY\tSI\n" + strFolioNo + "\t150\t10\t1500\tY\tSI\n", Taken(strClientId));
        }

        [Fact]
        public void UploadRowsNeedAFreeOrOwnFolioOfTheirTypeTheHoldingsDividendFlagAndForOnlineTheInvestorsOrTheFoliosBankAccount()
        {
            string strClientId = InvestorTests.NewClientId(), strOther = InvestorTests.NewClientId(), strAMCCode = MastersTests.NewAmc(), strSchemeCode = SchemeTests.ImportScheme(strAMCCode);
            string strFolioNo = "F" + strClientId, strOffline = "O" + strClientId;
            InvestorTests.PlaceInvestor(strClientId);
            InvestorTests.PlaceInvestor(strOther);
            // This sets up an ONLINE folio with flag Y, then an OFFLINE folio for the same
            // investor and scheme. Every line in the upload below collides with one of these in
            // some way.
            PlaceHolding(strClientId, strAMCCode, strSchemeCode, strFolioNo, 10, "Y");
            Assert.Equal("1/1/0", Upload(Row(strClientId, strSchemeCode, strAMCCode, strOffline, 5, "Y", "OFFLINE"))[0]);
            // Rows 2-8: another investor's folio (given with a leading space), the investor's OFFLINE folio as ONLINE and the
            // ONLINE one as OFFLINE, the other dividend flag, an unregistered account, another branch, no bank fields.
            string[] arrResult = Upload(
                Row(strOther, strSchemeCode, strAMCCode, " " + strFolioNo, 1),
                Row(strClientId, strSchemeCode, strAMCCode, strOffline, 1, "Y"),
                Row(strClientId, strSchemeCode, strAMCCode, strFolioNo, 1, "Y", "OFFLINE"),
                Row(strClientId, strSchemeCode, strAMCCode, strFolioNo, 1, "N"),
                Row(strClientId, strSchemeCode, strAMCCode, "N" + strClientId, 1).Replace("AC" + strClientId, "AC9"),
                Row(strClientId, strSchemeCode, strAMCCode, strFolioNo, 1, "Y").Replace("Kothrud", "Baner"),
                Row(strClientId, strSchemeCode, strAMCCode, "M" + strClientId, 1).Replace("AC" + strClientId + ",SB,HDFC,HDFC Bank,Kothrud,Pune", ",,,,,"));
            // All seven lines fail and none is stored.
            Assert.Equal("7/0/7", arrResult[0]);
            // Splitting on the row marker and skipping the text before the first marker gives one
            // block per rejected line. Each block is cut where its asterisk line begins, so only
            // the row number and its reasons are compared.
            string[] arrReasons = arrResult[1].Split(new[] { "====== FOR ROW : " }, StringSplitOptions.None).Skip(1).ToArray();
            Assert.Equal(new[]
            {
                "2 ========\r\n- Folio No already exist in system.",
                "3 ========\r\n- Folio No already exist as OFFLINE Folio.",
                "4 ========\r\n- Folio No already exist as ONLINE Folio.",
                "5 ========\r\n- Dividend Reinvestment Flag should be same as existing Holding scheme Dividend Reinvestment Flag.",
                "6 ========\r\n- Provided Bank Details do not exist in system.kindly add bank details.",
                "7 ========\r\n- Branch Name is not matched with existing Branch Name.",
                "8 ========\r\n- Account No is not provided.\r\n- Account Type is not provided.\r\n- Bank Name is not provided.\r\n- Bank Id is not provided.\r\n- Branch Name is not provided.\r\n- Bank City is not provided."
            }, arrReasons.Select(s => s.Substring(0, s.IndexOf("\n***", StringComparison.Ordinal))));
            // The other investor gained no units from trying the first investor's folio, even with
            // the leading space.
            Assert.Equal(new[] { "0" }, Units(strOther, strSchemeCode));
            // After the Baner row is refused, the folio still belongs to the first investor with
            // its original account and branch.
            Assert.Equal(strClientId + "\tAC" + strClientId + "\tKothrud\n", Database.Sql("SELECT sUserId, sAccountNo, sBranchName FROM tblFolioDetails WHERE sFolioNo = '" + strFolioNo + "'"));
        }

        [Fact]
        public void HoldingsImportAddsAGoodRowToTheFolioAndLogsARejectedRow()
        {
            string strClientId = InvestorTests.NewClientId(), strAMCCode = MastersTests.NewAmc(), strSchemeCode = SchemeTests.ImportScheme(strAMCCode), strSchemeCode2 = SchemeTests.ImportScheme(strAMCCode);
            string strFolioNo = "F" + strClientId;
            InvestorTests.PlaceInvestor(strClientId);
            PlaceHolding(strClientId, strAMCCode, strSchemeCode, strFolioNo, 10);
            // The first row puts a second scheme into the investor's existing folio at price 12.5.
            // The second row has no folio, an unknown scheme, a non-numeric price, units with too
            // many decimals and a bad flag.
            string[] arrResult = Import(new[] { strAMCCode, strFolioNo, strSchemeCode2, "P", strClientId, "12.5", "500", "40", "Z" },
                new[] { strAMCCode, "", "NOSUCH", "P", strClientId, "x", "", "40.12345", "Q" });
            // Result code 1, two rows read, one stored and one rejected.
            Assert.Equal("1:2/1/1", arrResult[0]);
            Assert.Contains("====== FOR ROW : 2 ========\r\n- Invalid Scheme Code.Scheme Code does not exist in system.\r\n- Folio No is not Provided."
                + "\r\n- Dividend Reinvestment Flag should be Y (Dividend Reinvestment), N (Dividend Payout), Z (Growth/Bonus).\r\n- Price is not a numeric value."
                + "\r\n- Units contains more than 4 digits after decimal point.\n***", arrResult[1]);
            // The new scheme holds the 40 imported units, while the first scheme's 10 uploaded
            // units are untouched.
            Assert.Equal(new[] { "40", "10" }, Units(strClientId, strSchemeCode2 + "|" + strFolioNo, strSchemeCode));
            // The imported transaction keeps the sheet's price 12.5 and amount 500 and has an
            // empty hold nature, whereas the uploaded one has SI.
            Assert.Equal(strFolioNo + "\t10\t10\t100\tZ\tSI\n" + strFolioNo + "\t40\t12.5\t500\tZ\t\n", Taken(strClientId));
            // The import leaves the folio's bank fields as the upload stored them.
            Assert.Equal("AC" + strClientId + "\tSB\tHDFC Bank\n", Database.Sql("SELECT sAccountNo, sAccountType, sBankName FROM tblFolioDetails WHERE sFolioNo = '" + strFolioNo + "'"));
        }

        [Fact]
        public void ImportRowsNeedANewOrTheInvestorsOnlineFolioAndTheHoldingsDividendFlagInEitherCase()
        {
            string strClientId = InvestorTests.NewClientId(), strOther = InvestorTests.NewClientId(), strAMCCode = MastersTests.NewAmc(), strSchemeCode = SchemeTests.ImportScheme(strAMCCode);
            string strFolioNo = "F" + strClientId, strOffline = "O" + strClientId, strNew = "N" + strClientId;
            InvestorTests.PlaceInvestor(strClientId);
            InvestorTests.PlaceInvestor(strOther);
            PlaceHolding(strClientId, strAMCCode, strSchemeCode, strFolioNo, 10, "Y");
            Assert.Equal("1/1/0", Upload(Row(strClientId, strSchemeCode, strAMCCode, strOffline, 5, "Y", "OFFLINE"))[0]);
            // The rows are: the investor's ONLINE folio under another client, the investor's
            // OFFLINE folio, the ONLINE folio with flag N against its existing Y, and two rows
            // into a new folio with a lowercase y.
            string[] arrResult = Import(new[] { strAMCCode, strFolioNo, strSchemeCode, "P", strOther, "10", "100", "10", "Y" },
                new[] { strAMCCode, strOffline, strSchemeCode, "P", strClientId, "10", "100", "10", "Y" },
                new[] { strAMCCode, strFolioNo, strSchemeCode, "P", strClientId, "10", "100", "10", "N" },
                new[] { strAMCCode, strNew, strSchemeCode, "P", strClientId, "10", "100", "10", "y" },
                new[] { strAMCCode, strNew, strSchemeCode, "P", strClientId, "10", "50", "5", "y" });
            // Three rows are rejected and two stored; the import log numbers data rows from 1.
            Assert.Equal("1:5/2/3", arrResult[0]);
            Assert.Contains("====== FOR ROW : 1 ========\r\n- Folio No already exist in system.\n***", arrResult[1]);
            Assert.Contains("====== FOR ROW : 2 ========\r\n- Folio No already exist as OFFLINE Folio.\n***", arrResult[1]);
            Assert.Contains("====== FOR ROW : 3 ========\r\n- Dividend Reinvestment Flag should be same as existing Holding scheme Dividend Reinvestment Flag.\n***", arrResult[1]);
            // The two new-folio rows of 10 and 5 units add up to 15, and the other client gained
            // nothing from row 1.
            Assert.Equal(new[] { "15", "0" }, Units(strClientId, strSchemeCode + "|" + strNew).Concat(Units(strOther, strSchemeCode)));
            // The lowercase y is stored as Y.
            Assert.Equal("Y\n", Database.Sql("SELECT sReinvestFlag FROM tblUnitHoldings WHERE sFolioNo = '" + strNew + "'"));
        }

        [Fact]
        public void UserAmcDetailsGiveTheUploadedFolioAndFolioLookUpsTellANewAnOwnAnOfflineAndAnothersFolio()
        {
            string strClientId = InvestorTests.NewClientId(), strOffline = InvestorTests.NewClientId(), strNew = InvestorTests.NewClientId();
            string strAMCCode = MastersTests.NewAmc(), strSchemeCode = SchemeTests.ImportScheme(strAMCCode), strFolioNo = "F" + strClientId;
            InvestorTests.PlaceInvestor(strClientId);
            InvestorTests.PlaceInvestor(strOffline);
            PlaceHolding(strClientId, strAMCCode, strSchemeCode, strFolioNo, 25, "Y");
            // This investor holds only an OFFLINE folio, so the ONLINE folio look-ups below find
            // nothing for it.
            Assert.Equal("1/1/0", Upload(Row(strOffline, strSchemeCode, strAMCCode, "O" + strOffline, 5, "Z", "OFFLINE"))[0]);
            // Indices are: 0 the investor, 1 the AMC, 2 the scheme, 3 the ONLINE folio, 4 the
            // offline-only investor, 5 its folio, 6 a client with no holdings.
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, strAMCCode, strSchemeCode, strFolioNo, strOffline, "O" + strOffline, strNew }, a => new[]
            {
                string.Join("|", new[] { new UserAMCDetails(a[0], a[1]), new UserAMCDetails(a[0], a[1], a[2], a[3]), new UserAMCDetails(a[6], a[1], a[2], "") }.Select(u =>
                    string.Join(",", u.FolioNo, u.BankId, u.AccountNo, u.AccountType, u.BankName, u.BranchName, u.BankCity, u.HoldingMode, u.ReinvestFlag))),
                string.Join("|", MFCommonFunctions.GetFolioNo(a[0], a[1]), MFCommonFunctions.GetFolioNo(a[4], a[1]), MFCommonFunctions.GetFolioNo(a[6], a[1])),
                string.Join("|", MFCommonFunctions.ValidateFolio(a[6], "N" + a[3], a[1]), MFCommonFunctions.ValidateFolio(a[0], a[3], a[1]),
                    MFCommonFunctions.ValidateFolio(a[4], a[5], a[1]), MFCommonFunctions.ValidateFolio(a[6], a[3], a[1]))
            });
            // These are the bank fields of the uploaded folio. The two-argument UserAMCDetails
            // leaves holding mode and flag blank, the four-argument form adds SI and Y, and the
            // client with no holdings gets nine blanks.
            string strBank = strFolioNo + ",HDFC,AC" + strClientId + ",SB,HDFC Bank,Kothrud,Pune,";
            // GetFolioNo finds only the investor's ONLINE folio. ValidateFolio gives 0 for a folio
            // nobody has, -2 for the investor's own folio, -3 for an OFFLINE folio and -1 for
            // another investor's folio.
            Assert.Equal(new[] { strBank + "," + "|" + strBank + "SI,Y|,,,,,,,,", strFolioNo + "||", "0|-2|-3|-1" }, arrResult);
        }
    }
}
