/*
 * Pairs a color name with its code and identifier, as strings.
 */
namespace eStockApp_BLL.Model
{
    public class clsColor
    {
        public string ID { get; set; }
        public string Color { get; set; }
        public string Code { get; set; }
    }
}
