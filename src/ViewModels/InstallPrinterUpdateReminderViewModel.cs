/*
 * Shows a printer firmware update reminder and records the user's choice in the registry. Once the
 * view loads, it records the screen display, clears a fixed set of firmware-update keys from the
 * shared local context, and caches the selected device and the selected-device manager. Each
 * button records the click, writes skip data under REGPATH_NAME plus the printer serial number in
 * HKEY_LOCAL_MACHINE, and then closes every open reminder window. The serial number is taken from
 * the selected device, or from the manager if the device has none, and nothing is written when
 * neither provides one.
 */
namespace BrivoDor.ViewModels
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using Caliburn.Micro;

    using BrivoDor.Common;
    using BrivoDor.Model;
    using BrivoDor.Model.Contracts;
    using BrivoDor.Views;
    using Microsoft.Win32;

    using System.Windows;

    using System.Windows.Input;

    using System.Composition;

    using System.ComponentModel;

    using NLog;

    

    /// <summary>
    /// Reminder to install a printer firmware update. "Remind Me Next Time" records the skip in the
    /// registry under the printer's serial number. "Don't Show Again" records the skip there as
    /// the last one allowed, so the reminder returns only for newer firmware.
    /// </summary>
    [Export(typeof(InstallPrinterUpdateReminderViewModel))]
    class InstallPrinterUpdateReminderViewModel : Screen, INotifyPropertyChanged
    {
        private IDeviceManager _deviceManager;
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public object Message { get; set; }
        private HPDevice _selDevice;

        
        /// <summary>
        /// Registry root passed to every read and write in UpdateAZNPFWUpdateSkipInfoToRegistry; if
        /// a write to this hive fails, the catch there logs it and the window still closes.
        /// </summary>
        RegistryKey key = Registry.LocalMachine;

        public ICommand PrinterUpdateDoNotShowAgainCommand { get; set; }


        public ICommand PrinterUpdateRemiderCommand { get; set; }

        public HPDevice SelectedDevice
        {
            get { return _selDevice; }
            set
            {
                _selDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        /// <summary>
        /// Stays null until OnViewLoaded runs. The version write reads AZNPFWVersion from it, so
        /// the commands depend on the view having loaded first.
        /// </summary>
        private ISelectedDeviceManager _selDeviceMgr;

        public InstallPrinterUpdateReminderViewModel(IDeviceManager deviceManager)
        {
            this._deviceManager = deviceManager;
            // Both commands are created once here and ignore their parameter.
            this.PrinterUpdateDoNotShowAgainCommand = new RelayCommand(param => PrinterUpdateDoNotShowAgain());
            this.PrinterUpdateRemiderCommand = new RelayCommand(param => PrinterUpdateRemider());
        }
        public override string DisplayName
        {
            get
            {
                // Fixed name used with a "View" suffix as the screen and button tracking
                // identifier.
                return "InstallPrinterUpdateReminder";
            }
        }


        /// <summary>
        /// Stores the skip count that stops the reminder for the firmware version on offer.
        /// </summary>
        private void PrinterUpdateDoNotShowAgain()
        {
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Don't Show Again", null);
            // Passes the limit itself as the count, so the condition in the update method always
            // stores the offered firmware version.
            this.UpdateAZNPFWUpdateSkipInfoToRegistry(Constants.MANUAL_FW_UPDATE_USER_SKIP_COUNT);
            foreach (InstallPrinterUpdateReminderView window in Application.Current.Windows.OfType<InstallPrinterUpdateReminderView>())
            {
                window.Close();
            }

        }
        private void PrinterUpdateRemider()
        {
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Remind Me Next Time", null);
            // Uses the default skipCount of 2.
            this.UpdateAZNPFWUpdateSkipInfoToRegistry();
            foreach (InstallPrinterUpdateReminderView window in Application.Current.Windows.OfType<InstallPrinterUpdateReminderView>())
            {
                window.Close();
            }
        }

        /// <summary>
        /// Updates The Required Information in Registry
        /// </summary>
        /// <param name="skipCount">Skip count to store; the last one allowed also stores the version.</param>
        private void UpdateAZNPFWUpdateSkipInfoToRegistry(int skipCount = 2)
        {
            try
            {
                string strSerialNumber = string.Empty;
                // The serial number comes from the selected device first, and from the manager
                // only when that is empty; if both are empty the registry is left untouched.
                if (this.SelectedDevice != null)
                {
                    strSerialNumber = this.SelectedDevice.SerilaNumber;
                }
                logger.Log(LogLevel.Info, "SerailNumber from HPDevice :{0}", strSerialNumber);
                if (string.IsNullOrEmpty(strSerialNumber) && _selDeviceMgr != null)
                {
                    strSerialNumber = _selDeviceMgr.GetSerialNumber();
                    logger.Log(LogLevel.Info, "SerailNumber :{0}", strSerialNumber);
                }
                if (!string.IsNullOrEmpty(strSerialNumber))
                {
                    // For a serial number of ABC123, the key path is REGPATH_NAME\ABC123.
                    var strPath = new StringBuilder();
                    strPath.Append(Constants.REGPATH_NAME);
                    strPath.Append("\\");
                    strPath.Append(strSerialNumber);

                    // Trace: Remind Me Next Time passes 2, so unless
                    // MANUAL_FW_UPDATE_USER_SKIP_COUNT is 2 or less, the version is stored only
                    // when no FW_UPDATE_SKIP_COUNT value exists yet. Don't Show Again stores it
                    // whenever a serial number is found.
                    logger.Log(LogLevel.Info, "RegSerailNumber :{0}", strPath.ToString());
                    //Set if skipped first time
                    var KeyValueSkippedOnceValue = GlobalMethodHandler.GetRegValue(key, strPath.ToString(), Constants.FW_UPDATE_SKIP_COUNT);


                    // On the first skip, when no skip count exists yet, and on the last one allowed,
                    // the firmware version being skipped is stored. Other skips leave it unchanged.
                    if (KeyValueSkippedOnceValue == null || skipCount >= Constants.MANUAL_FW_UPDATE_USER_SKIP_COUNT)
                    {
                        //open an registry for set
                        GlobalMethodHandler.SetRegistryValue(key, strPath.ToString(),
                            Constants.SKIP_FW_VERSION, _selDeviceMgr.AZNPFWVersion, RegistryValueKind.String);
                    }
                    else
                    {
                        // The stored count is read only to be logged. A non-numeric value throws
                        // here and is caught, so the count write below does not happen. Otherwise
                        // the given count is written, whatever was stored before.
                        int i = int.Parse(KeyValueSkippedOnceValue.ToString());
                        logger.Log(LogLevel.Info, "RegValue :{0}", i);
                    }
                    //Update the Skipping count
                    GlobalMethodHandler.SetRegistryValue(key, strPath.ToString(), Constants.FW_UPDATE_SKIP_COUNT,
                        skipCount, RegistryValueKind.DWord);

                }
            }
            catch (Exception ex)
            {
                // Every failure, registry or parsing, is logged at Info level and swallowed, so
                // the calling command still closes the windows.
                var strMessage = ex.Message;
                logger.Log(LogLevel.Info, "Exception : {0}", strMessage);
            }
        }

        /// <summary>
        /// Invokes when the View is Loaded
        /// </summary>
        /// <param name="view"></param>
        protected override void OnViewLoaded(object view)
        {
            // The screen display is recorded with GlobalDataHandler.LocalContext before
            // ClearLocalContextData removes the firmware keys from it, so the record still carries
            // those values.
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(this.DisplayName + "View", GlobalDataHandler.LocalContext);
            ClearLocalContextData();
            // Fetched here rather than in the constructor; until then both are null, and the
            // update method finds no serial number and writes nothing.
            this.SelectedDevice = _deviceManager.GetSelectedHPDevice;
            _selDeviceMgr = SelectedDeviceManager.Instance;
        }
        /// <summary>
        /// Clears the Local Data of Context
        /// </summary>
        private void ClearLocalContextData()
        {
            logger.Log(LogLevel.Info, "ClearLocalContextData Started");
            // Removes the firmware-update flow keys, including two named by literal strings
            // instead of constants.
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FULL_SOTWARE_INSTALLED_DEVICE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_UPGRADE_ENABLED_DEVICE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.OLD_FW_DATE_CODE_INSTALLED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_VERSION_AVAILABLE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.NEW_FW_DATE_CODE_AVAILABLE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_UPDATE_REQUIRED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.EWS_PASSWORD_REQUIRED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.AUTO_FW_UPDATE_ON);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.UPDATE_LOCK_STATE);
            GlobalDataHandler.ClearDataFromLocalContext("_firmware_update_supported");
            GlobalDataHandler.ClearDataFromLocalContext("_firmware_update_disabled");
            GlobalDataHandler.ClearDataFromLocalContext(Constants.MANUAL_FW_UPGRADE_USER_SKIP_ALREADY);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.MANUAL_FW_UPGRADE_LATER_AVAILABLE_AFTER_THREE_SKIP);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.EWS_PASSWORD_CANCEL);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.SET_EWS_PASSWORD);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.SET_AUTO_FW_UPDATE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.DOWNLOAD_FW_UPDATE_FILE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.SET_UPDATE_LOCK_STATE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.MANUAL_FW_UPGRADE);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.OLD_FW_DATE_CODE_REPLACED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.FW_VERSION_INSTALLED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.NEW_FW_DATE_CODE_INSTALLED);
            GlobalDataHandler.ClearDataFromLocalContext(Constants.UPDATE_LOCK_STATE_REVERT);
            logger.Log(LogLevel.Info, "ClearLocalContextData completed");
        }



        /// <summary>
        /// Uses the same serial number lookup as the update method and deletes the whole
        /// REGPATH_NAME\serial subkey. DeleteSubKey throws when the key is missing or has child
        /// keys; those errors are caught and logged.
        /// </summary>
        private void DeleteAZNPFWUpdateSkipInfoRegistryKeyIfExists()
        {
            try
            {
                string strSerialNumber = string.Empty;
                if (this.SelectedDevice != null)
                {
                    strSerialNumber = this.SelectedDevice.SerilaNumber;
                }
                logger.Log(LogLevel.Info, "SerailNumber from HPDevice :{0}", strSerialNumber);
                if (string.IsNullOrEmpty(strSerialNumber) && _selDeviceMgr != null)
                {
                    strSerialNumber = _selDeviceMgr.GetSerialNumber();
                    logger.Log(LogLevel.Info, "SerailNumber :{0}", strSerialNumber);
                }
                //open an registry for delete
                if (!string.IsNullOrEmpty(strSerialNumber))
                {
                    var strPath = new StringBuilder();
                    strPath.Append(Constants.REGPATH_NAME);
                    strPath.Append("\\");
                    strPath.Append(strSerialNumber);

                    // Deletes from Registry.LocalMachine directly instead of the key field, though
                    // both refer to the same root.
                    Registry.LocalMachine.DeleteSubKey(strPath.ToString());
                    Registry.LocalMachine.Close();
                }
            }
            catch (Exception ex)
            {
                var strMessage = ex.Message;
                logger.Log(LogLevel.Info, "Exception : {0}", strMessage);
            }
        }
    }
}
