using System;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System.Threading.Tasks;
using BrivoDor.Messages;
using HPDiagnosticCoreLib;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// The Model represents the current state of a WirelessSetupRetrievingIPAddressViewModel.
    /// </summary>
    internal class WirelessSetupRetrievingIPAddressViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        WirelessSetupUsingUSB _wirelessSetUpModel;
        private IHardwareDiagnosticCore _hardwareDiagnose;
        private IDeviceManager _deviceManager;

        public WirelessSetupRetrievingIPAddressViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        protected override async void OnViewLoaded(object view)
        {
            try
            {
                base.OnViewLoaded(view);
                GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupRetrievingIPAddressView", null);
                //Run Asynchronous, as should not Block the UI.
                await Task.Run(() => 
                    { 
                        // Created lazily once per instance, on the worker thread.
                        if (_hardwareDiagnose == null)
                        {
                            _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                        }
                        // This call is not awaited; the task ends as soon as the first await
                        // inside it yields.
                        WaitVerifyIPSettings();
                    });               
            }
            catch (Exception)
            {
                //Don't break. Proceed further.
            }
        }

        /// <summary>
        /// Method to verify IP address by pinging the network
        /// </summary>
        private async void WaitVerifyIPSettings()
        {
            //Method to check wait until IP Address is received on the printer.            
            try
            {
                _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
                // Three outcomes: ping succeeds, the printer is on a different network, or setup
                // failed.
                if (await _wirelessSetUpModel.IsDevicePingingSuccessful())
                {
                    // PublishOnUIThreadAsync marshals to the UI thread, so it can be called from
                    // this worker-thread code.
                    await SetNextView("WirelessSetupUsingUsbConnected");
                }
                //Show PrinterAndPCDifferentNetwork if, Ping fails & Printer's SSID is not same as PC.
                else if (_wirelessSetUpModel.PrinterWifiSettingStatus)
                {
                    await SetNextView("WirelessSetupUsbPrinterAndPCDifferentNetwork");
                }
                else
                {
                    //VSAA service call should be made asynchronously
                    await Task.Run(() =>
                    {
                         // GetVSACode finishes before WirelessSetupUsbFailed is published, so its
                         // result is in the model when that screen loads.
                         _wirelessSetUpModel.GetVSACode();
                    });
                    
                    await SetNextView("WirelessSetupUsbFailed");
                }
            }
            catch(Exception)
            { 
                //Do nothing,Proceed further
            }
        }

        public override string DisplayName
        {
            get { return "WirelessSetupRetrievingIPAddress"; }
        }

        public object Message
        {
            get;
            set;
        }

        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }

       
    }
}
