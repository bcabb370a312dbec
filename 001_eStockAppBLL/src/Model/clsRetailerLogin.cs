/*
 * Carries retailer login fields as strings; dalRetailerLogin reads only LoginID and Password.
 */
namespace eStockApp_BLL.Model
{
    public class clsRetailerLogin
    {
        public string RetailerUID { get; set; }

        public string RetailerID { get; set; }

        public string LoginID { get; set; }

        public string Password { get; set; }

        public string PrevPassword { get; set; }

        public string AppID { get; set; }

        public string IsActive { get; set; }

        public string CreatedOn { get; set; }

        public string CreatedBy { get; set; }
    }
}
