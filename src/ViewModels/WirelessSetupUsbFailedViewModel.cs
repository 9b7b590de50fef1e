/*
 * Builds the screen shown after a wireless setup over USB has failed, choosing its texts and
 * buttons from a numeric code. When the view loads, Initialize fills _VSACODES, which maps each
 * known code to a pair of string IDs (reason, solution), and sets the starting visibilities. Only
 * after that does GetUIUpdatebasedonVSAcode read the code from the WirelessSetupUsingUSB instance,
 * resolve the two strings and show the panels and buttons for that code. That order matters
 * because the lookup needs the table. Every button command ends in SetNextView, which publishes a
 * ViewMessage naming the next screen through the event aggregator; SupportCare opens a link
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Common.Controls;
using BrivoDor.Model;
using BrivoDor.Messages;
using BrivoDor.Model.Contracts;
using System.Threading.Tasks;
using NLog;
using BrivoDor.Views;
using System.Text.RegularExpressions;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Screen model whose bound properties each raise a change notification, so the view follows
    /// every visibility or text change made during the code-driven update.
    /// </summary>
    class WirelessSetupUsbFailedViewModel : Screen, IViewModel
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IDeviceManager _discoveryManager;
        /// <summary>
        /// Used only by SetNextView, which publishes navigation messages on the UI thread.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        private string _deviceStatus;
        private string _issue;
        private string _macAdress;
        private string _suggestions;
        private string _solution;
        private string _issuesteps;
        private Visibility _deviceStatusVisibility;
        private Visibility _contactsupportVisibility;
        private Visibility _issueVisibility;
        private Visibility _solutionVisibility;
        private Visibility _wirelessSetupVisibility;
        private Visibility _retryBtnVisibility;
        private Visibility _troubleshootBtnVisibility;
        private Visibility _nextBtnVisibility;
        private Visibility _cancelBtnVisibility;
        private Visibility _issuecollapse;
        private Visibility _issuestepsVisibility;
        /// <summary>
        /// Starts true; SupportCare sets it to false while the no-internet message is open.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// Key is a failure code; Item1 is the string ID of the reason text and Item2 the string ID
        /// of the solution text. It stays null until Initialize runs, so any lookup before that
        /// would fail.
        /// </summary>
        private Dictionary<int, Tuple<String, string>> _VSACODES;

        /// <summary>
        /// Opens the contact-support page in SupportCare, using the page-type constant passed to
        /// InvokeHubLinks.
        /// </summary>
        HPUberHubLinks HubLinks;
        /// <summary>
        /// Text before the "%1" placeholder in code 4's solution string; SupportCareStringSplit
        /// holds the text after it.
        /// </summary>
        private string _supportcarestring;
        private string _supportcarestringsplit;

        public WirelessSetupUsbFailedViewModel(
           IDeviceManager discoveryManager,
           IEventAggregator eventAggregator
       )
        {
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;
            HubLinks = new HPUberHubLinks();
            // Each command ignores its parameter and calls the matching private method.
            ContinueCommand = new RelayCommand((param) => Continue());
            NextCommand = new RelayCommand((param) => Next());
            RetryCommand = new RelayCommand((param) => Retry());
            CancelCommand = new RelayCommand((param) => Cancel());
            SupportCareCommand = new RelayCommand((param) => SupportCare());
            TroubleshootCommand = new RelayCommand((param) => Troubleshoot());
            WirelessSetupCommand = new RelayCommand((param) => WirelessSetup());
        }

        /// <summary>
        /// Returns to the ConnectDevice screen; Retry and Next below follow the same pattern with
        /// their own target view names.
        /// </summary>
        private async void Cancel()
        {
            await SetNextView("ConnectDevice");
        }

        private async void Retry()
        {
            await SetNextView("SearchProgress");
        }

        private async void Next()
        {
            await SetNextView("WirelessSetupUsbVerifyNetwork");
        }

        private void Continue()
        {
        }

        private void SupportCare()
        {
            try
            {
                // With no connection, controls are disabled and a message is shown instead of
                // opening the link.
                if (GlobalMethodHandler.IsInternetConnected() == false)
                {
                    Enabled = false;
                    String lStrMessageview = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    String lStrOkText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    // Enabled is restored only if Show returns true; on any other result it stays
                    // false.
                    if (MessageView.Show(lStrMessageview, lStrOkText, false, string.Empty))
                    {
                        Enabled = true;
                    }
                }
                else
                {
                    logger.Log(LogLevel.Info, "Invoking Contact Support ={0}", Constants.HP_PageType_7);
                    // The link is opened only after the connection check passes.
                    HubLinks.InvokeHubLinks(Constants.HP_PageType_7);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and nothing is rethrown, so a failure here never
                // reaches the command's caller.
                logger.Log(LogLevel.Error, "Exception occured: {0}", ex.Message);
            }
        }

        private async void Troubleshoot()
        {
            await SetNextView("RouterTroubleshooting");
        }

        /// <summary>
        /// Runs in a fixed order: base handling, table setup on a worker thread, the code-driven
        /// update, then screen tracking.
        /// </summary>
        protected override async void OnViewLoaded(object view)
        {
            logger.Log(LogLevel.Info, "OnViewLoaded of WirelessSetupUsbFailed");
            base.OnViewLoaded(view);
            
            // Made visible before the update; codes 600 and 603 collapse it again later.
            WirelessSetupVisibility = Visibility.Visible;
            // Awaited so _VSACODES exists before GetUIUpdatebasedonVSAcode uses it for the lookup.
            await System.Threading.Tasks.Task.Run(() =>
            Initialize());


            // The bool result is not used.
            await GetUIUpdatebasedonVSAcode();
            // Runs after the update, so the "_vsa_code" entry it adds to the local context is
            // already there when the screen is tracked.
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsbFailedView", GlobalDataHandler.LocalContext);
        }

        /// <summary>
        /// Resets all code-dependent visibilities to a baseline, so the update step only has to
        /// switch on what each code needs.
        /// </summary>
        private void Initialize()
        {
            _VSACODES = new Dictionary<int, Tuple<String, string>>();
            _VSACODES.Add(0, new Tuple<string,string> ("HPDU_VSA0_REASON", "HPDU_VSA0_SOL"));
            // Code 4's resolved solution text is later split on "%1" and both halves are read, so
            // this resource needs that placeholder.
            _VSACODES.Add(4, new Tuple<string, string>("HPDU_VSA4_REASON", "HPDU_PRINT_TEST_PAGE_STATIC_4"));
            _VSACODES.Add(100, new Tuple<string, string>("HPDU_VSA100_REASON", "HPDU_VSA100_SOL"));
            _VSACODES.Add(103, new Tuple<string, string>("HPDU_VSA103_REASON", "HPDU_VSA103_SOL"));
            _VSACODES.Add(201, new Tuple<string, string>("HPDU_VSA201_REASON", "HPDU_VSA201_SOL"));
            _VSACODES.Add(203, new Tuple<string, string>("HPDU_VSA203_REASON", "HPDU_VSA203_SOL"));
            _VSACODES.Add(600, new Tuple<string, string>("HPDU_VSA600_REASON", "HPDU_VSA600_SOL"));
            // Code 603 shares code 600's reason ID and has its own solution ID.
            _VSACODES.Add(603, new Tuple<string, string>("HPDU_VSA600_REASON", "HPDU_VSA603_SOL"));
            
            _VSACODES.Add(609, new Tuple<string, string>("HPDU_VSA609_REASON", "HPDU_VSA609_SOL"));

            DeviceStatusVisibility = Visibility.Collapsed;
            ContactSupportVisibility = Visibility.Collapsed;
            IssueVisibility = Visibility.Collapsed;
            SolutionVisibility = Visibility.Collapsed;            
            RetryBtnVisibility = Visibility.Collapsed;
            TroubleshootBtnVisibility = Visibility.Collapsed;
            NextBtnVisibility = Visibility.Collapsed;
            CancelBtnVisibility = Visibility.Collapsed;
            // Overrides the collapse a few lines above, so the issue area starts out visible.
            IssueVisibility = Visibility.Visible;
            IssueStepsVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Called for code 0. Because it is async void, the update step carries on without waiting
        /// for the navigation to finish.
        /// </summary>
        private async void EthernetConnectedInPrinter()
        {
            await SetNextView("WirelessSetupEthernetConnected");
        }

        /// <summary>
        /// Picks the next screen from the selected device. With no device selected, or a missing
        /// driver, it goes to WirelessProtectedSetup; otherwise it goes to WirelessSetup.
        /// </summary>
        private async void WirelessSetup()
        {
            ISelectedDeviceManager dataContext = SelectedDeviceManager.Instance;
            IDevice device = dataContext.SelectedDevice;
            if (device == null || dataContext.IsMissingDriver() == true)
            {
                await SetNextView("WirelessProtectedSetup");
            }
            else
            {
                await SetNextView("WirelessSetup");
            }
        }

        #region Properties

        /// <summary>
        /// Command properties are assigned once in the constructor and bound by the view.
        /// </summary>
        public ICommand ContinueCommand
        {
            get;
            set;
        }

        public ICommand NextCommand
        {
            get;
            set;
        }
        public ICommand RetryCommand
        {
            get;
            set;
        }
        public ICommand CancelCommand
        {
            get;
            set;
        }
        public ICommand SupportCareCommand
        {
            get;
            set;
        }
        
        public ICommand TroubleshootCommand
        {
            get;
            set;
        }
        public ICommand WirelessSetupCommand
        {
            get;
            set;
        }

        public override string DisplayName
        {
            get
            {
                return "WirelessSetupUsbFailed";
            }
        }

        public Visibility CancelBtnVisibility
        {
            get
            {
                return _cancelBtnVisibility;
            }
            set
            {
                _cancelBtnVisibility = value;
                NotifyOfPropertyChange(() => CancelBtnVisibility);
            }
        }
        public Visibility NextBtnVisibility
        {
            get
            {
                return _nextBtnVisibility;
            }
            set
            {
                _nextBtnVisibility = value;
                NotifyOfPropertyChange(() => NextBtnVisibility);
            }
        }
        public Visibility TroubleshootBtnVisibility
        {
            get
            {
                return _troubleshootBtnVisibility;
            }
            set
            {
                _troubleshootBtnVisibility = value;
                NotifyOfPropertyChange(() => TroubleshootBtnVisibility);
            }
        }
        public Visibility RetryBtnVisibility
        {
            get
            {
                return _retryBtnVisibility;
            }
            set
            {
                _retryBtnVisibility = value;
                NotifyOfPropertyChange(() => RetryBtnVisibility);
            }
        }
        public Visibility DeviceStatusVisibility
        {
            get
            {
                return _deviceStatusVisibility;
            }
            set
            {
                _deviceStatusVisibility = value;
                NotifyOfPropertyChange(() => DeviceStatusVisibility);
            }
        }
        public Visibility ContactSupportVisibility
        {
            get
            {
                return _contactsupportVisibility;
            }
            set
            {
                _contactsupportVisibility = value;
                NotifyOfPropertyChange(() => ContactSupportVisibility);
            }
        }
        /// <summary>
        /// Initialize never sets this, so it keeps the default enum value, Visible, until code 4
        /// collapses it.
        /// </summary>
        public Visibility IssueCollapse
        {
            get
            {
                return _issuecollapse;
            }
            set
            {
                _issuecollapse = value;
                NotifyOfPropertyChange(() => IssueCollapse);
            }
        }
        public Visibility IssueVisibility
        {
            get
            {
                return _issueVisibility;
            }
            set
            {
                _issueVisibility = value;
                NotifyOfPropertyChange(() => IssueVisibility);
            }
        }

        public Visibility SolutionVisibility
        {
            get
            {
                return _solutionVisibility;
            }
            set
            {
                _solutionVisibility = value;
                NotifyOfPropertyChange(() => SolutionVisibility);
            }
        }

        public Visibility WirelessSetupVisibility
        {
            get
            {
                return _wirelessSetupVisibility;
            }
            set
            {
                _wirelessSetupVisibility = value;
                NotifyOfPropertyChange(() => WirelessSetupVisibility);
            }
        }

        public object Message { get; set; }
        
        public string Solution
        {
            get
            {
                return _solution;
            }
            set
            {
                _solution = value;
                NotifyOfPropertyChange(() => Solution);
            }
        }

        public string Suggestions
        {
            get
            {
                return _suggestions;
            }
            set
            {
                _suggestions = value;
                NotifyOfPropertyChange(() => Suggestions);
            }
        }      

        public string DeviceStatus
        {
            get
            {
                return _deviceStatus;
            }
            set
            {
                _deviceStatus = value;
                NotifyOfPropertyChange(() => DeviceStatus);
            }
        }
        public string Issue
        {
            get
            {
                return _issue;
            }
            set
            {
                _issue = value;
                NotifyOfPropertyChange(() => Issue);
            }
        }
        public string MacAdress
        {
            get
            {
                return _macAdress;
            }
            set
            {
                _macAdress = value;
                NotifyOfPropertyChange(() => MacAdress);
            }
        }

        public string IssueSteps
        {
            get
            {
                return this._issuesteps;
            }

            set
            {
                this._issuesteps = value;
                this.NotifyOfPropertyChange(() => this.IssueSteps);
            }
        }

        public Visibility IssueStepsVisibility
        {
            get { return _issuestepsVisibility; }
            set
            {
                _issuestepsVisibility = value;
                NotifyOfPropertyChange(() => IssueStepsVisibility);
            }
        }
        /// <summary>
        /// The setter raises a notification even when the value does not change.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                if (value != this._enabled)
                {
                    this._enabled = value;
                }

                this.NotifyOfPropertyChange(() => this.Enabled);
            }
        }

        public string SupportCareString
        {
            get
            {
                return this._supportcarestring;
            }

            set
            {
                this._supportcarestring = value;
                this.NotifyOfPropertyChange(() => this.SupportCareString);
            }
        }

        public string SupportCareStringSplit
        {
            get
            {
                return this._supportcarestringsplit;
            }

            set
            {
                this._supportcarestringsplit = value;
                this.NotifyOfPropertyChange(() => this.SupportCareStringSplit);
            }
        }
        #endregion

        #region LocalFunctions
        /// <summary>
        /// Wraps the view name in a ViewMessage and publishes it on the UI thread; the awaiting
        /// methods finish once publishing completes.
        /// </summary>
        private async Task SetNextView(string nextView)
        {
            var viewMessage = new ViewMessage { NextView = nextView };
            await _eventAggregator.PublishOnUIThreadAsync(viewMessage);
        }
        /// <summary>
        /// Runs the whole update on a worker thread. The lambda's true is not passed out; the
        /// awaited task itself returns false once the work is done.
        /// </summary>
        private async Task<bool> GetUIUpdatebasedonVSAcode()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // Default status text; code 103 replaces it later.
                DeviceStatus = GlobalMethodHandler.GetStringFromID("HPDU_WIRELESS_SETUP_FAILED_JOIN");
                DeviceStatusVisibility = Visibility.Visible;

                // -1 stands for "no code" here and leads to the generic failure branch.
                int VsaCode = -1;
                VsaCode = WirelessSetupUsingUSB.GetInstance.VSACode;
                logger.Log(LogLevel.Info, "VSA Code = {0} ", VsaCode);
                // Recorded before any branching, so -1 is stored as well.
                GlobalDataHandler.AddDataToLocalContext("_vsa_code",VsaCode.ToString());
                if (VsaCode != -1)
                {
                    // The out argument overwrites this. If the code is not in the table, Issue and
                    // Solution keep their earlier values, which are null on first load.
                    Tuple<string, string> lvsastring = new Tuple<string, string>("", "");

                    // Every table key also has its own case in the switch below, so only codes
                    // missing from the table reach default.
                    if (_VSACODES.TryGetValue(VsaCode, out lvsastring))
                    {
                        Issue = GlobalMethodHandler.GetStringFromID(lvsastring.Item1);
                        IssueVisibility = Visibility.Visible;
                        Solution = GlobalMethodHandler.GetStringFromID(lvsastring.Item2);
                    }

                    switch (VsaCode)
                    {
                        case 0:
                            // Code 0 navigates away without changing any visibility.
                            EthernetConnectedInPrinter();
                            break;
                        case 4:
                            ContactSupportVisibility = Visibility.Visible;
                            SolutionVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            IssueCollapse = Visibility.Collapsed;
                            // Only the first two pieces are used. For example, a solution "Call %1
                            // now" gives SupportCareString "Call " and SupportCareStringSplit "
                            // now"; any text after a second "%1" is dropped.
                            string[] SplitString1 = Solution.Split(new string[] { "%1" }, StringSplitOptions.None);
                            SupportCareString = SplitString1[0];
                            SupportCareStringSplit = SplitString1[1];
                            break;

                        case 100:
                            CancelBtnVisibility = Visibility.Visible;
                            RetryBtnVisibility = Visibility.Visible;
                            TroubleshootBtnVisibility = Visibility.Visible;
                            SolutionVisibility = Visibility.Visible;
                            // Read from a static member, not from the instance that supplied the
                            // code.
                            MacAdress = WirelessSetupUsingUSB.MacAddressOfPrinter;
                            // Neither "%" nor "1" is special in a regex, so this splits on the
                            // literal text. For example, Issue "Printer %1 not found" with address
                            // M becomes "Printer : M not found".
                            string[] myString = Regex.Split(Issue, "%1");
                            Issue = myString[0] + ": " + MacAdress + myString[1];
                            IssueSteps = GlobalMethodHandler.GetStringFromID("HPDU_VSA100_STEP");
                            IssueStepsVisibility = Visibility.Visible;
                            break;
                        case 103:
                            SolutionVisibility = Visibility.Visible;
                            IssueVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            RetryBtnVisibility = Visibility.Visible;
                            // Replaces the status text set at the top of the update.
                            DeviceStatus = GlobalMethodHandler.GetStringFromID("HPDU_WIRELESS_SETUP_FAILED_TO_GET_IP");
                            break;
                        case 201:
                            SolutionVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            break;
                        case 203:
                            SolutionVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            break;
                        case 600:
                            SolutionVisibility = Visibility.Visible;
                            TroubleshootBtnVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            NextBtnVisibility = Visibility.Visible;
                            WirelessSetupVisibility = Visibility.Collapsed;
                            // Codes 600 and 603 set identical visibilities and step text; they
                            // differ only in the solution ID taken from the table.
                            IssueSteps = GlobalMethodHandler.GetStringFromID("HPDU_VSA603_STEP");
                            IssueStepsVisibility = Visibility.Visible;
                            break;
                        case 603:
                            SolutionVisibility = Visibility.Visible;
                            TroubleshootBtnVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            NextBtnVisibility = Visibility.Visible;
                            WirelessSetupVisibility = Visibility.Collapsed;
                            IssueSteps = GlobalMethodHandler.GetStringFromID("HPDU_VSA603_STEP");
                            IssueStepsVisibility = Visibility.Visible;
                            break;

                        case 609:
                            SolutionVisibility = Visibility.Visible;
                            TroubleshootBtnVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            // Code 609 reuses code 100's step text but shows no Retry button.
                            IssueSteps = GlobalMethodHandler.GetStringFromID("HPDU_VSA100_STEP");
                            IssueStepsVisibility = Visibility.Visible;
                            break;
                        default:
                            // Codes not in the table get the generic failure text with only Cancel
                            // offered, overwriting whatever the failed lookup left in Issue.
                            Issue = GlobalMethodHandler.GetStringFromID("HPDU_VSA_FAILURE");
                            IssueVisibility = Visibility.Visible;
                            CancelBtnVisibility = Visibility.Visible;
                            break;
                    }
                }
                else
                {
                    // Same outcome as the default case, applied when no code was available.
                    Issue = GlobalMethodHandler.GetStringFromID("HPDU_VSA_FAILURE");
                    IssueVisibility = Visibility.Visible;
                    CancelBtnVisibility = Visibility.Visible;
                }                
                return true;
            });

            return false;
        }

        #endregion
    }
}
