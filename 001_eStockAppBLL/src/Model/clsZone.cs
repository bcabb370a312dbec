/*
 * Pairs a zone header with its list of area rows, all values held as strings.
 */
using System.Collections.Generic;

namespace eStockApp_BLL.Model
{
    public class clsZoneHD
    {
        public string ZoneId { get; set; }

        public string ZoneName { get; set; }

        public string CompId { get; set; }

        public string BranchId { get; set; }

        public string CreateUid { get; set; }

        public string CreateDate { get; set; }

        public string EditUid { get; set; }

        public string EditDate { get; set; }

        /// <summary>
        /// Each detail carries its own ZoneId; nothing here keeps it equal to the header's, and the
        /// list stays null until assigned.
        /// </summary>
        public List<clsZoneDT> ZoneDT { get; set; }
    }

    public class clsZoneDT
    {
        public string ZoneId { get; set; }

        public string Area { get; set; }
    }
}
