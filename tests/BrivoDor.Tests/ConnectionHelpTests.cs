/*
 * Tests which screen, hub link or result the connection-help code picks for a set-up: the connect
 * and troubleshooting view models, the MAC filter manager, the launcher lookup and IPv4
 * validation. Most tests first set shared static state (Simulator, the selected device, the
 * language code, an environment variable). They then build a Navigation whose Events the view
 * models publish to, run one command or property, and read the first navigation request through
 * nav.Next().
 */
using System;
using System.IO;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Sharing the "Static" collection stops xUnit from running these tests in parallel with other
    /// classes that change the same static state.
    /// </summary>
    [Collection("Static")]
    public class ConnectionHelpTests : IDisposable
    {
        public ConnectionHelpTests()
        {
            // xUnit builds one instance per test, so this drops devices and failures that an
            // earlier test registered.
            Simulator.Clear();
        }

        public void Dispose()
        {
            // Runs after each test and clears the singletons that later tests in the collection
            // read.
            Simulator.Clear();
            SelectedDeviceManager.Instance.SelectedDevice = null;
            GlobalDataHandler.LanguageCode = null;
        }

        [Theory]
        [InlineData(true, false, false, "WirelessPractices")]
        [InlineData(true, true, false, "MacFiltering")]
        [InlineData(true, false, true, "MacFiltering")]
        public void WirelessHelpFirstChecksTheRoutersMacFilter(bool network, bool filtering, bool checkFails, string screen)
        {
            // With filtering off and no failure the row expects WirelessPractices. Filtering on,
            // or a failed filter check with code 5, both lead to MacFiltering.
            Simulator.Network = network ? new NetworkSettingsClass() : null;
            Simulator.RouterMacFiltering = filtering;
            if (checkFails)
            {
                Simulator.Fail("IsMACFilteringEnabled", 5);
            }
            var nav = new Navigation();

            new ConnectDeviceViewModel(nav.Events).NetworkWirelessCommand.Execute(null);

            Assert.Equal(screen, nav.Next().NextView);
        }

        [Fact]
        public void HelpPageIsChosenByConnectionAndPrinterKind()
        {
            GlobalDataHandler.LanguageCode = "fr";
            SelectedDeviceManager.Instance.SelectedDevice = new DeviceClass { DeviceType = DeviceType.LASERJET };
            var nav = new Navigation();

            string link = new ConnectNetworkWiredViewModel(new DeviceManager(nav.Events, null, null), nav.Events).HubLinkForNotConnected;

            // A LaserJet on the wired page gives WiredDeviceInstallLJ, put into the hub link
            // format with "fr".
            Assert.Equal(string.Format(Constants.HP_HUB_LINK_FOR_NOTCONNETED_DEVICES, "fr", "WiredDeviceInstallLJ"), link);
        }

        [Fact]
        public void PrintersMacAddressGoesOnTheRoutersAllowList()
        {
            Simulator.Network = new NetworkSettingsClass();
            Simulator.RouterMacFiltering = true;
            var filter = new MACFilterManager();

            Assert.True(filter.IsBlockedByMacFilteringInRouter());
            Assert.True(filter.AddMACFiltertoList("00:1A:2B:3C:4D:5E"));
            // The empty octet makes this address fail, and the Actions check shows it is never
            // sent to the router.
            Assert.False(filter.AddMACFiltertoList("00:1A::3C:4D:5E"));
            Assert.Equal(new[] { "AddMACAddress 00:1A:2B:3C:4D:5E" }, Simulator.Actions);
        }

        [Theory]
        [InlineData("127.0.0.21", "DeviceCommunication")]
        [InlineData("127.0.0.2", "FrontPanelDeviceNotFound")]
        public void FrontPanelPrinterIsFoundByItsAddress(string address, string screen)
        {
            DeviceClass printer = Simulator.Add(new DeviceClass { FriendlyName = "Net Printer", DeviceConnectionType = DeviceConnectionType.NW, IPAddress = "127.0.0.21" });
            var nav = new Navigation();
            var troubleshooting = new FrontPanelDeviceTroubleshootingViewModel(new DeviceManager(nav.Events, null, null), nav.Events);
            ((IActivate)troubleshooting).Activate();
            troubleshooting.DeviceIPAddress = address;

            troubleshooting.ContinueActionCommand.Execute(null);

            var next = nav.Next();
            Assert.Equal(screen, next.NextView);
            // On a match the context wraps the very same DeviceClass. On no match both sides are
            // null.
            Assert.Same(screen == "DeviceCommunication" ? printer : null, (next.context as HPDevice)?.Device);
        }

        // A Wi-Fi connection seen on an earlier visit is not reported once the PC has none.
        [Fact]
        public void FrontPanelHelpSeesNoStaleWifiConnection()
        {
            // The flag is set true before activation; the assertion shows Activate does not carry
            // it into DefaultWirelessStatus.
            FrontPanelDeviceSetupUsingUSB.GetInstance.WirelessInterfaceStatus = true;
            var troubleshooting = new FrontPanelDeviceTroubleshootingViewModel(null, new EventAggregator());

            ((IActivate)troubleshooting).Activate();

            Assert.False(troubleshooting.DefaultWirelessStatus);
        }

        // The setup launcher is last looked for under the model name without its class suffix.
        [Fact]
        public void WirelessHelpFindsTheLauncherByTheGenericModelName()
        {
            string programFiles = Path.Combine(Path.GetTempPath(), "brivodor-programfiles");
            // Dropping the class suffix from "Model 400 PS Class Driver" gives "Model 400", and
            // the folder is that name plus " series".
            string launcher = Path.Combine(programFiles, "IXVEVO", "Model 400 series", "bin", "DeviceSetupLauncher.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(launcher));
            File.WriteAllText(launcher, "");
            // Saved so the finally block restores this process's value.
            string saved = Environment.GetEnvironmentVariable("ProgramW6432");
            Environment.SetEnvironmentVariable("ProgramW6432", programFiles);
            try
            {
                SelectedDeviceManager.Instance.SelectedDevice = new DeviceClass
                {
                    DeviceConnectionType = DeviceConnectionType.NETWORK, DeviceType = DeviceType.DIAG501,
                    DeviceDesc = "Other", Driver = "Other", ModelName = "Model 400 PS Class Driver"
                };

                // The lookup reads ProgramW6432, now the temp folder, so the path exists only if
                // the generic name was tried.
                Assert.True(File.Exists(new TroubleshootManager(true).GetKarnakDeviceSetupLauncherPath()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramW6432", saved);
                Directory.Delete(programFiles, true);
            }
        }

        [Theory]
        [InlineData("192.168.1.20", true)]
        [InlineData("192.168.1", false)]
        [InlineData("192.168.1.x", false)]
        public void OnlyAFullIPv4AddressLetsTheUserContinue(string typed, bool valid)
        {
            // Four numeric parts pass; three parts or a letter part fail.
            Assert.Equal(valid, new FrontPanelDeviceTroubleshootingViewModel(null, new EventAggregator()).ValidateIPv4(typed));
        }
    }
}
