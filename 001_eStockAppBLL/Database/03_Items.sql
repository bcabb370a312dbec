-- Items: the table and the procedures of dalItem. The searches read id, ItemName and Barcode
-- (Barcode is the item code); the admin form reads the Item_* fields.

CREATE OR REPLACE TABLE tblItem (
  Item_Id INT AUTO_INCREMENT PRIMARY KEY,
  Item_Nature VARCHAR(50),
  Item_Name VARCHAR(150) NOT NULL,
  Item_Code VARCHAR(50),
  Item_Cat_Id INT NOT NULL DEFAULT 0,
  Item_Scat_Id INT NOT NULL DEFAULT 0,
  Item_Brand_Id INT NOT NULL DEFAULT 0,
  Item_Group_Id INT NOT NULL DEFAULT 0,
  Item_Qty INT NOT NULL DEFAULT 0,
  Item_Sale_Price DECIMAL(18,2) NOT NULL DEFAULT 0,
  Item_Pur_Price DECIMAL(18,2) NOT NULL DEFAULT 0,
  Item_MRP DECIMAL(18,2) NOT NULL DEFAULT 0,
  Item_SP DECIMAL(18,2) NOT NULL DEFAULT 0,
  Item_BP DECIMAL(18,2) NOT NULL DEFAULT 0,
  Item_UOM_Id INT NOT NULL DEFAULT 0,
  Item_Min_Qty INT NOT NULL DEFAULT 0,
  Item_ReOrder_Qty INT NOT NULL DEFAULT 0,
  Item_Tax_Id INT NOT NULL DEFAULT 0,
  Item_HSN_Code VARCHAR(20),
  Item_Remark VARCHAR(250),
  Admin_Comp_Id INT NOT NULL DEFAULT 0,
  Mobile_No VARCHAR(20),
  Item_Descrption VARCHAR(500),
  User_Id INT NOT NULL DEFAULT 0,
  Image VARCHAR(250),
  KEY (Item_Code),
  KEY (Item_Name)
);

DELIMITER $$

-- Items by barcode (exact) and name (contains); an empty value does not filter.
CREATE OR REPLACE PROCEDURE sp_FetchItem_Search(IN Barcode VARCHAR(50), IN ItemName VARCHAR(150))
BEGIN
  SELECT i.Item_Id AS id, i.Item_Name AS ItemName, i.Item_Code AS Barcode, i.*
  FROM tblItem i
  WHERE (NULLIF(Barcode, '') IS NULL OR i.Item_Code = Barcode)
    AND (NULLIF(ItemName, '') IS NULL OR i.Item_Name LIKE CONCAT('%', ItemName, '%'))
  ORDER BY i.Item_Name;
END$$

-- The item whose id arrives under Barcode.
CREATE OR REPLACE PROCEDURE sp_FetchItem_Detail(IN Barcode VARCHAR(20))
BEGIN
  SELECT i.Item_Id AS id, i.Item_Name AS ItemName, i.Item_Code AS Barcode, i.*
  FROM tblItem i
  WHERE i.Item_Id = Barcode;
END$$

CREATE OR REPLACE PROCEDURE sp_FetchItem_All()
BEGIN
  SELECT i.Item_Id AS id, i.Item_Name AS ItemName, i.Item_Code AS Barcode, i.*
  FROM tblItem i
  ORDER BY i.Item_Name;
END$$

-- One item by Item_Id; every item when it is 0.
CREATE OR REPLACE PROCEDURE sp_fetchItem(IN Item_Id INT)
BEGIN
  SELECT i.*
  FROM tblItem i
  WHERE IFNULL(Item_Id, 0) = 0 OR i.Item_Id = Item_Id
  ORDER BY i.Item_Id;
END$$

-- operation "insert" or "update" as the form says; otherwise insert when Item_Id is 0, else update.
-- Numbers arrive typed (clsItem holds int/decimal); an empty Image keeps the stored one.
CREATE OR REPLACE PROCEDURE sp_SaveItem(
  IN Item_Id INT, IN Item_Nature VARCHAR(50), IN Item_Name VARCHAR(150), IN Item_Code VARCHAR(50),
  IN Item_Cat_Id INT, IN Item_Scat_Id INT, IN Item_Brand_Id INT, IN Item_Group_Id INT, IN Item_Qty INT,
  IN Item_Sale_Price DECIMAL(18,2), IN Item_Pur_Price DECIMAL(18,2), IN Item_MRP DECIMAL(18,2),
  IN Item_SP DECIMAL(18,2), IN Item_BP DECIMAL(18,2), IN Item_UOM_Id INT, IN Item_Min_Qty INT,
  IN Item_ReOrder_Qty INT, IN Item_Tax_Id INT, IN Item_HSN_Code VARCHAR(20), IN Item_Remark VARCHAR(250),
  IN Admin_Comp_Id INT, IN Mobile_No VARCHAR(20), IN Item_Descrption VARCHAR(500), IN User_Id INT,
  IN Image VARCHAR(250), IN operation VARCHAR(20))
BEGIN
  DECLARE vOp VARCHAR(20) DEFAULT LOWER(TRIM(IFNULL(operation, '')));
  IF vOp = 'insert' OR (vOp <> 'update' AND IFNULL(Item_Id, 0) = 0) THEN
    INSERT INTO tblItem (Item_Nature, Item_Name, Item_Code, Item_Cat_Id, Item_Scat_Id, Item_Brand_Id, Item_Group_Id,
      Item_Qty, Item_Sale_Price, Item_Pur_Price, Item_MRP, Item_SP, Item_BP, Item_UOM_Id, Item_Min_Qty,
      Item_ReOrder_Qty, Item_Tax_Id, Item_HSN_Code, Item_Remark, Admin_Comp_Id, Mobile_No, Item_Descrption,
      User_Id, Image)
    VALUES (Item_Nature, Item_Name, Item_Code, Item_Cat_Id, Item_Scat_Id, Item_Brand_Id, Item_Group_Id,
      Item_Qty, Item_Sale_Price, Item_Pur_Price, Item_MRP, Item_SP, Item_BP, Item_UOM_Id, Item_Min_Qty,
      Item_ReOrder_Qty, Item_Tax_Id, Item_HSN_Code, Item_Remark, Admin_Comp_Id, Mobile_No, Item_Descrption,
      User_Id, NULLIF(Image, ''));
  ELSE
    UPDATE tblItem i SET
      i.Item_Nature = Item_Nature, i.Item_Name = Item_Name, i.Item_Code = Item_Code, i.Item_Cat_Id = Item_Cat_Id,
      i.Item_Scat_Id = Item_Scat_Id, i.Item_Brand_Id = Item_Brand_Id, i.Item_Group_Id = Item_Group_Id,
      i.Item_Qty = Item_Qty, i.Item_Sale_Price = Item_Sale_Price, i.Item_Pur_Price = Item_Pur_Price,
      i.Item_MRP = Item_MRP, i.Item_SP = Item_SP, i.Item_BP = Item_BP, i.Item_UOM_Id = Item_UOM_Id,
      i.Item_Min_Qty = Item_Min_Qty, i.Item_ReOrder_Qty = Item_ReOrder_Qty, i.Item_Tax_Id = Item_Tax_Id,
      i.Item_HSN_Code = Item_HSN_Code, i.Item_Remark = Item_Remark, i.Admin_Comp_Id = Admin_Comp_Id,
      i.Mobile_No = Mobile_No, i.Item_Descrption = Item_Descrption, i.User_Id = User_Id,
      i.Image = IFNULL(NULLIF(Image, ''), i.Image)
    WHERE i.Item_Id = Item_Id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE sp_DeleteItem(IN Item_Id INT)
BEGIN
  DELETE i FROM tblItem i WHERE i.Item_Id = Item_Id;
END$$

DELIMITER ;
