/*
 * Shows the troubleshooting screen for a wired network connection and sends the user back to
 * device search or to the connection choice. OnViewLoaded creates the TroubleshootManager that
 * InvokeHubLink later uses, so the hub-link command works only after the view has loaded.
 * Navigation is a ViewMessage naming the next view, published on the event aggregator. Retry also
 * clears the device manager's IsARPScan flag before it requests the search view.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    internal class ConnectNetworkWiredViewModel : Screen, IViewModel
    {
        #region - Fields -

        private readonly IDeviceManager _discoveryManager;
        private readonly IEventAggregator _eventAggregator;
        private string _hubLinkForNotConnected = null;
        private TroubleshootManager _troubleshoootManager;
        private string _troubleShootOpenPage;
        #endregion

        #region - Constructors -

        public ConnectNetworkWiredViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;
            RetryCommand = new RelayCommand(param => Retry());
            BackCommand = new RelayCommand(param => Back());
            HubLinkCommand = new RelayCommand(param => InvokeHubLink());

        }
        #endregion

        #region - Overrides -

        protected override void OnViewLoaded(Object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("ConnectNetworkWiredView", null);
            _troubleshoootManager = new TroubleshootManager(false);
        }
        #endregion

        #region - Implement IViewModel -

        public override string DisplayName
        {
            get { return "ConnectNetworkWired"; }
        }

        public object Message { get; set; }

        public ICommand RetryCommand { get; set; }
        
        public ICommand BackCommand { get; set; }

        public ICommand HubLinkCommand { get; set; }
        public string HubLinkForNotConnected
        {
            get
            {
                // The link is computed on first read with its own TroubleshootManager rather than
                // the field, so it works before the view loads. A null or empty result is not
                // cached and is fetched again on the next read.
                if (string.IsNullOrEmpty(_hubLinkForNotConnected))
                {

                    TroubleshootManager troubleshoootManager = new TroubleshootManager(false);
                    _hubLinkForNotConnected = troubleshoootManager.GetUrlForForNotConneced(TroubleShootDeviceConnectionType.NETWORK_WIRED_DEVICE);
                    
                }
                return _hubLinkForNotConnected;
            }
        }

        public string TroubleShootOpenPage
        {
            get
            {
                // The text is rebuilt on every read: "%1" becomes a single space and every period
                // is removed, not just a trailing one. For example, "Click %1 here." yields "Click
                // here".
                _troubleShootOpenPage = GlobalMethodHandler.GetStringFromID("HPDU_TROUBLE_SHOOT_DEV_CLICK_OPEN_PAGE");
                _troubleShootOpenPage = _troubleShootOpenPage.Replace("%1", " ");
                _troubleShootOpenPage = _troubleShootOpenPage.Replace(".", "");
                return _troubleShootOpenPage;
            }
        }
        #endregion

        #region - Private Methods -
        private void InvokeHubLink()
        {
            _troubleshoootManager.InvokeHubLink(HubLinkForNotConnected);
        }

        private async void Retry()
        {
            // Cleared before SearchProgress is requested, so whatever reads the flag during that
            // search sees false.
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
        #endregion
    }
}
