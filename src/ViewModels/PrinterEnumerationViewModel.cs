/*
 * Drives the printer list screen: it shows the printers the device manager found, tracks the
 * selection and network state, and moves on by publishing view messages. When the view loads, it
 * resets the local context, records the screen, subscribes to network availability changes and
 * calls Initialize. Initialize either auto-selects the device named on the command line or
 * preselects the first printer. Next records the chosen device in telemetry context and publishes
 * a message for DeviceCommunication. StartARPEnumeration prompts the user to connect or retry and
 * routes through the device manager. Handle(int) reapplies the UI language and recomputes the
 * network state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.Versioning;
using Microsoft.Win32;
using Caliburn.Micro;
using System.Windows;
using BrivoDor.Common.Contracts;
using BrivoDor.Model.Contracts;
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Threading;
using BrivoDor.Model;
using System.Collections;
using HPDiagnosticCoreLib;
using System.Globalization;

namespace BrivoDor.ViewModels
{
    public class PrinterEnumerationViewModel : Screen, IViewModel, IHandle<int>
    {
        #region ------private members---

        private readonly IDeviceManager _deviceManager;
        private readonly IEventAggregator _eventAggregator;
        private HPDevice _selectedDevice;
        private string _noNetworkText;        

        /// <summary>
        /// Both flags start true. Initialize clears EnableNext when no printers were found.
        /// </summary>
        private bool _enabled = true;
        private bool _enablednext = true;
        /// <summary>
        /// Taken from the device manager in Initialize; null before that.
        /// </summary>
        private List<HPDevice> _printerCollection;
        /// <summary>
        /// Assumed connected until Initialize or a network change event reports otherwise.
        /// </summary>
        private bool _isNetwork = true;
        #endregion

        #region ----public functions---

        public ICollection<HPDevice> PrinterCollection
        {
            // Returns the same list object Initialize took from the device manager, not a copy.
            get { return _printerCollection; }
        }
        public ICommand StartARPEnumerationCommand { set; get; }
        public ICommand NextCommand { set; get; }

        public bool IsNetwork
        {
            set
            {
                // This and the other setters notify even when the value is unchanged, so bound
                // views refresh on every assignment.
                if (value != _isNetwork)
                {
                    _isNetwork = value;
                }
                NotifyOfPropertyChange(() => IsNetwork);
            }
            get
            {
                return _isNetwork;
            }
        }

        public string NoNetworkText
        {
            set
            {
                if (value != _noNetworkText)
                {
                    _noNetworkText = value;
                }
                NotifyOfPropertyChange(() => NoNetworkText);
            }
            get
            {
                return _noNetworkText;
            }
        }

        public bool Enabled
        {
            set
            {
                if (value != _enabled)
                {
                    _enabled = value;
                }
                NotifyOfPropertyChange(() => Enabled);
            }
            get
            {
                return _enabled;
            }
        }

        /// <summary>
        /// Fixed name used to build tracking names such as "PrinterEnumerationView".
        /// </summary>
        public override string DisplayName
        {
            get { return "PrinterEnumeration"; }
        }

        /// <summary>
        /// Gets or sets the Selected Deivce
        /// </summary>
        public HPDevice SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                this._selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        public bool EnableNext
        {
            set
            {
                if (value != _enablednext)
                {
                    _enablednext = value;
                }
                NotifyOfPropertyChange(() => EnableNext);
            }
            get
            {
                return _enablednext;
            }
        }
        /// <summary>
        /// When set, Initialize reads it as the bool network state instead of querying the device
        /// manager.
        /// </summary>
        public object Message { get; set; }

        public Task Task { get; private set; }
        #endregion
        #region ---default functions---

        public PrinterEnumerationViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            _deviceManager = deviceManager;
            _eventAggregator = eventAggregator;
            // Subscribing lets Handle(int) receive published int messages.
            _eventAggregator.Subscribe(this);

            NextCommand = new RelayCommand(param => this.Next(), null);
            StartARPEnumerationCommand = new RelayCommand(param => StartARPEnumeration(), null);
        }

        /// <summary>
        /// Called when the view is fully loaded
        /// </summary>
        /// <param name="view"> Child view</param>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            //Reset the user changes
            GlobalDataHandler.ResetFirmwareDataLocalContext();

            //Track event
            GlobalMethodHandler.TrackScreenDiaplayed("PrinterEnumerationView", GlobalDataHandler.LocalContext);

            // The handler is attached before Initialize, so availability changes during the first
            // network query are also handled.
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
            Initialize();
        }

        /// <summary>
        /// Ignores its arguments and queries the status again, which is why Handle can call it with
        /// null sender and args.
        /// </summary>
        private async void NetworkChange_NetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
        {
            IsNetwork = await _deviceManager.GetNetworkStatus();
            if (!IsNetwork)
            {
                // Parts are joined with spaces. When the network comes back, NoNetworkText keeps
                // its old value and only IsNetwork changes.
                NoNetworkText = GlobalMethodHandler.GetStringFromID("HPDU_ENUM_USB_NO_NETWORK3")
                                + Constants.SPACE + GlobalMethodHandler.GetStringFromID("HPDU_ENUM_USB_NO_NETWORK4")
                                + Constants.SPACE + GlobalMethodHandler.GetStringFromID("HPDU_ENUM_USB_NO_NETWORK1");

            }
        }
        /// <summary>
        /// Called when the main window language changes
        /// </summary>
        /// <param name="message"></param>
        public void Handle(int message)
        {
            //Change the visual language of the window
            System.Windows.Application.Current.MainWindow.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            //Change the data context
            NetworkChange_NetworkAvailabilityChanged(null, null);
        }
        #endregion


        /// <summary>
        /// Finds the device named on the command line in _printerCollection and selects the first
        /// match. deviceId has the form serial:connection; for example "ABC123:usb" gives serial
        /// "abc123" and type USB. Any other suffix, or no colon, leaves the type NONE.
        /// </summary>
        private bool CheckForMatchingDevice()
        {
            bool bFound = false;
            string SerialNumber = string.Empty;
            string ConnType = string.Empty;
            DeviceConnectionType DevConnectionType = DeviceConnectionType.NONE;
            try
            {
                if (!string.IsNullOrEmpty(CommandLine.deviceId))
                {
                    //extracting the devicId SerialNumber:Connection 
                    int indexOfcolon = CommandLine.deviceId.IndexOf(":");               //Fetching the index of the colon in the string
                    if (indexOfcolon != -1)                                             //removing the colon from the string
                    {
                        // The serial is lowercased here, and the later comparison also ignores
                        // case.
                        SerialNumber = CommandLine.deviceId.Substring(0, indexOfcolon).ToLower();
                        ConnType = CommandLine.deviceId.Substring(indexOfcolon + 1);
                        if (ConnType.ToLower().CompareTo("nw") == 0)                                 // 1> Checks for the devices connected through NW
                        {
                            DevConnectionType = DeviceConnectionType.NW;
                        }
                        else if (ConnType.ToLower().CompareTo("usb") == 0)                           // 2> Checks for the devices connected through USB
                        {
                            DevConnectionType = DeviceConnectionType.USB;
                        }
                    }
                }
                // A null _printerCollection throws here; the catch absorbs it and the method
                // returns false.
                if (_printerCollection.Count > 0)                           //Checks for the devices found in the SearchPrinter screen
                {
                    //CompareOptions for case insensitive string comparison
                    CompareOptions compareOptions = CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreWidth;
                    foreach (var item in _printerCollection)
                    {
                        // Four tests run in order: serial plus connection type, friendly name
                        // alone, hardware ID for USB devices, then IP address for network devices.
                        // string.Compare treats two nulls as equal, so a null command-line value
                        // matches an item whose field is also null.
                        if (string.Compare(SerialNumber, item.SerilaNumber, CultureInfo.CurrentCulture, compareOptions) == 0 && (DevConnectionType == item.DeviceConnectionType))          // 1> Checks for the devices found through SerialNumber(devId) 
                        {
                            bFound = true;                                      //If found the device break out of the loop                          
                        }
                        else if (string.Compare(CommandLine.friendlyName, item.FriendlyName, CultureInfo.CurrentCulture, compareOptions) == 0)                                                                                         // 2> Checks for the devices found through FriendlyName
                        {
                            bFound = true;                                      //If found the device break out of the loop                          
                        }
                        else if (string.Compare(CommandLine.hardwareID, item.HardwareID, CultureInfo.CurrentCulture, compareOptions) == 0 && DeviceConnectionType.USB == item.DeviceConnectionType)                                                                          // 3> Checks for the devices found through HardWareID
                        {
                            bFound = true;                                      //If found the device break out of the loop                          
                        }
                        else if (string.Compare(CommandLine.IPAdress, item.IpAddress, CultureInfo.CurrentCulture, compareOptions) == 0 && DeviceConnectionType.NW == item.DeviceConnectionType)                                                                               // 4> Checks for the devices found through IpAddress
                        {
                            bFound = true;                                      //If found the device break out of the loop                          
                        }
                        // Only the first matching item is selected; the loop stops there.
                        if (bFound)
                        {
                            SelectedDevice = item;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)                                                    //Catch exceptions if any
            {
                // The exception is discarded and the result found so far is returned.
                string strcheckForMatchingDevice = ex.Message;
            }
            return bFound;
        }



        /// <summary>
        /// Called when the view successfully loaded and shown
        /// </summary>

        async void Initialize()
        {

            // The as cast yields null when PrinterList is not a List<HPDevice>, and Count below
            // would then throw.
            _printerCollection = _deviceManager.PrinterList as List<HPDevice>;            // Updating the _printerCollection with the values found by the DeviceManager
            //Update the global data holder for printers
            GlobalDataHandler.PrinterCollection = _printerCollection;
            NotifyOfPropertyChange(() => this.PrinterCollection);

            // On the command-line launch path a match goes straight to Next. Without a match,
            // EnableNext, SelectedDevice and IsNetwork keep their current values.
            if (CommandLine.bLaunchFromKarnak)                                          // Checks if the CommandLine.bLaunchKarnak is True
            {
                if (CheckForMatchingDevice() == true)
                {
                    Next();
                }
            }
            else
            {
                // Preselects the first printer so Next has a device without any user action.
                if (this.PrinterCollection.Count > 0)                                       // Checks if the PrinterCollection.Count greater than zero
                {
                    EnableNext = true;
                    SelectedDevice = _printerCollection[0];
                    NotifyOfPropertyChange("SelectedDevice");
                }
                else
                {
                    EnableNext = false;
                }

                // A non-null Message supplies the network state and skips the device manager
                // query; it must hold a bool.
                if (Message == null)
                {
                    IsNetwork = await _deviceManager.GetNetworkStatus();
                }
                else
                {
                    IsNetwork = (bool)Message;
                }
                if (!IsNetwork)
                {
                    NoNetworkText = GlobalMethodHandler.GetStringFromID("HPDU_ENUM_USB_NO_NETWORK3")
                                  + GlobalMethodHandler.GetStringFromID("HPDU_ENUM_USB_NO_NETWORK4")
                                  + Constants.SPACE + GlobalMethodHandler.GetStringFromID("HPDU_ENUM_USB_NO_NETWORK1");
                }
            }
        }

        /// <summary>
        /// Arp Enumeration
        /// </summary>
        private void StartARPEnumeration()
        {
            Enabled = false;

            bool IsNetworkConn = GlobalMethodHandler.IsNetworkConnected();

            // The connect prompt appears when an ARP scan has already run or there is no network;
            // otherwise the retry prompt is offered.
            if (_deviceManager.IsARPScan || !IsNetworkConn)                         // Checks if the wifi is not connected
            {
                string message = GlobalMethodHandler.GetStringFromID("HPDU_ENUM_DEVICE_CLICK_CONNECT") + Constants.SPACE
                    + GlobalMethodHandler.GetStringFromID("HPDU_ENUM_DEVICE_CLICK_CONNECT_2");
                string title = GlobalMethodHandler.GetStringFromID("HPDU_ENUM_CONNECT");

                if (MessageView.Show(message, title, true, "Close") == true)
                {
                    //Track event
                    GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Connect", null);

                    // With no network, the next view is ConnectUsb with this screen as the return
                    // target. With a network, the earlier ARP scan leads to ConnectDevice.
                    if (!IsNetworkConn)                                             //Check if the device is connected to the network
                    {
                        _deviceManager.SetNextView("ConnectUsb", "PrinterEnumeration");
                    }
                    else
                    {
                        _deviceManager.SetNextView("ConnectDevice", null);          // Setting the _deviceManager next view to connect device 
                    }
                }
            }
            else
            {
                string btnText = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                string message = GlobalMethodHandler.GetStringFromID("HPDU_ENUM_DEVICE_CLICK_RETRY");               // String to press the scan button if needed
                // Retry proceeds only if the user confirms and IsNetwork is still true. It then
                // sets IsARPScan, so a later click on this screen shows the connect prompt.
                if (MessageView.Show(message, btnText, true, "Close") == true && IsNetwork)
                {
                    //Track event
                    GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Retry", null);

                    _deviceManager.IsARPScan = true;
                    _deviceManager.SetNextView("SearchProgress", null);                             // Setting the _deviceManager next view to search progess 
                }
            }
            // Re-enabled on every path once the prompt is handled.
            Enabled = true;
        }

        private void Next()
        {
            // Does nothing when no device is selected.
            if (SelectedDevice != null)                                         //If the selected type is not null
            {
                GlobalDataHandler.ClearDataFromLocalContext("_dev_class");        //Clear the earlier device class information from the local context

                //Update the information in Data Uploader's Global Context
                if ((SelectedDevice.DeviceType == DeviceType.FaxWFPSA_USB) || (SelectedDevice.DeviceType == DeviceType.FaxWFPSA_NW))
                {
                    // The two fax device types use DriverName as the global context; all others
                    // use ModelName.
                    DataUploader.Instance.SetGlobal(SelectedDevice.DriverName);
                }
                else
                {
                    DataUploader.Instance.SetGlobal(SelectedDevice.ModelName);
                }


                // Here nextView is only a connection label for telemetry ("network", "usb" or
                // "None"), not a view name.
                string nextView = "";
                DeviceConnectionType type = SelectedDevice.DeviceConnectionType;
                if (DeviceConnectionType.NW == type)
                {
                    nextView = "network";
                }
                else if (DeviceConnectionType.USB == type)
                {
                    nextView = "usb";
                }
                else
                {
                    nextView = "None";
                }

                // Both keys are added just for the Next click event and removed right after it, so
                // later events do not carry them.
                GlobalDataHandler.AddDataToLocalContext("_dev_connection_type", nextView);
                GlobalDataHandler.AddDataToLocalContext("_dev_wsd_model_name", SelectedDevice.WSDModelName);

                //Track event
                GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "Next", GlobalDataHandler.LocalContext);
                GlobalDataHandler.ClearDataFromLocalContext("_dev_connection_type");
                GlobalDataHandler.ClearDataFromLocalContext("_dev_wsd_model_name");

                // Publishes the selected device as the context for the DeviceCommunication view.
                SetNextView("DeviceCommunication", SelectedDevice);
            }
        }
        private string GetPrinterName(HPDevice selectedDevice)
        {
            string friendlyname = selectedDevice.FriendlyName;
            // Falls back to ModelName when FriendlyName is null or empty.
            if (string.IsNullOrEmpty(friendlyname))
            {
                friendlyname = selectedDevice.ModelName;

            }
            return friendlyname;
        }
        private void SetNextView(string nextView, object context)
        {

            // The publish is not awaited; the message is queued for delivery on the UI thread.
            _eventAggregator.PublishOnUIThreadAsync(new Messages.ViewMessage { NextView = nextView, context = context });
        }
        private void CloseWindow()
        {

            Application.Current.MainWindow.Close();
        }

        public void SelectionChanged(System.Windows.Controls.ListView listView)
        {
            if (listView != null)
            {
                // An empty list leaves SelectedDevice unchanged. With items but no HPDevice
                // selected, the as cast sets it to null.
                if (listView.Items.Count > 0)
                {
                    HPDevice selectedDevice = listView.SelectedItem as HPDevice;
                    SelectedDevice = selectedDevice;
                }
            }
        }
    }
}
