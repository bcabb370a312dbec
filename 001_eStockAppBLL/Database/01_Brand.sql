-- Brands: the table and the procedures of dalBrand (and dalCustomer.DeleteBrand).

CREATE OR REPLACE TABLE tblBrand (
  BrandId INT AUTO_INCREMENT PRIMARY KEY,
  BrandName VARCHAR(100) NOT NULL,
  Description VARCHAR(250)
);

DELIMITER $$

-- One brand by BrandId; every brand when BrandId is empty.
CREATE OR REPLACE PROCEDURE Sp_fetchBrand(IN BrandId VARCHAR(20))
BEGIN
  SELECT b.BrandId, b.BrandName, b.Description
  FROM tblBrand b
  WHERE NULLIF(BrandId, '') IS NULL OR b.BrandId = BrandId
  ORDER BY b.BrandId;
END$$

-- Inserts when BrandId is empty or 0, else updates that brand.
CREATE OR REPLACE PROCEDURE Sp_SaveBrand(IN BrandId VARCHAR(20), IN BrandName VARCHAR(100), IN Description VARCHAR(250))
BEGIN
  IF IFNULL(NULLIF(BrandId, ''), '0') = '0' THEN
    INSERT INTO tblBrand (BrandName, Description) VALUES (BrandName, Description);
  ELSE
    UPDATE tblBrand b SET b.BrandName = BrandName, b.Description = Description WHERE b.BrandId = BrandId;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteBrand(IN BrandId VARCHAR(20))
BEGIN
  DELETE b FROM tblBrand b WHERE b.BrandId = BrandId;
END$$

DELIMITER ;
