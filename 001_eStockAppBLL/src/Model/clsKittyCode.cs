/*
 * Links a kitty name and party identifier to a value and a code, as strings.
 */
namespace eStockApp_BLL.Model
{
    public class clsKittyCode
    {
        public string ID { get; set; }
        public string kittyName { get; set; }
        public string PartyID { get; set; }
        public string Value { get; set; }
        public string Code { get; set; }
    }
}
