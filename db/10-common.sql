-- Common tables and procedures of the MF database (MariaDB form of the product database):
-- access rights and the number series.

CREATE TABLE tblACLDetails (
    sUserId      VARCHAR(50)  NOT NULL PRIMARY KEY,
    sACLDetails  VARCHAR(100) NOT NULL,
    sModifiedBy  VARCHAR(50),
    dtModified   DATETIME
);

-- One row per series: 'TRANSACTION' for order numbers, 'MODULE<n>' for the gateway's ids.
CREATE TABLE tblNumberSeries (
    sSeries  VARCHAR(20) NOT NULL PRIMARY KEY,
    nLastNo  BIGINT      NOT NULL
);

DELIMITER $$

CREATE PROCEDURE stp_GetACLDetails(IN sUserId VARCHAR(50))
BEGIN
    SELECT a.sACLDetails FROM tblACLDetails a WHERE a.sUserId = sUserId;
END$$

-- Mode 1 adds the user's flags, mode 2 updates them or adds them when the user has none.
CREATE PROCEDURE stp_InsertUpdateACLDetails(IN sUserId VARCHAR(50), IN sACLDetails VARCHAR(100),
    IN sModifiedBy VARCHAR(50), IN sMode INT)
BEGIN
    IF sMode = 1 OR NOT EXISTS (SELECT 1 FROM tblACLDetails a WHERE a.sUserId = sUserId) THEN
        INSERT INTO tblACLDetails (sUserId, sACLDetails, sModifiedBy, dtModified)
        VALUES (sUserId, sACLDetails, sModifiedBy, NOW());
    ELSE
        UPDATE tblACLDetails a SET a.sACLDetails = sACLDetails, a.sModifiedBy = sModifiedBy, a.dtModified = NOW()
        WHERE a.sUserId = sUserId;
    END IF;
END$$

-- LAST_INSERT_ID(expr) hands the number just taken back to this connection alone.
CREATE PROCEDURE stp_GetUniqueTransactionNo()
BEGIN
    INSERT INTO tblNumberSeries (sSeries, nLastNo) VALUES ('TRANSACTION', LAST_INSERT_ID(1))
        ON DUPLICATE KEY UPDATE nLastNo = LAST_INSERT_ID(nLastNo + 1);
    SELECT LAST_INSERT_ID() AS nTransactionNo;
END$$

CREATE PROCEDURE stp_GetUniqueID(IN nModuleId INT)
BEGIN
    INSERT INTO tblNumberSeries (sSeries, nLastNo) VALUES (CONCAT('MODULE', nModuleId), LAST_INSERT_ID(1))
        ON DUPLICATE KEY UPDATE nLastNo = LAST_INSERT_ID(nLastNo + 1);
    SELECT LAST_INSERT_ID() AS nUniqueId;
END$$

DELIMITER ;
