/*
 * Runs a fixed sequence of printer troubleshooting steps for the selected device, reports each
 * step's progress to a UI through an event, and records per-step results for upload.
 * PerformFixPrinting resets the walk and calls DiagnosePrint, which runs the steps in the order of
 * the list built by the constructor. Each check runs on a worker task and, when a known error code
 * comes back, tries an automatic fix through a shared diagnostic core object. A failing step stops
 * the walk and saves the resume point on the selected-device manager. PerformSkip marks that step
 * skipped and resumes the walk, and Retry restarts it at the status check. All steps share
 * _currentItem, the result string properties and _diagTestDetailsDic, and DiagnosePrint keeps them
 * consistent by awaiting each step before starting the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using NLog;
using HPDiagnosticCoreLib;
using Microsoft.Win32.SafeHandles;

namespace BrivoDor.Model
{
    /// <summary>
    /// Each instance holds one diagnostic walk: the step list, the skip list, the resume state and
    /// the scratch item being reported all live in instance fields. The two diagnostic core objects
    /// are static, so every instance shares them. They are created lazily the first time they are
    /// needed.
    /// </summary>
    internal class FixPrinting : IDisposable
    {
        #region Globals
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The ordered steps shown to the UI. The order must match the order of the blocks in
        /// DiagnosePrint, because that method only moves forward: a step whose block sits above the
        /// current one is not reached in the same pass.
        /// </summary>
        List<PrintDiagnoseItem> _printDiagnoseItems = null;
        /// <summary>
        /// Set once any step detects a problem. Only the constructor and Dispose clear it.
        /// SaveDiagnoseState publishes it to the selected-device manager when a walk stops.
        /// </summary>
        private bool _problemFound;
        IDevice _selectedDevice;
        /// <summary>
        /// Scratch item for the step in progress. Each step replaces it with a fresh item that
        /// carries only its DiagnoseState. SetDiagnoseStatus and SendDiagnoseStatus then edit it,
        /// and SetPrintDiagnoseItem copies it onto the matching list entry.
        /// </summary>
        private PrintDiagnoseItem _currentItem;
        /// <summary>
        /// The step DiagnosePrint will run next. After a stopping failure it still names the failed
        /// step, so a later DiagnosePrint call reruns that step, or reports it Skipped once
        /// PerformSkip has added it to the skip list.
        /// </summary>
        private DIAGNOSE_STATE _diagStateNext;
        /// <summary>
        /// States the user chose to skip. Each step checks this list first and reports Skipped
        /// instead of running. Entries are never removed, so a skip lasts for the life of the
        /// instance, including later Retry passes.
        /// </summary>
        List<DIAGNOSE_STATE> _SkipedTests = null;
        /// <summary>
        /// Set by AddToSkipTest. The public setter on IsAnySkip lets callers clear or read it.
        /// </summary>
        bool _isAnySkip = false;

        IDeviceManager _deviceManger;
        ISelectedDeviceManager _selDeviceManager;

        Dictionary<string, string> m_DSErrMap;
        /// <summary>
        /// Created on first use by UpdateDiagnoseResult and shared by all instances. Only its
        /// IsBinaryTrusted check is used here.
        /// </summary>
        static IHardwareDiagnosticCore hardwareDiagnosticCore = null;
        /// <summary>
        /// Shared by all instances. Every method that calls into it first creates it if it is null,
        /// so the null assigned in Dispose only forces a new object on next use.
        /// </summary>
        static IPrintDiagnosticCore printDigCore = null;
        TEST_PRINT_TYPE _testPrintType;
        Dictionary<string, string> DiagnoseResult = new Dictionary<string, string>();
        DeviceStatusHelper _deviceStatusHelper;
        // Flag: Has Dispose already been called?
        bool _disposed = false;
        /// <summary>
        /// Raised from OnDiagnoseChanged with the step's scratch item, not with the list entry it
        /// was copied onto.
        /// </summary>
        public event System.EventHandler<PrintDiagnoseItem> DiagnoseChanged = null;
        public event System.EventHandler NotifyCancel = null;
        /// <summary>
        /// Stored by PerformFixPrinting and passed to every worker task of a step. DiagnosePrint
        /// also checks it before each block, so a cancellation stops the walk between steps. Before
        /// the first PerformFixPrinting it holds the default token, which never reports
        /// cancellation.
        /// </summary>
        CancellationToken _cancelFixPrintingToken;

        /// <summary>
        /// Records that the first status-check error of type 13 already showed its power-up
        /// instructions, so a repeat of that error shows the not-fixed text instead.
        /// </summary>
        private bool _dirtypowerup = false;

        public bool IsAnySkip
        {
            get { return _isAnySkip; }
            set { _isAnySkip = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Reads the selected device from the manager once, so a later change of selection does not
        /// reach this instance. _selDeviceManager and _isTransformer must be set before
        /// CreatePrintDiagnoseCollection, because it reads both to decide which steps to drop.
        /// </summary>
        public FixPrinting(IDeviceManager deviceManager)
        {
            _deviceManger = deviceManager;
            _selectedDevice = deviceManager.GetSelectedDevice;
            _selDeviceManager = SelectedDeviceManager.Instance;
            _printIndex = 0;

            _isTransformer = IsTransormerDevice();
            _problemFound = false;
            _SkipedTests = new List<DIAGNOSE_STATE>();

            CreatePrintDiagnoseCollection();

            _deviceStatusHelper = new DeviceStatusHelper();
        }

        #endregion

        #region FixDeviceConnection
        
        /// <summary>
        /// Builds the ten steps in run order, each starting as Unknown with its localized label.
        /// For a Transformer device the device-manager step is always removed, and the status check
        /// is removed too when the manager reports device status unsupported. That leaves nine or
        /// eight steps. List.Remove with a null result from FirstOrDefault returns false and
        /// changes nothing.
        /// </summary>
        void CreatePrintDiagnoseCollection()
        {
            _printDiagnoseItems = new List<PrintDiagnoseItem>
            {
                new PrintDiagnoseItem(DIAGNOSE_STATE.RECOMMENDED_UPDATES, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_9"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.PRINT_SPOOLER, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_2"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.DRIVER_CHECK, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.STATUS_CHECK, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_3A"), StatusOptions.Unknown, null, null),

                new PrintDiagnoseItem(DIAGNOSE_STATE.DEVICE_MANAGER, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_4"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.DEVICE_ONLINE, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_1"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.PRINT_QUEUE, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_5"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.PORT_MATCH, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_6"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.DEVICE_CONFLICTS, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_7"), StatusOptions.Unknown, null, null),
                
                new PrintDiagnoseItem(DIAGNOSE_STATE.TEST_PAGE, GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSE_DIALOG_LIST_ITEM_8"), StatusOptions.Unknown, null, null),
            };
            
            if (_isTransformer)
            {
                var port = _selectedDevice.Port;
                PrintDiagnoseItem itemToRemove = _printDiagnoseItems.Where(x => x.DiagnoseState == DIAGNOSE_STATE.DEVICE_MANAGER).FirstOrDefault();
                _printDiagnoseItems.Remove(itemToRemove);          
                if (!_selDeviceManager.IsDeviceStatusSupported())
                {
                    PrintDiagnoseItem itemToRemove1 = _printDiagnoseItems.Where(x => x.DiagnoseState == DIAGNOSE_STATE.STATUS_CHECK).FirstOrDefault();
                    _printDiagnoseItems.Remove(itemToRemove1);
                }
            }

            // The last entry is always the test page, because that step is never removed. Giving
            // it message type 4 and no autofix matches what DiagnosePrint pushes when the walk
            // reaches it, and PerformSkip ignores type 4.
            int count = _printDiagnoseItems.Count;
            _printDiagnoseItems[count - 1].MessageType = 4;
            _printDiagnoseItems[count - 1].AutofixStatus = AUTOFIX_STATUS.AUTOFIX_NONE;
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Standard dispose entry point. The finalizer call is suppressed because all cleanup
        /// happens in the protected overload, which does the work only once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Disposable internal ressource handle
        SafeHandle handle = new SafeFileHandle(IntPtr.Zero, true);


        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                handle.Dispose();
                _problemFound = false;
                printDigCore = null;
                _deviceStatusHelper = null;
                _selectedDevice = null;
                _selDeviceManager = null;
                _deviceManger = null;
                _SkipedTests = null;
                _printDiagnoseItems = null;
                _currentItem = null;
                m_DSErrMap = null;
                DiagnoseChanged = null;
                NotifyCancel = null;
                // Free any other managed objects here.
            }

            _disposed = true;
        }
        #endregion
        #region Public
        /// <summary>
        /// Per-step upload values written by the steps and their helpers. UpdateDiagnoseResult
        /// reads only TestResult, DiagnoseDetails, FixResult and FixDetails, and
        /// ResetDataUploadParams clears those four before a step. The error code and message
        /// properties are recorded but not uploaded.
        /// </summary>
        private string TestResult { get; set; }
        private string DiagnoseErrorCode { get; set; }
        private string DiagnoseErrorMessage { get; set; }
        private string DiagnoseDetails { get; set; }
        private string FixErrorCode { get; set; }
        private string FixErrorMessage { get; set; }
        private string FixResult { get; set; }
        private string FixDetails { get; set; }

        #endregion

        #region HandleIssues
        /// <summary>
        /// Copies the four result strings into _diagTestDetailsDic, serializes the dictionary to
        /// JSON and hands it to GlobalDataHandler under testName. This happens only when the
        /// hardware core reports the Newtonsoft.Json assembly as trusted; otherwise it only logs.
        /// Example: a running spooler that restarts fine produces
        /// {"test_result":"success","test_details":"","fix_result":"success","fix_details":""}. Any
        /// exception, including one from a null dictionary, is logged at Info and swallowed, so
        /// upload never changes a step's outcome.
        /// </summary>
        private void UpdateDiagnoseResult(string testName)
        {
            try
            {
                _diagTestDetailsDic["test_result"] = TestResult;
                _diagTestDetailsDic["test_details"] = DiagnoseDetails;
                _diagTestDetailsDic["fix_result"] = FixResult;
                _diagTestDetailsDic["fix_details"] = FixDetails;

                string newtonsoftJsonDllName = "Newtonsoft.Json.dll";
                if (hardwareDiagnosticCore == null)
                {
                    hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();
                }

                if (true == hardwareDiagnosticCore.IsBinaryTrusted(newtonsoftJsonDllName))
                {
                    string testResult = Newtonsoft.Json.JsonConvert.SerializeObject(_diagTestDetailsDic);
                    GlobalDataHandler.AddPSDrTestDataToDictionary(testName, testResult);
                    logger.Log(LogLevel.Info, "Newtonsoft is trusted, so print diagonse data is added to pepto");
                }
                else
                {
                    logger.Log(LogLevel.Info, "Newtonsoft is not trusted, so print diagonse data is not added to pepto");
                }
            }
            catch (Exception e)
            {
                string str = e.Message;
                logger.Log(LogLevel.Info, "Exception is occured {0}", str);
            }
        }

        /// <summary>
        /// Empties the shared detail dictionary before a step runs. In retry mode the four strings
        /// are kept, so the status check rerun by Retry can write its outcome to FixResult while
        /// DiagnoseDetails still holds the first pass's details. The dictionary is created only in
        /// DiagnoseSpoolerIssue, so that step must have been reached earlier in the instance's
        /// life.
        /// </summary>
        private void ResetDataUploadParams()
        {
            _diagTestDetailsDic.Clear();
            if (!isRetryForDeviceStatus)
            {
                TestResult = string.Empty;
                DiagnoseDetails = string.Empty;
                FixResult = string.Empty;
                FixDetails = string.Empty;
            }
        }

        /// <summary>
        /// Handles the user skipping the step that stopped the walk. For message types 1, 3, 6, 11,
        /// 12 and 13 it adds the current step to the skip list and resumes DiagnosePrint. The
        /// stopped step then reruns, reports Skipped and returns true, so the walk moves on. Types
        /// 4 and 14, and any other value such as 0 or 9, leave the walk where it stopped. This
        /// needs _currentItem to be set, so it only applies after a walk has run.
        /// </summary>
        public async Task PerformSkip()
        {
            int msgType = _currentItem.MessageType;
            if (11 == msgType || 12 == msgType || 13 == msgType)
            {
                AddToSkipTest(_currentItem.DiagnoseState);
                await DiagnosePrint();
            }
            else if (3 == msgType)
            {
                AddToSkipTest(_currentItem.DiagnoseState);
                await DiagnosePrint();
            }
            else if (6 == msgType)
            {
                AddToSkipTest(_currentItem.DiagnoseState);
                await DiagnosePrint();
            }
            else if (4 == msgType || 14 == msgType)
            {
            }
            else if (1 == msgType)
            {
                AddToSkipTest(_currentItem.DiagnoseState);
                await DiagnosePrint();
            }
        }

        /// <summary>
        /// Any skip sets the public IsAnySkip flag as well as recording the state.
        /// </summary>
        private void AddToSkipTest(DIAGNOSE_STATE diagState)
        {
            _isAnySkip = true;
            _SkipedTests.Add(diagState);
        }

        /// <summary>
        /// Accepts a null list, which is the state after Dispose, and returns false for it.
        /// </summary>
        private bool IsSkipedTest(DIAGNOSE_STATE diagState)
        {
            bool ret = false;
            if (_SkipedTests != null && _SkipedTests.Contains(diagState))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns the live list, not a copy, so the UI sees the field updates SetPrintDiagnoseItem
        /// makes later. It is null after Dispose.
        /// </summary>
        public List<PrintDiagnoseItem> GetPrinterDiagnoseCollection()
        {
            return _printDiagnoseItems;
        }

        /// <summary>
        /// Publishes progress. It stores _diagStateNext as the manager's next state, finds the list
        /// entry with the same DiagnoseState, copies the display fields onto it and raises
        /// DiagnoseChanged. If no entry matches, as for a step removed for Transformer devices,
        /// nothing is copied and no event fires. DiagnoseStatus is copied as the caller last
        /// computed it, which is why callers remap it before calling.
        /// </summary>
        public void SetPrintDiagnoseItem(PrintDiagnoseItem e)
        {
            if (!_disposed)
            {
                _selDeviceManager.NextDiagnoseState = _diagStateNext;
                //Send to GUI
                foreach (var item in _printDiagnoseItems)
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
        /// Handlers run on the calling thread. For steps started from DiagnosePrint that is a
        /// thread-pool thread, because every step body is launched through Task.Run.
        /// </summary>
        protected virtual void OnDiagnoseChanged(PrintDiagnoseItem e)
        {
            if (this.DiagnoseChanged != null)
            {
                this.DiagnoseChanged(this, e);
            }
        }
        /// <summary>
        /// True only during a Retry pass. Retry sets it; PerformFixPrinting and the device-manager
        /// step clear it. The status check and ResetDataUploadParams read it to route results into
        /// FixResult instead of TestResult.
        /// </summary>
        bool isRetryForDeviceStatus = false;
        /// <summary>
        /// Index into _printDiagnoseItems of the step being run. Each successful step increments it
        /// and reads the next entry's state. PerformFixPrinting resets it to 0.
        /// </summary>
        int _printIndex = 0;

        /// <summary>
        /// Starts a fresh walk at the first step. It sets the resume state on the manager and
        /// locally, leaves retry mode, rewinds _printIndex and reinitializes the global upload
        /// store, then awaits DiagnosePrint. Exceptions, including the cancellation exception
        /// Task.Run throws for a cancelled token, are logged and swallowed, so the returned task
        /// always completes normally.
        /// </summary>
        public async Task PerformFixPrinting(CancellationToken cancelFixPrintingToken)
        {
            try
            {
                _selDeviceManager.NextDiagnoseState = DIAGNOSE_STATE.RECOMMENDED_UPDATES;             
                _cancelFixPrintingToken = cancelFixPrintingToken;             
                _diagStateNext = _selDeviceManager.NextDiagnoseState;             
                isRetryForDeviceStatus = false;
                _printIndex = 0;
                GlobalDataHandler.InitializePSDrTestDataDictionary(true);
                await DiagnosePrint();
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "PerformFixPrinting", e.Message);
            }
        }

        /// <summary>
        /// Runs steps from _diagStateNext onward through one block per step, in list order. A block
        /// runs only if its state is next and the token is not cancelled. Task.Run given a lambda
        /// that returns Task&lt;bool&gt; unwraps the inner task, so the await yields the step's own
        /// result. On true the index advances and the next block sees the new state. On false
        /// SaveDiagnoseState records the stop point and the method returns false. Example: for a
        /// Transformer without status support, the next state after the driver check is
        /// DEVICE_ONLINE, so the status and device-manager blocks are passed over.
        /// </summary>
        public async Task<bool> DiagnosePrint()
        {
            if ((DIAGNOSE_STATE.RECOMMENDED_UPDATES == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {
                // If the token is already cancelled, Task.Run does not start the step and the
                // await throws. That ends the walk in the caller's catch block.
                bool Successed = await Task.Run(() =>
                   {
                       return Recommendedupdates();
                   }, _cancelFixPrintingToken);
                
                if (Successed)
                {
                    // Index 0 is this first step, so on success the next state comes from index 1,
                    // the spooler step.
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    // Saves the failed step and the problem flag on the manager, so a later
                    // PerformSkip or DiagnosePrint call resumes here.
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.PRINT_SPOOLER == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {      
                bool Successed = await Task.Run(() =>
                {
                    return DiagnoseSpoolerIssue();
                }, _cancelFixPrintingToken);
                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.DRIVER_CHECK == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {                
                bool Successed = await Task.Run(() => 
                {
                    return DiagnoseDriverIssue();
                }, _cancelFixPrintingToken);
                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.STATUS_CHECK == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {
                bool Successed = await Task.Run(() => 
                {
                    return DiagnoseStatusIssue();
                }, _cancelFixPrintingToken);

                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.DEVICE_MANAGER == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {                
                bool Successed = await Task.Run(() => 
                {
                    return DiagnoseDeviceManagerIssue();
                }, _cancelFixPrintingToken);
                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.DEVICE_ONLINE == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {                
                bool Successed = await Task.Run(() =>
                {
                    return DiagnoseOnlineIssue();
                }, _cancelFixPrintingToken);
                
                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.PRINT_QUEUE == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {            
                bool Successed = await Task.Run(() =>
                {
                    return DiagnosePrintJobsIssue();
                }, _cancelFixPrintingToken);

                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.PORT_MATCH == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {                
                bool Successed = await Task.Run(() =>
                {
                    return DiagnosePortIssue();
                }, _cancelFixPrintingToken);

                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                }
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }

            if ((DIAGNOSE_STATE.DEVICE_CONFLICTS == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {                
                bool Successed = await Task.Run(() =>
                {
                    return DiagnoseConflictsIssue();
                }, _cancelFixPrintingToken);

                if (Successed)
                {
                    _printIndex++;
                    _diagStateNext = _printDiagnoseItems[_printIndex].DiagnoseState;
                    // Republishes the next state at once, so the manager already points at
                    // TEST_PAGE before the test-page block runs.
                    if (_selDeviceManager != null)
                    {
                        _selDeviceManager.NextDiagnoseState = _diagStateNext;
                    }
                }                
                else
                {
                    SaveDiagnoseState();
                    return false;
                }
            }
            
            if ((DIAGNOSE_STATE.TEST_PAGE == _diagStateNext) && (!_cancelFixPrintingToken.IsCancellationRequested))
            {
                // The test page is only presented here, not printed. A fresh item with message
                // type 4 and no autofix is pushed to the UI, and printing is left to
                // PrintQualityPage.
                _currentItem = new PrintDiagnoseItem();
                _currentItem.DiagnoseState = DIAGNOSE_STATE.TEST_PAGE;
                _currentItem.DiagnoseStatus = StatusOptions.Unknown;
                _currentItem.MessageType = 4;
                _currentItem.AutofixStatus = AUTOFIX_STATUS.AUTOFIX_NONE;
                SetPrintDiagnoseItem(_currentItem);
            }

            // Reached both when the walk ends and when cancellation caused the remaining blocks to
            // be passed over, so a true result does not mean every step ran.
            if (_selDeviceManager != null)
            {
                _selDeviceManager.NextDiagnoseState = _diagStateNext;
            }
            return true;
        }

        /// <summary>
        /// Copies the resume state and the problem flag to the shared manager, which is where the
        /// UI side reads them after a stop.
        /// </summary>
        void SaveDiagnoseState()
        {
            _selDeviceManager.NextDiagnoseState = _diagStateNext;
            _selDeviceManager.IsDiagnoseProblemFound = _problemFound;
        }
        #endregion

        #region Recommendedupdates
        /// <summary>
        /// Installs recommended updates through RecommendedUpdatesHelper and turns its three flags
        /// into one status. Unlike the other steps, it reports Running before checking the skip
        /// list and records nothing for upload. A false result fails the step with message type 9.
        /// A successful install is marked autofix success when a patch was installed and none
        /// otherwise. Example: result true, restart true and skipped true returns true with error
        /// code ERR_PATCH_SKIPPED, which overwrites the reboot code, and message type 1.
        /// </summary>
        async Task<bool> Recommendedupdates()
        {
            bool recommendUpdateSucceeded = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.RECOMMENDED_UPDATES;
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            bool restartRequired = false;
            bool bReqPatchInstall = false;
            bool bPatchSkipped = false;
            bool resVal = false;
            // Exceptions from the helper are swallowed here and leave resVal false, so any throw
            // counts as a failed install.
            await Task.Run(() =>
            {
                try
                {
                    RecommendedUpdatesHelper hepr = new RecommendedUpdatesHelper();
                    resVal = hepr.InstallUpdates(ref restartRequired, ref bReqPatchInstall, ref bPatchSkipped,true);
                }
                catch (Exception)
                {
                }
            }, _cancelFixPrintingToken);

            if (false == resVal)
            {
                string FixErrorCode = ErrorCodes.ERR_PATCH_INSTALL_FAILED;
                string header = GlobalMethodHandler.GetStringFromID("Patch Installation Failed");
                string description = GlobalMethodHandler.GetStringFromID("Recommended Updates not installed");
                SetDiagnoseStatus(9, header, description , null, FixErrorCode , null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                _problemFound = true;
            }
            else
            {
                recommendUpdateSucceeded = true;
                if (bReqPatchInstall == true)
                {
                    SetDiagnoseStatus(null, null, null, null, null, null, AUTOFIX_STATUS.AUTOFIX_SUCCESS);
                }
                else
                {
                    SetDiagnoseStatus(null, null, null, null, null, null, AUTOFIX_STATUS.AUTOFIX_NONE);
                }
            }

            // Checked after the install result so that a needed restart overrides success. The
            // step returns false with type 1 and the reboot code, which MapAutofixStatus shows as
            // Warning, and the walk stops until the user restarts or skips.
            if (restartRequired == true)
            {
                recommendUpdateSucceeded = false;
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_UPDATES");
                string description = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_UPDATE_HDR_1");
                SetDiagnoseStatus(1, header, description, null, ErrorCodes.ERR_PATCH_REQUIRES_REBOOT, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
            }

            // A skipped patch forces the step to pass but keeps the skip code on the item, which
            // MapAutofixStatus shows as Warning rather than Passed.
            if (bPatchSkipped == true)
            {
                recommendUpdateSucceeded = true;
                SetDiagnoseStatus(null, null, null, null, ErrorCodes.ERR_PATCH_SKIPPED, null, null);
            }
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return recommendUpdateSucceeded;
        }
        #endregion

        #region LocationFourRecommendations
        /// <summary>
        /// Returns true when the global patch list has at least one entry whose m_bInstalled is
        /// false. A null or empty list gives false. Example: three patches with installed flags
        /// true, false and true return true at the second one.
        /// </summary>
        public bool IsLocationFourUpdatesAvailable()
        {
            List<PatchInstaller> locationFourRecommendations = GlobalDataHandler.locationFourPatches;
            if (locationFourRecommendations == null || locationFourRecommendations.Count == 0)
            {
                return false;
            }

            foreach (PatchInstaller patch in locationFourRecommendations)
            {
                if (!patch.m_bInstalled)
                {
                    // Atleast 1 Location 4 patch is pending, so scan should notify the customer to install recommended updates
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region SharingMode
        /// <summary>
        /// Asks the core whether the sharing screen should appear for the selected device. It
        /// returns false early unless the device is a network printer or multifunction printer on a
        /// port whose name contains "wsd".
        /// </summary>
        public async Task<bool> ShowSharingOnScreen()
        {
            bool bSharingON = false;
            SystemInfo objOSVersion = new SystemInfo();
            int numOSRelease = objOSVersion.GetOSNumber();
            // When the number from GetOSNumber is below 602, every check is skipped and false is
            // returned.
            if (602 <= numOSRelease)
            {
                HPDevice SelectedDevice = _deviceManger.GetSelectedHPDevice;
                if (DeviceConnectionType.Network != SelectedDevice.DeviceConnectionType)
                {
                    return false;
                }
                // Lower-casing the port makes the "wsd" match case-insensitive.
                if (!_selectedDevice.Port.ToLower().Contains("wsd"))
                    return false;
                bool bSupportedPrinter = false;

                switch (SelectedDevice.DeviceType)
                {
                    case DeviceType.MultiFunctionPrinter:
                    case DeviceType.Printer:
                        bSupportedPrinter = true;
                        break;
                    default:
                        break;
                }
                if (!bSupportedPrinter)
                    return false;

                // Exceptions from the core are swallowed and leave false. This task is not tied to
                // the cancellation token, unlike the step tasks.
                await Task.Run(() =>
                {
                    try
                    {
                        if (printDigCore == null)
                        {
                            printDigCore = new PrintDiagnosticCoreClass();
                        }
                        string selectedPrinterName = _selectedDevice.IPAddress;
                        bSharingON = printDigCore.ShowSharingONScreen(_selectedDevice);

                    }
                    catch (Exception)
                    {
                    }
                });
            }
            return bSharingON;
        }
        #endregion

        #region Commonmethods (exceptions)
        /// <summary>
        /// Asks the diagnostic core to check one kind of issue on the selected device. This method
        /// treats only an exception as a problem: the exception message is mapped to an error code
        /// and a message by GlobalMethodHandler, and its HelpLink is stored as DiagnoseDetails for
        /// upload. An empty return means no problem, and every caller uses that as its success
        /// test.
        /// </summary>
        public async Task<string> PrintDiagnoseIssue(object issue)
        {
            string errorCode = string.Empty;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    printDigCore.DiagnoseIssue(_selectedDevice, issue);
                }
                catch (Exception e)
                {
                    errorCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    DiagnoseErrorMessage = GlobalMethodHandler.GetErrorString(e.Message);
                    DiagnoseDetails = e.HelpLink;
                }
            }, _cancelFixPrintingToken);
            return errorCode;
        }

        /// <summary>
        /// Same pattern for fixes: an empty return means fixed. fixStatus is reset to 0 first and
        /// then set from the int the core returns, so after a throw it stays 0. Failure text and
        /// details go to the Fix properties instead of the Diagnose ones.
        /// </summary>
        async Task<string> PrintFixIssue(object issue)
        {
            string errorCode = string.Empty;
            fixStatus = 0;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    object result = printDigCore.FixIssue(_selectedDevice, issue);
                    fixStatus = (int)result;
                }
                catch (Exception e)
                {
                    errorCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    FixErrorMessage = GlobalMethodHandler.GetErrorString(e.Message);
                    FixDetails = e.HelpLink;
                }
            }, _cancelFixPrintingToken);
            return errorCode;
        }

        /// <summary>
        /// Last value returned by the core's fix call. Only the device-manager step reads it, and
        /// it treats 4 as needing a restart.
        /// </summary>
        private int fixStatus = 0;

        #endregion

        #region DiagnoseSpoolerIssue
        /// <summary>
        /// Created fresh at the start of each spooler step and cleared by ResetDataUploadParams
        /// before later steps. It holds the four upload keys for the step in progress.
        /// </summary>
        private Dictionary<string, string> _diagTestDetailsDic;

        /// <summary>
        /// Makes sure the spooler is running. If it is not running, the step tries to start it; if
        /// it is running, the step restarts it anyway. Only a failed start or restart fails the
        /// step. A failed IsSpoolerRunning call counts as not running. Example: spooler stopped and
        /// start succeeds gives test_result error, fix_result success, autofix success and a true
        /// return. The open and run service codes add message type 1 so the user can skip.
        /// </summary>
        async Task<bool> DiagnoseSpoolerIssue()
        {
            bool resbool = false;

            // Created before the skip check, so later steps have a dictionary to clear even when
            // this step is skipped.
            _diagTestDetailsDic = new Dictionary<string, string>();

            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.PRINT_SPOOLER;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }

            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            resbool = await IsSpoolerRunning();

            string errorCode = string.Empty;
            if (resbool == false)
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                errorCode = await StartSpooler();
                FixErrorCode = errorCode;
                if (errorCode.Equals(string.Empty))
                {
                    FixResult = DiagResult.success.ToString();
                    SetStatusAfterAutoFix();
                    resbool = true;
                }
                else
                {
                    FixResult = DiagResult.error.ToString();
                    string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_SPOOLER_HDR_1");
                    SetDiagnoseStatus(null, null, header, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                    if (errorCode.Equals(ErrorCodes.ERR_OPEN_SPOOLER_SERVICE) || errorCode.Equals(ErrorCodes.ERR_RUN_SPOOLER_SERVICE))
                    {
                        string errorMsg = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");
                        SetDiagnoseStatus(1, errorMsg, null, null, null, null, null);
                    }
                }
            }
            else
            {
                // A restart failure fails the step even though the spooler was found running;
                // TestResult keeps the success written by IsSpoolerRunning.
                errorCode = await RestartSpooler();
                FixErrorCode = errorCode;
                if (!errorCode.Equals(string.Empty))
                {
                    FixResult = DiagResult.error.ToString();
                    resbool = false;
                    string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_SPOOLER_HDR_1");
                    SetDiagnoseStatus(null, null, header, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                    if (errorCode.Equals(ErrorCodes.ERR_OPEN_SPOOLER_SERVICE) || errorCode.Equals(ErrorCodes.ERR_RUN_SPOOLER_SERVICE))
                    {
                        string errorMsg = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");
                        SetDiagnoseStatus(1, errorMsg, null, null, null, null, null);
                    }
                }
            }
            UpdateDiagnoseResult(Print_Issues.print_spooler.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return resbool;
        }

        /// <summary>
        /// Sets the run status on the scratch item, remaps its display status and pushes it to the
        /// list and the UI. Apart from the test-page block, this is the only path that notifies the
        /// UI, so edits made through SetDiagnoseStatus become visible at the next call here.
        /// </summary>
        void SendDiagnoseStatus(DIAG_STATUS diagstatus)
        {
            _currentItem.DiagStatus = diagstatus;
            _currentItem.DiagnoseStatus = MapDiagStatus(_currentItem);
            this.SetPrintDiagnoseItem(_currentItem); //Notify UI
        }

        /// <summary>
        /// Running and auto-fixing show as InProgress, and Skipped shows as Warning. Finished is
        /// resolved from the fix outcome and error code. Any other run status keeps the item's
        /// current display status.
        /// </summary>
        StatusOptions MapDiagStatus(PrintDiagnoseItem item)
        {
            StatusOptions msg = item.DiagnoseStatus;
            switch (item.DiagStatus)
            {
                case DIAG_STATUS.DIAGNOSE_STATUS_RUNNING:
                    msg = StatusOptions.InProgress;
                    break;
                case DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING:
                    msg = StatusOptions.InProgress;
                    break;
                case DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED:
                    msg = StatusOptions.Warning;
                    break;
                case DIAG_STATUS.DIAGNOSE_STATUS_FINISHED:
                    msg = MapAutofixStatus(item);
                    break;
                default: break;
            }
            return msg;
        }

        /// <summary>
        /// Resolves a finished item. With no error code, the autofix outcome decides: success gives
        /// Fixed, failure gives Failed, and anything else gives Passed. With an error code, the
        /// skip and reboot codes show as Warning and every other code as Failed. Example: a driver
        /// conflict with no fix attempt carries its error code, so it shows Failed even though no
        /// autofix was tried.
        /// </summary>
        StatusOptions MapAutofixStatus(PrintDiagnoseItem item)
        {
            var status = item.DiagStatus;
            StatusOptions outStatus;
            if (DIAG_STATUS.DIAGNOSE_STATUS_RUNNING == status || DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING == status)
            {
                outStatus = StatusOptions.InProgress;
            }
            else if (DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED == status)
            {
                outStatus = StatusOptions.Warning;
            }
            else if (DIAG_STATUS.DIAGNOSE_STATUS_FINISHED == status)
            {
                var errorcode = item.ErrorCode;
                if (string.IsNullOrEmpty(errorcode))
                {
                    switch (item.AutofixStatus)
                    {
                        case AUTOFIX_STATUS.AUTOFIX_SUCCESS:
                            outStatus = StatusOptions.Fixed; break;
                        case AUTOFIX_STATUS.AUTOFIX_FAILED:
                            outStatus = StatusOptions.Failed; break;
                        default:
                            outStatus = StatusOptions.Passed; break;
                    }

                }
                else
                {
                    // Patch skip Issue
                    if ( errorcode == ErrorCodes.ERR_PATCH_SKIPPED)
                    {
                        outStatus = StatusOptions.Warning;
                    }
                    else
                    {
                        outStatus = StatusOptions.Failed;

                        // Patch reboot issue
                        if (errorcode == ErrorCodes.ERR_PATCH_REQUIRES_REBOOT)
                        {
                            outStatus = StatusOptions.Warning;
                        }
                    }
                }
            }
            else
            {
                outStatus = StatusOptions.Unknown;
            }
            return outStatus;
        }

        /// <summary>
        /// Overwrites only the fields whose arguments are non-null, so calls can be layered: first
        /// a header and a code, then a message type and a text. It recomputes the display status
        /// but does not notify the UI. If there is no scratch item it creates one, which then has
        /// no step state set.
        /// </summary>
        void SetDiagnoseStatus(int? msgType = null, string errorDescription = null, string header = null, string subheader = null, string errorCode = null, DIAG_STATUS? diagStatus = null, AUTOFIX_STATUS? autofixStatus = null)
        {
            if (_currentItem == null)
            {
                _currentItem = new PrintDiagnoseItem();
            }

            if (msgType.HasValue)
                _currentItem.MessageType = msgType.Value;

            if (null != errorDescription)
                _currentItem.DiagnoseResultDescription = errorDescription;

            if (null != header)
                _currentItem.DiagnoseResultHeader = header;

            if (null != subheader)
                _currentItem.DiagnoseResultSubHeader = subheader;

            if (null != errorCode)
                _currentItem.ErrorCode = errorCode;

            if (diagStatus.HasValue)
                _currentItem.DiagStatus = diagStatus.Value;

            if (autofixStatus.HasValue)
                _currentItem.AutofixStatus = autofixStatus.Value;

            _currentItem.DiagnoseStatus = MapDiagStatus(_currentItem);
        }

        /// <summary>
        /// Turns sharing on for the selected device through the core. True means the call did not
        /// throw. RevertNetworkSharingChanges later restores the previous values held in
        /// GlobalDataHandler.SelectedDeviceDetails.
        /// </summary>
        public async Task<bool> MakeSharingONandWriteRestoreDetails()
        {
            bool retVal = false;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    printDigCore.MakeSharingON(_selectedDevice);
                    retVal = true;
                }
                catch (Exception)
                {
                }
            });
            return retVal;
        }

        /// <summary>
        /// Passes the four saved previous network settings to the core and then blanks them, so
        /// IsRestartFromNetSharing stops matching afterwards. If the core throws, the saved values
        /// stay and false is returned.
        /// </summary>
        public async Task<bool> RevertNetworkSharingChanges()
        {
            bool retVal = false;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    SelectedDeviceInfo SelDeviceInfo = GlobalDataHandler.SelectedDeviceDetails;
                    printDigCore.RevertNetworkSharingChanges(SelDeviceInfo.PreviousNwName, SelDeviceInfo.PreviousNC, SelDeviceInfo.PreviousND, SelDeviceInfo.PreviousFPS);
                    SelDeviceInfo.PreviousFPS = string.Empty;
                    SelDeviceInfo.PreviousNC = string.Empty;
                    SelDeviceInfo.PreviousND = string.Empty;
                    SelDeviceInfo.PreviousNwName = string.Empty;
                    retVal = true;
                }
                catch (Exception)
                {
                }
            });
            return retVal;
        }

        /// <summary>
        /// An empty return means the spooler started. FixResult and FixDetails are also set here,
        /// and the caller sets FixResult again from the returned code.
        /// </summary>
        async Task<string> StartSpooler()
        {
            string errorCode = string.Empty;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    printDigCore.StartSpooler();
                    FixResult = DiagResult.success.ToString();
                }
                catch (Exception e)
                {
                    errorCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    FixResult = DiagResult.error.ToString();
                    FixDetails = e.HelpLink;
                }
            }, _cancelFixPrintingToken);
            return errorCode;
        }

        /// <summary>
        /// Same contract as StartSpooler: an empty string means the restart call did not throw.
        /// </summary>
        async Task<string> RestartSpooler()
        {
            string errorCode = string.Empty;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    printDigCore.RestartSpooler();
                    FixResult = DiagResult.success.ToString();
                }
                catch (Exception e)
                {
                    errorCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    FixResult = DiagResult.error.ToString();
                    FixDetails = e.HelpLink;
                }
            }, _cancelFixPrintingToken);
            return errorCode;
        }

        /// <summary>
        /// Writes TestResult as success when the query itself worked, even if the spooler is
        /// stopped. A throw leaves false and TestResult error, with the exception's HelpLink kept
        /// as DiagnoseDetails.
        /// </summary>
        async Task<bool> IsSpoolerRunning()
        {
            bool retval = false;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    retval = printDigCore.IsSpoolerRunning();
                    TestResult = DiagResult.success.ToString();
                }
                catch (Exception e)
                {
                    TestResult = DiagResult.error.ToString();
                    DiagnoseDetails = e.HelpLink;
                }
            }, _cancelFixPrintingToken);
            return retval;
        }
        #endregion

        #region PrintingTestPages
        /// <summary>
        /// Chooses a test-print type and asks the selected-device manager to print it on a worker
        /// thread. Only multifunction printers map the service name, compared case-insensitively.
        /// For other device types, or an unknown name, the brand quality page is used. Example: an
        /// MFP with "DemoPage" gets iPrinterHomePage. Being async void, it returns at the first
        /// await and the caller cannot wait for the print.
        /// </summary>
        public async void PrintQualityPage(string internalTestPrintService)
        {
            HPDevice device = _deviceManger.GetSelectedHPDevice;
            int printType = (int)TEST_PRINT_TYPE.iBrandQualityPage;

            if (device.DeviceType == DeviceType.MultiFunctionPrinter)
            {
                if (String.Compare(internalTestPrintService, "pqDiagnosticsPage", true) == 0)
                {
                    printType = (int)TEST_PRINT_TYPE.iBrandQualityPage;
                }
                else if (String.Compare(internalTestPrintService, "diagnosticsPage", true) == 0)
                {
                    printType = (int)TEST_PRINT_TYPE.iDiagnosticPage;
                }
                else if (String.Compare(internalTestPrintService, "demopage", true) == 0)
                {
                    printType = (int)TEST_PRINT_TYPE.iPrinterHomePage;
                }
                else if (String.Compare(internalTestPrintService, "usagepage", true) == 0)
                {
                    printType = (int)TEST_PRINT_TYPE.iPrintUsagePage;
                }
                else if (String.Compare(internalTestPrintService, "suppliesstatuspage", true) == 0)
                {
                    printType = (int)TEST_PRINT_TYPE.iSuppliesStatusPage;
                }
            }
            await Task.Run(() =>
            {
                SelectedDeviceManager.Instance.InvokePrinterService(printType);
            });
        }
        #endregion

        #region DiagnoseDriverIssue
        /// <summary>
        /// Checks the printer driver. A missing-files error or either conflict error only sets
        /// guidance with message type 3 or 6 and sets InstallSoftwareStatus. A verification error
        /// triggers an automatic driver fix, and the PJDFQ code runs FixPJDFQIssue. Any other code
        /// fails the step with just the header and the code.
        /// </summary>
        async Task<bool> DiagnoseDriverIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.DRIVER_CHECK;

            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }

            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string errorCode = await PrintDiagnoseIssue(eIssues.Issue_Driver);
            DiagnoseErrorCode = errorCode;

            if (errorCode.Equals(string.Empty))
            {
                TestResult = DiagResult.success.ToString();
                retVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_HDR_1");
                // Header and code are set for every driver error. The branches below then add a
                // message type and a text, or try a fix.
                SetDiagnoseStatus(null, null, header, null, errorCode, null, null);
                                
                if (errorCode.Equals(ErrorCodes.ERR_DRIVER_FILES_MISSING))
                {
                    InstallSoftwareStatus = true;
                    string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_1_1");
                    SetDiagnoseStatus(3, InfoMsg, null, null, null, null, null);
                }
                else if (errorCode.Equals(ErrorCodes.ERR_DRIVER_VERIFICATION))
                {                    
                    string actionMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_5");
                    SetDiagnoseStatus(null, actionMsg, null, null, null, DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING, null);
                    // The fix's own code goes to FixErrorCode for upload; the checks below compare
                    // the fix code, not the diagnose code.
                    string fixErrorCode = await PrintFixIssue(eIssues.Issue_Driver);
                    FixErrorCode = fixErrorCode;
                    if (fixErrorCode.Equals(string.Empty))
                    {
                        FixResult = DiagResult.success.ToString();
                        SetStatusAfterAutoFix();
                        retVal = true;
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();
                        SetDiagnoseStatus(null, null, null, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                        if (fixErrorCode.Equals(ErrorCodes.ERR_DRIVER_FILES_MISSING))
                        {
                            InstallSoftwareStatus = true;
                            string builderMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_1_1");
                            SetDiagnoseStatus(3, builderMsg, null, null, null, null, null);
                        }
                        else if (fixErrorCode.Equals(ErrorCodes.ERR_DRIVER_FIX))
                        {
                            string builderMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_6_1");
                            SetDiagnoseStatus(1, builderMsg, null, null, null, null, null);
                        }
                    }
                }
                else if (errorCode.Equals(ErrorCodes.ERR_DRIVER_CONFLICT_FOUND))
                {
                    InstallSoftwareStatus = true;
                    string builderMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_3_1");
                    SetDiagnoseStatus(6, builderMsg, null, null, null, null, null);
                }                
                else if (errorCode.Equals(ErrorCodes.ERR_DRIVER_CONFLICT_NOWIN7))
                {
                    InstallSoftwareStatus = true;
                    string builderMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_4");
                    SetDiagnoseStatus(3, builderMsg, null, null, null, null, null);
                }
                else if (errorCode.Equals(ErrorCodes.ERR_PJDFQ_ISSUE_FOUND))
                {
                    // FixPJDFQIssue replaces _currentItem, so the header and code set above are
                    // not on the item that the final Finished status reports.
                    bool result = await FixPJDFQIssue();
                    retVal = result;
                }                
            }
            UpdateDiagnoseResult(Print_Issues.driver_test.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }

        /// <summary>
        /// Clears the error text, message type, error code and header on the scratch item and marks
        /// autofix success. PerformSkip therefore sees type 0 for a repaired step. It does not
        /// notify the UI.
        /// </summary>
        void SetStatusAfterAutoFix()
        {
            _currentItem.DiagnoseResultDescription = string.Empty;
            _currentItem.MessageType = 0;
            _currentItem.ErrorCode = ErrorCodes.ERR_NONE;
            _currentItem.DiagnoseResultHeader = string.Empty;
            _currentItem.AutofixStatus = AUTOFIX_STATUS.AUTOFIX_SUCCESS;
        }

        /// <summary>
        /// Runs the driver fix on a fresh driver-check item. On success it records a DLL version
        /// through GlobalMethodHandler and marks the item repaired. Otherwise it sets message type
        /// 1 with the fix-failed text. The fix error code is stored neither on the item nor in
        /// FixErrorCode.
        /// </summary>
        async Task<bool> FixPJDFQIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.DRIVER_CHECK;
            string errorCode = string.Empty;            
            errorCode = await PrintFixIssue(eIssues.Issue_Driver);
            if (errorCode.Equals(string.Empty))
            {
                GlobalMethodHandler.InsertDllVersionToWebgen();
                SetStatusAfterAutoFix();
                retVal = true;
            }
            else
            {
                string message = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DRIVER_6_1");
                SetDiagnoseStatus(1, message);
            }
            return retVal;
        }
        #endregion

        #region DiagnoseStatusIssue
        /// <summary>
        /// Public so callers can read the power-up state or reset it; DiagnoseStatusIssue sets it
        /// the first time type 13 is seen.
        /// </summary>
        public bool Dirtypowerup
        {
            get { return _dirtypowerup; }
            set { _dirtypowerup = value; }
        }
        /// <summary>
        /// Queries device status through DeviceStatusHelper, passing whether the device supports an
        /// ADF, and turns a non-empty error code into a header, subheader and description. In retry
        /// mode the outcome goes to FixResult and DiagnoseDetails keeps the first pass's value. The
        /// message type is the helper's error type, so PerformSkip acts on it when it is 11, 12 or
        /// 13.
        /// </summary>
        async Task<bool> DiagnoseStatusIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.STATUS_CHECK;
            
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }

            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string errorCode = string.Empty;
            string errorDetailsForPepto = null;

            // The helper fills errorDetailsForPepto through its ref parameter; that text becomes
            // DiagnoseDetails except in retry mode.
            errorCode = await Task.Run(() => _deviceStatusHelper.PrintDiagnoseStatusIssue(_selectedDevice, _selDeviceManager.IsADFSupported(), ref errorDetailsForPepto));
            DiagnoseErrorCode = errorCode;
            if(!isRetryForDeviceStatus)
                DiagnoseDetails = errorDetailsForPepto;

            if (errorCode.Equals(string.Empty))
            {
                if (!isRetryForDeviceStatus)
                    TestResult = DiagResult.success.ToString();
                else
                    FixResult = DiagResult.success.ToString();
                retVal = true;
            }
            else
            {                
                string header = string.Empty; string subHeader = string.Empty; string description = string.Empty;
                if (!isRetryForDeviceStatus)
                    TestResult = DiagResult.error.ToString();
                else
                    FixResult = DiagResult.error.ToString();

                await Task.Run(() =>
                {
                    _deviceStatusHelper.GetDeviceStatusErrorDetails(_selectedDevice.DeviceType, errorCode, ref header, ref subHeader, ref description);
                });
                // A subheader equal to the localized status-906 text counts as a pass: retVal
                // becomes true and no error code or message type is stored on the item.
                if (subHeader.Equals(GlobalMethodHandler.GetStringFromID("HPDU_DEVID_STATUS_MSG_906")))
                {
                    retVal = true;
                }
                else
                {
                    TestResult = DiagResult.error.ToString();
                    _problemFound = true;
                    int diagnoseStatusErrorType = _deviceStatusHelper.GetDiagnoseStatusErrorType(errorCode);
                    // Type 13: the first occurrence in this instance's life shows the power-up
                    // instructions and sets Dirtypowerup. A later one, such as on a Retry pass,
                    // shows the not-fixed text. Literal backslash-n sequences in the localized
                    // text become Windows line breaks.
                    if (diagnoseStatusErrorType == 13)
                    {
                        if (!Dirtypowerup)
                        {
                            description = GlobalMethodHandler.GetStringFromID("HPDU_DIRTYPOWER_UP");
                            description = description.Replace("\\n", "\r\n");
                            Dirtypowerup = true;
                        }
                        else
                        {
                            description = GlobalMethodHandler.GetStringFromID("HPDU_DEVICE_STATUS_ERROR_STATE_NOT_FIXED");
                            description = description.Replace("\\n", "\r\n");
                        }
                    }

                    SetDiagnoseStatus(diagnoseStatusErrorType, description, header, subHeader, errorCode);
                }
            }
            UpdateDiagnoseResult(Print_Issues.device_status.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }
        #endregion

        #region DiagnoseDeviceManagerIssue
        /// <summary>
        /// Checks the device-manager state for the printer. Only ERR_DEVMGR_DISABLED is fixed
        /// automatically; the uninstall and restart codes just set guidance with message types 3
        /// and 1. Entering this step ends retry mode, so after a Retry pass gets past the status
        /// check, later steps record their results normally.
        /// </summary>
        async Task<bool> DiagnoseDeviceManagerIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            isRetryForDeviceStatus = false;
            _currentItem.DiagnoseState = DIAGNOSE_STATE.DEVICE_MANAGER;

            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }

            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string errorCode = await PrintDiagnoseIssue(eIssues.Issue_DeviceManager);
            DiagnoseErrorCode = errorCode;

            if (errorCode.Equals(string.Empty))
            {
                TestResult = DiagResult.success.ToString();
                retVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_HDR_1");
                SetDiagnoseStatus(null, null, null, header, errorCode, null, null);

                if (ErrorCodes.ERR_DEVMGR_SW_UNINSTALL_NEEDED == errorCode)
                {
                    InstallSoftwareStatus = true;
                    string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_1_1");
                    SetDiagnoseStatus(3, InfoMsg, null, null, null, null, null);
                }
                else if (ErrorCodes.ERR_DEVMGR_RESTART_NEEDED == errorCode)
                {
                    //Only job is to set the recommendation to reboot
                    string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_2_1");
                    SetDiagnoseStatus(1, InfoMsg, null, null, null, null, null);
                }
                else if (ErrorCodes.ERR_DEVMGR_DISABLED == errorCode)
                {
                    // Unlike the other steps, this sends the auto-fixing status to the UI right
                    // away, before the fix starts.
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    string fixErrorCode = await PrintFixIssue(eIssues.Issue_DeviceManager);
                    FixErrorCode = fixErrorCode;
                    if (fixErrorCode.Equals(string.Empty))
                    {
                        FixResult = DiagResult.success.ToString();
                        // A fix that succeeds but returns 4 is still reported as a failed autofix
                        // with the restart-needed code and type 1. That stops the walk until the
                        // user restarts or skips.
                        if (4 == fixStatus)
                        {
                            string builderMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_2_1");
                            SetDiagnoseStatus(1, builderMsg, null, null, ErrorCodes.ERR_DEVMGR_RESTART_NEEDED, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                        }
                        else
                        {
                            SetStatusAfterAutoFix();
                            retVal = true;
                        }
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();

                        string header1 = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_HDR_1");
                        SetDiagnoseStatus(null, null, header1, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);

                        if (ErrorCodes.ERR_DEVMGR_RESTART_NEEDED == fixErrorCode)
                        {
                            string builderMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_2_1");
                            SetDiagnoseStatus(1, builderMsg, null, null, null, null, null);
                        }
                        else if (ErrorCodes.ERR_DEVMGR_FIX_FAIL == fixErrorCode)
                        {
                            InstallSoftwareStatus = true;
                            string builderMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_DEV_MANGER_3");
                            SetDiagnoseStatus(3, builderMsg, null, null, null, null, null);
                        }
                    }
                }
            }
            UpdateDiagnoseResult(Print_Issues.device_manager.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }
        #endregion

        #region DiagnoseOnlineIssue
        /// <summary>
        /// Any online-status error triggers an automatic fix attempt. The error code is put on the
        /// item before the auto-fixing status is sent, so the UI receives both together, and a
        /// successful fix then clears it through SetStatusAfterAutoFix. Set-online and resume
        /// failures, and open-printer failures, add type 1 guidance.
        /// </summary>
        async Task<bool> DiagnoseOnlineIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.DEVICE_ONLINE;
            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }

            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string errorCode = await PrintDiagnoseIssue(eIssues.Issue_OnlineStatus);
            DiagnoseErrorCode = errorCode;

            if (errorCode.Equals(string.Empty))
            {
                TestResult = DiagResult.success.ToString();
                retVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;
                _currentItem.ErrorCode = errorCode;
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);

                //Auto Fix------------------>>>>>>
                errorCode = await PrintFixIssue(eIssues.Issue_OnlineStatus);
                FixErrorCode = errorCode;
                if (errorCode.Equals(string.Empty))
                {
                    FixResult = DiagResult.success.ToString();
                    SetStatusAfterAutoFix();
                    retVal = true;
                }
                else
                {
                    FixResult = DiagResult.error.ToString();
                    string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_ONLINE_HDR_1");
                    SetDiagnoseStatus(null, null, header, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                    if (errorCode.Equals(ErrorCodes.ERR_SET_STATUS_ONLINE) || (ErrorCodes.ERR_SET_STATUS_RESUME == errorCode))
                    {
                        string errorMsg = GlobalMethodHandler.GetStringFromID("HPDU_SCAN_DIAGNOSTIC_MESSAGE_WIA_SCAN_2");
                        SetDiagnoseStatus(1, errorMsg, null, null, null, null, null);
                    }
                    else if (errorCode.Equals(ErrorCodes.ERR_OPEN_PRINTER_FUNCTION))
                    {
                        string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_ONLINE_1_1");
                        SetDiagnoseStatus(1, InfoMsg, null, null, null, null, null);
                    }
                }
            }
            UpdateDiagnoseResult(Print_Issues.device_online.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }
        #endregion

        #region DiagnosePrintJobsIssue
        /// <summary>
        /// Only ERR_OPEN_PRINTER_FUNCTION and ERR_PRINT_JOBS_FOUND are fixed automatically, both by
        /// clearing jobs through FixPrintJobsIssue. Any other error fails the step with only the
        /// header and the code set.
        /// </summary>
        async Task<bool> DiagnosePrintJobsIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.PRINT_QUEUE;

            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }
            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string errorCode = await PrintDiagnoseIssue(eIssues.Issue_PrintJobs);
            DiagnoseErrorCode = errorCode;

            if (errorCode.Equals(string.Empty))
            {
                TestResult = DiagResult.success.ToString();
                retVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;

                string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PRINT_JOBS_HDR_1");
                SetDiagnoseStatus(null, null, header, null, errorCode, null, null);
                if (ErrorCodes.ERR_OPEN_PRINTER_FUNCTION == errorCode)
                {
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    //Auto Fix------------------>>>>
                    bool result = await FixPrintJobsIssue();
                    if (result)
                    {
                        FixResult = DiagResult.success.ToString();
                        retVal = true;
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();
                    }
                }
                else if (ErrorCodes.ERR_PRINT_JOBS_FOUND == errorCode)
                {
                    // The description is sent together with the auto-fixing status.
                    // FixPrintJobsIssue then replaces _currentItem, so the description is not on
                    // the item reported as finished.
                    _currentItem.DiagnoseResultDescription = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PRINT_JOBS_2");
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    //Auto Fix------------------>>>>
                    bool result = await FixPrintJobsIssue();
                    if (result)
                    {
                        FixResult = DiagResult.success.ToString();
                        retVal = true;
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();
                    }
                }
            }
            UpdateDiagnoseResult(Print_Issues.print_queue.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }

        /// <summary>
        /// Runs the print-jobs fix on a fresh print-queue item. The three handled failure codes all
        /// show the same localized text with message type 1; other codes keep only the header, the
        /// code and the failed autofix. The fix code is not written to FixErrorCode.
        /// </summary>
        async Task<bool> FixPrintJobsIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.PRINT_QUEUE;
            string errCode = await PrintFixIssue(eIssues.Issue_PrintJobs);
            if (errCode.Equals(string.Empty))
            {
                retVal = true;
                SetStatusAfterAutoFix();
            }
            else
            {
                string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PRINT_JOBS_HDR_1");
                SetDiagnoseStatus(null, null, header, null, errCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                if (ErrorCodes.ERR_COULD_NOT_DELETE_JOBS == errCode)
                {
                    string errorMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PRINT_JOBS_3_1");
                    SetDiagnoseStatus(1, errorMsg, null, null, null, null, null);
                }
                else if (ErrorCodes.ERR_RUN_SPOOLER_SERVICE == errCode)
                {
                    string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PRINT_JOBS_3_1");
                    SetDiagnoseStatus(1, InfoMsg, null, null, null, null, null);
                }
                else if (ErrorCodes.ERR_STOP_SPOOLER_SERVICE == errCode)
                {
                    string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PRINT_JOBS_3_1");
                    SetDiagnoseStatus(1, InfoMsg, null, null, null, null, null);
                }
            }
            return retVal;
        }
        #endregion

        #region DiagnosePortIssue
        /// <summary>
        /// Only ERR_VERIFY_PRINTER_PORT triggers an automatic port fix. ERR_SET_PORT_STATUS from
        /// the fix adds type 1 guidance, and any other fix code fails with only the header and the
        /// code.
        /// </summary>
        async Task<bool> DiagnosePortIssue()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.PORT_MATCH;

            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }

            ResetDataUploadParams();
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);
            string errorCode = await PrintDiagnoseIssue(eIssues.Issue_Port);
            DiagnoseErrorCode = errorCode;
            if (errorCode.Equals(string.Empty))
            {
                TestResult = DiagResult.success.ToString();
                retVal = true;
            }
            else
            {
                TestResult = DiagResult.error.ToString();
                _problemFound = true;

                string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PORT_ISSUE_HDR_1");
                SetDiagnoseStatus(null, null, header, null, errorCode, null, null);

                if (ErrorCodes.ERR_VERIFY_PRINTER_PORT == errorCode)
                {
                    SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                    errorCode = await PrintFixIssue(eIssues.Issue_Port);
                    FixErrorCode = errorCode;
                    if (errorCode.Equals(string.Empty))
                    {
                        FixResult = DiagResult.success.ToString();
                        SetStatusAfterAutoFix();
                        retVal = true;
                    }
                    else
                    {
                        FixResult = DiagResult.error.ToString();

                        SetDiagnoseStatus(null, null, header, null, errorCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);

                        if (errorCode.Equals(ErrorCodes.ERR_SET_PORT_STATUS) )
                        {
                            string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_PORT_ISSUE_1_1");
                            SetDiagnoseStatus(1, InfoMsg, null, null, null, null, null);
                        }
                    }                   
                }                
            }
            UpdateDiagnoseResult(Print_Issues.port_match.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }
        #endregion

        #region DiagnoseConflictsIssue
        #region Lexmark
        /// <summary>
        /// Routes the conflicts step to its single check; the result passes straight through to
        /// DiagnosePrint.
        /// </summary>
        async Task<bool> DiagnoseConflictsIssue()
        {
            bool result = await DiagnoseLexmarkConflict();
            return result;
        }

        /// <summary>
        /// The core signals a conflict only by throwing, so a normal return passes the step. The
        /// whole check runs inside one Task.Run with an async lambda; Task.Run unwraps the inner
        /// task, so the await also waits for any fix started from the catch block. Only the
        /// conflict-found code triggers a fix. Other codes fail the step with the header and code.
        /// retVal and the result strings are written from the worker through the closure.
        /// </summary>
        async Task<bool> DiagnoseLexmarkConflict()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.DEVICE_CONFLICTS;

            if (IsSkipedTest(_currentItem.DiagnoseState))
            {
                SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_SKIPPED);
                return true;
            }

            ResetDataUploadParams();

            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_RUNNING);

            await Task.Run(async () =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    printDigCore.DiagnoseLexmarkConflict();
                    retVal = true;
                    TestResult = DiagResult.success.ToString();
                }
                catch (Exception e)
                {
                    TestResult = DiagResult.error.ToString();
                    DiagnoseDetails = e.HelpLink;
                    _problemFound = true;

                    string errCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_LEXMARK_ISSUE_HDR_1");
                    SetDiagnoseStatus(null, null, header, null, errCode, null, null);
                    if (errCode == ErrorCodes.ERR_LEXMARK_CONFLICT_FOUND)
                    {
                        SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_AUTO_FIXING);
                        bool result = await FixConflictsIssue();
                        if (result)
                        {
                            FixResult = DiagResult.success.ToString();
                            retVal = true;
                        }
                        else
                        {
                            FixResult = DiagResult.error.ToString();
                        }
                    }
                }
            }, _cancelFixPrintingToken);

            UpdateDiagnoseResult(Print_Issues.device_conflicts.ToString());
            SendDiagnoseStatus(DIAG_STATUS.DIAGNOSE_STATUS_FINISHED);
            return retVal;
        }

        /// <summary>
        /// Delegates to DeviceStatusHelper, which maps an error code to the issue key used for that
        /// URL.
        /// </summary>
        public string GetIssueForSFSUrl(string errorCode)
        {
            return _deviceStatusHelper.GetIssueForSFSUrl(errorCode);
        }
       
        /// <summary>
        /// Routes the conflict fix to its single implementation and returns its result unchanged.
        /// </summary>
        async Task<bool> FixConflictsIssue()
        {
            bool result = await FixLexmarkConflict();
            return result;         
        }

        /// <summary>
        /// Runs the conflict fix on a fresh conflicts item inside a worker task, and marks the item
        /// repaired when the core does not throw. The stop-process code, and the spooler or service
        /// codes, all show the same localized text with message type 1.
        /// </summary>
        async Task<bool> FixLexmarkConflict()
        {
            bool retVal = false;
            _currentItem = new PrintDiagnoseItem();
            _currentItem.DiagnoseState = DIAGNOSE_STATE.DEVICE_CONFLICTS;
            await Task.Run(() =>
            {
                try
                {
                    if (printDigCore == null)
                    {
                        printDigCore = new PrintDiagnosticCoreClass();
                    }
                    printDigCore.FixLexmarkConflict();
                    SetStatusAfterAutoFix();
                    retVal = true;
                }
                catch (Exception e)
                {
                    FixDetails = e.HelpLink;
                    string errCode = GlobalMethodHandler.GetErrorCode(e.Message);
                    string header = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_LEXMARK_ISSUE_HDR_1");
                    SetDiagnoseStatus(null, null, header, null, errCode, null, AUTOFIX_STATUS.AUTOFIX_FAILED);
                    if (errCode == ErrorCodes.ERR_STOP_LEXMARK_PROCESS)
                    {
                        string InfoMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_LEXMARK_ISSUE_3_1");
                        SetDiagnoseStatus(1, InfoMsg, null, null, null, null, null);
                    }
                    else if (errCode.Equals(ErrorCodes.ERR_RUN_SPOOLER_SERVICE) || errCode.Equals(ErrorCodes.ERR_STOP_LEXMARK_SERVICE) || errCode.Equals(ErrorCodes.ERR_STOP_SPOOLER_SERVICE))
                    {
                        string errorMsg = GlobalMethodHandler.GetStringFromID("HPDU_DIAGNOSTIC_MESSAGE_LEXMARK_ISSUE_3_1");
                        SetDiagnoseStatus(1, errorMsg, null, null, null, null, null);
                    }
                }
            },_cancelFixPrintingToken);
            return retVal;
        }
        #endregion
        #endregion

        #region RetryDevicestatus
        /// <summary>
        /// Reruns the walk from the status check in retry mode, using the token stored by the last
        /// PerformFixPrinting. Being async void, it returns to the caller at the first await, and
        /// the caller cannot observe its completion or its exceptions.
        /// </summary>
        public async void Retry()
        {
            _selDeviceManager.NextDiagnoseState = DIAGNOSE_STATE.STATUS_CHECK;
            isRetryForDeviceStatus = true;
            _diagStateNext = _selDeviceManager.NextDiagnoseState;             
            await DiagnosePrint();
        }
        #endregion

        #region SupportPage
        /// <summary>
        /// Opens a support page when the internet is reachable: the customer-care address when
        /// CustomerCareUrlDisplayNeeded says so, otherwise the hub link for page type 7. Without a
        /// connection it shows a localized message box. Any exception is logged and swallowed.
        /// </summary>
        public void HandleOtherSupportOptions()
        {
            try
            {
                if (GlobalMethodHandler.IsInternetConnected())
                {
                    String sSLC_Value = _selDeviceManager.SLCValue;
                    if (CustomerCareUrlDisplayNeeded())
                    {
                        BrivoDor.Common.GlobalMethodHandler.StartInBrowser(Constants.HP_ADDRESS_CUSTOMER_CARE);
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "SLC Value:{0}", sSLC_Value);
                        HPUberHubLinks objUberHubLinks = new HPUberHubLinks();
                        objUberHubLinks.InvokeHubLinks(Constants.HP_PageType_7);
                    }
                }
                else
                {
                    logger.Log(LogLevel.Info, "Internet connection is unavailable");
                    string localisedMsgText = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                    string okMsg = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                    BrivoDor.Common.Controls.MessageView.Show(localisedMsgText, okMsg, false, string.Empty);
                }
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "Exception occured", e.Message);
            }
        }

        /// <summary>
        /// Scanners always get the customer-care page. For other devices, a non-empty audience
        /// segment other than "Large" (compared case-insensitively) returns false. Example: "large"
        /// gives true, "Home" gives false, and an empty segment gives true.
        /// </summary>
        bool CustomerCareUrlDisplayNeeded()
        {
            if (DeviceType.Scanner == _selectedDevice.DeviceType)
            {
                return true;
            }
            else
            {
                string segment = _selDeviceManager.SelectedDevice.ProductAudienceInfo;
                if (string.Empty != segment)
                {
                    if (string.Compare(segment, "Large", true) != 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion

        #region PowerCyclePrinter

        /// <summary>
        /// True only when GlobalDataHandler reports a restart, the net-sharing restart screen has
        /// not been shown, and the saved previous network category is Private or Public.
        /// </summary>
        public bool ShowPowerCyclePrinter()
        {
            return ((GlobalDataHandler.Restart) && (!GlobalDataHandler.restartedNetSharingScreen) && IsRestartFromNetSharing());
        }

        /// <summary>
        /// Case-insensitive match on the saved previous network category. The blank value left by
        /// RevertNetworkSharingChanges gives false.
        /// </summary>
        bool IsRestartFromNetSharing()
        {
            bool isRestart = false;
            string nc = GlobalDataHandler.SelectedDeviceDetails.PreviousNC;
            if (String.Compare(nc, "Private", true) == 0)
            {
                isRestart = true;
            }
            if (String.Compare(nc, "Public", true) == 0)
            {
                isRestart = true;
            }
            return isRestart;
        }

        #endregion

        /// <summary>
        /// Fixed at construction from the selected device type; it decides which steps
        /// CreatePrintDiagnoseCollection removes.
        /// </summary>
        private bool _isTransformer;
        /// <summary>
        /// Set to true by the driver and device-manager branches whose remedy is reinstalling
        /// software. Nothing in this class resets it.
        /// </summary>
        public bool InstallSoftwareStatus { get; set; }

        /// <summary>
        /// True only for DeviceType.Transformer; the constructor reads it once.
        /// </summary>
        private bool IsTransormerDevice()
        {
            if (_selectedDevice.DeviceType == DeviceType.Transformer)
            {
                return true;
            }

            return false;
        }
    }
}
