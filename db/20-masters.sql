-- The masters uploaded from CSV: RTA, AMC, broker codes, error codes, non-business
-- days, plans, options, sub-options, payout mechanisms (with the web-admin bank master they are
-- checked against) and the scheme bank accounts, kept on the scheme master (db/40-schemes.sql).
-- Upserts with a mode: 1 = add (SELECT -1 code exists, -2 name exists), 0 = edit (-3 name used by
-- another code); 0 = done. Count procedures SELECT the number of rows with the code.

CREATE TABLE tblRTAMaster (
  sRTACode VARCHAR(15) PRIMARY KEY, sRTAName VARCHAR(100) NOT NULL UNIQUE, nStatus INT NOT NULL,
  sAddress1 VARCHAR(255), sAddress2 VARCHAR(255), sAddress3 VARCHAR(255), sCity VARCHAR(35), sState VARCHAR(35),
  sPin VARCHAR(15), sPhone VARCHAR(35), sFaxRes VARCHAR(35), sFaxOffice VARCHAR(35), sEmail VARCHAR(50), sWebsite VARCHAR(255));

CREATE TABLE tblAMCMaster (
  sAMCCode VARCHAR(15) PRIMARY KEY, sAMCAMCCode VARCHAR(3) NOT NULL, sAMCName VARCHAR(100) NOT NULL UNIQUE,
  nStatus INT NOT NULL, sRTACode VARCHAR(15) NOT NULL,
  sAddress1 VARCHAR(255), sAddress2 VARCHAR(255), sAddress3 VARCHAR(255), sCity VARCHAR(35), sState VARCHAR(35),
  sPin VARCHAR(15), sPhone VARCHAR(35), sFaxRes VARCHAR(35), sFaxOffice VARCHAR(35), sEmail VARCHAR(50), sWebsite VARCHAR(255),
  sTrusteeName VARCHAR(100), sChairmanName VARCHAR(100), sSponsorName VARCHAR(100), sFolioStatus CHAR(1) NOT NULL);

-- One broker code and AMC user code per AMC (read back by stp_GetBrokerCode).
CREATE TABLE tblBrokerCode (
  sAMCCode VARCHAR(15) PRIMARY KEY, sBrokerCode VARCHAR(20) NOT NULL, sAMCUserCode VARCHAR(10) NOT NULL,
  sRemittanceCode TEXT NOT NULL DEFAULT '');

CREATE TABLE tblErrorCode (
  sErrorCode VARCHAR(15) PRIMARY KEY, sErrorDescription VARCHAR(50) NOT NULL UNIQUE, nStatus INT NOT NULL);

CREATE TABLE tblNonBusinessDay (dtNonBusinessDate DATE PRIMARY KEY, sDescription VARCHAR(100) NOT NULL);

CREATE TABLE tblPlanMaster (sPlanCode VARCHAR(15) PRIMARY KEY, sPlanName VARCHAR(50) NOT NULL UNIQUE, nStatus INT NOT NULL);

CREATE TABLE tblOptionMaster (sOptionCode VARCHAR(30) PRIMARY KEY, sOptionName VARCHAR(50) NOT NULL UNIQUE, nStatus INT NOT NULL);

CREATE TABLE tblSubOptionMaster (
  sSubOptionCode VARCHAR(15) PRIMARY KEY, sSubOptionName VARCHAR(50) NOT NULL UNIQUE, nStatus INT NOT NULL);

-- The web-admin bank master (no job of the library fills it).
CREATE TABLE tblBankMaster (sBankId VARCHAR(15) PRIMARY KEY, sBankName VARCHAR(100) NOT NULL);

-- Payout mechanisms per AMC; sBankId '' is the AMC's own row, sDefault 'Y' its default mechanism.
CREATE TABLE tblPayoutMaster (
  sAMCCode VARCHAR(15) NOT NULL, sPAYMEC VARCHAR(7) NOT NULL, sPAYMECDesc VARCHAR(100) NOT NULL,
  sBankId VARCHAR(15) NOT NULL DEFAULT '', sDefault CHAR(1) NOT NULL DEFAULT '', sPAYMECBankCode VARCHAR(15) NOT NULL DEFAULT '',
  PRIMARY KEY (sAMCCode, sPAYMEC, sBankId));

DELIMITER $$

CREATE PROCEDURE stp_GetRTACount(IN RTACode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tblRTAMaster WHERE sRTACode = RTACode;
END$$

CREATE PROCEDURE stp_InsertUpdateRTA(IN RTACode VARCHAR(15), IN RTAName VARCHAR(100), IN Status INT,
  IN Address1 VARCHAR(255), IN Address2 VARCHAR(255), IN Address3 VARCHAR(255), IN City VARCHAR(35), IN State VARCHAR(35),
  IN Pin VARCHAR(15), IN Phone VARCHAR(35), IN FaxRes VARCHAR(35), IN FaxOffice VARCHAR(35), IN Email VARCHAR(50),
  IN Website VARCHAR(255), IN AddMode INT)
BEGIN
  IF AddMode = 1 AND EXISTS (SELECT 1 FROM tblRTAMaster WHERE sRTACode = RTACode) THEN SELECT -1;
  ELSEIF AddMode = 1 AND EXISTS (SELECT 1 FROM tblRTAMaster WHERE sRTAName = RTAName) THEN SELECT -2;
  ELSEIF AddMode = 1 THEN
    INSERT INTO tblRTAMaster VALUES (RTACode, RTAName, Status, Address1, Address2, Address3, City, State, Pin, Phone,
      FaxRes, FaxOffice, Email, Website);
    SELECT 0;
  ELSEIF EXISTS (SELECT 1 FROM tblRTAMaster WHERE sRTAName = RTAName AND sRTACode <> RTACode) THEN SELECT -3;
  ELSE
    UPDATE tblRTAMaster SET sRTAName = RTAName, nStatus = Status, sAddress1 = Address1, sAddress2 = Address2,
      sAddress3 = Address3, sCity = City, sState = State, sPin = Pin, sPhone = Phone, sFaxRes = FaxRes,
      sFaxOffice = FaxOffice, sEmail = Email, sWebsite = Website
    WHERE sRTACode = RTACode;
    SELECT 0;
  END IF;
END$$

CREATE PROCEDURE stp_GetAMCCount(IN AMCCode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tblAMCMaster WHERE sAMCCode = AMCCode;
END$$

CREATE PROCEDURE stp_InsertUpdateAMCDetails(IN AMCCode VARCHAR(15), IN AMCAMCCode VARCHAR(3), IN AMCName VARCHAR(100),
  IN Status INT, IN RTACode VARCHAR(15), IN Address1 VARCHAR(255), IN Address2 VARCHAR(255), IN Address3 VARCHAR(255),
  IN City VARCHAR(35), IN State VARCHAR(35), IN Pin VARCHAR(15), IN Phone VARCHAR(35), IN FaxRes VARCHAR(35),
  IN FaxOffice VARCHAR(35), IN Email VARCHAR(50), IN Website VARCHAR(255), IN TrusteeName VARCHAR(100),
  IN ChairmanName VARCHAR(100), IN SponsorName VARCHAR(100), IN FolioStatus CHAR(1), IN AddMode INT)
BEGIN
  IF AddMode = 1 AND EXISTS (SELECT 1 FROM tblAMCMaster WHERE sAMCCode = AMCCode) THEN SELECT -1;
  ELSEIF AddMode = 1 AND EXISTS (SELECT 1 FROM tblAMCMaster WHERE sAMCName = AMCName) THEN SELECT -2;
  ELSEIF AddMode = 1 THEN
    INSERT INTO tblAMCMaster VALUES (AMCCode, AMCAMCCode, AMCName, Status, RTACode, Address1, Address2, Address3, City,
      State, Pin, Phone, FaxRes, FaxOffice, Email, Website, TrusteeName, ChairmanName, SponsorName, FolioStatus);
    SELECT 0;
  ELSEIF EXISTS (SELECT 1 FROM tblAMCMaster WHERE sAMCName = AMCName AND sAMCCode <> AMCCode) THEN SELECT -3;
  ELSE
    UPDATE tblAMCMaster SET sAMCAMCCode = AMCAMCCode, sAMCName = AMCName, nStatus = Status, sRTACode = RTACode,
      sAddress1 = Address1, sAddress2 = Address2, sAddress3 = Address3, sCity = City, sState = State, sPin = Pin,
      sPhone = Phone, sFaxRes = FaxRes, sFaxOffice = FaxOffice, sEmail = Email, sWebsite = Website,
      sTrusteeName = TrusteeName, sChairmanName = ChairmanName, sSponsorName = SponsorName, sFolioStatus = FolioStatus
    WHERE sAMCCode = AMCCode;
    SELECT 0;
  END IF;
END$$

CREATE PROCEDURE stp_GetAMCViewDetails(IN AMCCode VARCHAR(15))
BEGIN
  SELECT * FROM tblAMCMaster WHERE sAMCCode = AMCCode;
END$$

CREATE PROCEDURE stp_GetBrokerCodeCount(IN AMCCode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tblBrokerCode WHERE sAMCCode = AMCCode;
END$$

CREATE PROCEDURE stp_InsertUpdateBrokerCode(IN AMCCode VARCHAR(15), IN BrokerCode VARCHAR(20), IN AMCUserCode VARCHAR(10),
  IN RemittanceCode TEXT)
BEGIN
  INSERT INTO tblBrokerCode VALUES (AMCCode, BrokerCode, AMCUserCode, RemittanceCode)
    ON DUPLICATE KEY UPDATE sBrokerCode = BrokerCode, sAMCUserCode = AMCUserCode, sRemittanceCode = RemittanceCode;
END$$

CREATE PROCEDURE stp_GetBrokerCode(IN AMCCode VARCHAR(15))
BEGIN
  SELECT sAMCCode, sBrokerCode, sAMCUserCode, sRemittanceCode FROM tblBrokerCode WHERE sAMCCode = AMCCode;
END$$

CREATE PROCEDURE stp_GetErrorCodeCount(IN ErrorCode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tblErrorCode WHERE sErrorCode = ErrorCode;
END$$

CREATE PROCEDURE stp_InsertUpdateErrorCode(IN ErrorCode VARCHAR(15), IN ErrorDescription VARCHAR(50), IN Status INT,
  IN AddMode INT)
BEGIN
  IF AddMode = 1 AND EXISTS (SELECT 1 FROM tblErrorCode WHERE sErrorCode = ErrorCode) THEN SELECT -1;
  ELSEIF AddMode = 1 AND EXISTS (SELECT 1 FROM tblErrorCode WHERE sErrorDescription = ErrorDescription) THEN SELECT -2;
  ELSEIF AddMode = 1 THEN INSERT INTO tblErrorCode VALUES (ErrorCode, ErrorDescription, Status); SELECT 0;
  ELSEIF EXISTS (SELECT 1 FROM tblErrorCode WHERE sErrorDescription = ErrorDescription AND sErrorCode <> ErrorCode)
    THEN SELECT -3;
  ELSE
    UPDATE tblErrorCode SET sErrorDescription = ErrorDescription, nStatus = Status WHERE sErrorCode = ErrorCode;
    SELECT 0;
  END IF;
END$$

-- '' lists every code.
CREATE PROCEDURE stp_GetErrorCodeMaster(IN ErrorCode VARCHAR(15))
BEGIN
  SELECT sErrorCode, sErrorDescription, nStatus FROM tblErrorCode WHERE ErrorCode IN ('', sErrorCode) ORDER BY sErrorCode;
END$$

-- The date comes as the CSV has it, month first (M/D/YYYY); mode 1 = add, 2 = edit.
CREATE PROCEDURE stp_GetNonBusinessDayCount(IN NonBusinessDate VARCHAR(10))
BEGIN
  SELECT COUNT(*) FROM tblNonBusinessDay WHERE dtNonBusinessDate = STR_TO_DATE(NonBusinessDate, '%m/%d/%Y');
END$$

CREATE PROCEDURE stp_InsertUpdateNonBusinessDayMaster(IN NonBusinessDate VARCHAR(10), IN Description VARCHAR(100),
  IN AddMode INT)
BEGIN
  IF AddMode = 1 THEN
    INSERT INTO tblNonBusinessDay VALUES (STR_TO_DATE(NonBusinessDate, '%m/%d/%Y'), Description);
  ELSE
    UPDATE tblNonBusinessDay SET sDescription = Description
    WHERE dtNonBusinessDate = STR_TO_DATE(NonBusinessDate, '%m/%d/%Y');
  END IF;
END$$

CREATE PROCEDURE stp_GetNonBusinessDays()
BEGIN
  SELECT dtNonBusinessDate, sDescription FROM tblNonBusinessDay ORDER BY dtNonBusinessDate;
END$$

CREATE PROCEDURE stp_GetPlanCount(IN PlanCode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tblPlanMaster WHERE sPlanCode = PlanCode;
END$$

CREATE PROCEDURE stp_InsertUpdatePlan(IN PlanCode VARCHAR(15), IN PlanName VARCHAR(50), IN Status INT, IN AddMode INT)
BEGIN
  IF AddMode = 1 AND EXISTS (SELECT 1 FROM tblPlanMaster WHERE sPlanCode = PlanCode) THEN SELECT -1;
  ELSEIF AddMode = 1 AND EXISTS (SELECT 1 FROM tblPlanMaster WHERE sPlanName = PlanName) THEN SELECT -2;
  ELSEIF AddMode = 1 THEN INSERT INTO tblPlanMaster VALUES (PlanCode, PlanName, Status); SELECT 0;
  ELSEIF EXISTS (SELECT 1 FROM tblPlanMaster WHERE sPlanName = PlanName AND sPlanCode <> PlanCode) THEN SELECT -3;
  ELSE UPDATE tblPlanMaster SET sPlanName = PlanName, nStatus = Status WHERE sPlanCode = PlanCode; SELECT 0;
  END IF;
END$$

CREATE PROCEDURE stp_GetOptionCount(IN OptionCode VARCHAR(30))
BEGIN
  SELECT COUNT(*) FROM tblOptionMaster WHERE sOptionCode = OptionCode;
END$$

CREATE PROCEDURE stp_InsertUpdateOption(IN OptionCode VARCHAR(30), IN OptionName VARCHAR(50), IN Status INT,
  IN AddMode INT)
BEGIN
  IF AddMode = 1 AND EXISTS (SELECT 1 FROM tblOptionMaster WHERE sOptionCode = OptionCode) THEN SELECT -1;
  ELSEIF AddMode = 1 AND EXISTS (SELECT 1 FROM tblOptionMaster WHERE sOptionName = OptionName) THEN SELECT -2;
  ELSEIF AddMode = 1 THEN INSERT INTO tblOptionMaster VALUES (OptionCode, OptionName, Status); SELECT 0;
  ELSEIF EXISTS (SELECT 1 FROM tblOptionMaster WHERE sOptionName = OptionName AND sOptionCode <> OptionCode) THEN SELECT -3;
  ELSE UPDATE tblOptionMaster SET sOptionName = OptionName, nStatus = Status WHERE sOptionCode = OptionCode; SELECT 0;
  END IF;
END$$

CREATE PROCEDURE stp_GetSubOptionCount(IN SubOptionCode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tblSubOptionMaster WHERE sSubOptionCode = SubOptionCode;
END$$

CREATE PROCEDURE stp_InsertUpdateSubOption(IN SubOptionCode VARCHAR(15), IN SubOptionName VARCHAR(50), IN Status INT,
  IN AddMode INT)
BEGIN
  IF AddMode = 1 AND EXISTS (SELECT 1 FROM tblSubOptionMaster WHERE sSubOptionCode = SubOptionCode) THEN SELECT -1;
  ELSEIF AddMode = 1 AND EXISTS (SELECT 1 FROM tblSubOptionMaster WHERE sSubOptionName = SubOptionName) THEN SELECT -2;
  ELSEIF AddMode = 1 THEN INSERT INTO tblSubOptionMaster VALUES (SubOptionCode, SubOptionName, Status); SELECT 0;
  ELSEIF EXISTS (SELECT 1 FROM tblSubOptionMaster WHERE sSubOptionName = SubOptionName AND sSubOptionCode <> SubOptionCode)
    THEN SELECT -3;
  ELSE
    UPDATE tblSubOptionMaster SET sSubOptionName = SubOptionName, nStatus = Status WHERE sSubOptionCode = SubOptionCode;
    SELECT 0;
  END IF;
END$$

CREATE PROCEDURE stp_GetBankMaster()
BEGIN
  SELECT sBankId, sBankName FROM tblBankMaster ORDER BY sBankId;
END$$

CREATE PROCEDURE stp_ImportPayoutMaster(IN AMCCode VARCHAR(15), IN PayMec VARCHAR(7), IN PayMecDesc VARCHAR(100),
  IN BankId VARCHAR(15), IN DefaultFlag CHAR(1), IN PayMecBankCode VARCHAR(15))
BEGIN
  INSERT INTO tblPayoutMaster VALUES (AMCCode, PayMec, PayMecDesc, BankId, DefaultFlag, PayMecBankCode)
    ON DUPLICATE KEY UPDATE sPAYMECDesc = PayMecDesc, sDefault = DefaultFlag, sPAYMECBankCode = PayMecBankCode;
END$$

CREATE PROCEDURE stp_GetPayoutMaster()
BEGIN
  SELECT sAMCCode, sPAYMEC, sPAYMECDesc, sBankId, sDefault, sPAYMECBankCode FROM tblPayoutMaster ORDER BY sAMCCode, sPAYMEC, sBankId;
END$$

CREATE PROCEDURE stp_GetSchemeListSchemeWise(IN AMCCode VARCHAR(15), IN SchemeName VARCHAR(200))
BEGIN
  SELECT sSchemeCode, sSchemeName FROM tblSchemeMaster WHERE sAMCCode = AMCCode AND sSchemeName = SchemeName;
END$$

CREATE PROCEDURE stp_UpdateSchemeBankDetails(IN SchemeCode VARCHAR(30), IN AccountNo VARCHAR(50), IN BankName VARCHAR(100))
BEGIN
  UPDATE tblSchemeMaster SET sSchemeBankAccountNo = AccountNo, sSchemeBankName = BankName WHERE sSchemeCode = SchemeCode;
END$$

DELIMITER ;
