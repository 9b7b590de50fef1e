namespace BrivoDor.Model
{
    /// <summary>
    /// Details of the chosen printer and the system that PatchManager matches patches against.
    /// </summary>
    public class DeviceDetails
    {
        public string csProductNumber { get; set; }
        public string csModelName { get; set; }
        public string csFriendlyName { get; set; }
        public string csDriverName { get; set; }
        public string csIPAddress { get; set; }
        public string csSerialNumber { get; set; }
        public string csHardwareId { get; set; }
        public string csPID { get; set; }
        public string csDeviceType { get; set; }

        /// <summary>
        /// "NW" or "USB".
        /// </summary>
        public string csConnectionType { get; set; }
        public string csOS { get; set; }

        /// <summary>
        /// "64" or "32".
        /// </summary>
        public string csPlatform { get; set; }
        public string csLocale { get; set; }
        public string csPort { get; set; }
    }
}
