namespace eStockApp_BLL.Model
{
    /// <summary>
    /// Product category with its HSN code and GST rates.
    /// </summary>
    public class clsCategory
    {
        public string Id { get; set; }
        public string Category { get; set; }
        public string HSN { get; set; }
        public string GST { get; set; }
        public string CGST { get; set; }
        public string SGST { get; set; }
        public string IGST { get; set; }
    }
}
