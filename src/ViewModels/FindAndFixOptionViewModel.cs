/*
 * Backs the screen that offers repair choices for the device passed in through Message: fix
 * printing, fix scanning, make it the default printer, or go back and pick another product. When
 * the view loads, it clears firmware flags from the shared local context, uploads any diagnose
 * summary left by the previous run, and shows the default printer caption. It then works out which
 * fixes apply from the device's function string and type. The buttons read the function type and
 * software availability cached by that load to pick the next view, which is published to the main
 * view model as a ViewMessage. PreviousRunDiagnose in GlobalDataHandler links runs: a fix button
 * sets it and the next load consumes it.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Common.Contracts;
using System.Drawing.Printing;
using BrivoDor.Model.Contracts;
using BrivoDor.Common;
using BrivoDor.Messages;
using BrivoDor.Model;
using HPDiagnosticCoreLib;
using System.Threading.Tasks;
using eIssues = BrivoDor.Common.eIssues;
using NLog;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// The view model expects Message to be set to the selected device before the view loads,
    /// because OnViewLoaded casts it and reads its FriendlyName straight away.
    /// </summary>
    public class FindAndFixOptionViewModel : Screen, IViewModel
    {
        #region Global Variables    

        /// <summary>
        /// Logger variable
        /// </summary>
        private static Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Event aggregator instance
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Local instance for printer Settings
        /// </summary>
        private readonly PrinterSettings _printerSettings;

        /// <summary>
        /// Device manager instance
        /// </summary>
        private readonly IDeviceManager _deviceManager;

        /// <summary>
        /// Selected IXVEVO device
        /// </summary>
        private HPDevice _selectedDevice;

        /// <summary>
        /// Software availability on device
        /// </summary>
        private SoftwareAvailability _swAvailabilty = SoftwareAvailability.SoftwareAvailabilityUnknown;

        /// <summary>
        /// is printer default
        /// </summary>
        private bool _isDefault;

        /// <summary>
        /// DefaultPrinterNameText
        /// </summary>
        private string _defaultPrinterNameText;

        /// <summary>
        /// DefaultPrinterName
        /// </summary>
        private string _defaultPrinterName;

        /// <summary>
        /// Software functionality on device
        /// </summary>
        private DeviceFunctionType _deviceFunctionType;

        /// <summary>
        /// selected device manager instance
        /// </summary>
        private ISelectedDeviceManager _selectedDeviceManager;

        /// <summary>
        /// is true when selected printer supports scan
        /// </summary>
        private bool _isScanSupported;

        /// <summary>
        /// is true when selected printer supports print
        /// </summary>
        private bool _isPrintSupported;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceManager"></param>
        /// <param name="eventAggregator"></param>
        public FindAndFixOptionViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _deviceManager = deviceManager;
            // A PrinterSettings created without naming a printer reports the system default
            // printer in PrinterName, which is how this instance supplies the default printer
            // caption.
            _printerSettings = new PrinterSettings();

            // Each command only forwards to its private click handler; the command parameter is
            // ignored.
            FixPrintingCommand = new RelayCommand(param => FixPrinting(), null);
            FixScanningCommand = new RelayCommand(param => FixScanning(), null);
            SelectAnotherProductCommand = new RelayCommand(param => SelectAnotherProduct(), null);
            MakeDefaultPrinterCommand = new RelayCommand(param => MakeDefaultPrinter(), null);
        }

        #endregion

        #region intefaceElements
        /// <summary>
        /// makeDefaultCommand
        /// </summary>
        public ICommand MakeDefaultPrinterCommand { set; get; }

        /// <summary>
        /// FixPrintingCommand
        /// </summary>
        public ICommand FixPrintingCommand { set; get; }

        /// <summary>
        /// FixScanningCommand
        /// </summary>
        public ICommand FixScanningCommand { set; get; }

        /// <summary>
        /// SelectAnotherProductCommand
        /// </summary>
        public ICommand SelectAnotherProductCommand { set; get; }

        /// <summary>
        /// Message object that is supplied from calling view model
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// ViewModel Display Name
        /// </summary>
        public override string DisplayName { get { return "FindAndFixOption"; } }

        /// <summary>
        /// SelectedDevice
        /// </summary>
        public HPDevice SelectedDevice
        {
            // Like the other bound properties here, the setter raises a property change so the
            // view rebinds; IsDefault is also set from a background task in
            // CheckSelectedPrinterDefault.
            set { _selectedDevice = value; NotifyOfPropertyChange(() => SelectedDevice); }
            get { return _selectedDevice; }
        }

        /// <summary>
        /// is IsDefault
        /// </summary>
        public bool IsDefault
        {
            set { _isDefault = value; NotifyOfPropertyChange(() => IsDefault); }
            get { return _isDefault; }
        }

        /// <summary>
        /// DefaultPrinterNameText
        /// </summary>
        public string DefaultPrinterNameText
        {
            set { _defaultPrinterNameText = value; NotifyOfPropertyChange(() => DefaultPrinterNameText); }
            get { return _defaultPrinterNameText; }
        }



        /// <summary>
        /// IsPrintSupported
        /// </summary>
        public bool IsPrintSupported
        {
            set { _isPrintSupported = value; NotifyOfPropertyChange(() => IsPrintSupported); }
            get { return _isPrintSupported; }
        }

        /// <summary>
        /// IsScanSupported
        /// </summary>
        public bool IsScanSupported
        {
            set { _isScanSupported = value; NotifyOfPropertyChange(() => IsScanSupported); }
            get { return _isScanSupported; }
        }

        #endregion

        #region StateMethods       

        /// <summary>
        /// called when view is loaded
        /// Used to validate device printer state as default
        /// </summary>
        /// <param name="view"></param>
        protected async override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("FindAndFixOptionView", GlobalDataHandler.LocalContext);
            ClearLocalContextData();
            SoftwareAvailability swAvailabilty = SoftwareAvailability.SoftwareAvailabilityUnknown;
            // This runs before Message is read, so the caption shows the system default printer
            // even before the selected device is known.
            _defaultPrinterName = _printerSettings.PrinterName.Trim();
            _selectedDeviceManager = SelectedDeviceManager.Instance as SelectedDeviceManager;
            DisplayDefaultPrinterName();

            SelectedDevice = Message as HPDevice;
            // The default check is started but not awaited, so IsDefault may be updated later from
            // the background task, after the rest of this method has moved on.
            CheckSelectedPrinterDefault(SelectedDevice.FriendlyName.Trim());
            NotifyOfPropertyChange(() => IsDefault);

            // The function string is read off the UI thread and upper-cased, so a lower-case "p"
            // or "s" still matches the checks below.
            string printFunType = await Task.Run(() => _deviceManager.GetSelectedDevice.SWLSFunctionType);
            printFunType = printFunType.ToUpper();
            // Both flags are reset before being derived, so values from an earlier load of this
            // view model do not carry over.
            IsPrintSupported = false;
            IsScanSupported = false;

            // A non-empty PSDrTestDetails means a diagnose run just finished; its summary is
            // uploaded under the tag that matches PreviousRunDiagnose, and an unknown tag uploads
            // nothing.
            if (GlobalDataHandler.PSDrTestDetails.Count > 0)
            {
                if (!string.IsNullOrEmpty(GlobalDataHandler.PreviousRunDiagnose))
                {
                    if (string.Equals(GlobalDataHandler.PreviousRunDiagnose, "Print"))
                    {
                        await Model.DataUploader.Instance.TrackPSDrData("cscr",
                            "psdr", "print_diagsummary", "1.0", GlobalDataHandler.PSDrTestDetails, null, null);
                    }
                    else if (string.Equals(GlobalDataHandler.PreviousRunDiagnose, "Scan"))
                    {
                        await Model.DataUploader.Instance.TrackPSDrData("cscr",
                            "psdr", "scan_diagsummary", "1.0", GlobalDataHandler.PSDrTestDetails, null, null);
                    }
                }
                // PreviousRunDiagnose is reset only when details exist, but the details themselves
                // are cleared on every load, so the same results are never uploaded twice.
                GlobalDataHandler.PreviousRunDiagnose = string.Empty;
            }
            GlobalDataHandler.ClearPSDrTestDetails();

            // An empty function string counts as both print and scan. For example, "PS" enables
            // both, "S" enables only scanning, and "" enables both.
            if (printFunType.Contains("P") || printFunType == string.Empty)
            {
                IsPrintSupported = true;
            }

            if (printFunType.Contains("S") || printFunType == string.Empty)
            {
                IsScanSupported = true;
            }

            // With scanning but no printing, as for "S", the make-default option does not apply,
            // so IsDefault is forced false.
            if( !IsPrintSupported && IsScanSupported)
            {
                IsDefault = false;
            }
            /*Check for Transformer specific changes*/
            if (_deviceManager.GetSelectedDevice.DeviceType == DeviceType.Transformer || _deviceManager.GetSelectedDevice.DeviceType == DeviceType.TransformerPS)
            {
                IsScanSupported = false;
                IsPrintSupported = true;
            }

            _deviceFunctionType = await Task.Run(() => _deviceManager.GetSelectedDevice.DeviceFunctionType);
            // An empty function string was treated as scan-capable above, so the scan flag is
            // OR-ed into the cached function type to keep FixScanning consistent with what the
            // view offers.
            if (printFunType == string.Empty)
            {
                _deviceFunctionType |=  DeviceFunctionType.DeviceFunctionTypeScan;
            }
            // The availability is written through the ref local inside the task, and only copied
            // to the field once the task completes; FixScanning reads the field.
            await Task.Run(() => _selectedDeviceManager.GetDeviceSolutionType(ref swAvailabilty));
            _swAvailabilty = swAvailabilty;
        }

        /// <summary>
        /// called when view is de activated
        /// </summary>
        /// <param name="close"></param>
        protected override void OnDeactivate(bool close)
        {
            // Only delegates to the base screen; there is no state here to release on
            // deactivation.
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Return callback
        /// </summary>
        /// <param name="callback"></param>
        public override void CanClose(System.Action<bool> callback)
        {
            base.CanClose(callback);
        }
        #endregion

        #region localMethods

        /// <summary>
        /// Used to check selected printer as default
        /// </summary>
        /// <param name="printerName"></param>
        private async void CheckSelectedPrinterDefault(string printerName)
        {
            await Task.Run(() =>
                {
                    try
                    {
                        // The default printer issue is diagnosed for the device held by the device
                        // manager: a non-null result sets IsDefault true, while a null result or
                        // any exception sets it false and logs.
                        PrintDiagnosticCoreClass printDiagnose = new PrintDiagnosticCoreClass();
                        var diagnoseResult = printDiagnose.DiagnoseIssue(_deviceManager.GetSelectedDevice, eIssues.Issue_DefaultPrinter);
                        if (diagnoseResult == null)
                        {
                            IsDefault = false;
                            logger.Log(LogLevel.Info, "FindAndFixOptions:CheckSelectedPrinterDefault", "Result:Null");
                        }
                        else
                        {
                            IsDefault = true;
                        }
                    }
                    catch(Exception ex)
                    {
                        IsDefault = false;
                        logger.Log(LogLevel.Error, "FindAndFixOptions:CheckSelectedPrinterDefault", ex.Message);
                    }
                });
        }

        /// <summary>
        /// Method to publish event to main view model
        /// </summary>
        /// <param name="nextView"></param>
        private void SetNextView(string nextView, object context = null)
        {
            // The optional context goes with the view name so the next view model gets the device,
            // or for the install view an array of device, this view model and the fix tag.
            ViewMessage viewMessage = new ViewMessage()
            {
                NextView = nextView,
                context = context
            };

            // Publishing on the UI thread lets handlers update views even when this is called
            // after an await.
            _eventAggregator.PublishOnUIThread(viewMessage);
        }

        /// <summary>
        /// Clears firmware related data from the local context
        /// </summary>
        private void ClearLocalContextData()
        {
            // Every firmware-update key, including the two given as literal strings, is removed
            // from the shared local context, so firmware values from an earlier device or run are
            // not read for this one.
            logger.Log(LogLevel.Info, "ClearLocalContextData Started");
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FULL_SOTWARE_INSTALLED_DEVICE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_UPGRADE_ENABLED_DEVICE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.OLD_FW_DATE_CODE_INSTALLED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_VERSION_AVAILABLE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.NEW_FW_DATE_CODE_AVAILABLE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_UPDATE_REQUIRED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.EWS_PASSWORD_REQUIRED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.AUTO_FW_UPDATE_ON);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.UPDATE_LOCK_STATE);


            //FWupdate supported and disabled
            GlobalDataHandler.ClearDataFromLocalContext("_firmware_update_supported");
            GlobalDataHandler.ClearDataFromLocalContext("_firmware_update_disabled");
            GlobalDataHandler.ClearDataFromLocalContext(Constants.MANUAL_FW_UPGRADE_USER_SKIP_ALREADY);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.MANUAL_FW_UPGRADE_LATER_AVAILABLE_AFTER_THREE_SKIP);
           
            GlobalDataHandler.ClearDataFromLocalContext(Constants.EWS_PASSWORD_CANCEL);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.SET_EWS_PASSWORD);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.SET_AUTO_FW_UPDATE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.DOWNLOAD_FW_UPDATE_FILE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.SET_UPDATE_LOCK_STATE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.MANUAL_FW_UPGRADE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.OLD_FW_DATE_CODE_REPLACED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_VERSION_INSTALLED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.NEW_FW_DATE_CODE_INSTALLED);

            /*Flags to verify FW update*/

            GlobalDataHandler.ClearDataFromLocalContext(Constants.UPDATE_LOCK_STATE_REVERT);
            logger.Log(LogLevel.Info, "ClearLocalContextData completed");
        }

        /// <summary>
        /// Handle click event for fix printing
        /// </summary>
        private void FixPrinting()
        {
            // Printing is diagnosed only when the cached function type equals Both or Print
            // exactly. Any other value, including one built by the OR on load, goes to the install
            // view with IsDownloadFullSoftware set.
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "FixPrinting", null);
            if (_deviceFunctionType == DeviceFunctionType.DeviceFunctionTypeBoth || _deviceFunctionType == DeviceFunctionType.DeviceFunctionTypePrint)
            {
                // This tag makes the next load of this view upload the print diagnose summary.
                GlobalDataHandler.PreviousRunDiagnose = "Print";
                SetNextView("FixPrintingProgress", _selectedDevice);
            }
            else
            {
                // The context array holds the device, this view model and the "FixPrinting" tag,
                // so the install view knows which fix the user asked for.
                object []context = { _selectedDevice, this, "FixPrinting"};
                GlobalDataHandler.IsDownloadFullSoftware = true;
                SetNextView("FindAndFixInstallPrinter", context);
            }
        }
        
        /// <summary>
        /// Handle click event for fix scan
        /// </summary>
        private void FixScanning()
        {
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "FixScanning", null);
            // Scanning goes straight to diagnosis when the function type is Both or Scan and
            // availability is full solution, SWLS, not installed, or unknown as reported by the
            // selected device manager.
            if((_deviceFunctionType == DeviceFunctionType.DeviceFunctionTypeBoth || _deviceFunctionType == DeviceFunctionType.DeviceFunctionTypeScan )
                && (_swAvailabilty == SoftwareAvailability.FullSolutionInstalled || _swAvailabilty == SoftwareAvailability.SWLSInstalled || _swAvailabilty == SoftwareAvailability.SoftwareNotInstalled || _selectedDeviceManager.IsSoftwareAvailabilityUnknown))
            {
                GlobalDataHandler.PreviousRunDiagnose = "Scan";
                SetNextView("FixScanningProgress", _selectedDevice);
            }
            else if (_selectedDeviceManager.IsTransformerDeviceHasScanNodeInstalled())
            {
                GlobalDataHandler.PreviousRunDiagnose = "Scan";
                SetNextView("FixScanningProgress", _selectedDevice);
            }
            else
            {
                // Otherwise full software must be installed first; the "FixScanning" tag tells the
                // install view which fix to resume.
                object[] context = { _selectedDevice, this, "FixScanning" };
                GlobalDataHandler.IsDownloadFullSoftware = true;
                SetNextView("FindAndFixInstallPrinter", context);
            }
        }

        /// <summary>
        /// Method to handle default printer option
        /// </summary>
        private async void MakeDefaultPrinter()
        {
            // The fix runs off the UI thread. Failures are only logged, so the steps after the
            // await always run, whether or not the printer was changed.
            await Task.Run(() =>
            {
                try
                {
                    PrintDiagnosticCoreClass printFixIssue = new PrintDiagnosticCoreClass();
                    var fixResult = printFixIssue.FixIssue(_deviceManager.GetSelectedDevice, eIssues.Issue_DefaultPrinter);
                    if (fixResult == null)
                    {
                        logger.Log(LogLevel.Info, "FindAndFixOptions:MakeDefaultPrinter", "Result:Null");
                    }
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, "FindAndFixOptions:MakeDefaultPrinter", ex.Message);
                }
            });
            // After the fix attempt, the caption and IsDefault are refreshed from the printer
            // settings and a new diagnose check.
            _defaultPrinterName = _printerSettings.PrinterName;
            DisplayDefaultPrinterName();
            CheckSelectedPrinterDefault(_selectedDevice.FriendlyName);
        }

        /// <summary>
        /// Used to display the default printer name 
        /// </summary>
        private void DisplayDefaultPrinterName()
        {
            // Every %1 in the localized caption is replaced with the default printer name. For
            // example, a caption "Set %1" with name "Office" becomes "Set Office".
            string defaultPrinterNameText = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_ASSIST_MAKECAPTION");
            defaultPrinterNameText = defaultPrinterNameText.Replace("%1", _defaultPrinterName);
            DefaultPrinterNameText = defaultPrinterNameText;
        }

        /// <summary>
        /// Handle click event to select another product
        /// </summary>
        private void SelectAnotherProduct()
        {
            // The restart flag is cleared before returning to printer enumeration; no device
            // context is passed along.
            GlobalDataHandler.Restart = false;
            SetNextView("PrinterEnumeration", null);
        }
        #endregion
    }
}
