/*
 * Checks whether the selected printer or scanner answers, gathers its data from online lookups and
 * device queries, and publishes the results to shared state. PerformDeviceCommunication runs
 * IsConnected first, which selects the device, fills the patch lists and caches the internet flag
 * and the SelectedDeviceManager instance that later steps read. It then starts lookup, warranty,
 * ink and service queries on the thread pool and waits for them in UpdateResult while moving a
 * progress bar. Results go into SelectedDeviceManager and GlobalDataHandler rather than into
 * return values. Separate entry points cover firmware checks, the fix list, software status and
 * the device clock.
 */
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using BrivoDor.Model.Helper;
using Microsoft.Win32;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;

namespace BrivoDor.Model
{
    /// <summary>
    /// _deviceManager is assigned only by PerformDeviceCommunication and
    /// SetSelectedDeviceParamtersforHPPlusUsersSkipFactoryReset, and _selectedDeviceManager only by
    /// IsConnected and that same setup method. Most other methods dereference one or both, so one
    /// of those entry points has to run before them on the same instance.
    /// </summary>
    internal class DeviceCommuincation
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private IDeviceManager _deviceManager;
        /// <summary>
        /// Static, so one diagnostic object is shared by every instance of this class. Each method
        /// that uses it creates it when it is still null, and every later call reuses that object,
        /// including calls from the concurrent query tasks.
        /// </summary>
        private static IHardwareDiagnosticCore _hardwareDiagnose;
        /// <summary>
        /// Set to SelectedDeviceManager.Instance. Query results such as warranty, CV1, printer
        /// data, pen data and printer services are written here, and later steps read them back
        /// from here.
        /// </summary>
        private ISelectedDeviceManager _selectedDeviceManager;
        /// <summary>
        /// Cached by IsConnected from GlobalMethodHandler.IsInternetConnected.
        /// PerformDeviceCommunication reads it to decide whether to start the SWLS, PDS, HPU and
        /// SLC lookups. The upload check near the end asks GlobalMethodHandler again instead of
        /// reading this field.
        /// </summary>
        private bool _isInternetConnected = false;

        /// <summary>
        /// Collects the LEDM documents, their SHA1 digests and the parsed product fields for
        /// DataUploader, with keys compared ignoring case. PostToPepto replaces it with a fresh
        /// dictionary on every call, because Dictionary.Add throws on a key that is already
        /// present.
        /// </summary>
        private Dictionary<string, string> _DevUsageLedmDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Backing field for LatestSoftwareUpdateRequired. IsSoftwareInstalled resets it to false
        /// on every call and sets it to true only for the UWD availability case.
        /// </summary>
        private bool _latestSoftwareUpdateRequired;

        /// <summary>
        /// Shared firmware flag written by IsDeviceSupportFirmwareUpdate, ParseFirmwareUpdateXML
        /// and IsFirmwareUpdateDisabled. On devices without CDM support, IsFirmwareUpdateDisabled
        /// returns this field as it stands. Its answer there therefore depends on an earlier
        /// IsDeviceSupportFirmwareUpdate call having parsed the device's firmware XML.
        /// </summary>
        bool FirmwareUpdateDisabled = false;
        /// <summary>
        /// Holds the last answer of IsDeviceSupportFirmwareUpdate. IsPSDrRequiredToOfferFWUpdate
        /// and GetFirmwareUpdateSupportStatus declare locals with the same name and leave this
        /// field as it is.
        /// </summary>
        bool FirmwareUpdateSupported = false;

        /// <summary>
        /// Registry root for the reads in IsPSDrRequiredToOfferFWUpdate. The per-device subkey
        /// under it is built from Constants.REGPATH_NAME and the serial number.
        /// </summary>
        Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;

        /// <summary>
        /// Gets a value indicating whether gets the latest software update required.
        /// </summary>
        /// <value>The latest software update required.</value>
        public bool LatestSoftwareUpdateRequired
        {
            get
            {
                return _latestSoftwareUpdateRequired;
            }
            set
            {
                _latestSoftwareUpdateRequired = value;
            }
        }

        /// <summary>
        /// Performs the device communication.
        /// </summary>
        /// <param name="deviceManager">The device manager.</param>
        /// <param name="hpDevice">The hp device.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="ct">The ct.</param>
        /// <returns>Task&lt;DeviceCommunicationStatus&gt;.</returns>
        public async Task<DeviceCommunicationStatus> PerformDeviceCommunication(IDeviceManager deviceManager, HPDevice hpDevice, IProgress<int> progress, CancellationToken ct)
        {
            // Assigned before anything else because IsConnected, run on the thread pool below,
            // calls SetSelectedDevice on it straight away.
            _deviceManager = deviceManager;
            // Starts as DeviceNotConnected, which is what the method returns when IsConnected
            // reports false. Only the connected path and the two catch blocks change it.
            DeviceCommunicationStatus deviceStatus = DeviceCommunicationStatus.DeviceNotConnected;
            // Every background query started below is added here. UpdateResult then waits for all
            // of them before the warranty, CV1 and upload steps read what the queries stored.
            List<Task<Boolean>> deviceCommTasks = new List<Task<bool>>();
            // Percentage shared by the connection wait loop and then passed by value to
            // UpdateResult, which carries on counting from it. The method's own copy is not
            // advanced by UpdateResult.
            int progressPos = 0;

            try
            {
             // Task.Run unwraps the async IsConnected, so taskConnection completes with its
             // boolean. The token only keeps the task from starting if cancellation was already
             // requested; it does not stop IsConnected once it is running.
             Task<Boolean> taskConnection = Task.Run(() => IsConnected(hpDevice), ct);

                //the below code helps to avoid the progress bar getting freeze in-case of lengthy operation execution.\
                while (!taskConnection.IsCompleted && !taskConnection.IsFaulted && progressPos <= 98)
                {
                    //report the progress for every second in-case of no response from the IsConnected call till the progress reaches 98%.
                    progress.Report(++progressPos);
                    // Each pass adds one percent. Up to 30 a pass takes one second; after that it
                    // takes three seconds, this delay plus the extra two below. Worked: reaching
                    // 30 takes 30 s, and going from 31 to the last report of 99 takes 69 passes of
                    // 3 s, which is 207 s. The bar therefore stops moving after about 237 s, and
                    // the await below then waits with no further progress.
                    await Task.Delay(1000);

                    //report in-case of more time elpased than usual waiting time(>30sec).
                    if (progressPos > 30)
                    {
                        // Added once the counter passes 30, so slow devices use up the remaining
                        // percentages three times more slowly instead of reaching 99 quickly.
                        await Task.Delay(2000);
                    }

                    // Checked once per pass, so cancellation is noticed within about three
                    // seconds. It leaves through the OperationCanceledException catch with
                    // DeviceComunicationCancelled, while IsConnected itself keeps running.
                    ct.ThrowIfCancellationRequested();
                }
                // If IsConnected threw, awaiting rethrows here and the general catch turns it into
                // DeviceCommunicationFailed. If the loop stopped at 99 first, execution simply
                // waits here until IsConnected finishes.
                await taskConnection;

                // The task has just been awaited, so reading Result does not block.
                if (taskConnection.Result == true)
                {
                    logger.Log(LogLevel.Info, "Logging device connected");
                    // Published through the singleton before any query runs, so other components
                    // see the connected state while the queries are still in progress.
                    SelectedDeviceManager.Instance.isDeviceConnected = true;
                    //Considering device as connected at this point
                    deviceStatus = DeviceCommunicationStatus.DeviceConnected;

                    // Awaited before any background query is started, so those queries run only
                    // after the selected device's derivative query has returned. Its boolean
                    // result is ignored, and a failure there does not stop the flow.
                    await GetDeviceDerivatives(hpDevice);

                    //Proceed further only if device is connected            
                    if (_deviceManager != null)
                    {
                        logger.Log(LogLevel.Info, "Device manager is not null");

                        // The SWLS and PDS lookups run only when IsConnected found an internet
                        // connection. Both run concurrently with each other and with the queries
                        // added below.
                        if (_isInternetConnected)
                        {
                            logger.Log(LogLevel.Info, "Connected to internet");

                            //Query SWLS and update SWLS Support status
                            deviceCommTasks.Add(Task.Run(() => GetSWLSDerivatives(hpDevice), ct));

                            //Query PDS and update status
                            deviceCommTasks.Add(Task.Run(() => GetPDSDerivatives(hpDevice), ct));
                        }

                        // Tasks already added keep running after cancellation. This check only
                        // prevents further queries from being started.
                        ct.ThrowIfCancellationRequested();

                        //HPU Flow
                        if (hpDevice.Installed)
                        {
                            // Installed devices also get an SWLS query for HPU support, again only
                            // with an internet connection. It runs alongside the device-specific
                            // SWLS query added above.
                            logger.Log(LogLevel.Info, "Device is installed");
                            if (_isInternetConnected)
                            {
                                logger.Log(LogLevel.Info, "Connected to internet");
                                //Make SWLS query to know if HPU is supported, if supported then PSDr cannot offer software update
                                deviceCommTasks.Add(Task.Run(() => GetSWLSDerivativesForHPU(), ct));
                            }
                        }

                        //If the Device is Karnak Device then query the IP address by parsing INF file and EWS Homepage
                        if (DeviceConnectionType.NETWORK == hpDevice.DeviceConnectionType || DeviceType.PageWide == hpDevice.DeviceType)
                        {
                            //Invoke this function asynchronously so that it wont hold the calling thread
                            deviceCommTasks.Add(Task.Run(() => UpdateIPforKarnakDevice(), ct));
                        }

                        //Query Device services if device installed or connection type is network
                        if (hpDevice.Installed || DeviceConnectionType.NETWORK == hpDevice.DeviceConnectionType)
                        {
                            // Printer services are queried for installed devices and for every
                            // network device. Network and PageWide devices have also been given
                            // the IP refresh task just above.
                            deviceCommTasks.Add(Task.Run(() => QueryPrinterServices(), ct));
                        }

                        // The selected device as it stands after GetDeviceDerivatives. Its
                        // ProductAudienceInfo is read on the thread pool below.
                        var device = _deviceManager.GetSelectedDevice;

                        //Query ink partial information only if device type is not large format.
                        var prodAujdience = await Task.Run(() => device.ProductAudienceInfo);

                        var audiInfo = prodAujdience;

                        // A GlobalDataHandler.PageCount of -1 suppresses the ink query, and so
                        // does an empty audience value or one equal to Large ignoring case.
                        // Example: page count 0 with audience "large" adds no ink task, while page
                        // count 0 with any other non-empty audience adds one.
                        int pageCount = GlobalDataHandler.PageCount;

                        if (-1 != pageCount && !string.IsNullOrEmpty(audiInfo)
                            && !string.Equals(audiInfo, "Large", StringComparison.CurrentCultureIgnoreCase))
                        {
                            deviceCommTasks.Add(Task.Run(() => GetInkPartialInformation(), ct));
                        }

                        if (DeviceType.PageWide == hpDevice.DeviceType || DeviceType.LargeFormat == hpDevice.DeviceType
                            || DeviceType.Printer == hpDevice.DeviceType || hpDevice.DeviceType == DeviceType.Inkjet)
                        {
                            // PageWide, LargeFormat, Printer and Inkjet devices use the advanced
                            // printer data query, which also stores the timestamp and model
                            // family. Every other type gets the warranty and CV1 query. Both write
                            // Warranty and CV1 into the selected device manager, and the step
                            // after UpdateResult reads those values.
                            logger.Log(LogLevel.Info, "Logging GetAdvancedPrinterData");
                            deviceCommTasks.Add(Task.Run(() => GetAdvancedPrinterData(hpDevice), ct));
                        }
                        else
                        {
                            logger.Log(LogLevel.Info, "Logging QueryEstimatedWarrentyAndCV1");
                            deviceCommTasks.Add(Task.Run(() => QueryEstimatedWarrentyAndCV1(hpDevice), ct));
                        }
                    }

                  // UpdateResult waits until every task has finished, whether it succeeded or not,
                  // while moving the progress bar. Task results are not inspected, so a failed
                  // query still leaves the status at DeviceConnected; only cancellation changes
                  // the outcome, through the exception.
                  deviceStatus = await UpdateResult(deviceCommTasks, progressPos, progress, hpDevice.DeviceConnectionType, ct);                  

                    // Sent the CV1 value irrespective of CV1 or value 
                    PostWarrantyStatusandCV1toPepto(_selectedDeviceManager.Warranty, _selectedDeviceManager.CV1, hpDevice.DeviceType);

                    //If UWP mode: Is Device Birds or AZNP - Get SLCValue from Server
                    if (_isInternetConnected && (DeviceType.PageWide == hpDevice.DeviceType))
                    {
                        // Runs synchronously after all queries have finished, and only for
                        // PageWide devices when the cached internet flag is set.
                        _selectedDeviceManager.GetSLCValueFromServer();
                    }

                    //This fix is for IXVEVO Macro Name GPD Issue on LF and SF Devices
                    HPMacroNameGPDIssueHandler objmacroGPD = new HPMacroNameGPDIssueHandler();
                    // HPMacroNameGPDIssueHandler runs for every connected device, whatever its
                    // type or internet state.
                    objmacroGPD.FindandFixHPMacroNameGPDIssueifExists();

                    //Skip Upload data to Pepto if OptIn Disallowed or No Internet Connection or Device is not supported 
                    if (GlobalDataHandler.AllowDataUpload && GlobalMethodHandler.IsInternetConnected() && IsDeviceSupportedForDataUpload())
                    {
                        //We need to post pepto after software updated with new keys
                        await Task.Run(() => PostToPepto());                        
                    }

                    //HP2 Customers ShouldUpdate Instant Ink
                    SetInstantInkSubscription();
                }
                else
                {
                    // The status stays DeviceNotConnected and no queries run. The device fields
                    // are still copied back after the try block.
                    logger.Log(LogLevel.Info, "Logging device connection failed");
                }
            }
            catch (OperationCanceledException)
            {
                // Raised by ThrowIfCancellationRequested in either wait loop, or by a task that
                // was cancelled before it started. It is reported as DeviceComunicationCancelled
                // rather than as a failure.
                deviceStatus = DeviceCommunicationStatus.DeviceComunicationCancelled;
            }
            catch (Exception)
            {
                // Every other exception becomes DeviceCommunicationFailed, including one rethrown
                // from IsConnected or from an awaited step. No details are logged here.
                deviceStatus = DeviceCommunicationStatus.DeviceCommunicationFailed;
            }
            finally
            {
                // Only the list reference is dropped. Queries still running after a cancellation
                // or failure are not stopped.
                deviceCommTasks = null;
            }

            //Copyback selected device parameters from SelectedDeviceManager
            SetHPDeviceAfterDeviceCommunication(hpDevice);
            // Reached on every outcome. hpDevice.DeviceType has just been overwritten from the
            // selected device, so _dev_class reflects the device manager's type rather than the
            // value the caller passed in.
            GlobalDataHandler.AddDataToLocalContext("_dev_class", GlobalDataHandler.GetDeviceClass(hpDevice.DeviceType));
            logger.Log(LogLevel.Info, "Logging DeviceCommunication::PerformDeviceCommunication, Device Type={0}",hpDevice.DeviceType);
            return deviceStatus;
        }

        /// <summary>
        /// Delegates the decision to RestoreFactoryDefaultsHelper. Any exception is logged at Info
        /// level and answered as false, so callers cannot tell a failure apart from a device that
        /// needs no reset.
        /// </summary>
        internal async Task<bool> IsDeviceNeededResetToFactoryDefault(HPDevice hpDevice)
        {
            bool isFactoryResetRequired = false;
            try
            {
                var helper = new RestoreFactoryDefaultsHelper();

                isFactoryResetRequired = await helper.IsDeviceRequiredResetFactoryDefaults(hpDevice);
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                logger.Log(LogLevel.Info, "Exception : {0}", error);
            }

            return isFactoryResetRequired;
        }
        /// <summary>
        /// Sets the hp device after device communication.
        /// </summary>
        /// <param name="hpDevice">The hp device.</param>
        private void SetHPDeviceAfterDeviceCommunication(HPDevice hpDevice)
        {
            // _deviceManager is null here only when the caller passed null to
            // PerformDeviceCommunication. In that case hpDevice keeps its own values.
            if (_deviceManager != null)
            {
                IDevice device = _deviceManager.GetSelectedDevice;
                // All four fields are overwritten without checks, so empty values on the selected
                // device replace whatever the caller had.
                hpDevice.DeviceType = device.DeviceType;
                hpDevice.ProductNumber = device.ProductNumber;
                hpDevice.SerilaNumber = device.SerialNumber;
                hpDevice.Connected = device.Connected;
            }
        }

        /// <summary>
        /// Updates the result.
        /// </summary>
        /// <param name="deviceCommTasks">The device comm tasks.</param>
        /// <param name="progressPos">The progress position.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="devConnType">Type of the dev conn.</param>
        /// <param name="ct">The ct.</param>
        /// <returns>Task&lt;DeviceCommunicationStatus&gt;.</returns>
        private async Task<DeviceCommunicationStatus> UpdateResult(List<Task<Boolean>> deviceCommTasks, int progressPos, IProgress<int> progress, DeviceConnectionType devConnType, CancellationToken ct)
        {
            //To set the default device status.
            DeviceCommunicationStatus deviceStatus = DeviceCommunicationStatus.DeviceConnected;

            // The status stays DeviceConnected throughout. The loop only waits, and cancellation
            // leaves as an exception. The body always runs at least once, so even an empty task
            // list costs one pause of one to eight seconds, depending on progressPos, before
            // returning.
            bool isAllTaskCompleted = false;

            //To verify all the operation are completed.
            while (!isAllTaskCompleted)
            {
                //To make responsive in the progress bar control.
                if (progressPos > 85 && progressPos < 95)
                {
                    // Between 86 and 94 the bar creeps forward one percent every two seconds.
                    progress.Report(++progressPos);
                    await Task.Delay(2000);
                }
                else if (progressPos >= 95 && progressPos < 99)
                {
                    // From 95 to 98 it slows to one percent every eight seconds. At 99 it stops
                    // moving while the remaining tasks finish.
                    progress.Report(++progressPos);
                    await Task.Delay(8000);
                }
                else if (progressPos == 99)
                {
                    await Task.Delay(2000);
                }
                else
                {
                    // Below 86, non-network connections advance eight percent per second and
                    // network connections two. Worked: starting at 5 over a non-network
                    // connection, the reports are 13, 21 and so on up to 85; 85 is still in this
                    // branch and gives 93. Then 94 and 95 follow at two seconds each, and 96 to 99
                    // at eight seconds each. Steps of eight from at most 85 reach no more than 93,
                    // so this branch cannot jump past 99.
                    if (devConnType != DeviceConnectionType.NETWORK)
                    {
                        progressPos += 6;
                    }

                    //To update the progress in UI.
                    progress.Report(progressPos += 2);

                    await Task.Delay(1000);
                }

                // Cancellation is checked after each pause, before completion is tested.
                ct.ThrowIfCancellationRequested();
                isAllTaskCompleted = true;
                // A task counts as done once IsCompleted is true, which also covers faulted and
                // cancelled tasks, so one failing query does not keep the loop waiting.
                foreach (Task<Boolean> devCommTask in deviceCommTasks)
                {
                    if (!devCommTask.IsCompleted && !devCommTask.IsFaulted)
                    {
                        isAllTaskCompleted = false;
                        break;
                    }
                }
            }

            //Return back the DeviceComunication status to PSDr.
            return deviceStatus;
        }

        /// <summary>
        /// Determines whether the specified selected device is connected.
        /// </summary>
        /// <param name="selectedDevice">The selected device.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public async Task<Boolean> IsConnected(HPDevice SelectedDevice)
        {
            // The first thread-pool step selects the device in the device manager, binds the
            // SelectedDeviceManager singleton to it and fills the print and scan patch lists. An
            // exception in this step propagates out of IsConnected, and PerformDeviceCommunication
            // reports it as a failure.
            await Task.Run(() =>
            {
                _deviceManager.SetSelectedDevice(SelectedDevice);
                _selectedDeviceManager = SelectedDeviceManager.Instance;
                _selectedDeviceManager.SelectedDevice = _deviceManager.GetSelectedDevice;

                //Updates the flag to indicate that a device has been selected
                GlobalDataHandler.IsDeviceSelected = true;

                // Cached here because PerformDeviceCommunication later reads _isInternetConnected
                // to decide which online lookups to start.
                _isInternetConnected = GlobalMethodHandler.IsInternetConnected();
                PatchManager objPatchManager = new PatchManager();
                // Filled through the ref parameter by GetDeviceSupportedPatches. The two global
                // lists below each receive what GetPatchesByType returns for the literal type name
                // Print or Scan.
                List<PatchInstaller> patchDetails = new List<PatchInstaller>();
                DeviceDetails deviceInfo = SelectedDeviceManager.Instance.GetSelectedDeviceDetails();
                // The system filter (OS, language, tool version) of the catalog fills
                // GlobalDataHandler.supportedPatchList, which the device filter below starts from.
                objPatchManager.GetSystemSupportedPatches(GlobalDataHandler.patchFilePath);
                objPatchManager.GetDeviceSupportedPatches(deviceInfo, GlobalDataHandler.patchFilePath,
                    GlobalDataHandler.supportedPatchList, ref patchDetails);
                GlobalDataHandler.printSupportedPatches = objPatchManager.GetPatchesByType(patchDetails, "Print");
                GlobalDataHandler.scanSupportedPatches = objPatchManager.GetPatchesByType(patchDetails, "Scan");
            });

            Boolean bDeviceConnected = false;
            DeviceConnectionType conType = DeviceConnectionType.UNKNOWN;

            //IXVEVO device parameter values.
            Boolean bWsdDevice = SelectedDevice.WsdDevice;
            conType = SelectedDevice.DeviceConnectionType;
            var device = _deviceManager.GetSelectedDevice;

            //If device is a LAN device
            if (DeviceConnectionType.NETWORK == conType)
            {
                //Find out the port name
                String port = device.Port;
                // The port name is classified into _nw_device_port before diagnosis. For network
                // devices it is classified again after a successful diagnosis.
                if (!string.IsNullOrEmpty(port))
                {
                    CheckPort(port);
                }
            }

            // WSD and USB devices normally skip diagnosis and rely on the HPDevice.Connected flag.
            // Diagnosis still runs for them when GlobalDataHandler.Restart is set or when
            // IsDeviceBirdsOrAZNP matches the PID. Network devices that are not WSD always fall
            // through to diagnosis.
            if (bWsdDevice == true || DeviceConnectionType.USB == conType)
            {
                if (GlobalDataHandler.Restart == false && !IsDeviceBirdsOrAZNP())
                {
                    if (SelectedDevice.Connected == true)
                    {
                        //Because of WSD port issue, diagnosis would fail, hence the device is taken as connected
                        bDeviceConnected = true;
                    }
                    else
                    {
                        bDeviceConnected = false;
                    }
                    // Early return: this path runs no diagnosis and no second port check.
                    return bDeviceConnected;
                }
                else
                {
                    //Don't break here, diagnosis will delete any DOT4 queue
                }
            }

                
            // The device counts as connected exactly when DiagnoseIssue for the connection issue
            // returns without throwing.
            await Task.Run(() =>
            {
                string diagnosis = string.Empty;
                // A new diagnostic object is created on every call here, separate from the shared
                // static hardware diagnostic.
                IPrintDiagnosticCore Diagnose = new PrintDiagnosticCoreClass();
                try
                {
                    Diagnose.DiagnoseIssue(device, eIssues.Issue_Connection);
                    bDeviceConnected = true;

                    // Check the port when the connection type is network
                    if (DeviceConnectionType.NETWORK == conType && !string.IsNullOrEmpty(device.Port))
                    {
                        CheckPort(device.Port);
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception means not connected, and bDeviceConnected keeps its false
                    // value.
                    diagnosis = GlobalMethodHandler.GetErrorCode(ex.Message);
                }
                finally
                {
                    Diagnose = null;
                }
            });
            return bDeviceConnected;
        }

        //*****************************************************************************************//
        //  CheckPort Method
        //
        //      Determine the port type and set the _GlobalDataHandler._nw_device_port value
        //
        //*****************************************************************************************//
        private async void CheckPort(string port)
        {
            // Classification order matters. A port containing wsd in all lower case or all upper
            // case wins even if it also holds an address; IPv4 is tested next, then IPv6; anything
            // else is stored as the raw port name. A mixed-case spelling such as Wsd does not
            // match the first test.
            await Task.Run(() =>
            {
                logger.Log(LogLevel.Info, port);
                // Check WSD port, i.e. a port path containing "WSD" or "wsd"
                if (port.Contains("wsd") || port.Contains("WSD"))
                {
                    logger.Log(LogLevel.Info, "The network device is WSD");
                    GlobalDataHandler.AddDataToLocalContext("_nw_device_port", "WSD");
                }
                else if (IsValidIPV4(port))
                {
                    logger.Log(LogLevel.Info, "The network device is IPV4");
                    GlobalDataHandler.AddDataToLocalContext("_nw_device_port", "IPV4");
                }
                else if (IsIpv6(port))
                {
                    logger.Log(LogLevel.Info, "The network device is IPV6");
                    GlobalDataHandler.AddDataToLocalContext("_nw_device_port", "IPV6");
                }
                else
                {
                    logger.Log(LogLevel.Info, "The network device Port is :{0}", port);

                    //Uses the port for the rest of the cases.
                    GlobalDataHandler.AddDataToLocalContext("_nw_device_port", port);
                }
            });
        }

        /// <summary>
        /// Determines whether the address is valid IPv4.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns><c>true</c> if the specified address is valid ip v4; otherwise, <c>false</c>.</returns>
        private bool IsValidIPV4(string address)
        {
            logger.Log(LogLevel.Info, "Validating IP Address:{0},", address);
            bool isValid = false;

            // Port names with underscores are split and each piece is tested on its own, and one
            // valid IPv4 piece is enough. The recursive call cannot recurse again, because the
            // pieces contain no underscore.
            if (address.Contains("_"))
            {
                string[] devicePort = address.Split(new char[] { '_' });
                foreach (string port in devicePort)
                {
                    if (IsValidIPV4(port))
                    {
                        return true;
                    }
                }
            }
            else
            {
                //Split address
                string[] addressParts = address.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                IPAddress ipv4;
                // IPAddress.TryParse on its own also accepts shortened forms with fewer
                // dot-separated parts, so the four-part check insists on the full dotted form.
                // Empty parts are removed before counting, so two dots in a row reduce the count
                // and make the test fail.
                if ((addressParts.Length == 4) && IPAddress.TryParse(address, out ipv4))
                {
                    isValid = true;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Determines whether the specified address is ipv6.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns><c>true</c> if the specified address is ipv6; otherwise, <c>false</c>.</returns>
        private bool IsIpv6(string address)
        {
            bool isValid = false;

            //Check whether the device poret has IPV6 address[2001:db8:1:240::1e7] or 2001:db8:1:240::1e7.
            if (address.Contains("[") || (address.Contains(":")))
            {
                //Split the port to obtain the valid IPV6.
                string[] ipaddressParts = address.Split(':');
                // Only the colon count decides, and exactly five colons means IPv6. Worked with
                // the example address in the comment above: splitting on ':' gives six parts, and
                // six minus one is five, so the result is true. An address with any other number
                // of colons returns false, and so does a bracket with no colon.
                if ((ipaddressParts.Length - 1) == 5)
                {
                    isValid = true;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Gets the derivatives.
        /// </summary>
        /// <param name="ldevice">The ldevice.</param>
        /// <returns>True is all operation are successful False: If operation are failed</returns>
        public async Task<bool> GetDeviceDerivatives(HPDevice hpDevice)
        {
            // Returns true only when GetDeviceDerivative completes without throwing. The
            // HPDevice's IpAddress is what is passed to it as the port.
            bool retValue = false;

            await Task.Run(() =>
            {

                var eConnectionType = hpDevice.DeviceConnectionType;
                try
                {
                    //Query DeviceId, Model and productNumber              
                    string port = hpDevice.IpAddress;
                    _deviceManager.GetSelectedDevice.GetDeviceDerivative(port);
                    retValue = true;
                }
                catch (Exception e)
                {
                    var deviceType = e.Message;
                }
            });
            return retValue;
        }

        /// <summary>
        /// Method to query the Device ID and update the Warranty State and CV1 values.
        /// </summary>
        /// <param name="lDevice">The l device.</param>
        /// <returns>Task&lt;Boolean&gt;.</returns>
        public async Task<Boolean> QueryEstimatedWarrentyAndCV1(HPDevice hpDevice)
        {
            Boolean retValue = false;
            string warranty = "", cv1 = "";
            await Task.Run(() =>
            {
                if (_hardwareDiagnose == null)
                {
                    _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                }
                IPrinterData PrinterData = new PrinterDataClass();

                try
                {
                    var device = _deviceManager.GetSelectedDevice;

                    // Printer devices ask for warranty and CV1 together, and other types ask for
                    // warranty only. PrinterCV1 is still read from whatever object the call
                    // returns.
                    if (hpDevice.DeviceType == HPDiagnosticCoreLib.DeviceType.Printer)
                    {
                        PrinterData = _hardwareDiagnose.GetAdvancedPrinterData(device, AdvInfoActionType.AdvInfo_WarrantyAndCV1);
                    }
                    else
                    {
                        PrinterData = _hardwareDiagnose.GetAdvancedPrinterData(device, AdvInfoActionType.AdvInfo_Warranty);
                    }
                    
                    if (null != PrinterData)
                    {
                        warranty = PrinterData.EstWarrantyStatus;
                        cv1 = PrinterData.PrinterCV1;
                    }

                    // Success means only that no exception was thrown, even if the call returned
                    // null.
                    retValue = true;
                }
                catch (Exception)
                {
                    retValue = false;
                }
                finally
                {
                    PrinterData = null;
                }
            });

            // Written after the thread-pool work and outside the try, so empty strings are stored
            // when the query threw or returned null.
            _selectedDeviceManager.SetWarranty(warranty);
            _selectedDeviceManager.SetCV1(cv1);
            return retValue;
        }

        /// <summary>
        /// Gets the SWLS derivatives.
        /// </summary>
        /// <param name="ldevice">The ldevice.</param>
        /// <returns>True is all operation are successful False: If operation are failed</returns>
        public async Task<bool> GetSWLSDerivatives(HPDevice hpDevice)
        {
            logger.Log(LogLevel.Info, "Working on SWLS query");
            Boolean retValue = false;

            var ldevice = _deviceManager.GetSelectedDevice;

            // Scanjet devices skip the lookup entirely and report success, leaving the SWLS
            // support flag unchanged.
            if (hpDevice.DeviceType == DeviceType.Scanjet)
            {
                logger.Log(LogLevel.Info, "Device type is scanjet");
                return true;
            }
            var conType = hpDevice.DeviceConnectionType;
            //Get device PID
            String PID = ldevice.PID;
            String ProductNumber = ldevice.ProductNumber;

            logger.Log(LogLevel.Info, "Logging SWLSDerivatives, Device PID={0}, Device ProductNumber={1}, Device ConnectionType={2}", PID, ProductNumber, conType);

            // Product numbers longer than eight characters are discarded, so the query relies on
            // the PID instead. Example: an eight-character number is kept, and a nine-character
            // one becomes empty. This runs before the try, so an exception here faults the task
            // instead of being logged.
            if (8 < ProductNumber.Length)
            {
                ProductNumber = string.Empty;
            }

            try
            {
                var swlsQueryHelper = new SWLSQueryHelper();

                //Query SWLS file with available PID only and update SWLS suppoted status and SWLS Solution and function type values
                if ((4 == PID.Length) || (string.Empty != ProductNumber))
                {
                    logger.Log(LogLevel.Info, "Query using ProductNo or PID");

                    //For some Birds/AZNP device, only productNumber works but not PID, hence supplying only PrN
                    if (IsDeviceBirdsOrAZNP() && (string.Empty != ProductNumber))
                    {
                        logger.Log(LogLevel.Info, "Reassigning device PID to empty");
                        PID = string.Empty;
                    }

                    await Task.Run(() =>
                    {
                        try
                        {
                            string swlsUrl = swlsQueryHelper.GetSWLSURL(PID, ProductNumber, string.Empty);
                            logger.Log(LogLevel.Info, "Logging SWLSDerivatives, SWLSURL={0}", swlsUrl);


                            // The URL and the outcome are recorded only when
                            // GlobalDataHandler.bAcceptAllData is set. Each attempt records under
                            // the same keys as the others.
                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToDictionary("software_lookup_service_url", swlsUrl);

                            // retValue becomes true only after QuerySWLS returns without throwing.
                            ldevice.QuerySWLS(swlsUrl);
                            retValue = true;

                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToDictionary("software_lookup_service_download_result", SWLS_Status.success.ToString());

                        }
                        catch (Exception ex)
                        {
                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToDictionary("software_lookup_service_download_result", SWLS_Status.failure.ToString());

                            retValue = false;
                        }
                    });
                }

                // A second query by model name runs only for network devices whose
                // SWLSFunctionType is still empty, either after the first attempt or because no
                // first attempt was possible. retValue then reflects the last query attempted.
                if ((string.Empty == ldevice.SWLSFunctionType) && (DeviceConnectionType.NETWORK == conType))
                {
                    logger.Log(LogLevel.Info, "SWLS query using modelName");
                    //In case of more specific need, query SWLS file with available ModelName
                    await Task.Run(() =>
                    {
                        try
                        {
                            // SWLSQueryHelper picks the model name from the device's model name,
                            // the HPDevice model name and its friendly name. The PID is still
                            // passed, possibly blanked above.
                            string modelname = swlsQueryHelper.GetModelNameForSWLSQuery(ldevice.DeviceModelName, hpDevice.ModelName, hpDevice.FriendlyName);
                            string swlsUrl = swlsQueryHelper.GetSWLSURL(PID, string.Empty, modelname);
                            logger.Log(LogLevel.Info, "Logging SWLSDerivatives, Device ModelName={0}, Device SWLSURL={1}", modelname, swlsUrl);

                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToDictionary("software_lookup_service_url", swlsUrl);

                            ldevice.QuerySWLS(swlsUrl);
                            retValue = true;

                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToDictionary("software_lookup_service_download_result", SWLS_Status.success.ToString());

                        }
                        catch (Exception ex)
                        {
                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToDictionary("software_lookup_service_download_result", SWLS_Status.failure.ToString());

                            retValue = false;
                        }
                    });
                }

                //Check SWLS Support here and update accordingly
                Boolean SWLSSupport = false;

                // Support requires a non-empty solution type that is not exactly NOT SUPPORTED,
                // compared case-sensitively. SetHasSWLSSupport is called only in the supported
                // case, so an earlier true is never reset by this method.
                if (((string.Empty != ldevice.SWLSSolutionType))
                && (!string.Equals(ldevice.SWLSSolutionType, "NOT SUPPORTED"))
                )
                {
                    SWLSSupport = true;
                    logger.Log(LogLevel.Info, "Logging SWLSDerivatives, SWLSSupport={0}, Device SWLSSolutionType={1}", SWLSSupport, ldevice.SWLSSolutionType);
                    _selectedDeviceManager.SetHasSWLSSupport(SWLSSupport);

                    if (GlobalDataHandler.bAcceptAllData)
                    {
                        GlobalDataHandler.AddDataToDictionary("software_lookup_service_supported", SWLS_Supported.yes.ToString());
                        // Function and solution types are lowercased before they are recorded.
                        GlobalDataHandler.AddDataToDictionary("software_lookup_service_function_type", ldevice.SWLSFunctionType.ToLower());
                        GlobalDataHandler.AddDataToDictionary("software_lookup_service_solution_type", ldevice.SWLSSolutionType.ToLower());
                    }
                }
                else //No SWLS support
                {
                    if (GlobalDataHandler.bAcceptAllData)
                        GlobalDataHandler.AddDataToDictionary("software_lookup_service_supported", SWLS_Supported.no.ToString());

                    logger.Log(LogLevel.Info, "No SWLS Support");
                }
            }
            catch (Exception ex)
            {

                // A failure in the helper or in the support evaluation is recorded as a download
                // failure. retValue keeps whatever the last query set.
                if (GlobalDataHandler.bAcceptAllData)
                    GlobalDataHandler.AddDataToDictionary("software_lookup_service_download_result", SWLS_Status.failure.ToString());

                logger.Log(LogLevel.Info, "Logging SWLSDerivatives exception occured");
            }
            
            return retValue;
        }

        //*****************************************************************************************//
        //  GetPDSDerivatives Method
        //
        //      Query PDS file for available filtering  device type,serial number or ModelName
        //      update PDSName.
        //*****************************************************************************************//
        public async Task<bool> GetPDSDerivatives(HPDevice hpDevice)
        {
            bool retValue = false;
            var ldevice = _deviceManager.GetSelectedDevice;
            PDSQueryHelper pdsQueryHelper = new PDSQueryHelper();
            String LanguageCode = GlobalDataHandler.LanguageCode;
            // The country code is lowercased here. The region code substituted for Arabic below is
            // used exactly as given.
            String CountryCode = GlobalDataHandler.CountryCode.ToLower();
            String RegionCode = string.Empty;

            // For Arabic, a non-empty GlobalDataHandler.RegionCode replaces the country code.
            if (string.Equals(LanguageCode, "ar", StringComparison.CurrentCultureIgnoreCase))
            {
                RegionCode = GlobalDataHandler.RegionCode;
                if (string.Empty != RegionCode)
                {
                    CountryCode = RegionCode;
                }
            }

            // If either code is empty, both fall back together to en and us, so a lone language is
            // never paired with the default country.
            if ((string.Empty == LanguageCode) || (string.Empty == CountryCode))
            {
                LanguageCode = "en";
                CountryCode = "us";
            }

            //Try with productNumber
            string productNumber = ldevice.ProductNumber;

            // Only product numbers of 6 to 10 characters are used. Example: a length of 5 or 11 is
            // cleared, so the product-number query is skipped and the serial-number step below
            // takes over.
            if ((productNumber.Length > 10) || (productNumber.Length < 6))
            {
                productNumber = string.Empty;
            }

            String PDSURL = string.Empty;
            string deviceParam = string.Empty;

            if (string.Empty != productNumber)
            {
                deviceParam = "Product Number";

                await Task.Run(() =>
                {
                    try
                    {
                        PDSURL = pdsQueryHelper.GetPDSUrl(LanguageCode, CountryCode, string.Empty, productNumber, string.Empty);
                        logger.Log(LogLevel.Info, "Logging PDSDerivatives using Product Number, languageCode={0}, CountryCode={1}, ProductNumber={2}, PDSURL={3}",
                            LanguageCode, CountryCode, productNumber, PDSURL);

                        ldevice.QueryPDS(PDSURL);
                        retValue = true;
                    }
                    catch (Exception pdsQueryFailed)
                    {
                        logger.Log(LogLevel.Info, "Logging PDSDerivatives exception occured");
                        retValue = false;
                    }
                });
            }

            //If Product Name is not populated then query by Serial number
            if (ldevice.ProductNameOIDbyPDS.Length < 6)
            {
                // A product name shorter than six characters after the first query counts as not
                // found, so the serial number is tried next. A serial that PDSQueryHelper rejects
                // skips this query and leaves retValue unchanged.
                await Task.Run(() =>
                {
                    string SerialNumber = ldevice.SerialNumber;

                    if (pdsQueryHelper.IsValidSerialNumber(SerialNumber))
                    {
                        deviceParam = "Serial Number";
                        try
                        {
                            PDSURL = pdsQueryHelper.GetPDSUrl(LanguageCode, CountryCode, string.Empty, string.Empty, SerialNumber);
                            logger.Log(LogLevel.Info, "Logging PDSDerivatives using Serial Number, languageCode={0}, CountryCode={1}, SerialNumber={2}, PDSURL={3}",
                                LanguageCode, CountryCode, SerialNumber, PDSURL);

                            ldevice.QueryPDS(PDSURL);
                            retValue = true;
                        }
                        catch (Exception pdsQueryFailed)
                        {
                            retValue = false;
                            logger.Log(LogLevel.Info, "Logging PDSDerivatives exception occured");
                        }
                    }
                });
            }

            //If Product Name is not populated after serial number, then query by Model Name
            if (ldevice.ProductNameOIDbyPDS.Length < 6)
            {
                // The model-name query runs when the product name is still shorter than six
                // characters after both earlier steps, whether or not those steps actually
                // queried.
                await Task.Run(() =>
                {
                    try
                    {
                        // Falls back through the device model name, the SWLS model name, the
                        // HPDevice friendly name and finally the HPDevice model name, taking the
                        // first non-empty one.
                        string modelName = ldevice.DeviceModelName;

                        //Make sure modelname is not null
                        if (modelName == string.Empty)
                            modelName = ldevice.SWLSModelName;
                        if (modelName == string.Empty)
                        {
                            modelName = hpDevice.FriendlyName;
                            if (modelName == string.Empty)
                                modelName = hpDevice.ModelName;
                        }

                        string droppedPIDPart = ldevice.PID;
                        // A non-empty name mapped from the PID overrides the chosen model name,
                        // and the product-name mapping is then applied to the result. When a
                        // helper returns empty, the name is left unchanged.
                        string modelNameTemp = pdsQueryHelper.GetDeviceNameFromPIDForSpecialDevices(droppedPIDPart);

                        if (string.Empty != modelNameTemp)
                        {
                            modelName = modelNameTemp;
                        }

                        modelNameTemp = pdsQueryHelper.GetDeviceNameFromProductName(modelName);
                        if (string.Empty != modelNameTemp)
                        {
                            modelName = modelNameTemp;
                        }
                        deviceParam = "Device Name";
                        PDSURL = pdsQueryHelper.GetPDSUrl(LanguageCode, CountryCode, modelName, string.Empty, string.Empty);
                        logger.Log(LogLevel.Info, "Logging PDSDerivatives using Device Name, languageCode={0}, CountryCode={1}, SerialNumber={2}, PDSURL={3}",
                            LanguageCode, CountryCode, modelName, PDSURL);

                        ldevice.QueryPDS(PDSURL);
                        retValue = true;
                    }
                    catch (Exception pdsQueryFailed)
                    {
                        logger.Log(LogLevel.Info, "Logging PDSDerivatives exception occured");
                        retValue = false;
                    }
                });
            }

            // retValue reflects only the last query attempted, not whether a product name was
            // actually found.
            return retValue;
        }

        /// <summary>
        /// Gets the SWLS derivatives for HPU.
        /// </summary>
        /// <returns>True is all operation are successful False: If operation are failed</returns>
        public async Task<Boolean> GetSWLSDerivativesForHPU()
        {
            // The URL comes from SWLSQueryHelper without any device identifiers. Success means
            // QuerySWLSForHPU returned without throwing.
            Boolean retVal = false;

            await Task.Run(() =>
            {
                try
                {
                    var swlsQueryHelper = new SWLSQueryHelper();
                    string swlsUrl = swlsQueryHelper.GetHpuSWLSUrl();

                    logger.Log(LogLevel.Info, "Logging SWLSDerivativesForHPU URL={0}", swlsUrl);

                    if (GlobalDataHandler.bAcceptAllData)
                        GlobalDataHandler.AddDataToDictionary("software_lookup_service_url", swlsUrl);

                    _deviceManager.GetSelectedDevice.QuerySWLSForHPU(swlsUrl);
                    retVal = true;

                    if (GlobalDataHandler.bAcceptAllData)
                        GlobalDataHandler.AddDataToDictionary("software_lookup_service_download_result", SWLS_Status.success.ToString());
                }
                catch (Exception swlsQueryFailed)
                {
                    if (GlobalDataHandler.bAcceptAllData)
                        GlobalDataHandler.AddDataToDictionary("software_lookup_service_download_result", SWLS_Status.failure.ToString());

                    logger.Log(LogLevel.Info, "Logging SWLSDerivativesForHPU exception occured");
                }
            });
            return retVal;
        }

        /// <summary>
        /// Queries the printer services.
        /// </summary>
        /// <param name="ldevice">The ldevice.</param>
        /// <returns>True is all operation are successful False: If operation are failed</returns>
        public async Task<Boolean> QueryPrinterServices()
        {
            // True only when services were returned. A null result or an exception leaves the
            // services already stored in SelectedDeviceManager unchanged.
            Boolean retValue = false;
            await Task.Run(() =>
            {
                try
                {
                    if (_hardwareDiagnose == null)
                    {
                        _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                    }
                    IPrinterService PrinterServices = _hardwareDiagnose.GetPrinterServices(_deviceManager.GetSelectedDevice);
                    if (null != PrinterServices)
                    {
                        _selectedDeviceManager.SetPrinterServices(PrinterServices);
                        retValue = true;
                    }
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    retValue = false;
                }
            });
            return retValue;
        }

        /// <summary>
        /// Query Marking Agent Data / Ink Information
        /// </summary>
        /// <returns></returns>
        public async Task<Boolean> GetInkPartialInformation()
        {
            // Requests marking-agent data with GMRP_MA. A null result or an exception leaves the
            // stored PenCollection as it was and returns false.
            Boolean retValue = false;
            await Task.Run(() =>
            {
                try
                {
                    if (_hardwareDiagnose == null)
                    {
                        _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                    }
                    IPenInfoCollection PenInfoCollection = _hardwareDiagnose.GetMarkingAgentInfo(_deviceManager.GetSelectedDevice, PenInfoActionType.GMRP_MA);

                    if (null != PenInfoCollection)
                    {
                        _selectedDeviceManager.PenCollection = PenInfoCollection;
                        retValue = true;
                    }
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    retValue = false;
                }
            });
            return retValue;
        }

        /// <summary>
        /// Queries the advanced printer data.
        /// </summary>
        /// <param name="ldevice">The ldevice.</param>
        /// <returns>True is all operation are successful False: If operation are failed</returns>
        public async Task<Boolean> GetAdvancedPrinterData(HPDevice hpDevice)
        {
            Boolean retValue = false;
            string warranty = "", cv1 = "",TimeStamp = "",MakeAndModelFamily="";
            await Task.Run(() =>
            {
                if (_hardwareDiagnose == null)
                {
                    _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                }
                IPrinterData PrinterData = new PrinterDataClass();
                try
                {
                    var ldevice = _deviceManager.GetSelectedDevice;
                    PrinterData = _hardwareDiagnose.GetAdvancedPrinterData(ldevice, AdvInfoActionType.AdvInfo_AdvancedPrinterData);
                    // Stored before the null check, so a null result replaces any earlier
                    // PrinterData with null.
                    _selectedDeviceManager.PrinterData = PrinterData;
                    if (null != PrinterData)
                    {
                        warranty = PrinterData.EstWarrantyStatus;
                        cv1 = PrinterData.PrinterCV1;
                        TimeStamp = PrinterData.TimeStamp;
                        MakeAndModelFamily = PrinterData.MakeAndModelFamily;
                    }
                    retValue = true;
                }
                catch (Exception)
                {
                    retValue = false;
                }
                finally
                {
                    PrinterData = null;
                }
            });

            // All four values are written even when the query failed, as empty strings.
            // GetFormattedCurrentTime later reads the stored timestamp, so an empty one there
            // makes the clock update a no-op.
            _selectedDeviceManager.SetWarranty(warranty);
            _selectedDeviceManager.SetCV1(cv1);
            _selectedDeviceManager.SetTimeStamp(TimeStamp);
            _selectedDeviceManager.SetDevcieMakeAndModelFamily(MakeAndModelFamily);
            logger.Log(LogLevel.Info, "MakeAndModelFamily:{0}", MakeAndModelFamily);
            return retValue;
        }

        /// <summary>
        /// Updates the ip forkarnak device.
        /// </summary>
        public async Task<bool> UpdateIPforKarnakDevice()
        {
            bool retValue = false;
            string strSerial = string.Empty;
            string strIP = string.Empty;
            string strDriver = string.Empty;
            string strModel = string.Empty;


            strIP = _selectedDeviceManager.SelectedDevice.INFFile;

            // Serial, IP, driver and model are read from the selected device and passed by
            // reference, so UpdateIPForKarnakDevice can hand back new values in them. Only its
            // boolean reaches the caller.
            await Task.Run(() =>
            {
                var device = _deviceManager.GetSelectedDevice;
                strSerial = _selectedDeviceManager.SelectedDevice.SerialNumber;
                strIP = _selectedDeviceManager.SelectedDevice.IPAddress;
                strDriver = _selectedDeviceManager.SelectedDevice.Driver;
                strModel = _selectedDeviceManager.SelectedDevice.ModelName;
                retValue = _selectedDeviceManager.UpdateIPForKarnakDevice(ref strSerial, ref strIP, ref strDriver, ref strModel);
            });
            return retValue;
        }

        /// <summary>
        /// To verify whether current used in Device support Data upload
        /// </summary>
        /// <returns></returns>
        private bool IsDeviceSupportedForDataUpload()
        {
            bool bAuthorized = false;

            DeviceType deviceType = _selectedDeviceManager.SelectedDevice.DeviceType;

            // LEDM support alone allows the upload. Otherwise only NPI and Printer types qualify,
            // and only when device status is supported.
            if (_selectedDeviceManager.IsLEDMSupported())        //LEDM Device
            {
                bAuthorized = true;
            }
            else if (DeviceType.NPI == deviceType || DeviceType.Printer == deviceType)
            {
                if (_selectedDeviceManager.IsDeviceStatusSupported())     //EWS Device
                {
                    bAuthorized = true;
                }
            }
            return bAuthorized;
        }

        /// <summary>
        /// Checks whether the device time is older than a week and needs to be updated.
        /// </summary>
        /// <returns></returns>
        private bool IsDeviceRequiredTimeStampUpdate()
        {
            bool isTimeUpdateRequired = false;
            bool fax_supported = false;
            bool isDeviceGen2 = false;
            bool TimeOutOfDate = false;
            try
            {
                logger.Log(LogLevel.Info, "Logging DeviceCommunication::IsDeviceRequiredTimeStampUpdate()");
                fax_supported = _selectedDeviceManager.IsFaxSupported();
                isDeviceGen2 = _selectedDeviceManager.IsDeviceGen2();
                logger.Log(LogLevel.Info, "Device has Fax={0} Device Gen2= {1}", fax_supported, isDeviceGen2);

                TimeOutOfDate = false;
                // A clock update is considered only for Gen2 devices without fax, and only when
                // the printer time is more than a week old. Example: a Gen2 device with fax
                // returns false without asking for the printer time.
                if (!fax_supported && isDeviceGen2)
                {
                    TimeOutOfDate = _selectedDeviceManager.IsPrinterTimeOlderthanAWeek();
                    logger.Log(LogLevel.Info, "Device DateTime Week Older");

                    if (TimeOutOfDate)
                    {
                        isTimeUpdateRequired = true;
                        logger.Log(LogLevel.Info, "Device required Time Update");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception answers false. The flags gathered before the throw are still
                // recorded below.
                string temp = ex.Message;
                isTimeUpdateRequired = false;
            }

            // Recorded outside the try, so a flag whose step threw or was never reached is
            // recorded as false.
            if (GlobalDataHandler.bAcceptAllData)
            {
                GlobalDataHandler.AddDataToLocalContext("_device_fax_supported", fax_supported.ToString());
                GlobalDataHandler.AddDataToLocalContext("_device_Gen2", isDeviceGen2.ToString());
                GlobalDataHandler.AddDataToLocalContext("_time_stamp_out_of_date", TimeOutOfDate.ToString());
            }
            return isTimeUpdateRequired;
        }

        /// <summary>
        /// Format the use time into string to push it to the printer.
        /// </summary>
        /// <returns>The formatted use time as a string</returns>
        private string GetFormattedCurrentTime()
        {
            string formattedDateTime = string.Empty;
            try
            {
                logger.Log(LogLevel.Info, "Logging DeviceCommunication::GetFormattedCurrentTime()");
                string TimeStamp = _selectedDeviceManager.TimeStamp;
                // Without a stored device timestamp the result is empty, and InstallFixes then
                // skips the clock write.
                if (!string.IsNullOrEmpty(TimeStamp))
                {
                    // 2015-12-10 13:49:54
                    string[] dateSplit = (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Split('-');
                    // The PC clock is formatted as yyyy-MM-dd HH:mm:ss and split three ways.
                    // Splitting on '-' gives year, month and "dd HH:mm:ss"; splitting that on ' '
                    // gives day and time; splitting the time on ':' gives hour, minute and second.
                    string[] time = dateSplit[2].Split(' ');
                    string[] timeSplit = time[1].Split(':');

                    // 2016-06-01T15:43:55+05:30
                    // Ignore the Seconds and fractions.
                    // Check whether Time zone is + and UTC to Choose the Split character.
                    string[] ffd = TimeStamp.Split('T');
                    // Only the device's UTC offset is kept, and its date, time and fractions are
                    // dropped. Example: a device stamp ending in +05:30 splits on 'T', its time
                    // part then splits on '+', and zone[1] is 05:30; a '-' offset is split on '-'
                    // instead. A stamp without 'T' throws here, and the method returns empty.
                    string[] zone = (ffd[1].Contains("+")) ? ffd[1].Split('+') : ffd[1].Split('-');

                    // Example: with a +05:30 device offset the result is the PC's
                    // yyyy-MM-ddTHH:mm:ss followed by +05:30. A device time part with neither
                    // sign, such as one ending in Z, reaches the last branch, which never touches
                    // zone[1].
                    if (ffd[1].Contains("+"))
                    {
                        formattedDateTime = (dateSplit[0] + "-" +
                            dateSplit[1] + "-" +
                            time[0] + "T" +
                            timeSplit[0] + ":" +
                            timeSplit[1] + ":" +
                            timeSplit[2] + "+" +
                            zone[1]);
                    }
                    else if (ffd[1].Contains("-"))
                    {
                        formattedDateTime = (dateSplit[0] + "-" +
                            dateSplit[1] + "-" +
                            time[0] + "T" +
                            timeSplit[0] + ":" +
                            timeSplit[1] + ":" +
                            timeSplit[2] + "-" +
                            zone[1]);
                    }
                    else
                    {
                        // Neither sign is present, so the PC time is sent without an offset.
                        formattedDateTime = (dateSplit[0] + "-" +
                            dateSplit[1] + "-" +
                            time[0] + "T" +
                            timeSplit[0] + ":" +
                            timeSplit[1] + ":" +
                            timeSplit[2]);
                    }

                    logger.Log(LogLevel.Info, "Formatted Time= {0}", formattedDateTime);
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                formattedDateTime = string.Empty;
            }

            return formattedDateTime;
        }

        public void SetSelectedDeviceParamtersforHPPlusUsersSkipFactoryReset(IDeviceManager discoveryManager)
        {
            try
            {
                // Sets the same bindings that PerformDeviceCommunication and IsConnected set,
                // without the connection test or the patch lookup, so the query methods can be
                // used on their own. An exception is logged and can leave the fields partly set.
                _deviceManager = discoveryManager;
                _selectedDeviceManager = SelectedDeviceManager.Instance;
                _selectedDeviceManager.SelectedDevice = _deviceManager.GetSelectedDevice;
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                logger.Log(LogLevel.Info, "Exception : {0}", error);
            }
        }

        /// <summary>
        /// Method to download the fixes from the server and prepare the fix list to each and every device.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetFixesToApplyAfterDownloadParseXML()
        {
            bool result = false,_downloadCompleted = false;

            try
            {
                string filelocation = string.Empty;

                //Implemented to get the Local XML file, when Tool is in the LocalTesting sample is kept in the C:\PSDrSoftwareFix.xml
                if (GlobalDataHandler.bTestOthers)
                {
                    // Test mode reads a fixed local file. result becomes true as soon as the file
                    // exists, without checking its content.
                    logger.Log(LogLevel.Info, "Using Local XML for PSDrSoftwareFix");
                    filelocation = "C:/PSDrSoftwareFix.xml";
                    if (!System.IO.File.Exists(filelocation))
                    {
                        logger.Log(LogLevel.Info, "Local XML for PSDrSoftwareFix NOT Found");
                        // Returning here leaves GlobalDataHandler.psdrFixList unchanged.
                        return result;
                    }
                    result = true;
                }
                else
                {
                    logger.Log(LogLevel.Info, "Using FTP XML for PSDrSoftwareFix");
                    string downloadURL = String.Empty;
                    // Constants.HPPSDR_FIX_LINK has to be an absolute URI, or the Uri constructor
                    // throws and the method returns false without touching the fix list.
                    Uri uri = new Uri(Constants.HPPSDR_FIX_LINK);
                    string location = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    logger.Log(LogLevel.Info, "Download Path :{0}", location);
                    filelocation = location + "\\PSDrSoftwareFix.xml";

                    //Download PSDrSoftwareFix.xml file 
                    using (var webclient = new WebClient())
                    {
                        // The handler is attached before the download starts, so a download that
                        // ends at once still completes the wait below.
                        webclient.DownloadFileCompleted += new AsyncCompletedEventHandler(
                         delegate (object sender, AsyncCompletedEventArgs args)
                         {
                             try
                             {
                                 // Only a completion without an error sets result. The completed
                                 // flag is raised in every case, so the wait loop below always
                                 // ends.
                                 if (args.Error == null)
                                 {
                                     result = true;
                                 }

                                 _downloadCompleted = true;
                             }
                             catch (Exception)
                             {
                                 result = false;
                                 _downloadCompleted = true;
                             }
                         });
                        webclient.DownloadFileAsync(uri, filelocation);

                        // Polls once a second until the completion handler sets the flag. After
                        // the wait, the fix list is rebuilt from whatever file sits at that path,
                        // even when the download reported an error; GetPSDrFixList returns an
                        // empty list when the file cannot be loaded.
                        while (!_downloadCompleted)
                        {
                            await Task.Delay(1000);
                        }
                    }
                }

                //To prepare the list of Fixes to apply on the devices.
                GlobalDataHandler.psdrFixList = GetPSDrFixList(filelocation);

            }
            catch (Exception ex)
            {
                string error = ex.Message;
                result = false;
            }

            return result;
        }

        //To find the Fixes in the XML and to create the List.
        public List<PSDrFix> GetPSDrFixList(string filelocation)
        {
            List<PSDrFix> result = new List<PSDrFix>();

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the loader does not fetch external DTDs or entities referenced
                // by the file.
                doc.XmlResolver = null;
                doc.Load(filelocation);
                // Absolute path: only Fix elements directly under a PSDrSoftwareFix root element
                // are read.
                XmlNodeList nodes = doc.DocumentElement.SelectNodes("/PSDrSoftwareFix/Fix");

                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        PSDrFix fixproperty = new PSDrFix();
                        // A Fix without an Enabled child or a Name attribute throws here. The
                        // catch ends the loop, so the list holds only the fixes read before that
                        // element.
                        fixproperty.Enabled = node.SelectSingleNode("Enabled").InnerText;
                        fixproperty.FixName = node.Attributes["Name"].Value;

                        // Only the exact text True enables a fix, so true or TRUE are skipped.
                        if (fixproperty.Enabled == "True")
                            result.Add(fixproperty);
                    }
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// This function is used to update the device date and time information.
        /// </summary>
        /// <param name="strCurrentTime">The string current time.</param>
        private void UpdateDeviceTimeStamp(string strCurrentTime)
        {
            logger.Log(LogLevel.Info, "Logging DeviceCommunication::UpdateDeviceTimeStamp()");
            bool bSuccess = false;
            try
            {
                var device = _deviceManager.GetSelectedDevice;

                if (_hardwareDiagnose == null)
                {
                    _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                }

                // Writes a ProductConfigDyn document whose only setting is a TimeStamp element
                // holding strCurrentTime. bSuccess reports the outcome of SetDeviceXml.
                _hardwareDiagnose.SetDeviceXml("/DevMgmt/ProductConfigDyn.xml", device, "<prdcfgdyn2:ProductConfigDyn xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:dd=\"http://www.hp.com/schemas/imaging/con/dictionaries/1.0/\"   xmlns:prdcfgdyn2=\"http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2009/03/16\" xmlns:prdcfgdyn=\"http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2007/11/05\"   xsi:schemaLocation=\"http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2009/03/16  ../schemas/ledm2/ProductConfigDyn.xsd    http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2007/11/05 ../schemas/ProductConfigDyn.xsd  http://www.hp.com/schemas/imaging/con/dictionaries/1.0/  ../schemas/dd/DataDictionaryMasterLEDM.xsd\">\r\n" +
                    "<prdcfgdyn2:ProductSettings><dd:TimeStamp>" + strCurrentTime + "</dd:TimeStamp>\n" +
                    "</prdcfgdyn2:ProductSettings>\r\n" +
                    "</prdcfgdyn2:ProductConfigDyn>", out bSuccess, string.Empty, string.Empty);

                // On this path the status is recorded regardless of
                // GlobalDataHandler.bAcceptAllData. In the catch below it is recorded only when
                // that flag is set.
                if (bSuccess)
                {
                    GlobalDataHandler.AddDataToLocalContext("_time_stamp_update_status", "Success");
                }
                else
                {
                    GlobalDataHandler.AddDataToLocalContext("_time_stamp_update_status", "Failed");
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;

                if (!bSuccess)
                {
                    if (GlobalDataHandler.bAcceptAllData)
                        GlobalDataHandler.AddDataToLocalContext("_time_stamp_update_status", "Failed");
                }
            }
        }

        /// <summary>
        /// perform data upload to Pepto
        /// </summary>
        /// <returns></returns>
        private async Task<bool> PostToPepto()
        {
            // Reports true unless a step throws. Because TrackLEDMDetails is inside the same try,
            // one failed read skips the whole upload.
            bool retValue = true;
            var device = _deviceManager.GetSelectedDevice;
            string XMLcontent = string.Empty;

            // Initialize Dictionary
            _DevUsageLedmDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            await Task.Run(() =>
            {
                try
                {
                    if (_hardwareDiagnose == null)
                    {
                        _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                    }

                    //fetch data from Device and add to dictionary.
                    _hardwareDiagnose.GetDeviceXml("/DevMgmt/ProductConfigDyn.xml", device, out XMLcontent);
                    // ParseProductInfo adds the schema and the parsed product fields before the
                    // raw document goes in. If the document does not parse, those keys are simply
                    // missing.
                    ParseProductInfo(XMLcontent);                //Capability information for Product Model Name retrieval
                    _DevUsageLedmDict.Add("dev_ledm_productconfigdyn", XMLcontent);
                    // Each document is stored together with its SHA1 digest from
                    // GlobalMethodHandler, under the same key with a _sha1 suffix.
                    _DevUsageLedmDict.Add("dev_ledm_productconfigdyn_sha1", GlobalMethodHandler.SHA1Encryption(XMLcontent));

                    // Usage, consumable and log documents are read only when
                    // GlobalDataHandler.bAcceptAllData is set. XMLcontent is reused for each read.
                    if (GlobalDataHandler.bAcceptAllData)
                    {
                        _hardwareDiagnose.GetDeviceXml("/DevMgmt/ProductUsageDyn.xml", device, out XMLcontent);
                        _DevUsageLedmDict.Add("dev_ledm_productusagedyn", XMLcontent);
                        _DevUsageLedmDict.Add("dev_ledm_productusagedyn_sha1", GlobalMethodHandler.SHA1Encryption(XMLcontent));

                        _hardwareDiagnose.GetDeviceXml("/DevMgmt/ConsumableConfigDyn.xml", device, out XMLcontent);
                        _DevUsageLedmDict.Add("dev_ledm_consumableconfigdyn", XMLcontent);
                        _DevUsageLedmDict.Add("dev_ledm_consumableconfigdyn_sha1", GlobalMethodHandler.SHA1Encryption(XMLcontent));

                        _hardwareDiagnose.GetDeviceXml("/DevMgmt/ProductLogsDyn.xml", device, out XMLcontent);
                        _DevUsageLedmDict.Add("dev_ledm_productlogsdyn", XMLcontent);
                        _DevUsageLedmDict.Add("dev_ledm_productlogsdyn_sha1", GlobalMethodHandler.SHA1Encryption(XMLcontent));
                    }

                    // The dictionary reaches DataUploader only when every read above has
                    // succeeded.
                    DataUploader.Instance.TrackLEDMDetails(_DevUsageLedmDict);
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    logger.Log(LogLevel.Error, "Logging PostToPepto in DeviceCommunicatio for exception occured");
                    retValue = false;
                }
            });
            return retValue;
        }

        /// <summary>
        /// Pasrse product configd to retrive Make andmodel base
        /// </summary>
        /// <param name="productconfigd"></param>
        /// <returns></returns>
        private void ParseProductInfo(string productconfigd)
        {
            try
            {
                string strErrText = "unknown";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Parsing happens before any Add, so input that does not parse adds nothing. The
                // exception is only logged, and the caller carries on.
                xmlDoc.LoadXml(productconfigd);

                // Fixed values added for every parsed document: the schema identifier and an
                // unknown dev_biid.
                _DevUsageLedmDict.Add("schema", "dev_detail_ledm/1.1.0");
                _DevUsageLedmDict.Add("dev_biid", "unknown");

                //populate namespace
                XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
                // XPath matches these prefixes by namespace URI, so the device document may use
                // different prefixes for the same namespaces.
                nsMgr.AddNamespace("dd", "http://www.hp.com/schemas/imaging/con/dictionaries/1.0/");
                nsMgr.AddNamespace("prdcfgdyn2", "http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2009/03/16");
                nsMgr.AddNamespace("prdcfgdyn", "http://www.hp.com/schemas/imaging/con/ledm/productconfigdyn/2007/11/05");

                if (xmlDoc.HasChildNodes)
                {
                    // Each field is looked up first under the prdcfgdyn2 root and, when it is
                    // missing or empty there, under the prdcfgdyn root. It stays unknown when
                    // neither is found. Example: a node present but empty under the first root,
                    // with none under the second, leaves an empty string.
                    XmlNode node = xmlDoc.SelectSingleNode("/prdcfgdyn2:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:MakeAndModelBase", nsMgr);

                    if (node != null)
                    {
                        strErrText = node.InnerText;
                    }

                    // If version is vnext then node would not be present in the above some place,so try incase the version is vnext
                    if (node == null || string.IsNullOrEmpty(strErrText))
                    {
                        node = xmlDoc.SelectSingleNode("/prdcfgdyn:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:MakeAndModelBase", nsMgr);
                        if (node != null)
                        {
                            strErrText = node.InnerText;
                        }
                    }

                    _DevUsageLedmDict.Add("dev_modelname", strErrText);

                    // Reset before each field, so a missing value is reported as unknown rather
                    // than as the previous field's text.
                    strErrText = "unknown";
                    //If version is vnext then node would not be present in the first node.
                    node = xmlDoc.SelectSingleNode("/prdcfgdyn2:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:ProductNumber", nsMgr);
                    if (node != null)
                    {
                        strErrText = node.InnerText;
                    }
                    // So try incase the version is vnext
                    if (node == null || string.IsNullOrEmpty(strErrText))
                    {
                        node = xmlDoc.SelectSingleNode("/prdcfgdyn:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:ProductNumber", nsMgr);
                        if (node != null)
                        {
                            strErrText = node.InnerText;
                        }
                    }
                    _DevUsageLedmDict.Add("dev_productnumber", strErrText);

                    strErrText = "unknown";
                    node = xmlDoc.SelectSingleNode("/prdcfgdyn2:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:Version/dd:Revision", nsMgr);
                    if (node != null)
                    {
                        strErrText = node.InnerText;
                    }
                    // If version is vnext then node would not be present in the above some place,so try incase the version is vnext
                    if (node == null || string.IsNullOrEmpty(strErrText))
                    {
                        node = xmlDoc.SelectSingleNode("/prdcfgdyn:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:Version/dd:Revision", nsMgr);
                        if (node != null)
                        {
                            strErrText = node.InnerText;
                        }
                    }
                    _DevUsageLedmDict.Add("dev_fwrev", strErrText);

                    strErrText = "unknown";
                    node = xmlDoc.SelectSingleNode("/prdcfgdyn2:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:UUID", nsMgr);
                    if (node != null)
                    {
                        strErrText = node.InnerText;
                    }
                    // If version is vnext then node would not be present in the above some place,so try incase the version is vnext
                    if (node == null || string.IsNullOrEmpty(strErrText))
                    {
                        node = xmlDoc.SelectSingleNode("/prdcfgdyn:ProductConfigDyn/prdcfgdyn:ProductInformation/dd:Version/dd:UUID", nsMgr);
                        if (node != null)
                        {
                            strErrText = node.InnerText;
                        }
                    }
                    _DevUsageLedmDict.Add("dev_uuid", strErrText);
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                logger.Log(LogLevel.Info, "Logging ParseProductInfo for XML Parsing exception occured");
            }
        }

        /// <summary>
        /// Post the device warranty and cv1 values to Pepto.
        /// </summary>
        /// <param name="warrenty">The warrenty.</param>
        /// <param name="cv1">The cv1.</param>
        private void PostWarrantyStatusandCV1toPepto(string warrenty, string cv1,DeviceType devicetype)
        {
            try
            {
                // Exact, case-sensitive match: In and Out map to the two warranty states. Anything
                // else, including null or empty, is recorded as missing.
                if (string.Compare(warrenty, "In") == 0)
                {
                    GlobalDataHandler.AddDataToDictionary("warranty_status", Warranty_Status.in_warranty.ToString());
                }
                else if (string.Compare(warrenty, "Out") == 0)
                {
                    GlobalDataHandler.AddDataToDictionary("warranty_status", Warranty_Status.out_warranty.ToString());
                }
                else
                    GlobalDataHandler.AddDataToDictionary("warranty_status", Warranty_Status.missing.ToString());

                // CV1 is sent for every type except Printer, and an empty value is sent as
                // Constants.UNKNOWN_STRING.
                if (DeviceType.Printer != devicetype)
                {
                    if (!string.IsNullOrEmpty(cv1))
                        GlobalDataHandler.AddDataToDictionary("cv1_value", _selectedDeviceManager.CV1);
                    else
                    {
                        GlobalDataHandler.AddDataToDictionary("cv1_value", Constants.UNKNOWN_STRING);
                        logger.Log(LogLevel.Info, "Empty value of CV1 value is send to Pepto");
                    }
                }
                else
                {
                    logger.Log(LogLevel.Info, "No CV1 value is send since device is laserjet");
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Info, "Exception occured in sending warranty status and CV1 value to Pepto: {0}", ex.Message);
            }
        }

        private bool IsDeviceBirdsOrAZNP()
        {
            //Check it based on PID
            bool retVal = false;

            string dev_PID = _deviceManager.GetSelectedDevice.PID;
            logger.Log(LogLevel.Info, "Logging PID={0}", dev_PID);

            // An empty PID never matches. Otherwise the PID is upper-cased and compared with eight
            // fixed four-character values, so a lowercase PID matches too.
            if (string.Empty != dev_PID)
            {
                dev_PID = dev_PID.ToUpper();
                //*612	*117	BIRDS	Jetfire	USB	Aries
                //*622	*217	BIRDS	Swanton	USB	Fornax
                //*632	*417	BIRDS	Hood	USB	Lynx
                //*642	*517	BIRDS	Brighton	USB	Gemini
                //*AC2	*A17	AZNP	Zeke	USB	Lynx
                //*AD2	*B17	AZNP	Halo	USB	Gemini
                //*AE2	*C17	AZNP	Scharmach	USB	Aries
                //*AF2	*D17	AZNP	Wolfenden	USB	Fornax
                if (dev_PID == "612A" || dev_PID == "622A" || dev_PID == "632A" || dev_PID == "642A" ||
                    dev_PID == "AC2A" || dev_PID == "AD2A" || dev_PID == "AE2A" || dev_PID == "AF2A")
                {
                    retVal = true;
                    logger.Log(LogLevel.Info, "BirdsOrAZNP Device");
                }
            }
            return retVal;
        }

        bool IsFirmwareUpdateDisabled()
        {
            logger.Log(LogLevel.Info, "Logging DeviceCommunication:IsFirmwareUpdateDisabled");
            bool IsCDMSupported = false;
            if (_hardwareDiagnose == null)
            {
                _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
            }

            // Not wrapped in a try. GetFirmwareUpdateDisabledStatus catches and logs anything
            // thrown here.
            _hardwareDiagnose.IsDeviceCDMSupported(out IsCDMSupported);
            // With CDM support the answer is the inverse of the CDM status: exactly the string
            // true means enabled, and anything else means disabled. The shared field is
            // overwritten in either case.
            if (IsCDMSupported)
            {
                string CDMfirmwareUpdateStatus;
                _hardwareDiagnose.GetCDMFirmwareUpdateStatus(out CDMfirmwareUpdateStatus);
                if (CDMfirmwareUpdateStatus == "true")
                {
                    FirmwareUpdateDisabled = false;
                }
                else
                {
                    FirmwareUpdateDisabled = true;
                }
            }
            return FirmwareUpdateDisabled;
        }

        bool IsDeviceSupportFirmwareUpdate()
        {
            logger.Log(LogLevel.Info, "Logging DeviceCommunication:IsDeviceSupportFirmwareUpdate");
            // Both shared flags are reset first, so values from an earlier call do not survive.
            // ParseFirmwareUpdateXML only ever sets the disabled flag to true, so it relies on
            // this reset.
            FirmwareUpdateSupported = false;
            FirmwareUpdateDisabled = false;

            bool isCDMSupported = false;
            IDevice ldevice = _deviceManager.GetSelectedDevice;
            string FWupdateDyn = string.Empty;

            try
            {
                if (_hardwareDiagnose == null)
                {
                    _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                }

                _hardwareDiagnose.IsDeviceCDMSupported(out isCDMSupported);
                // On CDM devices a status of exactly true means supported and enabled. Anything
                // else means unsupported and disabled.
                if (isCDMSupported)
                {
                    string CDMfirmwareUpdateStatus;
                    _hardwareDiagnose.GetCDMFirmwareUpdateStatus(out CDMfirmwareUpdateStatus);
                    if (CDMfirmwareUpdateStatus == "true")
                    {
                        FirmwareUpdateSupported = true;
                        FirmwareUpdateDisabled = false;
                    }
                    else
                    {
                        FirmwareUpdateSupported = false;
                        FirmwareUpdateDisabled = true;
                    }
                }
                else
                {
                    //if no CDM support then check FirmwareUpdateDyn.xml for FW UpdateLockState
                    _hardwareDiagnose.GetDeviceXml("/FirmwareUpdate/FirmwareUpdateDyn.xml", ldevice, out FWupdateDyn);

                    // An empty document leaves both flags false, as they were reset above.
                    if (!string.IsNullOrEmpty(FWupdateDyn))
                    {
                        ParseFirmwareUpdateXML(FWupdateDyn);
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "Failed to get FirmwareUpdateDyn.xml");
                    }
                }
            }
            catch (Exception)
            {
                //in case of any issue always allow Updatefirmware button to appear
                FirmwareUpdateSupported = false;
                // On any exception both flags end up false, whatever was set before the throw.
                FirmwareUpdateDisabled = false;
            }

            return FirmwareUpdateSupported;
        }

        /// <summary>
        /// Parsing FirmwareUpdateDyn.xml for FirmwareUpdate 
        /// </summary>
        /// <param name="FWUpdateDyn">Device FirmwareUpdateDyn.xml string</param>
        private void ParseFirmwareUpdateXML(string FWUpdateDyn)
        {
            logger.Log(LogLevel.Info, "Logging DeviceCommunication:ParseFirmwareUpdateXML");
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(FWUpdateDyn);

                if (xmlDoc.HasChildNodes)
                {
                    // GetElementsByTagName matches the qualified name, so only elements written
                    // with the fwudyn prefix are found. Elements using another prefix for the same
                    // namespace are not matched.
                    XmlNodeList FirmwareUpdate = xmlDoc.GetElementsByTagName("fwudyn:FirmwareUpdate");
                    if (FirmwareUpdate != null)
                    {
                        for (int k = 0; k < FirmwareUpdate.Count; k++)
                        {
                            XmlNode childnode = FirmwareUpdate[k].FirstChild;
                            // Only FirmwareUpdate entries whose first child's text is WebFWUpdate,
                            // ignoring case, are examined.
                            if (childnode != null && string.Equals(childnode.InnerText, "WebFWUpdate", StringComparison.CurrentCultureIgnoreCase))
                            {
                                //Note:When UpdateLockState is ON >> FirmwareUpdateSupported = false;
                                //Note:When UpdateLockState is OFF >> FirmwareUpdateSupported = true;
                                //When UpdateLockState element is not available in xml then FirmwareUpdateSupported = true;

                                XmlNodeList controlNodeList = FirmwareUpdate[k].ChildNodes;
                                for (int i = 0; i < controlNodeList.Count; i++)
                                {
                                    if (string.Equals(controlNodeList[i].Name, "fwudyn:Config", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        XmlNodeList controlcmdList = controlNodeList[i].ChildNodes;
                                        // Tracked per Config element. When that element has no
                                        // UpdateLockState child, the firmware update counts as
                                        // supported.
                                        bool IsUpdateLockAvailable = false;
                                        for (int j = 0; j < controlcmdList.Count; j++)
                                        {
                                            string Elementname = controlcmdList[j].Name;
                                            if (string.Equals(Elementname, "fwudyn:AutomaticUpdate", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                string automaticUpdate = controlcmdList[j].InnerText;
                                                logger.Log(LogLevel.Info, "Logging DeviceCommunication:ParseFWUpdateXML fwudyn:AutomaticUpdate = {0}", automaticUpdate);

                                                // AutomaticUpdate or AutomaticCheck set to disabled
                                                // turns the disabled flag on, and nothing in this
                                                // method turns it back off. Example: AutomaticCheck
                                                // disabled together with UpdateLockState off gives
                                                // disabled true and supported true.
                                                if (string.Equals(automaticUpdate, "disabled", StringComparison.CurrentCultureIgnoreCase))
                                                {
                                                    FirmwareUpdateDisabled = true;
                                                }
                                            }
                                            else if (string.Equals(Elementname, "fwudyn:AutomaticCheck", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                string automaticCheck = controlcmdList[j].InnerText;
                                                logger.Log(LogLevel.Info, "Logging DeviceCommunication:ParseFWUpdateXML fwudyn:AutomaticCheck = {0}", automaticCheck);

                                                if (string.Equals(automaticCheck, "disabled", StringComparison.CurrentCultureIgnoreCase))
                                                {
                                                    FirmwareUpdateDisabled = true;    //ignore old: pattern always download and report check disabled if fwudyn:AutomaticCheck = disabled
                                                }
                                            }
                                            else if (string.Equals(Elementname, "fwudyn:UpdateLockState", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                IsUpdateLockAvailable = true;
                                                string updatelockstate = controlcmdList[j].InnerText;
                                                logger.Log(LogLevel.Info, "Logging DeviceCommunication:ParseFWUpdateXML fwudyn:UpdateLockState = {0}", updatelockstate);
                                                // Any lock state other than on, ignoring case, means
                                                // supported.
                                                if (string.Equals(updatelockstate, "on", StringComparison.CurrentCultureIgnoreCase))
                                                {
                                                    FirmwareUpdateSupported = false;    //ignore old: pattern always download and report updateLockstate="on"
                                                }
                                                else
                                                {
                                                    FirmwareUpdateSupported = true;    //ignore old: pattern always download and report updateLockstate="on"
                                                }
                                            }
                                        }
                                        if (!IsUpdateLockAvailable)//ignore old: pattern download, UpdateLockstage will be always available after pattern update
                                        {
                                            FirmwareUpdateSupported = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //in case of any issue in parsing, not able to get any details, consider it as a node support
                logger.Log(LogLevel.Info, "Logging ParseFWUpdateXML for XML Parsing exception occured");
            }
        }

        /// <summary>
        /// Method to check whether the device supports the requested PSDr fix.
        /// </summary>
        /// <param name="strFixName"></param>
        /// <returns></returns>
        private bool IsDeviceSupportsPSDrFix(string strFixName)
        {
            try
            {
                // Compares names exactly and case-sensitively with GlobalDataHandler.psdrFixList,
                // which holds only enabled fixes. A null list throws inside the try and gives
                // false.
                foreach (PSDrFix fix in GlobalDataHandler.psdrFixList)
                {
                    if (fix.FixName == strFixName) return true;
                }
            }
            catch (Exception e)
            {
                string error = e.Message;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Method to apply instant ink subcription.
        /// </summary>
        public async void SetInstantInkSubscription()
        {
            var device = _deviceManager.GetSelectedDevice;
            string SubscriptionStatus = string.Empty;

            await Task.Run(() =>
            {
                try
                {
                    if (_hardwareDiagnose == null)
                    {
                        _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                    }
                    _hardwareDiagnose.GetInstantInkSubscription(device, out SubscriptionStatus);
                    // An empty or null status leaves the previous
                    // GlobalDataHandler.InkSubscriptionStatus in place. Exceptions are swallowed
                    // without logging.
                    if (!string.IsNullOrEmpty(SubscriptionStatus))
                    {
                        GlobalDataHandler.InkSubscriptionStatus = SubscriptionStatus;
                    }

                }
                catch (Exception ex)
                {
                    return;
                }
            });
        }

        /// <summary>
        /// Method to get printer data
        /// </summary>
        /// <param name="ldevice">The ldevice.</param>
        /// <returns>True is all operation are successful False: If operation are failed</returns>
        public async Task<Boolean> GetFirmwareDetailsofDevice(HPDevice hpDevice)
        {
            Boolean retValue = false;
            string AZNPOldFWDateCode = "";
            string AZNPFWVersion = "";
            string AZNPNewFDateCode = "";
            bool AZNPFWUpdateRequired = false;
            bool AZNPEWSPasswordRequired = false;
            bool AZNPAZNPAutoFWUpdateOn = false;
            bool AZNPUpdateLockStateEnabled = false;
            logger.Log(LogLevel.Info, "GetFirmwareDetailsofDevice");
            await Task.Run(() =>
            {
                if (_hardwareDiagnose == null)
                {
                    _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                }
                IAZNPPrinterFirmwareData AZNPPrinterFirmwareData = new AZNPPrinterFirmwareDataClass();
                try
                {
                    logger.Log(LogLevel.Info, "GetFirmwareDetailsofDevice Started");

                    var ldevice = _deviceManager.GetSelectedDevice;
                    AZNPPrinterFirmwareData = _hardwareDiagnose.GetAZNPFirmwareDetails(ldevice);
                    // Stored before the null check, so a null result replaces the earlier firmware
                    // data with null and the method returns false.
                    _selectedDeviceManager.AZNPPrinterFWData = AZNPPrinterFirmwareData;

                    if (null != AZNPPrinterFirmwareData)
                    {
                        AZNPOldFWDateCode = AZNPPrinterFirmwareData.AZNPOldFWDateCode;
                        AZNPFWVersion = AZNPPrinterFirmwareData.AZNPFWVersion;
                        AZNPNewFDateCode = AZNPPrinterFirmwareData.AZNPNewFWDateCode;
                        AZNPFWUpdateRequired = AZNPPrinterFirmwareData.AZNPFWUpdateRequired;
                        AZNPEWSPasswordRequired = AZNPPrinterFirmwareData.AZNPEWSPasswordRequired;
                        AZNPAZNPAutoFWUpdateOn = AZNPPrinterFirmwareData.AZNPAutoFWUpdateOn;
                        AZNPUpdateLockStateEnabled = AZNPPrinterFirmwareData.AZNPUpdateLockState;
                        logger.Log(LogLevel.Info, "OldFWDateCode :{0}", AZNPOldFWDateCode);
                        logger.Log(LogLevel.Info, "FWVersion :{0}", AZNPFWVersion);
                        logger.Log(LogLevel.Info, "NewFDateCode :{0}", AZNPNewFDateCode);
                        logger.Log(LogLevel.Info, "FWUpdateRequired :{0}", AZNPFWUpdateRequired);
                        logger.Log(LogLevel.Info, "EWSPasswordRequired :{0}", AZNPEWSPasswordRequired);
                        logger.Log(LogLevel.Info, "AutoFWUpdateOn :{0}", AZNPAZNPAutoFWUpdateOn);
                        logger.Log(LogLevel.Info, "UpdateLockStateEnabled :{0}", AZNPUpdateLockStateEnabled);

                        _selectedDeviceManager.SetAZNPOldFWDateCode(AZNPOldFWDateCode);
                        _selectedDeviceManager.SetAZNPFWVersion(AZNPFWVersion);
                        _selectedDeviceManager.SetAZNPNewFDateCode(AZNPNewFDateCode);
                        _selectedDeviceManager.SetAZNPFWUpdateRequiredStatus(AZNPFWUpdateRequired);
                        _selectedDeviceManager.SetAZNPEWSPasswordRequiredStatus(AZNPEWSPasswordRequired);
                        _selectedDeviceManager.SetAZNPAZNPAutoFWUpdateOnStatus(AZNPAZNPAutoFWUpdateOn);
                        _selectedDeviceManager.SetAZNPUpdateLockStateStatus(AZNPUpdateLockStateEnabled);

                        // The available firmware version and the update-required flag are always
                        // recorded. The installed and new date codes, the password, auto-update
                        // and lock-state flags are recorded only when bAcceptAllData is set.
                        if (GlobalDataHandler.bAcceptAllData)
                            GlobalDataHandler.AddDataToLocalContext(Constants.OLD_FW_DATE_CODE_INSTALLED, AZNPOldFWDateCode);

                        GlobalDataHandler.AddDataToLocalContext(Constants.FW_VERSION_AVAILABLE, AZNPFWVersion);

                        if (GlobalDataHandler.bAcceptAllData)
                            GlobalDataHandler.AddDataToLocalContext(Constants.NEW_FW_DATE_CODE_AVAILABLE, AZNPNewFDateCode);

                        GlobalDataHandler.AddDataToLocalContext(Constants.FW_UPDATE_REQUIRED, AZNPFWUpdateRequired.ToString());

                        if (GlobalDataHandler.bAcceptAllData)
                        {
                            GlobalDataHandler.AddDataToLocalContext(Constants.EWS_PASSWORD_REQUIRED, AZNPEWSPasswordRequired.ToString());
                            GlobalDataHandler.AddDataToLocalContext(Constants.AUTO_FW_UPDATE_ON, AZNPAZNPAutoFWUpdateOn.ToString());
                            GlobalDataHandler.AddDataToLocalContext(Constants.UPDATE_LOCK_STATE, AZNPUpdateLockStateEnabled.ToString());
                        }
                        retValue = true;

                        logger.Log(LogLevel.Info, "GetFirmwareDetailsofDevice got values");
                    }
                }
                catch (Exception ex)
                {
                    retValue = false;
                    logger.Log(LogLevel.Info, "GetFirmwareDetailsofDevice Failed :{0}", ex.Message);
                }
                finally
                {
                    AZNPPrinterFirmwareData = null;
                }
            });
            logger.Log(LogLevel.Info, "GetFirmwareDetailsofDevice returned :{0}", retValue);
            return retValue;
        }

        /// <summary>
        /// Install PSDR Fixes
        /// </summary>
        /// <param name="hpDevice">The printer that needs the fix(es)</param>
        public void InstallFixes(HPDevice hpDevice)
        {
            try
            {
                // Runs only when the downloaded fix list enables LowFWUpdate, and only for network
                // or installed devices that IsDeviceRequiredTimeStampUpdate selects. The device
                // clock is then set from the PC clock, keeping the device's own offset.
                if (IsDeviceSupportsPSDrFix("LowFWUpdate"))
                {
                    bool bInstalled = hpDevice.Installed;

                    //HPU / AutoiHP flow. 
                    if ((DeviceConnectionType.NETWORK == hpDevice.DeviceConnectionType || bInstalled)
                            && IsDeviceRequiredTimeStampUpdate())
                    {
                        logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel::StartDeviceCommunication, Device Required DateTime Update");
                        // An empty result skips the write. GetFormattedCurrentTime returns empty
                        // when no device timestamp is stored or when its format cannot be split.
                        string newDateTime = GetFormattedCurrentTime();
                        if (!String.IsNullOrEmpty(newDateTime))
                        {
                            UpdateDeviceTimeStamp(newDateTime);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
        }

        /// <summary>
        /// Determines whether [is software installed] [the specified h p device].
        /// </summary>
        /// <param name="hpDevice">The h p device.</param>
        /// <returns><c>true</c> if [is software installed] [the specified h p device]; otherwise, <c>false</c>.</returns>
        public async Task<bool> IsSoftwareInstalled(HPDevice hpDevice)
        {
            logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel:IsSoftwareInstalled");

            bool softwareInstalled = false;
            bool fullsoftwareinstalled = false;
            // Reset on every call, so a value from an earlier device does not carry over. The
            // worker thread below may set it again.
            LatestSoftwareUpdateRequired = false;
            await Task.Run(() =>
            {
                try
                {
                    ISelectedDeviceManager slDeviceManager = SelectedDeviceManager.Instance;
                    IDevice idevice = _deviceManager.GetSelectedDevice;

                    // When the device is not installed or IsHPUpdateNeeded returns true, the
                    // result stays false and _software_status is not recorded.
                    if ((hpDevice.Installed) && (!slDeviceManager.IsHPUpdateNeeded()))
                    {
                        //Check Later Version of Win 7 here and skip QueueSoftwareInstall.
                        var printerInstaller = new CoPrinterInstallationCoreClass();
                        SoftwareAvailability eIsSoftwareAvailable = SoftwareAvailability.SWA_UNKNOWN;

                        bool isSLCSupported = slDeviceManager.GetDeviceSolutionType(ref eIsSoftwareAvailable);
                        SystemInfo osvals = new SystemInfo();
                        // Combines the OS version as major times 100 plus minor and compares the
                        // result with 601. Example: 6.1 gives 601 and 10.0 gives 1000, so both
                        // count as later; 6.0 gives 600 and takes the else branch.
                        int iVersion = (601 > ((osvals.OsVersionVersionMajor * 100) + osvals.OsVersionVersionMinor)) ? 0 : 1;
                        bool bWin7OSLater = (iVersion != 0) ? true : false;

                        logger.Log(LogLevel.Info, "Logging IsSoftwareInstalled for Win7OSLater={0}, SWLSSupport={1}, SoftwareAvailability={2}", bWin7OSLater, isSLCSupported, eIsSoftwareAvailable);

                        if ((bWin7OSLater) && (isSLCSupported))
                        {
                            switch (eIsSoftwareAvailable)
                            {
                                // These three values count as installed only when no driver is
                                // missing. SWA_FUL also marks the software fully installed,
                                // SWA_UWD sets LatestSoftwareUpdateRequired, and SWA_NPD sets
                                // neither. Every other availability value leaves the software not
                                // installed.
                                case SoftwareAvailability.SWA_FUL:                                // Full Solution
                                case SoftwareAvailability.SWA_UWD:                                // Backward compatibility with old web products detection. We need to convert to SWA_PRO
                                case SoftwareAvailability.SWA_NPD:                                // Driver not detected
                                    {
                                        // Need this to check to avoid any false positive.
                                        if (!(slDeviceManager.IsMissingDriver()))
                                        {
                                            softwareInstalled = true;
                                            if (GlobalDataHandler.bAcceptAllData)
                                                GlobalDataHandler.AddDataToLocalContext("_software_status", "Installed");

                                            if (eIsSoftwareAvailable == SoftwareAvailability.SWA_FUL)
                                            {
                                                fullsoftwareinstalled = true;
                                                logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Full software installed and no update required");
                                            }
                                            else if (eIsSoftwareAvailable != SoftwareAvailability.SWA_NPD)
                                            {
                                                LatestSoftwareUpdateRequired = true;
                                                logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Full software installed and update available - LatestSoftwareUpdateRequired ={0}", LatestSoftwareUpdateRequired);
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // An older OS, or a device without solution-type support, is reported
                            // as fully installed without checking the availability value.
                            softwareInstalled = true;                        // On W7/XP && non-SWLS support devices, we ignore the PRO Pro solution.
                            fullsoftwareinstalled = true;
                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToLocalContext("_software_status", "Installed");

                            logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel: Full software installed and no update required");
                        }
                        logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel, Software Availability={0}, Later version of Win7={1}, SWLS Support={2}, Software Installed={3}", eIsSoftwareAvailable, bWin7OSLater, isSLCSupported, softwareInstalled);
                    }
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    logger.Log(LogLevel.Info, "Exception : {0}", error);
                }
            });

            // Recorded after the worker has finished, so the value reflects whichever branch ran
            // above.
            if (GlobalDataHandler.bAcceptAllData)
                GlobalDataHandler.AddDataToLocalContext("_full_software_instaled", fullsoftwareinstalled.ToString());

            return softwareInstalled;
        }

        public async Task<bool> IsPSDrRequiredToOfferFWUpdate(HPDevice hpDevice)
        {
            // This local hides the class field of the same name, so the field is not changed by
            // this method.
            bool FirmwareUpdateSupported = false;
            await Task.Run(() =>
                {
            try
            {
                ISelectedDeviceManager slDeviceManager = SelectedDeviceManager.Instance;
                // Only devices whose stored firmware data requires an update are considered. Every
                // other device returns false.
                if (slDeviceManager.AZNPFWUpdateRequired)
                {
                    logger.Log(LogLevel.Info, "Device is either Manual firmware upgrade needed OR AutoFWUpdateOn disabled ");

                    string serial_number = "";
                    if (hpDevice != null)
                    {
                        serial_number = hpDevice.SerilaNumber;
                    }
                    logger.Log(LogLevel.Info, "SerailNumber from HPDevice :{0}", serial_number);
                    // The HPDevice serial is preferred, and an empty one falls back to the
                    // selected device manager's serial.
                    if (string.IsNullOrEmpty(serial_number))
                        serial_number = slDeviceManager.GetSerialNumber();

                    StringBuilder path = new StringBuilder();
                    path.Append(Constants.REGPATH_NAME);
                    path.Append("\\");
                    // The registry subkey is Constants.REGPATH_NAME, a backslash and the serial,
                    // under the LocalMachine root held in key.
                    path.Append(serial_number);

                    logger.Log(LogLevel.Info, "Registry Path :{0}", path);
                    object regFWSkipCount = GlobalMethodHandler.GetRegValue(key, path.ToString(), Constants.FW_UPDATE_SKIP_COUNT);
                    // When no skip count is stored, the update is offered.
                    if (regFWSkipCount != null)
                    {
                        // int.Parse throws on a non-numeric value. The catch below then logs it,
                        // and the method answers false.
                        int count = int.Parse(regFWSkipCount.ToString());
                        logger.Log(LogLevel.Info, "Manual FW Update Skip Count :{0}", count);
                        
                        // At or above the skip limit, the update is offered only for a firmware
                        // version newer than the one stored as skipped. Example: a skipped version
                        // of 120 and a device version of 125 offer it, while 120 against 120 does
                        // not. With no stored version, nothing is offered.
                        if (count >= Constants.MANUAL_FW_UPDATE_USER_SKIP_COUNT)
                        {
                            if (GlobalDataHandler.bAcceptAllData)
                                GlobalDataHandler.AddDataToLocalContext(Constants.MANUAL_FW_UPGRADE_USER_SKIP_ALREADY, "Yes");
                            
                            object regSkipVersion = GlobalMethodHandler.GetRegValue(key, path.ToString(), Constants.SKIP_FW_VERSION);
                            if (regSkipVersion != null)
                            {
                                count = int.Parse(regSkipVersion.ToString());
                                logger.Log(LogLevel.Info, "FW Update Version in Regisrty  :{0}", count);
                                int fw_update_version = int.Parse(slDeviceManager.AZNPFWVersion);
                                logger.Log(LogLevel.Info, "AZNPFWVersion  :{0}", fw_update_version);

                                if (fw_update_version > count)
                                {
                                    logger.Log(LogLevel.Info, "Manual FW Update Required");
                                    FirmwareUpdateSupported = true;

                                    if (GlobalDataHandler.bAcceptAllData)
                                        GlobalDataHandler.AddDataToLocalContext(Constants.MANUAL_FW_UPGRADE_LATER_AVAILABLE_AFTER_THREE_SKIP, "Yes");
                                }
                                else
                                {
                                    logger.Log(LogLevel.Info, "Manual FW Update NOT  Required since user alreay skip 3 times with this FW Version and ignored the remnider");
                                }
                            }                            
                        }
                        else
                        {
                            logger.Log(LogLevel.Info, "User NOT Skipped Manual FW Update Three times");
                            // Below the skip limit the update is always offered.
                            FirmwareUpdateSupported = true;                            
                        }                        
                    }
                    else
                    {                        
                        logger.Log(LogLevel.Info, "Manual FW Update Required");                        
                        FirmwareUpdateSupported = true;
                    }                    
                }
                else
                {
                    logger.Log(LogLevel.Info, "Manual FW Update NOT Required");
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                logger.Log(LogLevel.Info, "Exception : {0}", error);
            }
                });
            return FirmwareUpdateSupported;
        }

        public async Task<bool> GetFirmwareUpdateSupportStatus()
        {
            bool FirmwareUpdateSupported = false;

            await Task.Run(() =>
            {
                try
                {    
                    // IsDeviceSupportFirmwareUpdate also resets and sets FirmwareUpdateDisabled,
                    // which GetFirmwareUpdateDisabledStatus returns for non-CDM devices. Calling
                    // this first gives that method a value from the current device.
                    FirmwareUpdateSupported = IsDeviceSupportFirmwareUpdate();
                    logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel:IsDeviceSupportFirmwareUpdate FirmwareUpdateSupported: {0}", FirmwareUpdateSupported.ToString());
                }   
                catch (Exception ex)
                {
                    string error = ex.Message;
                    logger.Log(LogLevel.Info, "Exception : {0}", error);
                }                
            });

            if (GlobalDataHandler.bAcceptAllData)
                GlobalDataHandler.AddDataToLocalContext("_firmware_update_supported", FirmwareUpdateSupported.ToString());             
            
            return FirmwareUpdateSupported;
        }

        public async Task<bool> GetFirmwareUpdateDisabledStatus()
        {
            bool IsFWUpdateDisabled = false;

            await Task.Run(() =>
            {
                try
                {
                    // An exception leaves the answer false.
                    IsFWUpdateDisabled = IsFirmwareUpdateDisabled();
                    logger.Log(LogLevel.Info, "Logging DeviceCommunicationViewModel:IsFirmwareUpdateDisabled IsFirmwareUpdateDisabled = {0}", IsFWUpdateDisabled.ToString());
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    logger.Log(LogLevel.Info, "Exception : {0}", error);
                }
            });
            // Unlike the supported flag, this value is recorded without checking bAcceptAllData.
            GlobalDataHandler.AddDataToLocalContext("_firmware_update_disabled", IsFWUpdateDisabled.ToString());
            return IsFWUpdateDisabled;
        }
    }
}
