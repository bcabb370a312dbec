/*
 * Describes one banner entry as strings: number, date, name, image path, active flag, and who
 * created or updated it and when.
 */
namespace eStockApp_BLL.Model
{
   public class clsBanner
    {
        public string BannerID { get; set; }
        public string BannerNo { get; set; }
        public string BannerDate { get; set; }
        public string BannerName { get; set; }
        public string ImagePath { get; set; }
        public string Createdby { get; set; }
        public string CreatedOn { get; set; }
        public string isActive { get; set; }
        public string UpdatedOn { get; set; }
        public string UpdatedBy { get; set; }
    }
}
