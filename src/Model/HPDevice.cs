using HPDiagnosticCoreLib;
using BrivoDor.Common;
using Windows.Devices.Enumeration;

namespace BrivoDor.Model
{
    /// <summary>
    /// One printer of the printer list: the device library's device, or a print queue found
    /// through Windows device information, with the values the screens show.
    /// </summary>
    public class HPDevice
    {
        /// <summary>
        /// Wraps a device found by the device library.
        /// </summary>
        public HPDevice(IDevice device)
        {
            Device = device;
            FriendlyName = device.FriendlyName;
            ModelName = device.ModelName;
            WSDModelName = device.WSDModelName;
            DeviceType = device.DeviceType;
            DeviceConnectionType = device.DeviceConnectionType;
            IpAddress = device.IPAddress;
            PID = device.PID;
            ProductNumber = device.ProductNumber;
            SerilaNumber = device.SerialNumber;
            HardwareID = device.HardwareID;
            DriverName = device.Driver;
            Connected = device.Connected;
            Installed = device.Installed;
            WsdDevice = device.WsdDevice;
        }

        /// <summary>
        /// A print queue of the PC (such as an IPP class driver queue) that the device library does
        /// not know; it has no library device.
        /// </summary>
        public HPDevice(DeviceInformation deviceInformation)
        {
            FriendlyName = DeviceManager.ReadDeviceInfoPropertyStringValue(deviceInformation, Constants.ITEM_NAME_DISPLAY_PROP);
            ModelName = FriendlyName;
            Installed = true;
        }

        /// <summary>
        /// The device library's device; null for a print queue found through Windows.
        /// </summary>
        public IDevice Device { get; }

        public string FriendlyName { get; }

        public string ModelName { get; }

        public string WSDModelName { get; }

        public DeviceType DeviceType { get; set; }

        public DeviceConnectionType DeviceConnectionType { get; }

        public string IpAddress { get; }

        public string PID { get; }

        public string ProductNumber { get; set; }

        public string SerilaNumber { get; set; }

        public string HardwareID { get; }

        public string DriverName { get; }

        public bool Connected { get; set; }

        public bool Installed { get; }

        public bool WsdDevice { get; }

        /// <summary>
        /// Picture of the printer shown in the list.
        /// </summary>
        public string ImageUri { get; set; }

        /// <summary>
        /// Two entries are the same printer when their friendly names match, ignoring case.
        /// </summary>
        public override bool Equals(object obj)
        {
            HPDevice other = obj as HPDevice;
            return other != null && string.Equals(FriendlyName, other.FriendlyName, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return FriendlyName == null ? 0 : FriendlyName.ToUpperInvariant().GetHashCode();
        }
    }
}
