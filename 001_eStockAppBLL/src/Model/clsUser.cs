/*
 * Holds one user's login details, active flag, AllowDay value and company and branch IDs, all as
 * strings.
 */
namespace eStockApp_BLL.Model
{
   public class clsUser
    {
        public string userid { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string useractive { get; set; }
        public string AllowDay { get; set; }
        public string CompanyId { get; set; }
        public string BranchId { get; set; }

    }
}
