/*
 * Declares an empty insurance model with no properties.
 */
using eStockApp_BLL.Dal;

namespace eStockApp_BLL.Model
{
    public class clsInsurance
    {
        
    }
}
