namespace eStockApp_BLL.Model
{
    /// <summary>
    /// Stock item. id, ItemName and Barcode serve the searches; the Item_* members carry the
    /// fields of the admin save form.
    /// </summary>
    public class clsItem
    {
        public string id { get; set; }
        public string ItemName { get; set; }
        public string Barcode { get; set; }
        public string Item_Nature { get; set; }
        public int Item_Id { get; set; }
        public string Item_Name { get; set; }
        public string Item_Code { get; set; }
        public int Item_Cat_Id { get; set; }
        public int Item_Scat_Id { get; set; }
        public int Item_Brand_Id { get; set; }
        public int Item_Group_Id { get; set; }
        public int Item_Qty { get; set; }
        public decimal Item_Sale_Price { get; set; }
        public decimal Item_Pur_Price { get; set; }
        public decimal Item_MRP { get; set; }
        public decimal Item_SP { get; set; }
        public decimal Item_BP { get; set; }
        public int Item_UOM_Id { get; set; }
        public int Item_Min_Qty { get; set; }
        public int Item_ReOrder_Qty { get; set; }
        public int Item_Tax_Id { get; set; }
        public string Item_HSN_Code { get; set; }
        public string Item_Remark { get; set; }
        public int Admin_Comp_Id { get; set; }
        public string Mobile_No { get; set; }
        public string Item_Descrption { get; set; }
        public int User_Id { get; set; }
        public string operation { get; set; }
        public string Image { get; set; }
    }
}
