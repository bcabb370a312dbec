/*
 * Carries invoice fields as strings for dalInvoiceData, so amounts, quantities and dates reach the
 * stored procedures as text.
 */
namespace eStockApp_BLL.Model
{
    public class clsInvoiceData
    {
        public string InvoiceID { get; set;}

        public string InvoiceDate {get; set;}

        public string DealerID {get; set;}

        /// <summary>
        /// Dealer name searched by FetchDealer, separate from DealerID.
        /// </summary>
        public string Dealer { get; set; }

        public string RetailerID {get; set;}

        public string InvoiceNo {get; set;}

        public string InvoiceAmount {get; set;}

        public string ItemQty {get; set;}

        public string Remarks {get; set;}

        public string InvoicePath {get; set;}

        public string CreatedOn {get; set;}

        public string CreatedBy {get; set;}

        public string UpdatedOn {get; set;}

        public string UpdatedBy {get; set;}

        /// <summary>
        /// Bounds for FetchInvoiceData_DateRange, not stored invoice values.
        /// </summary>
        public string FromDate {get; set;}

        public string ToDate {get; set;}
    }
}
