/*
 * Holds one account ledger record as a flat set of string properties. It covers identity,
 * grouping, balances, contact and address details, tax and bank identifiers, and loyalty-point
 * fields. No property is typed as a number or a date, so every amount, percentage, limit and date
 * travels as text. Any parsing or validation happens wherever the object is filled or read. The
 * class has no behaviour beyond its public parameterless constructor and settable properties.
 */
namespace eStockApp_BLL.Model
{
    public class clsAccLedger
    {
        public string   Acc_Led_code {get; set;}
        public string   Acc_Led_Name {get; set;}
        public string   Acc_Led_Prefix {get; set;}
        public string  Acc_Group_code {get; set;}
        /// <summary>
        /// OpeningBalance, CreditAmt, DebitAmt and the Trial amounts are independent strings, and
        /// nothing here keeps them consistent. Sorted as text, "10" comes before "9".
        /// </summary>
        public string  OpeningBalance {get; set;}
        public string  balancetype {get; set;}
        public string  CreditAmt {get; set;}
        public string  DebitAmt {get; set;}
        public string  addr1 {get; set;}
        public string  addr2 {get; set;}
        public string  addr3 {get; set;}
        public string  PinCode {get; set;}
        public string  mobile {get; set;}
        public string  phone1 {get; set;}
        public string  emailid {get; set;}
        public string  fax {get; set;}
        public string  PanNo {get; set;}
        public string  TinNo {get; set;}
        public string  TDSPerc {get; set;}
        public string  CST {get; set;}
        public string  StampNo {get; set;}
        public string  DORDER {get; set;}
        public string  ItemGrpId {get; set;}
        public string  AliasName {get; set;}
        public string  TrialCreditamt {get; set;}
        public string  TrialDebitAmt {get; set;}
        public string  BankOpening {get; set;}
        public string  BankopType {get; set;}
        public string  ExciseNo {get; set;}
        public string  State {get; set;}
        public string  Branchid {get; set;}
        public string  Srno {get; set;}
        public string  CreditLimit {get; set;}
        public string  PartyType {get; set;}
        public string  SName {get; set;}
        public string  TDSid {get; set;}
        public string  Bank {get; set;}
        public string  BankAdd {get; set;}
        public string  IFSC {get; set;}
        public string  AccNo {get; set;}
        public string  CINno {get; set;}
        public string  ShipAdd1 {get; set;}
        public string  ShipAdd2 {get; set;}
        public string  ShipAdd3 {get; set;}
        public string  DailyLimit {get; set;}
        /// <summary>
        /// DOB and Anniversary carry no date format of their own, so any format is accepted as
        /// written.
        /// </summary>
        public string  DOB {get; set;}
        public string  Anniversary {get; set;}
        public string  Membership {get; set;}
        public string  Age {get; set;}
        public string  Gender {get; set;}
        public string Tpoint {get; set;}
        public string Rpoint {get; set;}
        public string  DiscList {get; set;}
        public string OPPoint {get; set;}
        /// <summary>
        /// The empty constructor leaves every property null, not empty, until it is set.
        /// </summary>
        public clsAccLedger()
        {
        }
    }
}
