/*
 * One payment line: type, reference number and amount, all as text.
 */
namespace eStockApp_BLL.Model
{
     public class clsKittyBank
    {
        public string PayId { get; set; }
        public string PaymentType { get; set; }
        public string RefNo { get; set; }
        public string Amt { get; set; }
    }
}
