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
    /// Wireless setup saving Wi-Fi settings View Model
    /// </summary>
    internal class WirelessSetupSavingWifiSettingsViewModel : Screen,
        IViewModel
    {
        /// <summary>
        /// Eventgateway variable
        /// </summary>
        readonly IEventAggregator _eventAggregator;
        WirelessSetupUsingUSB _wirelessSetUpModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessSetupSavingWifiSettingsViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">Eventggateway instance</param>
        public WirelessSetupSavingWifiSettingsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Fetches the model before the save starts, because WaitSavingSettings reaches
        /// SaveSettings and SavingNetworkSettingsToPrinter only through _wirelessSetUpModel.
        /// </summary>
        protected override async void OnViewLoaded(object view)
        {
            try
            {
                base.OnViewLoaded(view);
                GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupSavingWifiSettingsView");
                _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;

                await Task.Run(() => WaitSavingSettings());
            }
            catch (Exception) { }
        }

        private async void WaitSavingSettings()
        {
            try
            {
                // VSACode is set to -1 on the shared instance each time this screen starts a save,
                // before SaveSettings runs.
                WirelessSetupUsingUSB.GetInstance.VSACode = -1;
                // SaveSettings must finish before the network settings are sent to the printer.
                await _wirelessSetUpModel.SaveSettings();

                bool result = await _wirelessSetUpModel.SavingNetworkSettingsToPrinter();

                // True goes to IP address retrieval and false to the USB failure screen. An
                // exception also goes to the USB failure screen.
                if (result)
                {
                    await SetNextView("WirelessSetupRetrievingIPAddress");
                }
                else
                {
                    await SetNextView("WirelessSetupUsbFailed");
                }
            }
            catch (Exception)
            {
                try
                {
                    await SetNextView("WirelessSetupUsbFailed");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Display name of the View
        /// </summary>
        public override string DisplayName
        {
            get { return "WirelessSetupSavingWifiSettings"; }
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
