using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using BrivoDor.Common;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// The recommended updates step of the print and scan diagnoses: installs the patches of the
    /// selected printer that the patch catalog lists for printing or scanning
    /// (GlobalDataHandler.printSupportedPatches / scanSupportedPatches) and that are not installed
    /// yet.
    /// </summary>
    class RecommendedUpdatesHelper
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Run location of the patches the user is asked to install; they are not run here.
        /// </summary>
        private const int USER_RUN_LOCATION = 4;

        /// <summary>
        /// Installs the pending patches one after the other.
        /// </summary>
        /// <param name="restartRequired">Set when an installed patch needs a restart.</param>
        /// <param name="patchRequired">Set when a patch had to be installed.</param>
        /// <param name="patchSkipped">Set when a pending patch is left to the user.</param>
        /// <param name="fromPrint">The print patches when true, else the scan patches.</param>
        /// <returns>False when a patch could not be installed.</returns>
        public bool InstallUpdates(ref bool restartRequired, ref bool patchRequired, ref bool patchSkipped, bool fromPrint)
        {
            List<PatchInstaller> patches = fromPrint ? GlobalDataHandler.printSupportedPatches : GlobalDataHandler.scanSupportedPatches;
            if (patches == null)
            {
                return true;
            }

            bool allInstalled = true;
            PatchManager patchManager = new PatchManager();
            foreach (PatchInstaller patch in patches)
            {
                if (patch.m_bInstalled || IsInstalled(patchManager, patch))
                {
                    patch.m_bInstalled = true;
                    continue;
                }
                if (USER_RUN_LOCATION == patch.m_nRunLocation)
                {
                    patchSkipped = true;
                    continue;
                }

                patchRequired = true;
                if (!RunPatch(patch))
                {
                    allInstalled = false;
                    continue;
                }
                patch.m_bInstalled = true;
                if (string.Compare(patch.m_sReboot, "yes", true) == 0)
                {
                    restartRequired = true;
                }
            }
            return allInstalled;
        }

        /// <summary>
        /// Asks the patch catalog whether the patch is on the PC already.
        /// </summary>
        private bool IsInstalled(PatchManager patchManager, PatchInstaller patch)
        {
            if (string.IsNullOrEmpty(GlobalDataHandler.patchFilePath))
            {
                return false;
            }
            DeviceDetails deviceDetails = SelectedDeviceManager.Instance.GetSelectedDeviceDetails();
            return patchManager.IsPatchInstalled(GlobalDataHandler.patchFilePath, patch.m_sPatchId, deviceDetails);
        }

        /// <summary>
        /// Downloads the patch when its location is a web address, and runs it with its command
        /// line once the device library trusts the file.
        /// </summary>
        /// <returns>True when the patch ran and exited with 0.</returns>
        private bool RunPatch(PatchInstaller patch)
        {
            try
            {
                string patchPath = patch.m_FileLocation;
                Uri location = new Uri(patchPath, UriKind.RelativeOrAbsolute);
                if (location.IsAbsoluteUri && !location.IsFile)
                {
                    patchPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(location.LocalPath));
                    using (WebClient webClient = new WebClient())
                    {
                        webClient.DownloadFile(location, patchPath);
                    }
                }

                IHardwareDiagnosticCore hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();
                if (!hardwareDiagnosticCore.IsBinaryTrusted(patchPath))
                {
                    logger.Log(LogLevel.Error, "RecommendedUpdatesHelper: patch {0} not trusted", patchPath);
                    return false;
                }

                logger.Log(LogLevel.Info, "RecommendedUpdatesHelper: installing patch {0}", patch.m_sPatchId);
                using (Process process = Process.Start(patchPath, patch.m_sCommandline ?? string.Empty))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "RecommendedUpdatesHelper: patch {0} failed: {1}", patch.m_sPatchId, e.Message);
                return false;
            }
        }
    }
}
