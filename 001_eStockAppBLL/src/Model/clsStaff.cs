/*
 * Carries one staff record, with type, name, mobile number, Iscanc flag, commission and password
 * all held as strings.
 */
namespace eStockApp_BLL.Model
{
    public class clsStaff
    {
        public string Sid { get; set; }
        public string SType { get; set; }
        public string Sname { get; set; }
        public string MobileNo { get; set; }
        public string Iscanc { get; set; }
        public string Commission { get; set; }
        public string Password { get; set; }
    }
}
