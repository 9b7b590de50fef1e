/*
 * Backs the final screen of a diagnostic run. The screen shows support and help links, whether
 * each link block is visible, and Quit and Start Over actions. When the view loads, the code
 * uploads any pending print or scan test summary. It then caches the selected device and helper
 * objects, loads localized strings, splits each one at its "%1" marker into plain text and link
 * text, and decides which blocks to show. Each bound command calls one handler. Most handlers
 * record the click, check internet connectivity, and then open a hub page, a browser URL or a
 * dialog.
 */
using System;
using System.Linq;
using BrivoDor.Common;
using Caliburn.Micro;
using System.Windows.Input;
using BrivoDor.Model;
using BrivoDor.Common.Contracts;
using BrivoDor.ViewModels;
using BrivoDor.Messages;
using System.Windows.Controls;
using BrivoDor.Common.Controls;
using System.Windows;
using NLog;
using HPDiagnosticCoreLib;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// View model for FinishScreen UI.
    /// </summary>
    class FinishScreenViewModel : Screen, IViewModel
    {
        #region Private Variables

        /// <summary>
        /// Raw localized strings filled by GetStringforView. Each is expected to contain a "%1"
        /// marker, which ModifyString uses to split it into a leading text part and a link part.
        /// </summary>
        string _strinstall;
        string _strtroubleshoot;
        string _strdriverdownload;
        string _strreinstall;
        string _strfirewall;
        string _strtweet;
        string _strquestion;
        string _strsupport;
        string _strforum;
        string _strVirtualAgent;
        string _strInstantInkSubscription;
        /// <summary>
        /// Backing fields for the text before the "%1" marker in each raw string; ModifyString
        /// writes them through the matching str* properties.
        /// </summary>
        string _install;
        string _troubleshoot;
        string _driverdownload;
        string _reinstall;
        string _firewall;
        string _tweet;
        string _question;
        string _support;
        string _forum;
        /// <summary>
        /// Backing fields for the text after the "%1" marker, which the view shows as the clickable
        /// part of each line.
        /// </summary>
        string _installSplitString;
        string _troubleshootSplitString;
        string _driverdownloadSplitString;
        string _reinstallSplitString;
        string _firewallSplitString;
        string _questionSplitString;
        string _supportSplitString;
        string _forumSplitString;
        /// <summary>
        /// The virtual agent and ink subscription pairs follow the same before/after split as the
        /// fields above, with their own naming.
        /// </summary>
        string _virtualAgentString;
        string _virtualAgentSplitString;
        string _instabtInkString;
        string _instantInkSplitString;
        /// <summary>
        /// Visibility flags for the link blocks. ShowBlock writes these five together, and
        /// DisplayStringforView decides the values.
        /// </summary>
        bool _binstall;
        bool _breinstall;
        bool _btweet;
        bool _bquestion;
        bool _bsupport;
        /// <summary>
        /// True only when the global ink subscription status equals "unsubscribed", compared
        /// case-insensitively in DisplayStringforView.
        /// </summary>
        bool _bshowInstantInkSubscribe;
        /// <summary>
        /// Null until OnViewLoaded runs. DisplayStringforView and InvokeHPAgentTwitterLink
        /// dereference it, so they depend on the view having loaded first.
        /// </summary>
        private IDevice selectedDevice = null;
        /// <summary>
        /// Inside this class the simple name System binds to this field rather than to the System
        /// namespace. It is created in OnViewLoaded and read for the OS version check.
        /// </summary>
        private SystemInfo System = null;
        /// <summary>
        /// Bound enable state for the screen. Handlers set it false while a modal message is open.
        /// </summary>
        private bool _enabled = true;
        /// <summary>
        /// Bound state of the close button. Quit clears it before exiting and restores it only if
        /// exiting throws.
        /// </summary>
        private bool _bCloseEnable = true;
        /// <summary>
        /// HubLinks and SFSUrl stay null until OnViewLoaded creates them. A link handler that runs
        /// before that throws NullReferenceException; the handlers with a try block only log that
        /// exception.
        /// </summary>
        private HPUberHubLinks HubLinks = null;
        private SFSUrlManager SFSUrl = null;
        #endregion
        /// <summary>
        /// Insall Commmand
        /// </summary>
        public string strInstall
        {
            get { return _install; }
            // Like every notifying property here, the setter stores the value and then raises the
            // change notification from Caliburn.Micro's Screen, so the bound view refreshes.
            set 
            {
                _install = value;
                NotifyOfPropertyChange(() => strInstall);
            }
        }

        /// <summary>
        /// Install Commmand in split format
        /// </summary>
        public string strInstallSplitString
        {
            get { return _installSplitString; }
            set
            {
                _installSplitString = value;
                NotifyOfPropertyChange(() => strInstallSplitString);
            }
        }

        /// <summary>
        /// Question Command
        /// </summary>
        public string strQuestion
        {
            get { return _question; }
            set
            {
                _question = value;
                NotifyOfPropertyChange(() => strQuestion);
            }
        }

        /// <summary>
        /// Question Commmand in split format
        /// </summary>
        public string strQuestionSplitString
        {
            get { return _questionSplitString; }
            set
            {
                _questionSplitString = value;
                NotifyOfPropertyChange(() => strQuestionSplitString);
            }
        }

        /// <summary>
        /// Support Commmand
        /// </summary>
        public string strSupport
        {
            get { return _support; }
            set
            {
                _support = value;
                NotifyOfPropertyChange(() => strSupport);
            }
        }

        /// <summary>
        /// Support link in split format
        /// </summary>
        public string strSupportSplitString
        {
            get { return _supportSplitString; }
            set
            {
                _supportSplitString = value;
                NotifyOfPropertyChange(() => strSupportSplitString);
            }
        }

        /// <summary>
        /// Troubleshoot Commmand
        /// </summary>
        public string strTroubleshoot
        {
            get { return _troubleshoot; }
            set
            {
                _troubleshoot = value;
                NotifyOfPropertyChange(() => strTroubleshoot);
            }
        }

        /// <summary>
        /// Troubleshoot link in split format
        /// </summary>
        public string strTroubleshootSplitString
        {
            get { return _troubleshootSplitString; }
            set
            {
                _troubleshootSplitString = value;
                NotifyOfPropertyChange(() => strTroubleshootSplitString);
            }
        }

        /// <summary>
        /// Software Driver Downloads Link
        /// </summary>
        public string strDriverdownload
        {
            get { return _driverdownload; }
            set
            {
                _driverdownload = value;
                NotifyOfPropertyChange(() => strDriverdownload);
            }
        }

        /// <summary>
        /// Software Driver Downloads Link in split format
        /// </summary>
        public string strDriverdownloadSplitString
        {
            get { return _driverdownloadSplitString; }
            set
            {
                _driverdownloadSplitString = value;
                NotifyOfPropertyChange(() => strDriverdownloadSplitString);
            }
        }

        /// <summary>
        /// Uninstall and Reinstall Link
        /// </summary>
        public string strReinstall
        {
            get { return _reinstall; }
            set
            {
                _reinstall = value;
                NotifyOfPropertyChange(() => strReinstall);
            }
        }

        /// <summary>
        /// Uninstall and Reinstall Link in split format
        /// </summary>
        public string strReinstallSplitString
        {
            get { return _reinstallSplitString; }
            set
            {
                _reinstallSplitString = value;
                NotifyOfPropertyChange(() => strReinstallSplitString);
            }
        }

        /// <summary>
        /// Troubleshooting Firewall Link
        /// </summary>
        public string strFirewall
        {
            get { return _firewall; }
            set
            {
                _firewall = value;
                NotifyOfPropertyChange(() => strFirewall);
            }
        }


        /// <summary>
        /// Troubleshooting Firewall Link in split format
        /// </summary>
        public string strFirewallSplitString
        {
            get { return _firewallSplitString; }
            set
            {
                _firewallSplitString = value;
                NotifyOfPropertyChange(() => strFirewallSplitString);
            }
        }

        /// <summary>
        /// Tweet an agent link
        /// </summary>
        public string strTweet
        {
            get { return _tweet; }
            set
            {
                _tweet = value;
                NotifyOfPropertyChange(() => strTweet);
            }
        }

        /// <summary>
        /// IXVEVO Support forum link
        /// </summary>
        public string strForum
        {
            get { return _forum; }
            set
            {
                _forum = value;
                NotifyOfPropertyChange(() => strForum);
            }
        }

        /// <summary>
        /// IXVEVO Support forum link in split format
        /// </summary>
        public string strForumSplitString
        {
            get { return _forumSplitString; }
            set
            {
                _forumSplitString = value;
                NotifyOfPropertyChange(() => strForumSplitString);
            }
        }

        /// <summary>
        /// Virtual Agent Chat Link
        /// </summary>
        public string strVirtualAgent
        {
            get { return _virtualAgentString; }
            set
            {
                _virtualAgentString = value;
                NotifyOfPropertyChange(() => strVirtualAgent);
            }
        }

        /// <summary>
        /// Virtual Agent Chat Link in split format
        /// </summary>
        public string strVirtualAgentSplitString
        {
            get { return _virtualAgentSplitString; }
            set
            {
                _virtualAgentSplitString = value;
                NotifyOfPropertyChange(() => strVirtualAgentSplitString);
            }
        }

        /// <summary>
        /// Instant Ink Subscription Link
        /// </summary>
        public string strInstantInkSubscription
        {
            // Backed by _instabtInkString. ModifyString fills it with the text before the marker
            // in the ink subscription string.
            get { return _instabtInkString; }
            set
            {
                _instabtInkString = value;
                NotifyOfPropertyChange(() => strInstantInkSubscription);
            }
        }

        /// <summary>
        /// Instant Ink Subscription Link in split format
        /// </summary>
        public string strInstantInkSplitString
        {
            get { return _instantInkSplitString; }
            set
            {
                _instantInkSplitString = value;
                NotifyOfPropertyChange(() => strInstantInkSplitString);
            }
        }

        /// <summary>
        /// Install Link visible or not
        /// </summary>
        public bool ShowBlockInstallforCueWin10
        {
            // Only ShowBlock writes this, from DisplayStringforView, so the install block shows
            // unless the scanner-on-network case applies.
            get { return _binstall; }
            set
            {
                _binstall = value;
                NotifyOfPropertyChange(() => ShowBlockInstallforCueWin10);
            }
        }

        /// <summary>
        /// Re-Install Link visible or not
        /// </summary>
        public bool ShowBlockReinstall
        {
            get { return _breinstall; }
            set
            {
                _breinstall = value;
                NotifyOfPropertyChange(() => ShowBlockReinstall);
            }
        }

        /// <summary>
        /// Tweet Link visible or not
        /// </summary>
        public bool ShowBlockTweet
        {
            get { return _btweet; }
            set
            {
                _btweet = value;
                NotifyOfPropertyChange(() => ShowBlockTweet);
            }
        }

        /// <summary>
        /// Frequent Question Link visible or not
        /// </summary>
        public bool ShowBlockFrequentQuestion
        {
            get { return _bquestion; }
            set
            {
                _bquestion = value;
                NotifyOfPropertyChange(() => ShowBlockFrequentQuestion);
            }
        }

        /// <summary>
        /// Contact Support Link visible or not
        /// </summary>
        public bool ShowBlockContactSupport
        {
            get { return _bsupport; }
            set
            {
                _bsupport = value;
                NotifyOfPropertyChange(() => ShowBlockContactSupport);
            }
        }

        /// <summary>
        /// IXVEVO Instant Ink Link visible or not
        /// </summary>
        public bool ShowInstantInkSubscrbe
        {
            get { return _bshowInstantInkSubscribe; }
            set
            {
                _bshowInstantInkSubscribe = value;
                NotifyOfPropertyChange(() => ShowInstantInkSubscrbe);
            }
        }

        /// <summary>
        /// Enable property
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // The field changes only when the value differs, but the notification below is
                // raised on every set, even when nothing changed.
                if (value != _enabled)
                {
                    _enabled = value;
                }

                NotifyOfPropertyChange(() => Enabled);
            }
        }
        /// <summary>
        /// Overridden text to show friendly name
        /// </summary>
        public override string DisplayName  
        {  
          // Fixed name that the screen-tracking and click-tracking calls combine with "View",
          // which gives "FinishScreenView".
          get { return "FinishScreen"; }         
        }  

        /// <summary>
        /// Viewmodel Message set property
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// Close button handling property
        /// </summary>
        public bool IsCloseEnable
        {
            // Quit sets this false before exiting so the close button cannot be pressed again
            // during shutdown.
            get { return _bCloseEnable; }
            set
            {
                _bCloseEnable = value;
                NotifyOfPropertyChange(() => IsCloseEnable);
            }
        }

        /// <summary>
        /// Command for install button
        /// </summary>
        public ICommand InstallCommand { get; set; }

        /// <summary>
        /// Command for Support button
        /// </summary>
        public ICommand SupportCommand { get; set; }

        /// <summary>
        /// Command for Question button
        /// </summary>
        public ICommand QuestionCommand { get; set; }

        /// <summary>
        /// Command for Troubleshoot button
        /// </summary>
        public ICommand TroubleshootCommand { get; set; }

        /// <summary>
        /// Command for Driver Downoad button
        /// </summary>
        public ICommand DriverdownloadCommand { get; set; }

        /// <summary>
        /// Command for Reinstall button
        /// </summary>
        public ICommand ReinstallCommand { get; set; }

        /// <summary>
        /// Command for Firewall button
        /// </summary>
        public ICommand FirewallCommand { get; set; }

        /// <summary>
        /// Command for Tweet button
        /// </summary>
        public ICommand TweetCommand { get; set; }

        /// <summary>
        /// Command for Forum button
        /// </summary>
        public ICommand ForumCommand { get; set; }

        /// <summary>
        /// Command for Quit button
        /// </summary>
        public ICommand QuitCommand { get; set; }

        /// <summary>
        /// Command for Start Over button
        /// </summary>
        public ICommand StartOverCommand { get; set; }

        /// <summary>
        /// Command for Virtual Agent Chat button
        /// </summary>
        public ICommand VirtualAgentCommand { get; set; }

        /// <summary>
        /// Command for Instant Ink Subscribe
        /// </summary>
        public ICommand InstantInkSubscribeCommand { get; set; }

        /// <summary>
        /// NLog
        /// </summary>
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Injected aggregator that SetNextView uses to publish navigation messages on the UI
        /// thread.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Constructor
        /// Initialize the command for the view
        /// </summary>
        /// <param name="eventAggregator">event agregator</param>
        public FinishScreenViewModel(IEventAggregator eventAggregator)
        {
            // The aggregator must be stored before any command runs, because SetNextView depends
            // on it.
            _eventAggregator = eventAggregator;

            // Each RelayCommand ignores its parameter and forwards to one handler method. The
            // commands exist from construction, but handlers that use HubLinks or SFSUrl need
            // OnViewLoaded to have run first.
            TroubleshootCommand = new RelayCommand((param) =>
            {
                this.InvokeTroubleshoot();
            });

            DriverdownloadCommand = new RelayCommand((param) =>
            {
                this.InvokeDriverdownload();
            });

            ReinstallCommand = new RelayCommand((param) =>
            {
                this.InvokeReinstall();
            });

            FirewallCommand = new RelayCommand((param) =>
            {
                this.InvokeFirewall();
            });

            TweetCommand = new RelayCommand((param) =>
            {
                this.InvokeTweet();
            });

            ForumCommand = new RelayCommand((param) =>
            {
                this.InvokeHPSupportForum();
            });

            SupportCommand = new RelayCommand((param) =>
            {
                this.InvokeContactSupport();
            });

            QuestionCommand = new RelayCommand((param) =>
            {
                this.InvokeFrequentQuestion();
            });

            InstallCommand = new RelayCommand((param) =>
            {
                this.InvokeInstallforCueWin10();
            });

            // Quit asks the shell view model to exit and falls back to shutting down the
            // application if that fails.
            QuitCommand = new RelayCommand((param) =>
            {
                this.Quit();
            });
            // Start Over delegates the whole reset to the global handler and touches none of this
            // view model's state.
            StartOverCommand = new RelayCommand((param) =>
            {
                StartOver();
            });

            VirtualAgentCommand = new RelayCommand((param) =>
            {
                this.VirtualAgent();
            });

            InstantInkSubscribeCommand = new RelayCommand((param) =>
            {
                this.InstantInkSubscribe();
            });
        }

        /// <summary>
        /// OnViewLoaded event to update the controls once view is loaded
        /// </summary>
        /// <param name="view">view passed from dll</param>
        protected override async void OnViewLoaded(object view)
        {
            // Calls the Screen base implementation before doing any of this screen's own work.
            base.OnViewLoaded(view);
            // Records the display as "FinishScreenView" before any data upload starts.
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View");
            // Marks globally that the finish screen has been shown, for other code that reads this
            // flag.
            GlobalDataHandler.IsFinishScreenShown = true;

            // Uploads test details only when some were collected. The await yields, so the device
            // and string setup below runs after the upload finishes.
            if (GlobalDataHandler.PSDrTestDetails.Count > 0)
            {
                if (!string.IsNullOrEmpty(GlobalDataHandler.PreviousRunDiagnose))
                {
                    // The comparison is case-sensitive. "Print" and "Scan" pick the summary name,
                    // and any other non-empty value uploads nothing but is still cleared below.
                    if (string.Equals(GlobalDataHandler.PreviousRunDiagnose, "Print"))
                        await DataUploader.Instance.TrackPSDrData("cscr", "psdr", "print_diagsummary", "1.0", GlobalDataHandler.PSDrTestDetails, null, null);
                    else if (string.Equals(GlobalDataHandler.PreviousRunDiagnose, "Scan"))
                        await DataUploader.Instance.TrackPSDrData("cscr", "psdr", "scan_diagsummary", "1.0", GlobalDataHandler.PSDrTestDetails, null, null);
                }
                // Clearing the marker keeps a later load of this screen from uploading the same
                // summary again. It is cleared only when details exist.
                GlobalDataHandler.PreviousRunDiagnose = string.Empty;
            }

            // The device is captured here so that DisplayStringforView and the tweet link read the
            // device current at load time.
            selectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            // New helper objects are created on each load, replacing any from an earlier load.
            System = new SystemInfo();
            HubLinks = new HPUberHubLinks();
            SFSUrl = new SFSUrlManager();

            // The order matters: ModifyString splits the raw strings that GetStringforView loads,
            // and DisplayStringforView needs the device and System set above.
            GetStringforView();
            ModifyString();
            DisplayStringforView();
        }
        /// <summary>
        /// DisplayStringforView used to show + hide the Install block , Reinstall block , Tweet block , Frequent Question block, Contact Support based on the selected device
        /// </summary>
        private void DisplayStringforView()
        {
            // All three conditions must hold: the device is a scanner, the OS version equals the
            // 64-bit Windows 10 constant, and the connection is network.
            if ((DeviceType.Scanner == selectedDevice.DeviceType)
                                && (Constants.OS_VERSION_WIN10_64 == System.GetOSVersion()) && (DeviceConnectionType.Network == selectedDevice.DeviceConnectionType))
            {
                // For example, a network scanner on that OS hides the install block and shows the
                // reinstall block. The tweet block is hidden and the question and support blocks
                // use their default of true.
                ShowBlock(false, true, false);
            }
            else if (selectedDevice.Installed)
            {
                // An installed device that is not in the scanner case shows the install block and
                // hides the reinstall block.
                ShowBlock(true, false, false);
            }
            else
            {
                // Any other device shows both the install and reinstall blocks. The tweet block is
                // hidden in all three branches.
                ShowBlock(true, true, false);
            }

            // A null or empty status hides the subscribe link. "Unsubscribed" in any letter case
            // shows it, because the status is lowercased before the comparison.
            if (!string.IsNullOrEmpty(GlobalDataHandler.InkSubscriptionStatus) && ((GlobalDataHandler.InkSubscriptionStatus).ToLower() == "unsubscribed"))
                ShowInstantInkSubscrbe = true;
            else
                ShowInstantInkSubscrbe = false;
        }

        /// <summary>
        /// ModifyString - For string with Hyperlink , the String would be divided into 2 
        /// e.g Hi test - If test is the Hyperlink, so the string will be divided as str1= "Hi " and str2="test"
        /// and it will be used in the UI accordingly
        /// </summary>
        private void ModifyString()
        {
            // Splitting "Go to %1support page" at "%1" gives "Go to " and "support page". A string
            // without the marker yields one element, so stmp[1] throws IndexOutOfRangeException.
            // Text after a second marker is dropped.
            string[] stmp = _strtroubleshoot.Split(new string[] { "%1" }, StringSplitOptions.None);
            strTroubleshoot = stmp[0];
            strTroubleshootSplitString = stmp[1];

            stmp = _strdriverdownload.Split(new string[] { "%1" }, StringSplitOptions.None);
            strDriverdownload = stmp[0];
            strDriverdownloadSplitString = stmp[1];


            stmp = _strreinstall.Split(new string[] { "%1" }, StringSplitOptions.None);
            strReinstall = stmp[0];
            strReinstallSplitString = stmp[1];

            stmp = _strfirewall.Split(new string[] { "%1" }, StringSplitOptions.None);
            strFirewall = stmp[0];
            strFirewallSplitString = stmp[1];

            // The tweet string is not split. Its marker is replaced by a space and the whole text
            // goes into strTweet.
            strTweet = _strtweet.Replace("%1", " ");

            stmp = _strforum.Split(new string[] { "%1" }, StringSplitOptions.None);
            strForum = stmp[0];
            strForumSplitString = stmp[1];

            // The install string is split the same way. Its parts feed the install block that
            // DisplayStringforView shows or hides.
            stmp = _strinstall.Split(new string[] { "%1" }, StringSplitOptions.None);
            strInstall = stmp[0];
            strInstallSplitString = stmp[1];

            stmp = _strquestion.Split(new string[] { "%1" }, StringSplitOptions.None);
            strQuestion = stmp[0];
            strQuestionSplitString = stmp[1];


            stmp = _strsupport.Split(new string[] { "%1" }, StringSplitOptions.None);
            strSupport = stmp[0];
            strSupportSplitString = stmp[1];

            stmp = _strVirtualAgent.Split(new string[] { "%1" }, StringSplitOptions.None);
            strVirtualAgent = stmp[0];
            strVirtualAgentSplitString = stmp[1];

            // This is the last split. If any string before it lacks the marker, the exception
            // stops the remaining splits and DisplayStringforView never runs.
            stmp = _strInstantInkSubscription.Split(new string[] { "%1" }, StringSplitOptions.None);
            strInstantInkSubscription = stmp[0];
            strInstantInkSplitString = stmp[1];
        }

        /// <summary>
        /// Invoke the Twitter link matching the selected device type
        /// </summary>
        private void InvokeHPAgentTwitterLink()
        {
            // Every branch below overwrites this value, so the starting empty string never reaches
            // the browser call.
            string url = string.Empty;

            // Without a selected device, the generic URL is used, which is the same one as the
            // fallback for an unlisted device type.
            if (GlobalDataHandler.IsDeviceSelected)
            {
                // MFP, Scanner and LFP each get their own URL, differing only in the hashtag list.
                // Any other device type falls through to the generic URL.
                if (DeviceType.MFP == selectedDevice.DeviceType)
                {
                    url = "https://twitter.com/intent/tweet?screen_name=HPSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=hppsdr,ijkhelp&related=HPSupport";
                }
                else if (DeviceType.Scanner == selectedDevice.DeviceType)
                {
                    url = "https://twitter.com/intent/tweet?screen_name=HPSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=hppsdr,ijchelp&related=HPSupport";
                }
                else if (DeviceType.LFP == selectedDevice.DeviceType)
                {
                    url = "https://twitter.com/intent/tweet?screen_name=HPSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=hppsdr,ljhelp&related=HPSupport";
                }
                else
                {
                    url = "https://twitter.com/intent/tweet?screen_name=HPSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=hppsdr,help&related=HPSupport";
                }
            }
            else
            {
                url = "https://twitter.com/intent/tweet?screen_name=HPSupport&text=%5BTYPE%20YOUR%20QUESTION%20HERE%5D&hashtags=hppsdr,help&related=HPSupport";
            }
            // Every branch assigns a non-empty literal, so this check always passes and the URL is
            // always logged and opened.
            if (!string.IsNullOrEmpty(url))
            {
                logger.Log(LogLevel.Info, "Invoking Twitter URL ={0}", url);
                GlobalMethodHandler.StartInBrowser(url);
            }
        }

        /// <summary>
        /// Set Next View
        /// </summary>
        /// <param name="nextView">Next View</param>
        public void SetNextView(string nextView)
        {
            // Publishes a ViewMessage with the requested view name on the UI thread. Handling the
            // navigation is left to the aggregator's subscribers.
            _eventAggregator.PublishOnUIThread(new ViewMessage { NextView = nextView });
        }
        /// <summary>
        /// Update control contents
        /// </summary>
        public void GetStringforView()
        {
            // Loads every localized string by resource ID into the raw fields. This must run
            // before ModifyString, which splits these fields and fails on null.
            _strtroubleshoot = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_3");
            _strdriverdownload = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_5");
            _strreinstall = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_8");
            _strfirewall = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_7");
            _strtweet = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_TWEET");
            _strforum = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_6");
            _strinstall = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_9");
            _strquestion = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_2");
            _strsupport = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_TEST_PAGE_STATIC_4");
            _strVirtualAgent = GlobalMethodHandler.GetStringFromID("HPDU_VIRTUAL_AGENT_CHAT");
            _strInstantInkSubscription = GlobalMethodHandler.GetStringFromID("HPDU_INSTANT_INK");
        }

        /// <summary>
        /// The question and support blocks default to visible. DisplayStringforView passes only the
        /// first three flags, so those two always end up true here.
        /// </summary>
        public void ShowBlock(bool bInstallforCueWin10, bool bReinstall, bool bTweet, bool bFrequentQuestion = true, bool bContactSupport = true)
        {
            ShowBlockInstallforCueWin10 = bInstallforCueWin10;
            ShowBlockReinstall = bReinstall;
            ShowBlockTweet = bTweet;
            ShowBlockFrequentQuestion = bFrequentQuestion;
            ShowBlockContactSupport = bContactSupport;
        }

        /// <summary>
        /// Invoke Troubleshoot
        /// </summary>
        public void InvokeTroubleshoot()
        {
            // The try block makes an exception from tracking, the message box or the hub link only
            // get logged, so the screen stays open.
            try
            {
                GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "SupportandTroubleshooting");
                // When offline, the user sees the no-connection message instead of the link.
                if (!GlobalMethodHandler.IsInternetConnected())
                {
                    string strMessageText = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    string strMessageButtonText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    // The screen is disabled while the modal message is open. Enabled returns to
                    // true only when MessageView.Show returns true.
                    Enabled = false;
                    if (MessageView.Show(strMessageText, strMessageButtonText, false))
                        Enabled = true;
                }
                else
                {
                    logger.Log(LogLevel.Info, "Invoking Support and TroubleShooting and ={0}", Constants.HP_PageType_0);

                    // Constants.HP_PageType_0 tells the hub link helper which page to open.
                    HubLinks.InvokeHubLinks(Constants.HP_PageType_0);
                }

            }
            catch (Exception ex)
            {
                // The logged text is the fixed message. Only the exception's Message is passed as
                // an argument, with no stack trace.
                logger.Log(LogLevel.Error, "Exception occured", ex.Message);
            }
        }

        /// <summary>
        /// Has no try block, so an exception here, such as a null OID, propagates to the command
        /// caller. No connectivity check is made before the browser opens.
        /// </summary>
        public void VirtualAgent()
        {
            GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "VirtualAgent");
            // The base URL comes from a constant. The query parameters are appended below.
            string virtualAgent = Constants.HP_VIRTUAL_AGENT;
            string lc = string.Empty, cc = string.Empty, ProductName = string.Empty, ProductNumber = string.Empty,
                SerialNumber = string.Empty, LaunchPoint = "Additional Support", appVer = string.Empty, os = string.Empty,
                productNumberOID = string.Empty, productSeriesOID = string.Empty;
            // lc starts as the app's language code and stays so. The check below assigns the same
            // value again.
            lc = GlobalDataHandler.LanguageCode;


            SystemInfo system = new SystemInfo();
            // A non-empty system language name reassigns the app language code, so lc does not
            // depend on the system language.
            if (!string.IsNullOrEmpty(system.TwoLetterLanguageName))
                lc = GlobalDataHandler.LanguageCode;

            // cc comes from the lowercased two-letter system region name and stays empty when that
            // is empty.
            if (!string.IsNullOrEmpty(system.TwoLetterRegionName))
                cc = system.TwoLetterRegionName.ToLower();


            //Mapping the Regioncode from two digit system region to user (eg -> locale value)
            string mappedRegioncode = GlobalMethodHandler.GetRegionCode(lc, cc);
            // A non-empty mapped code replaces cc. An empty result keeps the lowercased system
            // region.
            if (!string.IsNullOrEmpty(mappedRegioncode))
                cc = mappedRegioncode;

            // This local hides the field and re-reads the current selection, so the link reflects
            // the device selected at click time, not at view load.
            IDevice selectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            // The product name falls back from DeviceModelName to SWLSModelName to ModelName,
            // moving on at each step only when the value is null or empty.
            ProductName = selectedDevice.DeviceModelName;
            if (string.IsNullOrEmpty(ProductName))
                ProductName = selectedDevice.SWLSModelName;
            if (string.IsNullOrEmpty(ProductName))
                ProductName = selectedDevice.ModelName;

            ProductNumber = selectedDevice.ProductNumber;
            appVer = GlobalMethodHandler.GetFileVersionData();
            // The lowercased OS version string becomes the DevOSVer query value.
            os = system.GetOSVersion().ToLower();

            productNumberOID = selectedDevice.ProductNameOIDbyPDS;
            // An OID shorter than six characters is sent as empty. A null OID throws here because
            // .Length is read without a check.
            if (productNumberOID.Length < 6)
                productNumberOID = string.Empty;

            productSeriesOID = selectedDevice.ProductSeriesOIDbyPDS;
            // The series OID follows the same rule: under six characters it is blanked.
            if (productSeriesOID.Length < 6)
                productSeriesOID = string.Empty;

            // The values are appended without escaping. With lc "en" and cc "us" the query begins
            // "?botClient=PSDR&BotSubClient=PSDRv53&lc=en&cc=us". The LaunchPoint value keeps its
            // literal space.
            virtualAgent = virtualAgent + "?botClient=PSDR&BotSubClient=PSDRv53" + "&lc=" + lc + "&cc="
             + cc + "&ProductNameOID=" + productNumberOID + "&ProductSeriesNameOID=" + productSeriesOID + "&ProductName=" + ProductName + "&ProductNumber=" + ProductNumber + "&LaunchPoint=" + LaunchPoint
                + "&DevOS=Windows&DevOSVer=" + os +
                "&AppVer=" + appVer + "&Diags=PSDR_ran";
            logger.Log(LogLevel.Info, "Invoking Virtual Agent ={0}", virtualAgent);
            // The full URL, including product number and OS version, is logged at Info level
            // before the browser opens.
            GlobalMethodHandler.StartInBrowser(virtualAgent);
        }

        /// <summary>
        /// Follows the same track, check connectivity, open flow as the other link handlers, but
        /// opens a fixed constant URL in the browser instead of a hub page.
        /// </summary>
        public void InstantInkSubscribe()
        {
            try
            {
                GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "InstantInk");
                if (!GlobalMethodHandler.IsInternetConnected())
                {
                    string strMessageText = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    string strMessageButtonText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    Enabled = false;
                    if (MessageView.Show(strMessageText, strMessageButtonText, false))
                        Enabled = true;
                }
                else
                {
                    // The URL comes straight from a constant, with no device or locale parameters
                    // added.
                    string strUrl = Constants.HP_INSTATNT_INK_SUBSCRIBE;
                    logger.Log(LogLevel.Info, "Invoking IXVEVO Instant Ink Subscribe ={0}", strUrl);
                    GlobalMethodHandler.StartInBrowser(strUrl);
                }

            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception occured", ex.Message);
            }
        }
        /// <summary>
        /// Invoke Driverdownload
        /// </summary>
        public void InvokeDriverdownload()
        {
            try
            {
                // Tracks the click as "SoftwareDriverDownloads" before the connectivity check, so
                // the click is recorded even when offline.
                GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "SoftwareDriverDownloads");
                if (!GlobalMethodHandler.IsInternetConnected())
                {
                    string strMessageText = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    string strMessageButtonText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    Enabled = false;
                    if (MessageView.Show(strMessageText, strMessageButtonText, false))
                        Enabled = true;
                }
                else
                {
                    // Reuses the troubleshooting log text but passes Constants.HP_PageType_1, so a
                    // different hub page opens.
                    logger.Log(LogLevel.Info, "Invoking Support and TroubleShooting and ={0}", Constants.HP_PageType_1);
                    HubLinks.InvokeHubLinks(Constants.HP_PageType_1);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception occured", ex.Message);
            }
        }

        /// <summary>
        /// Invoke Reinatall
        /// </summary>
        public void InvokeReinstall()
        {
            // Shows a confirmation dialog and uninstalls only when the user accepts. The screen
            // stays disabled while the dialog is open.
            GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "UninstallandReinstall");
            Enabled = false;
            string strMessageText = GlobalMethodHandler.GetStringFromID("HPDU_UNINST_CONFIRM_1");
            // Turns the two-character sequence backslash-n in the resource text into real line
            // breaks for the dialog.
            strMessageText = strMessageText.Replace("\\n", Environment.NewLine);
            string strLogtxt = GlobalMethodHandler.GetStringFromID("HPDU_HP_CUSTOMER_CARE");
            string strAdvancedButtonText = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
            string strNoButtonText = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
            // The dialog also shows the customer care text linked to Constants.HP_CUSTOMER_CARE. A
            // true result means the user chose the yes button and starts UninstallClass.Uninstall.
            if (TextHyperlinkView.Show(strMessageText, strAdvancedButtonText, true, strNoButtonText, true, strLogtxt, Constants.HP_CUSTOMER_CARE))
            {
                UninstallClass unistall = new UninstallClass();
                unistall.Uninstall();
            }
            // Enabled is restored after the dialog whatever the choice, but only if the uninstall
            // call above returned without an exception.
            Enabled = true;
        }

        /// <summary>
        /// Invoke Firewall
        /// </summary>
        public void InvokeFirewall()
        {

            // Opens the firewall troubleshooting view model as a modal dialog through a new
            // WindowManager, with no click tracking or connectivity check.
            IWindowManager manager = new WindowManager();
            manager.ShowDialog(new TroubleshootingFirewallsViewModel());
        }

        /// <summary>
        /// Invoke Tweet
        /// </summary>
        public void InvokeTweet()
        {
            // Tracks the click first, then builds and opens the device-specific tweet URL.
            GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "Tweetanagent");
            InvokeHPAgentTwitterLink();
        }

        /// <summary>
        /// Invoke Forum
        /// </summary>
        public void InvokeHPSupportForum()
        {
            try
            {
                // Tracks the forum click before checking connectivity, so offline clicks are still
                // recorded.
                GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "HPSupportForum");
                if (!GlobalMethodHandler.IsInternetConnected())
                {
                    string strMessageText = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    string strMessageButtonText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    Enabled = false;
                    if (MessageView.Show(strMessageText, strMessageButtonText, false))
                        Enabled = true;
                }
                else
                {
                    // Constants.HP_PageType_6 tells the hub link helper to open the forum page.
                    logger.Log(LogLevel.Info, "Invoking IXVEVO Support Forum ={0}", Constants.HP_PageType_6);
                    HubLinks.InvokeHubLinks(Constants.HP_PageType_6);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception occured", ex.Message);
            }
        }

        /// <summary>
        /// Invoke Contact Support
        /// </summary>
        public void InvokeContactSupport()
        {
            try
            {
                // Unlike the troubleshooting and forum handlers, this one records no click before
                // the connectivity check.
                if (!GlobalMethodHandler.IsInternetConnected())
                {
                    string strMessageText = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    string strMessageButtonText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    Enabled = false;
                    if (MessageView.Show(strMessageText, strMessageButtonText, false))
                        Enabled = true;
                }
                else
                {
                    // Constants.HP_PageType_7 tells the hub link helper to open the contact
                    // support page.
                    logger.Log(LogLevel.Info, "Invoking Contact Support ={0}", Constants.HP_PageType_7);
                    HubLinks.InvokeHubLinks(Constants.HP_PageType_7);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception occured", ex.Message);
            }
        }

        /// <summary>
        /// Invoke the install link for the new OS
        /// </summary>
        public void InvokeInstallforCueWin10()
        {
            // Passes false, "NewOS" and an empty string to the SFS URL helper. There is no try
            // block or connectivity check, so a null SFSUrl before view load throws to the caller.
            SFSUrl.InvokeSFSUrl(false, "NewOS", "");
        }


        /// <summary>
        /// to invoke freqeunt question
        /// </summary>
        public void InvokeFrequentQuestion()
        {
            try
            {
                // Records no click and otherwise matches the other hub link handlers: offline
                // shows the message, online opens the page.
                if (!GlobalMethodHandler.IsInternetConnected())
                {
                    string strMessageText = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    string strMessageButtonText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    Enabled = false;
                    if (MessageView.Show(strMessageText, strMessageButtonText, false))
                        Enabled = true;
                }
                else
                {
                    // Constants.HP_PageType_3 tells the hub link helper which page to open.
                    logger.Log(LogLevel.Info, "Invoking FAQ ={0}", Constants.HP_PageType_3);
                    HubLinks.InvokeHubLinks(Constants.HP_PageType_3);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception occured", ex.Message);
            }
        }

        /// <summary>
        /// Quit
        /// </summary>
        public void Quit()
        {
            try
            {
                // Disables the close button first, so it cannot be pressed again while the shell
                // exits.
                IsCloseEnable = false;
                (Application.Current.MainWindow.DataContext as ShellViewModel).Exit();
            }
            catch (Exception ex)
            {
                // If the main window's DataContext is not a ShellViewModel, the as cast yields
                // null and the Exit call throws. Control lands here, re-enables the button, logs
                // the error and shuts the application down directly.
                IsCloseEnable = true;
                logger.Log(LogLevel.Error, "Quit", ex.Message);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Start Over function
        /// </summary>
        public void StartOver()
        {
            // All reset and navigation work happens in the global handler. This view model keeps
            // its own flags and strings until it is loaded again.
            GlobalMethodHandler.PerformStartOver();
        }
    }
}
