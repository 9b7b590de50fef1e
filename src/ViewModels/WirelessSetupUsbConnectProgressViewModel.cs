/*
 * Waits for the shared USB setup model to finish handling a connected printer, then publishes a
 * navigation message naming the next wireless setup screen. When the view loads, the model's IP
 * address is cleared and a background flow polls the model once per second until it reports the
 * USB device processed. Driver installation, LEDM and Wi-Fi support, the printer's Ethernet state
 * and the PC's own Wi-Fi connection then choose among the failure, unsupported, Ethernet,
 * verify-network and select-network screens. Any exception in that flow is logged and routes to
 * the connection-failed screen.
 */
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using NLog;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Wireless setup USB connect progress View Model
    /// </summary>
    internal class WirelessSetupUsbConnectProgressViewModel : Screen,
        IViewModel
    {
        readonly IEventAggregator _eventAggregator;
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Singleton model from WirelessSetupUsingUSB.GetInstance, the same source the other setup
        /// screens use; it is assigned in OnViewLoaded and is null before that.
        /// </summary>
        WirelessSetupUsingUSB _wirelessSetUpModel;


        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessSetupUsbConnectProgressViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">Eventggateway instance</param>
        public WirelessSetupUsbConnectProgressViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        protected override async void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsbConnectProgressView");

            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;
            _wirelessSetUpModel.IPAddress = string.Empty;

            try
            {
                // WaitForDriverInstallation is async void, so the started task completes when that
                // method reaches its first await; this await does not span the whole flow, and
                // errors after that point are handled by the method's own catch, not this one.
                await Task.Factory.StartNew(() => WaitForDriverInstallation(), TaskCreationOptions.AttachedToParent);
            }
            catch(Exception)
            {
                // do nothing
            }
   
        }

        /// <summary>
        /// This method is waitting for the  driver installation finish
        /// </summary>
        private async void WaitForDriverInstallation()
        {
            try
            {
                // There is no timeout here; the loop ends only once the model sets
                // USBDeviceProcessed.
                while (!_wirelessSetUpModel.USBDeviceProcessed)
                {
                    await Task.Delay(1000);
                }

                if (!_wirelessSetUpModel.IsDriverInstalled)
                {
                    logger.Log(NLog.LogLevel.Info, "Driver software installation failed");
                    SystemInfo systemInfo = new SystemInfo();
                    // A failed driver install on an OS whose version string contains "Win7" gets
                    // the unsupported-OS screen; every other OS gets the generic connection-failed
                    // screen.
                    if (systemInfo.GetOSVersion().Contains("Win7"))
                    {
                        await SetNextView("WirelessSetupUSBUnsupportedOS");
                        return;
                    }

                    await SetNextView("WirelessSetupUsbDeviceConnectionFailed");
                    return;
                }

                // Both LEDM and Wi-Fi support are required; if either is missing, the unsupported
                // device type screen is shown.
                if (_wirelessSetUpModel.IsLedmSupported && _wirelessSetUpModel.IsWifiSupported)
                {
                    logger.Log(NLog.LogLevel.Info, "Printer supports LEDM and Wi-Fi");

                    // The printer's network list is fetched before the Ethernet check, so it is
                    // filled whichever screen comes next.
                    await Task.Run(() => _wirelessSetUpModel.GetAllWifiNetworksInPrinter());

                    // Ethernet takes priority over the PC's Wi-Fi; the select-network screen is
                    // reached only when neither applies.
                    if (_wirelessSetUpModel.IsEthernetConnected)
                    {
                        logger.Log(NLog.LogLevel.Info, "Printer connected to Ethernet");
                        await SetNextView("WirelessSetupEthernetConnected");
                    }
                    else if (await Task.Run(() => IsAnyActiveWifiInPC()))
                    {
                        logger.Log(NLog.LogLevel.Info, "PC connected to Wi-Fi network");
                        await SetNextView("WirelessSetupUsbVerifyNetwork");
                    }
                    else
                    {
                        ObservableCollection<WirelessNetworkManager> networkList = new ObservableCollection<WirelessNetworkManager>();
                        networkList = _wirelessSetUpModel.GetWirelessSettingsList;
                        logger.Log(NLog.LogLevel.Info, "wifi list count {0}", networkList == null ? 0 : networkList.Count);
                        // A null or empty list triggers one more fetch, and navigation to
                        // select-network happens whether or not that retry finds networks.
                        if (networkList == null || networkList.Count <= 0)
                        {
                            //Adding this to avoid the no networks issue where it skips listing available networks
                            await Task.Run(() => _wirelessSetUpModel.GetAllWifiNetworksInPrinter());
                        }

                        await SetNextView("WirelessSetupUsbSelectNetwork");
                    }
                }
                else
                {
                    logger.Log(NLog.LogLevel.Info, "Printer does not support LEDM or Wi-Fi");
                    await SetNextView("WirelessSetupUnSupportedDeviceType");
                }

            }
            catch (Exception ex)
            {
                logger.Log(NLog.LogLevel.Error, ex, "Wireless setup USB connect progress failed");
                try
                {
                    await SetNextView("WirelessSetupUsbDeviceConnectionFailed");
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Returns true only when the model's default PC network has a non-empty SSID; in that case
        /// it also makes that network the selected one and sets IsPCConnectedToActiveWifi on the
        /// shared model.
        /// </summary>
        private async Task<bool> IsAnyActiveWifiInPC()
        {
            bool retVal = false;
            await Task.Run(() =>
            {
                var result = _wirelessSetUpModel.GetWirelessSettingsList;
                var defaultResult = _wirelessSetUpModel.DefaultPCNetworkDetail;

                if (!string.IsNullOrEmpty(_wirelessSetUpModel.DefaultPCNetworkDetail.SSID))
                {
                    retVal = true;
                    _wirelessSetUpModel.SelectedNetworkDetails = _wirelessSetUpModel.DefaultPCNetworkDetail;
                    _wirelessSetUpModel.IsPCConnectedToActiveWifi = true;
                }
            });
            return retVal;
        }

        /// <summary>
        /// Display name of the View
        /// </summary>
        public override string DisplayName
        {
            get { return "WirelessSetupUsbConnectProgress"; }
        }

        /// <summary>
        /// Message to be passed from one view to another
        /// </summary>
        public object Message { get; set; }

        private async Task SetNextView(string nextView)
        {
            // Publishing on the UI thread lets the background tasks in this class drive
            // navigation.
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }
    }
}
