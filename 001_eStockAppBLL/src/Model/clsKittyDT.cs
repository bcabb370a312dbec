namespace eStockApp_BLL.Model
{
    /// <summary>
    /// One month line of a kitty payment (clsKittyHD.KittyPayment).
    /// </summary>
    public class clsKittyDT
    {
        public string Customerid { get; set; }
        public string HDid { get; set; }
        public string Month { get; set; }
        public string Amount { get; set; }
        public string Remarks { get; set; }
    }
}
