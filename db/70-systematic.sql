-- Systematic plans (SIP, SWP, STP): one row per plan, keyed on the plan's base order number
-- (nTransactionSeqNo = the first order's nBaseTransactionSeqNo in tblTransactionRequests, which
-- gives the plan's client and AMC) and its type nTranType: 1 SIP, 2 SWP, 3 STP (MFConstants
-- C_V_TRANSTYPE_*). nInstallmentId is the last instalment placed or written off; the due instalment
-- is nTotalDues - nRemainingDues + 1, at dtNextTransactionDate. nStatus 0 = stopped (a CAMS plan
-- after two missed instalments), 2 = ended (its last due written off).

CREATE TABLE tblSystematicTransactions (
  nTransactionSeqNo BIGINT NOT NULL, nTranType INT NOT NULL, sTransactionType VARCHAR(5) NOT NULL,
  nInstallmentId INT NOT NULL, nSubTransactionId INT NOT NULL, sSchemeCode VARCHAR(30) NOT NULL,
  sSTPInSchemeCode VARCHAR(30) NOT NULL DEFAULT '', sSTPInTransactionType VARCHAR(5) NOT NULL DEFAULT '',
  nSTPInReinvestFlag VARCHAR(1) NOT NULL DEFAULT '', nTotalAmount DOUBLE NOT NULL, nInstallmentAmount DOUBLE NOT NULL,
  sOption VARCHAR(10) NOT NULL DEFAULT '', sFrequency VARCHAR(15) NOT NULL, dtStartDate DATE NOT NULL,
  nTotalDues INT NOT NULL, nRemainingDues INT NOT NULL, nExecutionStatus INT NOT NULL DEFAULT 0,
  dtNextTransactionDate DATE NOT NULL, nFailedAttempts INT NOT NULL DEFAULT 0,
  sLastErrorMessage VARCHAR(500) NOT NULL DEFAULT '', nStatus INT NOT NULL DEFAULT 1,
  sModifiedBy VARCHAR(30) NOT NULL DEFAULT '', sMode VARCHAR(5) NOT NULL DEFAULT '', dtModified DATETIME NOT NULL,
  PRIMARY KEY (nTransactionSeqNo, nTranType));

DELIMITER $$

-- The plan save of the three order classes. A new plan starts due at its start date with every due
-- outstanding. A later save (a modify or an instalment) takes the terms given and keeps the
-- instalments already processed: the remaining dues move only by a change of the total, the
-- next date follows the start date only while nothing has been processed.
CREATE PROCEDURE stp_SaveSystematicPlan(IN TranType INT, IN BaseTransactionSeqNo VARCHAR(30), IN InstallmentId INT,
  IN SubTransactionId INT, IN SchemeCode VARCHAR(30), IN STPInSchemeCode VARCHAR(30), IN STPInTransactionType VARCHAR(5),
  IN STPInReinvestFlag VARCHAR(1), IN TotalAmount DOUBLE, IN InstallmentAmount DOUBLE, IN sOptionIn VARCHAR(10),
  IN Frequency VARCHAR(15), IN StartDate VARCHAR(30), IN TotalDues INT, IN RemainingDues INT, IN ExecutionStatus INT,
  IN ModifiedBy VARCHAR(30), IN sModeIn VARCHAR(5))
BEGIN
  DECLARE dtStart DATE DEFAULT DATE(STR_TO_DATE(StartDate, '%m/%d/%Y %h:%i:%s %p'));
  DECLARE nOldTotal, nOldRemaining INT;
  SELECT p.nTotalDues, p.nRemainingDues INTO nOldTotal, nOldRemaining FROM tblSystematicTransactions p
  WHERE p.nTransactionSeqNo = BaseTransactionSeqNo AND p.nTranType = TranType;
  IF nOldTotal IS NULL THEN
    INSERT INTO tblSystematicTransactions (nTransactionSeqNo, nTranType, sTransactionType, nInstallmentId, nSubTransactionId,
      sSchemeCode, sSTPInSchemeCode, sSTPInTransactionType, nSTPInReinvestFlag, nTotalAmount, nInstallmentAmount, sOption,
      sFrequency, dtStartDate, nTotalDues, nRemainingDues, nExecutionStatus, dtNextTransactionDate, sModifiedBy, sMode, dtModified)
    VALUES (BaseTransactionSeqNo, TranType, ELT(TranType, 'SIP', 'SWP', 'STP'), InstallmentId, SubTransactionId,
      SchemeCode, STPInSchemeCode, STPInTransactionType, STPInReinvestFlag, TotalAmount, InstallmentAmount, sOptionIn,
      Frequency, dtStart, TotalDues, RemainingDues, ExecutionStatus, dtStart, ModifiedBy, sModeIn, NOW());
  ELSE
    UPDATE tblSystematicTransactions p SET p.nInstallmentId = GREATEST(p.nInstallmentId, InstallmentId),
      p.sSchemeCode = SchemeCode, p.sSTPInSchemeCode = STPInSchemeCode, p.sSTPInTransactionType = STPInTransactionType,
      p.nSTPInReinvestFlag = STPInReinvestFlag, p.nTotalAmount = TotalAmount, p.nInstallmentAmount = InstallmentAmount,
      p.sOption = sOptionIn, p.sFrequency = Frequency, p.dtStartDate = dtStart, p.nTotalDues = TotalDues,
      p.nRemainingDues = nOldRemaining + TotalDues - nOldTotal,
      p.dtNextTransactionDate = IF(nOldRemaining = nOldTotal, dtStart, p.dtNextTransactionDate),
      p.sModifiedBy = ModifiedBy, p.sMode = sModeIn, p.dtModified = NOW()
    WHERE p.nTransactionSeqNo = BaseTransactionSeqNo AND p.nTranType = TranType;
  END IF;
END$$

CREATE PROCEDURE stp_InsertUpdateSIPTransactionRequests(IN BaseTransactionSeqNo VARCHAR(30), IN InstallmentId INT,
  IN SubTransactionId INT, IN SchemeCode VARCHAR(30), IN TotalAmount DOUBLE, IN InstallmentAmount DOUBLE,
  IN Frequency VARCHAR(15), IN StartDate VARCHAR(30), IN TotalDues INT, IN RemainingDues INT, IN ExecutionStatus INT,
  IN ModifiedBy VARCHAR(30), IN sModeIn VARCHAR(5))
BEGIN
  CALL stp_SaveSystematicPlan(1, BaseTransactionSeqNo, InstallmentId, SubTransactionId, SchemeCode, '', '', '',
    TotalAmount, InstallmentAmount, '', Frequency, StartDate, TotalDues, RemainingDues, ExecutionStatus, ModifiedBy, sModeIn);
END$$

CREATE PROCEDURE stp_InsertUpdateSWPTransactionRequests(IN BaseTransactionSeqNo VARCHAR(30), IN InstallmentId INT,
  IN SubTransactionId INT, IN SchemeCode VARCHAR(30), IN TotalAmount DOUBLE, IN InstallmentAmount DOUBLE,
  IN sOptionIn VARCHAR(10), IN Frequency VARCHAR(15), IN StartDate VARCHAR(30), IN TotalDues INT, IN RemainingDues INT,
  IN ExecutionStatus INT, IN ModifiedBy VARCHAR(30), IN sModeIn VARCHAR(5))
BEGIN
  CALL stp_SaveSystematicPlan(2, BaseTransactionSeqNo, InstallmentId, SubTransactionId, SchemeCode, '', '', '',
    TotalAmount, InstallmentAmount, sOptionIn, Frequency, StartDate, TotalDues, RemainingDues, ExecutionStatus, ModifiedBy, sModeIn);
END$$

CREATE PROCEDURE stp_InsertUpdateSTPTransactionRequests(IN BaseTransactionSeqNo VARCHAR(30), IN InstallmentId INT,
  IN SubTransactionId INT, IN SchemeCode VARCHAR(30), IN STPInSchemeCode VARCHAR(30), IN STPInTransactionType VARCHAR(5),
  IN STPInReinvestFlag VARCHAR(1), IN TotalAmount DOUBLE, IN InstallmentAmount DOUBLE, IN sOptionIn VARCHAR(10),
  IN Frequency VARCHAR(15), IN StartDate VARCHAR(30), IN TotalDues INT, IN RemainingDues INT, IN ExecutionStatus INT,
  IN ModifiedBy VARCHAR(30), IN sModeIn VARCHAR(5))
BEGIN
  CALL stp_SaveSystematicPlan(3, BaseTransactionSeqNo, InstallmentId, SubTransactionId, SchemeCode, STPInSchemeCode,
    STPInTransactionType, STPInReinvestFlag, TotalAmount, InstallmentAmount, sOptionIn, Frequency, StartDate, TotalDues,
    RemainingDues, ExecutionStatus, ModifiedBy, sModeIn);
END$$

-- Mode = plan type (1 SIP, 2 SWP, 3 STP). The start date comes as 'MM/dd/yyyy' text under both names
-- its readers use: StartDate (SIP, TransactionDetails) and dtStartDate (STP, SWP, the feed import).
-- An ended plan gives no row, which stops the missed-instalment catch-up.
CREATE PROCEDURE stp_GetSystematicTransactionDetails(IN TransactionNo VARCHAR(30), IN nModeIn INT)
BEGIN
  SELECT p.nTransactionSeqNo, o.sUserId, o.sAMCCode, p.sTransactionType, p.sSchemeCode, p.sOption, p.sFrequency,
    p.nTotalDues, DATE_FORMAT(p.dtStartDate, '%m/%d/%Y') AS StartDate, DATE_FORMAT(p.dtStartDate, '%m/%d/%Y') AS dtStartDate,
    p.nInstallmentAmount, p.nTotalAmount, p.nInstallmentId, p.nRemainingDues, p.dtNextTransactionDate, p.nFailedAttempts,
    p.sLastErrorMessage, p.sSTPInSchemeCode, p.sSTPInTransactionType, p.nSTPInReinvestFlag, p.nStatus
  FROM tblSystematicTransactions p LEFT JOIN tblTransactionRequests o ON o.nTransactionSeqNo = p.nTransactionSeqNo
  WHERE p.nTransactionSeqNo = TransactionNo AND p.nTranType = nModeIn AND p.nStatus <> 2;
END$$

-- The running plans of every client (GetSysTransactionList keeps the mapped users' rows and copies
-- these 13 columns by position). The business date is not needed to choose them.
CREATE PROCEDURE stp_GetSystematicTransactionList(IN BusinessDate VARCHAR(10))
BEGIN
  SELECT p.nTransactionSeqNo, o.sUserId, p.sTransactionType, p.sSchemeCode, o.sAMCCode, p.sFrequency,
    p.nInstallmentAmount, p.dtStartDate, p.dtNextTransactionDate, p.nRemainingDues, p.nFailedAttempts, p.nInstallmentId,
    p.sLastErrorMessage
  FROM tblSystematicTransactions p JOIN tblTransactionRequests o ON o.nTransactionSeqNo = p.nTransactionSeqNo
  WHERE p.nStatus = 1 AND p.nRemainingDues > 0
  ORDER BY p.dtNextTransactionDate, p.nTransactionSeqNo;
END$$

-- The instalments due from FromDate to ToDate ('MM/dd/yyyy' or 'MM-dd-yyyy') of one client ('' all).
-- ToBePlaced 'Y' gives those with no order yet, ToBeExported 'Y' those whose order is placed and not
-- yet exported (status 1); with neither, all. nOrderStatus is the due instalment's order status, 0 none.
CREATE PROCEDURE stp_GetSystematicTransactionAlertList(IN FromDate VARCHAR(30), IN ToDate VARCHAR(30), IN UserId VARCHAR(50),
  IN ToBePlaced VARCHAR(1), IN ToBeExported VARCHAR(1))
BEGIN
  SELECT a.* FROM (
    SELECT p.nTransactionSeqNo, o.sUserId, p.sTransactionType, p.sSchemeCode, o.sAMCCode, p.sFrequency,
      p.nInstallmentAmount, p.dtNextTransactionDate, p.nTotalDues - p.nRemainingDues + 1 AS nDueInstallmentId,
      p.nRemainingDues,
      IFNULL((SELECT MAX(d.nOrderStatus) FROM tblTransactionRequests d WHERE d.nBaseTransactionSeqNo = p.nTransactionSeqNo
        AND d.nInstallmentId = p.nTotalDues - p.nRemainingDues + 1 AND d.sTransactionType <> 'TI'), 0) AS nOrderStatus,
      p.sLastErrorMessage
    FROM tblSystematicTransactions p JOIN tblTransactionRequests o ON o.nTransactionSeqNo = p.nTransactionSeqNo
    WHERE p.nStatus = 1 AND p.nRemainingDues > 0 AND UserId IN ('', o.sUserId)
      AND p.dtNextTransactionDate BETWEEN STR_TO_DATE(REPLACE(FromDate, '-', '/'), '%m/%d/%Y')
        AND STR_TO_DATE(REPLACE(ToDate, '-', '/'), '%m/%d/%Y')) a
  WHERE (IFNULL(ToBePlaced, '') <> 'Y' AND IFNULL(ToBeExported, '') <> 'Y')
    OR (ToBePlaced = 'Y' AND a.nOrderStatus = 0) OR (ToBeExported = 'Y' AND a.nOrderStatus = 1)
  ORDER BY a.dtNextTransactionDate, a.nTransactionSeqNo;
END$$

-- A missed instalment written off by GetSystematicTransactionList: BoolDel 1 stores the plan's new
-- dues, next date ('MM/dd/yyyy hh:mm:ss tt'), failed attempts and instalment id, and ends the plan when
-- no dues are left; BoolDel 0 (a CAMS plan at two failed attempts) stops the plan.
CREATE PROCEDURE stp_InsertUpdateFailedInstallment(IN TransactionNo VARCHAR(30), IN RemainingDues INT,
  IN NextTransactionDate VARCHAR(30), IN BoolDel INT, IN FailedAttempts INT, IN TranType INT, IN InstallmentId INT,
  IN LastErrorMessage VARCHAR(500))
BEGIN
  IF BoolDel = 1 THEN
    UPDATE tblSystematicTransactions p SET p.nRemainingDues = RemainingDues,
      p.dtNextTransactionDate = DATE(STR_TO_DATE(NextTransactionDate, '%m/%d/%Y %h:%i:%s %p')),
      p.nFailedAttempts = FailedAttempts, p.nInstallmentId = InstallmentId, p.sLastErrorMessage = IFNULL(LastErrorMessage, ''),
      p.nStatus = IF(RemainingDues > 0, p.nStatus, 2)
    WHERE p.nTransactionSeqNo = TransactionNo AND p.nTranType = TranType;
  ELSE
    UPDATE tblSystematicTransactions p SET p.nStatus = 0 WHERE p.nTransactionSeqNo = TransactionNo AND p.nTranType = TranType;
  END IF;
END$$

-- The type as the list gives it (SIP, SWP, STP or TO) or as its number (1, 2, 3).
CREATE PROCEDURE stp_UpdateSystematicLastErrorMessage(IN TransactionNo VARCHAR(30), IN TransType VARCHAR(5),
  IN LastErrorMessage VARCHAR(500))
BEGIN
  UPDATE tblSystematicTransactions p SET p.sLastErrorMessage = LastErrorMessage
  WHERE p.nTransactionSeqNo = TransactionNo
    AND TransType IN (p.sTransactionType, CAST(p.nTranType AS CHAR), IF(p.nTranType = 3, 'TO', p.sTransactionType));
END$$

DELIMITER ;
