/*
 * Checks the scheme bank details export end to end. Two schemes of a fresh AMC go in through the
 * scheme import, and the export writes an .xls file inside a page. The generic Excel reader then
 * loads that file back so its header and rows can be compared. A second export for an AMC with no
 * schemes checks the failure path.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The Excel and dBASE exports, read back through the library's own readers.</summary>
    public class ExportsTests
    {
        /// <summary>The schemes are placed through the scheme master import.</summary>
        [Fact]
        public void SchemeBankDetailsReportListsTheAccountsOfTheAMCsSchemes()
        {
            // A random eight-character suffix keeps this AMC code, and the scheme codes built from
            // it, apart from rows left by earlier runs.
            string strAMCCode = "B" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            SchemeTests.ImportScheme(strAMCCode, "SchemeCode=" + strAMCCode + "G", "AMCSchemeCode=EQG", "SchemeName=Equity Growth", "SchemeBank=STATE BANK", "SchemeBankAccountNo=00123");
            SchemeTests.ImportScheme(strAMCCode, "SchemeCode=" + strAMCCode + "D", "AMCSchemeCode=EQD", "SchemeName=Equity Dividend", "SchemeBank=CITY BANK", "SchemeBankAccountNo=00456");
            string strFile = Path.Combine(Path.GetTempPath(), strAMCCode + ".xls");

            string[] arrResult = WebHost.Instance.Page(new[] { strAMCCode, strFile }, a =>
            {
                SchemeBankDetailsReport objReport = new SchemeBankDetailsReport();
                bool bExported = objReport.ExportSchemeBankDetailsFile(a[0], a[1], "SchemeBank", "");
                ParserExcel objParser = new ParserExcel();
                objParser.ParseFile(a[1], "SchemeBank", "report.xls");
                SchemeBankDetailsReport objNone = new SchemeBankDetailsReport();
                // An AMC code with no schemes makes the export return false and set ErrorMessage;
                // the first result string reports both.
                bool bNone = objNone.ExportSchemeBankDetailsFile("NOSUCHAMC", a[1] + "x", "SchemeBank", "");
                return new[] { bExported + "/" + bNone + "/" + objNone.ErrorMessage, string.Join(",", objParser.dsExcelData.Tables[0].Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)) }
                    .Concat(objParser.dsExcelData.Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray))).ToArray();
            });
            // Scheme names come out upper-cased, and the rows come back D before G whatever order
            // they were imported in.
            Assert.Equal(new[] { "True/False/No Records found.", "SchemeCode,AMCSchemeCode,SchemeName,SchemeBankName,SchemeBankAccountNo",
                strAMCCode + "D|EQD|EQUITY DIVIDEND|CITY BANK|00456", strAMCCode + "G|EQG|EQUITY GROWTH|STATE BANK|00123" }, arrResult);
        }
    }
}
