-- Helpers shared by the procedures of every area.

DELIMITER $$

-- A date as clients send it: yyyy-MM-dd (a time after a space or T is kept) or dd/MM/yyyy
-- (optionally with HH:mm:ss); NULL when empty.
CREATE OR REPLACE FUNCTION fnDate(d VARCHAR(40)) RETURNS DATETIME DETERMINISTIC
BEGIN
  SET d = NULLIF(TRIM(d), '');
  IF d IS NULL THEN RETURN NULL; END IF;
  IF d LIKE '%/%/% %' THEN RETURN STR_TO_DATE(d, '%d/%m/%Y %H:%i:%s'); END IF;
  IF d LIKE '%/%/%' THEN RETURN STR_TO_DATE(d, '%d/%m/%Y'); END IF;
  RETURN CAST(REPLACE(LEFT(d, 19), 'T', ' ') AS DATETIME);
END$$

-- Whether a sale to ledger PartyId stays in the company's own state: the party's GST state code
-- against the first two digits of the company's GSTIN; so does one with no party or no state.
CREATE OR REPLACE FUNCTION fnGstLocal(PartyId INT) RETURNS BOOLEAN READS SQL DATA
  RETURN IFNULL((SELECT LPAD(NULLIF(TRIM(p.State), ''), 2, '0') = LEFT(c.GSTIN, 2)
    FROM tblAccLedger p, tblCompany c WHERE p.Acc_Led_code = PartyId ORDER BY c.CompanyId LIMIT 1), 1)$$

DELIMITER ;
