namespace eStockApp_BLL.Model
{
    /// <summary>
    /// Kitty customer. Cid, Cname, Add1-3 and the document fields are the back-office profile;
    /// ID to Photo are the personal details sent by the Android app.
    /// </summary>
    public class clsCustomer
    {
        public string Cid { get; set; }
        public string Cname { get; set; }
        public string Add1 { get; set; }
        public string Add2 { get; set; }
        public string Add3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Pincode { get; set; }
        public string Mobile { get; set; }
        public string Iscanc { get; set; }
        public string OTP { get; set; }
        public string PanNo { get; set; }
        public string AAdhaarNo { get; set; }
        public string PanCardImage { get; set; }
        public string AadhaarCardImage { get; set; }
        public string NomineeName { get; set; }
        public string RelationID { get; set; }
        public string Email { get; set; }
        public int ID { get; set; }
        public int E_Code { get; set; }
        public int Staff_Code { get; set; }
        public int Customer_Code { get; set; }
        public string First_Name { get; set; }
        public string O_Name { get; set; }
        public string Surname { get; set; }
        public string Address { get; set; }
        public string Area { get; set; }
        public string Place { get; set; }
        public int State_Code { get; set; }
        public string Tell { get; set; }
        public string Whatsapp_No { get; set; }
        public bool Disable { get; set; }
        public int Excutive_Photo { get; set; }
        public string Photo { get; set; }
    }
}
