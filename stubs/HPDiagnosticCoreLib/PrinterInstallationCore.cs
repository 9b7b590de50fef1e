// Stand-in for the device library's printer installation core: the solution lookup answers from the simulated printer, a download is recorded and succeeds.
using System;

namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// Looks up and downloads a printer's software.
    /// </summary>
    public interface IPrinterInstallationCore
    {
        /// <summary>Gets the printer's software state.</summary>
        SoftwareAvailability GetDeviceSolutionType(IDevice device);
        /// <summary>Cancels the running download.</summary>
        void DownloadCancel();
        /// <summary>Gets the time the download still takes, in milliseconds.</summary>
        int TimeRemaining { get; }
        /// <summary>Gets the size of the download.</summary>
        int TotalDownloadingSize { get; }
        /// <summary>Gets the size downloaded so far.</summary>
        int CurrentDownloadedSize { get; }
    }

    /// <summary>
    /// Downloads a printer's software.
    /// </summary>
    public interface CoPrinterInstallationCore : IPrinterInstallationCore
    {
        /// <summary>Downloads the printer's software, reporting progress in percent.</summary>
        DownloadStatus DownloadSolution(IDevice device, Action<int> onProgress);
    }

    /// <summary>
    /// Software lookup and download for the simulated printers.
    /// </summary>
    public class CoPrinterInstallationCoreClass : CoPrinterInstallationCore
    {
        private static int downloaded;
        private static int total;

        public int TimeRemaining => 0;

        public int TotalDownloadingSize => total;

        public int CurrentDownloadedSize => downloaded;

        public SoftwareAvailability GetDeviceSolutionType(IDevice device)
        {
            Simulator.Check(nameof(GetDeviceSolutionType));
            return Simulator.Use(device).SolutionType;
        }

        public void DownloadCancel()
        {
            Simulator.Act(null, nameof(DownloadCancel));
        }

        public DownloadStatus DownloadSolution(IDevice device, Action<int> onProgress)
        {
            DeviceClass printer = Simulator.Use(device);
            Simulator.Act(printer, nameof(DownloadSolution));
            total = printer.DownloadSize;
            downloaded = total;
            onProgress(100);
            return DownloadStatus.DOWNLOADSTATUS_SUCCEEDED;
        }
    }
}
