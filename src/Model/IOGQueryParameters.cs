namespace BrivoDor.Model
{
    /// <summary>
    /// Query parameters of the support-service query that IOGProxy sends; empty ones are left out.
    /// </summary>
    public class IOGQueryParameters
    {
        public string strServiceID { get; set; }
        public string strCMAV { get; set; }
        public string strCHMAV { get; set; }
        public string strMASL { get; set; }
        public string strSerialNo { get; set; }
        public string strWarranty { get; set; }
        public string strProductNo { get; set; }
        public string strProductNameOID { get; set; }
        public string strProductName { get; set; }
        public string strProductLine { get; set; }
        public string strCC { get; set; }
        public string strLC { get; set; }
        public string strClient { get; set; }
        public string strCountryAndRegionName { get; set; }
    }
}
