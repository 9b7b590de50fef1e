/*
 * Keeps a Continue button in step with USB insertion during the USB wireless setup flow. On view
 * load it resets the shared model's USB process details, adds the insert handler and subscribes to
 * UsbDetected. The first detection enables Continue and unsubscribes, so later detections do
 * nothing here. Back and guided setup also reset the model and unsubscribe before leaving;
 * Continue disables itself and moves to the connect progress screen. Every move is a ViewMessage
 * naming the next screen, published on the UI thread.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System;
using CommonRelayCommand = BrivoDor.Common.RelayCommand;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;



namespace BrivoDor.ViewModels
{
    internal class WirelessSetupUsbDeviceConnectionFailedViewModel : Screen, IViewModel
    {
        private readonly IDeviceManager _discoveryManager;
        private readonly IEventAggregator _eventAggregator;

        WirelessSetupUsingUSB _wirelessSetUpModel;
        /// <summary>
        /// Defaults to false; only the UsbDetected handler sets it to true.
        /// </summary>
        private bool _continueBtnEnabled;

        public WirelessSetupUsbDeviceConnectionFailedViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;
            ContinueCommand = new CommonRelayCommand((param) => this.Continue());
            BackCommand = new CommonRelayCommand((param) => this.Back());
            GuidedWirelessSetupCommand = new CommonRelayCommand((param) => this.GuidedWirelessSetup());
            WirelessSetupCommand = new CommonRelayCommand((param) => this.WirelessSetup());

        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsbDeviceConnectionFailedView", null);
            // Each load subscribes once; the subscription is removed by the first detection or by
            // Back or guided setup, but not by Continue or WirelessSetup.
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            //Code added for resetting & adding usb handlers for a control.
            _wirelessSetUpModel.ResetUSBProcessDetails();
            _wirelessSetUpModel.AddInsertUSBHandler();
            _wirelessSetUpModel.UsbDetected += _wirelessSetUpModel_UsbDetected;
        }

        /// <summary>
        /// Gets or sets the continue Command.
        /// </summary>
        /// <value>
        /// The continue Command.
        /// </value>
        public ICommand ContinueCommand { get; set; }
        public ICommand BackCommand { get; set; }
        public ICommand GuidedWirelessSetupCommand { get; set; }
        public ICommand WirelessSetupCommand { get; set; }

        public bool ContinueBtnEnabled
        {
            get
            {
                return _continueBtnEnabled;
            }

            set
            {
                _continueBtnEnabled = value;
                NotifyOfPropertyChange(() => ContinueBtnEnabled);
            }
        }

        public override string DisplayName
        {
            get { return "WirelessSetupUsbDeviceConnectionFailed"; }
        }

        public object Message { get; set; }

        private async void GuidedWirelessSetup()
        {
            // Unsubscribing before leaving keeps a later insertion from changing this screen's
            // button after the flow has moved on.
            _wirelessSetUpModel.ResetUSBProcessDetails();
            _wirelessSetUpModel.UsbDetected -= _wirelessSetUpModel_UsbDetected;
            await SetNextView("ConnectNetworkWireless");

        }

        private async void Back()
        {
            _wirelessSetUpModel.ResetUSBProcessDetails();
            _wirelessSetUpModel.UsbDetected -= _wirelessSetUpModel_UsbDetected;
            await SetNextView("FrontPanelDeviceDetection");
        }

        private async void Continue()
        {
            // Cleared before publishing, so the bound button is disabled while the navigation is
            // pending.
            ContinueBtnEnabled = false;
            await SetNextView("WirelessSetupUsbConnectProgress");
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
        /// Removes itself, so it runs at most once per subscription; a later -= in Back or guided
        /// setup then finds no handler and changes nothing.
        /// </summary>
        private async void _wirelessSetUpModel_UsbDetected(object sender, EventArgs e)
        {
            ContinueBtnEnabled = true;
            _wirelessSetUpModel.UsbDetected -= _wirelessSetUpModel_UsbDetected;
        }

        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView});
        }

        
    }

}
