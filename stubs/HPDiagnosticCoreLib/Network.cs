// Stand-in for the device library's network and Wi-Fi objects: they answer from the simulated PC and printer state.
using System.Collections.Generic;
using System.Linq;

namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// The PC's network adapter, seen as a device whose network settings can be read.
    /// </summary>
    public interface INetworkInfo : IDevice
    {
    }

    /// <summary>
    /// The simulated PC's network adapter; <see cref="DeviceClass.GetNetworkSettings"/> answers from <see cref="Simulator.Network"/>.
    /// </summary>
    public class NetworkInfoClass : DeviceClass, INetworkInfo
    {
    }

    /// <summary>
    /// Settings of the PC's network connection.
    /// </summary>
    public interface INetworkSettings
    {
        /// <summary>Gets the PC's host name.</summary>
        string HostName { get; }
        /// <summary>Gets the PC's IP address.</summary>
        string IPAddr { get; }
        /// <summary>Gets whether the PC is wired or on Wi-Fi.</summary>
        NETWORK_CONN_TYPE NetConnType { get; }
        /// <summary>Gets the Wi-Fi signal strength in percent.</summary>
        int SignalStrength { get; }
        /// <summary>Gets the Wi-Fi network name.</summary>
        string SSID { get; }
        /// <summary>Gets the kind of Wi-Fi network.</summary>
        WIFI_NETWORK_TYPE WifiConnType { get; }
        /// <summary>Gets the Wi-Fi security.</summary>
        WIFI_NETWORK_SECURITY WifiSecurityType { get; }
        /// <summary>Gets the adapter name.</summary>
        string Adapter { get; }
        /// <summary>Gets the PC's MAC address.</summary>
        string HostMAC { get; }
        /// <summary>Gets the number of DNS servers.</summary>
        uint DNSServerCount { get; }
        /// <summary>Gets the DNS servers.</summary>
        string[] DNSServer { get; }
        /// <summary>Gets whether the PC is behind an isolating VPN.</summary>
        ISOLATING_VPN VPN { get; }
        /// <summary>Gets the subnet mask.</summary>
        string SubnetMask { get; }
        /// <summary>Gets the default gateway.</summary>
        string DefaultGateway { get; }
        /// <summary>Gets the router's MAC address.</summary>
        string RouterMAC { get; }
    }

    /// <summary>
    /// Settings of the simulated PC's network connection.
    /// </summary>
    public class NetworkSettingsClass : INetworkSettings
    {
        public string HostName { get; set; }
        public string IPAddr { get; set; }
        public NETWORK_CONN_TYPE NetConnType { get; set; }
        public int SignalStrength { get; set; }
        public string SSID { get; set; }
        public WIFI_NETWORK_TYPE WifiConnType { get; set; }
        public WIFI_NETWORK_SECURITY WifiSecurityType { get; set; }
        public string Adapter { get; set; }
        public string HostMAC { get; set; }
        public uint DNSServerCount => (uint)DNSServer.Length;
        public string[] DNSServer { get; set; } = new string[0];
        public ISOLATING_VPN VPN { get; set; }
        public string SubnetMask { get; set; }
        public string DefaultGateway { get; set; }
        public string RouterMAC { get; set; }
        /// <summary>Gets or sets the name Windows gives the network.</summary>
        public string Name { get; set; }
        /// <summary>Gets or sets the network's category ("Public" or "Private").</summary>
        public string Category { get; set; } = "Public";
        /// <summary>Gets or sets whether network discovery is on ("On" or "Off").</summary>
        public string Discovery { get; set; } = "Off";
        /// <summary>Gets or sets whether file and printer sharing is on ("On" or "Off").</summary>
        public string Sharing { get; set; } = "Off";
    }

    /// <summary>
    /// A Wi-Fi network as a scan reports it.
    /// </summary>
    public interface IWirelessNetwork
    {
        /// <summary>Gets the network name.</summary>
        string SSID { get; }
        /// <summary>Gets the kind of network.</summary>
        WIFI_NETWORK_TYPE WifiNetworkType { get; }
        /// <summary>Gets the security.</summary>
        WIFI_NETWORK_SECURITY WifiSecurityType { get; }
        /// <summary>Gets the frequency band.</summary>
        WIFI_FREQUENCY_BAND FrequencyBand { get; }
        /// <summary>Gets whether security is on.</summary>
        bool IsSecurityEnabled { get; }
        /// <summary>Gets whether the PC is connected to it.</summary>
        bool IsConnected { get; }
        /// <summary>Gets the signal strength.</summary>
        int SignalStrength { get; }
        /// <summary>Gets the channel number.</summary>
        int ChannelNumber { get; }
        /// <summary>Gets the encryptions the network offers.</summary>
        string Compatibility { get; }
    }

    /// <summary>
    /// A saved Wi-Fi profile.
    /// </summary>
    public interface IWirelessSettings
    {
        /// <summary>Gets the network name.</summary>
        string SSID { get; }
        /// <summary>Gets the network key.</summary>
        string NetworkKey { get; }
        /// <summary>Gets the security.</summary>
        WIFI_NETWORK_SECURITY WifiSecurityType { get; }
    }

    /// <summary>
    /// A simulated Wi-Fi network: seen in a scan, saved as a profile or connected to.
    /// </summary>
    public class WirelessNetworkClass : IWirelessNetwork, IWirelessSettings
    {
        public string SSID { get; set; }
        public string NetworkKey { get; set; }
        public WIFI_NETWORK_TYPE WifiNetworkType { get; set; }
        public WIFI_NETWORK_SECURITY WifiSecurityType { get; set; }
        public WIFI_FREQUENCY_BAND FrequencyBand { get; set; }
        public bool IsSecurityEnabled { get; set; }
        public bool IsConnected { get; set; }
        public int SignalStrength { get; set; }
        public int ChannelNumber { get; set; }
        public string Compatibility { get; set; }
    }

    /// <summary>
    /// Wi-Fi networks a scan found, 1-based.
    /// </summary>
    public interface IWirelessNetworkCollection
    {
        /// <summary>Gets the number of networks.</summary>
        int Count { get; }
        /// <summary>Gets the network at a 1-based index.</summary>
        IWirelessNetwork this[int index] { get; }
    }

    /// <summary>
    /// Simulated Wi-Fi networks, 1-based; empty when created by the caller.
    /// </summary>
    public class WirelessNetworkCollectionClass : IWirelessNetworkCollection
    {
        private readonly List<WirelessNetworkClass> networks = new List<WirelessNetworkClass>();

        /// <summary>Creates an empty collection.</summary>
        public WirelessNetworkCollectionClass()
        {
        }

        internal WirelessNetworkCollectionClass(IEnumerable<WirelessNetworkClass> networks)
        {
            this.networks.AddRange(networks);
        }

        public int Count => networks.Count;

        public IWirelessNetwork this[int index] => networks[index - 1];
    }

    /// <summary>
    /// Saved Wi-Fi profiles, 1-based.
    /// </summary>
    public interface IWirelessSettingsCollection
    {
        /// <summary>Gets the number of profiles.</summary>
        int Count { get; }
        /// <summary>Gets the profile at a 1-based index.</summary>
        IWirelessSettings this[int index] { get; }
    }

    /// <summary>
    /// The simulated PC's saved Wi-Fi profiles, 1-based.
    /// </summary>
    public class WirelessSettingsCollectionClass : IWirelessSettingsCollection
    {
        private readonly List<WirelessNetworkClass> profiles;

        internal WirelessSettingsCollectionClass(IEnumerable<WirelessNetworkClass> profiles)
        {
            this.profiles = profiles.ToList();
        }

        public int Count => profiles.Count;

        public IWirelessSettings this[int index] => profiles[index - 1];
    }

    /// <summary>
    /// The PC's Wi-Fi: its active connection, the networks it sees and its saved profiles.
    /// </summary>
    public interface IWirelessInfo
    {
        /// <summary>Gets whether the PC is connected over Wi-Fi.</summary>
        bool IsActive { get; }
        /// <summary>Gets the name of the connected network.</summary>
        string SSID { get; }
        /// <summary>Gets the key of the connected network.</summary>
        string NetworkKey { get; }
        /// <summary>Gets the security of the connected network.</summary>
        WIFI_NETWORK_SECURITY WifiSecurityType { get; }
        /// <summary>Gets the kind of the connected network.</summary>
        WIFI_NETWORK_TYPE WifiNetworkType { get; }
        /// <summary>Gets the networks the PC sees.</summary>
        IWirelessNetworkCollection GetWirelessNetworks();
        /// <summary>Gets the networks the current (USB) printer sees.</summary>
        IWirelessNetworkCollection GetWirelessNetworksFromPrinter();
        /// <summary>Gets the PC's saved profiles.</summary>
        IWirelessSettingsCollection GetWirelessSettings();
    }

    /// <summary>
    /// The simulated PC's Wi-Fi, read from <see cref="Simulator.ActiveWifi"/>, <see cref="Simulator.WifiNetworks"/>
    /// and <see cref="Simulator.WifiProfiles"/>.
    /// </summary>
    public class WirelessInfoClass : IWirelessInfo
    {
        public bool IsActive => Simulator.ActiveWifi != null;
        public string SSID => Simulator.ActiveWifi?.SSID;
        public string NetworkKey => Simulator.ActiveWifi?.NetworkKey;
        public WIFI_NETWORK_SECURITY WifiSecurityType => Simulator.ActiveWifi?.WifiSecurityType ?? 0;
        public WIFI_NETWORK_TYPE WifiNetworkType => Simulator.ActiveWifi?.WifiNetworkType ?? 0;

        public IWirelessNetworkCollection GetWirelessNetworks()
        {
            Simulator.Check(nameof(GetWirelessNetworks));
            return new WirelessNetworkCollectionClass(Simulator.WifiNetworks);
        }

        public IWirelessNetworkCollection GetWirelessNetworksFromPrinter()
        {
            Simulator.Check(nameof(GetWirelessNetworksFromPrinter));
            return new WirelessNetworkCollectionClass(Simulator.CurrentOrFirst().WifiNetworks);
        }

        public IWirelessSettingsCollection GetWirelessSettings()
        {
            Simulator.Check(nameof(GetWirelessSettings));
            return new WirelessSettingsCollectionClass(Simulator.WifiProfiles);
        }
    }

    /// <summary>
    /// MAC-address filtering of the router of the PC's network.
    /// </summary>
    public interface IMACFilteringInfo
    {
        /// <summary>Gets whether the router lets in only the devices whose MAC address is on its list.</summary>
        bool IsMACFilteringEnabled();
        /// <summary>Adds a MAC address ("xx:xx:xx:xx:xx:xx") to the router's list of allowed devices.</summary>
        void AddMACAddress(string macAddress);
    }

    /// <summary>
    /// MAC-address filtering of the simulated router (<see cref="Simulator.RouterMacFiltering"/>); an added
    /// address is recorded in <see cref="Simulator.Actions"/>.
    /// </summary>
    public class MACFilteringInfoClass : IMACFilteringInfo
    {
        public bool IsMACFilteringEnabled()
        {
            Simulator.Check(nameof(IsMACFilteringEnabled));
            return Simulator.Network != null && Simulator.RouterMacFiltering;
        }

        public void AddMACAddress(string macAddress)
        {
            if (macAddress == null || !System.Text.RegularExpressions.Regex.IsMatch(macAddress, "^[0-9a-fA-F]{2}(:[0-9a-fA-F]{2}){5}$"))
            {
                throw new System.ArgumentException("AddMACAddress failed (87)");
            }
            Simulator.Act(null, nameof(AddMACAddress), macAddress);
        }
    }
}
