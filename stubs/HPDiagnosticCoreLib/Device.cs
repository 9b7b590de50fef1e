// Stand-in for the device library's device object and printer enumeration: simulated printers held in memory, found in the background.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// A device as the library describes it.
    /// </summary>
    public interface IDevice
    {
        /// <summary>Gets the print queue name.</summary>
        string FriendlyName { get; }
        /// <summary>Gets the model name.</summary>
        string ModelName { get; }
        /// <summary>Gets the model name the device reports.</summary>
        string DeviceModelName { get; }
        /// <summary>Gets the model name WSD reports.</summary>
        string WSDModelName { get; }
        /// <summary>Gets the model name the software lookup reports.</summary>
        string SWLSModelName { get; }
        /// <summary>Gets or sets the kind of device.</summary>
        DeviceType DeviceType { get; set; }
        /// <summary>Gets how the device is connected.</summary>
        DeviceConnectionType DeviceConnectionType { get; }
        /// <summary>Gets what the device does.</summary>
        DeviceFunctionType DeviceFunctionType { get; }
        /// <summary>Gets or sets the IP address.</summary>
        string IPAddress { get; set; }
        /// <summary>Gets the port name.</summary>
        string Port { get; }
        /// <summary>Gets the product id.</summary>
        string PID { get; }
        /// <summary>Gets the product number.</summary>
        string ProductNumber { get; }
        /// <summary>Gets the serial number.</summary>
        string SerialNumber { get; }
        /// <summary>Gets the hardware id.</summary>
        string HardwareID { get; }
        /// <summary>Gets the device instance id.</summary>
        string InstanceID { get; }
        /// <summary>Gets the driver name.</summary>
        string Driver { get; }
        /// <summary>Gets the driver version.</summary>
        string DriverVersion { get; }
        /// <summary>Gets the driver's INF file.</summary>
        string INFFile { get; }
        /// <summary>Gets the device description.</summary>
        string DeviceDesc { get; }
        /// <summary>Gets the MAC address.</summary>
        string MAC { get; }
        /// <summary>Gets whether the device answers.</summary>
        bool Connected { get; }
        /// <summary>Gets whether the device is installed on the PC.</summary>
        bool Installed { get; }
        /// <summary>Gets whether the device is a WSD device.</summary>
        bool WsdDevice { get; }
        /// <summary>Gets the network name saved before sharing was turned on.</summary>
        string NetworkName { get; }
        /// <summary>Gets the network-category value saved before sharing was turned on.</summary>
        string PreviousNC { get; }
        /// <summary>Gets the network-discovery value saved before sharing was turned on.</summary>
        string PreviousND { get; }
        /// <summary>Gets the file-and-printer-sharing value saved before sharing was turned on.</summary>
        string PreviousFPS { get; }
        /// <summary>Gets the product audience ("Large", …).</summary>
        string ProductAudienceInfo { get; }
        /// <summary>Gets the product line.</summary>
        string ProductLine { get; }
        /// <summary>Gets the country and region name.</summary>
        string CountryAndRegionName { get; }
        /// <summary>Gets the product name the product data service reports.</summary>
        string ProductNameOIDbyPDS { get; }
        /// <summary>Gets the product series the product data service reports.</summary>
        string ProductSeriesOIDbyPDS { get; }
        /// <summary>Gets the function type the software lookup reports.</summary>
        string SWLSFunctionType { get; }
        /// <summary>Gets the solution type the software lookup reports.</summary>
        string SWLSSolutionType { get; }
        /// <summary>Gets the updater download URL the software lookup reports.</summary>
        string SWLSHPUDownloadURL { get; }
        /// <summary>Gets the updater minimum version the software lookup reports.</summary>
        string SWLSHPUMinVersion { get; }
        /// <summary>Sets the large-format download URL.</summary>
        string LFPDownloadURL { set; }

        /// <summary>Reads the device's identity over the given port or IP address.</summary>
        void GetDeviceDerivative(string portOrIp);
        /// <summary>Asks the product data service about the device.</summary>
        void QueryPDS(string url);
        /// <summary>Asks the software lookup service about the device.</summary>
        void QuerySWLS(string url);
        /// <summary>Asks the software lookup service about the updater for the device.</summary>
        void QuerySWLSForHPU(string url);
        /// <summary>Gets the settings (an <see cref="INetworkSettings"/>) of the PC network the device is reached over.</summary>
        object GetNetworkSettings();
    }

    /// <summary>
    /// A simulated printer: the <see cref="IDevice"/> the program sees, with settable state and the list of
    /// actions the program asked of it.
    /// </summary>
    public class DeviceClass : IDevice
    {
        public string FriendlyName { get; set; }
        public string ModelName { get; set; }
        public string DeviceModelName { get; set; }
        public string WSDModelName { get; set; }
        public string SWLSModelName { get; set; }
        public DeviceType DeviceType { get; set; }
        public DeviceConnectionType DeviceConnectionType { get; set; }
        public DeviceFunctionType DeviceFunctionType { get; set; }
        public string IPAddress { get; set; }
        public string Port { get; set; }
        public string PID { get; set; }
        public string ProductNumber { get; set; }
        public string SerialNumber { get; set; }
        public string HardwareID { get; set; }
        public string InstanceID { get; set; }
        public string Driver { get; set; }
        public string DriverVersion { get; set; }
        public string INFFile { get; set; }
        public string DeviceDesc { get; set; }
        public string MAC { get; set; }
        public bool Connected { get; set; }
        public bool Installed { get; set; }
        public bool WsdDevice { get; set; }
        public string NetworkName { get; set; }
        public string PreviousNC { get; set; }
        public string PreviousND { get; set; }
        public string PreviousFPS { get; set; }
        public string ProductAudienceInfo { get; set; }
        public string ProductLine { get; set; }
        public string CountryAndRegionName { get; set; }
        public string ProductNameOIDbyPDS { get; set; } = string.Empty;
        public string ProductSeriesOIDbyPDS { get; set; } = string.Empty;
        public string SWLSFunctionType { get; set; }
        public string SWLSSolutionType { get; set; }
        public string SWLSHPUDownloadURL { get; set; }
        public string SWLSHPUMinVersion { get; set; }
        public string LFPDownloadURL { get; set; }

        /// <summary>Gets the supplies (ink and toner).</summary>
        public List<PenInfoClass> Supplies { get; } = new List<PenInfoClass>();
        /// <summary>Gets or sets the advanced printer data.</summary>
        public PrinterDataClass PrinterData { get; set; } = new PrinterDataClass();
        /// <summary>Gets or sets the services the printer supports.</summary>
        public PrinterServiceClass Services { get; set; } = new PrinterServiceClass();
        /// <summary>Gets or sets the web-services (ePrint) state.</summary>
        public EPrintDetailsClass EPrint { get; set; } = new EPrintDetailsClass();
        /// <summary>Gets or sets the firmware state.</summary>
        public AZNPPrinterFirmwareDataClass Firmware { get; set; } = new AZNPPrinterFirmwareDataClass();
        /// <summary>Gets the printer's XML resources by path (e.g. "/DevMgmt/ProductConfigDyn.xml").</summary>
        public Dictionary<string, string> Xml { get; } = new Dictionary<string, string>();
        /// <summary>Gets or sets the user name of the printer's web server.</summary>
        public string UserName { get; set; }
        /// <summary>Gets or sets the password of the printer's web server; when set, resets and printer services need it.</summary>
        public string Password { get; set; }
        /// <summary>Gets or sets the ink subscription status.</summary>
        public string InstantInkStatus { get; set; }
        /// <summary>Gets or sets whether the printer supports CDM.</summary>
        public bool CDMSupported { get; set; }
        /// <summary>Gets or sets the CDM firmware-update status ("true" when updates are on).</summary>
        public string CDMFirmwareUpdateStatus { get; set; }
        /// <summary>Gets or sets what the solution lookup reports for the printer.</summary>
        public SoftwareAvailability SolutionType { get; set; }
        /// <summary>Gets or sets the size of the printer's software download.</summary>
        public int DownloadSize { get; set; }
        /// <summary>Gets or sets the status a fix returns.</summary>
        public int FixStatus { get; set; }
        /// <summary>Gets or sets whether network sharing is on for the printer.</summary>
        public bool SharingOn { get; set; }
        /// <summary>Gets or sets whether the printer has Wi-Fi.</summary>
        public bool WifiSupported { get; set; }
        /// <summary>Gets or sets whether the printer supports 5 GHz Wi-Fi.</summary>
        public bool Supports5Ghz { get; set; }
        /// <summary>Gets or sets whether the printer's Ethernet cable is connected.</summary>
        public bool EthernetConnected { get; set; }
        /// <summary>Gets or sets whether the printer supports LEDM.</summary>
        public bool LEDMSupported { get; set; }
        /// <summary>Gets or sets the printer's VSA code.</summary>
        public int VSACode { get; set; }
        /// <summary>Gets or sets the Wi-Fi network the printer is set to join.</summary>
        public string WifiSsid { get; set; }
        /// <summary>Gets the Wi-Fi networks the printer sees.</summary>
        public List<WirelessNetworkClass> WifiNetworks { get; } = new List<WirelessNetworkClass>();
        /// <summary>Gets what the program asked this printer to do, oldest first (e.g. "PrintTestPage PAGE_PQ_REPORT").</summary>
        public List<string> Actions { get; } = new List<string>();

        /// <summary>Reads the device's identity; the simulated printer already holds it.</summary>
        public void GetDeviceDerivative(string portOrIp) => Simulator.Check(nameof(GetDeviceDerivative));

        /// <summary>Asks the product data service; the simulated printer already holds the answer.</summary>
        public void QueryPDS(string url) => Simulator.Check(nameof(QueryPDS));

        /// <summary>Asks the software lookup service; the simulated printer already holds the answer.</summary>
        public void QuerySWLS(string url) => Simulator.Check(nameof(QuerySWLS));

        /// <summary>Asks the software lookup service about the updater; the simulated printer already holds the answer.</summary>
        public void QuerySWLSForHPU(string url) => Simulator.Check(nameof(QuerySWLSForHPU));

        /// <summary>Gets the PC's network settings; throws when the PC has no network.</summary>
        public object GetNetworkSettings()
        {
            Simulator.Check(nameof(GetNetworkSettings));
            if (Simulator.Network == null)
            {
                throw new System.InvalidOperationException("No network");
            }
            return Simulator.Network;
        }
    }

    /// <summary>
    /// The devices an enumeration finds, 1-based: the search adds them one by one in the background and
    /// reports its progress as it goes.
    /// </summary>
    public class DeviceCollection : IEnumerable<IDevice>
    {
        /// <summary>The <see cref="State"/> while the enumeration still searches.</summary>
        public const int STATE_SEARCHING = 1;

        private readonly List<IDevice> devices = new List<IDevice>();

        internal DeviceCollection(IEnumerable<IDevice> found)
        {
            List<IDevice> toFind = found.ToList();
            Task.Run(async () =>
            {
                for (int i = 0; i < toFind.Count; i++)
                {
                    await Task.Delay(100);
                    devices.Add(toFind[i]);
                    EnumerationProgressNotify?.Invoke((i + 1) * 100 / toFind.Count);
                }
                State = 0;
            });
        }

        /// <summary>Reports the search's progress in percent each time it adds a device.</summary>
        public event Action<int> EnumerationProgressNotify;

        /// <summary>Gets the enumeration state; 0 when it has finished.</summary>
        public int State { get; private set; } = STATE_SEARCHING;

        /// <summary>Gets the number of devices.</summary>
        public int Count => devices.Count;

        /// <summary>Gets the device at a 1-based index.</summary>
        public IDevice this[int index] => devices[index - 1];

        /// <summary>Enumerates the devices.</summary>
        public IEnumerator<IDevice> GetEnumerator() => devices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Finds printers.
    /// </summary>
    public interface IHPDeviceEnumerator
    {
        /// <summary>Finds the printers installed on or reachable from the PC.</summary>
        DeviceCollection GetPrinterDevices(int EnumerationTimeout, int FindPrinterStatus, int SortOptions);
        /// <summary>Finds the printers on the network by a quick (ARP) scan.</summary>
        DeviceCollection PerformQuickScan(int SortOptions);
    }

    /// <summary>
    /// Finds the simulated printers.
    /// </summary>
    public class HPDeviceEnumeratorClass : IHPDeviceEnumerator
    {
        /// <summary>Returns every simulated printer, in the order added.</summary>
        public DeviceCollection GetPrinterDevices(int EnumerationTimeout, int FindPrinterStatus, int SortOptions)
        {
            Simulator.Check(nameof(GetPrinterDevices));
            return new DeviceCollection(Simulator.Printers);
        }

        /// <summary>Returns the simulated printers connected over the network.</summary>
        public DeviceCollection PerformQuickScan(int SortOptions)
        {
            Simulator.Check(nameof(PerformQuickScan));
            return new DeviceCollection(Simulator.Printers.Where(p => p.DeviceConnectionType == DeviceConnectionType.Network));
        }
    }
}
