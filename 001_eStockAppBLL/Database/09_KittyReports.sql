-- Kitty reports (dalReports / ReportsController): procedures only, reading the kitty tables
-- (07_Kitty.sql), the customers (08_Customers.sql) and the redeem entries (tblReadeem, 02_Masters.sql).
-- Month/MonthId is the instalment number of tblKittyDT.Month (1 = the kitty's first month);
-- Kid is a tblKittyMaster.KId; an empty filter means all.

DELIMITER $$

-- What each member paid by each mode towards instalment month MonthId; a payment covering several
-- months shares each of its mode lines among them in proportion to its month lines (W: a month's
-- weight, Upto: the weights up to it, Total: all), rounded so that the shares add up to the mode line.
CREATE OR REPLACE PROCEDURE Sp_FetchKittyWisePayment(IN Kid VARCHAR(20), IN MonthId VARCHAR(20))
BEGIN
  SELECT h.Kittyid AS KId, k.KittyName, IFNULL(c.Cname, h.Name) AS Name, b.PaymentType, b.RefNo,
    SUM(IFNULL(ROUND(b.Amt * d.Upto / d.Total, 2) - ROUND(b.Amt * (d.Upto - d.W) / d.Total, 2), b.Amt)) AS Amt,
    d.Month AS MonthId
  FROM tblKittyHD h
    JOIN tblKittyBank b ON b.HDid = h.id
    LEFT JOIN (SELECT y.HDid, y.Month, y.W, SUM(y.W) OVER (PARTITION BY y.HDid ORDER BY y.Month) AS Upto,
                 SUM(y.W) OVER (PARTITION BY y.HDid) AS Total
               FROM (SELECT x.HDid, x.Month, IF(SUM(SUM(x.Amount)) OVER (PARTITION BY x.HDid) > 0,
                       IFNULL(SUM(x.Amount), 0), COUNT(*)) AS W
                     FROM tblKittyDT x GROUP BY x.HDid, x.Month) y) d ON d.HDid = h.id
    LEFT JOIN tblKittyMaster k ON k.KId = h.Kittyid
    LEFT JOIN tblCustomer c ON c.Cid = h.Customerid
  WHERE (NULLIF(Kid, '') IS NULL OR h.Kittyid = Kid) AND (NULLIF(MonthId, '') IS NULL OR d.Month = MonthId)
  GROUP BY h.Kittyid, k.KittyName, h.Customerid, IFNULL(c.Cname, h.Name), d.Month, b.PaymentType, b.RefNo
  ORDER BY h.Kittyid, d.Month, Name, b.PaymentType, b.RefNo;
END$$

-- Per kitty and instalment month: how many customers paid towards it and how much.
CREATE OR REPLACE PROCEDURE Sp_FetchKittyTotelCust(IN Kid VARCHAR(20))
BEGIN
  SELECT h.Kittyid AS KId, d.Month, k.KittyName, COUNT(DISTINCT h.Customerid) AS NoOfCustomer, SUM(d.Amount) AS Amount
  FROM tblKittyDT d
    JOIN tblKittyHD h ON h.id = d.HDid
    LEFT JOIN tblKittyMaster k ON k.KId = h.Kittyid
  WHERE NULLIF(Kid, '') IS NULL OR h.Kittyid = Kid
  GROUP BY h.Kittyid, k.KittyName, d.Month
  ORDER BY h.Kittyid, d.Month;
END$$

-- Each enrolled customer of the kitty in instalment month Month (every month of the kitty when
-- empty; none past its Duration): instalment due (Amount, one per member code), Paid towards that month and Balance.
CREATE OR REPLACE PROCEDURE Sp_FetchKittyMasterReport(IN Kid VARCHAR(20), IN Month VARCHAR(20))
BEGIN
  WITH RECURSIVE n AS (SELECT 1 AS No UNION ALL SELECT n.No + 1 FROM n WHERE n.No < 600),
  mem AS (SELECT m.KId, m.PartyID, COUNT(*) AS Codes, GROUP_CONCAT(m.Code ORDER BY m.ID) AS Code
          FROM tblKittyMain m WHERE NULLIF(Kid, '') IS NULL OR m.KId = Kid GROUP BY m.KId, m.PartyID),
  paid AS (SELECT h.Kittyid, h.Customerid, d.Month, SUM(d.Amount) AS Paid, MAX(h.Date) AS PaidDate
           FROM tblKittyDT d JOIN tblKittyHD h ON h.id = d.HDid
           WHERE NULLIF(Kid, '') IS NULL OR h.Kittyid = Kid GROUP BY h.Kittyid, h.Customerid, d.Month)
  SELECT k.KId, k.KittyName, n.No AS Month, DATE_ADD(k.SDate, INTERVAL n.No - 1 MONTH) AS DueDate, mem.PartyID,
    c.Cname AS Name, c.Mobile, mem.Code, mem.Codes * k.Installment AS Amount, IFNULL(p.Paid, 0) AS Paid,
    mem.Codes * k.Installment - IFNULL(p.Paid, 0) AS Balance, p.PaidDate
  FROM mem
    JOIN tblKittyMaster k ON k.KId = mem.KId
    JOIN n ON n.No <= k.Duration AND (NULLIF(Month, '') IS NULL OR n.No = Month)
    LEFT JOIN tblCustomer c ON c.Cid = mem.PartyID
    LEFT JOIN paid p ON p.Kittyid = mem.KId AND p.Customerid = mem.PartyID AND p.Month = n.No
  ORDER BY k.KId, n.No, mem.PartyID;
END$$

-- Customers enrolled per kitty between SDate and EDate (both included); a member row's SDate is
-- its enrolment date, else the kitty's start.
CREATE OR REPLACE PROCEDURE Sp_FetchKittyWiseMember(IN SDate VARCHAR(30), IN EDate VARCHAR(30))
BEGIN
  DECLARE vS DATE DEFAULT DATE(fnDate(SDate));
  DECLARE vE DATE DEFAULT DATE(fnDate(EDate));
  SELECT k.KittyName, COUNT(DISTINCT m.PartyID) AS NoOfCustomer
  FROM tblKittyMain m JOIN tblKittyMaster k ON k.KId = m.KId
  WHERE (vS IS NULL OR IFNULL(m.SDate, k.SDate) >= vS) AND (vE IS NULL OR IFNULL(m.SDate, k.SDate) <= vE)
  GROUP BY k.KId, k.KittyName
  ORDER BY k.KittyName, k.KId;
END$$

-- The collections of day Date (today when empty), all kitties, by payment mode.
CREATE OR REPLACE PROCEDURE Sp_FetchTodayPaymentModeWise(IN Date VARCHAR(30))
BEGIN
  DECLARE vD DATE DEFAULT IFNULL(DATE(fnDate(Date)), CURDATE());
  SELECT b.PaymentType, SUM(b.Amt) AS Amt
  FROM tblKittyBank b JOIN tblKittyHD h ON h.id = b.HDid
  WHERE h.Date = vD
  GROUP BY b.PaymentType
  ORDER BY b.PaymentType;
END$$

-- The kitty's collections from SDate to EDate (both included) by payment mode.
CREATE OR REPLACE PROCEDURE Sp_FetchPaymentModeWise(IN Kid VARCHAR(20), IN SDate VARCHAR(30), IN EDate VARCHAR(30))
BEGIN
  DECLARE vS DATE DEFAULT DATE(fnDate(SDate));
  DECLARE vE DATE DEFAULT DATE(fnDate(EDate));
  SELECT b.PaymentType, SUM(b.Amt) AS Amt
  FROM tblKittyBank b JOIN tblKittyHD h ON h.id = b.HDid
  WHERE (NULLIF(Kid, '') IS NULL OR h.Kittyid = Kid) AND (vS IS NULL OR h.Date >= vS) AND (vE IS NULL OR h.Date <= vE)
  GROUP BY b.PaymentType
  ORDER BY b.PaymentType;
END$$

-- The kitty's redeem entries whose Status is a cancellation (Cancel, Cancelled ...), with what the
-- customer paid into the kitty (Paid).
CREATE OR REPLACE PROCEDURE sp_FetchCancelReport(IN Kid VARCHAR(20))
BEGIN
  SELECT r.Id, r.KittyId, k.KittyName, r.PartyId, c.Cname AS Name, IFNULL(NULLIF(r.ContactNo, ''), c.Mobile) AS ContactNo,
    r.StartDate, r.RecAmt, r.Status, r.Mode, r.RefNo, r.RDate, r.RAmt, r.Remarks, r.RRemarks,
    (SELECT IFNULL(SUM(h.Amount), 0) FROM tblKittyHD h WHERE h.Kittyid = r.KittyId AND h.Customerid = r.PartyId) AS Paid
  FROM tblReadeem r
    LEFT JOIN tblKittyMaster k ON k.KId = r.KittyId
    LEFT JOIN tblCustomer c ON c.Cid = r.PartyId
  WHERE (NULLIF(Kid, '') IS NULL OR r.KittyId = Kid) AND r.Status LIKE 'Canc%'
  ORDER BY r.KittyId, r.RDate, r.Id;
END$$

-- The kitty's redeem entries other than cancellations, with what the customer paid into the kitty (Paid).
CREATE OR REPLACE PROCEDURE sp_FetchRedeemReport(IN Kid VARCHAR(20))
BEGIN
  SELECT r.Id, r.KittyId, k.KittyName, r.PartyId, c.Cname AS Name, IFNULL(NULLIF(r.ContactNo, ''), c.Mobile) AS ContactNo,
    r.StartDate, r.RecAmt, r.Status, r.Mode, r.RefNo, r.RDate, r.RAmt, r.Remarks, r.RRemarks,
    (SELECT IFNULL(SUM(h.Amount), 0) FROM tblKittyHD h WHERE h.Kittyid = r.KittyId AND h.Customerid = r.PartyId) AS Paid
  FROM tblReadeem r
    LEFT JOIN tblKittyMaster k ON k.KId = r.KittyId
    LEFT JOIN tblCustomer c ON c.Cid = r.PartyId
  WHERE (NULLIF(Kid, '') IS NULL OR r.KittyId = Kid) AND IFNULL(r.Status, '') NOT LIKE 'Canc%'
  ORDER BY r.KittyId, r.RDate, r.Id;
END$$

DELIMITER ;
