-- The scheme master: one row per scheme with its purchase, redemption, fund, load,
-- dividend, facility (flags), SIP, SWP, STP, switch and other details, written by the scheme master
-- import (stp_InsertUpdateSchemeMaster, then one procedure per group of details, each keyed by the
-- scheme code) and read back by the export, SchemeDetails and MFCommonFunctions; the SIP, SWP and STP
-- start dates per frequency; the NAV per scheme and date (NAV import); the AMFI code (AMFI mapping).
-- The scheme bank details upload and report use the deposit account columns.
-- Values come as the import sends them: amounts as text that may hold ',' (stored as decimals),
-- flags '1'/'0' (a Status of '' is 0, as SQL Server converts it), dates as 'MM/dd/yyyy' with or
-- without a time, or 'dd-MMM-yyyy'. 01/01/1980 stands for "no date".

CREATE TABLE tblSchemeMaster (
  sSchemeCode VARCHAR(30) PRIMARY KEY, sAMCCode VARCHAR(15) NOT NULL, sAMCSchemeCode VARCHAR(50) NOT NULL DEFAULT '',
  sProductCode VARCHAR(50) NOT NULL DEFAULT '', sSchemeName VARCHAR(200) NOT NULL, sPlanCode VARCHAR(100) NOT NULL DEFAULT '',
  sOptionCode VARCHAR(100) NOT NULL DEFAULT '', sSubOptionCode VARCHAR(100) NOT NULL DEFAULT '',
  nDeleteFlag INT NOT NULL, sAMFISchemeCode VARCHAR(15) NOT NULL DEFAULT '',
  -- stp_InsertUpdateSchemeOthers
  sOpenCloseType VARCHAR(50) NOT NULL DEFAULT '', sHoldingMode VARCHAR(100) NOT NULL DEFAULT '', sExpenses TEXT NOT NULL DEFAULT '',
  sRemark TEXT NOT NULL DEFAULT '', sLockInPeriod VARCHAR(50) NOT NULL DEFAULT '', sTermsCondition TEXT NOT NULL DEFAULT '',
  sBusinessDay VARCHAR(50) NOT NULL DEFAULT '',
  -- stp_InsertUpdateSchemePurchase
  sPurchaseCutOffTime VARCHAR(50) NOT NULL DEFAULT '', nIntialPurchaseAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  nMinInitialMultiplesAmount DECIMAL(18,4) NOT NULL DEFAULT 0, nMinPurchaseAmountForNewInvestors DECIMAL(18,4) NOT NULL DEFAULT 0,
  nPurchaseMultiplesAmountForNewInvestors DECIMAL(18,4) NOT NULL DEFAULT 0, nAddInInvestmentAmountForExistingInvestors DECIMAL(18,4) NOT NULL DEFAULT 0,
  nAdditionAllInvestmentMultiplesForExistingInvestors DECIMAL(18,4) NOT NULL DEFAULT 0,
  -- stp_InsertUpdateSchemeRedeem
  sRedeemCutOffTime VARCHAR(50) NOT NULL DEFAULT '', nMinRedeemAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  nRedeemMultiplesAmount DECIMAL(18,4) NOT NULL DEFAULT 0, nMinBalanceAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  nMinRedeemUnits DECIMAL(18,4) NOT NULL DEFAULT 0, nRedeemMultiplesUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  nMinBalanceUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  -- stp_InsertUpdateSchemeTransaction: the facilities, 1 = available
  nPurchaseFlag INT NOT NULL DEFAULT 0, nRedeemFlag INT NOT NULL DEFAULT 0, nSIPFlag INT NOT NULL DEFAULT 0,
  nSWPFlag INT NOT NULL DEFAULT 0, nSTPFlag INT NOT NULL DEFAULT 0, nSwitchFlag INT NOT NULL DEFAULT 0,
  -- stp_InsertUpdateSchemeInvestmentDetails (loads are text such as '2.25%' or 'Nil')
  nEntryLoad VARCHAR(50) NOT NULL DEFAULT '', sEntryLoadInstruction TEXT NOT NULL DEFAULT '',
  nExitLoad VARCHAR(50) NOT NULL DEFAULT '', sExitLoadInstruction TEXT NOT NULL DEFAULT '',
  sDividendDeclareDate VARCHAR(50) NOT NULL DEFAULT '', sDividendPolicy VARCHAR(255) NOT NULL DEFAULT '',
  nDivReInvestFlag INT NOT NULL DEFAULT 0, sEligibilityCode VARCHAR(50) NOT NULL DEFAULT '',
  -- stp_InsertUpdateSchemeFundDetails; the deposit account is also set by stp_UpdateSchemeBankDetails
  dtLaunchDate DATETIME NOT NULL DEFAULT '1980-01-01', dtEndDate DATETIME NOT NULL DEFAULT '1980-01-01',
  sFundManagerName VARCHAR(255) NOT NULL DEFAULT '', sBenchmarkIndex VARCHAR(255) NOT NULL DEFAULT '',
  sAssetAllocationDetails TEXT NOT NULL DEFAULT '', sSchemeBankName VARCHAR(200) NOT NULL DEFAULT '',
  sSchemeBankAccountNo VARCHAR(50) NOT NULL DEFAULT '', sBankTransferInFavourOf VARCHAR(200) NOT NULL DEFAULT '',
  sSchemeBankBranch VARCHAR(100) NOT NULL DEFAULT '', nUnitFaceValue DECIMAL(18,4) NOT NULL DEFAULT 0,
  -- stp_InsertUpdateSchemeSIP (frequencies such as 'Monthly/Quarterly'; amounts and dues as sent)
  sSIPFreq VARCHAR(200) NOT NULL DEFAULT '', sSIPMinAmount VARCHAR(25) NOT NULL DEFAULT '0',
  sSIPMinDues VARCHAR(10) NOT NULL DEFAULT '0', sSIPMaxDues VARCHAR(10) NOT NULL DEFAULT '0',
  sSIPMinEligibleAmount VARCHAR(25) NOT NULL DEFAULT '0', sSIPMinAggAmount VARCHAR(25) NOT NULL DEFAULT '0',
  -- stp_InsertUpdateSchemeSWP
  sSWPFixedFlag VARCHAR(5) NOT NULL DEFAULT '0', sSWPCapAppFlag VARCHAR(5) NOT NULL DEFAULT '0',
  sSWPFreq VARCHAR(200) NOT NULL DEFAULT '', sSWPAmount VARCHAR(25) NOT NULL DEFAULT '0',
  sSWPMinMonths VARCHAR(10) NOT NULL DEFAULT '0', sSWPMinBalanceAmount VARCHAR(25) NOT NULL DEFAULT '0',
  -- stp_InsertUpdateSchemeSTP
  sSTPOutFixedFlag VARCHAR(5) NOT NULL DEFAULT '0', sSTPOuCapAppFlag VARCHAR(5) NOT NULL DEFAULT '0',
  sSTPInFlag VARCHAR(5) NOT NULL DEFAULT '0', sSTPFreq VARCHAR(200) NOT NULL DEFAULT '',
  sSTPMinBalanceAmount VARCHAR(25) NOT NULL DEFAULT '0',
  -- stp_InsertUpdateSchemeSwitch
  sSwitchStartingDate VARCHAR(200) NOT NULL DEFAULT '');

-- Start dates per frequency ('Monthly', 'Quarterly', 'Weekly', 'Fortnightly'), e.g. '1/5/10/ABD'.
CREATE TABLE tblSchemeSIPDetails (
  sSchemeCode VARCHAR(30) NOT NULL, sSIPFreq VARCHAR(20) NOT NULL, sSIPStartDate VARCHAR(200) NOT NULL,
  PRIMARY KEY (sSchemeCode, sSIPFreq));

CREATE TABLE tblSchemeSWPDetails (
  sSchemeCode VARCHAR(30) NOT NULL, sSWPFreq VARCHAR(20) NOT NULL, sSWPStartDate VARCHAR(200) NOT NULL,
  PRIMARY KEY (sSchemeCode, sSWPFreq));

CREATE TABLE tblSchemeSTPDetails (
  sSchemeCode VARCHAR(30) NOT NULL, sSTPFreq VARCHAR(20) NOT NULL, sSTPStartDate VARCHAR(200) NOT NULL,
  sSTPMinAmt VARCHAR(25) NOT NULL, sSTPMinPeriod VARCHAR(10) NOT NULL, PRIMARY KEY (sSchemeCode, sSTPFreq));

-- NAV, repurchase and sale price of a scheme on a date (NULL: not available).
CREATE TABLE tblSchemeNAV (
  sSchemeCode VARCHAR(30) NOT NULL, dtNAVDate DATETIME NOT NULL, nNAV DECIMAL(18,4),
  nRepurchasePrice DECIMAL(18,4), nSalePrice DECIMAL(18,4), PRIMARY KEY (sSchemeCode, dtNAVDate));

DELIMITER $$

-- A date as the import sends it ('MM/dd/yyyy' with or without a time, or 'dd-MMM-yyyy'); NULL otherwise.
CREATE FUNCTION fn_SchemeDate(sDate VARCHAR(50)) RETURNS DATETIME DETERMINISTIC
BEGIN
  SET sDate = TRIM(sDate);
  IF sDate REGEXP '^[0-9]{1,2}/[0-9]{1,2}/[0-9]{4}( |$)' THEN RETURN STR_TO_DATE(SUBSTRING_INDEX(sDate, ' ', 1), '%m/%d/%Y');
  ELSEIF sDate REGEXP '^[0-9]{1,2}-[A-Za-z]{3}-[0-9]{4}$' THEN RETURN STR_TO_DATE(sDate, '%d-%b-%Y');
  END IF;
  RETURN NULL;
END$$

CREATE PROCEDURE stp_GetSchemeCount(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT COUNT(*) FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
END$$

-- Mode 1 adds the scheme (SELECT -1 when the code exists), 0 edits it; SELECT 0 when done. The
-- last argument comes as '' and is not kept.
CREATE PROCEDURE stp_InsertUpdateSchemeMaster(IN SchemeCode VARCHAR(30), IN AMCSchemeCode VARCHAR(50),
  IN ProductCode VARCHAR(50), IN SchemeName VARCHAR(200), IN AMCCode VARCHAR(15), IN PlanCode VARCHAR(100),
  IN OptionCode VARCHAR(100), IN SubOptionCode VARCHAR(100), IN DeleteFlag VARCHAR(10), IN AddMode INT, IN Reserved VARCHAR(50))
BEGIN
  IF AddMode = 1 AND EXISTS (SELECT 1 FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode) THEN SELECT -1;
  ELSEIF AddMode = 1 THEN
    INSERT INTO tblSchemeMaster (sSchemeCode, sAMCSchemeCode, sProductCode, sSchemeName, sAMCCode, sPlanCode, sOptionCode,
      sSubOptionCode, nDeleteFlag)
    VALUES (SchemeCode, AMCSchemeCode, ProductCode, SchemeName, AMCCode, PlanCode, OptionCode, SubOptionCode,
      IF(TRIM(DeleteFlag) = '', 0, DeleteFlag));
    SELECT 0;
  ELSE
    UPDATE tblSchemeMaster SET sAMCSchemeCode = AMCSchemeCode, sProductCode = ProductCode, sSchemeName = SchemeName,
      sAMCCode = AMCCode, sPlanCode = PlanCode, sOptionCode = OptionCode, sSubOptionCode = SubOptionCode,
      nDeleteFlag = IF(TRIM(DeleteFlag) = '', 0, DeleteFlag)
    WHERE sSchemeCode = SchemeCode;
    SELECT 0;
  END IF;
END$$

-- The detail procedures below set their group on the scheme's row; the last argument (1) is not kept.
CREATE PROCEDURE stp_InsertUpdateSchemeOthers(IN SchemeCode VARCHAR(30), IN OpenCloseType VARCHAR(50),
  IN HoldingMode VARCHAR(100), IN Expenses TEXT, IN Remark TEXT, IN LockInPeriod VARCHAR(50),
  IN TermsCondition TEXT, IN BusinessDay VARCHAR(50), IN Mode VARCHAR(5))
BEGIN
  UPDATE tblSchemeMaster SET sOpenCloseType = OpenCloseType, sHoldingMode = HoldingMode, sExpenses = Expenses,
    sRemark = Remark, sLockInPeriod = LockInPeriod, sTermsCondition = TermsCondition, sBusinessDay = BusinessDay
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemePurchase(IN SchemeCode VARCHAR(30), IN PurchaseCutOffTime VARCHAR(50),
  IN IntialPurchaseAmount VARCHAR(30), IN MinInitialMultiplesAmount VARCHAR(30), IN MinPurchaseAmountForNewInvestors VARCHAR(30),
  IN PurchaseMultiplesAmountForNewInvestors VARCHAR(30), IN AddInInvestmentAmountForExistingInvestors VARCHAR(30),
  IN AdditionAllInvestmentMultiplesForExistingInvestors VARCHAR(30), IN Mode INT)
BEGIN
  UPDATE tblSchemeMaster SET sPurchaseCutOffTime = PurchaseCutOffTime,
    nIntialPurchaseAmount = REPLACE(IntialPurchaseAmount, ',', ''),
    nMinInitialMultiplesAmount = REPLACE(MinInitialMultiplesAmount, ',', ''),
    nMinPurchaseAmountForNewInvestors = REPLACE(MinPurchaseAmountForNewInvestors, ',', ''),
    nPurchaseMultiplesAmountForNewInvestors = REPLACE(PurchaseMultiplesAmountForNewInvestors, ',', ''),
    nAddInInvestmentAmountForExistingInvestors = REPLACE(AddInInvestmentAmountForExistingInvestors, ',', ''),
    nAdditionAllInvestmentMultiplesForExistingInvestors = REPLACE(AdditionAllInvestmentMultiplesForExistingInvestors, ',', '')
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeRedeem(IN SchemeCode VARCHAR(30), IN RedeemCutOffTime VARCHAR(50),
  IN MinRedeemAmount VARCHAR(30), IN RedeemMultiplesAmount VARCHAR(30), IN MinBalanceAmount VARCHAR(30),
  IN MinRedeemUnits VARCHAR(30), IN RedeemMultiplesUnits VARCHAR(30), IN MinBalanceUnits VARCHAR(30), IN Mode INT)
BEGIN
  UPDATE tblSchemeMaster SET sRedeemCutOffTime = RedeemCutOffTime, nMinRedeemAmount = REPLACE(MinRedeemAmount, ',', ''),
    nRedeemMultiplesAmount = REPLACE(RedeemMultiplesAmount, ',', ''), nMinBalanceAmount = REPLACE(MinBalanceAmount, ',', ''),
    nMinRedeemUnits = REPLACE(MinRedeemUnits, ',', ''), nRedeemMultiplesUnits = REPLACE(RedeemMultiplesUnits, ',', ''),
    nMinBalanceUnits = REPLACE(MinBalanceUnits, ',', '')
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeInvestmentDetails(IN SchemeCode VARCHAR(30), IN EntryLoad VARCHAR(50),
  IN EntryLoadInstruction TEXT, IN ExitLoad VARCHAR(50), IN ExitLoadInstruction TEXT,
  IN DividendDeclareDate VARCHAR(50), IN DividendPolicy VARCHAR(255), IN DivReInvestFlag VARCHAR(5),
  IN EligibilityCode VARCHAR(50), IN Mode INT)
BEGIN
  UPDATE tblSchemeMaster SET nEntryLoad = EntryLoad, sEntryLoadInstruction = EntryLoadInstruction, nExitLoad = ExitLoad,
    sExitLoadInstruction = ExitLoadInstruction, sDividendDeclareDate = DividendDeclareDate, sDividendPolicy = DividendPolicy,
    nDivReInvestFlag = DivReInvestFlag, sEligibilityCode = EligibilityCode
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeFundDetails(IN SchemeCode VARCHAR(30), IN LaunchDate VARCHAR(50),
  IN EndDate VARCHAR(50), IN FundManagerName VARCHAR(255), IN BenchmarkIndex VARCHAR(255),
  IN AssetAllocationDetails TEXT, IN SchemeBankName VARCHAR(200), IN SchemeBankAccountNo VARCHAR(50),
  IN BankTransferInFavourOf VARCHAR(200), IN SchemeBankBranch VARCHAR(100), IN UnitFaceValue VARCHAR(30), IN Mode INT)
BEGIN
  UPDATE tblSchemeMaster SET dtLaunchDate = fn_SchemeDate(LaunchDate), dtEndDate = fn_SchemeDate(EndDate),
    sFundManagerName = FundManagerName, sBenchmarkIndex = BenchmarkIndex, sAssetAllocationDetails = AssetAllocationDetails,
    sSchemeBankName = SchemeBankName, sSchemeBankAccountNo = SchemeBankAccountNo,
    sBankTransferInFavourOf = BankTransferInFavourOf, sSchemeBankBranch = SchemeBankBranch,
    nUnitFaceValue = REPLACE(UnitFaceValue, ',', '')
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeTransaction(IN SchemeCode VARCHAR(30), IN PurchaseFlag VARCHAR(5),
  IN RedeemFlag VARCHAR(5), IN SIPFlag VARCHAR(5), IN SWPFlag VARCHAR(5), IN STPFlag VARCHAR(5), IN SwitchFlag VARCHAR(5),
  IN Mode INT)
BEGIN
  UPDATE tblSchemeMaster SET nPurchaseFlag = PurchaseFlag, nRedeemFlag = RedeemFlag, nSIPFlag = SIPFlag,
    nSWPFlag = SWPFlag, nSTPFlag = STPFlag, nSwitchFlag = SwitchFlag
  WHERE sSchemeCode = SchemeCode;
END$$

-- The start-date argument comes as ' ': the dates are kept per frequency (stp_InsertUpdateSchemeSIPOtherDetails).
CREATE PROCEDURE stp_InsertUpdateSchemeSIP(IN SchemeCode VARCHAR(30), IN SIPFreq VARCHAR(200), IN SIPStartDate VARCHAR(200),
  IN SIPMinAmount VARCHAR(25), IN SIPMinDues VARCHAR(10), IN SIPMaxDues VARCHAR(10), IN SIPMinEligibleAmount VARCHAR(25),
  IN SIPMinAggAmount VARCHAR(25), IN Mode INT)
BEGIN
  UPDATE tblSchemeMaster SET sSIPFreq = SIPFreq, sSIPMinAmount = SIPMinAmount, sSIPMinDues = SIPMinDues,
    sSIPMaxDues = SIPMaxDues, sSIPMinEligibleAmount = SIPMinEligibleAmount, sSIPMinAggAmount = SIPMinAggAmount
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_ClearSchemeSIPOtherDetails(IN SchemeCode VARCHAR(30))
BEGIN
  DELETE FROM tblSchemeSIPDetails WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeSIPOtherDetails(IN SchemeCode VARCHAR(30), IN SIPFreq VARCHAR(20),
  IN SIPStartDate VARCHAR(200), IN Mode VARCHAR(5))
BEGIN
  INSERT INTO tblSchemeSIPDetails VALUES (SchemeCode, SIPFreq, SIPStartDate) ON DUPLICATE KEY UPDATE sSIPStartDate = SIPStartDate;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeSwitch(IN SchemeCode VARCHAR(30), IN SwitchStartingDate VARCHAR(200), IN Mode VARCHAR(5))
BEGIN
  UPDATE tblSchemeMaster SET sSwitchStartingDate = SwitchStartingDate WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeSWP(IN SchemeCode VARCHAR(30), IN SWPFixedFlag VARCHAR(5), IN SWPCapAppFlag VARCHAR(5),
  IN SWPFreq VARCHAR(200), IN SWPAmount VARCHAR(25), IN SWPMinMonths VARCHAR(10), IN SWPMinBalanceAmount VARCHAR(25),
  IN Mode VARCHAR(5))
BEGIN
  UPDATE tblSchemeMaster SET sSWPFixedFlag = SWPFixedFlag, sSWPCapAppFlag = SWPCapAppFlag, sSWPFreq = SWPFreq,
    sSWPAmount = SWPAmount, sSWPMinMonths = SWPMinMonths, sSWPMinBalanceAmount = SWPMinBalanceAmount
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_ClearSchemeSWPOtherDetails(IN SchemeCode VARCHAR(30))
BEGIN
  DELETE FROM tblSchemeSWPDetails WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeSWPOtherDetails(IN SchemeCode VARCHAR(30), IN SWPFreq VARCHAR(20),
  IN SWPStartDate VARCHAR(200), IN Mode VARCHAR(5))
BEGIN
  INSERT INTO tblSchemeSWPDetails VALUES (SchemeCode, SWPFreq, SWPStartDate) ON DUPLICATE KEY UPDATE sSWPStartDate = SWPStartDate;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeSTP(IN SchemeCode VARCHAR(30), IN STPOutFixedFlag VARCHAR(5),
  IN STPOutCapAppFlag VARCHAR(5), IN STPInFlag VARCHAR(5), IN STPFreq VARCHAR(200), IN STPMinBalanceAmount VARCHAR(25),
  IN Mode VARCHAR(5))
BEGIN
  UPDATE tblSchemeMaster SET sSTPOutFixedFlag = STPOutFixedFlag, sSTPOuCapAppFlag = STPOutCapAppFlag, sSTPInFlag = STPInFlag,
    sSTPFreq = STPFreq, sSTPMinBalanceAmount = STPMinBalanceAmount
  WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_ClearSchemeSTPOtherDetails(IN SchemeCode VARCHAR(30))
BEGIN
  DELETE FROM tblSchemeSTPDetails WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSchemeSTPOtherDetails(IN SchemeCode VARCHAR(30), IN STPFreq VARCHAR(20),
  IN STPStartDate VARCHAR(200), IN STPMinAmt VARCHAR(25), IN STPMinPeriod VARCHAR(10), IN Mode VARCHAR(5))
BEGIN
  INSERT INTO tblSchemeSTPDetails VALUES (SchemeCode, STPFreq, STPStartDate, STPMinAmt, STPMinPeriod)
    ON DUPLICATE KEY UPDATE sSTPStartDate = STPStartDate, sSTPMinAmt = STPMinAmt, sSTPMinPeriod = STPMinPeriod;
END$$

CREATE PROCEDURE stp_ExportSchemeMaster()
BEGIN
  SELECT * FROM tblSchemeMaster ORDER BY sSchemeCode;
END$$

-- SchemeDetails: the scheme with its AMC, plan, option, sub-option and latest NAV, then one procedure per group.
CREATE PROCEDURE stp_GetSchemeBasicDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT s.sSchemeName, s.sSchemeCode, s.sAMCCode, a.sAMCName, a.sRTACode, s.sPlanCode, s.sOptionCode, s.sSubOptionCode,
    p.sPlanName, o.sOptionName, so.sSubOptionName, s.sAMCSchemeCode, s.sProductCode, n.nNAV AS sNAV, n.dtNAVDate,
    s.nDivReInvestFlag, s.nPurchaseFlag, s.nRedeemFlag, s.nSIPFlag, s.nSWPFlag, s.nSTPFlag, s.nSwitchFlag, s.nDeleteFlag
  FROM tblSchemeMaster s
    LEFT JOIN tblAMCMaster a ON a.sAMCCode = s.sAMCCode
    LEFT JOIN tblPlanMaster p ON p.sPlanCode = s.sPlanCode
    LEFT JOIN tblOptionMaster o ON o.sOptionCode = s.sOptionCode
    LEFT JOIN tblSubOptionMaster so ON so.sSubOptionCode = s.sSubOptionCode
    LEFT JOIN tblSchemeNAV n ON n.sSchemeCode = s.sSchemeCode
      AND n.dtNAVDate = (SELECT MAX(x.dtNAVDate) FROM tblSchemeNAV x WHERE x.sSchemeCode = s.sSchemeCode)
  WHERE s.sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemeFundDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sSchemeBankName, dtLaunchDate, dtEndDate, sFundManagerName, sBenchmarkIndex, sAssetAllocationDetails,
    sSchemeBankBranch, sSchemeBankAccountNo, nUnitFaceValue, sBankTransferInFavourOf
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemeInvestmentDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT nEntryLoad, sEntryLoadInstruction, nExitLoad, sExitLoadInstruction, sDividendPolicy, sDividendDeclareDate,
    nDivReInvestFlag
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemePurchaseDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sPurchaseCutOffTime, nIntialPurchaseAmount, nMinInitialMultiplesAmount, nMinPurchaseAmountForNewInvestors,
    nPurchaseMultiplesAmountForNewInvestors, nAddInInvestmentAmountForExistingInvestors,
    nAdditionAllInvestmentMultiplesForExistingInvestors
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemeRedeemDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sRedeemCutOffTime, nMinRedeemAmount, nMinRedeemUnits, nMinBalanceAmount, nMinBalanceUnits, nRedeemMultiplesAmount,
    nRedeemMultiplesUnits
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
END$$

-- SIP, SWP and STP: the settings, then the start dates per frequency.
CREATE PROCEDURE stp_GetSchemeSIPDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sSIPFreq, sSIPMinAmount, sSIPMinAggAmount, sSIPMinDues, sSIPMaxDues, sSIPMinEligibleAmount
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
  SELECT sSIPFreq, sSIPStartDate FROM tblSchemeSIPDetails WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemeSWPDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sSWPFixedFlag, sSWPCapAppFlag, sSWPFreq, sSWPMinBalanceAmount, sSWPAmount, sSWPMinMonths
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
  SELECT sSWPFreq, sSWPStartDate FROM tblSchemeSWPDetails WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemeSTPDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sSTPOutFixedFlag, sSTPOuCapAppFlag, sSTPInFlag, sSTPFreq, sSTPMinBalanceAmount
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
  SELECT sSTPFreq, sSTPMinAmt, sSTPMinPeriod, sSTPStartDate FROM tblSchemeSTPDetails WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemeSwitchDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sSwitchStartingDate FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
END$$

CREATE PROCEDURE stp_GetSchemeOtherDetails(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT sHoldingMode, sBusinessDay, sOpenCloseType, sExpenses, sRemark, sLockInPeriod, sTermsCondition
  FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode;
END$$

-- MFCommonFunctions.GetKarvySchemeCode and GetAMFISchemeCode hand the whole table to their callers.
CREATE PROCEDURE stp_GetSchemeCodeForKarvy(IN AMCSchemeCode VARCHAR(50), IN ProductCode VARCHAR(50))
BEGIN
  SELECT sSchemeCode, sSchemeName, sAMCCode FROM tblSchemeMaster
  WHERE sAMCSchemeCode = AMCSchemeCode AND sProductCode = ProductCode ORDER BY sSchemeCode;
END$$

-- 1 when the scheme belongs to the AMC and has an option (the code KARVY takes with the scheme), else 0.
CREATE PROCEDURE stp_GetOptionStatusForKarvy(IN SchemeCode VARCHAR(30), IN AMCCode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tblSchemeMaster WHERE sSchemeCode = SchemeCode AND sAMCCode = AMCCode AND TRIM(sOptionCode) <> '';
END$$

CREATE PROCEDURE stp_GetAMFIMappedSchemeCode(IN AMFISchemeCode VARCHAR(15))
BEGIN
  SELECT sSchemeCode, sSchemeName, sAMCCode FROM tblSchemeMaster WHERE sAMFISchemeCode = AMFISchemeCode ORDER BY sSchemeCode;
END$$

CREATE PROCEDURE stp_UpdateAMFISchemeMapping(IN SchemeCode VARCHAR(30), IN AMFISchemeCode VARCHAR(15))
BEGIN
  UPDATE tblSchemeMaster SET sAMFISchemeCode = AMFISchemeCode WHERE sSchemeCode = SchemeCode;
END$$

-- The NAV of a scheme on a date; -1 = not available. The name comes as '' and is not kept.
CREATE PROCEDURE stp_InsertUpdateNAV(IN SchemeCode VARCHAR(30), IN SchemeName VARCHAR(200), IN NAV DECIMAL(18,4),
  IN RepurchasePrice DECIMAL(18,4), IN SalePrice DECIMAL(18,4), IN NAVDate VARCHAR(50))
BEGIN
  INSERT INTO tblSchemeNAV VALUES (SchemeCode, fn_SchemeDate(NAVDate), NULLIF(NAV, -1), NULLIF(RepurchasePrice, -1),
    NULLIF(SalePrice, -1))
    ON DUPLICATE KEY UPDATE nNAV = NULLIF(NAV, -1), nRepurchasePrice = NULLIF(RepurchasePrice, -1), nSalePrice = NULLIF(SalePrice, -1);
END$$

-- The latest NAV of the scheme.
CREATE PROCEDURE stp_GetSchemeNAV(IN SchemeCode VARCHAR(30))
BEGIN
  SELECT nNAV AS sNAV, dtNAVDate FROM tblSchemeNAV WHERE sSchemeCode = SchemeCode ORDER BY dtNAVDate DESC LIMIT 1;
END$$

DELIMITER ;
