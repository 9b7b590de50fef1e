/*
 * Builds the text of an advanced network information screen, where each displayed row is a
 * localized label with the current value appended, so the view binds one string per row. The
 * constructor sets the caption, fetches network settings from the shared diagnostic client and
 * calls UpdateNetworkInfoControls. That method fills every row either with a default marker, when
 * there is no data, or with values taken from the settings. AsignIfNotEmpty maps null, empty or
 * "Not Available" values to that marker. When the connection is Wi-Fi or the wireless monitor
 * reports active, a command is enabled that opens a modal wireless details dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using BrivoDor.Model;
using BrivoDor.Common;
using Caliburn.Micro;
using NLog;
using HPDiagnosticCoreLib;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand; only the properties with backing fields raise
    /// change events.
    /// </summary>
    class AdvancedInfoViewModel : INotifyPropertyChanged
    {
        #region NotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The row strings below are plain auto-properties that raise no PropertyChanged, so they
        /// are filled while the constructor runs, and a later change to one would not reach an
        /// already bound view.
        /// </summary>
        public string internetConnection { get; set; }
        public string name { get; set; }
        public string ip { get; set; }
        public string connectionType { get; set; }
        public string signalStrength { get; set; }
        public string adapter { get; set; }
        public string MACAdress { get; set; }
        public string internetConnectionAvailable { get; set; }
        public string DNSServer { get; set; }
        public string SSID { get; set; }
        public string networkType { get; set; }
        public string VPNConnection { get; set; }
        public string security { get; set; }
        public string subnetMask { get; set; }
        public string defaultGateway { get; set; }
        public string routerMACAdress { get; set; }
        private HPDiagnosticCoreLib.IDevice _device;
        private string _friendlyname;

        private INetworkInfo networkInfo { get; set; }
        private INetworkSettings networkSettings { get; set; }

        private string _Caption;
        private ICommand _showwirelessinfo;
        private bool _isShoWirelessInfoBtnEnable;

        /// <summary>
        /// Gates ShowWireless. It is set only when the diagnostic client reports wireless info as
        /// active, which is separate from the button being enabled for a Wi-Fi connection.
        /// </summary>
        public bool isShowWirelessInfo { get; set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public AdvancedInfoViewModel()
        {
            // Any exception while reading the caption or the settings falls to the catch, which
            // fills every row with the default marker instead of leaving them null.
            try
            {
                
                _Caption = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1");
                // Any %1 placeholder in the caption resource is removed rather than filled in,
                // e.g. "Title %1" becomes "Title ".
                Caption = _Caption.Replace("%1", "");


                networkInfo = DignosticCoreClient.Instance.NetWorkInfo;
                // Returning here leaves every row string null and skips the screen-display
                // tracking call at the end of the constructor.
                if (networkInfo == null)
                {
                    //Not able to get network information

                    return;
                }

                networkSettings = (INetworkSettings)networkInfo.GetNetworkSettings();
                if (networkSettings == null)
                {
                    //error getting network information
                    UpdateNetworkInfoControls(false);
                }
                UpdateNetworkInfoControls(true);
            }
            catch (Exception)
            {
                UpdateNetworkInfoControls(false);
            }
            GlobalMethodHandler.TrackScreenDiaplayed("AdvancedInfoView", null);
        }

        /// <summary>
        /// Property to set Device
        /// </summary>
        public HPDiagnosticCoreLib.IDevice SelectedDevice
        {
            get { return _device; }
            set
            {
                _device = value;
                NotifyPropertyChanged("SelectedDevice");
            }
        }

        /// <summary>
        /// Property to get Friendly name
        /// </summary>
        public string FriendlyName
        {
            get { return _friendlyname; }

            set
            {
                _friendlyname = value;
                NotifyPropertyChanged("FriendlyName");


            }
        }

        /// <summary>
        /// Method to notify any change happens to the property value
        /// </summary>
        /// <param name="info"></param>
        protected void NotifyPropertyChanged(String info)
        {
            // Checks for subscribers first, since invoking the event with no handlers would
            // dereference null.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Sets every row to its localized label first. If internetConnectivity is false, it then
        /// appends the default marker to all rows and returns; otherwise it appends the live value
        /// for each row from networkSettings. The true path reads networkSettings without a null
        /// check, so it relies on the settings fetched by the constructor.
        /// </summary>
        private void UpdateNetworkInfoControls(bool internetConnectivity)
        {
            WirelessNetworkManager _Wirelessmanager = new WirelessNetworkManager();

            name = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_3");

            // U+200F is the Unicode right-to-left mark; wrapping the label in it affects how
            // bidirectional layout orders the label against the address digits appended after it.
            // The MAC, DNS and router MAC rows are wrapped the same way.
            ip = "\u200F" + GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_5") + "\u200F";

            connectionType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_7");

            signalStrength = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_9");

            adapter = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_11");

            MACAdress = "\u200F" + GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_13") + "\u200F";

            internetConnection = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_15");

            DNSServer = "\u200F" + GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_17") + "\u200F";

            SSID = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_19");

            networkType = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_21");

            VPNConnection = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_23");

            security = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_25");

            subnetMask = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_27");

            defaultGateway = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_29");

            routerMACAdress = "\u200F" + GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_STATIC_31") + "\u200F";

            // With no data, every row shows only its label plus the default marker, including the
            // rows that would otherwise show Yes or No. The wireless button also stays at its
            // default of disabled.
            if (internetConnectivity == false)
            {
                name += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                ip += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                connectionType += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                signalStrength += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                adapter += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                MACAdress += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                internetConnection += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                DNSServer += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                SSID += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                networkType += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                VPNConnection += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                security += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                subnetMask += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                defaultGateway += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                routerMACAdress += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");

                return;
            }


            name += AsignIfNotEmpty(networkSettings.HostName);

            // Copies the host IP address into a shared global as it stands, before this row is
            // formatted.
            GlobalDataHandler.routerIPAdress = networkSettings.IPAddr;

            ip += AsignIfNotEmpty(networkSettings.IPAddr);

            // Only the wired and Wi-Fi types are named; any other NETWORK_CONN_TYPE value shows as
            // none.
            if (NETWORK_CONN_TYPE.NETWORK_CONN_TYPE_WIRED == networkSettings.NetConnType)
            {
                connectionType += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WIRED");
            }
            else if (NETWORK_CONN_TYPE.NETWORK_CONN_TYPE_WIFI == networkSettings.NetConnType)
            {
                connectionType += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WIRELESS");
                // A Wi-Fi connection enables the wireless button even when isShowWirelessInfo
                // stays false, in which case ShowWireless opens nothing.
                IsShowWirelessInfoBtnEnable = true;
            }
            else
            {
                connectionType += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NONE");
            }


            // Wired connections show the not-applicable text for the four wireless-only rows;
            // every non-wired type, including none, reads those rows from the settings.
            if (NETWORK_CONN_TYPE.NETWORK_CONN_TYPE_WIRED == networkSettings.NetConnType)
            {

                string na = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NA");
                signalStrength += na;
                SSID += na;
                networkType += na;
                security += na;
            }
            else
            {
                signalStrength += AsignIfNotEmpty(networkSettings.SignalStrength.ToString());

                // The percent sign is appended after the marker check, e.g. a strength of 70 gives
                // the label followed by "70%".
                signalStrength = signalStrength + "%";
                SSID += AsignIfNotEmpty(networkSettings.SSID);

                networkType += AsignIfNotEmpty(_Wirelessmanager.GetNetworkType(networkSettings.WifiConnType));
                security += AsignIfNotEmpty(_Wirelessmanager.GetSecurityType(networkSettings.WifiSecurityType));

            }


            adapter += AsignIfNotEmpty(networkSettings.Adapter);

            MACAdress += AsignIfNotEmpty(networkSettings.HostMAC);

            string dnsServerlist = null;
            uint totaldnsserver = networkSettings.DNSServerCount;
            // Each server is followed by CRLF and a run of spaces that indents the next address
            // under the first, so servers a and b give "a", newline, indent, "b", newline, indent.
            // With a count of zero the list stays null, and AsignIfNotEmpty turns it into the
            // default marker.
            for (uint i = 0; i < totaldnsserver; i++)
            {
                dnsServerlist += networkSettings.DNSServer[i];
                dnsServerlist += "\r\n                         ";
            }
            // The Yes/No for this row comes from a live connectivity check, not from
            // networkSettings.
            if (GlobalMethodHandler.IsInternetConnected() == true)
            {
                internetConnection += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
            }

            else
            {
                internetConnection += GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
            }

            DNSServer += AsignIfNotEmpty(dnsServerlist);
            // Shows Yes only for the ISOLATING_VPN_ENV value; every other VPN value shows No.
            string vpnstring = (networkSettings.VPN == ISOLATING_VPN.ISOLATING_VPN_ENV) ? GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES") : GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");

            VPNConnection += AsignIfNotEmpty(vpnstring);

            subnetMask += AsignIfNotEmpty(networkSettings.SubnetMask);

            defaultGateway += AsignIfNotEmpty(networkSettings.DefaultGateway);

            routerMACAdress += AsignIfNotEmpty(networkSettings.RouterMAC);

            if (DignosticCoreClient.Instance.WirelessInfo.IsActive)
            {
                isShowWirelessInfo = true;
                IsShowWirelessInfoBtnEnable = true;
            }

        }

        /// <summary>
        /// Method to assign value
        /// </summary>
        public string AsignIfNotEmpty(string value)
        {
            // Treats null, the empty string and the exact text "Not Available" as missing and
            // returns the HPDU_ADV_INFO_DEFAULT marker; anything else is returned unchanged. The
            // compare is case-sensitive, so "not available" passes through as it is.
            if (null == value || string.Compare(value, "Not Available") == 0 || string.Compare(value, "") == 0)
            {
                value = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_DEFAULT");
                return value;
            }
            return value;
        }

        /// <summary>
        /// Property to show Wireless Information
        /// </summary>
        public ICommand ShowWirelessInfo
        {
            get
            {
                // Created on first read and cached, so bindings get the same command instance;
                // executing it calls ShowWireless.
                if (_showwirelessinfo == null)
                {
                    _showwirelessinfo = new RelayCommand(param => this.ShowWireless());
                }
                return _showwirelessinfo;
            }
        }

        /// <summary>
        /// Property to check Wireless Info Information
        /// </summary>
        public bool IsShowWirelessInfoBtnEnable
        {
            get
            {
                return _isShoWirelessInfoBtnEnable;
            }
            set
            {
                // Raises the change event even when the value is unchanged; the Caption setter
                // below behaves the same way.
                if (_isShoWirelessInfoBtnEnable != value)
                {
                    _isShoWirelessInfoBtnEnable = value;
                }
                NotifyPropertyChanged("IsShowWirelessInfoBtnEnable");
            }
        }

        /// <summary>
        /// Method to show Wireless Information
        /// </summary>
        public void ShowWireless()
        {

            // Caliburn.Micro's ShowDialog opens the wireless view modally, so this returns only
            // after that dialog closes. When isShowWirelessInfo is false, nothing is shown.
            IWindowManager manager = new WindowManager();
            if (this.isShowWirelessInfo == true)
            {
                manager.ShowDialog(new WirelessInfoViewModel());
            }
        }

        /// <summary>
        /// Property to Caption
        /// </summary>
        public string Caption
        {
            get
            {
                return _Caption;
            }
            set
            {
                if (_Caption != value)
                {
                    _Caption = value;
                }
                NotifyPropertyChanged("Caption");
            }
        }


    }
}
