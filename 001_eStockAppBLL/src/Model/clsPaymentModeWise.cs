/*
 * One report row: kitty, date range, payment type and amount, all as text.
 */
namespace eStockApp_BLL.Model
{
    public class clsPaymentModeWise
    {
        public string KId { get; set; }
        public string SDate { get; set; }
        public string EDate { get; set; }
        public string PaymentType { get; set; }
        public string Amt { get; set; }
    }
}
