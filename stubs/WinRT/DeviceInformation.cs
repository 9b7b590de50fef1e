// Stand-in for WinRT Windows.Devices.Enumeration: the PC's devices held in a list a caller fills.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.Devices.Enumeration
{
    /// <summary>
    /// Kind of device object to enumerate.
    /// </summary>
    public enum DeviceInformationKind
    {
        Unknown = 0,
        Device = 3
    }

    /// <summary>
    /// A device of the PC and its properties.
    /// </summary>
    public class DeviceInformation
    {
        /// <summary>
        /// The PC's devices; none until a caller adds them.
        /// </summary>
        public static List<DeviceInformation> Devices { get; } = new List<DeviceInformation>();

        /// <summary>
        /// A device with the given properties (property key to value).
        /// </summary>
        public DeviceInformation(IDictionary<string, object> properties)
        {
            Properties = new Dictionary<string, object>(properties);
        }

        /// <summary>
        /// The device's properties by key.
        /// </summary>
        public IReadOnlyDictionary<string, object> Properties { get; }

        /// <summary>
        /// The PC's devices. The query and property list are not evaluated: every device in
        /// <see cref="Devices"/> is returned.
        /// </summary>
        public static Task<IReadOnlyList<DeviceInformation>> FindAllAsync(string aqsFilter, IEnumerable<string> additionalProperties, DeviceInformationKind kind)
        {
            return Task.FromResult<IReadOnlyList<DeviceInformation>>(Devices.ToArray());
        }
    }
}
