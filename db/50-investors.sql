-- The investors, written by the web admin application (no job of this library writes them): the
-- profile, the registrar-wise contact codes, the bank accounts and the admin-to-user mapping, with
-- the look-ups the library calls on them. Dates are kept as DATE and given out as the text
-- "dd-mm-yyyy" that the code converts (Utils.ConvertToNormalDate).

-- One row per investor; sUserId is the client id. nStatus 1 = active. Joint holders and the guardian
-- are blank when there are none.
CREATE TABLE tblUserDetails (
  sUserId VARCHAR(50) PRIMARY KEY, nStatus INT NOT NULL DEFAULT 1, nCategoryId INT NOT NULL DEFAULT 1,
  sSoleAppId VARCHAR(50) NOT NULL, s2ndAppId VARCHAR(50) NOT NULL DEFAULT '', s3rdAppId VARCHAR(50) NOT NULL DEFAULT '',
  SAFName VARCHAR(50) NOT NULL DEFAULT '', SALName VARCHAR(50) NOT NULL DEFAULT '', dtSADOB DATE,
  SAPAN VARCHAR(10) NOT NULL DEFAULT '', s1stAppForm60 VARCHAR(5) NOT NULL DEFAULT '',
  A2FName VARCHAR(50) NOT NULL DEFAULT '', A2LName VARCHAR(50) NOT NULL DEFAULT '', A2PAN VARCHAR(10) NOT NULL DEFAULT '',
  s2ndAppForm60 VARCHAR(5) NOT NULL DEFAULT '',
  A3FName VARCHAR(50) NOT NULL DEFAULT '', A3LName VARCHAR(50) NOT NULL DEFAULT '', A3PAN VARCHAR(10) NOT NULL DEFAULT '',
  s3rdAppForm60 VARCHAR(5) NOT NULL DEFAULT '',
  sGuardianFName VARCHAR(50) NOT NULL DEFAULT '', sGuardianLName VARCHAR(50) NOT NULL DEFAULT '',
  sGuardianPAN VARCHAR(10) NOT NULL DEFAULT '', sGuardianForm60 VARCHAR(5) NOT NULL DEFAULT '',
  sAddress1 VARCHAR(255) NOT NULL DEFAULT '', sAddress2 VARCHAR(255) NOT NULL DEFAULT '', sAddress3 VARCHAR(255) NOT NULL DEFAULT '',
  sCity VARCHAR(35) NOT NULL DEFAULT '', sPin VARCHAR(15) NOT NULL DEFAULT '', sCountry VARCHAR(35) NOT NULL DEFAULT '',
  sPhoneNo VARCHAR(35) NOT NULL DEFAULT '', sPhoneNoOff VARCHAR(35) NOT NULL DEFAULT '', sFax VARCHAR(35) NOT NULL DEFAULT '',
  sFaxOff VARCHAR(35) NOT NULL DEFAULT '', sMobile VARCHAR(35) NOT NULL DEFAULT '', sEmail VARCHAR(50) NOT NULL DEFAULT '',
  sSubBrokerCode VARCHAR(20) NOT NULL DEFAULT '', sKYC CHAR(1) NOT NULL DEFAULT '',
  sPAYMEC VARCHAR(7) NOT NULL DEFAULT '', sPAYMECCode VARCHAR(15) NOT NULL DEFAULT '', sUSERCAMSPAYMEC VARCHAR(15) NOT NULL DEFAULT '',
  sNomineeFName VARCHAR(50) NOT NULL DEFAULT '', sNomineeLName VARCHAR(50) NOT NULL DEFAULT '',
  sNomineeRelation VARCHAR(35) NOT NULL DEFAULT '', dtNomineeDOB DATE,
  dtModified DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP);

-- The investor's codes as a registrar knows them; sRTACode '' is the row for any registrar.
CREATE TABLE tblMFContactDetails (
  sUserId VARCHAR(50) NOT NULL, sRTACode VARCHAR(15) NOT NULL DEFAULT '', sLocationCode VARCHAR(15) NOT NULL DEFAULT '',
  sTaxStatusCode VARCHAR(15) NOT NULL DEFAULT '', sOccupationCode VARCHAR(15) NOT NULL DEFAULT '',
  sStateCode VARCHAR(15) NOT NULL DEFAULT '', sMasterStateDesc VARCHAR(50) NOT NULL DEFAULT '',
  PRIMARY KEY (sUserId, sRTACode));

-- The bank accounts of an applicant (sSoleAppId of the profile) per product (2 = mutual funds).
CREATE TABLE tblUserBankDetails (
  sAppId VARCHAR(50) NOT NULL, nProductCode INT NOT NULL, sBankId VARCHAR(15) NOT NULL, sAccountNo VARCHAR(50) NOT NULL,
  sAccountType VARCHAR(20) NOT NULL DEFAULT '', sBankName VARCHAR(100) NOT NULL DEFAULT '',
  sBranchName VARCHAR(100) NOT NULL DEFAULT '', sBranchCity VARCHAR(35) NOT NULL DEFAULT '',
  PRIMARY KEY (sAppId, nProductCode, sBankId, sAccountNo));

-- Users mapped to an admin; sUserType is the flag stp_GetAllMappedUsers asks with: 'Y' investors, 'A' admins.
CREATE TABLE tblAdminUserMapping (
  sAdminId VARCHAR(50) NOT NULL, sUserId VARCHAR(50) NOT NULL, sUserType CHAR(1) NOT NULL DEFAULT 'Y',
  PRIMARY KEY (sAdminId, sUserId));

DELIMITER $$

-- The second argument ('' from MFCommonFunctions.GetUserDetails, left off by UserDetails) is not used.
CREATE PROCEDURE stp_GetUserDetails(IN ClientId VARCHAR(50), IN Flag VARCHAR(10))
BEGIN
  SELECT sUserId, sSoleAppId, s2ndAppId, s3rdAppId, nCategoryId, SAFName, SALName, A2FName, A2LName, A3FName, A3LName,
    sAddress1, sAddress2, sAddress3, sCity, sCountry, sPin, sFax, sEmail, sPhoneNo, sMobile,
    IFNULL(DATE_FORMAT(dtSADOB, '%d-%m-%Y'), '') AS SADOB, SAPAN, A2PAN, A3PAN, sSubBrokerCode, sFaxOff, sPhoneNoOff,
    sGuardianFName, sGuardianLName, sGuardianPAN, s1stAppForm60, s2ndAppForm60, s3rdAppForm60, sGuardianForm60, sKYC,
    sPAYMEC, sPAYMECCode, sUSERCAMSPAYMEC, sNomineeFName, sNomineeLName, sNomineeRelation
  FROM tblUserDetails WHERE sUserId = ClientId;
END$$

-- The registrar's row, else the row for any registrar. The third argument ('N') is not used.
CREATE PROCEDURE stp_GetMFContactDetails(IN ClientId VARCHAR(50), IN RTACode VARCHAR(15), IN Flag VARCHAR(10))
BEGIN
  SELECT sLocationCode, sTaxStatusCode, sOccupationCode, sStateCode, sMasterStateDesc FROM tblMFContactDetails
  WHERE sUserId = ClientId AND sRTACode IN (RTACode, '') ORDER BY sRTACode = '' LIMIT 1;
END$$

CREATE PROCEDURE stp_GetAllMappedUsers(IN AdminId VARCHAR(50), IN UserType CHAR(1))
BEGIN
  SELECT sUserId FROM tblAdminUserMapping WHERE sAdminId = AdminId AND sUserType = UserType ORDER BY sUserId;
END$$

CREATE PROCEDURE stp_CheckForDuplicateUserId(IN UserId VARCHAR(50))
BEGIN
  SELECT COUNT(*) FROM tblUserDetails WHERE sUserId = UserId;
END$$

-- 0 = the investor exists, is active and is mapped to the admin; 1 unknown, 2 inactive, 3 not mapped.
CREATE PROCEDURE stp_CheckUserIsActive(IN ClientId VARCHAR(50), IN AdminId VARCHAR(50), IN CheckActive CHAR(1),
  IN CheckMapped CHAR(1))
BEGIN
  SELECT CASE
    WHEN NOT EXISTS (SELECT 1 FROM tblUserDetails WHERE sUserId = ClientId) THEN 1
    WHEN CheckActive = 'Y' AND NOT EXISTS (SELECT 1 FROM tblUserDetails WHERE sUserId = ClientId AND nStatus = 1) THEN 2
    WHEN CheckMapped = 'Y' AND NOT EXISTS (SELECT 1 FROM tblAdminUserMapping
      WHERE sUserId = ClientId AND sAdminId = AdminId AND sUserType = 'Y') THEN 3
    ELSE 0 END;
END$$

-- Account no and bank id '' match every account.
CREATE PROCEDURE stp_GetUserBankDetailsProductWise(IN AppId VARCHAR(50), IN ProductCode INT, IN AccountNo VARCHAR(50),
  IN BankId VARCHAR(15))
BEGIN
  SELECT sAccountNo, sAccountType, sBankId, sBankName, sBranchName, sBranchCity FROM tblUserBankDetails
  WHERE sAppId = AppId AND nProductCode = ProductCode AND AccountNo IN ('', sAccountNo) AND BankId IN ('', sBankId)
  ORDER BY sBankId, sAccountNo;
END$$

DELIMITER ;
