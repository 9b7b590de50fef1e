using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace BrivoDor.Common.Contracts
{
    /// <summary>
    /// Downloads the images required for the Network Diagnostic app
    /// </summary>
    public interface IImageDownloader
    {
        /// <summary>
        /// Estimates the mumber of files required to be downloaded
        /// </summary>
        int DownloadFileCount { get; }

        /// <summary>
        /// Estimates and sets the number of images that will be downloaded if no image is present in the app's local directory
        /// </summary>
        /// <param name="deviceList">List of printers containing serial numbers</param>
        /// <param name="progress">Percentage of total download completed</param>
        /// <param name="progressStartValue">Starting number that the progress will begin at to avoid going back to 0% from a previous download</param>
        /// <returns></returns>
        Task SetAllProductImages(List<Model.HPDevice> deviceList, IProgress<int> progress = null, int progressStartValue = 0);

        /// <summary>
        /// Gets the file name of the specified Product Image
        /// </summary>
        /// <param name="modelName">Device which defines the image name we are getting</param>
        /// <param name="imageType">Image type we want to download</param>
        /// <param name="downloadIfNotFound">Downloads the file if not found</param>
        /// <param name="progress">Percentage of total image downloads</param>
        /// <param name="progresStartVal">Percentage of total download already completed</param>
        /// <returns></returns>
        Task<string> GetProductImageFileName(Model.HPDevice modelName, Common.ProductImageType imageType, bool downloadIfNotFound = false, IProgress<int> progress = null, int progresStartVal = 0);

        /// <summary>
        /// Initializes PSDR Model Mapper
        /// </summary>
        /// <returns></returns>
        bool InitializePSDRModelMapperData();

    }

}
