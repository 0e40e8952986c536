/*
 * Builds scheme master sheets and imports them the way the upload pages do, then checks what the
 * database, SchemeDetails and the look-up functions give back; it also covers the export round
 * trip and the NAV and AMFI mapping imports. SchemeSheet reads the DEFAULT layout from
 * SchemeFileFormat.xml to place each "Key=Value" field in its column, and Workbook writes the
 * cells as an .xls file with NPOI. Import and the parser calls run inside WebHost.Instance.Page,
 * set a TimeStamp and then read the user log found through that TimeStamp. ImportScheme is the
 * helper other tests use to place a scheme. Results are compared as the newline-ended, tab- or
 * "|"-joined text that Database.Sql returns.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>
    /// The scheme master import (sheets laid out by web/XMLFileFormats/SchemeFileFormat.xml) and
    /// export, SchemeDetails, the NAV and AMFI mapping imports.
    /// </summary>
    public class SchemeTests
    {
        /// <summary>A scheme with every facility and detail, as a DEFAULT sheet gives it (fields for ImportScheme).</summary>
        internal static readonly string[] arrFullScheme = {
            "PlanCode=Equity", "OptionCode=Growth", "SubOptionCode=Open", "DivReInvestFlag=Y", "LaunchDate=01/15/2010",
            "EntryLoad=0.0225", "ExitLoad=Nil", "ExitLoadInstruction=1% within a year", "MinRedeemUnits=10", "MinBalanceAmount=1,000",
            "SIPFlag=Y", "SIPFreq=Monthly/Quarterly", "SIPMonthlyStartingDate=1, 10 and 20", "SIPQuarterlyStartingDate=Any Business Day",
            "SIPMinAmt=500", "SIPMinDues=12", "SIPMaxDues=120", "SIPMinAggAmt=6000",
            "SWPFlag=Y", "SWPFixAppFlag=Y", "SWPFreq=Monthly", "SWPMonthlyStartingDate=5th", "SWPAmt=1000", "SWPMinInstall=6 Months", "SWPMinBalAmt=5000",
            "STPFlag=Y", "STPOutFixAppFlag=Y", "STPInFlag=Y", "STPFreq=Monthly/Weekly", "STPMonthlyStartingDate=1st and 15th", "STPMonthlyMinAmt=1000",
            "STPMonthlyMinPeriod=6", "STPWeeklyStartingDate=ATD", "STPWeeklyMinAmt=500", "STPWeeklyMinPeriod=12", "STPMinBalAmt=ANY",
            "SwitchFlag=Y", "SwitchStartingDate=1, 15", "HoldingMode=Single/Joint", "BusinessDay=Mon-Fri", "LockInPeriod=3 years", "Expenses=2.5%",
            "TermsCondition=Units can't be pledged", "DividendPolicy=Annual", "FundManagername=A Rao", "BenchMarkIndex=NIFTY 50",
            "AssetAllocationDetails=Equity 100%", "SchemeBank=STATE BANK", "SchemeBankAccountNo=00123", "BankTransferInFavourOf=EQUITY FUND", "UnitFaceValue=10" };

        /// <summary>Writes the rows (the first is the header) as text cells of a new workbook's sheet; gives its path.</summary>
        internal static string Workbook(string strSheet, params string[][] arrRows)
        {
            // Each call names its file with a new GUID in the temp folder, so two workbooks never
            // share a path.
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            // HSSFWorkbook writes the binary .xls format, which matches the extension given to the
            // file.
            IWorkbook objBook = new HSSFWorkbook();
            ISheet objSheet = objBook.CreateSheet(strSheet);
            for (int i = 0; i < arrRows.Length; i++)
            {
                // Row i of arrRows becomes sheet row i, so the header lands in row 0 and the first
                // data row in row 1.
                IRow objRow = objSheet.CreateRow(i);
                // Null or empty values get no cell at all, so a blank field reads back as a
                // missing cell; Cell maps a missing cell to "".
                for (int j = 0; j < arrRows[i].Length; j++)
                    if (!string.IsNullOrEmpty(arrRows[i][j])) objRow.CreateCell(j).SetCellValue(arrRows[i][j]);
            }
            // Disposing the stream closes the file before its path is returned to a reader.
            using (FileStream fs = File.Create(strFile)) objBook.Write(fs);
            return strFile;
        }

        private static string Cell(IRow objRow, int iColumn)
        {
            // GetRow gives null for a row removed from the sheet, so both a missing row and a
            // missing cell read as "".
            ICell objCell = objRow == null ? null : objRow.GetCell(iColumn);
            return objCell == null ? "" : objCell.StringCellValue;
        }

        /// <summary>A scheme master sheet "Schemes": each row is "Key=Value" fields, placed by the columns of the layout.</summary>
        private static string SchemeSheet(params string[][] arrRows)
        {
            // The rows travel as the page's arguments, so MapPath resolves the layout file inside
            // the web host.
            return WebHost.Instance.Page(arrRows, a =>
            {
                DataSet dsLayout = new DataSet();
                // The layout's first table lists the column names, and GetColumnIndex gives a
                // name's column in the DEFAULT format, or a negative value when that format has
                // none.
                dsLayout.ReadXml(HttpContext.Current.Server.MapPath("XMLFileFormats\\SchemeFileFormat.xml"));
                // One row more than the data rows, because row 0 holds the header.
                string[][] arrCells = new string[a.Length + 1][];
                // Every row has 90 slots, so any column index the layout gives must stay below 90;
                // the export test reads column 85.
                for (int i = 0; i < arrCells.Length; i++) arrCells[i] = new string[90];
                foreach (DataRow dr in dsLayout.Tables[0].Rows)
                {
                    int iColumn = ImportSchemeMasterExcelParser.GetColumnIndex(dr["ColumnName"].ToString(), "DEFAULT", dsLayout);
                    // Only names the DEFAULT format places get a header cell; the rest are left
                    // out.
                    if (iColumn >= 0) arrCells[0][iColumn] = dr["ColumnName"].ToString();
                }
                for (int i = 0; i < a.Length; i++)
                    foreach (string strField in a[i])
                    {
                        // The key is the text before the first '=', and the value is everything
                        // after it, so a value may itself contain '='.
                        string strKey = strField.Substring(0, strField.IndexOf('='));
                        int iColumn = ImportSchemeMasterExcelParser.GetColumnIndex(strKey, "DEFAULT", dsLayout);
                        // A key with no column fails the test at once and names the key, instead
                        // of dropping the field without notice.
                        if (iColumn < 0) throw new ArgumentException("No column for " + strKey);
                        // A later field with the same key overwrites an earlier one;
                        // ImportScheme's overrides rely on this.
                        arrCells[i + 1][iColumn] = strField.Substring(strKey.Length + 1);
                    }
                // The sheet is named "Schemes", which is the sheet name Import passes to the
                // parser.
                return Workbook("Schemes", arrCells);
            });
        }

        /// <summary>Imports the sheet "Schemes" of the workbook in the format as a page does: "result:total/success/failed", the user log.</summary>
        private static string[] Import(string strFile, string strFormat)
        {
            return WebHost.Instance.Page(new[] { strFile, strFormat }, a =>
            {
                ImportSchemeMasterExcelParser objParser = new ImportSchemeMasterExcelParser();
                // The TimeStamp must be set before the upload, because WebHost.UserLogPath finds
                // the parser's log by it.
                objParser.TimeStamp = Guid.NewGuid().ToString("N");
                // The result is 1 when the sheet was processed and 0 when it could not be read, as
                // the last test shows.
                int iResult = objParser.UploadSchemeMaster(a[0], "Schemes", a[1]);
                return new[] { iResult + ":" + objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.ReadAllText(WebHost.UserLogPath(objParser.TimeStamp)) };
            });
        }

        /// <summary>
        /// Places a scheme of the AMC through the scheme master import (DEFAULT sheet) and gives its code: the AMC
        /// code followed by letters up to 15 characters (so AMC codes of at most 12). The scheme is active, open for
        /// purchase (minimum 5000, additional 1000, multiples 1) and redemption (minimum 500, multiples 1), cut-off
        /// 15:00, option GROWTH, no dates. Fields "Key=Value" (keys of SchemeFileFormat.xml, DEFAULT values: Y/N
        /// flags, MM/dd/yyyy dates, e.g. "SIPFlag=Y", "SIPFreq=Monthly", "SIPMonthlyStartingDate=1,10",
        /// "SIPMinAmt=500"; see arrFullScheme) override these; "SchemeCode=X" imports over scheme X.
        /// </summary>
        internal static string ImportScheme(string strAMCCode, params string[] arrFields)
        {
            // The AMC code is padded with letters to 15 characters; for example "D" plus 7 letters
            // gets 7 more. Math.Max still adds one letter to a code of 15 or more characters.
            string strCode = strAMCCode + MastersTests.Letters(Math.Max(15 - strAMCCode.Length, 1));
            // The defaults come first and arrFields are appended after them, so SchemeSheet lets a
            // caller's field replace a default.
            string[] arrRow = new[] { "AMCCode=" + strAMCCode, "SchemeCode=" + strCode, "AMCSchemeCode=" + MastersTests.Letters(5), "SchemeName=" + strCode + " FUND",
                "Status=1", "OptionCode=GROWTH", "PurchaseFlag=Y", "RedeemFlag=Y", "IntialPurchaseAmount=5000", "MinInitialMultiplesAmount=1",
                "MinPurchaseAmountForNewInvestors=5000", "PurchaseMultiplesAmountForNewInvestors=1", "AddInInvestmentAmountForExistingInvestors=1000",
                "AdditionAllInvestmentMultiplesForExistingInvestors=1", "MinRedeemAmount=500", "RedeemMultiplesAmount=1",
                "PurchaseCutOffTime=15:00", "RedeemCutOffTime=15:00" }.Concat(arrFields).ToArray();
            // The code is taken again from the last SchemeCode field, so "SchemeCode=X" returns X
            // and the import goes down the update path for that scheme.
            strCode = arrRow.Last(f => f.StartsWith("SchemeCode=")).Substring(11);
            // The result must be 1, with 1 row in total, 1 stored and 0 failed.
            Assert.Equal("1:1/1/0", Import(SchemeSheet(arrRow), "DEFAULT")[0]);
            return strCode;
        }

        /// <summary>Places (or updates) the AMC and its RTA through their uploads.</summary>
        private static void PlaceAmc(string strAMCCode, string strAMCAMCCode, string strRTACode)
        {
            // The RTA is uploaded first because the AMC row refers to its code; every upload must
            // report 1/1/0.
            Assert.Equal("1/1/0", MastersTests.Upload("RTA", null, MastersTests.RtaRow(strRTACode))[0]);
            Assert.Equal("1/1/0", MastersTests.Upload("AMC", null, MastersTests.AmcRow(strAMCCode, strRTACode, strAMCAMCCode))[0]);
        }

        /// <summary>What the import stored for the scheme: master columns, then the SIP and STP start dates.</summary>
        private static string Stored(string strCode, string strColumns)
        {
            // Runs three statements in one call: the master columns joined by "|", then the SIP
            // and STP start dates, each list sorted by its text (so "SIP Fortnightly" comes before
            // "SIP Monthly").
            return Database.Sql("SELECT CONCAT_WS('|', " + strColumns + ") FROM tblSchemeMaster WHERE sSchemeCode = '" + strCode + "';"
                + " SELECT CONCAT('SIP ', sSIPFreq, ':', sSIPStartDate) FROM tblSchemeSIPDetails WHERE sSchemeCode = '" + strCode + "' ORDER BY 1;"
                + " SELECT CONCAT('STP ', sSTPFreq, ':', sSTPStartDate) FROM tblSchemeSTPDetails WHERE sSchemeCode = '" + strCode + "' ORDER BY 1;");
        }

        /// <summary>A DEFAULT sheet and an RMF sheet, each with a rejected row; the same scheme again takes the update path.</summary>
        [Fact]
        public void SchemeImportStoresGoodRowsLogsRejectedOnesAndUpdatesAKnownScheme()
        {
            // An 8-character AMC code and a 15-character scheme code.
            string strAMCCode = "S" + MastersTests.Letters(7), strCode = strAMCCode + MastersTests.Letters(7);
            // The first row tests normalisation: a lower-case code, a name with spaces around it
            // and the amount "5,000/-". The second row has no AMC code, a '-' in its code and a
            // 6-character AMC scheme code.
            string[] arrResult = Import(SchemeSheet(
                new[] { "AMCCode=" + strAMCCode, "SchemeCode=" + strCode.ToLower(), "AMCSchemeCode=EQG", "SchemeName= Equity growth ", "Status=1",
                    "PurchaseFlag=Y", "IntialPurchaseAmount=5,000/-", "RedeemFlag=N", "PurchaseCutOffTime=15:00" },
                new[] { "SchemeCode=" + strAMCCode + "-X", "AMCSchemeCode=EQGROW", "SchemeName=Equity" }), "DEFAULT");
            Assert.Equal("1:2/1/1", arrResult[0]);
            // Rejected rows are logged in blocks, one per row, with the reasons in the order
            // shown; row 2 is the second data row.
            Assert.Contains("====== FOR ROW : 2 ========\r\n- FT AMC Code is not Provided.\r\n- FT Scheme Code contains invalid characters.\r\n- AMC Scheme Code contains more than 5 characters.", arrResult[1]);
            // The stored name is trimmed and upper-cased, "5,000/-" becomes 5000.0000, 15:00
            // becomes 03:00 PM, and RedeemFlag=N gives 0.
            Assert.Equal(strAMCCode + "|EQG|EQUITY GROWTH|1|1|0|5000.0000|03:00 PM\n", Database.Sql("SELECT CONCAT_WS('|', sAMCCode, sAMCSchemeCode, sSchemeName, nDeleteFlag, nPurchaseFlag, nRedeemFlag, nIntialPurchaseAmount, sPurchaseCutOffTime) FROM tblSchemeMaster WHERE sSchemeCode = '" + strCode + "'"));

            // RMF: the scheme code gets the format as prefix, the sheet's AMC code must be the AMC's own.
            PlaceAmc("RMF", "RF", "KARVY");
            string strRMFCode = MastersTests.Letters(8);
            // "rf" is the lower-case form of the AMC's own code "RF" from PlaceAmc. This format
            // turns SIPFreq "MQ" into Monthly/Quarterly and "1st & 10th" into the day list 1/10.
            string[] arrRow = { "AMCCode=rf", "SchemeCode=" + strRMFCode, "SchemeName=Equity Fund Dividend Reinvestment", "PlanCode=Equity Diversified", "OptionCode=D",
                "PurchaseFlag=Y", "RedeemFlag=y", "SIPFlag=Y", "SIPFreq=MQ", "SIPMonthlyStartingDate=1st & 10th", "STPFlag=y", "SwitchFlag=Y", "Status=0" };
            // The second row names "RX", which is not the AMC's code, and has a 16-letter scheme
            // code.
            arrResult = Import(SchemeSheet(arrRow, new[] { "AMCCode=RX", "SchemeCode=" + MastersTests.Letters(16), "SchemeName=Debt Fund" }), "RMF");
            Assert.Equal("1:2/1/1", arrResult[0]);
            Assert.Contains("====== FOR ROW : 2 ========\r\n- Scheme Code contains more than 15 characters.\r\n- Please select valid AMC.", arrResult[1]);
            // The scheme is stored as "RMF" plus the code. "Equity Diversified" is stored as
            // EQUITY, and option "D" under a dividend-reinvestment name as REINVESTMENT with the
            // reinvest flag 1. STPFlag=y is stored as 0, while RedeemFlag=y gives 1.
            Assert.Equal("RMF|EQUITY|REINVESTMENT|1|1|1|1|0|1|1|Monthly/Quarterly\nSIP Monthly:1/10\n",
                Stored("RMF" + strRMFCode, "sAMCCode, sPlanCode, sOptionCode, nDivReInvestFlag, nDeleteFlag, nPurchaseFlag, nRedeemFlag, nSTPFlag, nSIPFlag, nSwitchFlag, sSIPFreq"));

            // The same row again, with a later name and OptionCode=G replacing the earlier ones;
            // it succeeds and updates the existing scheme.
            Assert.Equal("1:1/1/0", Import(SchemeSheet(arrRow.Concat(new[] { "SchemeName=Equity Fund Growth", "OptionCode=G" }).ToArray()), "RMF")[0]);
            // After the update the option reads GROWTH and the reinvest flag is back to 0.
            Assert.Equal("EQUITY FUND GROWTH|GROWTH|0\n", Database.Sql("SELECT CONCAT_WS('|', sSchemeName, sOptionCode, nDivReInvestFlag) FROM tblSchemeMaster WHERE sSchemeCode LIKE 'RMF" + strRMFCode + "%'"));
        }

        /// <summary>The exported sheet, imported again in the DEFAULT format, gives back the same schemes, quotes in their codes included.</summary>
        [Fact]
        public void ExportedSchemeMasterImportsBackToTheSameSchemes()
        {
            string strAMCCode = "E" + MastersTests.Letters(7);
            // One scheme with every facility, and one closed scheme with apostrophes in its plan,
            // option and sub-option.
            string strFull = ImportScheme(strAMCCode, arrFullScheme);
            string strClosed = ImportScheme(strAMCCode, "RedeemFlag=N", "MinRedeemAmount=0", "RedeemMultiplesAmount=0", "Status=0", "PlanCode=Children's Gift",
                "OptionCode=Div'd", "SubOptionCode=Pay'out");
            string strQuery = "SELECT * FROM tblSchemeMaster WHERE sAMCCode = '" + strAMCCode + "' ORDER BY 1; SELECT * FROM tblSchemeSIPDetails WHERE sSchemeCode LIKE '"
                + strAMCCode + "%' ORDER BY 1, 2; SELECT * FROM tblSchemeSWPDetails WHERE sSchemeCode LIKE '" + strAMCCode + "%' ORDER BY 1, 2; SELECT * FROM tblSchemeSTPDetails WHERE sSchemeCode LIKE '"
                + strAMCCode + "%' ORDER BY 1, 2";
            // This snapshot of all four scheme tables is what the re-import must give back.
            string strBefore = Database.Sql(strQuery);
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");

            // The export writes the whole scheme master, including other AMCs' schemes, to the
            // sheet "Schemes".
            Assert.True(WebHost.Instance.Page(strFile, f => new ExportSchemeMaster().ExportMaster(f, "Schemes")));
            // These imports change both schemes after the export; the closed one takes
            // ImportScheme's defaults again. This makes sure that the final equality comes from
            // the re-import.
            ImportScheme(strAMCCode, "SchemeCode=" + strFull, "SchemeName=Other", "TermsCondition=None");
            ImportScheme(strAMCCode, "SchemeCode=" + strClosed);
            Assert.NotEqual(strBefore, Database.Sql(strQuery));

            // The test keeps its own AMC's rows of the exported sheet.
            IWorkbook objBook;
            using (FileStream fs = File.OpenRead(strFile)) objBook = new HSSFWorkbook(fs);
            ISheet objSheet = objBook.GetSheet("Schemes");
            // Rows are removed going down from the last one to row 1, so the header stays and rows
            // not yet checked keep their indexes.
            for (int i = objSheet.LastRowNum; i > 0; i--)
                if (Cell(objSheet.GetRow(i), 0) != strAMCCode) objSheet.RemoveRow(objSheet.GetRow(i));
            // The trimmed sheet is written back, so the import below reads only this AMC's rows.
            using (FileStream fs = File.Create(strFile)) objBook.Write(fs);
            // Rows 1 to LastRowNum; removed rows come back null and are skipped. The expected
            // values show column 1 holding the scheme code, 37 the redeem flag and 85 the terms.
            string[] arrCells = Enumerable.Range(1, objSheet.LastRowNum).Select(objSheet.GetRow).Where(r => r != null)
                .Select(r => Cell(r, 1) + " " + Cell(r, 37) + " " + Cell(r, 85)).ToArray();
            // Both sides are sorted, because the export's row order is not part of the check.
            Assert.Equal(new[] { strClosed + " N ", strFull + " Y Units can't be pledged" }.OrderBy(s => s), arrCells.OrderBy(s => s));

            // Both exported rows import with no failure.
            Assert.Equal("1:2/2/0", Import(strFile, "DEFAULT")[0]);
            Assert.Equal(strBefore, Database.Sql(strQuery));
        }

        /// <summary>SchemeDetails gives the imported limits, flags and dates; the scheme look-ups give its codes and its option only for its AMC.</summary>
        [Fact]
        public void SchemeDetailsGiveTheImportedLimitsFlagsAndDates()
        {
            string strAMCCode = "D" + MastersTests.Letters(7), strAMCSchemeCode = MastersTests.Letters(5);
            string strCode = ImportScheme(strAMCCode, arrFullScheme.Concat(new[] { "AMCSchemeCode=" + strAMCSchemeCode, "ProductCode=p" + strAMCSchemeCode }).ToArray());
            string[] arrDetails = WebHost.Instance.Page(strCode, c =>
            {
                // The expected values show how fields are derived: "1, 10 and 20" gives 1/10/20,
                // "Any Business Day" gives ABD, 0.0225 gives "2.25%", "5th" gives 5, "6 Months"
                // gives 6, and "ANY" gives 0.
                SchemeDetails d = new SchemeDetails(c, "");
                string strAMCScheme = MFCommonFunctions.GetAMCSchemeCode(c), strProduct = MFCommonFunctions.GetProductCode(c);
                return new[] { d.IsExist + " " + d.Status + " " + d.SchemeName + " " + d.PlanCode + " " + d.OptionCode + " " + d.SubOptionCode,
                    d.PurchaseFlag + " " + d.RedeemFlag + " " + d.SIPFlag + " " + d.SWPFlag + " " + d.STPFlag + " " + d.SwitchFlag + " " + d.DivReInvestFlag + " " + d.DividendReInvestment,
                    d.StartDate.ToString("yyyy-MM-dd") + " " + d.EndDate.ToString("yyyy-MM-dd") + " " + d.UnitFaceValue + " " + d.DepositoryBank + " " + d.BankAcountNo + " " + d.FundManager,
                    d.PurchaseCutOffTime + " " + d.InitialPurchaseAmount + " " + d.MinPurchaseAmountNewInvestors + " " + d.MinPurchaseAmountExistingInvestors + " " + d.MinPurchaseMulAmountExistingInvestors,
                    d.RedeemCutOffTime + " " + d.MinRedemptionAmount + " " + d.RedemptionMulAmount + " " + d.MinRedemptionUnits + " " + d.MinBalanceAmount,
                    d.EntryLoad + " " + d.ExitLoad + " " + d.ExitLoadInst + " " + d.DividendPolicy,
                    d.SIPFrequency + " " + d.SIPMonthlyStartingDate + " " + d.SIPQuarterlyStartingDate + " " + d.MinSIPAmount + " " + d.SIPMinDues + " " + d.SIPMaxDues + " " + d.SIPMinAggregateAmount,
                    d.SWPFrequency + " " + d.SWPFixedFlag + " " + d.SWPCapAppFlag + " " + d.SWPAvailableDatesMonthly + " " + d.SWPAmount + " " + d.SWPMinMonths + " " + d.SWPMinBalanceAmount,
                    d.STPFrequency + " " + d.STPOutFixedFlag + " " + d.STPOutCapAppFlag + " " + d.STPInFlag + " " + d.STPAvailableDatesMonthly + " " + d.STPOutFixedAmtMonthly + " " + d.STPMinPeriodMonthly
                        + " " + d.STPAvailableDatesWeekly + " " + d.STPOutFixedAmtWeekly + " " + d.STPMinPeriodWeekly + " " + d.STPMinBalanceAmount,
                    d.SwitchStartingDate + " " + d.HoldingMode + " " + d.BusinessDay + " " + d.LockInPeriod + " " + d.Expenses,
                    new SchemeDetails(c + "X").IsExist.ToString(), strAMCScheme + " " + strProduct + " " + MFCommonFunctions.GetAMCCode(c) + " "
                        + string.Join(",", MFCommonFunctions.GetKarvySchemeCode(strAMCScheme, strProduct).Rows.Cast<DataRow>().Select(r => r["sSchemeCode"])) + " "
                        + MFCommonFunctions.GetOptionStatusForKarvy(c, MFCommonFunctions.GetAMCCode(c)) + MFCommonFunctions.GetOptionStatusForKarvy(c, "X")
                        + MFCommonFunctions.GetOptionStatusForKarvy(c + "X", MFCommonFunctions.GetAMCCode(c)) };
            });
            // With no end date imported, EndDate reads 1980-01-01. The product code comes back
            // upper-cased, and GetOptionStatusForKarvy is True only for the scheme together with
            // its own AMC.
            Assert.Equal(new[] { "True True " + strCode + " FUND EQUITY GROWTH OPEN", "True True True True True True True 1",
                "2010-01-15 1980-01-01 10.0000 STATE BANK 00123 A Rao", "03:00 PM 5000 5000 1000 1", "03:00 PM 500 1 10 1000", "2.25% Nil 1% within a year Annual",
                "Monthly/Quarterly 1/10/20 ABD 500 12 120 6000", "Monthly True False 5 1000 6 5000", "Monthly/Weekly True False True 1/15 1000 6 ATD 500 12 0",
                "1/15 Single/Joint Mon-Fri 3 years 2.5%", "False", strAMCSchemeCode + " P" + strAMCSchemeCode + " " + strAMCCode + " " + strCode + " TrueFalseFalse" }, arrDetails);
        }

        /// <summary>NAV rows are stored per date and the latest is the scheme's NAV; a row for an unknown scheme is rejected.</summary>
        [Fact]
        public void NavImportStoresTheNavsOfKnownSchemes()
        {
            string strAMCCode = "N" + MastersTests.Letters(7);
            PlaceAmc(strAMCCode, "NV", "KARVY");
            // The NAV file names the scheme without its AMC prefix and in lower case; the upload
            // is given the AMC code.
            string strCode = ImportScheme(strAMCCode), strFileCode = strCode.Substring(strAMCCode.Length).ToLower();
            // Two NAVs for the scheme on two days, with blank prices in different columns. The
            // third row names an unknown scheme and has five decimals.
            string strFile = Workbook("NAV", new[] { "Scheme Code", "Scheme Name", "NAV Date", "NAV", "Repurchase Price", "Sale Price" },
                new[] { strFileCode, "Any fund", "01/15/2015", "12.3456", "12.2", "" }, new[] { strFileCode, "", "01/16/2015", "12.5", "", "12.9" },
                new[] { "NOSUCH", "", "01/16/2015", "1.23456", "", "" });
            string[] arrResult = WebHost.Instance.Page(new[] { strFile, strAMCCode, strCode }, a =>
            {
                ImportNAVExcelParser objParser = new ImportNAVExcelParser();
                objParser.TimeStamp = Guid.NewGuid().ToString("N");
                int iResult = objParser.UploadNAVMaster(a[0], "NAV", a[1]);
                return new[] { iResult + ":" + objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.ReadAllText(WebHost.UserLogPath(objParser.TimeStamp)),
                    MFCommonFunctions.GetSchemeNAV(a[2]).ToString(), new SchemeDetails(a[2]).NAVDate };
            });
            // 3 rows in total, 2 stored and 1 failed.
            Assert.Equal("1:3/2/1", arrResult[0]);
            // Row 3 reports both of its faults in one block.
            Assert.Contains("====== FOR ROW : 3 ========\r\n- Scheme Code does not exist in system.\r\n- NAV value contains more than 4 digits after decimal point.", arrResult[1]);
            // The scheme's NAV and NAV date are those of the later day, 01/16/2015, not of the
            // first row.
            Assert.Equal(new[] { "12.5", "01/16/2015 00:00:00" }, arrResult.Skip(2).ToArray());
            // Blank prices are stored as NULL, and the values are kept to four decimals.
            Assert.Equal("2015-01-15 00:00:00\t12.3456\t12.2000\tNULL\n2015-01-16 00:00:00\t12.5000\tNULL\t12.9000\n",
                Database.Sql("SELECT dtNAVDate, nNAV, nRepurchasePrice, nSalePrice FROM tblSchemeNAV WHERE sSchemeCode = '" + strCode + "' ORDER BY 1"));
        }

        /// <summary>AMFI codes are stored for known schemes and found again; a row for an unknown scheme is rejected.</summary>
        [Fact]
        public void AmfiMappingStoresTheCodeOfKnownSchemes()
        {
            string strCode = ImportScheme("M" + MastersTests.Letters(7)), strAMFICode = "1" + MastersTests.Letters(6);
            // The lower-case code still matches the scheme; the second row names a scheme that
            // does not exist.
            string strFile = Workbook("AMFI", new[] { "Scheme Code", "AMFI Code" }, new[] { strCode.ToLower(), strAMFICode }, new[] { "NOSUCH" + MastersTests.Letters(4), "100" });
            string[] arrResult = WebHost.Instance.Page(new[] { strFile, strAMFICode }, a =>
            {
                ImportAMFISchemeMappingExcelParser objParser = new ImportAMFISchemeMappingExcelParser();
                objParser.TimeStamp = Guid.NewGuid().ToString("N");
                // The column layout comes from AMFISchemeMapping.xml, resolved inside the page.
                int iResult = objParser.UploadAMFISchemeMapping(a[0], "AMFI", HttpContext.Current.Server.MapPath("XMLFileFormats\\AMFISchemeMapping.xml"));
                return new[] { iResult + ":" + objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.ReadAllText(WebHost.UserLogPath(objParser.TimeStamp)) }
                    .Concat(MFCommonFunctions.GetAMFISchemeCode(a[1]).Rows.Cast<DataRow>().Select(r => r["sSchemeCode"].ToString())).ToArray();
            });
            Assert.Equal("1:2/1/1", arrResult[0]);
            Assert.Contains("====== FOR ROW : 2 ========\r\n- Invalid Scheme Code.Scheme Code does not exist in system.", arrResult[1]);
            // Only the known scheme is mapped to the new AMFI code.
            Assert.Equal(new[] { strCode }, arrResult.Skip(2).ToArray());
        }

        /// <summary>
        /// Each AMC format's words for the facilities, frequencies, plan and option become the stored flags and
        /// names; SIP and STP start dates are kept as day lists.
        /// </summary>
        [Theory]
        [InlineData("FTI", "1|1|1|1|1|0|0||Monthly/Fortnightly|Monthly\nSIP Fortnightly:1/15\nSIP Monthly:5\nSTP Monthly:7\n", "PurchaseFlag=Y", "RedeemFlag=Y",
            "SIPFlag=Available", "SIPFreq=Monthly or Fortnightly", "SIPMonthlyStartingDate=5th", "SIPFortnightlyStartingDate=1st, 15th", "SWPFlag=Yes", "STPOutFixAppFlag=Yes",
            "STPMonthlyStartingDate=7th", "STPMonthlyMinAmt=500")]
        [InlineData("PMF", "1|1|1|0|1|1|1|DIVIDEND REINVESTMENT||Monthly\nSTP Monthly:10\n", "PurchaseFlag=Yes", "RedeemFlag=Yes", "SIPFlag=Yes", "SWPFlag=No", "STPFlag=Yes",
            "SwitchFlag=Yes", "OptionCode=Yes", "DivReInvestFlag=Yes", "STPFreq=Monthly", "STPMonthlyStartingDate=10th", "STPMonthlyMinAmt=1000", "STPMonthlyMinPeriod=6")]
        [InlineData("KMF", "1|0|1|0|1|0|0||Monthly/Quarterly|Monthly\nSTP Monthly:1/15\n", "PurchaseFlag=Y", "SIPFlag=Y", "SIPFreq=Monthly or Quarterly", "STPFlag=Y",
            "STPFreq=Monthly", "STPMonthlyStartingDate=1st and 15th", "STPMonthlyMinAmt=1000")]
        [InlineData("HSBC", "1|0|1|0|1|0|1||Monthly/Quarterly|\n", "IntialPurchaseAmount=5000", "SIPFreq=Mthly or Qtrly", "SWPFlag=Y", "SwitchFlag=Y", "DivReInvestFlag=Reinvestment")]
        public void AmcFormatWordsBecomeTheStoredFlagsAndFrequencies(string strFormat, string strStored, params string[] arrFields)
        {
            string strCode = MastersTests.Letters(10);
            // Each format stores the scheme under its own name as a prefix, for example "FTI" plus
            // the 10 letters.
            Assert.Equal("1:1/1/0", Import(SchemeSheet(arrFields.Concat(new[] { "SchemeCode=" + strCode, "SchemeName=Fund " + strCode, "Status=1" }).ToArray()), strFormat)[0]);
            // For example, FTI turns "Monthly or Fortnightly" into Monthly/Fortnightly and "1st,
            // 15th" into 1/15, and PMF turns OptionCode=Yes with DivReInvestFlag=Yes into DIVIDEND
            // REINVESTMENT.
            Assert.Equal(strStored, Stored(strFormat + strCode, "nPurchaseFlag, nRedeemFlag, nSIPFlag, nSWPFlag, nSTPFlag, nSwitchFlag, nDivReInvestFlag, sOptionCode, sSIPFreq, sSTPFreq"));
        }

        /// <summary>A row that cannot be read counts as failed; an unreadable sheet or one without rows gives 0.</summary>
        [Fact]
        public void SchemeImportCountsARowItCannotReadAndRefusesAnUnreadableOrEmptySheet()
        {
            // The header is typed by hand here instead of placed by the layout; the empty
            // Product_Code value gets no cell.
            string[] arrHeader = { "FT_AMC_Code", "FT_Scheme_Code", "AMC_Scheme_Code", "Product_Code", "Scheme_Name" };
            string[] arrResult = Import(Workbook("Schemes", arrHeader, new[] { "A", "B", "C", "", "D" }), "DEFAULT");
            // The row is counted as failed, and the log has only the general error line.
            Assert.Equal("1:1/0/1", arrResult[0]);
            Assert.Contains("An Error occurred while processing Import.", arrResult[1]);
            // With no sheet named "Schemes" the import returns 0, and every count stays 0.
            arrResult = Import(Workbook("Other", arrHeader, new[] { "A", "B", "C", "", "D" }), "DEFAULT");
            Assert.Equal("0:0/0/0", arrResult[0]);
            Assert.Contains("The file is not the valid .xls file or excel sheet name is wrong.", arrResult[1]);
            // A sheet with only its header logs "No records found.".
            Assert.Contains("No records found.", Import(Workbook("Schemes", arrHeader), "DEFAULT")[1]);
        }
    }
}
