using System;
using System.Collections.Generic;
using BrivoDor.Common;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// The device status step of the print and scan diagnoses: asks the device library for the
    /// printer's status (and the document feeder's, when the printer has one), and gives the texts,
    /// the message type and the support-site issue of a status code.
    /// </summary>
    class DeviceStatusHelper
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Status codes the printer reports, as numbers of its device status messages.
        /// </summary>
        private const string STATUS_OUT_OF_PAPER = "907";
        private const string STATUS_PAPER_JAM = "908";
        private const string STATUS_DOOR_OPEN = "909";
        private const string STATUS_PRINTER_FAILURE = "910";

        /// <summary>
        /// Message types of the status codes: 11 is an error to retry, 12 an error with offline
        /// troubleshooting steps (HPDU_TROUBLESHOOT_STEPS_code), 13 an error that needs the printer
        /// turned off and on. A code not listed is of type 11.
        /// </summary>
        private static readonly Dictionary<string, int> StatusErrorTypes = new Dictionary<string, int>
        {
            { STATUS_OUT_OF_PAPER, 12 },
            { STATUS_PAPER_JAM, 12 },
            { STATUS_DOOR_OPEN, 12 },
            { STATUS_PRINTER_FAILURE, 13 },
            { ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM, 12 }
        };

        /// <summary>
        /// Issues the support site knows for the status codes. Any other code is sent as it is.
        /// </summary>
        private static readonly Dictionary<string, string> SFSIssues = new Dictionary<string, string>
        {
            { STATUS_OUT_OF_PAPER, "PaperOut" },
            { STATUS_PAPER_JAM, "PaperJam" },
            { STATUS_DOOR_OPEN, "DoorOpen" },
            { STATUS_PRINTER_FAILURE, "PrinterFailure" },
            { ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM, "ADFPaperJam" }
        };

        /// <summary>
        /// Checks the printer's status, then the document feeder's when adfSupported. The device
        /// library reports a status other than ready as an exception carrying the status code.
        /// </summary>
        /// <returns>The status code, or ErrorCodes.ERR_NONE when the printer is ready.</returns>
        public string PrintDiagnoseStatusIssue(IDevice device, bool adfSupported, ref string errorDetailsForPepto)
        {
            string errorCode = ErrorCodes.ERR_NONE;
            try
            {
                IPrintDiagnosticCore printDiagnosticCore = new PrintDiagnosticCoreClass();
                printDiagnosticCore.DiagnoseIssue(device, eIssues.Issue_PrinterError);
                if (adfSupported)
                {
                    IScanDiagnosticCore scanDiagnosticCore = new ScanDiagnosticCoreClass();
                    scanDiagnosticCore.DiagnoseIssue(device, eScanIssues.Issue_ScanError);
                }
            }
            catch (Exception e)
            {
                errorCode = GlobalMethodHandler.GetErrorCode(e.Message);
                errorDetailsForPepto = e.HelpLink;
            }
            logger.Log(LogLevel.Info, "DeviceStatusHelper:PrintDiagnoseStatusIssue status={0}", errorCode);
            return errorCode;
        }

        /// <summary>
        /// Texts of a status code: the header, the printer's status message
        /// (HPDU_DEVID_STATUS_MSG_code; HPDU_DEVID_STATUS_MSG_906 is the ready message) and the
        /// troubleshooting steps.
        /// </summary>
        public void GetDeviceStatusErrorDetails(DeviceType deviceType, string errorCode, ref string header, ref string subHeader, ref string description)
        {
            logger.Log(LogLevel.Info, "DeviceStatusHelper:GetDeviceStatusErrorDetails {0} on {1}", errorCode, deviceType);
            header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A");
            subHeader = GlobalMethodHandler.GetStringFromID("HPDU_DEVID_STATUS_MSG_" + errorCode);
            string stepsPrefix = errorCode == ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM ? "HPDU_ADF_TROUBLESHOOT_STEPS_" : "HPDU_TROUBLESHOOT_STEPS_";
            description = GlobalMethodHandler.GetStringFromID(stepsPrefix + errorCode).Replace("\\n", "\r\n");
        }

        /// <summary>
        /// Message type of a status code (11, 12 or 13).
        /// </summary>
        public int GetDiagnoseStatusErrorType(string errorCode)
        {
            int errorType;
            if (!StatusErrorTypes.TryGetValue(errorCode, out errorType))
            {
                errorType = 11;
            }
            return errorType;
        }

        /// <summary>
        /// Issue to open on the support site for an error code.
        /// </summary>
        public string GetIssueForSFSUrl(string errorCode)
        {
            string issue;
            if (!SFSIssues.TryGetValue(errorCode, out issue))
            {
                issue = errorCode;
            }
            return issue;
        }
    }
}
