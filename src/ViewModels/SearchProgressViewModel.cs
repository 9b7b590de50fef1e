/*
 * Runs a printer search when the view loads, choosing the ARP search or the regular search by the
 * device manager's IsARPScan flag. It reports progress to the bound Progress property, then asks
 * the device manager to open PrinterEnumeration. Deactivation sets _dialogClosing, which stops
 * that navigation if the screen was left during the search.
 */
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Common.Controls;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Properties;
using Caliburn.Micro;
using System;
using System.Net.NetworkInformation;
using System.Windows.Interop;
using System.Threading.Tasks;

namespace BrivoDor.ViewModels
{
    public class SearchProgressViewModel : Caliburn.Micro.Screen, IViewModel
    {
        private readonly IDeviceManager _discoveryManager;
        private int _progress;
        private bool _dialogClosing;

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public SearchProgressViewModel(IDeviceManager discoveryManager)
        {
            _discoveryManager = discoveryManager;
            // The flag is cleared at construction, so the ARP search runs only if something sets
            // it to true before the view loads.
            _discoveryManager.IsARPScan = false;
        }

        public int Progress
        {
            get { return _progress; }
            set 
            { 
                _progress = value;
                NotifyOfPropertyChange("Progress");
            }
        }
        public override string DisplayName { get { return "SearchProgress"; } }

        public object Message { get; set; }

        protected override async void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("SearchProgressView", null);
            // Reset on each load, because an earlier deactivation leaves the flag true.
            _dialogClosing = false;
            Progress = 0;

            // Created on the load path, so progress callbacks are posted back to the captured
            // context before they change the bound property.
            var progressIndicator = new Progress<int>(ReportProgress);

            if (_discoveryManager.IsARPScan)
            {
                await _discoveryManager.FindPrintersByARP(progressIndicator);
            }
            else
            {
                await _discoveryManager.FindPrinters(progressIndicator);
            }
            if (_dialogClosing)
            {
                return;
            }
            logger.Log(NLog.LogLevel.Info, "Calling PrinterEnumeration view");

            // Runs once the search completes, whatever it found, unless the screen has been left.
            _discoveryManager.SetNextView("PrinterEnumeration");
        }

        protected override void OnDeactivate(bool close)
        {
            _dialogClosing = true;
            base.OnDeactivate(close);
        }


        private void ReportProgress(int value)
        {
            // Progress is raised one step at a time until it reaches the reported value, and lower
            // values leave it unchanged, so it never goes down. For example, a current value of 3
            // and a report of 7 step through 4, 5, 6 and 7 with four notifications.
            while (Progress < value)
            {
                Progress += 1;
                Task.Delay(500);
            }
        }        
    }
}
