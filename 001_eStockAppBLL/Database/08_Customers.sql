-- Customers: profiles, OTP sign-up, relations, passbook and daily balance (dalCustomer, dalPassBook).

-- Back-office profile (Cid..Email) and the Android personal detail (E_Code..Photo) of one customer.
CREATE OR REPLACE TABLE tblCustomer (
  Cid INT AUTO_INCREMENT PRIMARY KEY,
  Cname VARCHAR(150),
  Add1 VARCHAR(150),
  Add2 VARCHAR(150),
  Add3 VARCHAR(150),
  City VARCHAR(100),
  State VARCHAR(100),
  Pincode VARCHAR(10),
  Mobile VARCHAR(15),
  Iscanc CHAR(1) NOT NULL DEFAULT 'N',
  PanNo VARCHAR(20),
  AAdhaarNo VARCHAR(20),
  PanCardImage LONGTEXT,
  AadhaarCardImage LONGTEXT,
  NomineeName VARCHAR(150),
  RelationID INT,
  Email VARCHAR(150),
  E_Code INT,
  Staff_Code INT,
  Customer_Code INT,
  First_Name VARCHAR(100),
  O_Name VARCHAR(100),
  Surname VARCHAR(100),
  Address VARCHAR(250),
  Area VARCHAR(100),
  Place VARCHAR(100),
  State_Code INT,
  Tell VARCHAR(20),
  Whatsapp_No VARCHAR(15),
  Disable TINYINT(1) NOT NULL DEFAULT 0,
  Excutive_Photo INT,
  Photo LONGTEXT,
  KEY IX_tblCustomer_Mobile (Mobile)
);

-- One code per request; a later request for the same number supersedes the earlier codes.
CREATE OR REPLACE TABLE tblCustomerOTP (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Mobile VARCHAR(15) NOT NULL,
  OTP CHAR(6) NOT NULL,
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Used TINYINT(1) NOT NULL DEFAULT 0,
  KEY IX_tblCustomerOTP_Mobile (Mobile)
);

-- Nominee relations (no job writes them: shipped as seed rows).
CREATE OR REPLACE TABLE tblRelation (
  RelationID INT PRIMARY KEY,
  RelationName VARCHAR(50) NOT NULL
);
INSERT INTO tblRelation (RelationID, RelationName) VALUES
  (1, 'Father'), (2, 'Mother'), (3, 'Husband'), (4, 'Wife'), (5, 'Son'),
  (6, 'Daughter'), (7, 'Brother'), (8, 'Sister'), (9, 'Other');

DELIMITER $$

-- One customer by Cid; every customer when Cid is empty.
CREATE OR REPLACE PROCEDURE sp_FatchCustomer(IN Cid VARCHAR(20))
BEGIN
  SELECT c.Cid, c.Cname, c.Add1, c.Add2, c.Add3, c.City, c.State, c.Pincode, c.Mobile, c.Iscanc
  FROM tblCustomer c
  WHERE NULLIF(Cid, '') IS NULL OR c.Cid = Cid
  ORDER BY c.Cname, c.Cid;
END$$

-- Inserts when Cid is empty or 0, else updates that customer's basic fields; Iscanc Y/1/true marks it cancelled.
CREATE OR REPLACE PROCEDURE sp_SaveCustomer(IN Cid VARCHAR(20), IN Cname VARCHAR(150), IN Add1 VARCHAR(150),
  IN Add2 VARCHAR(150), IN Add3 VARCHAR(150), IN City VARCHAR(100), IN State VARCHAR(100),
  IN Pincode VARCHAR(10), IN Mobile VARCHAR(15), IN Iscanc VARCHAR(10))
BEGIN
  IF IFNULL(NULLIF(Cid, ''), '0') = '0' THEN
    INSERT INTO tblCustomer (Cname, Add1, Add2, Add3, City, State, Pincode, Mobile, Iscanc)
    VALUES (Cname, Add1, Add2, Add3, City, State, Pincode, Mobile, IF(Iscanc IN ('Y', '1', 'true'), 'Y', 'N'));
  ELSE
    UPDATE tblCustomer c SET c.Cname = Cname, c.Add1 = Add1, c.Add2 = Add2, c.Add3 = Add3, c.City = City,
      c.State = State, c.Pincode = Pincode, c.Mobile = Mobile, c.Iscanc = IF(Iscanc IN ('Y', '1', 'true'), 'Y', 'N')
    WHERE c.Cid = Cid;
  END IF;
END$$

-- Inserts or updates the KYC profile; an image left empty keeps the stored one.
CREATE OR REPLACE PROCEDURE sp_SaveCustomer_Profiles(IN Cid VARCHAR(20), IN Cname VARCHAR(150), IN Add1 VARCHAR(150),
  IN Add2 VARCHAR(150), IN Add3 VARCHAR(150), IN City VARCHAR(100), IN State VARCHAR(100),
  IN Pincode VARCHAR(10), IN Mobile VARCHAR(15), IN PanNo VARCHAR(20), IN AAdhaarNo VARCHAR(20),
  IN PanCardImage LONGTEXT, IN AadhaarCardImage LONGTEXT, IN NomineeName VARCHAR(150),
  IN RelationID VARCHAR(20), IN Email VARCHAR(150))
BEGIN
  IF IFNULL(NULLIF(Cid, ''), '0') = '0' THEN
    INSERT INTO tblCustomer (Cname, Add1, Add2, Add3, City, State, Pincode, Mobile, PanNo, AAdhaarNo,
      PanCardImage, AadhaarCardImage, NomineeName, RelationID, Email)
    VALUES (Cname, Add1, Add2, Add3, City, State, Pincode, Mobile, PanNo, AAdhaarNo,
      NULLIF(PanCardImage, ''), NULLIF(AadhaarCardImage, ''), NomineeName,
      CAST(NULLIF(RelationID, '') AS SIGNED), Email);
  ELSE
    UPDATE tblCustomer c SET c.Cname = Cname, c.Add1 = Add1, c.Add2 = Add2, c.Add3 = Add3, c.City = City,
      c.State = State, c.Pincode = Pincode, c.Mobile = Mobile, c.PanNo = PanNo, c.AAdhaarNo = AAdhaarNo,
      c.PanCardImage = IFNULL(NULLIF(PanCardImage, ''), c.PanCardImage),
      c.AadhaarCardImage = IFNULL(NULLIF(AadhaarCardImage, ''), c.AadhaarCardImage),
      c.NomineeName = NomineeName, c.RelationID = CAST(NULLIF(RelationID, '') AS SIGNED), c.Email = Email
    WHERE c.Cid = Cid;
  END IF;
END$$

-- The Android personal detail: a new customer when ID is 0, else that customer (ID = Cid); no photo keeps the stored one.
CREATE OR REPLACE PROCEDURE sp_SaveCustomerKitty_PersonalDetail(IN ID VARCHAR(20), IN E_Code VARCHAR(20),
  IN Staff_Code VARCHAR(20), IN Customer_Code VARCHAR(20), IN First_Name VARCHAR(100), IN O_Name VARCHAR(100),
  IN Surname VARCHAR(100), IN Address VARCHAR(250), IN Area VARCHAR(100), IN Place VARCHAR(100),
  IN State_Code VARCHAR(20), IN Tell VARCHAR(20), IN Mobile VARCHAR(15), IN Whatsapp_No VARCHAR(15),
  IN Disable VARCHAR(5), IN Excutive_Photo VARCHAR(20), IN Photo LONGTEXT)
BEGIN
  DECLARE dis TINYINT DEFAULT IF(Disable IN ('1', 'true'), 1, 0);
  IF IFNULL(NULLIF(ID, ''), '0') = '0' THEN
    INSERT INTO tblCustomer (Cname, Mobile, E_Code, Staff_Code, Customer_Code, First_Name, O_Name, Surname,
      Address, Area, Place, State_Code, Tell, Whatsapp_No, Disable, Excutive_Photo, Photo)
    VALUES (NULLIF(CONCAT_WS(' ', NULLIF(First_Name, ''), NULLIF(O_Name, ''), NULLIF(Surname, '')), ''), Mobile,
      CAST(NULLIF(E_Code, '') AS SIGNED), CAST(NULLIF(Staff_Code, '') AS SIGNED), CAST(NULLIF(Customer_Code, '') AS SIGNED),
      First_Name, O_Name, Surname, Address, Area, Place, CAST(NULLIF(State_Code, '') AS SIGNED), Tell, Whatsapp_No,
      dis, CAST(NULLIF(Excutive_Photo, '') AS SIGNED), NULLIF(Photo, ''));
  ELSE
    UPDATE tblCustomer c SET c.Cname = NULLIF(CONCAT_WS(' ', NULLIF(First_Name, ''), NULLIF(O_Name, ''), NULLIF(Surname, '')), ''),
      c.Mobile = Mobile, c.E_Code = CAST(NULLIF(E_Code, '') AS SIGNED),
      c.Staff_Code = CAST(NULLIF(Staff_Code, '') AS SIGNED), c.Customer_Code = CAST(NULLIF(Customer_Code, '') AS SIGNED),
      c.First_Name = First_Name, c.O_Name = O_Name, c.Surname = Surname, c.Address = Address, c.Area = Area,
      c.Place = Place, c.State_Code = CAST(NULLIF(State_Code, '') AS SIGNED), c.Tell = Tell,
      c.Whatsapp_No = Whatsapp_No, c.Disable = dis, c.Excutive_Photo = CAST(NULLIF(Excutive_Photo, '') AS SIGNED),
      c.Photo = IFNULL(NULLIF(Photo, ''), c.Photo)
    WHERE c.Cid = ID;
  END IF;
END$$

-- The full profile (KYC fields and Android personal detail) of one customer; every customer when CID is empty.
CREATE OR REPLACE PROCEDURE sp_fetchCustomerDetail(IN CID VARCHAR(20))
BEGIN
  SELECT c.Cid, c.Cname, c.Add1, c.Add2, c.Add3, c.City, c.State, c.Pincode, c.Mobile, c.Iscanc,
    c.PanNo, c.AAdhaarNo, c.PanCardImage, c.AadhaarCardImage, c.NomineeName, c.RelationID, r.RelationName, c.Email,
    c.E_Code, c.Staff_Code, c.Customer_Code, c.First_Name, c.O_Name, c.Surname, c.Address, c.Area, c.Place,
    c.State_Code, c.Tell, c.Whatsapp_No, c.Disable, c.Excutive_Photo, c.Photo
  FROM tblCustomer c LEFT JOIN tblRelation r ON r.RelationID = c.RelationID
  WHERE NULLIF(CID, '') IS NULL OR c.Cid = CID
  ORDER BY c.Cname, c.Cid;
END$$

CREATE OR REPLACE PROCEDURE sp_FetchRelation()
BEGIN
  SELECT r.RelationID, r.RelationName FROM tblRelation r ORDER BY r.RelationID;
END$$

-- Stores a new six-digit code for the mobile and returns it in column OTP (the DAL texts it).
CREATE OR REPLACE PROCEDURE sp_CustomerOTP(IN Mobile VARCHAR(15))
BEGIN
  DECLARE code CHAR(6) DEFAULT LPAD(CONV(HEX(RANDOM_BYTES(4)), 16, 10) MOD 1000000, 6, '0');
  IF NULLIF(TRIM(Mobile), '') IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Mobile number is required';
  END IF;
  INSERT INTO tblCustomerOTP (Mobile, OTP) VALUES (TRIM(Mobile), code);
  SELECT TRIM(Mobile) AS Mobile, code AS OTP;
END$$

-- Accepts the latest unused code of the mobile within 5 minutes (once): one row (Cid, Mobile) when valid, none otherwise;
-- Cid is the customer of that mobile (NULL for a new number), whatever Cid the caller sends.
CREATE OR REPLACE PROCEDURE sp_CustomerOTP_Validate(IN Cid VARCHAR(20), IN Mobile VARCHAR(15), IN OTP VARCHAR(10))
BEGIN
  DECLARE otpId INT;
  SELECT o.ID INTO otpId FROM tblCustomerOTP o
  WHERE o.Mobile = TRIM(Mobile) AND o.Used = 0 AND o.CreatedAt >= NOW() - INTERVAL 5 MINUTE
    AND o.OTP = TRIM(OTP)
    AND o.ID = (SELECT MAX(l.ID) FROM tblCustomerOTP l WHERE l.Mobile = TRIM(Mobile));
  IF otpId IS NOT NULL THEN
    UPDATE tblCustomerOTP o SET o.Used = 1 WHERE o.ID = otpId;
    SELECT (SELECT MAX(c.Cid) FROM tblCustomer c WHERE c.Mobile = TRIM(Mobile) AND c.Iscanc <> 'Y') AS Cid,
      TRIM(Mobile) AS Mobile;
  ELSE
    SELECT NULL AS Cid, NULL AS Mobile FROM DUAL WHERE FALSE;
  END IF;
END$$

-- ---------------------------------------------------------------- kitty members, passbook, daily balance
-- These read the kitty tables of 07_Kitty.sql and use its fnKittyKey (KId or name).

-- The customers of a kitty (Kid, which the DAL fills from Cid), one row per member code; every member when empty.
CREATE OR REPLACE PROCEDURE sp_FatchKittyCustomer(IN Kid VARCHAR(100))
BEGIN
  SELECT c.Cid, c.Cname, c.Mobile, c.Add1, c.Add2, c.Add3, c.City, m.ID, m.KId, k.KittyName, m.Code
  FROM tblKittyMain m JOIN tblCustomer c ON c.Cid = m.PartyID JOIN tblKittyMaster k ON k.KId = m.KId
  WHERE NULLIF(Kid, '') IS NULL OR m.KId = fnKittyKey(Kid)
  ORDER BY c.Cname, c.Cid, m.ID;
END$$

-- The payments of customer PartyID under member Code (those that count for that member row,
-- fnKittyPaymentMember), with the months paid, the modes and their references (one entry per mode)
-- and the running Balance; empty means all.
CREATE OR REPLACE PROCEDURE sp_FatchPassBook(IN PartyID VARCHAR(20), IN Code VARCHAR(50))
BEGIN
  SELECT h.id, DATE_FORMAT(h.Date, '%Y-%m-%d') AS Date, m.PartyID, c.Cname, m.KId AS Kittyid, k.KittyName, m.Code,
    (SELECT GROUP_CONCAT(d.Month ORDER BY d.Month) FROM tblKittyDT d WHERE d.HDid = h.id) AS Month,
    (SELECT GROUP_CONCAT(b.PaymentType ORDER BY b.PayId) FROM tblKittyBank b WHERE b.HDid = h.id) AS PaymentType,
    (SELECT GROUP_CONCAT(IFNULL(b.RefNo, '') ORDER BY b.PayId) FROM tblKittyBank b WHERE b.HDid = h.id) AS RefNo,
    h.Amount, SUM(h.Amount) OVER (PARTITION BY m.ID ORDER BY h.Date, h.id) AS Balance
  FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId
    JOIN tblKittyHD h ON h.Kittyid = m.KId AND h.Customerid = m.PartyID
      AND fnKittyPaymentMember(h.PartyKittyId, m.KId, m.PartyID) = m.ID
    LEFT JOIN tblCustomer c ON c.Cid = m.PartyID
  WHERE (NULLIF(PartyID, '') IS NULL OR m.PartyID = PartyID) AND (NULLIF(Code, '') IS NULL OR m.Code = TRIM(Code))
  ORDER BY m.ID, h.Date, h.id;
END$$

-- Per kitty (one, or all when KId is empty): collected before SDate, received from SDate to EDate, and the balance at EDate.
CREATE OR REPLACE PROCEDURE sp_FetchDayWiseBalance(IN SDate VARCHAR(30), IN EDate VARCHAR(30), IN KId VARCHAR(100))
BEGIN
  DECLARE sd DATE DEFAULT DATE(fnDate(SDate));
  DECLARE ed DATE DEFAULT DATE(fnDate(EDate));
  SELECT k.KId, k.KittyName, DATE_FORMAT(sd, '%Y-%m-%d') AS SDate, DATE_FORMAT(ed, '%Y-%m-%d') AS EDate,
    IFNULL(SUM(CASE WHEN h.Date < sd THEN h.Amount END), 0) AS OpeningBalance,
    IFNULL(SUM(CASE WHEN sd IS NULL OR h.Date >= sd THEN h.Amount END), 0) AS Received,
    IFNULL(SUM(h.Amount), 0) AS ClosingBalance
  FROM tblKittyMaster k LEFT JOIN tblKittyHD h ON h.Kittyid = k.KId AND (ed IS NULL OR h.Date <= ed)
  WHERE NULLIF(KId, '') IS NULL OR k.KId = fnKittyKey(KId)
  GROUP BY k.KId, k.KittyName
  ORDER BY k.KId;
END$$

DELIMITER ;
