using System.Collections.Generic;
using System.Threading;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using IXVEVO.ConnectWireless.ManagedWiFi;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Wireless setup: over USB (J25), through the printer's own network (J27), WPS guidance (J28).
    /// WirelessSetupUsingUSB and the network lists look up localized strings (WPF) from their
    /// constructor on, so J25 and J27 are reached through the model parts they rest on.
    /// </summary>
    [Collection("Static")]
    public class WirelessSetupTests : IHandle<ViewMessage>
    {
        private readonly List<string> views = new List<string>();

        public void Handle(ViewMessage message)
        {
            views.Add(message.NextView);
        }

        private EventAggregator Navigation()
        {
            var events = new EventAggregator();
            events.Subscribe(this);
            return events;
        }

        // J25/J27: the printer's network profile is written to the PC the way PushWifiProfiletoPC does it.
        [Fact]
        public void ProfilePushedToPcCarriesSsidAsHexAndNetworkSecurity()
        {
            var wifi = new WlanInterface();
            WlanClient.Interfaces.Add(wifi);
            try
            {
                var manager = new PCWirelessManager();
                WifiProfileDetails.SSID = "Café Net";
                WifiProfileDetails.SSIDHex = manager.SSIDtoHEX("Café Net");
                WifiProfileDetails.Password = "secret12";
                manager.GetProfileDependentVariable(Dot11AuthAlgorithm.RSNA_PSK, Dot11CipherAlgorithm.CCMP);

                Assert.True(manager.PushProfiletoPC());
                string profile = Assert.Single(wifi.Profiles);
                Assert.Contains("<hex>436166C3A9204E6574</hex>", profile);
                Assert.Contains("<authentication>WPA2PSK</authentication><encryption>AES</encryption>", profile);
                Assert.Contains("<keyType>passPhrase</keyType><protected>false</protected><keyMaterial>secret12</keyMaterial>", profile);

                // An open network carries no key; WEP keys are network keys.
                manager.GetProfileDependentVariable(Dot11AuthAlgorithm.IEEE80211_Open, Dot11CipherAlgorithm.None);
                manager.PushProfiletoPC();
                Assert.DoesNotContain("sharedKey", wifi.Profiles[1]);
                manager.GetProfileDependentVariable(Dot11AuthAlgorithm.IEEE80211_SharedKey, Dot11CipherAlgorithm.WEP104);
                manager.PushProfiletoPC();
                Assert.Contains("<authentication>shared</authentication><encryption>WEP</encryption><useOneX>false</useOneX></authEncryption><sharedKey><keyType>networkKey</keyType>", wifi.Profiles[2]);
            }
            finally
            {
                WlanClient.Interfaces.Clear();
                WifiProfileDetails.SSID = WifiProfileDetails.SSIDHex = WifiProfileDetails.Password = null;
            }
            // A PC without Wi-Fi gets no profile.
            Assert.False(new PCWirelessManager().PushProfiletoPC());
        }

        // J25: a printer network whose encryption the printer cannot use is flagged on the select-network screen.
        [Theory]
        [InlineData("UnSupported", false)]
        [InlineData("WPA2", true)]
        public void PrinterNetworkEncryptionSupport(string compatibility, bool supported)
        {
            Assert.Equal(supported, new WirelessNetworkManager().GetDeviceSupportedEncryption(compatibility));
        }

        // J27: the test page of the wireless-setup test-print screen is the PNG self-test of the selected printer,
        // printed without a sign-in also when the printer has a password.
        [Fact]
        public void TestPrintPrintsPngSelfTestOnSelectedPrinter()
        {
            var printer = Simulator.Add(new DeviceClass { FriendlyName = "Test Printer", UserName = "admin", Password = "pw" });
            var manager = SelectedDeviceManager.Instance;
            IDevice before = manager.SelectedDevice;
            manager.SelectedDevice = printer;
            try
            {
                bool printed = false;
                for (int i = 0; i < 50 && !printed; i++)
                {
                    printed = manager.InvokePrinterService(46).Result;
                    if (!printed)
                    {
                        Thread.Sleep(20);
                    }
                }
                Assert.True(printed);
                Assert.Contains("PrintTestPage PAGE_PNG_SELFTEST", printer.Actions);
            }
            finally
            {
                manager.SelectedDevice = before;
                Simulator.Clear();
            }
        }

        // J27/J28: "Wireless setup" on a USB failure screen goes to J27 for a selected printer with its
        // driver, else to the WPS screen.
        [Fact]
        public void WirelessSetupChoiceDependsOnSelectedPrinter()
        {
            var manager = SelectedDeviceManager.Instance;
            IDevice before = manager.SelectedDevice;
            var screen = new WirelessSetupUnSupportedDeviceTypeViewModel(null, Navigation());
            try
            {
                manager.SelectedDevice = new DeviceClass { FriendlyName = "Test Printer", DeviceFunctionType = DeviceFunctionType.DEVICE_FUNCTION_ALL };
                screen.ContinueCommand.Execute(null);
                manager.SelectedDevice = null;
                screen.ContinueCommand.Execute(null);
            }
            finally
            {
                manager.SelectedDevice = before;
            }
            Assert.Equal(new[] { "WirelessSetup", "WirelessProtectedSetup" }, views);
        }

        // J28: the WPS screen leads to the push-button guidance and back, or to a new printer search.
        [Fact]
        public void WpsGuidanceNavigation()
        {
            var events = Navigation();
            var wps = new WirelessProtectedSetupViewModel(events);
            wps.WPSCommand.Execute(null);
            new WPSGuidlinesViewModel(events).BackCommand.Execute(null);
            wps.RetryCommand.Execute(null);
            Assert.Equal(new[] { "WPSGuidlines", "WirelessProtectedSetup", "SearchProgress" }, views);
        }
    }
}
