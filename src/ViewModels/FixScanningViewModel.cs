/*
 * Runs the screen that steps through the scan diagnose items of a FixScanning object, showing the
 * item for the current diagnose state and enabling the buttons that suit its message type. When
 * the view loads, it unpacks Message into the FixScanning, the selected device and a cancellation
 * token source, builds the state-to-string-ID map and subscribes to DiagnoseChanged, so each
 * change reruns UpdateDiagnoseResult. UpdateDiagnoseResult clears all buttons, picks CurrentItem
 * from the selected-device manager's NextScanDiagnoseState, and then shows either the closing
 * test-scan summary or the buttons for the message type. The single general button goes to
 * TestScan, which branches on that same message type, and every screen change is published as a
 * ViewMessage on the event aggregator.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using BrivoDor.Messages;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using BrivoDor.Common.Controls;
using System.Text;
using System.Threading;
using System.Web;
using HPDiagnosticCoreLib;
using BrivoDor.Model.Contracts;
using NLog;

namespace BrivoDor.ViewModels
{
	//This screen shows the scan diagnose results and the actions available for the current item

	public class FixScanningViewModel : Screen, IViewModel
	{
		/// <summary>
		/// Source of the item list, the DiagnoseChanged events, skip and retry and the scan-app
		/// actions. It is set in OnViewLoaded and disposed and set to null in PreviousView, so the
		/// command handlers that use it depend on the view having loaded and Back not having run
		/// yet.
		/// </summary>
		private FixScanning _fixScanning;
		private List<ScanDiagnoseItem> _scanDiagnoseItems;
		private readonly IEventAggregator _eventAggregator;
		private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// The item on show. Assign it through CurrentItem so that the split description text is
		/// recomputed.
		/// </summary>
		private ScanDiagnoseItem _currentItem;
		private int _progress;
		private HPDevice _selectedDevice;
		/// <summary>
		/// Arrives as the third element of Message. OnDeactivate cancels it only when the Back
		/// button is disabled.
		/// </summary>
		private CancellationTokenSource _cancelTokenSource;
		private bool _IsRestartEnable = false;
		private bool _IsTestScanEnable = false;
		private bool _IsSkipEnable = false;
		private bool _IsGeneralButtonEnable = false;
		private bool _IsOnlineHelpEnable = false;
        private bool _IsOfflineHelpEnable = false;
		private bool _showWaitDialog;
		/// <summary>
		/// Rebuilt by each call to ShowBullettedListForAutofix and read by ShowScanItems straight
		/// after that call.
		/// </summary>
		private StringBuilder _autofixSummary;
		private ISelectedDeviceManager _selDeviceManger;
		private IDeviceManager _deviceManager;
		/// <summary>
		/// Maps a diagnose state to the string ID of its autofix message.
		/// ShowBullettedListForAutofix looks up the state of every autofixed item here, so any
		/// state that can report AUTOFIX_SUCCESS needs an entry.
		/// </summary>
		private Dictionary<SCANNER_DIAGNOSE_STATE, string> _ScanIssueDictionary;
		private bool _isBackButtonEnabled;
		private bool _bOSMigrated;
		private string _errDescp = String.Empty;
		private bool _canCancel = true;
        private string _errDescpLeft = String.Empty;
        private string _errDescpRight = String.Empty;
        private string _linkMsg = String.Empty;
		private string _GeneralButtonValue = string.Empty;
		/// <summary>
		/// Starts as true and ResetDiagnoseButtons puts it back to true. Only the test-scan branch
		/// of UpdateDiagnoseResult sets it to false, and only when DisableTestScan is set.
		/// </summary>
		private bool _IsGeneralButtonGrayed = true;
		private bool _IsInstallSoftwareButtonEnable = false;
		private string _InstallSoftwareButtonValue = string.Empty;

		/// <summary>
		/// Binds each command to a private handler. The general button always goes to TestScan,
		/// which decides what to do from CurrentItem.MessageType.
		/// </summary>
		public FixScanningViewModel(IEventAggregator eventAggregator, IDeviceManager deviceManager)
		{
			_eventAggregator = eventAggregator;
			_deviceManager = deviceManager;
			RestartCommand = new RelayCommand(param => this.Restart(), null);
			BackCommand = new RelayCommand(param => this.PreviousView(), null);
			SkipCommand = new RelayCommand(param => this.Skip(), null);
			GeneralButtonCommand = new RelayCommand(param => this.TestScan());

			OnlineHelpCommand = new RelayCommand(param => this.OnlineHelp());
			OfflineHelpCommand = new RelayCommand(param => this.OfflineHelp());
			CustomerCareCommand = new RelayCommand(param => this.GotoCustomerCare());
			InstallSoftwareButtonCommand = new RelayCommand(param => this.InstallSoftware());
		}



		/// <summary>
		/// Opens the support page for the issue mapped from the current error code. The
		/// restart-needed device-manager error passes a fixed "DeviceManagerError" first argument
		/// with the issue second, and all other errors pass the issue first with an empty second
		/// argument.
		/// </summary>
		private void GotoCustomerCare()
		{
			string strItem = _fixScanning.GetIssueForSFSUrl(CurrentItem.ErrorCode);
			SFSUrlManager sfsUrlMgr = new SFSUrlManager();
			if (CurrentItem.ErrorCode == ErrorCodes.ERR_DEVMGR_RESTART_NEEDED)
			{
				sfsUrlMgr.InvokeSFSUrl(false, "DeviceManagerError", strItem);
			}
			else
			{
				sfsUrlMgr.InvokeSFSUrl(false, strItem, "");
			}
		}



		/// <summary>
		/// Builds a troubleshooting resource key from the error code and shows the text in a modal
		/// dialog. For example, the feeder-jam code gives "HPDU_ADF_TROUBLESHOOT_STEPS_" followed
		/// by that code, and any other code gives "HPDU_TROUBLESHOOT_STEPS_" followed by the code.
		/// </summary>
		private void OfflineHelp()
		{
			string strTroubleShoot = string.Empty;
			string strKey = string.Empty;

			string strErrorCode = CurrentItem.ErrorCode;

			switch (strErrorCode)
			{
				case ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM:

					strKey = "HPDU_ADF_TROUBLESHOOT_STEPS_" + strErrorCode;
					break;

				default:
					strKey = "HPDU_TROUBLESHOOT_STEPS_" + strErrorCode;
					break;
			}
			strTroubleShoot = GlobalMethodHandler.GetStringFromID(strKey);
			// The resource text holds line breaks as a literal backslash-n, and turning them into
			// CRLF lets the dialog show them as real line breaks.
			strTroubleShoot = strTroubleShoot.Replace(@"\n", "\r\n");

			DeviceStatusTroubleShootViewModel vm = new DeviceStatusTroubleShootViewModel(strTroubleShoot);
			WindowManager mgr = new WindowManager();
			// ShowDialog is modal, so this handler does not return until the dialog is closed.
			mgr.ShowDialog(vm);

		}
		/// <summary>
		/// Logs the raw error code and the issue it maps to, then opens the support page under the
		/// fixed "DeviceStatus" category.
		/// </summary>
		private void OnlineHelp()
		{
			logger.Log(LogLevel.Info, "Invoking Online Help with Error Code ={0}", CurrentItem.ErrorCode);
			string strItem = _fixScanning.GetIssueForSFSUrl(CurrentItem.ErrorCode);
			SFSUrlManager sfsUrlMgr = new SFSUrlManager();
			logger.Log(LogLevel.Info, "Invoking Online Help with Issue ={0}", strItem);
			sfsUrlMgr.InvokeSFSUrl(false, "DeviceStatus", strItem);
		}

		/// <summary>
		/// Turns off Back and every action button before the await, so nothing can be pressed again
		/// while the skip runs. If the current item is already a Success, it also navigates to
		/// FinishScreen, but the skip and the refresh below still run.
		/// </summary>
		private async void Skip()
		{
			IsBackButtonEnabled = false;
			ResetDiagnoseButtons();
			int nMessageType = _currentItem.MessageType;
			if ((int)HPDiagnosticMessageType.Success == nMessageType)
			{
				GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Skip", null);
				SetNextView("FinishScreen");
			}

			//current scan diagnose call is asynchronous. Make it to perform.
			 await _fixScanning.PerformSkip();

			// Reads NextScanDiagnoseState again to choose the next item and its buttons once
			// PerformSkip has finished.
			UpdateDiagnoseResult();
		}

		/// <summary>
		/// Sends the DownloadSoftware view a context array that holds the device and the "fix
		/// scanning" origin tag.
		/// </summary>
		private void InstallSoftware()
		{
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Install Software", null); 
			object[] message = new object[] { SelectedDevice, "fix scanning" };
			SetNextView("DownloadSoftware", message);
		}

		/// <summary>
		/// Returns the same list instance that FixScanning supplied. It is null before the view
		/// loads and after PreviousView, and OnViewLoaded raises its change notice once.
		/// </summary>
		public ICollection<ScanDiagnoseItem> ScanDiagnoseCollection
		{
			get { return _scanDiagnoseItems; }
		}

		public ICommand GeneralButtonCommand
		{
			get;
			set;
		}

		public ICommand RestartCommand
		{
			get;
			set;
		}

		public ICommand BackCommand
		{
			get;
			set;
		}

		public ICommand SkipCommand
		{
			get;
			set;
		}

		public ICommand MoreInfoCommand
		{
			get;
			set;
		}

		public ICommand OnlineHelpCommand
		{
			get;
			set;
		}

		public ICommand OfflineHelpCommand
		{
			get;
			set;
		}

		public ICommand CustomerCareCommand
		{
			get;
			set;
		}

		public ICommand InstallSoftwareButtonCommand
		{
			get;
			set;
		}

		/// <summary>
		/// Set by whoever navigates here before the view loads. OnViewLoaded reads it as an object
		/// array of FixScanning, HPDevice and CancellationTokenSource, in that order.
		/// </summary>
		public object Message { get; set; }

		public override string DisplayName
		{
			get { return "FixScanning"; }
		}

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

		public int Progress
		{
			get { return _progress; }
			set { _progress = value; NotifyOfPropertyChange(() => Progress); }
		}

		public bool CanCancel
		{
			get { return _canCancel; }
			set { _canCancel = value; NotifyOfPropertyChange(() => CanCancel); }
		}

		/// <summary>
		/// The setter recomputes the left text, right text and link text before it raises its own
		/// change notice, so bindings see the new split text first.
		/// </summary>
		public ScanDiagnoseItem CurrentItem
		{
			get { return _currentItem; }
			set
			{
				_currentItem = value;
                ShowHyperLynkDescription();
				NotifyOfPropertyChange(() => CurrentItem);
			}
		}

        /// <summary>
        /// "%1" in a description marks where the customer-care link goes. For example, "Contact %1
        /// for help." gives a left part of "Contact ", a right part of " for help." and the link
        /// text taken from HPDU_HP_CUSTOMER_CARE. Only the first two pieces of the split are shown.
        /// </summary>
        private void ShowHyperLynkDescription()
        {
            if (ContainsHyperLink(_currentItem.DiagnoseResultDescription))
            {
                string[] strHyperLink = _currentItem.DiagnoseResultDescription.Split(new string[] { "%1" }, StringSplitOptions.None);

                this.ErrorDescriptionLeft = strHyperLink[0];
                this.ErrorDescriptionRight = strHyperLink[1];
                this.LinkMessage = GlobalMethodHandler.GetStringFromID("HPDU_HP_CUSTOMER_CARE");
            }
            else
            {
                this.ErrorDescriptionLeft = _currentItem.DiagnoseResultDescription;
                this.ErrorDescriptionRight = String.Empty;
                this.LinkMessage = String.Empty;
            }
        }

        /// <summary>
        /// A null description counts as having no link.
        /// </summary>
        private bool ContainsHyperLink(string diagnoseResultDescription)
        {
            bool isPresent = false;
            if (diagnoseResultDescription != null && diagnoseResultDescription.Contains("%1"))
            {
                isPresent = true;
            }
            return isPresent;
        }

        public string ErrorDescriptionLeft
        {
            get { return _errDescpLeft; }
            set { _errDescpLeft = value; NotifyOfPropertyChange(() => ErrorDescriptionLeft); }
        }
        public string ErrorDescriptionRight
        {
            get { return _errDescpRight; }
            set { _errDescpRight = value; NotifyOfPropertyChange(() => ErrorDescriptionRight); }
        }
        public string LinkMessage
        {
            get { return _linkMsg; }
            set { _linkMsg = value; NotifyOfPropertyChange(() => LinkMessage); }
        }

		public bool IsTestScanEnable
		{
			get { return _IsTestScanEnable; }
			set { _IsTestScanEnable = value; NotifyOfPropertyChange(() => IsTestScanEnable); }
		}

		public bool IsSkipEnable
		{
			get { return _IsSkipEnable; }
			set { _IsSkipEnable = value; NotifyOfPropertyChange(() => IsSkipEnable); }
		}

		public bool IsGeneralButtonEnable
		{
			get { return _IsGeneralButtonEnable; }
			set { _IsGeneralButtonEnable = value; NotifyOfPropertyChange(() => IsGeneralButtonEnable); }
		}

		public string GeneralButtonValue
		{
			get { return _GeneralButtonValue; }
			set { _GeneralButtonValue = value; NotifyOfPropertyChange(() => GeneralButtonValue); }
		}

		public bool IsInstallSoftwareButtonEnable
		{
			get { return _IsInstallSoftwareButtonEnable; }
			set { _IsInstallSoftwareButtonEnable = value; NotifyOfPropertyChange(() => IsInstallSoftwareButtonEnable); }
		}

		public string InstallSoftwareButtonValue
		{
			get { return _InstallSoftwareButtonValue; }
			set { _InstallSoftwareButtonValue = value; NotifyOfPropertyChange(() => InstallSoftwareButtonValue); }
		}

		public bool IsRestartEnable
		{
			get { return _IsRestartEnable; }
			set { _IsRestartEnable = value; NotifyOfPropertyChange(() => IsRestartEnable); }
		}

		public bool IsOnlineHelpEnable
		{
			get { return _IsOnlineHelpEnable; }
			set { _IsOnlineHelpEnable = value; NotifyOfPropertyChange(() => IsOnlineHelpEnable); }
		}

		public bool IsOfflineHelpEnable
		{
			get { return _IsOfflineHelpEnable; }
			set { _IsOfflineHelpEnable = value; NotifyOfPropertyChange(() => IsOfflineHelpEnable); }
		}

		public bool ShowWaitDialog
		{
			get { return _showWaitDialog; }
			set { _showWaitDialog = value; NotifyOfPropertyChange(() => ShowWaitDialog); }
		}

		public bool IsGeneralButtonGrayed
		{
			get { return _IsGeneralButtonGrayed; }
			set { _IsGeneralButtonGrayed = value; NotifyOfPropertyChange(() => IsGeneralButtonGrayed); }
		}

		/// <summary>
		/// Raises the change notice only when the value really changes. The value also decides
		/// whether OnDeactivate cancels the running diagnosis.
		/// </summary>
		public bool IsBackButtonEnabled
		{
			get { return _isBackButtonEnabled; }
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
		/// Back stays disabled while the view loads. Unpacking Message, wiring the event and the
		/// first update all run on a thread-pool thread through Task.Run, and the Back check below
		/// runs once that work has finished.
		/// </summary>
		protected override async void OnViewLoaded(object view)
		{
			IsBackButtonEnabled = false;
			base.OnViewLoaded(view);

			GlobalMethodHandler.TrackScreenDiaplayed("FixScanningView", null);

			ShowWaitDialog = false;
			await Task.Run(() =>
			{
				_selDeviceManger = SelectedDeviceManager.Instance;
				object[] arr = Message as object[];
				_fixScanning = arr[0] as FixScanning;
				SelectedDevice = arr[1] as HPDevice;
				_cancelTokenSource = (CancellationTokenSource)arr[2];

				CreateScanIssueMap();
				if (_fixScanning != null)
				{
					_bOSMigrated = _fixScanning._bOSMigrated;
					_scanDiagnoseItems = _fixScanning.GetScanDiagnoseCollection();
					NotifyOfPropertyChange(() => ScanDiagnoseCollection);

					// The subscription is made only after the list is in place, because the
					// handler does nothing while _scanDiagnoseItems is null.
					_fixScanning.DiagnoseChanged += _fixScanning_DiagnoseChanged;
					UpdateDiagnoseResult();
				}
			});

			// If the first item shown has already failed, the user can go back straight away.
			if (CurrentItem != null && CurrentItem.DiagnoseStatus == StatusOptions.Failed)
			{
				IsBackButtonEnabled = true;
			}
		}

		/// <summary>
		/// Lays out the screen for the current diagnose state, and is called on load, after each
		/// skip and on each DiagnoseChanged event.
		/// </summary>
		private void UpdateDiagnoseResult()
		{
			// Clears every button first, so only the buttons set for the new state end up enabled.
			ResetDiagnoseButtons();
			// If no item matches the state, CurrentItem keeps its previous value.
			SetCurrentScanDiagnoseitem(_selDeviceManger.NextScanDiagnoseState);
			// IsTestScanNext also moves CurrentItem to the last item and enables Back when it
			// returns true.
			if (IsTestScanNext())
			{
				IsSkipEnable = true;
				GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"); //Test scan
				InstallSoftwareButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_LATER_SW_FOUND_BUTTON_INSTALL_SOFTWARE");
				IsGeneralButtonEnable = true;
				// When DisableTestScan is set, IsGeneralButtonGrayed becomes false, and the
				// install-software button is enabled only if the device supports SWLS.
				if (_fixScanning.DisableTestScan)
				{
					IsGeneralButtonGrayed = false;

					if (SelectedDeviceManager.Instance.HasSWLSSupport)
					{
						IsInstallSoftwareButtonEnable = true;
					}
					else
					{
						IsInstallSoftwareButtonEnable = false;
					}

				}
				ShowScanItems();
				return;
			}
			// Message types with no case here, such as Success, keep every button off as
			// ResetDiagnoseButtons left them.
			int nMessageType = CurrentItem.MessageType;
			switch (nMessageType)
			{
				case (int)HPDiagnosticMessageType.RestartPC:
					// With a restart already done, the repeat-failure text replaces the
					// description and no Restart button is offered again. Skip stays available in
					// both cases.
					if (GlobalDataHandler.Restart)
					{
						string description = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_REPEAT_FAILS_1");
						SetDiagnoseDescription(description);
					}
					else
					{
						GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_4"); //Restart Computer
						IsGeneralButtonEnable = true;
					}
					IsSkipEnable = true;
					break;

				case (int)HPDiagnosticMessageType.Uninstall:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_2"); //Uninstall
					IsGeneralButtonEnable = true;
					IsSkipEnable = true;
					break;

				case (int)HPDiagnosticMessageType.Decline:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_3"); //Decline
					IsGeneralButtonEnable = true;
					break;
				case (int)HPDiagnosticMessageType.UninstallAndDecline:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_BUTTON_2"); //Uninstall
					IsGeneralButtonEnable = true;
					IsSkipEnable = true;
					break;
				case (int)HPDiagnosticMessageType.MGReauthenticationFailed:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
					IsGeneralButtonEnable = true;
					IsSkipEnable = true;
					IsOnlineHelpEnable = true;
					break;
				case (int)HPDiagnosticMessageType.ManageButtonResultMessage:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_BUTTON_CONTINUE"); //Continue
					IsGeneralButtonEnable = true;
					break;
				case (int)HPDiagnosticMessageType.ManageButtonResultMessage_Skip:
					IsSkipEnable = true;
					break;

				case (int)HPDiagnosticMessageType.ErrorMessageNoService:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
					IsGeneralButtonEnable = true;
					IsSkipEnable = true;
					IsOnlineHelpEnable = true;
					break;

				case (int)HPDiagnosticMessageType.ErrorMessage:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
					IsGeneralButtonEnable = true;
					IsSkipEnable = true;
					IsOnlineHelpEnable = true;
                    IsOfflineHelpEnable = true;
					// Scanner devices never get offline help, even for an ErrorMessage.
					if (SelectedDevice.DeviceType == HPDiagnosticCoreLib.DeviceType.Scanner)
					{
						IsOfflineHelpEnable = false;
					}
					break;
				case (int)HPDiagnosticMessageType.Success_Update:
					GeneralButtonValue = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_GET_UPDATE");
					IsGeneralButtonEnable = true;
					IsSkipEnable = true;
					break;

			}
		}

		/// <summary>
		/// Returns true only when the next state is TEST_SCAN. It then takes the last entry of the
		/// list as the test-scan item.
		/// </summary>
		private bool IsTestScanNext()
		{
			bool isTestScanNext = false;
			if (SelectedDeviceManager.Instance.NextScanDiagnoseState == SCANNER_DIAGNOSE_STATE.TEST_SCAN)
			{
				int index = _scanDiagnoseItems.Count - 1;
				isTestScanNext = true;
				CurrentItem = _scanDiagnoseItems[index];
				IsBackButtonEnabled = true;
			}
			return isTestScanNext;
		}

		/// <summary>
		/// The chained assignment runs from right to left and sets every flag in it to false.
		/// </summary>
		private void ResetDiagnoseButtons()
		{
			IsTestScanEnable = IsGeneralButtonEnable = IsSkipEnable = IsOfflineHelpEnable = IsOnlineHelpEnable = IsRestartEnable = IsTestScanEnable = false;
			IsGeneralButtonGrayed = true;
			IsInstallSoftwareButtonEnable = false;
		}

		/// <summary>
		/// Reruns the layout for each change. It enables Back once the test scan is reached or an
		/// item has failed, but it never disables it.
		/// </summary>
		private void _fixScanning_DiagnoseChanged(object sender, ScanDiagnoseItem e)
		{
			if (_scanDiagnoseItems != null)
			{
				UpdateDiagnoseResult();

				if (e.DiagnoseState == SCANNER_DIAGNOSE_STATE.TEST_SCAN || (e.DiagnoseStatus == StatusOptions.Failed))
				{
					IsBackButtonEnabled = true;
				}
			}

		}

		/// <summary>
		/// Leaving while Back is disabled, which is the state during a diagnosis or a retry,
		/// cancels the token so the work can stop. DoEvents then lets pending UI messages run.
		/// </summary>
		protected override void OnDeactivate(bool close)
		{
			// Sets the backing field directly, so no change notice is raised.
			_progress = 0;
			base.OnDeactivate(close);

			if (_cancelTokenSource != null && !IsBackButtonEnabled)
			{
				_cancelTokenSource.Cancel();
				GlobalMethodHandler.DoEvents();
			}
		}

		//this method tells the parent view model which view to show next
		public void SetNextView(string nextView, object context = null)
		{
			this._eventAggregator.PublishOnUIThread(new ViewMessage
			{
				NextView = nextView,
				context = context
			});
		}

		/// <summary>
		/// Tears down the session in order: it drops the list, unsubscribes, disposes FixScanning
		/// and resets the next state to SCAN_RECOMMENDED_UPDATES so the next run starts there.
		/// </summary>
		private async void PreviousView()
		{
			_scanDiagnoseItems = null;
			_fixScanning.DiagnoseChanged -= _fixScanning_DiagnoseChanged;
			_fixScanning.Dispose();
			_fixScanning = null;
			_selDeviceManger.NextScanDiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES;

			// In restart mode it returns to WelcomeBack. Otherwise it first awaits the data upload
			// and then goes to FindAndFixOption with the device.
			if (GlobalDataHandler.Restart) //If Restart mode, go to previous view
			{
				GlobalDataHandler.IsBackFromRestart = true;
				SetNextView("WelcomeBack");
			}
			else
			{
				await DataUploader.Instance.TrackPSDrData("cscr", "psdr", "data", "1.0", GlobalDataHandler.PSDrData, GlobalDataHandler.LocalContext);
				SetNextView("FindAndFixOption", _selectedDevice);
			}
		}

		/// <summary>
		/// Handles the general button according to the current message type, and the button's label
		/// was set to match in UpdateDiagnoseResult.
		/// </summary>
		private async void TestScan()
		{
			int msgType = CurrentItem.MessageType;
			if ((int)HPDiagnosticMessageType.Success == msgType)
			{
				string scanAppPath = string.Empty, scanAppArgs = string.Empty;
				GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "TestScan", null);
				_fixScanning.GetScanAppInstallpath(ref scanAppPath, ref scanAppArgs);

				// When GetScanAppInstallpath leaves the path empty, no process is started, but the
				// screen still moves on to FinishScreen.
				if (!scanAppPath.Equals(string.Empty))
					_fixScanning.CreateScanProcess(scanAppPath, scanAppArgs);

				SetNextView("FinishScreen");
			}

			else if ((int)HPDiagnosticMessageType.RestartPC == msgType)
			{
				GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "RestartComputer", null);
				string msgRestart = GlobalMethodHandler.GetStringFromID("HPDU_RESTART_MSG") + "\r\n";
				string yesButton = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
				string noButton = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
				// The computer restarts only if the user confirms. The tracking call above records
				// the click either way.
				if (MessageView.Show(msgRestart, yesButton, true, noButton))
					Restart();

			}
			else if ((int)HPDiagnosticMessageType.Uninstall == msgType)
			{
				GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Uninstall", null);
				string displayMessage = GlobalMethodHandler.GetStringFromID("HPDU_UNINST_CONFIRM_1").Replace(@"\n", Environment.NewLine);
				string hpLink = GlobalMethodHandler.GetStringFromID("HPDU_HP_CUSTOMER_CARE");
				string yesButton = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
				string noButton = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
				if (TextHyperlinkView.Show(displayMessage, yesButton, true, noButton, true, hpLink, Constants.HP_CUSTOMER_CARE))
				{
					GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Yes", null);
					UninstallClass uninstallObj = new UninstallClass();

					// The summary upload is awaited before the uninstaller is started.
					await DataUploader.Instance.TrackPSDrData("cscr", "psdr", "scan_diagsummary", "1.0", GlobalDataHandler.PSDrTestDetails);
					uninstallObj.Uninstall();
				}
				else
				{
					GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "No", null);
				}
			}
			else if ((int)HPDiagnosticMessageType.ManageButtonResultMessage == msgType)
			{
				// The Continue button behaves the same as Skip.
				Skip();
			}
			else if ((int)HPDiagnosticMessageType.ErrorMessage == msgType || (int)HPDiagnosticMessageType.ErrorMessageNoService == msgType)
			{
				IsBackButtonEnabled = false;
				// Back is disabled while the retry runs, and the result comes back through
				// DiagnoseChanged, which may enable Back again.
				_fixScanning.Retry();
			}
			else if ((int)HPDiagnosticMessageType.MGReauthenticationFailed == msgType)
			{
				IsBackButtonEnabled = false;
				_fixScanning.Retry();
			}
			else if ((int)HPDiagnosticMessageType.Success_Update == msgType)
			{
				GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "GetUpdate", null);
				// An empty or null patch link means the click is tracked but no browser is opened.
				if (!string.IsNullOrEmpty(_fixScanning.UpdatePatchLink))
				{
					GlobalMethodHandler.StartInBrowser(_fixScanning.UpdatePatchLink);
				}
			}
		}

		/// <summary>
		/// Writes the restart details first, then awaits the summary upload, and only after that
		/// restarts the machine.
		/// </summary>
		private async void Restart()
		{
			WriteRestartInfo restartInfoReg = new WriteRestartInfo();
			restartInfoReg.WriteRestartDetails(true);
			await DataUploader.Instance.TrackPSDrData("cscr", "psdr", "scan_diagsummary", "1.0", GlobalDataHandler.PSDrTestDetails);
			GlobalMethodHandler.RestartMachine();
		}

		/// <summary>
		/// The first item whose DiagnoseState matches wins, and with no match CurrentItem is left
		/// unchanged.
		/// </summary>
		private void SetCurrentScanDiagnoseitem(SCANNER_DIAGNOSE_STATE diagState)
		{
			foreach (ScanDiagnoseItem itm in _scanDiagnoseItems)
			{
				if (itm.DiagnoseState == diagState)
				{
					CurrentItem = itm;
					return;
				}
			}
		}

		private void ShowScanItems()
		{
			// Marks the test-scan item as in progress and builds the autofix summary, which may
			// replace its header and subheader.
			CurrentItem.DiagnoseStatus = StatusOptions.InProgress;
			ShowBullettedListForAutofix();

			// A skip replaces any autofix list with the skip text. When nothing was skipped and
			// nothing was fixed, the plain success subheader is used. When items were fixed and
			// none skipped, the bulleted list stays as the subheader.
			if (_fixScanning.IsAnySkip)
			{
				CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_SUCCESS_SKIP_1");
			}
			else if (String.Empty == _autofixSummary.ToString())
			{
				CurrentItem.DiagnoseResultSubHeader = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_SUCCESS"); 
			}

			if (_fixScanning.DisableTestScan)
			{
				CurrentItem.DiagnoseResultDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_FAIL");
			}
			else
			{
				CurrentItem.DiagnoseResultDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_SUCCESS_1"); //Scan detected no major issues.
			}
            // Sets only the left text, so the right text and link text keep the values computed
            // when CurrentItem was last assigned.
            this.ErrorDescriptionLeft = CurrentItem.DiagnoseResultDescription;
		}

		/// <summary>
		/// Lists one bullet per item whose AutofixStatus is AUTOFIX_SUCCESS, as "- text" followed by a line
		/// break.
		/// </summary>
		private void ShowBullettedListForAutofix()
		{
			// For example, if only REGISTRY and TWAIN were autofixed, the result holds two lines,
			// each "- " followed by the text for that state's string ID and then CRLF.
			_autofixSummary = new StringBuilder();
			foreach (ScanDiagnoseItem item in _scanDiagnoseItems)
			{
				if (item.AutofixStatus == AUTOFIX_STATUS.AUTOFIX_SUCCESS)
				{
					SCANNER_DIAGNOSE_STATE state = item.DiagnoseState;
					string msg = GlobalMethodHandler.GetStringFromID(_ScanIssueDictionary[state]);
					_autofixSummary.Append(@"- " + msg + "\r\n");
				}
			}

			// The header and subheader are replaced only when at least one item was fixed.
			if (!string.IsNullOrEmpty(_autofixSummary.ToString()))
			{
				CurrentItem.DiagnoseResultHeader = GlobalMethodHandler.GetStringFromID("HPDU_DIAG_MAIN_DAIGNOSEALL_SUCCESS_FIXED_1");
				CurrentItem.DiagnoseResultSubHeader = _autofixSummary.ToString();
			}
		}

		/// <summary>
		/// Goes through ShowHyperLynkDescription, so a "%1" in the new text is split into the link
		/// layout.
		/// </summary>
		private void SetDiagnoseDescription(string value)
		{
			CurrentItem.DiagnoseResultDescription = value;
            ShowHyperLynkDescription();
		}

		/// <summary>
		/// Builds a new map on each load, with twelve entries covering every state listed below.
		/// TEST_SCAN is not one of them.
		/// </summary>
		private void CreateScanIssueMap()
		{
			_ScanIssueDictionary = new Dictionary<SCANNER_DIAGNOSE_STATE, string>();
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.DIGITAL_IMAGING_MONITOR] = "HPDU_AUTOFIX_SCAN_DIGITAL_IMAGING_MONITOR";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.FRONT_PANEL] = "HPDU_AUTOFIX_SCAN_FRONT_PANEL";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.HP_SCAN] = "HPDU_AUTOFIX_SCAN_HP_SCAN";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.REGISTRY] = "HPDU_AUTOFIX_SCAN_REGISTRY";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER] = "HPDU_AUTOFIX_SCAN_DEVICE_MANAGER";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.SCAN_DRIVER_CHECK] = "HPDU_AUTOFIX_SCAN_DRIVER_CHECK";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.SCAN_FLOW_MANAGER] = "HPDU_AUTOFIX_SCAN_FLOW_MANAGER";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES] = "HPDU_AUTOFIX_UPDATES";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK] = "HPDU_AUTOFIX_DEVICE_STATUS";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.SOLUTION_CENTER] = "HPDU_AUTOFIX_SCAN_SOLUTION_CENTER";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.TWAIN] = "HPDU_AUTOFIX_SCAN_TWAIN_SCAN";
			_ScanIssueDictionary[SCANNER_DIAGNOSE_STATE.WINDOW_SCAN] = "HPDU_AUTOFIX_SCAN_WINDOWS_SCAN";
		}
	}
}
