using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using BrivoDor.Model.Helper;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace BrivoDor.Model
{
    /// <summary>
    /// Removes the selected device's scan or print driver. It tries registry uninstall entries
    /// first, then a scrubber tool from the install folder, then MSI removal. The trust checker is
    /// static, created once and shared by all instances.
    /// </summary>
    class UninstallClass
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private IDevice _selectedDevice;
        String _InstallFolderPath = string.Empty;
        List<String> _CDGUIDS = new List<string>();
        static IHardwareDiagnosticCore hardwareDiagnosticCore;

        #region Public Methods
        /// <summary>
        /// This Function Uninstalls the driver of the selected device
        /// </summary>
        public void Uninstall()
        {
            bool bUserAborted = false;
            // The helper methods all read _selectedDevice, so it must be set before
            // UninstallMethod runs.
            _selectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
           
            //Check the result of uninstalling via various methods
            if (!UninstallMethod())
            {
                // MSI removal runs only when UninstallMethod returns false. A true result skips
                // both the MSI step and the restart.
                if (!UninstallMsi(_selectedDevice, ref bUserAborted))
                {
                    // A user-cancelled MSI removal ends quietly, without the failure message.
                    if (!bUserAborted)
                    {
                        string uninstallString = GlobalMethodHandler.GetStringFromID("HPDU_UNINSTALL_FAIL");
                        string okCaption = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                        MessageView.Show(uninstallString, okCaption, false, string.Empty);
                    }
                }
                // Restart the Machine Request is the uninstall is successful and Restart the Machine!
                else
                {
                    // A restart is requested only after a successful MSI removal.
                    GlobalMethodHandler.RestartMachine();
                }
            }
            
        }

        /// <summary>
        /// Function decides which method to use uninstall the MFD-driver properly based on 
        /// whether the device is print or scan.
        /// Use FriendlyName to get the driver name.
        /// </summary>
        /// <returns></returns>
        public bool UninstallMethod()
        {
            // Print functionality uninstall is added against 582 on 14-July-2016
            // For Print functionality -> DeviceFunctionType::PRINT
            // For Scan  functionality -> DeviceFunctionType::SCAN
            // Get desired functionality wich user wants to uninstall.
            string _diagMFDConsoleName = string.Empty;
            // FriendlyName only gates the scan branch; the registry match in UninstallUsingString
            // uses Driver.
            _diagMFDConsoleName = _selectedDevice.FriendlyName;
            // BOTH devices take only this branch, because the print branch below tests for PRINT
            // alone.
            if ((_selectedDevice.DeviceFunctionType == DeviceFunctionType.SCAN) ||
                (_selectedDevice.DeviceFunctionType == DeviceFunctionType.BOTH))
            {
                // An empty FriendlyName returns false here, which sends Uninstall on to MSI
                // removal.
                if (string.IsNullOrEmpty(_diagMFDConsoleName))
                {
                    return false;
                }
                else if (UninstallUsingString())
                {
                    return true;
                }
                // CASE: Uninstalling MFD-driver when the uninstallation keys are missing or corrupted 
                else if (UninstallUsingDisplayName())
                {
                    return true;
                }

                // CASE: Uninstalling MFD-driver when the device is not installed from CD i.e from build location.

                string strScrubberFile = string.Empty;
                string strScrubberPath = string.Empty;
                // Fills _InstallFolderPath, which every path in GetSrubberFileNameAndPath is built
                // from.
                if (!GetInstallDirPath())
                {
                    return false;
                }
                if (!EnumerateInstalledHPDeviceCDGUID())
                {
                    return false;
                }
                string strDriverName = _selectedDevice.Driver;         //To verify models match in INI file
                // The scan branch matches the scrubber's model list against Driver.
                if (!GetSrubberFileNameAndPath(ref strScrubberFile, ref strScrubberPath, strDriverName))
                {
                    return false;
                }
                string strScrubberPath_exe = string.Empty;
                var systemInfo = new SystemInfo();
                // OS bitness decides between the 64-bit and 32-bit scrubber executables.
                if (systemInfo.Is64BitOperatingSystem)
                {
                    strScrubberPath_exe = Constants.HP_SCRUBERNAME_64;
                }
                else
                {
                    strScrubberPath_exe = Constants.HP_SCRUBERNAME_32;   //32 or 64 bit check
                }
                // HP_DATFILE, the .dat file name and HP_UNINSTALL_PARMTR are joined here with no
                // separators added.
                string strParams = Constants.HP_DATFILE + strScrubberFile + Constants.HP_UNINSTALL_PARMTR; //Parameters for DelCMDS.exe
                // strScrubberPath comes back as the install folder plus the GUID; the setup folder
                // and executable name complete it.
                strScrubberPath = strScrubberPath + Constants.SETUP_FOLDER + strScrubberPath_exe;
                try
                {
                    // Created lazily once and kept in a static field, so all instances and calls
                    // share it.
                    if (hardwareDiagnosticCore == null)
                        hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();

                    // The scrubber starts only if this check passes. An untrusted binary is logged
                    // and skipped.
                    if (hardwareDiagnosticCore.IsBinaryTrusted(strScrubberPath))
                    {
                        logger.Log(LogLevel.Info, "%s Binary trusted", strScrubberPath);
                        Process cmdProcess = new Process();
                        cmdProcess.StartInfo.FileName = strScrubberPath; //FileName is  DelCMDS.exe ( we are calling DelCDM.exe)
                        cmdProcess.StartInfo.Arguments = strParams;                  //Arguments are the parameters
                        // The process is started without waiting for it to exit, so its completion
                        // and exit code are not observed.
                        cmdProcess.Start();                                           //Call DelCDM.exe to uninstall MFD-driver
                        return true;

                    }
                    else
                    {
                        logger.Log(LogLevel.Error, "%s Binary not trusted", strScrubberPath);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the trust check or the start returns false, so Uninstall
                    // moves on to MSI removal.
                    string message = ex.Message;
                    return false;
                }
            }
            // Scan uninstallation code added above, Add Print related uninstallation below

            if (_selectedDevice.DeviceFunctionType == DeviceFunctionType.PRINT)
            {
                // To uninstall print
                // 1. Form the Infpath, if inf file is located in ChannelData folder
                // 2. Parse the Setup_Version.Ini from channel Data folder
                // 3. Form the complete path of UnInstall.exe 49144254\DiagFiles
                // 4. Trigger or call command to launch UnInstall.exe post form complete path.
                #region InstallStep:-(1)
                string deviceDesc = _selectedDevice.DeviceDesc;
                string sModelName = _selectedDevice.ModelName;
                string strScrubberFile = string.Empty;
                string strScrubberPath = string.Empty;

                if (!GetInstallDirPath())
                {
                    return false;
                }
                if (!EnumerateInstalledHPDeviceCDGUID())
                {
                    return false;
                }
                string strDriverName = _selectedDevice.Driver;         //To verify models match in INI file
                // The print branch matches against DeviceDesc rather than Driver.
                if (!GetSrubberFileNameAndPath(ref strScrubberFile, ref strScrubberPath, deviceDesc))
                {
                    return false;
                }
                #endregion InstallStep:-(4)
                string strScrubberPath_exe = string.Empty;
                var systemInfo = new SystemInfo();
                if (systemInfo.Is64BitOperatingSystem)
                {
                    strScrubberPath_exe = Constants.HP_SCRUBERNAME_64;
                }
                else
                {
                    strScrubberPath_exe = Constants.HP_SCRUBERNAME_32;   //32 or 64 bit check
                }

                string strParams = Constants.HP_DATFILE + strScrubberFile + Constants.HP_UNINSTALL_PARMTR;  //Parameters for DelCMDS.exe
                strScrubberPath = strScrubberPath + Constants.SETUP_FOLDER + strScrubberPath_exe;

                try
                {
                    if (hardwareDiagnosticCore == null)
                        hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();

                    // This is the same trust gate as in the scan branch.
                    if (hardwareDiagnosticCore.IsBinaryTrusted(strScrubberPath))
                    {
                        logger.Log(LogLevel.Info, "%s Binary trusted 2nd", strScrubberPath);
                        Process cmdProcess = new Process();
                        cmdProcess.StartInfo.FileName = strScrubberPath; //FileName is  DelCMDS.exe ( we are calling DelCDM.exe)
                        cmdProcess.StartInfo.Arguments = strParams;                  //Arguments are the parameters
                        cmdProcess.Start();                                           //Call DelCDM.exe to uninstall MFD-driver
                        return true;
                    }
                    else
                    {
                        logger.Log(LogLevel.Error, "%s Binary not trusted", strScrubberPath);
                    }
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The function Received string in the form of hardware id. 
        /// IDL related uninstall function is added in worker thread.
        /// Since the operation is time taking, Function Worker Thread uninstall and Closing done in seperate function 
        /// UninstallUsingDisplayName
        /// </summary>
        /// <returns>Operation Result</returns>
        public bool UninstallUsingString()
        {
            bool result = false;
            string uninstallString = string.Empty;
            // The comparison uses Driver, not FriendlyName.
            string _diagMFDConsoleName = _selectedDevice.Driver;
            try
            {
                RegistryKey reg = GlobalMethodHandler.CheckForRegistrySubKey(Registry.LocalMachine, Constants.REGISTRY_UNINSTALL);
                if (reg != null)
                {
                    // Find The Device Uninstall String In Regisry
                    foreach (string strkey in reg.GetSubKeyNames())
                    {
                        // Subkeys without a display name are skipped. Subkeys are visited in
                        // registry order, and the first match that has an uninstall string wins.
                        object objVal = reg.OpenSubKey(strkey).GetValue(Constants.REGISTRY_DISPLAY_NAME);
                        if (objVal != null)
                        {
                            var displayName = objVal.ToString();
                            // A match means the entry's display name is a case-sensitive substring
                            // of the driver name, not the other way round.
                            if (_diagMFDConsoleName.Contains(displayName))
                            {
                                object objUninstall = reg.OpenSubKey(strkey).GetValue(Constants.REGISTRY_UNINSTALL_STR);
                                if (objUninstall != null)
                                {
                                    uninstallString = objUninstall.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }

                // Call Uninstaller.exe 
                if (!string.IsNullOrEmpty(uninstallString))
                {
                    // Any exception, including one from opening a subkey, turns into false.
                    result = ExecuteUninstallation(uninstallString);
                }
            }
            catch (Exception ex)
            {
                string messge = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// True means the string parsed and nothing threw. It is false when the binary fails the
        /// trust check and nothing is started.
        /// </summary>
        public bool ExecuteUninstallation(string uninstallString)
        {
            bool result = false;
            string strPath = string.Empty;
            string strParams = string.Empty;

            result = ParseUninstallStringforparams(uninstallString, ref strPath, ref strParams);
            if (result)
            {
                try
                {
                    if (hardwareDiagnosticCore == null)
                        hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();

                    if (hardwareDiagnosticCore.IsBinaryTrusted(strPath))
                    {
                        logger.Log(LogLevel.Info, "%s Binary trusted", strPath);
                        Process cmdProcess = new Process();
                        cmdProcess.StartInfo.FileName = strPath;
                        cmdProcess.StartInfo.Arguments = strParams;
                        cmdProcess.Start();
                    }
                    else
                    {
                        logger.Log(LogLevel.Error, "%s Binary not trusted", strPath);
                        result = false;
                    }

                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// bUserAborted is reset first so that a value from an earlier attempt is not reported. The
        /// helper is given _selectedDevice.
        /// </summary>
        public bool UninstallMsi(IDevice devDetail, ref bool bUserAborted)
        {
            bUserAborted = false;
            return UninstallMsiHelper.UninstallHelper(_selectedDevice, ref bUserAborted);
        }

        /// <summary>
        /// The function carries out a registry search to find a corresponding 
        /// uninstall exe of the specified version of MFD-driver name.
        /// Reaching here is the rear case!
        /// </summary>
        /// <returns>true if succeeds else false</returns>
        public bool UninstallUsingDisplayName()
        {
            bool result = false;
            string _diagMFDConsoleName = string.Empty;
            _diagMFDConsoleName = _selectedDevice.FriendlyName;
            string uninstallString = string.Empty;

            string _uniqueDriverName = string.Empty;
            // The product registry is tried first; the "P150" fallback below is used only when it
            // yields nothing.
            _uniqueDriverName = GetDispayName();

            if (string.IsNullOrEmpty(_uniqueDriverName))
            {
                // With no product match, the friendly name is cut just after "P150" and "0 series"
                // is appended. e.g. "Foo P1500 mfp" gives "Foo P1500 series". Friendly names
                // without "P150" return false here.
                int softwarePosition = _diagMFDConsoleName.IndexOf("P150");
                if (softwarePosition != -1)
                {
                    softwarePosition += 4;
                    _uniqueDriverName = _diagMFDConsoleName.Substring(0, softwarePosition) + "0 series";
                }
                else
                    return result;
            }

            try
            {
                RegistryKey reg = Registry.LocalMachine;
                string strRegMSIPath = Constants.REGISTRY_UNINSTALL;

                RegistryKey regSubKey = GlobalMethodHandler.CheckForRegistrySubKey(reg, strRegMSIPath);

                if (regSubKey != null)
                {
                    // Find The Device Uninstall String In Regisry
                    foreach (string strkey in regSubKey.GetSubKeyNames())
                    {
                        object objVal = regSubKey.OpenSubKey(strkey).GetValue(Constants.REGISTRY_DISPLAY_NAME);
                        if (objVal != null)
                        {
                            var displayName = objVal.ToString();
                            // Same containment rule as UninstallUsingString, tested against the
                            // derived name.
                            if (_uniqueDriverName.Contains(displayName))
                            {
                                object objUninstall = regSubKey.OpenSubKey(strkey).GetValue(Constants.REGISTRY_UNINSTALL_STR);
                                if (objUninstall != null)
                                {
                                    uninstallString = objUninstall.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }

                // Call Uninstaller.exe 
                if (!string.IsNullOrEmpty(uninstallString))
                {
                    result = ExecuteUninstallation(uninstallString);
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Gets the display name of the installed product that matches the device instance id.
        /// </summary>
        public string GetDispayName()
        {
            // The match key is InstanceID; an empty value returns an empty string.
            string _diagMFDConsoleName = _selectedDevice.InstanceID;
            StringBuilder _driverName = new StringBuilder();

            if (string.IsNullOrEmpty(_diagMFDConsoleName))
            {
                return string.Empty;
            }

            var systemInfo = new SystemInfo();
            RegistryKey subDisplayName;
            RegistryKey subHKLM = Registry.LocalMachine;
            string strRegMSIDisplayName = systemInfo.Is64BitOperatingSystem ?
                                                Constants.REGISTRY_DISP_NAME_64 : Constants.REGISTRY_DISP_NAME;
            RegistryKey reg = GlobalMethodHandler.CheckForRegistrySubKey(Registry.LocalMachine, strRegMSIDisplayName);
            if (reg != null)
            {
                // Find The Device Uninstall String In Regisry
                foreach (string strKeyName in reg.GetSubKeyNames())
                {
                    strRegMSIDisplayName = (systemInfo.Is64BitOperatingSystem ?
                                                Constants.REGISTRY_DISP_NAME_64 : Constants.REGISTRY_DISP_NAME) + strKeyName;
                    object objVal = reg.OpenSubKey(strKeyName).GetValue(Constants.REGISTRY_PROD_INST);
                    if (objVal != null)
                    {
                        string productKey = objVal.ToString();
                        productKey = productKey.ToUpper();
                        // Both sides are upper-cased, so the product value is found in the
                        // instance ID regardless of case.
                        _diagMFDConsoleName = _diagMFDConsoleName.ToUpper();
                        if (_diagMFDConsoleName.IndexOf(productKey, 0) != -1)
                        {
                            subDisplayName = GlobalMethodHandler.CheckForRegistrySubKey(Registry.LocalMachine, strRegMSIDisplayName);
                            if (subDisplayName != null)
                            {
                                // The key's display name value is appended. Every matching
                                // product is appended with no separator, so several matches form
                                // one joined string.
                                _driverName.Append(subDisplayName.GetValue(Constants.REGISTRY_DISPLAY_NAME));
                            }
                        }
                    }
                }
            }
            return _driverName.ToString();
        }

        /// <summary>
        /// Parse the uninstall string and provide a completed .exe path for execution
        /// </summary>
        /// <param name="strUninstallString">uninstall string for missing / corrupted registry key</param>
        /// <param name="strPath">string reference, ::to file path</param>
        /// <param name="strParams">string reference, ::to paramater passed to .exe path</param>
        /// <returns>true on success else false</returns>
        public bool ParseUninstallStringforparams(string strUninstallString, ref string strPath, ref string strParams)
        {
            // A null or empty string returns false, and callers then launch nothing.
            if (string.IsNullOrEmpty(strUninstallString))
                return false;

            // Tokens are tried in this order, and the first one present decides the split, even if
            // another token appears earlier in the string. Searches are case-sensitive and can
            // match inside the path, for example in a folder name containing "SYSTEM".
            List<String> mrsyTokens = new List<String> { "-u", "/x", "/X", "/U", "SYSTEM" };

            int firstTokenIndex = FirstTokenIndex(strUninstallString, mrsyTokens);

            // With no token the whole string is the path, and strParams keeps whatever the caller
            // passed in.
            if (-1 == firstTokenIndex)
                strPath = strUninstallString;
            else
            {
                int UninstallStringLenratio = strUninstallString.Length - firstTokenIndex;
                // Drops the one character before the token as the separating space. e.g.
                // "setup.exe -u pkg" has its token at 10, giving path "setup.exe" and params "-u
                // pkg". A token at index 0 gives length -1, and Substring throws
                // ArgumentOutOfRangeException.
                strPath = strUninstallString.Substring(0, firstTokenIndex - 1);
                strParams = strUninstallString.Substring(firstTokenIndex, UninstallStringLenratio);
            }
            return true;
        }

        /// <summary>
        /// Returns the position of the first listed token that occurs, not the smallest position,
        /// or -1 when none occurs. string.IndexOf(string) compares culture-sensitively.
        /// </summary>
        public int FirstTokenIndex(string sourceString, List<String> tokens)
        {
            foreach (string token in tokens)
            {
                int nIndex = sourceString.IndexOf(token);
                if (-1 != nIndex)
                {
                    return nIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets _InstallFolderPath and reports whether it was found. SCAN and BOTH take the first
        /// branch and PRINT takes the second.
        /// </summary>
        public bool GetInstallDirPath()
        {
            string strInstallFolderPath = string.Empty;
            if ((_selectedDevice.DeviceFunctionType == DeviceFunctionType.SCAN) ||
                (_selectedDevice.DeviceFunctionType == DeviceFunctionType.BOTH))
            {
                try
                {
                    // Check for SCAN or BOTH (SCAN and PRINT)
                    RegistryKey key = GlobalMethodHandler.CheckForRegistrySubKey(Registry.LocalMachine, Constants.REGISTRY_DIGITAL_IMAGING);
                    if (key != null)
                    {
                        // A missing value makes ToString throw, and the catch turns that into
                        // false.
                        strInstallFolderPath = key.GetValue(Constants.REGISTRY_VAR_PROGRAM_DIR).ToString();
                        // Trim('\\') strips backslashes from both ends before
                        // DIGITALIMAGING_FOLDER is appended; Trim() then removes surrounding
                        // whitespace.
                        strInstallFolderPath = strInstallFolderPath.Trim('\\');
                        strInstallFolderPath += Constants.DIGITALIMAGING_FOLDER;
                        strInstallFolderPath = strInstallFolderPath.Trim();
                        _InstallFolderPath = strInstallFolderPath;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    return false;
                }
                return true;
            }
            else if ((_selectedDevice.DeviceFunctionType == DeviceFunctionType.PRINT) ||
                     (_selectedDevice.DeviceFunctionType == DeviceFunctionType.BOTH))
            {
                RegistryKey hKeyRoot = Registry.LocalMachine;
                // This branch reads the value named REGISTRY_VAR_PROGRAM_DIR from the same key.
                if (!GetRegVal(hKeyRoot, Constants.REGISTRY_DIGITAL_IMAGING, Constants.REGISTRY_VAR_PROGRAM_DIR, ref strInstallFolderPath))
                {
                    return false;
                }

                strInstallFolderPath = strInstallFolderPath.Trim('\\');
                strInstallFolderPath += Constants.DIGITALIMAGING_FOLDER;
                strInstallFolderPath = strInstallFolderPath.Trim();
                _InstallFolderPath = strInstallFolderPath;
                return true;
            }
            return false;
        }

        public bool GetRegVal(RegistryKey hKey, string csRegPath, string property, ref string strInstallFolderPath)
        {
            bool result = false;
            try
            {
                RegistryKey reg = GlobalMethodHandler.CheckForRegistrySubKey(hKey, csRegPath);
                if (reg != null)
                {
                    // Convert.ToString of a missing value gives an empty string, so a key that
                    // exists but lacks the value still returns true.
                    strInstallFolderPath = Convert.ToString(reg.GetValue(property));
                    result = true;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                result = false;
            }
            return result;
        }

        public bool EnumerateInstalledHPDeviceCDGUID()
        {
            RegistryKey reg = GlobalMethodHandler.CheckForRegistrySubKey(Registry.LocalMachine, Constants.REG_INSTALL_PRODUCTS);
            if (reg != null)
            {
                // _CDGUIDS only grows. A second call on the same instance adds the same names
                // again, which only repeats the checks in GetSrubberFileNameAndPath.
                foreach (string obj in reg.GetValueNames())
                {
                    _CDGUIDS.Add(obj);
                }
            }
            else
            {
                return false;
            }
            return true;
        }
         
        /// <summary>
        /// For each recorded product GUID, derives the scrubber .dat name from that product's
        /// autorun INI and keeps the first one whose model list matches. On a miss both ref values
        /// stay unchanged. Paths are plain concatenations of _InstallFolderPath, the GUID and
        /// constants.
        /// </summary>
        public bool GetSrubberFileNameAndPath(ref string strScrubberFile, ref string strScrubberPath, string strDriverName)
        {
            int totalGuidCount = _CDGUIDS.Count;
            bool found = false;

            foreach (string GuidEle in _CDGUIDS)
            {
                string Guid = GuidEle;
                Guid = Guid.Trim();

                string strUid = _InstallFolderPath + Guid + Constants.AUTORUN_FILE;
                if (File.Exists(strUid))
                {
                    #region DIVISION

                    string DivKey = INIHelper.ReadValue(Constants.VERSION_SECTION, Constants.DIVISION_KEY, strUid);
                    string COEXIST_REV = INIHelper.ReadValue(Constants.VERSION_SECTION, Constants.COEXIST_RLNO_KEY, strUid);

                    // When the coexist revision is empty, the ICE revision key is used instead.
                    if (string.IsNullOrEmpty(COEXIST_REV))
                    {
                        COEXIST_REV = INIHelper.ReadValue(Constants.VERSION_SECTION, Constants.ICE_REV_KEY, strUid);
                    }
                    // e.g. division "ab" and revision "12" give "abscr12.dat".
                    string ScrubberFile = DivKey + "scr" + COEXIST_REV + ".dat";
                    string ScrubberPath = _InstallFolderPath + Guid + Constants.SETUP_FOLDER + ScrubberFile;

                    #endregion DIVISION

                    if (File.Exists(ScrubberPath))
                    {
                        string[] ModelStringArray = INIHelper.ReadKeyValuePairs(Constants.MODELS_SECTION, ScrubberPath);
                        if (IsModelsMatching(ModelStringArray, strDriverName, ScrubberPath))
                        {
                            found = true;
                            // The returned path stops at the GUID folder; callers append
                            // SETUP_FOLDER and the executable name.
                            strScrubberPath = _InstallFolderPath + Guid;
                            // File Found : Break out at the stop!
                            strScrubberFile = ScrubberFile;
                            break;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Function to check Drivername MODELKEY matches in [MODELS_SECTION] SECTION of Setup.INI
        /// </summary>
        /// <param name="strModelKeyList">value of type strModelKeyList.</param>
        /// <param name="strDriverName">value of type strDriverName.</param>
        /// <param name="strSrubberFilePath">value of type strSrubberFilePath.</param>
        /// <returns>value of type bool</returns>
        public bool IsModelsMatching(string[] strModelKeyList, string strDriverName, string strSrubberFilePath)
        {
            // SCAN Driver
            if ((_selectedDevice.DeviceFunctionType == DeviceFunctionType.SCAN) ||
                (_selectedDevice.DeviceFunctionType == DeviceFunctionType.BOTH))
            {
                // Each entry is text up to the first '=' followed by a section name. That
                // section's DEVICEMODEL_KEY value must contain the driver name, ignoring case.
                // Entries without '=' or with an empty model value are skipped.
                bool bResult = false;
                strDriverName = strDriverName.ToUpper();

                foreach (string strKeyEntry in strModelKeyList)
                {
                    string strModelKey = strKeyEntry;
                    int nIndex = strModelKey.IndexOf('=');
                    if (-1 != nIndex)
                    {
                        strModelKey = strModelKey.Substring(nIndex + 1);
                        strModelKey = strModelKey.Trim();
                        strModelKey = strModelKey.ToUpper();

                        string strModel = INIHelper.ReadValue(strModelKey, Constants.DEVICEMODEL_KEY, strSrubberFilePath);

                        if (false == string.IsNullOrEmpty(strModel))
                        {
                            strModel = strModel.ToLower();
                            strDriverName = strDriverName.ToLower();
                            if (strModel.IndexOf(strDriverName) != -1)
                            {
                                bResult = true;
                                break;
                            }
                        }
                    }
                }
                return bResult;
            }

            // PRINT Driver
            else if (_selectedDevice.DeviceFunctionType == DeviceFunctionType.PRINT)
            {
                bool bResult = false;
                strDriverName = strDriverName.ToUpper();
                foreach (string strKeyEntry in strModelKeyList)
                {
                    string strModelKey = strKeyEntry;
                    int nIndex = strModelKey.IndexOf('=');
                    if (-1 != nIndex)
                    {
                        strModelKey = strModelKey.Substring(nIndex + 1);
                        strModelKey = strModelKey.Trim();
                        strModelKey = strModelKey.ToUpper();

                        string strModel = INIHelper.ReadValue(strModelKey, Constants.DEVICEMODEL_KEY, strSrubberFilePath);

                        if (false == string.IsNullOrEmpty(strModel))
                        {
                            strModel = strModel.ToLower();
                            strDriverName = strDriverName.ToLower();
                            if (strModel.IndexOf(strDriverName) != -1)
                            {
                                bResult = true;
                                break;
                            }
                        }
                    }
                }
                return bResult;
            }
            // Only SCAN, BOTH and PRINT devices can match; every other type returns false.
            return false;
        }
        #endregion
    }
}
