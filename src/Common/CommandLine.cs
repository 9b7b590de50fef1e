using System;

namespace BrivoDor.Common
{
    /// <summary>
    /// The options the program was started with. Options with a value are written "-name value"
    /// (langId, deviceId, friendlyName, hardwareID, IPAdress), switches "-name" alone
    /// (bLaunchFromKarnak, bIsSurveyNoNeeded); names are not case-sensitive, e.g.
    /// <c>BrivoDor.exe -langId 1031 -bIsSurveyNoNeeded</c>. Other arguments are ignored.
    /// </summary>
    internal static class CommandLine
    {
        /// <summary>
        /// Windows language id (LCID) of the user interface, e.g. "1031".
        /// </summary>
        public static string langId { get; private set; }

        /// <summary>
        /// Printer to preselect, "serial:nw" or "serial:usb".
        /// </summary>
        public static string deviceId { get; private set; }

        /// <summary>
        /// Friendly name of the printer to preselect.
        /// </summary>
        public static string friendlyName { get; private set; }

        /// <summary>
        /// Hardware id of the USB printer to preselect.
        /// </summary>
        public static string hardwareID { get; private set; }

        /// <summary>
        /// IP address of the network printer to preselect.
        /// </summary>
        public static string IPAdress { get; private set; }

        /// <summary>
        /// Started by the printer setup program: the preselected printer is taken without asking.
        /// </summary>
        public static bool bLaunchFromKarnak { get; private set; }

        /// <summary>
        /// No survey is offered on exit.
        /// </summary>
        public static bool bIsSurveyNoNeeded { get; private set; }

        /// <summary>
        /// Sets every option from the arguments (without the program's path); options not given
        /// are cleared.
        /// </summary>
        public static void Parse(string[] args)
        {
            langId = deviceId = friendlyName = hardwareID = IPAdress = null;
            bLaunchFromKarnak = bIsSurveyNoNeeded = false;

            for (int i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith("-"))
                {
                    continue;
                }

                string name = args[i].Substring(1).ToLowerInvariant();
                string value = (i + 1 < args.Length) ? args[i + 1] : null;
                switch (name)
                {
                    case "langid": langId = value; i++; break;
                    case "deviceid": deviceId = value; i++; break;
                    case "friendlyname": friendlyName = value; i++; break;
                    case "hardwareid": hardwareID = value; i++; break;
                    case "ipadress": IPAdress = value; i++; break;
                    case "blaunchfromkarnak": bLaunchFromKarnak = true; break;
                    case "bissurveynoneeded": bIsSurveyNoNeeded = true; break;
                }
            }
        }
    }
}
