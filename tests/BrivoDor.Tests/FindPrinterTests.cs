/*
 * Checks the printer search and list screens against simulated printers: a search fills
 * DeviceManager.PrinterList and moves to PrinterEnumeration, leaving early stops that move, a new
 * search keeps the selection only while the printer is still found, and the list passes on the
 * chosen printer or takes one named on the command line. Dispose clears the simulator and parses
 * an empty command line so options set by one test do not reach the next in the Static collection.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using Xunit;

namespace BrivoDor.Tests
{
    [Collection("Static")]
    public class FindPrinterTests : IDisposable
    {
        public FindPrinterTests()
        {
            Simulator.Clear();
        }

        public void Dispose()
        {
            Simulator.Clear();
            CommandLine.Parse(new string[0]);
        }

        private static DeviceClass AddPrinter(string name, DeviceConnectionType connection, string serial)
        {
            return Simulator.Add(new DeviceClass { FriendlyName = name, ModelName = name, DeviceConnectionType = connection, SerialNumber = serial, HardwareID = "USBPRINT\\" + serial, IPAddress = "127.0.0." + serial.Substring(2) });
        }

        /// <summary>
        /// A full search lists both printers in the order added; the quick ARP scan lists only the
        /// network one.
        /// </summary>
        [Theory]
        [InlineData(false, "Usb Printer,Net Printer")]
        [InlineData(true, "Net Printer")]
        public void SearchListsTheFoundPrintersThenShowsTheList(bool arpScan, string listed)
        {
            Simulator.Add(new DeviceClass { FriendlyName = "Usb Printer", DeviceConnectionType = DeviceConnectionType.USB });
            Simulator.Add(new DeviceClass { FriendlyName = "Net Printer", DeviceConnectionType = DeviceConnectionType.Network });
            var nav = new Navigation();
            var devices = new DeviceManager(nav.Events, null, null);
            var search = new SearchProgressViewModel(devices);
            devices.IsARPScan = arpScan;

            Navigation.Load(search);

            Assert.Equal("PrinterEnumeration", nav.Next()?.NextView);
            Assert.Equal(listed, string.Join(",", devices.PrinterList.Select(p => p.FriendlyName)));
            // The bar follows the full search below its cap: half-way after the first of two printers (the quick
            // scan's one printer is its whole search, above the cap).
            if (!arpScan)
            {
                // The Progress<int> callback is posted rather than run inline, so the value is
                // waited for up to five seconds instead of read at once.
                Assert.True(SpinWait.SpinUntil(() => search.Progress == 50, 5000));
            }
        }

        // Leaving the search screen while it searches keeps the list from opening over the next screen.
        [Fact]
        public void SearchLeftBeforeItEndsOpensNoList()
        {
            Simulator.Add(new DeviceClass { FriendlyName = "Net Printer", DeviceConnectionType = DeviceConnectionType.Network });
            var nav = new Navigation();
            var search = new SearchProgressViewModel(nav.Devices);
            ((IActivate)search).Activate();

            Navigation.Load(search);
            ((IDeactivate)search).Deactivate(false);

            // No navigation message may arrive, even once the search would have ended.
            Assert.Null(nav.Next(5000));
        }

        [Fact]
        public async Task NewSearchKeepsTheSelectedPrinterOnlyWhileItIsFound()
        {
            DeviceClass printer = Simulator.Add(new DeviceClass { FriendlyName = "Net Printer" });
            var devices = new DeviceManager(new EventAggregator(), null, null);
            await devices.FindPrinters(new Progress<int>());
            devices.SetSelectedDevice(devices.PrinterList.Single());

            // A second search that finds the same printer keeps the same DeviceClass selected but
            // points the selected HPDevice at the new list entry.
            await devices.FindPrinters(new Progress<int>());
            Assert.Same(printer, devices.GetSelectedDevice);
            Assert.Same(devices.PrinterList.Single(), devices.GetSelectedHPDevice);

            // With the printer gone, the next search must clear both selections.
            Simulator.Printers.Clear();
            await devices.FindPrinters(new Progress<int>());
            Assert.Null(devices.GetSelectedDevice);
            Assert.Null(devices.GetSelectedHPDevice);
        }
    
        [Fact]
        public async Task ListPreselectsTheFirstPrinterAndNextHandsOnTheChosenOne()
        {
            Simulator.Network = new NetworkSettingsClass();
            AddPrinter("Usb Printer", DeviceConnectionType.USB, "SN1");
            DeviceClass printer = AddPrinter("Net Printer", DeviceConnectionType.NW, "SN2");
            var nav = new Navigation();
            var devices = new DeviceManager(nav.Events, null, null);
            await devices.FindPrinters(new Progress<int>());
            var list = new PrinterEnumerationViewModel(devices, nav.Events);

            Navigation.Load(list);
            // The first found printer is preselected; choosing the last one and Next must send
            // DeviceCommunication with an HPDevice wrapping that exact DeviceClass.
            Assert.Equal("Usb Printer", list.SelectedDevice.FriendlyName);
            list.SelectedDevice = list.PrinterCollection.Last();
            list.NextCommand.Execute(null);

            ViewMessage next = nav.Next();
            Assert.Equal("DeviceCommunication", next?.NextView);
            Assert.Same(printer, ((HPDevice)next.context).Device);
        }

        [Theory]
        [InlineData("-deviceId sn2:NW", "Net Printer")]
        [InlineData("-deviceId SN2:usb", null)]
        [InlineData("-friendlyName USB PRINTER", "Usb Printer")]
        [InlineData("-hardwareID usbprint\\sn1", "Usb Printer")]
        [InlineData("-hardwareID usbprint\\sn2", null)]
        [InlineData("-IPAdress 127.0.0.2", "Net Printer")]
        public async Task PrinterNamedOnTheCommandLineIsTakenWithoutAsking(string options, string taken)
        {
            AddPrinter("Usb Printer", DeviceConnectionType.USB, "SN1");
            AddPrinter("Net Printer", DeviceConnectionType.NW, "SN2");
            // Splitting into at most three parts keeps a value with spaces whole: the launch flag,
            // "-friendlyName" and "USB PRINTER".
            CommandLine.Parse(("-bLaunchFromKarnak " + options).Split(new[] { ' ' }, 3));
            var nav = new Navigation();
            var devices = new DeviceManager(nav.Events, null, null);
            await devices.FindPrinters(new Progress<int>());

            Navigation.Load(new PrinterEnumerationViewModel(devices, nav.Events));

            ViewMessage next = nav.Next(0);
            // A null taken means no navigation message carried a printer.
            Assert.Equal(taken, (next?.context as HPDevice)?.FriendlyName);
        }
    }
}
