/*
 * Collects the program's shared settings as static members of one class: numeric codes, device
 * web-service paths and XML request bodies, registry key paths and value names, survey form fields
 * and answer options, report field names, firmware-update keys and timeouts, and product-number
 * lists. Many members are writable public static fields, which are read at run time, while the
 * const members are copied into each calling assembly when it compiles, so changing a const needs
 * those callers rebuilt. Static initializers run once, in textual order, before first use of the
 * class. The only logic is the PSADeviceInformationProperties getter, which builds its four-name
 * array on first read and caches it in a private field. Several values are fragments meant to be
 * joined: format strings, path pieces with fixed leading or trailing separators, and XML pieces
 * that must be concatenated in order.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows.Controls;

namespace BrivoDor.Common
{
    /// <summary>
    /// A static class cannot be instantiated or inherited, so every member is reached as
    /// Constants.Name. Reassigning a non-const field changes it for the whole process, because
    /// there is only one copy.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Stays null until PSADeviceInformationProperties is first read; after that it holds the
        /// array the getter created and is never reset.
        /// </summary>
        private static IReadOnlyList<string> _psaDeviceInformationProperties;

        #region General constants
        /// <summary>
        /// With WINDOWS_VISTA_OS_NO (600), these form the run 600, 601, 602, so ordered comparisons
        /// such as &gt;= keep the same order as the names.
        /// </summary>
        public const int WIN7_OS_NO = 601;
        public const int WIN8_OS_NO = 602;

        /// <summary>
        /// The production, staging and third lookup addresses each already carry a "?client="
        /// query, so further parameters must be appended with "&amp;", not a second "?".
        /// </summary>
        public static String SWLS_PRODUCTION_URL = "https://solutions.vendor.example/ediags/solutions/software/v3?client=PSDR";
        public static String SWLS_STAGING_URL = "https://solutions-staging.vendor.example/ediags/solutions/software?client=PSDR";
        public static String SWLS_HPU_URL = "https://solutions.vendor.example/ediags/solutions/software?client=PSDR";
        public static String HPU_PRODUCT_NUMBER = "DUMHPUSW";
        /// <summary>
        /// Product data service; PDSQueryHelper appends "&amp;name=value" parameters.
        /// </summary>
        public static String PDS_URL = "https://pds.vendor.example/productdata?client=PSDR";

        /// <summary>
        /// The service-page codes 42 to 46 and 55 to 59 are distinct ints, so they can be used
        /// together as case labels in one switch; being const, their numbers are compiled into
        /// every caller.
        /// </summary>
        public const int PRINTER_SERVICE_QUALITY_PAGE = 42;
        public const int PRINTER_SERVICE_DIAG_PAGE = 43;
        public const int PRINTER_SERVICE_ALIGN = 44;
        public const int PRINTER_SERVICE_CLEAN = 45;
        public const int PRINT_PNG_IMAGE = 46;
        public const int PRINTER_EPRINT_INSTRUCTION_PAGE = 55;
        public const int FRESH_DWNLD_FROM_DWNLD_FAILED_RETRY = 56;
        public const int PRINTER_SERVICE_DEMO_PAGE = 57;
        public const int PRINTER_SERVICE_USAGE_PAGE = 58;
        public const int PRINTER_SERVICE_SUPPLIES_STATUS_PAGE = 59;
        /// <summary>
        /// Declared after the other OS numbers but part of the same 600-series run.
        /// </summary>
        public const int WINDOWS_VISTA_OS_NO = 600;

        //number of tests
        public const int NO_OF_TESTS_CUE = 12;
        /// <summary>
        /// Per-family test counts; as consts they can size arrays or bound loops at compile time,
        /// and each family's number is independent of the others.
        /// </summary>
        public const int NO_OF_TESTS_KARNAK = 9;
        public const int NO_OF_TESTS_LJ = 7;
        public const int NO_OF_TESTS_TRANSFORMER = 9;

        // Device web service paths
        public const string ProdConfigXmlPath = "/DevMgmt/ProductConfigDyn.xml";
        /// <summary>
        /// Device paths start with "/" and carry no host, so they are appended directly after a
        /// device base address that has no trailing slash; adding one there would produce a doubled
        /// slash.
        /// </summary>
        public const string ConsumableConfigXmlPath = "/DevMgmt/ConsumableConfigDyn.xml";
        public const string ProdUsageXmlPath = "/DevMgmt/ProductUsageDyn.xml";
        public const string ProdLogXmlPath = "/DevMgmt/ProductLogsDyn.xml";
        public const string FirmwareUpdateDyn = "/FirmwareUpdate/FirmwareUpdateDyn.xml";
        /// <summary>
        /// Unlike the neighbouring paths this one names a resource rather than an .xml document, so
        /// it cannot be treated as a file name.
        /// </summary>
        public const string FirmwareUpdateConfigURI = "/FirmwareUpdate/WebFWUpdate/Config";

        // Device web service request bodies
        public const string FirmwareUpdateConfigXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<!--  THIS DATA SUBJECT TO DISCLAIMER(S)INCLUDED WITH THE PRODUCT OF ORIGIN. -->\r\n" +
            "<fwudyn:FirmwareUpdateConfig xmlns:fwudyn=\"http://www.hp.com/schemas/imaging/con/ledm/firmwareupdatedyn/2010/12/12\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:dd=\"http://www.hp.com/schemas/imaging/con/dictionaries/1.0/\" xsi:schemaLocation=\"http://www.hp.com/schemas/imaging/con/ledm/firmwareupdatedyn/2010/12/12 ../../schemas/FirmwareUpdateDyn.xsd\">\r\n" +
            "<fwudyn:AutomaticCheck>enabled</fwudyn:AutomaticCheck>\r\n" +
            "<fwudyn:AutomaticUpdate>enabled</fwudyn:AutomaticUpdate>\r\n" +
            "</fwudyn:FirmwareUpdateConfig>";
        /// <summary>
        /// Carries the same two enabled settings as FirmwareUpdateConfigXML, but nested inside
        /// FirmwareUpdate and Config elements under a FirmwareUpdateDyn root; each line ends in
        /// CRLF, so the text is byte-for-byte fixed for whichever path receives it.
        /// </summary>
        public const string FirmwareUpdateXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<!--  THIS DATA SUBJECT TO DISCLAIMER(S)INCLUDED WITH THE PRODUCT OF ORIGIN. -->\r\n" +
            "<fwudyn:FirmwareUpdateDyn xsi:schemaLocation=\"http://www.hp.com/schemas/imaging/con/ledm/firmwareupdatedyn/2010/12/12 ../../schemas/FirmwareUpdateDyn.xsd\" xmlns:dd=\"http://www.hp.com/schemas/imaging/con/dictionaries/1.0/\" xmlns:fwudyn=\"http://www.hp.com/schemas/imaging/con/ledm/firmwareupdatedyn/2010/12/12\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\r\n" +
            "\t<fwudyn:FirmwareUpdate>\r\n" +
            "\t\t<fwudyn:Config>\r\n" +
            "\t\t\t<fwudyn:AutomaticCheck>enabled</fwudyn:AutomaticCheck>\r\n" +
            "\t\t\t<fwudyn:AutomaticUpdate>enabled</fwudyn:AutomaticUpdate>\r\n" +
            "\t\t</fwudyn:Config>\r\n" +
            "\t</fwudyn:FirmwareUpdate>\r\n" +
            "</fwudyn:FirmwareUpdateDyn>";
        /// <summary>
        /// First of four pieces: XML1 + XML2 + timestamp text + XML3 + XML4 yields one
        /// ProductConfigDyn document with a TimeStamp inside ProductSettings. XML1 opens the root
        /// and ProductSettings and declares the dd prefix, so none of the pieces is well-formed
        /// alone.
        /// </summary>
        public const string TimeStampDateXML1 = "<prdcfgdyn2:ProductConfigDyn xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:dd=\"http://www.hp.com/schemas/imaging/con/dictionaries/1.0/\"   xmlns:prdcfgdyn2=\"http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2009/03/16\" xmlns:prdcfgdyn=\"http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2007/11/05\"   xsi:schemaLocation=\"http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2009/03/16  ../schemas/ledm2/ProductConfigDyn.xsd    http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2007/11/05 ../schemas/ProductConfigDyn.xsd  http://www.hp.com/schemas/imaging/con/dictionaries/1.0/  ../schemas/dd/DataDictionaryMasterLEDM.xsd\">\r\n" +
            "<prdcfgdyn2:ProductSettings>";
        /// <summary>
        /// Uses the dd prefix declared in TimeStampDateXML1, so it is valid only after that piece.
        /// </summary>
        public const string TimeStampDateXML2 = "<dd:TimeStamp>";
        /// <summary>
        /// Closes the element opened by TimeStampDateXML2; the timestamp text goes between the two.
        /// </summary>
        public const string TimeStampDateXML3 = "</dd:TimeStamp>";
        /// <summary>
        /// Closes ProductSettings and then the root, matching the two elements TimeStampDateXML1
        /// opened, in reverse order.
        /// </summary>
        public const string TimeStampDateXML4 = "</prdcfgdyn2:ProductSettings>\r\n" +
            "</prdcfgdyn2:ProductConfigDyn>";

        /// <summary>
        /// The Windows print spooler's service name, the form service-control APIs take rather than
        /// the display name.
        /// </summary>
        public static string SPOOLER_SERVICE_NAME = "Spooler";
        public static String HP_MACRO_NAME = "hpmacronames.gpd";
        public static String HPSAPS_VERSION = "5.7.4";
        /// <summary>
        /// Version of the telemetry report schema.
        /// </summary>
        public static String PSDr_ver_1_0 = "1.0";
        /// <summary>
        /// Two placeholders: {0} fills the h_lang parameter and {1} is appended after the "dg-"
        /// prefix of h_keyword. String.Format with fewer than two arguments throws FormatException.
        /// </summary>
        public static String HP_HUB_LINK_FOR_NOTCONNETED_DEVICES = "https://hub.vendor.example/apps/Nav?h_pagetype=s-926&h_lang={0}&h_client=s-h-e019-1&h_keyword=dg-{1}";
        /// <summary>
        /// Format string of a help hub page: {0} takes the page type (HP_PageType_*), {1} the
        /// language and {2} the country.
        /// </summary>
        public static String HP_HUB_LINK = "https://hub.vendor.example/apps/Nav?h_pagetype={0}&h_lang={1}&h_cc={2}&h_client=s-h-e019-1";
        public static String HP_GPD_UPDATE_DATE = "2014/06/20";
        public static String SFS_URL_1 = "https://vendor.example/embed/sfs/docl?client=PSD-01";
        public static String SFS_URL_2 = "https://vendor.example/embed/sfs/doc?client=PSD-01";
        /// <summary>
        /// 1033 is the Windows locale identifier for US English.
        /// </summary>
        public static int ENG_ID = 1033;

        public static string OS_VERSION_WIN10_64 = "Win10_64";
        public static string EXPLORER_EXECUTABLE_NAME = "explorer.exe";
        //Constant for Help and Support PageType
        public static string HP_PageType_0 = "s-001";
        /// <summary>
        /// HP_PageType_0 through HP_PageType_7 are the values for the {0} slot of HP_HUB_LINK. The
        /// run goes s-001 to s-007 and then jumps to s-017 for _7, so the strings cannot be rebuilt
        /// from the index.
        /// </summary>
        public static string HP_PageType_1 = "s-002";
        public static string HP_PageType_2 = "s-003";
        public static string HP_PageType_3 = "s-004";
        public static string HP_PageType_4 = "s-005";
        public static string HP_PageType_5 = "s-006";
        public static string HP_PageType_6 = "s-007";
        public static string HP_PageType_7 = "s-017";
        #endregion

        #region Registry related contants
        /// <summary>
        /// Holds no hive, so the caller picks the root key; the value names that follow are read or
        /// written beneath it.
        /// </summary>
        public static string REGPATH_NAME = @"SOFTWARE\IXVEVO\HPPSDR";
        public static string AUTO_UPDATE_SETTINGS = "AutoUpdateEnabled";
        public static string DATA_UPLOAD_SETTINGS = "AllowDataUpload";
        public static string PSDR_VERSION = "PSDrVersion";
        public static string PSDr_OLD_VERSION = "OldPSDrVersion";
        public static string REGISTRY_ENABLE = "Enable";
        public static string REGISTRY_ENABLE_UPDATE = "EnableTestUpdate";
        public static string REGISTRY_DISABLE_UPDATE = "DisableUpdate";
        public static string LOCAL_PATCHING = "LocalPatching";
        /// <summary>
        /// Ends in a backslash, so a product's subkey name is appended directly, e.g.
        /// REGISTRY_UNINSTALL + subkeyName, with no separator added.
        /// </summary>
        public static string REGISTRY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public static string REGISTRY_DISPLAY_NAME = "DisplayName";
        public static string REGISTRY_UNINSTALL_STR = "UninstallString";
        /// <summary>
        /// The 64-bit variant goes through Wow6432Node, where 64-bit Windows keeps the 32-bit
        /// registry view; both variants end in a backslash for direct appending.
        /// </summary>
        public static string REGISTRY_DISP_NAME_64 = @"SOFTWARE\Wow6432Node\VelvitoCalmelix\";
        public static string REGISTRY_DISP_NAME = @"SOFTWARE\VelvitoCalmelix\";
        public static string REGISTRY_PROD_INST = "ProdInstalled";

        /// <summary>
        /// Trailing backslash again; REGISTRY_VAR_PROGRAM_DIR is the value name read beneath it.
        /// </summary>
        public static string REGISTRY_DIGITAL_IMAGING = @"SOFTWARE\Velvito-Calmelix\DigitalImaging\";
        public static string REGISTRY_VAR_PROGRAM_DIR = "InstallFolder";
        /// <summary>
        /// Has both a leading and a trailing backslash, so it is concatenated between a folder and
        /// a file name. Path.Combine would treat the leading backslash as rooted and drop the first
        /// part.
        /// </summary>
        public static string DIGITALIMAGING_FOLDER = @"\Digital Imaging\";
        /// <summary>
        /// Unlike the keys above, this path has no trailing backslash, so a separator is needed
        /// before any subkey name.
        /// </summary>
        public static string REG_INSTALL_PRODUCTS = @"SOFTWARE\Velvito-Calmelix\Installed Products";

        /// <summary>
        /// Leading backslash, so it is appended to a drive or folder path without a trailing
        /// separator.
        /// </summary>
        public static string AUTORUN_FILE = @"\autorun.inf";
        /// <summary>
        /// VERSION_SECTION is an INI section name; DIVISION_KEY, COEXIST_RLNO_KEY and ICE_REV_KEY
        /// are keys read within it.
        /// </summary>
        public static string VERSION_SECTION = "Version";
        public static string DIVISION_KEY = "DIVISION";
        public static string COEXIST_RLNO_KEY = "COEXIST_RELEASE_NUM";
        public static string ICE_REV_KEY = "ICE_REV";
        public static string SETUP_FOLDER = @"\setup\";
        /// <summary>
        /// MODELS_SECTION pairs with DEVICEMODEL_KEY as a section and key in the same INI file.
        /// </summary>
        public static string MODELS_SECTION = "Models";
        public static string DEVICEMODEL_KEY = "devicemodel";
        public static string HP_SCRUBERNAME_64 = "hpzscr40.exe";
        public static string HP_SCRUBERNAME_32 = "hpzscr01.exe";
        /// <summary>
        /// Ends in a space and HP_UNINSTALL_PARMTR starts with one, so HP_DATFILE + path +
        /// HP_UNINSTALL_PARMTR gives "-datfile &lt;path&gt; -showdisconnect -nocopytotemp
        /// -forcereboot" with single spaces. A path containing spaces needs DOUBLE_QUOTES around
        /// it.
        /// </summary>
        public static string HP_DATFILE = "-datfile ";
        public static string HP_UNINSTALL_PARMTR = " -showdisconnect -nocopytotemp -forcereboot";
        /// <summary>
        /// An MSI property name; property lookups in Windows Installer are case-sensitive.
        /// </summary>
        public static string MSI_PROPERTY_MODEL = "ModelName";

        // Links to websites
        public static string HP_CUSTOMER_CARE = "HPCustomerCare";
        public static string ROUTER_WEB_PAGE = "RouterWebPage";
        public static string HPDU_ADDRESS_EPRINT = " https://smart.vendor.example/cms/HPC/ePrint";
        public static string HP_ADDRESS_CUSTOMER_CARE = "https://www.vendor.example/go/customercare";
        public static string HP_VIRTUAL_AGENT = "https://virtualagent.vendor.example";
        public static string HP_INSTATNT_INK_SUBSCRIBE = "https://ink.vendor.example/B6bJG";
        public static string HP_FW_UPDATE_MARKETING_INFO_PAGE = "https://support.vendor.example/document/c02919168";
        public static string HP_SURE_SUPPLY_URL = "https://www.vendor.example/go/suresupply";
        /// <summary>
        /// The same 32-bit and 64-bit key split as REGISTRY_DISP_NAME_64, but without a trailing
        /// backslash; REGISTRY_VAR_RUN is the value name beneath these keys.
        /// </summary>
        public static string REGISTRY_SOFTWARE_UPDATE_64 = @"SOFTWARE\Wow6432Node\Velvito-Calmelix\IXVEVO Software Update";
        public static string REGISTRY_SOFTWARE_UPDATE = @"SOFTWARE\Velvito-Calmelix\IXVEVO Software Update";
        public static string REGISTRY_VAR_RUN = "Run";
        public static string SOFTWARE_UPDATE_EXE = "HPWUCli.exe";
        /// <summary>
        /// Report names the device is asked to print; they are compared or sent as they stand, so
        /// the case must match.
        /// </summary>
        public static string PRINT_QUALITY = "PrintQuality";
        public static string PRINT_ALIGN_PRINTHEAD_REPORT = "alignmentPage";
        public static string PRINT_CLEAN_PRINTHEAD_REPORT = "cleaningVerificationPage";
        public static string PRINT_QUALITY_REPORT = "printQualityTestReport";
        public static string PRINT_DIAGNOSTIC_REPORT = "diagnosticsReport";

        /// <summary>
        /// The release and test links share file names (HPPSdr.xml and HPPSdr.exe) and differ only
        /// in folder, so switching channel means swapping the whole string.
        /// </summary>
        public static string HPPSDR_UPDATE_LINK = "https://ftp.vendor.example/pub/printers/hppsdr/HPPSdr.xml";
        public static string HPPSDR_UPDATE_EXE = "https://ftp.vendor.example/pub/printers/hppsdr/HPPSdr.exe";
        public static string HPPSDR_TEST_UPDATE_LINK = "https://ftp.vendor.example/pub/printers/hppsdr-test/HPPSdr.xml";
        public static string HPPSDR_TEST_UPDATE_EXE = "https://ftp.vendor.example/pub/printers/hppsdr-test/HPPSdr.exe";
        /// <summary>
        /// Folders the new program (HPPSdr.exe) is downloaded from: the start-up offer's and the download
        /// window's, each with its test folder chosen by the test menu.
        /// </summary>
        public static string HPPSDR_PATCH_ROOT = "https://updates.example/pub/printers/diag/";
        /// <summary>
        /// Each root ends in "/", so HPPSDR_EXE or HPPSDR_XML is appended directly, e.g.
        /// HPPSDR_PATCH_ROOT + HPPSDR_EXE.
        /// </summary>
        public static string HPPSDR_TEST_PATCH_ROOT = "https://updates.example/pub/printers/diag-test/";
        public static string HPPSDR_DOWNLOAD_ROOT = "https://downloads.example/pub/printers/diag/";
        public static string HPPSDR_TEST_DOWNLOAD_ROOT = "https://downloads.example/pub/printers/diag-test/";
        /// <summary>
        /// An absolute path on drive C:, independent of the current directory.
        /// </summary>
        public static string HPPSDR_LOCAL_XML_PATH = @"C:\HPPSdr.xml";
        public static string HPPSDR_FIX_LINK = "https://ftp.vendor.example/pub/printers/hppsdr/patches/PSDrSoftwareFix.xml";
        /// <summary>
        /// Matches the last segment of HPPSDR_UPDATE_LINK, as HPPSDR_EXE does for
        /// HPPSDR_UPDATE_EXE.
        /// </summary>
        public static string HPPSDR_XML = "HPPSdr.xml";
        /// <summary>
        /// "Disabled" and "Manual" are Windows service start-mode names, written as the start type
        /// of a service.
        /// </summary>
        public static string SERVICE_DISABLED = "Disabled";
        public static string SERVICE_CHANGE = "Manual";
        public static string HPPSDR_EXE = "HPPSdr.exe";
        public static string HPU_EXE = "hpusetup.exe";
        public static string HPDU_SCAN_DEST_PATCH_LINK = "http://downloads.vendor.example/ewfrf/wc/softwareDownloadIndex?softwareitem=oj-81532-2&lc=en&dlc=en&cc=us&product=3752459&os=4063&lang=en";
        public static string HPDU_SCAN_PATCH_LINK = "http://bizsupport.vendor.example/bizsupport/TechSupport/SoftwareDescription.jsp?lang=en&cc=us&swLang=8&mode=2&taskId=135&swItem=cs-58181-1";
        /// <summary>
        /// Hold the same text as SWLS_PRODUCTION_URL and SWLS_STAGING_URL but are separate fields,
        /// so reassigning one pair leaves the other unchanged.
        /// </summary>
        public static string GET_SWLS_PRODUCTION_URL = "https://solutions.vendor.example/ediags/solutions/software/v3?client=PSDR";
        public static string GET_SWLS_STAGING_URL = "https://solutions-staging.vendor.example/ediags/solutions/software?client=PSDR";
        public static string SCAN_APP_PATH = "ScanAppPath";
        public static string COMMAND_LINE = "Commandline";
        /// <summary>
        /// A scheduled-task name; the spaces make it one argument only when it is quoted on a
        /// command line.
        /// </summary>
        public static string HPSAPS_TASK_NAME = "HPPSdr Restart Diagnose";
        public static string TRANSFORMER_TWAIN_CONNECTION_TYPE = "ConnectionType";

        /// <summary>
        /// Relative to the local-machine hive; INSTALLATION_TYPE is the value name read under it.
        /// </summary>
        public static string REGISTRY_OS_PRODUCT_TYPE = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        public static string INSTALLATION_TYPE = "InstallationType";
        /// <summary>
        /// The per-hive Run key; values placed under it name programs started at logon.
        /// </summary>
        public static string START_UP = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        //FirmwareUpdate UberUtil
        public static string UBER_UTIL = "HPPSDR";
        /// <summary>
        /// Value names stored under UBER_UTIL; the rest of the device state below is kept under the
        /// same key.
        /// </summary>
        public static string PREVIOUS_IP = "PreviousIPAddress";
        public static string CONNECTION_TYPE = "ConnectionType";
        public static string FROM_SCAN = "FromScan";
        public static string WEBGEN_STRING = "WebGenString";
        public static string DEVICE_INFORMATION = "DeviceInformation";
        /// <summary>
        /// A single space, used as a separator when joining strings.
        /// </summary>
        public static string SPACE = @" ";

        public static string STRING_PSDr = @"IXVEVO Print and Scan Doctor";

        //connection testing link
        public static string CONNECTION_TEST_URL = "https://www.vendor.example";

        #endregion

        #region Survey Related constants
        /// <summary>
        /// Multipart form-data boundary: each part of a posted body is preceded by "--" plus this
        /// value, and the body ends with "--" + value + "--". The value must not occur inside any
        /// part.
        /// </summary>
        public static string BOUNDARY = @"---------------------------7da19522904de";
        /// <summary>
        /// ASP.NET Web Forms hidden-field names; their values come from the fetched page and must
        /// be posted back unchanged, or the server rejects the postback.
        /// </summary>
        public static string VIEWSTATE = "__VIEWSTATE";
        public static string EVENTVALIDATION = "__EVENTVALIDATION";
        /// <summary>
        /// Names inside the page's content placeholder; the fully qualified ctl00$ forms appear
        /// further down.
        /// </summary>
        public static string HMODIFIED = "ContainerContentPlaceHolder$hfModified";
        public static string HIDSIGN1 = "ContainerContentPlaceHolder$HidSign";
        public static string HIDSIGN2 = "ContainerContentPlaceHolder$HidSign";
        /// <summary>
        /// The count is a string because it is posted as form text; "8" matches the eight answer
        /// fields ans1 to ans8.
        /// </summary>
        public static string QUESTION_COUNT_STR = "QuestionCount";
        public static string QUESTION_COUNT_NUM = "8";
        /// <summary>
        /// Coded options follow "letter &amp; label &amp; id": splitting "A   &amp;
        /// Ignore.&amp;1352792" on '&amp;' yields the letter with padding, the label and the id,
        /// and the parts need trimming.
        /// </summary>
        public static string ANS_OPT_IGNORE = @"A   & Ignore.&1352792";
        public static string ANS_OPT_IGNORE_TEXT = "Ignore";
        /// <summary>
        /// Fallback text for a field with no known value.
        /// </summary>
        public static string UNKNOWN_STRING = "unknown";

        //Google Analytics constants
        public static string PROBLEMRESOLVED = "problem_resolved";
        /// <summary>
        /// Event field names for the survey answers, sent in lowercase with underscores.
        /// </summary>
        public static string PROBLEMS = "problem_faced";
        public static string PROBLEMCOMMENTS = "problem_details";
        public static string EASEOFUSE = "ease_of_use";
        public static string RATING = "rating";
        public static string OTHERSUPPORTMETHODS = "other_support_methods";
        public static string OTHERSUPPORTMETHOD_COMMENT = "other_support_method_comment";
        public static string SOURCE = "source";
        public static string SOURCE_COMMENT = "source_comment";

        //Surveay Question ID's
        public static string ANS1 = "ans1";
        /// <summary>
        /// ANS1 options A to D use the coded letter/label/id form; ANS1_OPT_COUNT (4) matches them.
        /// </summary>
        public static string ANS1_OPT_A = @"A   & Yes, It resolved the problem for me, and I do not need any further assistance.&1855372";
        public static string ANS1_OPT_B = @"B   & Yes, Although it did not automatically fix my problem, it did help me resolve the issue, and I do not need any further assistance.&1855419";
        public static string ANS1_OPT_C = @"C   & No, I am still experiencing a problem.&1855373";
        /// <summary>
        /// Its label includes &lt;b&gt; markup, while ANS1_OPT_D_TEXT holds the same words without
        /// tags; the _TEXT fields are plain labels for display.
        /// </summary>
        public static string ANS1_OPT_D = @"D   & I did not have a problem to fix, I just wanted to see what <b>IXVEVO Print and Scan Doctor</b> does.&1855425";
        public static string ANS1_OPT_A_TEXT = "Yes, It resolved the problem for me, and I do not need any further assistance.";
        public static string ANS1_OPT_B_TEXT = "Yes, Although it did not automatically fix my problem, it did help me resolve the issue, and I do not need any further assistance.";
        public static string ANS1_OPT_C_TEXT = "No, I am still experiencing a problem";
        public static string ANS1_OPT_D_TEXT = "I did not have a problem to fix, I just wanted to see what IXVEVO Print and Scan Doctor does.";

        // Test and fix result fields
        public const string TEST_NAME = "test_name";
        /// <summary>
        /// Field names for test and fix outcomes, posted alongside TEST_NAME; test and fix results
        /// use parallel result, error code, error message and details fields.
        /// </summary>
        public const string TEST_RESULT = "test_result";
        public const string TEST_ERROR_CODE = "test_error_code";
        public const string TEST_ERROR_MSG = "test_error_msg";
        public const string TEST_DETAILS = "test_details";
        public const string FIX_RESULT = "fix_result";
        public const string FIX_ERROR_CODE = "fix_error_code";
        public const string FIX_ERROR_MSG = "fix_error_msg";
        public const string FIX_DETAILS = "fix_details";
        /// <summary>
        /// ORG_NAME and CODE_NAME are short identifiers sent with the report data.
        /// </summary>
        public const string ORG_NAME = "cscr";
        public const string CODE_NAME = "psdr";

        /// <summary>
        /// Report names for the print and scan diagnosis summaries.
        /// </summary>
        public const string DIAGNOSE_RESULT_REPORT_PRINT = "print_diagsummary";
        public const string DIAGNOSE_RESULT_REPORT_SCAN = "scan_diagsummary";
        public const string MONIKER_VERSION = "1.0";
        public const string FORM_NAME = "survey";
        public const string PSDR_DATA = "data";
        /// <summary>
        /// Report field names in lowercase snake case; the values are fixed field names, not data.
        /// </summary>
        public const string OS_SOURCE = "os_upgrade_source";
        public const string DOTNET_VERSION = "dotnet_version";
        public const string FDRPS_STATUS = "fdrps_status_change";
        public const string FDPHS_STATUS = "fdphs_status_change";
        public const string WARRANTY_STATUS = "warranty_status";
        public const string CV1_VALUE = "cv1_value";
        public const string EWS_PASSWORD_PROTECTED = "ews_password_protected";
        public const string SLC_VALUE = "slc_value";
        public const string PATCHES_RAN = "patches_applied";
        public const string ESCL_STATUS = "escl_status";
        public const string SOFTWARE_LOOKUP_SERVICE_URL = "software_lookup_service_url";
        public const string SOFTWARE_LOOKUP_SERVICE_STATUS = "software_lookup_service_download_result";
        public const string SOFTWARE_LOOKUP_SERVICE_SUPPORTED = "software_lookup_service_supported";
        public const string SOFTWARE_LOOKUP_SERVICE_FUNCTION_TYPE = "software_lookup_service_function_type";
        public const string SOFTWARE_LOOKUP_SERVICE_SOLUTION_TYPE = "software_lookup_service_solution_type";
        /// <summary>
        /// Device and PC property keys begin with an underscore, like the firmware and wireless
        /// keys below.
        /// </summary>
        public const string DEVICE_MODEL_NAME = "_dev_model_name";
        public const string WSD_MODEL_NAME = "_dev_wsd_model_name";
        public const string DEVICE_CONNECTION_TYPE = "_dev_connection_type";
        public const string PC_CONNECTION_TYPE = "_pc_connection_type";
        public const string DEVICE_CLASS = "_dev_class";
        // Buttons/Hyperlink
        public const string CONTINUE_BUTTON = "Continue";
        /// <summary>
        /// Button and hyperlink names recorded when the user clicks them; they are plain words, not
        /// localized display text.
        /// </summary>
        public const string BACK_BUTTON = "Back";
        public const string CANCEL_BUTTON = "Cancel";
        public const string RETRY_BUTTON = "Retry";
        public const string START_BUTTON = "Start";
        public const string SERACH_BUTTON = "Search";
        public const string NEXT_BUTTON = "Next";
        public const string EXIT_BUTTON = "Exit";
        public const string CLOSE_BUTTON = "Close";
        public const string SKIP_BUTTON = "Skip";
        public const string YES_BUTTON = "Yes";
        public const string NO_BUTTON = "No";
        public const string PRINTER_WEBPAGE_BUTTON = "PrinterWebPage";
        public const string SUPPORT_CARE_HYPERLINK = "SupportCare";
        public const string VIEW = "View";

        // Wireless
        public const string WIFI_LIST_COUNT = "_wifi_list_count";
        /// <summary>
        /// Wireless report keys; WIFI_DEFAULT_VALUE_COUNT stands in the count field when no count
        /// is available, so that field may hold text instead of a number.
        /// </summary>
        public const string VSA_CODE = "_vsa_code";
        public const string WIFI_DEFAULT_VALUE_COUNT = "unavailable";

        /// <summary>
        /// ANS2 options are bare ids rather than the coded letter/label/id form; ANS2_OPT_COUNT (6)
        /// matches A to F.
        /// </summary>
        public static string ANS2 = "ans2";
        /// <summary>
        /// The "other" option's field name is "other" followed by the same id as ANS2_OPT_F.
        /// </summary>
        public static string ANS2_OTHE = @"other1855378";
        public static string ANS2_OPT_A = "1855375";
        public static string ANS2_OPT_B = "1855376";
        public static string ANS2_OPT_C = "1856225";
        public static string ANS2_OPT_D = "1856300";
        public static string ANS2_OPT_E = "1856301";
        public static string ANS2_OPT_F = "1855378";
        public static string ANS2_OTHER_TEXT = "other";
        public static string ANS2_OPT_A_TEXT = @"I couldn't print";
        public static string ANS2_OPT_B_TEXT = @"I couldn't scan";
        public static string ANS2_OPT_C_TEXT = @"I needed help getting my product connected to my network";
        public static string ANS2_OPT_D_TEXT = @"Error message on the product control panel or blinking lights";
        public static string ANS2_OPT_E_TEXT = @"Problem with printed pages";
        public static string ANS2_OPT_F_TEXT = @"I needed help with something else";

        public static string ANS3 = "ans3";
        /// <summary>
        /// Eleven coded options, A for 0 to K for 10, matching ANS3_OPT_COUNT (11). The middle part
        /// after splitting on '&amp;' is "&lt;b&gt;n&lt;/b&gt;" plus padding, so the plain digit
        /// comes from the _TEXT field.
        /// </summary>
        public static string ANS3_OPT_A = @"A   & <b>0</b>      &1855380";
        public static string ANS3_OPT_B = @"B   & <b>1</b>      &1855381";
        public static string ANS3_OPT_C = @"C   & <b>2</b>      &1855382";
        public static string ANS3_OPT_D = @"D   & <b>3</b>      &1855383";
        public static string ANS3_OPT_E = @"E   & <b>4</b>      &1855384";
        public static string ANS3_OPT_F = @"F   & <b>5</b>      &1855385";
        public static string ANS3_OPT_G = @"G   & <b>6</b>      &1855386";
        public static string ANS3_OPT_H = @"H   & <b>7</b>      &1855387";
        public static string ANS3_OPT_I = @"I   & <b>8</b>      &1855388";
        public static string ANS3_OPT_J = @"J   & <b>9</b>      &1855389";
        public static string ANS3_OPT_K = @"K   & <b>10</b>     &1855379";
        public static string ANS3_OPT_A_TEXT = "0";
        public static string ANS3_OPT_B_TEXT = @"1";
        public static string ANS3_OPT_C_TEXT = @"2";
        public static string ANS3_OPT_D_TEXT = @"3";
        public static string ANS3_OPT_E_TEXT = @"4";
        public static string ANS3_OPT_F_TEXT = @"5";
        public static string ANS3_OPT_G_TEXT = @"6";
        public static string ANS3_OPT_H_TEXT = @"7";
        public static string ANS3_OPT_I_TEXT = @"8";
        public static string ANS3_OPT_J_TEXT = @"9";
        public static string ANS3_OPT_K_TEXT = @"10";

        public static string ANS4 = "ans4";
        /// <summary>
        /// Same layout as ANS3 with its own ids.
        /// </summary>
        public static string ANS4_OPT_A = @"A   & <b>0</b>      &1855391";
        public static string ANS4_OPT_B = @"B   & <b>1</b>      &1855392";
        public static string ANS4_OPT_C = @"C   & <b>2</b>      &1855393";
        public static string ANS4_OPT_D = @"D   & <b>3</b>      &1855394";
        public static string ANS4_OPT_E = @"E   & <b>4</b>      &1855395";
        public static string ANS4_OPT_F = @"F   & <b>5</b>      &1855396";
        public static string ANS4_OPT_G = @"G   & <b>6</b>      &1855397";
        public static string ANS4_OPT_H = @"H   & <b>7</b>      &1855398";
        public static string ANS4_OPT_I = @"I   & <b>8</b>      &1855399";
        public static string ANS4_OPT_J = @"J   & <b>9</b>      &1855400";
        /// <summary>
        /// Pads with a tab rather than spaces; string.Trim() with no arguments removes both kinds
        /// of whitespace.
        /// </summary>
        public static string ANS4_OPT_K = "K   & <b>10</b>\t  &1856086";
        public static string ANS4_OPT_A_TEXT = @"0";
        public static string ANS4_OPT_B_TEXT = @"1";
        public static string ANS4_OPT_C_TEXT = @"2";
        public static string ANS4_OPT_D_TEXT = @"3";
        public static string ANS4_OPT_E_TEXT = @"4";
        public static string ANS4_OPT_F_TEXT = @"5";
        public static string ANS4_OPT_G_TEXT = @"6";
        public static string ANS4_OPT_H_TEXT = @"7";
        public static string ANS4_OPT_I_TEXT = @"8";
        public static string ANS4_OPT_J_TEXT = @"9";
        public static string ANS4_OPT_K_TEXT = @"10";

        public static string ANS5 = "ans5";
        /// <summary>
        /// ANS5 options are bare ids like ANS2.
        /// </summary>
        public static string ANS5_OPT_A = @"1855401";
        public static string ANS5_OPT_B = @"1855402";
        public static string ANS5_OPT_C = @"1855403";
        public static string ANS5_OPT_D = @"1855404";
        public static string ANS5_OPT_E = @"1855405";
        public static string ANS5_OPT_F = @"1855406";
        public static string ANS5_OPT_G = @"1855407";
        public static string ANS5_OPT_H = @"1855408";

        /// <summary>
        /// Plain labels for the ANS5 options, kept separately from their ids.
        /// </summary>
        public static string ANS5_OPT_A_TEXT = @"I will ask a friend for help.";
        public static string ANS5_OPT_B_TEXT = @"I will search for an answer on the internet";
        public static string ANS5_OPT_C_TEXT = @"I was going to call IXVEVO Support, but now I do not need to, since my issue has been resolved.";
        public static string ANS5_OPT_D_TEXT = @"I will call IXVEVO Support";
        public static string ANS5_OPT_E_TEXT = @"I will search on social media (for example, Twitter, Facebook, other)";
        public static string ANS5_OPT_F_TEXT = @"I already contacted IXVEVO Support about this issue";
        public static string ANS5_OPT_H_TEXT = @"Other";
        public static string ANS5_OPT_G_TEXT = @"1855407";

        public static string ANS6 = "ans6";
        /// <summary>
        /// ANS6 options use two spaces before '&amp;', one fewer than ANS1, so parsing must not
        /// depend on a fixed padding width.
        /// </summary>
        public static string ANS6_OPT_A = @"A  & Mentioned in IXVEVO e-mail or social media post";
        public static string ANS6_OPT_B = @"B  & IXVEVO Support or Driver alert (email)&1855409";
        public static string ANS6_OPT_C = @"C  & Link on IXVEVO.com online support forums&1855410";
        public static string ANS6_OPT_D = @"D  & Directed to by an IXVEVO support agent&1855411";
        public static string ANS6_OPT_E = @"E  & Internet search&1855414";
        public static string ANS6_OPT_F = @"F  & Other&1855415";
        public static string ANS6_OPT_A_TEXT = @"Mentioned in IXVEVO e-mail or social media post";
        public static string ANS6_OPT_B_TEXT = @"IXVEVO Support or Driver alert (email)";
        public static string ANS6_OPT_C_TEXT = @"Link on IXVEVO.com online support forums";
        public static string ANS6_OPT_D_TEXT = @"Directed to by an IXVEVO support agent";
        public static string ANS6_OPT_E_TEXT = @"Internet search";
        public static string ANS6_OPT_F_TEXT = @"Other";
        /// <summary>
        /// ANS6_OPT_G_TEXT and ANS6_OPT_H_TEXT have no coded ANS6_OPT_ field.
        /// </summary>
        public static string ANS6_OPT_G_TEXT = @"Icon/shortcut appeared my desktop";
        public static string ANS6_OPT_H_TEXT = @"IXVEVO support forum/ internet search/social media post";

        /// <summary>
        /// ANS7 and ANS8 have no option constants in this class.
        /// </summary>
        public static string ANS7 = "ans7";
        public static string ANS8 = "ans8";

        /// <summary>
        /// Fully qualified Web Forms names carry the ctl00$ prefix of the master page's naming
        /// container.
        /// </summary>
        public static string ctl00ContainerContentPlaceHolderHidSign = "ctl00$ContainerContentPlaceHolder$HidSign";
        public static string ctl00ContainerContentPlaceHolderhfModified = "ctl00$ContainerContentPlaceHolder$hfModified";
        /// <summary>
        /// A browser submits an image button as two fields, name.x and name.y, holding the click
        /// coordinates; both must be posted for the server to see a Next click.
        /// </summary>
        public static string ctl00ContainerContentPlaceHolderImgBtnNext1 = "ctl00$ContainerContentPlaceHolder$ImgBtnNext.x";
        public static string ctl00ContainerContentPlaceHolderImgBtnNext2 = "ctl00$ContainerContentPlaceHolder$ImgBtnNext.y";

        // Answer count for each question
        public static int ANS1_OPT_COUNT = 4;
        /// <summary>
        /// Per-question option counts; ANS4 has no count field here.
        /// </summary>
        public static int ANS2_OPT_COUNT = 6;
        public static int ANS5_OPT_COUNT = 7;
        public static int ANS3_OPT_COUNT = 11;
        public static int ANS6_OPT_COUNT = 8;
        #endregion

        // URL for downloding LFP IJ Driver
        public static String LFPDownloadURL = @"https://www.vendor.example/go/PageWideXL/installer";

        // Firmware Update
        public const String FIRMWARE_UPDATE_SUPPORTED = "_firmware_update_supported";
        /// <summary>
        /// Firmware-state keys begin with an underscore and mix const and static fields, so only
        /// the const ones are copied into callers at compile time.
        /// </summary>
        public const String FIRMWARE_UPDATE_DISABLED = "_firmware_update_disabled";
        public const String FIRMWARE_UPDATE_STATUS = "_firmware_update_status";
        public const String SOFTWARE_STATUS = "_software_status";
        public const String FULL_SOFTWARE_INSTALLED = "_full_software_instaled";
        public static String OLD_FW_DATE_CODE_INSTALLED = "_old_fw_date_code_installed";
        public static String FW_VERSION_AVAILABLE = "_fw_version_available";
        public static String NEW_FW_DATE_CODE_AVAILABLE = "_new_fw_date_code_available";
        public static String OLD_FW_DATE_CODE_REPLACED = "_old_fw_date_code_replaced";
        public static String FW_VERSION_INSTALLED = "_fw_version_installed";
        public static String NEW_FW_DATE_CODE_INSTALLED = "_new_fw_date_code_installed";
        public static String FW_UPDATE_REQUIRED = "_fw_update_required";
        public static String EWS_PASSWORD_REQUIRED = "_ews_password_required";
        public static String AUTO_FW_UPDATE_ON = "_auto_fw_update_on_manual_firmware_upgrade_devices";
        public static String UPDATE_LOCK_STATE = "_update_lock_state_enabled";

        /// <summary>
        /// Keys for firmware actions taken, as opposed to the state keys above.
        /// </summary>
        public static String SET_EWS_PASSWORD = "_set_ews_password";
        public static String EWS_PASSWORD_CANCEL = "_user_cancel_ews_pswd";
        public static String SET_AUTO_FW_UPDATE = "_set_auto_fw_update";
        public static String DOWNLOAD_FW_UPDATE_FILE = "_download_fw_update_file";
        public static String SET_UPDATE_LOCK_STATE = "_set_update_lock_state";
        public static String MANUAL_FW_UPGRADE = "_manual_fw_upgrade";
        public static String UPDATE_LOCK_STATE_REVERT = "_update_lock_state_revert";

        /// <summary>
        /// Keys for the timestamp check and related device traits.
        /// </summary>
        public const String TIME_STAMP_OUT_OF_DATE = "_time_stamp_out_of_date";
        public const String DEVICE_FAX_SUPPORTED = "_device_fax_supported";
        public const String DEVICE_GEN2 = "_device_Gen2";
        public const String TIMESTAMP_UPDATE_STATUS = "_time_stamp_update_status";

        /// <summary>
        /// Device trait keys for port and installed-software state.
        /// </summary>
        public const String DEVICE_OPS = "_device_OPS";
        public const String NW_DEVICE_PORT = "_nw_device_port";
        public static String FULL_SOTWARE_INSTALLED_DEVICE = "_full_software_installed_device";
        public static String FW_UPGRADE_ENABLED_DEVICE = "_manual_fwupgrade_enabled_device";

        /// <summary>
        /// Remote and local locations of the same settings file name; the local one is an absolute
        /// path on drive C:.
        /// </summary>
        public const String FW_UPGRADE_SETTINGS_FILE_PATH = "https://ftp.vendor.example/pub/printers/hppsdr/FWUpgradeSettings.xml";
        public const String FW_UPGRADE_SETTINGS_FILE_PATH_LOCAL = @"C:\FWUpgradeSettings.xml";

        /// <summary>
        /// Key names for the skipped-update state; their text mentions three skips, the same number
        /// as MANUAL_FW_UPDATE_USER_SKIP_COUNT.
        /// </summary>
        public static String MANUAL_FW_UPGRADE_USER_SKIP_ALREADY = "_manual_fw_update_three_skip";
        public static String MANUAL_FW_UPGRADE_LATER_AVAILABLE_AFTER_THREE_SKIP = "_manual_fw_update_available_after_three_skip";

        /// <summary>
        /// Registry value names holding a skipped firmware version and its skip count.
        /// </summary>
        public static String SKIP_FW_VERSION = "FirmwareVersion";
        public static String FW_UPDATE_SKIP_COUNT = "SkipCount";
        /// <summary>
        /// Keys are decimal strings "0" to "10", so an int code needs ToString() first: 4 becomes
        /// "4", which maps to "Failed_Invalid_User_Credentials". The indexer throws
        /// KeyNotFoundException for an absent key such as "11", while TryGetValue returns false.
        /// The dictionary is one mutable instance shared by the process.
        /// </summary>
        public static Dictionary<String, String> FWUpdateResultMap = new Dictionary<string, string>()
        {
            {"0","Successful"},
            {"1","Failed_Download_Failure"},
            {"2","Failed_No_Internet_Connection"},
            {"3","Failed_No_User_Consent"},
            {"4","Failed_Invalid_User_Credentials"},
            {"5","Failed_SupportedModel_NotAvailable"},
            {"6","Failed_DeviceNotReady"},
            {"7","Failed_InvalidPort"},
            {"8","Device_Updated_Failed_Validation"},
            {"9","Failed_Other"},
            {"10","Element_NotAvailable"},
        };

        public const string FirewallName = "FirewallName";
        /// <summary>
        /// A process name without an extension, the form Process.GetProcessesByName matches.
        /// </summary>
        public static string Firewall_chm_ProcessName = "hh";
        /// <summary>
        /// Report keys for whether the IPP and PWG raster drivers are installed.
        /// </summary>
        public const string IPP_DRIVER_INSTALLED = "_ipp_driver_installed";
        public const string PWG_RASTER_DRIVER_INSTALLED = "_pwg_raster_driver_installed";

        //Multi fw upgrade
        public const String FULL_SOFTWARE_DOWLOAD = "_download_full_software";
        /// <summary>
        /// Milliseconds: 5 * 60 * 1000 = 300000 for download and 7 * 60 * 1000 = 420000 for
        /// install, both well within int range.
        /// </summary>
        public static int FW_DOWNLOAD_TIMEOUT = 5 * 60 * 1000; // 5 minute
        public static int FW_INSTALL_TIMEOUT = 7 * 60 * 1000; // 7 minutes

        /// <summary>
        /// Three skips, matching the "three skip" text of MANUAL_FW_UPGRADE_USER_SKIP_ALREADY.
        /// </summary>
        public static int MANUAL_FW_UPDATE_USER_SKIP_COUNT = 3;

        /// <summary>
        /// Absolute path, valid only where that folder exists.
        /// </summary>
        public static string IE_EXPLORER_PATH = @"C:\Program Files\Internet Explorer\iexplore.exe";

        // PSA device properties
        public const string ITEM_NAME_DISPLAY_PROP = @"System.ItemNameDisplay";
        /// <summary>
        /// Windows property system names; with ITEM_NAME_DISPLAY_PROP they are the four names
        /// PSADeviceInformationProperties returns.
        /// </summary>
        public const string DEVICE_INSTANCE_ID_PROP = @"System.Devices.DeviceInstanceId";
        public const string CONTAINER_ID_PROP = @"System.Devices.ContainerId";
        public const string DEVICE_INTERFACE_PRINTER_NAME_PROP = @"System.DeviceInterface.PrinterName";

        //PSA device AQS
        public const string DEVICE_PSA_PRINTER_AQS = @"System.Devices.ClassGuid:=""{4d36e979-e325-11ce-bfc1-08002be10318}"" " +
                      "AND System.Devices.CompatibleIds:~~\"1284_CID_MS_IPP\" OR System.Devices.CompatibleIds:~~\"1284_CID_MS_MPS\"";

        //MicroSoft Print Drivers Ids
        public const string IPP_MICROSOFT_CLASS_DRIVERID = "1284_CID_MS_IPP";
        /// <summary>
        /// These two IDs are the strings DEVICE_PSA_PRINTER_AQS matches with ~~, the AQS "contains"
        /// operator, against CompatibleIds.
        /// </summary>
        public const string UNIVERSAL_PRINTCLASS_DRIVERID = "1284_CID_MS_MPS";

        /// <summary>
        /// Property keys in the "{format GUID} property id" form: a GUID, a space, then a decimal
        /// id.
        /// </summary>
        public const String PSA_AUMID_PROPERTY = @"{A925764B-88E0-426D-AFC5-B39768BE59EB} 1";
        public const String PRINTER_QUEUE_NAME = @"{f01fac5d-e5f6-485f-a8c6-27446425998c} 5";
        /// <summary>
        /// A package family name, the package name and a publisher ID joined by an underscore.
        /// </summary>
        public const String HPSmartPackageFamilyName = @"AD2F1837.HPPrinterControl_v10z8vjag6ke6";

        /// <summary>
        /// Compared with the OS major version and build number; WIN10_RS4 is a long, so an int
        /// build value widens implicitly in the comparison.
        /// </summary>
        public static int OSMAJORVERSION_WIN10 = 10;
        public static long WIN10_RS4 = 17134;
        /// <summary>
        /// Returns the same four-name array on every read after the first; callers rely on index
        /// positions, so the order is fixed.
        /// </summary>
        public static IReadOnlyList<string> PSADeviceInformationProperties
        {
            get
            {
                // The first read finds the field null and builds the array; later reads skip
                // straight to the final return.
                if (_psaDeviceInformationProperties == null)
                {
                    // Order: display name, device instance id, container id, printer name; indices
                    // 0 to 3 map to them in that order.
                    var properties = new string[] { ITEM_NAME_DISPLAY_PROP, DEVICE_INSTANCE_ID_PROP, CONTAINER_ID_PROP,
                        DEVICE_INTERFACE_PRINTER_NAME_PROP };
                    // Stores the array before returning it, so later reads return this same
                    // instance.
                    _psaDeviceInformationProperties = properties;
                    return _psaDeviceInformationProperties;
                }

                return _psaDeviceInformationProperties;
            }
        }

        /// <summary>
        /// Mutable lists shared by the process; Contains uses the default string comparer, which is
        /// ordinal and case-sensitive, so "6kd23a" would not match.
        /// </summary>
        public static List<String> ProductNumberMars = new List<String> { "6KD23A", "6KD23H", "6KD24A", "6KD24F", "6KD24H", "6KD25A", "6KD25H", "6KD26A", "6KD26F", "6KD26G", "6KD26H" };
        public static List<String> ProductNumberNeptune = new List<String> { "3EK10A", "3EK11A", "3EK11F", "3EK12A", "3EK13A", "3EK13B", "3EK13F", "3EK15A", "3EK15B", "3EK15F", "3XB77A", "3XB78A", "3XB78F", "Y3T75A" };
        public static List<String> ProductNumberPanther = new List<String> { "2QU13A", "2QU13B", "2QU12A", "2QU12B", "2QU14A", "2QU14B" };
        public static List<String> ProductNumberEragon = new List<String> { "F2L46A", "F2L46AR", "F2L46B", "F2L46BR" };

        // Requests
        public static String[] ProcutID3M = { "2354", "2454", "2554", "2654", "2754", "2854", "2954" };
        /// <summary>
        /// Ids kept as strings because values such as "0872" lose the leading zero as ints; they
        /// pair with ProcutNumbersHorizon, as ProcutID3M does with ProcutNumbers3M.
        /// </summary>
        public static String[] ProcutIDHorizon = { "0872", "0972" };

        // Exhaustive list of product numbers that 3M can support
        public static String[] ProcutNumbers3M = { "1KR42A", "1KR43A", "1KR44A", "3UK84A", "1KR45A", "1KR54A", "1KR46C", "1KR50B", "1KR49B", "1KR51B",
                                                     "1KR52B", "3UK83B", "1KR53D", "3UK97D", "3UK85D", "3UK93D", "1KR55D", "1KR56A", "3UK83A", "1KR47A",
                                                     "1KR48A", "1MR66A", "1MR67A", "1MR79A", "1MR69C", "1MR74A", "1MR78A", "1MR71B", "1MR70B", "1MR78B",
                                                     "1MR72B", "1MR75A", "1MR76A", "1MR73D", "3UK98D", "1MR80D", "3UK90D", "3UK96D", "3UK91A", "3UK86A",
                                                     "3UK92A", "3UK88A", "3UK89A", "3UK94A", "3UK91B", "3UK87B", "3UK86B", "3UK95B", "3UL02A", "3UL06A",
                                                     "3UL04A", "3UL01A", "3UK99D", "3UL00D", "1MR68D", "3UL05A", "3UL03A", "3UL05B", "3UL03B", "3UL07B",
                                                     "3UL01B", "1KR55B", "1G5M0A", "1G5M1A", "1G5M2A", "1G5L3A", "1G5L4A", "1G5L5A", "1G5L6A", "1G5L7A",
                                                     "1G5L8A", "1G5L9A", "22A60D", "22A61D", "22A62D", "22A63D", "257F8A", "22A55B", "22A56B", "22A57B",
                                                     "22A58B", "22A59B", "22A64B", "257F9B", "257G0B", "226Y9A", "226Y2D", "226Y3D", "226Y0B", "226Y1B",
                                                     "226Y9B", "226Y4B", "226Y5B", "226Y6B", "226Y7B", "3UC66A", "1KR57A", "3UC65A", "1KR58A", "5LJ23A",
                                                     "4KJ65A", "1KR63C", "5LJ14A", "5LJ15A", "5LJ16A", "1KR62A", "1KR61A", "3UC64A", "5LJ17A", "5LJ18A",
                                                     "5LJ19A", "1KR64B", "1KR65B", "1KR66B", "3UC59B", "3UC60B", "3UC61B", "4KJ66B", "1KR67D", "3UC63D", "4KJ64D",
                                                     "4KJ71D", "4KJ73D", "4KJ72D", "5LJ20D", "1KR69A", "1KR70B", "1KR71B", "4KJ67B", "4KJ68B", "4KJ69B",
                                                     "4KJ70B", "3UC57B", "3UC58D", "3UC62D", "6SB41D", "6SB40B", "1L0H6A", "1L0H7A", "1L0H8A", "1L0H9A",
                                                     "1L0J0A", "1K7K3A", "1K7K4A", "1K7K5A", "1K7K6A", "1K7K7A", "229X1D", "229X2D", "229X3D", "229X6D",
                                                     "257B7A", "257B8A", "257C1A", "257C2A", "229W7B", "229W8B", "229W9B", "229X0B", "257B9B", "257C0B",
                                                     "257C3B", "257C4B", "257C5B", "228F5A", "228F6A", "228F7A", "228G2D", "228G3D", "228G4D", "229X4D",
                                                     "228F8B", "228F9B", "228G0B", "228G1B", "229X5B"
        };

        /// <summary>
        /// Report keys for the factory reset and 3M firmware checks.
        /// </summary>
        public static String RESET_FACTORY_DEFAULT_REQUIRED = "_factory_reset_required";
        public static String RESET_FACTORY_DEFAULT_STATUS = "_factory_reset_status";
        public static String FIRMWARE_VERSION_3M = "_firmware_version_3M";

        /// <summary>
        /// Report key naming the reset type used to fix a setup issue.
        /// </summary>
        public static String SETUP_ISSUE_FIX_RESET_TYPE = "_setup_issue_reset_type";

        /// <summary>
        /// Same text as EXPLORER_EXECUTABLE_NAME but a separate field, so the two can differ if one
        /// is reassigned.
        /// </summary>
        public static String EXPLORER_EXE = "explorer.exe";
        /// <summary>
        /// A single double-quote character, used to wrap paths containing spaces on a command line.
        /// </summary>
        public static String DOUBLE_QUOTES = "\"";


        /// <summary>
        /// All lowercase, so a driver name must be lowered, or compared case-insensitively, before
        /// matching it.
        /// </summary>
        public static string MicrosoftIppClassDriver = "microsoft ipp class driver";
        /// <summary>
        /// Product numbers for the ProcutIDHorizon ids; lookups over the array are linear scans
        /// with ordinal matching.
        /// </summary>
        public static string[] ProcutNumbersHorizon = {"6GW99A", "9YF95A", "6GX04A", "6GX05A", "6GX06A", "9YF97A", "9YF98A", "6GX00A", "6GX01A", "9YG08A",
                                                        "9YG09A", "9YF91A", "9YG02A", "9YG05A", "9YF89A", "9YF92A", "9YG10A", "9YG11A", "6GX09A", "6GX10A",
                                                        "6GX11A", "6GX13A", "6GX14A", "6GW69A", "6GW62A", "9YF83A", "6GW64A", "9YF80A", "9YF85A", "6GW60A",
                                                        "6GW66A" };

        /// <summary>
        /// Ids and product numbers for factory reset support; a match in either array is a separate
        /// check.
        /// </summary>
        public static String[] ProcutId_FactoryReset = { "4054", "3454" };
        /// <summary>
        /// Product numbers accepted for factory reset, using the same case-sensitive ordinal
        /// matching as the other product lists.
        /// </summary>
        public static string[] ProcutNumbers_FactoryReset = {"223N1A", "223N5A", "2K4U7A", "2K4U8A", "2K4V1A", "2K4V2A", "2K4V3A", "2K4V4A", "2K4V5A", "2K4V6A", "2K4V7A", "223N4B", "223N5B", "223N1B",
                                                         "2K4U7B", "2K4U8B", "2K4U9B", "2K4V4B", "2K4V5B", "2K4V6B", "2K4V7B", "2K4V8B", "2K4V9B", "2K4W0B", "2K4W1B", "2K4W2B", "2K4W3B", "2K4W4B", "223N6A",
                                                         "223N7A", "223N8A", "2K4V8A", "2K4W0A", "2K4W1A", "2K4W2A", "223R1A", "223R1A", "223R2A", "223R3A", "223R9A", "223S0A", "2K5K2A", "2K5K3A", "2K5K4A", "2K5K5A", 
                                                         "2K5K6A", "2K5K7A", "2K5K8A", "2K5K9A", "2K5L0A", "2K5L1A", "2K5L2A", "2K5L3A", "2K5L4A", "223R4B", "223R5B", "223R3B", "223R6B", "223R9B", "2K5K3B", "2K5K5B",
                                                         "2K5K6B", "2K5K7B", "2K5K8B", "223R6A", "223R7A", "223R8A", "2K5L5A", "2K5L6A", "2K5L7A", "26K67A", "26K68A", "2A9Q2A", "2A9Q3A", "26K69A", "26K70A", "26K71A", "2A9Q4A", "2A9Q5A", "2A9Q6A", "26K72A", "26K73A", "26K74A", "2A9Q7A", "2A9Q8A", "2A9Q9A",
                                                         "26K67B", "26K68B", "26K69B", "26K70B", "26K71B","26K72B", "297W8A", "297W9A", "297X0A", "297X1A", "26Q90A", "26Q91A", "26Q92A", "26Q93A", "2A9T7A", "2A9T8A", "2A9T9A", "2A9U0A", "26Q90B", "26Q91B", "26Q92B", "26Q93B", 
                                                         "26Q94B", "26Q94A", "26Q95A", "26Q96A", "26Q97A" };
    }
}
