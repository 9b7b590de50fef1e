using System;
using System.Threading;
using System.Threading.Tasks;
using HPDiagnosticCoreLib;

namespace BrivoDor.Model.Contracts
{
    /// <summary>
    /// Downloads software for a device
    /// </summary>
    public interface IDownloadSoftware
    {
        /// <summary>
        /// Downloads the software for the device
        /// </summary>
        /// <param name="device">Device the software is for</param>
        /// <param name="progress">Percentage of download completed</param>
        /// <param name="ct">Cancels the download</param>
        /// <returns></returns>
        Task<DownloadStatus> PerformSoftwareDownload(IDevice device, IProgress<int> progress, CancellationTokenSource ct);

        /// <summary>
        /// Downloads the update for the device
        /// </summary>
        /// <param name="device">Device the update is for</param>
        /// <param name="progress">Percentage of download completed</param>
        /// <param name="ct">Cancels the download</param>
        /// <returns></returns>
        Task<DownloadStatus> PerformHPUpdateDownload(IDevice device, IProgress<int> progress, CancellationTokenSource ct);

        /// <summary>
        /// Whether an update is needed
        /// </summary>
        /// <returns></returns>
        bool IsHPUpdateNeeded();
    }
}
