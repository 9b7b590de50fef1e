// Stand-in for the device library's hardware diagnostic core: queries answer from the simulated printer, actions are recorded on it.
using System.IO;

namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// Queries and actions on a printer's hardware. Failures are thrown as exceptions whose message carries
    /// the error code in parentheses.
    /// </summary>
    public interface IHardwareDiagnosticCore
    {
        /// <summary>Gets whether a binary file is trusted.</summary>
        bool IsBinaryTrusted(string filePath);
        /// <summary>Gets advanced printer data.</summary>
        IPrinterData GetAdvancedPrinterData(IDevice device, AdvInfoActionType action);
        /// <summary>Gets the supplies.</summary>
        IPenInfoCollection GetMarkingAgentInfo(IDevice device, PenInfoActionType action);
        /// <summary>Gets what the printer supports.</summary>
        IPrinterService GetPrinterServices(IDevice device);
        /// <summary>Gets what the current printer supports (an <see cref="IPrinterService"/>), signing in to its web server.</summary>
        object GetPrinterServicesForProtectedDevice(string user, string password);
        /// <summary>Gets the web-services state (an <see cref="IEPrintDetails"/>).</summary>
        object GetEPrinterData(IDevice device, string user, string password);
        /// <summary>Gets the firmware state.</summary>
        IAZNPPrinterFirmwareData GetAZNPFirmwareDetails(IDevice device);
        /// <summary>Upgrades the current printer's firmware and returns its firmware state (an <see cref="IAZNPPrinterFirmwareData"/>).</summary>
        object PerformAZNPFWUpgrade();
        /// <summary>Gets whether the credentials open the printer's web server.</summary>
        bool GetDeviceCredentialStatus(IDevice device, string user, string password, string webServiceUrl);
        /// <summary>Reads an XML resource of the printer.</summary>
        void GetDeviceXml(string resourcePath, IDevice device, out string xml);
        /// <summary>Writes an XML resource of the printer.</summary>
        void SetDeviceXml(string resourcePath, IDevice device, string xml, out bool success, string user, string password);
        /// <summary>Gets the ink subscription status.</summary>
        void GetInstantInkSubscription(IDevice device, out string status);
        /// <summary>Gets whether the current printer supports CDM.</summary>
        void IsDeviceCDMSupported(out bool supported);
        /// <summary>Gets the current printer's CDM firmware-update status.</summary>
        void GetCDMFirmwareUpdateStatus(out string status);
        /// <summary>Prints a page.</summary>
        void PrintTestPage(IDevice device, PrintPageType page, string user, string password);
        /// <summary>Cleans or aligns the print heads.</summary>
        void InvokePrinterService(IDevice device, PrinterServiceActionType action, string user, string password);
        /// <summary>Resets the printer.</summary>
        void InokeDeviceReset(IDevice device, RESETTYPE type, string user, string password);
        /// <summary>Turns on eSCL scanning.</summary>
        void EnableESCL(IDevice device, string user, string password);
        /// <summary>Sets the current printer's web-server password.</summary>
        void SetEWSPasswordofAZNP(string user, string password);
        /// <summary>Turns on automatic firmware updates of the current printer.</summary>
        void SetAutoFirmwareUpdateOnforAZNP();
        /// <summary>Locks or unlocks firmware updates of the current printer.</summary>
        void SetUpdateLockState(bool enable);
        /// <summary>Downloads the current printer's firmware update.</summary>
        void DownloadAZNPFWUpdateFile();
        /// <summary>Removes the downloaded firmware update.</summary>
        void ClearAZNPFWUpgradeResources();
        /// <summary>Selects the (USB) printer with this product id for the calls below.</summary>
        void SetCurrentDevice(string pid);
        /// <summary>Gets whether the current printer has Wi-Fi.</summary>
        bool IsWifiSupported();
        /// <summary>Gets whether the printer supports 5 GHz Wi-Fi.</summary>
        bool IsPrinterSupport5GhzFrequency(string pid);
        /// <summary>Turns on the current printer's 5 GHz radio.</summary>
        bool CheckandTurnON5GhzRadio();
        /// <summary>Passes the Wi-Fi settings given with SetWifiConfiguration, else the PC's, to the current printer over USB.</summary>
        bool PerformUSBSOW();
        /// <summary>Gets whether the current printer holds Wi-Fi settings.</summary>
        bool VerifyWifiSettingsOfPrinter();
        /// <summary>Gets the current printer's MAC address.</summary>
        string GetMacAddressFromPrinter();
        /// <summary>Gets whether the current printer's Ethernet cable is connected.</summary>
        void IsEthernetConnected(out bool connected);
        /// <summary>Gets the current printer's IP address.</summary>
        void GetIPAddress(out string ip);
        /// <summary>Gets whether the current printer supports LEDM.</summary>
        void IsLEDMSupported(out bool supported);
        /// <summary>Gives the current printer Wi-Fi settings.</summary>
        void SetWifiConfiguration(string ssid, string key, string networkType, string securityType);
        /// <summary>Gets the current printer's VSA code.</summary>
        int GetVSAcode();
    }

    /// <summary>
    /// Hardware queries and actions on the simulated printers.
    /// </summary>
    public class CoHardwareDiagnosticCoreClass : IHardwareDiagnosticCore
    {
        public bool IsBinaryTrusted(string filePath)
        {
            Simulator.Check(nameof(IsBinaryTrusted));
            return File.Exists(filePath);
        }

        public IPrinterData GetAdvancedPrinterData(IDevice device, AdvInfoActionType action)
        {
            Simulator.Check(nameof(GetAdvancedPrinterData), action);
            return Simulator.Use(device).PrinterData;
        }

        public IPenInfoCollection GetMarkingAgentInfo(IDevice device, PenInfoActionType action)
        {
            Simulator.Check(nameof(GetMarkingAgentInfo), action);
            return new PenInfoCollectionClass(Simulator.Use(device).Supplies);
        }

        public IPrinterService GetPrinterServices(IDevice device)
        {
            Simulator.Check(nameof(GetPrinterServices));
            return Simulator.Use(device).Services;
        }

        public object GetPrinterServicesForProtectedDevice(string user, string password)
        {
            Simulator.Check(nameof(GetPrinterServicesForProtectedDevice));
            DeviceClass printer = Simulator.CurrentOrFirst();
            // Other credentials get none, which the caller checks for (it has no catch).
            return user == printer.UserName && password == printer.Password ? printer.Services : null;
        }

        public object GetEPrinterData(IDevice device, string user, string password)
        {
            Simulator.Check(nameof(GetEPrinterData));
            return Simulator.Use(device).EPrint;
        }

        public IAZNPPrinterFirmwareData GetAZNPFirmwareDetails(IDevice device)
        {
            Simulator.Check(nameof(GetAZNPFirmwareDetails));
            return Simulator.Use(device).Firmware;
        }

        public object PerformAZNPFWUpgrade()
        {
            DeviceClass device = Simulator.CurrentOrFirst();
            Simulator.Act(device, nameof(PerformAZNPFWUpgrade));
            return device.Firmware;
        }

        public bool GetDeviceCredentialStatus(IDevice device, string user, string password, string webServiceUrl)
        {
            Simulator.Check(nameof(GetDeviceCredentialStatus));
            DeviceClass printer = Simulator.Use(device);
            return user == printer.UserName && password == printer.Password;
        }

        public void GetDeviceXml(string resourcePath, IDevice device, out string xml)
        {
            Simulator.Check(nameof(GetDeviceXml), resourcePath);
            string found;
            xml = Simulator.Use(device).Xml.TryGetValue(resourcePath, out found) ? found : string.Empty;
        }

        public void SetDeviceXml(string resourcePath, IDevice device, string xml, out bool success, string user, string password)
        {
            DeviceClass printer = Simulator.Use(device);
            Simulator.Act(printer, nameof(SetDeviceXml), resourcePath);
            printer.Xml[resourcePath] = xml;
            success = true;
        }

        public void GetInstantInkSubscription(IDevice device, out string status)
        {
            Simulator.Check(nameof(GetInstantInkSubscription));
            status = Simulator.Use(device).InstantInkStatus;
        }

        public void IsDeviceCDMSupported(out bool supported)
        {
            Simulator.Check(nameof(IsDeviceCDMSupported));
            supported = Simulator.CurrentOrFirst().CDMSupported;
        }

        public void GetCDMFirmwareUpdateStatus(out string status)
        {
            Simulator.Check(nameof(GetCDMFirmwareUpdateStatus));
            status = Simulator.CurrentOrFirst().CDMFirmwareUpdateStatus;
        }

        public void PrintTestPage(IDevice device, PrintPageType page, string user, string password)
        {
            Simulator.Act(Simulator.Use(device), nameof(PrintTestPage), page);
        }

        public void InvokePrinterService(IDevice device, PrinterServiceActionType action, string user, string password)
        {
            Simulator.Act(SignIn(Simulator.Use(device), nameof(InvokePrinterService), user, password), nameof(InvokePrinterService), action);
        }

        public void InokeDeviceReset(IDevice device, RESETTYPE type, string user, string password)
        {
            Simulator.Act(SignIn(Simulator.Use(device), nameof(InokeDeviceReset), user, password), nameof(InokeDeviceReset), type);
        }

        /// <summary>
        /// Signs in to a printer that has a password: fails with the invalid-credentials code (1005) when the
        /// user name and password are not the printer's.
        /// </summary>
        private static DeviceClass SignIn(DeviceClass printer, string method, string user, string password)
        {
            if (!string.IsNullOrEmpty(printer.Password) && (user != printer.UserName || password != printer.Password))
            {
                throw new System.Exception(method + " failed (1005)");
            }
            return printer;
        }

        public void EnableESCL(IDevice device, string user, string password)
        {
            Simulator.Act(Simulator.Use(device), nameof(EnableESCL));
        }

        public void SetEWSPasswordofAZNP(string user, string password)
        {
            Simulator.Act(Simulator.CurrentOrFirst(), nameof(SetEWSPasswordofAZNP));
        }

        public void SetAutoFirmwareUpdateOnforAZNP()
        {
            Simulator.Act(Simulator.CurrentOrFirst(), nameof(SetAutoFirmwareUpdateOnforAZNP));
        }

        public void SetUpdateLockState(bool enable)
        {
            Simulator.Act(Simulator.CurrentOrFirst(), nameof(SetUpdateLockState), enable);
        }

        public void DownloadAZNPFWUpdateFile()
        {
            Simulator.Act(Simulator.CurrentOrFirst(), nameof(DownloadAZNPFWUpdateFile));
        }

        public void ClearAZNPFWUpgradeResources()
        {
            Simulator.Act(Simulator.CurrentOrFirst(), nameof(ClearAZNPFWUpgradeResources));
        }

        public void SetCurrentDevice(string pid)
        {
            Simulator.Check(nameof(SetCurrentDevice));
            Simulator.Current = Simulator.Printers.Find(p => p.PID == pid) ?? throw new System.InvalidOperationException("No printer " + pid);
        }

        public bool IsWifiSupported()
        {
            Simulator.Check(nameof(IsWifiSupported));
            return Simulator.CurrentOrFirst().WifiSupported;
        }

        public bool IsPrinterSupport5GhzFrequency(string pid)
        {
            Simulator.Check(nameof(IsPrinterSupport5GhzFrequency));
            return Simulator.CurrentOrFirst().Supports5Ghz;
        }

        public bool CheckandTurnON5GhzRadio()
        {
            DeviceClass device = Simulator.CurrentOrFirst();
            Simulator.Act(device, nameof(CheckandTurnON5GhzRadio));
            return device.Supports5Ghz;
        }

        public bool PerformUSBSOW()
        {
            DeviceClass device = Simulator.CurrentOrFirst();
            Simulator.Act(device, nameof(PerformUSBSOW));
            device.WifiSsid = device.WifiSsid ?? Simulator.ActiveWifi?.SSID;
            return device.WifiSsid != null;
        }

        public bool VerifyWifiSettingsOfPrinter()
        {
            Simulator.Check(nameof(VerifyWifiSettingsOfPrinter));
            return !string.IsNullOrEmpty(Simulator.CurrentOrFirst().WifiSsid);
        }

        public string GetMacAddressFromPrinter()
        {
            Simulator.Check(nameof(GetMacAddressFromPrinter));
            return Simulator.CurrentOrFirst().MAC;
        }

        public void IsEthernetConnected(out bool connected)
        {
            Simulator.Check(nameof(IsEthernetConnected));
            connected = Simulator.CurrentOrFirst().EthernetConnected;
        }

        public void GetIPAddress(out string ip)
        {
            Simulator.Check(nameof(GetIPAddress));
            ip = Simulator.CurrentOrFirst().IPAddress;
        }

        public void IsLEDMSupported(out bool supported)
        {
            Simulator.Check(nameof(IsLEDMSupported));
            supported = Simulator.CurrentOrFirst().LEDMSupported;
        }

        public void SetWifiConfiguration(string ssid, string key, string networkType, string securityType)
        {
            DeviceClass device = Simulator.CurrentOrFirst();
            Simulator.Act(device, nameof(SetWifiConfiguration), ssid);
            device.WifiSsid = ssid;
        }

        public int GetVSAcode()
        {
            Simulator.Check(nameof(GetVSAcode));
            return Simulator.CurrentOrFirst().VSACode;
        }
    }
}
