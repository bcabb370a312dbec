/*
 * Holds one purchase-return document as plain string properties: a header with party, totals,
 * payment, tax and point fields, plus an OrderDetail list of clsPurReturnDT line items. Every
 * value, including amounts, quantities and dates, is a string, so conversion and validation fall
 * to whatever fills or reads these objects, and null and empty text stay distinct.
 */
using System.Collections.Generic;

namespace eStockApp_BLL.Model
{
    /// <summary>
    /// Header of the document; its property set matches clsSaleReturn name for name, so code can
    /// map between the two property by property.
    /// </summary>
    public class clsPurReturn
    {
        public string ID { get; set; }
        public string ONo { get; set; }
        public string OrderDate { get; set; }
        public string DeliveryDate { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string GrossAmt { get; set; }
        public string Discount { get; set; }
        public string TaxAmt { get; set; }
        public string NetAmt { get; set; }
        public string DebitAcc { get; set; }
        public string OtherAmt { get; set; }
        public string CreateUid { get; set; }
        public string CreateDate { get; set; }
        public string EditUid { get; set; }
        public string EditDate { get; set; }
        public string Staff { get; set; }
        public string Remarks { get; set; }
        public string TotalQty { get; set; }
        public string TotalBag { get; set; }
        public string Status { get; set; }
        public string InvoiceNo { get; set; }
        public string IDate { get; set; }
        public string ITime { get; set; }
        public string Cash { get; set; }
        public string CardId { get; set; }
        public string CCAmt { get; set; }
        public string ChqId { get; set; }
        public string ChqAmt { get; set; }
        public string Balance { get; set; }
        public string Prefix { get; set; }
        public string RecAmt { get; set; }
        public string OtherCharge { get; set; }
        public string Branchid { get; set; }
        public string Companyid { get; set; }
        public string State { get; set; }
        public string Cess { get; set; }
        public string Commission { get; set; }
        public string ROff { get; set; }
        public string PartyBillNo { get; set; }
        /// <summary>
        /// IsExports and IsExport are two separate properties; setting one leaves the other
        /// untouched, so a reader must use the one the filling code sets.
        /// </summary>
        public string IsExports { get; set; }
        public string Membership { get; set; }
        public string BillAmt { get; set; }
        public string BillDiscPerc { get; set; }
        public string BillDiscAmt { get; set; }
        public string IsExport { get; set; }
        public string PartyBal { get; set; }
        public string VType { get; set; }
        /// <summary>
        /// FieldType1 to FieldType4 each pair by number with Field1 to Field4; nothing here ties a
        /// value to its type.
        /// </summary>
        public string FieldType1 { get; set; }
        public string Field1 { get; set; }
        public string FieldType2 { get; set; }
        public string Field2 { get; set; }
        public string FieldType3 { get; set; }
        public string Field3 { get; set; }
        public string FieldType4 { get; set; }
        public string Field4 { get; set; }
        public string Points { get; set; }
        public string Redeem { get; set; }
        public string PointRate { get; set; }
        public string PointValue { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        /// <summary>
        /// Stays null until assigned, so code that loops over line items must check or create it
        /// first; the list has no link back to the header beyond whatever OrderID and ONo each item
        /// holds.
        /// </summary>
        public List<clsPurReturnDT> OrderDetail { get; set; }
    }
    /// <summary>
    /// One line item of the document; its property set matches clsSaleReturnDT exactly.
    /// </summary>
    public class clsPurReturnDT
    {
        public string Id { get; set; }
        /// <summary>
        /// OrderID and ONo are plain strings set by the caller; nothing here checks that they match
        /// the parent header's ID and ONo.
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
        /// <summary>
        /// CGST, SGST, IGST and TotalGST are stored independently; no property computes TotalGST
        /// from the others, so keeping them consistent is up to the code that sets them.
        /// </summary>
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
        public string MfgDate { get; set; }
        public string ExpDate { get; set; }
        public string LotNo { get; set; }
        public string RackNo { get; set; }
        public string BoxNo { get; set; }
        public string BoxSuq { get; set; }
        /// <summary>
        /// Disc2Per and Disc2Amt form a second discount pair beside DisPerc and DisAmt, each kept
        /// as its own string with no relation enforced.
        /// </summary>
        public string Disc2Per { get; set; }
        public string Disc2Amt { get; set; }
    }
}
