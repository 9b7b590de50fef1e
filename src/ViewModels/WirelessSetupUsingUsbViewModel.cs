/*
 * Runs the step that waits for a USB connection during wireless setup. On view load it resets the
 * shared WirelessSetupUsingUSB state, asks it to watch for insertion and subscribes to
 * UsbDetected. The first detection unsubscribes and publishes a ViewMessage for the connect
 * progress screen. Back resets the model, unsubscribes and returns to device detection.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using FontFamily = System.Windows.Media.FontFamily;

namespace BrivoDor.ViewModels
{
   class WirelessSetupUsingUsbViewModel : Screen, IViewModel
    {
        #region Properties
        private readonly IEventAggregator _eventAggregator;
        private WirelessSetupUsingUSB _wirelessSetUpModel;
        #endregion

        #region constructor
        public WirelessSetupUsingUsbViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            BackCommand = new RelayCommand(param => Back());
        }

        
        #endregion

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsingUsbView");
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            _wirelessSetUpModel.ResetUSBProcessDetails();
            _wirelessSetUpModel.AddInsertUSBHandler();
            // Each load subscribes once; both ways out (detection and Back) unsubscribe, so
            // handlers do not pile up across visits that leave by either path.
            _wirelessSetUpModel.UsbDetected += _wirelessSetUpModel_UsbDetected;
        }

        private async void _wirelessSetUpModel_UsbDetected(object sender, EventArgs e)
        {
            // Unsubscribing first means a second UsbDetected event does not publish the navigation
            // message again.
            _wirelessSetUpModel.UsbDetected -= _wirelessSetUpModel_UsbDetected;
            await SetNextView("WirelessSetupUsbConnectProgress");

        }

        #region Public Properties
        public override string DisplayName
        {
            get { return "WirelessSetupUsingUsb"; }
        }
        #endregion

        public object Message { get; set; }
        
        public ICommand BackCommand { get; set; }
        
        private async void Back()
        {
            // Reset and unsubscribe before leaving, so a later insertion does not run this
            // screen's handler.
            _wirelessSetUpModel.ResetUSBProcessDetails();
            _wirelessSetUpModel.UsbDetected -= _wirelessSetUpModel_UsbDetected;
            await SetNextView("FrontPanelDeviceDetection");
        }

        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage() 
                                                            {
                                                                NextView = nextView
                                                            });
        }
    }
}
