/*
 * Shows advanced printer data for the currently selected device. When the view loads, OnViewLoaded
 * reads the selection from the injected IDeviceManager, hides the print head rows for two device
 * types and awaits UpdateUI. UpdateUI raises a wait flag, runs the blocking fetch of
 * SelectedDeviceManager on a pool thread, then copies each IPrinterData field into a notifying
 * string property. Missing values are normalized through AsignIfNotEmpty, and the MAC and driver
 * version fall back to the device's own values. Refresh reruns UpdateUI, Close aborts a fetch
 * still running through the recorded thread, and UpdateFirmware opens a firmware link.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System;
using System.Composition;
using System.Threading;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Linq.Expressions;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Exported through System.Composition so the container can construct it; as a Caliburn.Micro
    /// Screen, its properties notify through NotifyOfPropertyChange.
    /// </summary>
    [Export(typeof(AdvancedPrinterDataViewModel))]
    class AdvancedPrinterDataViewModel : Screen
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private HPDiagnosticCoreLib.IDevice _device;
        private string _warranty;
        private string _cv1;
        private IPrinterData _printerData;
        private string _softwareversion;
        private string _printerdriverversion;
        private string _printerhealth;
        private string _printheadnumber;
        private string _printerinstalldate;
        private string _printerheadendofwaraanty;
        private string _serilanumber;
        private string _borndate;
        private string _serviceid;
        private string _pagecount;
        private string _productnumber;
        private string _firmwareversion;
        private string _mac;
        private string _modelname;
        private string _friendlyname;
        private bool _showWaitDialog;
        private int _progress;
        private ICommand _updatefirmware;
        /// <summary>
        /// Holds the pool thread only while a fetch runs and is cleared afterwards. Close reads it
        /// to abort that thread, so it is written and read on different threads.
        /// </summary>
        private Thread bgThread;
        private bool _showPrintHeadInfo;
        private IDeviceManager _deviceManager;
        /// <summary>
        /// Backing field of SelectedDevice; the device-type check in OnViewLoaded reads this field
        /// directly.
        /// </summary>
        private HPDevice _selDevice;
        private ISelectedDeviceManager _selectedDeviceManager;
        private System.Windows.Input.ICommand _submitclosecommand;
        private ICommand _refreshcommand;

        /// <summary>
        /// Construtor
        /// </summary>
        public AdvancedPrinterDataViewModel(IDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
        }

        /// <summary>
        /// Overrides screen method to intialize class variable
        /// </summary>
        /// <param name="view"></param>
        protected override async void OnViewLoaded(object view)
        {
            // The override must return void like its base, hence async void. UpdateUI catches its
            // own errors, so none normally reach the await below.
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("AdvancedPrinterDataView", null);
            // Print head rows default to visible and are hidden below only for the pipeline and
            // Eskimo device types.
            ShowPrintHeadInfo = true;
            SelectedDevice = _deviceManager.GetSelectedHPDevice;
            // The IDevice view of the selection, which UpdateUI uses for the MAC and driver
            // version fallbacks; it must be set before the first UpdateUI.
            _device = _deviceManager.GetSelectedDevice;
            _selectedDeviceManager = SelectedDeviceManager.Instance;
            if (SelectedDevice != null)
            {
                FriendlyName = SelectedDevice.FriendlyName;
            }
            if ((_selDevice != null) && ((_selDevice.DeviceType == DeviceType.DEVTYPE_PIPELINE) || (_selDevice.DeviceType == DeviceType.DEVTYPE_ESKIMO)))
            {
                ShowPrintHeadInfo = false;
            }
            
            await UpdateUI();
        }

        #region Private Methods

        /// <summary>
        /// Method to notify about firmware update
        /// </summary>
        private void UpdateFirmwareButton()
        {
            // Records the link click before opening the firmware update URL through SFSUrlManager.
            GlobalMethodHandler.TrackHyperLinkClick("AdvancedPrinterDataView", "UpdateFirmware");
            SFSUrlManager _SfsUrlManager = new SFSUrlManager();
            _SfsUrlManager.InvokeSFSUrl(false, "UpdateFirmware", "");
        }

        /// <summary>
        /// Method to notify progress bar
        /// </summary>
        /// <param name="value"></param>
        private void ReportProgress(int value)
        {
            Progress = value;
        }

        /// <summary>
        /// Method to notify refresh ublock
        /// </summary>
        private async void RefreshButton()
        {
            // Async void so that a RelayCommand can call it; each execution starts a new UpdateUI.
            await UpdateUI();
        }

        /// <summary>
        /// Method to notify updating of ui field
        /// </summary>
        private async Task UpdateUI()
        {
            {

                // The wait flag is raised before the fetch and lowered at the end even if copying
                // the data fails, because the catch below does not rethrow.
                ShowWaitDialog = true;
                // GetAdvancedPrinterData blocks, so it runs on a pool thread. Its exceptions are
                // swallowed here, and the code below still reads whatever PrinterData the manager
                // then holds.
                await Task.Run(() =>
                {
                    try
                    {
                        // Recorded so that Close can abort the fetch; the finally clears it
                        // however the fetch ends.
                        bgThread = Thread.CurrentThread;
                        _selectedDeviceManager.GetAdvancedPrinterData();
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {
                        bgThread = null;
                    }
                });
                // After the await, the assignments run on the awaiting context. An exception from
                // any of them is logged and stops the remaining assignments, leaving those rows
                // with their previous values.
                try
                {
                    PrinterData = _selectedDeviceManager.PrinterData;
                    if (PrinterData != null)
                    {
                        ModelName = AsignIfNotEmpty(PrinterData.ModelName);

                        FirmwareVersion = AsignIfNotEmpty(PrinterData.FirmwareVersion);

                        SerialNumber = AsignIfNotEmpty(PrinterData.SerialNumber);

                        string macname = PrinterData.MACAddress;
                        // A null or empty MAC in the printer data falls back to the MAC of the
                        // selected IDevice.
                        macname = string.IsNullOrEmpty(macname) ? _device.MAC : macname;

                        MAC = AsignIfNotEmpty(macname);

                        ServiceID = AsignIfNotEmpty(PrinterData.ServiceID);
                        logger.Log(LogLevel.Info, "Logging , PrinterData.ProductNumber:{0}.", PrinterData.ProductNumber);
                        logger.Log(LogLevel.Info, "Logging ,  SelectedDevice.ProductNumbe:{0}.", SelectedDevice.ProductNumber);
                        // Product numbers longer than 8 characters are rejected. The selected
                        // device's value is used if it has at most 8 characters, otherwise the
                        // printer data's value if it has at most 8, otherwise empty, which shows
                        // as not available. E.g. a device value "ABC12345" (8) is kept, while
                        // "ABC123456A" (10) falls through to the printer data.
                        string productNumber = (8 >= SelectedDevice.ProductNumber.Length ? SelectedDevice.ProductNumber : string.Empty);
                        if (string.IsNullOrEmpty(productNumber))
                        {
                            var printerProductNumber = PrinterData.ProductNumber;
                            productNumber = (8 >= printerProductNumber.Length ? printerProductNumber : "");
                        }
                        ProductNumber = AsignIfNotEmpty(productNumber);

                        BornDate = AsignIfNotEmpty(PrinterData.BornDate);

                        PageCount = AsignIfNotEmpty(PrinterData.PageCount);

                        // The status is compared lowercased, so "IN" or "Out" map to the two
                        // localized status strings; any other status passes on in lowercase.
                        string warnstatus = PrinterData.EstWarrantyStatus.ToLower();
                        if (string.Compare(warnstatus, "in") == 0)
                        {
                            warnstatus = GlobalMethodHandler.GetStringFromID("HPDU_ESTIMATED_WARRANTY_STATUS_1");
                        }
                        else if (string.Compare(warnstatus, "out") == 0)
                        {
                            warnstatus = GlobalMethodHandler.GetStringFromID("HPDU_ESTIMATED_WARRANTY_STATUS_2");
                        }
                        Warranty = AsignIfNotEmpty(warnstatus);

                        CV1 = AsignIfNotEmpty(PrinterData.PrinterCV1);

                        string softversion = null;
                        // The software version is shown only for an installed device; otherwise
                        // null goes to AsignIfNotEmpty and shows as not available.
                        if (SelectedDevice.Installed == true)
                        {
                            softversion = PrinterData.SoftwareVersion;
                        }
                        SoftwareVersion = AsignIfNotEmpty(softversion);


                        string printerheadnumber = PrinterData.PrintHeadNumber;
                        if (printerheadnumber != null)
                        {
                            int length = PrinterData.PrintHeadNumber.Length;

                            string printertemp = null;

                            // Numbers up to 20 characters are shown as they are; longer ones are
                            // cut into 20-character groups joined by single spaces. E.g. for 45
                            // characters, the first pass adds 20 plus a space and leaves 25, and
                            // the second adds 20 plus a space and leaves 5. Those 5 are appended
                            // as the loop ends, giving groups of 20, 20 and 5.
                            if (length <= 20)
                            {
                                PrintHeadNumber = AsignIfNotEmpty(printerheadnumber);
                            }
                            else
                            {
                                while (20 < length)
                                {
                                    string pname = printerheadnumber.Substring(0, 20);
                                    printertemp += pname;
                                    printertemp += " ";
                                    printerheadnumber = printerheadnumber.Substring(20);
                                    length = printerheadnumber.Length;
                                    // The tail is appended inside the loop once it is 20 or fewer
                                    // characters, which is also what ends the loop. A 40-character
                                    // number therefore yields two 20-character groups.
                                    if (length <= 20)
                                    {
                                        printertemp += printerheadnumber;
                                    }
                                }
                                PrintHeadNumber = AsignIfNotEmpty(printertemp);
                            }
                        }
                        else
                        {
                            PrintHeadNumber = AsignIfNotEmpty(printerheadnumber);
                        }


                        string printerdriverversion = PrinterData.PrinterDriverVersion;
                        // A missing or "Not Available" driver version falls back to the driver
                        // version of the selected IDevice, which AsignIfNotEmpty then checks
                        // again.
                        if ((string.IsNullOrEmpty(printerdriverversion)) || (string.Compare(printerdriverversion, "Not Available") == 0))
                        {
                            printerdriverversion = _device.DriverVersion;
                        }
                        PrinterDriverVersion = AsignIfNotEmpty(printerdriverversion);

                        PrinterInstallDate = AsignIfNotEmpty(PrinterData.PrintHeadInstallDate);


                        // Only "good", in any letter case, is replaced by the localized string.
                        // Every other health value is shown in its original case, not as the
                        // lowercased copy.
                        string printhealth = PrinterData.PrintHeadHealth.ToLower();
                        if (0 == string.Compare(printhealth, "good"))
                        {
                            printhealth = GlobalMethodHandler.GetStringFromID("HPDU_PRINTHEAD_GOOD");
                        }
                        else
                        {
                            printhealth = PrinterData.PrintHeadHealth;
                        }

                        PrinterHealth = AsignIfNotEmpty(printhealth);
                        PrintHeadEndOfWarranty = AsignIfNotEmpty(PrinterData.PrintHeadWarranty);
                    }
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, "Logging ,Error Get advanced PrinterData: " + ex.Message);
                }
                ShowWaitDialog = false;
            }
        }

        /// <summary>
        /// Method to notify close window
        /// </summary>
        private void Close()
        {
            try
            {
                // bgThread is null when no fetch is running. That case and any failure of the
                // abort are both swallowed.
                Thread fetchThread = bgThread;
                fetchThread.Abort();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Method to assign value
        /// </summary>
        public string AsignIfNotEmpty(string value)
        {
            // Null, empty or exactly "Not Available" (case-sensitive) become the localized
            // HPDU_NOT_AVAILABLE text; anything else, e.g. "not available", is returned unchanged.
            if (null == value || string.Compare(value, "Not Available") == 0 || string.Compare(value, "") == 0)
            {
                value = GlobalMethodHandler.GetStringFromID("HPDU_NOT_AVAILABLE");
            }
            return value;
        }
        #endregion Private Methods

        #region Properties

        /// <summary>
        /// Property to get friendly name
        /// </summary>
        public string FriendlyName
        {
            get { return _friendlyname; }
            set
            {
                _friendlyname = value;
                // Each setter in this region stores and notifies unconditionally;
                // NotifyOfPropertyChange takes a lambda so that the property name is read from the
                // expression.
                NotifyOfPropertyChange(() => FriendlyName);
            }
        }

        /// <summary>
        /// Property to get serial number
        /// </summary>
        public string SerialNumber
        {
            get { return _serilanumber; }
            set
            {
                _serilanumber = value;
                NotifyOfPropertyChange(() => SerialNumber);
            }
        }

        /// <summary>
        /// Property to get born date
        /// </summary>
        public string BornDate
        {
            get { return _borndate; }
            set
            {
                _borndate = value;
                NotifyOfPropertyChange(() => BornDate);
            }
        }

        /// <summary>
        /// Property to get service id
        /// </summary>
        public string ServiceID
        {
            get { return _serviceid; }
            set
            {
                _serviceid = value;
                NotifyOfPropertyChange(() => ServiceID);
            }
        }

        /// <summary>
        /// Property to get page count
        /// </summary>
        public string PageCount
        {
            get { return _pagecount; }
            set
            {
                _pagecount = value;
                NotifyOfPropertyChange(() => PageCount);
            }
        }

        /// <summary>
        /// Property to get product number
        /// </summary>
        public string ProductNumber
        {
            get { return _productnumber; }
            set
            {
                _productnumber = value;
                NotifyOfPropertyChange(() => ProductNumber);
            }
        }

        /// <summary>
        /// Property to get firmware version
        /// </summary>
        public string FirmwareVersion
        {
            get { return _firmwareversion; }
            set
            {
                _firmwareversion = value;
                NotifyOfPropertyChange(() => FirmwareVersion);
            }
        }

        /// <summary>
        /// Property to get mac
        /// </summary>
        public string MAC
        {
            get { return _mac; }
            set
            {
                _mac = value;
                NotifyOfPropertyChange(() => MAC);
            }
        }

        /// <summary>
        /// Property to get print head install date
        /// </summary>
        public string PrinterInstallDate
        {
            get { return _printerinstalldate; }
            set
            {
                _printerinstalldate = value;
                NotifyOfPropertyChange(() => PrinterInstallDate);
            }
        }

        /// <summary>
        /// Property to get model name
        /// </summary>
        public string ModelName
        {
            get { return _modelname; }
            set
            {
                _modelname = value;
                NotifyOfPropertyChange(() => ModelName);
            }
        }

        /// <summary>
        /// Property to get print head end of warranty
        /// </summary>
        public string PrintHeadEndOfWarranty
        {
            get { return _printerheadendofwaraanty; }
            set
            {
                _printerheadendofwaraanty = value;
                NotifyOfPropertyChange(() => PrintHeadEndOfWarranty);
            }
        }

        /// <summary>
        /// Property to get print head number
        /// </summary>
        public string PrintHeadNumber
        {
            get { return _printheadnumber; }
            set
            {
                _printheadnumber = value;
                NotifyOfPropertyChange(() => PrintHeadNumber);
            }
        }

        /// <summary>
        /// Property to get print health
        /// </summary>
        public string PrinterHealth
        {
            get { return _printerhealth; }
            set
            {
                _printerhealth = value;
                NotifyOfPropertyChange(() => PrinterHealth);
            }
        }

        /// <summary>
        /// Property to get printer driver version
        /// </summary>
        public string PrinterDriverVersion
        {
            get { return _printerdriverversion; }
            set
            {
                _printerdriverversion = value;
                NotifyOfPropertyChange(() => PrinterDriverVersion);
            }
        }

        /// <summary>
        /// Property to get software version
        /// </summary>
        public string SoftwareVersion
        {
            get { return _softwareversion; }
            set
            {
                _softwareversion = value;
                NotifyOfPropertyChange(() => SoftwareVersion);
            }
        }

        /// <summary>
        /// Property to get printer data
        /// </summary>
        public IPrinterData PrinterData
        {
            get { return _printerData; }
            set
            {
                // UpdateUI assigns this on every run even when the manager's value is null, so
                // bindings to it can see null.
                _printerData = value;
                NotifyOfPropertyChange(() => PrinterData);
            }
        }

        /// <summary>
        /// Property to get warranty
        /// </summary>
        public string Warranty
        {
            get { return _warranty; }
            set
            {
                _warranty = value;
                NotifyOfPropertyChange(() => Warranty);
            }
        }

        /// <summary>
        /// Property to get cv1
        /// </summary>
        public string CV1
        {
            get { return _cv1; }
            set
            {
                _cv1 = value;
                NotifyOfPropertyChange(() => CV1);
            }
        }

        /// <summary>
        /// Property to get selected device
        /// </summary>
        public HPDevice SelectedDevice
        {
            get
            {
                return _selDevice;
            }
            set
            {
                _selDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        /// <summary>
        /// Property to show wait dialog
        /// </summary>
        public bool ShowWaitDialog
        {
            get
            {
                return _showWaitDialog;
            }
            set
            {
                // UpdateUI sets this true before the fetch and false after copying the data.
                _showWaitDialog = value;
                NotifyOfPropertyChange(() => ShowWaitDialog);
            }
        }

        /// <summary>
        /// Property to update firmware
        /// </summary>
        public ICommand UpdateFirmware
        {
            get
            {
                // Commands are created on first read and cached, so each binding gets the same
                // instance.
                if (_updatefirmware == null)
                {
                    _updatefirmware = new RelayCommand(param => this.UpdateFirmwareButton());
                }
                return _updatefirmware;
            }
        }

        /// <summary>
        /// Property to close window
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_submitclosecommand == null)
                {
                    // Close calls no window-closing method; it only tries to abort a running
                    // fetch.
                    _submitclosecommand = new RelayCommand(param => this.Close());
                }

                return _submitclosecommand;
            }
        }

        /// <summary>
        /// Property to show print head info
        /// </summary>
        public bool ShowPrintHeadInfo
        {
            get
            {
                return _showPrintHeadInfo;
            }
            set
            {
                _showPrintHeadInfo = value;
                NotifyOfPropertyChange(() => ShowPrintHeadInfo);
            }
        }

        /// <summary>
        /// Property to refresh
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_refreshcommand == null)
                {
                    _refreshcommand = new RelayCommand(param => this.RefreshButton());
                }
                return _refreshcommand;
            }
        }

        /// <summary>
        /// Property to progress bar
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                // Stored and announced as given; ReportProgress is the method in this class that
                // writes it.
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        #endregion Properties
    }
}
