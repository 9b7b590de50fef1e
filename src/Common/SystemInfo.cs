using System;
using System.Globalization;
using Microsoft.Win32;
using NLog;

namespace BrivoDor.Common
{
    /// <summary>
    /// System Class , can be used to get system specific informations
    /// </summary>
    public class SystemInfo
    {
        #region ILogging Members

        private static Logger logger = LogManager.GetCurrentClassLogger();
        #endregion

        public string LangId { get; set; }
        public string LanguageName { get; set; }
        public string CountryName { get; set; }
        
        /// <summary>
        /// Gets the major version of the operating system.
        /// </summary>
        /// <value>
        /// The major version of the operating system.
        /// </value>
        public int OsVersionVersionMajor
        {
            get
            {
                return Environment.OSVersion.Version.Major;
            }
        }

        /// <summary>
        /// This method will give the previous OS version, so can be used to know whether the OS has been upgraded or not
        /// </summary>
        /// <returns></returns>
        public String GetPreviousOSVersion()
        {
            // Looks under HKLM\System\Setup for the first subkey whose name contains "Source OS"
            // and returns its CurrentVersion value. Returns null, with a log entry, when the key
            // or the value is missing or reading fails.
            String prevOSvers = null;
            try
            {
                String strTmpRegVal = "System\\Setup\\";                
                String strSubKeyName = String.Empty;
                RegistryKey masterKey = Registry.LocalMachine;
                RegistryKey Key = masterKey.OpenSubKey(strTmpRegVal);
                if (Key != null)
                {
                    foreach (var subKeyName in Key.GetSubKeyNames())
                    {
                        if (subKeyName != null && subKeyName.Contains("Source OS"))
                        {
                            strSubKeyName = strTmpRegVal + "\\" + subKeyName;
                            break;
                        }
                    }
                }                
                RegistryKey innerKey = masterKey.OpenSubKey(strSubKeyName);
                // strSubKeyName stays empty when no "Source OS" subkey exists. Checking it here
                // keeps that case from reading an unrelated key.
                if (!string.IsNullOrEmpty(strSubKeyName) && innerKey != null)
                {                    
                    prevOSvers = (string)innerKey.GetValue("CurrentVersion");
                    if (prevOSvers == null)
                    {
                        logger.Log(LogLevel.Info, "Logging , Failed to get the registry value 'CurrentVersion' to check whether the OS has been upgraded");
                    }
                }
                else
                {
                    logger.Log(LogLevel.Info, "Logging , Failed to find the registry key 'Source OS' to check whether the OS has been upgraded");
                }

            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "Logging, Error GetPreviousOSVersion: {0}", e.Message);                
            }


            return prevOSvers;
        }

        /// <summary>
        /// Gets maximum Version Operating System windows support by V5.
        /// </summary>
        /// <returns>Returns Operating System as string.</returns>
        public string GetOSVersion()
        {
            // The label gets "_32" or "_64" appended. For example, 64-bit Windows 7 (6.1) gives
            // "Win7_64". An unlisted version leaves osVersion null, and null += "_64" yields just
            // "_64".
            string osVersion = null;
            string bits = Is64BitOperatingSystem ? "_64" : "_32";
            switch (OsVersionVersionMajor)
            {
                case 5:
                    // Windows XP is version 5.1, Server 2003 is 5.2
                    osVersion = "WinXP";
                    break;
                case 6:
                    switch (OsVersionVersionMinor)
                    {
                        // Vista
                        case 0:
                            // Vista is version 6.0
                            osVersion = "Vista";
                            break;

                        // Windows 7
                        case 1:
                            osVersion = "Win7";
                            break;
                        case 2:
                            // Environment.OSVersion reports 6.2 for Windows 8.1 and 10 to
                            // processes not manifested for them. The kernel32.dll file version is
                            // what tells them apart.
                            string win8_win10FileVer = GetOSVersionbyDllVersion();
                            // IndexOf(...) == 0 is a starts-with test. An empty version string
                            // from a failed read falls through to "Win8".
                            if (win8_win10FileVer.IndexOf("6.3", 0) == 0)
                            {
                                osVersion = "Win8.1";
                            }
                            else if (win8_win10FileVer.IndexOf("10.0") == 0)
                            {
                                osVersion = "Win10";
                            }
                            else
                            {
                                osVersion = "Win8";
                            }
                            break;
                        case 3:
                            osVersion = "Win8.1";
                            break;
                    }
                    break;
                // Only reached when the process is given the real version number.
                case 10:
                    osVersion = "Win10";
                    break;
            }
            //return osVersion with _32 for 32 bit OS and _64 for 64 bit OS 
            return (osVersion += bits);
        }

        /// <summary>
        /// Gets the minor version of the operating system.
        /// </summary>
        /// <value>
        /// The minor version of the operating system.
        /// </value>
        public int OsVersionVersionMinor
        {
            get
            {
                return Environment.OSVersion.Version.Minor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is 64 bit operating system.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is 64 bit operating system; otherwise, <c>false</c>.
        /// </value>
        public bool Is64BitOperatingSystem
        {
            get
            {
                return Environment.Is64BitOperatingSystem;
            }
        }

        /// <summary>
        /// Gets the service pack.
        /// </summary>
        /// <value>
        /// The service pack.
        /// </value>
        public string ServicePack
        {
            get
            {
                return Environment.OSVersion.ServicePack;
            }
        }

        /// <summary>
        /// Gets the CLR version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public Version Version
        {
            get
            {
                return Environment.Version;
            }
        }

        /// <summary>
        /// Get Windows 10 Version if installed.
        /// </summary>
        /// <returns></returns>
        internal string GetWin10Version()
        {
            // Builds not listed give just the bits suffix, such as "_64", because the label starts
            // empty. For example, build 19042 on 64-bit gives "Win10_20H2_64".
            string win10Version = string.Empty;
            string bits = Is64BitOperatingSystem ? "_64" : "_32";
            long osVerBuild = Environment.OSVersion.Version.Build;
            switch (osVerBuild)
            {
                case 14393:
                    win10Version = "Win10_RS1"; // Anniversary Update
                    break;
                case 15063:
                    win10Version = "Win10_RS2"; // Creators Update
                    break;
                case 16299:
                    win10Version = "Win10_RS3"; // Fall Creators Update
                    break;
                case 17134:
                    win10Version = "Win10_RS4"; // Spring Creators Update
                    break;
                case 17763:
                    win10Version = "Win10_RS5"; // October 2018 Update
                    break;
                case 18362:
                    win10Version = "Win10_19H1"; // May 2019 Update
                    break;
                case 18363:
                    win10Version = "Win10_19H2"; // November 2019 Update
                    break;
                case 19041:
                    win10Version = "Win10_20H1";  // May 2020 Update
                    break;
                case 19042:
                    win10Version = "Win10_20H2";  // October 2020 Update
                    break;
            }
            return (win10Version += bits); // i.e. Win10_{Ver}_XY where XY is the bits of the OS
        }

        /// <summary>
        /// Gets the current directory.
        /// </summary>
        /// <value>
        /// The current directory.
        /// </value>
        public string CurrentDirectory
        {
            get
            {
                return Environment.CurrentDirectory;
            }
        }

        /// <summary>
        /// Gets the operating system version string.
        /// </summary>
        /// <value>
        /// The operating system version string.
        /// </value>
        public string OsVersionString
        {
            get
            {
                return Environment.OSVersion.VersionString;
            }
        }

        /// <summary>
        /// Gets the major revision of the operating system.
        /// </summary>
        /// <value>
        /// The major revision of the operating system.
        /// </value>
        public short OsVersionMajorRevision
        {
            get
            {
                return Environment.OSVersion.Version.MajorRevision;
            }
        }

        /// <summary>
        /// Gets the minor revision of the operating system.
        /// </summary>
        /// <value>
        /// The minor revision of the operating system.
        /// </value>
        public short OsVersionMinorRevision
        {
            get
            {
                return Environment.OSVersion.Version.MinorRevision;
            }
        }

        /// <summary>
        /// Gets the revision of the operating system.
        /// </summary>
        /// <value>
        /// The revision of the operating system.
        /// </value>
        public int OsVersionRevision
        {
            get
            {
                return Environment.OSVersion.Version.Revision;
            }
        }

        /// <summary>
        /// Gets the build of the operating system.
        /// </summary>
        /// <value>
        /// The build of the operating system.
        /// </value>
        public int OsVersionBuild
        {
            get
            {
                return Environment.OSVersion.Version.Build;
            }
        }

        /// <summary>
        /// Gets the platform of the operating system.
        /// </summary>
        /// <value>
        /// The platform of the operating system.
        /// </value>
        public PlatformID OsPlatform
        {
            get
            {
                return Environment.OSVersion.Platform;
            }
        }

        /// <summary>
        /// Gets the two letter region name.
        /// </summary>
        /// <value>
        /// The two letter region name.
        /// </value>
        public string TwoLetterRegionName
        {
            get
            {
                try
                {
                    // RegionInfo throws for neutral cultures and some custom LCIDs. The catch then
                    // falls back to en-US, which yields "US".
                    RegionInfo region = new RegionInfo(CultureInfo.CurrentCulture.LCID);
                    logger.Log(LogLevel.Info, "TwoLetterRegionName: {0}", region);
                    return region.TwoLetterISORegionName;
                }
                catch (Exception ex) // safety code 
                {
                    logger.Log(LogLevel.Error, "Exception in TwoLetterRegionName occurred so changing locale to English: {0}", ex.Message);
                    RegionInfo region = new RegionInfo(new CultureInfo("en-US", false).LCID);
                    logger.Log(LogLevel.Info, "TwoLetterRegionName: {0}", region);
                    return region.TwoLetterISORegionName;
                }                
            }
        }

        /// <summary>
        /// Gets the two letter language name.
        /// </summary>
        /// <value>
        /// The two letter language name.
        /// </value>
        public string TwoLetterLanguageName
        {
            get
            {
                return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            }
        }

        /// <summary>
        /// Gets the framework version.
        /// </summary>
        /// <value>
        /// The framework version.
        /// </value>
        public string DotNetVersion
        {
            get
            {
                return GlobalMethodHandler.GetDontNetVersion();
            }
        }

        /// <summary>
        /// Gets the environment variable.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>Returns Environment variable with respect of name.</returns>
        public string GetEnvironmentVariable(string variableName)
        {
            return Environment.GetEnvironmentVariable(variableName);
        }

        /// <summary>
        /// Gets the folder path.
        /// </summary>
        /// <param name="specialFolder">The special folder.</param>
        /// <returns>Returns path for Environment.SpecialFolder.</returns>
        public string GetFolderPath(Environment.SpecialFolder specialFolder)
        {
            return Environment.GetFolderPath(specialFolder);
        }

        /// <summary>
        /// Gets the data in text format Which is used to get OS description for 8 , 8.1 , 10.
        /// </summary>
        /// <returns></returns>
        private string GetOSVersionbyDllVersion()
        {
            // Returns an empty string when the Windows directory cannot be found. Callers compare
            // prefixes of this text, such as "6.3" or "10.0".
            string strData = string.Empty;
            string strPath = string.Empty;
            // Get Win Directory
            if (GlobalMethodHandler.GetWinDirectoryPath(ref strPath))
            {
                strPath = strPath + "\\System32\\kernel32.dll";
                strData = GlobalMethodHandler.GetFileVersionData(strPath);
            }

            return strData;
        }

        /// <summary>
        /// Gets the os number.
        /// </summary>
        /// <returns></returns>
        public int GetOSNumber()
        {
            // The version is encoded as major * 100 + minor, so 6.1 gives 601 and 10.0 gives 1000.
            // Server editions always give 0.
            int osNum = Environment.OSVersion.Version.Major * 100 + Environment.OSVersion.Version.Minor;
            if (OSProductServerType())
            {
                //skip server
                osNum = 0;
            }

            return osNum;
        }

        /// <summary>
        /// Gets the os number server.
        /// </summary>
        /// <returns></returns>
        public static bool OSProductServerType()
        {
            bool status = false;
            //Check whether OS is Server Or Workstation
            var lValue = GlobalMethodHandler.GetRegValue(Registry.LocalMachine, Constants.REGISTRY_OS_PRODUCT_TYPE, Constants.INSTALLATION_TYPE);
            //null for XP
            if (lValue != null && lValue.ToString().Contains("Server"))
            {
                status = true;
            }

            return status;
        }
    }
}
