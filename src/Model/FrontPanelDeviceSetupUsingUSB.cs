/*
 * Holds shared, bindable state for setting up a device over USB: the PC's current Wi-Fi connection
 * and a printer found at a given IP address. One instance is created eagerly and exposed through
 * GetInstance. GetAllWifiNetworksInPC clears NetworkDetail, enumerates wireless networks and
 * adopts the connected one, setting WirelessInterfaceStatus. IsIPFound pings IPAddress and, on
 * success, runs a printer search and stores the matching printer in SelectedDevice. Callers set
 * IPAddress before calling IsIPFound, and the property setters raise PropertyChanged so bound
 * views refresh.
 */
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BrivoDor.Model
{
    /// <summary>
    /// Class for Front panel Device Setup Using USB 
    /// </summary>
    class FrontPanelDeviceSetupUsingUSB : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Created during type initialization, so the private constructor runs once and
        /// NetworkDetail starts non-null.
        /// </summary>
        private static readonly FrontPanelDeviceSetupUsingUSB _instance = new FrontPanelDeviceSetupUsingUSB();
        private IHardwareDiagnosticCore _hardwareDiagnose;
        private WirelessNetworkManager _networkDetail;
        private bool _wirelessinterfacestatus;
        /// <summary>
        /// Null until GetAllWifiNetworksInPC runs; GetWirelessSettingsList returns it as is.
        /// </summary>
        private ObservableCollection<WirelessNetworkManager> _wirelessSettingsList;
        private HPDevice _selectedDevice;

       /// <summary>
        /// Constructor
        /// </summary>
        private FrontPanelDeviceSetupUsingUSB()
        {
            // Going through the setter raises PropertyChanged, though no handler can be attached
            // yet during construction.
            NetworkDetail = new WirelessNetworkManager();
        }
        
        /// <summary>
        /// Gets Instance
        /// </summary>
        public static FrontPanelDeviceSetupUsingUSB GetInstance { get { return _instance; } }
       
        /// <summary>
        /// Gets the Wireless Settings List
        /// </summary>
        public ObservableCollection<WirelessNetworkManager> GetWirelessSettingsList { get { return _wirelessSettingsList; } }
       
        public WirelessNetworkManager NetworkDetail
        {
            get
            {
                return _networkDetail;
            }

            set
            {
                _networkDetail = value;
                this.NotifyPropertyChanged("NetworkDetail");
            }
        }
        public bool WirelessInterfaceStatus
        {
            get
            {
                return _wirelessinterfacestatus;
            }

            set
            {
                _wirelessinterfacestatus = value;
                this.NotifyPropertyChanged("WirelessInterfaceStatus");
            }
        }
        public HPDevice SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }

            set
            {
                _selectedDevice = value;
                this.NotifyPropertyChanged("SelectedDevice");
            }
        }


        void Initialize()
        {
        }

        protected void NotifyPropertyChanged(string info)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// Method to gets all wifi networks in PC.
        /// </summary>
        public void GetAllWifiNetworksInPC()
        {
            // These lines blank the current NetworkDetail object's fields in place. If it still
            // refers to an entry from an earlier list, that entry is blanked too.
            NetworkDetail.SSID = String.Empty;
            NetworkDetail.NetworkKey = String.Empty;
            NetworkDetail.SecurityType = String.Empty;
            NetworkDetail.IsConnected = String.Empty;
            NetworkDetail.IsEnabled = String.Empty;
            NetworkDetail.NetworkType = String.Empty;
            WirelessInterfaceStatus = false;
            WirelessNetworkManager wifinetwork = new WirelessNetworkManager();
            // The returned list replaces the previous one, with false passed to
            // PopulateWirelessNetworks.
            _wirelessSettingsList = wifinetwork.PopulateWirelessNetworks(false);
            foreach (WirelessNetworkManager network in _wirelessSettingsList)
            {
                // IsConnected holds text, compared with the localized string for HPDU_ADV_INFO_YES
                // rather than a boolean.
                if (network.IsConnected == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES"))
                {
                    // NetworkDetail becomes the list entry itself, not a copy, and the setter
                    // notifies bound views.
                    NetworkDetail = network;
                    WirelessInterfaceStatus = true;
                    // The first connected network wins. If none is connected, NetworkDetail stays
                    // blank and WirelessInterfaceStatus stays false.
                    return;
                }
            }
        }
        /// <summary>
        /// This method checks whether the IP address is reachable and belongs to a found printer
        /// If found,
        ///     returns true
        /// else
        ///     returns false
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsIPFound(IDeviceManager _deviceManager)
        {
            bool ipfound = false;
            bool statusOfIP = false;
            try
            {
                // IPAddress must be set beforehand. A null address makes Send throw, and the catch
                // turns that into false.
                string ipaddress = IPAddress;
                Ping pingChecker = new Ping();
                // Send is synchronous, so the caller's thread blocks until the reply or the
                // timeout before any await happens.
                PingReply reply = pingChecker.Send(ipaddress);
                if (reply.Status == IPStatus.Success)
                {                     
                    statusOfIP = true;
                }
                if (statusOfIP)
                {
                    // The flag is cleared so this search is not treated as an ARP scan.
                    _deviceManager.IsARPScan = false;
                    // Progress reports are ignored; the callback just returns.
                    var progress = new Progress<int>(dd => { return; });
                    await _deviceManager.FindPrinters(progress);
                    foreach (HPDevice device in _deviceManager.PrinterList)
                    {
                        // Exact string equality. The first printer whose address matches the
                        // pinged one becomes SelectedDevice.
                        if (device.IpAddress == ipaddress)
                        {
                            ipfound = true;
                            SelectedDevice = device;
                            break;
                        }
                    }
                }
              
            }
            catch (Exception ex)
            {
                // Any failure from the ping or the search is swallowed and ipfound is returned as
                // it stood. SelectedDevice is left unchanged unless a match was already assigned.
                string strIpFound = ex.Message;
            }
            return ipfound;
        }
        /// <summary>
        /// The address that IsIPFound pings and matches against discovered printers.
        /// </summary>
        public string IPAddress { get; set; }
    }
}
