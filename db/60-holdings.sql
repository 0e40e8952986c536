-- The investors' folios (with the bank account each pays into) and unit holdings, written by the unit
-- holding upload (FileParserUnitHolding), the holdings import (ImportHoldingsExcelParser) and the
-- registrar feed (ImportTransaction); their "IH"/"DR" transactions go to tblTransactionRequests
-- (55-orders.sql) as completed orders (status 3). Import history rows number each file imported.

-- A folio number belongs to one investor at one AMC. sFolioType ONLINE (bank account required, orders
-- go through it) or OFFLINE (held outside, no bank account).
CREATE TABLE tblFolioDetails (
  sAMCCode VARCHAR(15) NOT NULL, sFolioNo VARCHAR(30) NOT NULL, sUserId VARCHAR(30) NOT NULL,
  sAccountNo VARCHAR(50) NOT NULL DEFAULT '', sAccountType VARCHAR(20) NOT NULL DEFAULT '',
  sBankName VARCHAR(100) NOT NULL DEFAULT '', sBranchName VARCHAR(100) NOT NULL DEFAULT '',
  sBankCity VARCHAR(50) NOT NULL DEFAULT '', sBankId VARCHAR(15) NOT NULL DEFAULT '',
  sFolioType VARCHAR(10) NOT NULL DEFAULT 'ONLINE', sEnteredBy VARCHAR(30) NOT NULL DEFAULT '',
  dtCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (sAMCCode, sFolioNo), KEY (sUserId, sAMCCode));

-- One holding per investor, folio, scheme and dividend flag (Y reinvest, N payout, Z growth); the average
-- price is the cost value over the balance units.
CREATE TABLE tblUnitHoldings (
  sUserId VARCHAR(30) NOT NULL, sFolioNo VARCHAR(30) NOT NULL, sSchemeCode VARCHAR(30) NOT NULL,
  sReinvestFlag VARCHAR(1) NOT NULL, sAMCCode VARCHAR(15) NOT NULL, sHoldingMode VARCHAR(2) NOT NULL DEFAULT '',
  nBalanceUnits DECIMAL(18,4) NOT NULL DEFAULT 0, nAvgPurchasePrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  nCostValue DECIMAL(18,2) NOT NULL DEFAULT 0, sEnteredBy VARCHAR(30) NOT NULL DEFAULT '',
  dtModified DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (sUserId, sSchemeCode, sFolioNo, sReinvestFlag));

CREATE TABLE tblImportHistory (
  nImportId BIGINT AUTO_INCREMENT PRIMARY KEY, sFileName VARCHAR(255) NOT NULL, sFilePath VARCHAR(255) NOT NULL,
  sImportedBy VARCHAR(30) NOT NULL, sStatus VARCHAR(50) NOT NULL DEFAULT '', nMode INT NOT NULL,
  dtImported DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);

DELIMITER $$

-- The opening holding of the upload: the row's balance, average price and cost replace a stored one.
-- The folio type is kept on the folio (stp_InsertFolioNo, same transaction).
CREATE PROCEDURE stp_ImportUnitHoldings(IN UserId VARCHAR(30), IN AMCCode VARCHAR(15), IN SchemeCode VARCHAR(30),
  IN ReinvestFlag VARCHAR(1), IN FolioNo VARCHAR(30), IN HoldingMode VARCHAR(2), IN BalanceUnits DECIMAL(18,4),
  IN AvgPurchasePrice DECIMAL(18,4), IN CostValue DECIMAL(18,2), IN EnteredBy VARCHAR(30), IN FolioType VARCHAR(10))
BEGIN
  INSERT INTO tblUnitHoldings (sUserId, sFolioNo, sSchemeCode, sReinvestFlag, sAMCCode, sHoldingMode, nBalanceUnits,
    nAvgPurchasePrice, nCostValue, sEnteredBy)
  VALUES (UserId, FolioNo, SchemeCode, ReinvestFlag, AMCCode, HoldingMode, BalanceUnits, AvgPurchasePrice, CostValue, EnteredBy)
  ON DUPLICATE KEY UPDATE sHoldingMode = HoldingMode, nBalanceUnits = BalanceUnits, nAvgPurchasePrice = AvgPurchasePrice,
    nCostValue = CostValue, sEnteredBy = EnteredBy;
END$$

-- A transaction moves a holding: the first set (units, amount, price) is bought in, the second set sold
-- out at the average price. A blank holding mode keeps the stored one. Status and type are the caller's
-- record of the transaction; the holding keeps no more than its balance.
CREATE PROCEDURE stp_InsertUpdateUnitHoldings(IN UserCode VARCHAR(30), IN FolioNo VARCHAR(30), IN SchemeCode VARCHAR(30),
  IN AMCCode VARCHAR(15), IN ReinvestFlag VARCHAR(1), IN Units DECIMAL(18,4), IN Amount DECIMAL(18,2), IN Price DECIMAL(18,4),
  IN PurUnits DECIMAL(18,4), IN PurAmount DECIMAL(18,2), IN PurPrice DECIMAL(18,4), IN OrderStatus INT,
  IN TransactionType VARCHAR(5), IN HoldingMode VARCHAR(2), IN AdminId VARCHAR(30))
BEGIN
  DECLARE dUnits DECIMAL(18,4) DEFAULT 0;
  DECLARE dAvg DECIMAL(18,4) DEFAULT 0;
  DECLARE dCost DECIMAL(18,2) DEFAULT 0;
  SELECT nBalanceUnits, nAvgPurchasePrice, nCostValue INTO dUnits, dAvg, dCost FROM tblUnitHoldings
  WHERE sUserId = UserCode AND sSchemeCode = SchemeCode AND sFolioNo = FolioNo AND sReinvestFlag = ReinvestFlag;
  SET dCost = dCost + Amount - PurUnits * dAvg, dUnits = dUnits + Units - PurUnits;
  SET dAvg = IF(dUnits > 0, dCost / dUnits, IF(Units > 0, Price, dAvg));
  INSERT INTO tblUnitHoldings (sUserId, sFolioNo, sSchemeCode, sReinvestFlag, sAMCCode, sHoldingMode, nBalanceUnits,
    nAvgPurchasePrice, nCostValue, sEnteredBy)
  VALUES (UserCode, FolioNo, SchemeCode, ReinvestFlag, AMCCode, IFNULL(HoldingMode, ''), dUnits, dAvg, dCost, AdminId)
  ON DUPLICATE KEY UPDATE sHoldingMode = IF(IFNULL(HoldingMode, '') = '', sHoldingMode, HoldingMode),
    nBalanceUnits = dUnits, nAvgPurchasePrice = dAvg, nCostValue = dCost, sEnteredBy = AdminId;
END$$

-- A new folio with its bank account; a stored one takes the bank account given (its owner stays).
CREATE PROCEDURE stp_InsertFolioNo(IN UserId VARCHAR(30), IN FolioNo VARCHAR(30), IN AMCCode VARCHAR(15),
  IN AccountNo VARCHAR(50), IN AccountType VARCHAR(20), IN BankName VARCHAR(100), IN BranchName VARCHAR(100),
  IN BankCity VARCHAR(50), IN BankId VARCHAR(15), IN EnteredBy VARCHAR(30), IN FolioType VARCHAR(10))
BEGIN
  INSERT INTO tblFolioDetails (sAMCCode, sFolioNo, sUserId, sAccountNo, sAccountType, sBankName, sBranchName, sBankCity,
    sBankId, sFolioType, sEnteredBy)
  VALUES (AMCCode, FolioNo, UserId, AccountNo, AccountType, BankName, BranchName, BankCity, BankId, FolioType, EnteredBy)
  ON DUPLICATE KEY UPDATE sAccountNo = AccountNo, sAccountType = AccountType, sBankName = BankName,
    sBranchName = BranchName, sBankCity = BankCity, sBankId = BankId, sEnteredBy = EnteredBy;
END$$

-- The completed transaction that records a holding taken in ("IH") or a dividend reinvested ("DR").
CREATE PROCEDURE stp_InsertTransactionForImportUnitHolding(IN TransactionNo BIGINT, IN SchemeCode VARCHAR(30),
  IN AMCCode VARCHAR(15), IN UserCode VARCHAR(30), IN FolioNo VARCHAR(30), IN TransactionSource VARCHAR(5),
  IN Units DOUBLE, IN Price DOUBLE, IN Amount DOUBLE, IN ReinvestFlag VARCHAR(1), IN HoldingMode VARCHAR(2),
  IN OrderStatus INT, IN AdminId VARCHAR(30))
BEGIN
  INSERT INTO tblTransactionRequests (nTransactionSeqNo, nBaseTransactionSeqNo, sSchemeCode, sAMCCode, sUserId, sFolioNo,
    sTransactionType, nUnits, nPrice, nAmount, nReinvestFlag, nHoldNature, nOrderStatus, sModifiedBy,
    dtTransactionDateTime, dtCurrentDateTime)
  VALUES (TransactionNo, TransactionNo, SchemeCode, AMCCode, UserCode, FolioNo, TransactionSource, Units, Price, Amount,
    ReinvestFlag, IFNULL(HoldingMode, ''), OrderStatus, AdminId, NOW(), NOW());
END$$

-- Mode 1 numbers a new import; the id is the first column.
CREATE PROCEDURE stp_InsertUpdateImportHistory(IN FileName VARCHAR(255), IN FilePath VARCHAR(255), IN ImportedBy VARCHAR(30),
  IN Status VARCHAR(50), IN Mode INT)
BEGIN
  INSERT INTO tblImportHistory (sFileName, sFilePath, sImportedBy, sStatus, nMode) VALUES (FileName, FilePath, ImportedBy, Status, Mode);
  SELECT LAST_INSERT_ID() AS nImportId;
END$$

-- -1 the folio is another investor's at the AMC, -2 the investor's ONLINE folio, -3 the investor's
-- OFFLINE folio, 0 a new folio.
CREATE PROCEDURE stp_ValidateFolio(IN UserId VARCHAR(30), IN AMCCode VARCHAR(15), IN FolioNo VARCHAR(30))
BEGIN
  SELECT IFNULL((SELECT IF(sUserId <> UserId, -1, IF(sFolioType = 'OFFLINE', -3, -2)) FROM tblFolioDetails
    WHERE sAMCCode = AMCCode AND sFolioNo = FolioNo), 0) AS nFolioStatus;
END$$

-- The investor's ONLINE folios at the AMC with their bank accounts (the folio given, or all when it is
-- left off or ''), oldest first. The edit screen's flag is not used.
CREATE PROCEDURE stp_GetFolioNo(IN UserId VARCHAR(30), IN AMCCode VARCHAR(15), IN FolioNo VARCHAR(30), IN Flag VARCHAR(1))
BEGIN
  SELECT sFolioNo, sAccountNo, sAccountType, sBankId, sBankName, sBranchName, sBankCity, sFolioType FROM tblFolioDetails
  WHERE sUserId = UserId AND sAMCCode = AMCCode AND IFNULL(FolioNo, '') IN ('', sFolioNo) AND sFolioType = 'ONLINE'
  ORDER BY dtCreated, sFolioNo;
END$$

-- 1: the investor's units in the scheme (in the folio given, or in all), one row per dividend flag.
-- 2: the outstanding sell orders on them (placed or exported redemptions, switch-outs, STP-outs and SWP
-- instalments): units, or amount and the price it was placed at.
CREATE PROCEDURE stp_GetUserUnitHoldings(IN SchemeCode VARCHAR(30), IN ClientId VARCHAR(30), IN FolioNo VARCHAR(30))
BEGIN
  SELECT sSchemeCode, sReinvestFlag, SUM(nBalanceUnits) AS nBalanceUnits FROM tblUnitHoldings
  WHERE sSchemeCode = SchemeCode AND sUserId = ClientId AND IFNULL(FolioNo, '') IN ('', sFolioNo)
  GROUP BY sSchemeCode, sReinvestFlag ORDER BY sReinvestFlag;
  SELECT nUnits, nAmount, nPrice FROM tblTransactionRequests
  WHERE sSchemeCode = SchemeCode AND sUserId = ClientId AND IFNULL(FolioNo, '') IN ('', sFolioNo)
    AND nOrderStatus IN (1, 2) AND sTransactionType IN ('R', 'SO', 'TO', 'SWP');
END$$

-- An investor's standing at an AMC for an order in a scheme (the folio given, or any):
-- 0 the ONLINE folio and its bank account; 1 the count of outstanding orders at the AMC that wait for a
-- folio; 2 the holding nature of the latest live order; 3 the holding's dividend flag and holding mode;
-- 4 whether the AMC needs a folio for a new order (its folio status) and its registrar; 5 the scheme's
-- latest NAV; 6 all the investor's ONLINE folios at the AMC.
CREATE PROCEDURE stp_GetUserTransactionDetailsAMCWise(IN SchemeCode VARCHAR(30), IN ClientId VARCHAR(30),
  IN AMCCode VARCHAR(15), IN FolioNo VARCHAR(30))
BEGIN
  CALL stp_GetFolioNo(ClientId, AMCCode, FolioNo, NULL);
  SELECT COUNT(*) FROM tblTransactionRequests
  WHERE sUserId = ClientId AND sAMCCode = AMCCode AND sFolioNo = '' AND nOrderStatus IN (1, 2);
  SELECT nHoldNature FROM tblTransactionRequests
  WHERE sUserId = ClientId AND sAMCCode = AMCCode AND IFNULL(FolioNo, '') IN ('', sFolioNo) AND nOrderStatus IN (1, 2, 3)
  ORDER BY nTransactionSeqNo DESC LIMIT 1;
  SELECT sReinvestFlag, sHoldingMode FROM tblUnitHoldings
  WHERE sUserId = ClientId AND sSchemeCode = SchemeCode AND IFNULL(FolioNo, '') IN ('', sFolioNo) ORDER BY sFolioNo, sReinvestFlag;
  SELECT sFolioStatus AS sMandateFolioNo, sRTACode FROM tblAMCMaster WHERE sAMCCode = AMCCode;
  CALL stp_GetSchemeNAV(SchemeCode);
  CALL stp_GetFolioNo(ClientId, AMCCode, '', NULL);
END$$

DELIMITER ;
