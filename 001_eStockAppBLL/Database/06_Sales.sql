-- Sales orders and their bills and reports (dalSale, dalReport), retailers' purchase invoices
-- (dalInvoiceData) and staff check-ins (dalAttendance).
-- An order's party is a ledger account (tblAccLedger, 02_Masters.sql), its staff tblStaff.Sid and
-- its line items tblItem.Item_Id (03_Items.sql).

CREATE OR REPLACE TABLE tblOrderHD (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  DebitAcc INT,
  ODate DATE NOT NULL,
  ODDate DATE,
  Name VARCHAR(150),
  Address VARCHAR(250),
  TotalQty DECIMAL(18,3),
  GrossAmt DECIMAL(18,2),
  Discount DECIMAL(18,2),
  TaxAmt DECIMAL(18,2),
  NetAmt DECIMAL(18,2),
  Cash DECIMAL(18,2),
  CardId VARCHAR(50),
  CCAmt DECIMAL(18,2),
  ChqId VARCHAR(50),
  ChqAmt DECIMAL(18,2),
  Balance DECIMAL(18,2),
  Staff INT,
  CreateUid INT,
  CreateDate DATETIME NOT NULL,
  KEY (ODate)
);

CREATE OR REPLACE TABLE tblOrderDT (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  OrderID INT NOT NULL,
  TagNo VARCHAR(50),
  ItemId INT,
  Qty DECIMAL(18,3),
  Rate DECIMAL(18,2),
  TaxableValue DECIMAL(18,2),
  TotalAmount DECIMAL(18,2),
  KEY (OrderID)
);

CREATE OR REPLACE TABLE tblDealer (
  DealerID INT AUTO_INCREMENT PRIMARY KEY,
  DealerName VARCHAR(150) NOT NULL
);
-- Seed: no route writes dealers, and a retailer's invoice names one (DealerID).
INSERT INTO tblDealer (DealerName) VALUES ('Shree Bullion Traders'), ('Kundan Jewels Wholesale'), ('Silver Line Suppliers');

CREATE OR REPLACE TABLE tblInvoiceData (
  InvoiceID INT AUTO_INCREMENT PRIMARY KEY,
  InvoiceDate DATE NOT NULL,
  DealerID INT,
  RetailerID VARCHAR(20),
  InvoiceNo VARCHAR(50) NOT NULL,
  InvoiceAmount DECIMAL(18,2),
  ItemQty INT,
  Remarks VARCHAR(250),
  InvoicePath VARCHAR(250),
  CreatedBy INT,
  CreatedOn DATETIME NOT NULL,
  UpdatedBy INT,
  UpdatedOn DATETIME,
  KEY (RetailerID, InvoiceDate),
  KEY (InvoiceNo)
);

CREATE OR REPLACE TABLE tblAttendance (
  AttendanceID INT AUTO_INCREMENT PRIMARY KEY,
  EmpID INT NOT NULL,
  AttendanceDate DATE NOT NULL,
  AttendanceTime TIME NOT NULL,
  workingPlace VARCHAR(100),
  WorkingArea VARCHAR(100),
  City VARCHAR(100),
  TransportMode VARCHAR(50),
  Transport VARCHAR(100),
  MeterReading DECIMAL(18,2),
  MeterImage LONGTEXT,
  Remarks VARCHAR(250),
  UserID INT,
  KEY (AttendanceDate),
  KEY (EmpID, AttendanceDate)
);

-- An invoice row as the InvoiceData fetches return it (clsInvoiceData names).
CREATE OR REPLACE VIEW vwSalesInvoiceData AS
  SELECT v.InvoiceID, v.InvoiceDate, v.DealerID, d.DealerName AS Dealer, v.RetailerID, v.InvoiceNo,
         v.InvoiceAmount, v.ItemQty, v.Remarks, v.InvoicePath, v.CreatedOn, v.CreatedBy, v.UpdatedOn, v.UpdatedBy
  FROM tblInvoiceData v LEFT JOIN tblDealer d ON d.DealerID = v.DealerID;

DELIMITER $$

-- Both save routes call this, each with its own subset of the parameters; the order date is today when not sent.
CREATE OR REPLACE PROCEDURE sp_savetblOrderHD(
  IN PartyID VARCHAR(20), IN OrderDate VARCHAR(30), IN DelivryDate VARCHAR(30), IN CustomerName VARCHAR(150),
  IN BillingAdd VARCHAR(250), IN TotalQty VARCHAR(30), IN Discount VARCHAR(30), IN GrossAmt VARCHAR(30),
  IN TaxAmt VARCHAR(30), IN NetAmt VARCHAR(30), IN Cash VARCHAR(30), IN CardId VARCHAR(50), IN CCAmt VARCHAR(30),
  IN ChqId VARCHAR(50), IN ChqAmt VARCHAR(30), IN Balance VARCHAR(30), IN StaffID VARCHAR(20), IN CreateUid VARCHAR(20),
  INOUT OrderID VARCHAR(50))
BEGIN
  INSERT INTO tblOrderHD (DebitAcc, ODate, ODDate, Name, Address, TotalQty, GrossAmt, Discount, TaxAmt, NetAmt,
                          Cash, CardId, CCAmt, ChqId, ChqAmt, Balance, Staff, CreateUid, CreateDate)
  VALUES (CAST(NULLIF(PartyID, '') AS INT), IFNULL(DATE(fnDate(OrderDate)), CURDATE()), DATE(fnDate(DelivryDate)),
          CustomerName, BillingAdd, CAST(NULLIF(TotalQty, '') AS DECIMAL(18,3)), CAST(NULLIF(GrossAmt, '') AS DECIMAL(18,2)),
          CAST(NULLIF(Discount, '') AS DECIMAL(18,2)), CAST(NULLIF(TaxAmt, '') AS DECIMAL(18,2)),
          CAST(NULLIF(NetAmt, '') AS DECIMAL(18,2)), CAST(NULLIF(Cash, '') AS DECIMAL(18,2)), NULLIF(CardId, ''),
          CAST(NULLIF(CCAmt, '') AS DECIMAL(18,2)), NULLIF(ChqId, ''), CAST(NULLIF(ChqAmt, '') AS DECIMAL(18,2)),
          CAST(NULLIF(Balance, '') AS DECIMAL(18,2)), CAST(NULLIF(StaffID, '') AS INT), CAST(NULLIF(CreateUid, '') AS INT), NOW());
  SET OrderID = LAST_INSERT_ID();
END$$

CREATE OR REPLACE PROCEDURE sp_SavetblOrderDT(
  IN OrderID VARCHAR(50), IN Barcode VARCHAR(50), IN ItemId VARCHAR(20), IN Qty VARCHAR(30), IN Rate VARCHAR(30),
  IN TaxableValue VARCHAR(30), IN TotalAmount VARCHAR(30))
BEGIN
  INSERT INTO tblOrderDT (OrderID, TagNo, ItemId, Qty, Rate, TaxableValue, TotalAmount)
  VALUES (CAST(OrderID AS INT), NULLIF(Barcode, ''), CAST(NULLIF(ItemId, '') AS INT), CAST(NULLIF(Qty, '') AS DECIMAL(18,3)),
          CAST(NULLIF(Rate, '') AS DECIMAL(18,2)), CAST(NULLIF(TaxableValue, '') AS DECIMAL(18,2)),
          CAST(NULLIF(TotalAmount, '') AS DECIMAL(18,2)));
END$$

-- Orders in the date range (an empty end is open), one row each.
CREATE OR REPLACE PROCEDURE Sp_FetchOrderDetail(IN FromDate VARCHAR(30), IN ToDate VARCHAR(30))
BEGIN
  SELECT h.ID, h.ODate AS OrderDate, h.ODDate AS DeliveryDate, h.DebitAcc, h.Name, h.Address, h.TotalQty, h.GrossAmt,
         h.Discount, h.TaxAmt, h.NetAmt, h.Cash, h.CardId, h.CCAmt, h.ChqId, h.ChqAmt, h.Balance,
         h.Staff AS StaffID, s.Sname AS StaffName, h.CreateUid, h.CreateDate
  FROM tblOrderHD h LEFT JOIN tblStaff s ON s.Sid = h.Staff
  WHERE h.ODate >= IFNULL(DATE(fnDate(FromDate)), h.ODate) AND h.ODate <= IFNULL(DATE(fnDate(ToDate)), h.ODate)
  ORDER BY h.ODate, h.ID;
END$$

-- The bill of one order (header ID): one row per line, the header repeated on each, with the line's
-- GST split (fnGstPart): GSTType 'Local' when the sale stays in the company's state (fnGstLocal), else
-- 'Interstate'.
CREATE OR REPLACE PROCEDURE Sp_FetchOrderDetail_Print(IN InvoiceNo VARCHAR(50))
BEGIN
  DECLARE vLocal BOOLEAN DEFAULT fnGstLocal((SELECT h.DebitAcc FROM tblOrderHD h WHERE h.ID = InvoiceNo));
  SELECT h.ID, h.ID AS InvoiceNo, h.ODate AS OrderDate, h.ODDate AS DeliveryDate, h.DebitAcc, h.Name, h.Address,
         p.mobile AS Phone, h.TotalQty, h.GrossAmt, h.Discount, h.TaxAmt, h.NetAmt, h.Cash, h.CardId, h.CCAmt, h.ChqId,
         h.ChqAmt, h.Balance, h.Staff AS StaffID, s.Sname AS StaffName, h.CreateDate,
         d.TagNo AS Barcode, d.ItemId, i.Item_Name AS ItemName, i.Item_HSN_Code AS HSN, d.Qty, d.Rate, d.TaxableValue,
         ROUND((d.TotalAmount - d.TaxableValue) * 100 / NULLIF(d.TaxableValue, 0), 2) AS TaxRate,
         d.TotalAmount - d.TaxableValue AS TotalGST, IF(vLocal, 'Local', 'Interstate') AS GSTType,
         fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'C') AS CGST,
         fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'S') AS SGST,
         fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'I') AS IGST, d.TotalAmount
  FROM tblOrderHD h
  JOIN tblOrderDT d ON d.OrderID = h.ID
  LEFT JOIN tblItem i ON i.Item_Id = d.ItemId
  LEFT JOIN tblStaff s ON s.Sid = h.Staff
  LEFT JOIN tblAccLedger p ON p.Acc_Led_code = h.DebitAcc
  WHERE h.ID = InvoiceNo
  ORDER BY d.Id;
END$$

CREATE OR REPLACE PROCEDURE sp_FetchOrder_Invoice(IN InvoiceNo VARCHAR(50))
BEGIN
  CALL Sp_FetchOrderDetail_Print(InvoiceNo);
END$$

-- The order's tax by rate; a line's tax is TotalAmount less TaxableValue, split as in Sp_FetchOrderDetail_Print.
CREATE OR REPLACE PROCEDURE Sp_fetchTaxDetail(IN OrderID VARCHAR(50))
BEGIN
  DECLARE vLocal BOOLEAN DEFAULT fnGstLocal((SELECT h.DebitAcc FROM tblOrderHD h WHERE h.ID = OrderID));
  SELECT t.TaxRate, SUM(t.TaxableValue) AS TaxableValue, SUM(t.CGST) AS CGST, SUM(t.SGST) AS SGST,
         SUM(t.IGST) AS IGST, SUM(t.TotalGST) AS TotalGST, SUM(t.TotalAmount) AS TotalAmount
  FROM (SELECT ROUND((d.TotalAmount - d.TaxableValue) * 100 / NULLIF(d.TaxableValue, 0), 2) AS TaxRate,
               d.TaxableValue, d.TotalAmount - d.TaxableValue AS TotalGST, d.TotalAmount,
               fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'C') AS CGST,
               fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'S') AS SGST,
               fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'I') AS IGST
        FROM tblOrderDT d WHERE d.OrderID = OrderID) t
  GROUP BY t.TaxRate
  ORDER BY t.TaxRate;
END$$

-- The 60 header columns dalSale.fetchSaleDetail reads; those the order does not hold are NULL.
CREATE OR REPLACE PROCEDURE sp_fetchSalesHD(IN FromDate VARCHAR(30), IN ToDate VARCHAR(30))
BEGIN
  SELECT h.ID, h.ID AS ONo, h.ODate, h.ODDate, h.Name, h.Address, p.mobile AS Phone, h.GrossAmt, h.Discount, h.TaxAmt,
         h.NetAmt, h.DebitAcc, NULL AS OtherAmt, h.CreateUid, h.CreateDate, NULL AS EditUid, NULL AS EditDate,
         h.Staff, NULL AS Remarks, h.TotalQty, NULL AS TotalBag, NULL AS Status, h.ID AS InvoiceNo,
         DATE(h.CreateDate) AS IDate, TIME(h.CreateDate) AS ITime, h.Cash, h.CardId, h.CCAmt, h.ChqId, h.ChqAmt,
         h.Balance, NULL AS Prefix, NULL AS RecAmt, NULL AS OtherCharge, NULL AS Branchid, NULL AS Companyid,
         p.State, NULL AS Cess, NULL AS Commission, NULL AS ROff, NULL AS PartyBillNo, NULL AS IsExports,
         NULL AS Membership, NULL AS BillAmt, NULL AS BillDiscPerc, NULL AS BillDiscAmt, NULL AS PartyBal,
         NULL AS VType, NULL AS FieldType1, NULL AS Field1, NULL AS FieldType2, NULL AS Field2, NULL AS FieldType3,
         NULL AS Field3, NULL AS FieldType4, NULL AS Field4, NULL AS Points, NULL AS Redeem, NULL AS PointRate,
         NULL AS PointValue
  FROM tblOrderHD h LEFT JOIN tblAccLedger p ON p.Acc_Led_code = h.DebitAcc
  WHERE h.ODate >= IFNULL(DATE(fnDate(FromDate)), h.ODate) AND h.ODate <= IFNULL(DATE(fnDate(ToDate)), h.ODate)
  ORDER BY h.ODate, h.ID;
END$$

-- The 42 line columns dalSale.fetchSaleDetail reads, the GST split as in Sp_FetchOrderDetail_Print;
-- those the line does not hold are NULL.
CREATE OR REPLACE PROCEDURE sp_fetchSalesDT(IN OrderID VARCHAR(50))
BEGIN
  DECLARE vLocal BOOLEAN DEFAULT fnGstLocal((SELECT h.DebitAcc FROM tblOrderHD h WHERE h.ID = OrderID));
  SELECT d.Id, d.OrderID, d.TagNo, d.ItemId, i.Item_HSN_Code AS HSN, i.Item_Name AS ItemName, NULL AS Free,
         NULL AS ItemRemarks, NULL AS Size, NULL AS Bag, d.Qty, d.Rate, i.Item_MRP AS MRP, NULL AS DisPerc,
         NULL AS DisAmt, ROUND((d.TotalAmount - d.TaxableValue) * 100 / NULLIF(d.TaxableValue, 0), 2) AS TaxRate,
         IF(vLocal, 'Local', 'Interstate') AS GSTType,
         fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'C') AS CGST,
         fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'S') AS SGST,
         fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'I') AS IGST, d.TotalAmount - d.TaxableValue AS TotalGST, d.TaxableValue,
         d.TotalAmount, NULL AS CreditAcc, NULL AS RecAmt, NULL AS PurPrice, NULL AS `Date`, d.OrderID AS ONo,
         NULL AS CessAmt, NULL AS CessPer, NULL AS CommAmt, NULL AS CommPer, NULL AS IsGarment, NULL AS IsExport,
         NULL AS MfgDate, NULL AS ExpDate, NULL AS LotNo, NULL AS RackNo, NULL AS BoxNo, NULL AS BoxSuq,
         NULL AS Disc2Per, NULL AS Disc2Amt
  FROM tblOrderDT d LEFT JOIN tblItem i ON i.Item_Id = d.ItemId
  WHERE d.OrderID = OrderID
  ORDER BY d.Id;
END$$

-- Net sales in the range by the party's state (the ledger's State holds the GST state code; '7' is '07');
-- an order with no party, or whose party has no state, counts under the company's state (fnCompanyState).
CREATE OR REPLACE PROCEDURE sp_fetchStateWiseSale(IN SDate VARCHAR(30), IN EDate VARCHAR(30))
BEGIN
  DECLARE vCo VARCHAR(2) DEFAULT fnCompanyState();
  SELECT st.StateCode, st.StateName, SUM(h.NetAmt) AS Amt
  FROM tblOrderHD h
  LEFT JOIN tblAccLedger p ON p.Acc_Led_code = h.DebitAcc
  JOIN tblState st ON st.StateCode = LPAD(IFNULL(NULLIF(TRIM(p.State), ''), vCo), 2, '0')
  WHERE h.ODate >= IFNULL(DATE(fnDate(SDate)), h.ODate) AND h.ODate <= IFNULL(DATE(fnDate(EDate)), h.ODate)
  GROUP BY st.StateCode, st.StateName
  ORDER BY st.StateName;
END$$

-- Net sales in the range by party, for the parties of one state (the state as in sp_fetchStateWiseSale);
-- orders with no party go by the order's customer name and address.
CREATE OR REPLACE PROCEDURE sp_fetchPartyWiseSale(IN SDate VARCHAR(30), IN EDate VARCHAR(30), IN StateId VARCHAR(20))
BEGIN
  DECLARE vCo VARCHAR(2) DEFAULT fnCompanyState();
  SELECT p.Acc_Led_code AS DebitAcc, IFNULL(p.Acc_Led_Name, h.Name) AS Name, IFNULL(p.addr1, h.Address) AS Address,
         p.mobile AS Phone, SUM(h.NetAmt) AS NetAmt
  FROM tblOrderHD h
  LEFT JOIN tblAccLedger p ON p.Acc_Led_code = h.DebitAcc
  WHERE LPAD(IFNULL(NULLIF(TRIM(p.State), ''), vCo), 2, '0') = LPAD(TRIM(StateId), 2, '0')
    AND h.ODate >= IFNULL(DATE(fnDate(SDate)), h.ODate) AND h.ODate <= IFNULL(DATE(fnDate(EDate)), h.ODate)
  GROUP BY p.Acc_Led_code, IFNULL(p.Acc_Led_Name, h.Name), IFNULL(p.addr1, h.Address), p.mobile
  ORDER BY IFNULL(p.Acc_Led_Name, h.Name);
END$$

-- One day's sales totals.
CREATE OR REPLACE PROCEDURE sp_fetchDailySummary(IN `Date` VARCHAR(30))
BEGIN
  SELECT DATE(fnDate(`Date`)) AS StartDate, COUNT(*) AS Bills, IFNULL(SUM(h.TotalQty), 0) AS TotalQty,
         IFNULL(SUM(h.GrossAmt), 0) AS GrossAmt, IFNULL(SUM(h.Discount), 0) AS Discount, IFNULL(SUM(h.TaxAmt), 0) AS TaxAmt,
         IFNULL(SUM(h.NetAmt), 0) AS NetAmt, IFNULL(SUM(h.Cash), 0) AS Cash, IFNULL(SUM(h.CCAmt), 0) AS CCAmt,
         IFNULL(SUM(h.ChqAmt), 0) AS ChqAmt, IFNULL(SUM(h.Balance), 0) AS Balance
  FROM tblOrderHD h
  WHERE h.ODate = DATE(fnDate(`Date`));
END$$

-- One month's sales totals.
CREATE OR REPLACE PROCEDURE sp_fetchMonthlySummary(IN `Month` VARCHAR(10), IN `Year` VARCHAR(10))
BEGIN
  SELECT CAST(NULLIF(`Month`, '') AS INT) AS `Month`, CAST(NULLIF(`Year`, '') AS INT) AS `Year`, COUNT(*) AS Bills,
         IFNULL(SUM(h.TotalQty), 0) AS TotalQty, IFNULL(SUM(h.GrossAmt), 0) AS GrossAmt,
         IFNULL(SUM(h.Discount), 0) AS Discount, IFNULL(SUM(h.TaxAmt), 0) AS TaxAmt, IFNULL(SUM(h.NetAmt), 0) AS NetAmt,
         IFNULL(SUM(h.Cash), 0) AS Cash, IFNULL(SUM(h.CCAmt), 0) AS CCAmt, IFNULL(SUM(h.ChqAmt), 0) AS ChqAmt,
         IFNULL(SUM(h.Balance), 0) AS Balance
  FROM tblOrderHD h
  WHERE MONTH(h.ODate) = CAST(NULLIF(`Month`, '') AS INT) AND YEAR(h.ODate) = CAST(NULLIF(`Year`, '') AS INT);
END$$

-- Inserts when InvoiceID is empty or 0, else updates that invoice; the id goes back in InvoiceID_temp.
CREATE OR REPLACE PROCEDURE sp_SaveInvoiceData(
  IN InvoiceID VARCHAR(20), IN InvoiceDate VARCHAR(30), IN DealerID VARCHAR(20), IN RetailerID VARCHAR(20),
  IN InvoiceNo VARCHAR(50), IN InvoiceAmount VARCHAR(30), IN ItemQty VARCHAR(20), IN Remarks VARCHAR(250),
  IN UserID VARCHAR(20), IN ImagePath VARCHAR(250), INOUT InvoiceID_temp VARCHAR(50))
BEGIN
  IF IFNULL(NULLIF(InvoiceID, ''), '0') = '0' THEN
    INSERT INTO tblInvoiceData (InvoiceDate, DealerID, RetailerID, InvoiceNo, InvoiceAmount, ItemQty, Remarks,
                                InvoicePath, CreatedBy, CreatedOn)
    VALUES (DATE(fnDate(InvoiceDate)), CAST(NULLIF(DealerID, '') AS INT), NULLIF(RetailerID, ''), InvoiceNo,
            CAST(NULLIF(InvoiceAmount, '') AS DECIMAL(18,2)), CAST(NULLIF(ItemQty, '') AS INT), Remarks, ImagePath,
            CAST(NULLIF(UserID, '') AS INT), NOW());
    SET InvoiceID_temp = LAST_INSERT_ID();
  ELSE
    UPDATE tblInvoiceData v
    SET v.InvoiceDate = DATE(fnDate(InvoiceDate)), v.DealerID = CAST(NULLIF(DealerID, '') AS INT),
        v.RetailerID = NULLIF(RetailerID, ''), v.InvoiceNo = InvoiceNo,
        v.InvoiceAmount = CAST(NULLIF(InvoiceAmount, '') AS DECIMAL(18,2)), v.ItemQty = CAST(NULLIF(ItemQty, '') AS INT),
        v.Remarks = Remarks, v.InvoicePath = ImagePath, v.UpdatedBy = CAST(NULLIF(UserID, '') AS INT), v.UpdatedOn = NOW()
    WHERE v.InvoiceID = InvoiceID;
    SET InvoiceID_temp = InvoiceID;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE sp_FetchInvoiceData_InvoiceID(IN InvoiceID VARCHAR(50))
BEGIN
  SELECT v.* FROM vwSalesInvoiceData v WHERE v.InvoiceID = InvoiceID;
END$$

-- One retailer's invoices in the date range (an empty end is open).
CREATE OR REPLACE PROCEDURE sp_FetchInvoiceData_DateRange(IN RetailerID VARCHAR(20), IN FromDate VARCHAR(30), IN ToDate VARCHAR(30))
BEGIN
  SELECT v.* FROM vwSalesInvoiceData v
  WHERE v.RetailerID = RetailerID
    AND v.InvoiceDate >= IFNULL(DATE(fnDate(FromDate)), v.InvoiceDate) AND v.InvoiceDate <= IFNULL(DATE(fnDate(ToDate)), v.InvoiceDate)
  ORDER BY v.InvoiceDate, v.InvoiceID;
END$$

-- Dealers whose name contains DealerName; all when it is empty.
CREATE OR REPLACE PROCEDURE sp_FetchDealer(IN DealerName VARCHAR(150))
BEGIN
  SELECT d.DealerID, d.DealerName AS Dealer FROM tblDealer d
  WHERE d.DealerName LIKE CONCAT('%', IFNULL(DealerName, ''), '%')
  ORDER BY d.DealerName;
END$$

CREATE OR REPLACE PROCEDURE Sp_fetchInvoiceData_Detail(IN InvoiceNo VARCHAR(50))
BEGIN
  SELECT v.* FROM vwSalesInvoiceData v WHERE v.InvoiceNo = InvoiceNo ORDER BY v.InvoiceID;
END$$

-- A check-in stamped with today's date and the time now; returns the saved row.
CREATE OR REPLACE PROCEDURE sp_SaveAttendance_IN(
  IN EmpID VARCHAR(20), IN workingPlace VARCHAR(100), IN WorkingArea VARCHAR(100), IN City VARCHAR(100),
  IN TransportMode VARCHAR(50), IN Transport VARCHAR(100), IN MeterReading VARCHAR(30), IN MeterImage LONGTEXT,
  IN Remarks VARCHAR(250), IN UserID VARCHAR(20))
BEGIN
  INSERT INTO tblAttendance (EmpID, AttendanceDate, AttendanceTime, workingPlace, WorkingArea, City, TransportMode,
                             Transport, MeterReading, MeterImage, Remarks, UserID)
  VALUES (CAST(NULLIF(EmpID, '') AS INT), CURDATE(), CURTIME(), workingPlace, WorkingArea, City, TransportMode,
          Transport, CAST(NULLIF(MeterReading, '') AS DECIMAL(18,2)), MeterImage, Remarks, CAST(NULLIF(UserID, '') AS INT));
  SELECT a.* FROM tblAttendance a WHERE a.AttendanceID = LAST_INSERT_ID();
END$$

CREATE OR REPLACE PROCEDURE sp_fetchAttendance_EmpID(IN EmpID VARCHAR(20), IN AttendanceDate VARCHAR(30))
BEGIN
  SELECT a.* FROM tblAttendance a
  WHERE a.EmpID = EmpID AND a.AttendanceDate = DATE(fnDate(AttendanceDate))
  ORDER BY a.AttendanceTime;
END$$

-- Everyone's check-ins from FromDate to ToDate, both included (an empty end is open).
CREATE OR REPLACE PROCEDURE sp_fetchEmployeeAttendance(IN FromDate VARCHAR(30), IN ToDate VARCHAR(30))
BEGIN
  SELECT a.* FROM tblAttendance a
  WHERE a.AttendanceDate >= IFNULL(DATE(fnDate(FromDate)), a.AttendanceDate)
    AND a.AttendanceDate <= IFNULL(DATE(fnDate(ToDate)), a.AttendanceDate)
  ORDER BY a.AttendanceDate, a.AttendanceTime, a.AttendanceID;
END$$

DELIMITER ;
