/*
 * Shows guidance when no Wi-Fi profile was found for the device passed in by navigation, and lets
 * the user retry. On load, it takes the device from Message, builds two messages from localized
 * strings with bold and link markup, and copies the shared front-panel flag. Retry asks its own
 * WirelessSetup instance for the device's Wi-Fi network. It goes to wireless setup with the device
 * when a network is returned, and to wireless protected setup otherwise.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    class WirelessSetupGuidlinesViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private string _wifiProfileFoundString;
        private string _wifiProfileContactString;
        private WirelessSetup _wirelessSetupModel;
        private HPDevice _selectedDevice;
        private bool _isDeviceHasFrontPanel;

        public object Message
        {
            get;
            set;
        }

        public ICommand RetryCommand
        {
            get;
            set;
        }

        public WirelessSetupGuidlinesViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            RetryCommand = new RelayCommand ( (param) => this.Retry());
            // A private instance, used only by Retry.
            _wirelessSetupModel = new WirelessSetup();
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

        public string WifiProfileContactString
        {
            get
            {
                return _wifiProfileContactString;
            }
            
            set
            {
                _wifiProfileContactString = value;
                NotifyOfPropertyChange(() => WifiProfileContactString);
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

        public override string DisplayName
        {
            get
            {
                return "WirelessSetupGuidlines";
            }
        }

        private async void Retry()
        {
            WirelessNetworkManager network = await _wirelessSetupModel.GetSelectedDeviceWiFiNetwork(SelectedDevice);
            // Only null counts as failure; any returned network, whatever its content, leads on to
            // wireless setup.
            if (network != null)
            {
                await SetNextView("WirelessSetup", SelectedDevice);
                return;
            }
            else {
                // No context is passed, so the next screen does not receive the device from here.
                await SetNextView("WirelessProtectedSetup");
            }
        }

        private async System.Threading.Tasks.Task SetNextView(string nextView, object context = null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName+"View");
            // Message must hold an HPDevice, since the bold name below reads
            // SelectedDevice.FriendlyName.
            SelectedDevice = Message as HPDevice;
            string wifiProfileNotFoundInfo = GlobalMethodHandler.GetStringFromID("HPDU_WIFI_PROFILE_NOT_FOUND");
            string wifiProfileKnowledgeBaseArticleNo = GlobalMethodHandler.GetStringFromID("HPDU_WIFI_PROFILE_ENABLE_SFS_URL");
            string hpCustomerCare = GlobalMethodHandler.GetStringFromID("HPDU_HP_CUSTOMER_CARE");
            // "%1" becomes a link whose text is the localized customer-care label and whose target
            // comes from Constants, in the same pipe- and hash-delimited markup used for the bold
            // name.
            WifiProfileContactString = wifiProfileKnowledgeBaseArticleNo.Replace("%1", "|<Link>" + hpCustomerCare + "#<URI>" + Constants.HP_ADDRESS_CUSTOMER_CARE + "</URI>#</Link>|");
            WifiProfileFoundString = wifiProfileNotFoundInfo.Replace("%1", "|<Bold>" + SelectedDevice.FriendlyName + "</Bold>|");
            // Read on each load so the guidance matches whether the current device has a front
            // panel.
            IsDeviceHasFrontPanel = (bool)GlobalDataHandler.IsDeviceHasFrontPanel;
        }
    }
}
