/*
 * Carries account-group fields as strings; dalAccGroup sends only Acc_GrpCode, as the lookup key.
 */
namespace eStockApp_BLL.Model
{
    public class clsAccGroup
    {
        public string Acc_GrpCode { get; set; }

        public string Acc_Group { get; set; }

        public string Acc_Under { get; set; }

        public string Acc_GroupNature { get; set; }

        public string isSystem { get; set; }

        public string sch_id { get; set; }
        
        public string sch_name { get; set; }

        public string Branchid { get; set; }
    }
}
