namespace eStockApp_BLL.Model
{
    /// <summary>
    /// Passbook request: the customer (PartyID) and the kitty code.
    /// </summary>
    public class clsPassbook
    {
        public string PartyID { get; set; }
        public string Code { get; set; }
    }
}
