namespace BrivoDor.Common
{
    // Message types of the diagnosis items. The print and scan models store them in the item's int
    // MessageType and their screens read it back, so a screen's name for a situation has the
    // number its model writes for it. The print model writes plain numbers: 0 none, 1 error with
    // restart, 3 information, 4 test page, 6 link, 9 updates not installed, 11 to 13 device status
    // errors (13 after a dirty power-up). Screen-only steps use numbers from 15 up (24, install
    // software, is a plain number of the print screen).

    /// <summary>
    /// Message types the scan model writes.
    /// </summary>
    public enum MessageType
    {
        NONE = 0,
        RESTART = 1,
        ERROR = 2,
        INFO = 3,
        TEST_SCAN = 4,
        ERROR_FIXING_DETAILS_LINK = 6,
        HPSMART_CONFLICT_LINK = 7,
        UPDATE = 9,
        ERROR1 = 11,
        ERROR2 = 12,
        HTMLMSG = 13
    }

    /// <summary>
    /// The scan screen's names for the scan model's message types.
    /// </summary>
    public enum HPDiagnosticMessageType
    {
        /// <summary>
        /// The test scan item: start the scan application.
        /// </summary>
        Success = (int)MessageType.TEST_SCAN,
        RestartPC = (int)MessageType.RESTART,
        Uninstall = (int)MessageType.ERROR,
        /// <summary>
        /// Information: Continue goes on with the next check.
        /// </summary>
        ManageButtonResultMessage = (int)MessageType.INFO,
        ManageButtonResultMessage_Skip = (int)MessageType.ERROR_FIXING_DETAILS_LINK,
        /// <summary>
        /// Scan application conflict: open the update link the model set.
        /// </summary>
        Success_Update = (int)MessageType.HPSMART_CONFLICT_LINK,
        ErrorMessageNoService = (int)MessageType.ERROR1,
        ErrorMessage = (int)MessageType.ERROR2,
        MGReauthenticationFailed = (int)MessageType.HTMLMSG,
        Decline = 15,
        UninstallAndDecline = 16
    }

    /// <summary>
    /// Print screen steps after the test page. INSTALL_UPDATES is the model's "updates not
    /// installed" item.
    /// </summary>
    public enum TESTPRINT_OTHER_ISSUES
    {
        INSTALL_UPDATES = 9,
        PQ_PRINTED_OR_NOT = 15,
        /// <summary>
        /// Same number as REIN_SCREENS.NETWORK_ONOFF_SCREEN1: "No" on the sharing-off question
        /// keeps the changed network settings.
        /// </summary>
        INSTALL_REQUIRED_SW = 16
    }

    /// <summary>
    /// Print screen steps of turning printer sharing on and off again.
    /// </summary>
    public enum REIN_SCREENS
    {
        NETWORK_ONOFF_SCREEN1 = (int)TESTPRINT_OTHER_ISSUES.INSTALL_REQUIRED_SW,
        NETWORK_ONOFF_SCREEN = 17
    }

    /// <summary>
    /// Print screen steps of evaluating the test page.
    /// </summary>
    public enum EVALUATE_PRINT
    {
        TEST_PAGE = 18,
        EXIT_DIAGNOSIS = 19
    }

    /// <summary>
    /// Print screen step that turns sharing on and restarts the computer.
    /// </summary>
    public enum TEST_PRINT
    {
        POWER_CYCLE_PRINTER = 20
    }

    /// <summary>
    /// The print screen's names for the model's information (3) and link (6) items.
    /// </summary>
    public enum OTHER_PRINT_ISSUE
    {
        UNINSTALL_PRINTER = 3,
        USE_WEP_UTILITY = 6
    }

    /// <summary>
    /// Print screen help steps; GO_DEVICE_DISPLAY is the model's link item.
    /// </summary>
    public enum OtherIssuesScreen
    {
        GO_DEVICE_DISPLAY = 6,
        CONTACT_HP_DIALOG = 21
    }

    /// <summary>
    /// Printer service codes of SelectedDeviceManager.InvokePrinterService.
    /// </summary>
    public enum LocalPrinterServices
    {
        printTestPage = Constants.PRINT_PNG_IMAGE
    }
}
