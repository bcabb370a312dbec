-- Purchases, purchase returns, sale returns, branch issues and branch receipts (dalPurchase,
-- dalPurReturn, dalSaleReturn, dalBRIssue, dalBRReceipt): a header with its lines.
-- One header table for the five kinds (VType), so a header ID is unique across kinds and the
-- lines, keyed by that ID only, never show under a header of another kind. This matters because
-- purchase-return and sale-return lines both arrive through sp_SaveSaleReturnDT.

CREATE OR REPLACE TABLE tblVoucherHD (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  VType VARCHAR(3) NOT NULL, -- PUR purchase, PRT purchase return, SRT sale return, BRI branch issue, BRR branch receipt
  ODate DATE NOT NULL,
  ODDate DATE,
  DebitAcc INT,
  Name VARCHAR(100),
  Address VARCHAR(250),
  TotalQty DECIMAL(18,3),
  Discount DECIMAL(18,2),
  GrossAmt DECIMAL(18,2),
  TaxAmt DECIMAL(18,2),
  NetAmt DECIMAL(18,2),
  Cash DECIMAL(18,2),
  CCAmt DECIMAL(18,2),
  ChqAmt DECIMAL(18,2),
  Balance DECIMAL(18,2),
  Staff INT,
  CreateUid INT,
  CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (VType, ODate)
);

CREATE OR REPLACE TABLE tblVoucherDT (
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

DELIMITER $$

-- Inserts a header of kind VT (dated today when no date is sent) and writes its ID back to OrderID.
CREATE OR REPLACE PROCEDURE trn_SaveVoucherHD(IN VT VARCHAR(3), IN PartyID VARCHAR(20), IN OrderDate VARCHAR(40),
  IN DelivryDate VARCHAR(40), IN CustomerName VARCHAR(100), IN BillingAdd VARCHAR(250), IN TotalQty VARCHAR(30),
  IN Discount VARCHAR(30), IN GrossAmt VARCHAR(30), IN TaxAmt VARCHAR(30), IN NetAmt VARCHAR(30), IN Cash VARCHAR(30),
  IN CCAmt VARCHAR(30), IN ChqAmt VARCHAR(30), IN Balance VARCHAR(30), IN StaffID VARCHAR(20), IN CreateUid VARCHAR(20),
  INOUT OrderID VARCHAR(50))
BEGIN
  INSERT INTO tblVoucherHD (VType, ODate, ODDate, DebitAcc, Name, Address, TotalQty, Discount, GrossAmt, TaxAmt, NetAmt,
    Cash, CCAmt, ChqAmt, Balance, Staff, CreateUid)
  VALUES (VT, IFNULL(DATE(fnDate(OrderDate)), CURDATE()), DATE(fnDate(DelivryDate)), NULLIF(PartyID, ''), CustomerName,
    BillingAdd, NULLIF(TotalQty, ''), NULLIF(Discount, ''), NULLIF(GrossAmt, ''), NULLIF(TaxAmt, ''), NULLIF(NetAmt, ''),
    NULLIF(Cash, ''), NULLIF(CCAmt, ''), NULLIF(ChqAmt, ''), NULLIF(Balance, ''), NULLIF(StaffID, ''), NULLIF(CreateUid, ''));
  SET OrderID = LAST_INSERT_ID();
END$$

CREATE OR REPLACE PROCEDURE trn_SaveVoucherDT(IN OrderID VARCHAR(50), IN Barcode VARCHAR(50), IN ItemId VARCHAR(20),
  IN Qty VARCHAR(30), IN Rate VARCHAR(30), IN TaxableValue VARCHAR(30), IN TotalAmount VARCHAR(30))
BEGIN
  INSERT INTO tblVoucherDT (OrderID, TagNo, ItemId, Qty, Rate, TaxableValue, TotalAmount)
  VALUES (OrderID, Barcode, NULLIF(ItemId, ''), NULLIF(Qty, ''), NULLIF(Rate, ''), NULLIF(TaxableValue, ''), NULLIF(TotalAmount, ''));
END$$

-- Headers of kind VT by Id and/or ODate range (inclusive); an empty filter means all. The 60 columns the DAL reads,
-- filled as sp_fetchSalesHD fills them (the document number is the header ID; phone and state are the party's).
CREATE OR REPLACE PROCEDURE trn_FetchVoucherHD(IN VT VARCHAR(3), IN Id VARCHAR(20), IN FromDate VARCHAR(40), IN ToDate VARCHAR(40))
BEGIN
  SELECT h.ID, h.ID AS ONo, h.ODate, h.ODDate, h.Name, h.Address, p.mobile AS Phone, h.GrossAmt, h.Discount, h.TaxAmt,
    h.NetAmt, h.DebitAcc, NULL AS OtherAmt, h.CreateUid, h.CreateDate, NULL AS EditUid, NULL AS EditDate, h.Staff,
    NULL AS Remarks, h.TotalQty, NULL AS TotalBag, NULL AS Status, h.ID AS InvoiceNo, DATE(h.CreateDate) AS IDate,
    TIME(h.CreateDate) AS ITime, h.Cash, NULL AS CardId, h.CCAmt, NULL AS ChqId, h.ChqAmt, h.Balance, NULL AS Prefix,
    NULL AS RecAmt, NULL AS OtherCharge, NULL AS Branchid, NULL AS Companyid, p.State, NULL AS Cess, NULL AS Commission,
    NULL AS ROff, NULL AS PartyBillNo, NULL AS IsExports, NULL AS Membership, NULL AS BillAmt, NULL AS BillDiscPerc,
    NULL AS BillDiscAmt, NULL AS PartyBal, h.VType, NULL AS FieldType1, NULL AS Field1, NULL AS FieldType2,
    NULL AS Field2, NULL AS FieldType3, NULL AS Field3, NULL AS FieldType4, NULL AS Field4, NULL AS Points,
    NULL AS Redeem, NULL AS PointRate, NULL AS PointValue
  FROM tblVoucherHD h LEFT JOIN tblAccLedger p ON p.Acc_Led_code = h.DebitAcc
  WHERE h.VType = VT
    AND (NULLIF(Id, '') IS NULL OR h.ID = Id)
    AND (DATE(fnDate(FromDate)) IS NULL OR h.ODate >= DATE(fnDate(FromDate)))
    AND (DATE(fnDate(ToDate)) IS NULL OR h.ODate <= DATE(fnDate(ToDate)))
  ORDER BY h.ODate, h.ID;
END$$

-- The lines of header OrderID when that header is of kind VT. The 42 columns the DAL reads, filled as
-- sp_fetchSalesDT fills them (item from tblItem; GST split by the party's state as in Sp_FetchOrderDetail_Print).
CREATE OR REPLACE PROCEDURE trn_FetchVoucherDT(IN VT VARCHAR(3), IN OrderID VARCHAR(50))
BEGIN
  DECLARE vLocal BOOLEAN DEFAULT fnGstLocal((SELECT h.DebitAcc FROM tblVoucherHD h WHERE h.ID = OrderID));
  SELECT d.Id, d.OrderID, d.TagNo, d.ItemId, i.Item_HSN_Code AS HSN, i.Item_Name AS ItemName, NULL AS Free,
    NULL AS ItemRemarks, NULL AS Size, NULL AS Bag, d.Qty, d.Rate, i.Item_MRP AS MRP, NULL AS DisPerc, NULL AS DisAmt,
    IF(vLocal, 'Local', 'Interstate') AS GSTType,
    ROUND((d.TotalAmount - d.TaxableValue) * 100 / NULLIF(d.TaxableValue, 0), 2) AS TaxRate,
    fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'C') AS CGST,
    fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'S') AS SGST,
    fnGstPart(vLocal, d.TotalAmount - d.TaxableValue, 'I') AS IGST, d.TotalAmount - d.TaxableValue AS TotalGST, d.TaxableValue,
    d.TotalAmount, NULL AS CreditAcc, NULL AS RecAmt, NULL AS PurPrice, NULL AS `Date`, d.OrderID AS ONo, NULL AS CessAmt,
    NULL AS CessPer, NULL AS CommAmt, NULL AS CommPer, NULL AS IsGarment, NULL AS IsExport, NULL AS MfgDate, NULL AS ExpDate,
    NULL AS LotNo, NULL AS RackNo, NULL AS BoxNo, NULL AS BoxSuq, NULL AS Disc2Per, NULL AS Disc2Amt
  FROM tblVoucherDT d JOIN tblVoucherHD h ON h.ID = d.OrderID AND h.VType = VT LEFT JOIN tblItem i ON i.Item_Id = d.ItemId
  WHERE d.OrderID = OrderID
  ORDER BY d.Id;
END$$

-- Purchases
CREATE OR REPLACE PROCEDURE sp_SavePurchaseHD(IN PartyID VARCHAR(20), IN OrderDate VARCHAR(40), IN DelivryDate VARCHAR(40),
  IN CustomerName VARCHAR(100), IN BillingAdd VARCHAR(250), IN TotalQty VARCHAR(30), IN Discount VARCHAR(30),
  IN GrossAmt VARCHAR(30), IN TaxAmt VARCHAR(30), IN NetAmt VARCHAR(30), IN Cash VARCHAR(30), IN CCAmt VARCHAR(30),
  IN ChqAmt VARCHAR(30), IN Balance VARCHAR(30), IN StaffID VARCHAR(20), IN CreateUid VARCHAR(20), INOUT OrderID VARCHAR(50))
BEGIN
  CALL trn_SaveVoucherHD('PUR', PartyID, OrderDate, DelivryDate, CustomerName, BillingAdd, TotalQty, Discount, GrossAmt,
    TaxAmt, NetAmt, Cash, CCAmt, ChqAmt, Balance, StaffID, CreateUid, OrderID);
END$$

CREATE OR REPLACE PROCEDURE sp_SavePurchaseDT(IN OrderID VARCHAR(50), IN Barcode VARCHAR(50), IN ItemId VARCHAR(20),
  IN Qty VARCHAR(30), IN Rate VARCHAR(30), IN TaxableValue VARCHAR(30), IN TotalAmount VARCHAR(30))
BEGIN
  CALL trn_SaveVoucherDT(OrderID, Barcode, ItemId, Qty, Rate, TaxableValue, TotalAmount);
END$$

-- The saved document: its header, then its lines.
CREATE OR REPLACE PROCEDURE sp_FetchPurchase_Invoice(IN InvoiceNo VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherHD('PUR', IFNULL(NULLIF(InvoiceNo, ''), '0'), NULL, NULL);
  CALL trn_FetchVoucherDT('PUR', InvoiceNo);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchPurchaseHD(IN Id VARCHAR(20), IN FromDate VARCHAR(40), IN ToDate VARCHAR(40))
BEGIN
  CALL trn_FetchVoucherHD('PUR', Id, FromDate, ToDate);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchPurchaseDT(IN OrderID VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherDT('PUR', OrderID);
END$$

-- Purchase returns (their lines are saved through sp_SaveSaleReturnDT, under the return's own ID)
CREATE OR REPLACE PROCEDURE sp_SavePurReturnHD(IN PartyID VARCHAR(20), IN OrderDate VARCHAR(40), IN DelivryDate VARCHAR(40),
  IN CustomerName VARCHAR(100), IN BillingAdd VARCHAR(250), IN TotalQty VARCHAR(30), IN Discount VARCHAR(30),
  IN GrossAmt VARCHAR(30), IN TaxAmt VARCHAR(30), IN NetAmt VARCHAR(30), IN Cash VARCHAR(30), IN CCAmt VARCHAR(30),
  IN ChqAmt VARCHAR(30), IN Balance VARCHAR(30), IN StaffID VARCHAR(20), IN CreateUid VARCHAR(20), INOUT OrderID VARCHAR(50))
BEGIN
  CALL trn_SaveVoucherHD('PRT', PartyID, OrderDate, DelivryDate, CustomerName, BillingAdd, TotalQty, Discount, GrossAmt,
    TaxAmt, NetAmt, Cash, CCAmt, ChqAmt, Balance, StaffID, CreateUid, OrderID);
END$$

CREATE OR REPLACE PROCEDURE sp_FetchPurRet_Invoice(IN InvoiceNo VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherHD('PRT', IFNULL(NULLIF(InvoiceNo, ''), '0'), NULL, NULL);
  CALL trn_FetchVoucherDT('PRT', InvoiceNo);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchPurReturnHD(IN Id VARCHAR(20), IN FromDate VARCHAR(40), IN ToDate VARCHAR(40))
BEGIN
  CALL trn_FetchVoucherHD('PRT', Id, FromDate, ToDate);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchPurReturnDT(IN OrderID VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherDT('PRT', OrderID);
END$$

-- Sale returns
CREATE OR REPLACE PROCEDURE sp_SaveSaleReturnHD(IN PartyID VARCHAR(20), IN OrderDate VARCHAR(40), IN DelivryDate VARCHAR(40),
  IN CustomerName VARCHAR(100), IN BillingAdd VARCHAR(250), IN TotalQty VARCHAR(30), IN Discount VARCHAR(30),
  IN GrossAmt VARCHAR(30), IN TaxAmt VARCHAR(30), IN NetAmt VARCHAR(30), IN Cash VARCHAR(30), IN CCAmt VARCHAR(30),
  IN ChqAmt VARCHAR(30), IN Balance VARCHAR(30), IN StaffID VARCHAR(20), IN CreateUid VARCHAR(20), INOUT OrderID VARCHAR(50))
BEGIN
  CALL trn_SaveVoucherHD('SRT', PartyID, OrderDate, DelivryDate, CustomerName, BillingAdd, TotalQty, Discount, GrossAmt,
    TaxAmt, NetAmt, Cash, CCAmt, ChqAmt, Balance, StaffID, CreateUid, OrderID);
END$$

-- Lines of a sale return or of a purchase return: the header ID alone tells which.
CREATE OR REPLACE PROCEDURE sp_SaveSaleReturnDT(IN OrderID VARCHAR(50), IN Barcode VARCHAR(50), IN ItemId VARCHAR(20),
  IN Qty VARCHAR(30), IN Rate VARCHAR(30), IN TaxableValue VARCHAR(30), IN TotalAmount VARCHAR(30))
BEGIN
  CALL trn_SaveVoucherDT(OrderID, Barcode, ItemId, Qty, Rate, TaxableValue, TotalAmount);
END$$

CREATE OR REPLACE PROCEDURE sp_FetchSR_Invoice(IN InvoiceNo VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherHD('SRT', IFNULL(NULLIF(InvoiceNo, ''), '0'), NULL, NULL);
  CALL trn_FetchVoucherDT('SRT', InvoiceNo);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchSRHD(IN Id VARCHAR(20), IN FromDate VARCHAR(40), IN ToDate VARCHAR(40))
BEGIN
  CALL trn_FetchVoucherHD('SRT', Id, FromDate, ToDate);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchSRDT(IN OrderID VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherDT('SRT', OrderID);
END$$

-- Branch issues
CREATE OR REPLACE PROCEDURE sp_SaveBRIssueHD(IN PartyID VARCHAR(20), IN OrderDate VARCHAR(40), IN DelivryDate VARCHAR(40),
  IN CustomerName VARCHAR(100), IN BillingAdd VARCHAR(250), IN TotalQty VARCHAR(30), IN Discount VARCHAR(30),
  IN GrossAmt VARCHAR(30), IN TaxAmt VARCHAR(30), IN NetAmt VARCHAR(30), IN Cash VARCHAR(30), IN CCAmt VARCHAR(30),
  IN ChqAmt VARCHAR(30), IN Balance VARCHAR(30), IN StaffID VARCHAR(20), IN CreateUid VARCHAR(20), INOUT OrderID VARCHAR(50))
BEGIN
  CALL trn_SaveVoucherHD('BRI', PartyID, OrderDate, DelivryDate, CustomerName, BillingAdd, TotalQty, Discount, GrossAmt,
    TaxAmt, NetAmt, Cash, CCAmt, ChqAmt, Balance, StaffID, CreateUid, OrderID);
END$$

CREATE OR REPLACE PROCEDURE sp_SaveBRIssueDT(IN OrderID VARCHAR(50), IN Barcode VARCHAR(50), IN ItemId VARCHAR(20),
  IN Qty VARCHAR(30), IN Rate VARCHAR(30), IN TaxableValue VARCHAR(30), IN TotalAmount VARCHAR(30))
BEGIN
  CALL trn_SaveVoucherDT(OrderID, Barcode, ItemId, Qty, Rate, TaxableValue, TotalAmount);
END$$

CREATE OR REPLACE PROCEDURE sp_FetchBRIssue_Invoice(IN InvoiceNo VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherHD('BRI', IFNULL(NULLIF(InvoiceNo, ''), '0'), NULL, NULL);
  CALL trn_FetchVoucherDT('BRI', InvoiceNo);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchBRIssueHD(IN Id VARCHAR(20), IN FromDate VARCHAR(40), IN ToDate VARCHAR(40))
BEGIN
  CALL trn_FetchVoucherHD('BRI', Id, FromDate, ToDate);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchBRIssueDT(IN OrderID VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherDT('BRI', OrderID);
END$$

-- Branch receipts
CREATE OR REPLACE PROCEDURE sp_SaveBRReceiptHD(IN PartyID VARCHAR(20), IN OrderDate VARCHAR(40), IN DelivryDate VARCHAR(40),
  IN CustomerName VARCHAR(100), IN BillingAdd VARCHAR(250), IN TotalQty VARCHAR(30), IN Discount VARCHAR(30),
  IN GrossAmt VARCHAR(30), IN TaxAmt VARCHAR(30), IN NetAmt VARCHAR(30), IN Cash VARCHAR(30), IN CCAmt VARCHAR(30),
  IN ChqAmt VARCHAR(30), IN Balance VARCHAR(30), IN StaffID VARCHAR(20), IN CreateUid VARCHAR(20), INOUT OrderID VARCHAR(50))
BEGIN
  CALL trn_SaveVoucherHD('BRR', PartyID, OrderDate, DelivryDate, CustomerName, BillingAdd, TotalQty, Discount, GrossAmt,
    TaxAmt, NetAmt, Cash, CCAmt, ChqAmt, Balance, StaffID, CreateUid, OrderID);
END$$

CREATE OR REPLACE PROCEDURE sp_SaveBRReceiptDT(IN OrderID VARCHAR(50), IN Barcode VARCHAR(50), IN ItemId VARCHAR(20),
  IN Qty VARCHAR(30), IN Rate VARCHAR(30), IN TaxableValue VARCHAR(30), IN TotalAmount VARCHAR(30))
BEGIN
  CALL trn_SaveVoucherDT(OrderID, Barcode, ItemId, Qty, Rate, TaxableValue, TotalAmount);
END$$

CREATE OR REPLACE PROCEDURE sp_FetchBRReceipt_Invoice(IN InvoiceNo VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherHD('BRR', IFNULL(NULLIF(InvoiceNo, ''), '0'), NULL, NULL);
  CALL trn_FetchVoucherDT('BRR', InvoiceNo);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchBRReceiptHD(IN Id VARCHAR(20), IN FromDate VARCHAR(40), IN ToDate VARCHAR(40))
BEGIN
  CALL trn_FetchVoucherHD('BRR', Id, FromDate, ToDate);
END$$

CREATE OR REPLACE PROCEDURE sp_fetchBRReceiptDT(IN OrderID VARCHAR(50))
BEGIN
  CALL trn_FetchVoucherDT('BRR', OrderID);
END$$

DELIMITER ;
