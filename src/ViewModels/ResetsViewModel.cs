/*
 * Drives the printer reset screen, which offers a cold hardware reset and a memory reset of the
 * device chosen in the device manager. On view load, Initialize reads the selected device and
 * decides which reset buttons start enabled. Both commands first check off the UI thread whether
 * the device has a password. PerformReset then may collect credentials in a modal window, runs the
 * reset in the background behind a progress bar, and offers a retry when the device reports
 * invalid credentials. A memory reset also asks the user to confirm first.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Views;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Exported to a System.Composition container under its own concrete type.
    /// </summary>
    [System.Composition.ExportAttribute(typeof(ResetsViewModel))]
    public class ResetsViewModel : Screen, INotifyPropertyChanged
    {
        #region Private Fields
        /// <summary>
        /// Set in Initialize; PerformReset and IsPasswordRequired rely on a prior view load having
        /// assigned it.
        /// </summary>
        private ISelectedDeviceManager _selDeviceMgr;
        private HPDevice _hpDevice;
        private Visibility _progressBarVisibility = Visibility.Collapsed;
        /// <summary>
        /// Memory reset starts enabled and is turned off only for Local_USB_JetDirect devices.
        /// Hardware reset starts false until Initialize asks the device manager.
        /// </summary>
        private bool _memoryResetBtnEnabled = true;
        private IDeviceManager _deviceManager;
        #endregion

        #region Constructor
        public ResetsViewModel(IDeviceManager deviceManager)
        {
            this._deviceManager = deviceManager;
            HardwareResetCommand = new RelayCommand((param) => { this.HardwareReset(); }, null);
            MemoryResetCommand = new RelayCommand((param) => { this.MemoryReset(); }, null);
        }
        #endregion

        #region Protected Methods
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("ResetsView", null);
            Initialize();
        }
        #endregion

        #region Command Properties
        public ICommand HardwareResetCommand
        {
            get;
            set;
        }

        public ICommand MemoryResetCommand
        {
            get;
            set;
        }
        #endregion

        #region Bindable Properties
        public HPDevice SelectedDevice
        {
            get { return _hpDevice; }
            set { _hpDevice = value; NotifyPropertyChanged("SelectedDevice"); }
        }
        public Visibility ProgressBarVisibility
        {
            get
            {
                return _progressBarVisibility;
            }
            set
            {
                _progressBarVisibility = value;
                NotifyPropertyChanged("ProgressBarVisibility");
            }
        }
        public bool MemoryResetBtnEnabled
        {
            get
            {
                return _memoryResetBtnEnabled;
            }
            set
            {
                _memoryResetBtnEnabled = value;
                NotifyPropertyChanged("MemoryResetBtnEnabled");
            }
        }
        private bool _hardwareResetBtnEnabled;
        public bool HardwareResetBtnEnabled
        {
            get
            {
                return _hardwareResetBtnEnabled;
            }
            set
            {
                _hardwareResetBtnEnabled = value;
                NotifyPropertyChanged("HardwareResetBtnEnabled");
            }
        }

        private bool _showWaitDialog;
        public bool ShowWaitDialog
        {
            get
            {
                return this._showWaitDialog;
            }
            set
            {
                _showWaitDialog = value;
                NotifyPropertyChanged("ShowWaitDialog");
            }
        }
        #endregion

        /// <summary>
        /// Runs on each view load. The wait dialog flag is raised and lowered around reading the
        /// selected device and its reset capabilities.
        /// </summary>
        private void Initialize()
        {
            ShowWaitDialog = true;
            _selDeviceMgr = SelectedDeviceManager.Instance;
            SelectedDevice = _deviceManager.GetSelectedHPDevice;
            HardwareResetBtnEnabled = SelectedDeviceManager.Instance.IsDeviceHardwareResetPossible();
            // SelectedDevice is dereferenced here, so the device manager must have a device
            // selected.
            if (SelectedDevice.DeviceType == DeviceType.Local_USB_JetDirect)
            {
                MemoryResetBtnEnabled = false;
            }
            ShowWaitDialog = false;
        }

        /// <summary>
        /// A cold reset runs without a confirmation dialog, unlike MemoryReset.
        /// </summary>
        private async void HardwareReset()
        {
            GlobalMethodHandler.TrackButtonClick("ResetsView", "PerformPrinterHardReset", null);
            bool passwordRequired = await IsPasswordRequired();
            await PerformReset(RESETTYPE.RESETTYPE_COLD, passwordRequired, "HardwareReset");
        }

        private async void MemoryReset()
        {
            GlobalMethodHandler.TrackButtonClick("ResetsView", "PerformPrinterMemoryReset", null);
            var messageText1 = GlobalMethodHandler.GetStringFromID("HPDU_RESETS_ARE_YOU_SURE_TEXT_1");
            var messageText2 = GlobalMethodHandler.GetStringFromID("HPDU_RESETS_ARE_YOU_SURE_TEXT_2");
            var text = messageText1 + messageText2;
            var okButtontext = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES");
            var cancelButtonText = GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NO");
            // Goes on only when the confirmation returns true. Declining sends no reset and leaves
            // both buttons as they were.
            if (MessageView.Show(text, okButtontext, true, cancelButtonText))
            {
                bool passwordRequired = await IsPasswordRequired();
                await PerformReset(RESETTYPE.RESETTYPE_MEMORY, passwordRequired, "MemoryReset");
            }
        }

        /// <summary>
        /// Type names the button to re-enable at the end. Any other value, including the omitted
        /// argument in the retry below, re-enables neither.
        /// </summary>
        private async Task PerformReset(RESETTYPE resetType, bool passwordRequired, string Type = null)
        {
            this.HardwareResetBtnEnabled = false;
            this.MemoryResetBtnEnabled = false;
            // These stay empty when no password is set, so DeviceReset then receives empty
            // strings.
            string usrNme = string.Empty;
            string usrpd = string.Empty;
            bool credentialsCancelled = false;
            if (passwordRequired)
            {
                DeviceCredentialView view = new DeviceCredentialView();
                view.DataContext = null;
                view.txtPrinterName.Text = _hpDevice.FriendlyName;
                // Exit marks the attempt cancelled so no reset is sent. Closing the window any
                // other way leaves the flag false, and the reset runs with whatever was captured.
                view.ExitButton.Click += (sender, args) =>
                {
                    credentialsCancelled = true;
                    view.Close();
                };
                view.btnOk.Click += (sender, args) =>
                {
                    usrNme = view.UserNameBox.Text;
                    usrpd = view.passwordBox.Password;
                    view.Close();

                };
                // ShowDialog blocks until the window closes, so the handlers above have already
                // set the credentials or the cancel flag before the check below.
                view.ShowDialog();
            }
            if (!credentialsCancelled)
            {
                ProgressBarVisibility = Visibility.Visible;
                // DeviceReset runs on the thread pool while the progress bar is shown. Only the
                // invalid-credentials code is acted on here.
                string response = await Task.Run(() => _selDeviceMgr.DeviceReset(resetType, usrNme, usrpd));
                ProgressBarVisibility = Visibility.Collapsed;
                if (response == ErrorCodes.ERR_DEVICE_RESET_INVALID_CREDENTIALS)
                {
                    var messageText = GlobalMethodHandler.GetStringFromID("HPDU_PRINTER_PASSWORD_ERROR_TEXT_1");
                    var okButtontext = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                    var cancelButtonText = GlobalMethodHandler.GetStringFromID("HPDU_FIND_FIX_CANCEL");
                    if (MessageView.Show(messageText, okButtontext, true, cancelButtonText))
                    {
                        // A retry repeats the whole flow, including a new credential prompt when
                        // passwordRequired is true. Because Type is omitted, the nested call
                        // re-enables nothing, and this outer call does so once it returns.
                        await PerformReset(resetType, passwordRequired);
                    }
                }
            }
            // Also reached when the credential window is cancelled, so the button works again.
            if (Type == "HardwareReset")
            {
                HardwareResetBtnEnabled = true;
            }
            else if (Type == "MemoryReset")
            {
                MemoryResetBtnEnabled = true;
            }
        }

        /// <summary>
        /// Queries the device on a background thread. Any exception counts as no password, so the
        /// reset proceeds without the credential prompt.
        /// </summary>
        private async Task<bool> IsPasswordRequired()
        {
            bool isPasswordSet = false;
            try
            {
                await Task.Run(() => isPasswordSet = _selDeviceMgr.IsPassWordSet());
            }
            catch (Exception)
            {
                isPasswordSet = false;
            }
            return isPasswordSet;
        }

        #region Property changed handler

        /// <summary>
        /// Raises the PropertyChanged event declared below. Because this class lists
        /// INotifyPropertyChanged itself, the interface maps to that event, which hides the one
        /// inherited from Screen. Bindable properties here therefore notify through this method
        /// rather than NotifyOfPropertyChange.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                    new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
