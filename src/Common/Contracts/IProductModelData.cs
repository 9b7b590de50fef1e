using HPDiagnosticCoreLib;

namespace BrivoDor.Common.Contracts
{
    /// <summary>
    /// Reads the device mapping data for custom enums and download info
    /// </summary>
    public interface IProductModelData
    {
        /// <summary>
        /// Initializes the Network Diagnostic's Model Mapping file
        /// </summary>
        /// <param name="xmlData">Mapping content in string format</param>
        /// <returns></returns>
        bool InitializeFromString(string xmlData, bool PSDRMapper = false);

        /// <summary>
        /// Whether the Model Mapping File was loaded successfully
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Gets the Product Class defined from the mapping file
        /// </summary>
        /// <param name="modelName">Model name of device</param>
        /// <param name="PSDRMapper">Whether to check PSDR-specific mapping</param>
        /// <returns></returns>
        string GetProductClass(string modelName, bool PSDRMapper = false);

        /// <summary>
        /// Gets the Product Class defined from the mapping file
        /// </summary>
        /// <param name="modelName">Model name of device</param>
        /// <returns></returns>
        string GetProductClass(string modelName);

        /// <summary>
        /// Sets the Device Type from the mapping file and represents the Device (Laptop, Desktop, Tablet) using the Network Diagnostic
        /// </summary>
        /// <param name="device"></param>
        void SetDeviceTypeFromMapper(IDevice device);
    }
}
