/*
 * Carries one header record with its line items: string properties plus a list of clsBRReceiptDT
 * rows in OrderDetail. Every amount, quantity, date, payment split and flag is text, so parsing
 * falls to the code that fills or reads it. No header total is reconciled with the detail rows.
 * The property list is the same, name for name, as clsBRIssue and clsPurchase. Editing one without
 * the others breaks that match.
 */
using System.Collections.Generic;
namespace eStockApp_BLL.Model
{
    public class clsBRReceipt
    {
        public string ID { get; set; }
        public string ONo { get; set; }
        public string OrderDate { get; set; }
        public string DeliveryDate { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// The amount properties from GrossAmt to NetAmt hold no computed relation. For example,
        /// GrossAmt "100", Discount "10" and NetAmt "95" are kept together unchanged.
        /// </summary>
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
        public string IsExports { get; set; }
        public string Membership { get; set; }
        public string BillAmt { get; set; }
        public string BillDiscPerc { get; set; }
        public string BillDiscAmt { get; set; }
        /// <summary>
        /// IsExport and IsExports are two independent properties, and writing one does not touch
        /// the other.
        /// </summary>
        public string IsExport { get; set; }
        public string PartyBal { get; set; }
        public string VType { get; set; }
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
        /// <summary>
        /// FromDate and ToDate live beside the record fields, letting one object also hold a date
        /// range.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        /// <summary>
        /// OrderDetail starts as null because it has no initializer, so it needs a list assigned
        /// before rows can be added.
        /// </summary>
        public List<clsBRReceiptDT> OrderDetail { get; set; }
    }
}
