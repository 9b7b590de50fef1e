using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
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
        /// <summary>
        /// Records the screens that view models ask the shell for.
        /// </summary>
        internal class Navigation : IHandle<ViewMessage>
        {
            private readonly BlockingCollection<ViewMessage> messages = new BlockingCollection<ViewMessage>();

            public Navigation()
            {
                Events.Subscribe(this);
            }

            public EventAggregator Events { get; } = new EventAggregator();

            public void Handle(ViewMessage message) => messages.Add(message);

            public ViewMessage Next()
            {
                Assert.True(messages.TryTake(out ViewMessage message, 20000), "no next screen");
                return message;
            }

            /// <summary>Tells a screen that its view has loaded, as the shell does.</summary>
            public static void Load(Screen screen)
            {
                typeof(Screen).GetMethod("ViewLoaded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(screen, new object[] { null });
            }
        }

        public FindPrinterTests()
        {
            Simulator.Clear();
        }

        public void Dispose()
        {
            Simulator.Clear();
        }

        [Theory]
        [InlineData(false, "Jet Usb,Jet Net")]
        [InlineData(true, "Jet Net")]
        public void SearchListsTheFoundPrintersThenShowsTheList(bool arpScan, string listed)
        {
            Simulator.Add(new DeviceClass { FriendlyName = "Jet Usb", DeviceConnectionType = DeviceConnectionType.USB });
            Simulator.Add(new DeviceClass { FriendlyName = "Jet Net", DeviceConnectionType = DeviceConnectionType.Network });
            var nav = new Navigation();
            var devices = new DeviceManager(nav.Events, null, null);
            var search = new SearchProgressViewModel(devices);
            devices.IsARPScan = arpScan;

            Navigation.Load(search);

            Assert.Equal("PrinterEnumeration", nav.Next().NextView);
            Assert.Equal(listed, string.Join(",", devices.PrinterList.Select(p => p.FriendlyName)));
        }

        [Fact]
        public async Task NewSearchKeepsTheSelectedPrinterOnlyWhileItIsFound()
        {
            DeviceClass printer = Simulator.Add(new DeviceClass { FriendlyName = "Jet Net" });
            var devices = new DeviceManager(new EventAggregator(), null, null);
            await devices.FindPrinters(new Progress<int>());
            devices.SetSelectedDevice(devices.PrinterList.Single());

            await devices.FindPrinters(new Progress<int>());
            Assert.Same(printer, devices.GetSelectedDevice);
            Assert.Same(devices.PrinterList.Single(), devices.GetSelectedHPDevice);

            Simulator.Printers.Clear();
            await devices.FindPrinters(new Progress<int>());
            Assert.Null(devices.GetSelectedDevice);
            Assert.Null(devices.GetSelectedHPDevice);
        }
    }
}
