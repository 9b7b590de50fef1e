namespace BrivoDor.ViewModels
{
    using Caliburn.Micro;
    using Common;
    using Common.Contracts;
    using BrivoDor.Messages;
    using BrivoDor.Model.Contracts;
    using Model;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// Wireless setup unsupported device type View Model
    /// </summary>
    internal class WirelessSetupUnSupportedDeviceTypeViewModel : Screen,
        IViewModel
    {
        readonly IDeviceManager _discoveryManager;

        /// <summary>
        /// Eventgateway variable
        /// </summary>
        readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessSetupUnSupportedDeviceTypeViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">Eventggateway instance</param>
        public WirelessSetupUnSupportedDeviceTypeViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;
            // The command parameter is ignored. Each click only publishes the next screen's name.
            ContinueCommand = new RelayCommand(param => Continue());
            BackCommand = new RelayCommand(param => Back());
        }

        /// <summary>
        /// Event handled on View Loaded
        /// </summary>
        /// <param name="view">Contains the Instance of the View</param>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUnSupportedDeviceTypeView");
        }

        /// <summary>
        /// Display name of the View
        /// </summary>
        public override string DisplayName
        {
            get { return "WirelessSetupUnSupportedDeviceType"; }
        }

        /// <summary>
        /// Message to be passed from one view to another
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// Command handler for Continue button click
        /// </summary>
        public ICommand ContinueCommand { get; set; }

        /// <summary>
        /// Command handler for Back button click
        /// </summary>
        public ICommand BackCommand { get; set; }

        /// <summary>
        /// Method called when Continue button is clicked
        /// </summary>
        private async void Continue()
        {
            var selectedDeviceManager = SelectedDeviceManager.Instance;
            // No selected device, or a selected device whose driver is missing, leads to
            // WirelessProtectedSetup. The null test comes first, and || skips IsMissingDriver when
            // no device is selected.
            if (selectedDeviceManager.SelectedDevice == null || selectedDeviceManager.IsMissingDriver())
            {
                await SetNextView("WirelessProtectedSetup");
            }
            else
            {
                await SetNextView("WirelessSetup");
            }
        }

        private async void Back()
        {
            // Back always goes to FrontPanelDeviceDetection, whichever screen led here.
            await SetNextView("FrontPanelDeviceDetection");
        }

        private async Task SetNextView(string nextView)
        {
            // Every navigation from this screen is a ViewMessage published on the UI thread. Only
            // NextView is set.
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }
    }
}
