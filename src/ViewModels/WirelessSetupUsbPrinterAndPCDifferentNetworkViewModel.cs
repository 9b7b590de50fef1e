/*
 * Works out whether the PC can join the printer's chosen Wi-Fi network and lets the user choose
 * whether to push that Wi-Fi to the PC. OnActivate takes the shared WirelessSetupUsingUSB model.
 * OnViewLoaded runs Initialize, which reads that model, so activation must already have happened
 * when the view loads. Initialize sets the flags the view binds to and sets the push choice to
 * push by default. The radio command changes that choice. Continue combines WifiNetworkAvailable
 * with the choice to go either to connecting the computer or to an enumeration check.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System.Threading.Tasks;
using BrivoDor.Messages;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// The Model represents the current state of a WirelessSetupUsbPrinterAndPCDifferentNetworkViewModel.
    /// </summary>
    internal class WirelessSetupUsbPrinterAndPCDifferentNetworkViewModel : Screen, IViewModel
    {
        /// <summary>
        /// Null until OnActivate; NetworkDetail, PCNetworkDetail, Initialize and Continue all
        /// dereference it.
        /// </summary>
        private WirelessSetupUsingUSB _model;
        private IEventAggregator _eventAggregator;
        private IDeviceManager _deviceManager;

        public WirelessSetupUsbPrinterAndPCDifferentNetworkViewModel(IEventAggregator eventAggregator, IDeviceManager deviceManager)
        {
            _eventAggregator = eventAggregator;
            _deviceManager = deviceManager;
            BackActionCommand = new Common.RelayCommand((param) => this.Back());
            ContinueActionCommand = new Common.RelayCommand((param) => this.Continue());
            // The radio buttons pass their option string as the parameter, which
            // ComputerWifiPushOption matches.
            RadioSelectionCommand = new Common.RelayCommand((param) => this.ComputerWifiPushOption(param));
            RouterTroubleShootingCommand = new Common.RelayCommand((param) => this.RouterTroubleshoot());
            WirelessSetupCommand = new Common.RelayCommand((param) => this.WirelessSetup());
        }

        public ICommand BackActionCommand
        {
            get;
            set;
        }

        public ICommand ContinueActionCommand
        {
            get;
            set;
        }

        public ICommand RadioSelectionCommand
        {
            get;
            set;
        }

        public ICommand RouterTroubleShootingCommand
        {
            get;
            set;
        }

        public ICommand WirelessSetupCommand
        {
            get;
            set;
        }

        public bool IsContinueButtonEnabled
        {
            get
            {
                return _IsContinueButtonEnabled;
            }
            set
            {
                _IsContinueButtonEnabled = value;
                NotifyOfPropertyChange(() => IsContinueButtonEnabled);
            }
        }

        /// <summary>
        /// Starts true; Continue sets it false only on the non-push path, and Initialize sets it
        /// back to true on each load.
        /// </summary>
        private bool _IsContinueButtonEnabled = true;

        public override string DisplayName
        {
            get { return "WirelessSetupUsbPrinterAndPCDifferentNetwork"; }
        }

        public object Message
        {
            get;
            set;
        }

        /// <summary>
        /// Information regarding network details
        /// </summary>
        public USBSOWNetworkDetails NetworkDetail
        {
            get
            {
                // Read from the model on each get with no change notification, so a binding sees
                // the value current when it reads.
                return _model.SelectedNetworkDetails;
            }
        }

        /// <summary>
        /// PC Network details.
        /// </summary>
        public USBSOWNetworkDetails PCNetworkDetail
        {
            get
            {
                // Like NetworkDetail, this reads the model on each get and raises no change
                // notification.
                return _model.DefaultPCNetworkDetail;
            }
        }

        /// <summary>
        /// Information regarding Wifi network in PC is connected
        /// </summary>
        public bool WifiNetworkConnected
        {
            get
            {
                return _wifiNetworkConnected;
            }
            set
            {
                _wifiNetworkConnected = value;
                NotifyOfPropertyChange(() => WifiNetworkConnected);
            }
        }

        /// <summary>
        /// Information regarding Printer network, if its available in PC
        /// </summary>
        public bool WifiNetworkAvailable
        {
            get
            {
                return _wifiNetworkAvailable;
            }
            set
            {
                _wifiNetworkAvailable = value;
                NotifyOfPropertyChange(() => WifiNetworkAvailable);
            }
        }
    
        /// <summary>
        /// Information regarding Unsupported Frequency Band.
        /// </summary>
        public bool UnSupportedFrequencyBand
        {
            get
            {
                return _unsupportedfrequencyband;
            }
            set
            {
                _unsupportedfrequencyband = value;
                NotifyOfPropertyChange(() => UnSupportedFrequencyBand);
            }
        }

        /// <summary>
        /// Information regarding Unsupported Router Settings
        /// </summary>
        public bool UnSupportedRouterSettings
        {
            get
            {
                return _unsupportedroutersettings;
            }
            set
            {
                _unsupportedroutersettings = value;
                NotifyOfPropertyChange(() => UnSupportedRouterSettings);
            }
        }

        /// <summary>
        /// The context defaults to null; no call in this class passes one.
        /// </summary>
        private async Task SetNextView(string nextView, object context = null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView , context =context });
        }

        /// <summary>
        /// Method to exectue on the Back button.
        /// </summary>
        private async void Back()
        {
            await SetNextView("WirelessSetupUsbSelectNetwork");
        }

        /// <summary>
        /// Method to execute on the Continue button. Users can choose whether to push Wifi or, not.
        /// </summary>
        private async void Continue()
        {            
            bool pushWifi = false;
            // Push needs both: if the user picked PushWifi but Initialize cleared
            // WifiNetworkAvailable because the PC lacks the printer's network, the flow takes the
            // enumeration path instead.
            if (this.WifiNetworkAvailable && _pushwifitoPC)
            {
                pushWifi = true;
            }
            
            if (pushWifi)
            {
                await SetNextView("WirelessSetupConnectingComputer");
            }
            else
            {
                // Disabled only on this path while the enumeration check runs, and not re-enabled
                // afterwards; the push path leaves it enabled.
                this.IsContinueButtonEnabled = false;
                // Awaits the enumeration check, then the chosen publish: found goes to
                // WirelessSetupUsingUsbConnected, otherwise PrinterEnumeration.
                await (await _model.IsDeviceFoundDuringEnumeration(_deviceManager) ? SetNextView("WirelessSetupUsingUsbConnected") : SetNextView("PrinterEnumeration"));
            }

        }


        /// <summary>
        ///Method that handles Yes/No radio button click.
        /// </summary>
        private void ComputerWifiPushOption(object param)
        {
            // Expects a non-null parameter, since it is converted with ToString. Matching ignores
            // case, so "pushwifi" counts as PushWifi, and any other string clears both flags,
            // which makes Continue take the non-push path.
            string option = param.ToString();
            if (option.Equals("PushWifi", StringComparison.OrdinalIgnoreCase))
            {
                _pushwifitoPC = true;
                _donotpushwifitoPC = false;
            }            
            else if (option.Equals("DonotPushWifi", StringComparison.OrdinalIgnoreCase))
            {
                _pushwifitoPC = false;
                _donotpushwifitoPC = true;
            }
            else 
            {
                _pushwifitoPC = false;
                _donotpushwifitoPC = false;
            }
        }

        /// <summary>
        /// Static, so the choice is shared by every instance of this screen; Initialize resets it
        /// to push on each load.
        /// </summary>
        private static bool _pushwifitoPC = false;
        private static bool _donotpushwifitoPC = false;
        private bool _wifiNetworkConnected;
        private bool _wifiNetworkAvailable;
        private bool _unsupportedfrequencyband;
        private bool _unsupportedroutersettings;

        /// <summary>
        /// Initializes from USBSOWNetworkDetails
        /// </summary>
        private void Initialize()
        {
            //Wi-fi Capability defaulted to false.
            WifiNetworkConnected = false;
            // Every flag is reset before the checks, so values from an earlier load never carry
            // over.
            WifiNetworkAvailable = false;
            UnSupportedFrequencyBand = false;
            UnSupportedRouterSettings = false;
            //Request to push Wi-fi is defaulted to true.
            _pushwifitoPC = true;
            _donotpushwifitoPC = false;
            IsContinueButtonEnabled = true;

            //To set Wi-fi compatibility to true/false
            if (_model.WifiSupportedPC())
            {
                // Example: if the PC supports Wi-Fi, has the printer's network and the SSIDs
                // differ, WifiNetworkAvailable stays true and push stays selected. If the SSIDs
                // match ignoring case, as with "Home" and "HOME", the router-settings flag is set
                // and push is switched off.
                WifiNetworkAvailable = true;

                // Set before the network checks, so it can be true even when the method returns
                // early below.
                if (_model.WifiNetworkConnected)
                    WifiNetworkConnected = true;                    

                //If Printer's Network is not supported by PC, preconditions not met.
                if (!_model.IsPrinterNetworkSupportedinPC(NetworkDetail.SSID))
                {
                    // Returning here skips the same-SSID check, so UnSupportedRouterSettings stays
                    // false.
                    WifiNetworkAvailable = false;
                    return;
                }
                
                //If PC & Printer are on same network, then assume unsupported Router Settings
                if (string.Equals(PCNetworkDetail.SSID, NetworkDetail.SSID, StringComparison.OrdinalIgnoreCase))
                {
                    // Clearing WifiNetworkAvailable and the push flag means Continue will take the
                    // enumeration path even if the user later picks PushWifi.
                    UnSupportedRouterSettings = true;
                    WifiNetworkAvailable = false;
                    _pushwifitoPC = false;
                    _donotpushwifitoPC = true;
                }
            }
        }

        private async void WirelessSetup()
        {
            ISelectedDeviceManager selectedDeviceManager = SelectedDeviceManager.Instance;
            HPDiagnosticCoreLib.IDevice device = selectedDeviceManager.SelectedDevice;
            // No selected device, or IsMissingDriver returning true, leads to
            // WirelessProtectedSetup; otherwise WirelessSetup.
            if (null == device || selectedDeviceManager.IsMissingDriver())
            {
                await SetNextView("WirelessProtectedSetup");
            }
            else
            {
                await SetNextView("WirelessSetup");
            }
        }

        /// <summary>
        /// Initialize, set once view is able to load.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsbPrinterAndPCDifferentNetworkView", GlobalDataHandler.LocalContext);
            //Initialize from USBSOWNetworkDetails
            Initialize();
        }

        /// <summary>
        /// Set USBSO details, set once view is activated
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            //Initializing model
            _model = WirelessSetupUsingUSB.GetInstance;
        }
        /// <summary>
        /// Methods to executed on the Router Troubleshoot button.
        /// </summary>
        private async void RouterTroubleshoot()
        {
            // Leaves the push choice and button state as they are.
            await SetNextView("RouterTroubleshooting");
        }
    }
}
