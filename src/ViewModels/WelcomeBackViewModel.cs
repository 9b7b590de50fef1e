/*
 * Resumes a diagnosis by finding the printer that was being diagnosed again and letting the user
 * continue, start over or quit. On view load, unless the back-from-restart flag is set, it removes
 * the resume entry. It then rediscovers printers in the background, matches one against the names
 * saved in the selected-device manager and restores that device's saved details. The match result
 * held in _foundDevice gates Continue, which checks the connection, fetches online data and
 * supported patches, and publishes the next view. Shared state lives in
 * SelectedDeviceManager.Instance and GlobalDataHandler.
 */
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    class WelcomeBackViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Result of the most recent enumeration; Initialize sets it and Continue reads it, doing
        /// nothing more while it is false.
        /// </summary>
        private bool _foundDevice;
        private IDeviceManager _deviceManager;
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private ISelectedDeviceManager _selDevMgr;
        /// <summary>
        /// Starts true so the close button works before any quit attempt; Quit clears it while
        /// exiting.
        /// </summary>
        private bool _bCloseEnable = true;

        public WelcomeBackViewModel(IEventAggregator eventAggregator, IDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
            _eventAggregator = eventAggregator;
            StartOverCommand = new RelayCommand((param) => this.StartOver());
            CloseCommand = new RelayCommand((param) => this.Quit());
            ContinueCommand = new RelayCommand((param) => this.Continue());
            _selDevMgr = SelectedDeviceManager.Instance;
        }

        private string _friendlyName;
        public string FriendlyName
        {
            get
            {
                return _friendlyName;
            }
            set
            {
                _friendlyName = value;
                NotifyOfPropertyChange(() => FriendlyName);
            }
        }

        private bool _showWaitDialog;
        public bool ShowWaitDialog
        {
            get
            {
                return _showWaitDialog;
            }
            set
            {
                _showWaitDialog = value;
                NotifyOfPropertyChange(() => ShowWaitDialog);
            }
        }

        private bool _continueButtonAccess;
        public bool ContinueButtonAccess
        {
            get
            {
                return _continueButtonAccess;
            }
            set
            {
                _continueButtonAccess = value;
                NotifyOfPropertyChange(() => ContinueButtonAccess);
            }
        }

        public override string DisplayName
        {
            get
            {
                return "WelcomeBack";
            }
        }

        public object Message
        {
            get;
            set;
        }

        public ICommand StartOverCommand
        {
            get;
            set;
        }

        public ICommand CloseCommand
        {
            get;
            set;
        }

        public ICommand ContinueCommand
        {
            get;
            set;
        }

        public bool IsCloseEnable
        {
            get
            {
                return _bCloseEnable;
            }

            set
            {
                _bCloseEnable = value;
                NotifyOfPropertyChange(() => IsCloseEnable);
            }
        }

        /// <summary>
        /// Refreshes the shell's printer menu item; the cast assumes the parent conductor is the
        /// ShellViewModel, otherwise this call fails with a null reference.
        /// </summary>
        private void OnFoundDevice()
        {
            (Parent as ShellViewModel).UpdateMenuItemPrinter();
        }

        private void OnNoDeviceFound()
        {
            (Parent as ShellViewModel).UpdateMenuItemPrinter();
        }

        private async Task<bool> GetRestartEnumerationResult()
        {
            bool bFoundDevice = false;
            try
            {
                IDevice selectedDevice = null;
                // A no-op reporter, since this screen shows only a wait dialog and no discovery
                // progress.
                Progress<int> progress = new Progress<int>(delegate (int dd) { });
                await (_deviceManager).FindPrinters(progress);

                foreach (HPDevice dev in _deviceManager.PrinterList)
                {
                    logger.Log(LogLevel.Info, "WelcomeBackViewModel:GetRestartEnumerationResult:hpDevice.FriendlyName{0},ModelName{1},ReDiagnosePrinter{2}", dev.FriendlyName, dev.ModelName, _selDevMgr.ReDiagnosePrinter);
                    // A device matches when its non-empty friendly name, or its model name
                    // whatever the friendly name is, is contained in either saved name value. For
                    // example, a device with an empty friendly name is matched on its model name
                    // alone. Because of the break below, only the first match in PrinterList is
                    // used.
                    if ((!string.IsNullOrEmpty(dev.FriendlyName) && (_selDevMgr.ReDiagnosePrinter.Contains(dev.FriendlyName) || _selDevMgr.ReDiagnosePrinterDeviceName.Contains(dev.FriendlyName))) || _selDevMgr.ReDiagnosePrinter.Contains(dev.ModelName) || _selDevMgr.ReDiagnosePrinterDeviceName.Contains(dev.ModelName))
                    {
                        // Falls back to the model name so the screen still shows a name when the
                        // friendly name is empty.
                        FriendlyName = !string.IsNullOrEmpty(dev.FriendlyName) ? dev.FriendlyName : dev.ModelName;
                        this._deviceManager.SetSelectedDevice(dev);
                        selectedDevice = this._deviceManager.GetSelectedDevice;
                        _selDevMgr.SelectedDevice = selectedDevice;
                        var deviceData = GlobalDataHandler.SelectedDeviceDetails;
                        // The device type comes from the saved details rather than from discovery,
                        // so the restored device keeps the type it had before.
                        selectedDevice.DeviceType = deviceData.DeviceType;
                        _selDevMgr.RestoreDeviceInfoAfterRestart(deviceData);
                        bFoundDevice = true;
                        break;
                    }
                }

            }
            catch (Exception e)
            {
                // Any failure during discovery or matching is reported as no device found instead
                // of escaping to the async void caller.
                logger.Log(LogLevel.Error, "WelcomeBackViewModel:GetRestartEnumerationResult", e.Message);
                bFoundDevice = false;
            }
            return bFoundDevice;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WelcomeBackView");
            // Setup runs only while the flag is false; when it is true, the screen just records
            // that it was shown.
            if (GlobalDataHandler.IsBackFromRestart == false)
            {
                // Continue is enabled up front, and Initialize switches it off later only if no
                // match is found.
                ContinueButtonAccess = true;
                ShowWaitDialog = true;
                RemoveResumeEntry();
                // Initialize is async void, so this method returns while enumeration is still
                // running, and the wait dialog stays up until enumeration ends.
                Initialize();
            }
        }

        private void RemoveResumeEntry()
        {
            try
            {
                SystemInfo systemInfo = new SystemInfo();
                int osVersion = systemInfo.GetOSNumber();
                // The OS number decides where the resume entry lives: at or above 600 it is a
                // scheduled task, below that it is a start-up value under LocalMachine. Failures
                // are logged and ignored, so a leftover entry does not stop the screen.
                if (600 <= osVersion)
                {
                    GlobalMethodHandler.DeleteSchedulerTask(Constants.HPSAPS_TASK_NAME);
                }
                else
                {
                    GlobalMethodHandler.DeleteRegName(Registry.LocalMachine, Constants.START_UP, Constants.UBER_UTIL);
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "WelcomeBackViewModel:RemoveResumeEntry:", e.Message);
            }
        }

        private async void Initialize()
        {
            _foundDevice = await GetRestartEnumerationResult();
            logger.Log(LogLevel.Info, "WelcomeBackViewModel:Initialize:", "GetRestartEnumerationResult completed");
            // Read after enumeration has restored the saved details, and used below to keep the
            // old address when the rediscovered one is empty.
            var previousIP = GlobalDataHandler.SelectedDeviceDetails.IPAddress;
            if (_foundDevice == true)
            {
                OnFoundDevice();
                if (_selDevMgr.SelectedDevice.DeviceConnectionType == DeviceConnectionType.USB)
                {
                    // A USB match without an instance ID triggers one more full enumeration, whose
                    // result replaces _foundDevice; there is no further retry.
                    if (string.IsNullOrWhiteSpace(_selDevMgr.SelectedDevice.InstanceID))
                    {
                        logger.Log(LogLevel.Info, "WelcomeBackViewModel:Initialize", "Empty InstanceId, enumerating again");
                        _foundDevice = await GetRestartEnumerationResult();
                    }
                }
                else if (_selDevMgr.SelectedDevice.DeviceConnectionType == DeviceConnectionType.Network)
                {
                    var newIp = _selDevMgr.SelectedDevice.IPAddress;
                    if (newIp != previousIP)
                    {
                        // Keeps the address from the saved details when discovery returned none:
                        // previous A and new empty gives A, while previous A and new B gives B.
                        _selDevMgr.SelectedDevice.IPAddress = string.IsNullOrEmpty(newIp) ? previousIP : newIp;
                    }
                }
            }
            else
            {
                ContinueButtonAccess = false;
            }
            // Cleared on both paths so the user can act on the outcome.
            ShowWaitDialog = false;
        }

        private void StartOver()
        {
            GlobalMethodHandler.PerformStartOver();
        }

        private void Quit()
        {
            try
            {
                // Disabled first so repeated clicks do not start a second exit. If exiting through
                // the shell throws, the button is enabled again and the application is shut down
                // directly.
                IsCloseEnable = false;
                (Application.Current.MainWindow.DataContext as ShellViewModel).Exit();
            }
            catch (Exception ex)
            {
                IsCloseEnable = true;
                logger.Log(LogLevel.Error, "Quit", ex.Message);
                Application.Current.Shutdown();
            }
        }

        private async void Continue()
        {
            ShowWaitDialog = true;
            try
            {
                // Because of the short-circuit, the connection is checked only when a device was
                // found; an unconnected device leads to StartOver inside
                // CustomDeviceCommunication.
                if (_foundDevice == true && await CustomDeviceCommunication())
                {

                    // Exactly "No" selects the printing flow, and any other value goes to
                    // scanning. A null value throws here and is caught and logged below, leaving
                    // this screen in place.
                    if (_selDevMgr.ReDiagnoseFromScanner.Equals("No"))
                    {
                        // Not awaited; the call only posts the message, with the selected device
                        // as its context.
                        SetNextView("FixPrintingProgress", _deviceManager.GetSelectedHPDevice);
                    }
                    else
                    {
                        SetNextView("FixScanningProgress", _deviceManager.GetSelectedHPDevice);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "WelcomeBackViewModel:Continue", e.Message);
            }
            ShowWaitDialog = false;
        }

        private async Task<bool> CustomDeviceCommunication()
        {
            bool isConnected = await _selDevMgr.IsConnected();
            if (isConnected)
            {
                // Marked as selected only when the connection check succeeds, and before
                // derivatives and patches are fetched.
                GlobalDataHandler.IsDeviceSelected = true;
                PerformDeviceCommunication();
                GetDeviceSupportedPatches();
            }
            else
            {
                StartOver();
            }
            return isConnected;
        }

        private void PerformDeviceCommunication()
        {
            var internet = GlobalMethodHandler.IsInternetConnected();
            if (internet)
            {
                // SWLS data is skipped for scanners, while PDS data is fetched for every device
                // type. Without internet neither is fetched, and the flow still returns true.
                if (_selDevMgr.SelectedDevice.DeviceType != DeviceType.scanner)
                {
                    _selDevMgr.GetSWLSDerivatives();
                    logger.Log(LogLevel.Info, "WelcomeBackViewModel:PerformDeviceCommunication", "SWLS returns: %s", _selDevMgr.SelectedDevice.SWLSFunctionType);
                }
                _selDevMgr.GetPDSDerivatives();
            }
            else
            {
                logger.Log(LogLevel.Info, "WelcomeBackViewModel:PerformDeviceCommunication", "No Internet connection");
            }
        }

        private void GetDeviceSupportedPatches()
        {
            PatchManager patches = new PatchManager();
            List<PatchInstaller> supportedPatches = new List<PatchInstaller>();
            DeviceDetails device = _selDevMgr.GetSelectedDeviceDetails();

            // The supported list is filled through the ref argument, then split by the "Print" and
            // "Scan" types into two lists in shared data.
            patches.GetDeviceSupportedPatches(device, GlobalDataHandler.patchFilePath, GlobalDataHandler.supportedPatchList, ref supportedPatches);
            GlobalDataHandler.printSupportedPatches = patches.GetPatchesByType(supportedPatches, "Print");
            GlobalDataHandler.scanSupportedPatches = patches.GetPatchesByType(supportedPatches, "Scan");
        }

        private void SetNextView(string nextView, object context = null)
        {
            // Fire-and-forget publish; the returned task is not awaited, so callers continue at
            // once.
            _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }
    }
}
