/*
 * Shows the USB troubleshooting screen and remembers where the user came from so Back can return
 * there. On view load it reads the previous view name from Message, falling back to ConnectDevice.
 * It also creates the TroubleshootManager that both the hub-link command and
 * HubLinkForNotConnected rely on. Retry clears the device manager's IsARPScan flag and requests
 * the search view, and all navigation is a ViewMessage published on the event aggregator.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using NLog;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    internal class ConnectUsbViewModel : Screen, IViewModel
    {
        #region - Fields -

        private readonly IDeviceManager _discoveryManager;
        private readonly IEventAggregator _eventAggregator;
        private string _hubLinkForNotConnected = null;
        private TroubleshootManager _troubleshoootManager;
        private string _troubleShootOpenPage;
        private string _previousView;
        #endregion

        #region - Constructors -

        public ConnectUsbViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;
            RetryCommand = new RelayCommand(param => Retry());
            BackCommand = new RelayCommand(param => Back());
            HubLinkCommand = new RelayCommand(param => InvokeHubLink());

        }
        #endregion

        #region - Overrides -

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private void InvokeHubLink()
        {
            // Reading HubLinkForNotConnected here fills the cache, so the call below normally
            // reuses the same value. Both reads need _troubleshoootManager, which is set in
            // OnViewLoaded.
            logger.Log(LogLevel.Info, "Logging GetUrlForForNotConneced of TroubleshootManager for HubLinkForNotConnected = {0}.", HubLinkForNotConnected);

            _troubleshoootManager.InvokeHubLink(HubLinkForNotConnected);
        }
        protected override void OnViewLoaded(Object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("ConnectUsbView", null);
            // Message is whatever object the caller assigned, and its ToString() becomes the view
            // that Back navigates to. A Message of "ConnectDevice" and a null Message both lead
            // back to ConnectDevice.
            if(Message != null)
            _previousView = Message.ToString();
            else
                _previousView = "ConnectDevice";
            _troubleshoootManager = new TroubleshootManager(false);
        }

        #endregion

        #region - Implement IViewModel -

        public override string DisplayName
        {
            get { return "ConnectUsb"; }
        }

        public string TroubleShootOpenPage
        {
            get
            {
                // Rebuilt on each read: "%1" becomes one space and every period is dropped.
                _troubleShootOpenPage = GlobalMethodHandler.GetStringFromID("HPDU_TROUBLE_SHOOT_DEV_CLICK_OPEN_PAGE");
                _troubleShootOpenPage = _troubleShootOpenPage.Replace("%1", " ");
                _troubleShootOpenPage = _troubleShootOpenPage.Replace(".", "");
                return _troubleShootOpenPage;
            }
        }
        public object Message { get; set; }

        public ICommand RetryCommand { get; set; }
        public ICommand BackCommand { get; set; }
        public ICommand HubLinkCommand { get; set; }
        public string HubLinkForNotConnected
        {
            get
            {
                // Uses the manager from OnViewLoaded, so this property may only be read after the
                // view has loaded. Null or empty results are fetched again on the next read.
                if (string.IsNullOrEmpty(_hubLinkForNotConnected))
                {
                    _hubLinkForNotConnected = _troubleshoootManager.GetUrlForForNotConneced(TroubleShootDeviceConnectionType.USB_DEVICE);
                }
                return _hubLinkForNotConnected;
            }
        }
        #endregion

        #region - Private Methods -

        private async void Retry()
        {
            _discoveryManager.IsARPScan = false;
            await SetNextView("SearchProgress");
        }

        private async void Back()
        {
            // Navigates to the view captured at load time rather than to a fixed one.
            await SetNextView(_previousView);
        }

        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage() { NextView = nextView });
        }
        #endregion
    }
}
