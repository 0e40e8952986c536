-- Procedures of the export jobs.

DELIMITER $$

-- The schemes of an AMC with their deposit accounts (kept by stp_UpdateSchemeBankDetails).
CREATE PROCEDURE stp_GetSchemeBankDetailsList(IN AMCCode VARCHAR(15), IN sType VARCHAR(10))
BEGIN
  SELECT sSchemeCode, sAMCSchemeCode, sSchemeName, sSchemeBankName, sSchemeBankAccountNo
  FROM tblSchemeMaster WHERE sAMCCode = AMCCode ORDER BY sSchemeCode;
END$$

DELIMITER ;
