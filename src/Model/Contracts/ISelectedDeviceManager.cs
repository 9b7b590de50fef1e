using HPDiagnosticCoreLib;
using BrivoDor.Common;
using System;
using System.Threading.Tasks;


namespace BrivoDor.Model.Contracts
{
    //A central contract to store the selected device related details.
    public interface ISelectedDeviceManager
    {
        #region Public Properties

        /// <summary>
        /// This has a public setter, so any holder of the contract can change which device the
        /// other members describe.
        /// </summary>
        IDevice SelectedDevice { get; set; }
        /// <summary>
        /// This has a public setter, so the pen collection can be replaced independently of
        /// SelectedDevice.
        /// </summary>
        IPenInfoCollection PenCollection { get; set; }
        bool HasSWLSSupport { get;}
        #endregion Public Properties

        #region Public Methods


        /// <summary>
        /// Determine if connection exists to the selected device via the selected application model.
        /// </summary>
        /// <returns>True for established connection, false otherwise</returns>
        Task<bool> IsConnected();

        /// <summary>
        /// Gets the necessary device related Device Derivatives
        /// </summary>
        /// <returns>true if device derivatives are fetched successfully, false otherwise</returns>
        bool GetDeviceDerivatives();

        /// <summary>
        /// Gets the software solution type and file names: for infrared type of devices
        /// </summary>
        /// <returns>true if fetched successfully, false otherwise</returns>
        bool GetSWLSDerivatives();


        /// <summary>
        /// Gets the necessary PDS(Patch delivery Service) based driver analysis details.
        /// </summary>
        /// <returns>True for successful fetch, otherwise false.</returns>
        bool GetPDSDerivatives();


        /// <summary>
        /// Gets the software solution type and file names for the transformar based devices.
        /// </summary>
        /// <returns>true if fetched successfully, false otherwise</returns>
        bool GetSWLSDerivativesForHPU();

        /// <summary>
        /// Gets the warranty and cartridge rotation values for supported devices.
        /// </summary>
        bool QueryEstimatedWarrentyAndCV1();

        /// <summary>
        /// Determines if DNSSD service is running on the selected device
        /// </summary>
        /// <returns>true if DNSSD service is up and running, false otherwise</returns>
        bool QueryPrinterServices();

        /// <summary>
        /// Detects if the Automatic Document Feeder feature is supported on the current device.
        /// </summary>
        /// <returns>True, if feature is supported; False, otherwise</returns>
        bool IsADFSupported();


        /// <summary>
        /// Determine if the Web Serivces are Set up on the selected device.
        /// </summary>
        /// <returns>True for Set; False, otherwise.</returns>
        bool IsWebServiceAvailable();

        /// <summary>
        /// Determine if Print Quality page print is supported on the selected device.
        /// </summary>
        /// <returns>True for supported; False, otherwise.</returns>
        bool ISPQSupported();

        /// <summary>
        /// Determine if Diagnostics Page print is supported on the selected device.
        /// </summary>
        /// <returns>True for supported; False, otherwise.</returns>
        bool IsPrintDiagPageSupported();

        /// <summary>
        /// Determine if Align Print Heads option is supported on the selected device.
        /// </summary>
        /// <returns>True for supported; False, otherwise.</returns>
        bool IsAlignPHSupported();

        /// <summary>
        /// Determine if Clean Print Head option is supported on the selected device.
        /// </summary>
        /// <returns>True for supported; False, otherwise.</returns>
        bool IsCleanPHSupported();

        /// <summary>
        /// Determine if configuring of low on Ink is supported or not.
        /// </summary>
        /// <returns>True for supported; False, otherwise.</returns>
        bool IsLEDMSupported();

        /// <summary>
        /// Returns device reset services URL
        /// </summary>
        /// <returns>device reset services URL if obtained successfully, Nil string otherwise</returns>
        string GetInternalPrinterServices();

        /// <summary>
        /// Determine if password is set or not on the printer.
        /// </summary>
        /// <returns>True if password is set; False, otherwise.</returns>
        bool IsPassWordSet();

        /// <summary>
        /// Determines whether Warm reset is possible or not on the selected printer device.
        /// </summary>
        /// <returns>True for possible; False, otherwise.</returns>
        bool IsDeviceResetPossible();

        /// <summary>
        /// Determines whether Web Services are enabled or not.
        /// </summary>
        /// <returns>True for enabled; False, otherwise.</returns>
        bool IsWebServiceEnabled();

        //Used by Dia. Page generation.
        string GetDeviceWebServiceURL();

        bool IseSCLSupported();
        bool IseSCLEnabled();
        bool IsFaxSupported();
        bool IsDeviceGen2();

        /// <summary>
        /// Determines if the printer date and time is older than 7 days or not.
        /// </summary>      
        /// <returns>True denotes the printer time is older than 7 days, otherwise false</returns>
        bool IsPrinterTimeOlderthanAWeek();

        /// <summary>
        /// Get inlk partial information data
        /// </summary>        
        /// <returns>true if fetched successfully, false otherwise</returns>
        Task<bool> GetInkPartialInformation();

        bool IsDifferentiatedSupported();

        /// <summary>
        /// Determines the solution type based on IOT protocol and IP address
        /// </summary>
        /// <param name="swAvailability">the SoftwareAvailability object reference</param>
        /// <returns>true for success; false for error</returns>
        bool GetDeviceSolutionType(ref SoftwareAvailability swAvailability);

        #endregion Public Methods

        #region Public Properties

        string SoftwareVersion { get;}
        string PrinterHealth { get;}
        string PrintHeadNumber { get;}
        string PrintHeadEndOfWarranty { get;}
        string PrinterDriverVersion { get;}


        /// <summary>
        /// Populates the device object with advanced printer settings.
        /// </summary>
        /// <returns>boolean true for succesfull retreival of advanced printer settings.</returns>
        bool GetAdvancedPrinterData();

        /// <summary>
        /// Printer data object.
        /// </summary>
        IPrinterData PrinterData { get; set; }

        /// <summary>
        /// Cartridge's warranty date.
        /// </summary>
        string Warranty { get; }

        /// <summary>
        /// Cartridge Rotation value.
        /// </summary>
        string CV1 { get; }

        string TimeStamp { get; }

        string PrinterInstallDate { get; }
        string ModelName { get; }
        string SerialNumber { get; }
        string BornDate { get; }
        string ServiceID { get; }
        string PageCount { get; }
        string ProductNumber { get; }
        string FirmwareVersion { get; }
        string MAC { get; }

        /// <summary>
        /// Determines if the device is currently in Set or Warm state.
        /// </summary>
        /// <returns>True if in Set state; False, otherwise.</returns>
        bool IsDeviceSet();

        /// <summary>
        /// Resets the device in Factory mode if it is Set or Warm.
        /// </summary>
        /// <returns>String resulted from device reset operation.</returns>
        string DeviceReset(RESETTYPE resetType, string username, string password);

        IEPrintDetails EprinterDetails { get; }

        bool IsValidCredential { get; }

        /// <summary>
        /// Validates the incoming username and password against regular expression
        /// and error message will be updated into the display for the calling action in case of failure
        /// </summary>
        /// <param name="username">the web services username value</param>
        /// <param name="password">the web services password value</param>
        void SetPasswordAndUserName(string username, string password);

        /// <summary>
        /// The credentials come back through the two ref arguments rather than a return value. C#
        /// requires both variables to be assigned before the call.
        /// </summary>
        void GetUserCredentials(ref string strUserName, ref string strPwd);

        bool GetCredentialStatus(string userName, string password);

        /// <summary>
        /// Gets the EPrinter details if supported
        /// </summary>
        /// <returns>true for success; otherwise false</returns>
        bool GetEPrinterData();

        /// <summary>
        /// Gets the ink quantity information for supported models
        /// </summary>
        /// <returns>true for success; false for error</returns>
        bool GetInkInformation();

        #endregion Public Properties

        /// <summary>
        /// The diagnosis state has public setters, so a value written by one consumer is what the
        /// next consumer of the same instance reads.
        /// </summary>
        bool IsDiagnoseProblemFound { get; set; }

        DIAGNOSE_STATE NextDiagnoseState { get; set; }

        SCANNER_DIAGNOSE_STATE NextScanDiagnoseState { get; set; }

        /// <summary>
        /// Gets device connection type
        /// </summary>
        DeviceConnectionType GetConnectionType();

      
        /// <summary>
        /// Invokes a print invoke pipeline based on the nType.
        /// </summary>
        /// <param name="nType"></param>
        Task<bool> InvokePrinterService(int nType);
        bool IsDeviceStatusSupported();

        /// <summary>
        /// This is read/write, so callers can assign the URL directly.
        /// </summary>
        string strSWLSURL { get; set; }

        /// <summary>
        /// Despite its verb-like name, this is a read/write property, separate from the
        /// IsDifferentiatedSupported() method.
        /// </summary>
        bool SetDifferentiatedSupport { get; set; }

        DeviceDetails GetSelectedDeviceDetails();
        void RestoreDevicePatchDetailsAfterRestart();
        bool EnableESCL(string strUserName, string strPassword);

        bool IsMissingDriver();
        /// <summary>
        /// HasSWLSSupport has only a getter, so this setter is the only way the contract offers to
        /// change it.
        /// </summary>
        void SetHasSWLSSupport(bool value);
        /// <summary>
        /// Warranty, CV1 and TimeStamp are get-only, so these three setters are the only way the
        /// contract offers to change them.
        /// </summary>
        void SetWarranty(string value);
        void SetCV1(string value);
        void SetTimeStamp(string value);
        void SetPrinterServices(IPrinterService printerService);
        bool IsHPUpdateNeeded();
        /// <summary>
        /// This is read/write, so callers can assign it directly as well.
        /// </summary>
        string SLCValue { get; set; }
        /// <summary>
        /// This returns nothing, so the call itself reports no result to its caller.
        /// </summary>
        void GetSLCValueFromServer();

        string ReDiagnoseFromScanner { get; set; }
        string ReDiagnosePrinter { get; set; }

        void RestoreDeviceInfoAfterRestart(SelectedDeviceInfo devInfo);

        /// <summary>
        /// All four arguments are ref, so the call can replace any of the caller's serial, IP,
        /// driver and model strings. Read them again afterwards instead of relying on values copied
        /// before the call.
        /// </summary>
        bool UpdateIPForKarnakDevice(ref string csSerial, ref string csIp, ref string csDriver, ref string csModel);
        /// <summary>
        /// This is separate from the asynchronous IsConnected(), which returns its answer per call.
        /// Any holder of the contract can assign this property.
        /// </summary>
        bool isDeviceConnected { get; set; }

        string ReDiagnosePrinterDeviceName { get; set; }

        bool IsSoftwareAvailabilityUnknown { get; }

        /// <summary>
        /// Determines if a HPU devices has Scan node installed properly or not.
        /// </summary>
        /// <returns>True, if node is installed; False, otherwise</returns>
        bool IsTransformerDeviceHasScanNodeInstalled();
        bool IsDeviceHardwareResetPossible();

        bool IsFWUpgradeNeeded();

        string MakeAndModelFamily { get;}
        /// <summary>
        /// MakeAndModelFamily is get-only, so this setter is how the contract lets it be changed.
        /// </summary>
        void SetDevcieMakeAndModelFamily(string value);

        /// <summary>
        /// This firmware data object is read/write, while the individual AZNP values below are
        /// get-only with separate setters.
        /// </summary>
        IAZNPPrinterFirmwareData AZNPPrinterFWData { get; set; }
        string AZNPOldFWDateCode { get;}
        string AZNPFWVersion { get;}
        string AZNPNewFDateCode { get;}
        bool AZNPFWUpdateRequired { get;}
        bool AZNPEWSPasswordRequired { get;}
        bool AZNPAZNPAutoFWUpdateOn { get;}
        bool AZNPUpdateLockStateEnabled { get;}
        /// <summary>
        /// The AZNP values above are get-only, so these setters are how the contract lets them be
        /// changed.
        /// </summary>
        void SetAZNPOldFWDateCode(string value);
        void SetAZNPFWVersion(string value);
        void SetAZNPNewFDateCode(string value);
        void SetAZNPFWUpdateRequiredStatus(bool value);
        void SetAZNPEWSPasswordRequiredStatus(bool value);
        void SetAZNPAZNPAutoFWUpdateOnStatus(bool value);
        void SetAZNPUpdateLockStateStatus(bool value);
        /// <summary>
        /// These AZNP operations report their outcome as a string rather than a bool, like
        /// DeviceReset. Callers have to interpret the returned text.
        /// </summary>
        string SetEWSPasswordofAZNPDevice( string strUserName, string strPassWord);
        string SetAutoFirmwareUpdateOnofAZNPDevice();
        string SetUpdateLockStateofAZNPDevice(bool bEnableDisable);
        /// <summary>
        /// This is the only AZNP firmware step that returns a Task; the others are synchronous.
        /// Await it before relying on its result.
        /// </summary>
        Task<string> DownloadFWUpdateFileofAZNPDevice();
        string PerformFirmwareUpgradeofAZNPDevice();
        string ClearAZNPFWUpgradeResources();
        string GetSerialNumber();
        bool IsDeviceResetToFactoryDefaultPossible();
        bool IsDeviceResetToColdResetPossible();
    }
}
