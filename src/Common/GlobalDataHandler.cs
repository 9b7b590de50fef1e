using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HPDiagnosticCoreLib;
using BrivoDor.Model;
using BrivoDor.Model.Helper;

namespace BrivoDor.Common
{
    /// <summary>
    /// Process-wide session state: the selected device, language and country, the flags that steer
    /// the screen flow and the restart, and the telemetry dictionaries that DataUploader sends.
    /// Values are plain static properties; each is set by the code that owns it.
    /// </summary>
    internal static class GlobalDataHandler
    {
        private static readonly object _dataLock = new object();

        #region Telemetry data

        /// <summary>
        /// Data for the "data" report (key to value), filled by AddDataToDictionary.
        /// </summary>
        public static Dictionary<string, string> PSDrData { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Local context sent with screen and button events, filled by AddDataToLocalContext.
        /// </summary>
        public static Dictionary<string, string> LocalContext { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Results of the print or scan diagnosis steps (test name to JSON result) for the
        /// diagnosis summary report.
        /// </summary>
        public static Dictionary<string, string> PSDrTestDetails { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Whether the user accepted that all data is collected.
        /// </summary>
        public static bool bAcceptAllData { get; set; }

        /// <summary>
        /// Whether the user allowed data upload (registry value AllowDataUpload).
        /// </summary>
        public static bool AllowDataUpload { get; set; }

        /// <summary>
        /// System details appended during start-up ("@ name: value").
        /// </summary>
        public static string SystemSpecificData { get; set; } = string.Empty;

        /// <summary>
        /// Sets a value of the data report; an existing key gets the new value.
        /// </summary>
        public static void AddDataToDictionary(string key, string value)
        {
            lock (_dataLock)
            {
                PSDrData[key] = value;
            }
        }

        /// <summary>
        /// Sets a value of the local context; an existing key gets the new value.
        /// </summary>
        public static void AddDataToLocalContext(string key, string value)
        {
            lock (_dataLock)
            {
                LocalContext[key] = value;
            }
        }

        /// <summary>
        /// Removes a key from the local context.
        /// </summary>
        public static void ClearDataFromLocalContext(string key)
        {
            lock (_dataLock)
            {
                LocalContext.Remove(key);
            }
        }

        /// <summary>
        /// Removes the firmware update data of the previously chosen printer from the local context.
        /// </summary>
        public static void ResetFirmwareDataLocalContext()
        {
            string[] firmwareKeys =
            {
                Constants.FULL_SOTWARE_INSTALLED_DEVICE, Constants.FW_UPGRADE_ENABLED_DEVICE, Constants.OLD_FW_DATE_CODE_INSTALLED,
                Constants.FW_VERSION_AVAILABLE, Constants.NEW_FW_DATE_CODE_AVAILABLE, Constants.FW_UPDATE_REQUIRED,
                Constants.EWS_PASSWORD_REQUIRED, Constants.AUTO_FW_UPDATE_ON, Constants.UPDATE_LOCK_STATE,
                "_firmware_update_supported", "_firmware_update_disabled", Constants.MANUAL_FW_UPGRADE_USER_SKIP_ALREADY,
                Constants.MANUAL_FW_UPGRADE_LATER_AVAILABLE_AFTER_THREE_SKIP, Constants.EWS_PASSWORD_CANCEL, Constants.SET_EWS_PASSWORD,
                Constants.SET_AUTO_FW_UPDATE, Constants.DOWNLOAD_FW_UPDATE_FILE, Constants.SET_UPDATE_LOCK_STATE,
                Constants.MANUAL_FW_UPGRADE, Constants.OLD_FW_DATE_CODE_REPLACED, Constants.FW_VERSION_INSTALLED,
                Constants.NEW_FW_DATE_CODE_INSTALLED, Constants.UPDATE_LOCK_STATE_REVERT
            };
            foreach (string key in firmwareKeys)
            {
                ClearDataFromLocalContext(key);
            }
        }

        /// <summary>
        /// Stores the result of one diagnosis step; an existing step gets the new result.
        /// </summary>
        public static void AddPSDrTestDataToDictionary(string testName, string result)
        {
            lock (_dataLock)
            {
                PSDrTestDetails[testName] = result;
            }
        }

        /// <summary>
        /// Starts the step results of a new print (true) or scan (false) diagnosis run.
        /// </summary>
        public static void InitializePSDrTestDataDictionary(bool isPrintDiagnosis)
        {
            ClearPSDrTestDetails();
        }

        /// <summary>
        /// Removes all diagnosis step results.
        /// </summary>
        public static void ClearPSDrTestDetails()
        {
            lock (_dataLock)
            {
                PSDrTestDetails.Clear();
            }
        }

        /// <summary>
        /// Drops the collected report data and system details, as on a resume after a restart.
        /// </summary>
        public static void ClearWebgenString()
        {
            lock (_dataLock)
            {
                PSDrData.Clear();
                SystemSpecificData = string.Empty;
            }
        }

        /// <summary>
        /// Device class sent as "_dev_class": the device type in lower case.
        /// </summary>
        public static string GetDeviceClass(DeviceType deviceType)
        {
            return deviceType.ToString().ToLower();
        }

        #endregion

        #region Session

        /// <summary>
        /// Two-letter country of the system.
        /// </summary>
        public static string CountryCode { get; set; }

        /// <summary>
        /// Language code of the string table in use.
        /// </summary>
        public static string LanguageCode { get; set; }

        /// <summary>
        /// Region code that replaces the country for the language and country in use; empty if none.
        /// </summary>
        public static string RegionCode
        {
            get { return GlobalMethodHandler.GetRegionCode(LanguageCode, CountryCode); }
        }

        /// <summary>
        /// Installed .NET Framework version.
        /// </summary>
        public static string DotnetVersion { get; set; }

        /// <summary>
        /// Mutex that marks the running instance; released by GlobalMethodHandler.DeleteMutex.
        /// </summary>
        public static Mutex PSDrMutex { get; set; }

        /// <summary>
        /// Whether the operating system supports the printer app.
        /// </summary>
        public static bool IsHPSmartSupportedOS
        {
            get { return GlobalMethodHandler.IsHPSmartSupportedOS(); }
        }

        /// <summary>
        /// Whether the printer app is installed.
        /// </summary>
        public static bool IsHPSmartInstalled { get; set; }

        /// <summary>
        /// Test switches of the secret menu: updates from the test location, local fix list.
        /// </summary>
        public static bool bTestFtpXML { get; set; }

        public static bool bTestOthers { get; set; }

        /// <summary>
        /// Whether automatic update of the program is enabled.
        /// </summary>
        public static bool EnableAutoUpdate { get; set; }

        /// <summary>
        /// Whether an automatic update of the program was started.
        /// </summary>
        public static bool isAutoUpdateInitiated { get; set; }

        /// <summary>
        /// Product lists of the manual firmware upgrade settings.
        /// </summary>
        public static List<string> manualFWUpgradeProductFamilyList { get; set; }

        public static List<string> manualFWUpgradeProductNumberList { get; set; }

        public static List<string> manualFWUpgradeProductIDList { get; set; }

        /// <summary>
        /// Software fixes to apply to devices.
        /// </summary>
        public static List<PSDrFix> psdrFixList { get; set; }

        /// <summary>
        /// Monthly page count threshold of the supplies check; -1 when not known.
        /// </summary>
        public static int PageCount { get; set; } = -1;

        #endregion

        #region Device

        /// <summary>
        /// Printers found by the last search.
        /// </summary>
        public static List<HPDevice> PrinterCollection { get; set; }

        /// <summary>
        /// The printer chosen by the user.
        /// </summary>
        public static HPDevice SelectedDevice { get; set; }

        /// <summary>
        /// Whether a printer has been chosen.
        /// </summary>
        public static bool IsDeviceSelected { get; set; }

        /// <summary>
        /// Details of the chosen printer restored after a restart.
        /// </summary>
        public static SelectedDeviceInfo SelectedDeviceDetails { get; set; }

        /// <summary>
        /// Product data of the printer models.
        /// </summary>
        public static ProductModelData ProductModelData { get; set; }

        /// <summary>
        /// Product family of the chosen printer.
        /// </summary>
        public static string FamilyName { get; set; }

        /// <summary>
        /// Ink subscription status of the chosen printer.
        /// </summary>
        public static string InkSubscriptionStatus { get; set; }

        /// <summary>
        /// Whether the printer has a front panel; null when not asked yet.
        /// </summary>
        public static bool? IsDeviceHasFrontPanel { get; set; }

        /// <summary>
        /// Firmware facts of the chosen printer that decide the reset offered.
        /// </summary>
        public static bool IsDeviceHasAppoloFW { get; set; }

        public static bool IsFWVersionVR3OrLess { get; set; }

        /// <summary>
        /// Wireless networks and settings read from the printer.
        /// </summary>
        public static IWirelessNetworkCollection networkCollection { get; set; }

        public static IWirelessSettingsCollection networkSettingcollection { get; set; }

        /// <summary>
        /// The network the PC was connected to, to restore after wireless setup.
        /// </summary>
        public static WirelessNetworkManager RestoreNetworkDetail { get; set; }

        /// <summary>
        /// IP address of the router.
        /// </summary>
        public static string routerIPAdress { get; set; }

        #endregion

        #region Patches

        /// <summary>
        /// Path of the patch list file: PSDRPatchInstaller.xml beside the program.
        /// </summary>
        public static string patchFilePath { get; set; } = System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "PSDRPatchInstaller.xml");

        /// <summary>
        /// Ids of the patches supported on this system.
        /// </summary>
        public static List<string> supportedPatchList { get; set; }

        /// <summary>
        /// Patches of the chosen printer for printing and for scanning.
        /// </summary>
        public static List<PatchInstaller> printSupportedPatches { get; set; }

        public static List<PatchInstaller> scanSupportedPatches { get; set; }

        /// <summary>
        /// Print patches of the chosen printer whose run location is 4.
        /// </summary>
        public static List<PatchInstaller> locationFourPatches
        {
            get { return printSupportedPatches?.Where(patch => patch.m_nRunLocation == 4).ToList(); }
        }

        #endregion

        #region Flow flags

        /// <summary>
        /// Whether the program was started again after a restart it asked for.
        /// </summary>
        public static bool Restart { get; set; }

        public static bool IsBackFromRestart { get; set; }

        public static bool restartedNetSharingScreen { get; set; }

        /// <summary>
        /// Diagnosis last run ("Print" or "Scan") whose summary is still to be sent.
        /// </summary>
        public static string PreviousRunDiagnose { get; set; }

        public static bool IsdevicecommunicationSuccess { get; set; }

        public static bool IsDownloadFullSoftware { get; set; }

        public static bool IsFromSoftwareOptionScreen { get; set; }

        public static bool IsFinishScreenShown { get; set; }

        public static bool isCloseButtonClicked { get; set; }

        public static bool IsNextClickedFromEvaluatePrint { get; set; }

        public static bool IsPrintAgainClicked { get; set; }

        #endregion
    }
}
