// Stand-in for the managed Wi-Fi library (wrapper of the Windows WLAN API): the PC's Wi-Fi adapters held in memory.
using System;
using System.Collections.Generic;

namespace IXVEVO.ConnectWireless.ManagedWiFi
{
    /// <summary>
    /// 802.11 authentication algorithms (DOT11_AUTH_ALGORITHM).
    /// </summary>
    public enum Dot11AuthAlgorithm
    {
        IEEE80211_Open = 1,
        IEEE80211_SharedKey = 2,
        WPA = 3,
        WPA_PSK = 4,
        WPA_None = 5,
        RSNA = 6,
        RSNA_PSK = 7
    }

    /// <summary>
    /// 802.11 cipher algorithms (DOT11_CIPHER_ALGORITHM).
    /// </summary>
    public enum Dot11CipherAlgorithm
    {
        None = 0x00,
        WEP40 = 0x01,
        TKIP = 0x02,
        CCMP = 0x04,
        WEP104 = 0x05,
        WEP = 0x101
    }

    /// <summary>
    /// A network name.
    /// </summary>
    public struct Dot11Ssid
    {
        /// <summary>
        /// The network name.
        /// </summary>
        public string ucSSID;
    }

    /// <summary>
    /// A network visible to a Wi-Fi interface of the PC.
    /// </summary>
    public struct WlanAvailableNetwork
    {
        /// <summary>
        /// The network name.
        /// </summary>
        public Dot11Ssid dot11Ssid;

        /// <summary>
        /// Authentication the network uses by default.
        /// </summary>
        public Dot11AuthAlgorithm dot11DefaultAuthAlgorithm;

        /// <summary>
        /// Cipher the network uses by default.
        /// </summary>
        public Dot11CipherAlgorithm dot11DefaultCipherAlgorithm;
    }

    /// <summary>
    /// The PC's Wi-Fi interfaces (WLAN_INTERFACE_INFO_LIST).
    /// </summary>
    public class WlanInterfaceInfoList
    {
        /// <summary>
        /// Number of interfaces.
        /// </summary>
        public int NumberOfItems { get { return InterfaceInfo.Length; } }

        /// <summary>
        /// The interfaces.
        /// </summary>
        public WlanInterface[] InterfaceInfo { get; set; }
    }

    /// <summary>
    /// One Wi-Fi interface of the PC: the networks it sees (a caller adds them) and the profiles pushed to it.
    /// </summary>
    public class WlanInterface
    {
        /// <summary>
        /// Networks the interface sees; none until a caller adds them.
        /// </summary>
        public List<WlanAvailableNetwork> AvailableNetworks { get; } = new List<WlanAvailableNetwork>();

        /// <summary>
        /// Profile XML documents pushed to the interface, in order.
        /// </summary>
        public List<string> Profiles { get; } = new List<string>();

        /// <summary>
        /// The networks the interface sees now.
        /// </summary>
        public WlanAvailableNetwork[] GetAvailableNetworkList()
        {
            return AvailableNetworks.ToArray();
        }

        /// <summary>
        /// Stores a profile (WLAN profile XML) on the interface.
        /// </summary>
        public bool SetProfile(string profileXml)
        {
            Profiles.Add(profileXml);
            return true;
        }

        /// <summary>
        /// Adds a network the interface sees.
        /// </summary>
        public void AddNetwork(string ssid, Dot11AuthAlgorithm auth, Dot11CipherAlgorithm cipher)
        {
            AvailableNetworks.Add(new WlanAvailableNetwork
            {
                dot11Ssid = new Dot11Ssid { ucSSID = ssid },
                dot11DefaultAuthAlgorithm = auth,
                dot11DefaultCipherAlgorithm = cipher
            });
        }
    }

    /// <summary>
    /// Client of the PC's WLAN service. The PC has no Wi-Fi interface until a caller adds one to <see cref="Interfaces"/>.
    /// </summary>
    public class WlanClient
    {
        /// <summary>
        /// The PC's Wi-Fi interfaces, shared by every client.
        /// </summary>
        public static List<WlanInterface> Interfaces { get; } = new List<WlanInterface>();

        /// <summary>
        /// Lists the PC's Wi-Fi interfaces.
        /// </summary>
        public WlanInterfaceInfoList GetInterfaceList()
        {
            return new WlanInterfaceInfoList { InterfaceInfo = Interfaces.ToArray() };
        }
    }
}
