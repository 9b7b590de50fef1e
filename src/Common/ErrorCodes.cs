/*
 * Names each failure code of the diagnostic core as a string constant, so callers compare the text
 * read back from an exception message with a named value instead of a bare number. The 72 failure
 * codes are consecutive decimal strings from 1001 to 1072, given in the alphabetical order of
 * their names, and no two constants share a value. Being const, they can serve as case labels in a
 * switch over the code read back. Their values are compiled into each caller, so a changed value
 * takes effect only where the callers are rebuilt.
 */
namespace BrivoDor.Common
{
    /// <summary>
    /// Error codes of the diagnostic core. A failing core call throws an exception whose message
    /// carries the code in parentheses; GlobalMethodHandler.GetErrorCode reads it back as these
    /// strings. ERR_NONE, the empty string, means the call did not fail.
    /// </summary>
    public static class ErrorCodes
    {
        public const string ERR_NONE = "";
        /// <summary>
        /// Matching is by exact string equality: the text "1001" equals this constant, but the
        /// number 1001 or text with extra characters around it does not.
        /// </summary>
        public const string ERR_ADF_STAT_SCANNERFEEDERJAM = "1001";
        public const string ERR_CONN_NW_FAILED = "1002";
        public const string ERR_CONN_USB_FAILED = "1003";
        public const string ERR_COULD_NOT_DELETE_JOBS = "1004";
        public const string ERR_DEVICE_RESET_INVALID_CREDENTIALS = "1005";
        /// <summary>
        /// Because numbering follows alphabetical order, codes that share a name prefix are
        /// adjacent; e.g. the four ERR_DEVMGR_ names take 1006 to 1009.
        /// </summary>
        public const string ERR_DEVMGR_DISABLED = "1006";
        public const string ERR_DEVMGR_FIX_FAIL = "1007";
        public const string ERR_DEVMGR_RESTART_NEEDED = "1008";
        public const string ERR_DEVMGR_SW_UNINSTALL_NEEDED = "1009";
        public const string ERR_DRIVER_CONFLICT_FOUND = "1010";
        public const string ERR_DRIVER_CONFLICT_NOWIN7 = "1011";
        public const string ERR_DRIVER_FILES_MISSING = "1012";
        public const string ERR_DRIVER_FIX = "1013";
        public const string ERR_DRIVER_VERIFICATION = "1014";
        public const string ERR_LEXMARK_CONFLICT_FOUND = "1015";
        public const string ERR_OPEN_PRINTER_FUNCTION = "1016";
        public const string ERR_OPEN_SPOOLER_SERVICE = "1017";
        public const string ERR_PATCH_INSTALL_FAILED = "1018";
        public const string ERR_PATCH_REQUIRES_REBOOT = "1019";
        public const string ERR_PATCH_SKIPPED = "1020";
        public const string ERR_PJDFQ_ISSUE_FOUND = "1021";
        public const string ERR_PRINT_JOBS_FOUND = "1022";
        public const string ERR_RUN_SPOOLER_SERVICE = "1023";
        /// <summary>
        /// The scanner codes form the largest block, 1024 to 1065: 42 constants, all prefixed
        /// ERR_SCANNER_.
        /// </summary>
        public const string ERR_SCANNER_DIM_FIX_FAILED = "1024";
        public const string ERR_SCANNER_DIM_MULTIPLE_INSTANCE = "1025";
        public const string ERR_SCANNER_DIM_NOT_EXIST = "1026";
        public const string ERR_SCANNER_DIM_STOPPED = "1027";
        public const string ERR_SCANNER_FP_FIX_FAILED = "1028";
        public const string ERR_SCANNER_FP_SETTINGS_ISSUE_FIXABLE = "1029";
        public const string ERR_SCANNER_FP_SETTINGS_ISSUE_NON_FIXABLE = "1030";
        public const string ERR_SCANNER_FP_SETTINGS_NO_SCAN_SHORTCUTS = "1031";
        public const string ERR_SCANNER_HPSCAN_COMPATIBILTY_MODE_SET = "1032";
        public const string ERR_SCANNER_HPSCAN_NOT_EXIST = "1033";
        public const string ERR_SCANNER_HPSCAN_NO_DEPENDEND_FILES = "1034";
        public const string ERR_SCANNER_REG_FIX_MISMATCH = "1035";
        public const string ERR_SCANNER_REG_FIX_MISMATCH_FAILED = "1036";
        public const string ERR_SCANNER_REG_NEED_DRIVER_REFRESH = "1037";
        public const string ERR_SCANNER_REG_NON_FIXABLE_ISSUE = "1038";
        public const string ERR_SCANNER_SC_DIGITAL_IMAGING_FUNCTION_NOT_EXIST = "1039";
        public const string ERR_SCANNER_SC_NOT_EXIST = "1040";
        public const string ERR_SCANNER_SC_SCAN_DESTINATION_ISSUE = "1041";
        public const string ERR_SCANNER_SC_SCAN_VIEWER_NOT_EXIST = "1042";
        public const string ERR_SCANNER_SC_SCAN_VIEWER_VERSION_CONFLICT = "1043";
        public const string ERR_SCANNER_SFM_COMPONNET_MISSING = "1044";
        public const string ERR_SCANNER_SFM_WIN7_UPGRADE_ISSUE = "1045";
        public const string ERR_SCANNER_TULIP_ADF_SET_PARAMETER_FAILED = "1046";
        public const string ERR_SCANNER_TULIP_CANCEL_PRESSED = "1047";
        public const string ERR_SCANNER_TULIP_COMMUNICATION_FAILED = "1048";
        public const string ERR_SCANNER_TULIP_COMPONENT_MISSING = "1049";
        public const string ERR_SCANNER_TULIP_LOCK_FAILED = "1050";
        public const string ERR_SCANNER_TULIP_NETWORK_BUSY = "1051";
        public const string ERR_SCANNER_TULIP_REGISTRY_ERROR = "1052";
        public const string ERR_SCANNER_TULIP_REGISTRY_UPDATE_DRIVER_FAILED = "1053";
        public const string ERR_SCANNER_TWAIN_COMPONENT_MISSING = "1054";
        public const string ERR_SCANNER_TWAIN_DEVICE_BUSY = "1055";
        public const string ERR_SCANNER_TWAIN_DEVICE_DETECTION_FAILED = "1056";
        public const string ERR_SCANNER_TWAIN_DRIVER_CORRUPTED = "1057";
        public const string ERR_SCANNER_TWAIN_FIX = "1058";
        public const string ERR_SCANNER_TWAIN_USER_CANCEL = "1059";
        public const string ERR_SCANNER_TWAIN_WIN7_UPGRADE = "1060";
        public const string ERR_SCANNER_WIA_SERVICE_START_FAILED = "1061";
        public const string ERR_SCANNER_WIA_SERVICE_STOPPED = "1062";
        public const string ERR_SCANNER_WIA_UNKNOWN_ISSUE = "1063";
        public const string ERR_SCANNER_WIA_USER_CANCEL = "1064";
        public const string ERR_SCANNER_WIA_WIN7_UPGRADE = "1065";
        /// <summary>
        /// The last seven codes, 1066 to 1072, close the table; any other value outside 1001 to
        /// 1072 matches none of these constants.
        /// </summary>
        public const string ERR_SET_PORT_STATUS = "1066";
        public const string ERR_SET_STATUS_ONLINE = "1067";
        public const string ERR_SET_STATUS_RESUME = "1068";
        public const string ERR_STOP_LEXMARK_PROCESS = "1069";
        public const string ERR_STOP_LEXMARK_SERVICE = "1070";
        public const string ERR_STOP_SPOOLER_SERVICE = "1071";
        public const string ERR_VERIFY_PRINTER_PORT = "1072";
    }
}
