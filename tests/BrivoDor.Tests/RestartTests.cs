using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Model;
using HPDiagnosticCoreLib;
using Microsoft.Win32;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Restart the PC and resume the diagnosis (J23): the selected printer is saved before the
    /// restart and restored at the next start. The scheduled task needs schtasks (Windows) and the
    /// program's own entry assembly, so the test starts at the saved details. FixPrinting looks up
    /// localized strings (WPF) in its constructor, so its sharing steps run on a model made without it.
    /// </summary>
    [Collection("Static")]
    public class RestartTests
    {
        [Fact]
        public async Task RestartSavesSelectedPrinterAndNextStartRestoresIt()
        {
            var printer = Simulator.Add(new DeviceClass
            {
                FriendlyName = "Test Printer", DeviceModelName = "Test Printer 8000", DeviceType = DeviceType.InkJet,
                DeviceConnectionType = DeviceConnectionType.Network, IPAddress = "10.0.0.7"
            });
            Simulator.Network = new NetworkSettingsClass { Name = "Home" };
            var fixPrinting = (FixPrinting)FormatterServices.GetUninitializedObject(typeof(FixPrinting));
            typeof(FixPrinting).GetField("_selectedDevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fixPrinting, printer);
            var manager = SelectedDeviceManager.Instance;
            manager.SelectedDevice = printer;
            manager.SetPrinterServices(new PrinterServiceClass { ADFSupported = true, PQSupported = true, InternalPrintServices = "usagePage;demoPage" });
            GlobalDataHandler.IsDeviceSelected = true;
            try
            {
                // Restart Computer on the turn-sharing-on step turns sharing on first.
                Assert.True(await fixPrinting.MakeSharingONandWriteRestoreDetails());
                // What WriteRestartInfo writes after creating the scheduled task.
                var archive = new ArchiveDeviceInfo { FromScan = true };
                Assert.True(archive.SetDeviceInfoToArchiveObject() && archive.WriteSerializedObjectToRegistry());

                // Next start: the saved details come back once.
                new ArchiveDeviceInfo().RegistryToDeSerializeArchiveObject();
                SelectedDeviceInfo saved = GlobalDataHandler.SelectedDeviceDetails;
                Assert.Equal("Test Printer", saved.FriendlyName);
                Assert.Equal("Test Printer 8000", saved.DeviceModelName);
                Assert.Equal(DeviceType.InkJet, saved.DeviceType);
                Assert.Equal("Yes", saved.FromScan);
                Assert.Equal("Network", saved.ConnectionType);
                Assert.Equal("10.0.0.7", saved.IPAddress);
                Assert.Equal("demoPage", saved.InternalPrinterServices);
                Assert.Null(GlobalMethodHandler.GetRegValue(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DEVICE_INFORMATION));

                // After the restart the printer's capabilities are the saved ones.
                manager.SetPrinterServices(null);
                GlobalDataHandler.Restart = true;
                manager.RestoreDeviceInfoAfterRestart(saved);
                Assert.True(manager.IsADFSupported() && manager.ISPQSupported());
                Assert.Equal("demoPage", manager.GetInternalPrinterServices());

                // The sharing route goes on: the power-cycle step, then sharing is turned off on the saved network.
                Assert.True(fixPrinting.ShowPowerCyclePrinter());
                Assert.True(await fixPrinting.RevertNetworkSharingChanges());
                Assert.Equal("RevertNetworkSharingChanges Home", Assert.Single(Simulator.Actions));
                Assert.False(fixPrinting.ShowPowerCyclePrinter());
            }
            finally
            {
                GlobalDataHandler.Restart = GlobalDataHandler.IsDeviceSelected = false;
                GlobalDataHandler.SelectedDeviceDetails = null;
                manager.RestoreDeviceInfoAfterRestart(new SelectedDeviceInfo());
                manager.SetPrinterServices(null);
                manager.SelectedDevice = null;
                Simulator.Clear();
            }
        }
    }
}
