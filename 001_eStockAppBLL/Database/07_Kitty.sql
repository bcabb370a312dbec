-- Kitty (monthly instalment savings): kitty masters, member enrolment, payments and the Android
-- routes (dalKittyMaster, dalKittyMain, dalKitty, dalKitty_Android).
-- Keys: a kitty is tblKittyMaster.KId (Kittyid, and kittyName/ID/@Kid in dalKittyMain, which also
-- take the kitty's name); a customer is tblCustomer.Cid (PartyID, Customerid).

-- A kitty: Duration monthly instalments of Installment each, the first one due on SDate.
CREATE OR REPLACE TABLE tblKittyMaster (
  KId INT AUTO_INCREMENT PRIMARY KEY,
  KittyName VARCHAR(100) NOT NULL,
  SDate DATE,
  EDate DATE,
  Duration INT,
  Installment DECIMAL(18,2),
  TValue DECIMAL(18,2),
  Remarks VARCHAR(250),
  IsActive CHAR(1) NOT NULL DEFAULT 'Y'
);

-- One member (customer PartyID, member Code) of kitty KId; the kitty's dates, draw and adjustment
-- fields repeat on each member row, as dalKittyMain sends them.
CREATE OR REPLACE TABLE tblKittyMain (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  KId INT NOT NULL,
  SDate DATE,
  EDate DATE,
  Party VARCHAR(150),
  PartyID INT,
  Value DECIMAL(18,2),
  Code VARCHAR(50),
  IsAdjusted VARCHAR(10),
  Draw VARCHAR(50),
  AdjDate DATE,
  InvoiceNo VARCHAR(50),
  ActualKittyAmt DECIMAL(18,2),
  KittyAmt DECIMAL(18,2),
  KEY IX_tblKittyMain_KId (KId),
  KEY IX_tblKittyMain_PartyID (PartyID),
  KEY IX_tblKittyMain_Code (Code)
);

-- A payment received from customer Customerid for kitty Kittyid (PartyKittyId: the member row
-- tblKittyMain.ID it was made for); Amount split by mode into CCAmt, Online, ChqAmt, CashAmt.
CREATE OR REPLACE TABLE tblKittyHD (
  id INT AUTO_INCREMENT PRIMARY KEY,
  Kittyid INT,
  Customerid INT,
  PartyKittyId INT,
  Date DATE,
  Name VARCHAR(150),
  Add1 VARCHAR(150),
  Add2 VARCHAR(150),
  Add3 VARCHAR(150),
  Mobile VARCHAR(15),
  Amount DECIMAL(18,2),
  CCid VARCHAR(50),
  CCAmt DECIMAL(18,2),
  Online DECIMAL(18,2),
  ChqAmt DECIMAL(18,2),
  CashAmt DECIMAL(18,2),
  CreateUid VARCHAR(50),
  CreateDate DATETIME,
  EditUid VARCHAR(50),
  EditDate DATETIME,
  KEY IX_tblKittyHD_Kitty (Kittyid, Customerid)
);

-- Month lines of a payment: Month is the instalment number (1 = the kitty's first month).
CREATE OR REPLACE TABLE tblKittyDT (
  HDid INT NOT NULL,
  Customerid INT,
  Month INT,
  Amount DECIMAL(18,2),
  Remarks VARCHAR(250),
  KEY IX_tblKittyDT_HDid (HDid)
);

-- Mode lines of a payment (cash, card, cheque, online ...).
CREATE OR REPLACE TABLE tblKittyBank (
  PayId INT AUTO_INCREMENT PRIMARY KEY,
  HDid INT NOT NULL,
  PaymentType VARCHAR(50),
  RefNo VARCHAR(100),
  Amt DECIMAL(18,2),
  KEY IX_tblKittyBank_HDid (HDid)
);

-- Payment-gateway attempts from the app, with their full request and response.
CREATE OR REPLACE TABLE tblPaymentLog (
  id INT AUTO_INCREMENT PRIMARY KEY,
  CustomerID INT,
  Kittyid INT,
  PartyKittyId INT,
  RequestJson LONGTEXT,
  ResponseJson LONGTEXT,
  Status VARCHAR(50),
  LogDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Rates (e.g. gold 22K per gram) by date; no route writes them.
CREATE OR REPLACE TABLE tblSystemRate (
  RateId INT AUTO_INCREMENT PRIMARY KEY,
  RateName VARCHAR(100) NOT NULL,
  Rate DECIMAL(18,2) NOT NULL,
  RateDate DATE NOT NULL
);

DELIMITER $$

-- The KId of a kitty given its KId or its name; NULL when there is no such kitty.
CREATE OR REPLACE FUNCTION fnKittyKey(k VARCHAR(100)) RETURNS INT READS SQL DATA
BEGIN
  SET k = NULLIF(TRIM(k), '');
  IF k REGEXP '^[0-9]+$' AND EXISTS (SELECT 1 FROM tblKittyMaster m WHERE m.KId = k) THEN RETURN k; END IF;
  RETURN (SELECT MIN(m.KId) FROM tblKittyMaster m WHERE m.KittyName = k);
END$$

-- How many instalments (one a month from SDate, Duration in all) have fallen due by date d.
CREATE OR REPLACE FUNCTION fnKittyInstDue(SDate DATE, Duration INT, d DATE) RETURNS INT DETERMINISTIC
BEGIN
  DECLARE n INT;
  IF SDate IS NULL OR d < SDate THEN RETURN 0; END IF;
  SET n = TIMESTAMPDIFF(MONTH, SDate, d) + 1;
  IF DATE_ADD(SDate, INTERVAL n MONTH) <= d THEN SET n = n + 1; END IF;
  RETURN LEAST(n, IFNULL(Duration, n));
END$$

-- The member row (tblKittyMain.ID) a payment of customer PartyID into kitty KId counts for: the one it
-- names (PartyKittyId), else the customer's first member row in that kitty.
CREATE OR REPLACE FUNCTION fnKittyPaymentMember(PartyKittyId INT, KId INT, PartyID INT) RETURNS INT READS SQL DATA
  RETURN IFNULL(NULLIF(PartyKittyId, 0), (SELECT MIN(f.ID) FROM tblKittyMain f WHERE f.KId = KId AND f.PartyID = PartyID))$$

-- ---------------------------------------------------------------- kitty masters (dalKittyMaster)

-- One kitty by KId; every kitty when Kid is empty.
CREATE OR REPLACE PROCEDURE sp_fatchKittyMaster(IN Kid VARCHAR(20))
BEGIN
  SELECT k.KId, k.KittyName, k.SDate, k.EDate, k.Duration, k.Installment, k.TValue, k.Remarks, k.IsActive
  FROM tblKittyMaster k
  WHERE NULLIF(Kid, '') IS NULL OR k.KId = Kid
  ORDER BY k.KId;
END$$

-- Kitties by KId and active flag (Y/N; the DAL sends N when none is given); empty means all.
CREATE OR REPLACE PROCEDURE sp_SelectKittyMaster(IN Kid VARCHAR(20), IN isActive VARCHAR(5))
BEGIN
  SELECT k.KId, k.KittyName, k.SDate, k.EDate, k.Duration, k.Installment, k.TValue, k.Remarks, k.IsActive
  FROM tblKittyMaster k
  WHERE (NULLIF(Kid, '') IS NULL OR k.KId = Kid) AND (NULLIF(isActive, '') IS NULL OR k.IsActive = isActive)
  ORDER BY k.KId;
END$$

-- Inserts when KId is empty or 0, else updates that kitty.
CREATE OR REPLACE PROCEDURE sp_SavetblKittyMaster(IN KId VARCHAR(20), IN KittyName VARCHAR(100), IN SDate VARCHAR(30),
  IN EDate VARCHAR(30), IN Duration VARCHAR(20), IN Installment VARCHAR(20), IN TValue VARCHAR(20), IN Remarks VARCHAR(250))
BEGIN
  IF IFNULL(NULLIF(KId, ''), '0') = '0' THEN
    INSERT INTO tblKittyMaster (KittyName, SDate, EDate, Duration, Installment, TValue, Remarks)
    VALUES (KittyName, DATE(fnDate(SDate)), DATE(fnDate(EDate)), CAST(NULLIF(Duration, '') AS SIGNED),
      CAST(NULLIF(Installment, '') AS DECIMAL(18,2)), CAST(NULLIF(TValue, '') AS DECIMAL(18,2)), Remarks);
  ELSE
    UPDATE tblKittyMaster k SET k.KittyName = KittyName, k.SDate = DATE(fnDate(SDate)),
      k.EDate = DATE(fnDate(EDate)), k.Duration = CAST(NULLIF(Duration, '') AS SIGNED),
      k.Installment = CAST(NULLIF(Installment, '') AS DECIMAL(18,2)),
      k.TValue = CAST(NULLIF(TValue, '') AS DECIMAL(18,2)), k.Remarks = Remarks
    WHERE k.KId = KId;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE sp_DeleteKittyMaster(IN Kid VARCHAR(20))
BEGIN
  DELETE k FROM tblKittyMaster k WHERE k.KId = Kid;
END$$

-- ---------------------------------------------------------------- enrolment (dalKittyMain)

-- Removes every member of the kitty (Kid = its KId or name) before SaveKittyMain inserts them again.
CREATE OR REPLACE PROCEDURE sp_DeleteKittyMainDT(IN Kid VARCHAR(100))
BEGIN
  DELETE m FROM tblKittyMain m WHERE m.KId = fnKittyKey(Kid);
END$$

-- Inserts one member of the kitty named by kittyName (or else ID): its KId or its name.
CREATE OR REPLACE PROCEDURE sp_SavetblKittyMain(IN ID VARCHAR(100), IN kittyName VARCHAR(100), IN SDate VARCHAR(30),
  IN EDate VARCHAR(30), IN Party VARCHAR(150), IN PartyID VARCHAR(20), IN Value VARCHAR(20), IN Code VARCHAR(50),
  IN IsAdjusted VARCHAR(10), IN Draw VARCHAR(50), IN AdjDate VARCHAR(30), IN InvoiceNo VARCHAR(50),
  IN ActualKittyAmt VARCHAR(20), IN KittyAmt VARCHAR(20))
BEGIN
  DECLARE vKId INT DEFAULT IFNULL(fnKittyKey(kittyName), fnKittyKey(ID));
  IF vKId IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Kitty not found';
  END IF;
  INSERT INTO tblKittyMain (KId, SDate, EDate, Party, PartyID, Value, Code, IsAdjusted, Draw, AdjDate, InvoiceNo,
    ActualKittyAmt, KittyAmt)
  VALUES (vKId, DATE(fnDate(SDate)), DATE(fnDate(EDate)), Party, CAST(NULLIF(PartyID, '') AS SIGNED),
    CAST(NULLIF(Value, '') AS DECIMAL(18,2)), NULLIF(TRIM(Code), ''), IsAdjusted, Draw, DATE(fnDate(AdjDate)),
    InvoiceNo, CAST(NULLIF(ActualKittyAmt, '') AS DECIMAL(18,2)), CAST(NULLIF(KittyAmt, '') AS DECIMAL(18,2)));
END$$

-- One enrolment from the app (no members removed); returns the new member row.
CREATE OR REPLACE PROCEDURE sp_SavetblKittyMain_Android(IN ID VARCHAR(100), IN kittyName VARCHAR(100), IN SDate VARCHAR(30),
  IN EDate VARCHAR(30), IN Party VARCHAR(150), IN PartyID VARCHAR(20), IN Value VARCHAR(20), IN Code VARCHAR(50),
  IN IsAdjusted VARCHAR(10), IN Draw VARCHAR(50), IN AdjDate VARCHAR(30), IN InvoiceNo VARCHAR(50),
  IN ActualKittyAmt VARCHAR(20), IN KittyAmt VARCHAR(20))
BEGIN
  CALL sp_SavetblKittyMain(ID, kittyName, SDate, EDate, Party, PartyID, Value, Code, IsAdjusted, Draw, AdjDate,
    InvoiceNo, ActualKittyAmt, KittyAmt);
  SELECT m.ID, m.KId AS Kittyid, k.KittyName AS kittyName, m.Party, m.PartyID, m.Value, m.Code
  FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId
  WHERE m.ID = LAST_INSERT_ID();
END$$

-- One row per kitty that has members (ID = its KId), each kitty field the latest non-empty one of its member rows.
CREATE OR REPLACE PROCEDURE sp_FatchKittyMainHd(IN Kid VARCHAR(100))
BEGIN
  SELECT m.KId AS ID, k.KittyName AS kittyName,
    DATE_FORMAT((SELECT x.SDate FROM tblKittyMain x WHERE x.KId = m.KId AND x.SDate IS NOT NULL ORDER BY x.ID DESC LIMIT 1), '%Y-%m-%d') AS SDate,
    DATE_FORMAT((SELECT x.EDate FROM tblKittyMain x WHERE x.KId = m.KId AND x.EDate IS NOT NULL ORDER BY x.ID DESC LIMIT 1), '%Y-%m-%d') AS EDate,
    (SELECT x.IsAdjusted FROM tblKittyMain x WHERE x.KId = m.KId AND x.IsAdjusted <> '' ORDER BY x.ID DESC LIMIT 1) AS IsAdjusted,
    (SELECT x.Draw FROM tblKittyMain x WHERE x.KId = m.KId AND x.Draw <> '' ORDER BY x.ID DESC LIMIT 1) AS Draw,
    DATE_FORMAT((SELECT x.AdjDate FROM tblKittyMain x WHERE x.KId = m.KId AND x.AdjDate IS NOT NULL ORDER BY x.ID DESC LIMIT 1), '%Y-%m-%d') AS AdjDate,
    (SELECT x.InvoiceNo FROM tblKittyMain x WHERE x.KId = m.KId AND x.InvoiceNo <> '' ORDER BY x.ID DESC LIMIT 1) AS InvoiceNo,
    (SELECT x.ActualKittyAmt FROM tblKittyMain x WHERE x.KId = m.KId AND x.ActualKittyAmt IS NOT NULL ORDER BY x.ID DESC LIMIT 1) AS ActualKittyAmt,
    (SELECT x.KittyAmt FROM tblKittyMain x WHERE x.KId = m.KId AND x.KittyAmt IS NOT NULL ORDER BY x.ID DESC LIMIT 1) AS KittyAmt
  FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId
  WHERE m.ID = (SELECT MAX(x.ID) FROM tblKittyMain x WHERE x.KId = m.KId)
    AND (NULLIF(Kid, '') IS NULL OR m.KId = fnKittyKey(Kid))
  ORDER BY m.KId;
END$$

-- The members of a kitty; IsPayment Y when a payment was made for that member row (fnKittyPaymentMember).
CREATE OR REPLACE PROCEDURE sp_FatchKittyMainDT(IN Kid VARCHAR(100))
BEGIN
  SELECT m.PartyID, m.Party, m.Value, m.Code,
    IF(EXISTS (SELECT 1 FROM tblKittyHD h WHERE h.Kittyid = m.KId AND h.Customerid = m.PartyID
      AND fnKittyPaymentMember(h.PartyKittyId, m.KId, m.PartyID) = m.ID), 'Y', 'N') AS IsPayment
  FROM tblKittyMain m
  WHERE m.KId = fnKittyKey(Kid)
  ORDER BY m.ID;
END$$

-- The member rows holding this code (none when it is free).
CREATE OR REPLACE PROCEDURE sp_CheckCode(IN Code VARCHAR(50))
BEGIN
  SELECT m.ID, m.KId AS Kittyid, k.KittyName AS kittyName, m.Party, m.PartyID, m.Value, m.Code
  FROM tblKittyMain m LEFT JOIN tblKittyMaster k ON k.KId = m.KId
  WHERE m.Code = TRIM(Code);
END$$

-- Member codes of a customer (Cid) in a kitty (Kid: KId or name); empty means all.
CREATE OR REPLACE PROCEDURE sp_FatchCustomerCode(IN Kid VARCHAR(100), IN Cid VARCHAR(20))
BEGIN
  SELECT m.ID, k.KittyName AS kittyName, m.PartyID, m.Value, m.Code
  FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId
  WHERE (NULLIF(Kid, '') IS NULL OR m.KId = fnKittyKey(Kid)) AND (NULLIF(Cid, '') IS NULL OR m.PartyID = Cid)
  ORDER BY m.ID;
END$$

-- ---------------------------------------------------------------- payments (dalKitty)

-- Inserts a payment header when id is empty or 0, else updates it and drops its lines (the DAL
-- sends them again); an unknown id is refused; HdId gets the header id.
CREATE OR REPLACE PROCEDURE sp_SavetblKittyHD(IN id VARCHAR(20), IN Kittyid VARCHAR(20), IN Customerid VARCHAR(20),
  IN PartyKittyId VARCHAR(20), IN Date VARCHAR(30), IN Name VARCHAR(150), IN Add1 VARCHAR(150), IN Add2 VARCHAR(150),
  IN Add3 VARCHAR(150), IN Mobile VARCHAR(15), IN Amount VARCHAR(20), IN CCid VARCHAR(50), IN CCAmt VARCHAR(20),
  IN Online VARCHAR(20), IN ChqAmt VARCHAR(20), IN CashAmt VARCHAR(20), IN CreateUid VARCHAR(50),
  IN CreateDate VARCHAR(30), IN EditUid VARCHAR(50), IN EditDate VARCHAR(30), INOUT HdId VARCHAR(50))
BEGIN
  IF IFNULL(NULLIF(id, ''), '0') = '0' THEN
    INSERT INTO tblKittyHD (Kittyid, Customerid, PartyKittyId, Date, Name, Add1, Add2, Add3, Mobile, Amount, CCid,
      CCAmt, Online, ChqAmt, CashAmt, CreateUid, CreateDate, EditUid, EditDate)
    VALUES (CAST(NULLIF(Kittyid, '') AS SIGNED), CAST(NULLIF(Customerid, '') AS SIGNED),
      CAST(NULLIF(PartyKittyId, '') AS SIGNED), IFNULL(DATE(fnDate(Date)), CURDATE()), Name, Add1, Add2, Add3,
      Mobile, CAST(NULLIF(Amount, '') AS DECIMAL(18,2)), CCid, CAST(NULLIF(CCAmt, '') AS DECIMAL(18,2)),
      CAST(NULLIF(Online, '') AS DECIMAL(18,2)), CAST(NULLIF(ChqAmt, '') AS DECIMAL(18,2)),
      CAST(NULLIF(CashAmt, '') AS DECIMAL(18,2)), CreateUid, IFNULL(fnDate(CreateDate), NOW()), EditUid,
      fnDate(EditDate));
    SET HdId = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM tblKittyHD h WHERE h.id = id) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Payment not found';
  ELSE
    UPDATE tblKittyHD h SET h.Kittyid = CAST(NULLIF(Kittyid, '') AS SIGNED),
      h.Customerid = CAST(NULLIF(Customerid, '') AS SIGNED), h.PartyKittyId = CAST(NULLIF(PartyKittyId, '') AS SIGNED),
      h.Date = IFNULL(DATE(fnDate(Date)), h.Date), h.Name = Name, h.Add1 = Add1, h.Add2 = Add2, h.Add3 = Add3,
      h.Mobile = Mobile, h.Amount = CAST(NULLIF(Amount, '') AS DECIMAL(18,2)), h.CCid = CCid,
      h.CCAmt = CAST(NULLIF(CCAmt, '') AS DECIMAL(18,2)), h.Online = CAST(NULLIF(Online, '') AS DECIMAL(18,2)),
      h.ChqAmt = CAST(NULLIF(ChqAmt, '') AS DECIMAL(18,2)), h.CashAmt = CAST(NULLIF(CashAmt, '') AS DECIMAL(18,2)),
      h.EditUid = EditUid, h.EditDate = IFNULL(fnDate(EditDate), NOW())
    WHERE h.id = id;
    DELETE d FROM tblKittyDT d WHERE d.HDid = id;
    DELETE b FROM tblKittyBank b WHERE b.HDid = id;
    SET HdId = id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE sp_SavetblKittyDT(IN Customerid VARCHAR(20), IN HDid VARCHAR(50), IN Month VARCHAR(20),
  IN Amount VARCHAR(20), IN Remarks VARCHAR(250))
BEGIN
  INSERT INTO tblKittyDT (HDid, Customerid, Month, Amount, Remarks)
  VALUES (CAST(HDid AS SIGNED), CAST(NULLIF(Customerid, '') AS SIGNED), CAST(NULLIF(Month, '') AS SIGNED),
    CAST(NULLIF(Amount, '') AS DECIMAL(18,2)), Remarks);
END$$

CREATE OR REPLACE PROCEDURE sp_SaveKittyBank(IN HDid VARCHAR(50), IN PaymentType VARCHAR(50), IN RefNo VARCHAR(100),
  IN Amt VARCHAR(20))
BEGIN
  INSERT INTO tblKittyBank (HDid, PaymentType, RefNo, Amt)
  VALUES (CAST(HDid AS SIGNED), PaymentType, RefNo, CAST(NULLIF(Amt, '') AS DECIMAL(18,2)));
END$$

-- One payment header by id; every header when Id is empty.
CREATE OR REPLACE PROCEDURE sp_FatchKittyHd(IN Id VARCHAR(20))
BEGIN
  SELECT h.id, h.Kittyid, h.Customerid, h.PartyKittyId, DATE_FORMAT(h.Date, '%Y-%m-%d') AS Date, h.Name, h.Add1,
    h.Add2, h.Add3, h.Mobile, h.Amount, h.CCid, h.CCAmt, h.Online, h.ChqAmt, h.CashAmt, h.CreateUid,
    DATE_FORMAT(h.CreateDate, '%Y-%m-%dT%H:%i:%s') AS CreateDate, h.EditUid,
    DATE_FORMAT(h.EditDate, '%Y-%m-%dT%H:%i:%s') AS EditDate
  FROM tblKittyHD h
  WHERE NULLIF(Id, '') IS NULL OR h.id = Id
  ORDER BY h.id;
END$$

CREATE OR REPLACE PROCEDURE sp_FatchKittyDT(IN HdId VARCHAR(20))
BEGIN
  SELECT d.Customerid, d.HDid, d.Month, d.Amount, d.Remarks FROM tblKittyDT d WHERE d.HDid = HdId ORDER BY d.Month;
END$$

CREATE OR REPLACE PROCEDURE sp_FatchKittyBank(IN HdId VARCHAR(20))
BEGIN
  SELECT b.PayId, b.PaymentType, b.RefNo, b.Amt FROM tblKittyBank b WHERE b.HDid = HdId ORDER BY b.PayId;
END$$

-- ---------------------------------------------------------------- Android (dalKitty_Android)
-- Each takes the customer's mobile number (tblCustomer.Mobile); an empty one means every customer.

-- The payments received from the customer(s), one row per payment.
CREATE OR REPLACE PROCEDURE sp_FetchCustomerRecPayment(IN MobileNo VARCHAR(15))
BEGIN
  SELECT h.id, DATE_FORMAT(h.Date, '%Y-%m-%d') AS Date, h.Kittyid, k.KittyName, h.Customerid, c.Cname, c.Mobile,
    h.PartyKittyId, h.Amount, h.CashAmt, h.CCAmt, h.ChqAmt, h.Online
  FROM tblKittyHD h JOIN tblCustomer c ON c.Cid = h.Customerid LEFT JOIN tblKittyMaster k ON k.KId = h.Kittyid
  WHERE NULLIF(MobileNo, '') IS NULL OR c.Mobile = MobileNo
  ORDER BY h.Date, h.id;
END$$

-- What each customer paid into each kitty.
CREATE OR REPLACE PROCEDURE sp_FetchGroupWisePayment(IN MobileNo VARCHAR(15))
BEGIN
  SELECT h.Kittyid, k.KittyName, c.Cid AS Customerid, c.Cname, c.Mobile, SUM(h.Amount) AS Amount
  FROM tblKittyHD h JOIN tblCustomer c ON c.Cid = h.Customerid LEFT JOIN tblKittyMaster k ON k.KId = h.Kittyid
  WHERE NULLIF(MobileNo, '') IS NULL OR c.Mobile = MobileNo
  GROUP BY h.Kittyid, k.KittyName, c.Cid, c.Cname, c.Mobile
  ORDER BY c.Cid, h.Kittyid;
END$$

-- Per kitty and customer: instalments fallen due by today (InstDue, DueAmt), Paid, and TotDue = DueAmt - Paid.
CREATE OR REPLACE PROCEDURE sp_FetchGroupWiseDue(IN MobileNo VARCHAR(15))
BEGIN
  SELECT g.KId AS Kittyid, g.KittyName, c.Cid AS Customerid, c.Cname, c.Mobile, g.Code, g.Installment AS Amount,
    g.InstDue, g.InstDue * g.Installment AS DueAmt, g.Paid, g.InstDue * g.Installment - g.Paid AS TotDue
  FROM (SELECT k.KId, k.KittyName, k.Installment, m.PartyID, GROUP_CONCAT(m.Code ORDER BY m.ID) AS Code,
          COUNT(*) * fnKittyInstDue(k.SDate, k.Duration, CURDATE()) AS InstDue,
          (SELECT IFNULL(SUM(h.Amount), 0) FROM tblKittyHD h WHERE h.Kittyid = k.KId AND h.Customerid = m.PartyID) AS Paid
        FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId
        GROUP BY k.KId, m.PartyID) g
    JOIN tblCustomer c ON c.Cid = g.PartyID
  WHERE NULLIF(MobileNo, '') IS NULL OR c.Mobile = MobileNo
  ORDER BY c.Cid, g.KId;
END$$

-- Per customer, over all their kitties: DueAmt fallen due by today, Paid, and TotDue = DueAmt - Paid.
CREATE OR REPLACE PROCEDURE sp_FetchCustomerWiseDue(IN MobileNo VARCHAR(15))
BEGIN
  SELECT c.Cid AS Customerid, c.Cname, c.Mobile, COUNT(*) AS NoOfKitty, SUM(g.DueAmt) AS DueAmt, SUM(g.Paid) AS Paid,
    SUM(g.DueAmt - g.Paid) AS TotDue
  FROM (SELECT m.PartyID, COUNT(*) * fnKittyInstDue(k.SDate, k.Duration, CURDATE()) * k.Installment AS DueAmt,
          (SELECT IFNULL(SUM(h.Amount), 0) FROM tblKittyHD h WHERE h.Kittyid = k.KId AND h.Customerid = m.PartyID) AS Paid
        FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId
        GROUP BY k.KId, m.PartyID) g
    JOIN tblCustomer c ON c.Cid = g.PartyID
  WHERE NULLIF(MobileNo, '') IS NULL OR c.Mobile = MobileNo
  GROUP BY c.Cid, c.Cname, c.Mobile
  ORDER BY c.Cid;
END$$

-- The kitties the customer(s) belong to, one row per member code (ID = the member row, Amount = instalment).
CREATE OR REPLACE PROCEDURE sp_FetchCustomerWiseKitty(IN MobileNo VARCHAR(15))
BEGIN
  SELECT m.ID, m.KId AS Kittyid, k.KittyName, c.Cid AS Customerid, c.Cname, c.Mobile, m.Code, k.SDate, k.EDate,
    k.Duration, k.Installment AS Amount
  FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId JOIN tblCustomer c ON c.Cid = m.PartyID
  WHERE NULLIF(MobileNo, '') IS NULL OR c.Mobile = MobileNo
  ORDER BY c.Cid, m.KId, m.ID;
END$$

-- For member Code of kitty KittyId: each instalment (Month, MonthName, due Date, Amount) beside
-- what was paid for that month (Paid, PaidDate, Remarks) by the payments for that member row
-- (fnKittyPaymentMember).
CREATE OR REPLACE PROCEDURE sp_fetchCustomerKittyInstallment_And_Payment(IN MobileNo VARCHAR(15), IN Code VARCHAR(50),
  IN KittyId VARCHAR(100))
BEGIN
  WITH RECURSIVE n AS (SELECT 1 AS Month UNION ALL SELECT n.Month + 1 FROM n WHERE n.Month < 600),
  mem AS (SELECT m.ID, m.KId, m.PartyID, m.Code, k.KittyName, k.SDate, k.Duration, k.Installment
          FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId JOIN tblCustomer c ON c.Cid = m.PartyID
          WHERE m.KId = fnKittyKey(KittyId) AND m.Code = TRIM(Code)
            AND (NULLIF(MobileNo, '') IS NULL OR c.Mobile = MobileNo))
  SELECT mem.KId AS Kittyid, mem.KittyName, mem.Code, n.Month,
    DATE_FORMAT(DATE_ADD(mem.SDate, INTERVAL n.Month - 1 MONTH), '%b-%Y') AS MonthName,
    DATE_ADD(mem.SDate, INTERVAL n.Month - 1 MONTH) AS Date, mem.Installment AS Amount,
    IFNULL(SUM(d.Amount), 0) AS Paid, MAX(h.Date) AS PaidDate, GROUP_CONCAT(d.Remarks SEPARATOR ', ') AS Remarks
  FROM mem JOIN n ON n.Month <= mem.Duration
    LEFT JOIN (tblKittyDT d JOIN tblKittyHD h ON h.id = d.HDid)
      ON h.Kittyid = mem.KId AND h.Customerid = mem.PartyID AND d.Month = n.Month
        AND fnKittyPaymentMember(h.PartyKittyId, mem.KId, mem.PartyID) = mem.ID
  GROUP BY mem.ID, n.Month
  ORDER BY mem.ID, n.Month;
END$$

-- One online instalment payment from the app: header (dated today), month line InstMonth and an
-- Online mode line with RefNo TxnID, all or nothing; an id given replaces that payment (refused when unknown).
CREATE OR REPLACE PROCEDURE sp_Save_KittyHD_Payment(IN id VARCHAR(20), IN Kittyid VARCHAR(20), IN Customerid VARCHAR(20),
  IN PartyKittyId VARCHAR(20), IN Amount VARCHAR(20), IN InstMonth VARCHAR(20), IN TxnID VARCHAR(100), IN UserID VARCHAR(50))
BEGIN
  DECLARE vHd INT DEFAULT CAST(NULLIF(id, '') AS SIGNED);
  DECLARE vAmt DECIMAL(18,2) DEFAULT CAST(NULLIF(Amount, '') AS DECIMAL(18,2));
  DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;
  START TRANSACTION;
  IF IFNULL(vHd, 0) = 0 THEN
    INSERT INTO tblKittyHD (Kittyid, Customerid, PartyKittyId, Date, Name, Add1, Add2, Add3, Mobile, Amount, Online,
      CreateUid, CreateDate)
    SELECT CAST(NULLIF(Kittyid, '') AS SIGNED), CAST(NULLIF(Customerid, '') AS SIGNED),
      CAST(NULLIF(PartyKittyId, '') AS SIGNED), CURDATE(), c.Cname, c.Add1, c.Add2, c.Add3, c.Mobile, vAmt, vAmt,
      UserID, NOW()
    FROM (SELECT 1) x LEFT JOIN tblCustomer c ON c.Cid = CAST(NULLIF(Customerid, '') AS SIGNED);
    SET vHd = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM tblKittyHD h WHERE h.id = vHd) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Payment not found';
  ELSE
    UPDATE tblKittyHD h SET h.Kittyid = CAST(NULLIF(Kittyid, '') AS SIGNED),
      h.Customerid = CAST(NULLIF(Customerid, '') AS SIGNED), h.PartyKittyId = CAST(NULLIF(PartyKittyId, '') AS SIGNED),
      h.Amount = vAmt, h.Online = vAmt, h.EditUid = UserID, h.EditDate = NOW()
    WHERE h.id = vHd;
    DELETE d FROM tblKittyDT d WHERE d.HDid = vHd;
    DELETE b FROM tblKittyBank b WHERE b.HDid = vHd;
  END IF;
  INSERT INTO tblKittyDT (HDid, Customerid, Month, Amount, Remarks)
  VALUES (vHd, CAST(NULLIF(Customerid, '') AS SIGNED), CAST(NULLIF(InstMonth, '') AS SIGNED), vAmt, 'Online');
  INSERT INTO tblKittyBank (HDid, PaymentType, RefNo, Amt) VALUES (vHd, 'Online', TxnID, vAmt);
  COMMIT;
  SELECT vHd AS id;
END$$

CREATE OR REPLACE PROCEDURE sp_SavePaymentLog(IN CustomerID VARCHAR(20), IN Kittyid VARCHAR(20), IN PartyKittyId VARCHAR(20),
  IN RequestJson LONGTEXT, IN ResponseJson LONGTEXT, IN Status VARCHAR(50))
BEGIN
  INSERT INTO tblPaymentLog (CustomerID, Kittyid, PartyKittyId, RequestJson, ResponseJson, Status)
  VALUES (CAST(NULLIF(CustomerID, '') AS SIGNED), CAST(NULLIF(Kittyid, '') AS SIGNED),
    CAST(NULLIF(PartyKittyId, '') AS SIGNED), RequestJson, ResponseJson, Status);
  SELECT LAST_INSERT_ID() AS id;
END$$

-- The current rate of each kind: its latest row.
CREATE OR REPLACE PROCEDURE sp_fetchSystemRate_Android()
BEGIN
  SELECT r.RateName, r.Rate, r.RateDate
  FROM tblSystemRate r
  WHERE r.RateId = (SELECT x.RateId FROM tblSystemRate x WHERE x.RateName = r.RateName
                    ORDER BY x.RateDate DESC, x.RateId DESC LIMIT 1)
  ORDER BY r.RateName;
END$$

DELIMITER ;
