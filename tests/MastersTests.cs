/*
 * Tests the master-data CSV uploads by running each master's parser inside a hosted page and
 * checking the "total/success/failed" counts and the user log that the parser writes. Upload
 * writes the lines to a temp file, builds the parser by reflection from the master name and runs
 * ParseData. Find then calls a named look-up by reflection to confirm what was stored. Letters
 * gives random codes so that each run places fresh rows. NewAmc uploads an RTA before its AMC,
 * because an AMC row is refused unless its RTA already exists.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The master uploads from CSV, each file laid out by web/Files/MFFileFormat.xml.</summary>
    public class MastersTests
    {
        /// <summary>
        /// Uploads the CSV lines with the master's parser (FileParser + master) as a page does; gives
        /// "total/success/failed" and the user log of the upload.
        /// </summary>
        internal static string[] Upload(string strMaster, string strAMCCode, params string[] arrLines)
        {
            // The three values enter the lambda as a[0..2]. Lines are joined with "\n", so an
            // empty string argument becomes a blank line in the file.
            return WebHost.Instance.Page(new[] { strMaster, strAMCCode, string.Join("\n", arrLines) }, a =>
            {
                // The 32-hex-digit GUID names the temp file, becomes the parser's TimeStamp and
                // later locates this run's user log.
                string strTimeStamp = Guid.NewGuid().ToString("N");
                string strFile = Path.Combine(Path.GetTempPath(), strTimeStamp + ".csv");
                File.WriteAllText(strFile, a[2]);
                // The class name is "MFComp.FileParser" plus the master, e.g. "RTA" gives
                // MFComp.FileParserRTA. It must be a ParserCSV subclass with a parameterless
                // constructor, or the cast or creation throws.
                ParserCSV objParser = (ParserCSV)Activator.CreateInstance(typeof(ParserCSV).Assembly.GetType("MFComp.FileParser" + a[0]));
                objParser.FileName = strFile;
                objParser.MFFileFormatName = HttpContext.Current.Server.MapPath(MFConstants.STR_MF_FILE_FORMAT);
                objParser.NodeName = a[0].ToUpper();
                objParser.TimeStamp = strTimeStamp;
                // With a null AMC code, ParseData is invoked with no arguments; otherwise the code
                // is its single argument. Only the SchemeBankDetails test passes one.
                objParser.GetType().GetMethod("ParseData").Invoke(objParser, a[1] == null ? null : new object[] { a[1] });
                File.Delete(strFile);
                string strLog = WebHost.UserLogPath(strTimeStamp);
                // The header line is not counted. For example, header, two rows, a blank line and
                // a short line give "4/2/2".
                return new[] { objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.ReadAllText(strLog) };
            });
        }

        /// <summary>Asks the library's look-up (type, method) about the code, in a page.</summary>
        private static bool Find(string strType, string strMethod, string strCode)
        {
            return WebHost.Instance.Page(new[] { strType, strMethod, strCode }, a =>
            {
                Type objType = typeof(ParserCSV).Assembly.GetType("MFComp." + a[0]);
                System.Reflection.MethodInfo objMethod = objType.GetMethod(a[1]);
                // A static look-up is invoked without a target, an instance one on a freshly
                // created object; either way the code is the only argument and the result is cast
                // to bool.
                return (bool)objMethod.Invoke(objMethod.IsStatic ? null : Activator.CreateInstance(objType), new object[] { a[2] });
            });
        }

        /// <summary>Unique letters (codes and names of the masters allow no digits).</summary>
        internal static string Letters(int iLength = 10)
        {
            // Each of the first iLength hex digits (0 to 15) maps to 'A' to 'P', e.g. "3f" gives
            // "DP", so iLength can be at most 32.
            return new string(Guid.NewGuid().ToString("N").Take(iLength).Select(c => (char)('A' + Convert.ToInt32(c.ToString(), 16))).ToArray());
        }

        internal static string RtaRow(string strRTACode)
        {
            // The columns follow the RTA header in the first test. The quoted address holds a
            // comma, so the row parses only if quoting is honoured.
            return strRTACode + ",Registrar " + Letters() + ",\"12, Main Road\",,,Pune,Maharashtra,411001,020-2345 6789,,,info@registrar.com,www.registrar.com,1";
        }

        internal static string AmcRow(string strAMCCode, string strRTACode, string strAMCAMCCode = "AB")
        {
            // The columns follow the AMC header in the AMC test; the row succeeds only if
            // strRTACode is already uploaded.
            return strAMCCode + "," + strAMCAMCCode + ",Fund House " + Letters() + "," + strRTACode + ",1 Fund Street,,,Mumbai,Maharashtra,400001,022-2345,,,ops@fund.com,www.fund.com,Trust Co,A Chairman,Sponsor Co,1,Y";
        }

        /// <summary>An AMC of a new RTA, both placed through their uploads.</summary>
        internal static string NewAmc()
        {
            string strRTACode = "R" + Letters(), strAMCCode = "A" + Letters();
            // The RTA must come first, or the AMC row fails with "Invalid RTA Code".
            Assert.Equal("1/1/0", Upload("RTA", null, RtaRow(strRTACode))[0]);
            Assert.Equal("1/1/0", Upload("AMC", null, AmcRow(strAMCCode, strRTACode))[0]);
            return strAMCCode;
        }

        [Fact]
        public void RtaUploadGoesOnAfterABlankAndAShortLineAndUpdatesAnExistingCode()
        {
            string strCode = "R" + Letters(), strCode2 = "R" + Letters();
            string[] arrResult = Upload("RTA", null, "RTA Code,RTA Name,Address1,Address2,Address3,City,State,Pin,Phone,Fax Res,Fax Office,Email,Website,Status",
                RtaRow(strCode), "", "R" + Letters() + ",Short Registrar", RtaRow(strCode2));
            // Rows are counted from the header as row 1, so the blank line is row 3 and the short
            // line row 4; both fail without stopping the next row.
            Assert.Equal("4/2/2", arrResult[0]);
            Assert.Contains("- All fields are blank in record.\r\n- RTA Code is not Provided.", arrResult[1]);
            Assert.Contains("FOR ROW : 4 ========\r\n- Status is not Provided.", arrResult[1]);
            // The lower-cased code is still found, so the look-up does not depend on the case in
            // which it was uploaded.
            Assert.True(Find("MFCommonFunctions", "FindRTACode", strCode.ToLower()) && Find("MFCommonFunctions", "FindRTACode", strCode2));
            // A second upload of a stored code counts as a success, not a duplicate failure.
            Assert.Equal("1/1/0", Upload("RTA", null, RtaRow(strCode))[0]);
        }

        [Fact]
        public void AmcUploadNeedsAKnownRtaAndUpdatesAnExistingCode()
        {
            string strRTACode = "R" + Letters(), strAMCCode = "A" + Letters(), strOther = "A" + Letters();
            // The result is not asserted here; the RTA only has to exist for the first AMC row.
            Upload("RTA", null, RtaRow(strRTACode));
            string[] arrResult = Upload("AMC", null, "AMC Code,AMC AMC Code,AMC Name,RTA Code,Address1,Address2,Address3,City,State,Pin,Phone,Fax Res,Fax Office,Email,Website,Trustee Name,Chairman Name,Sponsor Name,Status,Folio Status",
                AmcRow(strAMCCode, strRTACode), AmcRow(strOther, "R" + Letters()));
            // The second row names an RTA that was never uploaded, so it fails and its AMC is not
            // stored.
            Assert.Equal("2/1/1", arrResult[0]);
            Assert.Contains("- Invalid RTA Code.RTA Code does not exist in system.", arrResult[1]);
            Assert.True(Find("MFCommonFunctions", "FindAMCCode", strAMCCode));
            Assert.False(Find("MFCommonFunctions", "FindAMCCode", strOther));
            Assert.Equal("1/1/0", Upload("AMC", null, AmcRow(strAMCCode, strRTACode))[0]);
        }

        [Fact]
        public void BrokerCodeUploadNeedsAKnownAmcAndKeepsOneRowPerAmc()
        {
            string strAMCCode = NewAmc(), strOther = "A" + Letters();
            // The remittance code is left empty by the trailing comma.
            string[] arrResult = Upload("BrokerCode", null, "AMC Code,Broker Code,User Code,Remittance Code", strAMCCode + ",ARN-1234,U1,", strOther + ",ARN-99,U2,");
            Assert.Equal("2/1/1", arrResult[0]);
            Assert.Contains("- Invalid AMC Code.AMC Code does not exist in system.", arrResult[1]);
            Assert.True(Find("FileParserBrokerCode", "FindAMCCode", strAMCCode));
            Assert.False(Find("FileParserBrokerCode", "FindAMCCode", strOther));
            Assert.Equal("1/1/0", Upload("BrokerCode", null, strAMCCode + ",ARN-5678,U9,REM01")[0]);
            // Database.Sql gives tab-separated columns with "\n" after each row. A single row
            // holding the second upload's values shows that it replaced the first.
            Assert.Equal("ARN-5678\tU9\tREM01\n", Database.Sql("SELECT sBrokerCode, sAMCUserCode, sRemittanceCode FROM tblBrokerCode WHERE sAMCCode = '" + strAMCCode + "'"));
        }

        [Fact]
        public void ErrorCodeUploadLogsBlankLinesAsItselfAndRefusesATakenDescription()
        {
            string strCode = "E" + Letters(), strCode2 = "E" + Letters(), strCode3 = "E" + Letters(), strShort = "E" + Letters(), strTaken = "Bad amount " + Letters();
            // The lines are: a good row, a blank line, a code without a description, and a
            // status-0 row whose description strCode3 later tries to reuse.
            string[] arrResult = Upload("ErrorCode", null, "Error Code,Error Description,Status", strCode + ",Bad folio " + Letters() + ",1", "", strShort, strCode2 + "," + strTaken + ",0");
            Assert.Equal("4/2/2", arrResult[0]);
            // A blank line is logged in the process form, with no row number or code.
            Assert.Contains("Process: Import Error Code  Error Message: All fields are blank in record. Import Failed", arrResult[1]);
            // The short row's code appears upper-cased in the log.
            Assert.Contains("For ERROR Code " + strShort.ToUpper() + ": Error Description is not Provided.Import Failed", arrResult[1]);
            Assert.True(Find("FileParserErrorCode", "FindErrorCodeCode", strCode.ToLower()));
            // strCode gets a new description and succeeds; strCode3 repeats the description
            // already held by strCode2 and is refused.
            arrResult = Upload("ErrorCode", null, strCode + ",Folio mismatch " + Letters() + ",1", strCode3 + "," + strTaken + ",1");
            Assert.Equal("2/1/1", arrResult[0]);
            Assert.Contains("For ERROR Code " + strCode3 + ": Record for this ERROR Description already exists.Import Failed", arrResult[1]);
        }

        [Fact]
        public void NonBusinessDayUploadGoesOnAfterABlankLineAndRedescribesAKnownDay()
        {
            // Days thousands ahead keep collisions with stored days unlikely.
            DateTime dtDay = DateTime.Today.AddDays(new Random().Next(1000, 2000000));
            // The first day has no leading zeros and the second does, so both date forms must
            // parse.
            string strDay = dtDay.ToString("M/d/yyyy", CultureInfo.InvariantCulture), strDay2 = dtDay.AddDays(1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string[] arrResult = Upload("NonBusinessDay", null, "Date(MM/DD/YYYY),Description", strDay + ",Festival", "", strDay2 + ",Bank holiday");
            Assert.Equal("3/2/1", arrResult[0]);
            Assert.Contains("- All fields are blank in record.\r\n- Date is not Provided.", arrResult[1]);
            Assert.True(Find("FileParserNonBusinessDay", "FindDate", strDay2));
            // Uploading the same day again replaces its description and counts as a success.
            Assert.Equal("1/1/0", Upload("NonBusinessDay", null, strDay + ",Founders' day")[0]);
            string[] arrHolidays = WebHost.Instance.Page(new[] { dtDay, dtDay.AddDays(1) }, a =>
            {
                DataTable dtList = MFCommonFunctions.GetNonBusinessDayList();
                // Keying the table on the date column lets Rows.Find look up each DateTime
                // directly.
                dtList.PrimaryKey = new[] { dtList.Columns["dtNonBusinessDate"] };
                return a.Select(d => dtList.Rows.Find(d)["sDescription"].ToString()).ToArray();
            });
            Assert.Equal(new[] { "Founders' day", "Bank holiday" }, arrHolidays);
        }

        /// <summary>Plans, options and sub-options: code, name, status.</summary>
        [Theory]
        [InlineData("Plan", "Plan Code,Plan Name,Status")]
        [InlineData("Option", "Option Code,Option Name,Status")]
        [InlineData("SubOption", "SubOption Code,SubOption Name,Status")]
        public void CodeAndNameUploadGoesOnAfterABlankLineAndUpdatesAnExistingCode(string strMaster, string strHeader)
        {
            string strCode = Letters(), strCode2 = Letters();
            string[] arrResult = Upload(strMaster, null, strHeader, strCode + ",Name " + Letters() + ",1", "", strCode2 + ",Name " + Letters() + ",0");
            Assert.Equal("3/2/1", arrResult[0]);
            Assert.Contains("- All fields are blank in record.", arrResult[1]);
            // The look-up name is built from the master, e.g. FileParserPlan.FindPlanCode.
            Assert.True(Find("FileParser" + strMaster, "Find" + strMaster + "Code", strCode.ToLower()));
            // The second upload changes both the name and the status of the stored code.
            Assert.Equal("1/1/0", Upload(strMaster, null, strCode + ",Other name " + Letters() + ",0")[0]);
        }

        [Fact]
        public void PayoutUploadGoesOnAfterABlankLineAndUpdatesAMechanismSeenInGetPayoutMaster()
        {
            string strAMCCode = NewAmc();
            string[] arrResult = Upload("Payout", null, "AMC_CODE,PAYOUT_MECHANISM,PAYOUT_DESC,BANK_CODE,DEFAULT,PAYMEC_BANK_CODE",
                strAMCCode + ",NEFT,Electronic transfer,,Y,", "", strAMCCode + ",CHEQUE,Cheque,,N,");
            Assert.Equal("3/2/1", arrResult[0]);
            Assert.Contains("- All fields are blank in record.\r\n- AMC Code is not Provided.", arrResult[1]);
            // Lower-case "neft" updates the stored NEFT row instead of adding one; Default changes
            // from Y to N and the bank code is set.
            Assert.Equal("1/1/0", Upload("Payout", null, strAMCCode + ",neft,Neft transfer,,N,NEFT01")[0]);
            // DataTable.Select filters on the AMC and sorts by mechanism, so CHEQUE comes before
            // NEFT.
            string[] arrRows = WebHost.Instance.Page(strAMCCode, a => FileParserPayout.GetPayoutMaster().Select("sAMCCode = '" + a + "'", "sPAYMEC")
                .Select(r => r["sPAYMEC"] + "|" + r["sPAYMECDesc"] + "|" + r["sDefault"] + "|" + r["sPAYMECBankCode"]).ToArray());
            // The stored descriptions come back upper-cased.
            Assert.Equal(new[] { "CHEQUE|CHEQUE|N|", "NEFT|NEFT TRANSFER|N|NEFT01" }, arrRows);
        }

        /// <summary>The schemes are placed through the scheme master import.</summary>
        [Fact]
        public void SchemeBankDetailsUploadSetsTheAccountOfEverySchemeOfThatName()
        {
            string strAMCCode = "A" + Letters(), strName = "EQUITY FUND " + Letters();
            SchemeTests.ImportScheme(strAMCCode, "SchemeCode=" + strAMCCode + "G", "SchemeName=" + strName);
            SchemeTests.ImportScheme(strAMCCode, "SchemeCode=" + strAMCCode + "D", "SchemeName=" + strName);
            // Two schemes share strName and a third is named "DEBT FUND", so one bank row can
            // cover several schemes.
            SchemeTests.ImportScheme(strAMCCode, "SchemeCode=" + strAMCCode + "X", "SchemeName=DEBT FUND");
            // The lower-cased name and "Debt Fund" still match their schemes; the last line has no
            // bank name.
            string[] arrResult = Upload("SchemeBankDetails", strAMCCode, "SCHEME NAME,ACCOUNT NO,BANK NAME", strName.ToLower() + ",00123,State Bank", "", "Debt Fund,00456,City Bank",
                "Debt Fund,00789");
            Assert.Equal("4/2/2", arrResult[0]);
            Assert.Contains("- All fields are blank in record.\r\n-Scheme Name is not Provided.", arrResult[1]);
            // Counting the header as row 1, the line without a bank name is row 5.
            Assert.Contains("FOR ROW : 5 ========\r\n- Bank Name is not Provided.", arrResult[1]);
            // Sorting by scheme code gives D, G, X: both schemes named strName got the first
            // account, and the later Debt Fund line did not replace the first.
            Assert.Equal(strAMCCode + "D\t00123\tState Bank\n" + strAMCCode + "G\t00123\tState Bank\n" + strAMCCode + "X\t00456\tCity Bank\n",
                Database.Sql("SELECT sSchemeCode, sSchemeBankAccountNo, sSchemeBankName FROM tblSchemeMaster WHERE sAMCCode = '" + strAMCCode + "' ORDER BY 1"));
        }
    }
}
