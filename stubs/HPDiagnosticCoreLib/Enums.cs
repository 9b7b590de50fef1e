// Stand-in for the printer device library's enums: the member spellings the program uses, with one value where they mean the same thing.
namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// Kind, family or model line of a device. Spellings of the same kind share a value; 0 is unknown.
    /// </summary>
    public enum DeviceType
    {
        UNKNOWN = 0,
        Printer = 1, DEVICE_PRINTER = 1,
        Scanner = 2, scanner = 2, DEVICE_SCANNER = 2,
        MFP = 3, DEVICE_MFP = 3, Multifunction = 3, Multifunctional = 3, MultiFunctionPrinter = 3,
        FAX = 4, DEVICE_FAX = 4,
        ADF = 5, DEVICE_FM_MFD_WITH_ADF = 5,
        Laser = 6, LaserJet = 6, Laserjet = 6, LASERJET = 6, DEVTYPE_LASER = 6, DEVICE_FM_LASERJET = 6,
        InkJet = 7, Inkjet = 7,
        ScanJet = 8, Scanjet = 8,
        LFP = 9, LargeFormat = 9, LargeFormatPrinter = 9,
        Transformer = 10, DEVICE_FM_TRANSFORMER = 10,
        TransformerPS = 11,
        MFPLaserJet = 12,
        PageWide = 13,
        SNMPLFP = 14,
        LFPPitan = 15,
        LFPRevelle = 16,
        BRAVO = 17,
        BRAVOX = 18,
        Cue = 19,
        Karnak = 20,
        ENVY = 21,
        TONER = 22,
        SFP = 23,
        NPI = 24,
        Label = 25,
        FaxWFPSA_NW = 26,
        FaxWFPSA_USB = 27,
        Local_USB_JetDirect = 28,
        DEVTYPE_DJUN = 29,
        DEVTYPE_ESKIMO = 30,
        DEVTYPE_PIPELINE = 31,
        DEVTYPE_USH = 32,
        DIAG501 = 33,
        DIAG502 = 34
    }

    /// <summary>
    /// How the device is connected; 0 is unknown.
    /// </summary>
    public enum DeviceConnectionType
    {
        UNKNOWN = 0, NONE = 0,
        USB = 1, DEVICE_USB = 1, DEVICE_CONNECTIONTYPE_USB = 1,
        Network = 2, NETWORK = 2, NW = 2, DEVICE_NETWORK = 2, DEVICE_CONNECTIONTYPE_NETWORK = 2,
        BluetoothLowEnergyLegacyHPDevice = 3
    }

    /// <summary>
    /// What the device does, as flags (print 1, scan 2, both 3, fax 4); 0 is unknown.
    /// </summary>
    public enum DeviceFunctionType
    {
        DEVICE_FUNCTION_UNKNOWN = 0,
        PRINT = 1, DEVICE_FUNCTION_PRINT = 1, DeviceFunctionTypePrint = 1,
        SCAN = 2, Scan = 2, DEVICE_FUNCTION_SCAN = 2, DeviceFunctionTypeScan = 2,
        BOTH = 3, DEVICE_FUNCTION_ALL = 3, DeviceFunctionTypeBoth = 3, MultFunction = 3,
        Fax = 4
    }

    /// <summary>
    /// Software state of a device, as the solution lookup reports it; 0 is unknown.
    /// </summary>
    public enum SoftwareAvailability
    {
        Unknown = 0, SWA_UNKNOWN = 0, SoftwareAvailabilityUnknown = 0,
        SWA_FUL = 1, FullSolutionInstalled = 1, SOL_SW_AVAILABLE = 1,
        SWA_UWD = 2, SOL_SW_PATCH_ONLY = 2,
        SWA_NPD = 3, NO_DRIVER_FOUND = 3, SOL_SW_UNAVAILABLE = 3,
        SWLSInstalled = 7,
        SoftwareNotInstalled = 8,
        LatestInstalled = 9,
        None = 10,
        NEW_DRIVER = 11,
        STANDALONE_DRIVER_AVAILABLE = 12
    }

    /// <summary>
    /// Outcome of a software download.
    /// </summary>
    public enum DownloadStatus
    {
        DOWNLOADSTATUS_SUCCEEDED = 1, DownloadSuccess = 1,
        DOWNLOADSTATUS_FAILED = 2, Downloadfailed = 2,
        DOWNLOADSTATUS_FAILED_INTERNETUNAVAILABLE = 3, NoInternetConnection = 3,
        DOWNLOADSTATUS_FAILED_CANCEL = 4
    }

    /// <summary>
    /// Kind of device reset.
    /// </summary>
    public enum RESETTYPE
    {
        RESETTYPE_COLD = 1, PERFORM_COLD_RESET = 1,
        RESETTYPE_MEMORY = 2,
        PERFORM_FACTORY_RESET = 3
    }

    /// <summary>
    /// Page a device prints.
    /// </summary>
    public enum PrintPageType
    {
        PAGE_PQ_REPORT = 1, PQDPAGE = 1,
        PAGE_AGENT_HEADS = 2,
        PAGE_AGENT_LOG = 3,
        PAGE_PAPERCHOICE = 4,
        PAGE_PNG_SELFTEST = 5,
        PAGE_PWQUALITY_TESTPAGE = 6,
        INFO = 7
    }

    /// <summary>
    /// Print-head service a device performs.
    /// </summary>
    public enum PrinterServiceActionType
    {
        ACTION_ALIGN_PRINT_HEADS = 1, ALIGNPENS = 1,
        ACTION_CLEAN_PRINT_HEADS = 2, CLEANPENS = 2
    }

    /// <summary>
    /// Which supplies information is asked for.
    /// </summary>
    public enum PenInfoActionType
    {
        PEN_INFO_ALL = 1,
        PEN_INFO_INDIVIDUAL = 2,
        GMRP_MA = 3
    }

    /// <summary>
    /// Which advanced printer data is asked for.
    /// </summary>
    public enum AdvInfoActionType
    {
        AdvInfo_AdvancedPrinterData = 1, INFO_ALLINFO = 1,
        AdvInfo_WarrantyAndCV1 = 2, INFO_WARRANTY_CV1_MAIPS = 2,
        AdvInfo_Warranty = 3,
        INFO_SCANNER_CV1 = 4
    }

    /// <summary>
    /// How the PC is connected to its network.
    /// </summary>
    public enum NETWORK_CONN_TYPE
    {
        NETWORK_CONN_TYPE_WIRED = 1,
        NETWORK_CONN_TYPE_WIFI = 2
    }

    /// <summary>
    /// Whether the PC sits behind an isolating VPN.
    /// </summary>
    public enum ISOLATING_VPN
    {
        ISOLATING_VPN_ENV = 1
    }

    /// <summary>
    /// Security of a Wi-Fi network.
    /// </summary>
    public enum WIFI_NETWORK_SECURITY
    {
        NO_SECURITY = 1,
        WEP_OPEN = 2,
        WEP_SHARED = 3,
        WPA_SECURITY = 4,
        WPA2_SECURITY = 5
    }

    /// <summary>
    /// Kind of Wi-Fi network; 0 is invalid.
    /// </summary>
    public enum WIFI_NETWORK_TYPE
    {
        WIFI_INVALID_NETWORK = 0,
        ADHOC_NETWORK = 1,
        INFRASTRUCTURE_NETWORK = 2
    }

    /// <summary>
    /// Frequency band of a Wi-Fi network; 0 is invalid.
    /// </summary>
    public enum WIFI_FREQUENCY_BAND
    {
        INVALID_BAND = 0,
        FREQUENCY_BAND_2_4 = 1,
        FREQUENCY_BAND_5_0 = 2
    }
}
