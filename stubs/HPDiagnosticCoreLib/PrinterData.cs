// Stand-in for the device library's printer data objects (printer data, supplies, services, ePrint, firmware): plain state a test fills in.
using System.Collections.Generic;

namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// Advanced data a printer reports.
    /// </summary>
    public interface IPrinterData
    {
        /// <summary>Gets the estimated warranty status.</summary>
        string EstWarrantyStatus { get; }
        /// <summary>Gets the printer's CV1 value.</summary>
        string PrinterCV1 { get; }
        /// <summary>Gets the serial number.</summary>
        string SerialNumber { get; }
        /// <summary>Gets the firmware version.</summary>
        string FirmwareVersion { get; }
        /// <summary>Gets the software version.</summary>
        string SoftwareVersion { get; }
        /// <summary>Gets the model name.</summary>
        string ModelName { get; }
        /// <summary>Gets the product number.</summary>
        string ProductNumber { get; }
        /// <summary>Gets the service id.</summary>
        string ServiceID { get; }
        /// <summary>Gets the page count.</summary>
        string PageCount { get; }
        /// <summary>Gets the date the printer was first used.</summary>
        string BornDate { get; }
        /// <summary>Gets the MAC address.</summary>
        string MACAddress { get; }
        /// <summary>Gets the make and model family.</summary>
        string MakeAndModelFamily { get; }
        /// <summary>Gets the printer's time stamp.</summary>
        string TimeStamp { get; }
        /// <summary>Gets the print-head health.</summary>
        string PrintHeadHealth { get; }
        /// <summary>Gets the print-head number.</summary>
        string PrintHeadNumber { get; }
        /// <summary>Gets the print-head install date.</summary>
        string PrintHeadInstallDate { get; }
        /// <summary>Gets the print-head warranty.</summary>
        string PrintHeadWarranty { get; }
        /// <summary>Gets the printer driver version.</summary>
        string PrinterDriverVersion { get; }
        /// <summary>Gets the printer's CMAV value.</summary>
        string PrinterCMAV { get; }
        /// <summary>Gets the printer's CHMAV value.</summary>
        string PrinterCHMAV { get; }
        /// <summary>Gets the printer's MASL value.</summary>
        string PrinterMASL { get; }
    }

    /// <summary>
    /// Advanced printer data of a simulated printer.
    /// </summary>
    public class PrinterDataClass : IPrinterData
    {
        public string EstWarrantyStatus { get; set; }
        public string PrinterCV1 { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public string SoftwareVersion { get; set; }
        public string ModelName { get; set; }
        public string ProductNumber { get; set; }
        public string ServiceID { get; set; }
        public string PageCount { get; set; }
        public string BornDate { get; set; }
        public string MACAddress { get; set; }
        public string MakeAndModelFamily { get; set; }
        public string TimeStamp { get; set; }
        public string PrintHeadHealth { get; set; }
        public string PrintHeadNumber { get; set; }
        public string PrintHeadInstallDate { get; set; }
        public string PrintHeadWarranty { get; set; }
        public string PrinterDriverVersion { get; set; }
        public string PrinterCMAV { get; set; }
        public string PrinterCHMAV { get; set; }
        public string PrinterMASL { get; set; }
    }

    /// <summary>
    /// One supply (cartridge) of a printer.
    /// </summary>
    public interface IPenInfo
    {
        /// <summary>Gets the colour name (RGB text for large-format printers).</summary>
        string ColorLabel { get; }
        /// <summary>Gets the remaining level in percent, as text.</summary>
        string PercentageLevelRemaining { get; }
        /// <summary>Gets the supply state.</summary>
        string PenState { get; }
        /// <summary>Gets the brand.</summary>
        string Brand { get; }
        /// <summary>Gets the cartridge number.</summary>
        string CartridgeNo { get; }
        /// <summary>Gets the cartridge region.</summary>
        string CartridgeRegion { get; }
        /// <summary>Gets the cartridge use.</summary>
        string CartridgeUse { get; }
        /// <summary>Gets the printer region.</summary>
        string PrinterRegion { get; }
        /// <summary>Gets the supply serial number.</summary>
        string SerialNo { get; }
        /// <summary>Gets the install date.</summary>
        string InstallDate { get; }
        /// <summary>Gets the date last used.</summary>
        string LastUsedDate { get; }
        /// <summary>Gets the warranty end.</summary>
        string WarrantyEnds { get; }
        /// <summary>Gets the ink drop count.</summary>
        string InkDropCount { get; }
    }

    /// <summary>
    /// One supply of a simulated printer.
    /// </summary>
    public class PenInfoClass : IPenInfo
    {
        public string ColorLabel { get; set; }
        public string PercentageLevelRemaining { get; set; }
        public string PenState { get; set; }
        public string Brand { get; set; }
        public string CartridgeNo { get; set; }
        public string CartridgeRegion { get; set; }
        public string CartridgeUse { get; set; }
        public string PrinterRegion { get; set; }
        public string SerialNo { get; set; }
        public string InstallDate { get; set; }
        public string LastUsedDate { get; set; }
        public string WarrantyEnds { get; set; }
        public string InkDropCount { get; set; }
    }

    /// <summary>
    /// The supplies of a printer, 1-based.
    /// </summary>
    public interface IPenInfoCollection
    {
        /// <summary>Gets the number of supplies.</summary>
        int Count { get; }
        /// <summary>Gets the supply at a 1-based index.</summary>
        IPenInfo this[int index] { get; }
    }

    /// <summary>
    /// The supplies of a simulated printer, 1-based.
    /// </summary>
    public class PenInfoCollectionClass : IPenInfoCollection
    {
        private readonly List<PenInfoClass> pens;

        internal PenInfoCollectionClass(List<PenInfoClass> pens)
        {
            this.pens = new List<PenInfoClass>(pens);
        }

        public int Count => pens.Count;

        public IPenInfo this[int index] => pens[index - 1];
    }

    /// <summary>
    /// What a printer supports.
    /// </summary>
    public interface IPrinterService
    {
        /// <summary>Gets whether the printer has a document feeder.</summary>
        bool ADFSupported { get; }
        /// <summary>Gets whether web services are available.</summary>
        bool WebServiceAvailable { get; }
        /// <summary>Gets whether the printer reports its status.</summary>
        bool DeviceStatusSupported { get; }
        /// <summary>Gets whether a print-quality page is supported.</summary>
        bool PQSupported { get; }
        /// <summary>Gets whether print diagnosis is supported.</summary>
        bool PrintDiagSupport { get; }
        /// <summary>Gets whether print-head alignment is supported.</summary>
        bool AlignPrintHeadSupported { get; }
        /// <summary>Gets whether print-head cleaning is supported.</summary>
        bool CleanPrintHeadSupported { get; }
        /// <summary>Gets whether LEDM is supported.</summary>
        bool LEDMSupported { get; }
        /// <summary>Gets the internal test pages, as a keyword list ("demoPage;usagepage;…").</summary>
        string InternalPrintServices { get; }
        /// <summary>Gets whether the printer's web server asks for credentials.</summary>
        bool AuthenticationRequired { get; }
        /// <summary>Gets whether a reset is available.</summary>
        bool ResetAvailable { get; }
        /// <summary>Gets whether a hardware reset is supported.</summary>
        bool HardwareResetSupported { get; }
        /// <summary>Gets whether web services are on.</summary>
        bool WebServiceEnabled { get; }
        /// <summary>Gets the printer's web-service URL.</summary>
        string DeviceWebServiceURL { get; }
        /// <summary>Gets whether eSCL scanning is supported.</summary>
        bool ESCLSupported { get; }
        /// <summary>Gets whether eSCL scanning is on.</summary>
        bool ESCLEnabled { get; }
        /// <summary>Gets whether fax is supported.</summary>
        bool FaxSupported { get; }
        /// <summary>Gets whether the printer is of the second generation.</summary>
        bool DeviceGen2 { get; }
        /// <summary>Gets whether a factory reset is supported.</summary>
        bool ResetToFactoryDefault { get; }
        /// <summary>Gets whether a cold reset is supported.</summary>
        bool ResetToColdReset { get; }
    }

    /// <summary>
    /// What a simulated printer supports.
    /// </summary>
    public class PrinterServiceClass : IPrinterService
    {
        public bool ADFSupported { get; set; }
        public bool WebServiceAvailable { get; set; }
        public bool DeviceStatusSupported { get; set; }
        public bool PQSupported { get; set; }
        public bool PrintDiagSupport { get; set; }
        public bool AlignPrintHeadSupported { get; set; }
        public bool CleanPrintHeadSupported { get; set; }
        public bool LEDMSupported { get; set; }
        public string InternalPrintServices { get; set; }
        public bool AuthenticationRequired { get; set; }
        public bool ResetAvailable { get; set; }
        public bool HardwareResetSupported { get; set; }
        public bool WebServiceEnabled { get; set; }
        public string DeviceWebServiceURL { get; set; }
        public bool ESCLSupported { get; set; }
        public bool ESCLEnabled { get; set; }
        public bool FaxSupported { get; set; }
        public bool DeviceGen2 { get; set; }
        public bool ResetToFactoryDefault { get; set; }
        public bool ResetToColdReset { get; set; }
    }

    /// <summary>
    /// Web-services (ePrint) state of a printer.
    /// </summary>
    public interface IEPrintDetails
    {
        /// <summary>Gets the e-mail service state.</summary>
        string EmailServicestate { get; }
        /// <summary>Gets the XMPP connection state.</summary>
        string XMPPConnectionState { get; }
        /// <summary>Gets the printer's proxy settings.</summary>
        string PrinterProxySettings { get; }
        /// <summary>Gets the SIP service state.</summary>
        string SipServicestate { get; }
        /// <summary>Gets the mobile-apps service state.</summary>
        string MobileAppsServicestate { get; }
        /// <summary>Gets the reason of the state.</summary>
        string Reason { get; }
        /// <summary>Gets the printer's internet connection state.</summary>
        string PrinterInternetConnection { get; }
        /// <summary>Gets the ink subscription state.</summary>
        string InstantInk { get; }
        /// <summary>Gets the registration state.</summary>
        string RegistrationState { get; }
        /// <summary>Gets the printer's e-mail address.</summary>
        string PrinterEmailAddr { get; }
    }

    /// <summary>
    /// Web-services (ePrint) state of a simulated printer.
    /// </summary>
    public class EPrintDetailsClass : IEPrintDetails
    {
        public string EmailServicestate { get; set; }
        public string XMPPConnectionState { get; set; } = string.Empty;
        public string PrinterProxySettings { get; set; }
        public string SipServicestate { get; set; }
        public string MobileAppsServicestate { get; set; }
        public string Reason { get; set; }
        public string PrinterInternetConnection { get; set; } = string.Empty;
        public string InstantInk { get; set; } = string.Empty;
        public string RegistrationState { get; set; } = string.Empty;
        public string PrinterEmailAddr { get; set; }
    }

    /// <summary>
    /// Firmware state of a printer.
    /// </summary>
    public interface IAZNPPrinterFirmwareData
    {
        /// <summary>Gets the date code of the installed firmware.</summary>
        string AZNPOldFWDateCode { get; }
        /// <summary>Gets the firmware version.</summary>
        string AZNPFWVersion { get; }
        /// <summary>Gets the date code of the new firmware.</summary>
        string AZNPNewFWDateCode { get; }
        /// <summary>Gets whether a firmware update is required.</summary>
        bool AZNPFWUpdateRequired { get; }
        /// <summary>Gets whether the web-server password must be set.</summary>
        bool AZNPEWSPasswordRequired { get; }
        /// <summary>Gets whether automatic firmware updates are on.</summary>
        bool AZNPAutoFWUpdateOn { get; }
        /// <summary>Gets whether firmware updates are locked.</summary>
        bool AZNPUpdateLockState { get; }
    }

    /// <summary>
    /// Firmware state of a simulated printer.
    /// </summary>
    public class AZNPPrinterFirmwareDataClass : IAZNPPrinterFirmwareData
    {
        public string AZNPOldFWDateCode { get; set; }
        public string AZNPFWVersion { get; set; }
        public string AZNPNewFWDateCode { get; set; }
        public bool AZNPFWUpdateRequired { get; set; }
        public bool AZNPEWSPasswordRequired { get; set; }
        public bool AZNPAutoFWUpdateOn { get; set; }
        public bool AZNPUpdateLockState { get; set; }
    }
}
