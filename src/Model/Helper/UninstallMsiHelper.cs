using System;
using System.Diagnostics;
using System.IO;
using BrivoDor.Common;
using HPDiagnosticCoreLib;
using Microsoft.Win32;
using NLog;

namespace BrivoDor.Model.Helper
{
    /// <summary>
    /// Removes the printer software installed as a Windows Installer package: the installed
    /// product whose ModelName matches the printer is removed with msiexec.
    /// </summary>
    internal static class UninstallMsiHelper
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// msiexec exit codes: success, success that needs a restart, and the user cancelled.
        /// </summary>
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
        private const int ERROR_INSTALL_USEREXIT = 1602;

        /// <summary>
        /// Finds the printer's package and removes it.
        /// </summary>
        /// <param name="device">The printer whose software is removed.</param>
        /// <param name="userAborted">Set when the user cancelled the removal.</param>
        /// <returns>True when the package was removed.</returns>
        public static bool UninstallHelper(IDevice device, ref bool userAborted)
        {
            string productCode = FindProductCode(device.ModelName);
            if (string.IsNullOrEmpty(productCode))
            {
                logger.Log(LogLevel.Info, "UninstallMsiHelper: no package for {0}", device.ModelName);
                return false;
            }

            try
            {
                string msiExecPath = Path.Combine(Environment.SystemDirectory, "msiexec.exe");
                logger.Log(LogLevel.Info, "UninstallMsiHelper: removing {0}", productCode);
                using (Process process = Process.Start(msiExecPath, "/x " + productCode + " /qb"))
                {
                    process.WaitForExit();
                    userAborted = process.ExitCode == ERROR_INSTALL_USEREXIT;
                    return process.ExitCode == ERROR_SUCCESS || process.ExitCode == ERROR_SUCCESS_REBOOT_REQUIRED;
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "UninstallMsiHelper: {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Product code (the Uninstall subkey name) of the Windows Installer package whose
        /// ModelName value is part of the printer's model name; null when there is none.
        /// </summary>
        private static string FindProductCode(string modelName)
        {
            if (string.IsNullOrEmpty(modelName))
            {
                return null;
            }
            RegistryKey uninstallKey = GlobalMethodHandler.CheckForRegistrySubKey(Registry.LocalMachine, Constants.REGISTRY_UNINSTALL);
            if (uninstallKey == null)
            {
                return null;
            }
            foreach (string productCode in uninstallKey.GetSubKeyNames())
            {
                RegistryKey productKey = uninstallKey.OpenSubKey(productCode);
                object windowsInstaller = productKey.GetValue("WindowsInstaller");
                object packageModel = productKey.GetValue(Constants.MSI_PROPERTY_MODEL);
                if (windowsInstaller != null && Convert.ToInt32(windowsInstaller) == 1
                    && packageModel != null && !string.IsNullOrEmpty(packageModel.ToString())
                    && modelName.Contains(packageModel.ToString()))
                {
                    return productCode;
                }
            }
            return null;
        }
    }
}
