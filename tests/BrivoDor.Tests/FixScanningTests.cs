using System;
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
    /// Fix scanning (J19). FixScanning builds its check list from localized strings (WPF) in its
    /// constructor and its screen looks up strings too, so the model is made without its
    /// constructor and the job is reached through the model methods the steps and the buttons call.
    /// </summary>
    [Collection("Static")]
    public class FixScanningTests
    {
        // J19: every scan step asks the device library about the printer (a healthy one passes), and
        // Test scan finds the scan program the printer software registered for the model, once.
        [Fact]
        public async Task ScanStepsPassAndTestScanFindsScanProgram()
        {
            FixScanning fixScanning = Model(Simulator.Add(new DeviceClass { FriendlyName = "Test Printer", ModelName = "Test Printer 8000" }));
            try
            {
                foreach (eScanIssues issue in Enum.GetValues(typeof(eScanIssues)))
                {
                    Assert.Equal(ErrorCodes.ERR_NONE, await fixScanning.ScanDiagnoseIssue(issue));
                }

                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Constants.REGPATH_NAME + "\\Test Printer 8000"))
                {
                    key.SetValue(Constants.SCAN_APP_PATH, "/opt/scan/scanapp");
                    key.SetValue(Constants.COMMAND_LINE, "-device TestPrinter");
                }
                string path = string.Empty, args = string.Empty;
                Assert.True(fixScanning.GetScanAppInstallpath(ref path, ref args));
                Assert.Equal("/opt/scan/scanapp", path);
                Assert.Equal("-device TestPrinter", args);

                path = string.Empty;
                Assert.False(fixScanning.GetScanAppInstallpath(ref path, ref args));
                Assert.Empty(path);
            }
            finally
            {
                Simulator.Clear();
            }
        }

        // J19: a scan step gets the code of the device library's failure (the driver check's lock
        // failure, which the screen offers a restart for), and passes once the printer is fine.
        [Fact]
        public async Task ScanStepFailsWithLibraryErrorCode()
        {
            FixScanning fixScanning = Model(Simulator.Add(new DeviceClass { FriendlyName = "Test Printer" }));
            Simulator.Fail("DiagnoseIssue:Issue_Scan_Driver", int.Parse(ErrorCodes.ERR_SCANNER_TULIP_LOCK_FAILED), 1);
            try
            {
                Assert.Equal(ErrorCodes.ERR_SCANNER_TULIP_LOCK_FAILED, await fixScanning.ScanDiagnoseIssue(eScanIssues.Issue_Scan_Driver));
                Assert.Equal(ErrorCodes.ERR_NONE, await fixScanning.ScanDiagnoseIssue(eScanIssues.Issue_Scan_Driver));
            }
            finally
            {
                Simulator.Clear();
            }
        }

        /// <summary>
        /// The scan model for a printer, made without its constructor.
        /// </summary>
        private static FixScanning Model(IDevice printer)
        {
            var fixScanning = (FixScanning)FormatterServices.GetUninitializedObject(typeof(FixScanning));
            typeof(FixScanning).GetField("_selectedDevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fixScanning, printer);
            return fixScanning;
        }
    }
}
