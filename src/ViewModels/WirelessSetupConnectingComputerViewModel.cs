namespace BrivoDor.ViewModels
{
    using Caliburn.Micro;
    using Common;
    using Common.Contracts;
    using BrivoDor.Messages;
    using BrivoDor.Model;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Wireless setup connecting computer View Model
    /// </summary>
    internal class WirelessSetupConnectingComputerViewModel : Screen,
        IViewModel
    {
        /// <summary>
        /// Eventgateway variable
        /// </summary>
        readonly IEventAggregator _eventAggregator;
        WirelessSetupUsingUSB _wirelessSetUpModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessSetupConnectingComputerViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">Eventggateway instance</param>
        public WirelessSetupConnectingComputerViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupConnectingComputerView");

            // WaitPushSettings is async void, so OnViewLoaded returns as soon as it reaches its
            // first await while the profile is still being copied.
            WaitPushSettings();
        }

        private async void WaitPushSettings()
        {
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            bool result = await _wirelessSetUpModel.PushWifiProfiletoPC();
           
            // The result alone picks the next screen: true for the connected screen, false for
            // WirelessSetupConnectingComputerFailed.
            if (result)
            {
                await SetNextView("WirelessSetupUsingUsbConnected");
            }
            else
            {
                await SetNextView("WirelessSetupConnectingComputerFailed");
            }
        }

        /// <summary>
        /// Display name of the View
        /// </summary>
        public override string DisplayName
        {
            get { return "WirelessSetupConnectingComputer"; }
        }

        /// <summary>
        /// Message to be passed from one view to another
        /// </summary>
        public object Message { get; set; }

        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }
    }
}
