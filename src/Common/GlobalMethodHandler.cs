#region Directives

//======================Directives=====================================
using HPDiagnosticCoreLib;

using Microsoft.Win32;

using Newtonsoft.Json;

using NLog;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Threading;

using Windows.Management.Deployment;

//======================End of Directives===============================
#endregion Directives

namespace BrivoDor.Common
{
    /// <summary>
    /// Static helpers for registry, services, scheduled tasks, version lookup, region codes,
    /// browser launching and usage tracking. CheckingForUpdates and DownloadUpdates are instance
    /// methods and need an object.
    /// </summary>
    internal class GlobalMethodHandler
    {
        #region Variables

        //=========================Variables==============================
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private static HPDiagnosticCoreLib.IPrintDiagnosticCore printDigCore;

        //=========================End of Variables=======================

        #endregion Variables

        #region Enum

        private enum WtsInfoClass
        {
            /// <summary>
            /// These values are passed as the WTS_INFO_CLASS argument of the native call and must
            /// keep the native numbering.
            /// </summary>
            WTSUserName = 5,
            WTSDomainName = 7,
        }

        #endregion Enum

        #region DllImports

        //======================DLL Import========================
        [DllImport("Wtsapi32.dll")]
        private static extern bool WTSQuerySessionInformation(
            System.IntPtr hServer, int sessionId, GlobalMethodHandler.WtsInfoClass wtsInfoClass, out System.IntPtr ppBuffer, out int pBytesReturned);

        /// <summary>
        /// Every buffer returned by WTSQuerySessionInformation must be released through this call.
        /// </summary>
        [DllImport("Wtsapi32.dll")]
        private static extern void WTSFreeMemory(System.IntPtr pointer);

        //======================End of Dll Import=================
        #endregion DllImports

        #region Functions

        //========================Functions========================

        /// <summary>
        /// This function helps to know the scheduled upload time
        /// </summary>
        /// <returns>boolean</returns>
        public static bool IsDataUploadRequired()
        {
            // Always returns false.
            bool bRetVal = false;
            return bRetVal;
        }

        // PDSDR-5231
        public static bool IsSurveyUploadToPeptoRequired()
        {
            // Always returns true.
            return true;
        }

        /// <summary>
        /// Method handler for calling get environment values when feedback window close button clicked
        /// </summary>
        public static void DoProcessingForFeedBackDialog()
        {
            IDevice selectedDevice = Model.SelectedDeviceManager.Instance.SelectedDevice;
            if (selectedDevice != null)
            {
                var isDeviceConnected = Model.SelectedDeviceManager.Instance.isDeviceConnected;
                var isInstalled = selectedDevice.Installed;
            }

            DateTime time = DateTime.Now;
        }

        /// <summary>
        /// This method helps to get the current dll version of webgen
        /// </summary>
        public static void InserteDllVersionToWebGen()
        {
            string webGenPath = null;
            string webGenDllPath;

            // If windir is unset, the prefix is null and concatenates as empty. The path then
            // starts at the root of the current drive.
            GetWinDirectoryPath(ref webGenPath);

            SystemInfo objSysinfo = new SystemInfo();

            // The 64-bit flag picks the x64 driver folder; otherwise the w32x86 folder is used.
            if (objSysinfo.Is64BitOperatingSystem)
            {
                webGenDllPath = @"\System32\spool\drivers\x64\3\hpbxpsrender.dll ";
                webGenDllPath = webGenPath + webGenDllPath;
            }
            else
            {
                webGenDllPath = @"\System32\spool\drivers\w32x86\3\hpbxpsrender.dll";
                webGenDllPath = webGenPath + webGenDllPath;
            }

            if (File.Exists(webGenDllPath))
            {
                GetFileVersionData(webGenDllPath);
            }
        }

        /// <summary>
        /// This method helps to Check for registry sub key exists
        /// </summary>
        /// <param name="key">key to check</param>
        /// <param name="subKey">subKey to be checked</param>
        /// <returns>Rregistry key</returns>
        public static RegistryKey CheckForRegistrySubKey(RegistryKey key, string subKey)
        {
            // Opens with write access, so even callers that only read can fail where write rights
            // are missing. Returns null when the subkey does not exist.
            return key.OpenSubKey(subKey, true);
        }

        /// <summary>
        /// This method helps to get the registry value
        /// </summary>
        /// <param name="key">registry key to be checked</param>
        /// <param name="subKey">subKey which needs to be checked</param>
        /// <param name="keyName">specifies key name from which data to be fetched</param>
        /// <returns>object</returns>
        public static object GetRegValue(RegistryKey key, string subKey, string keyName)
        {
            // Returns null when either the subkey or the value is missing. Exceptions are not
            // caught here.
            object value = null;
            RegistryKey regKey = CheckForRegistrySubKey(key, subKey);
            if (regKey != null)
            {
                value = regKey.GetValue(keyName);
            }

            return value;
        }

        /// <summary>
        /// This method helps to set the value in registry
        /// </summary>
        /// <param name="key">registry key to be checked</param>
        /// <param name="subkey">subkey which needs to be checked</param>
        /// <param name="keyname">specifies key name from which data to be fetched</param>
        /// <param name="value">Value that needs to be set in registry</param>
        public static void SetRegistryValue(RegistryKey key, string subkey, string keyname, object value, RegistryValueKind RegVal = RegistryValueKind.DWord)
        {
            try
            {
                // A missing subkey is created first. The default kind is DWord, so the value must
                // convert to a 32-bit integer unless another kind is passed.
                RegistryKey regKey = CheckForRegistrySubKey(key, subkey);
                if (regKey == null)
                {
                    key.CreateSubKey(subkey).SetValue(keyname, value, RegVal);
                }
                else
                {
                    regKey.SetValue(keyname, value, RegVal);
                }
            }
            catch (Exception ex)
            {
                // All failures are swallowed, so callers get no signal that the write did not
                // happen.
                string strException = ex.Message;
            }
        }

        /// <summary>
        /// This method helps to Delete Registry Entry
        /// </summary>
        /// <param name="key">registry key to be checked</param>
        /// <param name="subkey">subkey which needs to be checked</param>
        /// <param name="keyname">specifies key name from which data to be fetched</param>
        /// <returns>boolean</returns>
        public static bool DeleteRegName(RegistryKey key, string subkey, string keyname)
        {
            bool bRetVal = false;
            try
            {
                RegistryKey regKey = CheckForRegistrySubKey(key, subkey);
                if (regKey != null)
                {
                    // DeleteValue throws when the value is missing. The catch below turns that
                    // into false, the same result as a missing subkey.
                    regKey.DeleteValue(keyname);
                    bRetVal = true;
                }
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// This method helps to identify whether service is disabled or not
        /// </summary>
        /// <param name="serviceName">Name of the service whose status need to be Identified</param>
        /// <returns>boolean</returns>
        public static bool IsServiceDisabled(string serviceName)
        {
            try
            {
                // The escaped name keeps a quote or backslash in the service name from ending the
                // WQL string literal.
                ManagementObjectSearcher searchService
                  = new ManagementObjectSearcher(string.Format("SELECT *FROM Win32_Service WHERE Name = '{0}'", EscapeWqlValue(serviceName)));
                // Service names are unique, so only the first match is examined. False covers
                // three cases: not disabled, no such service, and a query error.
                foreach (ManagementObject getService in searchService.Get())
                {
                    string startMode = getService.GetPropertyValue("StartMode").ToString();
                    // This is an exact, case-sensitive comparison with Constants.SERVICE_DISABLED.
                    return startMode == Constants.SERVICE_DISABLED;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// This method helps to change the service Type
        /// </summary>
        /// <param name="serviceName">Name of the service whose status need to be Identified</param>
        /// <param name="serviceType">Type to which service needs to be changed</param>
        /// <returns>boolean</returns>
        public static bool ChangeServiceType(string serviceName, string serviceType)
        {
            try
            {
                ManagementObjectSearcher searchService
                    = new ManagementObjectSearcher(string.Format("SELECT *FROM Win32_Service WHERE Name = '{0}'", EscapeWqlValue(serviceName)));
                foreach (ManagementObject getService in searchService.Get())
                {
                    // The status code returned by ChangeStartMode is not read. True only means the
                    // method was invoked on a matching service.
                    ManagementBaseObject inParams = getService.GetMethodParameters("ChangeStartMode");
                    inParams["startmode"] = serviceType;
                    getService.InvokeMethod("ChangeStartMode", inParams, null);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted WQL string literal
        /// </summary>
        /// <param name="value">value to be escaped</param>
        /// <returns>escaped value</returns>
        private static string EscapeWqlValue(string value)
        {
            // Backslashes must be doubled before quotes are escaped. Otherwise the backslash added
            // in front of each quote would itself be doubled. Example: O'Brien\x becomes
            // O\'Brien\\x. A null value stays null.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// This method helps to Check whether user is Administrator or not
        /// </summary>
        /// <returns>boolean</returns>
        public static bool IsUserAdministrator()
        {
            // Checks the role of the current process identity. Every failure counts as not an
            // administrator. The identity is always disposed.
            bool isAdmin;
            WindowsIdentity user = null;

            try
            {
                user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                isAdmin = false;
            }
            catch (Exception)
            {
                isAdmin = false;
            }
            finally
            {
                if (user != null)
                {
                    user.Dispose();
                }
            }

            return isAdmin;
        }

        /// <summary>
        /// This method helps to get the windows directory path from where sdr files need to be saved
        /// </summary>
        /// <param name="csPath">temporary location where files need to be saved</param>
        /// <returns>boolean</returns>
        public static bool GetWinDirectoryPath(ref string csPath)
        {
            // Returns false and leaves csPath null when windir is not set.
            csPath = Environment.GetEnvironmentVariable("windir");

            if (csPath != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method used to CheckingForUpdates
        /// </summary>
        public async void CheckingForUpdates()
        {
            // Being async void, callers cannot await this method, and its exceptions go to the
            // synchronization context. The loop below polls once a second for the flag, which the
            // completion handler sets on both its success and failure paths.
            bool _downloadCompleted = false;
            Model.XMLHandler xmlhandler = new Model.XMLHandler();

            string updatePath = Constants.HPPSDR_UPDATE_LINK;
            Uri xmlSite = new Uri(updatePath);
            string execAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            logger.Log(LogLevel.Info, "Download Path :{0}", execAssemblyPath);
            string strDownloadPath = execAssemblyPath + @"\HPPSdr.xml";
            using (WebClient client = new WebClient())
            {
                client.DownloadFileAsync(xmlSite, strDownloadPath);
                client.DownloadFileCompleted +=
                    (sender, e) =>
                        {
                            try
                            {
                                _downloadCompleted = true;
                                string latestVersion;
                                latestVersion = xmlhandler.XMLParsing(updatePath);
                                string currentVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                                if (!string.IsNullOrEmpty(latestVersion))
                                {
                                    latestVersion.CompareTo(currentVersion);
                                }
                            }
                            catch (Exception)
                            {
                                _downloadCompleted = true;
                            }
                        };
            }

            while (!_downloadCompleted)
            {
                await Task.Delay(1000);
            }
        }

        /// <summary>
        /// Method used to Download Updates
        /// </summary>
        public async void DownloadUpdates()
        {
            // The downloaded file is written next to the executing assembly, replacing any file of
            // the same name, and is started once the download completes.
            bool _downloadCompleted = false;
            Uri xmlSite = new Uri(Constants.HPPSDR_UPDATE_EXE);
            string currentExe = Assembly.GetExecutingAssembly().Location; // getting the current exe directory path
            string path = Path.GetDirectoryName(currentExe);
            logger.Log(LogLevel.Info, "Download Path :{0}", path);
            string strDownloadPath = path + @"\HPPSdr.exe";
            using (WebClient client = new WebClient())
            {
                client.DownloadFileAsync(xmlSite, strDownloadPath); // download in same location to current exe
                client.DownloadFileCompleted +=
                    (sender, e) =>
                        {
                            try
                            {
                                _downloadCompleted = true;
                                System.Diagnostics.Process.Start(path + @"\HPPSdr.exe");
                            }
                            catch (Exception)
                            {
                                _downloadCompleted = true;
                            }
                        };
            }

            while (!_downloadCompleted)
            {
                await Task.Delay(1000);
            }
        }

        /// <summary>
        /// Returns true only when the current OS string is Win10 or Win8.1 and the setup source key
        /// reports a CurrentVersion above 0 and at most 6.3. Every failure returns false.
        /// </summary>
        public static bool IsOSMigrated()
        {
            string csOSVersion;
            bool isOSMigrated;

            try
            {
                // Getting the current OS version from WMI.
                SystemInfo objSysInfo = new SystemInfo();
                csOSVersion = objSysInfo.GetOSVersion();

                // Removing the OS version type from string which is for 64 bit or 32 bit
                // Eg. String = Win10-64 or Win10-32, After removing OS Version starts with
                // '-', hence removing it length - 3['-','3','2'] or length - 3['-','6','4']
                csOSVersion = csOSVersion.Remove(csOSVersion.Length - 3);
                logger.Log(LogLevel.Info, "Logging OS Migration, Current version={0}", csOSVersion);

                // Checking if OS is 8.1 or 10
                if (string.Compare(csOSVersion, "Win10", true) == 0 || string.Compare(csOSVersion, "Win8.1", true) == 0)
                {
                    logger.Log(LogLevel.Info, "Logging OS Migration, Current version less than 6.3");

                    // Setup key contains the source key name. So this is required to append with Setup.
                    string Setup = @"System\Setup";
                    string sourceOSKey = string.Empty;

                    // Reading for source OS from registry.
                    RegistryKey key = Registry.LocalMachine;
                    // If the Setup key is missing, this throws and the method returns false.
                    foreach (string strKey in key.OpenSubKey(Setup).GetSubKeyNames())
                    {
                        // checking if key contains Source OS, because source key name is something like
                        // ({GUID}_Source OS (Win7_x64))
                        if (strKey.Contains("Source OS"))
                        {
                            sourceOSKey = Setup + "\\" + strKey;
                            break;
                        }
                    }

                    // Opening sub source key.
                    RegistryKey skey = key.OpenSubKey(sourceOSKey);

                    logger.Log(LogLevel.Info, "Logging OS Migration, OpenSubKey is success");

                    // Getting Current version from registry.
                    string csCurrentVersion = (string)skey.GetValue("CurrentVersion");

                    logger.Log(LogLevel.Info, "Logging OS Migration, CurrentVersion is success");
                    double CurrentOSVersionDouble = 0.0;
                    // A failed parse leaves 0. The > 0 test below then treats that as not
                    // migrated.
                    double.TryParse(csCurrentVersion, out CurrentOSVersionDouble);

                    logger.Log(
                        LogLevel.Info,
                        "Logging OS Migration for CurrentVersion greater than 6.3, Current version(d)={0},Current version(s)={1}",
                        CurrentOSVersionDouble,
                        csCurrentVersion);

                    // Example: "6.1" parses to 6.1, which is at most 6.3, so the OS counts as
                    // migrated. An empty value gives 0 and does not.
                    if (CurrentOSVersionDouble <= 6.3 && CurrentOSVersionDouble > 0)
                    {
                        logger.Log(LogLevel.Info, "Logging OS Migration Status: OS is migrated");
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// This method helps to stop the service from running
        /// </summary>
        /// <param name="strServiceName">Name of the service to be stopped</param>
        /// <returns>boolean</returns>
        public static bool StopService(string strServiceName)
        {
            bool bRetVal = false;
            // The controller is created outside the try, so a constructor failure propagates.
            // Stopping an already stopped service throws and returns false.
            using (ServiceController scm = new ServiceController(strServiceName))
            {
                try
                {
                    TimeSpan time = TimeSpan.FromMilliseconds(5000);
                    scm.Stop();
                    // WaitForStatus throws after 5000 ms, so a service slower than that reports
                    // false even if it stops later.
                    scm.WaitForStatus(ServiceControllerStatus.Stopped, time);
                    bRetVal = true;
                }
                catch (Exception)
                {
                    return bRetVal;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// This method helps to run the service
        /// </summary>
        /// <param name="strServiceName">Name of the service to be started</param>
        /// <returns>boolean</returns>
        public static bool RunService(string strServiceName)
        {
            bool bRetVal = false;
            try
            {
                // Unlike StopService, construction is inside the try. Starting a running service
                // or a timeout after 5000 ms gives false.
                using (ServiceController scm = new ServiceController(strServiceName))
                {
                    TimeSpan time = TimeSpan.FromMilliseconds(5000);
                    scm.Start();
                    scm.WaitForStatus(ServiceControllerStatus.Running, time);
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                string strException = ex.Message;
            }

            return bRetVal;
        }

        /// <summary>
        /// Gets the path to this module.
        /// </summary>
        /// <param name="strFilename">the module filename</param>
        /// <returns> The path for the module</returns>
        public static bool GetModuleExecutionFolder(ref string strFilename)
        {
            // Returns false only when the startup path is empty.
            strFilename = System.Windows.Forms.Application.StartupPath;

            if (strFilename != string.Empty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method used to get the string value from resource file by ID
        /// </summary>
        /// <param name="id">The unique Id used to retrieve the resource value.</param>
        /// <returns> The resource value </returns>
        public static string GetStringFromID(string id)
        {
            string csResourceValue = string.Empty;
            // A missing resource yields an empty string. This requires a running WPF application.
            if (System.Windows.Application.Current.Resources[id] != null)
            {
                csResourceValue = System.Windows.Application.Current.Resources[id].ToString();
            }

            return csResourceValue;
        }

        /// <summary>
        /// Gets the current module's version information.
        /// </summary>
        /// <returns> The file version for the module</returns>
        public static string GetFileVersionData()
        {
            try
            {
                // Reports FileVersion of this assembly and returns null on any failure.
                string csProductVersion = FileVersionInfo.GetVersionInfo(
                                        Assembly.GetExecutingAssembly().Location).FileVersion;

                // Logging it to the file
                logger.Log(LogLevel.Info, "Logging , File Version={0}", csProductVersion);
                return csProductVersion;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the file version by passing the file path as parameter
        /// </summary>
        /// <param name="strFilePath">passed as file path</param>
        /// <returns> The file version for the module</returns>
        public static string GetFileVersionData(string strFilePath)
        {
            try
            {
                string csPrdVersion = string.Empty;

                if (File.Exists(strFilePath))
                {
                    // Reports ProductVersion, not FileVersion. A missing file gives an empty
                    // string and a failure gives null, so callers see three outcomes.
                    csPrdVersion = FileVersionInfo.GetVersionInfo(strFilePath).ProductVersion;
                }

                return csPrdVersion;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Method used to get the Region code based on Contry code.
        /// </summary>
        /// <param name="strCountry">The Country code.</param>
        /// <returns>Region Code. </returns>
        public static string GetRegionCode(string strCountry)
        {
            string strRegionCode = string.Empty;

            // The match is exact and case-sensitive against lowercase codes, unlike the
            // two-argument overload. Any other code, including null, gives an empty region.
            if (new List<string>() {
                "ae", "bh", "dz", "eg", "er", "iq", "ir", "kw", "lb", "ly", "ma", "mr", "om", "ps", "qa", "sa", "sd", "so", "sy", "tn", "ye" }
                             .Contains(strCountry))
            {
                strRegionCode = "emea_middle_east";
            }

            logger.Log(LogLevel.Info, "Logging , Region Code={0},Country={1}", strRegionCode, strCountry);

            return strRegionCode;
        }

        /// <summary>
        /// Method used to get the language ID for the ID version.
        /// </summary>
        /// <returns> The lanuage ID for the ID version </returns>
        public static int GetLangId()
        {
            // Uses the UI culture, not the formatting culture.
            int lcid = Thread.CurrentThread.CurrentUICulture.LCID;

            // Logging it to the file
            logger.Log(LogLevel.Info, "Logging , Language ID={0}", lcid);
            return lcid;
        }

        /// <summary>
        /// Method used to get the Karnak Kit installation path from Environemnt.
        /// </summary>
        /// <param name="deviceDesc">The Device description value .</param>
        /// <returns> Returns the Karnal kit installation path </returns>
        public static string GetKarnakInstallPath(string deviceDesc, StringBuilder KarnakInstallPath)
        {
            StringBuilder csKarnakInstallPath = new StringBuilder();
            if (string.Empty != deviceDesc)
            {
                csKarnakInstallPath = KarnakInstallPath;

                // appending the folder name to get documents - Its fetched from Environment
                // calls where locally installed folder added to OS default documents folder
                csKarnakInstallPath.Append("\\IXVEVO");

                if (true == Directory.Exists(csKarnakInstallPath.ToString()))
                {
                    if (Directory.GetDirectories(csKarnakInstallPath.ToString()).Length >= 1)
                    {
                        List<string> directories =
                                new List<string>(Directory.GetDirectories(csKarnakInstallPath.ToString()));

                        // PDSDR-9091 - HAP/HAL sen/wrong directory combination causes nullpointer exception.
                        for (int locationCnt = 0; locationCnt < directories.Count; locationCnt++)
                        {
                            string location = directories[locationCnt];
                            // The first subdirectory whose path contains deviceDesc, ignoring
                            // case, wins. GetDirectories does not guarantee an order. With no
                            // match the path stays at the appended subfolder.
                            if (location.ToLower().Contains(deviceDesc.ToLower()))
                            {
                                csKarnakInstallPath.Clear();
                                csKarnakInstallPath.Append(location);
                                break;
                            }
                        }
                    }
                }
            }

            logger.Log(
                                LogLevel.Info,
                                "Logging GetKarnakInstallPath of GlobalMethodHandler for deviceDesc = {0}, KarnakInstallPath = {1}, csKarnakInstallPath = {2}",
                                deviceDesc,
                                KarnakInstallPath,
                                csKarnakInstallPath);

            // PDSDR-9091 - HAP/HAL sen/wrong directory combination causes nullpointer exception.
            return csKarnakInstallPath.ToString();
        }

        /// <summary>
        /// Method used to get the Application Title bar
        /// </summary>
        /// <returns> Title of the Application </returns>
        public static string GetApplicationTitle()
        {
            // The resource text must contain %1, which is replaced by the version string. A
            // missing resource gives an empty title.
            string csAppTitle = GetStringFromID("HPDU_APPLN_CAPTION_1");

            string csVersionString = Constants.HPSAPS_VERSION;
            csAppTitle = csAppTitle.Replace("%1",
                csVersionString);
            return csAppTitle;
        }

        /// <summary>
        /// PSDR Message Box Rotines
        /// </summary>
        /// <param name="message">Message that need to be shown to user</param>
        /// <param name="msgButton">Type of button commands to show on the message box</param>
        /// <param name="msgIcon">identifier for icon that need to be shown on the message box</param>
        /// <returns>MessageBoxResult</returns>
        public static MessageBoxResult PSDRMessageBox(string message, MessageBoxButton msgButton = MessageBoxButton.OK, MessageBoxImage msgIcon = MessageBoxImage.None)
        {
            int LangId = BrivoDor.Common.GlobalMethodHandler.GetLangId();

            // Logging the Langage identifier for future analysis
            logger.Log(LogLevel.Info, "Logging , LCID of MessageBox={0}", LangId);

            MessageBoxOptions csAlignResourceFile = MessageBoxOptions.DefaultDesktopOnly;
            // These two language IDs switch to right-to-left reading. That option replaces
            // DefaultDesktopOnly instead of adding to it.
            if (LangId == 5121 || LangId == 1037)
            {
                // Right Align the Button
                csAlignResourceFile = MessageBoxOptions.RtlReading;
                logger.Log(LogLevel.Info, "Logging , Message Alignment is right reading.");
            }

            return MessageBox.Show(message, BrivoDor.Common.GlobalMethodHandler.GetApplicationTitle(), msgButton, msgIcon, MessageBoxResult.OK, csAlignResourceFile);
        }

        /// <summary>
        /// Gets the error code from the error message. We would need it very often, so this a common method
        /// </summary>
        /// <param name="errorMsg">error message</param>
        /// <returns>error code</returns>
        public static string GetErrorCode(string errorMsg)
        {
            string errorCode = string.Empty;
            // Takes the first parenthesised run of digits. Example: "Failed (1234) now" gives
            // "1234". No match gives an empty string. A null message throws.
            Regex regExp = new Regex(@"\((?<ErrorCode>\d+)\)");
            Match match = regExp.Match(errorMsg);
            if (match.Success)
            {
                errorCode = match.Groups["ErrorCode"].Value;
            }

            return errorCode;
        }

        /// <summary>
        /// Gets the error string from the error message. We would need it very often, so this a common method, that can be called when required
        /// </summary>
        /// <param name="errorMsg">error message</param>
        /// <returns>Error String</returns>
        public static string GetErrorString(string errorMsg)
        {
            string errorString = string.Empty;
            // Anchored with *, so this always succeeds and may be empty. Example: "Access denied
            // (5)" gives "Access denied ", including the trailing space.
            Regex regExp = new Regex(@"^[\w\s]*");
            Match match = regExp.Match(errorMsg);
            if (match.Success)
            {
                errorString = match.Value;
            }

            return errorString;
        }

        /// <summary>
        /// This method is used to restart the user machine
        /// </summary>
        public static void RestartMachine()
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo procInfo = new System.Diagnostics.ProcessStartInfo();

            procInfo.FileName = "shutdown";
            // Restarts at once with no delay and no prompt.
            procInfo.Arguments = "/r /t 0";

            process.StartInfo = procInfo;
            process.Start();
        }

        /// <summary>
        /// This mehod helps to get the Current dll used.
        /// </summary>
        public static void InsertDllVersionToWebgen()
        {
            string sysfolder = string.Empty;
            string webGenpath = string.Empty;
            GetWinDirectoryPath(ref sysfolder);
            SystemInfo obj = new SystemInfo();

            if (obj.Is64BitOperatingSystem)
            {
                webGenpath = @"\System32\spool\drivers\x64\3\hpbxpsrender.dll ";
            }
            else
            {
                webGenpath = @"\System32\spool\drivers\w32x86\3\hpbxpsrender.dll";
            }

            webGenpath = sysfolder + webGenpath;

            // Unlike InserteDllVersionToWebGen there is no existence check here.
            // GetFileVersionData returns an empty string for a missing file.
            GetFileVersionData(webGenpath);
        }

        /// <summary>
        /// Compares the page count per month between the XML value and the REST value
        /// </summary>
        /// <param name="strPageCount">This value will be reftrieved form Delete for Life part of the code and should be equal to page count value from the Database</param>
        /// <param name="strBornOndate">Value is retrieved from REST API which consists of Born on dates of each supply</param>
        /// <param name="nXmlPageCount">Page count threshold value retrieved from the XML file - will be an integer value</param>
        /// <returns> True, if the page count is greater for the device than the page count threshold value - Else returns false</returns>
        public static bool IsPageCountPerMonthGreater(string strPageCount, string strBornOndate, int nXmlPageCount)
        {
            // Expects the date as day/month/year. Example: born 15/03/2023, checked on 10/06/2024,
            // gives 1 year × 12 + 3 months = 15. The day 10 is before 15, so the count is 14. With
            // 1400 pages that is 1400 / 14 = 100, which is compared with the threshold.
            try
            {
                string strNotAvailable = GetStringFromID("HPDU_NOT_AVAILABLE");

                if (string.IsNullOrEmpty(strPageCount) || string.Equals(strPageCount, strNotAvailable, StringComparison.OrdinalIgnoreCase)
                        || string.IsNullOrEmpty(strBornOndate) | string.Equals(strBornOndate, strNotAvailable, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                else
                {
                    int nMonth = 0, nYear = 0, nDate = 0;

                    string[] strDateTime = strBornOndate.Split('/');

                    // Anything other than exactly three '/'-separated parts returns false. A part
                    // that fails to parse becomes 0.
                    if (3 == strDateTime.Length)
                    {
                        int.TryParse(strDateTime[0], out nDate);
                        int.TryParse(strDateTime[1], out nMonth);
                        int.TryParse(strDateTime[2], out nYear);
                    }
                    else
                    {
                        return false;
                    }

                    // getting current date - to determine the number of months printer is used
                    DateTime dt = DateTime.Today;
                    int nTDYear = dt.Year;
                    int nTDMonth = dt.Month;
                    int nTDDate = dt.Day;

                    // For getting the exact months
                    int nMonthCount = 0;

                    int noOfYear = nTDYear - nYear;
                    int noOfMonth = nTDMonth - nMonth;

                    nMonthCount = noOfYear * 12;
                    nMonthCount = nMonthCount + noOfMonth;

                    // A month only counts as complete once today's day has reached the day of the
                    // born-on date.
                    if (nTDDate < nDate)
                    {
                        nMonthCount--;
                    }

                    int iPageCount = 0;

                    // This will be a check to avoid the day one error ie, when the printer is purchased
                    int.TryParse(strPageCount, out iPageCount);

                    // The zero check avoids division by zero for a device bought this month. The
                    // division is on integers and truncates: 1399 / 14 gives 99. A born-on date in
                    // the future makes the count negative, so the result is false for any
                    // non-negative threshold.
                    if (0 != nMonthCount && (iPageCount / nMonthCount) > nXmlPageCount)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Method to check if the restart is completed for the application
        /// </summary>
        /// <returns> True, if restart is completed for the current GUID - Else, returns false</returns>
        public static bool IsRestart()
        {
            bool isRestart = false;
            SystemInfo obj = new SystemInfo();
            // Requires an OS number of at least 600 and the task to exist. As a side effect this
            // sets GlobalDataHandler.Restart.
            if (600 <= obj.GetOSNumber() && IfSchedulerTaskExit(Constants.HPSAPS_TASK_NAME))
            {
                GlobalDataHandler.Restart = true;
                isRestart = true;
            }

            return isRestart;
        }

        /// <summary>
        /// Removes double quotes from a task name so that it stays one quoted argument
        /// </summary>
        /// <param name="strTaskName">task name to be cleaned</param>
        /// <returns>task name without double quotes</returns>
        private static string RemoveQuotes(string strTaskName)
        {
            // Stripping double quotes keeps the name from closing the quoted /TN argument and
            // adding further switches.
            return strTaskName == null ? null : strTaskName.Replace("\"", string.Empty);
        }

        /// <summary>
        /// function to check whether schedular task existis or not before deleting it
        /// </summary>
        /// <param name="strTaskName">sets the task name passed to check the exsistance</param>
        /// <returns>boolean</returns>
        public static bool IfSchedulerTaskExit(string strTaskName)
        {
            bool bRetVal = false;
            try
            {
                ProcessStartInfo startInfoSAPS = new ProcessStartInfo();
                startInfoSAPS.FileName = "schtasks.exe";
                startInfoSAPS.UseShellExecute = false;
                startInfoSAPS.CreateNoWindow = true;
                startInfoSAPS.WindowStyle = ProcessWindowStyle.Hidden;
                // Presence is decided below by searching the standard output text for the name,
                // not by the exit code.
                startInfoSAPS.Arguments = "/query /TN \"" + RemoveQuotes(strTaskName) + "\"";
                startInfoSAPS.RedirectStandardOutput = true;

                // Starting the prcoess
                using (System.Diagnostics.Process prcs = System.Diagnostics.Process.Start(startInfoSAPS))
                {
                    using (System.IO.StreamReader readStream = prcs.StandardOutput)
                    {
                        string result = readStream.ReadToEnd();

                        // if found match Reg Value name as a string it will return true else false
                        if (result.Contains(strTaskName))
                        {
                            bRetVal = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// function to delete a scheduled task
        /// </summary>
        /// <param name="strTaskName">passes the task name to be deleted in this function</param>
        /// <returns>boolean</returns>
        public static bool DeleteSchedulerTask(string strTaskName)
        {
            // The exit code of schtasks is never read. False only means the process could not be
            // started.
            bool bRetVal = true;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "schtasks.exe";
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.RedirectStandardOutput = true;

                // Delete command with the task name, force stop
                startInfo.Arguments = "/Delete /TN \"" + RemoveQuotes(strTaskName) + "\" /F";
                startInfo.RedirectStandardOutput = true;

                // using the same process for start waiting for exit and close
                System.Diagnostics.Process.Start(startInfo).WaitForExit();
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// function to create a scheduled task
        /// </summary>
        /// <param name="strTaskName">passes the task name to be created while creating a task this function</param>
        /// <returns>boolean</returns>
        public static bool CreateSchedulerTask(string strTaskName)
        {
            // The registered program is the entry assembly's location, so the task starts whatever
            // executable launched this process.
            bool bRetVal = true;
            string csRunPath = System.Reflection.Assembly.GetEntryAssembly().Location;

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "schtasks.exe";
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                // The /tr value wraps the path in escaped quotes so a path with spaces stays one
                // argument. For example, the argument reads /tr "\"C:\Program
                // Files\App\app.exe\"". The task runs at logon with the highest run level.
                startInfo.Arguments = "/create /tn \"" + RemoveQuotes(strTaskName) + "\" /tr \"\\\"" + csRunPath
                                         + "\\\"\" /sc ONLOGON /RL HIGHEST";
                startInfo.RedirectStandardOutput = true;
                // Output and error are redirected but never read, and the exit code is ignored.
                startInfo.RedirectStandardError = true;

                // using the same process for start waiting for exit and close
                System.Diagnostics.Process.Start(startInfo).WaitForExit();
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Checking whether the server is connected or not
        /// </summary>
        /// <returns> True, if Internet connection is available - Else returns false</returns>
        public static bool IsInternetConnected()
        {
            try
            {
                // This is a blocking call on the caller's thread. Any exception, including ones
                // not derived from Exception, reports no connection.
                using (WebClient client = new WebClient())
                {
                    using (client.OpenRead(Constants.CONNECTION_TEST_URL))
                    {
                        logger.Log(LogLevel.Info, "Connected to internet");
                        return true;
                    }
                }
            }
            catch
            {
                logger.Log(LogLevel.Info, "NOT CONNECTED to internet");
                return false;
            }
        }

        /// <summary>
        /// Checking whether the network is connected or not
        /// </summary>
        /// <returns> True, if Network connection is available - Else returns false</returns>
        public static bool IsNetworkConnected()
        {
            // Counts as connected whenever GetNetworkSettings does not throw.
            bool bRetVal = true;
            try
            {
                Model.DignosticCoreClient.Instance.NetWorkInfo.GetNetworkSettings();
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Method used to get the language ID for the ID version.
        /// </summary>
        /// <param name="modifiedLCID">to set the modified local id value</param>
        /// <returns> The lanuage ID for the ID version </returns>
        public static int GetAdditionalSupportedLanguage(int modifiedLCID)
        {
            int csLocale;
            // Each listed ID maps to another ID; unlisted values are returned unchanged.
            switch (modifiedLCID)
            {
                case 3082:
                    csLocale = 1034;
                    break;
                // Brazilian - pt
                case 2070:
                    csLocale = 1046;
                    break;
                case 3076:
                    csLocale = 1028;
                    break;
                case 4100:
                    csLocale = 2052;
                    break;
                case 5121:
                    csLocale = 1025;
                    break;
                default:
                    csLocale = modifiedLCID;
                    break;
            }
            return csLocale;
        }

        /// <summary>
        /// The language code must match exactly in lowercase, and country codes are compared
        /// ignoring case. A null country with a listed language throws. The "ar" set is the same as
        /// in the single-argument overload.
        /// </summary>
        public static string GetRegionCode(string Langugecode, string strCountryCode)
        {
            string strRegionCode = string.Empty;

            switch (Langugecode)
            {
                case "ar":
                    {
                        if (strCountryCode.Equals("ae", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("bh", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("dz", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("eg", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("er", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("iq", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("ir", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("kw", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("lb", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("ly", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("ma", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("mr", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("om", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("ps", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("qa", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("sa", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("sd", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("so", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("sy", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("tn", StringComparison.OrdinalIgnoreCase)
                                || strCountryCode.Equals("ye", StringComparison.OrdinalIgnoreCase))
                        {
                            strRegionCode = "emea_middle_east";
                        }
                    }

                    break;
                case "es":
                    {
                        if (strCountryCode.Equals("CR", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("CU", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("DO", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("GT", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("HN", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("NI", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("PA", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("PR", StringComparison.OrdinalIgnoreCase)
                              || strCountryCode.Equals("SV", StringComparison.OrdinalIgnoreCase))
                        {
                            strRegionCode = "centam";
                        }
                    }

                    break;

                case "fr":
                    {
                        if (strCountryCode.Equals("AO", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("AO", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("BF", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("BI", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("BJ", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("CD", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("CF", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("CG", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("CI", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("CM", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("CV", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("DJ", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("DZ", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("EH", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("GA", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("GN", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("GQ", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("GW", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("KM", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("MA", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("MG", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("ML", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("MR", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("MU", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("MZ", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("NE", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("RE", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("RW", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("SC", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("SN", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("SO", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("ST", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("TD", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("TF", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("TG", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("TN", StringComparison.OrdinalIgnoreCase)
                            || strCountryCode.Equals("YT", StringComparison.OrdinalIgnoreCase))
                        {
                            strRegionCode = "africa";
                        }
                    }

                    break;
                case "en":
                    {
                        if (strCountryCode.Equals("BW", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("EG", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("ER", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("ET", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("GH", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("GM", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("KE", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("LR", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("LS", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("LY", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("MW", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("NA", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("NG", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("SD", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("SL", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("SR", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("SS", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("SR", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("SZ", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("TZ", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("UG", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("ZA", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("ZM", StringComparison.OrdinalIgnoreCase)
                          || strCountryCode.Equals("ZW", StringComparison.OrdinalIgnoreCase))
                        {
                            strRegionCode = "africa";
                        }

                        // The three English checks run in sequence, so if a code were added to
                        // more than one list, the last matching list would win.
                        if (strCountryCode.Equals("AE", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("BH", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("IQ", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("IR", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("JO", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("KW", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("LB", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("OM", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("PK", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("PS", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("QA", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("SY", StringComparison.OrdinalIgnoreCase)
                           || strCountryCode.Equals("YE", StringComparison.OrdinalIgnoreCase))
                        {
                            strRegionCode = "mideast";
                        }

                        if (strCountryCode.Equals("AG", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("AI", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("AW", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("BB", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("BL", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("BM", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("BQ", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("BS", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("BZ", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("CW", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("DM", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("GD", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("GP", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("JM", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("KN", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("SX", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("KY", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("LC", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("MF", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("MQ", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("MS", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("TC", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("TT", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("VC", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("VG", StringComparison.OrdinalIgnoreCase)
                             || strCountryCode.Equals("VI", StringComparison.OrdinalIgnoreCase))
                        {
                            strRegionCode = "carib";
                        }
                    }

                    break;
                default: break;
            }

            return strRegionCode;
        }

        /// <summary>
        /// To Get the dotnet framework version
        /// </summary>
        public static string GetDontNetVersion()
        {
            string dotNetVer = string.Empty;
            // Reads the 32-bit registry view and only the v4 Full key. The cast assumes Release is
            // stored as a DWORD.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    dotNetVer = CheckFor45PlusVersion((int)ndpKey.GetValue("Release"));
                }
            }

            return dotNetVer;
        }

        /// <summary>
        /// Thresholds are tested from highest to lowest, so the first match wins. Example: 394254
        /// gives "4.6.1", and anything below 378389 gives the fallback text.
        /// </summary>
        private static string CheckFor45PlusVersion(int releaseKey)
        {
            if (releaseKey >= 394802)
            {
                return "4.6.2 or later";
            }

            if (releaseKey >= 394254)
            {
                return "4.6.1";
            }

            if (releaseKey >= 393295)
            {
                return "4.6";
            }

            if (releaseKey >= 379893)
            {
                return "4.5.2";
            }

            if (releaseKey >= 378675)
            {
                return "4.5.1";
            }

            if (releaseKey >= 378389)
            {
                return "4.5";
            }

            return "No 4.5 or later version detected";
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public static void DoEvents()
        {
            // Pushes a nested dispatcher frame. The frame ends only when the Background-priority
            // callback runs, so all queued work of higher priority is processed first. Handlers
            // can re-enter the caller meanwhile. This must run on a thread with a dispatcher.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                      new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }

        // Start Over is being a legacy code as mentioned on PDSDR-9671, this can be used in release where CRC failures are encountered often
        public static void PerformStartOver()
        {
            // Delete mutex before starting new applicaiton, so that new instance application is fresh too
            DeleteMutex();

            // Starts a new instance of the application.
            Process.Start(Application.ResourceAssembly.Location);

            // Shuts down the current instance of an application.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// ReleaseMutex throws unless the calling thread owns the mutex. The error is swallowed,
        /// and Dispose is then skipped.
        /// </summary>
        public static void DeleteMutex()
        {
            Mutex MutexObj = GlobalDataHandler.PSDrMutex;

            try
            {
                if (MutexObj != null)
                {
                    MutexObj.ReleaseMutex();
                    MutexObj.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the uppercase hex of the SHA-512 digest of the UTF-8 bytes. That is 64 bytes,
        /// giving 128 characters. Null or empty input, or any failure, returns
        /// Constants.UNKNOWN_STRING.
        /// </summary>
        public static string SHA1Encryption(string XMLcontent)
        {
            string strHashstring = Constants.UNKNOWN_STRING;

            try
            {
                if (!string.IsNullOrEmpty(XMLcontent))
                {
                    using (var SHA512encrpy = new SHA512Managed())
                    {
                        byte[] hashedDataBytes;
                        UTF8Encoding encoder = new UTF8Encoding();
                        hashedDataBytes = SHA512encrpy.ComputeHash(encoder.GetBytes(XMLcontent));

                        StringBuilder HashString = new StringBuilder(hashedDataBytes.Length * 2);

                        foreach (byte bytes in hashedDataBytes)
                        {
                            HashString.Append(bytes.ToString("X2"));
                        }

                        strHashstring = Convert.ToString(HashString);
                    }
                }
            }
            catch (Exception encryptEx)
            {
                logger.Log(LogLevel.Error, "Logging the error message exception of SHA1Encryption is {0}", encryptEx.Message);
            }

            return strHashstring;
        }

        /// <summary>
        /// Prefers the WOW6432Node registration list and falls back to the native one. Returns null
        /// when neither exists or reading fails.
        /// </summary>
        private static string[] GetBrowsers()
        {
            string[] browsers = null;
            try
            {
                var browserKeys = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");
                if (browserKeys == null)
                {
                    browserKeys = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
                }

                if (browserKeys != null)
                {
                    browsers = browserKeys.GetSubKeyNames();
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception HPSupport,GetBrowsers", ex.Message);
                browsers = null;
            }

            return browsers;
        }

        private static void StartInOtherBrowser(string link)
        {
            try
            {
                if (GetBrowsers() != null)
                {
                    // A registered IEXPLORE.EXE entry is preferred. Otherwise the first registered
                    // name is used, and the match is case-sensitive.
                    if (GetBrowsers().Contains("IEXPLORE.EXE"))
                    {
                        LaunchBrowserAsStandardUser(link, "IEXPLORE.EXE");
                    }
                    else
                    {
                        LaunchBrowserAsStandardUser(link, GetBrowsers()[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception HPSupport,StartInOtherBrowser", ex.Message);
            }
        }

        public static void StartInBrowser(string link)
        {
            try
            {
                LaunchBrowserAsStandardUser(link, "");
            }
            catch (Win32Exception win32Exception)
            {
                logger.Log(LogLevel.Error, "Exception Invoking URL: " + link + Constants.SPACE + win32Exception.Message);
                StartInOtherBrowser(link);
            }
        }

        /// <summary>
        /// Returns the first IPv4 gateway on the first interface of the given type that has one.
        /// IPv6 gateways are skipped. Interfaces are not filtered by operational status. When none
        /// is found, the result is false and the address is empty.
        /// </summary>
        public static bool GetRouterIPAddress(NetworkInterfaceType interfacetype, out string ipaddress)
        {
            ipaddress = string.Empty;
            bool ip4Found = false;
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == interfacetype)
                {
                    foreach (GatewayIPAddressInformation adics in ni.GetIPProperties().GatewayAddresses)
                    {
                        if (adics.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            ip4Found = true;
                            ipaddress = adics.Address.ToString();
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(ipaddress))
                    {
                        break;
                    }
                }
            }

            return ip4Found;
        }

        /// <summary>
        /// This method tracks that a screen was displayed
        /// </summary>
        public static async void TrackScreenDiaplayed(string displayname, Dictionary<string, string> localcontext = null)
        {
            // Fire-and-forget: exceptions from the uploader go to the synchronization context.
            await Model.DataUploader.Instance.TrackScreenDisplayed(null, string.Empty, displayname, null, localcontext);
        }

        /// <summary>
        /// This method tracks a button click on a screen
        /// </summary>
        public static async void TrackButtonClick(
           string displayname, string buttonclick, Dictionary<string, string> localcontext = null)
        {
            await Model.DataUploader.Instance.TrackButtonClick(
                string.Empty, string.Empty, displayname, null, buttonclick, localcontext);
        }

        /// <summary>
        /// This method tracks a hyperlink click on a screen
        /// </summary>
        public static async void TrackHyperLinkClick(string displayname, string hyperlinkclick)
        {
            await Model.DataUploader.Instance.TrackHyperLinkClick(
                string.Empty, string.Empty, displayname, null, hyperlinkclick, null);
        }

        /// <summary>
        /// FindPackages with no user scope enumerates packages for all users, which needs
        /// elevation. Any failure is logged and the result stays false. A match is a substring of
        /// the package name.
        /// </summary>
        public static async Task<bool> IsHPSmartStoreAppInstalledOnPC()
        {
            bool retVal = false;
            await Task.Run(() =>
            {
                try
                {
                    PackageManager pkgManager = new PackageManager();
                    var Packages = pkgManager.FindPackages();
                    foreach (var package in Packages)
                    {
                        if (package.Id.Name.Contains("HPPrinterControl"))
                        {
                            retVal = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, "IsHPSmartStoreAppInstalledOnPC", ex.Message);
                }
            });

            return retVal;
        }

        public static void LaunchStoreApp(string printerName, string ipAddress)
        {
            bool boutput = false;

            try
            {
                // The URI is wrapped in Constants.DOUBLE_QUOTES so explorer receives it as a
                // single argument and hands it to the registered protocol handler.
                string csStringCommand = Constants.DOUBLE_QUOTES + "hpprintercontrol:///?" + Constants.DOUBLE_QUOTES;

                // The core object is created once on first use and shared with LaunchWindowsStore.
                // The boutput result is not inspected.
                if (printDigCore == null)
                {
                    printDigCore = new PrintDiagnosticCoreClass();
                }

                printDigCore.LaunchCreateProcess(Constants.EXPLORER_EXE, csStringCommand, out boutput);
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "LaunchStoreApp", ex.Message);
            }
        }

        // PDSDR-14246, for HAL windows store launch
        public static void LaunchWindowsStore()
        {
            bool boutput = false;

            try
            {
                string csStringCommand = Constants.DOUBLE_QUOTES + "ms-windows-store:PDP?PFN=" + Constants.HPSmartPackageFamilyName + Constants.DOUBLE_QUOTES;

                if (printDigCore == null)
                {
                    printDigCore = new PrintDiagnosticCoreClass();
                }

                printDigCore.LaunchCreateProcess(Constants.EXPLORER_EXE, csStringCommand, out boutput);
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "LaunchWindowsStore", ex.Message);
            }
        }

        /// <summary>
        /// Launchs the default browser as standard user.
        /// </summary>
        /// <param name="uri">path to the http URI</param>
        public static void LaunchBrowserAsStandardUser(string uri, string fileName = "")
        {
            try
            {
                // Blank or whitespace URIs are ignored, and all errors are logged instead of
                // thrown.
                if (!string.IsNullOrWhiteSpace(uri))
                {
                    ExecuteURL(uri);
                    logger.Log(LogLevel.Info, "URL :{0}", uri);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "LaunchBrowserAsStandardUser", ex.Message);
            }
        }

        /// <summary>
        /// Check if the OS is supported for HPSmart Cross promotion
        /// </summary>
        /// <returns>True, if the OS is supported - Else returns false</returns>
        public static bool IsHPSmartSupportedOS()
        {
            // Environment.OSVersion reports major version 10 only to processes manifested for it;
            // otherwise it reports an older number. Builds below Constants.WIN10_RS4 are not
            // supported.
            bool isSupportedOS = false;
            try
            {
                // get major version from system Info like win7- 6, Win10 - 10
                int majorVer = Environment.OSVersion.Version.Major;

                logger.Log(LogLevel.Info, "OS Verion :{0}", majorVer);

                // HPSmart is supported on Win 10. So checking for win 10
                if (majorVer == Constants.OSMAJORVERSION_WIN10)
                {
                    // version has to be checked only for the Windows 10
                    // getting build number from osVersion - as we need RS4 or above
                    long majorBuildVer = Environment.OSVersion.Version.Build;
                    bool isHPSmartInstalled = GlobalDataHandler.IsHPSmartInstalled;
                    // The installed flag is only logged and does not affect the result.
                    logger.Log(LogLevel.Info, "Win 10 build  :{0},HPSmartInstalled:{1}", majorBuildVer, isHPSmartInstalled);

                    if (majorBuildVer >= Constants.WIN10_RS4)
                    {
                        isSupportedOS = true;
                    }
                }
            }
            catch (Exception)
            {
                logger.Log(LogLevel.Info, "Exception");

                return false;
            }

            return isSupportedOS;
        }

        /// <summary>
        /// Opens a URL for the session user. If the logged-on session user is not an administrator,
        /// the temp path of the process account is rewritten to the session user's own folder. For
        /// example, process user "adm", session user "bob" and temp
        /// "C:\Users\adm\AppData\Local\Temp\" become "C:\Users\bob\AppData\Local\Temp\". A shortcut
        /// file is written there and opened through explorer.exe instead of starting the browser
        /// directly.
        /// </summary>
        private static void ExecuteURL(string url)
        {
            try
            {
                string ExplorerLocation = Path.Combine(Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.System)).FullName, Constants.EXPLORER_EXECUTABLE_NAME);

                string tempDirectory = Path.GetTempPath();
                string userName = Environment.UserName;
                string adminUserNameFound = GetWindowsLoggedOnUsername();
                bool isFileDeleteFromTempDir = true;

                if (!IsLoggedInUserAdmin())
                {
                    logger.Log(LogLevel.Info, "Not an Admin user");
                    // Only the first occurrence of the process user's name is replaced. Text
                    // before and after it is kept, so the rest of the folder layout must match
                    // between the two accounts.
                    int indexOfusername = tempDirectory.IndexOf(userName);
                    if (indexOfusername != -1)
                    {
                        logger.Log(LogLevel.Info, "Found the admin user name in the temp path");
                        int usernameEndPosititon = tempDirectory.IndexOf(userName) + userName.Length;
                        string tempEndPosition = tempDirectory.Substring(usernameEndPosititon, tempDirectory.Length - usernameEndPosititon);
                        tempDirectory = tempDirectory.Substring(0, indexOfusername);
                        tempDirectory = tempDirectory + adminUserNameFound + tempEndPosition;
                        logger.Log(LogLevel.Info, "TempDirectory:{0}", tempDirectory);
                    }
                    else
                    {
                        // If the process user's name is not in the temp path, no shortcut file is
                        // written and the URL goes through the fallback launch below.
                        isFileDeleteFromTempDir = false;
                    }
                }

                string sFilePath = Path.Combine(tempDirectory, "HPPSdrLinks.url");

                if (Directory.Exists(tempDirectory) & isFileDeleteFromTempDir)
                {
                    logger.Log(LogLevel.Info, "Temp path folder exists");
                    urlShortcutToTemp(url, sFilePath);
                    System.Diagnostics.Process.Start(ExplorerLocation, sFilePath);
                }
                else
                {
                    try
                    {
                        // starting process using explorer.exe as default browser could be firefox or chrome
                        logger.Log(LogLevel.Info, "Temp path does not exists or adminusername not present in tempDir");
                        // Double quotes in the URL are encoded as %22 so the whole URL stays one
                        // quoted argument.
                        ProcessHelper.StartProcessAsCurrentUser(Constants.IE_EXPLORER_PATH + " " + "\"" + url.Replace("\"", "%22") + "\"");
                    }
                    catch (Exception)
                    {
                        Win32Exception ex = new Win32Exception(Marshal.GetLastWin32Error());
                        int errorcode = ex.NativeErrorCode;
                        logger.Log(LogLevel.Info, "Exception Error code:{0}", errorcode);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "ExecuteURL", ex.Message);
            }
        }

        private static void urlShortcutToTemp(string linkUrl, string shortcutPath)
        {
            try
            {
                // Writes the Internet shortcut format, a [InternetShortcut] section with a URL=
                // line. The same file name is overwritten on every call.
                using (StreamWriter writer = new StreamWriter(shortcutPath))
                {
                    writer.WriteLine("[InternetShortcut]");
                    writer.WriteLine("URL=" + linkUrl);
                    writer.Flush();
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "urlShortcutToTemp", e.Message);
            }
        }

        private static string GetWindowsLoggedOnUsername()
        {
            // IntPtr.Zero is the local server handle, and -1 selects the session of the calling
            // process.
            const int WTS_CURRENT_SESSION = -1;
            IntPtr userPtr;
            int byteCount;

            string strWindowsLoggedOnUser = "SYSTEM";

            // A byte count of 1 is only the terminator, so an empty name keeps the "SYSTEM"
            // fallback. The buffer is freed only on the success path, because only then was one
            // returned.
            if (WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.WTSUserName, out userPtr, out byteCount) && byteCount > 1)
            {
                // The import sets no CharSet, so the ANSI entry point is bound and the buffer
                // holds ANSI text. That is why it is read with PtrToStringAnsi.
                strWindowsLoggedOnUser = Marshal.PtrToStringAnsi(userPtr);
                WTSFreeMemory(userPtr);
            }

            return strWindowsLoggedOnUser;
        }

        /// <summary>
        /// This method tries to check the user is admin or not - current user( user who logged in ) information will be passed
        /// </summary>
        /// <returns>True, if the logged on user is in the administrators group - Else returns false</returns>
        public static bool IsLoggedInUserAdmin()
        {
            // Checks group membership of the session user, not the token of this process. This is
            // unlike IsUserAdministrator, which checks the current process identity and its role.
            string userName = GetWindowsLoggedOnUsername();
            Console.WriteLine(userName);

            string localComputer = Environment.MachineName;
            ArrayList ulist = new ArrayList();
            try
            {
                // trying to get the administrators group to get the list of all admin members
                using (var ad = new DirectoryEntry("WinNT://" + localComputer))
                {
                    // Only direct members of the local Administrators group are listed. Members
                    // that arrive through nested groups are not expanded, and names are compared
                    // without their domain.
                    using (var admin = ad.Children.Find("Administrators", "Group"))
                    {
                        // iterating over the groups and extracting the member names to see the corressponding user is available in that group
                        foreach (var adUser in (IEnumerable)admin.Invoke("Members"))
                        {
                            string name = new DirectoryEntry(adUser).Name;
                            ulist.Add(name.ToLower());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // check if the logged on user name exists in that administrator group
            // if available, return true
            if (ulist.Contains(userName.ToLower()))
            {
                return true;
            }

            return false;
        }
        #endregion Functions
    }
}
