/*
 * Holds one branch's identifier, sender and account identifiers, name and address as strings.
 */
namespace eStockApp_BLL.Model
{
    public  class clsBranch
    {
        public string Id { get; set; }
        public string SenderId { get; set; }
        public string AccId { get; set; }
        public string Branch { get; set; }
        public string Address { get; set; }
    }
}
