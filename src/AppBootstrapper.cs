using System.Collections.Generic;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using NLog;

namespace BrivoDor
{
    /// <summary>
    /// Starts the user interface once App_Startup has loaded the strings: creates the shared classes
    /// and every screen once, then shows the shell as the main window.
    /// </summary>
    internal class AppBootstrapper
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Runs on the UI thread, from the application's Startup event.
        /// </summary>
        public void Run()
        {
            logger.Log(LogLevel.Info, "AppBootstrapper:Run");
            Execute.InitializeWithDispatcher();

            // One instance of each shared class: the shell, the screens and the device manager all
            // publish and subscribe on the same event aggregator and see the same printer list.
            IEventAggregator eventAggregator = new EventAggregator();
            IProductModelData productModelData = new ProductModelData();
            IImageDownloader imageDownloader = new ImageDownloader(eventAggregator, new WebClientFactory(),
                new ConfigManager(), productModelData, new WebRequestWrapper());
            IDeviceManager deviceManager = new DeviceManager(eventAggregator, imageDownloader, productModelData);

            // The window manager locates Views/ShellView, binds it with the shell as DataContext,
            // activates the shell (its OnInitialize chooses the first screen) and makes it the main window.
            new WindowManager().ShowWindow(new ShellViewModel(
                CreateScreens(eventAggregator, deviceManager, imageDownloader, productModelData), eventAggregator, deviceManager));
        }

        /// <summary>
        /// The screens the shell looks up by DisplayName, one instance each (alphabetical order, one
        /// per line). The shell itself is not one of them.
        /// </summary>
        internal static List<IScreen> CreateScreens(IEventAggregator eventAggregator, IDeviceManager deviceManager,
            IImageDownloader imageDownloader, IProductModelData productModelData)
        {
            return new List<IScreen>
            {
                new ConnectDeviceViewModel(eventAggregator),
                new ConnectNetworkWiredViewModel(deviceManager, eventAggregator),
                new ConnectNetworkWirelessViewModel(deviceManager, eventAggregator),
                new ConnectUsbViewModel(deviceManager, eventAggregator),
                new DeviceCommunicationFailureViewModel(deviceManager),
                new DeviceCommunicationViewModel(deviceManager, eventAggregator, imageDownloader, productModelData),
                new DownloadSoftwareViewModel(deviceManager, eventAggregator),
                new FindAndFixInstallPrinterViewModel(eventAggregator),
                new FindAndFixOptionViewModel(deviceManager, eventAggregator),
                new FinishScreenViewModel(eventAggregator),
                new FixPrintingProgressViewModel(deviceManager, eventAggregator),
                new FixPrintingViewModel(eventAggregator, deviceManager),
                new FixScanningProgressViewModel(deviceManager, eventAggregator),
                new FixScanningViewModel(eventAggregator, deviceManager),
                new FrontPanelDeviceDetectionViewModel(eventAggregator),
                new FrontPanelDeviceNotFoundViewModel(deviceManager, eventAggregator),
                new FrontPanelDeviceTroubleshootingViewModel(deviceManager, eventAggregator),
                new MacFilteringViewModel(deviceManager, eventAggregator),
                new NonAdminViewModel(),
                new PrinterEnumerationViewModel(deviceManager, eventAggregator),
                new RestoreFactoryDefaultsViewModel(deviceManager, eventAggregator),
                new RouterTroubleshootingViewModel(eventAggregator),
                new SearchProgressViewModel(deviceManager),
                new SoftwareOptionsViewModel(eventAggregator),
                new WPSGuidlinesViewModel(eventAggregator),
                new WelcomeBackViewModel(eventAggregator, deviceManager),
                new WelcomeViewModel(eventAggregator),
                new WirelessPracticesViewModel(eventAggregator),
                new WirelessProtectedSetupViewModel(eventAggregator),
                new WirelessRestoreNetworkViewModel(eventAggregator),
                new WirelessSetupConnectingComputerFailedViewModel(eventAggregator, deviceManager),
                new WirelessSetupConnectingComputerViewModel(eventAggregator),
                new WirelessSetupEthernetConnectedViewModel(eventAggregator),
                new WirelessSetupGuidlinesViewModel(eventAggregator),
                new WirelessSetupRetrievingIPAddressViewModel(eventAggregator),
                new WirelessSetupSavingWifiSettingsViewModel(eventAggregator),
                new WirelessSetupTestPrintViewModel(eventAggregator),
                new WirelessSetupUSBUnsupportedOSViewModel(eventAggregator),
                new WirelessSetupUnSupportedDeviceTypeViewModel(deviceManager, eventAggregator),
                new WirelessSetupUsbConnectProgressViewModel(eventAggregator),
                new WirelessSetupUsbDeviceConnectionFailedViewModel(deviceManager, eventAggregator),
                new WirelessSetupUsbFailedViewModel(deviceManager, eventAggregator),
                new WirelessSetupUsbPrinterAndPCDifferentNetworkViewModel(eventAggregator, deviceManager),
                new WirelessSetupUsbSelectNetworkViewModel(deviceManager, eventAggregator),
                new WirelessSetupUsbVerifyNetworkViewModel(eventAggregator),
                new WirelessSetupUsingUsbConnectedViewModel(deviceManager, eventAggregator),
                new WirelessSetupUsingUsbViewModel(eventAggregator),
                new WirelessSetupViewModel(deviceManager, eventAggregator),
                new WirelessTestReportViewModel(eventAggregator),
            };
        }
    }
}
