using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivoDor.Model.Contracts
{
    /// <summary>
    /// Finds printers and keeps track of the selected device
    /// </summary>
    public interface IDeviceManager
    {
        /// <summary>
        /// Printers that were found
        /// </summary>
        ICollection<HPDevice> PrinterList { get; }

        /// <summary>
        /// Sets the selected device
        /// </summary>
        /// <param name="hpDevice">Device to select</param>
        void SetSelectedDevice(HPDevice hpDevice);

        /// <summary>
        /// Selected device
        /// </summary>
        HPDiagnosticCoreLib.IDevice GetSelectedDevice { get; }

        /// <summary>
        /// Selected device model
        /// </summary>
        HPDevice GetSelectedHPDevice { get; }

        /// <summary>
        /// Whether the printer search has completed
        /// </summary>
        bool IsEnumerationCompleted { get; set; }

        /// <summary>
        /// Whether the printer search uses ARP
        /// </summary>
        bool IsARPScan { get; set; }

        /// <summary>
        /// Searches for printers
        /// </summary>
        /// <param name="progress">Percentage of search completed</param>
        /// <returns></returns>
        Task FindPrinters(IProgress<int> progress);

        /// <summary>
        /// Searches for printers by ARP
        /// </summary>
        /// <param name="progress">Percentage of search completed</param>
        /// <returns></returns>
        Task FindPrintersByARP(IProgress<int> progress);

        /// <summary>
        /// Sets the next view to show
        /// </summary>
        /// <param name="nextView">Name of the view</param>
        /// <param name="context">Context passed to the view</param>
        void SetNextView(string nextView, object context = null);

        /// <summary>
        /// Gets the network status
        /// </summary>
        /// <returns></returns>
        Task<bool> GetNetworkStatus();
    }
}
