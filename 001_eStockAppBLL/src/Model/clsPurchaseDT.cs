/*
 * Holds one line item for clsPurchase.OrderDetail, with item, quantity, pricing, discount, split
 * tax, cess, commission, and batch or storage fields, all as strings. TaxableValue, TotalGST and
 * TotalAmount are not computed here; they keep whatever values are assigned.
 */
namespace eStockApp_BLL.Model
{
    public class clsPurchaseDT
    {
        public string Id { get; set; }
        /// <summary>
        /// OrderID and ONo stand beside the header's ID and ONo, and nothing in these classes keeps
        /// them consistent.
        /// </summary>
        public string OrderID { get; set; }
        public string Barcode { get; set; }
        public string ItemId { get; set; }
        public string HSN { get; set; }
        public string ItemName { get; set; }
        public string Free { get; set; }
        public string ItemRemarks { get; set; }
        public string Size { get; set; }
        public string Bag { get; set; }
        public string Qty { get; set; }
        public string Rate { get; set; }
        public string MRP { get; set; }
        public string DisPerc { get; set; }
        public string DisAmt { get; set; }
        public string GSTType { get; set; }
        public string TaxRate { get; set; }
        public string CGST { get; set; }
        public string SGST { get; set; }
        public string IGST { get; set; }
        public string TotalGST { get; set; }
        public string TaxableValue { get; set; }
        public string TotalAmount { get; set; }
        public string CreditAcc { get; set; }
        public string RecAmt { get; set; }
        public string PurPrice { get; set; }
        public string Date { get; set; }
        public string ONo { get; set; }
        public string CessAmt { get; set; }
        public string CessPer { get; set; }
        public string CommAmt { get; set; }
        public string CommPer { get; set; }
        public string IsGarment { get; set; }
        public string IsExport { get; set; }
        /// <summary>
        /// MfgDate and ExpDate are unformatted text, so compared as strings "10/01" precedes
        /// "9/01".
        /// </summary>
        public string MfgDate { get; set; }
        public string ExpDate { get; set; }
        public string LotNo { get; set; }
        public string RackNo { get; set; }
        public string BoxNo { get; set; }
        public string BoxSuq { get; set; }
        public string Disc2Per { get; set; }
        public string Disc2Amt { get; set; }
    }
}
