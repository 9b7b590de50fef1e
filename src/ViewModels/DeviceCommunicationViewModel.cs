/*
 * Runs the device-communication step of a wizard. When the view loads, it takes the device passed
 * in Message and awaits a communication attempt, reporting percentages to the bound Progress
 * property. The attempt can be cancelled through CancelCommand or by leaving the screen. The
 * returned status picks the next screen, which is published as a ViewMessage through the event
 * aggregator. A connected device goes through a factory-reset check and then a fix, software and
 * firmware chain that ends on one of several follow-up screens. The _isClosing flag, set on
 * deactivation, is checked after awaits so that a screen the user has already left does not
 * navigate.
 */
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Messages;
using Caliburn.Micro;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    public class DeviceCommunicationViewModel : Screen, IViewModel        
    {
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Must hold the device to talk to before the view loads, because OnViewLoaded casts it
        /// with "as" and then reads FriendlyName from the result without a null check.
        /// </summary>
        public object Message { get; set; }

        public override string DisplayName { get { return "DeviceCommunication"; } }

        public HPDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        /// <summary>
        /// Set to true at the start of each run and to false once a cancel has been requested, so
        /// the command can be disabled after the first press.
        /// </summary>
        public bool CanCancel
        {
            get { return _canCancel; }
            set
            {
                _canCancel = value;
                NotifyOfPropertyChange(() => CanCancel);
            }
        }

        public string CommunicatingDevice
        {
            get { return _communicatingDevice; }
            set
            {
                _communicatingDevice = value;
                NotifyOfPropertyChange(() => CommunicatingDevice);
            }
        }

        private readonly IEventAggregator _eventAggregator;
        private readonly IDeviceManager _deviceManager;
        private readonly DeviceCommuincation _deviceCommunication;
        private bool _canCancel = true;
        private int _progress;
        private HPDevice _selectedDevice;
        private string _communicatingDevice;
        /// <summary>
        /// Created fresh for each run and set back to null in the finally block, so Cancel has an
        /// effect only while a communication attempt is in progress.
        /// </summary>
        private CancellationTokenSource _cancelDeviceCommunicationToken;
        /// <summary>
        /// Set by OnDeactivate and read after each await to decide whether navigation should still
        /// happen.
        /// </summary>
        private bool _isClosing = false;
        private bool fullsoftwareinstalled = false;

        IImageDownloader _imgDownloader = null;
        private readonly IProductModelData _productModelData = null;

        string ProductClass = null;

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public DeviceCommunicationViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator, IImageDownloader imageDownloader, IProductModelData productModelData)
        {
            _deviceManager = discoveryManager;
            _eventAggregator = eventAggregator;
            _imgDownloader = imageDownloader;
            _productModelData = productModelData;

            // Created here rather than injected, and reused by every later step. After
            // IsSoftwareInstalled, the LatestSoftwareUpdateRequired property is read from this
            // same instance.
            _deviceCommunication = new DeviceCommuincation();

            // The command parameter is ignored; every invocation just requests cancellation of the
            // current run.
            CancelCommand = new RelayCommand(param => Cancel());
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("DeviceCommunicationView",
                GlobalDataHandler.LocalContext);
            // Cleared on each load, because an earlier deactivation leaves it true and would
            // otherwise block navigation when the screen is shown again.
            _isClosing = false;
            SelectedDevice = Message as HPDevice;

            string printerTextKey = "HPDU_COMMUNICATION_PRINTER";
            string printerSubString = GlobalMethodHandler.GetStringFromID(printerTextKey);
            // The localized text carries a "%1" placeholder, which is replaced with the selected
            // device's friendly name.
            CommunicatingDevice = printerSubString.Replace("%1", SelectedDevice.FriendlyName);

            // The method is async void, so the view finishes loading before communication
            // completes; any failures are caught inside that method.
            StartDeviceCommunication();
        }

        /// <summary>
        /// The optional context travels in the message to the next screen, which is how the
        /// selected device is handed on in most branches.
        /// </summary>
        public void SetNextView(string nextView, object context = null)
        {
            _eventAggregator.PublishOnUIThread(new ViewMessage()
            {
                NextView = nextView,
                context = context
            });
        }
        private void Cancel()
        {
            // Without an active token source there is no run to cancel, so the call does nothing
            // and CanCancel is left as it is.
            if (_cancelDeviceCommunicationToken != null)
            {
                CanCancel = false;
                _cancelDeviceCommunicationToken.Cancel();
            }
        }
        private async void StartDeviceCommunication()
        {
            CanCancel = true;
            // Only one branch, where installed software needs its latest update, sets this flag
            // back to true later in the same run.
            GlobalDataHandler.IsDownloadFullSoftware = false;
            // Progress<int> captures the current synchronization context when it is created here
            // on the load path, so reports from the communication code are posted back to it
            // before updating the bound property.
            var progressIndicator =
                new Progress<int>(ReportProgress);
            _cancelDeviceCommunicationToken = new CancellationTokenSource();
            try
            {
                ReportProgress(0);
                bool Installed = _selectedDevice.Installed;
                // The device manager must have the device selected before GetSelectedDevice is
                // read on the next line, and again in AddData after the await.
                _deviceManager.SetSelectedDevice(_selectedDevice);
                IDevice device = _deviceManager.GetSelectedDevice;
                _productModelData.SetDeviceTypeFromMapper(device);
                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel, Installed={0} Connection Type={1} Devicetype={2}",
                    Installed, _selectedDevice.DeviceConnectionType, _selectedDevice.DeviceType);
               
                DeviceCommunicationStatus communicationStatus = await _deviceCommunication.PerformDeviceCommunication(
                     _deviceManager, _selectedDevice,progressIndicator, _cancelDeviceCommunicationToken.Token);

                var deviceCommunicationStatus = communicationStatus;
                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel, Communication Status={0}", deviceCommunicationStatus);
                // Driver flags are recorded for every returned status, even when the screen is
                // already closing.
                AddData();

                // If the screen was deactivated while the communication call was awaited, no next
                // view is published.
                if (!_isClosing)
                {
                    switch (deviceCommunicationStatus)
                    {
                        case DeviceCommunicationStatus.DeviceConnected:
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Device Connected");
                            GlobalDataHandler.IsdevicecommunicationSuccess = true;

                            // The bar is set to 100 and held for 500 ms before the further checks,
                            // which can take their own time.
                            ReportProgress(100);
                            await Task.Delay(500);

                            var OSCurrentMajorVersion = Environment.OSVersion.Version.Major;
                            logger.Log(NLog.LogLevel.Info, "OS Verion :{0}", OSCurrentMajorVersion);
                            // The store-app check runs only when the OS major version equals the
                            // configured constant; on other versions the global flag keeps
                            // whatever value it already had.
                            if (OSCurrentMajorVersion == Constants.OSMAJORVERSION_WIN10)
                            {
                                bool isHPSmartInstalled = await GlobalMethodHandler.IsHPSmartStoreAppInstalledOnPC();
                                GlobalDataHandler.IsHPSmartInstalled = isHPSmartInstalled;
                            }
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel:IsHPSmartInstalled:{0}", GlobalDataHandler.IsHPSmartInstalled);

                            bool reset = await _deviceCommunication.IsDeviceNeededResetToFactoryDefault(SelectedDevice);
                            // The reset check is another await, so closing is checked again; break
                            // leaves the switch without navigating.
                            if (_isClosing)
                            {
                                break;
                            }
                            if (reset)
                            {
                                SetNextView("RestoreFactoryDefaults", _selectedDevice);
                            }
                            else
                            {
                                // The chain is async void and is not awaited. Its exceptions are
                                // handled inside it, and the finally block below clears the token
                                // before the chain finishes, so Cancel no longer affects it.
                                DoPerformCheckAndUpdateforNonHPPlusPrinters();                                
                            }
                            break;
                        case DeviceCommunicationStatus.DeviceNotConnected:
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Device NOT Connected");
                            // Stored globally because the two failure screens are reached without
                            // a context argument.
                            GlobalDataHandler.SelectedDevice = _selectedDevice;
                            // Bluetooth Low Energy legacy devices go to a dedicated failure
                            // screen, and all other connection types go to ConnectDevice. The
                            // communication-failed case below applies the same rule.
                            if (DeviceConnectionType.BluetoothLowEnergyLegacyHPDevice == _selectedDevice.DeviceConnectionType)
                            {
                                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting DeviceCommunicationFailure");
                                SetNextView("DeviceCommunicationFailure");
                            }
                            else
                            {
                                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting ConnectDevice");
                                SetNextView("ConnectDevice");
                            }
                            break; 
                        case DeviceCommunicationStatus.DeviceCommunicationFailed:
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Device Communication Failed");
                            GlobalDataHandler.SelectedDevice = _selectedDevice;
                            if (DeviceConnectionType.BluetoothLowEnergyLegacyHPDevice == _selectedDevice.DeviceConnectionType)
                            {
                                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting DeviceCommunicationFailure");
                                SetNextView("DeviceCommunicationFailure");
                            }
                            else
                            {
                                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting ConnectDevice");
                                SetNextView("ConnectDevice");
                            }                            
                            break;
                        // Any other status value sends the user back to the printer list.
                        default:
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Default: PrinterEnumeration");
                            SetNextView("PrinterEnumeration");
                            break;                        
                    }                    
                }
            }
            catch (OperationCanceledException)
            {
                // Reached when the awaited work throws OperationCanceledException, for example
                // after Cancel; the user is sent back to the printer list.
                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Cancelled Exception: PrinterEnumeration");
                SetNextView("PrinterEnumeration");                
            }
            catch (Exception)
            {
                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Exception: PrinterEnumeration");
                SetNextView("PrinterEnumeration");
            }
            finally
            {
                // Clearing the source turns later Cancel calls into no-ops until the next run
                // creates a new one.
                _cancelDeviceCommunicationToken = null;
                progressIndicator = null;
            }
        }

        /// <summary>
        /// Performs plugin check and follows by fw/driver update
        /// this method should not called for Hp plus /bluetooth printers
        /// </summary>
        private async void DoPerformCheckAndUpdateforNonHPPlusPrinters()
        {
            try
            {
            // The fix list is downloaded and parsed first; InstallFixes is called synchronously
            // only when that reports fixes to apply.
            bool apply = await _deviceCommunication.GetFixesToApplyAfterDownloadParseXML();
            if(apply)
            {
                _deviceCommunication.InstallFixes(SelectedDevice);
            }                          

            bool installed = await _deviceCommunication.IsSoftwareInstalled(SelectedDevice);
            if (installed)
            {                                                    
                // Installed software that still needs its latest update goes back to the install
                // flow with full-software download requested.
                if (_deviceCommunication.LatestSoftwareUpdateRequired)
                {                                        
                    GlobalDataHandler.IsDownloadFullSoftware = true;
                    SetNextView("FindAndFixInstallPrinter", SelectedDevice);                    
                }
                else
                {
                    logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel:Full Software Installed");
                    // Shared singleton that is asked whether the device needs a firmware upgrade
                    // and that owns the upgrade resources cleared below.
                    ISelectedDeviceManager seldevMgr = SelectedDeviceManager.Instance;
                    GlobalDataHandler.AddDataToLocalContext(Constants.FULL_SOTWARE_INSTALLED_DEVICE, "Yes");

                    if (seldevMgr.IsFWUpgradeNeeded())
                    {
                        GlobalDataHandler.AddDataToLocalContext(Constants.FW_UPGRADE_ENABLED_DEVICE, "Yes");
                        logger.Log(NLog.LogLevel.Info, "Device is FWUpgrade enabled one");
                        
                        // Set to true only on the manual-update path, which has already shown the
                        // dialog and navigated. While it stays false, the resources are cleared
                        // and FindAndFixOption is published after this block.
                        bool bFWUpdateRequired = false;
                        bool bGotFWDetails = await _deviceCommunication.GetFirmwareDetailsofDevice(SelectedDevice);                                        
                        if(bGotFWDetails)
                        {
                            logger.Log(NLog.LogLevel.Info, "Got FW Details for the manual firmware upgrade");
                            bool check = await _deviceCommunication.IsPSDrRequiredToOfferFWUpdate(SelectedDevice);
                            if(check)
                            {
                                bFWUpdateRequired = true;
                                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting FW Update for the device");
                                WindowManager windowManager = new WindowManager();
                                // ShowDialog blocks until the modal dialog closes, so navigation
                                // happens afterwards. The true argument is passed only on this
                                // manual-check path, and the automatic paths pass false.
                                windowManager.ShowDialog(new InstallPrinterUpdateViewModel(_deviceManager, true));
                                SetNextView("FindAndFixOption", SelectedDevice);                          
                            }
                            else
                            {
                                logger.Log(NLog.LogLevel.Info, "FW Update NOT Required");
                                // Starts as the inverse of the automatic-update flag. If automatic
                                // update is on, the support query is skipped and no dialog is
                                // shown; if it is off, the dialog appears only when the support
                                // query returns true.
                                bool bfwstatus = !seldevMgr.AZNPAZNPAutoFWUpdateOn;
                                if (bfwstatus)
                                {
                                    bfwstatus = await _deviceCommunication.GetFirmwareUpdateSupportStatus();
                                }

                                if (bfwstatus)
                                {
                                    logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting  auto FW Update");
                                    WindowManager windowManager = new WindowManager();
                                    windowManager.ShowDialog(new InstallPrinterUpdateViewModel(_deviceManager, false));
                                    SetNextView("FindAndFixOption", SelectedDevice);
                                }
                            }
                        }
                        else
                        {
                            logger.Log(NLog.LogLevel.Info, "Failed to get manual firmware upgrade Details");
                        }
                        if (false == bFWUpdateRequired)
                        {                       
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting FindAndFixOption");
                            seldevMgr.ClearAZNPFWUpgradeResources();
                            SetNextView("FindAndFixOption", SelectedDevice);
                        }
                    }
                    else
                    {
                        // For devices outside the upgrade path, the dialog needs both queries to
                        // return true, and the disabled-status query is made only after support is
                        // confirmed. For example, support false gives bfwstatus false, so the code
                        // goes straight to FindAndFixOption.
                        bool bfwstatus = await _deviceCommunication.GetFirmwareUpdateSupportStatus();
                        if (bfwstatus)
                        {
                            bfwstatus = await _deviceCommunication.GetFirmwareUpdateDisabledStatus();
                        }
                        if (bfwstatus)
                        {
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting  auto FW Update");
                            WindowManager windowManager = new WindowManager();
                            windowManager.ShowDialog(new InstallPrinterUpdateViewModel(_deviceManager, false));
                            SetNextView("FindAndFixOption", SelectedDevice);
                        }
                        else
                        {
                            logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting FindAndFixOption");
                            SetNextView("FindAndFixOption", SelectedDevice);
                        }
                    }
                }                
            }
            else
            {                
                OPSVerifier opsVer = new OPSVerifier();
                // SoftwareOptions is offered only when all three conditions hold: the OS is
                // flagged as supported, the verifier says the device is not an OPS device, and the
                // verifier says the device is supported. Any other combination goes to the install
                // screen.
                if (true == GlobalDataHandler.IsHPSmartSupportedOS && false == opsVer.IsOpsDevice() && opsVer.IsHPSmartSupportedDevice())
                {
                    SetNextView("SoftwareOptions", SelectedDevice);
                }
                else
                {
                    SetNextView("FindAndFixInstallPrinter", SelectedDevice);
                }               
            }
            }
            catch (Exception)
            {
                logger.Log(NLog.LogLevel.Info, "Logging DeviceCommunicationViewModel: Exception: PrinterEnumeration");
                // A failure anywhere in the chain returns to the printer list, unless the screen
                // has already been left.
                if (!_isClosing)
                {
                    SetNextView("PrinterEnumeration");
                }
            }
        }
        
        /// <summary>
        /// Used both as the Progress&lt;int&gt; callback and for direct updates, setting the bound
        /// value without any clamping.
        /// </summary>
        private void ReportProgress(int value)
        {
            Progress = value;
        }

        /// <summary>
        /// Records which Windows class driver the selected device uses. If the driver name contains
        /// the IPP class driver string, "_ipp_driver_installed" is stored as "True" (bool.ToString)
        /// and the method returns before the PWG check. A PWG raster match stores
        /// "_pwg_raster_driver_installed". An empty driver name, or any other driver, stores
        /// nothing.
        /// </summary>
        private void AddData()
        {
            string driver = _deviceManager.GetSelectedDevice.Driver;
            logger.Log(NLog.LogLevel.Info, "Logging Drvier, ={0}", driver);
            bool ipp_driver_installed = false;
            if (string.Empty != driver)
            {
                if (driver.Contains("Microsoft IPP Class Driver"))
                {
                    ipp_driver_installed = true;
                    GlobalDataHandler.AddDataToLocalContext("_ipp_driver_installed",
                        ipp_driver_installed.ToString());                    
                    return;
                }
                else if (driver.Contains("Microsoft PWG Raster Class Driver"))
                {
                    GlobalDataHandler.AddDataToLocalContext("_pwg_raster_driver_installed", "True");                    
                }                
            }
        }

        protected override void OnDeactivate(bool close)
        {
            // The flag is set before cancelling so that code resuming after an await sees that the
            // screen is closing before it tries to navigate.
            _isClosing = true;
            Cancel();
            base.OnDeactivate(close);
        }

    }
}
