/*
 * View model for a printer maintenance screen that offers four actions: align print heads, clean
 * print heads, print a quality diagnostic page and print diagnostic information. The constructor
 * builds the four list items, all enabled. On view load, a background task fetches the selected
 * device, the diagnostic core and the support flags, then enables each item only if the device
 * supports it. Each action runs its core call on a worker thread while UpdateUI disables every
 * item and advances a timed progress bar until the call ends. Afterwards the support flags are
 * applied again.
 */
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Composition;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;

namespace BrivoDor.ViewModels
{
    [Export(typeof(PrinterServicesViewModel))]
    public class PrinterServicesViewModel : Screen, INotifyPropertyChanged
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        public event PropertyChangedEventHandler PropertyChanged;
        private List<PrinterServiceItem> _printerServices;
        IDeviceManager _deviceManager;
        Model.HPDevice _selectedDevice;
        private IDevice _device;
        private int _progress = 0;
        private bool _showWaitDialog = false;
        private Visibility _progressBarVisibility = Visibility.Collapsed;
        /// <summary>
        /// Assigned only in OnViewLoaded; SetPrinterServiceAccess() dereferences it, so it must not
        /// run before the view has loaded.
        /// </summary>
        ISelectedDeviceManager _selDevMgr;

        public PrinterServicesViewModel(IDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
            // Items exist before the view loads, so the list can be bound at once; they stay
            // enabled until OnViewLoaded applies the device's support flags.
            CreatePrinterServices();
        }

        /// <summary>
        /// Backed by a plain List, which raises no change events of its own; OnViewLoaded raises
        /// "PrinterServices" by hand so bindings re-read the items.
        /// </summary>
        public ICollection<PrinterServiceItem> PrinterServices
        {
            get { return _printerServices; }
        }

        public ICommand ShowTroubleShootingHelpCommand { get; set; }

        public Model.HPDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                NotifyPropertyChanged("SelectedDevice");
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                NotifyPropertyChanged("Progress");
            }
        }

        public Visibility ProgressBarVisibility
        {
            get { return _progressBarVisibility; }
            set
            {
                _progressBarVisibility = value;
                NotifyPropertyChanged("ProgressBarVisibility");
            }
        }

        public bool ShowWaitDialog
        {
            get { return _showWaitDialog; }
            set
            {
                _showWaitDialog = value;
                NotifyPropertyChanged("ShowWaitDialog");
            }
        }

        /// <summary>
        /// The device, manager, command and diagnostic core are all set inside Task.Run. The wait
        /// dialog is shown until they are ready.
        /// </summary>
        protected async override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("PrinterServicesView", null);
            ShowWaitDialog = true;
            await Task.Run(() =>
            {
                _selDevMgr = SelectedDeviceManager.Instance;
                ShowTroubleShootingHelpCommand = new RelayCommand((param) => this.ShowTroubleShootingHelp());
                // Writes the static field, so every instance of this view model shares the core
                // most recently created.
                hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();

                _device = _deviceManager.GetSelectedDevice;
                SelectedDevice = _deviceManager.GetSelectedHPDevice;
                // Must come after _selDevMgr is assigned above, since it queries that manager for
                // each action's support.
                SetPrinterServiceAccess();
            });

            ShowWaitDialog = false;
            // The command was assigned on the worker thread without notification, so both bindings
            // are refreshed here after the background work ends.
            NotifyPropertyChanged("PrinterServices");
            NotifyPropertyChanged("ShowTroubleShootingHelpCommand");
        }

        /// <summary>
        /// Insertion order fixes each item's index, and SetPrinterServiceAccess() relies on it: 0
        /// align, 1 clean, 2 quality page, 3 diagnostic info. Reordering these calls means editing
        /// that method too.
        /// </summary>
        private void CreatePrinterServices()
        {
            _printerServices = new List<PrinterServiceItem>();

            _printerServices.Add(new PrinterServiceItem(
                "/Resources/Images/Align_Printhead@2x.png",
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_HEAD2"),
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_MSG2"),
                new RelayCommand((param) => this.AlignPrintHeads()),
                true));

            _printerServices.Add(new PrinterServiceItem(
                "/Resources/Images/Clean_Print_Head@2x.png",
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_HEAD3"),
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_MSG3"),
                new RelayCommand((param) => this.CleanPrintHeads()),
                true));

            _printerServices.Add(new PrinterServiceItem(
                "/Resources/Images/Print_4800_optimized_dpi_RGB_blue_NT@2x.png",
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_HEAD1"),
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_MSG1"),
                new RelayCommand((param) => this.PrintQualityDiagnosticPage()),
                true));

            _printerServices.Add(new PrinterServiceItem(
                "/Resources/Images/Print_RGB_blue_NT@2x.png",
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_HEAD4"),
                GlobalMethodHandler.GetStringFromID("HPDU_SERVICES_MSG4"),
                new RelayCommand((param) => this.PrintDiagnosticInfo()),
                true));
        }

        /// <summary>
        /// Maps each fixed list position to its support check on the selected device manager.
        /// </summary>
        private void SetPrinterServiceAccess()
        {
            _printerServices[0].IsEnabled = _selDevMgr.IsAlignPHSupported();
            _printerServices[1].IsEnabled = _selDevMgr.IsCleanPHSupported();
            _printerServices[2].IsEnabled = _selDevMgr.ISPQSupported();
            _printerServices[3].IsEnabled = _selDevMgr.IsPrintDiagPageSupported();
        }

        /// <summary>
        /// Sets all items to one state; UpdateUI uses it to block every action while one is
        /// running.
        /// </summary>
        private void SetPrinterServiceAccess(bool value)
        {
            foreach (var service in PrinterServices)
            {
                service.IsEnabled = value;
            }
        }

        private void ShowTroubleShootingHelp()
        {
            GlobalMethodHandler.TrackHyperLinkClick("PrinterServicesView", "Troubleshootinghelp");
            logger.Log(NLog.LogLevel.Info, "Inside PQ Trouble Shoot Help");
            SFSUrlManager sfsUrlMgr = new SFSUrlManager();
            sfsUrlMgr.InvokeSFSUrl(false, "PrinterServices", "");
        }

        #region UpdateUI

        /// <summary>
        /// Runs the progress display for an action that has already started. Progress rises by 2
        /// each second while below 95, then by 1 every 2 seconds. From 0 it reaches 96 after 48
        /// steps (about 48 s), then 100 after 4 more (about 8 s). The loop stops early if the task
        /// finishes; a task done after 10 s leaves the bar near 20, and it then jumps to 100.
        /// </summary>
        private async Task UpdateUI(Task task)
        {
            ProgressBarVisibility = Visibility.Visible;
            SetPrinterServiceAccess(false);
            Progress = 0;
            while (!task.IsCompleted && !task.IsFaulted && _progress < 100)
            {
                if (_progress < 95)
                {
                    Progress += 2;
                    await Task.Delay(1000); // this is important - give core a chance to update UI
                }
                else
                {
                    Progress += 1;
                    await Task.Delay(2000); // this is important - give core a chance to update UI
                }

            }
            // reraise any errors
            await task;
            Progress = 100;
            await Task.Delay(1000); // wait for end to be shown
            // Restores each item's state from the support flags rather than enabling all of them.
            SetPrinterServiceAccess();
            ProgressBarVisibility = Visibility.Collapsed;
        }

        #endregion

        /// <summary>
        /// Reached through its RelayCommand. Starting the task before UpdateUI means the device
        /// call begins at once, while the progress loop watches it.
        /// </summary>
        private async void AlignPrintHeads()
        {
            GlobalMethodHandler.TrackButtonClick("PrinterServicesView", "AlignPrintHead", null);
            var task = InvokeAlignPrintHeads();
            await UpdateUI(task);
        }

        /// <summary>
        /// Credentials are fetched on the worker thread right before each call. All exceptions are
        /// caught here, so the returned task completes without a fault even when the device call
        /// fails. Needs _device and hardwareDiagnosticCore, which are set in OnViewLoaded.
        /// </summary>
        private async Task InvokeAlignPrintHeads()
        {
            string strUsrname = string.Empty;
            string strPasword = string.Empty;
            await Task.Run((Action)(() =>
            {
                try
                {
                    // Fills the two locals through ref; they start as empty strings and are passed
                    // on unchanged if the manager leaves them alone.
                    SelectedDeviceManager.Instance.GetUserCredentials(ref strUsrname, ref strPasword);
                    hardwareDiagnosticCore.InvokePrinterService(_device, PrinterServiceActionType.ALIGNPENS, strUsrname, strPasword);
                }
                catch (Exception)
                {
                    //nothing to do here
                }
            }));
        }

        private async void CleanPrintHeads()
        {
            GlobalMethodHandler.TrackButtonClick("PrinterServicesView", "CleanPrintHead", null);
            var task = InvokeCleanPrintHeads();
            await UpdateUI(task);
        }

        /// <summary>
        /// Same pattern as InvokeAlignPrintHeads, with the clean-pens action type.
        /// </summary>
        private async Task InvokeCleanPrintHeads()
        {
            string strUsrname = string.Empty;
            string strPasword = string.Empty;
            await Task.Run((Action)(() =>
            {
                try
                {
                    SelectedDeviceManager.Instance.GetUserCredentials(ref strUsrname, ref strPasword);
                    hardwareDiagnosticCore.InvokePrinterService(_device, PrinterServiceActionType.CLEANPENS, strUsrname, strPasword);
                }
                catch (Exception)
                {
                    //nothing to do here
                }
            }));
        }

        private async void PrintQualityDiagnosticPage()
        {
            GlobalMethodHandler.TrackButtonClick("PrinterServicesView", "PrintQualityDiagnosticPage", null);
            var task = InvokePrintQualityDiagnosticPage();
            await UpdateUI(task);
        }

        /// <summary>
        /// Same pattern as the other Invoke methods. It prints a test page of the quality
        /// diagnostic type instead of invoking a printer service.
        /// </summary>
        private async Task InvokePrintQualityDiagnosticPage()
        {
            string strUsrname = string.Empty;
            string strPasword = string.Empty;
            await Task.Run((Action)(() =>
            {
                try
                {
                    SelectedDeviceManager.Instance.GetUserCredentials(ref strUsrname, ref strPasword);
                    hardwareDiagnosticCore.PrintTestPage(_device, PrintPageType.PQDPAGE, strUsrname, strPasword);
                }
                catch (Exception)
                {
                    //nothing to do here
                }
            }));
        }

        private async void PrintDiagnosticInfo()
        {
            GlobalMethodHandler.TrackButtonClick("PrinterServicesView", "PrintDiagnosticInformation", null);
            var task = InvokePrintDiagnosticInfo();
            await UpdateUI(task);
        }

        /// <summary>
        /// Same pattern as InvokePrintQualityDiagnosticPage, printing the information page type.
        /// </summary>
        private async Task InvokePrintDiagnosticInfo()
        {
            string strUsrname = string.Empty;
            string strPasword = string.Empty;
            await Task.Run((Action)(() =>
            {
                try
                {
                    SelectedDeviceManager.Instance.GetUserCredentials(ref strUsrname, ref strPasword);
                    hardwareDiagnosticCore.PrintTestPage(_device, PrintPageType.INFO, strUsrname, strPasword);
                }
                catch (Exception)
                {
                    //nothing to do here
                }
            }));
        }

        protected void NotifyPropertyChanged(String info)
        {
            // Raises the event only when at least one handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Static, so it is shared across instances; it is null until some instance's view has
        /// loaded.
        /// </summary>
        private static IHardwareDiagnosticCore hardwareDiagnosticCore;
    }
}
