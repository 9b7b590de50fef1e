using System;
using BrivoDor.Common;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// Tells whether the chosen printer is an office (OPS) printer and whether the printer app
    /// supports it: the printer app is offered (SoftwareOptions) only for a supported printer that
    /// is not an office printer.
    /// </summary>
    class OPSVerifier
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// An office printer is one whose product audience is "Large" (any case); the answer is
        /// recorded in the local context.
        /// </summary>
        public bool IsOpsDevice()
        {
            string audience = SelectedDeviceManager.Instance.SelectedDevice.ProductAudienceInfo;
            bool isOpsDevice = string.Equals(audience, "Large", StringComparison.OrdinalIgnoreCase);
            GlobalDataHandler.AddDataToLocalContext(Constants.DEVICE_OPS, isOpsDevice.ToString());
            logger.Log(LogLevel.Info, "Logging OPSVerifier, Audience={0}, OPS={1}", audience, isOpsDevice);
            return isOpsDevice;
        }

        /// <summary>
        /// The printer app supports printers and multifunction printers, not scanners and not
        /// large format printers.
        /// </summary>
        public bool IsHPSmartSupportedDevice()
        {
            switch (SelectedDeviceManager.Instance.SelectedDevice.DeviceType)
            {
                case DeviceType.Scanner:
                case DeviceType.ScanJet:
                case DeviceType.LargeFormat:
                case DeviceType.SNMPLFP:
                case DeviceType.LFPPitan:
                case DeviceType.LFPRevelle:
                    return false;
                default:
                    return true;
            }
        }
    }
}
