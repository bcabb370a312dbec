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

-- The company's own GST state code: the first two digits of its GSTIN.
CREATE OR REPLACE FUNCTION fnCompanyState() RETURNS VARCHAR(2) READS SQL DATA
  RETURN (SELECT LEFT(c.GSTIN, 2) FROM tblCompany c ORDER BY c.CompanyId LIMIT 1)$$

-- Whether a sale to ledger PartyId stays in the company's own state: the party's GST state code
-- against the company's; so does one with no party or no state.
CREATE OR REPLACE FUNCTION fnGstLocal(PartyId INT) RETURNS BOOLEAN READS SQL DATA
  RETURN IFNULL((SELECT LPAD(NULLIF(TRIM(p.State), ''), 2, '0') FROM tblAccLedger p WHERE p.Acc_Led_code = PartyId)
    = fnCompanyState(), 1)$$

-- One part of a line's GST Tax: on a local sale CGST (Part 'C') and SGST ('S') are half each, CGST
-- taking an odd paisa, and IGST ('I') is 0; on another state's, IGST is the whole tax and the others 0.
CREATE OR REPLACE FUNCTION fnGstPart(IsLocal BOOLEAN, Tax DECIMAL(18,2), Part CHAR(1)) RETURNS DECIMAL(18,2) DETERMINISTIC
  RETURN CASE WHEN Part = 'I' THEN IF(IsLocal, 0, Tax) WHEN NOT IsLocal THEN 0
    WHEN Part = 'C' THEN ROUND(Tax / 2, 2) ELSE Tax - ROUND(Tax / 2, 2) END$$

DELIMITER ;
