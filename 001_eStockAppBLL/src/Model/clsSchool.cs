/*
 * Carries one school record entirely as strings, including counts such as Boys, Girls and
 * TotalStudent, so this type does no numeric checking before dalSchool sends each property to
 * sp_SaveSchool.
 */
namespace eStockApp_BLL.Model
{
    public class clsSchool
    {
        public string Id { get; set; }
        public string State { get; set; }
        public string Region { get; set; }
        public string Anchal { get; set; }
        public string Cluster { get; set; }
        public string SchoolCode { get; set; }
        public string Villege { get; set; }
        public string Teacher { get; set; }
        public string Boys { get; set; }
        public string Girls { get; set; }
        public string TotalStudent { get; set; }
        public string DonorCode { get; set; }
        public string DonorName { get; set; }
        public string SchoolPeriodFrom { get; set; }
        public string SchoolPeriodTo { get; set; }
    }
}
