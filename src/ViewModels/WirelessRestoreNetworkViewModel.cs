/*
 * Offers to put a saved wireless profile back onto the PC for the device passed in by navigation.
 * On load, it takes the device from Message, copies the shared restore-network details into the
 * WirelessSetupUsingUSB singleton and builds the message naming the device. Restore pushes the
 * profile and moves to the finish screen on success. Next starts the push and moves to wireless
 * protected setup, and Close exits through the shell. The restore button is disabled while a push
 * runs and enabled again if the push fails.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    class WirelessRestoreNetworkViewModel : Screen, IViewModel
    {
        private WirelessNetworkManager _networkDetail;
        private WirelessSetupUsingUSB _wirelessSetUpModel;
        private readonly IEventAggregator _eventAggregator;
        private string _wifiProfileFoundString;
        private HPDevice _selectedDevice;
        private bool _isRestoreNetworkEnabled;

        public object Message
        {
            get;
            set;
        }

        public ICommand RestoreNetwork
        {
            get;
            set;
        }

        public ICommand NextCommand
        {
            get;
            set;
        }

        public ICommand CloseCommand
        {
            get;
            set;
        }

        public WirelessRestoreNetworkViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // A shared instance, so the network details set through NetworkDetail are visible to
            // any other code using the same model.
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            RestoreNetwork = new RelayCommand((param) => this.Restore());
            NextCommand = new RelayCommand((param) => this.Next());
            CloseCommand = new RelayCommand ((param) => this.Close());
        }

        /// <summary>
        /// Exits through the shell; if that throws for any reason, such as the window's data
        /// context not being a ShellViewModel, the application is shut down instead.
        /// </summary>
        private void Close()
        {
            try
            {
                (Application.Current.MainWindow.DataContext as ShellViewModel).Exit();
            }
            catch (Exception)
            {
                Application.Current.Shutdown();
            }
        }

        private async void Next()
        {
            // RestorePreviousNetwork is not awaited, so the view switch below is published without
            // waiting for the push to finish.
            RestorePreviousNetwork();
            await SetNextView("WirelessProtectedSetup", SelectedDevice);
        }

        private async Task<bool> RestorePreviousNetwork()
        {
            // Disabled before the push so it cannot be started twice, and left disabled after a
            // successful push.
            IsRestoreNetworkEnabled = false;
            bool retVal = await _wirelessSetUpModel.PushWifiProfiletoPC();
            if (!retVal)
            {
                IsRestoreNetworkEnabled = true;
            }
            return retVal;
        }

        private async void Restore()
        {
            if (await RestorePreviousNetwork())
            {
                // Reached only on a successful push; on failure the user stays here with the
                // button enabled again.
                await SetNextView("FinishScreen");
            }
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

        public WirelessNetworkManager NetworkDetail
        {
            get
            {
                return _networkDetail;
            }
            set
            {
                _networkDetail = value;
                // A null value is stored and announced, but the shared model keeps the details
                // from the previous assignment.
                if (_networkDetail != null)
                {
                    _wirelessSetUpModel.SelectedNetworkDetails.SSID = _networkDetail.SSID;
                    _wirelessSetUpModel.SelectedNetworkDetails.NetworkKey = _networkDetail.NetworkKey;
                    _wirelessSetUpModel.SelectedNetworkDetails.NetworkType = _networkDetail.NetworkType;
                    _wirelessSetUpModel.SelectedNetworkDetails.DeviceSupportedEncryption = _networkDetail.DeviceSupportedEncryption;
                    _wirelessSetUpModel.SelectedNetworkDetails.SecurityType = _networkDetail.SecurityType;
                }
                NotifyOfPropertyChange(() => NetworkDetail);
            }
        }

        public string WifiProfileFoundString
        {
            get
            {
                return _wifiProfileFoundString;
            }
            set
            {
                _wifiProfileFoundString = value;
                NotifyOfPropertyChange(()=>WifiProfileFoundString);
            }
        }

        public bool IsRestoreNetworkEnabled
        {
            get
            {
                return _isRestoreNetworkEnabled;
            }
            set
            {
                _isRestoreNetworkEnabled = value;
                NotifyOfPropertyChange(() => IsRestoreNetworkEnabled);
            }
        }

        public override string DisplayName
        {
            get
            {
                return "WirelessRestoreNetwork";
            }
        }

        private async System.Threading.Tasks.Task SetNextView(string nextView, object context = null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // The device arrives as the navigation context, and the message below reads its
            // FriendlyName, so a missing context or one that is not an HPDevice fails at that
            // point.
            SelectedDevice = Message as HPDevice;
            NetworkDetail = GlobalDataHandler.RestoreNetworkDetail;
            string newWifiSetupMsg = GlobalMethodHandler.GetStringFromID("HPDU_WIFI_PROFILE_RESTORE_INFO");
            // "%1" in the localized text becomes the device name wrapped in |<Bold>…</Bold>|
            // markup.
            WifiProfileFoundString = newWifiSetupMsg.Replace("%1", "|<Bold>" + SelectedDevice.FriendlyName + "</Bold>|");
            // Reset on each load so that a failed push on an earlier visit does not leave the
            // button disabled.
            IsRestoreNetworkEnabled = true;
        }
    }
}
