/*
 * Lets the user enter a MAC address, adds it to a filter list through MACFilterManager and then
 * routes onward. The _macAdded flag links the add and Next actions. After a successful add, Next
 * turns off ARP scanning and opens SearchProgress; otherwise it clears the field and opens
 * WirelessPractices. Skip clears the field and opens ConnectNetworkWireless. Navigation is
 * published asynchronously on the UI thread through the event aggregator.
 */
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Common.Controls;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Properties;
using Caliburn.Micro;
using Microsoft.Win32;
using System;
using System.Management;
using System.Windows.Input;
using BrivoDor.Model.Contracts;
using System.Threading.Tasks;

namespace BrivoDor.ViewModels
{
    class MacFilteringViewModel : Screen, IViewModel
    {
        /// <summary>
        /// Created only in OnViewLoaded, so AddMacAddress depends on the view having loaded first.
        /// </summary>
        private MACFilterManager _macFilterMgr;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Cleared after SearchProgress is requested, so a later Next without a new add takes the
        /// WirelessPractices route.
        /// </summary>
        private bool _macAdded;
        private string _macAddr;
        private readonly IDeviceManager _discoveryManager;

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public object Message { get; set; }
        public override string DisplayName { get { return "MacFiltering"; } }
        public ICommand AddMacAddrCommand { get; set; }
        public ICommand NextCommand { get; set; }
        public ICommand SkipCommand { get; set; }
        
        public MacFilteringViewModel(IDeviceManager discoveryManager, IEventAggregator eventAggregator)
        {
            logger.Log(NLog.LogLevel.Info, "Logging Constructor of MacFilteringViewModel");
            _discoveryManager = discoveryManager;
            _eventAggregator = eventAggregator;

            AddMacAddrCommand = new RelayCommand(param => AddMacAddress());
            NextCommand = new RelayCommand(param => Next());
            SkipCommand = new RelayCommand(param => Skip());
        }

        public string MacAddr
        {
            get
            {
                return _macAddr;
            }

            set
            {
                if (value != _macAddr)
                {
                    _macAddr = value;
                }
                // Change notification is raised even when the value is unchanged, so resetting the
                // field always refreshes the binding.
                NotifyOfPropertyChange(() => MacAddr);
            }
        }
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("MacFilteringView", null);
            logger.Log(NLog.LogLevel.Info, "Logging OnViewLoaded of MacFilteringViewModel");
            _macFilterMgr = new MACFilterManager();                       
        }

        private void AddMacAddress()
        {            
            // A failed add leaves _macAdded false and shows no message, so Next will then clear
            // the field and go to WirelessPractices.
            _macAdded = _macFilterMgr.AddMACFiltertoList(MacAddr);
            if (_macAdded)
            {
                string okstr = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                MessageView.Show(GlobalMethodHandler.GetStringFromID("HPDU_MAC_ROUTER_ADDED"), okstr, false, "Close");
                logger.Log(NLog.LogLevel.Info, "Added the mac address {0} to the filter list", MacAddr);
            }            
        }

        private async void Next()
        {                                    
            if (_macAdded)
            {
                // With IsARPScan false, SearchProgressViewModel runs FindPrinters instead of the
                // ARP search when it loads.
                _discoveryManager.IsARPScan = false;
                await SetNextView("SearchProgress");                
                _macAdded = false;
            }
            else
            {                               
                MacAddr = string.Empty;
                await SetNextView("WirelessPractices");
            }
        }

        private async void Skip()
        {
            MacAddr = string.Empty;
            await SetNextView("ConnectNetworkWireless");

        }

        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage()
            {
                NextView = nextView
            });
        }
    }
}
