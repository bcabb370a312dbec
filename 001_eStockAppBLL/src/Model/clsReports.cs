/*
 * Holds report filters as strings: StartDate for daily summaries, Month and Year for monthly ones.
 */
namespace eStockApp_BLL.Model
{
    public class clsReports
    {
        public string StartDate { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
    }
}
