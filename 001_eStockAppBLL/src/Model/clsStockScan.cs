/*
 * Records one scan entry linking vendor, party and item IDs with a scan number and dates, all
 * stored as strings.
 */
namespace eStockApp_BLL.Model
{
    public class clsStockScan
    {
        public string ID { get; set; }
        public string Scandate { get; set; }
        public string VendorID { get; set; }
        public string PartyID { get; set; }
        public string ItemID { get; set; }
        public string ScanNo { get; set; }
        public string CreatedOn { get; set; }
    }
}
