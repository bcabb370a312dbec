/*
 * Holds one state entry: an id, full name, code and short name, all strings.
 */
namespace eStockApp_BLL.Model
{
    public class clsState
    {
        public string id { get; set; }
        public string StateName { get; set; }
        public string StateCode { get; set; }

        public string StateShortName { get; set; }
    }
}
