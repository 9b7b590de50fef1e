/*
 * Shows the cloud and web-services status of the printer currently held by the
 * SelectedDeviceManager singleton. On each view load and on Refresh, Initialize takes the current
 * device and manager, then fetches e-print data on a background task. A second task runs
 * UpdateDetails, which turns raw status strings into localized text through four lookup maps and
 * fixed comparisons, and chooses which buttons show. Each displayed value passes through
 * AsignIfNotEmpty, so null, empty or "Not Available" become the localized not-available text. The
 * webService flag set there decides whether the main button opens the printer's setup page in a
 * browser or asks the device to print an instruction page.
 */
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using NLog;
using System.Collections.Generic;
using System.Composition;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    [Export(typeof(CloudServiceViewModel))]
    class CloudServiceViewModel : Screen
    {
        private ICommand _printerprintinstructionpage;
        private ICommand _refreshcommand;
        /// <summary>
        /// Assigned in Initialize; UpdateDetails and SetupWebServices read it, so both depend on
        /// Initialize having run at least once.
        /// </summary>
        private ISelectedDeviceManager _deviceManager;
        private bool _bbtnprinterInstrnpage;
        private bool _showWaitDialog;

        private string _buttontext;
        private string _gotoWebServicesBtnText;
        private ICommand _onlinehelpclick;
        private bool _cloudservice;
        private IEPrintDetails _ePrntDetails;
        /// <summary>
        /// True when the last UpdateDetails found the email service not enabled;
        /// ButtonPrintePrintInstrnPage reads it to choose between the browser and the printed page.
        /// </summary>
        bool webService = false;
        private string _friendlyname;
        private IDevice _device;
        private bool _isenable;
        private string _ePrint;
        private string _PrintEmailAddressValue;
        private string _PrinterInternetConnectionCheckValue;
        private string _PrinterProxySettingValue;
        private string _PrinterInstantInkStatusValue;
        private string _XMPPConnectionStateValue;
        private string _MobileAppsServiceValue;
        private string _PrintRegistrationStateValue;
        private string _PrintRegistrationStateReasonValue;
        private string _EmailServiceValue;
        private string _SipServiceValue;

        /// <summary>
        /// Each map turns a raw status key from the printer into localized display text. The
        /// default comparer is ordinal and case-sensitive, so "Connected" would not match
        /// "connected", unlike the OrdinalIgnoreCase checks in UpdateDetails.
        /// </summary>
        Dictionary<string, string> webServiceInternetCheckDictinary = new Dictionary<string, string>();
        Dictionary<string, string> webservicesInstantInkStatusDictionary = new Dictionary<string, string>();
        Dictionary<string, string> webServiceRegistratioStateDictionary = new Dictionary<string, string>();
        Dictionary<string, string> webserviceXmppConnectionDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Takes an early snapshot of the selected device so FriendlyName can show before loading;
        /// with no device selected the name stays null until Initialize runs.
        /// </summary>
        public CloudServiceViewModel()
        {
            SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            if (SelectedDevice != null)
            {
                FriendlyName = SelectedDevice.FriendlyName;
            }
        }

        /// <summary>
        /// The dictionaries must be filled before Initialize, because UpdateDetails translates raw
        /// status values through them. They are filled on the first view load only.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            // Dictionary.Add throws on a duplicate key, so filling again on a later load of the
            // same instance would fail; the count check makes the fill happen once.
            if (webServiceInternetCheckDictinary.Count == 0) CreateWebServiceDictionary();
            Initialize();
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("CloudServiceView", null);
        }

        public string GotoWebServicesBtnText
        {
            get { return _gotoWebServicesBtnText; }
            set
            {
                _gotoWebServicesBtnText = value;
                NotifyOfPropertyChange(() => GotoWebServicesBtnText);
            }
        }
        public ICommand PrintePrintInstrnPage
        {
            get
            {
                if (_printerprintinstructionpage == null)
                {
                    _printerprintinstructionpage = new RelayCommand(param => this.ButtonPrintePrintInstrnPage());
                }
                return _printerprintinstructionpage;
            }
        }
        public bool isenable
        {
            get
            {
                return _isenable;
            }
            set
            {
                _isenable = value;
                NotifyOfPropertyChange(() => isenable);
            }
        }

        public string ButtonText
        {
            get { return _buttontext; }
            set
            {
                _buttontext = value;
                NotifyOfPropertyChange(() => ButtonText);
            }
        }
        public string FriendlyName
        {
            get
            {
                return _friendlyname;
            }
            set
            {
                _friendlyname = value;
                NotifyOfPropertyChange(() => FriendlyName);
            }
        }

        public IDevice SelectedDevice
        {
            get { return _device; }
            set
            {
                _device = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public IEPrintDetails EprinterDetails
        {
            get { return _ePrntDetails; }
            set
            {
                _ePrntDetails = value;
                NotifyOfPropertyChange(() => EprinterDetails);
            }
        }
        //create a dictioanry to compare parameter name

        public void CreateWebServiceDictionary()
        {
            webServiceInternetCheckDictinary.Add("networkNotConnected", GlobalMethodHandler.GetStringFromID("HPDU_NETWORK_NOT_CONNECTED"));
            webServiceInternetCheckDictinary.Add("ipNotRoutable", GlobalMethodHandler.GetStringFromID("HPDU_IP_NOT_ROUTABLE"));
            webServiceInternetCheckDictinary.Add("gatewayNotConfigured", GlobalMethodHandler.GetStringFromID("HPDU_GATEWAY_NOT_CONFIGURED"));
            webServiceInternetCheckDictinary.Add("gatewayNotReachable", GlobalMethodHandler.GetStringFromID("HPDU_GATEWAY_NOT_REACHABLE"));
            webServiceInternetCheckDictinary.Add("dnsNotConfigured", GlobalMethodHandler.GetStringFromID("HPDU_DNS_NOT_CONFIGURED"));
            webServiceInternetCheckDictinary.Add("dnsNotResolved", GlobalMethodHandler.GetStringFromID("HPDU_DNS_NOT_RESOLVED"));
            webServiceInternetCheckDictinary.Add("dnsNotReachable", GlobalMethodHandler.GetStringFromID("HPDU_DNS_NOT_REACHABLE"));
            webServiceInternetCheckDictinary.Add("proxyNotConfigured", GlobalMethodHandler.GetStringFromID("HPDU_PROXY_NOT_CONFIGURED"));
            webServiceInternetCheckDictinary.Add("proxyURLResolutionFailed", GlobalMethodHandler.GetStringFromID("HPDU_PROXY_URL_RESOLUTION_FAILED"));
            webServiceInternetCheckDictinary.Add("proxyConnectionFailed", GlobalMethodHandler.GetStringFromID("HPDU_PROXY_CONNECTION_FAILED"));
            webServiceInternetCheckDictinary.Add("proxyRequiresAuthentication", GlobalMethodHandler.GetStringFromID("HPDU_PROXY_REQUIRES_AUTH"));
            webServiceInternetCheckDictinary.Add("proxyCredentialsIncorrect", GlobalMethodHandler.GetStringFromID("HPDU_PROXY_CREDENTIALS_INCORRECT"));
            webServiceInternetCheckDictinary.Add("serverConnectionFailed", GlobalMethodHandler.GetStringFromID("HPDU_SERVER_CONNECTION_FAILED"));
            webServiceInternetCheckDictinary.Add("connected", GlobalMethodHandler.GetStringFromID("HPDU_WLINFO_CONNECTED"));

            webservicesInstantInkStatusDictionary.Add("unsubscribed", GlobalMethodHandler.GetStringFromID("HPDU_UNSUBSCRIBED"));
            webservicesInstantInkStatusDictionary.Add("active", GlobalMethodHandler.GetStringFromID("HPDU_ACTIVE"));
            webservicesInstantInkStatusDictionary.Add("connectNowWarning", GlobalMethodHandler.GetStringFromID("HPDU_CONNECT_NOW_WARNING"));
            webservicesInstantInkStatusDictionary.Add("connectNowError", GlobalMethodHandler.GetStringFromID("HPDU_CONNECT_NOW_ERROR"));
            webservicesInstantInkStatusDictionary.Add("connectToOrderCartridge", GlobalMethodHandler.GetStringFromID("HPDU_CONNECT_TO_ORDER_CARTRIDGE"));
            webservicesInstantInkStatusDictionary.Add("importantMessageWarning", GlobalMethodHandler.GetStringFromID("HPDU_IMPORTANT_MESSAGE_WARNING"));
            webservicesInstantInkStatusDictionary.Add("importantMessageError", GlobalMethodHandler.GetStringFromID("HPDU_IMPORTANT_MESSAGE_ERROR"));
            webservicesInstantInkStatusDictionary.Add("subscriptionConsumableEndOfLife", GlobalMethodHandler.GetStringFromID("HPDU_SUBSCRIPTION_CONSUMABLE_EOF"));

            webServiceRegistratioStateDictionary.Add("registered", GlobalMethodHandler.GetStringFromID("HPDU_REGISTERED"));
            webServiceRegistratioStateDictionary.Add("registering", GlobalMethodHandler.GetStringFromID("HPDU_REGISTERING"));
            webServiceRegistratioStateDictionary.Add("unregistered", GlobalMethodHandler.GetStringFromID("HPDU_UNREGISTERED"));
            webServiceRegistratioStateDictionary.Add("error", GlobalMethodHandler.GetStringFromID("HPDU_ERROR"));

            webserviceXmppConnectionDictionary.Add("connected", GlobalMethodHandler.GetStringFromID("HPDU_WLINFO_CONNECTED"));
            webserviceXmppConnectionDictionary.Add("connecting", GlobalMethodHandler.GetStringFromID("HPDU_CONNECTING"));
            webserviceXmppConnectionDictionary.Add("disconnected", GlobalMethodHandler.GetStringFromID("HPDU_DISCONNECTED"));
            webserviceXmppConnectionDictionary.Add("error", GlobalMethodHandler.GetStringFromID("HPDU_ERROR"));

        }

        /// <summary>
        /// Works only on the current EprinterDetails; when it is null nothing changes and the
        /// previous values stay on screen. Runs inside a Task.Run from Initialize.
        /// </summary>
        public void UpdateDetails()
        {
            if (EprinterDetails != null)
            {
                //emailservice enabled
                string emailService = EprinterDetails.EmailServicestate;
                //XmppConnection
                string xmppConnectionState = EprinterDetails.XMPPConnectionState;
                // Devices matched by product number or by family name get neither button, and
                // webService keeps whatever value an earlier run left.
                if (Constants.ProductNumberMars.Contains(SelectedDevice.ProductNumber) ||
                   Constants.ProductNumberNeptune.Contains(SelectedDevice.ProductNumber) ||
                   GlobalDataHandler.FamilyName == "Mars" || GlobalDataHandler.FamilyName == "Neptune" ||
                   GlobalDataHandler.FamilyName == "Niagara")
                {
                    BtnWebservices = false;
                    BtnPrintePrintInstrnPage = false;
                    logger.Log(LogLevel.Info, "Product number matches either for mars,neptune,Niagara");
                }
                else
                {
                    if (string.Equals(emailService, "Enabled", System.StringComparison.OrdinalIgnoreCase))
                    {
                        logger.Log(LogLevel.Info, "emailService is enabled");
                        // With a password set but invalid credentials, neither branch assigns
                        // anything, so the button state and text from an earlier run remain.
                        if (_deviceManager.IsPassWordSet())
                       {
                            if (_deviceManager.IsValidCredential)
                            {
                                webService = false;
                                BtnPrintePrintInstrnPage = true;
                                ButtonText = GlobalMethodHandler.GetStringFromID("HPDU_WEB_SERVICES_INSTRUCT_PAGE_BUTTON");
                            }
                        }
                        else
                        {
                            webService = false;
                            BtnPrintePrintInstrnPage = true;
                            ButtonText = GlobalMethodHandler.GetStringFromID("HPDU_WEB_SERVICES_INSTRUCT_PAGE_BUTTON");
                        }
                    }
                    else
                    {
                        // Any value other than "Enabled", null included, takes this branch and
                        // switches the main button to opening the web-services setup page.
                        webService = true;
                        BtnWebservices = true;
                        logger.Log(LogLevel.Info, "emailService is disabled");
                        ButtonText = GlobalMethodHandler.GetStringFromID("HPDU_WEB_SERVICES_SETUP_PAGE");
                        // Trim removes '&' only from the ends of the localized text, so "&Setup"
                        // becomes "Setup" while an inner '&' stays.
                        GotoWebServicesBtnText = GlobalMethodHandler.GetStringFromID("HPDU_WEB_SERVICES_SETUP_PAGE").Trim(new char[] { '&' }); //Trim  &
                    }
                }

                // Translation happens only after the button decision above, which compares the raw
                // "Enabled" value; translating first would make that comparison fail.
                if (string.Equals(emailService, "Enabled", System.StringComparison.OrdinalIgnoreCase))
                {
                    emailService = GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_ENABLED");
                }
                else if (string.Equals(emailService, "Disabled", System.StringComparison.OrdinalIgnoreCase))
                {
                    emailService = GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_DISABLED");
                }
                //printerproxySetting
                string printerProxySettings = EprinterDetails.PrinterProxySettings;
                if (string.Equals(printerProxySettings, "none", System.StringComparison.OrdinalIgnoreCase))
                {
                    printerProxySettings = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NONE");
                }
                //sipservice
                string sipService = EprinterDetails.SipServicestate;
                if (string.Equals(sipService, "Enabled", System.StringComparison.OrdinalIgnoreCase))
                {
                    sipService = GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_ENABLED");
                }
                if (string.Equals(sipService, "Disabled", System.StringComparison.OrdinalIgnoreCase))
                {
                    sipService = GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_DISABLED");
                }
                //mobileApp
                string mobileApps = EprinterDetails.MobileAppsServicestate;
                if (string.Equals(mobileApps, "Enabled", System.StringComparison.OrdinalIgnoreCase))
                {
                    mobileApps = GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_ENABLED");
                }
                if (string.Equals(mobileApps, "Disabled", System.StringComparison.OrdinalIgnoreCase))
                {
                    mobileApps = GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_DISABLED");
                }
                //printerRegistratioState            
                string reason = EprinterDetails.Reason;
                // Both ProtocolError and NetworkError are shown with the HPDU_PROTOCOL_ERROR text;
                // any other reason passes through unchanged.
                if (string.Equals(reason, "ProtocolError", System.StringComparison.OrdinalIgnoreCase))
                {
                    reason = GlobalMethodHandler.GetStringFromID("HPDU_PROTOCOL_ERROR");
                }
                else if (string.Equals(reason, "NetworkError", System.StringComparison.OrdinalIgnoreCase))
                {
                    reason = GlobalMethodHandler.GetStringFromID("HPDU_PROTOCOL_ERROR");
                }
                else if (string.Equals(reason, "none", System.StringComparison.OrdinalIgnoreCase))
                {
                    reason = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NONE");
                }
                //printerinternetConnection
                string PrinterInternetConnection = EprinterDetails.PrinterInternetConnection;
                // Unknown or null keys give null here, so the raw value is kept. For example
                // "dnsNotResolved" becomes the localized HPDU_DNS_NOT_RESOLVED text, while an
                // unlisted value stays as sent.
                if (GetValueFromDictionary(webServiceInternetCheckDictinary, PrinterInternetConnection) != null)
                {
                    PrinterInternetConnection = GetValueFromDictionary(webServiceInternetCheckDictinary, PrinterInternetConnection);
                }
                //instantinkstatus
                string instantInk = EprinterDetails.InstantInk;
                if (GetValueFromDictionary(webservicesInstantInkStatusDictionary, instantInk) != null)
                {
                    instantInk = GetValueFromDictionary(webservicesInstantInkStatusDictionary, instantInk);

                }
                // For instant ink, a missing value shows the cannot-determine text, so
                // AsignIfNotEmpty later never replaces it with the not-available text.
                if (instantInk == null || instantInk.CompareTo("Not Available") == 0 || instantInk.CompareTo("") == 0)
                {                            
                    instantInk = GlobalMethodHandler.GetStringFromID("HPDU_CANNOT_DETERMINE_STATUS");
                }

                string registrationstate = EprinterDetails.RegistrationState;
                if (GetValueFromDictionary(webServiceRegistratioStateDictionary, registrationstate) != null)
                {
                    registrationstate = GetValueFromDictionary(webServiceRegistratioStateDictionary, registrationstate);
                }
                if (GetValueFromDictionary(webserviceXmppConnectionDictionary, xmppConnectionState) != null)
                {
                    xmppConnectionState = GetValueFromDictionary(webserviceXmppConnectionDictionary, xmppConnectionState);
                }

                // EPrint and EmailServiceValue both come from the same translated email-service
                // value.
                EPrint = AsignIfNotEmpty(emailService);
                PrintEmailAddressValue = AsignIfNotEmpty(EprinterDetails.PrinterEmailAddr);
                // Runs after AsignIfNotEmpty, so the check sees the displayed text. Only an SFP
                // device whose raw address value is exactly "Configured", and whose EPrint is not
                // the not-available text, gets the localized configured-address message.
                if (SelectedDevice.DeviceType == DeviceType.SFP && PrintEmailAddressValue == "Configured" && EPrint != GlobalMethodHandler.GetStringFromID("HPDU_NOT_AVAILABLE"))
                {
                    PrintEmailAddressValue = GlobalMethodHandler.GetStringFromID("HPDU_WEB_SERVICES_EPRINT_ADDRESS_CONFIGURED");
                }
                PrinterInternetConnectionCheckValue = AsignIfNotEmpty(PrinterInternetConnection);
                PrintRegistrationStateValue = AsignIfNotEmpty(registrationstate);
                PrintRegistrationStateReasonValue = AsignIfNotEmpty(reason);
                EmailServiceValue = AsignIfNotEmpty(emailService);
                SipServiceValue = AsignIfNotEmpty(sipService);
                MobileAppsServiceValue = AsignIfNotEmpty(mobileApps);
                XMPPConnectionStateValue = AsignIfNotEmpty(xmppConnectionState);
                PrinterInstantInkStatusValue = AsignIfNotEmpty(instantInk);
                PrinterProxySettingValue = AsignIfNotEmpty(printerProxySettings);
            }
        }
        public string PrinterProxySettingValue
        {
            get { return _PrinterProxySettingValue; }
            set
            {
                _PrinterProxySettingValue = value;
                NotifyOfPropertyChange(() => PrinterProxySettingValue);
            }
        }
        public string PrinterInstantInkStatusValue
        {
            get { return _PrinterInstantInkStatusValue; }
            set
            {
                _PrinterInstantInkStatusValue = value;
                NotifyOfPropertyChange(() => PrinterInstantInkStatusValue);
            }
        }
        public string XMPPConnectionStateValue
        {
            get { return _XMPPConnectionStateValue; }
            set
            {
                _XMPPConnectionStateValue = value;
                NotifyOfPropertyChange(() => XMPPConnectionStateValue);
            }
        }
        public string MobileAppsServiceValue
        {
            get { return _MobileAppsServiceValue; }
            set
            {
                _MobileAppsServiceValue = value;
                NotifyOfPropertyChange(() => MobileAppsServiceValue);
            }
        }
        public string SipServiceValue
        {
            get { return _SipServiceValue; }
            set
            {
                _SipServiceValue = value;
                NotifyOfPropertyChange(() => SipServiceValue);
            }
        }
        public string EmailServiceValue
        {
            get { return _EmailServiceValue; }
            set
            {
                _EmailServiceValue = value;
                NotifyOfPropertyChange(() => EmailServiceValue);
            }
        }
        public string PrintRegistrationStateReasonValue
        {
            get { return _PrintRegistrationStateReasonValue; }
            set
            {
                _PrintRegistrationStateReasonValue = value;
                NotifyOfPropertyChange(() => PrintRegistrationStateReasonValue);
            }
        }
        public string PrintRegistrationStateValue
        {
            get { return _PrintRegistrationStateValue; }
            set
            {
                _PrintRegistrationStateValue = value;
                NotifyOfPropertyChange(() => PrintRegistrationStateValue);
            }
        }
        public string PrinterInternetConnectionCheckValue
        {
            get { return _PrinterInternetConnectionCheckValue; }
            set
            {
                _PrinterInternetConnectionCheckValue = value;
                NotifyOfPropertyChange(() => PrinterInternetConnectionCheckValue);
            }
        }
        public string EPrint
        {
            get { return _ePrint; }
            set
            {
                _ePrint = value;
                NotifyOfPropertyChange(() => EPrint);
            }
        }
        public string PrintEmailAddressValue
        {
            get { return _PrintEmailAddressValue; }
            set
            {
                _PrintEmailAddressValue = value;
                NotifyOfPropertyChange(() => PrintEmailAddressValue);
            }
        }
        /// <summary>
        /// Null, empty, or exactly "Not Available" become the localized HPDU_NOT_AVAILABLE text;
        /// any other value, such as "Enabled", is returned as given.
        /// </summary>
        public string AsignIfNotEmpty(string value)
        {
            if (value == null || value.CompareTo("Not Available") == 0 || value.CompareTo("") == 0)
            {
                value = GlobalMethodHandler.GetStringFromID("HPDU_NOT_AVAILABLE");
                return value;
            }
            return value;
        }
        /// <summary>
        /// TryGetValue throws on a null key, hence the guard; both a null key and a missing key
        /// return null, which callers treat as "keep the raw value".
        /// </summary>
        public string GetValueFromDictionary(Dictionary<string, string> dictionary, string key)
        {
            string value = null;
            if (key != null) dictionary.TryGetValue(key, out value);
            return value;
        }
        public bool ShowWaitDialog
        {
            get { return _showWaitDialog; }
            set
            {
                _showWaitDialog = value;
                NotifyOfPropertyChange(() => ShowWaitDialog);
            }
        }
        public ICommand RefreshCommand
        {
            get
            {
                if (_refreshcommand == null)
                {
                    _refreshcommand = new RelayCommand(param => this.RefreshButton());
                }
                return _refreshcommand;
            }
        }
        public bool BtnWebservices
        {
            get { return _cloudservice; }
            set
            {
                _cloudservice = value;
                NotifyOfPropertyChange(() => BtnWebservices);
            }
        }
        public bool BtnPrintePrintInstrnPage
        {
            get { return _bbtnprinterInstrnpage; }
            set
            {
                _bbtnprinterInstrnpage = value;
                NotifyOfPropertyChange(() => BtnPrintePrintInstrnPage);
            }
        }
        public ICommand OnlineHelpClick
        {
            get
            {
                if (_onlinehelpclick == null)
                {
                    _onlinehelpclick = new RelayCommand(param => this.BtnOnlineHelp());
                }
                return _onlinehelpclick;
            }
        }
        //function to open the printer's web services setup page in the browser
        private bool SetupWebServices()
        {
            string strIPAdd = SelectedDevice.IPAddress;
            string strWebServicesFolder = _deviceManager.GetDeviceWebServiceURL();
            if (strWebServicesFolder == "")
            {
                strWebServicesFolder = "/";
            }
            else if (strWebServicesFolder[0] != '/')
            {
                //Add beginning slash back
                strWebServicesFolder = "/" + strWebServicesFolder;
            }

            strWebServicesFolder = "http://" + strIPAdd + strWebServicesFolder;

            GlobalMethodHandler.StartInBrowser(strWebServicesFolder);
            return true;

        }
        //jumps to online help page
        private void BtnOnlineHelp()
        {
            SFSUrlManager Urlmanager = new SFSUrlManager();
            Urlmanager.InvokeSFSUrl(false, "ICCHelp", "");
        }
        //function define to invoke printerfunction
        private void ButtonPrintePrintInstrnPage()
        {
            // After the browser opens, the flag is cleared, so the next click prints the
            // instruction page unless UpdateDetails sets it again first.
            if (webService == true)
            {
                GlobalMethodHandler.TrackButtonClick("CloudServiceView", "GotoWebServicesSetup");
                SetupWebServices();
                webService = false;
            }
            else
            {
                GlobalMethodHandler.TrackButtonClick("CloudServiceView", "PrintEprintInstructionPage");
                InvokePrinterService();
            }
        }
        //Refresh Button function
        private void RefreshButton()
        {
            // Refresh repeats the whole load sequence but not the map fill, which OnViewLoaded
            // does once.
            Initialize();
        }
        private void InvokePrinterService()
        {
            SelectedDeviceManager.Instance.InvokePrinterService(55);
        }
        /// <summary>
        /// The device and manager are read again on every run, so a refresh picks up a newly
        /// selected device. The two tasks run one after the other, which guarantees UpdateDetails
        /// sees the EprinterDetails just fetched. ShowWaitDialog is cleared only after both tasks
        /// finish.
        /// </summary>
        private async void Initialize()
        {
            ShowWaitDialog = true;
            SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            FriendlyName = SelectedDevice.FriendlyName;
            _deviceManager = SelectedDeviceManager.Instance;

            await Task.Run(() =>
            {
                _deviceManager.GetEPrinterData();
                EprinterDetails = _deviceManager.EprinterDetails;

            });

            await Task.Run(() =>
            {
                UpdateDetails();
            });
            ShowWaitDialog = false;

        }
    }
}
