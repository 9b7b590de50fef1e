/*
 * Runs the test-print step after the device has joined a Wi-Fi network. On each view load it takes
 * the device from Message and builds the success banner from the SSID held in the shared
 * WirelessSetupUsingUSB instance. TestPrint calls printer service 46 through SelectedDeviceManager
 * on a pool thread. It then drives a timed progress bar to 100 before navigating to
 * WirelessRestoreNetwork with the device, while Skip goes straight to FinishScreen. The bound
 * Progress property is fed through a Progress<int> that calls ReportProgress.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Model;
using BrivoDor.Common;
using BrivoDor.Messages;
using System.Windows;
using BrivoDor.Properties;
using static Newtonsoft.Json.Formatting;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Automation;
using System.Windows.Interop;
using BrivoDor.Common.Contracts;
using System.Xml;
using System.ServiceProcess;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Composition;
using NLog;
using System.Composition.Hosting;
using System.Security.Policy;
using System.ServiceProcess;
using System.Net.Sockets;
using System.Windows.Controls;
using System.Management;
using System.Xml;
using System.DirectoryServices;
using System.IO.Ports;

namespace BrivoDor.ViewModels
{
    public class WirelessSetupTestPrintViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        private WirelessSetupUsingUSB _wirelessSetUpModel;

        private int _progress;
        private string _connectedString;
        private bool _isPrinting;

        private HPDevice _selectedDevice;
        public ICommand TestPrint { get; set; }

        public ICommand Skip { get; set; }

        public object Message { get; set; }

        public int Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        private void ReportProgress(int value)
        {
            Progress = value;
        }

        public WirelessSetupTestPrintViewModel(IEventAggregator eventAggregator) {
            _eventAggregator = eventAggregator;
            // This is the shared instance whose SelectedNetworkDetails is filled by the wireless
            // setup screen, so the SSID shown here is the network chosen there.
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            // Progress<int> posts ReportProgress to the synchronization context that is current
            // when the constructor runs, so reports from DoTestPrint reach the Progress property
            // on that context.
            var progressIndicator = new Progress<int>(ReportProgress);
            TestPrint = new RelayCommand(param => { DoTestPrint(progressIndicator); });
            Skip = new RelayCommand(param => { SkipTestPrint(); });
        }

        public string ConnectedString
        {
            get
            {
                return _connectedString;
            }

            set
            {
                _connectedString = value;
                NotifyOfPropertyChange(() => ConnectedString);
            }
        }

        public bool IsPrinting
        {
            get
            {
                return _isPrinting;
            }

            set
            {
                _isPrinting = value;
                NotifyOfPropertyChange(() => IsPrinting);
            }
        }

        public override string DisplayName
        {
            get
            {
                return "WirelessSetupTestPrint";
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
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View");
            // Message is expected to carry an HPDevice; anything else yields null, and that null
            // is later forwarded as the context to WirelessRestoreNetwork.
            SelectedDevice = Message as HPDevice;
            // Reset on every load because DoTestPrint sets IsPrinting to true and nothing here
            // clears it.
            IsPrinting = false;
            var ConnectedStr = BrivoDor.Common.GlobalMethodHandler.GetStringFromID("HPDU_WIFI_PROFILE_CONNECTION_SUCCESS");
            // Example: an SSID of "Office" replaces %1 with "|<Bold>Office</Bold>|".
            ConnectedString = ConnectedStr.Replace("%1", "|<Bold>" + _wirelessSetUpModel.SelectedNetworkDetails.SSID + "</Bold>|");
        }

        private async void DoTestPrint(IProgress<int> progress)
        {
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "TestPrint");
            IsPrinting = true;
            bool retVal = false;
            var progressVal = 0;
            progressVal += 5;
            progress.Report(progressVal);
            // Reading Result inside Task.Run keeps the blocking wait on a pool thread instead of
            // the UI thread.
            await Task.Run(() =>
            {
                retVal = SelectedDeviceManager.Instance.InvokePrinterService(46).Result;
            });

            // simulates progress of printing the page.
            while (progressVal < 100)
            {
                // Starting from 5, each pass waits one second and adds 5, so the loop makes 19
                // passes, about 19 seconds after the service call returns, and ends exactly at 100
                // before navigating.
                await Task.Delay(1000);
                progressVal += 5;
                progress.Report(progressVal);
            }
            await SetNextView("WirelessRestoreNetwork", SelectedDevice);
        }

        private async void SkipTestPrint()
        {
            await SetNextView("FinishScreen");
        }
        /// <summary>
        /// context defaults to null, so SkipTestPrint sends FinishScreen without a device.
        /// </summary>
        private async Task SetNextView(string nextView, object context = null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }
    }
}
