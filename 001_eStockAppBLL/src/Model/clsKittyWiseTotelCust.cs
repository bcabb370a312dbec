/*
 * One report row per kitty and month: customer count and amount, as strings.
 */
namespace eStockApp_BLL.Model
{
     public class clsKittyWiseTotelCust
    {
        public string KId { get; set; }
        public string Month { get; set; }
        public string KittyName { get; set; }
        public string NoOfCustomer { get; set; }
        public string Amount { get; set; }
    }
}
