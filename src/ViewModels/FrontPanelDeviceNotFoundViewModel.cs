/*
 * Backs the screen shown when a front-panel device was not found. From here the user can go back
 * to troubleshooting, retry the IP lookup with Continue, or switch to wireless setup over USB.
 * Every screen change is a ViewMessage, naming the next view and an optional context, published
 * through the event aggregator. Device state lives in the shared FrontPanelDeviceSetupUsingUSB
 * instance fetched in OnActivate. The bound NetworkDetail and DefaultWirelessStatus properties
 * read through it, so they only work after activation.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Messages;
using System.Windows.Controls;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;

namespace BrivoDor.ViewModels
{
    class FrontPanelDeviceNotFoundViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Shared setup model, assigned only in OnActivate and null before that.
        /// </summary>
        private FrontPanelDeviceSetupUsingUSB _model;
        private string ip;
        private IDeviceManager _deviceManager;

        private bool _continueBtnEnabled;
        private Visibility _continueBtnVisibility;
        private bool _connectUsbInProgress;
        public FrontPanelDeviceNotFoundViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;   
            _deviceManager = deviceManager;
            BackActionCommand = new RelayCommand((param) => { this.Back(); });
            ContinueActionCommand = new RelayCommand((param) => { this.Continue(); });
            ConfigureWirelessOverUSBCommand = new RelayCommand((param) => { this.ConfigureWirelessOverUSB(); });
        }

        public bool ContinueBtnEnabled
        {
            get
            {
                return this._continueBtnEnabled;
            }
            set
            {
                _continueBtnEnabled = value;
                NotifyOfPropertyChange(() => ContinueBtnEnabled);
            }
        }
        public Visibility ContinueBtnVisibility
        {
            get
            {
                return this._continueBtnVisibility;
            }
            set
            {
                _continueBtnVisibility = value;
                NotifyOfPropertyChange(() => ContinueBtnVisibility);
            }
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

        public ICommand ConfigureWirelessOverUSBCommand
        {
            get;
            set;
        }
        public override string DisplayName
        {
            get
            {
                return "FrontPanelDeviceNotFound";
            }
        }
        #region Properties

        public object Message
        {
            get;
            set;
        }

        public WirelessNetworkManager NetworkDetail
        {
            get
            {
                return _model.NetworkDetail;
            }
        }

        /// <summary>
        /// Reads and writes straight through to the shared model, so the value is the same one
        /// other screens using that instance see.
        /// </summary>
        public bool DefaultWirelessStatus
        {
            get
            {
                return _model.WirelessInterfaceStatus;
            }
            set
            {
                _model.WirelessInterfaceStatus = value;
                NotifyOfPropertyChange(() => DefaultWirelessStatus);
            }
        }

        public bool ConnectUsbInProgress
        {
            get
            {
                return this._connectUsbInProgress;
            }
            set
            {
                _connectUsbInProgress = value;
                NotifyOfPropertyChange(() => ConnectUsbInProgress);
            }
        }



        private HPDevice selectedDevice => _model.SelectedDevice;
        #endregion

        #region Private Methods
        /// <summary>
        /// Publishing on the UI thread means subscribers get the ViewMessage there, even when this
        /// runs from the thread-pool task started in Continue.
        /// </summary>
        private async Task SetNextView(string nextView, object context)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }
        private async void Back()
        {
            await SetNextView("FrontPanelDeviceTroubleshooting", null);
        }

        /// <summary>
        /// Shows the busy flag and disables Continue before a one-second pause and the model's IP
        /// lookup. The busy flag is cleared once the lookup returns, whatever its result. The
        /// button is not turned back on here; on failure the Continue button is hidden instead.
        /// </summary>
        private async void Continue()
        {
            this.ConnectUsbInProgress = true;
            this.ContinueBtnEnabled = false;
            await Task.Delay(1000);
            bool status = await _model.IsIPFound(_deviceManager);
            this.ConnectUsbInProgress = false;
            // Because FlowChangeStatusonIPfound is async void, this await finishes when that
            // method reaches its first incomplete await or returns, not when navigation completes.
            await Task.Run(() => FlowChangeStatusonIPfound(status));

        }

        /// <summary>
        /// Queries the OS version through a new SystemInfo before navigating to the
        /// wireless-over-USB setup screen.
        /// </summary>
        private async void ConfigureWirelessOverUSB()
        {
            SystemInfo sysInfo = new SystemInfo();
            sysInfo.GetOSVersion();
            await this.SetNextView("WirelessSetupUsingUsb", null);
        }

        /// <summary>
        /// On true, moves to DeviceCommunication with the model's selected device as context. On
        /// false, stays here and collapses the Continue button, leaving Back and the USB path.
        /// </summary>
        private async void FlowChangeStatusonIPfound(bool status)
        {
            if (status)
            {
                await SetNextView("DeviceCommunication", selectedDevice);
            }
            else
            {
                ContinueBtnVisibility = Visibility.Collapsed;
            }
        }
          
        #endregion

        #region Protected Methods
        /// <summary>
        /// Every view load logs the screen and shows and enables Continue again, undoing a collapse
        /// left by an earlier failed attempt.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("FrontPanelDeviceNotFoundView", null);
            ContinueBtnEnabled = true;
            ContinueBtnVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Refetches the shared model and refreshes its wireless network list on each activation.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            _model = FrontPanelDeviceSetupUsingUSB.GetInstance;
            _model.GetAllWifiNetworksInPC();
        }
        #endregion
    }
}
