using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml.Linq;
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
            FixScanning fixScanning = Model(Simulator.Add(new DeviceClass { FriendlyName = "Office Jet", ModelName = "OfficeJet 8000" }));
            try
            {
                foreach (eScanIssues issue in Enum.GetValues(typeof(eScanIssues)))
                {
                    Assert.Equal(ErrorCodes.ERR_NONE, await fixScanning.ScanDiagnoseIssue(issue));
                }

                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Constants.REGPATH_NAME + "\\OfficeJet 8000"))
                {
                    key.SetValue(Constants.SCAN_APP_PATH, "/opt/scan/scanapp");
                    key.SetValue(Constants.COMMAND_LINE, "-device OfficeJet");
                }
                string path = string.Empty, args = string.Empty;
                Assert.True(fixScanning.GetScanAppInstallpath(ref path, ref args));
                Assert.Equal("/opt/scan/scanapp", path);
                Assert.Equal("-device OfficeJet", args);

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
            FixScanning fixScanning = Model(Simulator.Add(new DeviceClass { FriendlyName = "Office Jet" }));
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

        // J19/J21: the scan screen offers offline help for the status errors of type ErrorMessage and
        // reads their steps from HPDU_TROUBLESHOOT_STEPS_<code>, the feeder jam's from
        // HPDU_ADF_TROUBLESHOOT_STEPS_<code>: the string table holds each of them.
        [Fact]
        public void OfflineHelpStepsExistForStatusErrorsOfferingThem()
        {
            XNamespace xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
            var ids = XDocument.Load(SourcePath() + "/../../src/Resources/Strings/Texts.xaml").Root.Elements()
                .Select(e => (string)e.Attribute(xaml + "Key")).ToList();
            var helper = new DeviceStatusHelper();

            Assert.Equal((int)HPDiagnosticMessageType.ErrorMessage, helper.GetDiagnoseStatusErrorType(ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM));
            Assert.Contains("HPDU_ADF_TROUBLESHOOT_STEPS_" + ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM, ids);
            foreach (string code in new[] { "907", "908", "909", "910" })
            {
                if (helper.GetDiagnoseStatusErrorType(code) == (int)HPDiagnosticMessageType.ErrorMessage)
                {
                    Assert.Contains("HPDU_TROUBLESHOOT_STEPS_" + code, ids);
                }
            }
        }

        // J19: the screen reads each message type the scan model writes under the name of the
        // buttons it offers for it; its own steps (Decline) are numbers the model never writes.
        [Fact]
        public void ScreenReadsModelMessageTypes()
        {
            Assert.Equal((int)MessageType.TEST_SCAN, (int)HPDiagnosticMessageType.Success);
            Assert.Equal((int)MessageType.RESTART, (int)HPDiagnosticMessageType.RestartPC);
            Assert.Equal((int)MessageType.ERROR, (int)HPDiagnosticMessageType.Uninstall);
            Assert.Equal((int)MessageType.INFO, (int)HPDiagnosticMessageType.ManageButtonResultMessage);
            Assert.Equal((int)MessageType.ERROR_FIXING_DETAILS_LINK, (int)HPDiagnosticMessageType.ManageButtonResultMessage_Skip);
            Assert.Equal((int)MessageType.HPSMART_CONFLICT_LINK, (int)HPDiagnosticMessageType.Success_Update);
            Assert.Equal((int)MessageType.ERROR1, (int)HPDiagnosticMessageType.ErrorMessageNoService);
            Assert.Equal((int)MessageType.ERROR2, (int)HPDiagnosticMessageType.ErrorMessage);
            Assert.Equal((int)MessageType.HTMLMSG, (int)HPDiagnosticMessageType.MGReauthenticationFailed);

            var modelTypes = Enum.GetValues(typeof(MessageType)).Cast<int>().ToList();
            Assert.DoesNotContain((int)HPDiagnosticMessageType.Decline, modelTypes);
            Assert.DoesNotContain((int)HPDiagnosticMessageType.UninstallAndDecline, modelTypes);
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

        private static string SourcePath([CallerFilePath] string file = "")
        {
            return System.IO.Path.GetDirectoryName(file);
        }
    }
}
