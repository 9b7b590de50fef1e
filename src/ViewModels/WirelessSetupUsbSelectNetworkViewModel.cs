/*
 * Lets the user pick which Wi-Fi network a device set up over USB should join. Initialize loads
 * the network list held by the shared WirelessSetupUsingUSB instance, retries the query once when
 * that list is empty, and preselects the first entry. Setting NetworkDetail copies that entry's
 * fields into the model's SelectedNetworkDetails, which the verify screen reads later.
 * SelectionChanged enables Continue only for networks whose encryption the device supports.
 * RefreshWifi reruns the query with Refresh disabled until it ends. Continue and Back publish
 * ViewMessages naming the verify screen and the USB setup screen.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;


namespace BrivoDor.ViewModels
{
    class WirelessSetupUsbSelectNetworkViewModel : Screen, IViewModel
    {
        
        #region Private Section

        private readonly Model.Contracts.IDeviceManager _discoveryManager;
        private readonly IEventAggregator _eventAggregator;
       
        private string _troubleShootOpenPage;
        private string _previousView;
        private ObservableCollection<WirelessNetworkManager> _wirelessnetworkCollection;
        private WirelessNetworkManager _networkDetail;
        private WirelessSetupUsingUSB _wirelessSetUpModel;
        private bool _selectedNetworkError;
        /// <summary>
        /// Bound Continue state. It is cleared while the list is empty or being refreshed, and by
        /// every SelectionChanged call before it is checked again.
        /// </summary>
        private bool _continuebuttonstatus;
        private string _selectednetworkErrorMessage;
        private bool _IsRefreshButtonEnabled;
        /// <summary>
        /// Set while a refresh is running, so a second click before it ends is ignored.
        /// </summary>
        private bool _Refreshbuttonclick;
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructor
        public WirelessSetupUsbSelectNetworkViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;
            ContinueCommand = new RelayCommand(param => Continue());
            BackCommand = new RelayCommand(param => Back());
            RefreshCommand = new RelayCommand(param => RefreshWifi());
            // The singleton is taken in the constructor, so it is already set when OnViewLoaded
            // starts Initialize.
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
           
         }
        #endregion
        private async void RefreshWifi()
        {
            // Re-entry guard: a click during a running refresh does nothing.
            if (!_Refreshbuttonclick)
            {
                ContinueButtonStatus = false;
                _Refreshbuttonclick = true;
                IsRefreshButtonEnabled = false;
                // The query and reload run on a pool thread; the finally block re-enables Refresh
                // and clears the guard whether or not the query throws.
                await Task.Factory.StartNew(async () =>
                {
                    try
                    {

                    await _wirelessSetUpModel.GetAllWifiNetworksInPrinter();

                    await Initialize();
                    // Tracked only after a successful reload; the concatenation gives
                    // "WirelessSetupUsbSelectNetworkView".
                    GlobalMethodHandler.TrackButtonClick(DisplayName+"View", "RefreshList", GlobalDataHandler.LocalContext);
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged, so the user sees no error and can press
                        // Refresh again.
                        logger.Log(NLog.LogLevel.Error, "Refreshing the wifi list failed: {0}", ex);
                    }
                    finally
                    {
                    IsRefreshButtonEnabled = true;
                    _Refreshbuttonclick = false;
                    }
                }, TaskCreationOptions.AttachedToParent);
            }
            
        }

        /// <summary>
        /// Reads the list the model already holds and queries the device only for a single retry
        /// when that list is null or empty. On success it stores the count in the local context as
        /// "_wifi_list_count" and selects the first network. For example, a list of 4 stores "4"
        /// and selects index 0. If the retry also comes back empty, Continue stays disabled and
        /// NetworkDetail keeps its previous value.
        /// </summary>
        private async Task Initialize()
        {
            wirelessnetworkCollection = new ObservableCollection<WirelessNetworkManager>();
            wirelessnetworkCollection = _wirelessSetUpModel.GetWirelessSettingsList;

            if (wirelessnetworkCollection != null && wirelessnetworkCollection.Count > 0)
            {

                GlobalDataHandler.AddDataToLocalContext("_wifi_list_count", wirelessnetworkCollection.Count.ToString());

                NetworkDetail = wirelessnetworkCollection[0];
            }
            else
            {
                // Continue is disabled before the retry so it cannot be pressed while the second
                // query runs.
                ContinueButtonStatus = false;
                if (wirelessnetworkCollection == null || wirelessnetworkCollection.Count<=0)
                {
                    logger.Log(NLog.LogLevel.Info, "Second attempt for getting the wifi list");
                    await Task.Run(() => _wirelessSetUpModel.GetAllWifiNetworksInPrinter());

                    wirelessnetworkCollection = new ObservableCollection<WirelessNetworkManager>();
                    wirelessnetworkCollection = _wirelessSetUpModel.GetWirelessSettingsList;
                    // A null list is logged as count 0.
                    logger.Log(NLog.LogLevel.Info, "wifi list count {0}", wirelessnetworkCollection != null ? wirelessnetworkCollection.Count : 0);
                    if (wirelessnetworkCollection != null && wirelessnetworkCollection.Count > 0)
                    {

                        GlobalDataHandler.AddDataToLocalContext("_wifi_list_count", wirelessnetworkCollection.Count.ToString());

                        // Setting NetworkDetail here also copies the network into the model's
                        // SelectedNetworkDetails.
                        NetworkDetail = wirelessnetworkCollection[0];
                    }
                    else
                    {
                        ContinueButtonStatus = false;
                    }

                }
                else
                {
                    ContinueButtonStatus = true;
                }

               

            }

        }

        protected override async void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Both buttons start enabled; Initialize may then disable Continue if no networks are
            // found.
            ContinueButtonStatus = true;
            IsRefreshButtonEnabled = true;
            await Task.Run(async() =>
            {
               await  Initialize();
               

            });
            // Runs after Initialize completes, so the LocalContext passed in includes any list
            // count it stored.
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsbSelectNetworkView", GlobalDataHandler.LocalContext);

        }


        #region Public Properties
        /// <summary>
        /// The setter mirrors SSID, key, network type, encryption support and security type into
        /// the model's SelectedNetworkDetails, which the verify screen reads back as its own
        /// NetworkDetail. A null value is stored and notified but copies nothing, so the model
        /// keeps the previous selection.
        /// </summary>
        public WirelessNetworkManager NetworkDetail
        {
            get
            {
                return _networkDetail;
            }
            set
            {
                _networkDetail = value;
                if (_networkDetail != null)
                {
                    _wirelessSetUpModel.SelectedNetworkDetails.SSID = _networkDetail.SSID;
                    _wirelessSetUpModel.SelectedNetworkDetails.NetworkKey = _networkDetail.NetworkKey;
                    _wirelessSetUpModel.SelectedNetworkDetails.NetworkType = _networkDetail.NetworkType;
                    _wirelessSetUpModel.SelectedNetworkDetails.DeviceSupportedEncryption =
                        _networkDetail.DeviceSupportedEncryption;
                    _wirelessSetUpModel.SelectedNetworkDetails.SecurityType = _networkDetail.SecurityType;
                }
                NotifyOfPropertyChange(() => NetworkDetail);
            }
        }

        /// <summary>
        /// Initialize replaces the whole collection instead of editing it, so this setter's change
        /// notification is what makes the new items visible to bindings.
        /// </summary>
        public ObservableCollection<WirelessNetworkManager> wirelessnetworkCollection
        {
            get
            {
                return _wirelessnetworkCollection;
            }
            set
            {
                _wirelessnetworkCollection = value;
                NotifyOfPropertyChange(() => wirelessnetworkCollection);
            }
        }

        public bool SelectedNetworkError
        {
            get { return _selectedNetworkError; }
            set
            {
                _selectedNetworkError = value;
                NotifyOfPropertyChange(() => SelectedNetworkError);
                
            }
        }

        public bool ContinueButtonStatus
        {
            get { return _continuebuttonstatus; }
            set
            {
                _continuebuttonstatus = value;
                NotifyOfPropertyChange(() => ContinueButtonStatus);
                
            }
        }

        public bool IsRefreshButtonEnabled
        {
            get { return _IsRefreshButtonEnabled; }
            set
            {
                _IsRefreshButtonEnabled = value;
                NotifyOfPropertyChange(() => IsRefreshButtonEnabled);

            }
        }

        #endregion

        #region Methods

        public override string DisplayName
        {
          get { return "WirelessSetupUsbSelectNetwork"; }
        }
        #endregion

        public object Message { get; set; }

        
        public ICommand ContinueCommand { get; set; }
        public ICommand BackCommand { get; set; }

        public ICommand RefreshCommand { get; set; }

        public string SelectedNetworkErrorMessage
        {
            get { return _selectednetworkErrorMessage; }
            set
            {
                _selectednetworkErrorMessage = value;
                NotifyOfPropertyChange(()=>SelectedNetworkErrorMessage);
            }
        }


        /// <summary>
        /// Moves on with no further checks; the chosen network is already in the model through the
        /// NetworkDetail setter.
        /// </summary>
        private async void Continue()
        {
            await SetNextView("WirelessSetupUsbVerifyNetwork");
        }

        private async void Back()
        {
            await SetNextView("WirelessSetupUsingUsb");

        }

        



        private async Task SetNextView(string nextView)
        {
            await
                _eventAggregator.PublishOnUIThreadAsync(new ViewMessage()
                {
                    NextView = nextView
                });

        }


        /// <summary>
        /// Called by the view on each selection change. Error and Continue are cleared first, so
        /// every early return (no combo box, empty list, no selection) leaves Continue disabled.
        /// The check reads NetworkDetail, not the combo box's item. A network whose
        /// DeviceSupportedEncryption is false shows the localized error and keeps Continue off; any
        /// other network enables Continue.
        /// </summary>
        public void SelectionChanged(ComboBox combobox)
        {
            SelectedNetworkError = false;
            ContinueButtonStatus = false;
            if (combobox == null) return;
            if (combobox.Items.Count <= 0 ) return;
            if (combobox.SelectedItem == null) return;



            if (!NetworkDetail.DeviceSupportedEncryption)
            {
                SelectedNetworkError = true;
                SelectedNetworkErrorMessage = GlobalMethodHandler.GetStringFromID("HPDU_WIRELESS_SETUP_SELECT_NETWORK_ERROR_2");
                ContinueButtonStatus = false;
                return;

            }
            ContinueButtonStatus = true;
        }


    }
}
