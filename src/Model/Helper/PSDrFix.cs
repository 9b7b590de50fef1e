namespace BrivoDor.Model.Helper
{
    /// <summary>
    /// One fix of the software fix list (a Fix element of PSDrSoftwareFix.xml).
    /// </summary>
    public class PSDrFix
    {
        /// <summary>
        /// Name attribute of the fix.
        /// </summary>
        public string FixName { get; set; }

        /// <summary>
        /// Text of the Enabled element ("True" when the fix is to be applied).
        /// </summary>
        public string Enabled { get; set; }
    }
}
