-- Sign-in and company: users (password stored as clsUtilities.Encrypt3DES gives it), admin
-- users and retailer logins (passwords as sent), the company; with a minimal seed.
-- Seed logins: user admin / admin123, admin admin / admin123, retailer RET001 / ret123.

CREATE OR REPLACE TABLE tblCompany (
  CompanyId INT AUTO_INCREMENT PRIMARY KEY,
  CompanyName VARCHAR(150) NOT NULL,
  Address VARCHAR(250),
  Phone VARCHAR(20),
  GSTIN VARCHAR(20),
  State VARCHAR(50)
);
INSERT INTO tblCompany (CompanyId, CompanyName, Address, Phone, GSTIN, State)
VALUES (1, 'Sample Gold House', '1 Main Road', '9000000001', '27AAAAA0000A1Z5', 'Maharashtra');

CREATE OR REPLACE TABLE tblUser (
  userid INT AUTO_INCREMENT PRIMARY KEY,
  username VARCHAR(50) NOT NULL UNIQUE,
  password VARCHAR(100) NOT NULL,
  CompanyId INT,
  BranchId INT
);
-- password = Encrypt3DES('admin123')
INSERT INTO tblUser (userid, username, password, CompanyId, BranchId)
VALUES (1, 'admin', 'M81T2Hd8h/VJlJCJWRnpqg==', 1, 1);

CREATE OR REPLACE TABLE tblAdminUser (
  UserID VARCHAR(50) PRIMARY KEY,
  Password VARCHAR(100) NOT NULL
);
INSERT INTO tblAdminUser (UserID, Password) VALUES ('admin', 'admin123');

CREATE OR REPLACE TABLE tblRetailerLogin (
  RetailerUID INT AUTO_INCREMENT PRIMARY KEY,
  RetailerID VARCHAR(20) NOT NULL,
  LoginID VARCHAR(50) NOT NULL UNIQUE,
  Password VARCHAR(100) NOT NULL
);
INSERT INTO tblRetailerLogin (RetailerUID, RetailerID, LoginID, Password) VALUES (1, 'RET001', 'RET001', 'ret123');

DELIMITER $$

-- Passwords compare byte for byte (case matters).
CREATE OR REPLACE PROCEDURE sp_ValidateUser(IN username VARCHAR(50), IN password VARCHAR(100))
BEGIN
  SELECT u.userid, u.username, u.CompanyId, u.BranchId
  FROM tblUser u
  WHERE u.username = username AND u.password = BINARY password;
END$$

CREATE OR REPLACE PROCEDURE sp_ValidAdminUser(IN UserID VARCHAR(50), IN Password VARCHAR(100))
BEGIN
  SELECT a.UserID
  FROM tblAdminUser a
  WHERE a.UserID = UserID AND a.Password = BINARY Password;
END$$

CREATE OR REPLACE PROCEDURE sp_ValidateRetailer(IN LoginID VARCHAR(50), IN Password VARCHAR(100))
BEGIN
  SELECT r.RetailerUID, r.RetailerID, r.LoginID
  FROM tblRetailerLogin r
  WHERE r.LoginID = LoginID AND r.Password = BINARY Password;
END$$

CREATE OR REPLACE PROCEDURE fetchCompDetail()
BEGIN
  SELECT c.CompanyId, c.CompanyName, c.Address, c.Phone, c.GSTIN, c.State
  FROM tblCompany c
  ORDER BY c.CompanyId;
END$$

DELIMITER ;
