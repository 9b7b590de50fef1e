using System;
using System.IO;
using BrivoDor.Common;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.Model.Helper
{
    /// <summary>
    /// Fixes the macro name GPD issue of large format and small format printers: the driver's
    /// shared macro file (Constants.HP_MACRO_NAME) is missing from the print driver folder, or an
    /// older copy of it is there, so the driver of the chosen printer cannot load its macros.
    /// </summary>
    class HPMacroNameGPDIssueHandler
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// For a large format or small format printer, copies the macro file of its driver package
        /// (the folder of its INF file) into the print driver folder when that folder has none or an
        /// older one. Any failure is logged and leaves the files as they are.
        /// </summary>
        public void FindandFixHPMacroNameGPDIssueifExists()
        {
            try
            {
                IDevice device = SelectedDeviceManager.Instance.SelectedDevice;
                if ((DeviceType.LargeFormat != device.DeviceType && DeviceType.SFP != device.DeviceType) || string.IsNullOrEmpty(device.INFFile))
                {
                    return;
                }

                string packageFile = Path.Combine(Path.GetDirectoryName(device.INFFile), Constants.HP_MACRO_NAME);
                string driverFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "spool", "drivers",
                    Environment.Is64BitOperatingSystem ? "x64" : "W32X86", "3");
                string driverFile = Path.Combine(driverFolder, Constants.HP_MACRO_NAME);

                if (File.Exists(packageFile) && (!File.Exists(driverFile) || File.GetLastWriteTime(driverFile) < File.GetLastWriteTime(packageFile)))
                {
                    File.Copy(packageFile, driverFile, true);
                    logger.Log(LogLevel.Info, "Logging HPMacroNameGPDIssueHandler, {0} copied to {1}", packageFile, driverFile);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Info, "Logging HPMacroNameGPDIssueHandler, exception: {0}", ex.Message);
            }
        }
    }
}
