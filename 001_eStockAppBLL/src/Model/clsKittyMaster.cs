/*
 * Defines a kitty scheme as text: name, start and end dates, duration, installment, total value,
 * remarks and active flag.
 */
namespace eStockApp_BLL.Model
{
    public class clsKittyMaster
    {
        public string KId { get; set; }
        public string KittyName { get; set; }
        public string SDate { get; set; }
        public string EDate { get; set; }
        public string Duration { get; set; }
        public string Installment { get; set; }
        public string TValue { get; set; }
        public string Remarks { get; set; }
        public string IsActive { get; set; }
    }
}
