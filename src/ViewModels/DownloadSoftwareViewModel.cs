/*
 * Runs one software download for the chosen device, shows its progress, then navigates according
 * to the outcome. When the view loads, StartDownloadSoftwareAsync reads the device and an optional
 * command source from Message. It picks either the HP update download or the full software
 * download and awaits it, while a Progress<int> feeds ReportProgress. ReportProgress moves the bar
 * and, through SetEstimatedDownloadTime, builds the remaining-time text from a static printer
 * installation core object. Cancel and OnDeactivate set flags that the result handling reads after
 * the await to decide whether to show dialogs or navigate.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using HPDiagnosticCoreLib;
using System.Windows.Input;
using System.Windows;
using BrivoDor.Model.Contracts;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System.Windows.Controls;
using BrivoDor.Common.Controls;
using NLog;
using System.Text.RegularExpressions;
using System.Windows.Threading;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// This class shows the progress of the software download.
    /// </summary>
    public class DownloadSoftwareViewModel : Screen, IViewModel
    {
        #region Data Member
        private readonly IEventAggregator _eventAggregator;
        private int _progress;
        private HPDevice _selectedDevice;
        private CancellationTokenSource _cancelDeviceCommunicationToken;
        private IDeviceManager _deviceManager;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so it is shared by every instance of this screen. The first progress report of a
        /// download creates it, and the end of the download sets it back to null, so the next
        /// download creates a new one.
        /// </summary>
        private static IPrinterInstallationCore _printerInstallCore;
        /// <summary>
        /// True once the user cancels or the screen deactivates; the failure branch reads it to
        /// skip the download-failed dialog.
        /// </summary>
        private bool _cancelButtonClicked = false;
        private string _estimatedDownloadTime;
        /// <summary>
        /// Set only by OnDeactivate; after the await, navigation is skipped while it is true.
        /// </summary>
        private bool _isClosing = false;
        private bool _estimatedTimeVisibility;
        bool _canCancel = true;        
        /// <summary>
        /// Taken from the second element of an object[] Message; a failed download whose source is
        /// "fix scanning" or "fix printting" goes straight to FinishScreen.
        /// </summary>
        private string _DownloadsoftwareCommandSource = string.Empty;
        /// <summary>
        /// Smallest remaining time shown so far; SetEstimatedDownloadTime never shows a value above
        /// it.
        /// </summary>
        TimeSpan _oldTime;
        #endregion

        #region Constructor
        public DownloadSoftwareViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            _deviceManager = deviceManager;
            _eventAggregator = eventAggregator;
            CancelCommand = new RelayCommand(param => { Cancel(); });
        }
        #endregion

        #region ICommand Members
        /// <summary>
        /// Property to hold the CancelCommand Command
        /// </summary>
        public ICommand CancelCommand { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// Property to hold the Message
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// Property to hold the Display Name of the Screen
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "DownloadSoftware";
            }
        }

        /// <summary>
        /// Property to hold the Selected SelectedDevice Value and to Notify the Property Change to Caliburn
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
        /// Property to hold the Progress Value and to Notify the Property Change to Caliburn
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
        /// Property to hold the boolean value for cancel button availability and to Notify the Property Change to Caliburn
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
        /// Property to hold the EstimatedDownloadTime Value and to Notify the Property Change to Caliburn
        /// </summary>
        public string EstimatedDownloadTime
        {
            get { return _estimatedDownloadTime; }
            set
            {
                _estimatedDownloadTime = value;
                NotifyOfPropertyChange(() => EstimatedDownloadTime);
            }
        }

        /// <summary>
        /// Property to hold the visibility of progress view information and to Notify the Property Change to Caliburn
        /// </summary>
        public bool EstimatedTimeVisibility
        {
            get { return _estimatedTimeVisibility; }
            set
            {
                _estimatedTimeVisibility = value;
                NotifyOfPropertyChange(() => EstimatedTimeVisibility);
            }
        }
        #endregion        
        #region Methods
        /// <summary>
        /// This will be called once this view is loaded.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalDataHandler.IsDownloadFullSoftware = false; // Always reset it after action completed.
            // StartDownloadSoftwareAsync is async void, so this call returns at its first
            // incomplete await, and the download keeps running while the screen is shown.
            StartDownloadSoftwareAsync();
            GlobalMethodHandler.TrackScreenDiaplayed(this.DisplayName + "View", null);
        }

        /// <summary>
        /// Redirect to NextView
        /// </summary>
        /// <param name="nextView"></param>
        /// <param name="context"></param>
        public void SetNextView(string nextView, object context = null)
        {
            // Publishes the request on the UI thread through the event aggregator; the handler of
            // ViewMessage performs the navigation.
            _eventAggregator.PublishOnUIThread(new ViewMessage() { NextView = nextView, context = context });
        }

        /// <summary>
        /// Cancel Button Action
        /// </summary>
        private void Cancel()
        {
            // Set before the token is cancelled, so when the awaited download returns a
            // non-success status the retry dialog is skipped.
            _cancelButtonClicked = true;
            // The token is null before a download starts and after one ends, so a click at those
            // times only sets the flag.
            if (_cancelDeviceCommunicationToken != null)
            {
                _cancelDeviceCommunicationToken.Cancel();
            }
        }
        /// <summary>
        /// It creates the cancellation object and runs the software download
        /// by async and await method. 
        /// </summary>
        async void StartDownloadSoftwareAsync()
        {
            bool retryDownload = false;
            _cancelButtonClicked = false;
            _isClosing = false;
            // Cancel stays disabled until the first progress report creates the installation core
            // object in SetEstimatedDownloadTime.
            CanCancel = false;
            EstimatedTimeVisibility = false;

            // Message is either an object[] holding the device and a command source, or the device
            // itself; the command source is kept only when it is non-null and its text is
            // non-empty.
            if (Message is object[])
            {
                object[] objects = Message as object[];
                SelectedDevice = objects[0] as HPDevice;
                if (null != objects[1] && !string.IsNullOrEmpty(objects[1].ToString()))
                {
                    _DownloadsoftwareCommandSource = objects[1].ToString();
                }                
            }
            else
            {
                SelectedDevice = Message as HPDevice;
            }

            EstimatedDownloadTime = string.Empty;
            // Starts the ceiling at 23 h 59 min, so any first estimate below that is shown.
            _oldTime = new TimeSpan(23, 59, 0);

            Progress = 1; // Download has started & 0 is the default property value hence we are showing Progress

            // Progress<int> captures the synchronization context of the thread that creates it,
            // here the UI thread, so ReportProgress runs there and can set bound properties.
            Progress<int> progressIndicator = new Progress<int>(ReportProgress);
            _cancelDeviceCommunicationToken = new CancellationTokenSource();
            // If Instance does not implement IDownloadSoftware, downloadSW is null and the call
            // below throws; the catch then navigates to FindAndFixInstallPrinter.
            IDownloadSoftware downloadSW = SelectedDeviceManager.Instance as IDownloadSoftware;
            try
            {
                // download the software through the selected device manager
                DownloadStatus result = DownloadStatus.Downloadfailed;
                // The HP update path leaves the remaining-time text hidden; only the full software
                // path shows it.
                if (downloadSW.IsHPUpdateNeeded())
                {
                    result = await downloadSW.PerformHPUpdateDownload(_deviceManager.GetSelectedDevice, progressIndicator, _cancelDeviceCommunicationToken);
                }
                else
                {
                    EstimatedTimeVisibility = true;
                    result = await downloadSW.PerformSoftwareDownload(_deviceManager.GetSelectedDevice, progressIndicator, _cancelDeviceCommunicationToken);
                }
                switch (result)
                {
                    case DownloadStatus.DownloadSuccess:
                        Progress = 100;
                        SetNextView("FinishScreen");
                        break;
                    case DownloadStatus.NoInternetConnection:
                        GlobalMethodHandler.TrackScreenDiaplayed("NoInternetView", null);
                        MessageView.Show(GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN"), "OK", false, "Close");
                        // _isClosing becomes true if the screen was deactivated while the download
                        // or the dialog was open, and navigation is then skipped.
                        if (false == _isClosing)
                        {
                            // The global flag tells which screen started the flow; it is cleared
                            // before going back there.
                            if (GlobalDataHandler.IsFromSoftwareOptionScreen)
                            {
                                GlobalDataHandler.IsFromSoftwareOptionScreen = false;
                                this.SetNextView("SoftwareOptions", _selectedDevice);
                            }
                            else
                            {
                                this.SetNextView("FindAndFixInstallPrinter", _selectedDevice);
                            }
                        }
                        break;
                    default:
                        // A download the user cancelled also lands here; the flag skips the
                        // failure dialog and goes straight to the navigation below.
                        if (false == _cancelButtonClicked)
                        {
                            GlobalMethodHandler.TrackScreenDiaplayed("DownloadFailedView", null);
                            string strRetry = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                            // Show returns true when the retry button is chosen. Two messages are
                            // then published in order: first the screen that started the flow,
                            // then this download screen again.
                            if(MessageView.Show(GlobalMethodHandler.GetStringFromID("HPDU_DOWNLOAD_FAILED"), strRetry, true, "OK"))
                            {
                                retryDownload = true;
                                if (GlobalDataHandler.IsFromSoftwareOptionScreen)
                                {
                                    GlobalDataHandler.IsFromSoftwareOptionScreen = false;
                                    this.SetNextView("SoftwareOptions", _selectedDevice);
                                }
                                else
                                {
                                    this.SetNextView("FindAndFixInstallPrinter", _selectedDevice);
                                }
                                this.SetNextView("DownloadSoftware", _selectedDevice);                                
                            }
                        }
                        // After a retry the navigation above has already happened, so this block
                        // runs only for a cancelled download or a declined retry.
                        if (_isClosing == false && false == retryDownload)
                        {
                            if (_DownloadsoftwareCommandSource.Equals("fix scanning") || _DownloadsoftwareCommandSource.Equals("fix printting"))
                            {
                                SetNextView("FinishScreen");                                
                            }
                            else
                            {
                                if (GlobalDataHandler.IsFromSoftwareOptionScreen)
                                {
                                    GlobalDataHandler.IsFromSoftwareOptionScreen = false;
                                    this.SetNextView("SoftwareOptions", _selectedDevice);
                                }
                                else
                                {
                                    // Setting this flag makes FindAndFixInstallPrinter take its
                                    // full-software branch when it prepares its dialog.
                                    GlobalDataHandler.IsDownloadFullSoftware = true;
                                    this.SetNextView("FindAndFixInstallPrinter", _selectedDevice);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception from the download or from the result handling ends here and
                // returns to FindAndFixInstallPrinter.
                this.SetNextView("FindAndFixInstallPrinter", _selectedDevice);
            }
            finally
            {
                // Clears state for the next download. The null token makes Cancel only set its
                // flag, and the null core object makes the next progress report create a new one
                // and enable Cancel again.
                _progress = 0;
                _cancelDeviceCommunicationToken = null;
                progressIndicator = null;
                downloadSW = null;
                _printerInstallCore = null;
            }
        }
        
        /// <summary>
        /// This method is used to update the progress bar.
        /// </summary>
        /// <param name="value">progress value</param>
        private void ReportProgress(int value)
        {
            // The estimate is refreshed before the bar, so each reported value updates both.
            SetEstimatedDownloadTime();
            Progress = value;
            // Above 98 percent Cancel is disabled, and nothing enables it again during this
            // download.
            if (value > 98) CanCancel = false;
        }

        /// <summary>
        /// Builds EstimatedDownloadTime from the static core object's remaining time and sizes by
        /// filling a localized template that has %d placeholders.
        /// </summary>
        private void SetEstimatedDownloadTime()
        {
            try
            {
                if (null == _printerInstallCore)
                {
                    // On the first report of a download the core object is created and Cancel
                    // enabled. If its remaining time then has a non-zero minutes part, this report
                    // shows nothing. Example: 150000 ms is 2 min 30 s, Minutes is 2, so the method
                    // returns.
                    _printerInstallCore = new CoPrinterInstallationCoreClass();
                    CanCancel = true;
                    TimeSpan time1 = TimeSpan.FromMilliseconds(Convert.ToDouble(_printerInstallCore.TimeRemaining));
                    if (0 != time1.Minutes)
                    {
                        return;
                    }
                }
                double totalSize = _printerInstallCore.TotalDownloadingSize;
                double current = _printerInstallCore.CurrentDownloadedSize;
                TimeSpan time = TimeSpan.FromMilliseconds(Convert.ToDouble(_printerInstallCore.TimeRemaining));
                // Keeps the smaller of the new value and _oldTime, so the shown estimate only
                // counts down. Example: after 03:10 was shown, a new 03:40 still shows 03:10.
                time = time < _oldTime ? time : _oldTime;
                // Only minutes and seconds are formatted; 3 min 7 s gives "03" and "07".
                string[] timeString = time.ToString(@"mm\:ss").Split(':');
                string strDownloadStatus = GlobalMethodHandler.GetStringFromID("HPDU_DOWNLOAD_STATUS");
                // The split must give at least five pieces. The first four get minutes, seconds,
                // downloaded size and total size appended, and the fifth is joined to the fourth.
                // Fewer pieces throw, and the catch below only logs, leaving the previous text.
                string[] info = Regex.Split(strDownloadStatus, "%d");
                info[0] = info[0] + timeString[0]; info[1] = info[1] + timeString[1];
                info[2] += current;
                info[3] += totalSize;
                EstimatedDownloadTime = string.Join(" ", info[0], info[1], info[2], info[3] + info[4]);
                if (0 != (time.Minutes & time.Seconds))
                {
                    _oldTime = time;
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "DownloadSoftwareViewModel:SetEstimatedDownloadTime", e.Message);
            }
        }

        /// <summary>
        /// Runs when the screen goes away. The flags make the pending result handling skip the
        /// failure dialog and navigation, and a new core object is asked to cancel the download.
        /// Pending UI events are then pumped before the base deactivation.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            _isClosing = true;
            _cancelButtonClicked = true;
            IPrinterInstallationCore core = new CoPrinterInstallationCoreClass();
            core.DownloadCancel();
            GlobalMethodHandler.DoEvents();
            base.OnDeactivate(close);
        }
        #endregion
    }
}
