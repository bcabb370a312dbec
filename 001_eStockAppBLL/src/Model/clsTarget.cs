/*
 * Carries a staff target record as strings: amount, visit counts, total visit target, company,
 * branch and audit fields.
 */
namespace eStockApp_BLL.Model
{
    public class clsTarget
    {
        public string TargetId {get; set;}

        public string StaffName {get; set;}

        public string Designation {get; set;}

        public string ZoneId {get; set;}

        public string TargetAmt {get; set;}

        public string ExPartyVisit {get; set;}

        public string NewPartyVisit {get; set;}

        public string OtherVisit {get; set;}

        /// <summary>
        /// Set independently of the three visit fields; nothing in this class computes or checks it
        /// as their sum.
        /// </summary>
        public string TotalVisitTarget {get; set;}

        public string CompId { get; set; }

        public string BranchId { get; set; }

        public string CreateUid { get; set; }

        public string CreateDate { get; set; }

        public string EditUid { get; set; }

        public string EditDate { get; set; }
    }
}
