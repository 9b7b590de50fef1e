/*
 * Gives three navigation choices in the USB wireless setup flow, each done by publishing a
 * ViewMessage with the next screen name on the UI thread. The choices are the guided wireless
 * setup screen, back to front panel device detection, or a wireless setup screen picked from the
 * selected device and its driver state. On view load it records the screen display and fetches the
 * shared WirelessSetupUsingUSB instance.
 */
namespace BrivoDor.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Caliburn.Micro;
    using Common;
    using Common.Contracts;
    using Messages;
    using Model;
    using Model.Contracts;
    using CommonRelayCommand = Common.RelayCommand;
    /// <summary>
    /// The Model represents the current state of a WirelessSetupUSBUnsupportedOSViewModel.
    /// </summary>
    internal class WirelessSetupUSBUnsupportedOSViewModel : Screen, IViewModel
    {

        private readonly IEventAggregator _eventAggregator;

        WirelessSetupUsingUSB _wirelessSetUpModel;

        public WirelessSetupUSBUnsupportedOSViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Each command ignores its parameter and calls an async void handler.
            GuidedWirelessSetupCommand = new Common.RelayCommand((param) => GuidedWirelessSetup());
            BackCommand = new Common.RelayCommand((param) => this.Back());
            WirelessSetupCommand = new Common.RelayCommand((param) => this.WirelessSetup());
        }

        public object Message
        {
            get;
            set;
        }

        public ICommand GuidedWirelessSetupCommand
        {
            get;
            set;
        }

        public ICommand BackCommand
        {
            get;
            set;
        }

        public ICommand WirelessSetupCommand
        {
            get;
            set;
        }

        public override string DisplayName
        {
            get
            {
                return "WirelessSetupUSBUnsupportedOS";
            }
        }

        private async void GuidedWirelessSetup()
        {
            await SetNextView("ConnectNetworkWireless");
        }

        private async void Back()
        {

            await SetNextView("FrontPanelDeviceDetection");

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

        private async Task SetNextView(string nextView)
        {
            // Messages from this class carry no context.
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // The tracked name is built from DisplayName, giving
            // "WirelessSetupUSBUnsupportedOSView".
            GlobalMethodHandler.TrackScreenDiaplayed(this.DisplayName + "View", null);
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
        }
    }
}
