using System;
using BrivoDor.Model;

namespace BrivoDor.Common
{
    /// <summary>
    /// Class to store Image information for downloading.
    /// </summary>
    public class DownloadImageInfo
    {
        /// <summary>
        /// Gets or sets hpdevice.
        /// </summary>
        public HPDevice HpDevice { get; set; }
        /// <summary>
        /// Gets or sets imagedownloadpath.
        /// </summary>
        public Uri ImageDownloadPath { get; set; }
        /// <summary>
        /// Gets or sets localimagefilepath.
        /// </summary>
        public string LocalImageFilePath { get; set; }
    }
}
