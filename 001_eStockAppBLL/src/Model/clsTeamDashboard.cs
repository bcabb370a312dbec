/*
 * Holds a single date, kept as a string.
 */
namespace eStockApp_BLL.Model
{
    public class clsTeamDashboard
    {
        public string Date { get; set; }
    }
}
