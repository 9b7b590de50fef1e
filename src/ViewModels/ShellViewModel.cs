/*
 * Runs the main window of a printer diagnostic tool as a Caliburn.Micro conductor that shows one
 * screen at a time from an injected set of screens, chosen by display name. Navigation reaches
 * SetCurrentView from OnInitialize at startup and from Handle when a ViewMessage arrives through
 * the event aggregator. Each switch goes through the CurrentView setter, which deactivates the old
 * screen, recomputes the menu and close flags in EnableScreenControl, and then activates the new
 * screen. Menu clicks go through menuCommand to SubmitMenuCommand, which mostly opens modal
 * dialogs. Closing is coordinated by CanClose, ExitButton and Exit through the shared
 * GlobalDataHandler flags and the _applicationForceKilled field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common.Certificate;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using NLog;
using System.Reflection;
using Microsoft.Win32;
using BrivoDor.Common;
using System.Windows.Controls;
using System.Windows.Input;
using BrivoDor.Views;
using System.Threading;

using BrivoDor.Common.Controls;


namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Keeps a collection of screens with exactly one active at a time, and implements
    /// IHandle&lt;ViewMessage&gt; so the event aggregator delivers navigation requests to Handle
    /// once the constructor has subscribed this instance.
    /// </summary>
    internal class ShellViewModel : Conductor<Screen>.Collection.OneActive, IShell, IHandle<ViewMessage>
    {

        #region Fields
        /// <summary>
        /// The screen last assigned through CurrentView, kept alongside the conductor's active
        /// item; EnableScreenControl reads its DisplayName, so it must be non-null whenever that
        /// method runs.
        /// </summary>
        private IScreen _currentView;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Candidate screens searched by DisplayName in SetCurrentView; if two share a name, the
        /// first in enumeration order is the one used.
        /// </summary>
        private readonly IEnumerable<IScreen> _views;
        private bool _bMenuEnable = false;
        /// <summary>
        /// Starts true so the window can close before any screen runs; ExitButton and the
        /// InstallPrinterUpdate screen clear it, and the exit paths and catch blocks set it back to
        /// true.
        /// </summary>
        private bool _bCloseEnable = true; // added part of bug 61667288  -> Disable close while certain generic functions are running
        private bool _enabled = false;
        private bool _bPrinterMenuEnable;
        private IDevice _device;
        private bool _bwebpagemenuenable;
        /// <summary>
        /// Created on first read of ShortcutMenu and then reused, so every binding gets the same
        /// command instance.
        /// </summary>
        private ICommand _shortcutmenu;
        private bool _isshortcutenable = false;
        /// <summary>
        /// Created on first read of menuCommand and reused in the same way.
        /// </summary>
        private ICommand menucommand;
        /// <summary>
        /// Null except while the PrinterEnumeration screen is current; ShortcutMenClick only
        /// enables the shortcut when this holds a value.
        /// </summary>
        private string _inputbinding = null;
        private bool _isSupplylevelEnable;
        private bool isWebServiceEnable = false;
        private bool _isOpenRouterWebpageEnable;
        private bool _isResetPrinterMenuEnable = false;
        private bool _isPrinterServiceMenuEnable = false;
        private IDeviceManager _deviceManager;
        /// <summary>
        /// Set by CanClose when a window close has already been granted; ExitButton then skips the
        /// finish screen, and Exit then does not call MainWindow.Close a second time after the
        /// survey.
        /// </summary>
        private bool _applicationForceKilled = false;
        /// <summary>
        /// Static, so one diagnostic core object is shared by all instances; it is created lazily
        /// the first time PrinterServices is chosen for a password-protected device.
        /// </summary>
        private static IHardwareDiagnosticCore _hardwareDiagnose = null;
        ISelectedDeviceManager _selectedDeviceManager;

        #endregion


        #region  Private Members

        static Logger logger = LogManager.GetCurrentClassLogger();

        #endregion


        #region Constructors
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="views"></param>
        /// <param name="eventAggregator"></param>
        public ShellViewModel(IEnumerable<IScreen> views, IEventAggregator eventAggregator, IDeviceManager deviceManager)
        {
            _views = views;
            _eventAggregator = eventAggregator;
            // Subscribing here means every ViewMessage published from now on is routed to Handle
            // for as long as this instance lives.
            _eventAggregator.Subscribe(this);
            _deviceManager = deviceManager;
        }
        #endregion

        #region Button Commands

        // <summary>
        /// Do the Submit Operation
        /// </summary>
        private void SubmitMenuCommand(object param)
        {
            Window wind = new Window();
            // A new WindowManager is created on each click; ShowDialog opens each view model
            // modally, so a case only reaches its break after the user closes that dialog.
            IWindowManager manager = new WindowManager();
            SecretMenu secrectmenu = new SecretMenu(); // added for code refactoring
            // The command parameter must be a MenuOption, and any other value makes this cast
            // throw before the switch runs.
            MenuOption option = (MenuOption)param;
            switch (option)
            {
                case MenuOption.AdvancedPrinterData:
                    manager.ShowDialog(new AdvancedPrinterDataViewModel(_deviceManager));
                    break;
                case MenuOption.UserOptInHelpMenu:
                    manager.ShowDialog(new UserOptInHelpMenuViewModel());
                    break;

                case MenuOption.showadvancedinfo:
                    manager.ShowDialog(new AdvancedInfoViewModel());
                    break;

                case MenuOption.CheckForUpdates:
                    manager.ShowDialog(new CheckingForUpdatesViewModel());
                    break;

                case MenuOption.ChangeLanguage:
                    manager.ShowDialog(new ChangeLanguageViewModel(_eventAggregator));
                    break;

                // based upon bug 60391982 update the web server password menu behavior
                case MenuOption.WebService:
                    // When the device needs a password, the credential dialog is shown; otherwise
                    // the stored credentials are reset to empty strings before the cloud service
                    // dialog opens, so stale values from an earlier device are not reused.
                    if (SelectedDeviceManager.Instance.IsPassWordSet())
                    {
                        // for bug 59782217, webgen view is not required in supply levels. Opening device cerdential view instead.
                        manager.ShowDialog(new DeviceCredentialViewModel());
                    }
                    else
                    {
                        SelectedDeviceManager.Instance.SetPasswordAndUserName("", "");
                        manager.ShowDialog(new CloudServiceViewModel());
                    }
                    break;

                case MenuOption.troubleshootfirewall:
                    manager.ShowDialog(new TroubleshootingFirewallsViewModel());
                    break;

                case MenuOption.supplylevel:
                    manager.ShowDialog(new SupplyLevelViewModel(_deviceManager));
                    break;

                case MenuOption.PrinterServices:
                    // For a protected device the user is asked for credentials, which are stored
                    // even when empty, and a printer service object is requested only when both
                    // values were entered; the PrinterServicesViewModel dialog opens on every
                    // path, protected or not.
                    if (SelectedDeviceManager.Instance.IsPassWordSet())
                    {
                        logger.Log(LogLevel.Info, "Password is needed for PrinterServices");
                        if (null == _hardwareDiagnose)
                        {
                            // Created on first protected use only; later calls reuse the same
                            // static instance.
                            _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                        }
                        // Blocks until the credential window closes; pressing Exit or closing the
                        // window yields two empty strings.
                        ShowCredentialView(out string PrinterUserName, out string PrinterPassword);
                        logger.Log(LogLevel.Info, "Credential set in PrinterServices Username = {0}", PrinterUserName);
                        SelectedDeviceManager.Instance.SetPasswordAndUserName(PrinterUserName, PrinterPassword);
                        // Cancelling gives two empty strings, so no service is requested; a single
                        // empty field also skips the request, and the service stored earlier in
                        // the manager stays in place.
                        if (PrinterUserName != string.Empty && PrinterPassword != string.Empty)
                        {
                            IPrinterService printerService = (IPrinterService)_hardwareDiagnose.GetPrinterServicesForProtectedDevice(PrinterUserName, PrinterPassword);
                            if (null != printerService)
                            {
                                // A null result from the diagnostic core leaves the previously set
                                // printer service unchanged.
                                SelectedDeviceManager.Instance.SetPrinterServices(printerService);
                            }
                        }
                    }
                    else
                    {
                        SelectedDeviceManager.Instance.SetPasswordAndUserName("", "");
                    }
                    manager.ShowDialog(new PrinterServicesViewModel(_deviceManager));
                    break;

                case MenuOption.Resets:
                    manager.ShowDialog(new ResetsViewModel(_deviceManager));
                    break;
                case MenuOption.EnableUpdate:
                    // Only sets the flag here; ExitButton later writes the auto-update registry
                    // value when it sees this flag set.
                    GlobalDataHandler.EnableAutoUpdate = true;
                    break;
                case MenuOption.LocalPatching:
                    // The four options from here on hand their work to the SecretMenu instance
                    // created at the top of this method.
                    secrectmenu.OnSecretmenuLocalPatching(); // Code refactoring
                    break;
                case MenuOption.UseStagingServer:
                    secrectmenu.OnSecretmenuUsestagingserver(); // Code refactoring
                    break;
                case MenuOption.TestUpdate:
                    secrectmenu.OnSecretmenuTestupdate(); // Code refactoring
                    break;
                case MenuOption.TestOthers:
                    secrectmenu.OnSecretmenuTestOthers(); // Code refactoring
                    break;

                case MenuOption.openprinterwebpage:
                    // Also refreshes the bound SelectedDevice property from the manager before the
                    // address is read from it.
                    SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
                    string defaultPrinterIPAddress = SelectedDevice.IPAddress;


                    // take the printer IP Address and append http:// & open the browser
                    string URL = "http://" + defaultPrinterIPAddress;
                    GlobalMethodHandler.StartInBrowser(URL);
                    break;

                case MenuOption.openrouterwebpage:
                    try
                    {
                        IDevice NetworkAdapterInfo = DignosticCoreClient.Instance.NetWorkInfo;
                        INetworkSettings currentNetworkSettings = null;
                        currentNetworkSettings = (INetworkSettings)(NetworkAdapterInfo.GetNetworkSettings());
                        if (null != currentNetworkSettings)
                        {
                            string gateway = currentNetworkSettings.DefaultGateway;
                            string routerURL = "http://" + gateway;
                            GlobalMethodHandler.StartInBrowser(routerURL);
                        }
                    }
                    catch (Exception e)
                    {

                    }
                    break;

                case MenuOption.AdditionalInfo:
                    manager.ShowDialog(new AdditionalInfoViewModel());
                    break;

                case MenuOption.Exit:
                    // Uses the same path as the window's close button, including the finish screen
                    // and the survey prompt.
                    ExitButton();
                    break;

                case MenuOption.About:
                    manager.ShowDialog(new AboutViewModel());
                    break;

                case MenuOption.WirelessInfo:
                    // WirelessInfo, UseLocalXML, Error and any unlisted option do nothing.
                    break;
                case MenuOption.UseLocalXML:
                    break;
                case MenuOption.Error:
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Shows the device credential dialog and returns the entered
        /// user name and password
        /// </summary>
        /// <returns></returns>
        private void ShowCredentialView(out string PrinterUserName, out string PrinterPassword)
        {
            // Prefers the application's dispatcher so the WPF window is built on the UI thread,
            // and falls back to the calling thread's dispatcher when no Application exists.
            Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher; //get the current thread's dispatcher
            if (Application.Current != null)
                currentDispatcher = Application.Current.Dispatcher;
            // Both results start empty, which is what the caller receives on cancel, when the
            // window is closed, or when no dispatcher is available.
            string sPrinterUserName = string.Empty;
            string sPrinterPassword = string.Empty;

            if (null != currentDispatcher)
                currentDispatcher.Invoke(() =>
                {
                    bool bCredentialsCancelled = false;
                    DeviceCredentialView view = new DeviceCredentialView();
                    // The entered values are read straight from the controls in the click
                    // handlers, not through bindings.
                    view.DataContext = null;
                    //for bug 62199484 & 62005882 it is re-enterd by default
                    HPDevice selectedDevice = _deviceManager.GetSelectedHPDevice;
                    // The selected device's friendly name is shown so the user knows which printer
                    // the credentials are for.
                    view.txtPrinterName.Text = selectedDevice.FriendlyName;
                    view.ExitButton.Click += (sender, args) =>
                    {
                        //for bug 62199484 & 62005882 non mandatory
                        bCredentialsCancelled = true;
                        view.Close();
                    };
                    view.btnOk.Click += (sender, args) =>
                    {
                        // Only the OK button copies the user name and password out of the controls
                        // before the window closes.
                        sPrinterUserName = view.UserNameBox.Text;
                        sPrinterPassword = view.passwordBox.Password;
                        view.Close();
                    };
                    // Modal, so this blocks inside the dispatcher call until one of the handlers,
                    // or the window chrome, closes the view.
                    view.ShowDialog();
                });
            PrinterUserName = sPrinterUserName;
            PrinterPassword = sPrinterPassword;
        }

        /// <summary>
        /// Command for the shortcut menu click
        /// </summary>
        /// <returns></returns>
        public ICommand ShortcutMenu
        {
            get
            {
                // The command ignores its parameter and only calls ShortcutMenClick.
                if (_shortcutmenu == null)
                {
                    _shortcutmenu = new RelayCommand(param => ShortcutMenClick());
                }
                return _shortcutmenu;
            }
           

        }
        /// <summary>
        /// Get/set whether the router web page menu is enabled
        /// </summary>
        /// <returns></returns>

        public bool isOpenRouterWebPageEnable
        {
            get
            {
                return _isOpenRouterWebpageEnable;
            }
            set
            {
                // Set by CheckForNetworkAvailability when the Welcome or WelcomeBack screen is
                // shown.
                _isOpenRouterWebpageEnable = value;
                NotifyOfPropertyChange(() => isOpenRouterWebPageEnable);
            }
        }


        /// <summary>
        ///  Enables the shortcut menu when an input binding is set
        /// </summary>
        private void ShortcutMenClick()
        {
            // InputBinding is non-null only on the PrinterEnumeration screen, so the shortcut can
            // only be switched on there; nothing in this class sets IsShotcutEnable back to false.
            if (InputBinding != null)
            {
                IsShotcutEnable = true;
            }
        }

        /// <summary>
        /// Property to enable or diable Priner Shortcut Menu
        /// </summary>
        /// <returns></returns>
        public bool IsShotcutEnable
        {
            get { return _isshortcutenable; }
            set
            {
                _isshortcutenable = value;
                NotifyOfPropertyChange(() => IsShotcutEnable);
            }
        }

        /// <summary>
        /// Command for the menu items
        /// </summary>
        /// <returns></returns>
        public ICommand menuCommand
        {
            get
            {
                if (menucommand == null)
                {
                    // Forwards the command parameter, expected to be a MenuOption, to
                    // SubmitMenuCommand.
                    menucommand = new RelayCommand(param => SubmitMenuCommand(param));
                }
                return menucommand;
            }

        }


        /// <summary>
        /// Get/set the selected device for the printer menu 
        /// </summary>
        /// <returns></returns>
        public IDevice SelectedDevice
        {
            get
            {
                return _device;
            }
            set
            {
                // Assigned from SelectedDeviceManager.Instance in the openprinterwebpage case and
                // in UpdateMenuItemPrinter.
                _device = value;

                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        /// <summary>
        /// Get/set the input binding for the printer menu 
        /// </summary>
        /// <returns></returns>
        public string InputBinding
        {
            get
            {
                return _inputbinding;
            }
            set
            {
                // EnableScreenControl clears this on every screen change and sets it to the
                // gesture text on PrinterEnumeration.
                _inputbinding = value;

                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Handles the current view which is going to be open.
        /// </summary>
        public IScreen CurrentView
        {
            get { return _currentView; }
            set
            {
                // The previous screen is deactivated with close set to true before the switch, so
                // only one screen is ever active.
                if (_currentView != null)
                    base.DeactivateItem((Screen)_currentView, true);



                // The value must be non-null, because EnableScreenControl reads its DisplayName on
                // the next step.
                _currentView = value;

                // Menu and close flags are recomputed before the new screen is activated, so the
                // screen starts with the flags for its own name.
                EnableScreenControl();
                // The cast requires every screen in the collection to derive from Screen.
                base.ActivateItem((Screen)_currentView);

                NotifyOfPropertyChange(() => CurrentView);
            }
        }

        /// <summary>
        /// Handles the Printer menu Option Enable/Disable
        /// </summary>
        public bool IsPrinterMenuEnable
        {
            get
            {
                return _bPrinterMenuEnable;
            }
            set
            {
                // Set false at startup and on PrinterEnumeration; UpdateMenuItemPrinter sets it
                // true and then may turn it off for devices whose status is unsupported.
                _bPrinterMenuEnable = value;
                NotifyOfPropertyChange(() => IsPrinterMenuEnable);

            }
        }

        /// <summary>
        /// Handles the Printer Service menu option
        /// </summary>
        public bool IsPrinterServiceEnable
        {
            get
            {
                return _isPrinterServiceMenuEnable;
            }
            set
            {
                // UpdateMenuItemPrinter sets this true and turns it off again for laser-class
                // devices.
                _isPrinterServiceMenuEnable = value;
                NotifyOfPropertyChange(() => IsPrinterServiceEnable);

            }
        }


        /// <summary>
        /// Handles the top Menu Enable Status
        /// </summary>
        public bool IsMenuEnable
        {
            get
            {
                return _bMenuEnable;
            }
            set
            {
                // Set true at startup, on PrinterEnumeration and on SearchProgress; set false on
                // the NonAdmin screen.
                _bMenuEnable = value;
                NotifyOfPropertyChange(() => IsMenuEnable);
            }
        }

        /// <summary>
        /// Handles the web page Enable/Disable Status
        /// </summary>
        public bool IsPrinterEWSEnable
        {
            get
            {
                return _bwebpagemenuenable;
            }
            set
            {
                // True only when the selected device's connection type is Network.
                _bwebpagemenuenable = value;
                NotifyOfPropertyChange(() => IsPrinterEWSEnable);
            }
        }

        // process the close-enable property to enable or disable closing the application
        public bool IsCloseEnable
        {
            get
            {
                return _bCloseEnable;
            }
            set
            {
                // Any screen name not listed in EnableScreenControl leaves this at its previous
                // value.
                _bCloseEnable = value;
                NotifyOfPropertyChange(() => IsCloseEnable);
            }
        }
        
        /// <summary>
        /// Handles the busy operation while Searching in progress
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (value != _enabled)
                {
                    _enabled = value;
                }
                // Raises the change notification even when the value has not changed.
                NotifyOfPropertyChange(() => Enabled);
            }
        }
        /// <summary>
        /// Get/set the Menu printer to be disabled for portdown
        /// </summary>
        public bool IsResetPrinterMenuEnable
        {
            get
            {
                return _isResetPrinterMenuEnable;
            }
            set
            {
                // UpdateMenuItemPrinter changes this only when a device reset is possible;
                // otherwise the earlier value stays.
                _isResetPrinterMenuEnable = value;
                NotifyOfPropertyChange(() => IsResetPrinterMenuEnable);

            }
        }

        /// <summary>
        /// Get/set the Menu supply log shoul be enable for other than LaserJet
        /// </summary>
        public bool isSupplyLevelEnable
        {
            get
            {
                return _isSupplylevelEnable;
            }
            set
            {
                // Decided in UpdateMenuItemPrinter from the device type, the model name and device
                // status support.
                _isSupplylevelEnable = value;
                NotifyOfPropertyChange(() => isSupplyLevelEnable);
            }
        }

        public bool IsWebserviceEnable
        {
            get
            {
                return isWebServiceEnable;
            }
            set
            {
                // Mirrors SelectedDeviceManager.Instance.IsWebServiceAvailable() each time
                // UpdateMenuItemPrinter runs with the printer menu enabled.
                isWebServiceEnable = value;
                NotifyOfPropertyChange(() => IsWebserviceEnable);

            }
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Picks the UI language first, then the first screen based on administrator rights and
        /// restart state; any exception is logged and swallowed, which can leave no screen
        /// selected.
        /// </summary>
        protected override void OnInitialize()
        {
            try
            {
                base.OnInitialize();
                // A language id given on the command line wins over the thread culture; a
                // non-numeric value makes int.Parse throw, and the outer catch then skips the view
                // selection below as well.
                if (!string.IsNullOrEmpty(CommandLine.langId))
                {

                    int langId = int.Parse(CommandLine.langId);
                    LocalizationSupportHelper.SetLanguageResourceDictionary(langId);
                    // The language id is published as an int, so any subscriber handling int
                    // messages can react to the change.
                    _eventAggregator.PublishOnUIThread(langId);
                    //fix 69305097- needs to update again . it is not been updated from publish on UIThread.
                    Application.Current.MainWindow.UpdateLayout();
                }
                else
                {
                    logger.Log(LogLevel.Info, "Logging , LCID={0}",
                    System.Threading.Thread.CurrentThread.CurrentCulture.LCID);

                    bool islocaleLanguageSupported = false;
                    // LCIDs with embedded resources, checked one by one against the current thread
                    // culture.
                    int[] embeddedLanguageArray = { 1033, 1025, 1028, 1029, 1030, 1031, 1032, 1034, 1035, 1036, 1037, 1038, 1040, 1041, 1042, 1043, 1044, 1045, 1046, 1049, 1053, 1054, 1055, 1057, 2052 };

                    foreach (int embeddedlocalId in embeddedLanguageArray)
                    {
                        if (embeddedlocalId == System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                        {
                            islocaleLanguageSupported = true;
                            break;
                        }
                    }

                    // An LCID missing from the list, or equal to 1033, selects dictionary 0; for
                    // example 1031 is in the list and gets dictionary 1031 with left-to-right
                    // flow, while 3082 is not listed and gets 0 with no change to flow direction.
                    if ((!islocaleLanguageSupported) || (1033 == System.Threading.Thread.CurrentThread.CurrentCulture.LCID))
                    {
                        LocalizationSupportHelper.SetLanguageResourceDictionary(0);
                    }
                    else
                    {
                        // Only LCIDs 1037 and 1025 switch the application to right-to-left layout.
                        if ((System.Threading.Thread.CurrentThread.CurrentCulture.LCID == 1037) || (System.Threading.Thread.CurrentThread.CurrentCulture.LCID == 1025))
                        {
                            ((App)Application.Current).FlowDirection = FlowDirection.RightToLeft;
                        }
                        else
                        {
                            ((App)Application.Current).FlowDirection = FlowDirection.LeftToRight;
                        }
                        LocalizationSupportHelper.SetLanguageResourceDictionary(System.Threading.Thread.CurrentThread.CurrentCulture.LCID);
                    }

                }
                logger.Log(LogLevel.Info, "ShellViewModel:OnInitialize", " begin:OnInitialize");

                DisplayName = "IXVEVO Print and Scan Doctor";
                IsMenuEnable = true;
                IsPrinterMenuEnable = false;
                // Administrators go either to the WelcomeBack screen after a scheduled restart or
                // to Welcome after the startup checks; other users get the NonAdmin screen, which
                // turns the top menu off.
                if (GlobalMethodHandler.IsUserAdministrator())
                {
                    // IsResumeStart also restores the re-diagnose device details as a side effect
                    // when a restart is detected.
                    if (IsResumeStart())
                    {
                        GlobalDataHandler.ClearWebgenString();
                        logger.Log(LogLevel.Info, "ShellViewModel:OnInitialize", "Scheduled restart");
                        SetCurrentView("WelcomeBack", null);

                    }
                    else
                    {

                        StartupCheckManager startup = new StartupCheckManager();

                        if (startup.IsUpdateAvailable())
                        {
                            var manager = new WindowManager();
                            // ShowWindow is non-modal, so the update window stays open while
                            // startup continues to the firmware list and the Welcome screen.
                            manager.ShowWindow(new CheckingForUpdateForLocalPatchingViewModel(), null, null);
                        }

                        BrivoDor.Model.XMLHandler objxml = new BrivoDor.Model.XMLHandler();
                        objxml.GetFWUpgradeList("https://downloads.example/pub/printers/diagnostics/FWUpgradeSettings.xml");

                        SetCurrentView("Welcome", null);

                    }
                    // Records the administrator status in the accumulated system data string.
                    GlobalDataHandler.SystemSpecificData += "@ Administrator: Yes";
                }
                else
                {
                    SetCurrentView("NonAdmin", null);
                    GlobalDataHandler.SystemSpecificData += "@ Administrator: No";
                }

            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Info, "ShellViewModel:OnInitialize", e.Message);
            }
        }

       
        /// <summary>
        /// Check the resume mode of application
        /// </summary>
        /// <returns></returns>
        private bool IsResumeStart()
        {
            // Returns true whenever a restart is detected, even if restoring the device name
            // fails, because the result of SetReDiagnosePrinterName is not checked; an exception
            // is logged and returns false.
            bool isRestart = false;
            try
            {
                if (BrivoDor.Common.GlobalMethodHandler.IsRestart())
                {
                    isRestart = true;
                    SetReDiagnosePrinterName();
                    RestoreWebGenStringFromRegistry();
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Info, "ShellViewModel:IsResumeStart", e.Message);
            }
            return isRestart;
        }

        /// <summary>
        /// Set the Redigonse PrinterName if afrer reboot.
        /// </summary>
        /// <returns></returns>
        private bool SetReDiagnosePrinterName()
        {
            // After RegistryToDeSerializeArchiveObject runs, the values are read from
            // GlobalDataHandler.SelectedDeviceDetails and copied onto the selected device manager.
            ISelectedDeviceManager manager = SelectedDeviceManager.Instance;

            // get the archive object from the registry
            ArchiveDeviceInfo DeviceInfoOnRestart = new ArchiveDeviceInfo();
            DeviceInfoOnRestart.RegistryToDeSerializeArchiveObject();
            if (null != GlobalDataHandler.SelectedDeviceDetails.DeviceModelName)
            {
                // The model name is optional and is copied before the friendly name is checked, so
                // it can already be set when the method later returns false.
                manager.ReDiagnosePrinterDeviceName = GlobalDataHandler.SelectedDeviceDetails.DeviceModelName;
            }
            if (null != GlobalDataHandler.SelectedDeviceDetails.FriendlyName)
            {
                string printerFriendlyName = GlobalDataHandler.SelectedDeviceDetails.FriendlyName;
                logger.Log(LogLevel.Info, "SetReDiagnosePrinterName", "restart running - the device is " + printerFriendlyName);
                // The friendly name is required; without it the method logs a message and returns
                // false before FromScan is read.
                manager.ReDiagnosePrinter = printerFriendlyName;
            }
            else
            {
                // this means something wrong happened in setting/retrieving the registry values
                logger.Log(LogLevel.Info, "SetReDiagnosePrinterName", "restart running - registry error  failed to find the device name.");
                return false;
            }

            if (null != GlobalDataHandler.SelectedDeviceDetails.FromScan)
            {
                // FromScan is also required; a null value gives false even though the friendly
                // name was already stored.
                manager.ReDiagnoseFromScanner = GlobalDataHandler.SelectedDeviceDetails.FromScan;
            }
            else
            {
                logger.Log(LogLevel.Info, "SetReDiagnosePrinterName", "restart running - registry error  failed to find the device name2.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get/restore the webgenstring from registery after reboot.
        /// </summary>
        private void RestoreWebGenStringFromRegistry()
        {
            
        }
              

        private void SetCurrentView(string viewName, object message)
        {
            try
            {
                // Matches DisplayName with string.Equals, which is exact and case-sensitive; when
                // nothing matches, First throws InvalidOperationException and the catch below only
                // calls Refresh, leaving the current view unchanged.
                CurrentView = _views.First(view => view.DisplayName.Equals(viewName));

                if (CurrentView != null)
                {
                    (CurrentView as IViewModel).Message = message;
                }
            }
            catch (InvalidOperationException)
            {
                Refresh();
            }
        }
        public void Handle(ViewMessage message)
        {
            // A null message is ignored; otherwise NextView names the target screen and context is
            // passed to it as its Message.
            if (message == null)
            {
                return;
            }

            SetCurrentView(message.NextView, message.context);
        }

        /// <summary>
        /// Minimizes the Main Window.
        /// </summary>
        public void MinimizeButton()
        {
            // Only minimizes the main window; application state is untouched.
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Shell view model's quit operation for Quit Button.
        /// </summary>
        public async void ExitButton()
        {
            try
            {
                if (!GlobalDataHandler.isCloseButtonClicked)
                {
                    GlobalDataHandler.isCloseButtonClicked = true;
                    IsCloseEnable = false;

                    //since this is shared in all screens so we will add it here on shell vm.
                    string parentDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    // Runs before any decision about finishing, so the symbolic link next to the
                    // executable is checked on every exit attempt, including ones that then return
                    // to the finish screen.
                    if (SecurityUtils.DeleteSymbolicIfExist(parentDir) == false)
                    {
                        logger.Log(LogLevel.Info, "ShellViewModel:ExitButton", "Symbolic link exist but failed to delete it.");
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "ShellViewModel:ExitButton", "Symbolic link doesn't exist or has been deleted successfully.");
                    }
                    // Update Registry - enable auto-update on exit
                    if (GlobalDataHandler.EnableAutoUpdate == true)
                    {
                        // Writes the enabled value under HKLM, which needs the administrator
                        // rights checked at startup.
                        GlobalMethodHandler.SetRegistryValue(Registry.LocalMachine,
                                   Constants.REGPATH_NAME,
                                   Constants.AUTO_UPDATE_SETTINGS,
                                   Constants.REGISTRY_ENABLE,
                                   RegistryValueKind.String);
                    }

                    // While a device is being diagnosed and the finish screen has not been shown,
                    // the exit stops and shows FinishScreen instead; the next exit attempt finds
                    // IsFinishScreenShown true and continues on to Exit.
                    if (GlobalDataHandler.IsDeviceSelected && GlobalDataHandler.IsFinishScreenShown == false && !_applicationForceKilled) //if device is in diagnose.
                    {
                        // Clears the guard so the next click on the finish screen can enter this
                        // method again.
                        GlobalDataHandler.isCloseButtonClicked = false;
                        SetCurrentView("FinishScreen", null);//since it needs to do contexual operation.
                        GlobalDataHandler.IsFinishScreenShown = true;
                        _applicationForceKilled = false;
                        IsCloseEnable = true;
                        return;
                    }
                    else if (GlobalDataHandler.isAutoUpdateInitiated)
                    {
                        // During an auto-update, this returns with isCloseButtonClicked still true
                        // and closing disabled, so later clicks do nothing.
                        return;
                    }
                    Exit(); // go directly to the terminating function.
                }
            }
            catch (Exception e)
            {
                // Any failure restores the busy and close flags and shuts the application down
                // directly.
                Enabled = true;
                IsCloseEnable = true;
                logger.Log(LogLevel.Error, "ExitButton", e.Message);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// method which will check for the survey, and download the active survey from the server.
        /// </summary>
        public async void Exit()
        {
            try
            {
                // With no internet connection the application shuts down at once, without
                // uploading data or offering the survey.
                if (GlobalMethodHandler.IsInternetConnected())
                {
                    // Enabled is held true while the upload and the survey prompt run, and set
                    // false afterwards.
                    Enabled = true;
                    string message = GlobalMethodHandler.GetStringFromID("HPDU_FEEDBACK_STATIC_1") + " " + GlobalMethodHandler.GetStringFromID("HPDU_FEEDBACK_STATIC_2");
                    string yes = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
                    string no = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");

                    // Awaited, so the survey prompt only appears after the upload call completes.
                    await DataUploader.Instance.TrackPSDrData("cscr", "psdr", "data", "1.0", GlobalDataHandler.PSDrData, GlobalDataHandler.LocalContext, null);

                    if (!CommandLine.bIsSurveyNoNeeded)
                    {

                        // True when the user picks the yes button; a command-line flag set to skip
                        // the survey bypasses this prompt entirely.
                        if (MessageView.Show(message, yes, true, no))
                        {
                            var manager = new WindowManager();
                            // The survey window is non-modal, so the main window is closed right
                            // after opening it.
                            manager.ShowWindow(new SurveyFirstViewModel(), null, null);
                            logger.Log(LogLevel.Info, "logging,Inside Survey data message view.");
                            // When CanClose has already allowed the close, the main window is
                            // closing anyway and is not closed a second time.
                            if (!_applicationForceKilled)
                            {
                                // Setting the flag before Close makes CanClose accept the close at
                                // once instead of calling ExitButton again.
                                GlobalDataHandler.isCloseButtonClicked = true;
                                Application.Current.MainWindow.Close();
                            }
                        }
                        else
                        {
                            GlobalDataHandler.isCloseButtonClicked = true;
                            logger.Log(LogLevel.Info, "logging,Survey Data End.");
                            Application.Current.Shutdown();
                        }
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "logging, CommandLine.bIsSurveyNoNeeded is true");
                        Application.Current.Shutdown();
                    }

                    Enabled = false;
                }
                else
                {
                    logger.Log(LogLevel.Info, "logging, internet is not coonected.");
                    Application.Current.Shutdown();
                }
            }
            catch (System.Exception er)
            {
                logger.Log(LogLevel.Error, "Quit Button", er.Message);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Handles the property of printer menu item enable/disable
        /// </summary>
        public void UpdateMenuItemPrinter()
        {
            try
            {
                // Starts with the printer and printer service menus on, then narrows them down
                // from the selected device's type, identifiers and capabilities.
                IsPrinterMenuEnable = true;
                IsPrinterServiceEnable = true;
                SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
                // Laser and Multifunction devices lose the printer menu when device status is
                // unsupported or when the PID is 052A or the product number is CE658A.
                if ((int)DeviceType.Laser == (int)SelectedDeviceManager.Instance.SelectedDevice.DeviceType ||
                    (int)DeviceType.Multifunction == (int)SelectedDeviceManager.Instance.SelectedDevice.DeviceType)
                {
                    String pid = SelectedDevice.PID;
                    string Plist = SelectedDevice.ProductNumber;
                    if (!SelectedDeviceManager.Instance.IsDeviceStatusSupported() || pid == "052A" || Plist == "CE658A")
                    {
                        // Disable Printer menu options for Device status not supported
                        IsPrinterMenuEnable = false;
                    }
                }

                // When the printer menu is off, the reset, supply level, web service and web page
                // flags keep whatever values they had before.
                if (IsPrinterMenuEnable)
                {
                    //checking for device reset is possible or not.
                    DeviceType DeviceType = SelectedDevice.DeviceType;
                    string model = SelectedDevice.ModelName.ToLower();
                    if (SelectedDeviceManager.Instance.IsDeviceResetPossible())
                    {
                        logger.Log(LogLevel.Info, "logging, device reset is possible.");
                        // A large-format printer without hardware reset support keeps the reset
                        // menu off; every other device with reset support gets it on.
                        if (SelectedDeviceManager.Instance.IsDeviceHardwareResetPossible() == false && SelectedDevice.DeviceType == DeviceType.LargeFormatPrinter)
                        {
                            // disable reset printer menu buttons.
                            IsResetPrinterMenuEnable = false;
                            logger.Log(LogLevel.Info, "logging, HardwareResetBtnEnabled is false and device is LFP.");
                        }
                        else
                        {
                            IsResetPrinterMenuEnable = true;
                            logger.Log(LogLevel.Info, "logging, enabled printer Reset menu.");
                        }
                    }

                    // check if device is laser jet /output supported device.
                    if ((DeviceType.Laser == (DeviceType)DeviceType || -1 != model.IndexOf("laserjet") || -1 != model.IndexOf("lj") || -1 != model.IndexOf("laser")))
                    {
                        if (SelectedDeviceManager.Instance.IsDeviceStatusSupported())
                        {
                            isSupplyLevelEnable = true;
                        }
                        else
                        {
                            isSupplyLevelEnable = false;
                        }
                        IsPrinterServiceEnable = false;
                    }
                    else if (DeviceType.InkJet == DeviceType)
                    {
                        // A non-laser inkjet device has no supply level menu; any other device
                        // type has it.
                        isSupplyLevelEnable = false;
                    }
                    else
                    {

                        isSupplyLevelEnable = true;
                    }

                    DeviceConnectionType DeviceConnectionType = DeviceConnectionType.Network;

                    if (SelectedDeviceManager.Instance.IsWebServiceAvailable())
                    {
                        IsWebserviceEnable = true;
                    }
                    else
                    {
                        IsWebserviceEnable = false;
                    }

                    // The embedded web page menu is enabled only for network-connected devices,
                    // since its URL is built from the device's IP address.
                    if (SelectedDeviceManager.Instance.GetConnectionType() == DeviceConnectionType.Network)
                    {
                        IsPrinterEWSEnable = true;
                    }
                    else
                    {
                        IsPrinterEWSEnable = false;
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while reading device details re-enables the busy and close flags and
                // leaves every menu flag as it had been set up to that point.
                Enabled = true;
                IsCloseEnable = true;
                logger.Log(LogLevel.Error, "UpdateMenuItemPrinter", e.Message);

            }
        }

        /// <summary>
        /// Handles the screens to be enable or disable
        /// </summary>
        public void EnableScreenControl()
        {
            // Cleared on every screen change, so the shortcut gesture exists only on
            // PrinterEnumeration.
            InputBinding = null;
            // Screen names not listed here leave all flags as they were; for example
            // DeviceCommunication changes nothing apart from clearing InputBinding.
            switch (_currentView.DisplayName)
            {

                case "NonAdmin":
                    IsMenuEnable = false;
                    IsCloseEnable = true;
                    break;

                case "DeviceCommunication":
                    break;

                case "FindAndFixInstallPrinter":
                    // The printer menu is recomputed only after successful communication with the
                    // device; otherwise the flags from the previous screen remain.
                    if (GlobalDataHandler.IsdevicecommunicationSuccess)
                    {
                        IsPrinterMenuEnable = true;
                        UpdateMenuItemPrinter();
                        IsCloseEnable = true;
                    }
                    break;

                case "InstallBasicDriver":
                case "RestoreFactoryDefaults":
                case "SoftwareOptions":
                    if (GlobalDataHandler.IsdevicecommunicationSuccess)
                    {
                        IsPrinterMenuEnable = true;
                        UpdateMenuItemPrinter();
                        IsCloseEnable = true;
                    }
                    break;
                case "InstallPrinterUpdate":
                    if (GlobalDataHandler.IsdevicecommunicationSuccess)
                    {
                        IsPrinterMenuEnable = true;
                        UpdateMenuItemPrinter();
                        // The only screen on which a successful device communication leaves
                        // closing disabled.
                        IsCloseEnable = false; // closing is not allowed while the printer update is running
                    }
                    break;
                case "FindAndFixOption":
                    if (GlobalDataHandler.IsdevicecommunicationSuccess)
                    {
                        IsPrinterMenuEnable = true;
                        UpdateMenuItemPrinter();
                        IsCloseEnable = true;
                    }
                    break;
                case "PrinterEnumeration":
                    InputBinding = "Ctrl+Shift+LeftClick";
                    IsMenuEnable = true;
                    IsCloseEnable = true;
                    IsPrinterMenuEnable = false;
                    break;
                case "SearchProgress":
                    IsMenuEnable = true;
                    IsCloseEnable = true;
                    break;
                case "DeviceCommunicationFailure":
                    IsCloseEnable = true;
                    break;
                case "Welcome":
                    IsCloseEnable = true;
                    // The router web page menu depends on whether a default gateway is present, so
                    // it is re-evaluated each time a welcome screen appears.
                    CheckForNetworkAvailability();
                    break;
                case "WelcomeBack":
                    IsCloseEnable = true;
                    CheckForNetworkAvailability();
                    break;
            }
        }
        /*
         * check for the network availability
         */
        private void CheckForNetworkAvailability()
        {
            try
            {
                IDevice NetworkAdapterInfo = DignosticCoreClient.Instance.NetWorkInfo;
                INetworkSettings currentNetworkSettings = null;
                currentNetworkSettings = (INetworkSettings)(NetworkAdapterInfo.GetNetworkSettings());
                if (null != currentNetworkSettings)
                {
                    string gateway = currentNetworkSettings.DefaultGateway;
                    if (gateway.Equals("0.0.0.0"))
                    {
                        isOpenRouterWebPageEnable = false;
                    }
                    else
                    {
                        isOpenRouterWebPageEnable = true;
                    }
                }
                else
                {
                    isOpenRouterWebPageEnable = false;
                }

            }
            catch (Exception e) {
                isOpenRouterWebPageEnable = false;
            }
        }
        /// <summary>
        /// Determines if the windows should be allowed to close
        /// </summary>
        /// <param name="callback"></param>
        public override void CanClose(Action<bool> callback)
        {
            // Reached from Caliburn when the window is asked to close; a close not started by
            // ExitButton or Exit is routed into the exit flow.
            if (GlobalDataHandler.isCloseButtonClicked == false)
            {
                // With a diagnosis in progress and no finish screen yet, the close is refused and
                // ExitButton shows FinishScreen instead.
                if (GlobalDataHandler.IsDeviceSelected && GlobalDataHandler.IsFinishScreenShown == false)
                {
                    callback(false); // don't allow.
                    ExitButton();
                }
                else
                {
                    callback(true);
                    // Setting this after granting the close makes ExitButton skip the finish
                    // screen and go straight to Exit, which then does not close the main window
                    // again.
                    _applicationForceKilled = true;
                    ExitButton(); //cant return here since alt+f4 is only processed once and it mean we dnt show finish screen in that case.
                }
            }
            else
            {
                // ExitButton or Exit already set the flag, so the close goes ahead without
                // starting the exit flow again.
                callback(true);
            }
        }
        #endregion

    }
}
