/*
 * Part of the USB wireless setup flow: each of the three commands moves to another screen by
 * publishing a ViewMessage that names the next view. The event aggregator delivers that message on
 * the UI thread. Continue relies on the shared WirelessSetupUsingUSB instance, which is only
 * fetched in OnViewLoaded, so it needs the view to have loaded first. Continue picks between two
 * screens by asking that model whether enumeration through the injected device manager finds the
 * device.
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
    /// The Model represents the current state of a WirelessSetupConnectingComputerFailedViewModel.
    /// </summary>
    internal class WirelessSetupConnectingComputerFailedViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private IDeviceManager _deviceManager;
        /// <summary>
        /// Stays null until OnViewLoaded assigns the shared instance; Continue dereferences it.
        /// </summary>
        WirelessSetupUsingUSB _model;

        public WirelessSetupConnectingComputerFailedViewModel(IEventAggregator eventAggregator, IDeviceManager deviceManager)
        {
            _eventAggregator = eventAggregator;
            _deviceManager = deviceManager;
            // The command parameter is ignored, and each handler is async void, so the command can
            // return before the navigation message has been published.
            BackActionCommand = new Common.RelayCommand((param) => this.Back());
            ContinueActionCommand = new Common.RelayCommand((param) => this.Continue());
            WirelessSetupCommand = new Common.RelayCommand((param) => this.WirelessSetup());
        }

        public override string DisplayName
        {
            get { return "WirelessSetupConnectingComputerFailed"; }
        }

        public object Message
        {
            get;
            set;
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

        public ICommand WirelessSetupCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Method to execute on the Continue button.
        /// </summary>
        private async void Continue()
        {
            // Awaits the enumeration check first, then awaits whichever publish Task the
            // conditional picked: a found device goes to WirelessSetupUsingUsbConnected, otherwise
            // PrinterEnumeration.
            await (await _model.IsDeviceFoundDuringEnumeration(_deviceManager) ? SetNextView("WirelessSetupUsingUsbConnected", null) : SetNextView("PrinterEnumeration", null));

        }

        /// <summary>
        /// Method to execute on the Back button.
        /// </summary>
        private async void Back()
        {
            await SetNextView("FrontPanelDeviceDetection", null);           
        }
        
        private async void WirelessSetup()
        {
            // With no selected device, or one for which IsMissingDriver returns true, the flow
            // goes to WirelessProtectedSetup; only a selected device without that condition goes
            // to WirelessSetup.
            ISelectedDeviceManager selectedDeviceManager = SelectedDeviceManager.Instance;
            HPDiagnosticCoreLib.IDevice device = selectedDeviceManager.SelectedDevice;
            if (null == device || selectedDeviceManager.IsMissingDriver())
            {
                await SetNextView("WirelessProtectedSetup", null);
            }
            else
            {
                await SetNextView("WirelessSetup", null);
            }
        }

        private async Task SetNextView(string nextView, object context)
        {
            // Every navigation in this class passes a null context.
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView , context =context });
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            this._model = WirelessSetupUsingUSB.GetInstance;
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupConnectingComputerFailedView", null);
        }
    }
}
