namespace BrivoDor.Model
{
    /// <summary>
    /// Patch Installer Class
    /// </summary>
    public class PatchInstaller
    {
        /// <summary>
        /// Patch Id
        /// </summary>
        /// <returns>Patch Id</returns>
        public string m_sPatchId { get; set; }

        /// <summary>
        /// Patch Title
        /// </summary>
        /// <returns>Patch Title</returns>
        public string m_sPatchTitle { get; set; }

        /// <summary>
        /// Patch Location
        /// </summary>
        /// <returns>Patch Location</returns>
        public string m_FileLocation { get; set; }

        /// <summary>
        /// Patch Reboot
        /// </summary>
        /// <returns>Patch Reboot</returns>
        public string m_sReboot { get; set; }

        /// <summary>
        /// Patch Commandline
        /// </summary>
        /// <returns>Patch Commandline</returns>
        public string m_sCommandline { get; set; }

        /// <summary>
        /// Patch Type
        /// </summary>
        /// <returns>Patch Type</returns>
        public string m_sPatchType { get; set; }

        /// <summary>
        /// Patch Run Location
        /// </summary>
        /// <returns>Patch Run Location</returns>
        public int m_nRunLocation { get; set; }

        /// <summary>
        /// Patch Installed
        /// </summary>
        /// <returns>True if installed</returns>
        public bool m_bInstalled { get; set; }
    }
}
