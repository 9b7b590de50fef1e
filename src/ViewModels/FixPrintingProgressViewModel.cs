/*
 * Runs a printing repair on the chosen device and shows its progress. When the view loads, it
 * resets its flags, takes the device from Message, creates a FixPrinting over the device manager
 * and starts it with a new cancellation token, then polls the task to advance Progress. When the
 * run finishes, it publishes a "FixPrinting" view message carrying the runner, the device and the
 * token source. On cancellation or failure it returns to "FindAndFixOption", unless the screen is
 * already closing. Cancel, deactivation and the polling loop share the token source and the
 * _dialogClosing and _moreInfoShown flags to decide which navigation happens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Messages;
using IViewModel = BrivoDor.Common.Contracts.IViewModel;
using BrivoDor.Model.Contracts;
using BrivoDor.Model;

namespace BrivoDor.ViewModels
{
    public class FixPrintingProgressViewModel : Screen, IViewModel
    {
        #region "Variable"

        private FixPrinting _fixPrinting;

        private readonly IEventAggregator _eventAggregator;

        private readonly IDeviceManager _deviceManager;

        private int _progress;

        private HPDevice _selectedDevice;

        private CancellationToken _cancelPrintingToken;

        private CancellationTokenSource _cancelTokenSource;

        private bool _showWaitDialog;

        /// <summary>
        /// Set during deactivation so that the cancellation handler does not publish a navigation
        /// while the screen is already closing.
        /// </summary>
        private bool _dialogClosing = false;

        /// <summary>
        /// Set once the results view has been requested, so the polling loop neither awaits the
        /// task nor navigates a second time.
        /// </summary>
        private bool _moreInfoShown = false;

        /// <summary>
        /// Cleared once cancellation is requested or results are handed on, so deactivation no
        /// longer cancels a run that the next view now owns.
        /// </summary>
        private bool _canCancel = true;
        #endregion "Variable"

        #region Public Member
        public ICommand CancelCommand { get; set; }
        public ICommand MoreInfoCommand { get; set; }
        public object Message { get; set; }

        public override string DisplayName
        {
            get
            {
                return "FixPrintingProgress";
            }
        }

        public HPDevice SelectedDevice
        {
            get
            {
                return this._selectedDevice;
            }
            set
            {
                this._selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        public int Progress
        {
            get
            {
                return this._progress;
            }
            set
            {
                this._progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        public bool CanCancel
        {
            get
            {
                return this._canCancel;
            }
            set
            {
                this._canCancel = value;
                NotifyOfPropertyChange(() => CanCancel);
            }
        }

        /// <summary>
        /// Represents Wait Screen Dialog
        /// </summary>
        public bool ShowWaitDialog
        {
            get { return _showWaitDialog; }
            set
            {
                _showWaitDialog = value;
                NotifyOfPropertyChange(() => ShowWaitDialog);
            }
        }

        #endregion Public Member

        #region "Constructor"
        public FixPrintingProgressViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
            _deviceManager = deviceManager;
            MoreInfoCommand = new RelayCommand(param => { MoreInformation(); });
            CancelCommand = new RelayCommand(param => { Cancel(); });
        }
        #endregion "Constructor"

        #region OverRide Methods
        public override void TryClose(bool? dialogResult = null)
        {
            base.TryClose(dialogResult);
        }

        protected override void OnViewLoaded(Object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("FixPrintingProgressView");
            _dialogClosing = false;
            _moreInfoShown = false;
            CanCancel = true;
            this.Progress = 0;
            // Any Message that is not an HPDevice leaves SelectedDevice null.
            SelectedDevice = Message as HPDevice;
            _fixPrinting = new FixPrinting(this._deviceManager);
            // StartFixPrinting is async void and returns at its first await, so the wait dialog is
            // cleared as soon as the run starts, not when it ends.
            StartFixPrinting();
            ShowWaitDialog = false;
        }

        protected override void OnDeactivate(bool close)
        {
            Progress = 0;
            _dialogClosing = true;
            // The flag above is set first, so cancelling here does not trigger the cancellation
            // path's navigation.
            if (CanCancel)
            {
                Cancel();
            }
            base.OnDeactivate(close);
        }

        #endregion OverRide Methods

        #region Private Methods
        /// <summary>
        /// Both overloads publish a ViewMessage on the UI thread, naming the view to show and
        /// passing it either a single context object or an array.
        /// </summary>
        public void SetNextView(string nextView, object[] context)
        {
            this._eventAggregator.PublishOnUIThread(new ViewMessage { NextView = nextView, context = context });
        }

        public void SetNextView(string nextView, object context)
        {
            this._eventAggregator.PublishOnUIThread(new ViewMessage { NextView = nextView, context = context });
        }

        private async void StartFixPrinting()
        {
            _cancelTokenSource = new CancellationTokenSource();
            // Kept in a field so that the polling loop and MoreInformation check the same token.
            _cancelPrintingToken = _cancelTokenSource.Token;
            Task printTask = _fixPrinting.PerformFixPrinting(_cancelPrintingToken);
            await UpdateProgress(printTask);
        }

        private async Task UpdateProgress(Task task)
        {
            try
            {
                // Progress rises by 6 on each 500 ms tick and the loop puts no limit on it; after
                // 10 ticks it reads 60, and after 17 it reads 102, until the end of the run sets
                // it to 100.
                while (!task.IsCompleted && !task.IsFaulted)
                {
                    this.Progress += 6;
                    await Task.Delay(500);
                    // Throwing here lands in the OperationCanceledException handler, which
                    // disposes the runner and clears the fields that Cancel and MoreInformation
                    // test.
                    _cancelPrintingToken.ThrowIfCancellationRequested();
                }
                // Awaiting the finished task rethrows its fault or cancellation, so the catch
                // blocks below handle it.
                if (!_moreInfoShown)
                    await task;
                if (!_cancelPrintingToken.IsCancellationRequested && !_moreInfoShown)
                {
                    Progress = 100;
                    MoreInformation();
                }
            }
            catch (OperationCanceledException)
            {
                _fixPrinting.Dispose();
                _fixPrinting = null;
                _cancelTokenSource = null;
                if (!_dialogClosing)
                    SetNextView("FindAndFixOption", _selectedDevice);
                
            }
            catch (Exception)
            {
                // Any other failure hides the wait dialog and returns to the option view with the
                // same device.
                ShowWaitDialog = false;
                SetNextView("FindAndFixOption", _selectedDevice);
            }
        }

        private void MoreInformation()
        {
            try
            {
                // Navigates only when diagnosis results exist and the run was not cancelled; any
                // exception is swallowed, and the screen stays as it is.
                if (_fixPrinting != null && _fixPrinting.GetPrinterDiagnoseCollection() != null && !_cancelPrintingToken.IsCancellationRequested)
                {
                    _moreInfoShown = true;
                    CanCancel = false;
                    // The token source travels with the runner so that the next view can still
                    // cancel it.
                    object[] context = new object[] {_fixPrinting, _selectedDevice, _cancelTokenSource };
                    SetNextView("FixPrinting",context);
                }
            }
            catch (Exception)
            {
            }
        }

        private void Cancel()
        {
            // Does nothing before a run starts or after the cancellation handler has set the
            // source to null.
            if(_cancelTokenSource != null)
            {
                ShowWaitDialog = true;
                CanCancel = false;
                _cancelTokenSource.Cancel();
                GlobalMethodHandler.DoEvents();
            }
        }

        #endregion Private Methods
    }
}
