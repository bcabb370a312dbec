/*
 * Carries one record of party, contact, kitty and receipt details together with branch, company
 * and audit fields, all as strings that nothing here converts or validates.
 */
namespace eStockApp_BLL.Model
{
    public class clsReadeem
    {
        public string Id { get; set; }
        public string PartyId { get; set; }
        public string ContactNo { get; set; }
        public string EmailId { get; set; }
        public string KittyId { get; set; }
        public string StartDate { get; set; }
        public string RecAmt { get; set; }
        public string Remarks { get; set; }
        public string Status { get; set; }
        public string Mode { get; set; }
        public string RefNo { get; set; }
        /// <summary>
        /// RDate, RAmt and RRemarks are distinct from StartDate, RecAmt and Remarks; each set is
        /// filled independently.
        /// </summary>
        public string RDate { get; set; }
        public string RAmt { get; set; }
        public string RRemarks { get; set; }
        public string BranchId { get; set; }
        public string CompId { get; set; }
        public string CreateUid { get; set; }
        public string CreateDate { get; set; }
        public string EditUid { get; set; }
        public string EditDate { get; set; }
    }
}
