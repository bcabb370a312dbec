/*
 * One member row of clsKittyMain.KittyMain: party, value, code and payment flag, as strings.
 */
namespace eStockApp_BLL.Model
{
    public class clsKittyMainDT
    {
        public string Party { get; set; }
        public string PartyID { get; set; }
        public string Value { get; set; }
        public string Code { get; set; }
        public string IsPayment { get; set; }
    }
}
