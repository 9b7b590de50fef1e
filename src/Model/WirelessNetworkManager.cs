/*
 * Builds bindable lists of wireless networks from the diagnostic core, each entry being a new
 * WirelessNetworkManager carrying one network's display fields. PopulateWirelessNetworks fetches
 * the scan list, from the printer on the USB setup path or from the default source otherwise, then
 * calls PopulateWirelessSettings and attaches each saved key to the network with the same SSID.
 * Both methods write scratch values into the properties of the instance they run on before copying
 * them into each new entry, so concurrent calls on one instance share those properties. Both also
 * publish the raw core collections in GlobalDataHandler. Helpers turn the core's enum values into
 * localized text, and GetActiveProfileDetails reports the network the core says is active.
 */
using System;
using System.Collections.Generic;
using BrivoDor.Common;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using NLog;


namespace BrivoDor.Model
{
    public class WirelessNetworkManager
    {
        private static Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Element currently being read in the scan loop; as a field it still holds the last
        /// network read after the call returns.
        /// </summary>
        HPDiagnosticCoreLib.IWirelessNetwork networkelement;
        /// <summary>
        /// Element currently being read in PopulateWirelessSettings, held the same way.
        /// </summary>
        HPDiagnosticCoreLib.IWirelessSettings settingelement;
        private PCWirelessManager _pcwirelessmanager;
        /// <summary>
        /// Networks seen by this PC's own scan; filled only on the USB setup path and compared by
        /// SSID with the printer's list.
        /// </summary>
        private  List<IXVEVO.ConnectWireless.ManagedWiFi.WlanAvailableNetwork> _wificollection;

        public WirelessNetworkManager()
        {
        }

        public string NetworkKey { get; set; }

        public string SSID { get; set; }

        public string SecurityType { get; set; }

        public int SignalStrength { get; set; }

        public string NetworkType { get; set; }

        /// <summary>
        /// Localized Yes or No text telling whether the network has security enabled, taken from
        /// IsSecurityEnabled.
        /// </summary>
        public string IsEnabled { get; set; }

        /// <summary>
        /// Localized Yes or No text rather than a bool, set from the element's IsConnected.
        /// </summary>
        public string IsConnected { get; set; }

        public string FrequencyBand { get; set; }

        public int ChannelNumber { get; set; }

        public string Compatibility { get; set; }

        /// <summary>
        /// Set only on the USB setup path; entries built on the other path copy whatever this
        /// instance holds, which is false for a new instance.
        /// </summary>
        public Boolean DeviceSupportedEncryption { get; set; }

    #region Fetch wirelesss network and its setings
        /// <summary>
        /// Returns one entry per distinct SSID, in the order the core lists them; if anything
        /// throws, the catch below returns the entries added so far, possibly none.
        /// </summary>
        public ObservableCollection<WirelessNetworkManager> PopulateWirelessNetworks(bool IsUSBSOW=false)
        {
            ObservableCollection<WirelessNetworkManager> WirelessNetworkManagers = new ObservableCollection<WirelessNetworkManager>();
            try
            {
                HPDiagnosticCoreLib.IWirelessInfo WirelessInfo = DignosticCoreClient.Instance.WirelessInfo;

                HPDiagnosticCoreLib.IWirelessNetworkCollection networkcollection = new HPDiagnosticCoreLib.WirelessNetworkCollectionClass();
                if (IsUSBSOW)
                {
                    // Blocks the calling thread for five seconds before asking the printer for its
                    // scan list.
                    Thread.Sleep(5000);
                    // Task.Run(...).Result blocks until the call ends; a failure arrives as an
                    // AggregateException and lands in the catch below.
                    networkcollection = Task.Run(() =>
                    {
                        return WirelessInfo.GetWirelessNetworksFromPrinter();
                    }).Result;
                    // A new PC manager is made on each call, and its scan list is kept in
                    // _wificollection for the loop below.
                    _pcwirelessmanager = new PCWirelessManager();
                    _wificollection = Task.Run(() =>
                    {
                        return _pcwirelessmanager.GetwifiNetworkList();
                    }).Result;
                }
                else
                {
                    networkcollection = Task.Run(() =>
                    {
                        return WirelessInfo.GetWirelessNetworks();
                    }).Result;
                } 
                // The raw collection is published globally, replacing any earlier one, before any
                // entry is built.
                GlobalDataHandler.networkCollection = networkcollection;

                // Saved profiles supply the keys; running PopulateWirelessSettings here also
                // overwrites this instance's SecurityType and NetworkKey, and while the loop
                // resets SecurityType for each element, NetworkKey keeps the last saved key.
                var wirelesssettings = new List<WirelessNetworkManager>(Task.Run(() => { return PopulateWirelessSettings(); }).Result);
                logger.Log(LogLevel.Info, "To get wifi list count =" + "{0}", networkcollection.Count);
                // The core's collection is indexed from 1 to Count inclusive, so a collection of 3
                // is read at indexes 1, 2 and 3.
                for (int i = 1; networkcollection != null && (i <= networkcollection.Count); i++)
                {
                    string key = "";
                    networkelement = (HPDiagnosticCoreLib.IWirelessNetwork)(networkcollection[i]);
                    
                    NetworkType = GetNetworkType(networkelement.WifiNetworkType);
                    if (IsUSBSOW)
                    {
                        foreach (var item in _wificollection)
                        {
                            var wlNw = item;
                            if (networkelement.SSID == wlNw.dot11Ssid.ucSSID)
                            {
                                _pcwirelessmanager.GetProfileDependentVariable(wlNw.dot11DefaultAuthAlgorithm, wlNw.dot11DefaultCipherAlgorithm);
                            }
                        }
                        // A Compatibility of "unsupported" in any letter case gives false; any
                        // other text gives true.
                        DeviceSupportedEncryption = GetDeviceSupportedEncryption(networkelement.Compatibility);

                    }
                    SecurityType = GetSecurityType(networkelement.WifiSecurityType);
                    FrequencyBand = GetFrequencyBand(networkelement.FrequencyBand);
                    IsEnabled = networkelement.IsSecurityEnabled ? GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES") : GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
                    IsConnected = networkelement.IsConnected ? GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES") : GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");

                    // The first network with a given SSID wins: if the core lists "Home" first at
                    // 2.4 and then at 5.0, only the 2.4 entry is kept.
                    if (WirelessNetworkManagers != null && !WirelessNetworkManagers.Any(WirelessNetworkManager => WirelessNetworkManager.SSID == networkelement.SSID))
                    {
                        if (wirelesssettings != null)
                        {
                            // Takes the key of the first saved profile with the same SSID; with no
                            // match the key stays the empty string.
                            Int32 count = wirelesssettings.FindIndex(element => element.SSID == networkelement.SSID);
                            if (count != -1)
                            { 
                                key = wirelesssettings[count].NetworkKey;
                            }
                        }
                        // The entry copies this instance's scratch values, all set for this
                        // element above except DeviceSupportedEncryption outside the USB path.
                        WirelessNetworkManagers.Add(new WirelessNetworkManager() { SSID = networkelement.SSID, SignalStrength = networkelement.SignalStrength, NetworkType = NetworkType, IsEnabled = IsEnabled, SecurityType = SecurityType, IsConnected = IsConnected, FrequencyBand = FrequencyBand, ChannelNumber = networkelement.ChannelNumber, NetworkKey =key ,DeviceSupportedEncryption =DeviceSupportedEncryption});
                    }                       
                }

            }
            catch (Exception ex)
            {
                var exception = ex.Message;
            }
            return WirelessNetworkManagers;
        }

        /// <summary>
        /// Reads saved wireless profiles from the core, publishes the raw collection globally and
        /// returns one entry per profile with SSID, key and localized security type; duplicate
        /// SSIDs are kept, and any exception returns the entries read so far.
        /// </summary>
        public ObservableCollection<WirelessNetworkManager> PopulateWirelessSettings()
        {            
            ObservableCollection<WirelessNetworkManager> WirelessNetworkManagers = new ObservableCollection<WirelessNetworkManager>();
            try
            {
               
                HPDiagnosticCoreLib.IWirelessSettingsCollection wLsettingsCollection = DignosticCoreClient.Instance.WirelessInfo.GetWirelessSettings();            
                GlobalDataHandler.networkSettingcollection = wLsettingsCollection;
                // Indexed from 1 to Count inclusive, as in the scan loop.
                for (int i = 1; (i <= wLsettingsCollection.Count); i++)
                {
                    settingelement = (HPDiagnosticCoreLib.IWirelessSettings)(wLsettingsCollection[i]);
                    SecurityType = GetSecurityType(settingelement.WifiSecurityType);
                    NetworkKey = settingelement.NetworkKey;                   
                    WirelessNetworkManagers.Add(new WirelessNetworkManager() { SSID = settingelement.SSID, NetworkKey = settingelement.NetworkKey, SecurityType = SecurityType });
                }

            }
            catch (Exception ex)
            {
                var exception = ex.Message;
            }
            return WirelessNetworkManagers;
        }
        #endregion


        #region Helper Functions


        /// <summary>
        /// Maps the five known security values to localized text; any other value gives an empty
        /// string, never null.
        /// </summary>
        public string GetSecurityType(HPDiagnosticCoreLib.WIFI_NETWORK_SECURITY networksecurity)
        {
            string SecurityType = null;
            switch (networksecurity)
            {
                case HPDiagnosticCoreLib.WIFI_NETWORK_SECURITY.NO_SECURITY:
                    SecurityType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NONE");
                    break;
                case HPDiagnosticCoreLib.WIFI_NETWORK_SECURITY.WEP_OPEN:
                    SecurityType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WEP_OPEN");
                    break;
                case HPDiagnosticCoreLib.WIFI_NETWORK_SECURITY.WEP_SHARED:
                    SecurityType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WEP_SHARED");
                    break;
                case HPDiagnosticCoreLib.WIFI_NETWORK_SECURITY.WPA_SECURITY:
                    SecurityType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WPA");
                    break;
                case HPDiagnosticCoreLib.WIFI_NETWORK_SECURITY.WPA2_SECURITY:
                    SecurityType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WPA2");
                    break;
                default:
                    SecurityType = "";
                    break;
            }
            return SecurityType;

        }

        /// <summary>
        /// An invalid type gives the localized invalid text, and any unlisted type gives an empty
        /// string.
        /// </summary>
        public string GetNetworkType(HPDiagnosticCoreLib.WIFI_NETWORK_TYPE networktype)
        {
            string sNetworkType;
            switch (networktype)
            {
                case HPDiagnosticCoreLib.WIFI_NETWORK_TYPE.WIFI_INVALID_NETWORK:
                    sNetworkType = GlobalMethodHandler.GetStringFromID("HPDU_INVALID");
                    break;
                case HPDiagnosticCoreLib.WIFI_NETWORK_TYPE.ADHOC_NETWORK:
                    sNetworkType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_ADHOC");
                    break;
                case HPDiagnosticCoreLib.WIFI_NETWORK_TYPE.INFRASTRUCTURE_NETWORK:
                    sNetworkType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_INFRASTRUCTURE");
                    break;
                default:
                    sNetworkType = "";
                    break;
            }
            return sNetworkType;
        }

        /// <summary>
        /// Bands are shown as bare numbers without a unit; an unlisted band gives a single space,
        /// unlike the empty string the other helpers return.
        /// </summary>
        public string GetFrequencyBand(HPDiagnosticCoreLib.WIFI_FREQUENCY_BAND FrequencyBand)
        {
            string SFrequencyBand;
            switch (FrequencyBand)
            {
                case HPDiagnosticCoreLib.WIFI_FREQUENCY_BAND.INVALID_BAND:
                    SFrequencyBand = GlobalMethodHandler.GetStringFromID("HPDU_INVALID");
                    break;
                case HPDiagnosticCoreLib.WIFI_FREQUENCY_BAND.FREQUENCY_BAND_2_4:
                    SFrequencyBand = "2.4";
                    break;
                case HPDiagnosticCoreLib.WIFI_FREQUENCY_BAND.FREQUENCY_BAND_5_0:
                    SFrequencyBand = "5.0";
                    break;
                default:
                    SFrequencyBand = " ";
                    break;
            }
            return SFrequencyBand;
        }

        /// <summary>
        /// Lowercases before comparing, so "UNSUPPORTED" and "Unsupported" both give false; a null
        /// Compatibility throws NullReferenceException, which PopulateWirelessNetworks catches,
        /// ending its loop.
        /// </summary>
        public Boolean GetDeviceSupportedEncryption(String Compatibility) 
        {
            var isSupportedEncryption = false;
            if ("unsupported".CompareTo(Compatibility.ToLower()) != 0) 
            {
                isSupportedEncryption = true;
            }

            return isSupportedEncryption;
        }

        #endregion


        /// <summary>
        /// Fills the returned entry from the core's active connection only when wireless info
        /// exists, is active and has a non-empty SSID; otherwise every field of the returned entry
        /// is null or default.
        /// </summary>
        public WirelessNetworkManager GetActiveProfileDetails()
        {
            var   networkManager = new WirelessNetworkManager();
            // This sets IsConnected on the calling instance, not on the returned entry.
            IsConnected = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
            HPDiagnosticCoreLib.IWirelessInfo wirelessInfo = DignosticCoreClient.Instance.WirelessInfo;
            if ((wirelessInfo != null) && (wirelessInfo.IsActive) && (!string.IsNullOrEmpty(wirelessInfo.SSID)))
            {
                networkManager.SSID = wirelessInfo.SSID;
                networkManager.IsConnected = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
                networkManager.NetworkKey = wirelessInfo.NetworkKey;
                networkManager.SecurityType = GetSecurityType(wirelessInfo.WifiSecurityType);
                networkManager.NetworkType = GetNetworkType(wirelessInfo.WifiNetworkType);
            }
            return networkManager;

        }
    }

}
