using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Views;
using NLog;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Dialog that offers a printer firmware update. For a printer of the manual firmware upgrade
    /// lists (isManualUpdate true) Update sets the printer's web server password when the printer
    /// asks for one, unlocks updates, downloads and installs the firmware, locks updates again and
    /// turns on automatic updates; closing the dialog without updating opens the reminder. Otherwise
    /// Update turns on the printer's automatic firmware updates.
    /// </summary>
    public class InstallPrinterUpdateViewModel : Screen
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IDeviceManager _deviceManager;
        private readonly bool _isManualUpdate;
        private bool _isUpdateStarted;
        private bool _showWaitDialog;
        private string _appTitle;

        /// <summary>
        /// Dialog for the selected printer; isManualUpdate tells a manual firmware upgrade from the
        /// offer to turn on automatic updates.
        /// </summary>
        public InstallPrinterUpdateViewModel(IDeviceManager deviceManager, bool isManualUpdate)
        {
            _deviceManager = deviceManager;
            _isManualUpdate = isManualUpdate;
            UpdateCommand = new RelayCommand(param => UpdatePrinter());
        }

        /// <summary>
        /// The Update button.
        /// </summary>
        public ICommand UpdateCommand { get; set; }

        /// <summary>
        /// Name of the dialog.
        /// </summary>
        public override string DisplayName
        {
            get { return "InstallPrinterUpdate"; }
        }

        /// <summary>
        /// Title shown in the dialog's title bar.
        /// </summary>
        public string AppTitle
        {
            get { return _appTitle; }
            set
            {
                _appTitle = value;
                NotifyOfPropertyChange(() => AppTitle);
            }
        }

        /// <summary>
        /// True while the update runs.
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

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View", GlobalDataHandler.LocalContext);
            AppTitle = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1").Replace("%1", string.Empty);
        }

        /// <summary>
        /// A manual update closed before Update was pressed opens the reminder, which counts the
        /// skip, and frees the firmware upgrade resources.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (close && _isManualUpdate && !_isUpdateStarted)
            {
                new WindowManager().ShowDialog(new InstallPrinterUpdateReminderViewModel(_deviceManager));
                SelectedDeviceManager.Instance.ClearAZNPFWUpgradeResources();
            }
        }

        /// <summary>
        /// Runs the update, then closes the dialog.
        /// </summary>
        private async Task UpdatePrinter()
        {
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Update", null);
            _isUpdateStarted = true;
            ShowWaitDialog = true;
            ISelectedDeviceManager selDeviceMgr = SelectedDeviceManager.Instance;
            if (_isManualUpdate)
            {
                await PerformManualFirmwareUpgrade(selDeviceMgr);
                selDeviceMgr.ClearAZNPFWUpgradeResources();
            }
            else if (selDeviceMgr.IsFWUpgradeNeeded())
            {
                string errorCode = await Task.Run(() => selDeviceMgr.SetAutoFirmwareUpdateOnofAZNPDevice());
                GlobalDataHandler.AddDataToLocalContext(Constants.SET_AUTO_FW_UPDATE, StepStatus(errorCode));
            }
            else
            {
                // Other printers take the automatic update settings through their web service.
                bool success = false;
                await Task.Run(() => new CoHardwareDiagnosticCoreClass().SetDeviceXml(Constants.FirmwareUpdateConfigURI,
                    _deviceManager.GetSelectedDevice, Constants.FirmwareUpdateConfigXML, out success, string.Empty, string.Empty));
                GlobalDataHandler.AddDataToLocalContext(Constants.FIRMWARE_UPDATE_STATUS, success ? "Success" : "Failed");
            }
            ShowWaitDialog = false;
            TryClose(true);
        }

        /// <summary>
        /// The manual firmware upgrade steps; a failed step ends the upgrade. Each step's result is
        /// recorded in the local context.
        /// </summary>
        private async Task PerformManualFirmwareUpgrade(ISelectedDeviceManager selDeviceMgr)
        {
            string errorCode = ErrorCodes.ERR_NONE;
            if (selDeviceMgr.AZNPEWSPasswordRequired)
            {
                string userName;
                string password;
                if (!GetEWSCredentials(out userName, out password))
                {
                    GlobalDataHandler.AddDataToLocalContext(Constants.EWS_PASSWORD_CANCEL, "Yes");
                    return;
                }
                errorCode = await Task.Run(() => selDeviceMgr.SetEWSPasswordofAZNPDevice(userName, password));
                GlobalDataHandler.AddDataToLocalContext(Constants.SET_EWS_PASSWORD, StepStatus(errorCode));
            }

            bool isLocked = selDeviceMgr.AZNPUpdateLockStateEnabled;
            if (errorCode == ErrorCodes.ERR_NONE && isLocked)
            {
                errorCode = await Task.Run(() => selDeviceMgr.SetUpdateLockStateofAZNPDevice(false));
                GlobalDataHandler.AddDataToLocalContext(Constants.SET_UPDATE_LOCK_STATE, StepStatus(errorCode));
            }

            if (errorCode == ErrorCodes.ERR_NONE)
            {
                errorCode = await selDeviceMgr.DownloadFWUpdateFileofAZNPDevice();
                GlobalDataHandler.AddDataToLocalContext(Constants.DOWNLOAD_FW_UPDATE_FILE, StepStatus(errorCode));
            }

            if (errorCode == ErrorCodes.ERR_NONE)
            {
                errorCode = await Task.Run(() => selDeviceMgr.PerformFirmwareUpgradeofAZNPDevice());
                string result;
                Constants.FWUpdateResultMap.TryGetValue(errorCode == ErrorCodes.ERR_NONE ? "0" : errorCode, out result);
                GlobalDataHandler.AddDataToLocalContext(Constants.MANUAL_FW_UPGRADE, result ?? errorCode);
                logger.Log(LogLevel.Info, "Logging InstallPrinterUpdateViewModel, firmware upgrade result={0}", result ?? errorCode);
                if (errorCode == ErrorCodes.ERR_NONE)
                {
                    GlobalDataHandler.AddDataToLocalContext(Constants.OLD_FW_DATE_CODE_REPLACED, selDeviceMgr.AZNPOldFWDateCode);
                    GlobalDataHandler.AddDataToLocalContext(Constants.FW_VERSION_INSTALLED, selDeviceMgr.AZNPFWVersion);
                    GlobalDataHandler.AddDataToLocalContext(Constants.NEW_FW_DATE_CODE_INSTALLED, selDeviceMgr.AZNPNewFDateCode);
                }
            }

            if (isLocked)
            {
                string revertCode = await Task.Run(() => selDeviceMgr.SetUpdateLockStateofAZNPDevice(true));
                GlobalDataHandler.AddDataToLocalContext(Constants.UPDATE_LOCK_STATE_REVERT, StepStatus(revertCode));
            }

            if (errorCode == ErrorCodes.ERR_NONE && !selDeviceMgr.AZNPAZNPAutoFWUpdateOn)
            {
                errorCode = await Task.Run(() => selDeviceMgr.SetAutoFirmwareUpdateOnofAZNPDevice());
                GlobalDataHandler.AddDataToLocalContext(Constants.SET_AUTO_FW_UPDATE, StepStatus(errorCode));
            }
        }

        /// <summary>
        /// Asks the user for the user name and password to set on the printer's web server; false
        /// when the dialog is closed with its exit button.
        /// </summary>
        private bool GetEWSCredentials(out string userName, out string password)
        {
            string enteredUserName = string.Empty;
            string enteredPassword = string.Empty;
            bool cancelled = false;
            DeviceCredentialView deviceCredentialView = new DeviceCredentialView();
            deviceCredentialView.DataContext = null;
            deviceCredentialView.txtPrinterName.Text = _deviceManager.GetSelectedDevice.FriendlyName;
            deviceCredentialView.ExitButton.Click += (sender, args) =>
            {
                cancelled = true;
                deviceCredentialView.Close();
            };
            deviceCredentialView.btnOk.Click += (sender, args) =>
            {
                enteredUserName = deviceCredentialView.UserNameBox.Text;
                enteredPassword = deviceCredentialView.passwordBox.Password;
                deviceCredentialView.Close();
            };
            deviceCredentialView.ShowDialog();
            userName = enteredUserName;
            password = enteredPassword;
            return !cancelled;
        }

        private static string StepStatus(string errorCode)
        {
            return errorCode == ErrorCodes.ERR_NONE ? "Success" : "Failed";
        }
    }
}
