-- The client fund ledger of the payment gateway (PG) database, amounts in paise. A product's
-- balance is the sum of its allocation lines (credits positive, debits negative); module 12 of
-- stp_GetUniqueID numbers their references. Product codes: 1 trade, 2 mutual fund, 3 savings.
-- The ledger's user rows and product priorities are written by the web admin application.

CREATE TABLE tblPGUserDetails (
  sClientId VARCHAR(50) PRIMARY KEY, sGroupId VARCHAR(50) NOT NULL, sManagerIP VARCHAR(50) NOT NULL DEFAULT '');

-- The products a client's shortfall may be taken from, lowest nPriority first.
CREATE TABLE tblPGProductPriority (
  sClientId VARCHAR(50) NOT NULL, nProductCode INT NOT NULL, nPriority INT NOT NULL,
  PRIMARY KEY (sClientId, nProductCode));

-- Money paid in (positive) or withdrawn (negative) through the gateway.
CREATE TABLE tblPGFundWithdrawalRequest (
  nId BIGINT AUTO_INCREMENT PRIMARY KEY, nProductCode INT NOT NULL, nPaymentMode INT NOT NULL,
  sClientId VARCHAR(50) NOT NULL, nAmount DECIMAL(18,2) NOT NULL, sTxnRefNo VARCHAR(30) NOT NULL,
  sEnteredBy VARCHAR(50), sGroupId VARCHAR(50), dtEntered DATETIME NOT NULL);

-- Source: 'PG' fund credit/debit, 'MF' order debit or refund, 'FA' trade refund.
CREATE TABLE tblPGFundAllocation (
  nId BIGINT AUTO_INCREMENT PRIMARY KEY, nProductCode INT NOT NULL, sClientId VARCHAR(50) NOT NULL,
  nAmount DECIMAL(18,2) NOT NULL, sTxnRefNo VARCHAR(30) NOT NULL, sSource VARCHAR(2) NOT NULL,
  sEnteredBy VARCHAR(50), sGroupId VARCHAR(50), dtEntered DATETIME NOT NULL,
  KEY (sClientId, nProductCode), KEY (sTxnRefNo));

DELIMITER $$

CREATE PROCEDURE stp_PGInsertFundWithdrawalRequest(IN ProductCode INT, IN PaymentMode INT, IN ClientId VARCHAR(50),
  IN Amount DECIMAL(18,2), IN TxnRefNo VARCHAR(30), IN EnteredBy VARCHAR(50), IN GroupId VARCHAR(50))
BEGIN
  INSERT INTO tblPGFundWithdrawalRequest (nProductCode, nPaymentMode, sClientId, nAmount, sTxnRefNo, sEnteredBy, sGroupId, dtEntered)
  VALUES (ProductCode, PaymentMode, ClientId, Amount, TxnRefNo, EnteredBy, GroupId, NOW());
END$$

CREATE PROCEDURE stp_PGInsertFundAllocationRequest(IN ProductCode INT, IN ClientId VARCHAR(50), IN Amount DECIMAL(18,2),
  IN TxnRefNo VARCHAR(30), IN Source VARCHAR(2), IN EnteredBy VARCHAR(50), IN GroupId VARCHAR(50))
BEGIN
  INSERT INTO tblPGFundAllocation (nProductCode, sClientId, nAmount, sTxnRefNo, sSource, sEnteredBy, sGroupId, dtEntered)
  VALUES (ProductCode, ClientId, Amount, TxnRefNo, Source, EnteredBy, GroupId, NOW());
END$$

-- The allocation lines booked for the client under a reference.
CREATE PROCEDURE stp_GetOrderTxnDetails(IN ClientId VARCHAR(50), IN TxnRefNo VARCHAR(30), IN GroupId VARCHAR(50))
BEGIN
  SELECT a.sClientId, a.sTxnRefNo, a.nAmount, a.nProductCode FROM tblPGFundAllocation a
  WHERE a.sClientId = ClientId AND a.sTxnRefNo = TxnRefNo ORDER BY a.nId;
END$$

-- The client's mutual-fund money in rupees: fund credits, debits, and refunds of debits.
CREATE PROCEDURE stp_GetFundDetails(IN ClientId VARCHAR(50))
BEGIN
  SELECT SUM(a.nAmount) / 100 AS CreditAmount FROM tblPGFundAllocation a
  WHERE a.sClientId = ClientId AND a.nProductCode = 2 AND a.nAmount > 0 AND a.sSource = 'PG';
  SELECT -SUM(a.nAmount) / 100 AS DebitAmount FROM tblPGFundAllocation a
  WHERE a.sClientId = ClientId AND a.nProductCode = 2 AND a.nAmount < 0;
  SELECT SUM(a.nAmount) / 100 AS CancelledAmount FROM tblPGFundAllocation a
  WHERE a.sClientId = ClientId AND a.nProductCode = 2 AND a.nAmount > 0 AND a.sSource <> 'PG';
END$$

-- The client's balance in paise for payment mode 2, the mutual-fund product (the fund requests
-- record both codes as 2); 'S' asks for this one summary row.
CREATE PROCEDURE stp_PGGetAvailableBalance(IN PaymentMode INT, IN ClientId VARCHAR(50), IN BalanceType VARCHAR(1))
BEGIN
  SELECT SUM(a.nAmount) AS nAmount FROM tblPGFundAllocation a WHERE a.sClientId = ClientId AND a.nProductCode = PaymentMode;
END$$

-- The procedures of the maker's ledger library (RMSComp.clsFundAllocation stand-in).

CREATE PROCEDURE stp_RMSGetUserDetails(IN ClientId VARCHAR(50))
BEGIN
  SELECT u.sClientId, u.sGroupId, u.sManagerIP FROM tblPGUserDetails u WHERE u.sClientId = ClientId;
END$$

CREATE PROCEDURE stp_RMSGetProductBalance(IN ClientId VARCHAR(50), IN ProductCode INT)
BEGIN
  SELECT COALESCE(SUM(a.nAmount), 0) AS nBalance FROM tblPGFundAllocation a
  WHERE a.sClientId = ClientId AND a.nProductCode = ProductCode;
END$$

-- Books the line and answers 'Y', or 'N' without booking when a debit exceeds the balance.
CREATE PROCEDURE stp_RMSFundAllocation(IN ProductCode INT, IN ClientId VARCHAR(50), IN Amount DECIMAL(18,2),
  IN TxnRefNo VARCHAR(30), IN Source VARCHAR(2), IN GroupId VARCHAR(50))
BEGIN
  IF Amount < 0 AND (SELECT COALESCE(SUM(a.nAmount), 0) FROM tblPGFundAllocation a
      WHERE a.sClientId = ClientId AND a.nProductCode = ProductCode) + Amount < 0 THEN
    SELECT 'N' AS sResponse;
  ELSE
    CALL stp_PGInsertFundAllocationRequest(ProductCode, ClientId, Amount, TxnRefNo, Source, NULL, GroupId);
    SELECT 'Y' AS sResponse;
  END IF;
END$$

-- 'Y' when a trade allocation is booked under the reference.
CREATE PROCEDURE stp_RMSCheckResponse(IN TxnRefNo VARCHAR(30))
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM tblPGFundAllocation a WHERE a.sTxnRefNo = TxnRefNo AND a.nProductCode = 1), 'Y', 'N') AS sResponse;
END$$

CREATE PROCEDURE stp_RMSGetPrioritySettings(IN ClientId VARCHAR(50))
BEGIN
  SELECT p.nProductCode FROM tblPGProductPriority p WHERE p.sClientId = ClientId ORDER BY p.nPriority;
END$$

DELIMITER ;
