/*
 * Drives a screen that offers to reset the selected printer, by a cold reset or a factory reset,
 * or shows web-page reset instructions when the device manager reports that neither is possible.
 * OnViewLoaded reads the device from Message, picks the texts and the panel to show, and stores
 * the cold-reset choice in _isColdResetPossible, which the Yes handler reads later to pick the
 * reset type. A reset first asks whether a password is set, may show a credentials dialog, runs
 * the device call on a pool thread, and repeats while the device rejects the credentials and the
 * user chooses retry. The No handler runs a chain of software and firmware checks through a single
 * DeviceCommuincation instance. It ends by publishing a screen name through the event aggregator,
 * as Continue and Back also do.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Views;
using BrivoDor.Messages;
using BrivoDor.Common.Controls;
using System.Windows.Input;
using NLog;


namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Class to handle the logic of Restore Factory Defaults View.
    /// </summary>
    public class RestoreFactoryDefaultsViewModel : Screen, IViewModel
    {

        #region Data
        /// <summary>
        /// Not used for the reset itself, which goes through _selectedDeviceMgr; it is handed to
        /// DeviceCommuincation and to InstallPrinterUpdateViewModel on the No path.
        /// </summary>
        private readonly IDeviceManager _deviceManager;

        /// <summary>
        /// Created once in the constructor and reused by every No-path run, so state such as
        /// LatestSoftwareUpdateRequired is read from the same object the checks ran on.
        /// </summary>
        private readonly DeviceCommuincation _deviceCommunication;
        /// <summary>
        /// Static, so all instances of this view model share one logger.
        /// </summary>
        private static Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Device Info
        /// </summary>
        private HPDevice _selectedDevice;

        /// <summary>
        /// Backing fields for button enablement; both reset outcomes and OnViewLoaded change them.
        /// </summary>
        private bool _enableContinue;
        private bool _enableYes;
        private bool _enableNo;

        /// <summary>
        /// EventAggregator to enable passing message between ViewModels.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        
        /// <summary>
        /// Singleton fetched in the constructor and again in OnViewLoaded; it answers the
        /// reset-possible, cold-reset and password queries and performs DeviceReset.
        /// </summary>
        private ISelectedDeviceManager _selectedDeviceMgr;

        /// <summary>
        /// Raised while the reset or the No-path checks are running.
        /// </summary>
        private bool _showWaitDialog;

        /// <summary>
        /// ShowEWSInstructions and ShowResetInstructions are set as opposites in OnViewLoaded, so
        /// one of the two panels shows.
        /// </summary>
        private bool _showEWSInstructions;

        private bool _showResetInstructions;

        /// <summary>
        /// The three solution texts are filled only on the path where a device reset is possible.
        /// </summary>
        private string _setUpIssueSolution;

        private string _setUpIssueSolutionPrompt;

        private string _setUpIssueSolutionDescription;

        /// <summary>
        /// The two halves of the web-page instructions, split around the %1 marker.
        /// </summary>
        private string _strEWSResetPrompt_1;

        private string _strEWSResetPrompt_2;

        /// <summary>
        /// Set only in OnViewLoaded and false by default, so a Yes before the view loads falls back
        /// to a factory reset.
        /// </summary>
        private bool _isColdResetPossible;
        #endregion

        #region CTOR
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="discoveryManager"></param>        
        /// <param name="eventAggregator"></param>
        public RestoreFactoryDefaultsViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            // The constructor's discoveryManager argument becomes the device manager used on the
            // No path.
            _deviceManager = discoveryManager;
            _eventAggregator = eventAggregator;
            // Each command forwards to a private handler; the Yes and No handlers are async void,
            // so the command returns before their work finishes.
            YesCommand = new RelayCommand(param => this.PerformResetToFactoryDefaults());
            NoCommand = new RelayCommand(param => this.SkipResetToFactoryDefaults());
            ContinueCommand = new RelayCommand(param => this.ContinueWithHPSmart());
            OpenEWSPageCommand = new RelayCommand(param => this.OpenPrinterWebPage());
            _deviceCommunication = new DeviceCommuincation();
            BackCommand = new RelayCommand(param => this.Back());
            // Assigned here as well as in OnViewLoaded, so the field is set even if a handler runs
            // before the view loads.
            _selectedDeviceMgr = SelectedDeviceManager.Instance;
        }
        #endregion CTOR

        #region Command and events

        private void OpenPrinterWebPage()
        {
            string sEWSURI = SelectedDevice.IpAddress;

            string uriFinal = "http://" + sEWSURI;

            GlobalMethodHandler.TrackHyperLinkClick(this.DisplayName + "View", "PrinterWebPage");
            GlobalMethodHandler.StartInBrowser(uriFinal);
            // OnViewLoaded turns Continue off, and opening the page turns it back on, as a
            // successful reset also does.
            EnableContinue = true;
        }

        private void Back()
        {
            // Navigates with no context object, unlike most forward targets, which receive
            // SelectedDevice.
            SetNextView("PrinterEnumeration");
        }

        /// <summary>
        /// Bound by the view; the constructor assigns all five.
        /// </summary>
        public ICommand YesCommand { get; set; }
        public ICommand NoCommand { get; set; }
        public ICommand ContinueCommand { get; set; }
        public ICommand BackCommand { get; set; }
        public ICommand OpenEWSPageCommand { get; set; }

        #endregion//Command and events

        #region ViewModel Interface Implementation
        /// <summary>
        /// Identifies the view this View Model is targeted towards.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Also used as a prefix for tracking ids, giving "RestoreFactoryDefaultsView".
                return "RestoreFactoryDefaults";
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Device passed from View.
        /// </summary>
        public HPDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                // Notifies on every assignment, including the same device.
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        /// <summary>
        /// Message passed from View.
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// Property to set the Status of Continue Button.
        /// If set to true it enables the Continue button on the UI.
        /// </summary>
        public bool EnableContinue
        {
            get { return _enableContinue; }
            set
            {
                // Notification below is raised even when the value did not change; EnableYes and
                // EnableNo work the same way.
                if (value != _enableContinue)
                {
                    _enableContinue = value;
                }
                NotifyOfPropertyChange(() => EnableContinue);
            }
        }

        /// <summary>
        /// Property to set the Status of Try Again Button.
        /// If set to true it enables the Try again button on the UI.
        /// </summary>
        public bool EnableYes
        {
            get { return _enableYes; }
            set
            {
                if (value != _enableYes)
                {
                    _enableYes = value;
                }
                NotifyOfPropertyChange(() => EnableYes);
            }
        }

        /// <summary>
        /// Property to set the Status of Cancel Button.
        /// If set to true it enables the Cancel Button on View.
        /// </summary>
        public bool EnableNo
        {
            get { return _enableNo; }
            set
            {
                if (value != _enableNo)
                {
                    _enableNo = value;
                }
                NotifyOfPropertyChange(() => EnableNo);
            }
        }

        /// <summary>
        /// Text before the first %1 in the web-page instructions; EWSResetPrompt_2 holds the text
        /// after it.
        /// </summary>
        public string EWSResetPrompt_1
        {
            get
            {
                return _strEWSResetPrompt_1;
            }
            set
            {
                _strEWSResetPrompt_1 = value;
                NotifyOfPropertyChange(()=> EWSResetPrompt_1);
            }
        }

        public string EWSResetPrompt_2
        {
            get
            {
                return _strEWSResetPrompt_2;
            }
            set
            {
                _strEWSResetPrompt_2 = value;
                NotifyOfPropertyChange(() => EWSResetPrompt_2);
            }
        }

        #endregion//Properties

        #region Member Methods
        /// <summary>
        /// Callback once view is loaded.
        /// </summary>
        /// <param name="view"></param>
        protected override async void OnViewLoaded(object view)
        {
            // Base handling runs first, before the device and panels are set up.
            base.OnViewLoaded(view);

            // Track Restore Factory Default Page
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View", GlobalDataHandler.LocalContext);

            // The as cast yields null when Message is not an HPDevice; the reset, web-page and
            // continue handlers later read SelectedDevice's members.
            SelectedDevice = this.Message as HPDevice;

            // Get the selected device.
            _selectedDeviceMgr = SelectedDeviceManager.Instance;

            // Yes and No are re-enabled on every load, so an earlier success that disabled them
            // does not carry over.
            EnableYes = true;
            EnableNo = true;

            // The device manager decides between a device reset, with reset instructions, and
            // manual reset through the printer's web page.
            if (_selectedDeviceMgr.IsDeviceResetToFactoryDefaultPossible())
            {
                ShowEWSInstructions = false;
                logger.Log(LogLevel.Info, "IsDeviceResetToFactoryDefaultPossible");

                logger.Log(LogLevel.Info, "IsFWVersionVR3OrLess {0}", GlobalDataHandler.IsFWVersionVR3OrLess);
                // Cold reset needs both the firmware flag and the device manager to agree; with
                // the flag true but cold reset not possible, the factory-reset texts are used.
                if (GlobalDataHandler.IsFWVersionVR3OrLess && _selectedDeviceMgr.IsDeviceResetToColdResetPossible())
                {
                    logger.Log(LogLevel.Info, "Cold Reset solution");

                    // Read by PerformResetToFactoryDefaults together with IsFWVersionVR3OrLess to
                    // pick RESETTYPE.
                    _isColdResetPossible = true;
                    SetUpIssueSolution = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_COLD_RESET_SOLUTION");
                    SetUpIssueSolutionPrompt = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_ISSUES_COLD_RESET_PROMPT");
                    SetUpIssueSolutionDescription = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_COLD_RESET_DESCRIPTION");
                }
                else
                {
                    logger.Log(LogLevel.Info, "Factory Reset solution");

                    _isColdResetPossible = false;
                    SetUpIssueSolution = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_RESTORE_FACTORY_SOLUTION");
                    SetUpIssueSolutionPrompt = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_ISSUES_RESTORE_FACTORY_PROMPT");
                    SetUpIssueSolutionDescription = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_RESTORE_FACTORY_SETTINGS_DESCRIPTION");
                }

                // Show Reset Instructions.
                ShowResetInstructions = true;
            }
            else
            {
                logger.Log(LogLevel.Info, "IsDeviceResetToFactoryDefaultPossible==false");
                // Display End user instructions to reset device using Embedded Web Server.
                string strInstructions = string.Empty;
                // Devices with the Apollo firmware flag get their own instruction string; the
                // split below applies to both.
                if (GlobalDataHandler.IsDeviceHasAppoloFW)
                {
                    logger.Log(LogLevel.Info, "IsDeviceHasAppoloFW");
                    strInstructions = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_ISSUES_EWS_PROMPT_APOLO");
                }
                else
                {
                    strInstructions = GlobalMethodHandler.GetStringFromID("HPDU_SETUP_ISSUES_EWS_PROMPT");
                }
                // Splitting on "%1" with StringSplitOptions.None keeps empty parts. For example,
                // "Open %1 now" gives "Open " and " now". Both resource strings must contain the
                // marker, because index 1 is read next.
                string[] strpatEWSSplitter = strInstructions.Split(new[] { "%1" }, StringSplitOptions.None);

                EWSResetPrompt_1 = strpatEWSSplitter[0];
                EWSResetPrompt_2 = strpatEWSSplitter[1];

                // Makes the two instruction panels mutually exclusive on this path.
                ShowEWSInstructions = true;
                ShowResetInstructions = false;
            }

            // Continue starts disabled on both paths; a successful reset or opening the web page
            // turns it on.
            EnableContinue = false;
        }

        /// <summary>
        /// Closes the Application using the Instance of MainWindow.
        /// </summary>
        private void CloseWindow()
        {
            // Closes the current WPF application's main window.
            System.Windows.Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Method to implement the logic to reset the device to factory defaults.
        /// </summary>
        private async void PerformResetToFactoryDefaults()
        {
            // Receives the code mapped from an exception message in the catch block.
            string stErrorCode = ErrorCodes.ERR_NONE;

            try
            {
                GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "Yes");

                // Runs before the wait dialog appears; IsPasswordRequired reports false on error,
                // so a failed check leads to a reset with no credentials prompt.
                bool bPasswordSet = await IsPasswordRequired();

                ShowWaitDialog = true;

                // Factory reset is the default; only the firmware flag together with the choice
                // made on load switches to a cold reset.
                RESETTYPE resettype = RESETTYPE.PERFORM_FACTORY_RESET;
                if (GlobalDataHandler.IsFWVersionVR3OrLess && _isColdResetPossible)
                {
                    resettype = RESETTYPE.PERFORM_COLD_RESET;

                    // The reset type is recorded in the local context only when bAcceptAllData is
                    // set.
                    if (GlobalDataHandler.bAcceptAllData)
                    {
                        GlobalDataHandler.AddDataToLocalContext(Constants.SETUP_ISSUE_FIX_RESET_TYPE, "Cold_Reset");
                    }
                }
                else
                {
                    if (GlobalDataHandler.bAcceptAllData)
                    {
                        GlobalDataHandler.AddDataToLocalContext(Constants.SETUP_ISSUE_FIX_RESET_TYPE, "Factory_Reset");
                    }
                }

                // Returns false for a cancelled credentials dialog, a declined retry or any device
                // error code, not only for a failed reset.
                bool bDeviceResetStatus = await PerformReset(resettype, bPasswordSet);

                if (bDeviceResetStatus)
                {
                    //Device Reset able to launch Continue Button
                    EnableContinue = true;
                    //To remove Yes & No Button
                    EnableNo = false;
                    // After success only Continue remains enabled, so the reset cannot be started
                    // again from this screen.
                    EnableYes = false;

                    // The outcome is recorded regardless of bAcceptAllData, unlike the reset type
                    // above.
                    GlobalDataHandler.AddDataToLocalContext(Constants.RESET_FACTORY_DEFAULT_STATUS, "Success");
                }
                else
                {
                    //Device Failed to Reset to Default. Enable Yes-Try Again Button & No - Cancel options
                    EnableYes = true;
                    // Re-enabling Yes makes it a try-again button.
                    EnableNo = true;

                    // This also records "Failed" when the user cancelled the credentials dialog.
                    GlobalDataHandler.AddDataToLocalContext(Constants.RESET_FACTORY_DEFAULT_STATUS, "Failed");
                }

                // Reached only when no exception was thrown; the catch block hides the dialog
                // itself.
                ShowWaitDialog = false;
            }
            catch (Exception ex)
            {   
                // On an exception no outcome status is recorded; the buttons are re-enabled and
                // the wait dialog hidden so the user can try again.
                stErrorCode = GlobalMethodHandler.GetErrorCode(ex.Message);
                logger.Log(LogLevel.Error, "RestoreFactoryDefaultsViewModel: reset failed {0}", ex.Message);
                EnableYes = true;
                EnableNo = true;
                ShowWaitDialog = false;
            }
        }

        /// <summary>
        /// Method to peform the Reset Logic.
        /// Validate User credentails whenever necessary
        ///  Call the Resetdevice to factory default method.
        /// </summary>
        private async Task<bool> PerformReset(RESETTYPE resetType, bool passwordRequired)
        {
            // Credentials stay empty strings when no password is required, so DeviceReset then
            // receives an empty user name and password.
            string usrNme = string.Empty;
            string usrpd = string.Empty;
            string errorCode = ErrorCodes.ERR_NONE;
            // Captured and changed by the dialog's click handlers below.
            bool credentialsCancelled = false;
            bool bRetValue = false;
            if (passwordRequired)
            {
                // A new dialog is built on each call, including each retry after rejected
                // credentials.
                DeviceCredentialView deviceCredentialView = new DeviceCredentialView();
                deviceCredentialView.DataContext = null;
                deviceCredentialView.txtPrinterName.Text = this.SelectedDevice.FriendlyName;
                // Exit marks the attempt cancelled. Closing the dialog any other way leaves the
                // flag false and the credentials empty, so the reset still runs.
                deviceCredentialView.ExitButton.Click += (sender, args) =>
                {
                    credentialsCancelled = true;
                    deviceCredentialView.Close();
                };
                // OK copies the typed user name and password before closing.
                deviceCredentialView.btnOk.Click += (sender, args) =>
                {
                    usrNme = deviceCredentialView.UserNameBox.Text;
                    usrpd = deviceCredentialView.passwordBox.Password;
                    deviceCredentialView.Close();
                };
                // ShowDialog blocks until the dialog closes, so the captured values are final when
                // it returns.
                deviceCredentialView.ShowDialog();
            }

            if (!credentialsCancelled)
            {
                // The device call runs on a pool thread; the await resumes on the calling context,
                // where the message box can be shown.
                errorCode = await Task.Run(() => { return _selectedDeviceMgr.DeviceReset(resetType, usrNme, usrpd); });
                // On rejected credentials the user chooses retry or cancel; retry recurses with
                // the same arguments, showing the dialog again, and returns the innermost result.
                // Cancel leaves the result false.
                if (errorCode == ErrorCodes.ERR_DEVICE_RESET_INVALID_CREDENTIALS)
                {
                    string sCaption = GlobalMethodHandler.GetStringFromID("HPDU_PRINTER_PASSWORD_ERROR_TEXT_1");
                    string sOk = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                    string sCancel = GlobalMethodHandler.GetStringFromID("HPDU_FIND_FIX_CANCEL");
                    if (MessageView.Show(sCaption,sOk,true,sCancel))
                    {
                        bRetValue = await PerformReset(resetType, passwordRequired);
                    }
                    
                }
                else if (errorCode == ErrorCodes.ERR_NONE)
                {
                    // Only ERR_NONE counts as success; any other error code returns false without
                    // a message.
                    bRetValue = true;
                }
            }
            // False unless the device reported ERR_NONE at some level of the retry chain.
            return bRetValue;
        }

        /// <summary>
        /// Returns if the Password is set on teh SelectedDevice.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> IsPasswordRequired()
        {
            // Defaults to false, which is also the result when IsPassWordSet throws.
            bool isPasswordSet = false;
            try
            {
                // The lambda writes the captured local on the pool thread; it is read only after
                // the await completes.
                await Task.Run(() => { isPasswordSet = _selectedDeviceMgr.IsPassWordSet(); });
            }
            catch (Exception)
            {
                // Any exception is treated as "no password", so the reset goes ahead without a
                // credentials prompt.
                isPasswordSet = false;
            }
            return isPasswordSet;
        }

        /// <summary>
        /// Refetch the UI Panel related information.
        /// </summary>
        private void SkipResetToFactoryDefaults()
        {
            // The check chain is async void, so this handler returns as soon as the first await is
            // reached.
            GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "No");

            // Runs the same software and firmware checks that lead to the later setup screens.
            this.DoPerformCheckAndUpdateforNonHPPlusPrinters();
        }

        /// <summary>
        /// To Lanch appropriate application based on the configuration.
        /// </summary>
        private void ContinueWithHPSmart()
        {
            // With the app installed, it is launched with the device's name and IP; otherwise the
            // store is opened. Both paths then go to FinishScreen.
            if (GlobalDataHandler.IsHPSmartInstalled)
            {
                logger.Log(LogLevel.Info,"Logging  ContinueHPSmart");
                GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "ContinueHPSmart");
                GlobalMethodHandler.LaunchStoreApp(this.SelectedDevice.FriendlyName,this.SelectedDevice.IpAddress);
            }
            else
            {
                logger.Log(LogLevel.Info,"Logging RestoreFactoryDefaultsViewModel ContinueWindowsStore");
                GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "ContinueWindowsStore");
                GlobalMethodHandler.LaunchWindowsStore();
            }


            // Proceed to FinishScreenView.
            this.SetNextView("FinishScreen");
        }

        /// <summary>
        /// Performing Common Check to proceed with the remaining fixes.
        /// </summary>
        private async void DoPerformCheckAndUpdateforNonHPPlusPrinters()
        {
            // The early return on the full-software path leaves before the reset of this flag at
            // the end of the method.
            ShowWaitDialog = true;
            try
            {
                // Loads the device parameters into _deviceCommunication before any of the checks
                // below use it.
                _deviceCommunication.SetSelectedDeviceParamtersforHPPlusUsersSkipFactoryReset(_deviceManager);

                //// Fixes To Apply after Download.
                bool bPSDRCheck = await _deviceCommunication.GetFixesToApplyAfterDownloadParseXML();
                // Fixes are installed only when the parsed list says they apply.
                if (bPSDRCheck)
                {
                    _deviceCommunication.InstallFixes(this.SelectedDevice);
                }

                //// Software Check
                bool bSoftwarePresent = await _deviceCommunication.IsSoftwareInstalled(this.SelectedDevice);

                // With the software present, the firmware checks decide the next screen; otherwise
                // the OS and device checks pick between SoftwareOptions and
                // FindAndFixInstallPrinter.
                if (bSoftwarePresent)
                {
                    // Read after IsSoftwareInstalled has run on the same object.
                    if (_deviceCommunication.LatestSoftwareUpdateRequired)
                    {
                        GlobalDataHandler.IsDownloadFullSoftware = true;
                        SetNextView("FindAndFixInstallPrinter", SelectedDevice);
                        // Returns straight away, so the ShowWaitDialog reset at the end does not
                        // run on this path.
                        return;
                    }
                    logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel:Full Software Installed");

                    ISelectedDeviceManager seldevMgr = SelectedDeviceManager.Instance;
                    GlobalDataHandler.AddDataToLocalContext(Constants.FULL_SOTWARE_INSTALLED_DEVICE, "Yes");

                    //Check if device is FW Upgrade enabled device.

                    if (seldevMgr.IsFWUpgradeNeeded())
                    {
                        // Recorded before the firmware details are fetched, so it is set even if
                        // that fetch fails.
                        GlobalDataHandler.AddDataToLocalContext(Constants.FW_UPGRADE_ENABLED_DEVICE, "Yes");
                        logger.Log(LogLevel.Info, "Device is FWUpgrade enabled one");

                        // True only on the manual-update path; the check further down uses it to
                        // decide whether to clear resources and navigate.
                        bool bFWUpdateRequired = false;
                        //Check if device requires a manual firmware upgrade.
                        bool bFwUpdateDetailsReceived = await _deviceCommunication.GetFirmwareDetailsofDevice(SelectedDevice);
                        // When the details cannot be fetched, the flag stays false and the check
                        // below still navigates to FindAndFixOption.
                        if (bFwUpdateDetailsReceived)
                        {
                            logger.Log(LogLevel.Info, "Got FW Details for the manual firmware upgrade");
                            bool bFwUpdateRequiredResult = await _deviceCommunication.IsPSDrRequiredToOfferFWUpdate(SelectedDevice);
                            if (bFwUpdateRequiredResult)
                            {
                                bFWUpdateRequired = true;
                                logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting FW Update for the device");
                                var windowmanager = new WindowManager();
                                // ShowDialog blocks until the update dialog closes; true selects
                                // the manual update, while the automatic offer passes false.
                                windowmanager.ShowDialog(new InstallPrinterUpdateViewModel(_deviceManager, true));
                                //Go to FOS
                                SetNextView("FindAndFixOption", SelectedDevice);
                            }
                            else
                            {
                                logger.Log(LogLevel.Info, "FW Update NOT Required");
                                // The offer is made only when automatic update is off and support
                                // is reported. Example: automatic update on gives false at once,
                                // with no support query.
                                bool bOfferAutoFWUpdate = !seldevMgr.AZNPAZNPAutoFWUpdateOn;
                                if(bOfferAutoFWUpdate)
                                {
                                    bOfferAutoFWUpdate = await _deviceCommunication.GetFirmwareUpdateSupportStatus();
                                }
                                if (bOfferAutoFWUpdate)
                                {
                                    logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting  auto FW Update");
                                    //// Call the Subscription Card
                                    var windowmanager = new WindowManager();
                                    // After this dialog bFWUpdateRequired is still false, so the
                                    // check below clears the resources and publishes
                                    // FindAndFixOption again.
                                    windowmanager.ShowDialog(new InstallPrinterUpdateViewModel(_deviceManager, false));
                                    //Go to FOS
                                    SetNextView("FindAndFixOption", SelectedDevice);
                                }
                            }
                        }
                        else
                        {
                            logger.Log(LogLevel.Info, "Failed to get manual firmware upgrade Details");
                        }

                        // Every path except the manual update ends here: clear the
                        // firmware-upgrade resources, then go to FindAndFixOption.
                        if (false == bFWUpdateRequired)
                        {
                            logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting FindAndFixOption");
                            seldevMgr.ClearAZNPFWUpgradeResources();
                            SetNextView("FindAndFixOption", SelectedDevice);
                        }
                    }
                    //Else Not a FW Upgrade enabled device
                    else
                    {
                        // Support status is queried first; the && below skips the disabled-status
                        // query when support is false.
                        bool bPSDrSupport = await _deviceCommunication.GetFirmwareUpdateSupportStatus();

                        if (bPSDrSupport && await _deviceCommunication.GetFirmwareUpdateDisabledStatus())
                        {
                            logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting  auto FW Update");
                            //// Call the Subscription Card
                            var windowmanager = new WindowManager();
                            windowmanager.ShowDialog(new InstallPrinterUpdateViewModel(_deviceManager, false));
                            //Go to FOS
                            SetNextView("FindAndFixOption", SelectedDevice);
                        }
                        else
                        {
                            logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Setting FindAndFixOption");
                            SetNextView("FindAndFixOption", SelectedDevice);
                        }
                    }
                }
                else
                {
                    // The device and OS checks below decide between SoftwareOptions and
                    // FindAndFixInstallPrinter.
                    var opsVerifier = new OPSVerifier();
                    // SoftwareOptions needs all three: a supported OS, a non-OPS device and an
                    // IXVEVO Smart supported device. Any other case goes to
                    // FindAndFixInstallPrinter.
                    if (GlobalDataHandler.IsHPSmartSupportedOS && !opsVerifier.IsOpsDevice() &&
                        opsVerifier.IsHPSmartSupportedDevice())
                    {
                        SetNextView("SoftwareOptions", SelectedDevice);
                    }
                    else
                    {
                        SetNextView("FindAndFixInstallPrinter", SelectedDevice);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the chain logs a fixed message at Info without details and
                // returns to PrinterEnumeration.
                logger.Log(LogLevel.Info, "Logging RestoreFactoryDefaultsViewModel: Exception: PrinterEnumeration");
                SetNextView("PrinterEnumeration");
            }
            ShowWaitDialog = false;


        }

        /// <summary>
        /// These setters notify by string name, which must match the property name exactly for
        /// bindings to refresh.
        /// </summary>
        public bool ShowWaitDialog
        {
            get
            {
                return _showWaitDialog;
            }
            set
            {
                _showWaitDialog = value;
                NotifyOfPropertyChange("ShowWaitDialog");
            }
        }

        /// <summary>
        /// Set in OnViewLoaded to the opposite of ShowResetInstructions.
        /// </summary>
        public bool ShowEWSInstructions
        {
            get
            {
                return _showEWSInstructions;
            }
            set
            {
                _showEWSInstructions = value;
                NotifyOfPropertyChange("ShowEWSInstructions");
            }
        }
        
        public bool ShowResetInstructions
        {
            get
            {
                return _showResetInstructions;
            }
            set
            {
                _showResetInstructions = value;
                NotifyOfPropertyChange("ShowResetInstructions");
            }
        }

        /// <summary>
        /// Filled only when a device reset is possible; on the web-page path it keeps its earlier
        /// value.
        /// </summary>
        public string SetUpIssueSolution
        {
            get
            {
                return _setUpIssueSolution;
            }
            set
            {
                _setUpIssueSolution = value;
                NotifyOfPropertyChange("SetUpIssueSolution");
            }
        }

        public string SetUpIssueSolutionPrompt
        {
            get
            {
                return _setUpIssueSolutionPrompt;
            }
            set
            {
                _setUpIssueSolutionPrompt = value;
                NotifyOfPropertyChange("SetUpIssueSolutionPrompt");
            }
        }

        public string SetUpIssueSolutionDescription
        {
            get
            {
                return _setUpIssueSolutionDescription;
            }
            set
            {
                _setUpIssueSolutionDescription = value;
                NotifyOfPropertyChange("SetUpIssueSolutionDescription");
            }
        }

        #endregion//Member Methods

        #region Helper Methods

        /// <summary>
        /// Sets the Next View on the UI. The View is provided as input.
        /// </summary>
        /// <param name="nextView"></param>
        public void SetNextView(string nextView, object context = null)
        {
            // Navigation is done by message: the target screen's name and an optional context
            // object, usually SelectedDevice, are published on the UI thread.
            _eventAggregator.PublishOnUIThread(new ViewMessage { NextView = nextView, context = context });
        }

        /// <summary>
        /// Raises this class's own PropertyChanged event declared below; the properties above
        /// notify through the base NotifyOfPropertyChange instead.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// A separate event from the base class's property-change notification, raised only by
        /// NotifyPropertyChanged.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion //Helper Methods
    }
}
