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

DELIMITER ;
