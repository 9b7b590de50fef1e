using System;
using HPDiagnosticCoreLib;

namespace BrivoDor.Model
{
    /// <summary>
    /// Details of the chosen printer that ArchiveDeviceInfo saves in the registry before a restart
    /// and restores after it.
    /// </summary>
    [Serializable]
    public class SelectedDeviceInfo
    {
        public DeviceType DeviceType { get; set; }
        public string FriendlyName { get; set; }
        public string DeviceModelName { get; set; }
        public string SerialNumber { get; set; }
        public string ProductNumber { get; set; }
        public string EstimatedWarrantyStatus { get; set; }
        public string CV1Value { get; set; }

        /// <summary>
        /// "Usb" or "Network"; with "Network" the IP address is kept as well.
        /// </summary>
        public string ConnectionType { get; set; }
        public string IPAddress { get; set; }

        /// <summary>
        /// "Yes" when the scan diagnosis was running, else "No".
        /// </summary>
        public string FromScan { get; set; }

        public bool ADFSupport { get; set; }
        public bool CleanPHSupport { get; set; }
        public bool AlignPHSupport { get; set; }
        public bool PQSupport { get; set; }
        public bool PrintDiagSupport { get; set; }
        public bool WebServiceSupport { get; set; }
        public bool WebServiceEnabled { get; set; }
        public bool DeviceStatusSupport { get; set; }
        public bool ResetAvailable { get; set; }
        public bool AuthenticationRequired { get; set; }
        public bool Differentiatedsupported { get; set; }
        public string DeviceWebServiceURL { get; set; }
        public string InternalPrinterServices { get; set; }

        /// <summary>
        /// Network settings of the PC before sharing was turned on, to revert them after the
        /// restart.
        /// </summary>
        public string PreviousNwName { get; set; }
        public string PreviousNC { get; set; }
        public string PreviousND { get; set; }
        public string PreviousFPS { get; set; }
    }
}
