namespace BrivoDor.Model
{
    /// <summary>
    /// The network whose Wi-Fi profile PCWirelessManager.PushProfiletoPC writes to the PC.
    /// </summary>
    public static class WifiProfileDetails
    {
        public static string SSID { get; set; }

        /// <summary>
        /// The SSID as hexadecimal bytes (PCWirelessManager.SSIDtoHEX).
        /// </summary>
        public static string SSIDHex { get; set; }

        public static string Password { get; set; }
    }
}
