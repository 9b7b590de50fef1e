// Stand-in for WinRT Windows.ApplicationModel: an installed app package and its identity.
namespace Windows.ApplicationModel
{
    /// <summary>
    /// An installed app package.
    /// </summary>
    public class Package
    {
        /// <summary>
        /// A package with the given name.
        /// </summary>
        public Package(string name)
        {
            Id = new PackageId { Name = name };
        }

        /// <summary>
        /// The package's identity.
        /// </summary>
        public PackageId Id { get; }
    }

    /// <summary>
    /// Identity of a package.
    /// </summary>
    public class PackageId
    {
        /// <summary>
        /// The package name.
        /// </summary>
        public string Name { get; set; }
    }
}
