/*
 * Shows the wireless-network troubleshooting screen and can launch an external device-setup
 * wizard. On each view load it resets the key and availability flags. When a device is selected,
 * it asks TroubleshootManager for the setup launcher path and picks the instruction text from that
 * result. PrinterSetUp starts the launcher only when a shared diagnostic core reports the binary
 * as trusted, then watches the wizard process on a background task so the button is re-armed when
 * the wizard exits. Retry, Back and the hub link work as on the wired screen, with navigation sent
 * as a ViewMessage on the event aggregator.
 */
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using NLog;
using System;
using System.Diagnostics;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    internal class ConnectNetworkWirelessViewModel : Screen, IViewModel
    {
        #region - Fields -

        private readonly IDeviceManager _discoveryManager;
        private readonly IEventAggregator _eventAggregator;
        private string _hubLinkForNotConnected = null;
        private TroubleshootManager _troubleshoootManager;
        private string _ssid = null;
        private string _wirelessKey = null;
        /// <summary>
        /// Backs IsWifiNetWorkAvailable; only OnViewLoaded writes it, and only with false.
        /// </summary>
        private bool _wifiAvailable;
        private bool _IsDeviceSetUpAvailable;
        private string _wirelessConnectionSetUpString = null;
        private string _troubleShootOpenPage;

        #endregion
        #region private methods

        private string _showKeyBtnTxt;

        /// Check if Btn is clicked the first time. This is to give more time to user to setup DeviceSetuo wizard.
        /// user is not intimidated by DeviceSetup being repeatedly launched while exploring the process of setting up
        /// a printer with DeviceSetup wizard
        private bool _alreadyLaunched = false;      

        #endregion

        #region - Constructors -

        /// <summary>
        /// An empty value means no launcher was found. It stays empty when no device is selected at
        /// load time, which keeps IsDeviceSetUpAvailable false.
        /// </summary>
        private string _karnakDeviceSetupPath = string.Empty;

        /// <summary>
        /// Static, so one instance is created on the first PrinterSetUp and shared by every view
        /// model of this class.
        /// </summary>
        private static HPDiagnosticCoreLib.IHardwareDiagnosticCore hardwareDiagnosticCore;

        public ConnectNetworkWirelessViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
           
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;

            RetryCommand = new RelayCommand(param => Retry());
            BackCommand = new RelayCommand(param => Back());
            HubLinkCommand = new RelayCommand(param => InvokeHubLink());
            SaveToFileCommand = new RelayCommand(param => SaveToFile());
            PrinterSetUpCommand = new RelayCommand(param => PrinterSetUp());
        }

        #region - Overrids -

        protected override void OnViewLoaded(Object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("ConnectNetworkWirelessView", null);
            // Constructed with true here, while the wired and USB screens and
            // HubLinkForNotConnected below pass false.
            _troubleshoootManager = new TroubleshootManager(true);

            // These values are reset on every load, so reopening the screen clears a previously
            // entered key and rebuilds the instruction text from scratch.
            WirelessKey = string.Empty;
            IsDeviceSetUpAvailable = false;
            IsWifiNetWorkAvailable = false;

            if (SelectedDeviceManager.Instance.SelectedDevice != null)
            {
                _karnakDeviceSetupPath = _troubleshoootManager.GetKarnakDeviceSetupLauncherPath();
                logger.Log(LogLevel.Info, "Logging OnViewLoaded of ConnectNetworkWirelessViewModel for Karnak Device path = {0}", _karnakDeviceSetupPath.ToString());
                // The path is compared by value with string.Empty, so any non-empty path marks
                // setup as available; whether the file exists is not checked here.
                if (string.Empty != _karnakDeviceSetupPath)
                {
                    IsDeviceSetUpAvailable = true;
                }
            }
            if (IsDeviceSetUpAvailable)
            {
                logger.Log(LogLevel.Info, "Logging OnViewLoaded of ConnectNetworkWirelessViewModel: IsDeviceSetUpAvailable");
                WirelessConnectionSetUpString = GlobalMethodHandler.GetStringFromID("HPDU_TROUBLE_SHOOT_DEV_KARNAK_TEXT_1");
            }
            else
            {
               
                WirelessConnectionSetUpString = GlobalMethodHandler.GetStringFromID("HPDU_TROUBLE_SHOOT_DEV_NTW_INSTRUCTIONS_3_1");
            }

            // IsWifiNetWorkAvailable was set to false above and nothing in between changes it, so
            // this branch runs on every load and the second text is always appended after a space.
            if (!IsWifiNetWorkAvailable)
            {
                logger.Log(LogLevel.Info, "Logging OnViewLoaded of ConnectNetworkWirelessViewModel: Wifi NetWork Not Available");
                string _wirelessConnectionForNotConnectedPath = GlobalMethodHandler.GetStringFromID("HPDU_TROUBLE_SHOOT_DEV_WIRELESS_CONNECTION2");
                WirelessConnectionSetUpString = WirelessConnectionSetUpString + " " + _wirelessConnectionForNotConnectedPath;
            }

            base.OnViewLoaded(view);
           
        }

        #endregion

        #endregion
        #region - Private Methods -

        
        private void InvokeHubLink()
        {
            _troubleshoootManager.InvokeHubLink(HubLinkForNotConnected);
        }
        /// <summary>
        /// Delegates to the manager created in OnViewLoaded, so this method and InvokeHubLink need
        /// the view to be loaded first.
        /// </summary>
        private void SaveToFile()
        {
            _troubleshoootManager.SaveToFile();
        }
        /// <summary>
        /// Clears IsARPScan before requesting SearchProgress, as the wired screen does.
        /// </summary>
        private async void Retry()
        {
            _discoveryManager.IsARPScan = false;
            await SetNextView("SearchProgress");
        }

        private async void Back()
        {
            await SetNextView("ConnectDevice");
        }

        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage() { NextView = nextView });
        }

        private void PrinterSetUp()
        {
            // While the flag is true, clicks are ignored. Only the background task resets it,
            // after the wizard exits. If the binary is untrusted, or no matching process turns up
            // in the single scan, later clicks do nothing on this instance.
            if (!_alreadyLaunched)
            {
                _alreadyLaunched = true;

                if (hardwareDiagnosticCore == null)
                {
                    hardwareDiagnosticCore = new HPDiagnosticCoreLib.CoHardwareDiagnosticCoreClass();
                }

                // Process.Start runs only after this check passes; an untrusted path is only
                // logged.
                if (hardwareDiagnosticCore.IsBinaryTrusted(_karnakDeviceSetupPath))
                {
                  
                    logger.Log(LogLevel.Info, "%s Binary trusted", _karnakDeviceSetupPath);
                    Process.Start(_karnakDeviceSetupPath);
                    // The one-second sleep gives the started process time to appear before one
                    // pass over all processes looking for the name DeviceSetup.
                    Task.Run(() =>
                    {
                    System.Threading.Thread.Sleep(1000);
                    foreach (Process process1 in System.Diagnostics.Process.GetProcesses())
                    {

                        if ("DeviceSetup" == process1.ProcessName)
                        {
                            // WaitForExit blocks a background thread until the wizard
                            // closes. Only the first matching process is waited on.
                            process1.WaitForExit();
                            _alreadyLaunched = false;
                            break;
                        }
                    }
                    });
                }
                else
                {
                    logger.Log(LogLevel.Error, "%s Binary not trusted", _karnakDeviceSetupPath);

                }
            }
        }

        #endregion
        public override string DisplayName
        {
            get { return "ConnectNetworkWireless"; }
        }


        public string TroubleShootOpenPage
        {
            get
            {
                // Same transformation as on the wired screen: rebuilt on each read, with "%1"
                // replaced by a space and all periods removed.
                _troubleShootOpenPage = GlobalMethodHandler.GetStringFromID("HPDU_TROUBLE_SHOOT_DEV_CLICK_OPEN_PAGE");
                _troubleShootOpenPage = _troubleShootOpenPage.Replace("%1", " ");
                _troubleShootOpenPage = _troubleShootOpenPage.Replace(".", "");
                return _troubleShootOpenPage;
            }
        }       

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public object Message { get; set; }

        public ICommand RetryCommand { get; set; }

        public ICommand BackCommand { get; set; }

        public ICommand HubLinkCommand { get; set; }

        public ICommand SaveToFileCommand { get; set; }
        public ICommand ShowKeyCommand { get; set; }

        public ICommand PrinterSetUpCommand { get; set; }

        public string SSID
        {
            private set
            {
                _ssid = value;
                NotifyOfPropertyChange(() => SSID);
            }

            get { return _ssid; }
        }

        public string WirelessKey
        {

            set
            {
                _wirelessKey = value;
                NotifyOfPropertyChange(() => WirelessKey);
            }

            get { return _wirelessKey; }

        }

        public string ShowKeyButtonTxt
        {

            set
            {
                _showKeyBtnTxt = value;
                NotifyOfPropertyChange(() => ShowKeyButtonTxt);
            }

            get { return _showKeyBtnTxt; }
        }

        public bool IsDeviceSetUpAvailable
        {
            get { return _IsDeviceSetUpAvailable; }
            private set
            {
                _IsDeviceSetUpAvailable = value;
                NotifyOfPropertyChange(() => IsDeviceSetUpAvailable);
            }
        }

        public bool IsWifiNetWorkAvailable
        {
            get { return _wifiAvailable; }
            private set
            {
                _wifiAvailable = value;
                NotifyOfPropertyChange(() => IsWifiNetWorkAvailable);
            }
        }

        public string HubLinkForNotConnected
        {
            get
            {
                // Uses a fresh TroubleshootManager(false) rather than the field created with true,
                // so it works before the view loads. Null or empty results are fetched again on
                // each read.
                if (string.IsNullOrEmpty(_hubLinkForNotConnected))
                {
                    TroubleshootManager troubleshoootManager = new TroubleshootManager(false);
                    _hubLinkForNotConnected = troubleshoootManager.GetUrlForForNotConneced(TroubleShootDeviceConnectionType.NETWORK_WIRELESS_DEVICE);
                }
                return _hubLinkForNotConnected;
            }
        }

        /// <summary>
        /// Written only in OnViewLoaded. Each write raises a change notification, so the bound text
        /// refreshes after the base text is set and again after the extra text is appended.
        /// </summary>
        public string WirelessConnectionSetUpString
        {


            private set
            {

                _wirelessConnectionSetUpString = value;
                NotifyOfPropertyChange(() => WirelessConnectionSetUpString);
            }

            get { return _wirelessConnectionSetUpString; }

        }

        private string _font = string.Empty;
        public string Font
        {
            private set { _font = value; NotifyOfPropertyChange(() => Font); }
            get { return _font; }
        }
        private string _margin = string.Empty;
        
    }
}
