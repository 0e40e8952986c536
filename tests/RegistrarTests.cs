using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The registrar's files, each read back through the library's own readers.</summary>
    public class RegistrarTests
    {
        /// <summary>The sheet's rows (the named columns joined by "|"), read in a page through ParserExcel.</summary>
        internal static string[] Sheet(string strFile, string strSheet, params string[] arrColumns)
        {
            return WebHost.Instance.Page(new[] { strFile, strSheet }.Concat(arrColumns).ToArray(), a =>
            {
                ParserExcel objParser = new ParserExcel();
                objParser.ParseFile(a[0], a[1], "export.xls");
                return objParser.dsExcelData.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", a.Skip(2).Select(c => r[c]))).ToArray();
            });
        }

        /// <summary>The rows of a dBASE table (the named fields joined by "|"), read in a page through ParserDBF.</summary>
        internal static string[] Table(string strFolder, string strTable, params string[] arrFields)
        {
            return WebHost.Instance.Page(new[] { strFolder, strTable }.Concat(arrFields).ToArray(), a =>
            {
                ParserDBF objParser = new ParserDBF();
                objParser.ParseFile(a[0], a[1]);
                return objParser.dsDBFData.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", a.Skip(2).Select(c => r[c]))).ToArray();
            });
        }

        /// <summary>A new folder for a job's files.</summary>
        private static string Folder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rta" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Exports the AMC's orders of the type as the export page does (the transaction and fund files TRN and FUND
        /// in a[1], the KARVY MIS file MIS and annexure files in their own folders); gives "result/exported/fund
        /// rows/MIS rows/annexure rows/message".
        /// </summary>
        private static string Export(string strAMCCode, string strType, string strFolder)
        {
            Directory.CreateDirectory(Path.Combine(strFolder, "mis"));
            Directory.CreateDirectory(Path.Combine(strFolder, "annexure"));
            return WebHost.Instance.Page(new[] { strAMCCode, strFolder, strType }, a =>
            {
                ExportTransaction objExport = new ExportTransaction { MISFilePath = Path.Combine(a[1], "mis"), MISFileName = "MIS", KarvyAnnexureFilePath = Path.Combine(a[1], "annexure") };
                bool bExported = objExport.ExportTransactions(a[0], a[2], WebHost.UserId, a[1], "TRN", a[1], "FUND", "", "", 1, "", "");
                return string.Join("/", bExported, objExport.ExportedRecords, objExport.FundFileNoOfRecords, objExport.MISFileNoOfRecords, objExport.KarvyAnnexureNoOfRecords, objExport.ErrorMessage);
            });
        }

        /// <summary>
        /// An AMC of the registrar (its own code) with a scheme whose NAV is 20, as OrdersTests.PlaceScheme places
        /// them; gives { AMC code, scheme code }.
        /// </summary>
        private static string[] RegistrarScheme(string strRTACode, params string[] arrFields)
        {
            string[] arrScheme = OrdersTests.PlaceScheme(arrFields);
            MastersTests.Upload("RTA", null, MastersTests.RtaRow(strRTACode));
            Assert.Equal("1/1/0", MastersTests.Upload("AMC", null, MastersTests.AmcRow(arrScheme[0], strRTACode))[0]);
            return arrScheme;
        }

        /// <summary>The scheme fields of a monthly SIP starting on the 15th (SystematicTests' rules).</summary>
        private static readonly string[] arrSIP = { "SIPFlag=Y", "SIPFreq=Monthly", "SIPMonthlyStartingDate=1, 15", "SIPMinAmt=500" };

        /// <summary>A monthly SIP of 1000 for 12 months from the 15th of next month (SystematicTests.PlaceSIP); gives { plan and first order id, start }.</summary>
        private static string[] PlaceSIP(string strClientId, string[] arrScheme)
        {
            DateTime dtNext = DateTime.Today.AddMonths(1), dtStart = new DateTime(dtNext.Year, dtNext.Month, 15);
            string[] arrPlaced = SystematicTests.PlaceSIP(strClientId, arrScheme[0], arrScheme[1], "1000", "Monthly", "12", dtStart.ToString("MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(new[] { "MF001", "MF001" }, arrPlaced.Take(2));
            return new[] { arrPlaced[2], dtStart.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) };
        }

        private static string Status(params string[] arrSeqNo)
        {
            return Database.Sql("SELECT GROUP_CONCAT(nOrderStatus ORDER BY nTransactionSeqNo) FROM tblTransactionRequests WHERE nTransactionSeqNo IN (" + string.Join(",", arrSeqNo) + ")").Trim();
        }

        /// <summary>
        /// Purchases placed through the purchase page, exported for a CAMS AMC (into the copied master table)
        /// and for a KARVY AMC (with the annexure file of the investor new to KARVY), then a KARVY SIP and a capital
        /// appreciation SWP (no amount) with their MIS files; the orders are then exported (status 2) and a second
        /// export finds none.
        /// </summary>
        [Fact]
        public void TransactionExportWritesTheRegistrarsFilesAndMarksTheOrdersExported()
        {
            string[] arrCams = RegistrarScheme("CAMS", "AMCSchemeCode=CEQG", "SchemeBankAccountNo=00123");
            string[] arrKarvy = RegistrarScheme("KARVY", new[] { "AMCSchemeCode=KEQG", "SchemeBank=HDFC BANK", "SchemeBankAccountNo=00555", "SWPFlag=Y", "SWPCapAppFlag=Y", "SWPFreq=Monthly", "SWPMonthlyStartingDate=15" }.Concat(arrSIP).ToArray());
            string strClientId = OrdersTests.FundedClient(20000, "sKYC = ''");
            string strCams = OrdersTests.PlacePurchase(strClientId, arrCams[0], arrCams[1], 5000);
            string strKarvy = OrdersTests.PlacePurchase(strClientId, arrKarvy[0], arrKarvy[1], 6000);
            string[] arrPlan = PlaceSIP(strClientId, arrKarvy);
            string strFolder = Folder(), strKarvyFolder = Folder(), strSIPFolder = Folder(), strSWPFolder = Folder();

            Assert.Equal("True/1/1/0/0/", Export(arrCams[0], "P", strFolder));
            Assert.Equal("True/1/1/0/1/", Export(arrKarvy[0], "P", strKarvyFolder));
            Assert.Equal("True/1/1/1/0/", Export(arrKarvy[0], "SIP", strSIPFolder));
            HoldingsTests.PlaceHolding(strClientId, arrKarvy[0], arrKarvy[1], "FO" + strClientId, 450);
            string strSWP = WebHost.Instance.Page(new[] { strClientId, arrKarvy[0], arrKarvy[1], "0", "Monthly", "6", arrPlan[1].Replace('/', '-'), "20", "9000", "CapApp" }, a =>
            {
                TransactionRequestSWP objSWP = SystematicTests.Request(new TransactionRequestSWP(), "SWP", a);
                return objSWP.ValidateSWPRequest().strErrorCode + " " + objSWP.SaveSWPRequest() + " " + objSWP.TransactionSeqNo;
            });
            Assert.StartsWith("MF001 True ", strSWP);
            Assert.Equal("True/1/0/1/0/", Export(arrKarvy[0], "SWP", strSWPFolder));
            Assert.Equal(new[] { "KEQG|FO" + strClientId + "|0|6|" + strSWP.Split(' ')[2] + "|C" }, Table(Path.Combine(strSWPFolder, "mis"), "MIS", "SCHEMECODE", "ACNO", "AMOUNT", "NO_OF_INST", "SWD_REF_NO", "TYPE"));
            Assert.Equal("2,2,2,2", Status(strCams, strKarvy, arrPlan[0], strSWP.Split(' ')[2]));
            Assert.Equal("False/0/0/0/0/No Records found.", Export(arrCams[0], "P", Folder()));
            Assert.Equal(new[] { "AB|ARN-1234|U1|" + strCams + "|P|CEQG|Asha Rao|5000|08/15/1980 00:00:00|ABCDE1234F|Z|SI|02|01|MH|CHEQUE|Y|E|W" },
                Table(strFolder, "TRN", "AMC_CODE", "BROKE_CD", "USER_CODE", "USR_TXN_NO", "TRXN_TYPE", "SCH_CODE", "FIRST_NAME", "AMOUNT", "DOB", "TAX_NUMBER",
                    "REINV_TAG", "HOLD_NATUR", "OCC_CODE", "TAX_STATUS", "STATE", "DIV_PY_MEC", "VALID_PAN", "EMAIL_ACST", "TRXN_MODE"));
            Assert.Equal(new[] { "AB|00123|CEQG|" + strCams + "|5000|Asha Rao" }, Table(strFolder, "FUND", "AMC_CODE", "BANKACNO", "SCH_CODE", "TXN_NO", "AMOUNT", "FirstHolde"));
            Assert.Equal(new[] { "AB|" + strKarvy + "|P|KEQG|6000|9822012345|HDFC BANK|00555|" + strKarvy + "|N|" + strClientId + "|AB~1234~" + strKarvy },
                Table(strKarvyFolder, "TRN", "AMC_CODE", "USR_TXN_NO", "TRXN_TYPE", "SCH_CODE", "AMOUNT", "MOBILE_NO", "DEPBANK", "DEP_ACNO", "DEP_RFNo", "KYC_FLG", "CUST_ID", "LOG_PE"));
            string strAnnexure = Path.GetFileNameWithoutExtension(Directory.GetFiles(Path.Combine(strKarvyFolder, "annexure")).Single());
            Assert.Equal(new[] { "1|1234ABCDE1234F|AB|ARN-1234|1234|Asha Rao|Y|AOF and PAN|" + strClientId },
                Table(Path.Combine(strKarvyFolder, "annexure"), strAnnexure, "SerialNo", "ImageRefNo", "AMCCode", "BrokerCode", "ARNCode", "InvestorNa", "NonIndInve", "DocType", "CPUnqNo"));
            Assert.Equal(new[] { arrPlan[0] + "|P|1000|" + arrPlan[0] + "|" + arrPlan[1] + " 00:00:00" }, Table(strSIPFolder, "TRN", "USR_TXN_NO", "TRXN_TYPE", "AMOUNT", "SIP_RFNO", "SIP_RGDT"));
            Assert.Equal(new[] { "AB|KEQG|Z|Asha Rao|M|" + arrPlan[1] + " 00:00:00|" + DateTime.Parse(arrPlan[1], System.Globalization.CultureInfo.InvariantCulture).AddMonths(11).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture)
                + " 00:00:00|12|1000|ARN-1234|" + arrPlan[0] + "|HDFC BANK|N|ABCDE1234F" },
                Table(Path.Combine(strSIPFolder, "mis"), "MIS", "FUND", "SCHEMECODE", "OPTION1", "INVESTOR_N", "FREQUENCY", "STARTING_D", "ENDING_DAT", "NO_OF_INST", "AMOUNT", "AGENT_CODE", "SIP_REF_NO", "DEP_BANK_N", "INSURANCE_", "PAN_NUMBER"));
        }

        /// <summary>The fields of the registrar's feed in the order web/XMLFileFormats/ImportTransactionDBF.xml maps them.</summary>
        private static readonly string[] arrFeed = ("AMC_CODE FOLIO_NO PRODCODE SCHEME INV_NAME TRXNTYPE TRXNNO TRXNMODE TRXNSTAT USERCODE USRTRXNO TRADDATE POSTDATE "
            + "PURPRICE AMOUNT UNITS BROKCODE SUBBROK BROKPERC BROKCOMM ALTFOLIO REP_DATE TIME TRXNSUBTYP APPLICATIO TRXN_NATUR TAX TOTAL_TAX COMPUTE_00 "
            + "MICR_NO REMARKS SWFLAG STT REINVEST_F OLD_FOLIO ALT_BROKER DUMMY1 DUMMY2 DUMMY3 TAX_STATUS SEQUENCENO LOCATION SCHEMETYPE ENTRYLOAD "
            + "SCANREFNO INVESTORPA INVESTORMI").Split(' ');

        /// <summary>
        /// A row of the feed for an order as the registrar sends it back: the AMC's own code, the order id, today's
        /// dates, the broker and client codes the export wrote, price 20; arrSet ("FIELD=value") overrides.
        /// </summary>
        private static string[] FeedRow(string strSeqNo, string strFolioNo, string strType, double dblAmount, params string[] arrSet)
        {
            string strToday = DateTime.Today.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            string[] arrRow = new[] { "AMC_CODE=AB", "FOLIO_NO=" + strFolioNo, "TRXNTYPE=" + strType, "TRXNNO=R" + strSeqNo, "USERCODE=U1", "USRTRXNO=" + strSeqNo,
                "TRADDATE=" + strToday, "POSTDATE=" + strToday, "REP_DATE=" + strToday, "PURPRICE=20", "AMOUNT=" + dblAmount, "UNITS=" + dblAmount / 20, "BROKCODE=ARN-1234" }.Concat(arrSet).ToArray();
            return arrFeed.Select(f => arrRow.Where(v => v.StartsWith(f + "=")).Select(v => v.Substring(f.Length + 1)).LastOrDefault() ?? "").ToArray();
        }

        /// <summary>
        /// Imports the rows as a dBASE feed of the file type (the page's "" ALL, "P", "SIP" ...) as the import page does, with
        /// the AMC's MMDDYYYY line added to a copy of the host's date mapping; gives "result:total/success/failed" and the user log.
        /// </summary>
        private static string[] Import(string strAMCCode, string strFileType, params string[][] arrRows)
        {
            string strFolder = Folder();
            File.WriteAllBytes(Path.Combine(strFolder, "FEED.dbf"), FileReaderTests.Dbase(arrFeed, arrFeed.Select(f => 'C').ToArray(), arrFeed.Select(f => 20).ToArray(), arrRows));
            return WebHost.Instance.Page(new[] { strFolder, strAMCCode, strFileType }, a =>
            {
                string strMapping = Path.Combine(a[0], "mapping.txt");
                File.Copy(System.Web.HttpContext.Current.Server.MapPath("XMLFileFormats\\ImportTransactionDateMapping.txt"), strMapping);
                File.AppendAllText(strMapping, a[1] + ",MMDDYYYY\n");
                ImportTransactionDBFParser objParser = new ImportTransactionDBFParser { TimeStamp = Guid.NewGuid().ToString("N") };
                int intResult = objParser.UploadImportTransaction(a[0], "FEED", a[1], WebHost.UserId, a[2], strMapping);
                string strLog = WebHost.UserLogPath(objParser.TimeStamp);
                return new[] { intResult + ":" + objParser.TotalRecords + "/" + objParser.SucessRecords + "/" + objParser.FailedRecords, File.ReadAllText(strLog) };
            });
        }

        /// <summary>
        /// Exported purchases come back in the registrar's feed: the order completed, its units held in the new
        /// folio with the order's bank account, a mail queued; a row whose broker is not the order's fails with its reason;
        /// a SIP's first instalment in a SIP feed moves the plan to its next date.
        /// </summary>
        [Fact]
        public void FeedImportCompletesTheExportedOrdersAndLogsARowThatFailsACheck()
        {
            string[] arrScheme = RegistrarScheme("CAMS", arrSIP);
            string strClientId = OrdersTests.FundedClient(20000);
            string strSeqNo = OrdersTests.PlacePurchase(strClientId, arrScheme[0], arrScheme[1], 5000), strOther = OrdersTests.PlacePurchase(strClientId, arrScheme[0], arrScheme[1], 6000);
            string[] arrPlan = PlaceSIP(strClientId, arrScheme);
            Assert.StartsWith("True/2/", Export(arrScheme[0], "P", Folder()));
            Assert.StartsWith("True/1/", Export(arrScheme[0], "SIP", Folder()));

            string[] arrResult = Import(arrScheme[0], "", FeedRow(strSeqNo, "F" + strClientId, "P", 5000), FeedRow(strOther, "F" + strClientId, "P", 6000, "BROKCODE=ARN-9999"));
            Assert.Equal("1:2/1/1", arrResult[0]);
            Assert.Contains("====== FOR ROW : 2 and User Transaction No : " + strOther + " ========\r\n- Broker Code is not matched with placed Transaction Broker Code.", arrResult[1]);
            Assert.Equal("3,2", Status(strSeqNo, strOther));
            Assert.Equal("250.0000\t20.0000\tAC" + strClientId + "\tONLINE\t1\n", Database.Sql("SELECT h.nBalanceUnits, h.nAvgPurchasePrice, f.sAccountNo, f.sFolioType, "
                + "(SELECT COUNT(*) FROM tblSendMail m WHERE m.nTransactionSeqNo = '" + strSeqNo + "') FROM tblUnitHoldings h JOIN tblFolioDetails f ON f.sAMCCode = h.sAMCCode AND f.sFolioNo = h.sFolioNo "
                + "WHERE h.sUserId = '" + strClientId + "' AND h.sFolioNo = 'F" + strClientId + "'"));

            Assert.Equal("1:1/1/0", Import(arrScheme[0], "SIP", FeedRow(arrPlan[0], "F" + strClientId, "P", 1000))[0]);
            Assert.Equal("3", Status(arrPlan[0]));
            Assert.Equal("11\t" + DateTime.Parse(arrPlan[1], System.Globalization.CultureInfo.InvariantCulture).AddMonths(1).ToString("yyyy-MM-dd") + "\n",
                Database.Sql("SELECT nRemainingDues, dtNextTransactionDate FROM tblSystematicTransactions WHERE nTransactionSeqNo = " + arrPlan[0]));
        }

        /// <summary>Investors changed today with a folio at the AMC (placed through the unit holding upload); one without is left out.</summary>
        [Fact]
        public void AddressExportWritesTheChangedInvestorsWithAFolioAtTheAmc()
        {
            string strAMCCode = MastersTests.NewAmc(), strScheme = SchemeTests.ImportScheme(strAMCCode);
            string strClientId = InvestorTests.NewClientId(), strClientId2 = InvestorTests.NewClientId(), strNoFolio = InvestorTests.NewClientId();
            Assert.Equal("1/1/0", MastersTests.Upload("BrokerCode", null, strAMCCode + ",ARN-1234,U1,")[0]);
            InvestorTests.PlaceInvestor(strClientId, WebHost.UserId, "dtNomineeDOB = '2010-03-25'", "sNomineeRelation = 'Daughter'");
            InvestorTests.PlaceInvestor(strClientId2, WebHost.UserId, "SAFName = 'Ravi'", "SALName = 'Iyer'", "sCity = 'Mumbai'");
            InvestorTests.PlaceInvestor(strNoFolio);
            HoldingsTests.PlaceHolding(strClientId, strAMCCode, strScheme, "F" + strClientId, 10);
            HoldingsTests.PlaceHolding(strClientId2, strAMCCode, strScheme, "F" + strClientId2, 10);
            string strFile = Path.Combine(Path.GetTempPath(), strAMCCode + ".xls"), strToday = DateTime.Today.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);

            string[] arrResult = WebHost.Instance.Page(new[] { strAMCCode, strFile, strToday }, a =>
            {
                ExportAddres objExport = new ExportAddres(), objNone = new ExportAddres();
                return new[] { objExport.ExportAddresses(a[0], a[2], a[2], WebHost.UserId, a[1], "Address", "") + "/"
                    + objNone.ExportAddresses(a[0], "01/01/2000", "01/31/2000", WebHost.UserId, a[1] + "x", "Address", "") + "/" + objNone.ErrorMessage };
            });
            Assert.Equal(new[] { "True/False/No Records found." }, arrResult);
            Assert.Equal(string.Join("\n", new[] { strClientId + "|F" + strClientId + "|Asha|Rao|Pune|MH|411038|ABCDE1234F|AC" + strClientId + "|HDFC Bank|Daughter|25-03-2010|01",
                strClientId2 + "|F" + strClientId2 + "|Ravi|Iyer|Mumbai|MH|411038|ABCDE1234F|AC" + strClientId2 + "|HDFC Bank|||01" }.OrderBy(r => r, StringComparer.Ordinal)),
                string.Join("\n", Sheet(strFile, "Address", "USER_CODE", "FOLIO_NO", "FIRST_NAME", "LAST_NAME", "CITY", "STATE", "PINCODE", "PAN_NO", "ACCT_NO", "BANK_NAME", "NOM_RELATION", "NOM_DOB", "INVESTOR_TAX_STATUS")));
            Assert.All(Sheet(strFile, "Address", "AMC_CODE", "TRANS_TYPE", "BROKER_CODE"), r => Assert.Equal("AB|COA|ARN-1234", r));
        }

        /// <summary>The AMC, its scheme and the investors through their uploads; the changes as the web admin application writes them.</summary>
        [Fact]
        public void DividendExportWritesThePendingChangesOnceAndThenFindsNone()
        {
            string strAMCCode = MastersTests.NewAmc(), strClientId = InvestorTests.NewClientId(), strClientId2 = InvestorTests.NewClientId();
            string strScheme = SchemeTests.ImportScheme(strAMCCode, "AMCSchemeCode=DIVRE");
            InvestorTests.PlaceInvestor(strClientId);
            InvestorTests.PlaceInvestor(strClientId2, WebHost.UserId, "SAFName = 'Ravi'", "SALName = 'Iyer'");
            Database.Sql("INSERT INTO tblDividendModify (nUnitId, sUserId, sAMCCode, sSchemeCode, sFolioNo, sModifyTag, dtTrxnDate) VALUES (7, '" + strClientId + "', '"
                + strAMCCode + "', '" + strScheme + "', 'F100', 'R', '2024-01-15'), (8, '" + strClientId2 + "', '" + strAMCCode + "', '" + strScheme + "', 'F200', 'P', '2024-02-01')");
            string strFile = Path.Combine(Path.GetTempPath(), strAMCCode + ".xls");

            string[] arrResult = WebHost.Instance.Page(new[] { strAMCCode, strFile }, a =>
            {
                ExportDividend objExport = new ExportDividend(), objAgain = new ExportDividend();
                return new[] { objExport.ExportDividendFile(a[0], WebHost.UserId, a[1], "Dividend") + "/" + objAgain.ExportDividendFile(a[0], WebHost.UserId, a[1] + "x", "Dividend") + "/" + objAgain.ErrorMessage };
            });
            Assert.Equal(new[] { "True/False/No Records found." }, arrResult);
            Assert.Equal(new[] { "DIVRE|F100|Asha Rao|01/15/2024 00:00:00|R", "DIVRE|F200|Ravi Iyer|02/01/2024 00:00:00|P" },
                Sheet(strFile, "Dividend", "PROD_CODE", "FOLIO_NO", "FIRST_NAME", "TRXN_DATE", "MODIFY_TAG"));
        }

        /// <summary>As the dividend export, with the AMC's broker code through its upload; the scheme goes out as the AMC's code.</summary>
        [Fact]
        public void NominationExportWritesThePendingNominationsOnceAndThenFindsNone()
        {
            string strAMCCode = MastersTests.NewAmc(), strClientId = InvestorTests.NewClientId(), strClientId2 = InvestorTests.NewClientId();
            string strScheme = SchemeTests.ImportScheme(strAMCCode, "AMCSchemeCode=NOMEQ");
            Assert.Equal("1/1/0", MastersTests.Upload("BrokerCode", null, strAMCCode + ",ARN-1234,U1,")[0]);
            InvestorTests.PlaceInvestor(strClientId);
            InvestorTests.PlaceInvestor(strClientId2, WebHost.UserId, "SAFName = 'Ravi'", "SALName = 'Iyer'");
            Database.Sql("INSERT INTO tblNomination (nUnitId, sUserId, sAMCCode, sSchemeCode, sFolioNo, sNomineeName, sRelation, dtDOB, sGuardianFirstName, sGuardianLastName, dtNominationDate) VALUES (7, '"
                + strClientId + "', '" + strAMCCode + "', '" + strScheme + "', 'F100', 'Meera Rao', 'Daughter', '2010-03-25', 'Asha', 'Rao', '2024-01-15'), (8, '"
                + strClientId2 + "', '" + strAMCCode + "', '" + strScheme + "', 'F200', 'Uma Iyer', 'Spouse', '1982-11-02', '', '', '2024-02-01')");
            string strFile = Path.Combine(Path.GetTempPath(), strAMCCode + ".xls");

            string[] arrResult = WebHost.Instance.Page(new[] { strAMCCode, strFile }, a =>
            {
                ExportNomination objExport = new ExportNomination(), objAgain = new ExportNomination();
                return new[] { objExport.ExportNominations(a[0], WebHost.UserId, a[1], "Nomination") + "/" + objAgain.ExportNominations(a[0], WebHost.UserId, a[1] + "x", "Nomination") + "/" + objAgain.ErrorMessage };
            });
            Assert.Equal(new[] { "True/False/No Records found." }, arrResult);
            Assert.Equal(new[]
            {
                "AB|" + strClientId + "|NOM|ARN-1234|F100|NOMEQ|Asha|Rao|Daughter|03/25/2010|01/15/2024|Asha Rao",
                "AB|" + strClientId2 + "|NOM|ARN-1234|F200|NOMEQ|Ravi|Iyer|Spouse|11/02/1982|02/01/2024| "
            }, Sheet(strFile, "Nomination", "AMC_CODE", "USER_CODE", "TRANS_TYPE", "BROKER_CODE", "FOLIO_NO", "SCHEME_CODE", "FIRST_NAME", "LAST_NAME", "NOM_RELATION", "NOM_DOB", "NOM_DATE", "NOM_GUARDIAN"));
        }
    }
}
