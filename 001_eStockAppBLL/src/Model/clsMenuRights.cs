/*
 * Holds only a user id, kept as a string.
 */
namespace eStockApp_BLL.Model
{
    public class clsMenuRights
    {
        public string UserId { get; set; }
    }
}
