-- Folio maintenance (EditHoldings) and the purchase/redemption totals (UnitHoldings) over the folios,
-- holdings (60-holdings.sql) and orders (55-orders.sql). A folio is active ('A') until the edit screen
-- sets another status; a merged folio keeps the folio it was merged into.

ALTER TABLE tblFolioDetails ADD sStatus VARCHAR(1) NOT NULL DEFAULT 'A', ADD sMergedFolioNo VARCHAR(30) NOT NULL DEFAULT '',
  ADD sModifiedBy VARCHAR(30) NOT NULL DEFAULT '';

DELIMITER $$

-- The investor's holdings with their folios for the edit screen. The mode is not used.
CREATE PROCEDURE stp_GetEditHoldings(IN sUserId VARCHAR(30), IN sUniq VARCHAR(1))
BEGIN
  SELECT h.sUserId, h.sAMCCode, h.sFolioNo, h.sSchemeCode, s.sSchemeName, h.sReinvestFlag, h.sHoldingMode,
    h.nBalanceUnits, h.nAvgPurchasePrice, h.nCostValue, f.sFolioType, f.sStatus
  FROM tblUnitHoldings h
  LEFT JOIN tblFolioDetails f ON f.sAMCCode = h.sAMCCode AND f.sFolioNo = h.sFolioNo
  LEFT JOIN tblSchemeMaster s ON s.sSchemeCode = h.sSchemeCode
  WHERE h.sUserId = sUserId ORDER BY h.sAMCCode, h.sFolioNo, h.sSchemeCode, h.sReinvestFlag;
END$$

-- Sets the folio's status; gives the number of folios changed (0 for an unknown folio).
CREATE PROCEDURE stp_UpdateFolioStatus(IN FolioNo VARCHAR(30), IN AMCCode VARCHAR(15), IN Status VARCHAR(1))
BEGIN
  UPDATE tblFolioDetails SET sStatus = Status WHERE sFolioNo = FolioNo AND sAMCCode = AMCCode;
  SELECT ROW_COUNT();
END$$

-- Sets the old folio's status and records the folio it is merged into; gives the number of folios changed.
CREATE PROCEDURE stp_UpdateMergeFolioStatus(IN OldFolioNo VARCHAR(30), IN AMCCode VARCHAR(15), IN Status VARCHAR(1),
  IN NewFolioNo VARCHAR(30), IN ModifyBy VARCHAR(30))
BEGIN
  UPDATE tblFolioDetails SET sStatus = Status, sMergedFolioNo = NewFolioNo, sModifiedBy = ModifyBy
  WHERE sFolioNo = OldFolioNo AND sAMCCode = AMCCode;
  SELECT ROW_COUNT();
END$$

-- Moves the investor's outstanding orders (placed or exported) at the AMC to the new folio; gives their count.
CREATE PROCEDURE stp_UpdateTransactionPending(IN UserId VARCHAR(30), IN NewFolioNo VARCHAR(30), IN OldFolioNo VARCHAR(30),
  IN AMCCode VARCHAR(15), IN ModifyBy VARCHAR(30))
BEGIN
  UPDATE tblTransactionRequests SET sFolioNo = NewFolioNo, sModifiedBy = ModifyBy
  WHERE sUserId = UserId AND sAMCCode = AMCCode AND sFolioNo = OldFolioNo AND nOrderStatus IN (1, 2);
  SELECT ROW_COUNT();
END$$

-- Moves the investor's other orders at the AMC (completed, rejected, cancelled) to the new folio and adds
-- the old folio's holdings to the new folio's; gives the count of orders moved.
CREATE PROCEDURE stp_UpdateTransactionHistory(IN UserId VARCHAR(30), IN NewFolioNo VARCHAR(30), IN OldFolioNo VARCHAR(30),
  IN AMCCode VARCHAR(15))
BEGIN
  DECLARE iMoved INT;
  UPDATE tblTransactionRequests SET sFolioNo = NewFolioNo
  WHERE sUserId = UserId AND sAMCCode = AMCCode AND sFolioNo = OldFolioNo AND nOrderStatus NOT IN (1, 2);
  SET iMoved = ROW_COUNT();
  INSERT INTO tblUnitHoldings (sUserId, sFolioNo, sSchemeCode, sReinvestFlag, sAMCCode, sHoldingMode, nBalanceUnits,
    nAvgPurchasePrice, nCostValue, sEnteredBy)
  SELECT sUserId, NewFolioNo, sSchemeCode, sReinvestFlag, sAMCCode, sHoldingMode, nBalanceUnits, nAvgPurchasePrice, nCostValue, sEnteredBy
  FROM tblUnitHoldings o WHERE o.sUserId = UserId AND o.sAMCCode = AMCCode AND o.sFolioNo = OldFolioNo
  ON DUPLICATE KEY UPDATE nAvgPurchasePrice = IF(tblUnitHoldings.nBalanceUnits + VALUES(nBalanceUnits) > 0,
      (tblUnitHoldings.nCostValue + VALUES(nCostValue)) / (tblUnitHoldings.nBalanceUnits + VALUES(nBalanceUnits)), tblUnitHoldings.nAvgPurchasePrice),
    nBalanceUnits = tblUnitHoldings.nBalanceUnits + VALUES(nBalanceUnits), nCostValue = tblUnitHoldings.nCostValue + VALUES(nCostValue);
  DELETE FROM tblUnitHoldings WHERE sUserId = UserId AND sAMCCode = AMCCode AND sFolioNo = OldFolioNo;
  SELECT iMoved;
END$$

-- Saves the holdings the edit screen sends: each element at the path (a row of stp_GetEditHoldings as
-- DataSet.GetXml writes it) gives the balance units, average price, cost value and holding mode of the
-- holding of its investor, folio, scheme and dividend flag.
CREATE PROCEDURE stp_SetEditHolding(IN RowPath VARCHAR(200), IN Holdings LONGTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE iRows INT DEFAULT ExtractValue(Holdings, CONCAT('count(', RowPath, ')'));
  WHILE i <= iRows DO
    UPDATE tblUnitHoldings
    SET nBalanceUnits = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/nBalanceUnits'))),
      nAvgPurchasePrice = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/nAvgPurchasePrice'))),
      nCostValue = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/nCostValue'))),
      sHoldingMode = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/sHoldingMode')))
    WHERE sUserId = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/sUserId')))
      AND sFolioNo = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/sFolioNo')))
      AND sSchemeCode = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/sSchemeCode')))
      AND sReinvestFlag = TRIM(ExtractValue(Holdings, CONCAT(RowPath, '[', i, ']/sReinvestFlag')));
    SET i = i + 1;
  END WHILE;
END$$

-- The investor's totals over the orders that are not rejected or cancelled: bought (purchases, SIP,
-- switch-ins, STP-ins, holdings taken in, dividends reinvested) and sold (redemptions, SWP, switch-outs,
-- STP-outs): amounts, units and the average price of the units.
CREATE PROCEDURE stp_GetUnitHolding(IN UserId VARCHAR(30))
BEGIN
  SELECT SUM(IF(b.bBuy, nAmount, 0)) AS nPurchaseAmount, SUM(IF(b.bBuy, nUnits, 0)) AS nBuyUnit,
    ROUND(SUM(IF(b.bBuy, nUnits * nPrice, 0)) / NULLIF(SUM(IF(b.bBuy, nUnits, 0)), 0), 4) AS nAvgBuyPrice,
    SUM(IF(b.bBuy, 0, nAmount)) AS nRedAmount, SUM(IF(b.bBuy, 0, nUnits)) AS nRedUnit,
    ROUND(SUM(IF(b.bBuy, 0, nUnits * nPrice)) / NULLIF(SUM(IF(b.bBuy, 0, nUnits)), 0), 4) AS nAvgRedPrice
  FROM (SELECT nAmount, nUnits, nPrice, sTransactionType IN ('P', 'SIP', 'SI', 'TI', 'IH', 'DR') AS bBuy
    FROM tblTransactionRequests WHERE sUserId = UserId AND nOrderStatus NOT IN (4, 5)
      AND sTransactionType IN ('P', 'SIP', 'SI', 'TI', 'IH', 'DR', 'R', 'SWP', 'SO', 'TO')) b;
END$$

DELIMITER ;
