/*
 * Drives the step that joins the selected device to a Wi-Fi network taken from the PC's profiles.
 * OnViewLoaded picks the device, resets the password and status flags, and starts
 * GetDeviceWiFiNetwork. That method either finds one profile, lists LaserJet-style networks with
 * the first one selected, or sends the user to the guidelines screen; a found profile goes
 * straight to the test print when connected, otherwise the password box and text are prepared. The
 * NetworkDetail and PassWord setters copy the chosen network into the shared
 * WirelessSetupUsingUSB.SelectedNetworkDetails, the same instance whose PushWifiProfiletoPC
 * performs the connection. ConnectToSelectedDevice checks the password, pushes the profile, then
 * navigates on success or moves the flags into retry or failure state.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Properties;
using BrivoDor.Views;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Security.Principal;
using Microsoft.Win32;
using HPDiagnosticCoreLib;

namespace BrivoDor.ViewModels
{
    public class WirelessSetupViewModel : Screen, IViewModel
    {
        private WirelessNetworkManager _networkDetail;
        /// <summary>
        /// Shared WirelessSetupUsingUSB singleton whose SelectedNetworkDetails is written by the
        /// NetworkDetail and PassWord setters and read again on the test-print screen. Its name
        /// differs from _wirelessSetupModel only in letter case.
        /// </summary>
        private WirelessSetupUsingUSB _wirelessSetUpModel;
        private readonly IDeviceManager _deviceManager;
        private readonly IEventAggregator _eventAggregator;

        private static Logger logger = LogManager.GetCurrentClassLogger();
        private ObservableCollection<WirelessNetworkManager> _wirelessNetworksList = null;
        /// <summary>
        /// A per-instance WirelessSetup used for the profile lookups and the SSID filtering,
        /// separate from the shared _wirelessSetUpModel.
        /// </summary>
        private WirelessSetup _wirelessSetupModel;

        private ObservableCollection<WirelessNetworkManager> _wirelessnetworkCollection;

        public object Message { get; set; }
        private HPDevice _selectedDevice = null;
        private string _wifiProfileFoundString = null;
        private bool _connectionCheckString;
        private string _connectionFailedString = null;
        private bool _isDeviceHasFrontPanel = false;
        private string _wifiProfileConnectString = null;
        private string _multipleProfileFoundString;
        private string _password;
        private bool _passswordBoxVisibility;
        private bool _isFirstTimePassword;
        private bool _isRetryPassword;
        private bool _isConnecting;
        private bool _isLaserJetDevice;
        /// <summary>
        /// Commands are created once per instance; the state they read is reset in OnViewLoaded,
        /// not here.
        /// </summary>
        public WirelessSetupViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _deviceManager = discoveryManager;
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            _wirelessSetupModel = new WirelessSetup();
            Connect = new RelayCommand(param => this.ConnectToSelectedDevice());
            Back = new RelayCommand(param => this.BackTo());
            NextCommand = new RelayCommand(param => this.Next());
            GuidedWirelessSetupCommand = new RelayCommand(param => this.GuidedWirelessSetup());
        }

        /// <summary>
        /// Starts navigation to WirelessProtectedSetup without awaiting the returned task.
        /// </summary>
        private void Next()
        {
            SetNextView("WirelessProtectedSetup");
        }
        public System.Collections.ObjectModel.ObservableCollection<WirelessNetworkManager> wirelessnetworkCollection
        {
            get
            {
                return _wirelessnetworkCollection;
            }
            set
            {
                _wirelessnetworkCollection = value;
                NotifyOfPropertyChange(() => wirelessnetworkCollection);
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
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }
        public string WifiProfileFoundString
        {
            get
            {
                return _wifiProfileFoundString;
            }
            set
            {
                _wifiProfileFoundString = value;
                NotifyOfPropertyChange(() => WifiProfileFoundString);
            }
        }

        public bool ConnectionCheck
        {
            get
            {
                return _connectionCheckString;
            }
            set
            {
                _connectionCheckString = value;
                NotifyOfPropertyChange(() => ConnectionCheck);
            }
        }
        public string ConnectionFailedString
        {
            get
            {
                return _connectionFailedString;
            }
            set
            {
                _connectionFailedString = value;
                NotifyOfPropertyChange(() => ConnectionFailedString);
            }
        }
        public bool IsDeviceHasFrontPanel
        {
            get
            {
                return _isDeviceHasFrontPanel;
            }
            set
            {
                _isDeviceHasFrontPanel = value;
                NotifyOfPropertyChange(() => IsDeviceHasFrontPanel);
            }
        }

        public string WifiProfileConnectString
        {
            get
            {
                return _wifiProfileConnectString;
            }
            set
            {
                _wifiProfileConnectString = value;
                NotifyOfPropertyChange(() => WifiProfileConnectString);
            }
        }
        public string MultipleProfileFoundString
        {
            get
            {
                return _multipleProfileFoundString;
            }
            set
            {
                _multipleProfileFoundString = value;
                NotifyOfPropertyChange(() => MultipleProfileFoundString);
            }
        }
        public string PassWord
        {
            get
            {
                return _password;
            }
            set
            {
                this._password = value;
                // An empty value is not copied into the network details, so clearing the box
                // leaves the previous key in place. A non-empty value requires NetworkDetail to be
                // set. This same check lets ResetsView assign an empty password after it has
                // nulled NetworkDetail.
                if (!string.IsNullOrEmpty(_password))
                {                  
                    this._wirelessSetUpModel.SelectedNetworkDetails.NetworkKey = _password;
                    this.NetworkDetail.NetworkKey = _password;
                }
                NotifyOfPropertyChange(() => PassWord);
            }
        }

        public bool PasswordBoxVisibility
        {
            get
            {
                return _passswordBoxVisibility;
            }
            set
            {
                _passswordBoxVisibility = value;
                NotifyOfPropertyChange(() => PasswordBoxVisibility);
            }
        }
        public bool IsFirstTimePassword
        {
            get
            {
                return _isFirstTimePassword;
            }
            set
            {
                _isFirstTimePassword = value;
                NotifyOfPropertyChange(() => IsFirstTimePassword);
            }
        }

        public bool IsRetryPassword
        {
            get
            {
                return _isRetryPassword;
            }
            set
            {
                _isRetryPassword = value;
                NotifyOfPropertyChange(() => IsRetryPassword);
            }
        }


        public bool IsConnecting
        {
            get
            {
                return _isConnecting;
            }
            set
            {
                _isConnecting = value;
                NotifyOfPropertyChange(() => IsConnecting);
            }
        }

        public bool IsLaserJetDevice
        {
            get
            {
                return _isLaserJetDevice;
            }
            set
            {
                _isLaserJetDevice = value;
                NotifyOfPropertyChange(() => IsLaserJetDevice);
            }
        }
        public override string DisplayName
        {
            get
            {
                return "WirelessSetup";
            }
        }

        #region Commands

        public ICommand NextCommand { get; set; }
        public ICommand Connect { get; set; }
        public ICommand Back { get; set; }
        public ICommand GuidedWirelessSetupCommand { get; set; }

        #endregion
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View");
            SelectedDevice = Message as HPDevice;
            // Falls back to the globally stored device when navigation passed no HPDevice;
            // GetDeviceWiFiNetwork needs a non-null device.
            if (SelectedDevice == null)
            {
                SelectedDevice = GlobalDataHandler.SelectedDevice;
            }

            // The reset clears state left from an earlier visit. It runs before GetDeviceWiFiNetwork
            // (async void), so it cannot clear the network and flags that lookup applies.
            ResetsView();
            GetDeviceWiFiNetwork();
            // This runs as soon as GetDeviceWiFiNetwork reaches its first await, so it may finish
            // before the lookup does. The nullable global is copied only when it has a value;
            // otherwise the property keeps its earlier value.
            if (GlobalDataHandler.IsDeviceHasFrontPanel != null)
            {
                IsDeviceHasFrontPanel = (bool)GlobalDataHandler.IsDeviceHasFrontPanel;
            }
        }
        /// <summary>
        /// Turns every password and connection flag off, since a revisit would otherwise still show
        /// the previous attempt's retry or failure state.
        /// </summary>
        void ResetsView()
        {
            ConnectionCheck = false;
            IsFirstTimePassword = false;
            IsConnecting = false;
            PasswordBoxVisibility = false;
            IsRetryPassword = false;
            IsLaserJetDevice = false;
            NetworkDetail = null;
            PassWord = string.Empty;
        }
        public WirelessNetworkManager NetworkDetail
        {
            get
            {
                return _networkDetail;
            }
            set
            {
                _networkDetail = value;
                // Assigning null leaves SelectedNetworkDetails untouched, so it keeps the last
                // network's values. Non-null values are copied field by field, with the SSID first
                // passed through RemoveUnicodeChar.
                if (_networkDetail != null)
                {
                    _wirelessSetUpModel.SelectedNetworkDetails.SSID = _wirelessSetupModel.RemoveUnicodeChar(_networkDetail.SSID);
                    
                    _wirelessSetUpModel.SelectedNetworkDetails.NetworkKey = _networkDetail.NetworkKey;
                    _wirelessSetUpModel.SelectedNetworkDetails.NetworkType = _networkDetail.NetworkType;
                    _wirelessSetUpModel.SelectedNetworkDetails.DeviceSupportedEncryption = _networkDetail.DeviceSupportedEncryption;
                    _wirelessSetUpModel.SelectedNetworkDetails.SecurityType = _networkDetail.SecurityType;
                }
                
                NotifyOfPropertyChange(() => NetworkDetail);
            }
        }
        /// <summary>
        /// This method is used to get network profiles from PC.
        /// </summary>
        public async void GetDeviceWiFiNetwork()
        {
            
            // Requires SelectedDevice, because the log call dereferences it before the lookup.
            logger.Info("Logging GetDeviceWiFiNetwork Device Type={0}", SelectedDevice.DeviceType);
            // Assigning through the property also copies the result into the shared
            // SelectedNetworkDetails.
            NetworkDetail = await _wirelessSetupModel.GetSelectedDeviceWiFiNetwork(SelectedDevice);
            if (NetworkDetail != null) //If single profile is found, then connect to this network.
            {
                // The profile reports itself connected, so the password step is skipped and the
                // test print follows directly.
                if (NetworkDetail.IsConnected == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES"))
                {
                    await SetNextView("WirelessSetupTestPrint", SelectedDevice);
                }
                else
                {
                    // The password box opens only when the profile has no stored key and its
                    // IsEnabled text equals the localized yes. IsFirstTimePassword marks that a
                    // first failed connect should switch to retry mode instead of showing the
                    // error.
                    if (string.IsNullOrEmpty(NetworkDetail.NetworkKey) && NetworkDetail.IsEnabled == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES"))
                    {
                        IsFirstTimePassword = true;
                        PasswordBoxVisibility = true;
                    }
                    GetWifiProfileString();
                }
            }
            else if (SelectedDevice.DeviceType == DeviceType.Laser || SelectedDevice.DeviceType == DeviceType.ScanJet || IsDeviceLaserjetbasedonPrinterName())
            {
                // Taken for Laser or ScanJet device types, or when the name test matches. The
                // result replaces wirelessnetworkCollection. GetWifiProfileString is not called on
                // this path, so the connect and failure strings are built later by
                // ConnectToSelectedDevice.
                IsLaserJetDevice = true;
                List<WirelessNetworkManager> tempNetworkList = await this._wirelessSetupModel.GetLaserJetWiFiNetworks();
                wirelessnetworkCollection = new ObservableCollection<WirelessNetworkManager>(tempNetworkList);
                //If multiple profiles are found, then display the first profile details in Network Name.
                if (wirelessnetworkCollection.Count > 0)
                {
                    NetworkDetail = wirelessnetworkCollection[0];
                }
                else
                {
                    // An empty list leaves nothing to choose, so the guidelines screen is shown
                    // and the multiple-profile text is never built.
                    await SetNextView("WirelessSetupGuidlines", SelectedDevice);
                    return;
                }

                var strMultipleProfileFound = GlobalMethodHandler.GetStringFromID("HPDU_WIFI_MULTIPLE_PROFILE_FOUND_1");
                // Example: a device named "Office Printer" puts "|<Bold>Office Printer</Bold>|" in
                // place of %1.
                MultipleProfileFoundString = strMultipleProfileFound.Replace("%1", "|<Bold>" + SelectedDevice.FriendlyName + "</Bold>|");
            }
            else
            {              
                    // Reached when no profile was found and the device does not pass the
                    // LaserJet-style checks.
                    await SetNextView("WirelessSetupGuidlines", SelectedDevice);                

            }
        }

        /// <summary>
        /// Both checks use case-sensitive Contains. "HP LaserJet Pro" in FriendlyName or "Laser"
        /// anywhere in ModelName returns true, but a lower-case "laserjet" does not. Both names
        /// must be non-null.
        /// </summary>
        private bool IsDeviceLaserjetbasedonPrinterName()
        {
            logger.Info("Logging Device Name ={0}, {1}", SelectedDevice.FriendlyName, SelectedDevice.ModelName);
            if (SelectedDevice.FriendlyName.Contains("LaserJet") || SelectedDevice.ModelName.Contains("Laser"))
            {
                return true;
            }
            return false;
        }

        #region Private Methods

        /// <summary>
        /// Needs NetworkDetail and SelectedDevice to be set. %1 becomes the bold-marked SSID and %2
        /// the device name; for example, SSID "Home" gives "|&lt;Bold&gt;Home&lt;/Bold&gt;|". The
        /// connect text also wraps the literal word "Connect" in the same markers, which only has
        /// an effect when the resource contains that word in double quotes.
        /// </summary>
        private void GetWifiProfileString()
        {
            string wifiProfileFoundStrings = GlobalMethodHandler.GetStringFromID("HPDU_WIFI_PROFILE_FOUND");
            String wifiProfileFoundString = wifiProfileFoundStrings.Replace("%1", "|<Bold>" + NetworkDetail.SSID + "</Bold>|");
            WifiProfileFoundString = wifiProfileFoundString.Replace("%2", "|<Bold>" + SelectedDevice.FriendlyName + "</Bold>|");
            string wifiProfileConnectStrings = GlobalMethodHandler.GetStringFromID("HPDU_WIFI_PROFILE_CONNECT");
            WifiProfileConnectString = wifiProfileConnectStrings.Replace("%1", "|<Bold>" + NetworkDetail.SSID + "</Bold>|");
            WifiProfileConnectString = WifiProfileConnectString.Replace("\"Connect\"", "|<Bold>\"Connect\"</Bold>|");
            string connectionFailedStrings = GlobalMethodHandler.GetStringFromID("HPDU_WIFI_PROFILE_CONNECTION_FAILED_1");
            ConnectionFailedString = connectionFailedStrings.Replace("%1", "|<Bold>" + NetworkDetail.SSID + "</Bold>|");
           
        }

        #endregion Private Methods

        #region Command Methods

       
        public async void ConnectToSelectedDevice()
        {
            // For enabled profiles, a connect attempt without a usable key returns silently. That
            // happens in retry mode with an empty box, or with an empty box and no stored key. A
            // profile whose IsEnabled text is not the localized yes skips this check.
            if (NetworkDetail.IsEnabled == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES"))
            {
                if ((IsRetryPassword == true && string.IsNullOrEmpty(PassWord)) || (string.IsNullOrEmpty(PassWord) && string.IsNullOrEmpty(NetworkDetail.NetworkKey)))
                {
                    return;
                }
            }
            // Rebuilt here so the failure text names the current SSID, including on the LaserJet
            // path, where the lookup never built it.
            GetWifiProfileString();
            IsConnecting = true;
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "ConnectWiFiNetwork");
            // A true result moves on to the test print with the device; false drives the flag
            // changes below.
            bool isWifiConnected = await _wirelessSetUpModel.PushWifiProfiletoPC();
            if (isWifiConnected)
            {
                await SetNextView("WirelessSetupTestPrint", SelectedDevice);
            }
            else
            {
                // Failure handling for enabled profiles is two-step. After a first-time password
                // attempt fails, the box is cleared and shown again in retry mode; any later
                // failure sets ConnectionCheck and hides the box. Trace: empty key sets
                // IsFirstTimePassword; the first failure sets IsRetryPassword; the second failure
                // sets ConnectionCheck.
                if (NetworkDetail.IsEnabled == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES"))
                {
                    IsConnecting = false;
                    if (!IsFirstTimePassword)
                    {
                        ConnectionCheck = true;
                        PasswordBoxVisibility = false;
                        IsRetryPassword = false;
                    }
                    else
                    {
                        IsFirstTimePassword = false;
                        PasswordBoxVisibility = true;
                        PassWord = string.Empty;
                        IsRetryPassword = true;
                    }
                }
                else
                {
                    // Profiles that are not enabled have no password step, so a failure goes
                    // straight to the error state.
                    ConnectionCheck = true;
                    PasswordBoxVisibility = false;
                    IsRetryPassword = false;
                }
            }
        }

        public void SelectionChanged(ComboBox combobox)
        {
            // The decision uses NetworkDetail, not combobox.SelectedItem; the combobox is only
            // checked for having items and a selection. An empty stored key switches to first-time
            // password entry; otherwise the box is hidden.
            if (combobox != null && combobox.Items.Count > 0)
            {
                if (combobox.SelectedItem != null)
                {
                    if (string.IsNullOrEmpty(NetworkDetail.NetworkKey))
                    {
                        IsFirstTimePassword = true;
                        PasswordBoxVisibility = true;
                    }
                    else
                    {
                        IsFirstTimePassword = false;
                        PasswordBoxVisibility = false;
                    }
                }
            }
        }

        public void GuidedWirelessSetup()
        {
        }

        public async void BackTo()
        {
            // context defaults to null, so no device is passed back to PrinterEnumeration.
            await SetNextView("PrinterEnumeration");
        }

        /// <summary>
        /// Every navigation in this class goes through here, publishing a ViewMessage on the UI
        /// thread via the event aggregator.
        /// </summary>
        private async Task SetNextView(string nextView, object context = null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }
        #endregion Command Methods

    }
}
