/*
 * Finds printer setup and direct-connect networks among the scanned wireless networks by their
 * SSID prefix. Both public methods fetch the list through
 * WirelessNetworkManager.PopulateWirelessNetworks on a thread-pool thread. They record the first
 * connected network in GlobalDataHandler.RestoreNetworkDetail if none is stored yet, and strip the
 * matching prefix to get the device name that follows it. GetSelectedDeviceWiFiNetwork matches
 * that name against a chosen device, while GetLaserJetWiFiNetworks keeps every name containing
 * "laser".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BrivoDor.Model
{
    public class WirelessSetup
    {
        /// <summary>
        /// Each prefix pattern is anchored at the start and ends after two letters or digits and a
        /// separator, so the device name is whatever follows.
        /// </summary>
        private const string REG_EXPRESSION = @"^IXVEVO-Setup-[a-z|A-Z|0-9][a-z|A-Z|0-9]-";
        private const string PLUS_REG_EXPRESSION = @"^IXVEVO-Setup>[a-z|A-Z|0-9][a-z|A-Z|0-9]-";
        private const string PALERMO_REG_EXPRESSION = @"^IXVEVO-Setup<[a-z|A-Z|0-9][a-z|A-Z|0-9]_";
        private const string WIFI_DIRECT_REG_EXPRESSION = @"^DIRECT-[a-z|A-Z|0-9][a-z|A-Z|0-9]-";
        private const string WIRELESS_DIRECT_REG_EXPRESSION = @"^IXVEVO-Print-[a-z|A-Z|0-9][a-z|A-Z|0-9]-";
        private WirelessNetworkManager _networkDetail;

        /// <summary>
        /// Joins the five prefix patterns into one alternation; the string is rebuilt on every
        /// read.
        /// </summary>
        private static string TotalRegularExpression
        {
            get
            {
                return new StringBuilder()
                    .Append("(")
                    .Append(REG_EXPRESSION)
                    .Append("|")
                    .Append(PLUS_REG_EXPRESSION)
                    .Append("|")
                    .Append(PALERMO_REG_EXPRESSION)
                     .Append("|")
                    .Append(WIFI_DIRECT_REG_EXPRESSION)
                    .Append("|")
                    .Append(WIRELESS_DIRECT_REG_EXPRESSION)
                    .Append(")")
                    .ToString();
            }
        }

        /// <summary>
        /// Returns the first network, in scan order, whose device name appears inside the device's
        /// friendly or model name, ignoring case; with no match it returns null. For example, SSID
        /// "DIRECT-4B-Lobby" gives "Lobby", which matches a friendly name of "lobby printer 2".
        /// </summary>
        public async Task<WirelessNetworkManager> GetSelectedDeviceWiFiNetwork(HPDevice SelectedDevice)
        {
            var networkManagaer = new WirelessNetworkManager();
            ObservableCollection<WirelessNetworkManager> _wirelessNetworksList = new ObservableCollection<WirelessNetworkManager>();
            await Task.Run(() => { return _wirelessNetworksList = networkManagaer.PopulateWirelessNetworks(); });

            _networkDetail = null;
            foreach (var item in _wirelessNetworksList)
            {
                // Only the first connected network seen is stored, and only while none is stored
                // yet; the test compares with the literal text "Yes".
                if(item.IsConnected=="Yes" && Common.GlobalDataHandler.RestoreNetworkDetail==null)
                {
                    Common.GlobalDataHandler.RestoreNetworkDetail = item;
                }
                if (Regex.IsMatch(item.SSID, TotalRegularExpression))
                {
                    string deviceNameFromSSID = GetDeviceNameFromSSID(item.SSID);
                    // Escaping makes the name match as literal text. If nothing is left after
                    // stripping, the network is skipped.
                    deviceNameFromSSID = RemoveUnicodeChar(deviceNameFromSSID);
                    string deviceNamePattern = Regex.Escape(deviceNameFromSSID);

                    // The pattern has no anchors, so a match anywhere inside either name counts.
                    if (deviceNameFromSSID.Length > 0
                        && (Regex.IsMatch(SelectedDevice.FriendlyName, deviceNamePattern, RegexOptions.IgnoreCase)
                        || Regex.IsMatch(SelectedDevice.ModelName, deviceNamePattern, RegexOptions.IgnoreCase)))
                    {
                        _networkDetail = item;
                        break;
                    }
                }
            }
            return _networkDetail;
        }

        /// <summary>
        /// Returns every prefixed network whose device name contains "laser" in any case, in scan
        /// order; for example "IXVEVO-Setup-A1-Laser 400" gives "laser 400" and is kept. It also
        /// clears _networkDetail, which GetSelectedDeviceWiFiNetwork sets.
        /// </summary>
        public async Task<List<WirelessNetworkManager>> GetLaserJetWiFiNetworks()
        {
            _networkDetail = null;
            var laserJetWiFiNetworks = new List<WirelessNetworkManager>();
            var wirelessNetworksList = await GetNetworkList();
            foreach (var item in wirelessNetworksList)
            {
                if (item.IsConnected == "Yes" && Common.GlobalDataHandler.RestoreNetworkDetail == null)
                {
                    Common.GlobalDataHandler.RestoreNetworkDetail = item;
                }
                if (Regex.IsMatch(item.SSID, TotalRegularExpression))
                {
                    string deviceNameFromSSID = GetDeviceNameFromSSID(item.SSID);
                    // An SSID that is only a prefix leaves an empty name and is skipped.
                    if (!string.IsNullOrEmpty(deviceNameFromSSID))
                    {
                        deviceNameFromSSID = deviceNameFromSSID.ToLower();
                        if (deviceNameFromSSID.ToLower().Contains("laser"))
                        {
                            laserJetWiFiNetworks.Add(item);
                        }
                    }
                }
            }
            return laserJetWiFiNetworks;
        }

        /// <summary>
        /// Copies the scan result into a List; exceptions inside the scan are already caught there,
        /// so this yields an empty or partial list rather than throwing.
        /// </summary>
        private async Task<List<WirelessNetworkManager>> GetNetworkList()
        {
            var networkManagaer = new WirelessNetworkManager();
            ObservableCollection<WirelessNetworkManager> _wirelessNetworksList = new ObservableCollection<WirelessNetworkManager>();
            await Task.Run(() => { return _wirelessNetworksList = networkManagaer.PopulateWirelessNetworks(); });
            return _wirelessNetworksList.ToList();
            
        }

        /// <summary>
        /// The prefixes are tried in a fixed order, and the first match is removed. For example,
        /// "IXVEVO-Print-12-Office" gives "Office". An SSID with no known prefix gives an empty
        /// string.
        /// </summary>
        private string GetDeviceNameFromSSID(string SSID)
        {
            string deviceName = string.Empty;
            if (Regex.IsMatch(SSID, REG_EXPRESSION))
            {
                deviceName = Regex.Replace(SSID, REG_EXPRESSION, "");
            }
            else if (Regex.IsMatch(SSID, PLUS_REG_EXPRESSION))
            {
                deviceName = Regex.Replace(SSID, PLUS_REG_EXPRESSION, "");
            }
            else if (Regex.IsMatch(SSID, PALERMO_REG_EXPRESSION))
            {
                deviceName = Regex.Replace(SSID, PALERMO_REG_EXPRESSION, "");
            }
            else if (Regex.IsMatch(SSID, WIFI_DIRECT_REG_EXPRESSION))
            {
                deviceName = Regex.Replace(SSID, WIFI_DIRECT_REG_EXPRESSION, "");
            }
            else if (Regex.IsMatch(SSID, WIRELESS_DIRECT_REG_EXPRESSION))
            {
                deviceName = Regex.Replace(SSID, WIRELESS_DIRECT_REG_EXPRESSION, "");
            }
            return deviceName;
        }

        /// <summary>
        /// Keeps only characters with codes 32 through 175, dropping control characters and
        /// everything above; "Café" becomes "Caf". A null input throws.
        /// </summary>
        public string RemoveUnicodeChar(string input)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var c in input.Where(c => c > 31 && c < 176))
            {
                sb.Append(c);
            }

            return sb.ToString();
        }
    }
}
