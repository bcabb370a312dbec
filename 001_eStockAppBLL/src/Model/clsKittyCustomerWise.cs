/*
 * One report row: a party, its kitty count and its mobile, as text.
 */
namespace eStockApp_BLL.Model
{
   public class clsKittyCustomerWise
    {
        public string Party { get; set; }
        public string NoOfKitty { get; set; }
        public string Mobile { get; set; }
    }
}
