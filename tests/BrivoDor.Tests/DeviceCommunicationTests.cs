/*
 * Checks the printer communication screen's routing, the fixes named in a served XML list, the
 * factory-reset offer and the firmware-update flows, all against simulated printers. Each instance
 * starts a StaticFileServer on the Data folder beside the test assembly and points the
 * connection-test and fix-list URLs at it; Dispose stops it and puts back the statics the tests
 * change. Printer builds the simulated device, Communicate runs the screen's startup step, Chosen
 * leaves the printer selected as communication would, and WaitFor polls for work that commands
 * finish after Execute returns. Tests in the Static collection run one at a time because they
 * share this static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Helper;
using BrivoDor.ViewModels;
using HPDiagnosticCoreLib;
using Microsoft.Win32;
using WebServer;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// J11 talk to the chosen printer and route to the next screen, J12 the server-listed fixes,
    /// J13 restore factory defaults, J14 firmware update.
    /// </summary>
    [Collection("Static")]
    public class DeviceCommunicationTests : IDisposable
    {
        /// <summary>
        /// A URL path with no added document, such as PSDrSoftwareFix.xml, is read from a file of
        /// that name in this Data folder.
        /// </summary>
        private readonly StaticFileServer server = new StaticFileServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"));
        /// <summary>
        /// Field initialisers run before the constructor body, so these hold the values from before
        /// the constructor points the statics at the server; Dispose restores them.
        /// </summary>
        private readonly string connectionTestUrl = Constants.CONNECTION_TEST_URL;
        private readonly string fixLink = Constants.HPPSDR_FIX_LINK;
        private readonly string patchFile = GlobalDataHandler.patchFilePath;

        public DeviceCommunicationTests()
        {
            Simulator.Clear();
            // Without this the base URL would map to the Data folder itself, which File.Exists
            // rejects, so the connection test would get 404 instead of 200.
            server.Add("/", "ok");
            Constants.CONNECTION_TEST_URL = server.BaseUrl;
            // Default fix list for every test; the clock-fix theory swaps in its own file for each
            // row.
            Constants.HPPSDR_FIX_LINK = server.BaseUrl + "PSDrSoftwareFix.xml";
        }

        public void Dispose()
        {
            Simulator.Clear();
            server.Dispose();
            Constants.CONNECTION_TEST_URL = connectionTestUrl;
            Constants.HPPSDR_FIX_LINK = fixLink;
            GlobalDataHandler.patchFilePath = patchFile;
            // Cleared because the firmware flows record results here, such as MANUAL_FW_UPGRADE in
            // LocalContext, which later tests must not see.
            GlobalDataHandler.manualFWUpgradeProductIDList = null;
            GlobalDataHandler.LocalContext.Clear();
        }

        /// <summary>
        /// A simulated printer whose text values are empty unless given.
        /// </summary>
        internal static DeviceClass Printer(string pid = "1234", bool installed = true, bool connected = true)
        {
            var printer = new DeviceClass { PID = pid, Installed = installed, Connected = connected, FriendlyName = "Printer " + pid,
                DeviceType = DeviceType.Inkjet, DeviceConnectionType = DeviceConnectionType.USB, DeviceFunctionType = DeviceFunctionType.BOTH };
            // Sets every public writable string property that is still null to empty and keeps
            // given values: PID "1234" and FriendlyName "Printer 1234" stay, while an unset
            // ProductNumber becomes "".
            foreach (PropertyInfo text in typeof(DeviceClass).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
            {
                text.SetValue(printer, text.GetValue(printer) ?? string.Empty);
            }
            // Tests keep the returned printer to inspect its Services, Actions and Xml after the
            // code under test has run.
            return Simulator.Add(printer);
        }

        /// <summary>
        /// The screen as the shell shows it: the chosen printer in Message, then the communication
        /// its view's loading starts.
        /// </summary>
        private static void Communicate(Navigation nav, DeviceClass printer)
        {
            var screen = new DeviceCommunicationViewModel(nav.Devices, nav.Events, null, new ProductModelData());
            screen.SelectedDevice = new HPDevice(printer);
            // StartDeviceCommunication is private, so it is reached by reflection; if it is
            // renamed, GetMethod returns null and Invoke throws NullReferenceException, and any
            // exception it throws arrives wrapped in TargetInvocationException.
            typeof(DeviceCommunicationViewModel).GetMethod("StartDeviceCommunication", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(screen, null);
        }

        [Fact]
        public void InstalledPrinterWithFullSoftwareGetsItsPatchesAndGoesToTheFixOptions()
        {
            DeviceClass printer = Printer();
            printer.SolutionType = SoftwareAvailability.SWA_FUL;
            printer.Services.DeviceGen2 = true;
            var nav = new Navigation();
            // The assertions below expect this file to yield exactly one print patch,
            // SpoolerPatch, and no scan patches for a Gen2 printer with full software.
            GlobalDataHandler.patchFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PSDRPatchInstaller.xml");

            Communicate(nav, printer);

            Assert.Equal("FindAndFixOption", nav.Next()?.NextView);
            Assert.True(GlobalDataHandler.IsdevicecommunicationSuccess);
            // Communication must hand the printer's own Services object to the selected-device
            // manager.
            Assert.Same(printer.Services, ((SelectedDeviceManager)SelectedDeviceManager.Instance).PrinterService);
            Assert.Equal("SpoolerPatch", GlobalDataHandler.printSupportedPatches.Single().m_sPatchId);
            Assert.Empty(GlobalDataHandler.scanSupportedPatches);
        }

        /// <summary>
        /// Rows: a connected USB printer that is not installed, or is installed with SWA_UWD
        /// software, goes to install; PID 4054 not installed goes to factory reset instead; a
        /// disconnected printer goes to ConnectDevice over USB or Network. Only SWA_UWD may set
        /// IsDownloadFullSoftware.
        /// </summary>
        [Theory]
        [InlineData("1234", false, true, SoftwareAvailability.SWA_FUL, "FindAndFixInstallPrinter")]
        [InlineData("1234", true, true, SoftwareAvailability.SWA_UWD, "FindAndFixInstallPrinter")]
        [InlineData("4054", false, true, SoftwareAvailability.SWA_FUL, "RestoreFactoryDefaults")]
        [InlineData("1234", true, false, SoftwareAvailability.SWA_FUL, "ConnectDevice")]
        [InlineData("1234", true, false, SoftwareAvailability.SWA_FUL, "ConnectDevice", DeviceConnectionType.Network)]
        public void CommunicationRoutesByConnectionSoftwareAndModel(string pid, bool installed, bool connected, SoftwareAvailability software, string next,
            DeviceConnectionType connection = DeviceConnectionType.USB)
        {
            // Rows that give no connection type use the parameter's USB default.
            DeviceClass printer = Printer(pid, installed, connected);
            printer.SolutionType = software;
            printer.DeviceConnectionType = connection;
            var nav = new Navigation();

            Communicate(nav, printer);

            Assert.Equal(next, nav.Next()?.NextView);
            Assert.Equal(software == SoftwareAvailability.SWA_UWD, GlobalDataHandler.IsDownloadFullSoftware);
        }
        /// <summary>
        /// Retry searches again with IsARPScan set, the quick scan; Connect leaves it false and
        /// opens the connection help.
        /// </summary>
        [Theory]
        [InlineData(true, "SearchProgress")]
        [InlineData(false, "ConnectDevice")]
        public void FailureScreenSearchesAgainByQuickScanOrHelpsToConnect(bool retry, string next)
        {
            var nav = new Navigation();
            var screen = new DeviceCommunicationFailureViewModel(nav.Devices);

            (retry ? screen.RetryCommand : screen.ConnectCommand).Execute(null);

            Assert.Equal(next, nav.Next()?.NextView);
            Assert.Equal(retry, nav.Devices.IsARPScan);
        }

        /// <summary>
        /// The chosen printer as DeviceCommunication leaves it for the later steps.
        /// </summary>
        private static DeviceCommuincation Chosen(Navigation nav, DeviceClass printer)
        {
            // The printer is selected before the parameter setup, which receives nav.Devices, and
            // its Services are registered as the communication step would, so the later steps find
            // both.
            nav.Devices.SetSelectedDevice(new HPDevice(printer));
            var communication = new DeviceCommuincation();
            communication.SetSelectedDeviceParamtersforHPPlusUsersSkipFactoryReset(nav.Devices);
            SelectedDeviceManager.Instance.SetPrinterServices(printer.Services);
            return communication;
        }

        private static void WaitFor(Func<bool> done)
        {
            // Up to 200 checks 50 ms apart, about ten seconds; the last done() call after the loop
            // makes a timeout fail the test.
            for (int i = 0; i < 200 && !done(); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(done(), "not done");
        }

        /// <summary>
        /// Rows: a printer clock 30 days old is set to the PC's date, one a day old is left alone,
        /// and with NoFixList.xml no fix is listed, so InstallFixes is not called.
        /// </summary>
        [Theory]
        [InlineData("PSDrSoftwareFix.xml", 30, true)]
        [InlineData("PSDrSoftwareFix.xml", 1, false)]
        [InlineData("NoFixList.xml", 30, false)]
        public async Task ListedClockFixSetsAWeekOldPrinterClockToThePCTime(string fixList, int clockAgeDays, bool updated)
        {
            DeviceClass printer = Printer();
            printer.Services.DeviceGen2 = true;
            DeviceCommuincation communication = Chosen(new Navigation(), printer);
            // Local time minus clockAgeDays with a fixed +05:30 offset; with 30 it reads thirty
            // days back at the current clock time.
            SelectedDeviceManager.Instance.SetTimeStamp(DateTime.Now.AddDays(-clockAgeDays).ToString("yyyy-MM-ddTHH:mm:ss") + "+05:30");
            Constants.HPPSDR_FIX_LINK = server.BaseUrl + fixList;

            bool listed = await communication.GetFixesToApplyAfterDownloadParseXML();
            if (listed)
            {
                communication.InstallFixes(new HPDevice(printer));
            }

            Assert.Equal(fixList == "PSDrSoftwareFix.xml", listed);
            // Updated means the written ProductConfigDyn XML carries today's date and keeps the
            // +05:30 offset; no written XML counts as not updated.
            Assert.Equal(updated, printer.Xml.TryGetValue("/DevMgmt/ProductConfigDyn.xml", out string clock)
                && clock.Contains("<dd:TimeStamp>" + DateTime.Now.ToString("yyyy-MM-dd")) && clock.Contains("+05:30</dd:TimeStamp>"));
        }

        [Fact]
        public void SkippingTheFactoryResetGoesOnToTheFixOptions()
        {
            DeviceClass printer = Printer("4054");
            printer.SolutionType = SoftwareAvailability.SWA_FUL;
            var nav = new Navigation();
            Chosen(nav, printer);
            var screen = new RestoreFactoryDefaultsViewModel(nav.Devices, nav.Events) { SelectedDevice = new HPDevice(printer) };

            // Declining the reset must route on without recording any InokeDeviceReset action on
            // the printer.
            screen.NoCommand.Execute(null);

            Assert.Equal("FindAndFixOption", nav.Next()?.NextView);
            Assert.DoesNotContain(printer.Actions, action => action.StartsWith("InokeDeviceReset"));
        }

        /// <summary>
        /// Rows: PID 2354 being set up is offered the reset, with the cold-reset flag true for
        /// firmware ending VR3 and false for VR4; product number 3UK84A is offered it; an installed
        /// 4054 and a plain 1234 are not.
        /// </summary>
        [Theory]
        [InlineData("2354", "", false, "TMP1FN2245VR3", true, true)]
        [InlineData("2354", "", false, "TMP1FN2245VR4", true, false)]
        [InlineData("1234", "3UK84A", false, "", true, false)]
        [InlineData("4054", "", true, "", false, false)]
        [InlineData("1234", "", false, "", false, false)]
        public async Task FactoryResetIsOfferedForListedModelsBeingSetUp(string pid, string productNumber, bool installed, string firmware, bool offered, bool coldReset)
        {
            DeviceClass printer = Printer(pid, installed);
            printer.ProductNumber = productNumber;
            printer.PrinterData.FirmwareVersion = firmware;
            Chosen(new Navigation(), printer);

            Assert.Equal(offered, await new RestoreFactoryDefaultsHelper().IsDeviceRequiredResetFactoryDefaults(new HPDevice(printer)));
            Assert.Equal(coldReset, GlobalDataHandler.IsFWVersionVR3OrLess);
        }

        /// <summary>
        /// A printer that needs a manual firmware upgrade, with updates locked and automatic
        /// updates off, as the firmware query reads it.
        /// </summary>
        private async Task<DeviceClass> ManualUpgradePrinter(Navigation nav)
        {
            DeviceClass printer = Printer("AC2A");
            // A fresh serial per call keeps each test's registry key under REGPATH_NAME apart from
            // other tests and earlier runs.
            printer.SerialNumber = "TALK" + Guid.NewGuid().ToString("N").Substring(0, 8);
            printer.Firmware = new AZNPPrinterFirmwareDataClass { AZNPFWUpdateRequired = true, AZNPUpdateLockState = true, AZNPFWVersion = "105",
                AZNPOldFWDateCode = "2019", AZNPNewFWDateCode = "2021" };
            DeviceCommuincation communication = Chosen(nav, printer);
            // The firmware query must succeed first, because the update dialog works from what it
            // reads.
            Assert.True(await communication.GetFirmwareDetailsofDevice(new HPDevice(printer)));
            return printer;
        }

        [Fact]
        public async Task ManualFirmwareUpgradeUnlocksDownloadsInstallsAndLocksAgain()
        {
            var nav = new Navigation();
            DeviceClass printer = await ManualUpgradePrinter(nav);
            var dialog = new InstallPrinterUpdateViewModel(nav.Devices, true);

            dialog.UpdateCommand.Execute(null);

            WaitFor(() => printer.Actions.Contains("ClearAZNPFWUpgradeResources"));
            // Updates are unlocked before download and install and locked again after; automatic
            // updates are then turned on and the resources cleared last.
            Assert.Equal(new[] { "SetUpdateLockState False", "DownloadAZNPFWUpdateFile", "PerformAZNPFWUpgrade", "SetUpdateLockState True",
                "SetAutoFirmwareUpdateOnforAZNP", "ClearAZNPFWUpgradeResources" }, printer.Actions);
            Assert.Equal("Successful", GlobalDataHandler.LocalContext[Constants.MANUAL_FW_UPGRADE]);
            // The version recorded as installed is the AZNPFWVersion the printer reported.
            Assert.Equal("105", GlobalDataHandler.LocalContext[Constants.FW_VERSION_INSTALLED]);
        }

        [Fact]
        public async Task FailedFirmwareDownloadInstallsNothingAndLocksUpdatesAgain()
        {
            var nav = new Navigation();
            DeviceClass printer = await ManualUpgradePrinter(nav);
            // Makes the download step fail, so neither the install nor the automatic-update step
            // may run, yet updates must still be locked again and the resources cleared.
            Simulator.Fail("DownloadAZNPFWUpdateFile", 1);

            new InstallPrinterUpdateViewModel(nav.Devices, true).UpdateCommand.Execute(null);

            WaitFor(() => printer.Actions.Contains("ClearAZNPFWUpgradeResources"));
            Assert.Equal(new[] { "SetUpdateLockState False", "SetUpdateLockState True", "ClearAZNPFWUpgradeResources" }, printer.Actions);
            Assert.Equal("Failed", GlobalDataHandler.LocalContext[Constants.DOWNLOAD_FW_UPDATE_FILE]);
        }

        /// <summary>
        /// Rows: no skip record offers the update; two skips of version 100 offer it; three skips
        /// of 100 still offer it because the printer has 105; three skips of 105 do not.
        /// </summary>
        [Theory]
        [InlineData(null, null, true)]
        [InlineData(2, "100", true)]
        [InlineData(3, "100", true)]
        [InlineData(3, "105", false)]
        public async Task ManualFirmwareUpdateIsOfferedAgainAfterThreeSkipsOnlyForANewerVersion(int? skipCount, string skippedVersion, bool offered)
        {
            var nav = new Navigation();
            DeviceClass printer = await ManualUpgradePrinter(nav);
            string path = Constants.REGPATH_NAME + "\\" + printer.SerialNumber;
            if (skipCount != null)
            {
                // Writing under HKEY_LOCAL_MACHINE needs write access to that hive, so these rows
                // fail without it.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
                {
                    key.SetValue(Constants.FW_UPDATE_SKIP_COUNT, skipCount, RegistryValueKind.DWord);
                    key.SetValue(Constants.SKIP_FW_VERSION, skippedVersion);
                }
            }
            try
            {
                Assert.Equal(offered, await new DeviceCommuincation().IsPSDrRequiredToOfferFWUpdate(new HPDevice(printer)));
            }
            finally
            {
                // Runs even when the assertion fails; false lets it pass quietly for the first
                // row, which writes no key.
                Registry.LocalMachine.DeleteSubKeyTree(path, false);
            }
        }

        [Fact]
        public void AutomaticUpdateOfferTurnsOnThePrinterWebServiceSetting()
        {
            var nav = new Navigation();
            DeviceClass printer = Printer();
            Chosen(nav, printer);

            // false takes the automatic-update path, which writes the firmware-update
            // configuration XML instead of upgrading.
            new InstallPrinterUpdateViewModel(nav.Devices, false).UpdateCommand.Execute(null);

            WaitFor(() => printer.Actions.Contains("SetDeviceXml " + Constants.FirmwareUpdateConfigURI));
            Assert.Contains("<fwudyn:AutomaticUpdate>enabled</fwudyn:AutomaticUpdate>", printer.Xml[Constants.FirmwareUpdateConfigURI]);
        }
    }
}
