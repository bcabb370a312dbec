-- Masters: colours, categories, units, states, account groups, ledgers (parties and vendors), staff,
-- schemes, targets, schools and their class records, redeem entries, banners, team dashboard,
-- floors and zones.

DELIMITER $$

CREATE OR REPLACE FUNCTION fnMasters_Dec(x VARCHAR(40)) RETURNS DECIMAL(18,2) DETERMINISTIC
  RETURN CAST(NULLIF(TRIM(x), '') AS DECIMAL(18,2))$$

CREATE OR REPLACE FUNCTION fnMasters_Int(x VARCHAR(40)) RETURNS INT DETERMINISTIC
  RETURN CAST(NULLIF(TRIM(x), '') AS INT)$$

DELIMITER ;

CREATE OR REPLACE TABLE tblColor (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Color VARCHAR(100) NOT NULL,
  Code VARCHAR(50)
);

CREATE OR REPLACE TABLE tblCategory (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Category VARCHAR(100) NOT NULL,
  HSN VARCHAR(20),
  GST DECIMAL(18,2),
  CGST DECIMAL(18,2),
  SGST DECIMAL(18,2),
  IGST DECIMAL(18,2)
);

CREATE OR REPLACE TABLE tblUOM (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Unit VARCHAR(50) NOT NULL,
  Description VARCHAR(250)
);

CREATE OR REPLACE TABLE tblState (
  id INT AUTO_INCREMENT PRIMARY KEY,
  StateName VARCHAR(100) NOT NULL,
  StateCode VARCHAR(2) NOT NULL UNIQUE,
  StateShortName VARCHAR(5)
);

-- States and union territories with their GST state codes.
INSERT INTO tblState (StateCode, StateName, StateShortName) VALUES
('01','Jammu and Kashmir','JK'), ('02','Himachal Pradesh','HP'), ('03','Punjab','PB'),
('04','Chandigarh','CH'), ('05','Uttarakhand','UK'), ('06','Haryana','HR'), ('07','Delhi','DL'),
('08','Rajasthan','RJ'), ('09','Uttar Pradesh','UP'), ('10','Bihar','BR'), ('11','Sikkim','SK'),
('12','Arunachal Pradesh','AR'), ('13','Nagaland','NL'), ('14','Manipur','MN'), ('15','Mizoram','MZ'),
('16','Tripura','TR'), ('17','Meghalaya','ML'), ('18','Assam','AS'), ('19','West Bengal','WB'),
('20','Jharkhand','JH'), ('21','Odisha','OD'), ('22','Chhattisgarh','CG'), ('23','Madhya Pradesh','MP'),
('24','Gujarat','GJ'), ('26','Dadra and Nagar Haveli and Daman and Diu','DN'), ('27','Maharashtra','MH'),
('29','Karnataka','KA'), ('30','Goa','GA'), ('31','Lakshadweep','LD'), ('32','Kerala','KL'),
('33','Tamil Nadu','TN'), ('34','Puducherry','PY'), ('35','Andaman and Nicobar Islands','AN'),
('36','Telangana','TS'), ('37','Andhra Pradesh','AP'), ('38','Ladakh','LA'), ('97','Other Territory','OT');

CREATE OR REPLACE TABLE tblAccGroup (
  Acc_GrpCode INT PRIMARY KEY,
  Acc_Group VARCHAR(100) NOT NULL,
  Acc_Under INT NOT NULL DEFAULT 0,
  Acc_GroupNature VARCHAR(20) NOT NULL,
  isSystem TINYINT(1) NOT NULL DEFAULT 1
);

-- The primary groups and their subgroups (Acc_Under = parent, 0 = primary). Parties are filed
-- under Sundry Debtors, vendors under Sundry Creditors.
INSERT INTO tblAccGroup (Acc_GrpCode, Acc_Group, Acc_Under, Acc_GroupNature) VALUES
(1,'Capital Account',0,'Liabilities'), (2,'Loans (Liability)',0,'Liabilities'),
(3,'Current Liabilities',0,'Liabilities'), (4,'Fixed Assets',0,'Assets'), (5,'Investments',0,'Assets'),
(6,'Current Assets',0,'Assets'), (7,'Branch / Divisions',0,'Liabilities'), (8,'Misc. Expenses (Asset)',0,'Assets'),
(9,'Suspense A/c',0,'Liabilities'), (10,'Sales Accounts',0,'Income'), (11,'Purchase Accounts',0,'Expenses'),
(12,'Direct Incomes',0,'Income'), (13,'Direct Expenses',0,'Expenses'), (14,'Indirect Incomes',0,'Income'),
(15,'Indirect Expenses',0,'Expenses'), (16,'Reserves & Surplus',1,'Liabilities'), (17,'Bank OD A/c',2,'Liabilities'),
(18,'Secured Loans',2,'Liabilities'), (19,'Unsecured Loans',2,'Liabilities'), (20,'Duties & Taxes',3,'Liabilities'),
(21,'Provisions',3,'Liabilities'), (22,'Sundry Creditors',3,'Liabilities'), (23,'Stock-in-Hand',6,'Assets'),
(24,'Deposits (Asset)',6,'Assets'), (25,'Loans & Advances (Asset)',6,'Assets'), (26,'Sundry Debtors',6,'Assets'),
(27,'Cash-in-Hand',6,'Assets'), (28,'Bank Accounts',6,'Assets');

CREATE OR REPLACE TABLE tblAccLedger (
  Acc_Led_code INT AUTO_INCREMENT PRIMARY KEY,
  Acc_Led_Name VARCHAR(150) NOT NULL,
  Acc_Led_Prefix VARCHAR(20),
  Acc_Group_code INT,
  OpeningBalance DECIMAL(18,2),
  balancetype VARCHAR(10),
  CreditAmt DECIMAL(18,2),
  DebitAmt DECIMAL(18,2),
  addr1 VARCHAR(250), addr2 VARCHAR(250), addr3 VARCHAR(250),
  PinCode VARCHAR(10),
  mobile VARCHAR(20),
  phone1 VARCHAR(20),
  emailid VARCHAR(100),
  fax VARCHAR(20),
  PanNo VARCHAR(20),
  TinNo VARCHAR(30),
  TDSPerc DECIMAL(18,2),
  CST VARCHAR(30),
  StampNo VARCHAR(30),
  DORDER INT,
  ItemGrpId INT,
  AliasName VARCHAR(150),
  TrialCreditamt DECIMAL(18,2),
  TrialDebitAmt DECIMAL(18,2),
  BankOpening DECIMAL(18,2),
  BankopType VARCHAR(10),
  ExciseNo VARCHAR(30),
  State VARCHAR(50),
  Branchid INT,
  Srno INT,
  CreditLimit DECIMAL(18,2),
  PartyType VARCHAR(50),
  SName VARCHAR(100),
  TDSid INT,
  Bank VARCHAR(100),
  BankAdd VARCHAR(250),
  IFSC VARCHAR(20),
  AccNo VARCHAR(30),
  CINno VARCHAR(30),
  ShipAdd1 VARCHAR(250), ShipAdd2 VARCHAR(250), ShipAdd3 VARCHAR(250),
  DailyLimit DECIMAL(18,2),
  DOB DATE,
  Anniversary DATE,
  Membership VARCHAR(50),
  Age INT,
  Gender VARCHAR(10),
  Tpoint DECIMAL(18,2),
  Rpoint DECIMAL(18,2),
  DiscList VARCHAR(50),
  OPPoint DECIMAL(18,2),
  KEY (Acc_Group_code),
  KEY (AliasName)
);

CREATE OR REPLACE TABLE tblStaff (
  Sid INT AUTO_INCREMENT PRIMARY KEY,
  SType VARCHAR(50),
  Sname VARCHAR(100) NOT NULL,
  MobileNo VARCHAR(20),
  Commission DECIMAL(18,2),
  Iscanc TINYINT(1) NOT NULL DEFAULT 0
);

CREATE OR REPLACE TABLE tblScheme (
  SchemeId INT AUTO_INCREMENT PRIMARY KEY,
  SchemeName VARCHAR(150) NOT NULL,
  StartDate DATE,
  EndDate DATE,
  FileName VARCHAR(250),
  State VARCHAR(50),
  CompId INT,
  BranchId INT,
  CreateUid VARCHAR(50),
  CreateDate DATETIME,
  EditUid VARCHAR(50),
  EditDate DATETIME
);

CREATE OR REPLACE TABLE tblTarget (
  TargetId INT AUTO_INCREMENT PRIMARY KEY,
  StaffName VARCHAR(100),
  Designation VARCHAR(100),
  ZoneId INT,
  TargetAmt DECIMAL(18,2),
  ExPartyVisit INT,
  NewPartyVisit INT,
  OtherVisit INT,
  TotalVisitTarget INT,
  CompId INT,
  BranchId INT,
  CreateUid VARCHAR(50),
  CreateDate DATETIME,
  EditUid VARCHAR(50),
  EditDate DATETIME
);

CREATE OR REPLACE TABLE tblSchool (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  State VARCHAR(50),
  Region VARCHAR(100),
  Anchal VARCHAR(100),
  Cluster VARCHAR(100),
  SchoolCode VARCHAR(50) NOT NULL,
  Villege VARCHAR(100),
  Teacher VARCHAR(100),
  Boys INT,
  Girls INT,
  TotalStudent INT,
  DonorCode VARCHAR(50),
  DonorName VARCHAR(150),
  SchoolPeriodFrom DATE,
  SchoolPeriodTo DATE
);

-- One school's class record of a day (api/School/SaveAttandance).
CREATE OR REPLACE TABLE tblSchoolAttandance (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  DateStamp DATETIME,
  SchoolCode VARCHAR(50) NOT NULL,
  AttendanceGirl INT,
  AttendanceBoy INT,
  ClassStart VARCHAR(20),
  ClassDuration VARCHAR(20),
  SchoolImg LONGTEXT,
  Subject VARCHAR(100),
  AnySuggestion VARCHAR(500),
  GeoStamp VARCHAR(100),
  GeoCode VARCHAR(100),
  GeoAddress VARCHAR(500),
  KEY (SchoolCode)
);

CREATE OR REPLACE TABLE tblReadeem (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  PartyId INT,
  ContactNo VARCHAR(20),
  EmailId VARCHAR(100),
  KittyId INT,
  StartDate DATE,
  RecAmt DECIMAL(18,2),
  Remarks VARCHAR(250),
  Status VARCHAR(20),
  Mode VARCHAR(20),
  RefNo VARCHAR(50),
  RDate DATE,
  RAmt DECIMAL(18,2),
  RRemarks VARCHAR(250),
  BranchId INT,
  CompId INT,
  CreateUid VARCHAR(50),
  CreateDate DATETIME,
  EditUid VARCHAR(50),
  EditDate DATETIME
);

-- No route writes banners.
CREATE OR REPLACE TABLE tblBanner (
  BannerID INT AUTO_INCREMENT PRIMARY KEY,
  BannerNo INT,
  BannerDate DATE,
  BannerName VARCHAR(150),
  ImagePath VARCHAR(250),
  Createdby VARCHAR(50),
  CreatedOn DATETIME,
  isActive TINYINT(1) NOT NULL DEFAULT 1,
  UpdatedOn DATETIME,
  UpdatedBy VARCHAR(50)
);

CREATE OR REPLACE TABLE tblFloor (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  FloorName VARCHAR(100) NOT NULL,
  Description VARCHAR(250),
  BranchId INT,
  CompId INT,
  CreateUid VARCHAR(50),
  CreateDate DATETIME,
  EditUid VARCHAR(50),
  EditDate DATETIME
);

CREATE OR REPLACE TABLE tblZoneHD (
  ZoneId INT AUTO_INCREMENT PRIMARY KEY,
  ZoneName VARCHAR(100) NOT NULL,
  CompId INT,
  BranchId INT,
  CreateUid VARCHAR(50),
  CreateDate DATETIME,
  EditUid VARCHAR(50),
  EditDate DATETIME
);

CREATE OR REPLACE TABLE tblZoneDT (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  ZoneId INT NOT NULL,
  Area VARCHAR(100) NOT NULL,
  KEY (ZoneId)
);

DELIMITER $$

-- Colours ------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE Sp_fetchColor(IN ID VARCHAR(20))
BEGIN
  SELECT c.ID, c.Color, c.Code FROM tblColor c
  WHERE NULLIF(ID, '') IS NULL OR c.ID = ID ORDER BY c.ID;
END$$

CREATE OR REPLACE PROCEDURE Sp_SaveColor(IN ID VARCHAR(20), IN Color VARCHAR(100), IN Code VARCHAR(50))
BEGIN
  IF IFNULL(NULLIF(ID, ''), '0') = '0' THEN
    INSERT INTO tblColor (Color, Code) VALUES (Color, Code);
  ELSE
    UPDATE tblColor c SET c.Color = Color, c.Code = Code WHERE c.ID = ID;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteColor(IN ID VARCHAR(20))
BEGIN
  DELETE c FROM tblColor c WHERE c.ID = ID;
END$$

-- Categories ---------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE sp_fetchCategory(IN Id VARCHAR(20))
BEGIN
  SELECT c.Id, c.Category, c.HSN, c.GST, c.CGST, c.SGST, c.IGST FROM tblCategory c
  WHERE NULLIF(Id, '') IS NULL OR c.Id = Id ORDER BY c.Id;
END$$

CREATE OR REPLACE PROCEDURE sp_SaveCategory(IN Id VARCHAR(20), IN Category VARCHAR(100), IN HSN VARCHAR(20),
  IN GST VARCHAR(20), IN CGST VARCHAR(20), IN SGST VARCHAR(20), IN IGST VARCHAR(20))
BEGIN
  IF IFNULL(NULLIF(Id, ''), '0') = '0' THEN
    INSERT INTO tblCategory (Category, HSN, GST, CGST, SGST, IGST)
    VALUES (Category, HSN, fnMasters_Dec(GST), fnMasters_Dec(CGST), fnMasters_Dec(SGST), fnMasters_Dec(IGST));
  ELSE
    UPDATE tblCategory c SET c.Category = Category, c.HSN = HSN, c.GST = fnMasters_Dec(GST),
      c.CGST = fnMasters_Dec(CGST), c.SGST = fnMasters_Dec(SGST), c.IGST = fnMasters_Dec(IGST)
    WHERE c.Id = Id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteCategory(IN Id VARCHAR(20))
BEGIN
  DELETE c FROM tblCategory c WHERE c.Id = Id;
END$$

-- Units --------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE Sp_fetchUOM(IN Id VARCHAR(20))
BEGIN
  SELECT u.ID, u.Unit, u.Description FROM tblUOM u
  WHERE NULLIF(Id, '') IS NULL OR u.ID = Id ORDER BY u.ID;
END$$

CREATE OR REPLACE PROCEDURE sp_SaveUOM(IN Id VARCHAR(20), IN Unit VARCHAR(50), IN Description VARCHAR(250))
BEGIN
  IF IFNULL(NULLIF(Id, ''), '0') = '0' THEN
    INSERT INTO tblUOM (Unit, Description) VALUES (Unit, Description);
  ELSE
    UPDATE tblUOM u SET u.Unit = Unit, u.Description = Description WHERE u.ID = Id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteUOM(IN Id VARCHAR(20))
BEGIN
  DELETE u FROM tblUOM u WHERE u.ID = Id;
END$$

-- States and account groups (read-only, seeded) ----------------------------------------------

-- One state by its GST code ('7' matches '07'); every state when StateCode is empty.
CREATE OR REPLACE PROCEDURE Sp_fetchState(IN StateCode VARCHAR(10))
BEGIN
  SELECT s.id, s.StateName, s.StateCode, s.StateShortName FROM tblState s
  WHERE NULLIF(TRIM(StateCode), '') IS NULL OR s.StateCode = LPAD(TRIM(StateCode), 2, '0')
  ORDER BY s.StateCode;
END$$

CREATE OR REPLACE PROCEDURE Sp_fetchAccGroup(IN Acc_GrpCode VARCHAR(20))
BEGIN
  SELECT g.Acc_GrpCode, g.Acc_Group, g.Acc_Under, g.Acc_GroupNature, g.isSystem FROM tblAccGroup g
  WHERE NULLIF(Acc_GrpCode, '') IS NULL OR g.Acc_GrpCode = Acc_GrpCode ORDER BY g.Acc_GrpCode;
END$$

-- Ledger accounts (parties and vendors) ------------------------------------------------------

-- Inserts when Acc_LedCode is empty or 0, else updates that ledger, with every field as given; a
-- new ledger whose fields are refused is removed again, so a refused save leaves nothing.
CREATE OR REPLACE PROCEDURE sp_SaveParty(IN Acc_LedCode VARCHAR(20), IN Acc_Led_Name VARCHAR(150),
  IN Acc_Led_Prefix VARCHAR(20), IN Acc_Group_code VARCHAR(20), IN OpeningBalance VARCHAR(40),
  IN balancetype VARCHAR(10), IN CreditAmt VARCHAR(40), IN DebitAmt VARCHAR(40), IN addr1 VARCHAR(250),
  IN addr2 VARCHAR(250), IN addr3 VARCHAR(250), IN PinCode VARCHAR(10), IN mobile VARCHAR(20),
  IN phone1 VARCHAR(20), IN emailid VARCHAR(100), IN fax VARCHAR(20), IN PanNo VARCHAR(20),
  IN TinNo VARCHAR(30), IN TDSPerc VARCHAR(40), IN CST VARCHAR(30), IN StampNo VARCHAR(30),
  IN DORDER VARCHAR(20), IN ItemGrpId VARCHAR(20), IN AliasName VARCHAR(150), IN TrialCreditamt VARCHAR(40),
  IN TrialDebitAmt VARCHAR(40), IN BankOpening VARCHAR(40), IN BankopType VARCHAR(10), IN ExciseNo VARCHAR(30),
  IN State VARCHAR(50), IN Branchid VARCHAR(20), IN Srno VARCHAR(20), IN CreditLimit VARCHAR(40),
  IN PartyType VARCHAR(50), IN SName VARCHAR(100), IN TDSid VARCHAR(20), IN Bank VARCHAR(100),
  IN BankAdd VARCHAR(250), IN IFSC VARCHAR(20), IN AccNo VARCHAR(30), IN CINno VARCHAR(30),
  IN ShipAdd1 VARCHAR(250), IN ShipAdd2 VARCHAR(250), IN ShipAdd3 VARCHAR(250), IN DailyLimit VARCHAR(40),
  IN DOB VARCHAR(40), IN Anniversary VARCHAR(40), IN Membership VARCHAR(50), IN Age VARCHAR(20),
  IN Gender VARCHAR(10), IN Tpoint VARCHAR(40), IN Rpoint VARCHAR(40), IN DiscList VARCHAR(50),
  IN OPPoint VARCHAR(40))
BEGIN
  DECLARE vId INT DEFAULT fnMasters_Int(Acc_LedCode);
  DECLARE vNew INT;
  DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN DELETE l FROM tblAccLedger l WHERE l.Acc_Led_code = vNew; RESIGNAL; END;
  IF IFNULL(vId, 0) = 0 THEN
    INSERT INTO tblAccLedger (Acc_Led_Name) VALUES (Acc_Led_Name);
    SET vId = LAST_INSERT_ID(), vNew = vId;
  END IF;
  UPDATE tblAccLedger l SET l.Acc_Led_Name = Acc_Led_Name, l.Acc_Led_Prefix = Acc_Led_Prefix,
    l.Acc_Group_code = fnMasters_Int(Acc_Group_code), l.OpeningBalance = fnMasters_Dec(OpeningBalance),
    l.balancetype = balancetype, l.CreditAmt = fnMasters_Dec(CreditAmt), l.DebitAmt = fnMasters_Dec(DebitAmt),
    l.addr1 = addr1, l.addr2 = addr2, l.addr3 = addr3, l.PinCode = PinCode, l.mobile = mobile,
    l.phone1 = phone1, l.emailid = emailid, l.fax = fax, l.PanNo = PanNo, l.TinNo = TinNo,
    l.TDSPerc = fnMasters_Dec(TDSPerc), l.CST = CST, l.StampNo = StampNo, l.DORDER = fnMasters_Int(DORDER),
    l.ItemGrpId = fnMasters_Int(ItemGrpId), l.AliasName = AliasName,
    l.TrialCreditamt = fnMasters_Dec(TrialCreditamt), l.TrialDebitAmt = fnMasters_Dec(TrialDebitAmt),
    l.BankOpening = fnMasters_Dec(BankOpening), l.BankopType = BankopType, l.ExciseNo = ExciseNo,
    l.State = State, l.Branchid = fnMasters_Int(Branchid), l.Srno = fnMasters_Int(Srno),
    l.CreditLimit = fnMasters_Dec(CreditLimit), l.PartyType = PartyType, l.SName = SName,
    l.TDSid = fnMasters_Int(TDSid), l.Bank = Bank, l.BankAdd = BankAdd, l.IFSC = IFSC, l.AccNo = AccNo,
    l.CINno = CINno, l.ShipAdd1 = ShipAdd1, l.ShipAdd2 = ShipAdd2, l.ShipAdd3 = ShipAdd3,
    l.DailyLimit = fnMasters_Dec(DailyLimit), l.DOB = DATE(fnDate(DOB)),
    l.Anniversary = DATE(fnDate(Anniversary)), l.Membership = Membership, l.Age = fnMasters_Int(Age),
    l.Gender = Gender, l.Tpoint = fnMasters_Dec(Tpoint), l.Rpoint = fnMasters_Dec(Rpoint),
    l.DiscList = DiscList, l.OPPoint = fnMasters_Dec(OPPoint)
  WHERE l.Acc_Led_code = vId;
END$$

-- Ledgers of one group (or all) by code; both filters empty means every ledger.
CREATE OR REPLACE PROCEDURE sp_fetchParty(IN Acc_LedCode VARCHAR(20), IN Acc_GroupCode VARCHAR(20))
BEGIN
  SELECT l.* FROM tblAccLedger l
  WHERE (NULLIF(Acc_LedCode, '') IS NULL OR l.Acc_Led_code = Acc_LedCode)
    AND (NULLIF(Acc_GroupCode, '') IS NULL OR l.Acc_Group_code = Acc_GroupCode)
  ORDER BY l.Acc_Led_Name;
END$$

CREATE OR REPLACE PROCEDURE sp_fetchParty_Ledger(IN GroupCode VARCHAR(20))
BEGIN
  SELECT l.* FROM tblAccLedger l
  WHERE NULLIF(GroupCode, '') IS NULL OR l.Acc_Group_code = GroupCode
  ORDER BY l.Acc_Led_Name;
END$$

-- Parties (ledgers under Sundry Debtors) whose alias contains AliasName; all when it is empty.
CREATE OR REPLACE PROCEDURE sp_fetchParty_Search(IN AliasName VARCHAR(150))
BEGIN
  SELECT l.* FROM tblAccLedger l JOIN tblAccGroup g ON g.Acc_GrpCode = l.Acc_Group_code
  WHERE g.Acc_Group = 'Sundry Debtors' AND (NULLIF(AliasName, '') IS NULL OR l.AliasName LIKE CONCAT('%', AliasName, '%'))
  ORDER BY l.AliasName;
END$$

-- Vendors (ledgers under Sundry Creditors) whose alias contains AliasName; all when it is empty.
CREATE OR REPLACE PROCEDURE sp_fetchVendor_Search(IN AliasName VARCHAR(150))
BEGIN
  SELECT l.* FROM tblAccLedger l JOIN tblAccGroup g ON g.Acc_GrpCode = l.Acc_Group_code
  WHERE g.Acc_Group = 'Sundry Creditors' AND (NULLIF(AliasName, '') IS NULL OR l.AliasName LIKE CONCAT('%', AliasName, '%'))
  ORDER BY l.AliasName;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteAccLedger(IN Acc_LedCode VARCHAR(20))
BEGIN
  DELETE l FROM tblAccLedger l WHERE l.Acc_Led_code = Acc_LedCode;
END$$

-- Staff (a delete cancels: Iscanc = 1, so attendance and sales keep their staff) -----------

CREATE OR REPLACE PROCEDURE sp_fetchStaff(IN StaffId VARCHAR(20))
BEGIN
  SELECT s.Sid, s.SType, s.Sname, s.MobileNo, s.Commission, s.Iscanc FROM tblStaff s
  WHERE s.Iscanc = 0 AND (NULLIF(StaffId, '') IS NULL OR s.Sid = StaffId) ORDER BY s.Sid;
END$$

CREATE OR REPLACE PROCEDURE sp_SaveStaff(IN Sid VARCHAR(20), IN SType VARCHAR(50), IN Sname VARCHAR(100),
  IN MobileNo VARCHAR(20), IN Commission VARCHAR(40))
BEGIN
  IF IFNULL(NULLIF(Sid, ''), '0') = '0' THEN
    INSERT INTO tblStaff (SType, Sname, MobileNo, Commission) VALUES (SType, Sname, MobileNo, fnMasters_Dec(Commission));
  ELSE
    UPDATE tblStaff s SET s.SType = SType, s.Sname = Sname, s.MobileNo = MobileNo,
      s.Commission = fnMasters_Dec(Commission) WHERE s.Sid = Sid;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteStaff(IN Sid VARCHAR(20))
BEGIN
  UPDATE tblStaff s SET s.Iscanc = 1 WHERE s.Sid = Sid;
END$$

-- Team dashboard: each active staff member with the first check-in of that date, if any.
CREATE OR REPLACE PROCEDURE sp_fetchTeamDashboard(IN `Date` VARCHAR(40))
BEGIN
  DECLARE vDate DATE DEFAULT DATE(fnDate(`Date`));
  SELECT s.Sid, s.Sname, s.SType, s.MobileNo, vDate AS AttendanceDate,
    IF(a.AttendanceID IS NULL, 0, 1) AS IsPresent, a.AttendanceTime, a.workingPlace, a.WorkingArea, a.City
  FROM tblStaff s
  LEFT JOIN (SELECT t.EmpID, MIN(t.AttendanceID) AS FirstId FROM tblAttendance t
             WHERE t.AttendanceDate = vDate GROUP BY t.EmpID) f ON f.EmpID = s.Sid
  LEFT JOIN tblAttendance a ON a.AttendanceID = f.FirstId
  WHERE s.Iscanc = 0 AND vDate IS NOT NULL
  ORDER BY s.Sname;
END$$

-- Schemes ------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE Sp_fetchScheme(IN SchemeId VARCHAR(20))
BEGIN
  SELECT s.SchemeId, s.SchemeName, s.StartDate, s.EndDate, s.FileName, s.State, s.CompId, s.BranchId,
    s.CreateUid, s.CreateDate, s.EditUid, s.EditDate
  FROM tblScheme s WHERE NULLIF(SchemeId, '') IS NULL OR s.SchemeId = SchemeId ORDER BY s.SchemeId;
END$$

-- Inserts when SchemeId is empty or 0, else updates it (the Create fields stay as first saved).
CREATE OR REPLACE PROCEDURE Sp_SaveScheme(IN SchemeId VARCHAR(20), IN SchemeName VARCHAR(150),
  IN StartDate VARCHAR(40), IN EndDate VARCHAR(40), IN FileName VARCHAR(250), IN State VARCHAR(50),
  IN CompId VARCHAR(20), IN BranchId VARCHAR(20), IN CreateUid VARCHAR(50), IN CreateDate VARCHAR(40),
  IN EditUid VARCHAR(50), IN EditDate VARCHAR(40))
BEGIN
  IF IFNULL(NULLIF(SchemeId, ''), '0') = '0' THEN
    INSERT INTO tblScheme (SchemeName, StartDate, EndDate, FileName, State, CompId, BranchId,
      CreateUid, CreateDate, EditUid, EditDate)
    VALUES (SchemeName, DATE(fnDate(StartDate)), DATE(fnDate(EndDate)), FileName, State,
      fnMasters_Int(CompId), fnMasters_Int(BranchId), CreateUid, fnDate(CreateDate), EditUid,
      fnDate(EditDate));
  ELSE
    UPDATE tblScheme s SET s.SchemeName = SchemeName, s.StartDate = DATE(fnDate(StartDate)),
      s.EndDate = DATE(fnDate(EndDate)), s.FileName = FileName, s.State = State,
      s.CompId = fnMasters_Int(CompId), s.BranchId = fnMasters_Int(BranchId), s.EditUid = EditUid,
      s.EditDate = fnDate(EditDate)
    WHERE s.SchemeId = SchemeId;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteScheme(IN SchemeId VARCHAR(20))
BEGIN
  DELETE s FROM tblScheme s WHERE s.SchemeId = SchemeId;
END$$

-- Targets ------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE Sp_FetchTarget(IN TargetId VARCHAR(20))
BEGIN
  SELECT t.TargetId, t.StaffName, t.Designation, t.ZoneId, t.TargetAmt, t.ExPartyVisit, t.NewPartyVisit,
    t.OtherVisit, t.TotalVisitTarget, t.CompId, t.BranchId, t.CreateUid, t.CreateDate, t.EditUid, t.EditDate
  FROM tblTarget t WHERE NULLIF(TargetId, '') IS NULL OR t.TargetId = TargetId ORDER BY t.TargetId;
END$$

-- Inserts when TargetId is empty or 0, else updates it (the Create fields stay as first saved).
CREATE OR REPLACE PROCEDURE Sp_SaveTarget(IN TargetId VARCHAR(20), IN StaffName VARCHAR(100),
  IN Designation VARCHAR(100), IN ZoneId VARCHAR(20), IN TargetAmt VARCHAR(40), IN ExPartyVisit VARCHAR(20),
  IN NewPartyVisit VARCHAR(20), IN OtherVisit VARCHAR(20), IN TotalVisitTarget VARCHAR(20),
  IN CompId VARCHAR(20), IN BranchId VARCHAR(20), IN CreateUid VARCHAR(50), IN CreateDate VARCHAR(40),
  IN EditUid VARCHAR(50), IN EditDate VARCHAR(40))
BEGIN
  IF IFNULL(NULLIF(TargetId, ''), '0') = '0' THEN
    INSERT INTO tblTarget (StaffName, Designation, ZoneId, TargetAmt, ExPartyVisit, NewPartyVisit, OtherVisit,
      TotalVisitTarget, CompId, BranchId, CreateUid, CreateDate, EditUid, EditDate)
    VALUES (StaffName, Designation, fnMasters_Int(ZoneId), fnMasters_Dec(TargetAmt), fnMasters_Int(ExPartyVisit),
      fnMasters_Int(NewPartyVisit), fnMasters_Int(OtherVisit), fnMasters_Int(TotalVisitTarget),
      fnMasters_Int(CompId), fnMasters_Int(BranchId), CreateUid, fnDate(CreateDate), EditUid,
      fnDate(EditDate));
  ELSE
    UPDATE tblTarget t SET t.StaffName = StaffName, t.Designation = Designation, t.ZoneId = fnMasters_Int(ZoneId),
      t.TargetAmt = fnMasters_Dec(TargetAmt), t.ExPartyVisit = fnMasters_Int(ExPartyVisit),
      t.NewPartyVisit = fnMasters_Int(NewPartyVisit), t.OtherVisit = fnMasters_Int(OtherVisit),
      t.TotalVisitTarget = fnMasters_Int(TotalVisitTarget), t.CompId = fnMasters_Int(CompId),
      t.BranchId = fnMasters_Int(BranchId), t.EditUid = EditUid, t.EditDate = fnDate(EditDate)
    WHERE t.TargetId = TargetId;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteTarget(IN TargetId VARCHAR(20))
BEGIN
  DELETE t FROM tblTarget t WHERE t.TargetId = TargetId;
END$$

-- Schools and their class records ------------------------------------------------------------

-- Inserts when Id is empty or 0, else updates that school.
CREATE OR REPLACE PROCEDURE sp_SaveSchool(IN Id VARCHAR(20), IN State VARCHAR(50), IN Region VARCHAR(100),
  IN Anchal VARCHAR(100), IN Cluster VARCHAR(100), IN SchoolCode VARCHAR(50), IN Villege VARCHAR(100),
  IN Teacher VARCHAR(100), IN Boys VARCHAR(20), IN Girls VARCHAR(20), IN TotalStudent VARCHAR(20),
  IN DonorCode VARCHAR(50), IN DonorName VARCHAR(150), IN SchoolPeriodFrom VARCHAR(40), IN SchoolPeriodTo VARCHAR(40))
BEGIN
  IF IFNULL(NULLIF(Id, ''), '0') = '0' THEN
    INSERT INTO tblSchool (State, Region, Anchal, Cluster, SchoolCode, Villege, Teacher, Boys, Girls,
      TotalStudent, DonorCode, DonorName, SchoolPeriodFrom, SchoolPeriodTo)
    VALUES (State, Region, Anchal, Cluster, SchoolCode, Villege, Teacher, fnMasters_Int(Boys), fnMasters_Int(Girls),
      fnMasters_Int(TotalStudent), DonorCode, DonorName, DATE(fnDate(SchoolPeriodFrom)),
      DATE(fnDate(SchoolPeriodTo)));
  ELSE
    UPDATE tblSchool s SET s.State = State, s.Region = Region, s.Anchal = Anchal, s.Cluster = Cluster,
      s.SchoolCode = SchoolCode, s.Villege = Villege, s.Teacher = Teacher, s.Boys = fnMasters_Int(Boys),
      s.Girls = fnMasters_Int(Girls), s.TotalStudent = fnMasters_Int(TotalStudent), s.DonorCode = DonorCode,
      s.DonorName = DonorName, s.SchoolPeriodFrom = DATE(fnDate(SchoolPeriodFrom)),
      s.SchoolPeriodTo = DATE(fnDate(SchoolPeriodTo))
    WHERE s.Id = Id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE sp_SaveAttandance(IN DateStamp VARCHAR(40), IN SchoolCode VARCHAR(50),
  IN AttendanceGirl VARCHAR(20), IN AttendanceBoy VARCHAR(20), IN ClassStart VARCHAR(20),
  IN ClassDuration VARCHAR(20), IN SchoolImg LONGTEXT, IN Subject VARCHAR(100), IN AnySuggestion VARCHAR(500),
  IN GeoStamp VARCHAR(100), IN GeoCode VARCHAR(100), IN GeoAddress VARCHAR(500))
BEGIN
  INSERT INTO tblSchoolAttandance (DateStamp, SchoolCode, AttendanceGirl, AttendanceBoy, ClassStart,
    ClassDuration, SchoolImg, Subject, AnySuggestion, GeoStamp, GeoCode, GeoAddress)
  VALUES (fnDate(DateStamp), SchoolCode, fnMasters_Int(AttendanceGirl), fnMasters_Int(AttendanceBoy),
    ClassStart, ClassDuration, SchoolImg, Subject, AnySuggestion, GeoStamp, GeoCode, GeoAddress);
END$$

-- Redeem entries -----------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE Sp_FetchReadeem(IN Id VARCHAR(20))
BEGIN
  SELECT r.Id, r.PartyId, r.ContactNo, r.EmailId, r.KittyId, r.StartDate, r.RecAmt, r.Remarks, r.Status,
    r.Mode, r.RefNo, r.RDate, r.RAmt, r.RRemarks, r.BranchId, r.CompId, r.CreateUid, r.CreateDate,
    r.EditUid, r.EditDate
  FROM tblReadeem r WHERE NULLIF(Id, '') IS NULL OR r.Id = Id ORDER BY r.Id;
END$$

-- Inserts when Id is empty or 0, else updates it (the Create fields stay as first saved).
CREATE OR REPLACE PROCEDURE Sp_SaveReadeem(IN Id VARCHAR(20), IN PartyId VARCHAR(20), IN ContactNo VARCHAR(20),
  IN EmailId VARCHAR(100), IN KittyId VARCHAR(20), IN StartDate VARCHAR(40), IN RecAmt VARCHAR(40),
  IN Remarks VARCHAR(250), IN Status VARCHAR(20), IN Mode VARCHAR(20), IN RefNo VARCHAR(50), IN RDate VARCHAR(40),
  IN RAmt VARCHAR(40), IN RRemarks VARCHAR(250), IN BranchId VARCHAR(20), IN CompId VARCHAR(20),
  IN CreateUid VARCHAR(50), IN CreateDate VARCHAR(40), IN EditUid VARCHAR(50), IN EditDate VARCHAR(40))
BEGIN
  IF IFNULL(NULLIF(Id, ''), '0') = '0' THEN
    INSERT INTO tblReadeem (PartyId, ContactNo, EmailId, KittyId, StartDate, RecAmt, Remarks, Status, Mode,
      RefNo, RDate, RAmt, RRemarks, BranchId, CompId, CreateUid, CreateDate, EditUid, EditDate)
    VALUES (fnMasters_Int(PartyId), ContactNo, EmailId, fnMasters_Int(KittyId), DATE(fnDate(StartDate)),
      fnMasters_Dec(RecAmt), Remarks, Status, Mode, RefNo, DATE(fnDate(RDate)), fnMasters_Dec(RAmt),
      RRemarks, fnMasters_Int(BranchId), fnMasters_Int(CompId), CreateUid, fnDate(CreateDate),
      EditUid, fnDate(EditDate));
  ELSE
    UPDATE tblReadeem r SET r.PartyId = fnMasters_Int(PartyId), r.ContactNo = ContactNo, r.EmailId = EmailId,
      r.KittyId = fnMasters_Int(KittyId), r.StartDate = DATE(fnDate(StartDate)),
      r.RecAmt = fnMasters_Dec(RecAmt), r.Remarks = Remarks, r.Status = Status, r.Mode = Mode, r.RefNo = RefNo,
      r.RDate = DATE(fnDate(RDate)), r.RAmt = fnMasters_Dec(RAmt), r.RRemarks = RRemarks,
      r.BranchId = fnMasters_Int(BranchId), r.CompId = fnMasters_Int(CompId), r.EditUid = EditUid,
      r.EditDate = fnDate(EditDate)
    WHERE r.Id = Id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteReadeem(IN Id VARCHAR(20))
BEGIN
  DELETE r FROM tblReadeem r WHERE r.Id = Id;
END$$

-- Banners ------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE sp_fetchBanner()
BEGIN
  SELECT b.BannerID, b.BannerNo, b.BannerDate, b.BannerName, b.ImagePath, b.Createdby, b.CreatedOn,
    b.isActive, b.UpdatedOn, b.UpdatedBy
  FROM tblBanner b WHERE b.isActive = 1 ORDER BY b.BannerNo, b.BannerID;
END$$

-- Floors -------------------------------------------------------------------------------------

CREATE OR REPLACE PROCEDURE Sp_fetchFloor(IN Id VARCHAR(20))
BEGIN
  SELECT f.Id, f.FloorName, f.Description, f.BranchId, f.CompId, f.CreateUid, f.CreateDate, f.EditUid, f.EditDate
  FROM tblFloor f WHERE NULLIF(Id, '') IS NULL OR f.Id = Id ORDER BY f.Id;
END$$

-- Inserts when Id is empty or 0, else updates it (the Create fields stay as first saved).
CREATE OR REPLACE PROCEDURE Sp_SaveFloor(IN Id VARCHAR(20), IN FloorName VARCHAR(100), IN Description VARCHAR(250),
  IN BranchId VARCHAR(20), IN CompId VARCHAR(20), IN CreateUid VARCHAR(50), IN CreateDate VARCHAR(40),
  IN EditUid VARCHAR(50), IN EditDate VARCHAR(40))
BEGIN
  IF IFNULL(NULLIF(Id, ''), '0') = '0' THEN
    INSERT INTO tblFloor (FloorName, Description, BranchId, CompId, CreateUid, CreateDate, EditUid, EditDate)
    VALUES (FloorName, Description, fnMasters_Int(BranchId), fnMasters_Int(CompId), CreateUid,
      fnDate(CreateDate), EditUid, fnDate(EditDate));
  ELSE
    UPDATE tblFloor f SET f.FloorName = FloorName, f.Description = Description, f.BranchId = fnMasters_Int(BranchId),
      f.CompId = fnMasters_Int(CompId), f.EditUid = EditUid, f.EditDate = fnDate(EditDate)
    WHERE f.Id = Id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteFloor(IN Id VARCHAR(20))
BEGIN
  DELETE f FROM tblFloor f WHERE f.Id = Id;
END$$

-- Zones (header and areas; dalZone.SaveZone runs HD then DT in one transaction) ---------------

-- Inserts when ZoneId is empty or 0, else updates it and clears its areas (the caller sends
-- them all again), refusing a zone that does not exist; the zone's id goes back in HdId.
CREATE OR REPLACE PROCEDURE sp_SaveZoneHD(IN ZoneId VARCHAR(20), IN ZoneName VARCHAR(100), IN CompId VARCHAR(20),
  IN BranchId VARCHAR(20), IN CreateUid VARCHAR(50), IN CreateDate VARCHAR(40), IN EditUid VARCHAR(50),
  IN EditDate VARCHAR(40), INOUT HdId VARCHAR(50))
BEGIN
  IF IFNULL(NULLIF(ZoneId, ''), '0') = '0' THEN
    INSERT INTO tblZoneHD (ZoneName, CompId, BranchId, CreateUid, CreateDate, EditUid, EditDate)
    VALUES (ZoneName, fnMasters_Int(CompId), fnMasters_Int(BranchId), CreateUid, fnDate(CreateDate),
      EditUid, fnDate(EditDate));
    SET HdId = LAST_INSERT_ID();
  ELSE
    IF NOT EXISTS (SELECT 1 FROM tblZoneHD z WHERE z.ZoneId = ZoneId) THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Zone not found'; END IF;
    UPDATE tblZoneHD z SET z.ZoneName = ZoneName, z.CompId = fnMasters_Int(CompId),
      z.BranchId = fnMasters_Int(BranchId), z.EditUid = EditUid, z.EditDate = fnDate(EditDate)
    WHERE z.ZoneId = ZoneId;
    DELETE d FROM tblZoneDT d WHERE d.ZoneId = ZoneId;
    SET HdId = ZoneId;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE sp_SaveZoneDT(IN ZoneId VARCHAR(20), IN Area VARCHAR(100))
BEGIN
  INSERT INTO tblZoneDT (ZoneId, Area) VALUES (ZoneId, Area);
END$$

CREATE OR REPLACE PROCEDURE Sp_FetchZoneHd(IN ZoneId VARCHAR(20))
BEGIN
  SELECT z.ZoneId, z.ZoneName, z.CompId, z.BranchId, z.CreateUid, z.CreateDate, z.EditUid, z.EditDate
  FROM tblZoneHD z WHERE NULLIF(ZoneId, '') IS NULL OR z.ZoneId = ZoneId ORDER BY z.ZoneId;
END$$

CREATE OR REPLACE PROCEDURE Sp_FetchZoneDT(IN ZoneId VARCHAR(20))
BEGIN
  SELECT d.ZoneId, d.Area FROM tblZoneDT d WHERE d.ZoneId = ZoneId ORDER BY d.Id;
END$$

CREATE OR REPLACE PROCEDURE Sp_DeleteZoneHD(IN ZoneId VARCHAR(20))
BEGIN
  DELETE d FROM tblZoneDT d WHERE d.ZoneId = ZoneId;
  DELETE z FROM tblZoneHD z WHERE z.ZoneId = ZoneId;
END$$

DELIMITER ;
