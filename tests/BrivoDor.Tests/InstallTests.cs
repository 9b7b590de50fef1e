/*
 * Tests the install screens: choosing how to install, downloading the printer software and opening
 * the printer app. Each test builds its view models on a Navigation's event aggregator and reads
 * the screens they ask for in order. The constructor points the connection check at a local file
 * server that serves "ok" at its root, so the internet counts as reachable. Dispose puts the
 * shared static constant back and resets the global flags and the simulator, because other tests
 * in the "Static" collection read the same state.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using WebServer;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// J15 choose how to install the printer, J16 download its software, J17 get the printer app.
    /// </summary>
    [Collection("Static")]
    public class InstallTests : IDisposable
    {
        private readonly StaticFileServer server = new StaticFileServer();
        /// <summary>
        /// Saved so Dispose can restore the static URL, which every later test would otherwise see
        /// pointing at a disposed server.
        /// </summary>
        private readonly string connectionTestUrl = Constants.CONNECTION_TEST_URL;

        public InstallTests()
        {
            // Clears devices and actions left by earlier tests, so Simulator.Actions holds only
            // this test's launches.
            Simulator.Clear();
            server.Add("/", "ok");
            Constants.CONNECTION_TEST_URL = server.BaseUrl;
        }

        public void Dispose()
        {
            Simulator.Clear();
            server.Dispose();
            Constants.CONNECTION_TEST_URL = connectionTestUrl;
            GlobalDataHandler.IsHPSmartInstalled = false;
            GlobalDataHandler.IsFromSoftwareOptionScreen = false;
        }

        [Fact]
        public void InstallingAFaxDownloadsItsFullSoftware()
        {
            DeviceClass fax = DeviceCommunicationTests.Printer();
            // A fax device type is what sends the install command to the full software download
            // screen.
            fax.DeviceType = DeviceType.FAX;
            var nav = new Navigation();
            var screen = new FindAndFixInstallPrinterViewModel(nav.Events) { SelectedDevice = new HPDevice(fax) };

            screen.InstallPrinterCommand.Execute(null);

            Assert.Equal("DownloadSoftware", nav.Next()?.NextView);
        }

        /// <summary>Tells a screen that its view has loaded, as the shell does.</summary>
        private static void Load(Screen screen, object message)
        {
            ((IViewModel)screen).Message = message;
            // ViewLoaded is non-public on Screen, so it is invoked by reflection; Message must be
            // set first because the screen reads it on load.
            typeof(Screen).GetMethod("ViewLoaded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(screen, new object[] { null });
        }

        [Theory]
        [InlineData("FixScanning", DeviceFunctionType.Scan, "FixScanningProgress", "FindAndFixOption")]
        [InlineData("FixScanning", DeviceFunctionType.PRINT, "FindAndFixOption", "FindAndFixOption")]
        [InlineData(null, DeviceFunctionType.Scan, "FindAndFixOption", "PrinterEnumeration")]
        public void SkipAndBackLeaveInstallForTheScreensTheUserCameFrom(string fix, DeviceFunctionType function, string skipTo, string backTo)
        {
            DeviceClass printer = DeviceCommunicationTests.Printer();
            printer.DeviceFunctionType = function;
            SelectedDeviceManager.Instance.SelectedDevice = printer;
            var nav = new Navigation();
            var hpDevice = new HPDevice(printer);
            var screen = new FindAndFixInstallPrinterViewModel(nav.Events);
            // A bare device means install was reached directly; an array of device, option view
            // model and fix name means it came from a fix. For example, "FixScanning" with Scan
            // skips to FixScanningProgress, with PRINT it skips to FindAndFixOption, and without a
            // fix Back returns to PrinterEnumeration.
            Load(screen, fix == null ? (object)hpDevice : new object[] { hpDevice, new FindAndFixOptionViewModel(nav.Devices, nav.Events), fix });
            // Set after loading so the test can check that skip or back clears it.
            GlobalDataHandler.IsDownloadFullSoftware = true;

            screen.SkipInstallCommand.Execute(null);
            screen.BackButtonCommand.Execute(null);

            // Messages are queued in the order the commands ran, so the first is from skip and the
            // second from back.
            Assert.Equal(skipTo, nav.Next()?.NextView);
            Assert.Equal(backTo, nav.Next()?.NextView);
            Assert.False(GlobalDataHandler.IsDownloadFullSoftware);
        }

        [Theory]
        [InlineData(true, "", DownloadStatus.DownloadSuccess)]
        [InlineData(false, "", DownloadStatus.NoInternetConnection)]
        [InlineData(true, "hpUpsetup.exe", DownloadStatus.Downloadfailed)]
        public async Task SoftwareDownloadReportsTheStatusTheScreenSwitchesOn(bool internet, string missingUpdater, DownloadStatus status)
        {
            DeviceClass printer = DeviceCommunicationTests.Printer();
            // An empty name points at the served root; "hpUpsetup.exe" is never added to the
            // server, so that download fails.
            printer.SWLSHPUDownloadURL = server.BaseUrl + missingUpdater;
            ISelectedDeviceManager manager = SelectedDeviceManager.Instance;
            manager.SelectedDevice = printer;
            IDownloadSoftware download = manager as IDownloadSoftware;
            if (!internet)
            {
                // "offline" is not served, so the connection check fails and the download reports
                // NoInternetConnection.
                Constants.CONNECTION_TEST_URL = server.BaseUrl + "offline";
            }
            int progress = 0;

            DownloadStatus result = missingUpdater == string.Empty
                ? await download.PerformSoftwareDownload(printer, new Progress<int>(value => progress = value), new CancellationTokenSource())
                : await download.PerformHPUpdateDownload(printer, new Progress<int>(value => progress = value), new CancellationTokenSource());

            Assert.Equal(status, result);
            // The "DownloadSolution" action is recorded only for a successful download.
            Assert.Equal(status == DownloadStatus.DownloadSuccess, printer.Actions.Contains("DownloadSolution"));
        }

        [Theory]
        [InlineData(true, "explorer.exe \"hpprintercontrol:///?\"")]
        [InlineData(false, "explorer.exe \"ms-windows-store:PDP?PFN=" + Constants.HPSmartPackageFamilyName + "\"")]
        public void ContinueOpensThePrinterAppOrItsStorePage(bool appInstalled, string launched)
        {
            // The flag decides between the app's own protocol link and its store page.
            GlobalDataHandler.IsHPSmartInstalled = appInstalled;
            var nav = new Navigation();
            var screen = new SoftwareOptionsViewModel(nav.Events);
            Load(screen, new HPDevice(DeviceCommunicationTests.Printer()));

            screen.ContinueCommand.Execute(null);

            Assert.Equal("FinishScreen", nav.Next()?.NextView);
            // The simulator records each launched command line, so the exact explorer command can
            // be matched.
            Assert.Contains("LaunchCreateProcess " + launched, Simulator.Actions);
        }
    }
}
