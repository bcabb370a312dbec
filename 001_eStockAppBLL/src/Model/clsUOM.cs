/*
 * Holds one unit of measure: an ID, unit text and description.
 */
namespace eStockApp_BLL.Model
{
    public class clsUOM
    {
        public string ID { get; set; }
        public string Unit { get; set; }
        public string Description { get; set; }
    }
}
