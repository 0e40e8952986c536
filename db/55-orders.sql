-- The orders (purchase, redemption, switch legs, systematic instalments, old holdings "IH"),
-- one row per nTransactionSeqNo, written by stp_InsertUpdateTransactionRequests and the holding
-- imports. nOrderStatus: 1 placed, 2 exported, 3 completed, 4 rejected, 5 cancelled.
-- nReinvestFlag holds Y/N/Z and nHoldNature SI/JO/AS, as the callers read them; sCloseAccount keeps
-- its single space (a CHAR(1) would give '' back).

CREATE TABLE tblTransactionRequests (
  nTransactionSeqNo BIGINT PRIMARY KEY, nBaseTransactionSeqNo BIGINT NOT NULL,
  nInstallmentId INT NOT NULL DEFAULT 1, nSubTransactionId INT NOT NULL DEFAULT 1,
  nPGRefNo VARCHAR(30) NOT NULL DEFAULT '', sSchemeCode VARCHAR(30) NOT NULL, sAMCCode VARCHAR(15) NOT NULL,
  sUserId VARCHAR(30) NOT NULL, sFolioNo VARCHAR(30) NOT NULL DEFAULT '',
  sTransactionType VARCHAR(5) NOT NULL, sSubTransactionType VARCHAR(20) NOT NULL DEFAULT '',
  nAmount DOUBLE NOT NULL DEFAULT 0, nUnits DOUBLE NOT NULL DEFAULT 0, nPrice DOUBLE NOT NULL DEFAULT 0,
  nReinvestFlag VARCHAR(1) NOT NULL DEFAULT '', nHoldNature VARCHAR(2) NOT NULL DEFAULT '',
  sFirstApplicantId VARCHAR(30) NOT NULL DEFAULT '', sSecondApplicantId VARCHAR(30) NOT NULL DEFAULT '',
  sThirdApplicantId VARCHAR(30) NOT NULL DEFAULT '', sCloseAccount VARCHAR(1) NOT NULL DEFAULT ' ',
  nOrderStatus INT NOT NULL DEFAULT 1, sRemarks VARCHAR(255) NOT NULL DEFAULT '',
  sModifiedBy VARCHAR(30) NOT NULL DEFAULT '', sBrokerCode VARCHAR(20) NOT NULL DEFAULT '',
  sAMCUserCode VARCHAR(20) NOT NULL DEFAULT '', sAccountNo VARCHAR(30) NOT NULL DEFAULT '',
  sAccountType VARCHAR(20) NOT NULL DEFAULT '', sBankName VARCHAR(100) NOT NULL DEFAULT '',
  sBranchName VARCHAR(100) NOT NULL DEFAULT '', sBankCity VARCHAR(50) NOT NULL DEFAULT '',
  sBankId VARCHAR(15) NOT NULL DEFAULT '', dtTransactionDateTime DATETIME NOT NULL,
  dtCurrentDateTime DATETIME NOT NULL, sMode VARCHAR(5) NOT NULL DEFAULT '',
  sClientIPAddress VARCHAR(50) NOT NULL DEFAULT '', sServerIPAddress VARCHAR(50) NOT NULL DEFAULT '',
  sRejectionReason VARCHAR(255) NOT NULL DEFAULT '',
  KEY (sUserId, sSchemeCode), KEY (nBaseTransactionSeqNo));

DELIMITER $$

-- Writes the order row (a new id) or rewrites it (a modify re-saves its id). The dates come as
-- 'MM/dd/yyyy hh:mm:ss AM'.
CREATE PROCEDURE stp_InsertUpdateTransactionRequests(IN TransactionSeqNo BIGINT, IN BaseTransactionSeqNo BIGINT,
  IN InstallmentId INT, IN SubTransactionId INT, IN Message VARCHAR(30), IN SchemeCode VARCHAR(30), IN AMCCode VARCHAR(15),
  IN ClientId VARCHAR(30), IN FolioNo VARCHAR(30), IN TransactionType VARCHAR(5), IN SubTransactionType VARCHAR(20),
  IN Amount DOUBLE, IN Units DOUBLE, IN Price DOUBLE, IN ReinvestFlag VARCHAR(1), IN HoldNature VARCHAR(2),
  IN FirstApplicantId VARCHAR(30), IN SecondApplicantId VARCHAR(30), IN ThirdApplicantId VARCHAR(30),
  IN CloseAccount VARCHAR(1), IN OrderStatus INT, IN Remarks VARCHAR(255), IN ModifiedBy VARCHAR(30),
  IN BrokerCode VARCHAR(20), IN AMCUserCode VARCHAR(20), IN AccountNo VARCHAR(30), IN AccountType VARCHAR(20),
  IN BankName VARCHAR(100), IN BranchName VARCHAR(100), IN BankCity VARCHAR(50), IN BankId VARCHAR(15),
  IN TransactionDateTime VARCHAR(30), IN CurrentDateTime VARCHAR(30), IN Mode VARCHAR(5),
  IN ClientIPAddress VARCHAR(50), IN ServerIPAddress VARCHAR(50))
BEGIN
  REPLACE INTO tblTransactionRequests (nTransactionSeqNo, nBaseTransactionSeqNo, nInstallmentId, nSubTransactionId,
    nPGRefNo, sSchemeCode, sAMCCode, sUserId, sFolioNo, sTransactionType, sSubTransactionType, nAmount, nUnits, nPrice,
    nReinvestFlag, nHoldNature, sFirstApplicantId, sSecondApplicantId, sThirdApplicantId, sCloseAccount, nOrderStatus,
    sRemarks, sModifiedBy, sBrokerCode, sAMCUserCode, sAccountNo, sAccountType, sBankName, sBranchName, sBankCity,
    sBankId, dtTransactionDateTime, dtCurrentDateTime, sMode, sClientIPAddress, sServerIPAddress)
  VALUES (TransactionSeqNo, BaseTransactionSeqNo, InstallmentId, SubTransactionId, Message, SchemeCode, AMCCode,
    ClientId, FolioNo, TransactionType, SubTransactionType, Amount, Units, Price, ReinvestFlag, HoldNature,
    FirstApplicantId, SecondApplicantId, ThirdApplicantId, CloseAccount, OrderStatus, Remarks, ModifiedBy, BrokerCode,
    AMCUserCode, AccountNo, AccountType, BankName, BranchName, BankCity, BankId,
    STR_TO_DATE(TransactionDateTime, '%m/%d/%Y %h:%i:%s %p'), STR_TO_DATE(CurrentDateTime, '%m/%d/%Y %h:%i:%s %p'),
    Mode, ClientIPAddress, ServerIPAddress);
END$$

-- The bank accounts of the investor's sole applicant for the product (as
-- stp_GetUserBankDetailsProductWise), by client id; '' matches every account and bank.
CREATE PROCEDURE stp_GetBankDetailsUserProductWise(IN UserId VARCHAR(50), IN ProductCode INT, IN AccountNo VARCHAR(50),
  IN BankId VARCHAR(15))
BEGIN
  SELECT b.sAccountNo, b.sAccountType, b.sBankId, b.sBankName, b.sBranchName, b.sBranchCity
  FROM tblUserDetails u JOIN tblUserBankDetails b ON b.sAppId = u.sSoleAppId
  WHERE u.sUserId = UserId AND b.nProductCode = ProductCode AND AccountNo IN ('', b.sAccountNo) AND BankId IN ('', UPPER(b.sBankId))
  ORDER BY b.sBankId, b.sAccountNo;
END$$

-- The order row with the scheme's latest NAV as sNAV (0 when the scheme has none) and the investor's
-- sub-broker (as the export wrote it, which the registrar's feed gives back).
CREATE PROCEDURE stp_GetPlacedTransactionDetails(IN TransactionSeqNo VARCHAR(30))
BEGIN
  SELECT t.*, (SELECT u.sSubBrokerCode FROM tblUserDetails u WHERE u.sUserId = t.sUserId) AS sSubBrokerCode, COALESCE((SELECT n.nNAV FROM tblSchemeNAV n WHERE n.sSchemeCode = t.sSchemeCode ORDER BY n.dtNAVDate DESC LIMIT 1), 0) AS sNAV
  FROM tblTransactionRequests t WHERE t.nTransactionSeqNo = TransactionSeqNo;
END$$

CREATE PROCEDURE stp_GetTransactionSubTransType(IN TransactionSeqNo VARCHAR(30))
BEGIN
  SELECT t.sSubTransactionType FROM tblTransactionRequests t WHERE t.nTransactionSeqNo = TransactionSeqNo;
END$$

-- The leg of the given type placed with an order (the switch-in or transfer-in leg of a switch-out or
-- transfer-out order): the same base id and the same instalment.
CREATE PROCEDURE stp_GetTransactionMappedSwitchInDetails(IN TransactionSeqNo VARCHAR(30), IN TransactionType VARCHAR(5))
BEGIN
  SELECT t.nTransactionSeqNo, t.sSchemeCode, t.nReinvestFlag
  FROM tblTransactionRequests o JOIN tblTransactionRequests t ON t.nBaseTransactionSeqNo = o.nBaseTransactionSeqNo
    AND t.nInstallmentId = o.nInstallmentId AND t.sTransactionType = TransactionType
  WHERE o.nTransactionSeqNo = TransactionSeqNo;
END$$

CREATE PROCEDURE stp_GetTransactionMappedSTPInDetails(IN TransactionSeqNo VARCHAR(30), IN TransactionType VARCHAR(5))
BEGIN
  CALL stp_GetTransactionMappedSwitchInDetails(TransactionSeqNo, TransactionType);
END$$

CREATE PROCEDURE stp_GetTransactionMappedTransferInDetails(IN TransactionSeqNo VARCHAR(30), IN TransactionType VARCHAR(5))
BEGIN
  CALL stp_GetTransactionMappedSwitchInDetails(TransactionSeqNo, TransactionType);
END$$

-- The leg of the given type under the base id for one instalment.
CREATE PROCEDURE stp_GetExportSTPInDetails(IN TransactionSeqNo VARCHAR(30), IN TransactionType VARCHAR(5), IN InstallmentId INT)
BEGIN
  SELECT t.nTransactionSeqNo FROM tblTransactionRequests t
  WHERE t.nBaseTransactionSeqNo = TransactionSeqNo AND t.sTransactionType = TransactionType AND t.nInstallmentId = InstallmentId;
END$$

-- Cancel (status 5) or reject (status 4, with the reason) one order that is not yet completed, rejected
-- or cancelled (3, 4, 5); with no such order an error, so that the caller rolls back and refunds nothing.
CREATE PROCEDURE stp_DeleteTransaction(IN ClientId VARCHAR(30), IN TransactionSeqNo VARCHAR(30), IN BaseTransactionSeqNo VARCHAR(30),
  IN SchemeCode VARCHAR(30), IN TransactionType VARCHAR(5), IN AdminId VARCHAR(30))
BEGIN
  UPDATE tblTransactionRequests t SET t.nOrderStatus = 5, t.sModifiedBy = AdminId, t.dtCurrentDateTime = NOW()
  WHERE t.nTransactionSeqNo = TransactionSeqNo AND t.sUserId = ClientId AND t.nOrderStatus NOT IN (3, 4, 5);
  IF ROW_COUNT() = 0 THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No open order to cancel or reject'; END IF;
END$$

CREATE PROCEDURE stp_RejectTransaction(IN ClientId VARCHAR(30), IN TransactionSeqNo VARCHAR(30), IN BaseTransactionSeqNo VARCHAR(30),
  IN SchemeCode VARCHAR(30), IN TransactionType VARCHAR(5), IN AdminId VARCHAR(30), IN RejectionReason VARCHAR(255))
BEGIN
  UPDATE tblTransactionRequests t SET t.nOrderStatus = 4, t.sRejectionReason = RejectionReason, t.sModifiedBy = AdminId,
    t.dtCurrentDateTime = NOW()
  WHERE t.nTransactionSeqNo = TransactionSeqNo AND t.sUserId = ClientId AND t.nOrderStatus NOT IN (3, 4, 5);
  IF ROW_COUNT() = 0 THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No open order to cancel or reject'; END IF;
END$$

-- Both legs of a switch (SO/SI) or a transfer (TO/TI) under the base id: 'REC' rejects, 'CAN' cancels; as
-- above, only open legs, else an error.
CREATE PROCEDURE stp_CancelOrRejectLegs(IN ClientId VARCHAR(30), IN BaseTransactionSeqNo VARCHAR(30), IN AdminId VARCHAR(30),
  IN Status VARCHAR(3), IN RejectionReason VARCHAR(255), IN OutType VARCHAR(5), IN InType VARCHAR(5))
BEGIN
  UPDATE tblTransactionRequests t SET t.nOrderStatus = IF(Status = 'REC', 4, 5), t.sRejectionReason = RejectionReason,
    t.sModifiedBy = AdminId, t.dtCurrentDateTime = NOW()
  WHERE t.nBaseTransactionSeqNo = BaseTransactionSeqNo AND t.sUserId = ClientId AND t.sTransactionType IN (OutType, InType)
    AND t.nOrderStatus NOT IN (3, 4, 5);
  IF ROW_COUNT() = 0 THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No open order to cancel or reject'; END IF;
END$$

CREATE PROCEDURE stp_DeleteSwitchTransaction(IN ClientId VARCHAR(30), IN BaseTransactionSeqNo VARCHAR(30), IN AdminId VARCHAR(30),
  IN Status VARCHAR(3), IN RejectionReason VARCHAR(255))
BEGIN
  CALL stp_CancelOrRejectLegs(ClientId, BaseTransactionSeqNo, AdminId, Status, RejectionReason, 'SO', 'SI');
END$$

CREATE PROCEDURE stp_DeleteSTPTransaction(IN ClientId VARCHAR(30), IN BaseTransactionSeqNo VARCHAR(30), IN AdminId VARCHAR(30),
  IN Status VARCHAR(3), IN RejectionReason VARCHAR(255))
BEGIN
  CALL stp_CancelOrRejectLegs(ClientId, BaseTransactionSeqNo, AdminId, Status, RejectionReason, 'TO', 'TI');
END$$

DELIMITER ;
