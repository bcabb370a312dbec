namespace eStockApp_BLL.Model
{
    /// <summary>
    /// Daily balance request: one kitty (KId) on one date.
    /// </summary>
    public class clsDailyBalance
    {
        public string Date { get; set; }
        public string KId { get; set; }
    }
}
