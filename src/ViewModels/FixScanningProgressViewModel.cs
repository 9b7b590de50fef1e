/*
 * Runs a progress screen for a device fix scan. When the view loads, it resets its state, takes
 * the device from Message, creates a FixScanning and starts the scan with a new cancellation
 * source. UpdateProgress polls the scan task once a second to advance Progress. It then either
 * hands the scan, the device and the token source to the "FixScanning" view through
 * MoreInformation, or releases the scan if it faulted. Cancelling signals the token, and the
 * NotifyCancel handler disposes the scan and returns to "FindAndFixOption" unless the screen is
 * closing.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    public class FixScanningProgressViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private int _progress;
        private HPDevice _selectedDevice;
        private readonly IDeviceManager _deviceManager;
        private CancellationTokenSource _cancelScanningTokensource;
        private CancellationToken _cancelScanningToken;
        private bool _canCancel = true;
        private bool _showWaitDialog;
        private FixScanning _fixScanning;
        /// <summary>
        /// Set on deactivation so that the cancel handler still releases the scan but publishes no
        /// navigation message.
        /// </summary>
        private bool _dialogClosing = false;
        /// <summary>
        /// Once set, the end of UpdateProgress skips its automatic MoreInformation call, so the
        /// details view is not opened twice.
        /// </summary>
        private bool _moreInfoShown = false;

        public FixScanningProgressViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _deviceManager = deviceManager;
            MoreInfoCommand = new RelayCommand(param => MoreInformation());
            CancelCommand = new RelayCommand(param => Cancel());
        }

        public ICommand CancelCommand { get; set; }

        public ICommand MoreInfoCommand { get; set; }

        public object Message { get; set; }

        public override string DisplayName
        {
            get { return "FixScanningProgress"; }
        }

        public HPDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        public bool CanCancel
        {
            get { return _canCancel; }
            set
            {
                _canCancel = value;
                NotifyOfPropertyChange(() => CanCancel);
            }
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

        /// <summary>
        /// On View Loaded
        /// </summary>
        /// <param name="view">View</param>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("FixScanningProgressView", null);
            ShowWaitDialog = false;
            _moreInfoShown = false;
            _dialogClosing = false;
            CanCancel = true;
            Progress = 0;
            // A Message that is not an HPDevice leaves SelectedDevice null.
            SelectedDevice = Message as HPDevice;
            _fixScanning = new FixScanning(_deviceManager);
            // Subscribed before the scan starts so that cancellation reaches the handler, which
            // unsubscribes and disposes this instance.
            _fixScanning.NotifyCancel += _fixScanning_NotifyCancel;
            StartFixScanning();
        }

        private void _fixScanning_NotifyCancel(object sender, EventArgs e)
        {
            try
            {
                ShowWaitDialog = false;
                _fixScanning.NotifyCancel -= _fixScanning_NotifyCancel;
                _fixScanning.Dispose();
                _fixScanning = null;
                _cancelScanningTokensource = null;
                // While the screen is deactivating, the scan is still disposed, but navigation is
                // skipped.
                if (!_dialogClosing)
                {
                    SetNextView("FindAndFixOption", _selectedDevice);
                }
            }
            catch (Exception)
            {
                // A failure during cleanup still sends the user back to the repair options screen.
                SetNextView("FindAndFixOption", _selectedDevice);
            }
        }

        /// <summary>
        /// On View Deactivate 
        /// </summary>
        /// <param name="close">close</param>
        protected override void OnDeactivate(bool close)
        {
            // Writes the field directly, so no change notification is raised while the screen is
            // leaving.
            _progress = 0;
            _dialogClosing = true;
            // MoreInformation clears CanCancel before handing the scan to the next view, so
            // leaving for that view does not cancel the running scan. Leaving in any other state
            // does cancel it.
            if (CanCancel)
            {
                Cancel();
            }
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Set Next View
        /// </summary>
        /// <param name="nextView">next view</param>
        /// <param name="context">SelectedDevice</param>
        public async Task SetNextView(string nextView, object[] context)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage()
            { NextView = nextView, context = context });
        }

        /// <summary>
        /// Set Next View
        /// </summary>
        /// <param name="nextView">next view</param>
        /// <param name="context">SelectedDevice</param>
        public void SetNextView(string nextView, object context)
        {
            _eventAggregator.PublishOnUIThread(new ViewMessage()
            { NextView = nextView, context = context });
        }

        private void Cancel()
        {
            // A null source means that no scan was started or that the cancel handler already
            // released it, so the call does nothing.
            if (_cancelScanningTokensource != null)
            {
                CanCancel = false;
                ShowWaitDialog = true;
                _cancelScanningTokensource.Cancel();
                GlobalMethodHandler.DoEvents();
            }
        }

        private async void MoreInformation()
        {
            // Navigates only once the scan has produced a diagnose collection; otherwise nothing
            // changes.
            if (_fixScanning != null && _fixScanning.GetScanDiagnoseCollection() != null)
            {
                _moreInfoShown = true;
                CanCancel = false;
                // The object[] argument selects the awaited overload, and the scan keeps its
                // original cancellation source in the next view.
                await SetNextView("FixScanning", new object[] { _fixScanning, SelectedDevice, _cancelScanningTokensource });
            }
        }

        private async void StartFixScanning()
        {
            _cancelScanningTokensource = new CancellationTokenSource();
            _cancelScanningToken = _cancelScanningTokensource.Token;
            // The scan runs on its own; UpdateProgress only watches the task's state and never
            // reads a result from it.
            Task task = _fixScanning.PerformFixScanning(_cancelScanningToken);
            await UpdateProgress(task);
        }

        private async Task UpdateProgress(Task task)
        {
            try
            {
                while (!task.IsCompleted && !task.IsFaulted)
                {
                    // A cancellation ends polling through the OperationCanceledException caught
                    // below, which leaves Progress at its last value.
                    _cancelScanningToken.ThrowIfCancellationRequested();
                    // Progress grows by 12 each second regardless of how far the scan has really
                    // got; after three ticks it reads 36.
                    Progress = Progress + 12;
                    await Task.Delay(1000);
                }

                // A failed scan is released and returns to the repair options screen.
                if (task.IsFaulted)
                {
                    _fixScanning_NotifyCancel(this, EventArgs.Empty);
                    return;
                }

                // A finished scan sets Progress to 100 and moves on automatically, unless it was
                // cancelled or the details view was already opened.
                if (!_cancelScanningToken.IsCancellationRequested && !_moreInfoShown)
                {
                    Progress = 100;
                    MoreInformation();
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

    }
}
