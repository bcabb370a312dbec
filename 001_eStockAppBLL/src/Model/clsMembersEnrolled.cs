/*
 * One report row: a kitty's dates, name and customer count, as strings.
 */
namespace eStockApp_BLL.Model
{
    public class clsMembersEnrolled
    {
        public string SDate { get; set; }
        public string EDate { get; set; }
        public string KittyName { get; set; }
        public string NoOfCustomer { get; set; }
    }
}
