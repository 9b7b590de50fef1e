/*
 * Sets up a printer's Wi-Fi over a USB cable from one shared instance. WMI watchers on
 * Win32_USBHub creation and deletion detect the cable. An insertion raises UsbDetected once,
 * parses the vendor and product IDs from the device ID, waits on any running drvinst processes and
 * asks the diagnostic core to select the device and read its capabilities. Later calls validate
 * the chosen network's password, send the SSID and key to the printer, verify the result, poll for
 * a reachable IP address, look the printer up in network enumeration and can push a matching Wi-Fi
 * profile to the PC. These steps share SelectedNetworkDetails, IPAddress and a lazily created
 * _hardwareDiagnose, so IsDeviceFoundDuringEnumeration depends on the IPAddress that
 * IsDevicePingingSuccessful stores.
 */
using IXVEVO.ConnectWireless.ManagedWiFi;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using BrivoDor.ViewModels;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace BrivoDor.Model
{
    public class WirelessSetupUsingUSB : INotifyPropertyChanged
    { 
        /// <summary>
        /// Shared by the insertion and the removal watcher: AddInsertUSBHandler and
        /// AddRemoveUSBHandler both assign it, so the watcher that ClearUSBPluggedInEvent or the
        /// deletion handler stops and disposes is whichever was assigned last.
        /// </summary>
        private static ManagementEventWatcher _managementEventWatcher;

        /// <summary>
        /// Set only after ProcessUSBDevice finishes its device queries without throwing; while
        /// false, every insertion event reruns ProcessWMIEvent, and once true the insertion handler
        /// tears the watcher down.
        /// </summary>
        private bool _bIsUSBDeviceProcessed;

        private bool _bIsDevice5GhzSupport;

        private bool _bIsSupportEncryption;

        /// <summary>
        /// Makes UsbDetected fire once per detection cycle; ResetUSBProcessDetails clears it so the
        /// next plugged-in device raises the event again.
        /// </summary>
        private bool _isUSBDetected;

        private bool _wifiNetworkConnected;

        private PCWirelessManager _pcwirelessmanager;

        private WirelessNetworkManager _networkDetail;

        private USBSOWNetworkDetails _defaultPCnetworkDetail;
        
        /// <summary>
        /// The network the user picked; ValidatePassword, SaveSettings and PushWifiProfiletoPC read
        /// its SSID, NetworkKey and SecurityType, so it must be set before any of them runs.
        /// </summary>
        public USBSOWNetworkDetails SelectedNetworkDetails; 
        
        private string _SetWifiProfileStatus;

        private ObservableCollection<WirelessNetworkManager> _wirelessSettingsList;

        private bool _VerifyWifiSettings;

        /// <summary>
        /// Latest insertion event, stored so ProcessWMIEvent can read it without a parameter.
        /// </summary>
        private ManagementBaseObject _wmiEvent;

        private bool _printerwifisettingstatus;

        private HPDevice _selecteddevice;

        /// <summary>
        /// Created by whichever method needs it first and reused afterwards; ProcessUSBDevice
        /// passes the product ID to it through SetCurrentDevice.
        /// </summary>
        private HPDiagnosticCoreLib.IHardwareDiagnosticCore _hardwareDiagnose;

        /// <summary>
        /// Starts empty; IsDevicePingingSuccessful fills it from the printer and
        /// IsDeviceFoundDuringEnumeration may replace a link-local value with a fresh one.
        /// </summary>
        private string _ipaddress = string.Empty;

        /// <summary>
        /// Full USB device ID, set only when the parsed vendor ID matches the fixed value checked
        /// in ProcessWMIEvent.
        /// </summary>
        public string pluggedDeviceID = "";

        public event EventHandler UsbDetected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Eager singleton: the private constructor, and with it Initialize's read of the PC's
        /// active wireless profile, runs once when the type is initialized.
        /// </summary>
        private static readonly WirelessSetupUsingUSB _instance = new WirelessSetupUsingUSB();

        /// <summary>
        /// Lock object both WMI handlers try to take, waiting up to 10 seconds, before touching
        /// shared state.
        /// </summary>
        private static readonly object _threadObj = new object();

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public bool DeviceFoundinEnumeration { get; set; }

        public static string MacAddressOfPrinter { get; set; }

        /// <summary>
        /// Device ID captured at insertion; the removal handler compares each deleted hub's ID with
        /// it to decide whether this device's cable was pulled.
        /// </summary>
        private static string DeviceId { get; set; }

        /// <summary>
        /// Set true by the removal handler when the stored device ID disappears;
        /// CheckUSBCableDisConnected reports it.
        /// </summary>
        private bool UsbRemoved { get; set; }

        public bool IsPCConnectedToActiveWifi { get; set; }

        public int VSACode { get; set; }

        /// <summary>
        /// Collects the SSIDs visible to the PC in PushWifiProfiletoPC for a case-insensitive
        /// membership check.
        /// </summary>
        List<string> ssidlist = new List<string>();

        private WirelessSetupUsingUSB()
        {
            Initialize();
        }

        public static WirelessSetupUsingUSB GetInstance { get { return _instance; } }

        /// <summary>
        /// Holds null until GetAllWifiNetworksInPrinter has completed at least once.
        /// </summary>
        public ObservableCollection<WirelessNetworkManager> GetWirelessSettingsList
        {
            get { return _wirelessSettingsList; }
        }

        /// <summary>
        /// Raises PropertyChanged on the calling thread; only setters that call it notify bindings,
        /// so changes to USBDeviceProcessed and Selecteddevice are not announced.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        public USBSOWNetworkDetails DefaultPCNetworkDetail
        {
            get { return _defaultPCnetworkDetail; }
            set { _defaultPCnetworkDetail = value; NotifyPropertyChanged("DefaultPCNetworkDetail"); }
        }

        public bool WifiNetworkConnected
        {
            get { return _wifiNetworkConnected; }
            set { _wifiNetworkConnected = value; NotifyPropertyChanged("WifiNetworkConnected"); }
        }

        public bool USBDeviceProcessed
        {
            get { return _bIsUSBDeviceProcessed; }
            set { _bIsUSBDeviceProcessed = value; }
        }

        //true when the device supports the 5Ghz frequency and its 5Ghz radio was turned on
        public bool Device5GhzSupport
        { 
            get
            {
                return _bIsDevice5GhzSupport;   
            }
            set
            {
                _bIsDevice5GhzSupport = value;
                NotifyPropertyChanged("Device5GhzSupport");
            }
        }

        public bool SupportEncryption
        {
            get
            {
                return _bIsSupportEncryption;
            }
            set
            {
                _bIsSupportEncryption = value;
                NotifyPropertyChanged("SupportEncryption");
            }
        }


        public string SetWifiProfileStatus
        {
            get
            {
                return _SetWifiProfileStatus;
            }
            set
            {
                _SetWifiProfileStatus = value;
                NotifyPropertyChanged("SetWifiProfileStatus");
            }
        }

        public bool PrinterWifiSettingStatus
        {
            get { return _printerwifisettingstatus; }
            set
            {
                _printerwifisettingstatus = value; NotifyPropertyChanged("PrinterWifiSettingStatus");
            }
        }

        public string IPAddress
        {
            get { return _ipaddress; }
            set { _ipaddress = value; NotifyPropertyChanged("IPAddress"); }

        }

        /// <summary>
        /// IsLedmSupported, IsWifiSupported and IsEthernetConnected are filled by ProcessUSBDevice;
        /// IsDriverInstalled is set by Initialize and ProcessWMIEvent.
        /// </summary>
        public bool IsLedmSupported { get; private set; }
        public bool IsWifiSupported { get; private set; }
        public bool IsEthernetConnected { get; private set; }
        public bool IsDriverInstalled { get; private set; }

        /// <summary>
        /// Set by IsDeviceFoundDuringEnumeration to the enumerated device whose IP string equals
        /// IPAddress.
        /// </summary>
        public HPDevice Selecteddevice
        {
            get 
            {
                return _selecteddevice;
            }
            set 
            {
                _selecteddevice = value;
            }
        }

        /// <summary>
        /// Runs once from the private constructor; creates the PC wireless helpers, clears the
        /// processed flag and defaults IsDriverInstalled to false.
        /// </summary>
        private void Initialize()
        {
            _pcwirelessmanager = new PCWirelessManager();
            _networkDetail = new WirelessNetworkManager();
            var result = new WirelessNetworkManager();
            _bIsUSBDeviceProcessed = false;
            result = _networkDetail.GetActiveProfileDetails();
            // The PC's active profile becomes the default choice only when its IsConnected text
            // equals the resource string for HPDU_ADV_INFO_YES; otherwise SelectedNetworkDetails
            // stays unset and WifiNetworkConnected stays false.
            if (result != null && result.IsConnected == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES"))
            {
                _defaultPCnetworkDetail.SSID = result.SSID;
                _defaultPCnetworkDetail.NetworkKey = result.NetworkKey;
                _defaultPCnetworkDetail.SecurityType = result.SecurityType;
                _defaultPCnetworkDetail.NetworkType = result.NetworkType;
                _defaultPCnetworkDetail.DeviceSupportedEncryption = result.DeviceSupportedEncryption;
                SelectedNetworkDetails = DefaultPCNetworkDetail;
                WifiNetworkConnected = true;
            }
            IsDriverInstalled = false;

        }

        /// <summary>
        /// Scans on a long-running task so the caller's thread is not held, then replaces the list
        /// that GetWirelessSettingsList returns; it returns true whenever the scan does not throw,
        /// and a scan exception surfaces through the await.
        /// </summary>
        public async Task<bool> GetAllWifiNetworksInPrinter()
        {
            await Task.Factory.StartNew(() =>
            {
                WirelessNetworkManager _getWifiNetworks = new WirelessNetworkManager();
                // The true argument selects the printer-side scan; IsPrinterNetworkSupportedinPC
                // calls the same method with false.
                _wirelessSettingsList = _getWifiNetworks.PopulateWirelessNetworks(true);
            }, TaskCreationOptions.LongRunning);
            return true;
        }

        //compare selected network encryption and entered PWD
        //None - Password can be Empty; no need to validate
        //WPA-Personal and WPA2 Personal -PWD must be 8-63 chars
        //WEP - PWD must be 5, 10, 13 or 26 chars
        public bool ValidatePassword()
        {
            bool bValidPWD = true;
            // Both sides are lowercased before comparing with the resource strings, so case
            // differences don't matter; text matching none of the known types fails validation.
            string securityType = SelectedNetworkDetails.SecurityType.ToLower();

            if (securityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NONE").ToLower())
            {
                bValidPWD = true;
            }
            else if (securityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WPA").ToLower()
                || securityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WPA2").ToLower())
            {
                bValidPWD = CheckForWPAPassword();
            }
            else if (securityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WEP_OPEN").ToLower()
                || securityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WEP_SHARED").ToLower())
            {
                bValidPWD = CheckForWEPPassword();
            }
            else
            {
                bValidPWD = false;
            }
            return bValidPWD;
        }


        /// <summary>
        /// Example: 'A1b2C3d4E5' has 10 characters, all hex, and passes; 'abcde' has 5 characters
        /// all at or below 127 and passes; any 6-character key fails in the else branch whatever
        /// its content.
        /// </summary>
        private bool CheckForWEPPassword()
        {
            bool bValidPWD = true;
            int passwordLength = SelectedNetworkDetails.NetworkKey.Length;
            string password = SelectedNetworkDetails.NetworkKey;
            //10 or 26 chars, must be hex
            if ((passwordLength == 10) || (passwordLength == 26)) 
            {
                // The + needs at least one character and the anchors make every character count,
                // so 'A1B2C3D4EZ' fails on the Z.
                Regex reg = new Regex(@"^[a-fA-F0-9]+$");
                if (!reg.IsMatch(password))
                {
                    bValidPWD = false;
                }
            }
            //5 or 13 chars, must be between 00-7F(127)
            else if ((passwordLength == 5) || (passwordLength == 13)) 
            {
                for (int i = 0; i < password.Length; i++)
                {
                    // Compares the UTF-16 code unit, so an accented letter (above 127) fails the
                    // key; the loop keeps running but the result stays false.
                    if (password[i] > 127)
                    {
                        bValidPWD = false;
                    }
                }

            }
            else
            {
                bValidPWD = false;
            }

            return bValidPWD;
        }


        /// <summary>
        /// Example: 'password' is 8 ASCII characters and passes; 'pass' has 4 and fails on length;
        /// a 64-character key also fails because 63 is the upper bound.
        /// </summary>
        private bool CheckForWPAPassword()
        {
            bool bValidPWD = true;
            //8-63 chars, ASCII must be between 00-7F(127)
            int passwordLength = SelectedNetworkDetails.NetworkKey.Length;
            string password = SelectedNetworkDetails.NetworkKey;
            if ((passwordLength >= 8) && (passwordLength <= 63))
            {
                for (int i = 0; i < password.Length; i++)
                {
                    if (password[i] > 127)
                    {
                        bValidPWD = false;
                    }
                }
            }
            else
            {
                bValidPWD = false;
            }

            return bValidPWD;
        }

        /// <summary>
        /// Invokes subscribers synchronously on the caller, which for m_mewWatcher_EventArrived is
        /// the WMI callback thread inside its locked section.
        /// </summary>
        protected virtual async void OnUsbDetected(EventArgs e)
        {
            if (UsbDetected != null)
                UsbDetected(this, e);
        }

        //Add event handler function for WMI instance creation
        public async void AddInsertUSBHandler()
        {
            WqlEventQuery mwQry;
            ManagementScope mSc = new ManagementScope("root\\CIMV2");
            mSc.Options.EnablePrivileges = true;
            try
            {
                mwQry = new WqlEventQuery();
                mwQry.EventClassName = "__InstanceCreationEvent";
                // WITHIN 3 makes WMI poll for new Win32_USBHub instances every 3 seconds, so an
                // insertion can be reported up to about that long after it happens.
                mwQry.WithinInterval = new TimeSpan(0, 0, 3);
                mwQry.Condition = "TargetInstance ISA 'Win32_USBHub'";

                _managementEventWatcher = new ManagementEventWatcher(mSc, mwQry);
                _managementEventWatcher.EventArrived += new EventArrivedEventHandler(m_mewWatcher_EventArrived);
                //Start the Watcher
                _managementEventWatcher.Start();
            }
            catch (Exception)
            {
                // If building or starting the watcher fails, it is unsubscribed, stopped and
                // disposed so no half-built watcher stays in the shared field.
                ClearUSBPluggedInEvent();
            }
        }

        /// <summary>
        /// Runs on a WMI thread for each new USB hub. It waits up to 10 seconds for the shared
        /// lock, raises UsbDetected on the first event of a cycle and passes the event to
        /// ProcessWMIEvent until a device has been processed; after that the finally block tears
        /// the watcher down, so later insertions are ignored until AddInsertUSBHandler runs again.
        /// </summary>
        public void m_mewWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            bool tcLocked = false;
            try
            {
                Monitor.TryEnter(_threadObj, 10000, ref tcLocked);
                if (!_isUSBDetected)
                {
                    _isUSBDetected = true;
                    OnUsbDetected(new EventArgs());
                }
                // Stored before processing because ProcessWMIEvent reads the event from this field
                // rather than from a parameter.
                _wmiEvent = e.NewEvent;
                if (!USBDeviceProcessed)
                {
                    ProcessWMIEvent();
                }
            }
            catch (Exception)
            {
                // Releases the lock here and clears the flag so finally doesn't call Monitor.Exit
                // a second time, which would throw SynchronizationLockException.
                if (tcLocked)
                {
                    Monitor.Exit(_threadObj);
                    tcLocked = false;
                }
            }
            finally
            {
                if (tcLocked)
                {
                    Monitor.Exit(_threadObj);
                }
                // Checked after the lock is released; once ProcessUSBDevice has set the flag,
                // insertion watching ends.
                if (USBDeviceProcessed)
                {
                    ClearUSBPluggedInEvent();
                }
            }
        }

        /// <summary>
        /// Starts a fresh detection cycle: stops the insertion watcher and clears both flags so the
        /// next AddInsertUSBHandler call re-announces and reprocesses a device.
        /// </summary>
        public void ResetUSBProcessDetails()
        {
            ClearUSBPluggedInEvent();
            USBDeviceProcessed = false;
            _isUSBDetected = false;
        }

        private void ClearUSBPluggedInEvent()
        {
            if (_managementEventWatcher != null)
            {
                // Unsubscribing with a new delegate instance works because delegate equality
                // compares target and method.
                _managementEventWatcher.EventArrived -= new EventArrivedEventHandler(m_mewWatcher_EventArrived);
                _managementEventWatcher.Stop();
                _managementEventWatcher.Dispose();
                _managementEventWatcher = null;
            }
        }

        //Extract WMI event and trigger library call to process USB SOW
        public bool ProcessWMIEvent()
        {
            // Returns true when the driver install for the plugged device has finished, or when an
            // installed printer already has its product ID; ProcessUSBDevice runs for every vendor
            // match regardless of that outcome.
            bool RestartProcessTriggered = false;
            string sPID = "";
            string sDeviceID = "";

            foreach (PropertyData pdEvent in _wmiEvent.Properties)
            {
                // TargetInstance is declared on __InstanceOperationEvent and holds the
                // Win32_USBHub object whose DeviceID is parsed below.
                if (pdEvent.Origin == "__InstanceOperationEvent")
                {
                    ManagementBaseObject mbPropValue = (ManagementBaseObject)pdEvent.Value;
                    if (mbPropValue != null)
                    {
                        foreach (PropertyData pdProp in mbPropValue.Properties)
                        {
                            if (pdProp.Name == "DeviceID")
                            {
                                //Determine Device PID Value from DeviceID trimming extraneous information
                                sDeviceID = pdProp.Value.ToString();
                                DeviceId = sDeviceID;
                                // Example: for 'USB\VID_ABCD&PID_1234\X', VID_ is at index 4 and
                                // PID_ at 13, so the substrings from 8 and 17 give vendor 'ABCD'
                                // and product '1234'.
                                int iPIDIndex = Convert.ToInt16(sDeviceID.IndexOf("PID_"));
                                int iVIDIndex = Convert.ToInt16(sDeviceID.IndexOf("VID_"));
                                string sPIDStart = sDeviceID.Substring(iPIDIndex + 4);
                                string sVIDStart = sDeviceID.Substring(iVIDIndex + 4);
                                sPID = sPIDStart.Substring(0, 4);
                                // Only devices whose four vendor characters equal the fixed string
                                // 03F0 are handled; the comparison is an exact, case-sensitive
                                // string match.
                                if (sVIDStart.Substring(0, 4) == "03F0" && sPID != null)
                                {
                                    pluggedDeviceID = sDeviceID;
                                    // A running drvinst process leads the code to treat the driver
                                    // as installing; with none running, only a PID match against
                                    // an installed printer in GlobalDataHandler.PrinterCollection
                                    // marks the driver as present.
                                    Process[] isDriverInstalled = Process.GetProcessesByName("drvinst");
                                    if (isDriverInstalled.Length == 0)
                                    {
                                        logger.Log(LogLevel.Info, "'drvinst' process not run");
                                        this.IsDriverInstalled = false;
                                        RestartProcessTriggered = false;
                                        foreach (HPDevice printer in GlobalDataHandler.PrinterCollection)
                                        {
                                            if (printer.Installed && printer.PID == sPID)
                                            {
                                                logger.Log(LogLevel.Info, "'drvinst' process not run, printer installed");
                                                RestartProcessTriggered = true;
                                                this.IsDriverInstalled = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        logger.Log(LogLevel.Info, "'drvinst' process starts running");
                                        foreach (Process isDriverInstalling in isDriverInstalled)
                                        {
                                            // Waits up to 40 seconds per process; the flag ends up
                                            // with the last process's result, true only if it
                                            // exited within that time.
                                            RestartProcessTriggered = isDriverInstalling.WaitForExit(40000);
                                            this.IsDriverInstalled = true;
                                        }
                                    }
                                    
                                    // Device capabilities are read here, possibly while a slow
                                    // install is still running; the second wait below only comes
                                    // afterwards.
                                    ProcessUSBDevice(sPID);

                                    //if Driver installed and RestartProcessTriggered is false
                                    if(this.IsDriverInstalled && !RestartProcessTriggered)
                                    {
                                        logger.Log(LogLevel.Info, "'drvinst' process is running after 40sec");
                                        // When the 40-second wait ran out, each process gets up to
                                        // 30 more seconds, so the total per process can reach 70
                                        // seconds; one that still hasn't exited marks the driver
                                        // as not installed.
                                        foreach (Process isDriverInstalling in isDriverInstalled)
                                        {
                                            RestartProcessTriggered = isDriverInstalling.WaitForExit(30000);

                                            if (!RestartProcessTriggered)
                                            {
                                                this.IsDriverInstalled = false;
                                                logger.Log(LogLevel.Info, "'drvinst' process failed");
                                            }
                                        }
                                    }                                   
                                }
                                
                            }
                        }

                    }


                }
            }

            return RestartProcessTriggered;
        }

        /// <summary>
        /// Records LEDM, Ethernet, Wi-Fi and 5 GHz support for the selected product ID; LEDM and
        /// Ethernet come from DignosticCoreClient.Instance rather than _hardwareDiagnose.
        /// USBDeviceProcessed becomes true only if every call returns, so a thrown exception is
        /// swallowed, leaves the flag false and lets the next insertion event retry.
        /// </summary>
        private void ProcessUSBDevice(string pid)
        {
            try
            {
                if(_hardwareDiagnose == null)
                {
                    _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                }

                _hardwareDiagnose.SetCurrentDevice(pid);
                this.IsLedmSupported = ISDeviceLEDMSupported();                                      
                this.IsEthernetConnected = CheckEthernetCableConnected();
                this.IsWifiSupported = _hardwareDiagnose.IsWifiSupported();

                // Device5GhzSupport changes only for printers reporting 5 GHz support, and then
                // takes the result of turning that radio on.
                if(_hardwareDiagnose.IsPrinterSupport5GhzFrequency(pid))
                {
                    Device5GhzSupport = _hardwareDiagnose.CheckandTurnON5GhzRadio();
                }

                USBDeviceProcessed = true;
            }
            catch (Exception ex)
            {
                string strLogData = ex.Message;
            }
        }

        /// <summary>
        /// Save Wifi settings to printer
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SavingNetworkSettingsToPrinter()
        {
            // Runs PerformUSBSOW on a pool thread; exceptions are swallowed, so false covers both
            // a refused send and a failed one.
            bool res = false;
            await Task.Run(() =>
            {
                try
                {
                    if (_hardwareDiagnose == null)
                    {
                        _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                    }
                    res = _hardwareDiagnose.PerformUSBSOW();
                }
                catch (Exception)
                {

                }
                
            });
            return res;
        }

        /// <summary>
        /// VerifyWifiSettings
        /// </summary>
        /// <returns></returns>
        public async Task<bool> VerifyWifiSettings()
        {
            // Reset first so an exception in the background work reports false rather than an
            // earlier result.
            _VerifyWifiSettings = false;
            await Task.Run(() =>
            {
                try
                {
                    // Fixed 5-second pause before every query; IsDevicePingingSuccessful pays it
                    // again on each retry.
                    Thread.Sleep(5000);//5 sec                   
                    if (_hardwareDiagnose == null)
                    {
                        _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();

                    }
                    _VerifyWifiSettings = _hardwareDiagnose.VerifyWifiSettingsOfPrinter();
                    // Updated only when the verify call returns without throwing; a false verify
                    // result still refreshes the MAC.
                    MacAddressOfPrinter = _hardwareDiagnose.GetMacAddressFromPrinter();

                }
                catch (Exception)
                {
                }
            });
            return _VerifyWifiSettings;

        }

        /// <summary>
        /// Check Ethernet cable connection
        /// </summary>
        public bool CheckEthernetCableConnected()
        {
            // Queries DignosticCoreClient.Instance rather than _hardwareDiagnose; the out value
            // alone decides the result.
            var diagCoreInterface = DignosticCoreClient.Instance.HardwareDiagnosticCore;
            bool bEthernetConnected = false;
            //External method call to Check whether to Ethernet Cable is connected or not
            diagCoreInterface.IsEthernetConnected(out bEthernetConnected);
            if (bEthernetConnected)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Check if USB Cable is remove
        /// </summary>
        /// <returns></returns>
        public bool CheckUSBCableDisConnected()
        {
            return UsbRemoved;
        }

        /// <summary>
        /// IsDeviceFoundDuringEnumeration
        /// </summary>
        /// <param name="deviceManager"></param>
        /// <returns></returns>
        public async Task<bool> IsDeviceFoundDuringEnumeration(IDeviceManager deviceManager)
        {
            // Returns true only when the printer's IP answers a ping and the same string appears
            // among enumerated printers; an empty IPAddress returns false at once.
            DeviceFoundinEnumeration = false;
            bool ipfound = false; 
            logger.Log(LogLevel.Info, "IP Address of the printer:{0}", this.IPAddress);
            if (!string.IsNullOrEmpty(IPAddress))
            {
                string ipaddress = string.Empty;
                // Verify the Wi-Fi Settings are saved or not
                if (this.IPAddress.StartsWith("169.254.") && _hardwareDiagnose.VerifyWifiSettingsOfPrinter())
                {
                    _hardwareDiagnose.GetIPAddress(out ipaddress);
                    this.IPAddress = ipaddress;
                    logger.Log(LogLevel.Info, "IP Address of the printer:{0}", this.IPAddress);
                }

               
                // A still-link-local address or a failed ping skips enumeration and the method
                // returns false.
                if (!this.IPAddress.StartsWith("169.254.") && IsPingSuccess())
                {
                    deviceManager.IsARPScan = false;
                    // Progress reports are discarded; only the finished PrinterList is used.
                    Progress<int> progress = new Progress<int>((dd) => { });
                    await deviceManager.FindPrinters(progress);
                    foreach (var device in deviceManager.PrinterList)
                    {
                        if (device.IpAddress == this.IPAddress)
                        {
                            DeviceFoundinEnumeration = true;
                            ipfound = true;
                            logger.Log(LogLevel.Info, "Ping success");
                            this.Selecteddevice = device;
                            break;
                        }
                    }
                    if (!ipfound)
                        logger.Log(LogLevel.Info, "IPAddress not found in enumeration list");
                }
            }

            return ipfound;
        }

        /// <summary>
        /// ISDeviceLEDMSupported
        /// </summary>
        public bool ISDeviceLEDMSupported()
        {
            var diagCoreInterface = DignosticCoreClient.Instance.HardwareDiagnosticCore;
            bool isLEDMSupported = false;
            //External method call to Check whether LEDM is Supported or not from .dll
            diagCoreInterface.IsLEDMSupported(out isLEDMSupported);
            return isLEDMSupported;
        }

        /// <summary>
        /// Pings IPAddress with Ping.Send's default timeout; any exception, such as one from an
        /// empty address, yields false.
        /// </summary>
        private bool IsPingSuccess()
        {
            bool pingsuccess = false;
            try
            {
                Ping pingSender = new Ping();
                PingReply reply = pingSender.Send(IPAddress);
                if (reply.Status == IPStatus.Success)
                {
                    logger.Log(LogLevel.Info, "IsPingSuccess() - Ping success - IP Address:{0}", IPAddress);
                    pingsuccess = true;
                }
                else
                {
                    logger.Log(LogLevel.Info, "Ping IP Address:{0} timed out", IPAddress);
                }
            }
            catch (Exception)
            {
                logger.Log(LogLevel.Info, "IsPingSuccess() - exception occurred");
            }
            return pingsuccess;
        }

        /// <summary>
        /// Converts the security text to protocol names before the configuration call; returns true
        /// whenever the task completes without an exception.
        /// </summary>
        public async Task<bool> SaveSettings()
        {
            try
            {
                await Task.Run(() =>
                {
                    if (_hardwareDiagnose == null)
                    {
                        _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
                    }
                    string securitytype = ConvertSecurityType(SelectedNetworkDetails.SecurityType);
                    _hardwareDiagnose.SetWifiConfiguration(SelectedNetworkDetails.SSID, SelectedNetworkDetails.NetworkKey,
                        SelectedNetworkDetails.NetworkType, securitytype);
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps each security type's resource string, compared case-insensitively, to a fixed name;
        /// for example text equal to the HPDU_ADV_INFO_WPA2 string becomes 'WPA2'. Anything else
        /// gives an empty string, which SaveSettings passes on unchanged.
        /// </summary>
        private string ConvertSecurityType(string SecurityType)
        {
            string retsecurityType = "";
            SecurityType = SecurityType.ToLower();
            if (SecurityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WEP_OPEN").ToLower())
            {
                retsecurityType = "WEP Open";
            }
            else if (SecurityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WEP_SHARED").ToLower())
            {
                retsecurityType = "WEP Shared";
            }
            else if (SecurityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NONE").ToLower())
            {
                retsecurityType = "none";
            }
            else if (SecurityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WPA").ToLower())
            {
                retsecurityType = "WPA";
            }
            else if (SecurityType == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_WPA2").ToLower())
            {
                retsecurityType = "WPA2";
            }
            return retsecurityType;
        }
        /// <summary>
        /// Pushes the Wifi profile to PC
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PushWifiProfiletoPC()
        {
            // Ends as the result of the last PushProfiletoPC call, or false when there is no
            // adapter, no scan result, no SSID match or an exception.
            bool ret = false;
            string ssidname = SelectedNetworkDetails.SSID;
            await Task.Run(() =>
            {
                try
                {
                    // Requires at least one wireless interface on the PC.
                    if (_pcwirelessmanager.GetAllInterfaces().NumberOfItems > 0)
                    {
                        List<WlanAvailableNetwork> networkList = _pcwirelessmanager.GetwifiNetworkList();
                        if (networkList.Count > 0)
                        {
                            foreach (var value in networkList)
                            {
                                WlanAvailableNetwork wlanAvailableNetwork = value;
                                ssidlist.Add(wlanAvailableNetwork.dot11Ssid.ucSSID);
                            }
                            // Case-insensitive membership test against the scanned SSIDs; the loop
                            // below repeats the match to reach the network entry itself.
                            if (ssidlist.Contains(ssidname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                foreach (var key in networkList)
                                {
                                    WlanAvailableNetwork wlanAvailableNetwork = key;
                                    if (ssidname.Equals(wlanAvailableNetwork.dot11Ssid.ucSSID, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The scanned spelling replaces the stored one, so
                                        // 'homenet' chosen for a network broadcast as 'HomeNet' is
                                        // saved as 'HomeNet'.
                                        ssidname = wlanAvailableNetwork.dot11Ssid.ucSSID;
                                        WifiProfileDetails.SSID = ssidname;
                                        WifiProfileDetails.SSIDHex = _pcwirelessmanager.SSIDtoHEX(ssidname);
                                        WifiProfileDetails.Password = SelectedNetworkDetails.NetworkKey;
                                        // The network's default authentication and cipher
                                        // algorithms are handed over before PushProfiletoPC,
                                        // together with the static WifiProfileDetails filled just
                                        // above.
                                        _pcwirelessmanager.GetProfileDependentVariable(wlanAvailableNetwork.dot11DefaultAuthAlgorithm, wlanAvailableNetwork.dot11DefaultCipherAlgorithm);
                                        ret = _pcwirelessmanager.PushProfiletoPC();
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

            });
            return ret;
        }

        /// <summary>
        /// Loops until the printer answers a ping. Each pass verifies settings, with its 5-second
        /// pause, then reads the IP and pings it. A link-local address, or an exception while one
        /// is held, is retried after 5 seconds; the sixteenth such failure returns false, so there
        /// are at most 15 retries. Any other ping failure, a failed verify or an exception without
        /// a link-local address returns false at once.
        /// </summary>
        public async Task<bool> IsDevicePingingSuccessful()
        {
            int count = 0;
            bool IsPingSuccess = false;
            string ipaddress = string.Empty;
            while (!IsPingSuccess)
            {  
                try
                {              
                    PrinterWifiSettingStatus = false;
                    if (await VerifyWifiSettings())
                    {
                        _hardwareDiagnose.GetIPAddress(out ipaddress);
                        IPAddress = ipaddress;
                        if (!string.IsNullOrEmpty(IPAddress))
                        {
                            // Reflects that an address was obtained, even if the ping below fails.
                            PrinterWifiSettingStatus = true;
                        }
                        logger.Log(LogLevel.Info, "IP Address:{0}", IPAddress);
                        Ping pingSender = new Ping();
                        // Pings the local copy, the same value just stored in IPAddress.
                        PingReply reply = pingSender.Send(ipaddress);
                        if (reply.Status == IPStatus.Success)
                        {
                            IsPingSuccess = true;
                            logger.Log(LogLevel.Info, "Ping with the device success");
                        }
                        else
                        {
                          
                            if (ipaddress.StartsWith("169.254."))
                            {
                                logger.Log(LogLevel.Info, "IP Address is 169.254.xxx.xxx");
                                // Example: failures 1 to 15 each wait 5 seconds; the sixteenth
                                // makes count 16 and returns false.
                                if (++count > 15) 
                                {
                                    return IsPingSuccess;
                                }

                                await Task.Delay(5000); //5 sec
                            }
                            else
                            {
                                logger.Log(LogLevel.Info, "Ping IP Address:{0} timed out", IPAddress);
                                IsPingSuccess = false;
                                return IsPingSuccess;
                            }
                        }
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "Retrieving IP address from the device is failed");
                        IsPingSuccess = false;
                        return IsPingSuccess;
                    }
                }
                catch (Exception)
                {
                    // ipaddress starts empty, so an exception before any address is read takes the
                    // else branch and returns false.
                    if (ipaddress.StartsWith("169.254."))
                    {
                        logger.Log(LogLevel.Info, "IP Address is 169.254.xxx.xxx");
                        if (++count > 15) 
                        {
                            return IsPingSuccess;
                        }

                        await Task.Delay(5000); //5 sec
                    }
                    else
                    {
                        logger.Log(LogLevel.Info, "IsDevicePingingSuccessful() - exception occurred");
                        return IsPingSuccess;
                    }
                }
            }
            return IsPingSuccess;
        }

        /// <summary>
        /// True when the PC has at least one wireless interface; an exception from enumerating them
        /// gives false.
        /// </summary>
        public bool WifiSupportedPC()
        {
            bool IsAdapterEnabled = false;
            try
            {
                if (_pcwirelessmanager.GetAllInterfaces().NumberOfItems > 0)
                    IsAdapterEnabled = true;

                return IsAdapterEnabled;
            }
            catch (Exception)
            {
                return IsAdapterEnabled;
            }
        } 

        //Add event handler function for WMI instance deletion
        public async void AddRemoveUSBHandler()
        {
            WqlEventQuery mwQry;
            ManagementScope mSc = new ManagementScope("root\\CIMV2");
            mSc.Options.EnablePrivileges = true;
            try
            {
                mwQry = new WqlEventQuery();
                // Watches for deleted Win32_USBHub instances, polled every 3 seconds like the
                // insertion query.
                mwQry.EventClassName = "__InstanceDeletionEvent";
                mwQry.WithinInterval = new TimeSpan(0, 0, 3);
                mwQry.Condition = "TargetInstance ISA 'Win32_USBHub'";

                _managementEventWatcher = new ManagementEventWatcher(mSc, mwQry);
                _managementEventWatcher.EventArrived += new EventArrivedEventHandler(m_mewWatcher_EventArrived_Deletion);
                //Start the Watcher
                _managementEventWatcher.Start();
            }
            catch (Exception)
            {
                if (_managementEventWatcher != null)
                {
                    _managementEventWatcher.Stop();
                }
            }
        }

        /// <summary>
        /// For each removed hub, reads its DeviceID and, when the Name property is visited,
        /// compares that ID with the one stored at insertion; a match sets UsbRemoved. The finally
        /// block disposes the watcher in the shared field after every event, so removal watching
        /// has to be set up again through AddRemoveUSBHandler.
        /// </summary>
        private void m_mewWatcher_EventArrived_Deletion(object sender, EventArrivedEventArgs e)
        {
            bool tcLocked = false;
            try
            {
                Monitor.TryEnter(_threadObj, 10000, ref tcLocked);
                string sPID = "";
                string sDeviceID = "";
                foreach (PropertyData pdEvent in e.NewEvent.Properties)
                {
                    if (pdEvent.Origin == "__InstanceOperationEvent")
                    {
                        ManagementBaseObject mbPropValue = (ManagementBaseObject)pdEvent.Value;
                        if (mbPropValue != null)
                        {
                            foreach (PropertyData pdProp in mbPropValue.Properties)
                            {
                                if (pdProp.Name == "DeviceID")
                                {

                                    //Determine Device PID Value from DeviceID trimming extraneous information
                                    sDeviceID = pdProp.Value.ToString();
                                    int iPIDIndex = Convert.ToInt16(sDeviceID.IndexOf("PID_"));
                                    string sPIDStart = sDeviceID.Substring(iPIDIndex + 4);
                                    sPID = sPIDStart.Substring(0, 4);
                                }
                                // The check below uses whatever sDeviceID held when the Name
                                // property comes up, so it depends on DeviceID being visited
                                // before Name.
                                if (sPID != null)
                                {
                                    if (pdProp.Name == "Name")
                                    {
                                        string sDisplayName = pdProp.Value.ToString();
                                        string sDisplayHandle = sDisplayName.Substring(0, 2);
                                        // Compares the whole ID, so a different device with the
                                        // same product ID doesn't count as this cable being
                                        // pulled.
                                        if (sDeviceID == DeviceId)
                                        {
                                            this.UsbRemoved = true;
                                            logger.Log(LogLevel.Info, "USB device unplugged");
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
                if (tcLocked)
                {
                    Monitor.Exit(_threadObj);
                    tcLocked = false;
                }
                _managementEventWatcher.Stop();
            }
            finally
            {
                if (tcLocked)
                {
                    Monitor.Exit(_threadObj);
                }
                _managementEventWatcher.Dispose();
            }
        }


        /// <summary>
        /// The API is used to check whether the printer network is
        /// supported in the PC.
        /// </summary>
        /// <param name="ssid">SSID of the network</param>
        /// <returns> bool - false if network is not supported</returns>
        public bool IsPrinterNetworkSupportedinPC(string ssid)
        {
            bool bPrinterNetworkSupported = false;
            // A fresh manager shadows the field of the same name; the false argument selects a
            // different scan from the printer-side one in GetAllWifiNetworksInPrinter.
            var _networkDetail = new WirelessNetworkManager();
            var networkResult = _networkDetail.PopulateWirelessNetworks(false);
            if (networkResult == null)
            {
                //Invalid Scenario - return false
                return bPrinterNetworkSupported;
            }
            foreach (var value in networkResult)
            {
                // Case-insensitive, so 'homenet' matches a scanned 'HomeNet'; a null scan result
                // returned false above.
                if (ssid.Equals(value.SSID, StringComparison.OrdinalIgnoreCase))
                {
                    //Network is Supported
                    bPrinterNetworkSupported = true;
                    break;
                }
            }
            return bPrinterNetworkSupported;
        }

        //Get the VSAcode and store it in the variable.
        public void GetVSACode()
        {
            // The -1 starting value never reaches VSACode: either GetVSAcode's result is stored or
            // its exception propagates and VSACode keeps its previous value.
            int VSA = -1;
            if (_hardwareDiagnose == null)
            {
                _hardwareDiagnose = new CoHardwareDiagnosticCoreClass();
            }
            VSA = _hardwareDiagnose.GetVSAcode();           
            this.VSACode = VSA;
        }
    }
}
