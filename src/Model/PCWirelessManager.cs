using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using IXVEVO.ConnectWireless.ManagedWiFi;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// The PC's side of Wi-Fi: its Wi-Fi interfaces, the networks they see, and writing the Wi-Fi
    /// profile of the network in WifiProfileDetails to the PC.
    /// </summary>
    public class PCWirelessManager
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly WlanClient _wlanClient = new WlanClient();
        private string _authentication = "open";
        private string _encryption = "none";

        /// <summary>
        /// The PC's Wi-Fi interfaces.
        /// </summary>
        public WlanInterfaceInfoList GetAllInterfaces()
        {
            return _wlanClient.GetInterfaceList();
        }

        /// <summary>
        /// The networks every Wi-Fi interface of the PC sees.
        /// </summary>
        public List<WlanAvailableNetwork> GetwifiNetworkList()
        {
            return GetAllInterfaces().InterfaceInfo.SelectMany(wlanInterface => wlanInterface.GetAvailableNetworkList()).ToList();
        }

        /// <summary>
        /// Keeps the profile's authentication and encryption names for a network's algorithms.
        /// </summary>
        public void GetProfileDependentVariable(Dot11AuthAlgorithm authAlgorithm, Dot11CipherAlgorithm cipherAlgorithm)
        {
            switch (authAlgorithm)
            {
                case Dot11AuthAlgorithm.IEEE80211_SharedKey: _authentication = "shared"; break;
                case Dot11AuthAlgorithm.WPA: _authentication = "WPA"; break;
                case Dot11AuthAlgorithm.WPA_PSK: _authentication = "WPAPSK"; break;
                case Dot11AuthAlgorithm.RSNA: _authentication = "WPA2"; break;
                case Dot11AuthAlgorithm.RSNA_PSK: _authentication = "WPA2PSK"; break;
                default: _authentication = "open"; break;
            }
            switch (cipherAlgorithm)
            {
                case Dot11CipherAlgorithm.WEP40:
                case Dot11CipherAlgorithm.WEP104:
                case Dot11CipherAlgorithm.WEP: _encryption = "WEP"; break;
                case Dot11CipherAlgorithm.TKIP: _encryption = "TKIP"; break;
                case Dot11CipherAlgorithm.CCMP: _encryption = "AES"; break;
                default: _encryption = "none"; break;
            }
        }

        /// <summary>
        /// The SSID's UTF-8 bytes as upper-case hexadecimal ("AB" gives "4142").
        /// </summary>
        public string SSIDtoHEX(string ssid)
        {
            return string.Concat(Encoding.UTF8.GetBytes(ssid).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Writes the Wi-Fi profile of the network in WifiProfileDetails, with the algorithms kept
        /// by GetProfileDependentVariable, to the PC's first Wi-Fi interface. False when the PC has
        /// none or the profile is refused.
        /// </summary>
        public bool PushProfiletoPC()
        {
            WlanInterface[] interfaces = GetAllInterfaces().InterfaceInfo;
            if (interfaces.Length == 0)
            {
                return false;
            }
            string ssid = SecurityElement.Escape(WifiProfileDetails.SSID);
            StringBuilder profile = new StringBuilder();
            profile.Append("<?xml version=\"1.0\"?><WLANProfile xmlns=\"http://www.microsoft.com/networking/WLAN/profile/v1\">");
            profile.AppendFormat("<name>{0}</name><SSIDConfig><SSID><hex>{1}</hex><name>{0}</name></SSID></SSIDConfig>", ssid, WifiProfileDetails.SSIDHex);
            profile.Append("<connectionType>ESS</connectionType><connectionMode>auto</connectionMode><MSM><security>");
            profile.AppendFormat("<authEncryption><authentication>{0}</authentication><encryption>{1}</encryption><useOneX>false</useOneX></authEncryption>", _authentication, _encryption);
            if (_encryption != "none")
            {
                profile.AppendFormat("<sharedKey><keyType>{0}</keyType><protected>false</protected><keyMaterial>{1}</keyMaterial></sharedKey>",
                    _encryption == "WEP" ? "networkKey" : "passPhrase", SecurityElement.Escape(WifiProfileDetails.Password));
            }
            profile.Append("</security></MSM></WLANProfile>");
            bool pushed = interfaces[0].SetProfile(profile.ToString());
            logger.Log(LogLevel.Info, "PushProfiletoPC: profile for {0} {1}", WifiProfileDetails.SSID, pushed ? "set" : "refused");
            return pushed;
        }
    }
}
