// Stand-in for WinRT Windows.Management.Deployment: the installed app packages held in a list a caller fills.
using System.Collections.Generic;
using Windows.ApplicationModel;

namespace Windows.Management.Deployment
{
    /// <summary>
    /// Finds the app packages installed on the PC.
    /// </summary>
    public class PackageManager
    {
        /// <summary>
        /// The installed packages; none until a caller adds them.
        /// </summary>
        public static List<Package> Packages { get; } = new List<Package>();

        /// <summary>
        /// The packages installed for all users.
        /// </summary>
        public IEnumerable<Package> FindPackages()
        {
            return Packages.ToArray();
        }
    }
}
