/*
 * Holds one kitty payment header with customer, kitty and contact fields, a total and its split
 * across payment modes, audit fields, and two child lists, all values as strings.
 */
using System.Collections.Generic;

namespace eStockApp_BLL.Model
{
    public class clsKittyHD
    {
        public string id { get; set; }
        public string Kittyid { get; set; }
        public string Customerid { get; set; }
        public string PartyKittyId { get; set; }
        public string Date { get; set; }
        public string Name { get; set; }
        public string Add1 { get; set; }
        public string Add2 { get; set; }
        public string Add3 { get; set; }
        public string Mobile { get; set; }
        /// <summary>
        /// Amount is not derived from CCAmt, Online, ChqAmt and CashAmt, so a mismatch is kept as
        /// given.
        /// </summary>
        public string Amount { get; set; }
        public string CCid { get; set; }
        public string CCAmt { get; set; }
        public string Online { get; set; }
        public string ChqAmt { get; set; }
        public string CashAmt { get; set; }
        public string CreateUid { get; set; }
        public string CreateDate { get; set; }
        public string EditUid { get; set; }
        public string EditDate { get; set; }
        /// <summary>
        /// Both lists start null until they are assigned.
        /// </summary>
        public List<clsKittyDT> KittyPayment { get; set; }
        public List<clsKittyBank> KittyBank { get; set; }
    }
}
