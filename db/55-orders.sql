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
