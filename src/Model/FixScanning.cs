/*
 * Runs an ordered series of scanner diagnostic checks, with automatic fixes for some failures, on
 * the device selected in an IDeviceManager, and reports each check as a ScanDiagnoseItem. The
 * constructor picks the checks from device type, port and OS-migration state. DiagnoseScan walks
 * them through _diagStateNext and _scanIndex, runs each check method on a thread-pool task and
 * stops at the first that returns false. Each check fills _currentItem through SetDiagnoseStatus,
 * publishes it with SendDiagnoseStatus (which updates the list and raises DiagnoseChanged) and
 * records results through UpdateDiagnoseResult. PerformFixScanning starts a run, PerformSkip
 * resumes past a stopped check and Retry resumes at the device-status check.
 */
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using BrivoDor.Views;
using Microsoft.Win32;
using NLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BrivoDor.Model
{
    /// <summary>
    /// Holds all state of a diagnostic run: the item list, the index and state of the next check,
    /// the skip set and the result strings shared by the check methods. The check methods run on
    /// thread-pool threads but one after another, because DiagnoseScan awaits each before starting
    /// the next. After Dispose, SetScanDiagnoseItem ignores updates, so no further DiagnoseChanged
    /// events are raised.
    /// </summary>
    internal class FixScanning : IDisposable
    {
        #region FieldsAndProperties
        /// <summary>
        /// Static, so one core object is created lazily by the first UpdateDiagnoseResult call and
        /// then shared by every instance of this class. It is used here only to ask IsBinaryTrusted
        /// about the JSON library file before results are serialized.
        /// </summary>
        private static IHardwareDiagnosticCore hardwareDiagnosticCore;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ordered list of checks, built once in the constructor. Its order must follow the order
        /// of the if-blocks in DiagnoseScan, because one pass only moves forward. If a state were
        /// listed after a state that DiagnoseScan tests later, it would not be reached in the same
        /// pass. Every list starts with SCAN_RECOMMENDED_UPDATES and ends with TEST_SCAN.
        /// </summary>
        private List<ScanDiagnoseItem> _scanDiagnoseItems;

        /// <summary>
        /// Set by any check that finds a problem; the check methods never clear it. It is only
        /// logged and copied to the selected-device manager by SaveDiagnoseState.
        /// </summary>
        private bool _problemFound;

        /// <summary>
        /// Result of GlobalMethodHandler.IsOSMigrated, taken while the list is built. When it is
        /// true, the CUE, Karank and Laserjet lists leave out the TWAIN check.
        /// </summary>
        public bool _bOSMigrated = false;

        private IDevice _selectedDevice;

        /// <summary>
        /// The item for the check now running. Each check method replaces it with a new item
        /// carrying only its DiagnoseState; SetDiagnoseStatus then fills it and SendDiagnoseStatus
        /// publishes it. PerformSkip reads its MessageType and DiagnoseState after a run stops, so
        /// it must still describe the check that stopped the run.
        /// </summary>
        private ScanDiagnoseItem _currentItem;

        /// <summary>
        /// The check DiagnoseScan runs next. It advances only after a check returns true. When a
        /// check fails, it keeps pointing at that check, which is how SaveDiagnoseState records the
        /// stopping point and PerformSkip resumes from it.
        /// </summary>
        private SCANNER_DIAGNOSE_STATE _diagStateNext;

        /// <summary>
        /// States the user chose to skip. A listed check still has its method called on resume; the
        /// method finds its state here, publishes DIAGNOSE_STATUS_SKIPPED and returns true, so the
        /// run moves past it. Duplicate entries do no harm because only Contains is used.
        /// </summary>
        private List<SCANNER_DIAGNOSE_STATE> _SkipedTests;

        private bool _isAnySkip = false;

        private IDeviceManager _deviceManger;

        /// <summary>
        /// The object returned by SelectedDeviceManager.Instance. It receives the resume state and
        /// problem flag, and it answers the password and eSCL questions during the driver check.
        /// </summary>
        private ISelectedDeviceManager _selDeviceManager;

        private Dictionary<string, string> m_DSErrMap;

        /// <summary>
        /// Used by the device-status check and by GetIssueForSFSUrl. It is created last in the
        /// constructor, after the list is built.
        /// </summary>
        private DeviceStatusHelper _deviceStatusHelper;

        /// <summary>
        /// Static core object, created on first use by ScanDiagnoseIssue or ScanFixIssue and shared
        /// across instances. Dispose sets it to null for all instances; the next call then creates
        /// a new one.
        /// </summary>
        private static IScanDiagnosticCore scanDiagnose;

        /// <summary>
        /// Computed once in the constructor. When true, it takes precedence over the device-type
        /// tests that choose the list.
        /// </summary>
        private bool _isTransformer;

        /// <summary>
        /// Becomes true the first time a check is added to the skip set. This class never resets
        /// it.
        /// </summary>
        public bool IsAnySkip
        {
            get { return _isAnySkip; }
            set { _isAnySkip = value; }
        }

        /// <summary>
        /// Set by the solution-center check to one of two constants, depending on whether the
        /// version-conflict or the destination code was reported. It accompanies the conflict-link
        /// message and is not cleared between runs.
        /// </summary>
        public string UpdatePatchLink { get; set; }

        private Dictionary<string, string> DiagnoseResult = new Dictionary<string, string>();

        /// <summary>
        /// Token given to PerformFixScanning and reused by DiagnoseScan and the check tasks.
        /// DiagnoseScan tests it before each check after the first, and Task.Run also receives it.
        /// If the token is already cancelled when a check is about to start, that Task.Run returns
        /// a cancelled task, and its exception surfaces at the await.
        /// </summary>
        private CancellationToken _cancelFixScanningToken;
        #endregion

        #region IDisposable

        /// <summary>
        /// Makes a second Dispose call do nothing, and makes SetScanDiagnoseItem ignore updates
        /// after disposal.
        /// </summary>
        private bool _disposed = false;

        private System.Runtime.InteropServices.SafeHandle handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Standard dispose pattern: managed references are released in Dispose(true), and the
        /// garbage collector is told that no finalizer run is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                // Managed cleanup happens only when called from Dispose(); a call with false just
                // marks the object disposed.
                handle.Dispose();

                //set members to null/empty
                _problemFound = false;
                _bOSMigrated = false;

                // scanDiagnose is static, so clearing it here drops the core object for every
                // instance of this class. ScanDiagnoseIssue and ScanFixIssue recreate it on next
                // use.
                scanDiagnose = null;
                _deviceStatusHelper = null;
                _selectedDevice = null;
                _selDeviceManager = null;
                _deviceManger = null;
                _SkipedTests = null;
                _scanDiagnoseItems = null;
                _currentItem = null;
                m_DSErrMap = null;
                // Removes every DiagnoseChanged subscriber, so no handler keeps receiving updates
                // from this instance.
                DiagnoseChanged = null;
            }

            _disposed = true;
        }

        #endregion IDisposable

        #region Attribute

        /// <summary>
        /// This event indicates the state of diagnose process which is different from normal events
        /// such as DeviceConnected
        /// </summary>
        public event EventHandler<ScanDiagnoseItem> DiagnoseChanged;

        /// <summary>
        /// Raised by PerformFixScanning only when DiagnoseScan has completed and cancellation was
        /// requested on the token. It carries empty event arguments.
        /// </summary>
        public event EventHandler NotifyCancel;

        /// <summary>
        /// Key-value record for the check just run. ResetDataUploadParams clears it before a check,
        /// and UpdateDiagnoseResult fills four keys and serializes it to JSON.
        /// </summary>
        private Dictionary<string, string> _diagTestDetailsDic = new Dictionary<string, string>();

        /// <summary>
        /// TestResult, DiagnoseDetails, FixResult and FixDetails are the four values
        /// UpdateDiagnoseResult records for each check. DiagnoseErrorCode, DiagnoseErrorMessage,
        /// FixErrorCode and FixErrorMessage are written by the checks and the core wrappers but are
        /// not part of that record.
        /// </summary>
        private string TestResult { get; set; }

        private string DiagnoseErrorCode { get; set; }

        private string DiagnoseErrorMessage { get; set; }

        private string DiagnoseDetails { get; set; }

        private string FixErrorCode { get; set; }

        private string FixErrorMessage { get; set; }

        private string FixResult { get; set; }

        private string FixDetails { get; set; }

        /// <summary>
        /// Per-instance flag for the HTMLMSG status case. The first such result in this instance's
        /// life uses the HPDU_DIRTYPOWER_UP header; every later one uses the not-fixed header.
        /// </summary>
        private bool _dirtypowerup = false;
        /// <summary>
        /// Set true by the HP_MFP_SCAN check on any error, and by the HP_SCAN check for two of its
        /// codes. This class never sets it back to false.
        /// </summary>
        public bool DisableTestScan { get; set; }
        /// <summary>
        /// Retry mode for the device-status check. Retry sets it, and PerformFixScanning, the
        /// device-manager check and the WIA check clear it. While it is set, ResetDataUploadParams
        /// keeps the previous result strings, so a retry records its outcome as FixResult next to
        /// the first attempt's TestResult.
        /// </summary>
        private bool isRetryForDeviceStatus = false;
        #endregion Attribute

        #region InitilizationMethods

        /// <summary>
        /// Initializes a new instance of the <see cref="FixScanning"/> class.
        /// </summary>
        public FixScanning(IDeviceManager deviceManager)
        {
            // Order matters here. _selectedDevice must be set before IsTransormerDevice and
            // CreateScanDiagnoseCollection, which read its DeviceType and Port, and _isTransformer
            // must be computed before the list is built.
            _deviceManger = deviceManager;
            _selectedDevice = deviceManager.GetSelectedDevice;
            _selDeviceManager = SelectedDeviceManager.Instance;
            _problemFound = false;
            _bOSMigrated = false;
            // Starts with no skipped checks; only PerformSkip adds to it.
            _SkipedTests = new List<SCANNER_DIAGNOSE_STATE>();
            _isTransformer = IsTransormerDevice();
            CreateScanDiagnoseCollection();
            // Zero matches SCAN_RECOMMENDED_UPDATES, the first item of every list.
            _scanIndex = 0;
            _deviceStatusHelper = new DeviceStatusHelper();
        }

        /// <summary>
        /// Creates the device diagnose collection.
        /// </summary>
        private void CreateScanDiagnoseCollection()
        {
            // The migration flag must be read first, because the Fill methods below branch on it.
            _bOSMigrated = GlobalMethodHandler.IsOSMigrated();

            logger.Log(LogLevel.Info, "Device Type ={0}", _selectedDevice.DeviceType);
            // A transformer device always takes this branch. Otherwise DEVICE_FM_MFD_WITH_ADF and
            // DEVICE_FM_LASERJET get their own lists, and every other type falls back to the CUE
            // list.
            if (_isTransformer)
            {
                FillTransformerDiagnoseItems();
            }
            else if (DeviceType.DEVICE_FM_MFD_WITH_ADF == _selectedDevice.DeviceType)
            {
                logger.Log(NLog.LogLevel.Info, "Device Type Karnak");
                FillKarankDiagnoseItems();
            }
            else if (DeviceType.DEVICE_FM_LASERJET == _selectedDevice.DeviceType)
            {
                logger.Log(NLog.LogLevel.Info, "Device Type Laserjet");
                FillLaserjetDiagnoseItems();
            }
            else
            {
                logger.Log(LogLevel.Info, "Device Type Cue");
                FillCUEDeviceDiagnoseItems();
            }

            int count = _scanDiagnoseItems.Count;
            logger.Log(LogLevel.Info, "Count={0}", count);

            // Every Fill method produces a non-empty list whose last item is TEST_SCAN, so count -
            // 1 is that item. It is pre-marked with the TEST_SCAN message type and no autofix
            // before any check runs.
            _scanDiagnoseItems[count - 1].MessageType = (int)MessageType.TEST_SCAN;
            _scanDiagnoseItems[count - 1].AutofixStatus = AUTOFIX_STATUS.AUTOFIX_NONE;
        }

        /// <summary>
        /// Builds the CUE list, the longest one and the only one with solution-center,
        /// scan-flow-manager, digital-imaging and front-panel checks. Both variants keep the order
        /// DiagnoseScan expects.
        /// </summary>
        private void FillCUEDeviceDiagnoseItems()
        {
            if (!_bOSMigrated)
            {
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_1"),
                    StatusOptions.Unknown, null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DRIVER_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.WINDOW_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SOLUTION_CENTER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_4"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TWAIN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.REGISTRY,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_6"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_FLOW_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_7"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.DIGITAL_IMAGING_MONITOR,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_8"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.FRONT_PANEL,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_11"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };
            }
            else
            {
                // Same list as the branch above, without the TWAIN item.
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_1"),
                    StatusOptions.Unknown, null, null),
                     new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DRIVER_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.WINDOW_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SOLUTION_CENTER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_4"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.REGISTRY,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_6"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_FLOW_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_7"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.DIGITAL_IMAGING_MONITOR,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_8"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.FRONT_PANEL,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_11"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };
            }
        }

        /// <summary>
        /// Builds the transformer list. A port name containing "WSD" or "wsd" adds the
        /// device-manager and WIA checks; mixed-case spellings such as "Wsd" get the shorter list.
        /// Port must be non-null, because Contains is called on it directly.
        /// </summary>
        private void FillTransformerDiagnoseItems()
        {
            string scanPort = _selectedDevice.Port;
            if (scanPort.Contains("WSD") || scanPort.Contains("wsd"))
            {
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_1"),
                    StatusOptions.Unknown, null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.WINDOW_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TWAIN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.HP_MFP_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_13"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };
            }
            else
            {
                // Shorter transformer list: recommended updates, status, TWAIN, HP_MFP_SCAN and
                // test scan, with no device-manager, driver or WIA checks.
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TWAIN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.HP_MFP_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_13"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };
            }
        }

        /// <summary>
        /// Builds the Karank list, used for DEVICE_FM_MFD_WITH_ADF. Apart from the CUE list, it is
        /// the only list with the driver check, whose method also runs the eSCL probe. The migrated
        /// variant drops TWAIN.
        /// </summary>
        private void FillKarankDiagnoseItems()
        {
            if (!_bOSMigrated)
            {
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_1"),
                    StatusOptions.Unknown, null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DRIVER_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.WINDOW_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TWAIN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.REGISTRY,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_6"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.HP_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };
            }
            else
            {
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_1"),
                    StatusOptions.Unknown, null, null),
                        new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DRIVER_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.WINDOW_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.REGISTRY,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_6"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.HP_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };
            }
        }

        /// <summary>
        /// Builds the Laserjet list: no driver, solution-center, registry or front-panel checks,
        /// with HP_SCAN before the test scan. The migrated variant drops TWAIN.
        /// </summary>
        private void FillLaserjetDiagnoseItems()
        {
            if (!_bOSMigrated)
            {
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_1"),
                    StatusOptions.Unknown, null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.WINDOW_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TWAIN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.HP_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };

            }
            else
            {
                _scanDiagnoseItems = new List<ScanDiagnoseItem>
                {
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_1"),
                    StatusOptions.Unknown, null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK,
                    GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.WINDOW_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.HP_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown,
                    null, null),
                    new ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE.TEST_SCAN,
                    GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_12"), StatusOptions.Unknown,
                    null, null),
                };

            }
        }

        /// <summary>
        /// Records the four result strings under the name testName. The dictionary is serialized to
        /// JSON and passed to GlobalDataHandler.AddPSDrTestDataToDictionary only when
        /// IsBinaryTrusted accepts the Newtonsoft.Json.dll file name; otherwise only a log line is
        /// written. Any exception is logged at Info level and swallowed, so this step never ends a
        /// check early.
        /// </summary>
        private void UpdateDiagnoseResult(string testName)
        {
            try
            {
                // Indexer assignment overwrites existing keys, so calling this more than once
                // within a check, as the TWAIN re-diagnosis does, does not throw on duplicate
                // keys.
                _diagTestDetailsDic["test_result"] = TestResult;
                _diagTestDetailsDic["test_details"] = DiagnoseDetails;
                _diagTestDetailsDic["fix_result"] = FixResult;
                _diagTestDetailsDic["fix_details"] = FixDetails;
                string newtonsoftDll = "Newtonsoft.Json.dll";

                if (hardwareDiagnosticCore == null)
                {
                    // Created lazily and kept in the static field, so later calls from any
                    // instance reuse it.
                    hardwareDiagnosticCore = new HPDiagnosticCoreLib.CoHardwareDiagnosticCoreClass();
                }

                bool bIsNewtonsoftTrusted = hardwareDiagnosticCore.IsBinaryTrusted(newtonsoftDll);
                if (bIsNewtonsoftTrusted)
                {
                    string jsonResult = JsonConvert.SerializeObject(_diagTestDetailsDic);
                    GlobalDataHandler.AddPSDrTestDataToDictionary(testName, jsonResult);
                    logger.Log(LogLevel.Info, "Newtonsoft is trusted, so print diagonse data is added to pepto");
                }
                else
                {
                    logger.Log(LogLevel.Info, "Newtonsoft is not trusted, so print diagonse data is not added to pepto");
                }
            }
            catch (Exception exception)
            {
                string message = exception.Message;
                logger.Log(LogLevel.Info, "Exception is occured {0}", message);
            }
        }

        /// <summary>
        /// Prepares result data for one check. The dictionary is always emptied, but the four
        /// result strings are reset to empty only outside retry mode, so a device-status retry
        /// keeps the first attempt's TestResult and DiagnoseDetails.
        /// </summary>
        private void ResetDataUploadParams()
        {
            _diagTestDetailsDic.Clear();
            if (false == isRetryForDeviceStatus)
            {
                TestResult = string.Empty;
                DiagnoseDetails = string.Empty;
                FixResult = string.Empty;
                FixDetails = string.Empty;
            }
        }

        #endregion InitilizationMethods

        #region Methods

        /// <summary>
        /// Resumes a stopped run according to the message type of the item that stopped it. Error,
        /// restart, link and info messages add that check to the skip set and call DiagnoseScan,
        /// which re-enters the same check, finds it skipped and moves on. TEST_SCAN, UPDATE and
        /// every other type are only logged. A check must already have set _currentItem, or the
        /// first line throws.
        /// </summary>
        public async Task PerformSkip()
        {
            int msgType = _currentItem.MessageType;
            logger.Log(LogLevel.Info, "MessageType={0}", msgType);
            if ((int)MessageType.ERROR1 == msgType || (int)MessageType.ERROR2 == msgType || (int)MessageType.HTMLMSG == msgType)
            {
                logger.Log(LogLevel.Info, "Devise Status Skip");

                // Example with the CUE list stopped at WINDOW_SCAN (_scanIndex 4): WINDOW_SCAN is
                // added to the skip set; DiagnoseScan passes the earlier blocks,
                // DiagnoseWIAScanIssue returns true as skipped, and _scanIndex becomes 5, so
                // SOLUTION_CENTER runs next.
                AddToSkipTest(_currentItem.DiagnoseState);
                await DiagnoseScan();
            }
            else if ((int)MessageType.ERROR == msgType || (int)MessageType.RESTART == msgType || (int)MessageType.ERROR_FIXING_DETAILS_LINK == msgType || (int)MessageType.HPSMART_CONFLICT_LINK == msgType)
            {
                logger.Log(LogLevel.Info, "Button Skip");
                AddToSkipTest(_currentItem.DiagnoseState);
                await DiagnoseScan();
            }
            else if ((int)MessageType.TEST_SCAN == msgType)
            {
                // Nothing is added to the skip set, because the run has already reached the last
                // item.
                logger.Log(LogLevel.Info, "Test Scan Skip");
            }
            else if ((int)MessageType.INFO == msgType)
            {
                logger.Log(LogLevel.Info, "Continue");
                AddToSkipTest(_currentItem.DiagnoseState);
                await DiagnoseScan();
            }
            else if ((int)MessageType.UPDATE == msgType)
            {
                logger.Log(LogLevel.Info, "UpdateRestart");
            }
            else
            {
                logger.Log(LogLevel.Info, "All other Skip");
            }
        }

        /// <summary>
        /// Called only from PerformSkip; it also raises the IsAnySkip flag.
        /// </summary>
        private void AddToSkipTest(SCANNER_DIAGNOSE_STATE diagState)
        {
            IsAnySkip = true;
            _SkipedTests.Add(diagState);
        }

        private bool IsSkipedTest(SCANNER_DIAGNOSE_STATE diagState)
        {
            bool bRet = false;
            if (_SkipedTests.Contains(diagState))
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so the caller sees status changes made later
        /// by SetScanDiagnoseItem.
        /// </summary>
        public List<ScanDiagnoseItem> GetScanDiagnoseCollection()
        {
            return _scanDiagnoseItems;
        }

        /// <summary>
        /// Copies status, text, code and message type from e into the list item with the same
        /// DiagnoseState, then raises DiagnoseChanged with e itself. Only the first match is
        /// updated. If no list item has that state, nothing is copied and no event fires. After
        /// Dispose the call does nothing.
        /// </summary>
        public void SetScanDiagnoseItem(ScanDiagnoseItem e)
        {
            if (!_disposed)
            {
                // Publishes the current next-state to the selected-device manager on every update,
                // even when no list item matches.
                _selDeviceManager.NextScanDiagnoseState = _diagStateNext;
                foreach (var item in _scanDiagnoseItems)
                {
                    if (item.DiagnoseState == e.DiagnoseState)
                    {
                        item.DiagnoseStatus = e.DiagnoseStatus;
                        item.DiagnoseResultDescription = e.DiagnoseResultDescription;
                        item.DiagnoseResultHeader = e.DiagnoseResultHeader;
                        item.DiagnoseResultSubHeader = e.DiagnoseResultSubHeader;
                        item.DiagStatus = e.DiagStatus;
                        item.AutofixStatus = e.AutofixStatus;
                        item.ErrorCode = e.ErrorCode;
                        item.MessageType = e.MessageType;
                        OnDiagnoseChanged(e);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:DiagnoseChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="BrivoDor.Model.ScanDiagnoseItem"/> instance containing the event data.</param>
        protected virtual void OnDiagnoseChanged(ScanDiagnoseItem e)
        {
            // The null test stops an event with no subscribers from throwing.
            if (DiagnoseChanged != null)
            {
                DiagnoseChanged(this, e);
            }
        }

        /// <summary>
        /// Entry point for a run. It points the shared next-state at the first check, stores the
        /// token, leaves retry mode and initializes the global test-data dictionary, then awaits
        /// DiagnoseScan. Exceptions from the run are caught and logged, including the exception of
        /// a cancelled Task.Run, so the returned task completes normally.
        /// </summary>
        public async Task PerformFixScanning(CancellationToken cancelFixScanningToken)
        {
            try
            {
                // The selected-device manager is the source for _diagStateNext here; setting it
                // first and then copying leaves both at SCAN_RECOMMENDED_UPDATES.
                _selDeviceManager.NextScanDiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES;
                _cancelFixScanningToken = cancelFixScanningToken;
                _diagStateNext = _selDeviceManager.NextScanDiagnoseState;
                isRetryForDeviceStatus = false;
                GlobalDataHandler.InitializePSDrTestDataDictionary(false);
                Task diagScanTask = DiagnoseScan();
                await diagScanTask;
                // After an await that did not throw, the task is always completed, so this test
                // reduces to whether cancellation was requested. A run that stopped at a failed
                // check without cancellation raises nothing.
                if ((diagScanTask.IsCompleted) && (_cancelFixScanningToken.IsCancellationRequested))
                {
                    // Copying the delegate to a local first means a handler removed between the
                    // null test and the call cannot lead to a null invocation.
                    EventHandler cancelEvent = NotifyCancel;
                    if (cancelEvent == null)
                        return;
                    cancelEvent(this, new EventArgs());
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "PerformFixScanning", e.Message);
            }
        }

        /// <summary>
        /// Index into _scanDiagnoseItems of the check DiagnoseScan runs next, kept in step with
        /// _diagStateNext. Only the constructor sets it; PerformFixScanning and Retry leave it as
        /// it is, and each successful check increments it.
        /// </summary>
        int _scanIndex;

        /// <summary>
        /// Runs checks from _diagStateNext onward in one pass. Each block runs only when
        /// _diagStateNext equals its state and, from the second block on, cancellation has not been
        /// requested. On true, a block advances _scanIndex and loads the next item's state, so a
        /// following block can match in the same pass. On false, it saves the stopping state and
        /// returns false. A true result means no check stopped the pass, not that no problem was
        /// found.
        /// </summary>
        public async Task<bool> DiagnoseScan()
        {
            if (SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES == _diagStateNext)
            {
                logger.Log(LogLevel.Info, "Recommended Updates");
                // Task.Run with a delegate that returns Task<bool> unwraps it, so isSuccess is the
                // check's bool. The check runs on a thread-pool thread, so DiagnoseChanged is
                // raised there and UI subscribers have to marshal to their own thread.
                var isSuccess = await Task.Run(() =>
                {
                    return RecommendedUpdates();
                }, _cancelFixScanningToken);
                // Trace with the CUE list: success here moves _scanIndex from 0 to 1 and
                // _diagStateNext to SCAN_DEVICE_MANAGER, so the next block runs in this same call.
                // A check that returns true is never the last item, because TEST_SCAN has no check
                // method, so _scanIndex stays in range.
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    logger.Log(LogLevel.Info, "Recommended Updates failed");
                    SaveDiagnoseState();
                    return false;
                }
            }
            // Unlike the first block, this block and every later one also test the token. A
            // cancellation request therefore stops the pass before the next check starts; the pass
            // falls through to the end and returns true, with _diagStateNext left at the unstarted
            // check.
            if (SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Device Manager");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseScanDeviceManagerIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    logger.Log(LogLevel.Info, "Device Manager failed");
                    SaveDiagnoseState();
                    return false;
                }
            }
            if (SCANNER_DIAGNOSE_STATE.SCAN_DRIVER_CHECK == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Driver Issue ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseScanDriverIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "Driver Issue failed");
                    return false;
                }
            }

            // Retry re-enters here. With _diagStateNext set to SCAN_STATUS_CHECK, the earlier
            // blocks do not match, so the status check is the first to run.
            if (SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Device Status ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseStatusIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "Device Status failed");
                    return false;
                }
            }

            if (SCANNER_DIAGNOSE_STATE.WINDOW_SCAN == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "WIA Scan ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseWIAScanIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "WIA Scan failed");
                    return false;
                }
            }

            if (SCANNER_DIAGNOSE_STATE.SOLUTION_CENTER == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Solution CentrIssue ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseSolutionCenterIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "Solution CenterIssue reported");
                    return false;
                }
            }

            if (SCANNER_DIAGNOSE_STATE.TWAIN == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "TWAIN Scan Issue ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseTWAINScanIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "TWAIN Scan failed");
                    return false;
                }
            }

            if (SCANNER_DIAGNOSE_STATE.REGISTRY == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Regisrty Issue ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseRegistryIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "Regisrty Issue reported");
                    return false;
                }
            }

            if (SCANNER_DIAGNOSE_STATE.SCAN_FLOW_MANAGER == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Scan Flow Manager Issue ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseHPScanFlowManagerIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "Scan Flow Manager failed");
                    return false;
                }
            }

            // HP_SCAN appears only in the Karank and Laserjet lists, and HP_MFP_SCAN only in the
            // transformer lists, so for any one list at most one of these two blocks can run.
            if (SCANNER_DIAGNOSE_STATE.HP_SCAN == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "IXVEVO Scan ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseHPScanIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "IXVEVO Scan failed");
                    return false;
                }
            }
            if (SCANNER_DIAGNOSE_STATE.HP_MFP_SCAN == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "IXVEVO MFP Scan ");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseHPMFPScanIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "IXVEVO MFP Scan failed");
                    return false;
                }
            }

            if (SCANNER_DIAGNOSE_STATE.DIGITAL_IMAGING_MONITOR == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Digital Imaging Monitor");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnoseDigitalImagingIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "Digital Imaging Monitor failed");
                    return false;
                }
            }

            if (SCANNER_DIAGNOSE_STATE.FRONT_PANEL == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Front Panel");
                var isSuccess = await Task.Run(() =>
                {
                    return DiagnosFrontPanelIssue();
                }, _cancelFixScanningToken);
                if (isSuccess == true)
                {
                    _scanIndex++;
                    _diagStateNext = _scanDiagnoseItems[_scanIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    logger.Log(LogLevel.Info, "Front Panel Issue reported");
                    return false;
                }
            }

            // TEST_SCAN has no check method. The item is only published with the TEST_SCAN message
            // type and Unknown status, and _scanIndex is not advanced, so _diagStateNext stays at
            // TEST_SCAN for later calls.
            if (SCANNER_DIAGNOSE_STATE.TEST_SCAN == _diagStateNext && !_cancelFixScanningToken.IsCancellationRequested)
            {
                logger.Log(LogLevel.Info, "Test Scan");
                _currentItem = new ScanDiagnoseItem();
                _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.TEST_SCAN;
                _currentItem.DiagnoseStatus = StatusOptions.Unknown;
                _currentItem.MessageType = (int)MessageType.TEST_SCAN;
                _currentItem.AutofixStatus = AUTOFIX_STATUS.AUTOFIX_NONE;
                SetScanDiagnoseItem(_currentItem);
            }

            // Only a log line; _problemFound does not change the return value.
            if (!_problemFound)
            {
                logger.Log(LogLevel.Info, "No Scan Problem Found");
            }

            // _selDeviceManager is null after Dispose, and this test allows for that.
            if (_selDeviceManager != null)
            {
                _selDeviceManager.NextScanDiagnoseState = _diagStateNext;
            }
            return true;
        }

        /// <summary>
        /// Records where the pass stopped and whether a problem was found, so the selected-device
        /// manager holds the resume point. DiagnoseScan calls it right before each false return.
        /// </summary>
        private void SaveDiagnoseState()
        {
            _selDeviceManager.NextScanDiagnoseState = _diagStateNext;
            _selDeviceManager.IsDiagnoseProblemFound = _problemFound;
        }

        /// <summary>
        /// Runs one diagnosis in the core on a thread-pool thread and turns the outcome into an
        /// error code. The code is ERR_NONE when DiagnoseIssue returns normally; otherwise it is
        /// the code GlobalMethodHandler.GetErrorCode derives from the exception message. The same
        /// exception fills DiagnoseErrorMessage and sets DiagnoseDetails to its HelpLink, which
        /// UpdateDiagnoseResult records later.
        /// </summary>
        public async Task<string> ScanDiagnoseIssue(object issue)
        {
            string errorCode = ErrorCodes.ERR_NONE;

            await Task.Run(() =>
            {
                try
                {
                    // Lazy creation of the shared static core object. It sits inside the try, so a
                    // failure to create the object is reported as an error code like any diagnosis
                    // failure.
                    if (scanDiagnose == null)
                    {
                        scanDiagnose = new ScanDiagnosticCoreClass();
                    }
                    scanDiagnose.DiagnoseIssue(_selectedDevice, issue);
                }
                catch (Exception e)
                {
                    errorCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    DiagnoseErrorMessage = GlobalMethodHandler.GetErrorString(e.Message);
                    DiagnoseDetails = e.HelpLink;
                }
            },_cancelFixScanningToken);
            return errorCode;
        
        }

        /// <summary>
        /// Scan Fix Issue
        /// </summary>
        /// <param name="issue"></param>
        /// <returns></returns>
        private async Task<string> ScanFixIssue(object issue)
        {
            // Fix counterpart of ScanDiagnoseIssue: same lazy core creation and exception-to-code
            // mapping, but it fills FixErrorMessage and FixDetails. Its Task.Run gets no
            // cancellation token, so a fix is started even if cancellation was requested after the
            // diagnosis.
            string errorCode = ErrorCodes.ERR_NONE;

            await Task.Run(() =>
            {

                try
                {
                    if (scanDiagnose == null)
                    {
                        scanDiagnose = new ScanDiagnosticCoreClass();
                    }
                    scanDiagnose.FixIssue(_selectedDevice, issue);
                }
                catch (Exception e)
                {
                    errorCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    FixErrorMessage = GlobalMethodHandler.GetErrorString(e.Message);
                    FixDetails = e.HelpLink;
                }
            });
            return errorCode;
        }

        /// <summary>
        /// Sends the diagnose status.
        /// </summary>
        /// <param name="diagstatus">The diagstatus.</param>
        private void SendDiagnoseStatus(DIAG_STATUS diagstatus)
        {
            // Stamps diagstatus on the current item, recomputes its displayed status and publishes
            // it; with no current item, nothing happens. Every check that is not skipped ends by
            // calling this with DIAGNOSE_STATUS_FINISHED, which publishes the fields set by
            // SetDiagnoseStatus.
            if (_currentItem != null)
            {
                _currentItem.DiagStatus = diagstatus;
                _currentItem.DiagnoseStatus = MapDiagStatus(_currentItem);
                SetScanDiagnoseItem(_currentItem);
            }
        }

        /// <summary>
        /// Maps the diag status.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private StatusOptions MapDiagStatus(ScanDiagnoseItem item)
        {
            // Starts from the item's existing status, so a DiagStatus not listed in the switch
            // leaves DiagnoseStatus unchanged. Running and auto-fixing both map to InProgress and
            // skipped maps to Warning. Only FINISHED looks at error and autofix data, through
            // MapAutofixStatus.
            var retStatus = item.DiagnoseStatus;
            switch (item.DiagStatus)
            {
                case DIAG_STATUS.DIAGNOSE_STATUS_RUNNING:
                    retStatus = StatusOptions.InProgress; // image is cycling
                    break;

                case DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING:
                    retStatus = StatusOptions.InProgress; // image is cycling
                    break;

                case DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED:
                    retStatus = StatusOptions.Warning; // image is check mark warning
                    break;

                case DIAG_STATUS.DIAGNOSE_STATUS_FINISHED:
                    retStatus = MapAutofixStatus(item);
                    break;
            }

            return retStatus;
        }

        /// <summary>
        /// Maps the autofix status.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private StatusOptions MapAutofixStatus(ScanDiagnoseItem item)
        {
            // Mapping for a finished item. With no error code: AUTOFIX_NONE gives Fixed,
            // AUTOFIX_FAILED gives Failed and any other autofix status gives Passed.
            // ERR_PATCH_SKIPPED and ERR_PATCH_REQUIRES_REBOOT give Warning, and any other code
            // gives Failed. Example: an item with ErrorCode ERR_PATCH_REQUIRES_REBOOT and
            // AUTOFIX_FAILED maps to Warning, because the error code is tested before the autofix
            // status.
            DIAG_STATUS diagstatus = item.DiagStatus;
            StatusOptions returnstat;
            if ((diagstatus == DIAG_STATUS.DIAGNOSE_STATUS_RUNNING) || (diagstatus == DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING))
            {
                returnstat = StatusOptions.InProgress;
            }
            else if (diagstatus == DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED)
            {
                returnstat = StatusOptions.Warning; // image is check mark warning
            }
            else if (diagstatus == DIAG_STATUS.DIAGNOSE_STATUS_FINISHED)
            {
                string errorCode = item.ErrorCode;

                if (string.IsNullOrEmpty(errorCode))
                {
                      AUTOFIX_STATUS autofixStatus = item.AutofixStatus;
                    if (autofixStatus == AUTOFIX_STATUS.AUTOFIX_NONE)
                    {
                        returnstat = StatusOptions.Fixed;
                    }
                    else if (autofixStatus == AUTOFIX_STATUS.AUTOFIX_FAILED)
                    {
                        returnstat = StatusOptions.Failed;
                    }
                    else
                    {
                        returnstat = StatusOptions.Passed; // image is check mark pass
                    }
                }
                else if (errorCode == ErrorCodes.ERR_PATCH_SKIPPED)
                {
                    returnstat = StatusOptions.Warning;
                }
                else
                {
                    // The reboot code is first counted as Failed like any other code, then
                    // overridden to Warning.
                    returnstat = StatusOptions.Failed; // image is x marked fix -- red
                    if (errorCode == ErrorCodes.ERR_PATCH_REQUIRES_REBOOT)
                    {
                        returnstat = StatusOptions.Warning;
                    }
                }
            }
            else
            {
                returnstat = StatusOptions.Unknown;
            }
            return returnstat;
        }

        /// <summary>
        /// Sets the diagnose status.
        /// </summary>
        /// <param name="msgType">Type of the MSG.</param>
        /// <param name="errorDescription">The error description.</param>
        /// <param name="header">The header.</param>
        /// <param name="subheader">The subheader.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="diagStatus">The diag status.</param>
        /// <param name="autofixStatus">The autofix status.</param>
        private void SetDiagnoseStatus(int? msgType = null, string errorDescription = null,
                                        string header = null, string subheader = null, string errorCode = null,
                                        DIAG_STATUS? diagStatus = null, AUTOFIX_STATUS? autofixStatus = null)
        {
            // Merges values into the current item; only arguments that are not null overwrite. A
            // check can therefore set the header and code first and add the message type and text
            // later. A null current item is replaced by a fresh one whose DiagnoseState is not set
            // here. The status is recomputed but not published; publishing waits for
            // SendDiagnoseStatus.
            if (_currentItem == null)
            {
                _currentItem = new ScanDiagnoseItem();
            }
            if (msgType != null)
            {
                _currentItem.MessageType = msgType.Value;
            }
            if (errorDescription != null)
            {
                _currentItem.DiagnoseResultDescription = errorDescription;
            }
            if (header != null)
            {
                _currentItem.DiagnoseResultHeader = header;
            }
            if (subheader != null)
            {
                _currentItem.DiagnoseResultSubHeader = subheader;
            }
            if (errorCode != null)
            {
                _currentItem.ErrorCode = errorCode;
            }
            if (diagStatus != null)
            {
                _currentItem.DiagStatus = diagStatus.Value;
            }
            if (autofixStatus != null)
            {
                _currentItem.AutofixStatus = autofixStatus.Value;
            }
            _currentItem.DiagnoseStatus = MapDiagStatus(_currentItem);
        }

        /// <summary>
        /// Clears the diagnosis text and code after a successful automatic fix and marks the
        /// autofix as successful, so the FINISHED mapping no longer reflects the diagnosis error.
        /// Message type NONE also sends the item to PerformSkip's catch-all branch.
        /// </summary>
        private void SetStatusAfterAutoFix()
        {
            _currentItem.DiagnoseResultDescription = string.Empty;
            _currentItem.MessageType = (int)MessageType.NONE;
            _currentItem.ErrorCode = ErrorCodes.ERR_NONE;
            _currentItem.DiagnoseResultHeader = string.Empty;
            _currentItem.AutofixStatus = AUTOFIX_STATUS.AUTOFIX_SUCCESS;
        }

        #region Diagnose Issues

        /// <summary>
        /// Installs the recommended updates.
        /// </summary>
        private async Task<bool> RecommendedUpdates()
        {
            // Recommended-updates check. Unlike the other checks, it publishes RUNNING before the
            // skip test, does not reset or record upload data, and takes its result from
            // RecommendedUpdatesHelper.InstallUpdates rather than from the diagnostic core.
            bool recommendUpdateSucceeded = false;
            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_RECOMMENDED_UPDATES;
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);

            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            bool bRestartRequired = false;
            bool bRequirePatchInstall = false;
            bool bPatchSkipped = false;
            bool retVal = false;

            // The helper reports through three ref flags captured by the lambda. Any exception is
            // swallowed and leaves retVal false, so an exception is handled exactly like a failed
            // install.
            await Task.Run(() =>
            {
                try
                {
                    RecommendedUpdatesHelper updatesHelper = new RecommendedUpdatesHelper();
                    retVal = updatesHelper.InstallUpdates(ref bRestartRequired, ref bRequirePatchInstall, ref bPatchSkipped, false);
                }
                catch (Exception)
                {
                }

            },_cancelFixScanningToken);
            
            if (!retVal)
            {
                // A failed install stops the run. The item gets the patch-install error code, a
                // details-link message and AUTOFIX_FAILED, and MapAutofixStatus turns these into
                // Failed.
                string errorCode = ErrorCodes.ERR_PATCH_INSTALL_FAILED;
                string errorMessage = GlobalMethodHandler.GetStringFromID("Patch Installation Failed");
                string header = GlobalMethodHandler.GetStringFromID("Recommended Updates not installed");
                SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, errorMessage, header, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                _problemFound = true;
            }
            else
            {
                recommendUpdateSucceeded = true;
                // If patches were needed and installed, the autofix is marked successful; if none
                // were needed, it stays AUTOFIX_NONE.
                if (bRequirePatchInstall)
                {
                    SetDiagnoseStatus(null, null, null, null, null, null, AUTOFIX_STATUS.AUTOFIX_SUCCESS);
                }
                else
                {
                    // if ObsolescenceScan reported NO patches to install, then mark the test as no fixing required state
                    // default set to NO AUTOFIX
                    SetDiagnoseStatus(null, null, null, null, null, null, AUTOFIX_STATUS.AUTOFIX_NONE);
                }
            }
            // A required restart overrides success. The check returns false with a RESTART message
            // and the reboot error code, so the run stops here and the item shows Warning.
            if (bRestartRequired)
            {
                recommendUpdateSucceeded = false;
                _problemFound = true;
                string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_UPDATES");
                string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_UPDATE_HDR_1");
                SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription, header, null, ErrorCodes.ERR_PATCH_REQUIRES_REBOOT, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
            }
            // A skipped patch is tested last and overrides both earlier outcomes for the return
            // value. Example: install true, restart true and patch skipped true end with a return
            // of true and ErrorCode ERR_PATCH_SKIPPED, while MessageType stays RESTART and
            // AutofixStatus stays AUTOFIX_FAILED.
            if (bPatchSkipped)
            {
                recommendUpdateSucceeded = true;
                SetDiagnoseStatus(null, null, null, null, ErrorCodes.ERR_PATCH_SKIPPED);
            }
            // Publishes the merged state. A skipped check returned earlier with SKIPPED instead.
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return recommendUpdateSucceeded;
        }

        /// <summary>
        /// Diagnoses the scan device manager issue.
        /// </summary>
        private async Task<bool> DiagnoseScanDeviceManagerIssue()
        {
            // Device-manager check. ERR_DEVMGR_DISABLED is the only code for which a fix is
            // attempted, and only a clean diagnosis or a successful fix returns true. Other
            // failure codes keep the header and code; the uninstall and restart codes also get a
            // message type and text.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            // Leaves device-status retry mode; PerformFixScanning and the WIA check clear the flag
            // in the same way.
            isRetryForDeviceStatus = false;
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_DEVICE_MANAGER;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            // The reset comes after the skip test, so a skipped check records nothing and leaves
            // the result strings as the previous check set them.
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Scan_DeviceManager);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_HDR_1");
                // Every failure first stores the device-manager header and the raw code; the
                // branches below add message type and text for known codes.
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                if (sRetVal.Equals(ErrorCodes.ERR_DEVMGR_SW_UNINSTALL_NEEDED))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_1_1");
                    SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_DEVMGR_RESTART_NEEDED))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_2_1");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_DEVMGR_DISABLED))
                {
                    // The item shows InProgress while the fix runs. A successful fix clears the
                    // error through SetStatusAfterAutoFix, and the run continues.
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    string errorCode = await ScanFixIssue(eScanIssues.Issue_Scan_DeviceManager);
                    FixErrorCode = errorCode;
                    if (errorCode.Equals(ErrorCodes.ERR_NONE))
                    {
                        if (errorCode.Equals("4"))
                        {
                            string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_2_1");
                            SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                            _currentItem.DiagnoseResultDescription = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_2_1");
                            _currentItem.ErrorCode = ErrorCodes.ERR_DEVMGR_RESTART_NEEDED;
                            _currentItem.DiagnoseResultHeader = string.Empty;
                            _currentItem.AutofixStatus = AUTOFIX_STATUS.AUTOFIX_FAILED;
                        }
                        FixResult = DiagResult.success.ToString();
                        SetStatusAfterAutoFix();
                        bretVal = true;
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();
                        // A failed fix keeps the header, replaces the code with the fix's code and
                        // marks AUTOFIX_FAILED; only ERR_DEVMGR_FIX_FAIL gets an ERROR message.
                        SetDiagnoseStatus(null, null, header, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                        if (errorCode.Equals(ErrorCodes.ERR_DEVMGR_FIX_FAIL))
                        {
                            string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_3");
                            SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                        }
                    }
                }
            }
            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.scan_device_manager.ToString());
            // Publishes everything set above; until this call, the last published state is RUNNING
            // or AUTO_FIXING.
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }

        /// <summary>
        /// Diagnoses the scan driver issue.
        /// </summary>
        private async Task<bool> DiagnoseScanDriverIssue()
        {
            // The eSCL probe runs before the skip test, so it runs, and may show the credential
            // dialog, even when the driver check itself is skipped.
            CheckeSCLScanDriver();

            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_DRIVER_CHECK;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Scan_Driver);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_HDR_1");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                // Driver failure codes: lock failure, communication, ADF-parameter, network-busy
                // and connection codes get RESTART messages; component-missing gets ERROR; cancel
                // gets INFO. Only the registry-error code triggers a fix. A code that matches none
                // of these keeps just the header and code.
                if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TULIP_LOCK_FAILED))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_1");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TULIP_REGISTRY_ERROR))
                {
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    string errorCode = await ScanFixIssue(eScanIssues.Issue_Scan_Driver);
                    FixErrorCode = errorCode;
                    // Only an empty fix code counts as success here.
                    if (errorCode.Equals(string.Empty))
                    {
                        //The patch against the specific issue has been installed successfully.
                        FixResult = DiagResult.success.ToString();
                        SetStatusAfterAutoFix();
                        bretVal = true;
                    }
                    else
                    {
                        // On a failed fix, the item keeps the diagnosis code and its autofix
                        // status is left unchanged; the fix's own code goes only to FixErrorCode.
                        if (errorCode.Equals(ErrorCodes.ERR_SCANNER_TULIP_REGISTRY_UPDATE_DRIVER_FAILED))
                        {
                            string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_2");
                            SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                        }
                        FixResult = DiagResult.error.ToString();
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TULIP_COMPONENT_MISSING))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_2");
                    SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TULIP_CANCEL_PRESSED))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_3");
                    SetDiagnoseStatus((int?)MessageType.INFO, errorDescription);
                }
                else if ((sRetVal.Equals(ErrorCodes.ERR_SCANNER_TULIP_COMMUNICATION_FAILED)) ||
                         (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TULIP_ADF_SET_PARAMETER_FAILED)))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_4");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TULIP_NETWORK_BUSY))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_5");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }
                else if ((sRetVal.Equals(ErrorCodes.ERR_CONN_USB_FAILED)) || (sRetVal.Equals(ErrorCodes.ERR_CONN_NW_FAILED)))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_CONNECTION_PROBLEM");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }

            }

            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.driver_check.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }

        private void CheckeSCLScanDriver()
        {
            // Both keys are first written as "unknown", so they are present whichever path
            // follows; later writes overwrite them. Only DEVICE_FM_MFD_WITH_ADF devices are probed
            // further.
            GlobalDataHandler.AddDataToDictionary("ews_password_protected", EWS_Password_Protected.unknown.ToString());
            GlobalDataHandler.AddDataToDictionary("escl_status", ESCL_Status.unknown.ToString());
            logger.Log(LogLevel.Info, "Device Type ={0}", _selectedDevice.DeviceType);
            if (DeviceType.DEVICE_FM_MFD_WITH_ADF == _selectedDevice.DeviceType)
            {
                // For a password-protected device, only that fact is recorded. eSCL is probed and
                // enabled only when no password is set.
                if (!this._selDeviceManager.IsPassWordSet())
                {
                    GlobalDataHandler.AddDataToDictionary("ews_password_protected", EWS_Password_Protected.no.ToString());
                    logger.Log(LogLevel.Info, "Password Not Set");
                    if (this._selDeviceManager.IseSCLSupported())
                    {
                        logger.Log(LogLevel.Info, "eSCL Supported");
                        if (!this._selDeviceManager.IseSCLEnabled())
                        {
                            logger.Log(LogLevel.Info, "eSCL NOT Enabled");
                            string PrinterUserName = string.Empty;
                            string PrinterPassword = string.Empty;
                            // Blocks this thread-pool thread until the credential dialog closes. A
                            // dialog closed with Exit returns empty strings, which are still
                            // passed to EnableESCL.
                            ShowCredentialView(out PrinterUserName, out PrinterPassword);
                            if (this._selDeviceManager.EnableESCL(PrinterUserName, PrinterPassword))
                            {
                                // The eSCL outcome is recorded only when
                                // GlobalDataHandler.bAcceptAllData is set, whereas the password
                                // key above is written regardless.
                                if (GlobalDataHandler.bAcceptAllData)
                                {
                                    GlobalDataHandler.AddDataToDictionary("escl_status", ESCL_Status.enable_success.ToString());
                                }
                                logger.Log(LogLevel.Info, "eSCL Enable Succeded");
                            }
                            else
                            {
                                if (GlobalDataHandler.bAcceptAllData)
                                {
                                    GlobalDataHandler.AddDataToDictionary("escl_status", ESCL_Status.enable_failed.ToString());
                                }
                                logger.Log(LogLevel.Info, "eSCL Enable Failed");
                            }
                        }
                        else
                        {
                            logger.Log(LogLevel.Info, "eSCL Enabled");
                        }
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "eSCL NOT Supported");
                    }
                }
                else
                {
                    GlobalDataHandler.AddDataToDictionary("ews_password_protected", EWS_Password_Protected.yes.ToString());
                    logger.Log(LogLevel.Info, "Password Set");
                }
            }
        }
        private void ShowCredentialView(out string PrinterUserName, out string PrinterPassword)
        {
            // Uses the application's dispatcher when there is one, so the WPF dialog is created on
            // the UI thread. Otherwise it uses the calling thread's own dispatcher, whose Invoke
            // runs the delegate directly on this thread.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            if (Application.Current != null)
            {
                dispatcher = Application.Current.Dispatcher;
            }

            string sPrinterUserName = string.Empty;
            string sPrinterPassword = string.Empty;
            if (dispatcher != null)
            {
                // Invoke is synchronous, so the locals set by the button handlers are filled
                // before the out parameters are assigned below.
                dispatcher.Invoke(() =>
                {
                    bool credentialsCancelled = false;
                    DeviceCredentialView view = new DeviceCredentialView();
                    view.DataContext = null;
                    HPDevice device = _deviceManger.GetSelectedHPDevice;
                    view.txtPrinterName.Text = device.FriendlyName;

                    // Exit closes the window without copying anything, so both values stay empty.
                    view.ExitButton.Click += (object sender, RoutedEventArgs args) =>
                    {
                        credentialsCancelled = true;
                        view.Close();
                    };
                    view.btnOk.Click += (object sender, RoutedEventArgs args) =>
                    {
                        sPrinterUserName = view.UserNameBox.Text;
                        sPrinterPassword = view.passwordBox.Password;
                        view.Close();
                    };

                    // ShowDialog blocks until a handler closes the window; closing it any other
                    // way also leaves both values empty.
                    view.ShowDialog();
                });
            }
            PrinterUserName = sPrinterUserName;
            PrinterPassword = sPrinterPassword;
        }
        /// <summary>
        /// Diagnoses the device status issue.
        /// </summary>
        private async Task<bool> DiagnoseStatusIssue()
        {
            // Device-status check. It uses DeviceStatusHelper instead of the core, publishes no
            // RUNNING state, and treats an empty status string as no problem. In retry mode, the
            // outcome goes to FixResult and the first attempt's DiagnoseDetails is kept.
            bool retVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            string detailsForPepto = null;
            string sRetVal = await Task.Run<string>(() =>
            {
                // The helper fills the details string through the ref argument and is told whether
                // the device supports an ADF.
                return _deviceStatusHelper.PrintDiagnoseStatusIssue(_selectedDevice, SelectedDeviceManager.Instance.IsADFSupported(), ref detailsForPepto);
            }, _cancelFixScanningToken);

            DiagnoseErrorCode = sRetVal;
            if (!isRetryForDeviceStatus)
            {
                DiagnoseDetails = detailsForPepto;
            }
            // Example: on a Retry after the device condition has cleared, an empty result sets
            // FixResult to success while TestResult keeps the first attempt's error. The check
            // returns true, so the run continues with the next list item.
            if (sRetVal.Equals(string.Empty))
            {
                if (false == isRetryForDeviceStatus)
                {
                    TestResult = DiagResult.success.ToString();
                }
                else
                {
                    FixResult = DiagResult.success.ToString();
                }
                retVal = true;
            }
            else
            {
                string errorDescription = string.Empty;
                string htmlDescription = string.Empty;
                string header = string.Empty;
                if (false == isRetryForDeviceStatus)
                {
                    TestResult = DiagResult.error.ToString();
                }
                else
                {
                    FixResult = DiagResult.error.ToString();
                }

                // Turns the status code into description, HTML description and header strings for
                // this device type.
                _deviceStatusHelper.GetDeviceStatusErrorDetails(_selectedDevice.DeviceType, sRetVal, ref errorDescription, ref htmlDescription, ref header);

                // A status whose HTML description equals the HPDU_DEVID_STATUS_MSG_906 string
                // counts as passing: the check returns true and TestResult becomes success, in
                // retry mode too.
                if (htmlDescription.Equals(GlobalMethodHandler.GetStringFromID("HPDU_DEVID_STATUS_MSG_906")))
                {
                    TestResult = DiagResult.success.ToString();
                    retVal = true;
                }
                else
                {
                    TestResult = DiagResult.error.ToString();
                    _problemFound = true;

                    // The helper chooses the message type from the code. For HTMLMSG, the header
                    // is replaced by one of two fixed strings, chosen by _dirtypowerup.
                    int msgType = _deviceStatusHelper.GetDiagnoseStatusErrorType(sRetVal);
                    if (msgType == (int)MessageType.HTMLMSG)
                    {
                        if (!_dirtypowerup)
                        {
                            header = GlobalMethodHandler.GetStringFromID("HPDU_DIRTYPOWER_UP");
                            // Any literal backslash-n sequence in the resource string becomes a
                            // CR-LF line break.
                            header = header.Replace("\\n", "\r\n");
                            _dirtypowerup = true;
                        }
                        else
                        {
                            header = GlobalMethodHandler.GetStringFromID("HPDU_DEVICE_STATUS_ERROR_STATE_NOT_FIXED");
                            header = header.Replace("\\n", "\r\n");
                        }
                    }
                    // These positional arguments put header in the description slot,
                    // errorDescription in the header slot and htmlDescription in the subheader
                    // slot, so the item's DiagnoseResultDescription holds the header text.
                    SetDiagnoseStatus(msgType, header, errorDescription, htmlDescription, sRetVal);
                }
            }

            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.scan_device_status.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }

        /// <summary>
        /// Diagnoses the scanner registry issue.
        /// </summary>
        private async Task<bool> DiagnoseRegistryIssue()
        {
            // Registry check. The non-fixable and driver-refresh codes only show a message, and
            // the fix-mismatch code triggers a fix. The wording depends on two other list items,
            // found by their displayed text.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.REGISTRY;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Registry);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_REGISTRY_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);

                if ((sRetVal.Equals(ErrorCodes.ERR_SCANNER_REG_NON_FIXABLE_ISSUE)) || (sRetVal.Equals(ErrorCodes.ERR_SCANNER_REG_NEED_DRIVER_REFRESH)))
                {
                    // TwainErr is read from the item whose text is
                    // HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3, which is the WINDOW_SCAN item in
                    // these lists. WiaErr comes from the HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5
                    // item, which is TWAIN. A missing item also yields 1, so the skip-info line is
                    // added unless both items report 0 or 2.
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int TwainErr = FindDiagnoseStatusofIssue(issue);
                    issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                    int WiaErr = FindDiagnoseStatusofIssue(issue);

                    if (TwainErr == 1 || WiaErr == 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_REGISTRY_1");
                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                        sb.Append(sErr + "\r\n" + sErrInfo);

                        SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                    }
                    else
                    {
                        string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_REGISTRY_2");
                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_REG_FIX_MISMATCH))
                {
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    string errorCode = await ScanFixIssue(eScanIssues.Issue_Registry);
                    FixErrorCode = errorCode;
                    if (errorCode.Equals(string.Empty))
                    {
                        //The patch against the specific issue has been installed successfully.
                        FixResult = DiagResult.success.ToString();
                        // A successful registry fix returns true without calling
                        // SetStatusAfterAutoFix, so the item keeps the diagnosis header and error
                        // code, and the FINISHED mapping turns that code into Failed.
                        bretVal = true;
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();
                        if (errorCode.Equals(ErrorCodes.ERR_SCANNER_REG_FIX_MISMATCH_FAILED))
                        {
                            int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                            int TwainErr = FindDiagnoseStatusofIssue(issue);

                            issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                            int WiaErr = FindDiagnoseStatusofIssue(issue);
                            if (TwainErr == 1 || WiaErr == 1)
                            {
                                StringBuilder sb = new StringBuilder();
                                string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_REGISTRY_1");
                                string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                                sb.Append("- " + sErr + "\r\n" + sErrInfo);

                                SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                            }
                            else
                            {
                                string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_REGISTRY_2");
                                SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                            }
                        }
                    }
                }
            }
            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.registry.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }

        private int FindDiagnoseStatusofIssue(int issue)
        {
            // Returns 1 by default; 0 when the item has an error code and AUTOFIX_FAILED; 2 when
            // its error code is empty and it was skipped. An index of -1 from
            // FindIndexOfDiagnoseItem, or a null ErrorCode, throws inside the try and leaves the
            // default. Example: if no item carries the looked-up text, FindIndex gives -1 and this
            // returns 1.
            int iRet = 1;
            try
            {
                if (!_scanDiagnoseItems[issue].ErrorCode.Equals(string.Empty))
                {
                    if ((AUTOFIX_STATUS.AUTOFIX_NONE == _scanDiagnoseItems[issue].AutofixStatus))
                    {
                        iRet = 1;//All ok
                    }
                    else if ((AUTOFIX_STATUS.AUTOFIX_FAILED == _scanDiagnoseItems[issue].AutofixStatus))
                    {
                        iRet = 0;//Some Issue
                    }
                    else
                    {
                        iRet = 1;//All ok
                    }
                }
                else if (DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED == _scanDiagnoseItems[issue].DiagStatus)
                {
                    // Skipped counts only when the error code is empty; a skipped item that kept
                    // an error code is judged by its autofix status instead.
                    iRet = 2; //Skipped
                }
            }
            catch (Exception)
            {
            }
            return iRet;
        }

        /// <summary>
        /// Diagnoses the Windows (WIA) scan issue.
        /// </summary>
        private async Task<bool> DiagnoseWIAScanIssue()
        {
            // WIA check. A stopped-service code triggers a fix, while upgrade, cancel, unknown and
            // connection codes only get a message. Like the device-manager check, it leaves retry
            // mode at its start.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            isRetryForDeviceStatus = false;
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.WINDOW_SCAN;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Wia_Scan);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_WIA_SERVICE_STOPPED))
                {
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    string errorCode = await ScanFixIssue(eScanIssues.Issue_Wia_Scan);
                    FixErrorCode = errorCode;
                    if (errorCode.Equals(string.Empty))
                    {
                        //The patch against the specific issue has been installed successfully.
                        FixResult = DiagResult.success.ToString();
                        bretVal = true;
                        SetStatusAfterAutoFix();
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();
                        // The fix's code replaces the diagnosis code and AUTOFIX_FAILED is set;
                        // only a failed service start gets a RESTART message.
                        SetDiagnoseStatus(null, null, null, null, errorCode
                                                                , null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                        if (errorCode.Equals(ErrorCodes.ERR_SCANNER_WIA_SERVICE_START_FAILED))
                        {
                            string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");
                            SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                        }
                    }

                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_WIA_WIN7_UPGRADE))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_1");
                    SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_WIA_USER_CANCEL))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_3");
                    SetDiagnoseStatus((int?)MessageType.INFO, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_WIA_UNKNOWN_ISSUE))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }
                else if ((sRetVal.Equals(ErrorCodes.ERR_CONN_USB_FAILED)) || (sRetVal.Equals(ErrorCodes.ERR_CONN_NW_FAILED)))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_CONNECTION_PROBLEM");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }
            }
            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.windows_WIA_Scan.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }

        /// <summary>
        /// Diagnoses the TWAIN scan issue.
        /// </summary>
        private async Task<bool> DiagnoseTWAINScanIssue()
        {
            // TWAIN check. Most codes choose their message by the status of the item looked up by
            // HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3; a status of 1 adds the skip-info line.
            // ERR_SCANNER_TWAIN_FIX triggers a fix, and a successful fix runs this whole check
            // again.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.TWAIN;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Twain_Scan);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TWAIN_DRIVER_CORRUPTED))
                {
                    // A driver status of 1 prefixes the text with "- " and appends the skip-info
                    // line; statuses 0 and 2 show the bare message. The same pattern repeats for
                    // the upgrade, component-missing and detection codes below.
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int drvStatus = FindDiagnoseStatusofIssue(issue);
                    if (1 == drvStatus)
                    {
                        StringBuilder sb = new StringBuilder();
                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_1");
                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                        SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                    }
                    else
                    {
                        string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_1");
                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TWAIN_WIN7_UPGRADE))
                {
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int drvStatus = FindDiagnoseStatusofIssue(issue);
                    if (drvStatus == 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_3");
                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                        SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                    }
                    else
                    {
                        string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_3");
                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                    }
                }

                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TWAIN_COMPONENT_MISSING))
                {
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int drvStatus = FindDiagnoseStatusofIssue(issue);
                    if (drvStatus == 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_5");
                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                        SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                    }
                    else
                    {
                        string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_5");
                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TWAIN_DEVICE_BUSY))
                {
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int drvStatus = FindDiagnoseStatusofIssue(issue);
                    if (drvStatus == 1)
                    {
                        // With a driver status of 1, the busy case depends on
                        // GlobalDataHandler.Restart: if set, an ERROR message with skip info; if
                        // clear, a RESTART message. Any other driver status also gets the RESTART
                        // message.
                        if (GlobalDataHandler.Restart)
                        {
                            StringBuilder sb = new StringBuilder();
                            string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_9");
                            string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                            sb.Append("- " + sErr + "\r\n" + sErrInfo);
                            SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                        }
                        else
                        {
                            string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");
                            SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                        }

                    }
                    else
                    {
                        string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");

                        SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TWAIN_DEVICE_DETECTION_FAILED))
                {
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int drvStatus = FindDiagnoseStatusofIssue(issue);
                    if (drvStatus == 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_7");
                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                        SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                    }
                    else
                    {
                        // Detection failure with a driver status other than 1: if Restart is set,
                        // the TWAIN_8 message with skip info; if clear, a RESTART message.
                        if (GlobalDataHandler.Restart)
                        {
                            StringBuilder sb = new StringBuilder();
                            string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_8");
                            string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                            sb.Append("- " + sErr + "\r\n" + sErrInfo);
                            SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                        }
                        else
                        {
                            string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");
                            SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                        }
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TWAIN_USER_CANCEL))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DRIVER_1_3");
                    SetDiagnoseStatus((int?)MessageType.INFO, errorDescription);
                }
                else if ((sRetVal.Equals(ErrorCodes.ERR_CONN_USB_FAILED)) || (sRetVal.Equals(ErrorCodes.ERR_CONN_NW_FAILED)))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_CONNECTION_PROBLEM");
                    SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_TWAIN_FIX))
                {
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);

                    string errorCode = await ScanFixIssue(eScanIssues.Issue_Twain_Scan);
                    FixErrorCode = errorCode;
                    if (errorCode.Equals(string.Empty))
                    {
                        //The patch against the specific issue has been installed successfully.
                        FixResult = DiagResult.success.ToString();
                        bretVal = true;
                        // The recursive call creates a new current item, resets the result strings
                        // outside retry mode, re-diagnoses and publishes on its own. Its return
                        // value is ignored and this call still returns true; the record and the
                        // FINISHED publication below then act on the inner call's item and
                        // strings. If the new diagnosis again reports ERR_SCANNER_TWAIN_FIX and
                        // the fix succeeds again, the recursion goes one level deeper.
                        await DiagnoseTWAINScanIssue();
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();
                        // A failed fix keeps the diagnosis code and chooses its message by the
                        // same driver-status lookup as the other codes.
                        int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                        int drvStatus = FindDiagnoseStatusofIssue(issue);
                        if (drvStatus == 1)
                        {
                            StringBuilder sb = new StringBuilder();
                            string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_7");
                            string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                            sb.Append("- " + sErr + "\r\n" + sErrInfo);
                            SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                        }
                        else
                        {
                            string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_TWAIN_1");
                            SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                        }
                    }
                }
            }
            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.hp_twain_scan.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }

        /// <summary>
        /// Diagnoses the MFP scan application issue.
        /// </summary>
        private async Task<bool> DiagnoseHPMFPScanIssue()
        {
            // HP_MFP_SCAN check. It has no fix: any error code disables the test scan, records
            // FixResult as error, marks AUTOFIX_FAILED and shows a details-link message with the
            // skip-info line.
            bool bretVal = false;
            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.HP_MFP_SCAN;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                logger.Log(LogLevel.Info, "HPMFPScan: IsSkipedTest");
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_HPMFPScan);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                logger.Log(LogLevel.Info, "HPMFPScan: Error Code None");
                bretVal = true;
            }
            else
            {
                DisableTestScan = true;
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                FixResult = DiagResult.error.ToString();
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_HP_MFP_SCAN_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                logger.Log(LogLevel.Info, "HPScan: IXVEVO MFP Scan(Error Code-{0})", sRetVal);
                // This second merge keeps the header from the previous call and adds
                // AUTOFIX_FAILED; the code is written again unchanged.
                SetDiagnoseStatus(null, null, null, null, sRetVal, null, AUTOFIX_STATUS.AUTOFIX_FAILED);

                StringBuilder sb = new StringBuilder();
                string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_HP_MFP_SCAN_1");
                string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                sb.Append("- " + sErr + "\r\n" + sErrInfo);
                logger.Log(LogLevel.Info, "HPMFPScan: {0}", sb.ToString());
                SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());

            }

            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.hp_mfp_scan.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }
        /// <summary>
        /// Diagnoses the scan application issue.
        /// </summary>
        private async Task<bool> DiagnoseHPScanIssue()
        {
            // HP_SCAN check. Missing dependent files and a missing application disable the test
            // scan and show a message chosen by the statuses of the two related items. The
            // compatibility-mode code triggers a fix, and any other code keeps only the header and
            // code.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.HP_SCAN;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                logger.Log(LogLevel.Info, "HPScan: IsSkipedTest");
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_HPScan);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                logger.Log(LogLevel.Info, "HPScan: Error Code None");
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_HP_SCAN_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_HPSCAN_NO_DEPENDEND_FILES))
                {
                    DisableTestScan = true;
                    logger.Log(LogLevel.Info, "HPScan: No Dependent File");
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int TwainErr = FindDiagnoseStatusofIssue(issue);
                    issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                    int WiaErr = FindDiagnoseStatusofIssue(issue);
                    if (TwainErr == 1 || WiaErr == 1)
                    {
                        logger.Log(LogLevel.Info, "HPScan: iTWAINStatus");
                        StringBuilder sb = new StringBuilder();
                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_HP_SCAN_1");
                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                        logger.Log(LogLevel.Info, "HPScan: {0}", sb.ToString());
                        SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "HPScan: iTWAINStatus");
                        string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_HP_SCAN_2");
                        logger.Log(LogLevel.Info, "HPScan: {0}", errorDescription);
                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_HPSCAN_NOT_EXIST))
                {
                    DisableTestScan = true;
                    logger.Log(LogLevel.Info, "HPScan: IXVEVO Scan not Exist");
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                    int TwainErr = FindDiagnoseStatusofIssue(issue);
                    issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                    int WiaErr = FindDiagnoseStatusofIssue(issue);
                    if (TwainErr == 1 || WiaErr == 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_HP_SCAN_1");
                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                        logger.Log(LogLevel.Info, "HPScan: {0}", sb.ToString());
                        SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                    }
                    else
                    {
                        string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_HP_SCAN_2");
                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                        logger.Log(LogLevel.Info, "HPScan: {0}", errorDescription);
                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_HPSCAN_COMPATIBILTY_MODE_SET))
                {
                    logger.Log(LogLevel.Info, "HPScan: IXVEVO Scan Compatibility Mode Set");
                    // This fix runs without publishing AUTO_FIXING, so subscribers see the item go
                    // straight from RUNNING to FINISHED.
                    string errorCode = await ScanFixIssue(eScanIssues.Issue_HPScan);
                    FixErrorCode = errorCode;
                    if (errorCode.Equals(string.Empty))
                    {
                        //The patch against the specific issue has been installed successfully.
                        FixResult = DiagResult.success.ToString();
                        bretVal = true;
                        logger.Log(LogLevel.Info, "HPScan: Error Code is empty");
                        SetStatusAfterAutoFix();
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();

                        logger.Log(LogLevel.Info, "HPScan: IXVEVO Scan(Error Code-{0})", errorCode);
                        SetDiagnoseStatus(null, null, null, null, errorCode
                                                                , null, AUTOFIX_STATUS.AUTOFIX_FAILED);

                    }
                }
            }


            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.hp_scan.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }

        private int FindIndexOfDiagnoseItem(string strIssueName)
        {
            // Finds items by displayed text rather than by DiagnoseState, returning the first
            // match or -1 when none matches. Callers pass -1 on to FindDiagnoseStatusofIssue,
            // which then returns 1.
            int iRet = -1;
            try
            {
                iRet = _scanDiagnoseItems.FindIndex(a => a.DiagnoseItem == strIssueName);
            }
            catch (Exception)
            {
            }
            return iRet;
        }

        public bool GetScanAppInstallpath(ref string _HPScanPath, ref string CommandLine)
        {
            // Reads the scan application path and command line from a per-model key,
            // Constants.REGPATH_NAME plus the model name under HKLM, and deletes the key after
            // reading. When the path value is missing, nothing is deleted and false is returned.
            // Any exception is caught, and the method returns whatever bretVal held at that point.
            bool bretVal = false;
            StringBuilder regPath = new StringBuilder();
            regPath.Append(Constants.REGPATH_NAME);
            regPath.Append("\\");
            regPath.Append(_selectedDevice.ModelName);

            try
            {
                object scanAppPath = GlobalMethodHandler.GetRegValue(Registry.LocalMachine, regPath.ToString(), Constants.SCAN_APP_PATH);
                if (null != scanAppPath)
                {
                    // The path is assigned before the command line is read, so a caller can
                    // receive a path even when a later step throws and false is returned.
                    _HPScanPath = scanAppPath.ToString();

                    object cmdLine = GlobalMethodHandler.GetRegValue(Registry.LocalMachine, regPath.ToString(), Constants.COMMAND_LINE);
                    if (null != cmdLine)
                    {
                        CommandLine = cmdLine.ToString();
                        // Delete key after ward off
                        Registry.LocalMachine.DeleteSubKey(regPath.ToString());
                        Registry.LocalMachine.Close();
                        bretVal = true;
                    }
                    // Delete key after ward off
                    Registry.LocalMachine.DeleteSubKey(regPath.ToString());
                    Registry.LocalMachine.Close();
                    bretVal = true;
                }
            }
            catch (Exception)
            {
                return bretVal;
            }

            return bretVal;
        }

        public bool CreateScanProcess(string strScanAppPath, string strCmdLine)
        {
            // Starts the scan application, passing the command line only when it is non-empty; any
            // exception from Process.Start, such as for a missing file, gives false.
            bool bRetVal = true;
            try
            {
                if (string.IsNullOrEmpty(strCmdLine))
                {
                    Process.Start(strScanAppPath);
                }
                else
                {
                    Process.Start(strScanAppPath, strCmdLine);
                }
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Diagnoses the solution center issue.
        /// </summary>
        private async Task<bool> DiagnoseSolutionCenterIssue()
        {
            // Solution-center check. The three missing-component codes show a details-link
            // message; the version-conflict and destination codes set UpdatePatchLink and show a
            // conflict-link message. No fix is attempted, so any failure stops the run.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.SOLUTION_CENTER;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Solution_Center);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_SULUTION_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_SC_NOT_EXIST) || sRetVal.Equals(ErrorCodes.ERR_SCANNER_SC_SCAN_VIEWER_NOT_EXIST) || sRetVal.Equals(ErrorCodes.ERR_SCANNER_SC_DIGITAL_IMAGING_FUNCTION_NOT_EXIST))
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_SULUTION_1");
                    SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, errorDescription);
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_SC_SCAN_VIEWER_VERSION_CONFLICT) || sRetVal.Equals(ErrorCodes.ERR_SCANNER_SC_SCAN_DESTINATION_ISSUE))
                {
                    // The two codes choose different patch links, but the message text is the same
                    // for both.
                    if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_SC_SCAN_VIEWER_VERSION_CONFLICT))
                        UpdatePatchLink = Constants.HPDU_SCAN_PATCH_LINK;
                    else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_SC_SCAN_DESTINATION_ISSUE))
                        UpdatePatchLink = Constants.HPDU_SCAN_DEST_PATCH_LINK;
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_SULUTION_2");
                    SetDiagnoseStatus((int?)MessageType.HPSMART_CONFLICT_LINK, errorDescription);
                }
            }
            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.solution_center.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }
    

        /// <summary>
        /// Diagnoses the digital imaging monitor issue.
        /// </summary>
        private async Task<bool> DiagnoseDigitalImagingIssue()
        {
            // Digital-imaging-monitor check. Not-exist shows a message. Stopped or
            // multiple-instance go straight to a fix without setting a header or _problemFound.
            // Any other code returns false with no header or message and TestResult left at its
            // reset value.
            bool bretVal = false;
            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.DIGITAL_IMAGING_MONITOR;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Digital_ImagingMonitor);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_DIM_NOT_EXIST))
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DIG_IMAG_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                int TwainErr = FindDiagnoseStatusofIssue(issue);
                issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                int WiaErr = FindDiagnoseStatusofIssue(issue);
                if (TwainErr == 1 || WiaErr == 1)
                {
                    StringBuilder sb = new StringBuilder();
                    string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DIG_IMAG_1");
                    string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                    sb.Append("- " + sErr + "\r\n" + sErrInfo);
                    SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                }
                else
                {
                    string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DIG_IMAG_1");
                    SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                }

            }
            else if ((sRetVal.Equals(ErrorCodes.ERR_SCANNER_DIM_STOPPED)) || (sRetVal.Equals(ErrorCodes.ERR_SCANNER_DIM_MULTIPLE_INSTANCE)))
            {
                TestResult = DiagResult.error.ToString();
                // TestResult is set to error before the fix; a successful fix then adds FixResult
                // success without changing TestResult.
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                string errorCode = await ScanFixIssue(eScanIssues.Issue_Digital_ImagingMonitor);
                FixErrorCode = errorCode;
                if (errorCode.Equals(string.Empty))
                {
                    //The patch against the specific issue has been installed successfully.
                    FixResult = DiagResult.success.ToString();
                    SetStatusAfterAutoFix();
                    bretVal = true;
                }
                else
                {
                    FixResult = DiagResult.error.ToString();
                    // No error code has been stored on the item in this path, so only the autofix
                    // status records the failure, and only ERR_SCANNER_DIM_FIX_FAILED gets a
                    // message.
                    _currentItem.AutofixStatus = AUTOFIX_STATUS.AUTOFIX_FAILED;
                    if (errorCode.Equals(ErrorCodes.ERR_SCANNER_DIM_FIX_FAILED))
                    {
                        // For the fix-failed code, GlobalDataHandler.Restart chooses wording and
                        // type: if set, ERROR with DIG_IMAG_3; if clear, RESTART with DIG_IMAG_2.
                        // In both cases a driver status of 1 adds the skip-info line.
                        if (GlobalDataHandler.Restart)
                        {
                            int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                            int drvStatus = FindDiagnoseStatusofIssue(issue);
                            if (drvStatus == 1)
                            {
                                StringBuilder sb = new StringBuilder();
                                string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DIG_IMAG_3");
                                string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                                sb.Append("- " + sErr + "\r\n" + sErrInfo);
                                SetDiagnoseStatus((int?)MessageType.ERROR, sb.ToString());
                            }
                            else
                            {
                                string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DIG_IMAG_3");
                                SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                            }

                        }
                        else
                        {
                            int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                            int drvStatus = FindDiagnoseStatusofIssue(issue);
                            if (drvStatus == 1)
                            {
                                StringBuilder sb = new StringBuilder();
                                string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DIG_IMAG_2");
                                string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                                sb.Append("- " + sErr + "\r\n" + sErrInfo);
                                SetDiagnoseStatus((int?)MessageType.RESTART, sb.ToString());
                            }
                            else
                            {
                                string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_DIG_IMAG_2");
                                SetDiagnoseStatus((int?)MessageType.RESTART, errorDescription);
                            }

                        }
                    }
                }
            }
            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.digital_imaging_monitor.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }


        /// <summary>
        /// Diagnoses the scan flow manager issue.
        /// </summary>
        private async Task<bool> DiagnoseHPScanFlowManagerIssue()
        {
            // Scan-flow-manager check. Only the component-missing and upgrade codes set a header
            // and message, and there is no fix. Every other failure code returns false with
            // nothing shown beyond the RUNNING and FINISHED states.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_FLOW_MANAGER;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_Scan_FlowManager);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else if ((sRetVal.Equals(ErrorCodes.ERR_SCANNER_SFM_COMPONNET_MISSING)) || (sRetVal.Equals(ErrorCodes.ERR_SCANNER_SFM_WIN7_UPGRADE_ISSUE)))
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_SCAN_FLOW_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);
                int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                int TwainErr = FindDiagnoseStatusofIssue(issue);
                issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                int WiaErr = FindDiagnoseStatusofIssue(issue);
                string errorDescription = string.Empty;
                if (TwainErr == 1 || WiaErr == 1)
                {
                    StringBuilder sb = new StringBuilder();
                    string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_SCAN_FLOW_1");
                    string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                    sb.Append("- " + sErr + "\r\n" + sErrInfo);
                    SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                }
                else
                {
                    errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_SCAN_FLOW_2");
                    SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                }
            }

            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.hp_scan_flow_manger.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }


        /// <summary>
        /// Diagnoses the front panel issue.
        /// </summary>
        private async Task<bool> DiagnosFrontPanelIssue()
        {
            // Front-panel check. Its message choice also consults the item carrying the
            // HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_9 text; if no item carries that text, its status
            // counts as 1.
            bool bretVal = false;

            _currentItem = new ScanDiagnoseItem();
            _currentItem.DiagnoseState = SCANNER_DIAGNOSE_STATE.FRONT_PANEL;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string sRetVal = await ScanDiagnoseIssue(eScanIssues.Issue_FrontPanel);
            DiagnoseErrorCode = sRetVal;
            if (sRetVal.Equals(ErrorCodes.ERR_NONE))
            {
                TestResult = DiagResult.success.ToString();
                bretVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_HDR");
                SetDiagnoseStatus(null, null, header, null, sRetVal);

                if ((sRetVal.Equals(ErrorCodes.ERR_SCANNER_FP_SETTINGS_ISSUE_NON_FIXABLE)))
                {
                    // For the non-fixable code, both outcomes of this test run the same message
                    // selection, which depends only on the two related items.
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_9"));
                    if (FindDiagnoseStatusofIssue(issue) == 1)
                    {
                        issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                        int TwainErr = FindDiagnoseStatusofIssue(issue);
                        issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                        int WiaErr = FindDiagnoseStatusofIssue(issue);
                        string errorDescription = string.Empty;
                        if (TwainErr == 1 || WiaErr == 1)
                        {
                            StringBuilder sb = new StringBuilder();
                            string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                            string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                            sb.Append("- " + sErr + "\r\n" + sErrInfo);
                            SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                        }
                        else
                        {
                            errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_7");
                            SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                        }
                    }
                    else
                    {
                        issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                        int TwainErr = FindDiagnoseStatusofIssue(issue);
                        issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                        int WiaErr = FindDiagnoseStatusofIssue(issue);
                        string errorDescription = string.Empty;
                        if (TwainErr == 1 || WiaErr == 1)
                        {
                            StringBuilder sb = new StringBuilder();
                            string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                            string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                            sb.Append("- " + sErr + "\r\n" + sErrInfo);
                            SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                        }
                        else
                        {
                            errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_7");
                            SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                        }

                    }
                }
                else if (sRetVal.Equals(ErrorCodes.ERR_SCANNER_FP_SETTINGS_ISSUE_FIXABLE))
                {
                    // The fix is attempted only when that item's status is 1; otherwise a message
                    // is chosen in the else branch and the check returns false.
                    int issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_9"));
                    if (FindDiagnoseStatusofIssue(issue) == 1)
                    {
                        SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                        string errorCode = await ScanFixIssue(eScanIssues.Issue_FrontPanel);
                        FixErrorCode = errorCode;
                        if (errorCode.Equals(string.Empty))
                        {
                            //The patch against the specific issue has been installed successfully.
                            FixResult = DiagResult.success.ToString();
                            bretVal = true;
                            SetStatusAfterAutoFix();
                        }
                        else
                        {
                            FixResult = DiagResult.error.ToString();
                            _currentItem.AutofixStatus = AUTOFIX_STATUS.AUTOFIX_FAILED;
                            if (errorCode.Equals(ErrorCodes.ERR_SCANNER_FP_FIX_FAILED))
                            {
                                // For ERR_SCANNER_FP_FIX_FAILED, both branches of the related-item
                                // test choose by GlobalDataHandler.Restart alone: if set, a
                                // details-link message with skip info; if clear, an ERROR message.
                                issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                                int TwainErr = FindDiagnoseStatusofIssue(issue);
                                issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                                int WiaErr = FindDiagnoseStatusofIssue(issue);
                                string errorDescription = string.Empty;
                                if (TwainErr == 1 || WiaErr == 1)
                                {
                                    if (GlobalDataHandler.Restart)
                                    {
                                        errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                                        StringBuilder sb = new StringBuilder();
                                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                                        SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                                    }
                                    else
                                    {
                                        errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_7");
                                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                                    }
                                }
                                else
                                {
                                    if (GlobalDataHandler.Restart)
                                    {
                                        errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                                        StringBuilder sb = new StringBuilder();
                                        string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                                        string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                                        sb.Append("- " + sErr + "\r\n" + sErrInfo);
                                        SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                                    }
                                    else
                                    {
                                        errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_7");
                                        SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                                    }

                                }

                            }
                            else if (errorCode.Equals(ErrorCodes.ERR_SCANNER_FP_SETTINGS_NO_SCAN_SHORTCUTS))
                            {
                                // No scan shortcuts: a details-link message without the skip-info
                                // line.
                                string errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                                SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, errorDescription);
                            }
                        }
                    }
                    else
                    {
                        issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_3"));
                        int TwainErr = FindDiagnoseStatusofIssue(issue);
                        issue = FindIndexOfDiagnoseItem(GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSE_DIALOG_LIST_ITEM_5"));
                        int WiaErr = FindDiagnoseStatusofIssue(issue);
                        string errorDescription = string.Empty;
                        if (TwainErr == 1 || WiaErr == 1)
                        {
                            StringBuilder sb = new StringBuilder();
                            string sErr = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_6");
                            string sErrInfo = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAG_SKIP_INFO");
                            sb.Append("- " + sErr + "\r\n" + sErrInfo);
                            SetDiagnoseStatus((int?)MessageType.ERROR_FIXING_DETAILS_LINK, sb.ToString());
                        }
                        else
                        {
                            errorDescription = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_FRT_PANEL_7");
                            SetDiagnoseStatus((int?)MessageType.ERROR, errorDescription);
                        }


                    }
                }
            }
            // Updates dictionary with TestResult, DiagnoseDetails, FixResult, FixDetails based on issue
            UpdateDiagnoseResult(Scan_Issues.front_panel.ToString());

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return bretVal;
        }

        #endregion Diagnose Issues

        public string GetIssueForSFSUrl(string errorCode)
        {
            // Passes the code straight to DeviceStatusHelper.GetIssueForSFSUrl and returns its
            // result.
            return _deviceStatusHelper.GetIssueForSFSUrl(errorCode);
        }

        /// <summary>
        /// Re-runs from the device-status check in retry mode. The method is async void, so the
        /// caller cannot await it or catch an exception from DiagnoseScan. _scanIndex is not
        /// changed, so it must still point at the status-check item, as it does when that check
        /// stopped the run.
        /// </summary>
        public async void Retry()
        {
            // The selected-device manager is set first and then copied, as in PerformFixScanning,
            // so both hold SCAN_STATUS_CHECK.
            _selDeviceManager.NextScanDiagnoseState = SCANNER_DIAGNOSE_STATE.SCAN_STATUS_CHECK;
            isRetryForDeviceStatus = true;
            _diagStateNext = _selDeviceManager.NextScanDiagnoseState;
            await DiagnoseScan();
        }

        /// <summary>
        /// Checks whether the selected device is a Transformer device.
        /// </summary>
        private bool IsTransormerDevice()
        {
            // Only DEVICE_FM_TRANSFORMER counts; the constructor calls this before the list is
            // built.
            if (_selectedDevice.DeviceType == DeviceType.DEVICE_FM_TRANSFORMER)
            {
                return true;
            }

            return false;
        }
        #endregion Methods
    }
}
