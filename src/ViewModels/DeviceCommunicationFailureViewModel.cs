/*
 * Shows a screen for a device that cannot be reached, with a fixed list of localized hint texts
 * and two actions. When the view loads, it records that the screen was shown, builds the hint list
 * and copies the device manager's selected device into SelectedDevice. Both steps raise change
 * notifications so that existing bindings refresh. Retry switches the device manager to ARP
 * scanning and asks it for the search progress view, while Connect asks it for the connect device
 * view. All navigation goes through the device manager passed to the constructor.
 */
using System.Collections.Generic;
using System.Windows.Input;
using BrivoDor.Model;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using System.Windows;
using BrivoDor.Model.Contracts;

namespace BrivoDor.ViewModels
{
    public class DeviceCommunicationFailureViewModel : Screen, IViewModel
    {
        /// <summary>
        /// Injected device manager; it supplies the selected device and carries out the view
        /// switches that Retry and Connect request.
        /// </summary>
        private readonly IDeviceManager _discoveryManager;
        /// <summary>
        /// Stays null until OnViewLoaded builds it.
        /// </summary>
        private List<FeedBackOption> _deviceCommunicationFailureRetryOptions;
        public ICommand RetryCommand { get; set; }
        HPDevice _selectedDevice;
        public ICommand ConnectCommand { get; set; }

        public DeviceCommunicationFailureViewModel(IDeviceManager discoveryManager)
        {
            _discoveryManager = discoveryManager;
            RetryCommand = new RelayCommand(param => Retry());
            ConnectCommand = new RelayCommand(param => Connect());
        }

        /// <summary>
        /// Returns null before the view has loaded, so a binding read that early sees no options.
        /// </summary>
        public ICollection<FeedBackOption> DeviceCommunicationFailureRetryOptions
        {
            get
            {
                return _deviceCommunicationFailureRetryOptions;
            }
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
                // The notification lets a view that is already bound pick up the device assigned
                // during load.
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        public object Message
        {
            get; set;
        }

        public override string DisplayName
        {
            get { return "DeviceCommunicationFailure"; }
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("DeviceCommunicationFailureView", GlobalDataHandler.LocalContext);
            // The list is rebuilt on every load, replacing any earlier instance.
            CreateDeviceCommunicationFailureRetryOptions();
            SelectedDevice = _discoveryManager.GetSelectedHPDevice;
        }


        private void CreateDeviceCommunicationFailureRetryOptions()
        {
            // Each option carries only a localized text; the other three arguments are null.
            _deviceCommunicationFailureRetryOptions = new List<FeedBackOption>
            {
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_COMMUNICATION_FAILED_TEXT_2"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_COMMUNICATION_FAILED_TEXT_3"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_COMMUNICATION_FAILED_TEXT_4"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_COMMUNICATION_FAILED_TEXT_5"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_COMMUNICATION_FAILED_TEXT_6"), null, null, null)
            };
            NotifyOfPropertyChange(() => DeviceCommunicationFailureRetryOptions);
        }

        private void Retry()
        {
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Retry", null);
            // The ARP scan flag is set before the view switch, so it is already in place when the
            // search progress view is chosen.
            _discoveryManager.IsARPScan = true;
            _discoveryManager.SetNextView("SearchProgress", null);
        }

        private void Connect()
        {
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Connect", null);
            _discoveryManager.SetNextView("ConnectDevice", null);
        }
    }
}
