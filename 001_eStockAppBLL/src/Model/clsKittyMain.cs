/*
 * Holds one kitty's dates, adjustment and draw details, invoice and amounts, with member rows in
 * KittyMain. All values are strings.
 */
using System.Collections.Generic;
namespace eStockApp_BLL.Model
{
   public class clsKittyMain
    {
        public string ID { get; set; }
        public string kittyName { get; set; }
        public string SDate { get; set; }
        public string EDate { get; set; }
        public string IsAdjusted { get; set; }
        public string Draw { get; set; }
        public string AdjDate { get; set; }
        public string InvoiceNo { get; set; }
        public string ActualKittyAmt { get; set; }
        public string KittyAmt { get; set; }
        /// <summary>
        /// KittyMain starts null. Party, PartyID, Value and Code below repeat clsKittyMainDT's
        /// fields for a single party.
        /// </summary>
        public List<clsKittyMainDT> KittyMain { get; set; }
        public string Party { get; set; }
        public string PartyID { get; set; }
        public string Value { get; set; }
        public string Code { get; set; }
    }
}
