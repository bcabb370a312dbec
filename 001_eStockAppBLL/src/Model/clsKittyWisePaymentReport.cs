/*
 * One report row of a kitty payment as strings: kitty, payer name, payment type, reference, amount
 * and month identifier.
 */
namespace eStockApp_BLL.Model
{
    public class clsKittyWisePaymentReport
    {
        public string KId { get; set; }
        public string KittyName { get; set; }
        public string Name { get; set; }
        public string PaymentType { get; set; }
        public string RefNo { get; set; }
        public string Amt { get; set; }
        public string MonthId { get; set; }
    }
}
