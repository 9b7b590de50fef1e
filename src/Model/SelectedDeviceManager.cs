/*
 * Keeps the state of one selected printing or scanning device in a process-wide singleton and
 * sends device work through a static diagnostic core that Instance creates on first access. Query
 * methods ask the selected IDevice, the core or lookup helpers for capabilities, ink, warranty,
 * derivative and firmware data. They cache the results in properties such as PrinterService,
 * PrinterData and PenCollection, and many report success as a bool or an error-code string instead
 * of throwing. The capability getters read the fields copied by RestoreDeviceInfoAfterRestart
 * while GlobalDataHandler.Restart is true and PrinterService otherwise, so SelectedDevice must be
 * set and QueryPrinterServices or the restore must run first. The two download paths share the
 * cancellation, progress and WebClient fields, so running both at once makes them overwrite each
 * other's state.
 */
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using BrivoDor.Model.Helper;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Management;

namespace BrivoDor.Model
{
    /// <summary>
    /// Implements the device-manager and download interfaces on one object, and the private
    /// constructor leaves Instance as the only way to obtain it. Per-device results live in
    /// instance properties and fields. The diagnostic core, the installation core, the logger and
    /// the singleton itself are static.
    /// </summary>
    public class SelectedDeviceManager : ISelectedDeviceManager, IDownloadSoftware
    {
        /// <summary>
        /// Filled only by RestoreDeviceInfoAfterRestart. While GlobalDataHandler.Restart is true,
        /// GetInternalPrinterServices and GetDeviceWebServiceURL return these instead of asking
        /// PrinterService.
        /// </summary>
        private string _strInternalPrinterServices = string.Empty;
        private string _strWebServiceURL = string.Empty;

        private string _HPScanPath = string.Empty;

        /// <summary>
        /// Private, so code outside the class cannot create a second manager alongside the one
        /// Instance hands out.
        /// </summary>
        private SelectedDeviceManager() { }

        public IDevice SelectedDevice { get; set; }
        public IPenInfoCollection PenCollection { get; set; }
        public bool isDeviceConnected { get; set; }
        /// <summary>
        /// Set by GetSWLSDerivatives from the device's SWLS solution type, or directly through
        /// SetHasSWLSSupport. A fax device leaves it untouched because that path returns early.
        /// </summary>
        public bool HasSWLSSupport { get; private set; }
        /// <summary>
        /// Warranty and CV1 are written by QueryEstimatedWarrentyAndCV1,
        /// RestoreDeviceInfoAfterRestart and their Set methods. TimeStamp is written only through
        /// SetTimeStamp and is parsed by IsPrinterTimeOlderthanAWeek.
        /// </summary>
        public string Warranty { get; private set; }
        public string CV1 { get; private set; }
        public string TimeStamp { get; private set; }
        public bool IsDiagnoseProblemFound { get; set; }

        public DIAGNOSE_STATE NextDiagnoseState { get; set; }
        public SCANNER_DIAGNOSE_STATE NextScanDiagnoseState { get; set; }
        public string strSWLSURL { get; set; }
        /// <summary>
        /// Null until QueryPrinterServices gets a non-null result or SetPrinterServices assigns
        /// one. While it is null and Restart is false, every capability getter below returns false
        /// or an empty string.
        /// </summary>
        public IPrinterService PrinterService { get; private set; }
        /// <summary>
        /// Assigned by GetAdvancedPrinterData. IsDifferentiatedSupported,
        /// SetParametersRequiredForSLC and GetSerialNumber read it and skip or fall back when it is
        /// null.
        /// </summary>
        public IPrinterData PrinterData { get; set; }
        public string PrinterHealth { get; private set; }
        public string PrintHeadNumber { get; private set; }
        public string PrintHeadEndOfWarranty { get; private set; }
        public string PrinterDriverVersion { get; private set; }
        public string PrinterInstallDate { get; private set; }
        public string ModelName { get; private set; }
        public string SerialNumber { get; private set; }
        public string BornDate { get; private set; }
        public string ServiceID { get; private set; }
        public string PageCount { get; private set; }
        public string ProductNumber { get; private set; }
        public string FirmwareVersion { get; private set; }
        public string MAC { get; private set; }

        public string SoftwareVersion { get; set; }
        /// <summary>
        /// UserName and Password are stored by SetPasswordAndUserName. GetEPrinterData hands them
        /// to the core directly, and the credentialed cases of InvokePrinterService get them
        /// through GetUserCredentials.
        /// </summary>
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsPasswordRequired { get; set; }
        public IEPrintDetails EprinterDetails { get; set; }
        public bool IsValidCredential { get; set; }
        public bool SetDifferentiatedSupport { get; set; }
        public bool bFixPrinting { get; set; }
        public bool bFixScanning { get; set; }
        /// <summary>
        /// RestoreDevicePatchDetailsAfterRestart compares this against "No" with CompareTo. It must
        /// therefore be assigned before that method runs whenever the patch file exists, because a
        /// null value throws there.
        /// </summary>
        public string ReDiagnoseFromScanner { get; set; }
        public string ReDiagnosePrinter { get; set; }
        public bool bPrintProblemFound { get; set; }
        /// <summary>
        /// Receives whatever string the SLC proxy writes into its ref argument in
        /// GetSLCValueFromServer. It keeps its previous value for any device that is not a printer.
        /// </summary>
        public string SLCValue { get; set; }
        public string ReDiagnosePrinterDeviceName { get; set; }
        /// <summary>
        /// Set through SetDevcieMakeAndModelFamily and matched first by IsFWUpgradeNeeded against
        /// the manual upgrade family list.
        /// </summary>
        public string MakeAndModelFamily { get; private set; }

        /// <summary>
        /// The AZNP values are written through the Set methods below.
        /// PerformFirmwareUpgradeofAZNPDevice refreshes the two date codes and the version from the
        /// core's result.
        /// </summary>
        public string AZNPOldFWDateCode { get; private set; }
        public IAZNPPrinterFirmwareData AZNPPrinterFWData { get; set; }

        public string AZNPDevice { get; private set; }

        public string AZNPFWVersion { get; private set; }
       
        public string AZNPNewFDateCode { get; private set; }

        public bool AZNPFWUpdateRequired { get; private set; }

        public bool AZNPEWSPasswordRequired { get; private set; }

        public bool AZNPAZNPAutoFWUpdateOn { get; private set; }

        public bool AZNPUpdateLockStateEnabled { get; private set; }

        /// <summary>
        /// One NLog logger for the class, created when the type is initialized and shared by every
        /// call.
        /// </summary>
        static private NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Used by every device call in the class. It is assigned inside Instance on first access,
        /// so the manager must be obtained through Instance before any method that uses it runs.
        /// </summary>
        private static IHardwareDiagnosticCore hardwareDiagnosticCore;
        /// <summary>
        /// Holds the single manager. padlock guards its creation, so two threads reading Instance
        /// together cannot build two objects or two cores.
        /// </summary>
        private static ISelectedDeviceManager _instance;
        private static readonly object padlock = new object();

     

        /// <summary>
        /// Built once under the lock. The device library core is created on a pool thread and
        /// waited for, so the first caller can use it at once.
        /// </summary>
        public static ISelectedDeviceManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (_instance == null)
                    {
                        _instance = new SelectedDeviceManager();
                        Task.Run(() =>
                        {
                            var diagCore = new CoHardwareDiagnosticCoreClass();
                            hardwareDiagnosticCore = diagCore;
                            // The task's return value is discarded; only the static field
                            // assignment above matters to the rest of the class.
                            return diagCore;
                        }).Wait();
                    }
                    return _instance;
                }
            }
        }

       

        /// <summary>
        /// Rebuilt from scratch by SetParametersRequiredForSLC and then handed to the proxy by
        /// GetSLCValueFromServer, which calls the two in that order.
        /// </summary>
        IOGQueryParameters _SLCQueryParameters;
        /// <summary>
        /// Reset to false at the start of GetDeviceSolutionType and set to true only when that call
        /// throws. It separates a failed query from a query that returned an unexpected value.
        /// </summary>
        public bool IsSoftwareAvailabilityUnknown { get; private set; }

        //restart method definition
        private bool _restart;
        /// <summary>
        /// Restart-mode copies of the capability flags. RestoreDeviceInfoAfterRestart fills most of
        /// them, and while GlobalDataHandler.Restart is true the Is... getters return them instead
        /// of PrinterService values.
        /// </summary>
        private bool _bADFSupport;
        private bool _bWebServiceSupport;
        private bool _bDeviceStatusSupport;
        private bool _bPQSupport;
        private bool _bPrintDiagSupport;
        private bool _bAllignPHSupport;
        private bool _bCleanPHSupport;
        private bool _bLEDMSupported;
        private bool _bAuthenticationRequired;
        private bool _bResetAvailable;
        private bool _bWebServiceEnabled;
        private bool _beSCLSupport;
        private bool _beSCLEnable;

        /// <summary>
        /// Reloads the lists of print and scan patches from the XML file saved beside the executing
        /// assembly and picks which flow to resume, printing or scanning. When the file is absent
        /// nothing changes, including bFixPrinting and bFixScanning. Exceptions from parsing or
        /// from the ReDiagnoseFromScanner comparison reach the caller unchanged.
        /// </summary>
        public void RestoreDevicePatchDetailsAfterRestart()
        {
            try
            {
                string strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                logger.Info("Download Path :{0}", strFilePath);
                string PatchFilePath = strFilePath + "\\PSDRPatchInstaller.xml";
                if (File.Exists(PatchFilePath))
                {
                    PatchManager patchManager = new PatchManager();
                    List<PatchInstaller> printSupportedPatches = new List<PatchInstaller>();
                    List<PatchInstaller> scanSupportedPatches = new List<PatchInstaller>();
                    // The same file is parsed twice with a category filter, once for print and
                    // once for scan. Each resulting list replaces the global list wholesale rather
                    // than merging into it.
                    patchManager.ParseArchivedXMLForDevicePatchDetails(PatchFilePath, "Print", ref printSupportedPatches);
                    patchManager.ParseArchivedXMLForDevicePatchDetails(PatchFilePath, "Scan", ref scanSupportedPatches);
                    GlobalDataHandler.printSupportedPatches = printSupportedPatches;
                    GlobalDataHandler.scanSupportedPatches = scanSupportedPatches;

                    // Exactly "No" selects the printing flow. Any other text, such as "Yes",
                    // selects scanning, and the two flags are always set as opposites.
                    if (ReDiagnoseFromScanner.CompareTo("No") == 0)
                    {
                        bFixPrinting = true;
                        bFixScanning = false;
                    }
                    else
                    {
                        bFixPrinting = false;
                        bFixScanning = true;
                    }                
                }
            }
            catch (Exception)
            {
                // The catch only rethrows, so callers see the original exception and stack trace.
                throw;
            }
        }

        /// <summary>
        /// Copies a saved snapshot back into the properties and restart-mode fields, so the getters
        /// can answer while GlobalDataHandler.Restart is true without querying the device. A null
        /// devinfo throws on the first read. TimeStamp, PrinterService, _bLEDMSupported,
        /// _beSCLSupport and _beSCLEnable are not copied here.
        /// </summary>
        public void RestoreDeviceInfoAfterRestart(SelectedDeviceInfo devinfo)
        {
            ModelName = devinfo.DeviceModelName;
            SerialNumber = devinfo.SerialNumber;
            Warranty = devinfo.EstimatedWarrantyStatus;
            ProductNumber = devinfo.ProductNumber;
            CV1 = devinfo.CV1Value;
            _bADFSupport = devinfo.ADFSupport;
            _bPQSupport = devinfo.PQSupport;
            _bAllignPHSupport = devinfo.AlignPHSupport;
            _bCleanPHSupport = devinfo.CleanPHSupport;
            _bPrintDiagSupport = devinfo.PrintDiagSupport;
            _bWebServiceSupport = devinfo.WebServiceSupport;
            _bWebServiceEnabled = devinfo.WebServiceEnabled;
            _bDeviceStatusSupport = devinfo.DeviceStatusSupport;
            _bResetAvailable = devinfo.ResetAvailable;
            _bAuthenticationRequired = devinfo.AuthenticationRequired;
            _strWebServiceURL = devinfo.DeviceWebServiceURL;
            _bDifferentiatedsupported = devinfo.Differentiatedsupported;
            _strInternalPrinterServices = devinfo.InternalPrinterServices;
        }


        //end restart method

        public DeviceConnectionType GetConnectionType()
        {
            DeviceConnectionType devType = default(DeviceConnectionType);

            if (this.SelectedDevice != null)
            {
                devType = this.SelectedDevice.DeviceConnectionType;
            }
            return devType;
        }

        public void IncrementPatchNumber()
        {

        }

        /// <summary>
        /// Builds the DeviceDetails record that describes the selected device together with the OS,
        /// the platform bitness and the UI locale. SelectedDevice must be non-null because its
        /// members are read directly.
        /// </summary>
        public DeviceDetails GetSelectedDeviceDetails()
        {
            DeviceDetails devDetails = new DeviceDetails();
            PatchManager patchManager = new PatchManager();
            devDetails.csProductNumber = this.SelectedDevice.ProductNumber;
            // The model name falls back in the order SWLSModelName, DeviceModelName, ModelName.
            // For example, an empty SWLSModelName and a DeviceModelName of "Model 200" yield
            // "Model 200".
            string strModelName = this.SelectedDevice.SWLSModelName;
            strModelName = String.IsNullOrEmpty(strModelName) ? this.SelectedDevice.DeviceModelName : strModelName;
            strModelName = String.IsNullOrEmpty(strModelName) ? this.SelectedDevice.ModelName : strModelName;
            string strUnModifiedModelName = strModelName;
            GetGenericModelName(ref strModelName);
            devDetails.csModelName = strUnModifiedModelName;
            devDetails.csFriendlyName = this.SelectedDevice.FriendlyName;
            devDetails.csDriverName = this.SelectedDevice.Driver;
            devDetails.csIPAddress = this.SelectedDevice.IPAddress;
            devDetails.csSerialNumber = this.SelectedDevice.SerialNumber;
            devDetails.csHardwareId = this.SelectedDevice.HardwareID;

            devDetails.csPID = this.SelectedDevice.PID;
            devDetails.csDeviceType = patchManager.GetDeviceType(this.GetDeviceType());
            // Only DEVICE_NETWORK maps to "NW"; every other connection type is reported as "USB".
            devDetails.csConnectionType = this.GetConnectionType() == DeviceConnectionType.DEVICE_NETWORK ? "NW" : "USB";
            SystemInfo systemInfo = new SystemInfo();
            devDetails.csOS = systemInfo.GetOSVersion();
            devDetails.csPlatform = systemInfo.Is64BitOperatingSystem ? "64" : "32";
            // The locale comes from the current thread's UI culture name, for example "en-US".
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            devDetails.csLocale = culture.ToString();
            devDetails.csPort = this.SelectedDevice.Port;
            // An empty device type, PID, model name or product number is replaced by the literal
            // text "null", so these four fields are never empty. The other fields are passed
            // through as read.
            if (string.IsNullOrEmpty(devDetails.csDeviceType))
            {
                devDetails.csDeviceType = "null";
            }
            if (string.IsNullOrEmpty(devDetails.csPID))
            {
                devDetails.csPID = "null";
            }
            if (string.IsNullOrEmpty(devDetails.csModelName))
            {
                devDetails.csModelName = "null";
            }
            if (string.IsNullOrEmpty(devDetails.csProductNumber))
            {
                devDetails.csProductNumber = "null";
            }
            return devDetails;
        }

        /// <summary>
        /// Strips driver-class suffixes from a model name. Each marker is searched for in the
        /// original string, and each later match overwrites the earlier cut, so the last marker
        /// found wins. For "Model 200 PCL Class Driver", " PCL Class" at 9 gives "Model 200",
        /// "Class" at 14 gives "Model 200 PCL ", and " PCL " at 9 gives "Model 200" again. A name
        /// with no marker is returned unchanged.
        /// </summary>
        private void GetGenericModelName(ref string sModelName)
        {
            string modifiedName = sModelName;
            int index = sModelName.IndexOf(" PCL Class");
            if (index != -1)
            {
                modifiedName = sModelName.Substring(0, index);
            }
            index = sModelName.IndexOf(" PS Class");
            if (index != -1)
            {
                modifiedName = sModelName.Substring(0, index);
            }
            index = sModelName.IndexOf("Class");
            if (index != -1)
            {
                modifiedName = sModelName.Substring(0, index);
            }
            index = sModelName.IndexOf(" PCL ");
            if (index != -1)
            {
                modifiedName = sModelName.Substring(0, index);
            }
            sModelName = modifiedName;
        }

        /// <summary>
        /// Runs one printer action, picked by nType, on a thread-pool thread. The codes map to page
        /// types or service actions as the cases show, and 46 goes through MakePNGPrintTest. An
        /// unknown code or any exception from the core returns false. Otherwise success only means
        /// the core call returned without throwing.
        /// </summary>
        public async Task<bool> InvokePrinterService(int nType)
        {
            return await Task.Run(() =>
            {
                bool printTestPageSuccessful = false;
                string strUserName = string.Empty;
                string strPassword = string.Empty;
                try
                {
                    switch (nType)
                    {
                        case 42:
                            PrintPageType pagetypedevice = PrintPageType.PAGE_PQ_REPORT;
                            hardwareDiagnosticCore.PrintTestPage(this.SelectedDevice, pagetypedevice, String.Empty, String.Empty);
                            printTestPageSuccessful = true;
                            break;
                        case 43:
                            PrintPageType pagetypeDiagPage = PrintPageType.PAGE_AGENT_HEADS;
                            hardwareDiagnosticCore.PrintTestPage(this.SelectedDevice, pagetypeDiagPage, String.Empty, String.Empty);
                            printTestPageSuccessful = true;
                            break;

                        case 46:
                            if (MakePNGPrintTest())
                            {
                                printTestPageSuccessful = true;
                            }
                            break;

                        case 44:
                            PrinterServiceActionType actiontypedevicecleanph = PrinterServiceActionType.ACTION_CLEAN_PRINT_HEADS;
                            // The head-cleaning, head-alignment and agent-log cases pass the
                            // stored credentials; the other page prints send empty strings.
                            Instance.GetUserCredentials(ref strUserName, ref strPassword);
                            hardwareDiagnosticCore.InvokePrinterService(this.SelectedDevice, actiontypedevicecleanph, strUserName, strPassword);
                            printTestPageSuccessful = true;
                            break;
                        case 45:
                            PrinterServiceActionType actiontypedeviceAlignph = PrinterServiceActionType.ACTION_ALIGN_PRINT_HEADS;
                            Instance.GetUserCredentials(ref strUserName, ref strPassword);
                            hardwareDiagnosticCore.InvokePrinterService(this.SelectedDevice, actiontypedeviceAlignph, strUserName, strPassword);
                            printTestPageSuccessful = true;
                            break;
                        case 55:
                            PrintPageType pagetypeDiagLogPage = PrintPageType.PAGE_AGENT_LOG;
                            Instance.GetUserCredentials(ref strUserName, ref strPassword);
                            hardwareDiagnosticCore.PrintTestPage(this.SelectedDevice, pagetypeDiagLogPage, strUserName, strPassword);
                            printTestPageSuccessful = true;
                            break;
                        case 57:
                            PrintPageType pagetypePaperchoicePage = PrintPageType.PAGE_PAPERCHOICE;
                            hardwareDiagnosticCore.PrintTestPage(this.SelectedDevice, pagetypePaperchoicePage, String.Empty, String.Empty);
                            printTestPageSuccessful = true;
                            break;
                        case 59:
                            PrintPageType pagetypepwqualitytestpage = PrintPageType.PAGE_PWQUALITY_TESTPAGE;
                            hardwareDiagnosticCore.PrintTestPage(this.SelectedDevice, pagetypepwqualitytestpage, String.Empty, String.Empty);
                            printTestPageSuccessful = true;
                            break;
                        default:
                            return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                return printTestPageSuccessful;
            });
        }


        /// <summary>
        /// Asks the core for full pen information and caches it. A null result returns false and
        /// leaves the previous PenCollection in place, as does an exception.
        /// </summary>
        public bool GetInkInformation()
        {
            bool inkStatus = false;
            try
            {
                IPenInfoCollection penInfoCol = hardwareDiagnosticCore.GetMarkingAgentInfo(this.SelectedDevice, PenInfoActionType.PEN_INFO_ALL);
                if (penInfoCol != null)
                {
                    this.PenCollection = penInfoCol;
                    inkStatus = true;
                }
            }
            catch (Exception exc)
            {
                string Errormessage = exc.Message;
                inkStatus = false;
            }

            return inkStatus;
        }

        public void GetUserCredentials(ref string strUserName, ref string strPwd)
        {
            strUserName = UserName;
            strPwd = Password;
        }

        /// <summary>
        /// Returns true whenever the core call does not throw, even if it returned null. In that
        /// case EprinterDetails keeps its earlier value.
        /// </summary>
        public bool GetEPrinterData()
        {
            try
            {
                IEPrintDetails ePrinterData = (IEPrintDetails)hardwareDiagnosticCore.GetEPrinterData(this.SelectedDevice, UserName, Password);
                if (ePrinterData != null)
                {
                    EprinterDetails = ePrinterData;
                }
                return true;
            }
            catch (Exception exc)
            {
                string csErrorMessage = exc.Message;
            }
            return false;
        }

        public void SetPasswordAndUserName(string csUN, string csPW)
        {
            UserName = csUN;
            Password = csPW;
        }

        /// <summary>
        /// Checks the credentials against the device's web-service address, which
        /// GetDeviceWebServiceURL takes from the restored field in restart mode. IsValidCredential
        /// follows the core's answer, but an exception returns false and leaves IsValidCredential
        /// as it was.
        /// </summary>
        public bool GetCredentialStatus(string userName, string password)
        {
            bool status = false;
            try
            {
                string strWebServiceURL = GetDeviceWebServiceURL();

                if (hardwareDiagnosticCore.GetDeviceCredentialStatus(this.SelectedDevice, userName, password, strWebServiceURL))
                {
                    status = true;
                    IsValidCredential = true;
                }
                else
                {
                    IsValidCredential = false;
                }
            }
            catch (Exception)
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Decides connectivity by one of two routes. A WSD or USB device outside restart mode is
        /// judged by its own Connected flag. A network device that is not WSD, and every device
        /// while GlobalDataHandler.Restart is true, gets a connection diagnosis on a pool thread,
        /// and finishing without an exception counts as connected. SelectedDevice must be set.
        /// </summary>
        public async Task<bool> IsConnected()
        {
            bool bDeviceConnected = false;

            {
                DeviceConnectionType nDeviceConnection = default(DeviceConnectionType);
                bool wsdDevice = this.SelectedDevice.WsdDevice;

                nDeviceConnection = this.SelectedDevice.DeviceConnectionType;

                if ((wsdDevice || nDeviceConnection == DeviceConnectionType.DEVICE_USB) && GlobalDataHandler.Restart != true)
                {
                    if (this.SelectedDevice.Connected)
                    {
                        bDeviceConnected = true;
                    }
                }
                else
                {
                    await Task.Run(() =>
                    {
                        string csErrorMessage = string.Empty;
                        try
                        {
                            IPrintDiagnosticCore objPrintDiagnostic = new PrintDiagnosticCoreClass();
                            objPrintDiagnostic.DiagnoseIssue(this.SelectedDevice, eIssues.Issue_Connection);
                            bDeviceConnected = true;
                        }
                        catch (Exception ex)
                        {
                            GlobalMethodHandler.GetErrorCode(ex.Message);
                        }
                    });
                }
            }
            return bDeviceConnected;
        }

        /// <summary>
        /// Returns the reset-available flag copied by RestoreDeviceInfoAfterRestart and does not
        /// consult PrinterService, so it reads false until a restore has run.
        /// </summary>
        public bool IsDeviceSet()
        {
            bool bResetAvailable = _bResetAvailable;

            return bResetAvailable;
        }

        #region FMT derivatives

        /// <summary>
        /// Asks the device to fetch its derivative data by its IP address. True means the call
        /// returned without throwing.
        /// </summary>
        public bool GetDeviceDerivatives()
        {
            bool bDerivativesQueried = false;
            DeviceConnectionType nDeviceConnection = this.SelectedDevice.DeviceConnectionType;
            try
            {
                string strIPAddress = this.SelectedDevice.IPAddress;

                this.SelectedDevice.GetDeviceDerivative(strIPAddress);
                bDerivativesQueried = true;
            }
            catch (Exception exc)
            {
                string csErrMsg = exc.Message;
            }
            return bDerivativesQueried;
        }

        #endregion

        #region SWLS deriavatives

        /// <summary>
        /// Queries SWLS up to twice and then derives HasSWLSSupport from the device's solution
        /// type. Fax devices return true at once without a query. The first query runs when the PID
        /// is exactly four characters long or the product number is at most eight. The second runs,
        /// using a model name, for network devices whose SWLS function type is still empty, and its
        /// result overwrites the first one's.
        /// </summary>
        public bool GetSWLSDerivatives()
        {
            bool bSWLSQueried = false;
            if (GetDeviceType() == DeviceType.DEVICE_FAX)
            {
                //No need to acces SWLS URL for FAX device as the deviceType is haedcoded from SDR in case of FAX       
                return true;
            }
            DeviceConnectionType nDeviceConnection = this.SelectedDevice.DeviceConnectionType;
            SWLSQueryHelper swlsQueryHelper = new SWLSQueryHelper();
            string strPID = this.SelectedDevice.PID;
            string strProdnumber = this.SelectedDevice.ProductNumber;
            // The shortened copy only gates the first query; the URL still receives the full
            // ProductNumber. For example, a six-character number passes. A ten-character number
            // becomes empty, and then only a four-character PID can trigger the query.
            strProdnumber = 8 >= strProdnumber.Length ? strProdnumber : string.Empty;
            if (strPID.Length == 4 || string.Empty != strProdnumber)
            {
                string url = swlsQueryHelper.GetSWLSURL(strPID, this.SelectedDevice.ProductNumber, string.Empty);               
                bSWLSQueried = QwerySWLS(url);
            }
            // An empty function type after the first query is taken as no data yet, so network
            // devices get a second query by model name.
            if (this.SelectedDevice.SWLSFunctionType == string.Empty && nDeviceConnection == DeviceConnectionType.DEVICE_NETWORK)
            {
                string modelName = swlsQueryHelper.GetModelNameForSWLSQuery(this.SelectedDevice.DeviceModelName, this.SelectedDevice.ModelName, this.SelectedDevice.FriendlyName);
                string url = swlsQueryHelper.GetSWLSURL(strPID, string.Empty, modelName);
                bSWLSQueried = QwerySWLS(url);
            }
            // Support needs a non-empty solution type other than "NOT SUPPORTED", and that
            // comparison is exact and case-sensitive.
            if (string.Empty != this.SelectedDevice.SWLSSolutionType &&
                !string.Equals(this.SelectedDevice.SWLSSolutionType, "NOT SUPPORTED"))
            {
                HasSWLSSupport = true;
            }
            else
            {
                HasSWLSSupport = false;
            }
            return bSWLSQueried;
        }

        /// <summary>
        /// Wraps QuerySWLS so a failed lookup becomes false instead of an exception.
        /// </summary>
        private bool QwerySWLS(String swlsURL)
        {
            bool result = false;
            try
            {
                this.SelectedDevice.QuerySWLS(swlsURL);
                result = true;
            }
            catch (Exception exc)
            {
                string sErrMsg = exc.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns the enum's default value when no device is selected.
        /// </summary>
        private DeviceType GetDeviceType()
        {
            DeviceType DevType = default(DeviceType);
            if (this.SelectedDevice != null)
            {
                DevType = this.SelectedDevice.DeviceType;
            }
            return DevType;
        }
        #endregion

        #region api.ext.hp derivatives

        /// <summary>
        /// Looks the device up in PDS by up to three keys in order: product number, serial number
        /// and device name. It stops early once ProductNameOIDbyPDS holds at least six characters.
        /// The return value comes only from the device-name query, so an earlier query that fills
        /// the OID leaves the method returning false.
        /// </summary>
        public bool GetPDSDerivatives()
        {
            bool pdsQueried = false;
            PDSQueryHelper pdsQueryHelper = new PDSQueryHelper();
            string langCode = GlobalDataHandler.LanguageCode;
            string countryCode = GlobalDataHandler.CountryCode.ToLower();
            // For Arabic, the region code replaces the country code when it is set. If either code
            // is still empty, both fall back to "en" and "us".
            if (string.Equals(langCode, "ar", StringComparison.CurrentCultureIgnoreCase))
            {
                string regionCode = GlobalDataHandler.RegionCode;
                if (string.Empty != regionCode)
                {
                    countryCode = regionCode;
                }
            }
            if (string.Empty == langCode || string.Empty == countryCode)
            {
                langCode = "en";
                countryCode = "us";
            }

            string productNumber = this.SelectedDevice.ProductNumber;
            // Only product numbers of six to ten characters are sent. For example, eight
            // characters are kept and four are dropped.
            if (productNumber.Length > 10 || productNumber.Length < 6)
                productNumber = string.Empty;
            string url = string.Empty;
            string strDeviceParam = string.Empty;
            if (string.Empty != productNumber)
            {
                strDeviceParam = "Product Number";
                url = pdsQueryHelper.GetPDSUrl(langCode, countryCode, "", productNumber, "");
                QueryPDSDerivatives(url, strDeviceParam);
            }

            // An OID shorter than six characters counts as not found yet, so the serial number is
            // tried next when the helper accepts it.
            if (this.SelectedDevice.ProductNameOIDbyPDS.Length < 6)
            {
                string serialNumber = this.SelectedDevice.SerialNumber;
                if (pdsQueryHelper.IsValidSerialNumber(serialNumber))
                {
                    strDeviceParam = "Serial Number";
                    url = pdsQueryHelper.GetPDSUrl(langCode, countryCode, "", "", serialNumber);
                    QueryPDSDerivatives(url, strDeviceParam);
                }
            }

            if (this.SelectedDevice.ProductNameOIDbyPDS.Length < 6)
            {
                // The device name falls back from ModelName to SWLSModelName to FriendlyName. Only
                // an exact empty string moves on to the next candidate.
                string deviceName = this.SelectedDevice.ModelName;
                if (deviceName == String.Empty)
                {
                    deviceName = this.SelectedDevice.SWLSModelName;
                }
                if (deviceName == String.Empty)
                {
                    deviceName = this.SelectedDevice.FriendlyName;
                    if (deviceName == String.Empty)
                    {
                        deviceName = this.SelectedDevice.ModelName;
                    }
                }
                string strPID = this.SelectedDevice.PID;
                {
                    // A PID-specific name, and then a name mapped from the product name, each
                    // replace the chosen name when non-empty, so the later mapping has the final
                    // say.
                    string modifiedDeviceName = pdsQueryHelper.GetDeviceNameFromPIDForSpecialDevices(strPID);
                    if (string.Empty != modifiedDeviceName)
                    {
                        deviceName = modifiedDeviceName;
                    }
                }
                string modifiedPDSName = pdsQueryHelper.GetDeviceNameFromProductName(deviceName);
                if (string.Empty != modifiedPDSName)
                {
                    deviceName = modifiedPDSName;
                }

                strDeviceParam = "Device Name";
                url = pdsQueryHelper.GetPDSUrl(langCode, countryCode, deviceName, "", "");
                pdsQueried = QueryPDSDerivatives(url, strDeviceParam);
            }
            return pdsQueried;
        }

        /// <summary>
        /// Wraps QueryPDS so a failed query returns false instead of throwing.
        /// </summary>
        private bool QueryPDSDerivatives(String url, string strDeviceParam)
        {
            bool result = false;
            try
            {
                this.SelectedDevice.QueryPDS(url);
                result = true;
            }
            catch (Exception exc)
            {
                string sErrMsg = exc.Message;
            }
            return result;
        }
        #endregion

        #region HPU swls derivatives

        /// <summary>
        /// Fetches the HPU SWLS data through the URL the helper builds. Returns true only when the
        /// device call returns without throwing.
        /// </summary>
        public bool GetSWLSDerivativesForHPU()
        {
            bool hpuDerivativesQueriedSuccessfully = false;
            try
            {
                SWLSQueryHelper swlsQueryHelper = new SWLSQueryHelper();
                string url = swlsQueryHelper.GetHpuSWLSUrl();
                this.SelectedDevice.QuerySWLSForHPU(url);
                hpuDerivativesQueriedSuccessfully = true;
            }
            catch (Exception exc)
            {
                string sErrMsg = exc.Message;
            }
            return hpuDerivativesQueriedSuccessfully;
        }

        #endregion

        /// <summary>
        /// Scanners ask for the scanner CV1 record, and other devices ask for the combined warranty
        /// and CV1 record. Any call that returns without throwing gives true, and a null record
        /// leaves Warranty and CV1 unchanged.
        /// </summary>
        public bool QueryEstimatedWarrentyAndCV1()
        {
            bool bPrinterData = false;
            try
            {
                IPrinterData printerData;
                if (GetDeviceType() == DeviceType.DEVICE_SCANNER)
                {
                    printerData = (IPrinterData)hardwareDiagnosticCore.GetAdvancedPrinterData(this.SelectedDevice, AdvInfoActionType.INFO_SCANNER_CV1);
                }
                else
                {
                    printerData = (IPrinterData)hardwareDiagnosticCore.GetAdvancedPrinterData(this.SelectedDevice, AdvInfoActionType.INFO_WARRANTY_CV1_MAIPS);
                }
                if (printerData != null)
                {
                    Warranty = printerData.EstWarrantyStatus;
                    CV1 = printerData.PrinterCV1;
                }
                bPrinterData = true;
            }
            catch (Exception exc)
            {
                string csErrMsg = exc.Message;
                bPrinterData = false;
            }
            return bPrinterData;
        }

        /// <summary>
        /// Turns placeholder values into null. Null, an empty string and "Not Available" become
        /// null, and anything else, such as "In", is returned as given.
        /// </summary>
        public string AssignIfNotEmpty(string value)
        {
            if (value == null || value.CompareTo("Not Available") == 0 || value.CompareTo("") == 0)
            {
                value = null;
            }
            return value;
        }
        /// <summary>
        /// Reads the device's Installed flag; SelectedDevice must be set.
        /// </summary>
        public bool IsInstalled()
        {
            if (this.SelectedDevice.Installed == true)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Fetches the full printer data record and caches it in PrinterData. Returns true whenever
        /// the core does not throw, even when the record was null and the old value remains.
        /// </summary>
        public bool GetAdvancedPrinterData()
        {
            try
            {
                IPrinterData prnData = (IPrinterData)hardwareDiagnosticCore.GetAdvancedPrinterData(this.SelectedDevice, AdvInfoActionType.INFO_ALLINFO);
                if (prnData != null)
                {
                    PrinterData = prnData;
                }
                return true;
            }
            catch (Exception exc)
            {
                string csErrorMessage = exc.Message;
            }
            return false;
        }

        /// <summary>
        /// Caches the device's capability record in PrinterService. Returns true only when the core
        /// returned a non-null record, which the capability getters below need outside restart
        /// mode.
        /// </summary>
        public bool QueryPrinterServices()
        {
            bool bPrinterServices = false;
            try
            {
                IPrinterService objPrinterService = (IPrinterService)hardwareDiagnosticCore.GetPrinterServices(this.SelectedDevice);
                if (objPrinterService != null)
                {
                    PrinterService = objPrinterService;
                    bPrinterServices = true;
                }
            }
            catch (Exception exc)
            {
                string csErrorMessage = exc.Message;
                bPrinterServices = false;
            }
            return bPrinterServices;
        }

        /// <summary>
        /// Like the getters after it, this returns the restored field while
        /// GlobalDataHandler.Restart is true and the PrinterService value otherwise. It returns
        /// false when no PrinterService has been cached.
        /// </summary>
        public bool IsADFSupported()
        {
            bool bSupported = false;

            if (GlobalDataHandler.Restart == true)
            {
                bSupported = _bADFSupport;
                return bSupported;
            }

            if (this.PrinterService != null)
            {
                bSupported = this.PrinterService.ADFSupported;
            }

            return bSupported;
        }

        public bool IsWebServiceAvailable()
        {
            bool webServiceAvailable = false;

            if (GlobalDataHandler.Restart == true)
            {
                webServiceAvailable = _bWebServiceSupport;
                return webServiceAvailable;
            }       

            if (this.PrinterService != null)
            {
                webServiceAvailable = this.PrinterService.WebServiceAvailable;
            }

            return webServiceAvailable;
        }

        public bool IsDeviceStatusSupported()
        {
            bool isDeviceStatusSupported = false;

            if (GlobalDataHandler.Restart == true)
            {
                isDeviceStatusSupported = _bDeviceStatusSupport;
                return isDeviceStatusSupported;
            }       

            if (this.PrinterService != null)
            {
                isDeviceStatusSupported = this.PrinterService.DeviceStatusSupported;
            }

            return isDeviceStatusSupported;
        }
        public bool ISPQSupported()
        {
            bool bSupported = false;

            if (GlobalDataHandler.Restart == true)
            {
                bSupported = _bPQSupport;
                return bSupported;
            }            

            if (this.PrinterService != null)
            {
                bSupported = this.PrinterService.PQSupported;
            }

            return bSupported;
        }


        public bool IsPrintDiagPageSupported()
        {
            bool bSupported = false;

            if (GlobalDataHandler.Restart == true)
            {
                bSupported = _bPrintDiagSupport;
                return bSupported;
            }        

            if (this.PrinterService != null)
            {
                bSupported = this.PrinterService.PrintDiagSupport;
            }

            return bSupported;
        }

        public bool IsAlignPHSupported()
        {
            bool bSupported = false;
            
            if (GlobalDataHandler.Restart == true)
            {
                bSupported = _bAllignPHSupport;
                return bSupported;
            }

            if (this.PrinterService != null)
            {
                bSupported = this.PrinterService.AlignPrintHeadSupported;
            }

            return bSupported;
        }

        public bool IsCleanPHSupported()
        {
            bool bCleanPHsupported = false;

            if (GlobalDataHandler.Restart == true)
            {
                bCleanPHsupported = _bCleanPHSupport;
                return bCleanPHsupported;
            }
            
            if (this.PrinterService != null)
            {
                bCleanPHsupported = this.PrinterService.CleanPrintHeadSupported;
            }

            return bCleanPHsupported;
        }

        public bool IsLEDMSupported()
        {
            bool bLEDMSupported = false;
            
            if (GlobalDataHandler.Restart == true)
            {
                bLEDMSupported = _bLEDMSupported;
                return bLEDMSupported;
            }

            if (this.PrinterService != null)
            {
                bLEDMSupported = this.PrinterService.LEDMSupported;
            }

            return bLEDMSupported;
        }

        /// <summary>
        /// Follows the same restart rule as the flag getters, with an empty string as the value
        /// when PrinterService is null.
        /// </summary>
        public string GetInternalPrinterServices()
        {
            string strInternalPrinterServices = string.Empty;

            if (GlobalDataHandler.Restart == true)
            {
                strInternalPrinterServices = _strInternalPrinterServices;
                return strInternalPrinterServices;
            }
            
            if (this.PrinterService != null)
            {
                strInternalPrinterServices = this.PrinterService.InternalPrintServices;
            }

            return strInternalPrinterServices;
        }

        /// <summary>
        /// Reports whether the device asks for authentication, taken from the restored flag in
        /// restart mode or from PrinterService otherwise.
        /// </summary>
        public bool IsPassWordSet()
        {
            bool passwordSet = false;

            if (GlobalDataHandler.Restart == true)
            {
                passwordSet = _bAuthenticationRequired;
                return passwordSet;
            }
            
            if (this.PrinterService != null)
            {
                passwordSet = this.PrinterService.AuthenticationRequired;
            }
            return passwordSet;
        }

        public bool IsDeviceResetPossible()
        {
            bool resetPossible = false;

            if (GlobalDataHandler.Restart == true)
            {
                resetPossible = _bResetAvailable;
                return resetPossible;
            }
            
            if (this.PrinterService != null)
            {
                resetPossible = this.PrinterService.ResetAvailable;
            }
            return resetPossible;
        }

        /// <summary>
        /// Unlike most getters here, this has no restart branch. In restart mode it still answers
        /// from PrinterService and reads false while none is cached.
        /// </summary>
        public bool IsDeviceHardwareResetPossible()
        {
            bool resetPossible = false;

            if (this.PrinterService != null)
            {
                resetPossible = this.PrinterService.HardwareResetSupported;
            }
            return resetPossible;
        }

        public bool IsWebServiceEnabled()
        {
            bool bStatus = false;

            if (GlobalDataHandler.Restart == true)
            {
                bStatus = _bWebServiceEnabled;
                return bStatus;
            }

            if (this.PrinterService != null)
            {
                bStatus = this.PrinterService.WebServiceEnabled;
            }
            return bStatus;
        }

        /// <summary>
        /// GetCredentialStatus uses this address, so in restart mode credentials are checked
        /// against the restored URL.
        /// </summary>
        public string GetDeviceWebServiceURL()
        {
            string strWebURL = string.Empty;

            if (GlobalDataHandler.Restart == true)
            {
                strWebURL = _strWebServiceURL;
                return strWebURL;
            }
            
            if (this.PrinterService != null)
            {
                strWebURL = this.PrinterService.DeviceWebServiceURL;
            }
            return strWebURL;
        }

        public bool IseSCLSupported()
        {
            bool bStatus = false;

            if (GlobalDataHandler.Restart == true)
            {
                bStatus = _beSCLSupport;
                return bStatus;
            }
            
            if (this.PrinterService != null)
            {
                bStatus = this.PrinterService.ESCLSupported;
            }
            return bStatus;
        }

        public bool IseSCLEnabled()
        {
            bool bStatus = false;

            if (GlobalDataHandler.Restart == true)
            {
                bStatus = _beSCLEnable;
                return bStatus;
            }

            if (this.PrinterService != null)
            {
                bStatus = this.PrinterService.ESCLEnabled;
            }
            return bStatus;
        }

        /// <summary>
        /// Fax support and the Gen2 flag below are read only from PrinterService and have no
        /// restart branch.
        /// </summary>
        public bool IsFaxSupported()
        {
            bool bStatus = false;

            if (this.PrinterService != null)
            {
                bStatus = this.PrinterService.FaxSupported;
            }
            return bStatus;
        }

        public bool IsDeviceGen2()
        {
            bool deviceGen2 = false;

            if (this.PrinterService != null)
            {
                deviceGen2 = this.PrinterService.DeviceGen2;
            }
            return deviceGen2;
        }

        /// <summary>
        /// Compares the printer clock from TimeStamp with the PC clock and returns true when the PC
        /// is more than seven days ahead. The stamp is expected as a date, a 'T', a time and an
        /// optional '+' or '-' offset; the offset is cut off and not applied. An empty stamp, or
        /// one that fails to split or convert, gives false.
        /// </summary>
        public bool IsPrinterTimeOlderthanAWeek()
        {
            bool printertimeOutofsyncByaweek = false;
            try
            {
                logger.Info("Logging SelectedDeviceManager::IsPrinterTimeOlderthanAWeek()");
                string strPrinterTime = this.TimeStamp;
                logger.Info("Logging PrinterTime ={0}",strPrinterTime);
                if (!String.IsNullOrEmpty(strPrinterTime))
                {
                   // Formatting local time and splitting it back into numbers yields the current
                   // local time cut to whole seconds. This makes it comparable with the printer
                   // time, which is built the same way.
                   string PCTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                   string[] strarrpctimenew = PCTime.Split('-');
                   string[] strarrdate3 = strarrpctimenew[2].Split(' ');
                   string[] strarrTimepc = strarrdate3[1].Split(':');
                   DateTime pcDateTimenew = new DateTime(Convert.ToInt32(strarrpctimenew[0]),Convert.ToInt32(strarrpctimenew[1]), Convert.ToInt32(strarrdate3[0]),
                   Convert.ToInt32(strarrTimepc[0]), Convert.ToInt32(strarrTimepc[1]), Convert.ToInt32(strarrTimepc[2]));
                   logger.Info("Logging PCTime  ={0} ,{1}",PCTime,pcDateTimenew.ToString());
                   string[] strarrprintertime = strPrinterTime.Split('T');
                   // A time with a '+' offset is split on '+'. Otherwise the text is split on '-',
                   // which removes a negative offset and leaves a time with no offset intact; for
                   // instance "10:15:30-05:00" keeps "10:15:30".
                   string[] strarrtime = strarrprintertime[1].Contains("+")? strarrprintertime[1].Split('+'): strarrprintertime[1].Split('-');
                   string[] strarrdate = strarrprintertime[0].Split('-');
                   string[] strarrTimeprnt = strarrtime[0].Split(':');
                   DateTime prnDateTimenew = new DateTime(Convert.ToInt32(strarrdate[0]), Convert.ToInt32(strarrdate[1]), Convert.ToInt32(strarrdate[2]),
                  Convert.ToInt32(strarrTimeprnt[0]), Convert.ToInt32(strarrTimeprnt[1]), Convert.ToInt32(strarrTimeprnt[2]));
                   logger.Info("Logging FormattedPrinter Time  ={0} ", prnDateTimenew.ToString());
                   // The gap is PC minus printer, so a printer clock running ahead gives a
                   // negative value and never counts as a week old.
                   double totaldays = (pcDateTimenew - prnDateTimenew).TotalDays;
                   logger.Info("Logging TimeGap ={0}", totaldays);
                    // The test is strictly more than seven days: a gap of 7.5 days returns true,
                    // and exactly 7.0 returns false.
                    if (totaldays > 7)
                    {
                        printertimeOutofsyncByaweek = true;
                        logger.Info("Printer Time A Week Older");
                    }
                }
            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                printertimeOutofsyncByaweek = false;
            }
            return printertimeOutofsyncByaweek;
        }

        /// <summary>
        /// Same as GetInkInformation, but it asks for individual pen data and runs on a pool thread
        /// so the caller can await it.
        /// </summary>
        public async Task<bool> GetInkPartialInformation()
        {
            return await Task.Run(() =>
            {
                bool bresult = false;
                try
                {
                    IPenInfoCollection penInfoCol = hardwareDiagnosticCore.GetMarkingAgentInfo(this.SelectedDevice, PenInfoActionType.PEN_INFO_INDIVIDUAL);
                    if (penInfoCol != null)
                    {
                        this.PenCollection = penInfoCol;
                        bresult = true;
                    }
                }
                catch (Exception exc)
                {
                    string csError = exc.Message;
                    bresult = false;
                }
                return bresult;
            });
        }

        //restart related
        private bool _bDifferentiatedsupported;

        /// <summary>
        /// Decides whether differentiated support applies. Restart mode returns the restored flag,
        /// and scanners always get false. Otherwise it needs a care-pack page count other than -1,
        /// a non-empty audience that is not "Large", and cached pen and printer data. Every pen
        /// checked must pass, and then the page count per month must exceed the threshold. Only
        /// then is SetDifferentiatedSupport set, and it is never cleared here.
        /// </summary>
        public bool IsDifferentiatedSupported()
        {
            bool bResult = false;

            if (GlobalDataHandler.Restart == true)
            {
                bResult = _bDifferentiatedsupported;
                return bResult;
            }

            //For Scanners this method should return false.
            if (GetDeviceType() == DeviceType.DEVICE_SCANNER)
            {
                return false;
            }

            string targetaudiance = this.SelectedDevice.ProductAudienceInfo;
            bool bLEDM = IsLEDMSupported();
            // A care-pack page count of -1 fails the first condition, so the method returns false
            // without looking at the pens.
            int carepackPageCount = GlobalDataHandler.PageCount;
            if (-1 != carepackPageCount && !string.IsNullOrEmpty(targetaudiance) &&
                !string.Equals(targetaudiance, "Large", StringComparison.CurrentCultureIgnoreCase) &&
                this.PenCollection != null && this.PrinterData != null)
            {
                int PenCount = this.PenCollection.Count;
                for (int i = 1; i < PenCount; i++)
                {
                    IPenInfo penInfo = (IPenInfo)this.PenCollection[i];
                    string strBrand = penInfo.Brand;
                    string strUnits = penInfo.CartridgeUse;
                    string strNotAvailable = GlobalMethodHandler.GetStringFromID("HPDU_NOT_AVAILABLE");
                    if (!string.Equals(strBrand, strNotAvailable, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(strUnits, strNotAvailable, StringComparison.OrdinalIgnoreCase) ||
                        !string.IsNullOrEmpty(strBrand) || !string.IsNullOrEmpty(strUnits))
                    {
                        // A pen passes only when its brand parses to a non-zero number and its
                        // usage parses to zero; text that does not parse counts as 0. For example,
                        // brand "2" with usage "0" continues, while brand "abc" or usage "25"
                        // returns false.
                        Int32 nBrand = 0;
                        Int32.TryParse(strBrand, out nBrand);
                        Int32 nUnits = 0;
                        Int32.TryParse(strUnits, out nUnits);
                        if (nBrand == 0 || nUnits != 0)
                        {
                            return false;
                        }
                        else
                        {
                            continue;
                        }

                    }
                    else
                    {
                        return false;
                    }
                }

                string startInformation = this.PrinterData.PageCount;
                string bornDate = this.PrinterData.BornDate;
                // The page count and born date from PrinterData feed the per-month test against
                // the care-pack count, and the helper decides the comparison.
                if (GlobalMethodHandler.IsPageCountPerMonthGreater(startInformation, bornDate, carepackPageCount))
                {
                    SetDifferentiatedSupport = true;
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Asks a fresh installation core which solution type the device has. Only the unavailable,
        /// available and patch-only results count as a successful query. Any other value returns
        /// false with IsSoftwareAvailabilityUnknown still false. An exception sets that flag to
        /// true and leaves swAvailability as the caller passed it.
        /// </summary>
        public bool GetDeviceSolutionType(ref SoftwareAvailability swAvailability)
        {
            bool bSolutionTypeQueried = false;
            IsSoftwareAvailabilityUnknown = false;
            try
            {
                IPrinterInstallationCore printerInstallationCore = new CoPrinterInstallationCoreClass();
                swAvailability = printerInstallationCore.GetDeviceSolutionType(this.SelectedDevice);
                if (swAvailability == SoftwareAvailability.SOL_SW_UNAVAILABLE ||
                    swAvailability == SoftwareAvailability.SOL_SW_AVAILABLE ||
                    swAvailability == SoftwareAvailability.SOL_SW_PATCH_ONLY)
                {
                    bSolutionTypeQueried = true;
                }
            }
            catch (Exception exc)
            {
                logger.Error("Logging DeviceSolutionType for exception= {0}", exc.Message);
                IsSoftwareAvailabilityUnknown = true;
            }
            return bSolutionTypeQueried;
        }

        /// <summary>
        /// Decides from the SWLS function letters and the device's function type whether a driver
        /// is missing. The letter P keeps bScanSupport, and S keeps bDriverAvailable. An empty list
        /// keeps both, except that a fax device drops bScanSupport. With both flags, the result is
        /// false for function types ALL, PRINT or SCAN. With only bScanSupport it is false for ALL
        /// or PRINT, with only bDriverAvailable for ALL or SCAN, and with neither flag it is false.
        /// </summary>
        public bool IsMissingDriver()
        {
            bool bDriverAvailable = true;
            bool bScanSupport = true;
            bool bMissingDriver = false;
            string strSupportedTypes = this.SelectedDevice.SWLSFunctionType;
            if (string.IsNullOrEmpty(strSupportedTypes))
            {
                if (GetDeviceType() == DeviceType.DEVICE_FAX)
                {
                    bScanSupport = false;
                }            
            }
            else
            {
                // Letters are matched anywhere in the text after upper-casing. For example, "ps"
                // keeps both flags, while "P" alone with a SCAN function type leads to true.
                strSupportedTypes = strSupportedTypes.ToUpper();
                if (!strSupportedTypes.Contains("P"))
                {
                    bScanSupport = false;
                }
                if (!strSupportedTypes.Contains("S"))
                {
                    bDriverAvailable = false;
                }
            }
            if (bScanSupport && bDriverAvailable)
            {
                // Each step runs only while the result is still true, so together the three checks
                // clear it when the function type is ALL, PRINT or SCAN.
                bMissingDriver = (GetFunctionType().Equals(DeviceFunctionType.DEVICE_FUNCTION_ALL) ? false : true);
                if (bMissingDriver)
                {
                    logger.Info("Logging IsMissingDriver for PrintSupport specialcase");
                    bMissingDriver = (GetFunctionType().Equals(DeviceFunctionType.DEVICE_FUNCTION_PRINT) ? false : true);
                }
                if (bMissingDriver)
                {
                    logger.Info("Logging IsMissingDriver for ScanSupport specialcase");
                    bMissingDriver = (GetFunctionType().Equals(DeviceFunctionType.DEVICE_FUNCTION_SCAN) ? false : true);
                }
            }
            else if (bScanSupport)
            {
                if (GetFunctionType().Equals(DeviceFunctionType.DEVICE_FUNCTION_ALL))
                {
                    bMissingDriver = false;

                    logger.Info("Logging IsMissingDriver false for PrintSupport in when function type is Function_All ");
                }
                else
                {
                    bMissingDriver = (GetFunctionType().Equals(DeviceFunctionType.DEVICE_FUNCTION_PRINT) ? false : true);
                }

            }
            else if (bDriverAvailable)
            {
                if (GetFunctionType().Equals(DeviceFunctionType.DEVICE_FUNCTION_ALL))
                {
                    bMissingDriver = false;
                    logger.Info("Logging IsMissingDriver false for ScanSupport in when function type is Function_All ");
                }
                else
                {
                    bMissingDriver = (GetFunctionType().Equals(DeviceFunctionType.DEVICE_FUNCTION_SCAN) ? false : true);
                }

            }
            return bMissingDriver;
        }

        /// <summary>
        /// Asks the core to reset the device with the given credentials. Returns
        /// ErrorCodes.ERR_NONE on success, otherwise the code GlobalMethodHandler maps from the
        /// exception message.
        /// </summary>
        public string DeviceReset(RESETTYPE resetType, string usrNme, string usrpd)
        {
            string strErrorCode = ErrorCodes.ERR_NONE;
            try
            {
                hardwareDiagnosticCore.InokeDeviceReset(this.SelectedDevice, resetType, usrNme, usrpd);

            }
            catch (Exception exc)
            {
                string sMesg = exc.Message;
                strErrorCode = GlobalMethodHandler.GetErrorCode(exc.Message);
            }
            return strErrorCode;
        }
        /// <summary>
        /// Returns DEVICE_FUNCTION_UNKNOWN when no device is selected. Exceptions from reading the
        /// device are rethrown to the caller.
        /// </summary>
        private DeviceFunctionType GetFunctionType()
        {
            DeviceFunctionType devType = DeviceFunctionType.DEVICE_FUNCTION_UNKNOWN;
            try
            {
                if (this.SelectedDevice != null)
                {
                    devType = this.SelectedDevice.DeviceFunctionType;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return devType;
        }

        /// <summary>
        /// Updates the IP stored in a device's INI file under the common application-data folder.
        /// The device folder is looked for first by driver name and then by model name, each
        /// followed by NetworkDevices, and the file is named after the serial number. Returns true
        /// only when the file exists, its stored IPAddress differs from csIp (ignoring case) and
        /// the new value was written. The ref arguments are only read.
        /// </summary>
        public bool UpdateIPForKarnakDevice(ref string csSerial, ref string csIp, ref string csDriver, ref string csModel)
        {
            StringBuilder sbPath = new StringBuilder();
            string csCommonFolderPath = string.Empty;
            bool b_DriverPathFound = false;
            try
            {
                sbPath.Append(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                sbPath.Append("\\HP\\");
                csCommonFolderPath = sbPath.ToString();
                sbPath.Append(csDriver);
                sbPath.Append("\\NetworkDevices\\");
                if (Directory.Exists(sbPath.ToString()))
                {
                    b_DriverPathFound = true;
                }
                else
                {
                    // Rebuilding from the saved common folder drops the driver segment, so the
                    // model path does not contain both names.
                    sbPath.Clear();
                    sbPath.Append(csCommonFolderPath);
                    sbPath.Append(csModel);
                    sbPath.Append("\\NetworkDevices\\");
                    if (Directory.Exists(sbPath.ToString()))
                    {
                        b_DriverPathFound = true;
                    }
                }
                if (b_DriverPathFound)
                {
                    sbPath.Append(csSerial);
                    sbPath.Append(".ini");
                    if (File.Exists(sbPath.ToString()))
                    {
                        string csOldIP = GetIPFromINIFile(sbPath.ToString());
                        if (!string.Equals(csOldIP, csIp, StringComparison.CurrentCultureIgnoreCase))
                        {
                            INIHelper.WriteValue("DeviceInfo", "IPAddress", csIp, sbPath.ToString());
                            return true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string csError = exc.Message;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reads the IPAddress key of the DeviceInfo section, the same key that
        /// UpdateIPForKarnakDevice writes.
        /// </summary>
        private string GetIPFromINIFile(string csINIFilePath)
        {
            string csExistingIp = INIHelper.ReadValue("DeviceInfo", "IPAddress", csINIFilePath);
            return csExistingIp;
        }

        /// <summary>
        /// Starts out true and turns false only if the core throws while printing the PNG self-test
        /// page.
        /// </summary>
        public bool MakePNGPrintTest()
        {
            bool bPrintTestPage = true;
            try
            {
                hardwareDiagnosticCore.PrintTestPage(this.SelectedDevice, PrintPageType.PAGE_PNG_SELFTEST, String.Empty, String.Empty);
            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                bPrintTestPage = false;
            }
            return bPrintTestPage;
        }

        /// <summary>
        /// Returns true when the core enables eSCL with the given credentials without throwing.
        /// </summary>
        public bool EnableESCL(string strUserName, string strPassword)
        {
            bool bESCLEnabled = false;
            try
            {
                hardwareDiagnosticCore.EnableESCL(this.SelectedDevice, strUserName, strPassword);
                bESCLEnabled = true;
            }
            catch (Exception exc)
            {
                string strErrMsg = exc.Message;
                bESCLEnabled = false;
            }
            return bESCLEnabled;
        }

        /// <summary>
        /// These Set methods let code outside the class assign values whose property setters are
        /// private.
        /// </summary>
        public void SetHasSWLSSupport(bool value)
        {
            this.HasSWLSSupport = value;
        }
        public void SetWarranty(string value)
        {
            this.Warranty = value;
        }
        public void SetCV1(string value)
        {
            this.CV1 = value;
        }
        public void SetTimeStamp(string value)
        {
            this.TimeStamp = value;
        }
        public void SetPrinterServices(IPrinterService printerService)
        {
            this.PrinterService = printerService;
        }

        /// <summary>
        /// Reads the installed HPU version from the registry key chosen by OS bitness. An absent
        /// key, or any failure while reading, yields an empty string: the inner catch rethrows into
        /// the outer one, which swallows it.
        /// </summary>
        private string GetHPUVersionFromRegistry()
        {
            string hpuversion = String.Empty;
            try
            {
                RegistryKey localMachine = Registry.LocalMachine;
                string str = String.Empty;
                SystemInfo systemInfo = new SystemInfo();
                if (systemInfo.Is64BitOperatingSystem)
                {
                    str = Constants.REGISTRY_SOFTWARE_UPDATE_64;
                }
                else
                {
                    str = Constants.REGISTRY_SOFTWARE_UPDATE;
                }
                if (null != GlobalMethodHandler.CheckForRegistrySubKey(localMachine, str))
                {
                    try
                    {
                        hpuversion = Convert.ToString(GlobalMethodHandler.GetRegValue(localMachine, str, Constants.VERSION_SECTION));
                        if (null != hpuversion)
                        {

                            return hpuversion;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                return hpuversion;
            }
            catch (Exception exc)
            {
                string strMessage = exc.Message;
            }
            return hpuversion;
        }

        /// <summary>
        /// Returns true when the minimum HPU version required by SWLS sorts after the installed
        /// one. Both are compared as strings with CompareTo, not as numbers; for example, "2.5"
        /// against "2.4" is positive and gives true. An empty version on either side, or an
        /// exception, gives false.
        /// </summary>
        public bool IsHPUpdateNeeded()
        {
            bool bDownload = false;
            try
            {
                string strMinHPUVersion;
                string strHPUVersionFromRegistry = null;

                strHPUVersionFromRegistry = GetHPUVersionFromRegistry();
                strMinHPUVersion = this.SelectedDevice.SWLSHPUMinVersion;
                if (!string.IsNullOrEmpty(strHPUVersionFromRegistry) &&
                    !string.IsNullOrEmpty(strMinHPUVersion))
                {
                    if (strMinHPUVersion.CompareTo(strHPUVersionFromRegistry) > 0)
                    {
                        bDownload = true;
                    }
                }
            }
            catch (Exception exc)
            {
                string csError = exc.Message;
                bDownload = false;
            }
            return bDownload;
        }

        /// <summary>
        /// Only printers get an SLC lookup. The parameters are built first and then passed to a new
        /// proxy.
        /// </summary>
        public void GetSLCValueFromServer()
        {
            if (DeviceType.DEVICE_PRINTER == this.SelectedDevice.DeviceType)
            {
                SetParametersRequiredForSLC();
                string strErrorCode = string.Empty;
                IOGProxy ioS = new IOGProxy();
                ioS.SetQueryParameters(_SLCQueryParameters);
      
                ioS.GetSLC(string.Empty, ref strErrorCode);

                this.SLCValue = strErrorCode;
            }
        }

        /// <summary>
        /// Fills the SLC query parameters from the selected device and the cached PrinterData. The
        /// product number is cut at its first comma, so "ABC12A,XYZ" becomes "ABC12A".
        /// </summary>
        public void SetParametersRequiredForSLC()
        {
            _SLCQueryParameters = new IOGQueryParameters();
            _SLCQueryParameters.strClient = "814";
            string strMASL = string.Empty;
            string strCMAV = string.Empty;
            string strCHMAV = string.Empty;
            string strServiceID = string.Empty;
            string strProductName = string.Empty;
            string strWarranty = string.Empty;

            _SLCQueryParameters.strCC = GlobalDataHandler.CountryCode;
            _SLCQueryParameters.strLC = GlobalDataHandler.LanguageCode;
            string sProductNumber = this.SelectedDevice.ProductNumber;
            int icomma = sProductNumber.IndexOf(',');
            if (icomma != -1)
            {
                sProductNumber = sProductNumber.Substring(0, icomma);
            }
            _SLCQueryParameters.strProductNo = sProductNumber;
            _SLCQueryParameters.strProductNameOID = this.SelectedDevice.ProductNameOIDbyPDS;
            _SLCQueryParameters.strProductLine = this.SelectedDevice.ProductLine;
            _SLCQueryParameters.strCountryAndRegionName = this.SelectedDevice.CountryAndRegionName;

            string csDeviceSerialNumber = this.SelectedDevice.SerialNumber;
            // Without PrinterData, the service ID, MASL, CMAV, CHMAV and warranty stay empty
            // strings, and the product name is not set on the parameters.
            if (null != this.PrinterData)
            {
                strServiceID = this.PrinterData.ServiceID;
                if (String.Compare(strServiceID, "Not Available") == 0)
                {
                    // A "Not Available" service ID is replaced by "00000", and empty MASL, CMAV
                    // and CHMAV values by "0", so these parameters hold a value whenever
                    // PrinterData exists.
                    strServiceID = "00000";
                }
                if (String.IsNullOrEmpty(csDeviceSerialNumber))
                {
                    csDeviceSerialNumber = this.PrinterData.SerialNumber;
                }
                strCMAV = this.PrinterData.PrinterCMAV;
                strCHMAV = this.PrinterData.PrinterCHMAV;
                strMASL = this.PrinterData.PrinterMASL;
                if (string.IsNullOrEmpty(strCMAV))
                {
                    strCMAV = "0";
                }
                if (string.IsNullOrEmpty(strCHMAV))
                {
                    strCHMAV = "0";
                }
                if (string.IsNullOrEmpty(strMASL))
                {
                    strMASL = "0";
                }
                strWarranty = this.PrinterData.EstWarrantyStatus;
                // The warranty becomes "yes" only for exactly "In"; any other status, including
                // null, becomes "no".
                strWarranty = String.Compare(strWarranty, "In") == 0 ? "yes" : "no";
                strProductName = this.PrinterData.ModelName;
                _SLCQueryParameters.strProductName = strProductName;
            }

            if (string.IsNullOrEmpty(strProductName))
            {
                strProductName = this.SelectedDevice.ModelName;
            }
            _SLCQueryParameters.strMASL = strMASL;
            _SLCQueryParameters.strCMAV = strCMAV;
            _SLCQueryParameters.strCHMAV = strCHMAV;
            _SLCQueryParameters.strSerialNo = csDeviceSerialNumber;
            _SLCQueryParameters.strServiceID = strServiceID;
            _SLCQueryParameters.strWarranty = strWarranty;

        }

        /// <summary>
        /// For MFP devices only, checks whether the device's scan part is registered for the
        /// connection in use. A port holding an IPv4 or IPv6 address selects the network check, and
        /// otherwise a USB connection selects the USB check. Anything else returns false.
        /// </summary>
        public bool IsTransformerDeviceHasScanNodeInstalled()
        {
            bool bTwainScriptInstalled = false;
            // Reads the device through Instance, the same singleton whose SelectedDevice the USB
            // branch reads through this.
            if (DeviceType.DEVICE_MFP == Instance.SelectedDevice.DeviceType)
            {
                string portId = Instance.SelectedDevice.Port;
                if (IsDeviceHasValidIPV4Port(portId) || IsIpv6(portId))
                {
                    logger.Info("Transofmer Device with TCP Port");
                    return IsDeviceHasTwainScanInstalled(true);
                }
                else if (DeviceConnectionType.DEVICE_USB == this.SelectedDevice.DeviceConnectionType)
                {
                    logger.Info("Transofmer Device with USB Port");
                    return IsDeviceHasTwainScanInstalled(false);
                }
            }
            return bTwainScriptInstalled;
        }

        /// <summary>
        /// Looks under the current user's hive first and reads the local machine hive only when the
        /// current user lacks the model's subkey. A registry error gives false.
        /// </summary>
        private bool IsDeviceHasTwainScanInstalled(bool isNetworkDevice)
        {
            bool isTransformerDeviceHasScanNode = false;
            try
            {             
                RegistryKey currentUser = Registry.CurrentUser;
                string registrypath = "Software\\SSScan\\" + SelectedDevice.ModelName;
                if (null != GlobalMethodHandler.CheckForRegistrySubKey(currentUser, registrypath))
                {
                    isTransformerDeviceHasScanNode = IsTransformerDeviceHasEntryForTWAINInRegistry(currentUser, registrypath, isNetworkDevice);
                }
                else
                {
                    RegistryKey localMachine = Registry.LocalMachine;
                    if (null != GlobalMethodHandler.CheckForRegistrySubKey(localMachine, registrypath))
                    {
                        isTransformerDeviceHasScanNode = IsTransformerDeviceHasEntryForTWAINInRegistry(localMachine, registrypath, isNetworkDevice);
                    }
                }
                return isTransformerDeviceHasScanNode;
            }
            catch (Exception exc)
            {
                string csERror = exc.Message;
            }
            return isTransformerDeviceHasScanNode;
        }

        /// <summary>
        /// A stored "1" stands for a network connection and "0" for a USB one. The value matches
        /// only when it agrees with isNetworkDevice, so "1" during a USB check gives false.
        /// </summary>
        private bool IsTransformerDeviceHasEntryForTWAINInRegistry(RegistryKey key, string subKey, bool isNetworkDevice)
        {          
            bool hasScanInstalled = false;
            try
            {                
                object twainRegValue = GlobalMethodHandler.GetRegValue(key, subKey, Constants.TRANSFORMER_TWAIN_CONNECTION_TYPE);
                if (null != twainRegValue)
                {
                    string strRegValue = twainRegValue.ToString();
                    if ((strRegValue == "1" && isNetworkDevice)
                        || (strRegValue == "0" && !isNetworkDevice))
                        hasScanInstalled = true;
                }
            }
            catch (Exception exc)
            {
                return hasScanInstalled;
            }

            return hasScanInstalled;
        }

        /// <summary>
        /// A port name with underscores is split, and each piece is checked recursively, returning
        /// at the first valid one. Otherwise the whole text must have four non-empty dot-separated
        /// parts and parse as an IP address.
        /// </summary>
        private bool IsDeviceHasValidIPV4Port( string port)
        {
            logger.Info("Validating IP Address:{0},",port);
            bool bStatus = false;
            if (port.Contains("_"))
            {
                string[] portArray = port.Split('_');
                foreach (string portElement in portArray)
                {
                    if (IsDeviceHasValidIPV4Port(portElement))
                    {
                        logger.Info("Device with TCPIPV4 Port");
                        return true; // no need to check further as the requirement is to find atleast one valid TCPIPv4 port.
                    }
                }
            }
            // The part count runs before TryParse because TryParse also accepts shorter forms.
            // Requiring four parts limits the match to the full dotted form.
            if (port.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length == 4)
            {
                IPAddress ipaddress;
                if (IPAddress.TryParse(port, out ipaddress))
                {
                    logger.Info("Device with TCPIPV4 Port");
                    bStatus = true;
                }
            }
            return bStatus;
        }

        /// <summary>
        /// Treats the port as IPv6 only when it contains '[' or ':' and has exactly five colons;
        /// any other colon count gives false.
        /// </summary>
        private bool IsIpv6( string port)
        {            
            bool bStatus = false;
            if (port.Contains("[") || port.Contains(":"))
            {
                int count = port.Split(':').Length - 1;
                if (count ==5)
                {
                    logger.Info("Device with TCPIPV4 Port");
                    bStatus = true; 
                }
            }
            return bStatus;
        }

        /// <summary>
        /// Returns true when the device appears in any of three global lists for manual firmware
        /// upgrade. They are checked in order by make-and-model family, product number and PID,
        /// each compared ignoring case. A null or empty list, or a blank value, skips that check.
        /// SelectedDevice must be set once the family check fails.
        /// </summary>
        public bool IsFWUpgradeNeeded()
        {
            #region single model or family
            var manualFWUpgradeProductFamilyList = GlobalDataHandler.manualFWUpgradeProductFamilyList;
            logger.Info($"MakeAndModelFamily is {MakeAndModelFamily}");
            if (!string.IsNullOrWhiteSpace(MakeAndModelFamily) && manualFWUpgradeProductFamilyList != null && manualFWUpgradeProductFamilyList.Count > 0
                    && manualFWUpgradeProductFamilyList.Exists(x => x.Equals(MakeAndModelFamily, StringComparison.OrdinalIgnoreCase))) return true;
            #endregion

            #region product number
            var ProductNumber = SelectedDevice.ProductNumber;
            logger.Info($"Product Number is {ProductNumber}");
            var manualFWUpgradeProductNumberList = GlobalDataHandler.manualFWUpgradeProductNumberList;
            if(!string.IsNullOrWhiteSpace(ProductNumber) && manualFWUpgradeProductNumberList!=null && manualFWUpgradeProductNumberList.Count >0
                    && manualFWUpgradeProductNumberList.Exists(x=>x.Equals(ProductNumber, StringComparison.OrdinalIgnoreCase)))
            {
                logger.Info("ProductNumber matches for FWUpgrade");
                return true;
            }

            var PID = SelectedDevice.PID;
            logger.Info($"PID is {PID}");
            var manualFWUpgradeProductIDList = GlobalDataHandler.manualFWUpgradeProductIDList;
            if (!string.IsNullOrWhiteSpace(PID) && manualFWUpgradeProductIDList!=null && manualFWUpgradeProductIDList.Count >0
                    && manualFWUpgradeProductIDList.Exists(x=>x.Equals(PID, StringComparison.OrdinalIgnoreCase)))
            {
                logger.Info("PID matches for FWUpgrade");
                return true;
            }
            #endregion product number
            return false;
        }

        #region AZNP firmware upgrade

        /// <summary>
        /// The AZNP setters store a value and log it.
        /// </summary>
        public void SetDevcieMakeAndModelFamily(string value)
        {
            MakeAndModelFamily = value;
            logger.Info("MakeAndModelFamily :{0}", MakeAndModelFamily);
        }
        public void SetAZNPOldFWDateCode(string value)
        {
            AZNPOldFWDateCode = value;
            logger.Info("OldFWDateCode :{0}", AZNPOldFWDateCode);
        }
        
        public void SetAZNPFWVersion(string value)
        {
            AZNPFWVersion = value;
            logger.Info("FWVersion :{0}", AZNPFWVersion);
        }
        public void SetAZNPNewFDateCode(string value)
        {
            AZNPNewFDateCode = value;
            logger.Info("NewFDateCode :{0}", AZNPNewFDateCode);
        }
        
        public void SetAZNPFWUpdateRequiredStatus(bool value)
        {
            AZNPFWUpdateRequired = value;
            logger.Info("FWUpdateRequired :{0}", AZNPFWUpdateRequired);
        }
        
        public void SetAZNPEWSPasswordRequiredStatus(bool value)
        {
            AZNPEWSPasswordRequired = value;
            logger.Info("EWSPasswordRequired :{0}", AZNPEWSPasswordRequired);
        }
        
        public void SetAZNPAZNPAutoFWUpdateOnStatus(bool value)
        {
            AZNPAZNPAutoFWUpdateOn = value;
            logger.Info("AutoFWUpdateOn :{0}", AZNPAZNPAutoFWUpdateOn);
        }
        public void SetAZNPUpdateLockStateStatus(bool value)
        {
            AZNPUpdateLockStateEnabled = value;
            logger.Info("UpdateLockStateEnabled :{0}", AZNPUpdateLockStateEnabled);
        }

        /// <summary>
        /// The AZNP device operations return an empty string on success and, on failure, the code
        /// mapped from the exception message, logging the outcome either way.
        /// </summary>
        public string SetEWSPasswordofAZNPDevice(string strUserName, string strPassWord)
        {
            string strErrorCode = string.Empty;
            try
            {
                hardwareDiagnosticCore.SetEWSPasswordofAZNP(strUserName, strPassWord);
            }
            catch (Exception exc)
            {
                strErrorCode = GlobalMethodHandler.GetErrorCode(exc.Message);
                logger.Info("SetEWSPasswordofDevice Failed with  :{0}, {1}", strErrorCode, exc.Message);
            }
            logger.Info("SetEWSPasswordofDevice returned  :{0}", strErrorCode);
            return strErrorCode;
        }

        public string SetAutoFirmwareUpdateOnofAZNPDevice()
        {
            string strErrorCode = string.Empty;
            try
            {
                hardwareDiagnosticCore.SetAutoFirmwareUpdateOnforAZNP();
            }
            catch (Exception exc)
            {
                strErrorCode = GlobalMethodHandler.GetErrorCode(exc.Message);
                logger.Info("SetAutoFirmwareUpdateOnDevice Failed with  :{0}, {1}", strErrorCode, exc.Message);
            }
            logger.Info("SetAutoFirmwareUpdateOnofDevice returned  :{0}", strErrorCode);
            return strErrorCode;
        }

        public string SetUpdateLockStateofAZNPDevice(bool bEnableDisable)
        {
            string strErrorCode = string.Empty;
            try
            {
                hardwareDiagnosticCore.SetUpdateLockState(bEnableDisable);
            }
            catch (Exception exc)
            {
                strErrorCode = GlobalMethodHandler.GetErrorCode(exc.Message);
                logger.Info("SetUpdateLockStateofDevice Failed with  :{0},{1}", strErrorCode,exc.Message);
            }
            logger.Info("SetUpdateLockStateofDevice returned  :{0}", strErrorCode);
            return strErrorCode;
        }

        /// <summary>
        /// Runs the firmware download on a pool thread. The closure writes errorCode, which is read
        /// only after the await completes.
        /// </summary>
        public async Task<string> DownloadFWUpdateFileofAZNPDevice()
        {
            string errorCode = string.Empty;
            await Task.Run(() =>
              {
                  try
                  {
                      hardwareDiagnosticCore.DownloadAZNPFWUpdateFile();
                  }
                  catch (Exception exc)
                  {
                      errorCode = GlobalMethodHandler.GetErrorCode(exc.Message);
                      logger.Info("DownloadFWUpdateFileofDevice Failed with :{0}, {1}", errorCode, exc.Message);
                  }
                  logger.Info("DownloadFWUpdateFileofDevice returned  :{0}", errorCode);
              });
            return errorCode;
        }
        /// <summary>
        /// Runs the firmware upgrade and caches the core's result in AZNPPrinterFWData, even when
        /// it is null. A non-null result refreshes the old and new date codes and the version, and
        /// the Set calls that follow reassign the same values and log them. Errors come back as a
        /// mapped code, as in the other AZNP operations.
        /// </summary>
        public string PerformFirmwareUpgradeofAZNPDevice()
        {
            string strErrorCode = string.Empty;
            try
            {
                IAZNPPrinterFirmwareData aZNPPrinterFWData = new AZNPPrinterFirmwareDataClass();
                aZNPPrinterFWData = (IAZNPPrinterFirmwareData)hardwareDiagnosticCore.PerformAZNPFWUpgrade();
                this.AZNPPrinterFWData = aZNPPrinterFWData;
                if (aZNPPrinterFWData != null)
                {
                    AZNPOldFWDateCode = aZNPPrinterFWData.AZNPOldFWDateCode;
                    AZNPFWVersion = aZNPPrinterFWData.AZNPFWVersion;                   
                    AZNPNewFDateCode = aZNPPrinterFWData.AZNPNewFWDateCode;
                }
                SetAZNPOldFWDateCode(AZNPOldFWDateCode);
                SetAZNPFWVersion(AZNPFWVersion);              
                SetAZNPNewFDateCode(AZNPNewFDateCode);
                logger.Info("OldFWDateCode :{0}", AZNPOldFWDateCode);
                logger.Info("FWVersion :{0}", AZNPFWVersion);
                logger.Info("NewFDateCode :{0}", AZNPNewFDateCode);
            }
            catch (Exception exc)
            {
                strErrorCode = GlobalMethodHandler.GetErrorCode(exc.Message);
                logger.Info("PerformFirmwareUpgradeofDevice Failed with  :{0}, {1}", strErrorCode,exc.Message);
            }
            logger.Info("PerformFirmwareUpgradeofDevice returned  :{0}", strErrorCode);
            return strErrorCode;
        }

        public string ClearAZNPFWUpgradeResources()
        {
            string strErrorCode = string.Empty;
            try
            {
                hardwareDiagnosticCore.ClearAZNPFWUpgradeResources();
            }
            catch (Exception exc)
            {
                strErrorCode = GlobalMethodHandler.GetErrorCode(exc.Message);
                logger.Info("ClearFWUpgradeResources Failed with :{0}, {1}", strErrorCode,exc.Message);
            }
            return strErrorCode;
        }

        #endregion AZNP firmware upgrade

        /// <summary>
        /// Prefers the device's serial number and falls back to PrinterData when it is empty.
        /// Returns an empty string if neither has one.
        /// </summary>
        public string GetSerialNumber()
        {
            string strSerialNumber = string.Empty;
            try
            {
                if (this.SelectedDevice != null)
                {
                    strSerialNumber = this.SelectedDevice.SerialNumber;
                    logger.Info("SerailNumber from IDevice :{0}", strSerialNumber);
                }
                if (string.IsNullOrEmpty(strSerialNumber) && this.PrinterData != null)
                {
                    strSerialNumber = this.PrinterData.SerialNumber;
                    logger.Info("SerailNumber from PrinterData :{0}", strSerialNumber);
                }
            }
            catch (Exception ex)
            {              
                string strMessage = ex.Message;
                logger.Info("Exception : {0}",strMessage);
            }
            return strSerialNumber;
        }

        #region Print DevicePatch Methods
        /// <summary>
        /// Both reset checks in this region read PrinterService only and have no restart branch.
        /// </summary>
        public bool IsDeviceResetToFactoryDefaultPossible()
        {
            bool resetPossible = false;

            if (this.PrinterService != null)
            {
                resetPossible = this.PrinterService.ResetToFactoryDefault;
            }
            return resetPossible;
        }
        public bool IsDeviceResetToColdResetPossible()
        {
            bool resetPossible = false;

            if (this.PrinterService != null)
            {
                resetPossible = this.PrinterService.ResetToColdReset;
            }
            return resetPossible;
        }

        #endregion

        #region Download Methods

        /// <summary>
        /// Shared installation core for the download path; Download and CancelDownload each replace
        /// it with a new instance.
        /// </summary>
        private static CoPrinterInstallationCore _printerInstallationCore = null;

        /// <summary>
        /// Downloads the device software while honouring cancellation. The token and progress
        /// reporter are stored in fields because the core's progress callback reads them. After an
        /// internet check on a pool thread, the method polls the download task every 100 ms and
        /// checks the token each time. Cancellation calls CancelDownload and returns FAILED_CANCEL.
        /// Any other exception also yields FAILED_CANCEL, including one from a faulted download
        /// when its Result is read.
        /// </summary>
        public async Task<DownloadStatus> PerformSoftwareDownload(IDevice selectedDevice, IProgress<int> progress, CancellationTokenSource cancelTokenSource)
        {
            DownloadStatus downloadStatus = DownloadStatus.DOWNLOADSTATUS_FAILED;
            _cancelTokenSource = cancelTokenSource;
            _cancelToken = _cancelTokenSource.Token;
            _downloadProgress = progress;
            try
            {
                bool isNetworkCableConnected = await Task.Run(() =>
                {
                    return GlobalMethodHandler.IsInternetConnected();
                });
                if (isNetworkCableConnected)
                {
                    var softwareDownloadTask = Download(selectedDevice, downloadStatus);
                    // IsCompleted is also true for a faulted or canceled task, so the loop ends as
                    // soon as the download stops for any reason.
                    while (!softwareDownloadTask.IsCompleted && !softwareDownloadTask.IsFaulted)
                    {
                        await Task.Delay(100);
                        _cancelToken.ThrowIfCancellationRequested();
                    }
                    // A cancel requested after the last poll returns the initial FAILED status
                    // rather than the task's result.
                    if (_cancelToken.IsCancellationRequested)
                    {
                        return downloadStatus;
                    }
                    downloadStatus = softwareDownloadTask.Result;
                }
                else
                {
                    downloadStatus = DownloadStatus.DOWNLOADSTATUS_FAILED_INTERNETUNAVAILABLE;
                }
            }
            catch (OperationCanceledException)
            {
                this.CancelDownload();
                downloadStatus = DownloadStatus.DOWNLOADSTATUS_FAILED_CANCEL;
            }
            catch (Exception )
            {
                downloadStatus = DownloadStatus.DOWNLOADSTATUS_FAILED_CANCEL;
            }
            return downloadStatus;
        }

        /// <summary>
        /// The downloaded parameter only serves as the slot the pool-thread closure writes into.
        /// The core reports progress through PrinterInstallationCore_OnDownloadProgress.
        /// </summary>
        private async Task<DownloadStatus> Download(IDevice selectedDevice, DownloadStatus downloaded)
        {
            await Task.Run(() =>
            {
                _printerInstallationCore = new CoPrinterInstallationCoreClass();
                downloaded = _printerInstallationCore.DownloadSolution(selectedDevice, PrinterInstallationCore_OnDownloadProgress);
            });
            return downloaded;
        }

        IProgress<int> _downloadProgress;
        /// <summary>
        /// Forwards the core's progress to the stored reporter, raising zero to 1 so the caller
        /// sees the download as started. A requested cancel calls CancelDownload instead of
        /// reporting. Other exceptions are dropped so they do not return into the core.
        /// </summary>
        private void PrinterInstallationCore_OnDownloadProgress(int progress)
        {
            try
            {
                if (progress == 0) { progress = 1; }
                _cancelToken.ThrowIfCancellationRequested();
                _downloadProgress.Report(progress);
            }
            catch (OperationCanceledException)
            {
                this.CancelDownload();
            }
            catch (Exception )
            {
            }
        }
        #endregion

        #region Patch Download Methods

        /// <summary>
        /// The cancellation, progress and WebClient state is shared by both download paths, so
        /// starting one resets what the other relies on.
        /// </summary>
        CancellationTokenSource _cancelTokenSource;
        CancellationToken _cancelToken;
        /// <summary>
        /// Set by the Completed handler and polled by PerformHPUpdateDownload. _hpUpdateCompleted
        /// ends the wait, and _hpUpdateDownloaded picks the status.
        /// </summary>
        bool _hpUpdateCompleted = false;
        bool _hpUpdateDownloaded = false;

        WebClient _webClient;

        /// <summary>
        /// Downloads the update installer next to the executing assembly and waits for WebClient to
        /// finish. The flags are cleared first so a previous run's completion cannot end this wait.
        /// Progress 1 is reported before the transfer starts, and then the method polls every 100
        /// ms until Completed fires. Cancellation calls CancelAsync on the client, and other errors
        /// give FAILED_CANCEL. The client is always dropped at the end, so the next download
        /// creates a new one.
        /// </summary>
        public async Task<DownloadStatus> PerformHPUpdateDownload(IDevice device, IProgress<int> progress, CancellationTokenSource cancelToken)
        {
            DownloadStatus retStatus = DownloadStatus.DOWNLOADSTATUS_FAILED;

            try
            {
                _hpUpdateCompleted = false;
                _hpUpdateDownloaded = false;
                _cancelTokenSource = cancelToken;
                _downloadProgress = progress;

                string DownloadPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string downloadPath = DownloadPath + "\\hpUpsetup.exe";
                logger.Info("Download Path :{0}", downloadPath);
                string strHpuUrl = device.SWLSHPUDownloadURL;

                bool isNetworkCableConnected = await Task.Run(() =>
                {
                    return GlobalMethodHandler.IsInternetConnected();
                });
                if (isNetworkCableConnected)
                {
                    /* report 1 percentage to enable download status*/
                    _downloadProgress.Report(1);
                    // DownloadHPUpdate only starts the transfer and returns; the loop below is
                    // what waits for it.
                    DownloadHPUpdate(strHpuUrl, downloadPath);

                    while (!_hpUpdateCompleted)
                    {
                        await Task.Delay(100);
                        _cancelTokenSource.Token.ThrowIfCancellationRequested();
                    }
                    retStatus = _hpUpdateDownloaded ? DownloadStatus.DOWNLOADSTATUS_SUCCEEDED : DownloadStatus.DOWNLOADSTATUS_FAILED;
                }
                else
                {
                    retStatus = DownloadStatus.DOWNLOADSTATUS_FAILED_INTERNETUNAVAILABLE;
                }
            }
            catch (OperationCanceledException)
            {
                _webClient?.CancelAsync();
                retStatus = DownloadStatus.DOWNLOADSTATUS_FAILED_CANCEL;
            }
            catch (Exception )
            {
                retStatus = DownloadStatus.DOWNLOADSTATUS_FAILED_CANCEL;
            }
            finally
            {
                _webClient = null;
            }
            return retStatus;
        }

        // Download the package
        public void DownloadHPUpdate(string downloadURL, string downloadLocation)
        {
            // Reuses the current client when one exists, attaches the completion and progress
            // handlers and starts the asynchronous transfer. A WebException raised while starting
            // is rethrown as a plain Exception carrying only its message.
            try
            {
                string strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                logger.Info("Download Path :{0}", strFilePath);

                if (_webClient == null)
                {
                    _webClient = new WebClient();
                }
                _webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                _webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                _webClient.DownloadFileAsync(new Uri(downloadURL), downloadLocation);
            }
            catch (WebException exc)
            {
                throw new Exception(exc.Message);
            }
        }

        /// <summary>
        /// Tries to open a stream from the URL on a pool thread and returns true if it opens. It
        /// replaces the shared _webClient and clears it again when opening fails.
        /// </summary>
        private async Task<bool> CheckInternetConnectionAvailable(string url)
        {
            bool retval = false;
            await Task.Run(() =>
            {
                try
                {
                    _webClient = new WebClient();
                    using (var file = _webClient.OpenRead(url))
                    {
                        retval = true;
                    }
                }
                catch
                {
                    _webClient = null;
                }
            });
            return retval;
        }

        /// <summary>
        /// A reported 0 percent is raised to 1 so the caller keeps showing the download as under
        /// way.
        /// </summary>
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            int downprogress = e.ProgressPercentage;
            if (downprogress == 0) { downprogress = 1;}
            _downloadProgress.Report(downprogress);
        }

        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // The success flag is written before the completion flag, so the waiting loop reads
            // the final status once it sees completion.
            _hpUpdateDownloaded = !e.Cancelled && e.Error == null;
            _hpUpdateCompleted = true;
            if (e.Cancelled || e.Error != null)
            {
                logger.Error("HP Update download did not complete: {0}", e.Error != null ? e.Error.Message : "cancelled");
                return;
            }
            // Launching happens only when no cancel was requested. The file is checked with
            // IsBinaryTrusted before Process.Start, and a rejected file is logged and left in
            // place.
            if (!_cancelTokenSource.Token.IsCancellationRequested)
            {
                string strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                logger.Info("Download Path :{0}", strFilePath);
                // The downloaded updater runs only when its signature is trusted.
                string strUpdaterPath = strFilePath + "\\hpUpsetup.exe";
                if (hardwareDiagnosticCore.IsBinaryTrusted(strUpdaterPath))
                {
                    Process.Start(strUpdaterPath);
                }
                else
                {
                    logger.Error("{0} Binary not trusted", strUpdaterPath);
                }
            }
        }

        #endregion

        #region API's

        /// <summary>
        /// Asks a new installation core to cancel the download on a pool thread. Because the method
        /// is async void, the caller continues at once and cannot await the cancel or observe its
        /// failure.
        /// </summary>
        public async void CancelDownload()
        {
            await Task.Run(() =>
            {
                _printerInstallationCore = new CoPrinterInstallationCoreClass();
                ((IPrinterInstallationCore)_printerInstallationCore).DownloadCancel();
            });
        }

        #endregion API's
    }
}
