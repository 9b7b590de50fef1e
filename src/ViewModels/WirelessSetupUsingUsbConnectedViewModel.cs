/*
 * Reached after the printer is connected over USB, this screen waits for the USB cable to be
 * unplugged before moving on. On load it takes the shared model, adds its USB removal handler and
 * re-enables Continue. Continue checks that the cable is disconnected; if it is not, it clears
 * ISUsbDisconnected for the view and stays on this screen. If the cable is disconnected, it
 * disables itself and moves to device communication when the device was already found or a fresh
 * enumeration finds it. Otherwise it moves to printer enumeration.
 */
using System;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System.Windows.Input;
using System.Threading.Tasks;
using HPDiagnosticCoreLib;
using System.Windows;

namespace BrivoDor.ViewModels
{
    internal class WirelessSetupUsingUsbConnectedViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        WirelessSetupUsingUSB _wirelessSetUpModel;
        private IDeviceManager _deviceManager;

        /// <summary>
        /// Starts true, and Continue sets it true before each check, so it is false only after the
        /// latest Continue found the cable still connected.
        /// </summary>
        bool _isUsbDisconnected = true;
        private bool _IsContinueButtonEnabled = true;

        public WirelessSetupUsingUsbConnectedViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            _deviceManager = deviceManager;
            _eventAggregator = eventAggregator;
            ContinueCommand = new Common.RelayCommand((param) => this.Continue());          
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsingUsbConnectedView", GlobalDataHandler.LocalContext);
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            //Code added for resetting & adding usb handlers for a control.
            _wirelessSetUpModel.AddRemoveUSBHandler();
            // Re-enabled on each load because Continue leaves it disabled after navigating.
            IsContinueButtonEnabled = true;
        }

        private async void _wirelessSetUpModel_UsbDetected(object sender, EventArgs e)
        {
            await SetNextView("WirelessSetupUsbConnectProgress");
        }

        public override string DisplayName
        {
            get { return "WirelessSetupUsingUsbConnected"; }
        }

        public object Message { get; set; }

        /// <summary>
        /// Gets or sets the continue Command.
        /// </summary>
        /// <value>
        /// The continue Command.
        /// </value>
        public ICommand ContinueCommand { get; set; }
        public bool ISUsbDisconnected
        {
            get
            {
                return _isUsbDisconnected;
            }

            set
            {
                _isUsbDisconnected = value;
                NotifyOfPropertyChange(() => ISUsbDisconnected);
            }
        }

        public bool IsContinueButtonEnabled
        {
            get 
            { 
                return _IsContinueButtonEnabled;
            }
            set 
            { 
                _IsContinueButtonEnabled = value;
                NotifyOfPropertyChange(() => IsContinueButtonEnabled);
            }
        }
        

        private async void Continue()
        {
            var DeviceDetected = false;
            ISUsbDisconnected = true;
            if (_wirelessSetUpModel.CheckUSBCableDisConnected())
            {
                IsContinueButtonEnabled = false;
                // A device already found earlier in enumeration skips a second enumeration call.
                if (!_wirelessSetUpModel.DeviceFoundinEnumeration)
                {
                   DeviceDetected=  await _wirelessSetUpModel.IsDeviceFoundDuringEnumeration(_deviceManager);
                    
                }
                else
                {
                    DeviceDetected = true;
                }

                // Only the DeviceCommunication path passes a context, the model's Selecteddevice;
                // the other path sends none.
                await (DeviceDetected ? SetNextView("DeviceCommunication", _wirelessSetUpModel.Selecteddevice) :
                                   SetNextView("PrinterEnumeration"));
            }
            else
            {
                ISUsbDisconnected = false;
            }
        }
        /// <summary>
        /// Leaves ViewMessage.context unset; the overload below fills it in.
        /// </summary>
        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }

        private async Task SetNextView(string nextView , object context)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }

       
    }
}
