using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Asks whether the printer has a front panel and navigates on from there. The choice is held
    /// in static fields, so all instances share it, and each view load resets it.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    internal class FrontPanelDeviceDetectionViewModel : Screen, IViewModel
    {
        /// <summary>
        /// Reference of EventAggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Device Has Front Panel - Default DevicewithFrontpanel need to select 
        /// </summary>
        private static bool _devicewithFrontpanel;

        /// <summary>
        /// Device Has No Front Panel - Default DevicewithoutFrontpanel need to select 
        /// </summary>
        private static bool _devicewithoutFrontpanel;

        /// <summary>
        /// Initializes a new instance of the FrontPanelDeviceDetectionViewModel class
        /// </summary>
        /// <param name="eventAggregator">instance of event aggregator</param>
        public FrontPanelDeviceDetectionViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            this.BackActionCommand = new RelayCommand((param) => { this.Back(); });
            this.ContinueActionCommand = new RelayCommand((param) => { this.Continue(); });
            this.RadioSelectionCommand = new RelayCommand((param) => { this.DeviceSelectionBasedonDisplayPanel(param); });
        }
        /// <summary>
        /// Gets or sets Back Action Command
        /// </summary>
        public ICommand BackActionCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Continue Action Command
        /// </summary>
        public ICommand ContinueActionCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Radio Selection Command
        /// </summary>
        public ICommand RadioSelectionCommand
        {
            get;
            set;
        }

        public override string DisplayName
        {
            get
            {
                return "FrontPanelDeviceDetection";
            }
        }

        public object Message
        {
            get;
            set;
        }

        /// <summary>
        /// Switch to next view
        /// </summary>
        private async Task SetNextView(string nextView)
        {
            // Navigation happens by publishing the next view's name in a ViewMessage on the UI
            // thread.
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage() { NextView = nextView });
        }
        
        /// <summary>
        /// Navigate to back view
        /// </summary>
        private async void Back()
        {
            await SetNextView("WirelessPractices");
        }
        
        /// <summary>
        /// Go to next view
        /// </summary>
        private async void Continue()
        {
            // The global flag is written before navigating. The two selection flags are always set
            // as a pair of opposites, so only one of the navigations below runs.
            GlobalDataHandler.IsDeviceHasFrontPanel = _devicewithFrontpanel;
            if (_devicewithFrontpanel)
            {
                await SetNextView("FrontPanelDeviceTroubleshooting");                
            }

            if (_devicewithoutFrontpanel)
            {
                SystemInfo sysInfo = new SystemInfo();
                sysInfo.GetOSVersion();
                await SetNextView("WirelessSetupUsingUsb");
            }
        }

        /// <summary>
        /// Device Selection based on Display Panel against each device.
        /// </summary>
        /// <param name="param">Selected parameter (With/Without online display panel)</param>
        private void DeviceSelectionBasedonDisplayPanel(object param)
        {
            string selectionParam = param.ToString();
            // A parameter other than these two values, compared without regard to case, leaves the
            // current selection unchanged.
            if (selectionParam.Equals("WithFrontPanel", StringComparison.OrdinalIgnoreCase))
            {
                _devicewithFrontpanel = true;
                _devicewithoutFrontpanel = false;
            }
            else if (selectionParam.Equals("WithoutFrontPanel", StringComparison.OrdinalIgnoreCase))
            {
                _devicewithFrontpanel = false;
                _devicewithoutFrontpanel = true;
            }
        }

        /// <summary>
        /// This method will called when view loaded.
        /// </summary>
        /// <param name="view">Loaded view</param>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("FrontPanelDeviceDetectionView", null);
            // Each load resets the choice to the no-front-panel option, so pressing Continue
            // without making a choice goes to WirelessSetupUsingUsb.
            _devicewithFrontpanel = false;
            _devicewithoutFrontpanel = true;
        }
    }
}
