/*
 * Carries a floor record as strings; dalFloor sends every field on save and only Id on fetch and
 * delete.
 */
namespace eStockApp_BLL.Model
{
    public class clsFloor
    {
        public string Id { get; set; }

        public string FloorName { get; set; }

        public string Description { get; set; }

        public string BranchId { get; set; }

        public string CompId { get; set; }

        public string CreateUid { get; set; }

        public string CreateDate { get; set; }

        public string EditUid { get; set; }

        public string EditDate { get; set; }
    }
}
