/*
 * Drives a setup step that checks for a wired Ethernet connection before Wi-Fi setup continues.
 * Continue waits, then asks the shared WirelessSetupUsingUSB instance whether a cable is
 * connected. If it is, it raises IsEthernet and stays on this screen; if not, it publishes a
 * ViewMessage naming the next Wi-Fi setup screen. Cancel publishes one naming the device detection
 * screen.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Clipboard = System.Windows.Clipboard;

namespace BrivoDor.ViewModels
{

    class WirelessSetupEthernetConnectedViewModel : Screen, IViewModel
    {
        #region Properties
        private readonly IEventAggregator _eventAggregator;
        private WirelessSetupUsingUSB _wirelessSetUpModel;
        /// <summary>
        /// Stays false until Continue finds a cable connected; the view is told of the change
        /// through IsEthernet.
        /// </summary>
        private bool _isEthernet = false;
        #endregion

        #region constructor
        public WirelessSetupEthernetConnectedViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            ContinueCommand = new RelayCommand(param => Continue());
            CancelCommand = new RelayCommand(param => Cancel());
        }

       
        #endregion

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupEthernetConnectedView");
            // The shared model is fetched here and not in the constructor, so Continue relies on
            // the view having loaded first.
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
        }

        private async void _wirelessSetUpModel_UsbDetected(object sender, EventArgs e)
        {
            await SetNextView("WirelessSetupUsbConnectProgress");

        }

        #region Public Properties
        public override string DisplayName
        {
          get { return "WirelessSetupEthernetConnected"; }
        }
        #endregion

        public object Message { get; set; }
        public ICommand ContinueCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public bool IsEthernet
        {
            get { return _isEthernet; }
            set
            {
                _isEthernet = value;
                NotifyOfPropertyChange(()=>IsEthernet);
            }
        }


        private async void Continue()
        {
            // Blocks the calling thread for 3000 ms before the cable check runs.
            Thread.Sleep(3000);
            if (_wirelessSetUpModel.CheckEthernetCableConnected())
                IsEthernet = true;
            else
            {
                // With no cable, the next screen depends on whether the model reports a Wi-Fi
                // connection: connected goes to verification, otherwise to network selection.
                if (_wirelessSetUpModel.WifiNetworkConnected)
                {
                    await SetNextView("WirelessSetupUsbVerifyNetwork");
                }
                else
                {
                    await SetNextView("WirelessSetupUsbSelectNetwork");
                }
            }
           
        }

        private async void Cancel()
        {
            await SetNextView("FrontPanelDeviceDetection");

        }

        /// <summary>
        /// Navigation is by message: the ViewMessage carries the target screen name and is
        /// published on the UI thread.
        /// </summary>
        private async Task SetNextView(string nextView)
        {
            await
                _eventAggregator.PublishOnUIThreadAsync(new ViewMessage()
                {
                    NextView = nextView
                });
        }
    }
}
