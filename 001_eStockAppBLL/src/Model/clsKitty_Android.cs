/*
 * Carries kitty data in one flat class. Its blank-line groups hold customer and payment fields,
 * scheme and due details, and transaction fields with request and response JSON text.
 */
namespace eStockApp_BLL.Model
{
    public class clsKitty_Android
    {
        public string Kittyid { get; set; }
        public string Customerid { get; set; }
        public string Amt { get; set; }
        public string Cname { get; set; }
        public string Mobile { get; set; }
        public string KittyName { get; set; }
        public string Date { get; set; }

        public string MonthName { get; set; }
        /// <summary>
        /// Amt and Amount are separate properties, and neither is set from the other.
        /// </summary>
        public string Amount { get; set; }
        public string Remarks { get; set; }
        public string Duration { get; set; }
        public string TotDue { get; set; }
        public string SDate { get; set; }
        public string EDate { get; set; }
        public string Code { get; set; }
        public string ID { get; set; }

        public string PartyKittyId { get; set; }
        public string InstMonth { get; set; }
        public string TxnID { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// RequestJson and ResponseJson are plain strings, and nothing here parses or checks the
        /// JSON.
        /// </summary>
        public string RequestJson { get; set; }
        public string ResponseJson { get; set; }
        public string Status { get; set; }
    }
}
