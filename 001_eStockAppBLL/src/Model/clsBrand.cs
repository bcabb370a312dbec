/*
 * Holds a brand's identifier, name and description, all as strings.
 */
namespace eStockApp_BLL.Model
{
   public class clsBrand
    {
        public string BrandId { get; set; }
        public string BrandName { get; set; }
        public string Description { get; set; }
    }
}
