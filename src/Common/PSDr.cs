namespace BrivoDor.Common
{
    /// <summary>
    /// Labels of the tool's telemetry reports: the first three arguments of
    /// DataUploader.TrackPSDrData (organisation, code name and report name).
    /// </summary>
    public static class PSDr
    {
        /// <summary>
        /// Organisations the reports belong to.
        /// </summary>
        public static class DataCatagories
        {
            public const string CSCR = "cscr";
        }

        /// <summary>
        /// Code names of the reporting tool.
        /// </summary>
        public static class Labels
        {
            public const string PSDr = "psdr";
        }

        /// <summary>
        /// Report names: the session data and the print diagnosis summary.
        /// </summary>
        public static class DataTypes
        {
            public const string Data = "data";
            public const string PrintDiagSummary = "print_diagsummary";
        }
    }
}
