using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace BrivoDor.Model
{
    /// <summary>
    /// Support actions for a device that failed to connect: builds help links, saves wireless
    /// settings, and finds and starts the device setup launcher. The launcher path found by
    /// GetKarnakDeviceSetupLauncherPath is kept here for LaunchDeviceSetupForKarnakDevice.
    /// </summary>
    class TroubleshootManager
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        WirelessNetworkManager _wirelessNwManager;
        string _karnakDeviceSetupPath = String.Empty;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TroubleshootManager"/> class.
        /// </summary>
        /// <param name="IswirelessTroubleShoot">if set to <c>true</c> [is wireless troubleshoot].</param>
        public TroubleshootManager(bool IswirelessTroubleShoot = false)
        {
            // The wireless manager exists only when this flag is true. SaveToFile uses it for
            // every saved network entry, so instances that call SaveToFile must be created with
            // true.
            if (IswirelessTroubleShoot)
            {
                _wirelessNwManager = new WirelessNetworkManager();
            }

        }
        #endregion

        #region Instance Methods 

        /// <summary>
        /// Gets the URL for for not conneced.
        /// </summary>
        /// <param name="deviceConnectionType">Type of the device connection.</param>
        /// <returns>Url string</returns>
        public String GetUrlForForNotConneced(TroubleShootDeviceConnectionType deviceConnectionType)
        {
            string hublinkUrl = string.Empty;
            string languageCode = GlobalDataHandler.LanguageCode;
            // With no selected device the type stays UNKNOWN, and GetIssue maps that to the plain
            // "DeviceInstall" suffix.
            IDevice selectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            DeviceType selectedDeviceType = DeviceType.UNKNOWN;
            if (null != selectedDevice)
            {
                selectedDeviceType = selectedDevice.DeviceType;
            }                     
           
            StringBuilder issue = new StringBuilder();
            string installString = string.Empty;
            // e.g. a USB connection with a LASERJET device gives "UsbDeviceInstallLJ".
            installString = GetIssue(deviceConnectionType, selectedDeviceType, issue);
            logger.Log(LogLevel.Info, "Logging GetUrlForForNotConneced of TroubleshootManager for installString = {0}.", installString);
            // Placeholder {0} receives the language code and {1} receives the issue string.
            hublinkUrl = string.Format(Constants.HP_HUB_LINK_FOR_NOTCONNETED_DEVICES, GlobalDataHandler.LanguageCode, installString);
            logger.Log(LogLevel.Info, "Logging GetUrlForForNotConneced of TroubleshootManager for hublinkUrl = {0}.", hublinkUrl);
            return hublinkUrl;
        }

        /// <summary>
        /// Saves to file.
        /// </summary>
        public void SaveToFile()
        {
            var builder = new StringBuilder();
            _wirelessNwManager.PopulateWirelessSettings();
            IWirelessSettingsCollection nwSetting = GlobalDataHandler.networkSettingcollection;
            if (nwSetting != null)
            {
                int count = nwSetting.Count;
                for (int i = 0; i < count; i++)
                {
                    // The collection is read with indexes 1 to Count, not 0 to Count-1.
                    IWirelessSettings nwItem = nwSetting[i + 1];
                    string SsidStr = nwItem.SSID;
                    string nwKeyStr = nwItem.NetworkKey;
                    WIFI_NETWORK_SECURITY security = nwItem.WifiSecurityType;
                    string typeOfSecurity = _wirelessNwManager.GetSecurityType(security);
                    // All entries go on one line, each starting with a space, and the network key
                    // is written exactly as stored.
                    builder.AppendFormat(" ssid:{0} Network_Key:{1} Security_Type:{2}", SsidStr, nwKeyStr, typeOfSecurity);
                }
            }

            using (System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog())
            {
                dlg.Filter = " *.txt | *.txt | *.*| *.*|| ";
                dlg.ShowDialog();
                // Cancelling the dialog leaves FileName empty, and then no file is created.
                if (dlg.FileName != String.Empty)
                {
                    // Disposing the writer also closes the stream returned by OpenFile.
                    using (StreamWriter sw = new StreamWriter(dlg.OpenFile()))
                    {
                        try
                        {
                            sw.WriteLine(builder);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invokes the hub link.
        /// </summary>
        /// <param name="hublink">The hublink.</param>
        public void InvokeHubLink(string hublink)
        {
            try
            {
                // Without a connection the browser is not opened and a message box is shown
                // instead.
                if (GlobalMethodHandler.IsInternetConnected())
                {
                    GlobalMethodHandler.StartInBrowser(hublink);
                }
                else
                {
                    // Shows the no internet connection Message Box
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // This runs inside Dispatcher.Invoke, so the message box is created on the
                        // UI thread even when this method is called from a worker thread. The call
                        // waits until the delegate returns.
                        String noInternetConnMessage = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                        String okBtnText = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                        MessageView.Show(noInternetConnMessage, okBtnText, false, String.Empty);
                    }));
                }
            }
            catch (System.Exception ex)
            {
                // Failures are only logged and the caller gets no error.
                logger.Log(LogLevel.Error, "Exception occured", ex.Message);
            }
        }

        /// <summary>
        /// get the SSID to create networkKey
        /// </summary>
        /// <param name="key">networkKey</param>
        /// <param name="ssid">SSID Name</param>
        public void GetNetwokKeyAndSSID(ref string key, ref string ssid)
        {
            // Both ref values stay unchanged when there is no wireless info or it is inactive, so
            // callers should preload them with defaults.
            IWirelessInfo wirelessInfo = DignosticCoreClient.Instance.WirelessInfo;
            if (wirelessInfo != null && wirelessInfo.IsActive)
            {
                ssid = wirelessInfo.SSID;
                key = wirelessInfo.NetworkKey;
            }
        }

        /// <summary>
        /// Launches the device setup for karnak device.
        /// </summary>
        public void LaunchDeviceSetupForKarnakDevice()
        {
            // This depends on GetKarnakDeviceSetupLauncherPath having run first. Until then, or
            // when that search found nothing, the path is empty and nothing is started.
            if (File.Exists(_karnakDeviceSetupPath))
            {
                Process.Start(_karnakDeviceSetupPath);
            }

        }

        /// <summary>
        /// Gets the karnak device setup launcher path.
        /// </summary>
        /// <returns></returns>
        public String GetKarnakDeviceSetupLauncherPath()
        {
            string deviceSetUpPath = string.Empty;

            // selectedDevice is used below without a null check, so a device must already be
            // selected.
            IDevice selectedDevice = SelectedDeviceManager.Instance.SelectedDevice;

            // Only network-connected devices that are DIAG501 or have the scan function are
            // searched. All other devices get an empty path.
            if (DeviceConnectionType.NETWORK == selectedDevice.DeviceConnectionType)
            {
                logger.Log(LogLevel.Info, "Logging GetKarnakDeviceSetupLauncherPath of TroubleshootManager: Device is network connected.");
                bool isDLJDevice = false;
                // selecteddevice is DLJ device? 
                if (DeviceType.DIAG501 == selectedDevice.DeviceType)
                {
                    logger.Log(LogLevel.Info, "Logging GetKarnakDeviceSetupLauncherPath of TroubleshootManager: Device is karnak.");
                    isDLJDevice = true;
                }

                // Is Device KARNAK ?
                if (isDLJDevice || DeviceFunctionType.SCAN == selectedDevice.DeviceFunctionType)
                {
                    // CASE :(1)
                    // Form Device Driver Name
                    String devDriver = selectedDevice.DeviceDesc;
                    // Only an exact empty string triggers the fallback. A DIAG501 device without
                    // the scan function falls back to Driver, and a scan device falls back to
                    // SWLSModelName.
                    if (String.Empty == devDriver)
                    {
                        devDriver = (DeviceFunctionType.SCAN != selectedDevice.DeviceFunctionType) ? selectedDevice.Driver : selectedDevice.SWLSModelName;
                    }
                    logger.Log(LogLevel.Info, "Logging GetKarnakDeviceSetupLauncherPath of TroubleshootManager for deviceDesc = {0}.", devDriver);
                    System.Environment.SpecialFolder pgmFilesPath = System.Environment.SpecialFolder.ProgramFilesX86;

                    // Search order, stopping at the first launcher that exists: 1) ProgramFilesX86
                    // with the description name, 2) ProgramFilesX86 with Driver, 3) 64-bit Program
                    // Files with the description name, 4) 64-bit Program Files with Driver, 5)
                    // 64-bit Program Files with the generic model name, 6) ProgramFilesX86 with
                    // the generic model name.
                    GetDeviceSetUpPath(out deviceSetUpPath, devDriver, pgmFilesPath);

                    if (!File.Exists(deviceSetUpPath))
                    {
                        devDriver = selectedDevice.Driver;
                        GetDeviceSetUpPath(out deviceSetUpPath, devDriver, pgmFilesPath);
                        // if file doesn't exist check for possible device desc or driver name for 32 bit 
                        if (!File.Exists(deviceSetUpPath))
                        {
                            // CASE :(2)
                            // Form Device Driver Name
                            devDriver = selectedDevice.DeviceDesc;
                            if (String.Empty == devDriver)
                            {
                                devDriver = (DeviceFunctionType.SCAN != selectedDevice.DeviceFunctionType) ? selectedDevice.Driver : selectedDevice.SWLSModelName;
                            }

                            GetDeviceSetUpPath(out deviceSetUpPath, devDriver, System.Environment.SpecialFolder.ProgramFiles);

                            if (!File.Exists(deviceSetUpPath))
                            {
                                devDriver = selectedDevice.Driver;
                                GetDeviceSetUpPath(out deviceSetUpPath, devDriver, System.Environment.SpecialFolder.ProgramFiles);

                                if (!File.Exists(deviceSetUpPath))
                                {
                                    // ModelName must not be null here, because GetGenericModelName
                                    // reads its Length.
                                    devDriver = GetGenericModelName(selectedDevice.ModelName);
                                    GetDeviceSetUpPath(out deviceSetUpPath, devDriver, System.Environment.SpecialFolder.ProgramFiles);
                                    if (!File.Exists(deviceSetUpPath))
                                    {
                                        GetDeviceSetUpPath(out deviceSetUpPath, devDriver, System.Environment.SpecialFolder.ProgramFilesX86);
                                        if (!File.Exists(deviceSetUpPath))
                                        {
                                            // A candidate that does not exist is never returned,
                                            // so when every attempt fails the caller gets an empty
                                            // string.
                                            deviceSetUpPath = string.Empty;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            logger.Log(LogLevel.Info, "Logging GetKarnakDeviceSetupLauncherPath of TroubleshootManager for deviceSetUpPath = {0}.", deviceSetUpPath);
            // The path is cached even when empty, and then a later
            // LaunchDeviceSetupForKarnakDevice does nothing.
            _karnakDeviceSetupPath = deviceSetUpPath;
            return deviceSetUpPath;
        }

        /// <summary>
        /// Builds the launcher path for one name under one Program Files root. The result is not
        /// checked for existence here.
        /// </summary>
        private void GetDeviceSetUpPath(out string deviceSetUpPath, String deviceDesc, Environment.SpecialFolder pgmFilesPath)
        {
            StringBuilder devSetup = new StringBuilder();

            if (Environment.SpecialFolder.ProgramFiles == pgmFilesPath)
            {
                // On 64 bit machines Environment.SpecialFolder.ProgramFiles - will return (Program Files(x86)).
                // Hence to get the use (ProgramFiles)/ PROGRAMW6432 must be used instead.
                devSetup.Append(Environment.ExpandEnvironmentVariables("%ProgramW6432%"));
            }
            else
            {
                devSetup.Append(Environment.GetFolderPath(pgmFilesPath));
            }

            string karnakRootFolder = GlobalMethodHandler.GetKarnakInstallPath(deviceDesc, devSetup);
            deviceSetUpPath = GetPath(karnakRootFolder);
        }

        // Form the Path of Device Setup Launcher
        private String GetPath(String karnakRootFolder)
        {
            String deviceSetUpPath = String.Empty;

            // Check for the existence of DeviceSetupLauncher.exe in bin folder (For supporting KARNAK devices)
            deviceSetUpPath = karnakRootFolder + "\\bin\\DeviceSetupLauncher.exe";
            // If the file does not exsit then check for USBSetupLauncher.exe in the bin folder (For supporting KARNAK-LITE)
            if (!File.Exists(deviceSetUpPath))
            {
                // This is returned without checking that it exists; callers test File.Exists
                // themselves.
                deviceSetUpPath = karnakRootFolder + "\\bin\\USBSetupLauncher.exe";
            }

            return deviceSetUpPath;
        }

        /// <summary>
        /// Appends a connection prefix and then a device suffix to issue, so issue must start empty
        /// for the result to be only that text. e.g. NETWORK_WIRELESS_DEVICE with DIAG502 gives
        /// "WirelessDeviceInstallSJ". Any connection type other than USB or wireless counts as
        /// "Wired".
        /// </summary>
        private String GetIssue(TroubleShootDeviceConnectionType deviceConnectionType, DeviceType deviceType, StringBuilder issue)
        {
            string deviceDefaultInstall;
            if (DeviceType.LASERJET == deviceType)
            {
                deviceDefaultInstall = "DeviceInstallLJ";
            }
            else if (DeviceType.DIAG502 == deviceType)
            {
                deviceDefaultInstall = "DeviceInstallSJ";
            }
            else
            {
                deviceDefaultInstall = "DeviceInstall";
            }
            if (TroubleShootDeviceConnectionType.USB_DEVICE == deviceConnectionType)
            {
                issue.Append("Usb");
            }
            else if (TroubleShootDeviceConnectionType.NETWORK_WIRELESS_DEVICE == deviceConnectionType)
            {
                issue.Append("Wireless");
            }
            else
            {
                issue.Append("Wired");
            }
            issue.Append(deviceDefaultInstall);
            return issue.ToString();
        }

        /// <summary>
        /// The class suffixes are cut from the input, then " Class" and " PCL" from what is left,
        /// so the most specific match stays. e.g. "Model 400 PS Class Driver" gives "Model 400".
        /// Names with none of the patterns come back unchanged.
        /// </summary>
        private string GetGenericModelName(string sModelName)
        {
            string modifiedModelName = sModelName;

            int sModel_Length = sModelName.Length;

            int nIndex = sModelName.IndexOf(" PCL Class");
            if (-1 != nIndex)
            {
                modifiedModelName = sModelName.Remove(nIndex, sModel_Length - nIndex);
            }

            nIndex = sModelName.IndexOf(" PS Class");
            if (-1 != nIndex)
            {
                modifiedModelName = sModelName.Remove(nIndex, sModel_Length - nIndex);
            }

            nIndex = modifiedModelName.IndexOf(" Class");
            if (-1 != nIndex)
            {
                modifiedModelName = modifiedModelName.Remove(nIndex);
            }

            nIndex = modifiedModelName.IndexOf(" PCL");
            if (-1 != nIndex)
            {
                modifiedModelName = modifiedModelName.Remove(nIndex);
            }

            return modifiedModelName;
        }

        #endregion
    }
}
