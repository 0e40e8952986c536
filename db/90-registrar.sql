-- The registrar (RTA) side: the exports of orders, address changes, dividend-option
-- changes and nominations, and the import of the registrar's transaction feed.
-- Dates given as text are 'MM/dd/yyyy' (fn_SchemeDate, db/40-schemes.sql); '' means none.

-- Dividend-option changes of a holding (nUnitId) asked for by investors, written by the web admin
-- application; nExported 1 once sent to the registrar. sModifyTag is the option asked for.
CREATE TABLE tblDividendModify (
  nUnitId BIGINT NOT NULL, sUserId VARCHAR(50) NOT NULL, sAMCCode VARCHAR(15) NOT NULL,
  sSchemeCode VARCHAR(30) NOT NULL, sFolioNo VARCHAR(30) NOT NULL, sModifyTag CHAR(1) NOT NULL,
  dtTrxnDate DATETIME NOT NULL, nExported INT NOT NULL DEFAULT 0, PRIMARY KEY (nUnitId, sUserId));

-- Nominations of a holding (nUnitId), written by the web admin application; nExported as above.
CREATE TABLE tblNomination (
  nUnitId BIGINT NOT NULL, sUserId VARCHAR(50) NOT NULL, sAMCCode VARCHAR(15) NOT NULL,
  sSchemeCode VARCHAR(30) NOT NULL, sFolioNo VARCHAR(30) NOT NULL, sNomineeName VARCHAR(100) NOT NULL DEFAULT '',
  sRelation VARCHAR(40) NOT NULL DEFAULT '', dtDOB DATE, sGuardianFirstName VARCHAR(50) NOT NULL DEFAULT '',
  sGuardianLastName VARCHAR(50) NOT NULL DEFAULT '', dtNominationDate DATE, nExported INT NOT NULL DEFAULT 0,
  PRIMARY KEY (nUnitId, sUserId));

-- One row per export of orders; nExportId tags the snapshots written during it.
CREATE TABLE tblExportHistory (
  nExportId BIGINT AUTO_INCREMENT PRIMARY KEY, sFileName VARCHAR(255) NOT NULL, sDestinationFileName VARCHAR(255) NOT NULL,
  sAdminId VARCHAR(50) NOT NULL, sStatus VARCHAR(50) NOT NULL DEFAULT '', nMode INT NOT NULL, dtExported DATETIME NOT NULL);

-- The investor as an order was exported (the profile, contact codes and PANs of UserDetails), one
-- row per order; the export's file rows are read from it.
CREATE TABLE tblExportTransaction (
  nTransactionSeqNo BIGINT PRIMARY KEY, sUserId VARCHAR(50) NOT NULL, nFolioId INT NOT NULL DEFAULT 0,
  sFolioNo VARCHAR(30) NOT NULL DEFAULT '', sSubBrokerCode VARCHAR(20) NOT NULL DEFAULT '', sChkDigitNo VARCHAR(10) NOT NULL DEFAULT '',
  sFirstName VARCHAR(110) NOT NULL DEFAULT '', sJointName1 VARCHAR(110) NOT NULL DEFAULT '', sJointName2 VARCHAR(110) NOT NULL DEFAULT '',
  sAddress1 VARCHAR(255) NOT NULL DEFAULT '', sAddress2 VARCHAR(255) NOT NULL DEFAULT '', sAddress3 VARCHAR(255) NOT NULL DEFAULT '',
  sCity VARCHAR(35) NOT NULL DEFAULT '', sPinCode VARCHAR(15) NOT NULL DEFAULT '', sOfficePhoneNo VARCHAR(35) NOT NULL DEFAULT '',
  dtDateOfBirth DATE, sGuardian VARCHAR(110) NOT NULL DEFAULT '', sFirstHolderPANNo VARCHAR(10) NOT NULL DEFAULT '',
  sResPhoneNo VARCHAR(35) NOT NULL DEFAULT '', sOfficeFAXNo VARCHAR(35) NOT NULL DEFAULT '', sResFAXNo VARCHAR(35) NOT NULL DEFAULT '',
  sEmail VARCHAR(50) NOT NULL DEFAULT '', sOccupationCode VARCHAR(15) NOT NULL DEFAULT '', sTaxStatus VARCHAR(15) NOT NULL DEFAULT '',
  sTransRemark VARCHAR(255) NOT NULL DEFAULT '', sState VARCHAR(15) NOT NULL DEFAULT '',
  sSecondHolderPANNo VARCHAR(10) NOT NULL DEFAULT '', sThirdHolderPANNo VARCHAR(10) NOT NULL DEFAULT '',
  sLocationCode VARCHAR(15) NOT NULL DEFAULT '', sUINNo VARCHAR(15) NOT NULL DEFAULT '', sNomineeName VARCHAR(110) NOT NULL DEFAULT '',
  sNomineeRelation VARCHAR(40) NOT NULL DEFAULT '', sGuradianPANNo VARCHAR(10) NOT NULL DEFAULT '',
  sFirstHolderValidPAN VARCHAR(1) NOT NULL DEFAULT '', sSecondHolderValidPAN VARCHAR(1) NOT NULL DEFAULT '',
  sThirdHolderValidPAN VARCHAR(1) NOT NULL DEFAULT '', sGuradianValidPAN VARCHAR(1) NOT NULL DEFAULT '',
  sFirstHolderForm6061 VARCHAR(5) NOT NULL DEFAULT '', sSecondHolderForm6061 VARCHAR(5) NOT NULL DEFAULT '',
  sThirdHolderForm6061 VARCHAR(5) NOT NULL DEFAULT '', sGuradianForm6061 VARCHAR(5) NOT NULL DEFAULT '',
  sFirstHolderMIN VARCHAR(15) NOT NULL DEFAULT '', sSecondHolderMIN VARCHAR(15) NOT NULL DEFAULT '',
  sThirdHolderMIN VARCHAR(15) NOT NULL DEFAULT '', sGuradianMIN VARCHAR(15) NOT NULL DEFAULT '',
  sAdminId VARCHAR(50) NOT NULL DEFAULT '', sAddressDetails1 VARCHAR(400) NOT NULL DEFAULT '', sAddressDetails2 VARCHAR(900) NOT NULL DEFAULT '',
  nExportId BIGINT NOT NULL DEFAULT 0, sKYC VARCHAR(1) NOT NULL DEFAULT '', sPAYMEC VARCHAR(7) NOT NULL DEFAULT '',
  sPAYMECCode VARCHAR(15) NOT NULL DEFAULT '', sUSERCAMSPAYMEC VARCHAR(15) NOT NULL DEFAULT '', sMobileNo VARCHAR(35) NOT NULL DEFAULT '');

-- The registrar's transactions imported from its feed, each against the placed order
-- (nTransactionSeqNo) it completes; nImportId is the import history row.
CREATE TABLE tblImportTransaction (
  nId BIGINT AUTO_INCREMENT PRIMARY KEY, sRTATransactionNo VARCHAR(30) NOT NULL, sAMCCode VARCHAR(15) NOT NULL,
  sFolioNo VARCHAR(30) NOT NULL, sSchemeCode VARCHAR(30) NOT NULL, sSchemeName VARCHAR(200) NOT NULL,
  sInvestorName VARCHAR(200) NOT NULL, sTransactionType VARCHAR(5) NOT NULL, sTransactionNo VARCHAR(30) NOT NULL,
  sUserId VARCHAR(50) NOT NULL, nTransactionSeqNo VARCHAR(30) NOT NULL, dtValueDate DATETIME, dtPostedDate DATETIME,
  nPrice DECIMAL(18,4), nUnits DECIMAL(18,4), nAmount DECIMAL(18,2), sBrokerCode VARCHAR(20) NOT NULL,
  sSubBrokerCode VARCHAR(20) NOT NULL, dtReportDate DATETIME, sApplicationNo VARCHAR(30) NOT NULL,
  sTransactionNature VARCHAR(100) NOT NULL, sTaxStatus VARCHAR(30) NOT NULL, sReinvestFlag VARCHAR(1) NOT NULL,
  sTransactionMode VARCHAR(10) NOT NULL, sTransactionStatus VARCHAR(10) NOT NULL, nBrokerPercent DECIMAL(18,4),
  nBrokerComm DECIMAL(18,4), sAltFolio VARCHAR(30) NOT NULL, sReportTime VARCHAR(20) NOT NULL,
  sSubTransactionType VARCHAR(20) NOT NULL, nBasicTDS DECIMAL(18,4), nTotalTDS DECIMAL(18,4), sForm15H VARCHAR(10) NOT NULL,
  sMICRNo VARCHAR(20) NOT NULL, sRemarks VARCHAR(255) NOT NULL, sSWFlag VARCHAR(5) NOT NULL, sSTT VARCHAR(20) NOT NULL,
  nImportId VARCHAR(20) NOT NULL, sAdminId VARCHAR(50) NOT NULL, nOrderStatus INT NOT NULL, sOldFolio VARCHAR(30) NOT NULL,
  sAltBroker VARCHAR(20) NOT NULL, sDummy1 VARCHAR(50) NOT NULL, sDummy2 VARCHAR(50) NOT NULL, sDummy3 VARCHAR(50) NOT NULL,
  sSequenceNo VARCHAR(30) NOT NULL, sLocation VARCHAR(30) NOT NULL, sSchemeType VARCHAR(30) NOT NULL,
  sEntryLoad VARCHAR(30) NOT NULL, sSCANRefNo VARCHAR(30) NOT NULL, sInvestorPAN VARCHAR(10) NOT NULL,
  sInvestorMIN VARCHAR(15) NOT NULL, dtImported DATETIME NOT NULL, KEY (nImportId), KEY (nTransactionSeqNo));

-- Notification mails waiting to be sent: one per imported transaction.
CREATE TABLE tblSendMail (
  nId BIGINT AUTO_INCREMENT PRIMARY KEY, nImportTransactionId BIGINT NOT NULL UNIQUE, sUserId VARCHAR(50) NOT NULL,
  nTransactionSeqNo VARCHAR(30) NOT NULL, nSent INT NOT NULL DEFAULT 0, dtQueued DATETIME NOT NULL);

DELIMITER $$

-- Pending changes of the AMC. The second argument ('') is not used; SetModify ('1') asks for the
-- pending ones.
CREATE PROCEDURE stp_GetModifyDividend(IN AMCCode VARCHAR(15), IN UserId VARCHAR(50), IN SetModify VARCHAR(5))
BEGIN
  SELECT d.sUserId, d.sAMCCode, d.sSchemeCode, d.nUnitId, d.sFolioNo, TRIM(CONCAT(u.SAFName, ' ', u.SALName)) AS sFirstName,
    d.dtTrxnDate, d.sModifyTag
  FROM tblDividendModify d LEFT JOIN tblUserDetails u ON u.sUserId = d.sUserId
  WHERE d.sAMCCode = AMCCode AND d.nExported = 0 ORDER BY d.nUnitId, d.sUserId;
END$$

CREATE PROCEDURE stp_UpdateExportDividendModify(IN UnitId BIGINT, IN UserId VARCHAR(50))
BEGIN
  UPDATE tblDividendModify SET nExported = 1 WHERE nUnitId = UnitId AND sUserId = UserId;
END$$

-- Pending nominations of the AMC, dates as the text 'dd-mm-yyyy' that the export converts, the scheme
-- as the AMC's own scheme code.
CREATE PROCEDURE stp_GetNominationForExport(IN AMCCode VARCHAR(15))
BEGIN
  SELECT n.sUserId, n.nUnitId, n.sGuardianFirstName, n.sGuardianLastName, n.sRelation, IFNULL(b.sBrokerCode, '') AS sBrokerCode,
    IFNULL(DATE_FORMAT(n.dtNominationDate, '%d-%m-%Y'), '') AS dtNominationDate, IFNULL(DATE_FORMAT(n.dtDOB, '%d-%m-%Y'), '') AS dtDOB,
    n.sFolioNo, IFNULL(s.sAMCSchemeCode, '') AS sSchemeCode
  FROM tblNomination n LEFT JOIN tblBrokerCode b ON b.sAMCCode = n.sAMCCode LEFT JOIN tblSchemeMaster s ON s.sSchemeCode = n.sSchemeCode
  WHERE n.sAMCCode = AMCCode AND n.nExported = 0 ORDER BY n.nUnitId, n.sUserId;
END$$

CREATE PROCEDURE stp_UpdateExportNomination(IN UnitId BIGINT, IN UserId VARCHAR(50))
BEGIN
  UPDATE tblNomination SET nExported = 1 WHERE nUnitId = UnitId AND sUserId = UserId;
END$$

-- The orders (status 1, placed) that an export of the AMC picks up. Type '' takes purchases,
-- redemptions and switches, 'Switch' both switch legs, 'STP' both transfer legs; any other type is
-- the order's own (P, R, SIP, SWP). Dates bound the order date; scheme '' takes every scheme. The
-- export option is not used.
CREATE FUNCTION fn_ExportOrder(nStatus INT, sAMC VARCHAR(15), sType VARCHAR(5), sScheme VARCHAR(30), dtOrder DATETIME,
  AMCCode VARCHAR(15), TransactionType VARCHAR(10), FromDate VARCHAR(30), ToDate VARCHAR(30), SchemeCode VARCHAR(30))
  RETURNS BOOLEAN DETERMINISTIC
BEGIN
  RETURN nStatus = 1 AND sAMC = AMCCode AND (SchemeCode = '' OR sScheme = SchemeCode)
    AND CASE TransactionType WHEN '' THEN sType IN ('P', 'R', 'SI', 'SO') WHEN 'Switch' THEN sType IN ('SI', 'SO')
      WHEN 'STP' THEN sType IN ('TI', 'TO') ELSE sType = TransactionType END
    AND (FromDate = '' OR dtOrder >= fn_SchemeDate(FromDate)) AND (ToDate = '' OR dtOrder < fn_SchemeDate(ToDate) + INTERVAL 1 DAY);
END$$

CREATE PROCEDURE stp_GetTransactionDetails(IN AMCCode VARCHAR(15), IN TransactionType VARCHAR(10), IN FromDate VARCHAR(30),
  IN ToDate VARCHAR(30), IN ExportOption INT, IN SchemeCode VARCHAR(30))
BEGIN
  SELECT t.nTransactionSeqNo, t.sUserId, t.nHoldNature FROM tblTransactionRequests t
  WHERE fn_ExportOrder(t.nOrderStatus, t.sAMCCode, t.sTransactionType, t.sSchemeCode, t.dtTransactionDateTime,
    AMCCode, TransactionType, FromDate, ToDate, SchemeCode)
  ORDER BY t.nTransactionSeqNo;
END$$

-- Mode 1 (the only one used) adds the export and gives its id.
CREATE PROCEDURE stp_InsertUpdateExportHistory(IN FileName VARCHAR(255), IN DestinationFileName VARCHAR(255),
  IN AdminId VARCHAR(50), IN Status VARCHAR(50), IN Mode INT)
BEGIN
  INSERT INTO tblExportHistory (sFileName, sDestinationFileName, sAdminId, sStatus, nMode, dtExported)
  VALUES (FileName, DestinationFileName, AdminId, Status, Mode, NOW());
  SELECT LAST_INSERT_ID() AS nExportId;
END$$

-- The investor's snapshot for one order, replaced when the order is exported again. DOB is
-- 'MM-dd-yyyy' or ''.
CREATE PROCEDURE stp_InsertUpdateExportTransaction(IN TransactionSeqNo BIGINT, IN UserId VARCHAR(50), IN FolioId INT,
  IN FolioNo VARCHAR(30), IN SubBrokerCode VARCHAR(20), IN ChkDigitNo VARCHAR(10), IN FirstName VARCHAR(110),
  IN JointName1 VARCHAR(110), IN JointName2 VARCHAR(110), IN Address1 VARCHAR(255), IN Address2 VARCHAR(255),
  IN Address3 VARCHAR(255), IN City VARCHAR(35), IN PinCode VARCHAR(15), IN OfficePhoneNo VARCHAR(35), IN DOB VARCHAR(10),
  IN Guardian VARCHAR(110), IN FirstHolderPANNo VARCHAR(10), IN ResPhoneNo VARCHAR(35), IN OfficeFAXNo VARCHAR(35),
  IN ResFAXNo VARCHAR(35), IN Email VARCHAR(50), IN OccupationCode VARCHAR(15), IN TaxStatus VARCHAR(15),
  IN TransRemark VARCHAR(255), IN State VARCHAR(15), IN SecondHolderPANNo VARCHAR(10), IN ThirdHolderPANNo VARCHAR(10),
  IN LocationCode VARCHAR(15), IN UINNo VARCHAR(15), IN NomineeName VARCHAR(110), IN NomineeRelation VARCHAR(40),
  IN GuradianPANNo VARCHAR(10), IN FirstHolderValidPAN VARCHAR(1), IN SecondHolderValidPAN VARCHAR(1),
  IN ThirdHolderValidPAN VARCHAR(1), IN GuradianValidPAN VARCHAR(1), IN FirstHolderForm6061 VARCHAR(5),
  IN SecondHolderForm6061 VARCHAR(5), IN ThirdHolderForm6061 VARCHAR(5), IN GuradianForm6061 VARCHAR(5),
  IN FirstHolderMIN VARCHAR(15), IN SecondHolderMIN VARCHAR(15), IN ThirdHolderMIN VARCHAR(15), IN GuradianMIN VARCHAR(15),
  IN AdminId VARCHAR(50), IN AddressDetails1 VARCHAR(400), IN AddressDetails2 VARCHAR(900), IN ExportId BIGINT,
  IN KYC VARCHAR(1), IN PAYMEC VARCHAR(7), IN PAYMECCode VARCHAR(15), IN USERCAMSPAYMEC VARCHAR(15), IN MobileNo VARCHAR(35))
BEGIN
  REPLACE INTO tblExportTransaction VALUES (TransactionSeqNo, UserId, FolioId, FolioNo, SubBrokerCode, ChkDigitNo, FirstName,
    JointName1, JointName2, Address1, Address2, Address3, City, PinCode, OfficePhoneNo, STR_TO_DATE(NULLIF(DOB, ''), '%m-%d-%Y'),
    Guardian, FirstHolderPANNo, ResPhoneNo, OfficeFAXNo, ResFAXNo, Email, OccupationCode, TaxStatus, TransRemark, State,
    SecondHolderPANNo, ThirdHolderPANNo, LocationCode, UINNo, NomineeName, NomineeRelation, GuradianPANNo, FirstHolderValidPAN,
    SecondHolderValidPAN, ThirdHolderValidPAN, GuradianValidPAN, FirstHolderForm6061, SecondHolderForm6061, ThirdHolderForm6061,
    GuradianForm6061, FirstHolderMIN, SecondHolderMIN, ThirdHolderMIN, GuradianMIN, AdminId, AddressDetails1, AddressDetails2,
    ExportId, KYC, PAYMEC, PAYMECCode, USERCAMSPAYMEC, MobileNo);
END$$

-- The orders of stp_GetTransactionDetails with everything their file rows hold: the order, the
-- investor's snapshot, the AMC's and the scheme's own codes, the scheme's deposit account, the
-- AMC's remittance code and payout mechanism, and the plan of a systematic order
-- (tblSystematicTransactions, db/70-systematic.sql). KarvyCount is
-- the number of the investor's orders already sent to the registrar (0: not known to it yet).
CREATE PROCEDURE stp_GetExportTransactionDetails(IN AMCCode VARCHAR(15), IN TransactionType VARCHAR(10), IN FromDate VARCHAR(30),
  IN ToDate VARCHAR(30), IN ExportOption INT, IN SchemeCode VARCHAR(30))
BEGIN
  SELECT t.sUserId, t.nTransactionSeqNo, t.nBaseTransactionSeqNo, t.nInstallmentId, t.sTransactionType, t.sSubTransactionType,
    t.sSchemeCode, t.sFolioNo, t.sCloseAccount, t.nUnits, t.nAmount, t.nReinvestFlag, t.nHoldNature, t.sRemarks,
    t.sBrokerCode, t.sAMCUserCode, '' AS sApplicationNo, t.sAccountNo, t.sAccountType, t.sBankName, t.sBranchName,
    t.sBankCity, t.sClientIPAddress, t.sServerIPAddress,
    a.sAMCAMCCode, IFNULL(s.sAMCSchemeCode, '') AS sAMCSchemeCode, IFNULL(s.sSchemeBankName, '') AS sSchemeBankName,
    IFNULL(s.sSchemeBankAccountNo, '') AS sSchemeBankAccountNo, IFNULL(b.sRemittanceCode, '') AS sRemittanceCode,
    x.sSubBrokerCode, x.sFirstName, x.sJointName1, x.sJointName2, x.sAddress1, x.sAddress2, x.sAddress3, x.sCity, x.sPinCode,
    x.sOfficePhoneNo, x.sResPhoneNo, x.sOfficeFAXNo, x.sResFAXNo, x.sEmail, x.sMobileNo, x.dtDateOfBirth, x.sGuardian,
    x.sTaxStatus, x.sOccupationCode, x.sState, x.sLocationCode, x.sFirstHolderPANNo, x.sSecondHolderPANNo, x.sThirdHolderPANNo,
    x.sGuradianPANNo, x.sUINNo, x.sFirstHolderValidPAN, x.sSecondHolderValidPAN, x.sThirdHolderValidPAN, x.sGuradianValidPAN,
    x.sFirstHolderForm6061, x.sSecondHolderForm6061, x.sThirdHolderForm6061, x.sGuradianForm6061, x.sFirstHolderMIN,
    x.sSecondHolderMIN, x.sThirdHolderMIN, x.sGuradianMIN, x.sNomineeName, x.sNomineeRelation, x.sKYC, x.sPAYMEC,
    x.sPAYMECCode, x.sUSERCAMSPAYMEC,
    IFNULL(p.sPAYMEC, '') AS sCAMSPAYMEC, IFNULL(p.sPAYMECBankCode, '') AS sPAYMECBankId,
    y.dtStartDate, IFNULL(y.sFrequency, '') AS sFrequency, IFNULL(y.nTotalDues, 0) AS nTotalDues, IFNULL(y.sOption, '') AS sOption,
    IFNULL((SELECT i.sAMCSchemeCode FROM tblSchemeMaster i WHERE i.sSchemeCode = y.sSTPInSchemeCode), '') AS sSTPInAMCSchemeCode,
    IFNULL(y.nSTPInReinvestFlag, '') AS nSTPInReinvestFlag,
    (SELECT COUNT(*) FROM tblTransactionRequests o JOIN tblAMCMaster oa ON oa.sAMCCode = o.sAMCCode
      WHERE o.sUserId = t.sUserId AND oa.sRTACode = a.sRTACode AND o.nOrderStatus IN (2, 3)) AS KarvyCount
  FROM tblTransactionRequests t
    JOIN tblExportTransaction x ON x.nTransactionSeqNo = t.nTransactionSeqNo
    JOIN tblAMCMaster a ON a.sAMCCode = t.sAMCCode
    LEFT JOIN tblSchemeMaster s ON s.sSchemeCode = t.sSchemeCode
    LEFT JOIN tblBrokerCode b ON b.sAMCCode = t.sAMCCode
    LEFT JOIN tblPayoutMaster p ON p.sAMCCode = t.sAMCCode AND p.sPAYMEC = x.sUSERCAMSPAYMEC AND p.sBankId = ''
    LEFT JOIN tblSystematicTransactions y ON y.nTransactionSeqNo = t.nBaseTransactionSeqNo
      AND y.nTranType = CASE t.sTransactionType WHEN 'SIP' THEN 1 WHEN 'SWP' THEN 2 WHEN 'TO' THEN 3 WHEN 'TI' THEN 3 END
  WHERE fn_ExportOrder(t.nOrderStatus, t.sAMCCode, t.sTransactionType, t.sSchemeCode, t.dtTransactionDateTime,
    AMCCode, TransactionType, FromDate, ToDate, SchemeCode)
  ORDER BY t.nTransactionSeqNo;
END$$

CREATE PROCEDURE stp_UpdateOrderStatus(IN TransactionSeqNo BIGINT, IN OrderStatus INT, IN AdminId VARCHAR(50))
BEGIN
  UPDATE tblTransactionRequests SET nOrderStatus = OrderStatus, sModifiedBy = AdminId, dtCurrentDateTime = NOW()
  WHERE nTransactionSeqNo = TransactionSeqNo;
END$$

-- Investors whose profile changed between the dates (one investor when UserId is given), with the
-- registrar's codes and the first mutual-fund bank account.
CREATE PROCEDURE stp_GetUserDetailsForExport(IN FromDate VARCHAR(30), IN ToDate VARCHAR(30), IN RTACode VARCHAR(15),
  IN UserId VARCHAR(50))
BEGIN
  SELECT u.sUserId, u.SAFName, u.SALName, u.A2FName, u.A2LName, u.A3FName, u.A3LName, u.sGuardianFName, u.sGuardianLName,
    u.sAddress1, u.sAddress2, u.sAddress3, u.sCity, u.sPin AS sPIN, IFNULL(c.sStateCode, '') AS sState, u.sCountry,
    u.sPhoneNo, u.sPhoneNoOff, u.sFaxOff, u.sFax, u.sMobile, u.sEmail, u.SAPAN,
    IFNULL(k.sAccountNo, '') AS sAccountNo, IFNULL(k.sAccountType, '') AS sAccountType, IFNULL(k.sBankName, '') AS sBankName,
    IFNULL(k.sBranchName, '') AS sBranchName, IFNULL(k.sBranchCity, '') AS sBranchCity, u.sNomineeRelation,
    IFNULL(DATE_FORMAT(u.dtNomineeDOB, '%d-%m-%Y'), '') AS sNomineeDOB, IFNULL(c.sTaxStatusCode, '') AS sTaxStatusCode
  FROM tblUserDetails u
    LEFT JOIN tblMFContactDetails c ON c.sUserId = u.sUserId AND c.sRTACode = (SELECT MAX(m.sRTACode) FROM tblMFContactDetails m
      WHERE m.sUserId = u.sUserId AND m.sRTACode IN (RTACode, ''))
    LEFT JOIN tblUserBankDetails k ON k.sAppId = u.sSoleAppId AND k.nProductCode = 2 AND k.sAccountNo = (SELECT MIN(j.sAccountNo)
      FROM tblUserBankDetails j WHERE j.sAppId = u.sSoleAppId AND j.nProductCode = 2)
  WHERE (FromDate = '' OR u.dtModified >= fn_SchemeDate(FromDate)) AND (ToDate = '' OR u.dtModified < fn_SchemeDate(ToDate) + INTERVAL 1 DAY)
    AND (UserId = '' OR u.sUserId = UserId)
  ORDER BY u.sUserId;
END$$

-- One transaction of the feed: stored under the import, and the order it completes takes its
-- status (3). A dividend reinvestment (DR) leaves the purchase it belongs to as it is. Blank
-- numbers and dates are kept as NULL.
CREATE PROCEDURE stp_InsertUpdateImportTransaction(IN RTATransactionNo VARCHAR(30), IN AMCCode VARCHAR(15), IN FolioNo VARCHAR(30),
  IN SchemeCode VARCHAR(30), IN SchemeName VARCHAR(200), IN InvestorName VARCHAR(200), IN TransactionType VARCHAR(5),
  IN TransactionNo VARCHAR(30), IN UserId VARCHAR(50), IN UserTransactionNo VARCHAR(30), IN ValueDate VARCHAR(30),
  IN PostedDate VARCHAR(30), IN Price VARCHAR(30), IN Units VARCHAR(30), IN Amount VARCHAR(30), IN BrokerCode VARCHAR(20),
  IN SubBrokerCode VARCHAR(20), IN ReportDate VARCHAR(30), IN ApplicationNo VARCHAR(30), IN TransactionNature VARCHAR(100),
  IN TaxStatus VARCHAR(30), IN ReinvestFlag VARCHAR(1), IN TransactionMode VARCHAR(10), IN TransactionStatus VARCHAR(10),
  IN BrokerPercent VARCHAR(30), IN BrokerComm VARCHAR(30), IN AltFolio VARCHAR(30), IN ReportDate2 VARCHAR(30),
  IN ReportTime VARCHAR(20), IN SubTransactionType VARCHAR(20), IN BasicTDS VARCHAR(30), IN TotalTDS VARCHAR(30),
  IN Form15H VARCHAR(10), IN MICRNo VARCHAR(20), IN Remarks VARCHAR(255), IN SWFlag VARCHAR(5), IN STT VARCHAR(20),
  IN Blank VARCHAR(10), IN ImportId VARCHAR(20), IN AdminId VARCHAR(50), IN OrderStatus INT, IN OldFolio VARCHAR(30),
  IN AltBroker VARCHAR(20), IN Dummy1 VARCHAR(50), IN Dummy2 VARCHAR(50), IN Dummy3 VARCHAR(50), IN SequenceNo VARCHAR(30),
  IN Location VARCHAR(30), IN SchemeType VARCHAR(30), IN EntryLoad VARCHAR(30), IN SCANRefNo VARCHAR(30),
  IN InvestorPAN VARCHAR(10), IN InvestorMIN VARCHAR(15))
BEGIN
  INSERT INTO tblImportTransaction (sRTATransactionNo, sAMCCode, sFolioNo, sSchemeCode, sSchemeName, sInvestorName,
    sTransactionType, sTransactionNo, sUserId, nTransactionSeqNo, dtValueDate, dtPostedDate, nPrice, nUnits, nAmount,
    sBrokerCode, sSubBrokerCode, dtReportDate, sApplicationNo, sTransactionNature, sTaxStatus, sReinvestFlag,
    sTransactionMode, sTransactionStatus, nBrokerPercent, nBrokerComm, sAltFolio, sReportTime, sSubTransactionType,
    nBasicTDS, nTotalTDS, sForm15H, sMICRNo, sRemarks, sSWFlag, sSTT, nImportId, sAdminId, nOrderStatus, sOldFolio,
    sAltBroker, sDummy1, sDummy2, sDummy3, sSequenceNo, sLocation, sSchemeType, sEntryLoad, sSCANRefNo, sInvestorPAN,
    sInvestorMIN, dtImported)
  VALUES (RTATransactionNo, AMCCode, FolioNo, SchemeCode, SchemeName, InvestorName, TransactionType, TransactionNo, UserId,
    UserTransactionNo, fn_SchemeDate(ValueDate), fn_SchemeDate(PostedDate), NULLIF(Price, ''), NULLIF(Units, ''),
    NULLIF(Amount, ''), BrokerCode, SubBrokerCode, fn_SchemeDate(ReportDate), ApplicationNo, TransactionNature, TaxStatus,
    ReinvestFlag, TransactionMode, TransactionStatus, NULLIF(BrokerPercent, ''), NULLIF(BrokerComm, ''), AltFolio,
    ReportTime, SubTransactionType, NULLIF(BasicTDS, ''), NULLIF(TotalTDS, ''), Form15H, MICRNo, Remarks, SWFlag, STT,
    ImportId, AdminId, OrderStatus, OldFolio, AltBroker, Dummy1, Dummy2, Dummy3, SequenceNo, Location, SchemeType,
    EntryLoad, SCANRefNo, InvestorPAN, InvestorMIN, NOW());
  IF TransactionType <> 'DR' THEN
    UPDATE tblTransactionRequests SET nOrderStatus = OrderStatus, sModifiedBy = AdminId, dtCurrentDateTime = NOW()
    WHERE nTransactionSeqNo = UserTransactionNo;
  END IF;
END$$

-- The feed's instalment of a plan (Mode 1 SIP, 2 SWP, 3 STP) executed: the dues left, the next date
-- ('MM/dd/yyyy hh:mm:ss tt') and the failed attempts as the import worked them out.
CREATE PROCEDURE stp_UpdateSystematicTransactionDetails(IN BaseTransactionSeqNo VARCHAR(30), IN RemainingDues INT,
  IN NextTransactionDate VARCHAR(30), IN ExecutionStatus INT, IN FailedAttempts INT, IN Mode INT)
BEGIN
  UPDATE tblSystematicTransactions SET nRemainingDues = RemainingDues,
    dtNextTransactionDate = DATE(STR_TO_DATE(NextTransactionDate, '%m/%d/%Y %h:%i:%s %p')), nExecutionStatus = ExecutionStatus,
    nFailedAttempts = FailedAttempts, dtModified = NOW()
  WHERE nTransactionSeqNo = BaseTransactionSeqNo AND nTranType = Mode;
END$$

-- Queues a mail for every transaction of the import not queued yet.
CREATE PROCEDURE stp_UpdateSendMailTable(IN ImportId VARCHAR(20))
BEGIN
  INSERT INTO tblSendMail (nImportTransactionId, sUserId, nTransactionSeqNo, dtQueued)
  SELECT i.nId, i.sUserId, i.nTransactionSeqNo, NOW() FROM tblImportTransaction i
  WHERE i.nImportId = ImportId AND NOT EXISTS (SELECT 1 FROM tblSendMail m WHERE m.nImportTransactionId = i.nId);
END$$

DELIMITER ;
