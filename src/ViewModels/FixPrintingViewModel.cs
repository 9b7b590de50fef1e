/*
 * Drives the print-troubleshooting screen. When the view loads, it reads a diagnosis object, the
 * selected device and a cancellation source from Message, subscribes to the diagnosis object's
 * DiagnoseChanged event, and shows the item that matches the device manager's NextDiagnoseState.
 * The current item's MessageType acts as the screen state: UpdateDiagnoseResult and
 * UpdateDiagnoseResultForTestPrintType write it together with button labels and enable flags, and
 * TestPrint (the general button) and Skip branch on it to choose the next state or another view.
 * ResetDiagnoseButtons runs before each new state so that only the buttons that state turns on
 * stay enabled. Navigation always goes through SetNextView, which publishes a ViewMessage on the
 * UI thread.
 */
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Screen provides the activation lifecycle used below (OnViewLoaded, OnDeactivate) and
    /// NotifyOfPropertyChange, which every bound property calls so the view refreshes.
    /// </summary>
    public class FixPrintingViewModel : Screen, Common.Contracts.IViewModel
    {
        /// <summary>
        /// FixPrinting
        /// </summary>
        private FixPrinting _fixPrinting = null;
        /// <summary>
        /// List of printDiagnoseItems
        /// </summary>
        private List<PrintDiagnoseItem> _printDiagnoseItems = null;
        /// <summary>
        /// Set once in the constructor and used only by SetNextView to publish navigation messages.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Stores the CurrentItem
        /// </summary>
        private PrintDiagnoseItem _currentItem;
        /// <summary>
        /// Progressbar value
        /// </summary>
        private int _progress = 0;
        /// <summary>
        /// Filled from the second element of the context array in OnViewLoaded; PreviousView passes
        /// it back as context to FindAndFixOption.
        /// </summary>
        private HPDevice _selectedDevice = null;
        /// <summary>
        /// Third element of the context array; OnDeactivate cancels it when the screen is left
        /// while Back is disabled.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource = null;
        /// <summary>
        /// TestPrint Button Enable Status
        /// </summary>
        private bool _IsTestPrintEnable;
        /// <summary>
        /// Skip Button Enable Status
        /// </summary>
        private bool _IsSkipEnable;
        /// <summary>
        /// Next Button Enable Status
        /// </summary>
        private bool _IsNextEnable;
        /// <summary>
        /// General Button Enable Status
        /// </summary>
        private bool _IsGeneralButtonEnable;
		/// <summary>
		/// _IsOnlineHelpEnable
		/// </summary>
		private bool _IsOnlineHelpEnable;
        /// <summary>
        /// _IsOfflineHelpEnable
        /// </summary>
        private bool _IsOfflineHelpEnable;
        /// <summary>
        /// _IsPrinting
        /// </summary>
        private bool _IsPrinting = false;
        /// <summary>
        /// _IsEvaluatePrintEnable
        /// </summary>
        private bool _IsEvaluatePrintEnable;
        /// <summary>
        /// Stores the WaitDialog activation
        /// </summary>
        private bool _showWaitDialog = false;
        /// <summary>
        /// Taken from SelectedDeviceManager.Instance on view load. Its NextDiagnoseState decides
        /// which item is shown, and PreviousView resets that state to RECOMMENDED_UPDATES.
        /// </summary>
        ISelectedDeviceManager _selDeviceManger = null;
        /// <summary>
        /// Picks the case run by UpdateDiagnoseResultForTestPrintType; every caller assigns it just
        /// before calling that method.
        /// </summary>
        TEST_PRINT_TYPE _testPrintType;
        /// <summary>
        /// Maps a diagnose state to the string ID of the issue text shown when that state was
        /// auto-fixed; filled by CreatePrintIssueMap and read by ShowBullettedListForAutofix.
        /// </summary>
        private Dictionary<Common.DIAGNOSE_STATE, string> _PrintIssueDictionary = null;
        /// <summary>
        /// Bulleted list of auto-fixed issues rebuilt by ShowBullettedListForAutofix. It is null
        /// until the first build, and ShowTestPrintItems reads that as an empty summary.
        /// </summary>
        StringBuilder _autofixSummary = null;
        /// <summary>
        /// Text before the %1 marker of the current description, or the whole description when
        /// there is no marker.
        /// </summary>
        private String _errDescpLeft = string.Empty;
        /// <summary>
        /// Text after the %1 marker; empty when the description has no marker.
        /// </summary>
        private String _errDescpRight = string.Empty;
        /// <summary>
        /// Link caption shown between the two description parts; empty when there is no marker.
        /// </summary>
        private String _linkMsg = string.Empty;
        private bool _canCancel = true;
        /// <summary>
        /// Besides enabling the Back button, this flag tells OnDeactivate whether work is still
        /// running and must be cancelled.
        /// </summary>
        private bool _isBackButtonEnabled = false;
        /// <summary>
        /// Caption of the general button; each state sets it to the action that TestPrint will take
        /// for that state's MessageType.
        /// </summary>
        private String _GeneralButtonValue = string.Empty;
        /// <summary>
        /// Caption of the Skip button; Skip compares it with the no-print text to decide whether to
        /// call NoPrint.
        /// </summary>
        private String _skipButtonValue = string.Empty;
        /// <summary>
        /// Passed to the evaluate-print dialogs opened by EvaluatePrint.
        /// </summary>
        IDeviceManager _deviceManager;
        /// <summary>
        /// Name of the internal page to print in the print-quality step. It is chosen in the
        /// NO_PRINT case and passed to PrintQualityPage; if it is still empty there, the flow ends
        /// at FinishScreen.
        /// </summary>
        string _strInternalTestPrintService = string.Empty;
        /// <summary>
        /// Set by states that offer a hub link; GotoCustomerCare opens it only when the current
        /// item has an empty error code.
        /// </summary>
        string _hublinkPageType;
        /// <summary>
        /// Set when Skip is pressed on the sharing power-cycle screen. Later, after sharing is
        /// reverted or required software is skipped, it sends the user straight to FinishScreen
        /// instead of back to evaluate print.
        /// </summary>
        bool _isPressedSkipFromPowerCycleScreen;
        /// <summary>
        /// Only wires each button command to its handler; the diagnosis data arrives later through
        /// Message in OnViewLoaded, so no handler can run usefully before the view is loaded.
        /// </summary>
        public FixPrintingViewModel(IEventAggregator eventAggregator, IDeviceManager deviceManager)
        {
            _eventAggregator = eventAggregator;
            _deviceManager = deviceManager;
            BackCommand = new RelayCommand(param => PreviousView());
            SkipCommand = new RelayCommand(param => Skip());
            GeneralButtonCommand = new RelayCommand(param => TestPrint());
            NextCommand = new RelayCommand(param => Next());
            EvaluatePrintCommand = new RelayCommand(param => EvaluatePrint());
            OnlineHelpCommand = new RelayCommand(param => OnlineHelp());
            OfflineHelpCommand = new RelayCommand(param => OfflineHelp());
            CustomerCareCommand = new RelayCommand(param => GotoCustomerCare());
        }

        /// <summary>
        /// If the current item has an error code, opens the support URL for the issue that the
        /// diagnosis object maps it to. If the code is empty, it opens the hub link stored by the
        /// last state that set _hublinkPageType, if there is one.
        /// </summary>
        private void GotoCustomerCare()
        {
            string errCode = CurrentItem.ErrorCode;
            if (string.Empty != errCode)
            {
                string urlData = _fixPrinting.GetIssueForSFSUrl(errCode);
                SFSUrlManager manager = new SFSUrlManager();
                // For the device-manager restart error, the page name is fixed and the mapped
                // issue goes as the third argument; for any other code, the mapped issue itself is
                // passed as the page.
                if (errCode == Common.ErrorCodes.ERR_DEVMGR_RESTART_NEEDED)
                {
                    manager.InvokeSFSUrl(false, "DeviceManagerError", urlData);
                }
                else
                {
                    manager.InvokeSFSUrl(false, urlData, string.Empty);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_hublinkPageType))
                {
                    HPUberHubLinks hubLinks = new HPUberHubLinks();
                    hubLinks.InvokeHubLinks(_hublinkPageType);
                }
            }
        }
        /// <summary>
        /// Builds a string ID by adding the error code to a prefix and shows the looked-up text in
        /// a modal dialog. For example, code E1 becomes HPDU_TROUBLESHOOT_STEPS_E1. The scanner
        /// feeder jam code takes the HPDU_ADF_ prefix instead.
        /// </summary>
        private void OfflineHelp()
        {
            string offlineHelpText = string.Empty;
            string issueID = string.Empty;
            string errorCode = CurrentItem.ErrorCode;
            if (errorCode != Common.ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM)
            {
                issueID = "HPDU_TROUBLESHOOT_STEPS_" + errorCode;
            }
            else
            {
                issueID = "HPDU_ADF_TROUBLESHOOT_STEPS_" + errorCode;
            }
            offlineHelpText = GlobalMethodHandler.GetStringFromID(issueID);
            // The resource text stores line breaks as a backslash followed by n; they are turned
            // into real CRLF breaks before the dialog shows them.
            offlineHelpText = offlineHelpText.Replace("\\n", "\r\n");
            IWindowManager winManager = new WindowManager();
            winManager.ShowDialog(new DeviceStatusTroubleShootViewModel(offlineHelpText));
        }
        /// <summary>
        /// Records the click, logs the error code and the issue the diagnosis object maps it to,
        /// and opens the support URL on the DeviceStatus page.
        /// </summary>
        private void OnlineHelp()
        {
            GlobalMethodHandler.TrackHyperLinkClick(DisplayName + "View", "OnlineHelp");
            logger.Log(NLog.LogLevel.Info, "Invoking Online Help with Error Code ={0}", CurrentItem.ErrorCode);
            string urlData = _fixPrinting.GetIssueForSFSUrl(CurrentItem.ErrorCode);
            SFSUrlManager manager = new SFSUrlManager();
            logger.Log(NLog.LogLevel.Info, "Invoking Online Help with Issue ={0}", urlData);
            manager.InvokeSFSUrl(false, "DeviceStatus", urlData);
        }
        /// <summary>
        /// Shows the evaluate-print dialog modally. The dialogs report the user's choice through
        /// global flags, which are read here and cleared so they don't affect the next visit.
        /// </summary>
        private void EvaluatePrint()
        {
            IWindowManager newEvaluateWindowManager = new WindowManager();
            newEvaluateWindowManager.ShowDialog(new EvaluatePrintViewModel(_deviceManager));
            // Next in the first dialog opens the guidance dialog right after it closes.
            if (GlobalDataHandler.IsNextClickedFromEvaluatePrint)
            {
                GlobalDataHandler.IsNextClickedFromEvaluatePrint = false;
                newEvaluateWindowManager.ShowDialog(new EvaluatePrintGuidanceViewModel(_deviceManager));
            }
            // Print again forces message type 4 and turns the evaluate and next buttons off, so
            // TestPrint takes its type-4 branch and DoTestPrint prints and counts progress again.
            if (GlobalDataHandler.IsPrintAgainClicked)
            {
                GlobalDataHandler.IsPrintAgainClicked = false;
                CurrentItem.MessageType = 4;
                IsEvaluatePrintEnable = false;
                IsNextEnable = false;
                TestPrint();
            }
        }
        /// <summary>
        /// Always ends the flow at FinishScreen, whatever the current state.
        /// </summary>
        private void Next()
        {
            SetNextView("FinishScreen");
        }
        /// <summary>
        /// Skip button handler. It first disables Back and resets all buttons, then the current
        /// MessageType picks the next state. The one exception is a skip caption equal to the
        /// no-print text, which only the EVALUATE_PRINT state sets: that label sends control to
        /// NoPrint whatever the message type.
        /// </summary>
        private async void Skip()
        {
            IsBackButtonEnabled = false;
            ResetDiagnoseButtons();
            // Read before any branch changes CurrentItem.MessageType, so every comparison below
            // uses the state the user actually saw.
            int msgType = _currentItem.MessageType;
            if (SkipButtonValue == GlobalMethodHandler.GetStringFromID("HPDU_NO_PRINT_BUTTON"))
            {
                NoPrint();
            }
            else
            {
                // Type 3 ends the flow when the current item is the test-page item; on any other
                // item, the diagnosis object performs its skip for that step.
                if (3 == msgType)
                {
                    if (CurrentItem.DiagnoseState == Common.DIAGNOSE_STATE.TEST_PAGE)
                    {
                        SetNextView("FinishScreen");
                    }
                    else
                    {
                        await _fixPrinting.PerformSkip();
                    }
                }
                else if (4 == msgType || 14 == msgType)
                {
                    SetNextView("FinishScreen");
                }
                else if ((Int32)TESTPRINT_OTHER_ISSUES.INSTALL_UPDATES == msgType)
                {
                    if (_fixPrinting.IsLocationFourUpdatesAvailable())
                    {
                        _testPrintType = TEST_PRINT_TYPE.INSTALL_UPDATES;
                    }
                    else
                    {
                        _testPrintType = TEST_PRINT_TYPE.NO_PRINT;
                    }
                    UpdateDiagnoseResultForTestPrintType();
                }
                else if ((Int32)TESTPRINT_OTHER_ISSUES.PQ_PRINTED_OR_NOT == msgType)
                {
                    // Dirtypowerup allows one No answer to the print-quality question to lead to
                    // PQ_NOT_PRINTED, which prints a test page again. A second No leads to the
                    // contact dialog.
                    if (!_fixPrinting.Dirtypowerup)
                    { 
                        _fixPrinting.Dirtypowerup = true;
                        _testPrintType = TEST_PRINT_TYPE.PQ_NOT_PRINTED;
                        UpdateDiagnoseResultForTestPrintType();
                    }
                    else
                    {
                        _testPrintType = TEST_PRINT_TYPE.CONTACT_HP_DIALOG;
                        UpdateDiagnoseResultForTestPrintType();
                    }
                }
                else if ((Int32)OtherIssuesScreen.CONTACT_HP_DIALOG == msgType)
                {
                }
                else if ((Int32)REIN_SCREENS.NETWORK_ONOFF_SCREEN == msgType)
                {
                    // Remembered so that the sharing-off screen and the required-software step
                    // later end at FinishScreen.
                    _isPressedSkipFromPowerCycleScreen = true;
                    _testPrintType = TEST_PRINT_TYPE.TURN_DEVICE_SHARING_OFF;
                    UpdateDiagnoseResultForTestPrintType();
                }
                else if ((Int32)TESTPRINT_OTHER_ISSUES.INSTALL_REQUIRED_SW == msgType)
                {
                    // Clears the stored previous network values on the selected device details
                    // before the flow continues or finishes.
                    GlobalDataHandler.SelectedDeviceDetails.PreviousFPS = String.Empty;
                    GlobalDataHandler.SelectedDeviceDetails.PreviousNC = String.Empty;
                    GlobalDataHandler.SelectedDeviceDetails.PreviousND = String.Empty;
                    GlobalDataHandler.SelectedDeviceDetails.PreviousNwName = String.Empty;
                    // When Skip was pressed earlier on the power-cycle screen, the flow ends here
                    // instead of returning to evaluate print.
                    if (_isPressedSkipFromPowerCycleScreen)
                    {
                        SetNextView("FinishScreen");
                        return;
                    }
                    _testPrintType = TEST_PRINT_TYPE.EVALUATE_PRINT;
                    UpdateDiagnoseResultForTestPrintType();
                }
                else if (24 == msgType)
                {
                    SetNextView("FinishScreen");
                }
                else
                {
                    await _fixPrinting.PerformSkip();
                    UpdateDiagnoseResult();
                }
          }
            
        }

        #region Properties
        /// <summary>
        /// Readonly PrintDiagnoseItems collection
        /// </summary>
        public ICollection<PrintDiagnoseItem> PrintDiagnoseCollection
        {
            // Returns the live list, not a copy. It is null before the view loads and after
            // PreviousView.
            get { return _printDiagnoseItems; }
        }
        /// <summary>
        /// TestPrint Command
        /// </summary>
        public ICommand GeneralButtonCommand { get; set; }
        /// <summary>
        /// Restart Command
        /// </summary>
        public ICommand RestartCommand { get; set; }
        /// <summary>
        /// Evaluate Print Command
        /// </summary>
        public ICommand EvaluatePrintCommand { get; set; }
        /// <summary>
        /// Online Help Commnad
        /// </summary>
        public ICommand OnlineHelpCommand { get; set; }
        /// <summary>
        /// Offline Help Commnad
        /// </summary>
        public ICommand OfflineHelpCommand { get; set; }
        /// <summary>
        /// Back Button Command
        /// </summary>
        public ICommand BackCommand { get; set; }
        /// <summary>
        /// Skip Button Command
        /// </summary>
        public ICommand SkipCommand { get; set; }
        /// <summary>
        /// Next Button Command
        /// </summary>
        public ICommand NextCommand { get; set; }
        /// <summary>
        /// AutoFix MoreInfo Button Command
        /// </summary>
        public ICommand MoreInfoCommand { get; set; }
        public ICommand CustomerCareCommand { get; set; }
        public object Message { get; set; }
        /// <summary>
        /// A fixed name that also serves as the prefix of tracked click names, for example
        /// FixPrintingView.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "FixPrinting";
            }
        }
        /// <summary>
        /// Get or Set the Selected device to Diagonse the Print Issue
        /// </summary>
        public HPDevice SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }
        /// <summary>
        /// Get or Set the ProgressBar value
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }
        /// <summary>
        /// Get or Set the CanCancel
        /// </summary>
        public bool CanCancel
        {
            get
            {
                return _canCancel;
            }
            set
            {
                _canCancel = value;
                NotifyOfPropertyChange(() => CanCancel);
            }
        }
        /// <summary>
        /// Get or Set the CurrentItem
        /// </summary>
        public PrintDiagnoseItem CurrentItem
        {
            get
            {
                return _currentItem;
            }
            // The new item must not be null, because ShowHyperLynkDescription reads its
            // description before the change is announced.
            set
            {
                _currentItem = value;
				ShowHyperLynkDescription();
                NotifyOfPropertyChange(() => CurrentItem);
            }
        }

		/// <summary>
		/// Splits a description that contains the %1 marker into the text before it, a customer
		/// care link and the text after it. For example, 'Call %1 today' gives left 'Call ' and
		/// right ' today'. Only the first two parts are shown, so any text after a second marker
		/// does not appear.
		/// </summary>
		private void ShowHyperLynkDescription()
		{
			if (ContainsHyperLink(_currentItem.DiagnoseResultDescription))
			{
				string[] stringSeparators = new string[] { "%1" };
				string[] result = _currentItem.DiagnoseResultDescription.Split(stringSeparators, StringSplitOptions.None);
				ErrorDescriptionLeft = result[0];
				ErrorDescriptionRight = result[1];
				LinkMessage = GlobalMethodHandler.GetStringFromID("HPDU_HP_CUSTOMER_CARE");
			}
			else
			{
				ErrorDescriptionLeft = _currentItem.DiagnoseResultDescription;
				ErrorDescriptionRight = string.Empty;
				LinkMessage = string.Empty;
			}
		}
        public string ErrorDescriptionLeft
        {
            get
            {
                return _errDescpLeft;
            }
            set
            {
                _errDescpLeft = value;
                NotifyOfPropertyChange(() => ErrorDescriptionLeft);
            }
        }
        public string ErrorDescriptionRight
        {
            get
            {
                return _errDescpRight;
            }
            set
            {
                _errDescpRight = value;
                NotifyOfPropertyChange(() => ErrorDescriptionRight);
            }
        }
        public string LinkMessage
        {
            get
            {
                return _linkMsg;
            }
            set
            {
                _linkMsg = value;
                NotifyOfPropertyChange(() => LinkMessage);
            }
        }


		/// <summary>
		/// Raises a change only when the value actually differs.
		/// </summary>
		public bool IsBackButtonEnabled
		{
			get
			{
				return _isBackButtonEnabled;
			}
			set
			{
				if (value != _isBackButtonEnabled)
				{
					_isBackButtonEnabled = value;
					NotifyOfPropertyChange(() => IsBackButtonEnabled);
				}
			}
		}
       
		/// <summary>
		/// Get or Set the TestPrint Button Enable Status
		/// </summary>
		public bool IsTestPrintEnable
		{
			get
			{
				return _IsTestPrintEnable;
			}
			set
			{
				_IsTestPrintEnable = value;
				NotifyOfPropertyChange(() => IsTestPrintEnable);
			}
		}
		/// <summary>
		/// Get or Set the Skip Button Enable Status
		/// </summary>
		public bool IsSkipEnable
		{
			get
			{
				return _IsSkipEnable;
			}
			set
			{
				_IsSkipEnable = value;
				NotifyOfPropertyChange(() => IsSkipEnable);
			}
		}
		/// <summary>
		/// Get or Set the General Button Enable Status
		/// </summary>
		public bool IsGeneralButtonEnable
		{
			get
			{
				return _IsGeneralButtonEnable;
			}
			set
			{
				_IsGeneralButtonEnable = value;
				NotifyOfPropertyChange(() => IsGeneralButtonEnable);
			}
		}


		/// <summary>
		/// Get or Set the _GeneralButtonValue
		/// </summary>
		public string GeneralButtonValue
		{
			get
			{
				return _GeneralButtonValue;
			}
			set
			{
				_GeneralButtonValue = value;
				NotifyOfPropertyChange(() => GeneralButtonValue);
			}
		}
		/// <summary>
		/// Get or Set the Online Help Button Enable Status
		/// </summary>
		public bool IsOnlineHelpEnable
		{
			get
			{
				return _IsOnlineHelpEnable;
			}
			set
			{
				_IsOnlineHelpEnable = value;
				NotifyOfPropertyChange(() => IsOnlineHelpEnable);
			}
		}
		/// <summary>
		/// Get or Set the _IsOfflineHelpEnable
		/// </summary>
		public bool IsOfflineHelpEnable
		{
			get
			{
				return _IsOfflineHelpEnable;
			}
			set
			{
				_IsOfflineHelpEnable = value;
				NotifyOfPropertyChange(() => IsOfflineHelpEnable);
			}
		}
        /// <summary>
        /// Get or Set IsPrinting status
        /// </summary>
        public bool IsPrinting
        {
            // True only while DoTestPrint is running its timed progress loop.
            get
            {
                return _IsPrinting;
            }
            set
            {
                _IsPrinting = value;
                NotifyOfPropertyChange(() => IsPrinting);
            }
        }

        /// <summary>
        /// Get or Set the Skip Button value
        /// </summary>
        public String SkipButtonValue
        {
            get
            {
                return _skipButtonValue;
            }
            set
            {
                _skipButtonValue = value;
                NotifyOfPropertyChange(() => SkipButtonValue);
            }
        }

        /// <summary>
        /// Get or Set the Next Button Enable Status
        /// </summary>
        public bool IsNextEnable
		{
			get
			{
				return _IsNextEnable;
			}
			set
			{
				_IsNextEnable = value;
				NotifyOfPropertyChange(() => IsNextEnable);
			}
		}
		/// <summary>
		/// Get or Set the Evaluate Print Button Enable Status
		/// </summary>
		public bool IsEvaluatePrintEnable
		{
			get
			{
				return _IsEvaluatePrintEnable;
			}
			set
			{
				_IsEvaluatePrintEnable = value;
				NotifyOfPropertyChange(() => IsEvaluatePrintEnable);
			}
		}
        /// <summary>
        /// Stores the WaitDialog activation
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
                NotifyOfPropertyChange(() => ShowWaitDialog);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        public override void TryClose(bool? dialogResult = null)
        {
            base.TryClose(dialogResult);
        }
        /// <summary>
        /// Loads the context on a worker thread. Message must be an object array that holds the
        /// diagnosis object, the device and the cancellation source, in that order. With a
        /// diagnosis object present, it subscribes to DiagnoseChanged and draws the first state.
        /// After the await, Back is enabled if the shown item failed.
        /// </summary>
        protected async override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            BrivoDor.Common.GlobalMethodHandler.TrackScreenDiaplayed("FixPrintingView");
            ShowWaitDialog = false;

			IsBackButtonEnabled = false;
            await Task.Run(() =>
            {
                _selDeviceManger = SelectedDeviceManager.Instance;
                Object[] contextData = Message as object[];
                // The as casts leave _fixPrinting null when the first element is not a
                // FixPrinting, and the check below then skips all diagnosis setup.
                _fixPrinting = contextData[0] as FixPrinting;
                SelectedDevice = contextData[1] as HPDevice;
                _cancelTokenSource = (CancellationTokenSource)contextData[2];
                CreatePrintIssueMap();
                // The skip caption starts as the plain skip text; EVALUATE_PRINT later replaces it
                // with the no-print text that Skip tests for.
                SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_SKIP");
                if (_fixPrinting != null)
                {
                    _printDiagnoseItems = _fixPrinting.GetPrinterDiagnoseCollection();
                    NotifyOfPropertyChange(() => PrintDiagnoseCollection);
                    // PreviousView removes this subscription before it disposes the diagnosis
                    // object.
                    _fixPrinting.DiagnoseChanged += _fixPrinting_DiagnoseChanged;
                    // Default test print type, in place before any test print step has run.
                    _testPrintType = TEST_PRINT_TYPE.EVALUATE_PRINT;
                    UpdateDiagnoseResult();
                }
            });
            if (CurrentItem != null)
            {
                if (CurrentItem.DiagnoseStatus == StatusOptions.Failed)
                {
                    IsBackButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Maps nine diagnose states to issue text IDs. If an item with a successful autofix has a
        /// state missing from this map, the dictionary indexer in ShowBullettedListForAutofix
        /// throws KeyNotFoundException.
        /// </summary>
        private void CreatePrintIssueMap()
        {
            _PrintIssueDictionary = new Dictionary<Common.DIAGNOSE_STATE, string>();
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.RECOMMENDED_UPDATES] = "HPDU_AUTOFIX_UPDATES";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.PRINT_SPOOLER] = "HPDU_AUTOFIX_PRINT_SPOOLER";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.DRIVER_CHECK] = "HPDU_AUTOFIX_DRIVER_CHECK";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.STATUS_CHECK] = "HPDU_AUTOFIX_DEVICE_STATUS";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.DEVICE_MANAGER] = "HPDU_AUTOFIX_DEVICE_MANAGER";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.DEVICE_ONLINE] = "HPDU_AUTOFIX_DEVICE_ONLINE";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.PRINT_QUEUE] = "HPDU_AUTOFIX_PRINT_QUEUE";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.PORT_MATCH] = "HPDU_AUTOFIX_PORT_MATCH";
            _PrintIssueDictionary[Common.DIAGNOSE_STATE.DEVICE_CONFLICTS] = "HPDU_AUTOFIX_DEVICE_CONFLICTS";
        }


        /// <summary>
        /// Redraws the screen for NextDiagnoseState. When that state is the test page, the last
        /// item is shown with either the power-cycle sharing prompt or the summary of finished
        /// checks. Otherwise, the item's MessageType chooses the general button caption and which
        /// of Skip, online help and offline help are enabled. Any exception is caught here, which
        /// leaves the buttons as ResetDiagnoseButtons set them.
        /// </summary>
        private void UpdateDiagnoseResult()
        {
            try
            {
                ResetDiagnoseButtons();
                // Makes the item with the matching state current. If no item matches, CurrentItem
                // keeps its previous value.
                SetCurrentPrintDiagnoseitem(_selDeviceManger.NextDiagnoseState);

                // IsTestPrintNext also switches CurrentItem to the last item when it returns true.
                if (IsTestPrintNext())
                {
                    IsBackButtonEnabled = true;
                    if (_fixPrinting.ShowPowerCyclePrinter())
                    {
                        // With type NETWORK_ONOFF_SCREEN, the general button prints a test page
                        // and moves to the sharing-off question, while Skip goes to sharing-off
                        // and marks the flow to finish later.
                        CurrentItem.MessageType = (Int32)REIN_SCREENS.NETWORK_ONOFF_SCREEN;
                        CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_ON_TEXT_4");
                        var description = GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_ON_TEXT_5");
                        SetDiagnoseDescription(description);
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_1");
                        CurrentItem.DiagnoseStatus = StatusOptions.InProgress;
                        IsGeneralButtonEnable = true;
                        IsSkipEnable = true;
                    }
                    else
                    {
                        ShowTestPrintItems();
                    }

                }
                else
                {
                    int msgType = CurrentItem.MessageType;
                    if (1 == msgType)
                    {
						// For type 1 after a restart, the repeat-fails text is shown and only Skip
						// is enabled; without a restart, the general button is enabled too.
						if (GlobalDataHandler.Restart == true)
						{
							String resString = GlobalMethodHandler.GetStringFromID(
								"HPDU_DIAG_MAIN_REPEAT_FAILS_1");
							SetDiagnoseDescription(resString);
						}
						else
						{
							GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_4");
							IsGeneralButtonEnable = true;
						}
                        IsSkipEnable = true;
                    }
                    else if (3 == msgType)
                    {
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_2");
                        IsGeneralButtonEnable = true;
                        IsSkipEnable = true;
                    }
                    else if (2 == msgType)
                    {
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_3");
                        IsGeneralButtonEnable = true;
                    }
                    else if ((Int32)OTHER_PRINT_ISSUE.USE_WEP_UTILITY == msgType)
                    {
                        _hublinkPageType = Constants.HP_PageType_1;
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_2");
                        IsGeneralButtonEnable = true;
                        IsSkipEnable = true;
                    }
                    else if (11 == msgType)
                    {
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                        IsGeneralButtonEnable = true;
                        IsSkipEnable = true;
                        IsOnlineHelpEnable = true;
                    }
                    else if (13 == msgType)
                    {
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                        IsGeneralButtonEnable = true;
                        IsSkipEnable = true;
                        IsOnlineHelpEnable = true;
                    }
                    else if (12 == msgType)
                    {
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                        IsGeneralButtonEnable = true;
                        IsSkipEnable = true;
                        IsOnlineHelpEnable = true;
                        IsOfflineHelpEnable = true;
                        // For type 12, offline help is turned on but then turned off again for
                        // multifunctional devices.
                        if (DeviceType.Multifunctional == SelectedDevice.DeviceType)
                        {
                            IsOfflineHelpEnable = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Do Nothing....
            }
        }

        /// <summary>
        /// A linear search by state in which the first match wins. It also enables Back when that
        /// item has failed.
        /// </summary>
        private void SetCurrentPrintDiagnoseitem(BrivoDor.Common.DIAGNOSE_STATE diagState)
        {
            foreach (PrintDiagnoseItem item in _printDiagnoseItems)
            {
                if (item.DiagnoseState == diagState)
                {
                    CurrentItem = item;
                    if(CurrentItem.DiagnoseStatus == StatusOptions.Failed)
					{
						IsBackButtonEnabled = true;
					}
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the singleton directly; _selDeviceManger holds the same
        /// SelectedDeviceManager.Instance. It expects a non-empty list whose last item is the
        /// test-page item.
        /// </summary>
        private bool IsTestPrintNext()
        {
            bool next = false;
            if (DIAGNOSE_STATE.TEST_PAGE == SelectedDeviceManager.Instance.NextDiagnoseState)
            {
                int index = _printDiagnoseItems.Count - 1;
                next = true;
                CurrentItem = _printDiagnoseItems[index];
				IsBackButtonEnabled = true;
            }
            return next;
        }

        /// <summary>
        /// Sets up the prompt shown once all checks have run. The sub header says whether any step
        /// was skipped. ShowBullettedListForAutofix may then replace the header and sub header with
        /// the list of auto-fixed issues.
        /// </summary>
        private void ShowTestPrintItems()
        {
			IsSkipEnable = true;
			GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_1");
            CurrentItem.DiagnoseStatus = StatusOptions.InProgress;
            IsGeneralButtonEnable = true;
			if (_fixPrinting.IsAnySkip)
			{
				CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID(
					"HPDU_DIAG_MAIN_DAIGNOSEALL_SUCCESS_SKIP_1_1");
			}
			else if (string.Empty == Convert.ToString(_autofixSummary))
			{
				CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID(
					"HPDU_DIAG_MAIN_DAIGNOSEALL_SUCCESS_1");
			}
			string resString = GlobalMethodHandler.GetStringFromID(
                "HPDU_DIAG_MAIN_DAIGNOSEALL_SUCCESS_2");
            SetDiagnoseDescription(resString);
            ShowBullettedListForAutofix();
        }
		/// <summary>
		/// Lists every item whose autofix succeeded. For example, with the spooler and driver steps
		/// fixed, the sub header becomes '- &lt;spooler text&gt;\r\n- &lt;driver text&gt;\r\n'.
		/// When nothing was fixed, the header and sub header keep the values ShowTestPrintItems
		/// set.
		/// </summary>
		private void ShowBullettedListForAutofix()
		{
			_autofixSummary = new StringBuilder();
			foreach (PrintDiagnoseItem diagItem in _printDiagnoseItems)
			{
                if (AUTOFIX_STATUS.AUTOFIX_SUCCESS == diagItem.AutofixStatus)
				{
					DIAGNOSE_STATE state = diagItem.DiagnoseState;
					string issueID = _PrintIssueDictionary[state];
					string issueText = GlobalMethodHandler.GetStringFromID(issueID);
					_autofixSummary.Append("- " + issueText + "\r\n");
				}
			}
            if (!string.IsNullOrEmpty(_autofixSummary.ToString()))
            {
                CurrentItem.DiagnoseResultHeader = GlobalMethodHandler.GetStringFromID(
                "HPDU_DIAG_MAIN_DAIGNOSEALL_SUCCESS_FIXED_1");
                CurrentItem.DiagnoseResultSubHeader = _autofixSummary.ToString();
            }
		}
        /// <summary>
        /// Turns off every action flag except Back, which callers manage on their own; each state
        /// then enables only the buttons it needs.
        /// </summary>
        private void ResetDiagnoseButtons()
        {
            IsTestPrintEnable = false;
            IsGeneralButtonEnable = false;
            IsSkipEnable = false;
            IsOfflineHelpEnable = false;
            IsOnlineHelpEnable = false;
            IsNextEnable = false;
            IsEvaluatePrintEnable = false;
        }
        /// <summary>
        /// Raised by the diagnosis object as steps progress. The screen is redrawn from
        /// NextDiagnoseState rather than from e, and e only decides whether Back is enabled. Events
        /// are ignored once PreviousView has cleared the list.
        /// </summary>
        private void _fixPrinting_DiagnoseChanged(object sender, PrintDiagnoseItem e)
        {
            if (_printDiagnoseItems != null)
            {
                UpdateDiagnoseResult();
                if (e.DiagnoseState == BrivoDor.Common.DIAGNOSE_STATE.TEST_PAGE ||
                    e.DiagnoseStatus == StatusOptions.Failed)
                {
                    IsBackButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Back is disabled while Skip, a retry or DoTestPrint is working. Leaving the screen in
        /// that case cancels the shared token and then calls DoEvents.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (_cancelTokenSource != null)
            {
                if (!(IsBackButtonEnabled))
                {
                    _cancelTokenSource.Cancel();
                    GlobalMethodHandler.DoEvents();
                }
            }
        }
        /// <summary>
        /// To activate the screen
        /// </summary>
        /// <param name="nextView">name of the next screen</param>
        /// <param name="context">context data</param>
        public void SetNextView(String nextView, object context = null)
        {
            // The context goes with the message to the next view and is null when it is omitted.
            ViewMessage viewMessage = new ViewMessage
            {
                NextView = nextView,
                context = context,
            };
            _eventAggregator.PublishOnUIThread(viewMessage);
        }
        /// <summary>
        /// Returns false for a null description, so callers need no null check of their own.
        /// </summary>
        private bool ContainsHyperLink(string diagnoseResultDescription)
        {
            bool flag = false;
            if (diagnoseResultDescription != null && diagnoseResultDescription.Contains("%1"))
            {
                flag = true;
            }
            return flag;
        }
		/// <summary>
		/// Back button. It clears the list and the summary, resets the device manager to
		/// RECOMMENDED_UPDATES, unsubscribes from and disposes the diagnosis object, and then
		/// navigates. After a restart it goes to WelcomeBack; otherwise it uploads the collected
		/// data and returns to FindAndFixOption with the device. The list is nulled first, so the
		/// change handler ignores any late event.
		/// </summary>
		private async void PreviousView()
		{
			_printDiagnoseItems = null;
			if (_autofixSummary != null)
			{
				_autofixSummary.Clear();
			}
			_selDeviceManger.NextDiagnoseState = Common.DIAGNOSE_STATE.RECOMMENDED_UPDATES;
			_fixPrinting.DiagnoseChanged -= _fixPrinting_DiagnoseChanged;
			// From here on _fixPrinting is null, so no handler that uses it may run until the
			// screen is loaded again.
			_fixPrinting.Dispose();
			_fixPrinting = null;
			if (GlobalDataHandler.Restart)
			{
				GlobalDataHandler.IsBackFromRestart = true;
				SetNextView("WelcomeBack");
			}
			else
			{
				await DataUploader.Instance.TrackPSDrData(PSDr.DataCatagories.CSCR,
					PSDr.Labels.PSDr, PSDr.DataTypes.Data, Constants.PSDr_ver_1_0,
					GlobalDataHandler.PSDrData, GlobalDataHandler.LocalContext);
				SetNextView("FindAndFixOption", _selectedDevice);
			}
		}
		/// <summary>
		/// General button handler, driven by the current MessageType. For example, after NO_PRINT
		/// sets type 14, pressing this button prints the internal page and asks whether it printed.
		/// Yes on that question arrives with PQ_PRINTED_OR_NOT and moves to the PQ_PRINTED state.
		/// </summary>
		private async void TestPrint()
		{
			int msgType = CurrentItem.MessageType;
			// Progress<int> calls ReportProgress on the context captured when it is created, so
			// the bar is updated from the handler's thread.
			if (4 == msgType)
			{
				IProgress<int> progressChanged = new Progress<int>(ReportProgress);
				await DoTestPrint(progressChanged);
			}
			else if ((int)EVALUATE_PRINT.TEST_PAGE == msgType)
			{
                // The item is marked EXIT_DIAGNOSIS before Next moves the flow to FinishScreen.
                CurrentItem.MessageType = (int)EVALUATE_PRINT.EXIT_DIAGNOSIS;
                Next();
			}
            else if (14 == msgType)
            {
                GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "PQPrint");
                _testPrintType = TEST_PRINT_TYPE.PQ_PRINTED_OR_NOT;
                PrintQualityPage();
                UpdateDiagnoseResultForTestPrintType();
            }
            else if ((int)TESTPRINT_OTHER_ISSUES.PQ_PRINTED_OR_NOT == msgType)
            {
                _testPrintType = TEST_PRINT_TYPE.PQ_PRINTED;
                UpdateDiagnoseResultForTestPrintType();
            }
            else if (1 == msgType)
            {
                GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "RestartComputer");
                string message = GlobalMethodHandler.GetStringFromID("HPDU_RESTART_MSG") + "\r\n";
                string strYes = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
                string strNo = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
                // The machine restarts only after the user confirms the message.
                if (Common.Controls.MessageView.Show(message, strYes, true, strNo))
                {
                    Restart();
                }
            }
            else if ((Int32)OTHER_PRINT_ISSUE.UNINSTALL_PRINTER == msgType)
            {
                GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Uninstall");
                string message = GlobalMethodHandler.GetStringFromID("HPDU_UNINST_CONFIRM_1").Replace(
                    "\\n", Environment.NewLine);
                string strLink = GlobalMethodHandler.GetStringFromID("HPDU_HP_CUSTOMER_CARE");
                string strYes = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
                string strNo = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
                // The confirmation dialog includes a customer care link. Yes uploads the
                // diagnostic summary before uninstalling; both answers are tracked.
                if (Common.Controls.TextHyperlinkView.Show(message, strYes, true, strNo, true, strLink, 
                    Constants.HP_CUSTOMER_CARE))
                {
                    GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Yes");
                    UninstallClass uninstallObj = new UninstallClass();
					await DataUploader.Instance.TrackPSDrData(PSDr.DataCatagories.CSCR,
						PSDr.Labels.PSDr, PSDr.DataTypes.PrintDiagSummary, Constants.PSDr_ver_1_0,
						GlobalDataHandler.PSDrTestDetails, null);
					uninstallObj.Uninstall();
                }
                else
                {
                    GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "No");
                }
            }
            else if ((Int32)OtherIssuesScreen.GO_DEVICE_DISPLAY == msgType)
            {
                HPUberHubLinks ubLink = new HPUberHubLinks();
                ubLink.InvokeHubLinks(Constants.HP_PageType_0);
            }
            else if (11 == msgType || 12 == msgType)
            {
                // Back stays off during a retry; the change handler enables it again when the test
                // page is reached or a step fails.
                IsBackButtonEnabled = false;
                _fixPrinting.Retry();
            }
            else if (13 == msgType)
            {
                IsBackButtonEnabled = false;
                _fixPrinting.Retry();
            }
            else 
            {
                // Remaining types: power-cycle restart, other support options, the two sharing
                // screens, and the software install.
                if ((Int32)TEST_PRINT.POWER_CYCLE_PRINTER == msgType)
                {
                    string message1 = GlobalMethodHandler.GetStringFromID("HPDU_RESTART_MSG") + "\r\n";
                    string strYes1 = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
                    string strNo1 = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
                    if (Common.Controls.MessageView.Show(message1, strYes1, true, strNo1))
                    {
                        // Sharing is turned on and the restore details are written before the
                        // machine restarts.
                        await _fixPrinting.MakeSharingONandWriteRestoreDetails();
                        Restart();
                    }
                }
                else if ((Int32)OtherIssuesScreen.CONTACT_HP_DIALOG == msgType)
                {
                    _fixPrinting.HandleOtherSupportOptions();
                }
                else if ((Int32)REIN_SCREENS.NETWORK_ONOFF_SCREEN == msgType)
                {
                    // Prints a test page off the UI thread, then asks whether to turn sharing off
                    // again.
                    await Task.Run(() =>
                    {
                        SelectedDeviceManager.Instance.InvokePrinterService((int)LocalPrinterServices.printTestPage);
                    });
                    _testPrintType = TEST_PRINT_TYPE.TURN_DEVICE_SHARING_OFF;
                    UpdateDiagnoseResultForTestPrintType();
                }
                else if ((Int32)REIN_SCREENS.NETWORK_ONOFF_SCREEN1 == msgType)
                {
                    // Reverts the sharing change first. The flow then finishes if Skip was pressed
                    // on the power-cycle screen, or returns to evaluate print.
                    await _fixPrinting.RevertNetworkSharingChanges();
                    if (_isPressedSkipFromPowerCycleScreen)
                    {
                        SetNextView("FinishScreen");
                        return;
                    }
                    _testPrintType = TEST_PRINT_TYPE.EVALUATE_PRINT;
                    UpdateDiagnoseResultForTestPrintType();
                }
                else if (24 == msgType)
                {
                    GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Install Software");
                    // The download view receives the device and a caller tag as its context array.
                    object[] ctxt = new object[] { SelectedDevice, "fix printting" };
                    SetNextView("DownloadSoftware", ctxt);
                }
            }
		}
		/// <summary>
		/// Returns true, if Customer Care Url Display is Needed
		/// </summary>
		/// <returns> whether Customer Care Url Display is Needed </returns>
		private bool CustomerCareUrlDisplayNeeded()
		{
            // Multifunctional devices always return true. For other devices, an empty audience
            // value returns true; any other value returns true only if it equals Large ignoring
            // case. For example, 'large' gives true and 'Small' gives false. A null value is not
            // equal to string.Empty, so it reaches the comparison and gives false.
            if (DeviceType.Multifunctional == _selectedDevice.DeviceType)
            {
                return true;
            }
            String produtCat = _selDeviceManger.SelectedDevice.ProductAudienceInfo;
            if (string.Empty != produtCat)
            {
                if (string.Compare(produtCat, "Large", true) != 0)
                {
                    return false;
                }
            }
            return true;
		}
		private void ReportProgress(int value)
		{
			// Goes through the property so the bound progress bar is notified.
			Progress = value;
		}
		/// <summary>
		/// Clears the headers, shows the sending text and disables Back and the buttons. It reports
		/// 5, starts the device's test page service on a worker thread, then adds 5 every second
		/// until it reaches 100: 19 more steps, about 19 seconds after the print call returns. It
		/// ends in the evaluate-print state with Back enabled.
		/// </summary>
		private async Task<bool> DoTestPrint(IProgress<int> progress)
		{
			IsBackButtonEnabled = false;
            bool retVal = false;
            CurrentItem.DiagnoseResultHeader = string.Empty;
            CurrentItem.DiagnoseResultSubHeader = string.Empty;
            string resString = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_PROGRESS_SENDING_TEST_PAGE");
            SetDiagnoseDescription(resString);
            IsGeneralButtonEnable = false;
            IsSkipEnable = false;
            IsPrinting = true;
            int progressVal = 0;
            progressVal += 5;
            progress.Report(progressVal);
            await Task.Run(() =>
            {
                SelectedDeviceManager.Instance.InvokePrinterService((int)LocalPrinterServices.printTestPage);
            });
            while (progressVal < 100)
            {
                await Task.Delay(1000);
                progressVal += 5;
                progress.Report(progressVal);
            }
            IsPrinting = false;
            _currentItem.DiagnoseResultHeader = string.Empty;
            _currentItem.DiagnoseResultSubHeader = string.Empty;
            _testPrintType = TEST_PRINT_TYPE.EVALUATE_PRINT;
            UpdateDiagnoseResultForTestPrintType();   
			IsBackButtonEnabled = true;
            return retVal;
		}
        /// <summary>
        /// Prints the page named by _strInternalTestPrintService, which the NO_PRINT case chose
        /// earlier.
        /// </summary>
        private void PrintQualityPage()
        {
            _fixPrinting.PrintQualityPage(_strInternalTestPrintService);
        }
        /// <summary>
        /// A single step of the test print state machine. It resets the buttons, then the case for
        /// _testPrintType writes the item's MessageType, texts, button captions and flags. That
        /// MessageType is what TestPrint and Skip branch on next: NO_PRINT writes 14, PQ_PRINTED
        /// writes 3 or 24, PQ_NOT_PRINTED writes 4, and CONTACT_HP_DIALOG writes the contact type.
        /// </summary>
        private void UpdateDiagnoseResultForTestPrintType()
        {
            ResetDiagnoseButtons();
            switch (_testPrintType)
            {
                case TEST_PRINT_TYPE.EVALUATE_PRINT:
                    {
                        CurrentItem.DiagnoseResultSubHeader = string.Empty;
                        string description;
                        bool deviceStatusSupported = false;
                        // Non-multifunctional devices, and multifunctional ones with device status
                        // support, get the two-part prompt with Evaluate Print enabled. Other
                        // multifunctional devices get a single text and the type
                        // EVALUATE_PRINT.TEST_PAGE.
                        if (DeviceType.Multifunctional == SelectedDevice.DeviceType)
                        {
                            if (_selDeviceManger.IsDeviceStatusSupported())
                            {
                                deviceStatusSupported = true;
                            }
                        }                        
                        if ((DeviceType.Multifunctional != SelectedDevice.DeviceType)||(deviceStatusSupported == true))
                        {
                            description = GlobalMethodHandler.GetStringFromID("HPDU_TEST_PRINT_DIALOG1_1");
                            description += "\r\n\r\n" + GlobalMethodHandler.GetStringFromID("HPDU_TEST_PRINT_DIALOG1_2");
                            IsEvaluatePrintEnable = true;
                        }
                        else
                        {
                            CurrentItem.MessageType = (Int32)EVALUATE_PRINT.TEST_PAGE;
                            description = GlobalMethodHandler.GetStringFromID("HPDU_LJ_TEST_PRINT_DIALOG1_1");
                        }
                        // This caption is what makes the next Skip call NoPrint.
                        SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_NO_PRINT_BUTTON");
                        IsSkipEnable = true;
                        IsNextEnable = true;
                        SetDiagnoseDescription(description);
                    }
                    break;
                case TEST_PRINT_TYPE.TURN_DEVICE_SHARING_ON:
                    CurrentItem.MessageType = (Int32)TEST_PRINT.POWER_CYCLE_PRINTER;
                    CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_ON_TEXT_1");
                    string description22 = GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_ON_TEXT_2") + "\r\n\r\n" +
                        GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_ON_TEXT_3");
                    SetDiagnoseDescription(description22);
                    GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_ON_BUTTON_YES_AND_REBOOT");
                    IsGeneralButtonEnable = true;
                    SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_SKIP");
                    IsSkipEnable = true;
                    IsBackButtonEnabled = true;
                    break;
                case TEST_PRINT_TYPE.TURN_DEVICE_SHARING_OFF:
                    // Global flag read by NoPrint, so the sharing-on prompt is not offered again
                    // once this screen has been reached.
                    GlobalDataHandler.restartedNetSharingScreen = true;
                    CurrentItem.MessageType = (int)REIN_SCREENS.NETWORK_ONOFF_SCREEN1;
                    CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_OFF_TEXT_1");
                    string description2 = GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_OFF_TEXT_2") + "\r\n\r\n" +
                        GlobalMethodHandler.GetStringFromID("HPDU_TURN_DEVICE_SHARING_OFF_TEXT_3");
                    // The description is set directly and only the left part is updated, so this
                    // text is never split at a %1 marker.
                    CurrentItem.DiagnoseResultDescription = description2;
                    ErrorDescriptionLeft = CurrentItem.DiagnoseResultDescription;
                    GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
                    SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
                    IsGeneralButtonEnable = true;
                    IsSkipEnable = true;
                    break;
                case TEST_PRINT_TYPE.NO_PRINT:
                    // Page choice. With print-quality support, pqDiagnosticsPage is used.
                    // Otherwise, devices that are neither multifunctional nor label finish at
                    // once. The rest use diagnosticsPage when it is supported, else the first of
                    // the demo, usage or supplies status page that the device lists, and they
                    // finish if none is found.
                    if (!(_selDeviceManger.ISPQSupported()))
                    {
                        if (!((_selectedDevice.DeviceType == DeviceType.Multifunctional) || (DeviceType.Label == _selectedDevice.DeviceType)))
                        {
                            SetNextView("FinishScreen");
                            return;
                        }
                        else 
						{
							if (!(_selDeviceManger.IsPrintDiagPageSupported()))
							{
								GetInternalPrinterServices();
							}
							else
							{
								_strInternalTestPrintService = "diagnosticsPage";
							}
							if (string.Empty == _strInternalTestPrintService)
							{
								SetNextView("FinishScreen");
								return;
							}
						}
                    }
                    else
                    {
                        _strInternalTestPrintService = "pqDiagnosticsPage";
                    }
                    CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID(
                        "HPDU_INTERNAL_TEST_PRINT_DIALOG1_TEXT_1");
                    string description3 = GlobalMethodHandler.GetStringFromID(
                        "HPDU_INTERNAL_TEST_PRINT_DIALOG1_TEXT_2");
                    SetDiagnoseDescription(description3);
                    IsEvaluatePrintEnable = false;
                    GeneralButtonValue = GlobalMethodHandler.GetStringFromID(
                   "HPDU_DIAG_MAIN_BUTTON_1");
                    IsGeneralButtonEnable = true;
                    // Type 14 makes the general button print the chosen page and ask whether it
                    // printed.
                    CurrentItem.MessageType = 14;
                    SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_SKIP");
                    IsSkipEnable = true;
                    IsBackButtonEnabled = true;
                    break;
                case TEST_PRINT_TYPE.PQ_PRINTED_OR_NOT:
                    CurrentItem.MessageType = (int)TESTPRINT_OTHER_ISSUES.PQ_PRINTED_OR_NOT;
                    CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID(
                        "HPDU_INTERNAL_TEST_PRINT_DIALOG2_TEXT_1");
                    SetDiagnoseDescription(string.Empty);
                    GeneralButtonValue = GlobalMethodHandler.GetStringFromID(
                        "HPDU_BUTTON_YES");
                    IsGeneralButtonEnable = true;
                    SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_BUTTON_NO");
                    IsSkipEnable = true;
                    break;
                case TEST_PRINT_TYPE.PQ_PRINTED:
                    // Value used if the query leaves the variable unchanged.
                    SoftwareAvailability swAvailability = SoftwareAvailability.STANDALONE_DRIVER_AVAILABLE;
                    // Blocks the calling thread until the query has written swAvailability through
                    // the ref parameter.
                    Task.Run(() =>
                    {
                        SelectedDeviceManager.Instance.GetDeviceSolutionType(ref swAvailability);
                    }).Wait();
                    // Software install is offered only when the diagnosis object reports install
                    // status, the device has SWLS support, and the query found a new driver or no
                    // driver. In every other case the issue-persists text is shown, with the hub
                    // link and type 3.
                    if (_fixPrinting.InstallSoftwareStatus && SelectedDeviceManager.Instance.HasSWLSSupport)
                    {
                        if (swAvailability == SoftwareAvailability.NEW_DRIVER || swAvailability == SoftwareAvailability.NO_DRIVER_FOUND)
                        {
                            CurrentItem.DiagnoseResultSubHeader = string.Empty;
                            string description1 = GlobalMethodHandler.GetStringFromID(
                            "HPDU_INSTALL_SW_PRINT_ISSUE");
                            SetDiagnoseDescription(description1);
                            GeneralButtonValue = GlobalMethodHandler.GetStringFromID(
                           "HPDU_LATER_SW_FOUND_BUTTON_INSTALL_SOFTWARE");
                            IsGeneralButtonEnable = true;
                            CurrentItem.MessageType = 24;
                            IsSkipEnable = true;
                            IsBackButtonEnabled = true;
                            SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_SKIP");
                            break;
                        }
                    }
                    CurrentItem.DiagnoseResultSubHeader = string.Empty;
                    string description4 = GlobalMethodHandler.GetStringFromID(
                            "HPDU_INTERNAL_TEST_PRINT_DIALOG3_TEXT_1");
                    SetDiagnoseDescription(description4);
                    _hublinkPageType = Constants.HP_PageType_1;
                    GeneralButtonValue = GlobalMethodHandler.GetStringFromID(
                   "HPDU_DIAG_MAIN_BUTTON_2");
                    IsGeneralButtonEnable = true;
                    CurrentItem.MessageType = 3;
                    SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_SKIP");
                    IsSkipEnable = true;
                    break;
                case TEST_PRINT_TYPE.PQ_NOT_PRINTED:
                    CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID(
                        "HPDU_INTERNAL_TEST_PRINT_DIALOG1_TEXT_1");
                    string description6 = GlobalMethodHandler.GetStringFromID(
                        "HPDU_INTERNAL_TEST_PRINT_DIALOG4_TEXT_2");
                    // Same backslash-n to CRLF conversion as in offline help, since this resource
                    // text also stores escaped line breaks.
                    description6 = description6.Replace("\\n", "\r\n");
                    SetDiagnoseDescription(description6);
                    GeneralButtonValue = GlobalMethodHandler.GetStringFromID(
                    "HPDU_DIAG_MAIN_BUTTON_1");
                    IsGeneralButtonEnable = true;
                    CurrentItem.MessageType = 4;
                    SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_SKIP");
                    IsSkipEnable = true;
                    IsBackButtonEnabled = true;
                    break;
                case TEST_PRINT_TYPE.CONTACT_HP_DIALOG:
                    CurrentItem.DiagnoseResultSubHeader = string.Empty;
                    string description7 = GlobalMethodHandler.GetStringFromID(
                    "HPDU_INTERNAL_TEST_PRINT_DIALOG5_TEXT_1");
                    SetDiagnoseDescription(description7);
                    CurrentItem.MessageType = (int)OtherIssuesScreen.CONTACT_HP_DIALOG;
                    GeneralButtonValue = GlobalMethodHandler.GetStringFromID(
                    "HPDU_OTHER_SUPPORT_OPTIONS_BUTTON");
                    IsGeneralButtonEnable = true;
                    IsNextEnable = true;
                    IsBackButtonEnabled = true;
                    break;
                case TEST_PRINT_TYPE.INSTALL_SOFTWARE_REQUIRED:
                    {
                        string description5 = GlobalMethodHandler.GetStringFromID(
                        "HPDU_INSTALL_SW_PRINT_ISSUE");
                        SetDiagnoseDescription(description5);
                        GeneralButtonValue = GlobalMethodHandler.GetStringFromID(
                       "HPDU_LATER_SW_FOUND_BUTTON_INSTALL_SOFTWARE");
                        IsGeneralButtonEnable = true;
                        CurrentItem.MessageType = 24;
                        IsSkipEnable = true;
                        IsBackButtonEnabled = true;
                        SkipButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_SKIP");
                    }
                    break;
                case TEST_PRINT_TYPE.INSTALL_UPDATES:
                    break;
                case TEST_PRINT_TYPE.UPDATE_PROGRESS:
                    break;
                case TEST_PRINT_TYPE.UPDATE_RESTART:
                    break;
            }
        }

        private void SetDiagnoseDescription(string value)
        {
            CurrentItem.DiagnoseResultDescription = value;
            ShowHyperLynkDescription();
        }
        /// <summary>
        /// Searches the device's service list case-insensitively in a fixed order: demo page, usage
        /// page, then supplies status page. For example, 'UsagePage;DemoPage' picks demoPage. A
        /// list of length 0 or 1, or one that contains none of these, leaves the field as it was.
        /// </summary>
        private void GetInternalPrinterServices()
        {
            string printerServices = _selDeviceManger.GetInternalPrinterServices();
            if (printerServices.Length > 1)
            {
                string lower = printerServices;
                lower = lower.ToLower();
                if (lower.Contains("demopage"))
                {
                    _strInternalTestPrintService = "demoPage";
                    return;
                }
                if (lower.Contains("usagepage"))
                {
                    _strInternalTestPrintService = "usagePage";
                    return;
                }
                if (lower.Contains("suppliesstatuspage"))
                {
                    _strInternalTestPrintService = "suppliesStatusPage";
                }
            }
        }
        /// <summary>
        /// Writes the restart details and awaits the summary upload before restarting the machine,
        /// so both happen before the restart.
        /// </summary>
        private async void Restart()
        {
            WriteRestartInfo fileWrite = new WriteRestartInfo();
            fileWrite.WriteRestartDetails(false);
			await DataUploader.Instance.TrackPSDrData(PSDr.DataCatagories.CSCR,
				PSDr.Labels.PSDr, PSDr.DataTypes.PrintDiagSummary, Constants.PSDr_ver_1_0,
				GlobalDataHandler.PSDrTestDetails, null);
            GlobalMethodHandler.RestartMachine();
        }

        /// <summary>
        /// Offers the sharing-on restart screen when the diagnosis object says sharing was switched
        /// on and that screen has not been shown in this run; in all other cases it goes to the
        /// internal page print of NO_PRINT.
        /// </summary>
        private async void NoPrint()
        {
            bool isSharingSwitchedOn = await _fixPrinting.ShowSharingOnScreen();
            if (!(GlobalDataHandler.restartedNetSharingScreen) && (isSharingSwitchedOn))
            {
                _testPrintType = TEST_PRINT_TYPE.TURN_DEVICE_SHARING_ON;
            }
            else
            {
                _testPrintType = TEST_PRINT_TYPE.NO_PRINT;
            }
            UpdateDiagnoseResultForTestPrintType();
        }
        #endregion
        /// <summary>
        /// Stores the logger
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
	}
}
