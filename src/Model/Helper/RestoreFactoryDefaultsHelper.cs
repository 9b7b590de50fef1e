using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using NLog;

namespace BrivoDor.Model.Helper
{
    /// <summary>
    /// Decides whether the chosen printer is one of the models whose setup issue is fixed by
    /// restoring its factory defaults, and records the firmware facts that choose the reset the
    /// RestoreFactoryDefaults screen offers.
    /// </summary>
    class RestoreFactoryDefaultsHelper
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// True for a printer not yet installed on this computer whose product id or product
        /// number is in the factory reset lists (Constants.ProcutId_FactoryReset and
        /// ProcutNumbers_FactoryReset, the models with the newer firmware) or in the 3M lists. Sets
        /// GlobalDataHandler.IsDeviceHasAppoloFW for the first and, for a 3M model, records its
        /// firmware version and sets GlobalDataHandler.IsFWVersionVR3OrLess from it.
        /// </summary>
        public async Task<bool> IsDeviceRequiredResetFactoryDefaults(HPDevice hpDevice)
        {
            bool isResetRequired = false;
            await Task.Run(() =>
            {
                ISelectedDeviceManager selectedDeviceManager = SelectedDeviceManager.Instance;
                string pid = selectedDeviceManager.SelectedDevice.PID.ToUpper();
                string productNumber = hpDevice.ProductNumber.ToUpper();

                GlobalDataHandler.IsDeviceHasAppoloFW = Constants.ProcutId_FactoryReset.Contains(pid)
                    || Constants.ProcutNumbers_FactoryReset.Contains(productNumber);
                bool is3MDevice = Constants.ProcutID3M.Contains(pid) || Constants.ProcutNumbers3M.Contains(productNumber);

                GlobalDataHandler.IsFWVersionVR3OrLess = false;
                if (is3MDevice && selectedDeviceManager.GetAdvancedPrinterData() && selectedDeviceManager.PrinterData != null)
                {
                    string firmwareVersion = selectedDeviceManager.PrinterData.FirmwareVersion ?? string.Empty;
                    GlobalDataHandler.AddDataToLocalContext(Constants.FIRMWARE_VERSION_3M, firmwareVersion);
                    // "VR" and its number in the version, e.g. "VR3" in "TMP1FN2245VR3": 3 or less
                    // still allows the cold reset.
                    Match revision = Regex.Match(firmwareVersion.ToUpper(), @"VR(\d+)");
                    GlobalDataHandler.IsFWVersionVR3OrLess = revision.Success && int.Parse(revision.Groups[1].Value) <= 3;
                }

                isResetRequired = !hpDevice.Installed && (is3MDevice || GlobalDataHandler.IsDeviceHasAppoloFW);
                logger.Log(LogLevel.Info, "Logging RestoreFactoryDefaultsHelper, PID={0}, ProductNumber={1}, 3M={2}, AppoloFW={3}, VR3OrLess={4}, ResetRequired={5}",
                    pid, productNumber, is3MDevice, GlobalDataHandler.IsDeviceHasAppoloFW, GlobalDataHandler.IsFWVersionVR3OrLess, isResetRequired);
            });

            GlobalDataHandler.AddDataToLocalContext(Constants.RESET_FACTORY_DEFAULT_REQUIRED, isResetRequired.ToString());
            return isResetRequired;
        }
    }
}
