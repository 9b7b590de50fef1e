using BrivoDor;
using System.Xml.Schema;
using System.Windows.Forms;
using BrivoDor.Localization;
using System.Management;
using System.Windows;
using System.Web;
using NLog;
using BrivoDor.Models;
using HPDiagnosticCoreLib;

namespace BrivoDor.Common
{
    #region Driver check
    internal enum DevType
    {
        karnak,
        cue,
        laserjet,
        scanjet,
        transformer,
        lfp,
        unknown
    }
    #endregion


    internal enum SURE_SUPPLY_SEARCH_TYPE { PRINTER_MODEL, PRINTER_CATRIDGE , PRINTER_SELECTABILITY_NUMBER, PRINTER_NAME}
    /// <summary>
    /// Each value selects one kind of message box or dialog to show.
    /// </summary>
    public enum eMessageBoxs
    {
        msgNone, msgRestart, msgFix, msgUninstall, msgTestPrint, msgHelp, msgUninstallDriver, msgTestScan, msgContinue, msgSkip, msgGetUpdate, msgType1Error, msgType1ErrorOffline, msgType2Error,
        msgPQPrint, msgPQPrintedCorrectly, msgPQNotPrintedTestPrint, msgTurnDeviceSharingOn, msgPowerCyclePrinter, msgTurnDeviceSharingOff, msgNoPrintLJ, msgUpdateRestart, msgNoPrint,msgContactHP, msgInstallSoftware
    };
    public enum ISSUE_DIAGNOSE_STATUS { DIAGNOSE_FAILED, DIAGNOSE_SUCCESS, DIAGNOSE_SKIPPED };
    /// <summary>
    /// Listed in print diagnosis order, so ordinal comparisons and loops over this enum follow that
    /// sequence; insert new steps with that in mind.
    /// </summary>
    public enum DIAGNOSE_STATE
    {
        //Print
        RECOMMENDED_UPDATES,
        PRINT_SPOOLER,
        DRIVER_CHECK,
        STATUS_CHECK,
        DEVICE_MANAGER,
        DEVICE_ONLINE,
        PRINT_QUEUE,
        PORT_MATCH,
        DEVICE_CONFLICTS,
        TEST_PAGE
    };
    /// <summary>
    /// Listed in scan diagnosis order; ordinals shift if entries are inserted.
    /// </summary>
    public enum SCANNER_DIAGNOSE_STATE
    {
        //Scan
        SCAN_RECOMMENDED_UPDATES,
        SCAN_DEVICE_MANAGER,
        SCAN_DRIVER_CHECK,
        SCAN_STATUS_CHECK,
        WINDOW_SCAN,
        SOLUTION_CENTER,
        TWAIN,
        REGISTRY,
        SCAN_FLOW_MANAGER,
        DIGITAL_IMAGING_MONITOR,
        HP_SCAN,
        HP_MFP_SCAN,
        FRONT_PANEL,
        TEST_SCAN
    };
    public enum DIAG_STATUS { DIAGNOSE_STATUS_RUNNING, DIAGNOSE_STATUS_FINISHED, DIAGNOSE_STATUS_AUTO_FIXING, DIAGNOSE_STATUS_SKIPPED };
    public enum DeviceCommunicationStatus { DeviceConnected, DeviceNotConnected, DeviceCommunicationFailed, DeviceComunicationCancelled };
    public enum TroubleShootDeviceConnectionType { USB_DEVICE, NETWORK_WIRELESS_DEVICE, NETWORK_WIRED_DEVICE };

    public enum DeviceEnumType { Enum_All, Enum_ARP }

    /// <summary>
    /// AUTOFIX_NONE is -1 so that 0 stays reserved for success.
    /// </summary>
    public enum AUTOFIX_STATUS
    {
        /// <summary>
        /// Auto fix not done
        /// </summary>
        AUTOFIX_NONE = -1,

        /// <summary>
        /// Auto fix succeeded
        /// </summary>
        AUTOFIX_SUCCESS = 0,

        /// <summary>
        /// Auto fix failed
        /// </summary>
        AUTOFIX_FAILED = 1,

        /// <summary>
        /// Auto fix already exists, failure due to duplicate, so should not increment failure count
        /// </summary>
        AUTOFIX_EARLIER_FIX = 2
    }

    #region Printer issues and solutions
    /// <summary>
    /// Member names are lower-case with underscores, so their ToString text can serve as the key
    /// for the matching issue.
    /// </summary>
    internal enum Print_Issues
    {
        print_recommended_updates,
        print_spooler,
        driver_test,
        device_status,
        device_manager,
        device_online,
        print_queue,
        port_match,
        device_conflicts
    }
    #endregion
    #region Scan issues and solutions
    internal enum Scan_Issues
    {
        scan_recommended_updates,
        scan_device_manager,
        driver_check,
        scan_device_status,
        windows_WIA_Scan,
        solution_center,
        hp_twain_scan,
        registry,
        hp_scan_flow_manger,
        hp_scan,
        hp_mfp_scan,
        digital_imaging_monitor,
        front_panel
    }
    #endregion

    #region User-Feedback
    /// <summary>
    /// Each feedback enum ends with unknown where a choice can be unset; Fdphs_Status has no such
    /// member, so its default is set_to_manual_success.
    /// </summary>
    enum Ease_Of_Use
    {
        very_difficult,
        not_difficult_nor_easy,
        very_easy,
        unknown
    }
    enum ProblemFaced
    {
        print_problem,
        scan_problem,
        network_issue,
        control_panel_error,
        print_page_problem,
        something_else,
        unknown
    }
    enum Rating
    {
        unacceptable,
        acceptable,
        outstanding,
        unknown
    }
    enum EWS_Password_Protected
    {
        yes,
        no,
        unknown
    }
    enum ESCL_Status
    {
        enable_success,
        enable_failed,
        unknown
    }
    enum Fdphs_Status
    {
        set_to_manual_success,
        set_to_manual_failed
    }
    enum Fdrps_Status
    {
        set_to_manual_success,
        set_to_manual_failed,
        unknown
    }
    enum SWLS_Supported
    {
        yes,
        no,
        unknown
    }
    enum SWLS_Status
    {
        success,
        failure,
        unknown
    }
    enum OtherSupportMethod
    {
        friend_help,
        internet_search,
        call_avoided,
        call_hp_support,
        social_media_search,
        contacted_hp_support,
        other,
        unknown
    }
    enum Warranty_Status
    {
        in_warranty,
        out_warranty,
        missing,
        unknown
    }
    enum Source
    {
        icon_shortcut_on_desktop,
        hp_support_or_driver_alert,
        support_agent_directed,
        internet_search,
        other,
        unknown
    }
    enum ProblemResolved
    {
        resolved_automatically,
        helped_to_resolve,
        still_experincing_problem,
        checked_what_psdr_does,
        unkown
    }
    #endregion
    #region Log data schema
    /// <summary>
    /// Names are lower-case, so ToString gives the value written to the log directly.
    /// </summary>
    enum DiagResult
    {
        success,
        error,
        unknown,
    }
    #endregion

    /// <summary>
    /// Starts at 1, so a default(TEST_PRINT_TYPE) of 0 matches no stage.
    /// </summary>
    public enum TEST_PRINT_TYPE
    {
        EVALUATE_PRINT = 1,
        NO_PRINT = 2,
        PQ_PRINTED_OR_NOT = 3,
        PQ_NOT_PRINTED = 4,
        PQ_PRINTED = 5,
        CONTACT_HP_DIALOG = 6,
        TURN_DEVICE_SHARING_ON = 7,
        TURN_DEVICE_SHARING_OFF = 8,
        INSTALL_UPDATES = 9,
        UPDATE_PROGRESS = 10,
        UPDATE_RESTART = 11,
        INSTALL_SOFTWARE_REQUIRED = 12,
        // Test pages, by the codes SelectedDeviceManager.InvokePrinterService takes.
        iBrandQualityPage = 42,
        iDiagnosticPage = 43,
        iPrinterHomePage = 46,
        iPrintUsagePage = 55,
        iSuppliesStatusPage = 55
    }

    /// <summary>
    /// Explicit numbers start at 1, so 0 means no issue; keep existing numbers if they are stored
    /// or compared.
    /// </summary>
    internal enum eScanIssues
    {
        Issue_Scan_DeviceManager = 1,
        Issue_Scan_Driver = 2,
        Issue_Wia_Scan = 3,
        Issue_Solution_Center = 4,
        Issue_Twain_Scan = 5,
        Issue_Registry = 6,
        Issue_Scan_FlowManager = 7,
        Issue_Digital_ImagingMonitor = 8,
        Issue_HPScan = 9,
        Issue_HPMFPScan = 10,
        Issue_Laserjet = 11,
        Issue_FrontPanel = 12,
        Issue_ScanError = 13
    }

    /// <summary>
    /// Explicit numbers start at 1; keep them fixed when adding issues.
    /// </summary>
    internal enum eIssues
    {
        Issue_OnlineStatus=1,
        Issue_DefaultPrinter=2,
        Issue_Driver=3,
        Issue_DeviceManager=4,
        Issue_PrinterError=5,
        Issue_PrintJobs=6,
        Issue_Port=7,
        Issue_Connection=8,
        Issue_TCP_IP_Port=9
    }

    public enum ProductImageType
    {
        Large,
        Small,
        TransparentBackground
    }
}
