/*
 * Backs a help-links view. The constructor loads localized texts and splits each one around its %1
 * marker into before and after parts, which are exposed as change-notifying properties. It then
 * wires seven relay commands to private handlers. Each handler does one of four things: opens a
 * web address through GlobalMethodHandler.StartInBrowser, shows a modal dialog, starts an updater
 * executable found through the registry after a trust check, or, when a device is selected, passes
 * a page-type constant to InvokeLinkThread on a new thread. The wireless handler builds its
 * address from the country code, the language code, the list built by CreateLanguageCountryMap and
 * the region names from GetRegionCode.
 */
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    using NLog;
    using System.Composition;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>
    /// Handles all the link messages and Icommands handled. 
    /// </summary>
    [Export(typeof(AdditionalInfoViewModel))]
    class AdditionalInfoViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Nlogger 
        /// </summary>
        private static new Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Exposes the Message Property. 
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// TroubleshootingFirewall link strings for display
        /// </summary>
        private string _TroubleshootingFirewall, _TroubleshootingFirewallSpecialCase,
            _HPWirelessPrintingCenter = null,
            _HPWirelessPrintingCenterSplitString = null,
            _HPCustomerCare = null,
            _HPCustomerCareSplitString = null,
            _HPUpdate = null,
            _HPUpdateSplitString = null,
            _HPConnect = null,
            _HPConnectSplitString = null,
            _HPSupportForum = null,           
            _HPSupportForumMSg = null,
            _TwitterLink = null,
            _Caption = null;


        /// <summary>
        /// Exposes the TroubleshootingFirewallCommand command. 
        /// </summary>
        public ICommand TroubleshootFirewallCommand { get; set; }

        /// <summary>
        /// Exposes the HPWirelessCenterCommand command. 
        /// </summary>
        public ICommand HPWirelessCenterCommand { get; set; }

        /// <summary>
        /// Exposes the HPUpdateCommand command. 
        /// </summary>
        public ICommand HPUpdateCommand { get; set; }

        /// <summary>
        /// Exposes the HPCustomerCareCommand command. 
        /// </summary>
        public ICommand HPCustomerCareCommand { get; set; }

        /// <summary>
        /// Exposes the HPConnectCommand command. 
        /// </summary>
        public ICommand HPConnectCommand { get; set; }

        /// <summary>
        /// Exposes the HPSupportForumCommand command. 
        /// </summary>
        public ICommand HPSupportForumCommand { get; set; }

        /// <summary>
        /// Exposes the TwitterCommand command. 
        /// </summary>
        public ICommand TwitterCommand { get; set; }

        /// <summary>
        /// Initializes the commands and call back 
        /// </summary>
        public AdditionalInfoViewModel()
        {
            // GetStringFromResource runs first so every text property is set before the view
            // binds. It reads index 1 of each split, so each resource string must contain %1 at
            // least once; with none, the split has one element, an IndexOutOfRangeException leaves
            // the constructor and no instance is created.
            GetStringFromResource();

            // Each command wraps one private handler and ignores the command parameter passed by
            // the view.
            HPConnectCommand = new RelayCommand((param) =>
            {
                HPConnectMethod();
            });

            HPCustomerCareCommand = new RelayCommand((param) =>
            {
                HPCustomerCareMethod();
            });

            HPSupportForumCommand = new RelayCommand((param) =>
            {
                HPSupportFormMethod();
            });

            HPUpdateCommand = new RelayCommand((param) =>
            {
                HPUpdateMethod();
            });

            HPWirelessCenterCommand = new RelayCommand((param) =>
            {
                HPWirelessCenterMethod();
            });

            // Unlike the other commands, this one opens a modal dialog, so its execution does not
            // return until that dialog is closed.
            TroubleshootFirewallCommand = new RelayCommand((param) =>
            {
                TroubleshootFirewallMethod();
            });

            TwitterCommand = new RelayCommand((param) =>
            {
                TwitterMethod();
            });
            // The selected device is captured once, here. TwitterMethod later reads its
            // DeviceType, while the support and customer care handlers check
            // GlobalDataHandler.IsDeviceSelected at click time.
            selectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            // The map must exist before HPWirelessCenterMethod runs, because that method queries
            // _LanguageCountryCodeMap directly without checking it for null.
            CreateLanguageCountryMap();
            // Records that this view was shown, passing the view name and null as the second
            // argument.
            GlobalMethodHandler.TrackScreenDiaplayed("AdditionalInfoView", null);            
        }

        /// <summary>
        /// GET ALL STRINGS FROM RESOURCE AND ASSIGN THEM TO MESSAGE VARIABLES 
        /// </summary>
        private void GetStringFromResource()
        {
            string strMessage = string.Empty;
            string[] stringSeparator;

            // Splitting on "%1" with StringSplitOptions.None keeps empty parts. For example, "Read
            // %1." becomes "Read " and ".", and a string starting with %1 gives an empty first
            // part. Text after a second %1 would land in index 2 and is not shown. Index 0 feeds
            // TroubleshootingFirewall and index 1 feeds TroubleshootingFirewallSpecialCase.
            stringSeparator = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_7").Split(new string[] { "%1" }, StringSplitOptions.None);
            TroubleshootingFirewall = stringSeparator[0];
            TroubleshootingFirewallSpecialCase = stringSeparator[1];

            /*Wireless Setup */
            stringSeparator = GlobalMethodHandler.GetStringFromID("HPDU_ADDL_INFO_MSG7").Split(new string[] { "%1" }, StringSplitOptions.None);
            // The wireless, customer care, update and connect texts follow the same pattern: the
            // text before %1 goes to the main property and the text after it to the matching
            // SplitString property. Each value is assigned through its setter, so bindings are
            // notified.
            HPWirelessPrintingCenter = stringSeparator[0];
            HPWirelessPrintingCenterSplitString = stringSeparator[1];

            /*Customer Care */
            stringSeparator = GlobalMethodHandler.GetStringFromID("HPDU_ADDL_INFO_MSG6").Split(new string[] { "%1" }, StringSplitOptions.None);
            HPCustomerCare = stringSeparator[0];
            HPCustomerCareSplitString = stringSeparator[1];

            /*HP Update */
            stringSeparator = GlobalMethodHandler.GetStringFromID("HPDU_ADDL_INFO_MSG5").Split(new string[] { "%1" }, StringSplitOptions.None);
            HPUpdate = stringSeparator[0];
            HPUpdateSplitString = stringSeparator[1];

            /*Connect To Printers */
            stringSeparator = GlobalMethodHandler.GetStringFromID("HPDU_ADDL_INFO_MSG2").Split(new string[] { "%1" }, StringSplitOptions.None);
            HPConnect = stringSeparator[0];
            HPConnectSplitString = stringSeparator[1];

            // The tweet and caption texts are not split. The raw value goes into the backing field
            // first, then the property receives it with every %1 removed. For example, "Ask %1
            // now" becomes "Ask  now", keeping both spaces.
            _TwitterLink = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_TWEET");
            TwitterLink = _TwitterLink.Replace("%1", "");

            _Caption = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1");
            Caption = _Caption.Replace("%1", "");
            /*Support Froum */
            stringSeparator = GlobalMethodHandler.GetStringFromID("HPDU_ADDL_INFO_MSG1").Split(new string[] { "%1" }, StringSplitOptions.None);
            // Unlike the other pairs, the text before %1 goes to HPSupportForumMSg and the text
            // after it goes to HPSupportForum.
            HPSupportForumMSg = stringSeparator[0];
            HPSupportForum = stringSeparator[1];
        }

        /// <summary>
        /// Call Troubleshooting Firewalls. 
        /// </summary>
        private void TroubleshootFirewallMethod()
        {
            // A new dialog view model and a new WindowManager are created on every click, so
            // nothing from a previous opening of the dialog carries over.
            TroubleshootingFirewallsViewModel oTroubleShootingFirewallsViewModel = new TroubleshootingFirewallsViewModel();
            WindowManager windowManager = new WindowManager();
            windowManager.ShowDialog(oTroubleShootingFirewallsViewModel);
        }

        /// <summary>
        /// Exposes the HPConnectMethod call back 
        /// </summary>
        private void HPConnectMethod()
        {
            // Opens the fixed connect address from Constants. No device check is made here, unlike
            // the support forum and customer care handlers.
            GlobalMethodHandler.StartInBrowser(Constants.HPDU_ADDRESS_EPRINT);
        }

        /// <summary>
        /// Call Support Forum 
        /// </summary>
        private void HPSupportFormMethod()
        {
            logger.Log(NLog.LogLevel.Info, "Inside HPSupport");

            // With no device selected, the forum address comes from the localized string table
            // rather than from Constants, and the method returns without starting a thread.
            if (false == GlobalDataHandler.IsDeviceSelected)
            {
                logger.Log(NLog.LogLevel.Info, "Inside HPSupport,Device Not Selected");
                GlobalMethodHandler.StartInBrowser(GlobalMethodHandler.GetStringFromID("HP_ADDRESS_CONSUMER_PRODUCT_FORUM"));
                return;
            }
            
            try
            {
                logger.Log(NLog.LogLevel.Info, "Inside HPSupport,Device Selected");
                string strPageType = Constants.HP_PageType_6;
                // The page-type constant is copied into a local that the lambda captures.
                // InvokeLinkThread then runs on a new thread, so the UI thread does not wait for
                // the link call.
                Thread thread = new Thread(() => InvokeLinkThread(strPageType));
                thread.Start();
            }
            catch(Exception e)
            {
                // This catch only sees failures in creating or starting the thread. Exceptions
                // thrown inside InvokeLinkThread occur on the new thread and never reach it.
                logger.Log(NLog.LogLevel.Error, "Exception HPSupport,Device Selected", e.Message);
            }
        }

        /// <summary>
        /// Call HPUpdate 
        /// </summary>
        private void HPUpdateMethod()
        {
            string softwareupdateExePath = string.Empty;
            try
            {
                // The updater path is the registry "Run" value from GetUpdatedPath, then a
                // backslash, then Constants.SOFTWARE_UPDATE_EXE. If the key or value is missing,
                // GetUpdatedPath returns an empty string and the path begins with the bare
                // backslash.
                softwareupdateExePath = GetUpdatedPath() + @"\" + Constants.SOFTWARE_UPDATE_EXE;
                // The diagnostic core is a static field. It is created on the first update click
                // and then shared by every instance of this view model.
                if (hardwareDiagnosticCore == null)
                {
                    hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();
                }
                // The executable is started only when IsBinaryTrusted accepts its path. Otherwise
                // the refusal is logged and the user is shown nothing.
                if (hardwareDiagnosticCore.IsBinaryTrusted(softwareupdateExePath))
                {
                    logger.Log(LogLevel.Info, "%s Binary trusted", softwareupdateExePath);
                    Process.Start(softwareupdateExePath);
                }
                else
                {
                    logger.Log(LogLevel.Error, "%s Binary not trusted", softwareupdateExePath);
                }
            }
            catch
            {
                // Any exception in the block ends up here instead of propagating, whether it comes
                // from registry access, creating the core, the trust check or Process.Start. The
                // message box is built from three localized strings.
                string strMsgID = GlobalMethodHandler.GetStringFromID("HPDU_NO_HPUPDATE");
                string btn1 = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                string strMessage = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CLOSE");
                Common.Controls.MessageView.Show(strMsgID, btn1, true, strMessage);
            }            
        }

        /// <summary>
        /// Call Customercare 
        /// </summary>
        private void HPCustomerCareMethod()
        {
            logger.Log(NLog.LogLevel.Info, "Inside Customer Care");
            // This uses the same device-dependent split as the support forum handler. With no
            // device, Constants.HP_ADDRESS_CUSTOMER_CARE opens directly; with a selected device,
            // Constants.HP_PageType_0 goes through InvokeLinkThread on a new thread.
            if (false == GlobalDataHandler.IsDeviceSelected)
            {
                logger.Log(NLog.LogLevel.Info, "Inside Customer Care,Device NOT selected");
                GlobalMethodHandler.StartInBrowser(Constants.HP_ADDRESS_CUSTOMER_CARE);
                return;
            }

            try
            {
                logger.Log(NLog.LogLevel.Info, "Inside Customer Care,Device selected");
                string strPageType = Constants.HP_PageType_0;
                Thread thread = new Thread(() => InvokeLinkThread(strPageType));
                thread.Start();
            }
            catch(Exception e)
            {
                // As in the forum handler, only failures while creating or starting the thread are
                // logged here.
                logger.Log(NLog.LogLevel.Error, "Exception Customer Care,Device selected : " + e.Message);
            }
        }

        /// <summary>
        /// Call Wireless centre
        /// </summary>
        private void HPWirelessCenterMethod()
        {
            logger.Log(NLog.LogLevel.Info, "Inside WirelssCenter");
            // In the first address, {0} takes a region or country code and {1} takes a language
            // code. The second address is fixed and is used for the us/en pair and for any
            // language missing from the map.
            const string strWirelessPage = "http://www.vendor.example/global/{0}/{1}/wireless/";
            const string strUSENWirelessPage = "https://www8.vendor.example/us/en/campaigns/wireless-printing-center/overview.html";
            StringBuilder url = new StringBuilder();
            // The country code is lowercased so it matches the lowercase keys of
            // _LanguageCountryCodeMap. The language code symbol1 is compared case-sensitively
            // against the map values below.
            string countryCode = GlobalDataHandler.CountryCode.ToLower();
            // The numeric languageID is passed on to GetRegionCode, which picks region names by
            // this ID rather than by symbol1.
            int languageID = GlobalMethodHandler.GetLangId();
            XMLHandler xMLHandler = new XMLHandler();
            string symbol1 = xMLHandler.GetLangCode(languageID);
            // Hot Fix For 1691669: Device Security-CPix-Missing some language pages for "Device Security/Wireless Printing Center".
            if (symbol1.Equals("zh-hant", StringComparison.OrdinalIgnoreCase) || symbol1.Equals("zh-hants", StringComparison.OrdinalIgnoreCase))
            {
                // Both "zh-hant" forms, matched ignoring case, are folded to "zh" so they match
                // the "zh" entries in the map; for example, "zh-Hant" becomes "zh".
                symbol1 = "zh";
            }
            // This branch needs symbol1 to be exactly "en", since the comparison is
            // case-sensitive, and the lowercased country to be "us".
            if (countryCode == "us" && symbol1 == "en")
            {
                url.Append(strUSENWirelessPage);
            }
            else
            {
                bool LanguagePresent = false;
                bool CountryPresent = false;
                // The distinct values of the map are its language codes: zh, nl, en, fr, de, it,
                // ja, ko, pl, pt, ru, es and tr. A language outside this set skips all region
                // logic and gets the fixed page.
                List<string> languagelist = _LanguageCountryCodeMap.Select(kvp => kvp.Value).Distinct().ToList();
                if (languagelist.Contains(symbol1))
                {
                    LanguagePresent = true;
                }
                if (LanguagePresent)
                {
                    // The country check accepts any country in the map, whatever language it is
                    // paired with. For example, country "jp" with language "en" counts as present,
                    // although "jp" is only paired with "ja".
                    List<string> countrylist = _LanguageCountryCodeMap.Select(kvp => kvp.Key).Distinct().ToList();
                    if (countrylist.Contains(countryCode) && languagelist.Contains(symbol1))
                    {
                        CountryPresent = true;
                    }
                    if (!CountryPresent)
                    {
                        // When the country is not in the map, the region segment comes from the
                        // current UI culture rather than the stored country code, lowercased. For
                        // example, UI culture "fr-FR" with country "xx" gives region "fr".
                        string symbol = new System.Globalization.RegionInfo(System.Threading.Thread.CurrentThread.CurrentUICulture.ToString()).TwoLetterISORegionName.ToLower();
                        url.AppendFormat(strWirelessPage, symbol, symbol1);
                    }
                    else
                    {
                        // Trace: country "za" with language ID 1033 gives "africa", so {0} becomes
                        // "africa" and {1} the language code. Country "de" matches no list, so
                        // GetRegionCode returns an empty string and the lowercased "de" is used
                        // instead.
                        string strSymbol = GetRegionCode(languageID, countryCode);
                        
                        if (string.IsNullOrEmpty(strSymbol))
                        {
                            strSymbol = countryCode;
                        }

                        url.AppendFormat(strWirelessPage, strSymbol, symbol1);
                    }

                }
                else
                {
                    url.Append(strUSENWirelessPage);
                }
            }

            if (!string.IsNullOrEmpty(url.ToString()))
            {
                logger.Log(LogLevel.Info, "Invoking Wirelees URL ={0}", url);
                // Convert.ToString on the StringBuilder returns the text built above.
                GlobalMethodHandler.StartInBrowser(Convert.ToString(url));
            }
        }

        /// <summary>
        /// Call Twitter app
        /// </summary>
        private void TwitterMethod()
        {
            string strURL = string.Empty;
            // Only the hashtag differs between the four addresses. A selected device whose type is
            // none of the three listed gets the same generic hashtag as having no device selected.
            if (GlobalDataHandler.IsDeviceSelected)
            {
                if (DeviceType.DEVTYPE_DJUN == selectedDevice.DeviceType)
                {
                    strURL = "https://twitter.com/intent/tweet?screen_name=VendorSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=devicesdr,ijkhelp&related=VendorSupport";
                }
                else if (DeviceType.DEVTYPE_USH == selectedDevice.DeviceType)
                {
                    strURL = "https://twitter.com/intent/tweet?screen_name=VendorSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=devicesdr,ijchelp&related=VendorSupport";
                }
                else if (DeviceType.DEVTYPE_LASER == selectedDevice.DeviceType)
                {
                    strURL = "https://twitter.com/intent/tweet?screen_name=VendorSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=devicesdr,ljhelp&related=VendorSupport";
                }
                else
                {
                    strURL = "https://twitter.com/intent/tweet?screen_name=VendorSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=devicesdr,help&related=VendorSupport";
                }
            }
            else
            {
                strURL = "https://twitter.com/intent/tweet?screen_name=VendorSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=devicesdr,help&related=VendorSupport";
            }

            if (!string.IsNullOrEmpty(strURL))
            {
                logger.Log(LogLevel.Info, "Invoking Twitter ={0}", strURL);
                GlobalMethodHandler.StartInBrowser(strURL);
            }            
        }

        /// <summary>
        /// Invokes V4 sdr to communicate UI link to Device.
        /// </summary>
        /// <param name="strparam"></param>
        private void InvokeLinkThread(string strparam)
        {
            // A new HPUberHubLinks is created for each call. This method runs on the worker thread
            // started by HPSupportFormMethod or HPCustomerCareMethod, so InvokeHubLinks is called
            // off the UI thread.
            HPUberHubLinks hpUberHubLinks = new HPUberHubLinks();
            logger.Log(LogLevel.Info, "Invoking Hublinks ={0}", strparam);
            hpUberHubLinks.InvokeHubLinks(strparam);
        }

        /// <summary>
        /// Method to get path and then invoke
        /// </summary>
        private string GetUpdatedPath()
        {
            string strRegistryPath, path = string.Empty;
            SystemInfo systemInfo = new SystemInfo();
            // The registry subkey depends on OS bitness: Constants.REGISTRY_SOFTWARE_UPDATE_64 on
            // a 64-bit system, Constants.REGISTRY_SOFTWARE_UPDATE otherwise. Both are looked up
            // under HKEY_LOCAL_MACHINE.
            if (systemInfo.Is64BitOperatingSystem)
            {
                strRegistryPath = Constants.REGISTRY_SOFTWARE_UPDATE_64;
            }
            else
            {
                strRegistryPath = Constants.REGISTRY_SOFTWARE_UPDATE;
            }
            Microsoft.Win32.RegistryKey softwareUpdateKey = GlobalMethodHandler.CheckForRegistrySubKey(Microsoft.Win32.Registry.LocalMachine, strRegistryPath);
            // A missing key or a missing "Run" value leaves path empty, and that empty string is
            // returned. A value that is present is converted with ToString.
            if (softwareUpdateKey != null)
            {
                var value = softwareUpdateKey.GetValue("Run");
                if (value != null)
                {
                    path = value.ToString();
                }
            }
            return path;
        }

        /// <summary>
        /// Returns a region name for the wireless address. It returns an empty string when the
        /// language ID is not one of the four handled, or when the country is in none of that ID's
        /// lists; HPWirelessCenterMethod then uses the country code instead. Comparisons ignore
        /// case, so the lowercased input from the caller matches the uppercase lists.
        /// </summary>
        private string GetRegionCode(int iLangugeID, string strCountryCode)
        {
            string strSymbol = string.Empty;

            switch (iLangugeID)
            {
                // For ID 1033, three separate if blocks run in turn. Their lists share no code, so
                // at most one of "africa", "mideast" or "carib" is assigned; for example, "ke"
                // gives "africa", "pk" gives "mideast" and "jm" gives "carib".
                case 1033:
                    if (strCountryCode.Equals("BW", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("EG", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("ER", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("ET", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("GH", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("GM", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("KE", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("LR", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("LS", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("LY", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("MW", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("NA", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("NG", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SD", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SL", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("SR", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SS", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SR", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SZ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("TZ", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("UG", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("ZA", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("ZM", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("ZW", StringComparison.OrdinalIgnoreCase))
                    {
                        strSymbol = "africa";
                    }

                    if (strCountryCode.Equals("AE", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("BH", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("IQ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("IR", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("JO", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("KW", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("LB", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("OM", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("PK", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("PS", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("QA", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("SY", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("YE", StringComparison.OrdinalIgnoreCase))
                    {
                        strSymbol = "mideast";
                    }

                    if (strCountryCode.Equals("AG", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("AI", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("AW", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("BB", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("BL", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("BM", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("BQ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("BS", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("BZ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("CW", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("DM", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("GD", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("GP", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("JM", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("KN", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SX", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("KY", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("LC", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("MF", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("MQ", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("MS", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("TC", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("TT", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("VC", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("VG", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("VI", StringComparison.OrdinalIgnoreCase))
                    {
                        strSymbol = "carib";
                    }

                    break;
                // For ID 1036 only the "africa" list applies. For example, "dz" gives "africa"
                // here, while the same code under ID 1025 gives "emea_middle_east".
                case 1036:
                    if (strCountryCode.Equals("AO", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("AO", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("BF", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("BI", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("BJ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("CD", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("CF", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("CG", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("CI", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("CM", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("CV", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("DJ", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("DZ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("EH", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("GA", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("GN", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("GQ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("GW", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("KM", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("MA", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("MG", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("ML", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("MR", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("MU", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("MZ", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("NE", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("RE", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("RW", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SC", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("SN", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SO", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("ST", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("TD", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("TF", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("TG", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("TN", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("YT", StringComparison.OrdinalIgnoreCase))
                    {
                        strSymbol = "africa";
                    }

                    break;
                // For ID 1034 only the "centam" list applies. For example, country "pr", which the
                // map pairs with "es", reaches this method as a present country and gets "centam".
                case 1034:
                    if (strCountryCode.Equals("CR", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("CU", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("DO", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("GT", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("HN", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("NI", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("PA", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("PR", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("SV", StringComparison.OrdinalIgnoreCase))
                    {
                        strSymbol = "centam";
                    }
                    break;
                // The ID 1025 list is written in lowercase, which changes nothing because the
                // comparison ignores case.
                case 1025:
                    if (strCountryCode.Equals("ae", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("bh", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("dz", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("eg", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("er", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("iq", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("ir", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("kw", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("lb", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("ly", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("ma", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("mr", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("om", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("ps", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("qa", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("sa", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("sd", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("so", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("sy", StringComparison.OrdinalIgnoreCase) ||
                        strCountryCode.Equals("tn", StringComparison.OrdinalIgnoreCase) || strCountryCode.Equals("ye", StringComparison.OrdinalIgnoreCase))

                    {
                        strSymbol = "emea_middle_east";
                    }
                    break;

            }

            return strSymbol;
        }

        /// <summary>
        /// The pairs are kept in a list rather than a dictionary because some countries appear with
        /// two languages: "be" (nl, fr), "ca" (en, fr), "ch" (fr, de) and "hk" (en, zh). Keys are
        /// lowercase country codes and values are lowercase language codes.
        /// </summary>
        private void CreateLanguageCountryMap()
        {
            _LanguageCountryCodeMap = new List<KeyValuePair<string, string>>();
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("cn", "zh"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("be", "nl"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("nl", "nl"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("au", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ca", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("hk", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("id", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ie", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("in", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("mt", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("my", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("nz", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ph", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("pk", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("sg", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("th", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("uk", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("vn", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("za", "en"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("be", "fr"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ca", "fr"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ch", "fr"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("fr", "fr"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("at", "de"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ch", "de"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("de", "de"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("hk", "zh"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("it", "it"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("jp", "ja"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("kr", "ko"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("pl", "pl"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("br", "pt"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("pt", "pt"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("by", "ru"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("kz", "ru"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ru", "ru"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ua", "ru"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ar", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("bo", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("cl", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("co", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ec", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("es", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("mx", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("pe", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("pr", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("py", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("uy", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("ve", "es"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("tw", "zh"));
            _LanguageCountryCodeMap.Add(new KeyValuePair<string, string>("tr", "tr"));
        }

        /// <summary>
        /// Every property setter in this class raises a change notification on each assignment,
        /// even when the new value equals the stored one; only the field write is skipped. This
        /// property holds the text before %1 in HPDU_PRINT_TEST_PAGE_STATIC_7.
        /// </summary>
        public string TroubleshootingFirewall
        {
            get { return _TroubleshootingFirewall; }
            set
            {
                if (value != _TroubleshootingFirewall)
                {
                    _TroubleshootingFirewall = value;
                }
                NotifyOfPropertyChange(() => TroubleshootingFirewall);
            }
        }

        /// <summary>
        /// Holds the text after the first %1 of the same resource string as
        /// TroubleshootingFirewall.
        /// </summary>
        public string TroubleshootingFirewallSpecialCase
        {
            get { return _TroubleshootingFirewallSpecialCase; }
            set
            {
                if (value != _TroubleshootingFirewallSpecialCase)
                {
                    _TroubleshootingFirewallSpecialCase = value;
                }
                NotifyOfPropertyChange(() => TroubleshootingFirewallSpecialCase);
            }
        }

        /// <summary>
        /// Holds the text before %1 of HPDU_ADDL_INFO_MSG7. The remainder is in
        /// HPWirelessPrintingCenterSplitString.
        /// </summary>
        public string HPWirelessPrintingCenter
        {
            get { return _HPWirelessPrintingCenter; }
            set
            {
                if (_HPWirelessPrintingCenter != value)
                {
                    _HPWirelessPrintingCenter = value;
                }
                NotifyOfPropertyChange(() => HPWirelessPrintingCenter);
            }
        }

        /// <summary>
        /// Holds the text before %1 of HPDU_ADDL_INFO_MSG5. The remainder is in
        /// HPUpdateSplitString.
        /// </summary>
        public string HPUpdate
        {
            get { return _HPUpdate; }
            set
            {
                if (_HPUpdate != value)
                {
                    _HPUpdate = value;
                }
                NotifyOfPropertyChange(() => HPUpdate);
            }
        }

        /// <summary>
        /// Holds the text before %1 of HPDU_ADDL_INFO_MSG6. The remainder is in
        /// HPCustomerCareSplitString.
        /// </summary>
        public string HPCustomerCare
        {
            get { return _HPCustomerCare; }
            set
            {
                if (_HPCustomerCare != value)
                {
                    _HPCustomerCare = value;
                }
                NotifyOfPropertyChange(() => HPCustomerCare);
            }
        }

        /// <summary>
        /// Holds the text after %1 of HPDU_ADDL_INFO_MSG1, the reverse of the other pairs.
        /// HPSupportForumMSg holds the text before it.
        /// </summary>
        public string HPSupportForum
        {
            get { return _HPSupportForum; }
            set
            {
                if (_HPSupportForum != value)
                {
                    _HPSupportForum = value;
                }
                NotifyOfPropertyChange(() => HPSupportForum);
            }
        }
        /// <summary>
        /// Holds the text before %1 of HPDU_ADDL_INFO_MSG1.
        /// </summary>
        public string HPSupportForumMSg
        {
            get { return _HPSupportForumMSg; }
            set
            {
                if (_HPSupportForumMSg != value)
                {
                    _HPSupportForumMSg = value;
                }
                NotifyOfPropertyChange(() => HPSupportForumMSg);
            }
        }

        /// <summary>
        /// Holds the whole tweet resource string with every %1 removed. Inside
        /// GetStringFromResource, the backing field briefly holds the raw string before this setter
        /// replaces it.
        /// </summary>
        public string TwitterLink
        {
            get { return _TwitterLink; }
            set
            {
                if (_TwitterLink != value)
                {
                    _TwitterLink = value;
                }
                NotifyOfPropertyChange(() => TwitterLink);
            }
        }

        /// <summary>
        /// Holds the text before %1 of HPDU_ADDL_INFO_MSG2. The remainder is in
        /// HPConnectSplitString.
        /// </summary>
        public string HPConnect
        {
            get { return _HPConnect; }
            set
            {
                if (_HPConnect != value)
                {
                    _HPConnect = value;
                }
                NotifyOfPropertyChange(() => HPConnect);
            }
        }


        /// <summary>
        /// Holds the whole caption string with every %1 removed, assigned the same way as
        /// TwitterLink.
        /// </summary>
        public string Caption
        {
            get
            {
                return _Caption;
            }
            set
            {
                if (_Caption != value)
                {
                    _Caption = value;
                }
                NotifyOfPropertyChange(() => Caption);
            }
        }

        /// <summary>
        /// Holds the text after the first %1 of HPDU_ADDL_INFO_MSG7.
        /// </summary>
        public string HPWirelessPrintingCenterSplitString
        {
            get { return _HPWirelessPrintingCenterSplitString; }
            set
            {
                if (_HPWirelessPrintingCenterSplitString != value)
                {
                    _HPWirelessPrintingCenterSplitString = value;
                }
                NotifyOfPropertyChange(() => HPWirelessPrintingCenterSplitString);
            }
        }

        /// <summary>
        /// Holds the text after the first %1 of HPDU_ADDL_INFO_MSG6.
        /// </summary>
        public string HPCustomerCareSplitString
        {
            get { return _HPCustomerCareSplitString; }
            set
            {
                if (_HPCustomerCareSplitString != value)
                {
                    _HPCustomerCareSplitString = value;
                }
                NotifyOfPropertyChange(() => HPCustomerCareSplitString);
            }
        }

        /// <summary>
        /// Holds the text after the first %1 of HPDU_ADDL_INFO_MSG5.
        /// </summary>
        public string HPUpdateSplitString
        {
            get { return _HPUpdateSplitString; }
            set
            {
                if (_HPUpdateSplitString != value)
                {
                    _HPUpdateSplitString = value;
                }
                NotifyOfPropertyChange(() => HPUpdateSplitString);
            }
        }

        /// <summary>
        /// Holds the text after the first %1 of HPDU_ADDL_INFO_MSG2.
        /// </summary>
        public string HPConnectSplitString
        {
            get { return _HPConnectSplitString; }
            set
            {
                if (_HPConnectSplitString != value)
                {
                    _HPConnectSplitString = value;
                }
                NotifyOfPropertyChange(() => HPConnectSplitString);
            }
        }

        /// <summary>
        /// Holds reference to currently selected device.
        /// </summary>
        private HPDiagnosticCoreLib.IDevice selectedDevice;

        /// <summary>
        /// Filled by CreateLanguageCountryMap in the constructor and read only by
        /// HPWirelessCenterMethod, which takes its distinct keys and distinct values as separate
        /// country and language sets.
        /// </summary>
        List<KeyValuePair<string, string>> _LanguageCountryCodeMap;

        /// <summary>
        /// Static and created lazily by HPUpdateMethod, so one instance is reused across clicks and
        /// across every instance of this view model.
        /// </summary>
        private static HPDiagnosticCoreLib.IHardwareDiagnosticCore hardwareDiagnosticCore;
    }
}
