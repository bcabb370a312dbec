/*
 * Carries a scheme record as strings; dalScheme sends all twelve fields on save and only SchemeId
 * on fetch and delete.
 */
namespace eStockApp_BLL.Model
{
    public class clsScheme
    {
        public string SchemeId { get; set; }

        public string SchemeName { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string FileName { get; set; }

        public string State { get; set; }

        public string CompId { get; set; }

        public string BranchId { get; set; }

        public string CreateUid { get; set; }

        public string CreateDate { get; set; }

        public string EditUid { get; set; }

        public string EditDate { get; set; }
    }
}
