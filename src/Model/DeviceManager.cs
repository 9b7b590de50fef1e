namespace BrivoDor.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Management.Automation;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using HPDiagnosticCoreLib;
    using BrivoDor.Common;
    using BrivoDor.Common.Contracts;
    using BrivoDor.Messages;
    using BrivoDor.Model.Contracts;
    using NLog;
    using Windows.Devices.Enumeration;

    /// <summary>
    /// Provides a list of printers and the device related properties for the UI.
    /// </summary>
    internal class DeviceManager: IDeviceManager
    {
        #region Data Member
        /// <summary>
        /// Instance to EventAggregator.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Instance to the ImageDownloader Service class.
        /// </summary>
        private IImageDownloader _imgDownloader;

        /// <summary>
        /// Instance to ProductModelData.
        /// </summary>
        IProductModelData _productModelData;

        /// <summary>
        /// Instance to Progress.
        /// </summary>
        private IProgress<int> _enumerationProgress;

        /// <summary>
        /// Instance to List of the Printers, which include all of the PrinterType.
        /// </summary>
        private List<HPDevice> _printersList;
        /// <summary>
        /// Instance to store the Flag indicates 'New' or 'Reset'.
        /// </summary>
        private bool _restart = false;

        /// <summary>
        /// Instance to Selected IXVEVO Device.
        /// </summary>
        private HPDevice _selHpDevice = null;
        private int _progresVal = 0;

        /// <summary>
        /// Instance to Selected Device.
        /// </summary>
        private IDevice _selectedDevice = null;

        /// <summary>
        /// Gets List of Printers with information.
        /// </summary>
        /// <value>List of with Printer properties.</value>
        public ICollection<HPDevice> PrinterList
        {
            get
            {
                return _printersList;
            }
        }

        /// <summary>
        /// Gets selected Printer infromation.
        /// </summary>
        /// <value>Selected Printer properties.</value>
        public HPDevice GetSelectedHPDevice
        {
            get
            {
                return _selHpDevice;
            }
        }

        /// <summary>
        /// Gets selected DeviceInformation in Default Format.
        /// </summary>
        /// <value> Device information in Default Format.</value>
        public IDevice GetSelectedDevice
        {
            get { return _selectedDevice; }
        }

        /// <summary>
        /// Gets or sets DiagnosticCore.DeviceCollection object.
        /// </summary>
        public DeviceCollection deviceCollection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether device enumeration completed or not.
        /// </summary>
        public bool IsEnumerationCompleted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether device enumeration possible or not.
        /// </summary>
        public bool IsARPScan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 'NEW' or 'RESET'. 
        /// If TRUE, represents a 'NEW' screen. If FALSE, 'RESET'.
        /// </summary>
        public bool Restart 
        {
            get 
            {
                return this._restart;
            }
            set 
            {
                this._restart = value;
            } 
        }

        #endregion

        /// <summary>
        /// logger instance.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManager"/> class.
        /// </summary>
        /// <param name="eventAggregator">Instance of EventAggregator.</param>
        /// <param name="imgDownloader">Instance to Image Download Service.</param>
        /// <param name="productModelData">Instance to ProductModelData.</param>
        public DeviceManager(IEventAggregator eventAggregator, IImageDownloader imgDownloader, IProductModelData productModelData)
        {
            this.IsEnumerationCompleted = false;
            this._imgDownloader = imgDownloader;
            this._eventAggregator = eventAggregator;
            this._productModelData = productModelData;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///  Enumerate Printers, using HPDiagnosticCore.
        /// </summary>
        public async Task FindPrinters(IProgress<int> progress)
        {   
            // A new list on every search matters because UpdateResult fills it only while it is
            // empty. A list kept from an earlier search would stop the new results from being
            // added.
            _printersList = new List<HPDevice>();   
            _enumerationProgress = progress;
       
             // The network check starts before enumeration and is awaited after it, so the two run
             // at the same time.
             var getNetWorkStatus = GetNetworkStatus();
             await this.EnumerateHpPrinters(DeviceEnumType.Enum_All, progress);  
             bool networkstatus = await getNetWorkStatus;

             logger.Log(LogLevel.Info, "Test Log");
             // Runs only after EnumerateHpPrinters has set deviceCollection, which UpdateResult
             // reads.
             await UpdateResult();
        }

        /// <summary>
        /// Enumerate Printers, based on ARP.
        /// </summary>
        public async Task FindPrintersByARP(IProgress<int> progress)
        {
            _printersList = new List<HPDevice>();
            _enumerationProgress = progress;
            // The quick scan also gets a fresh list, and UpdateResult runs on it in the same way.
            await this.EnumerateHpPrinters(DeviceEnumType.Enum_ARP, progress);
            await UpdateResult();
        }

        /// <summary>
        /// Helper method to perform device enumeration.
        /// </summary>
        /// <returns>Asynchronous task.</returns>
        public async Task EnumerateHpPrinters(DeviceEnumType devEnumType, IProgress<int> progress)
        {            
            // The COM enumeration call runs on a pool thread, so the caller's thread is not held
            // while the collection is built.
            await Task.Run(() =>
                 {
                   
                     if (devEnumType.Equals(DeviceEnumType.Enum_All))
                     {
                     deviceCollection = DignosticCoreClient.Instance.DeviceEnumerator.GetPrinterDevices(EnumerationTimeout:90000, FindPrinterStatus: 1, SortOptions: 1);
                     }
                     else
                     {
                     //Perform ARP
                     deviceCollection = DignosticCoreClient.Instance.DeviceEnumerator.PerformQuickScan(SortOptions: 1);
                     }
                     // The collection goes on searching; its progress moves the search screen's bar.
                     deviceCollection.EnumerationProgressNotify += OnEnumeratonProgressNotify;
                } 
            );
           
        }

        /// <summary>
        /// Get NetWork Connection Status
        /// </summary>
        /// <returns>(bool)NetWork Connection Status.</returns>
        public async Task<bool> GetNetworkStatus()
        {
            var networkStatus = false;
            var network = DignosticCoreClient.Instance.NetWorkInfo;
            // Reports true only when the network object exists and GetNetworkSettings returns an
            // INetworkSettings. A null result or an exception gives false.
            if (network != null)
            {
                  await Task.Run(() =>
                 {
                     try
                     {
                         var settings = network.GetNetworkSettings() as INetworkSettings;
                         if (settings != null)
                         {
                             networkStatus = true;
                         }
                     }
                     catch (Exception)
                     {
                         networkStatus = false;
                     }
                 });
            }

            return networkStatus;
        }
        /// <summary>
        /// Makes the printer the selected one, with its device library device.
        /// </summary>
        /// <param name="hpDevice">Printer to select.</param>
        public void SetSelectedDevice(HPDevice hpDevice)
        {
            // hpDevice must not be null, because its Device is read straight away.
            _selHpDevice = hpDevice;
            _selectedDevice = hpDevice.Device;
        }

        /// <summary>
        /// For setting next view in viewModel
        /// </summary>
        /// <param name="nextView">Next View.</param>
        /// <param name="context">Printer List.</param>
        public void SetNextView(string nextView,object context=null)
        {
            // Published on the UI thread, so subscribers that change views get the message on that
            // thread.
            this._eventAggregator.PublishOnUIThread(new ViewMessage { NextView = nextView, context = context});
        }

        /// <summary>
        ///  Method to Publish Enumeration Progress.
        /// </summary>
        /// <param name="progress">Progress in integer.</param>
        public void OnEnumeratonProgressNotify(int progress)
        {
          
            // Updating Progress bar for a Maximum of 95%
            if (progress < 95)
            {
                _progresVal = progress;
                _enumerationProgress.Report(progress);

            }

        }

        /// <summary>
        /// Check for Q-Printer
        /// </summary>
        /// <param name="friendlyName">FrindlyName of Printer.</param>
        /// <returns>Q-Printer property from PSA.</returns>
        private bool IsRqueue(string friendlyName)
        {
            bool isqueue = false;
            try
            {
                // The printer name goes in through AddParameter, so it is passed as a value and
                // not parsed as script text. The formatted script string is only written to the
                // log.
                using (var ps = PowerShell.Create())
                {
                    string script = string.Format("Get-PrinterProperty -PrinterName \"{0}\" -PropertyName \"{1}\"", friendlyName, "IsRQueue");
                    ps.AddCommand("Get-PrinterProperty")
                        .AddParameter("PrinterName", friendlyName)
                        .AddParameter("PropertyName", "IsRQueue");
                    logger.Log(LogLevel.Info, "PowerShellScript is {0}", script); 
                    
                    Collection<PSObject> psobj = ps.Invoke();
                    // The result is true only when the first returned object's Value reads "TRUE"
                    // in any case. No result or any exception gives false.
                    if (psobj.Count > 0 && psobj[0].Properties["Value"].Value.ToString().ToUpperInvariant().Equals("TRUE")) 
                    {
                        isqueue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Info, "Exception {0}", ex.Message);
                isqueue = false;
            }
            
            return isqueue;
        }
       
        private async Task UpdateResult()
        {
            // The list is filled only when it exists and is still empty. A list that already has
            // entries is left as it is, and only the reselection below runs.
            if (_printersList != null && _printersList.Count <= 0)
            {
                // App Capabilities must include Print Spooler stream technology
                var waitTime = 30;

                // Polls once a second while the collection is still searching, for at most 30
                // rounds (about 30 s). After that, whatever the collection holds is copied, even
                // if the search has not finished.
                while (waitTime > 0 && _printersList != null && deviceCollection.State.Equals(DeviceCollection.STATE_SEARCHING))
                {
                    await Task.Delay(1000);
                    waitTime--;
                    logger.Log(LogLevel.Info, "Wait Time in UpdateResult : {0}", waitTime);
                }

                foreach (IDevice device in deviceCollection)
                {
                    this._printersList.Add(new HPDevice(device));
                }

                // Queue devices come from Windows device enumeration rather than the diagnostic
                // library. They are added only when IsRqueue confirms them and HPDevice equality
                // finds no match already in the list.
                var queueDevices = await Task.Run(async () => await DeviceInformation.FindAllAsync(
                    "System.Devices.ClassGuid:=\"{4d36e979-e325-11ce-bfc1-08002be10318}\" AND System.Devices.CompatibleIds:~~\"1284_CID_MS_IPP\" OR System.Devices.CompatibleIds:~~\"1284_CID_MS_MPS\"",
                    Constants.PSADeviceInformationProperties,
                    DeviceInformationKind.Device));
                logger.Log(LogLevel.Info, "QueueDevice Count : {0}", queueDevices.Count);
                foreach (DeviceInformation deviceInformation in queueDevices)
                {
                    string friendlyName = ReadDeviceInfoPropertyStringValue(deviceInformation, Constants.ITEM_NAME_DISPLAY_PROP);

                    if (this.IsRqueue(friendlyName))
                    {
                        logger.Log(LogLevel.Info, "Found Q-Printer: {0}", friendlyName);
                        HPDevice device = new HPDevice(deviceInformation);
                        //Check if PSA is there else add the device to the list
                        if (!this._printersList.Contains(device))
                        {
                            logger.Log(LogLevel.Info, "Found New Q-Printer");
                            this._printersList.Add(device);
                           
                        }
                    }
                }                
            }
             // This is to check whether the selected printer is available in the current list.
            if (_selectedDevice != null)
            {
                bool isAvailable = false;
                // The selection is matched by friendly name, ignoring case. The first match
                // replaces both selected fields, so they point at objects from the new list.
                for (int i = 1; i <= _printersList.Count; i++)
                {
                    if (_printersList[i - 1].FriendlyName.ToUpperInvariant().Equals(_selectedDevice.FriendlyName.ToUpperInvariant()))
                    {
                        _selHpDevice = _printersList[i - 1];
                        _selectedDevice = _printersList[i - 1].Device;
                        logger.Log(LogLevel.Info, "Selected Printer Found {0}", _selectedDevice.FriendlyName);
                        isAvailable = true;
                        break;
                    }
                }
                // If the earlier selection is gone, both selected fields are cleared together, so
                // callers never see one set without the other.
                if (!isAvailable)
                {
                    logger.Log(LogLevel.Info, "Earlier Selected Printer {0} Not Found", _selectedDevice.FriendlyName);
                    _selHpDevice = null;
                    _selectedDevice = null;
                }
            }
        }

        /// <summary>
        /// Helper method to get device information for Q device
        /// </summary>
        /// <param name="deviceInfo">Device information from windows store api</param>
        /// <param name="key">Property key name to get the value</param>
        /// <returns></returns>
        internal static string ReadDeviceInfoPropertyStringValue(DeviceInformation deviceInfo, string key)
        {
            string value = string.Empty;
            // Returns an empty string, never null, for a null device, an empty key, or a property
            // that is missing or null.
            if (string.IsNullOrEmpty(key) || deviceInfo == null)
            {
                return value;
            }

            object keyValue;
            deviceInfo.Properties.TryGetValue(key, out keyValue);

            if (keyValue != null)
            {
                value = keyValue.ToString();
            }

            return value;
        }

        #endregion
    }
}
