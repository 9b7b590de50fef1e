/*
 * Decides what the install screen offers for the chosen device and routes its buttons. On load,
 * the device, the previous screen and an optional fix-scanning marker come from Message.
 * PrepareInstallerDialog then gathers OS version, OS migration, SWLS support, update need and
 * driver state, and sets the header, description, button text and IsDriverInstalled, partly
 * through UpdateUI. The global IsDownloadFullSoftware flag, set by the download screen after a
 * failed download, selects which rules apply. The buttons start a download or open installer
 * links, skip to scanning diagnostics or options, go back, or open online help.
 */
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using HPDiagnosticCoreLib;
using System;
using BrivoDor.Model;
using Caliburn.Micro;
using BrivoDor.Messages;
using System.Windows.Input;
using NLog;
using System.Threading.Tasks;
using BrivoDor.Model.Contracts;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// This Function provides options to download full feature software and install printer software.
    /// </summary>
    public class FindAndFixInstallPrinterViewModel : Screen, IViewModel
    {
        #region Data Member

        private readonly IEventAggregator _eventAggregator;

        private HPDevice _selectedDevice;
        /// <summary>
        /// Both start true; PrepareInstallerDialog overwrites them from system and device checks.
        /// </summary>
        private bool _isOsMigrated = true;
        private bool _isDriverInstalled = true;

        /// <summary>
        /// Placeholder until PrepareInstallerDialog sets the localized text.
        /// </summary>
        private string _installButtonText = "Install Printer";

        private string _installSoftwareDesc;
        private string _installSoftwareHeader;

        private bool _installSoftwareCheck;

        /// <summary>
        /// Assigned in PrepareInstallerDialog; SKipInstall reads the device from it, so that method
        /// must have run first.
        /// </summary>
        ISelectedDeviceManager _selectedDeviceManager;
        /// <summary>
        /// Selects the installer wording in UpdateUI; PrepareInstallerDialog sets it true, then
        /// false for FAX and ADF devices.
        /// </summary>
        private bool _getInstaller;

        /// <summary>
        /// Starts as the manager's HasSWLSSupport and, when that is true, is replaced by the result
        /// of GetDeviceSolutionType.
        /// </summary>
        bool sWLSSupport = false;

        /// <summary>
        /// Screen that opened this one; PreviousView returns to FindAndFixOption only when its
        /// DisplayName matches.
        /// </summary>
        private IScreen _prevScreen;
        /// <summary>
        /// Third element of an object[] Message; SKipInstall compares it with "FixScanning".
        /// </summary>
        private string _isFixscanning_clicked;

        private static Logger logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructor
        public FindAndFixInstallPrinterViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            InstallPrinterCommand = new RelayCommand(param =>
            {
                Installprinter();
            }, null);
            BackButtonCommand = new RelayCommand(param => { PreviousView(); }, null);
            SkipInstallCommand = new RelayCommand(param =>
            {
                SKipInstall();
            }, null);
            OnlineHelpCommand = new RelayCommand(param => { OnlineHelp(); });
        }
        #endregion
        #region IViewModel
        /// <summary>
        /// Property to hold the BackButtonCommand
        /// </summary>
        public ICommand BackButtonCommand { get; set; }
        /// <summary>
        /// Property to hold the InstallPrinterCommand
        /// </summary>
        public ICommand InstallPrinterCommand { get; set; }
        /// <summary>
        /// Property to hold the SkipInstallCommand
        /// </summary>
        public ICommand SkipInstallCommand { get; set; }
     
        /// <summary>
        /// Property to hold the OnlineHelpCommand
        /// </summary>
        public ICommand OnlineHelpCommand { get; set; }
        /// <summary>
        /// Property to hold the Message
        /// </summary>
        public object Message { get; set; }
        /// <summary>
        /// Property to hold the Display Name of the Screen
        /// </summary>
        public override string DisplayName
        {
            get { return "FindAndFixInstallPrinter"; }
        }
        /// <summary>
        /// Property to hold the SelectedDevice
        /// </summary>
        public HPDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }
        /// <summary>
        /// Property to indicate the OS Migrated informaion
        /// </summary>
        public bool IsOsMigrated
        {
            get { return _isOsMigrated; }
            set
            {
                _isOsMigrated = value;
                NotifyOfPropertyChange(() => IsOsMigrated);
            }
        }
        /// <summary>
        /// Property to indicate the Printer driver installed information
        /// </summary>
        public bool IsDriverInstalled
        {
            get { return _isDriverInstalled; }
            set
            {
                _isDriverInstalled = value;
                NotifyOfPropertyChange(() => IsDriverInstalled);
            }
        }
        /// <summary>
        /// Property to hold the InstallButtonText
        /// </summary>
        public string InstallButtonText
        {
            get { return _installButtonText; }
            set
            {
                _installButtonText = value;
                NotifyOfPropertyChange(() => InstallButtonText);
            }
        }
        /// <summary>
        /// Property to hold the install software header string
        /// </summary>
        public string InstallSoftwareHeader
        {
            get { return _installSoftwareHeader; }
            set
            {
                _installSoftwareHeader = value;
                NotifyOfPropertyChange(() => InstallSoftwareHeader);
            }
        }
        /// <summary>
        /// Property to hold the install software description string
        /// </summary>
        public string InstallSoftwareDesc
        {
            get { return _installSoftwareDesc; }
            set
            {
                _installSoftwareDesc = value;
                NotifyOfPropertyChange(() => InstallSoftwareDesc);
            }
        }
        public bool InstallSoftwareCheck
        {
            get { return _installSoftwareCheck; }
            set
            {
                _installSoftwareCheck = value;
                NotifyOfPropertyChange(() => InstallSoftwareCheck);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This will be called once this view is loaded.
        /// </summary>
        protected override async void  OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(this.DisplayName + "View", GlobalDataHandler.LocalContext);

            // Reset on each load; PrepareInstallerDialog sets it again after its checks.
            _getInstaller = false;
            // Message is either an object[] with the device, the previous screen and an optional
            // marker string, or the device alone; a non-string third element leaves the marker
            // null.
            if (Message is object[])
            {
                object[] objects = Message as object[];
                SelectedDevice = objects[0] as HPDevice;
                _prevScreen   = objects[1] as Screen;
                _isFixscanning_clicked = string.Empty;
                if (objects.Length > 2 && null != objects[2])
                {
                    _isFixscanning_clicked = objects[2] as string;
                }                
            }
            else
            {
                SelectedDevice = Message as HPDevice;
            }

            // PrepareInstallerDialog catches its own exceptions, so this await returns even when a
            // check fails.
            await PrepareInstallerDialog();             
            if (String.IsNullOrEmpty(SelectedDevice.ImageUri))
                SelectedDevice.ImageUri = @"/Resources/Images/GenericPrinter.png";
            NotifyOfPropertyChange(() => SelectedDevice.ImageUri);
        }

        private async Task PrepareInstallerDialog()
        {
            try
            {
                SystemInfo sysInfo = new SystemInfo();
                IsOsMigrated = GlobalMethodHandler.IsOSMigrated();                
                // Combines the version as major*100+minor and compares it with 601, Windows 7
                // (6.1). Example: 6.0 gives 600, so false; 10.0 gives 1000, so true.
                bool Win7OSLater = (601 > (sysInfo.OsVersionVersionMajor * 100 + sysInfo.OsVersionVersionMinor)) ? false : true;
                _selectedDeviceManager = SelectedDeviceManager.Instance as SelectedDeviceManager;

                // Each device check runs on the thread pool, keeping the UI thread free while it
                // waits.
                bool hpUpdateAvailable = await Task.Run(() => _selectedDeviceManager.IsHPUpdateNeeded());
                SoftwareAvailability swAvailabilty = SoftwareAvailability.Unknown;
                sWLSSupport = _selectedDeviceManager.HasSWLSSupport;
                
                // The lambda captures swAvailabilty, so the value written through ref is visible
                // here after the await.
                if (sWLSSupport)
                    sWLSSupport = await Task.Run(() => _selectedDeviceManager.GetDeviceSolutionType(ref swAvailabilty));
                
                // IsMissingDriver is inverted to give the installed state.
                IsDriverInstalled = !(await Task.Run(() => _selectedDeviceManager.IsMissingDriver()));
                logger.Log(LogLevel.Info, "Logging FindAndFixInstallPrinterViewModel, DeviceName={0}, IsOsMigrated={1}, Later version of Win7={2}, IXVEVO update available={3}, Software Availability={4}, SWLS Support={5}, Driver install status={6}",
                    SelectedDevice.FriendlyName, IsOsMigrated, Win7OSLater, hpUpdateAvailable, swAvailabilty, sWLSSupport, IsDriverInstalled);
                InstallPrinterCommand = new RelayCommand(param =>
                {
                    Installprinter();
                }, null);
                // Default texts for the install offer; the branches below may overwrite them.
                InstallButtonText = GlobalMethodHandler.GetStringFromID("HPDU_LATER_SW_FOUND_BUTTON_INSTALL_SOFTWARE");
                InstallSoftwareHeader = GlobalMethodHandler.GetStringFromID("HPDU_INSTALL_DEVICE_STATIC_1_NEW");
                InstallSoftwareDesc = GlobalMethodHandler.GetStringFromID("HPDU_INSTALL_DEVICE_STATIC_4_NEW") + GlobalMethodHandler.GetStringFromID("HPDU_LATER_SW_FOUND_TEXT_4");
                _getInstaller = true;

                // Install button always visible for other devices, except for fax machine
                if (SelectedDevice.DeviceType == DeviceType.FAX || SelectedDevice.DeviceType == DeviceType.ADF)
                {
                    // With both false, the final else branch shows the not-installed texts when
                    // this is not a full-software flow.
                    IsDriverInstalled = false;
                    _getInstaller = false;
                }

                if (GlobalDataHandler.IsDownloadFullSoftware)
                {
                    // The first clause already needs sWLSSupport false, so the test holds exactly
                    // when the OS is older than Windows 7 or SWLS is not supported.
                    if ((IsOsMigrated && !sWLSSupport) || (!Win7OSLater || !sWLSSupport))
                    {
                        // The flag is cleared only on this path; otherwise it stays set until
                        // PreviousView or the download screen resets it.
                        if (hpUpdateAvailable)
                        {
                            UpdateUI(true);
                        }
                        else
                        {
                            UpdateUI(false);
                        }
                        GlobalDataHandler.IsDownloadFullSoftware = false;
                    }
                    else if (IsDriverInstalled && (swAvailabilty == SoftwareAvailability.None || swAvailabilty == SoftwareAvailability.LatestInstalled))
                    {
                        // Reached when the driver is installed and availability is None or
                        // LatestInstalled; any other combination keeps the default texts set
                        // above.
                        logger.Log(LogLevel.Info, "Latest software available swAvailabilty={0}", swAvailabilty);
                        UpdateUI(true);
                    }
                }
                else
                {
                    if (_getInstaller)
                    {
                        // Outside the full-software flow, devices using the installer get
                        // UpdateUI(false), while FAX and ADF devices get the not-installed texts.
                        UpdateUI(false);
                    }
                    else
                    {
                        InstallSoftwareHeader = GlobalMethodHandler.GetStringFromID("HPDU_SOFTWARE_NOT_INSTALLED");
                        InstallSoftwareDesc = GlobalMethodHandler.GetStringFromID("HPDU_INSTALL_BASIC_SOFTWARE");
                    }
                }
            }
            catch(Exception)
            {
            }
        }
       
        /// <summary>
        /// On Windows 7 and later, each of the FDResPub and fdPHost services that is disabled is
        /// switched to the start type Constants.SERVICE_CHANGE. The outcome is recorded in the
        /// global data dictionary only when bAcceptAllData is set. Any exception is swallowed, so
        /// the install action continues.
        /// </summary>
        private void EnableDisabledServices()
        {
            try
            {
                SystemInfo sysInfo = new SystemInfo();
                if (601 <= sysInfo.GetOSNumber()) // for win7 and later
                {
                    // change FDResPub to manaul 
                    if (GlobalMethodHandler.IsServiceDisabled("FDResPub"))
                    {
                        if (GlobalMethodHandler.ChangeServiceType("FDResPub", Constants.SERVICE_CHANGE))
                        {
                            if (GlobalDataHandler.bAcceptAllData)
                            {
                                GlobalDataHandler.AddDataToDictionary("fdrps_status_change", Fdrps_Status.set_to_manual_success.ToString());
                            }

                        }
                        else
                        {
                            if (GlobalDataHandler.bAcceptAllData)
                            {
                                GlobalDataHandler.AddDataToDictionary("fdrps_status_change", Fdrps_Status.set_to_manual_failed.ToString());
                            }
                        }
                    }
                    // change fdPHost to manual 
                    if (GlobalMethodHandler.IsServiceDisabled("fdPHost"))
                    {
                        if (GlobalMethodHandler.ChangeServiceType("fdPHost", Constants.SERVICE_CHANGE))
                        {
                            if (GlobalDataHandler.bAcceptAllData)
                            {
                                GlobalDataHandler.AddDataToDictionary("fdphs_status_change", Fdrps_Status.set_to_manual_success.ToString());
                            }
                        }
                        else
                        {
                            if (GlobalDataHandler.bAcceptAllData)
                            {
                                GlobalDataHandler.AddDataToDictionary("fdphs_status_change", Fdrps_Status.set_to_manual_failed.ToString());
                            }
                        }
                    }
                } //for win7 and later
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// IsDriverInstalled takes the argument. With true, the later-software header and
        /// description are set. When _getInstaller is also true, the installer button text and
        /// description overwrite that description, so only the header survives from the first
        /// block. Example: false with _getInstaller true keeps the caller's header and sets only
        /// the installer texts.
        /// </summary>
        private void UpdateUI(bool showSkipBt)
        {
            IsDriverInstalled = showSkipBt;            
            if (showSkipBt == true)
            {
                InstallSoftwareHeader = GlobalMethodHandler.GetStringFromID("HPDU_LATER_SW_FOUND_TEXT_1");
                InstallSoftwareDesc = GlobalMethodHandler.GetStringFromID("HPDU_LATER_SW_FOUND_TEXT_2") + System.Environment.NewLine + System.Environment.NewLine + GlobalMethodHandler.GetStringFromID("HPDU_LATER_SW_FOUND_TEXT_3");
            }
            if (_getInstaller)
            {
                InstallButtonText = GlobalMethodHandler.GetStringFromID("HPDU_INSTALL_DEVICE_BUTTON_INST");
                InstallSoftwareDesc = GlobalMethodHandler.GetStringFromID("HPDU_INSTALL_DEVICE_STATIC_4_NEW") + System.Environment.NewLine + System.Environment.NewLine + GlobalMethodHandler.GetStringFromID("HPDU_INSTALL_DEVICE_STATIC_3_NEW");
            }
        }
        
        /// <summary>
        /// Redirect to NextView
        /// </summary>
        /// <param name="nextView"></param>
        /// <param name="context"></param>
        private void SetNextView(string nextView, object context = null)
        {
            // Publishes on the UI thread; the handler of ViewMessage performs the navigation.
            _eventAggregator.PublishOnUIThread(new ViewMessage() { NextView = nextView, context = context });
        }

        /// <summary>
        /// Loads Install Printer View
        /// </summary>
        private void Installprinter()
        {
            // Services are enabled before either path, for every device type.
            EnableDisabledServices();
            // FAX and ADF devices go to the download screen with the device as context; all others
            // open the installer links.
            if (_selectedDevice.DeviceType == DeviceType.FAX || _selectedDevice.DeviceType == DeviceType.ADF)
            {
                GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "InstallFullSoftware", null);
                SetNextView("DownloadSoftware", _selectedDevice);
            }
            else
            {
                GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "GetInstaller", null);
                GetInstaller();
            }
        }

        private async void GetInstaller()
        {
            // The link invocation runs on the thread pool, keeping the UI thread free.
            await Task.Run(() =>
            {
                HPUberHubLinks hubLinks = new HPUberHubLinks();
                hubLinks.InvokeHubLinks(Constants.HP_PageType_1);
            });
        }
        
        /// <summary>
        /// SKip Install View
        /// </summary>
        private void SKipInstall()
        {
            // Relies on _selectedDeviceManager set by PrepareInstallerDialog.
            DeviceFunctionType _deviceFunctionType = _selectedDeviceManager.SelectedDevice.DeviceFunctionType;
            // Only the exact marker "FixScanning" with a scan, multifunction or fax device leads
            // to the scanning progress screen; every other case goes to FindAndFixOption.
            if (!String.IsNullOrEmpty(_isFixscanning_clicked) && string.Equals(_isFixscanning_clicked, "FixScanning"))
            {
                if ((_deviceFunctionType == DeviceFunctionType.Scan) || (_deviceFunctionType == DeviceFunctionType.MultFunction) || (_deviceFunctionType == DeviceFunctionType.Fax))
                {
                    GlobalDataHandler.PreviousRunDiagnose = "Scan"; // Need to update the test result of Scan to respective multip/scan/fax function tile.
                    SetNextView("FixScanningProgress", SelectedDevice);
                }
                else
                {
                    SetNextView("FindAndFixOption", SelectedDevice);
                }
            }
            else
                {
                    SetNextView("FindAndFixOption", SelectedDevice);
                }
        }

        /// <summary>
        /// Online Help
        /// </summary>
        private async void OnlineHelp()
        {
            // The click is tracked on the UI thread before the help URL for the current OS version
            // is opened on the thread pool.
            GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "OnlineHelp", null);
            await Task.Run(() =>
            {
                SFSUrlManager sfsUrlManager = new SFSUrlManager();
                var osVersion = new SystemInfo().GetOSVersion();
                sfsUrlManager.InvokeSFSUrl(false, "OSUpgrade", osVersion);
            });
        }

        private void PreviousView()
        {
            // Cleared so a later visit to this screen does not take the full-software branch.
            GlobalDataHandler.IsDownloadFullSoftware = false;
            // Unless the previous screen is named FindAndFixOption, PrinterEnumeration is
            // requested with no context.
            if (null != _prevScreen && "FindAndFixOption" == _prevScreen.DisplayName)
            {
                SetNextView("FindAndFixOption", _selectedDevice);
            }
            else
            {
                SetNextView("PrinterEnumeration");
            }
            
        }
        #endregion
    }
}
