namespace BrivoDor.Model
{
    using HPDiagnosticCoreLib;

    /// <summary>
    /// Provides a wrapper for DiagnosticCore API client/server access.
    /// </summary>
    class DignosticCoreClient
    {
        #region Data Members
        /// <summary>
        /// The Client Instance.
        /// </summary>
        private static DignosticCoreClient _instance;
        
        private static IHPDeviceEnumerator _deviceEnumerator;
        private static IPrintDiagnosticCore _printDiagnose;
        private static IScanDiagnosticCore _scanDiagnose;
        private static IDevice _Device;
        private static IHardwareDiagnosticCore _hardwareDiagnose;
        private static INetworkInfo _networkInfo;
        private static IPrinterInstallationCore _pInstallationCore;
        private static IMACFilteringInfo _macFilteringInfo;
        private static IWirelessInfo _wirelessInfo;
       
        #endregion Data Members

        #region Constructor
        /// <summary>
        /// Prevents a default instance of the <see cref="DignosticCoreClient" /> class from being created.
        /// </summary>
        private DignosticCoreClient() 
        { 
        }

        /// <summary>
        /// Gets gets the Client Instance.
        /// </summary>
        /// <value>Singelton Instance of DignosticCoreClient.</value>
        public static DignosticCoreClient Instance
        {
            get
            {
                // _instance is set before Register runs. If one of the COM creations throws, later
                // calls return the same instance without trying again, and any fields not yet
                // created stay null.
                if (_instance == null)
                {
                    _instance = new DignosticCoreClient();
                    Register();
                }

                return _instance;
            }
        }

        #endregion Constructor

        /// <summary>
        /// Instaciate the DiagnosticCore COM class.
        /// </summary>
        private static void Register()
        {
            // All COM objects are created once, on first access to Instance, and are held in
            // static fields. Every caller therefore shares the same objects.
            _deviceEnumerator = new HPDeviceEnumeratorClass();
            _printDiagnose = new PrintDiagnosticCoreClass();
            _scanDiagnose = new ScanDiagnosticCoreClass();
            _Device = new DeviceClass();
            _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
            _networkInfo = new NetworkInfoClass();
            _pInstallationCore = new CoPrinterInstallationCoreClass();
            _macFilteringInfo = new MACFilteringInfoClass();
            _wirelessInfo = new WirelessInfoClass();
        }

        /// <summary>
        /// Gets COM interface that helps to detect the previously added printes 
        /// or to find the printers in the Network.
        /// </summary>
        public IHPDeviceEnumerator DeviceEnumerator
        {
            // These getters can only be reached through Instance, which has already run Register,
            // so the fields are set unless Register failed part way.
            get { return _deviceEnumerator; }
        }

        /// <summary>
        /// Gets COM interface that can be used to perform the various 
        /// diagnostics on the Printer device.
        /// </summary>
        public IPrintDiagnosticCore PrintDiagnosticCore
        {
            get { return _printDiagnose; }
        }

        /// <summary>
        /// Gets COM interface that can be used to perform the various 
        /// diagnostics on the Scanner device.
        /// </summary>
        public IScanDiagnosticCore ScanDiagnosticCore
        {
            get { return _scanDiagnose; }
        }

        /// <summary>
        /// Gets COM interface that contains generic Device properties 
        /// such as device Friendlyname,port name, Model, vendor etc....
        /// </summary>
        public IDevice Device
        {
            get { return _Device; }
        }

        /// <summary>
        /// Gets COM interface that hepls to perform  generic hardware level 
        /// diagnostics on the device such as networkstatus, Memoryusage, etc....
        /// </summary>
        public IHardwareDiagnosticCore HardwareDiagnosticCore
        {
            get { return _hardwareDiagnose; }
        }

        /// <summary>
        /// Gets COM interface that helps do add or remove the printer.
        /// </summary>
        public IPrinterInstallationCore PrintInstallationCore
        {
            get { return _pInstallationCore; }
        }

        /// <summary>
        /// Gets COM interface that contains network settings on the device including the 
        /// Wireless network settings.
        /// </summary>
        public INetworkInfo NetWorkInfo
        {
            get { return _networkInfo; }
        }

        /// <summary>
        /// Gets COM interface that contains the macaddress based filtering information 
        /// that is configured on the printer.
        /// </summary>
        public IMACFilteringInfo MACFilteringInfo
        {
            get { return _macFilteringInfo; }
        }

        /// <summary>
        /// Gets COM interface that can get the wireless informtaion like wireless adhoc 
        /// and Infrastructure networks details like SSID etc.....from MFD device.
        /// </summary>
        public IWirelessInfo WirelessInfo
        {
            get { return _wirelessInfo; }
        }
    }
}
