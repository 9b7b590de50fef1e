using System.Collections.Generic;
using System.Linq;
using BrivoDor.Common;
using BrivoDor.Model;
using HPDiagnosticCoreLib;
using WebServer;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Fix printing (J18), help for a diagnosed issue (J21), default printer (J22). FixPrinting and
    /// its screen look up localized strings (WPF) from their constructors on, so the jobs are
    /// reached through the model parts the diagnosis steps and the buttons call.
    /// </summary>
    [Collection("Static")]
    public class FixPrintingTests
    {
        // J18/J21: the device status step finds the printer's error, which offers offline steps and
        // an online issue, and passes once the user has cleared it (Retry).
        [Fact]
        public void StatusCheckReportsPrinterErrorUntilCleared()
        {
            var printer = Simulator.Add(new DeviceClass { FriendlyName = "Office Jet" });
            Simulator.Fail("DiagnoseIssue:Issue_PrinterError", 908, 1);
            var helper = new DeviceStatusHelper();
            try
            {
                string details = null;
                string code = helper.PrintDiagnoseStatusIssue(printer, false, ref details);
                Assert.Equal("908", code);
                Assert.Equal("DiagnoseIssue:Issue_PrinterError", details);
                Assert.Equal(12, helper.GetDiagnoseStatusErrorType(code));
                Assert.Equal("PaperJam", helper.GetIssueForSFSUrl(code));

                Assert.Equal(ErrorCodes.ERR_NONE, helper.PrintDiagnoseStatusIssue(printer, false, ref details));
            }
            finally
            {
                Simulator.Clear();
            }
        }

        // J18: the document feeder's status is asked only for a printer with a feeder.
        [Fact]
        public void FeederStatusCheckedOnlyWithFeeder()
        {
            var printer = Simulator.Add(new DeviceClass { FriendlyName = "Office Jet" });
            Simulator.Fail("DiagnoseIssue:Issue_ScanError", 1001);
            var helper = new DeviceStatusHelper();
            try
            {
                string details = null;
                Assert.Equal(ErrorCodes.ERR_NONE, helper.PrintDiagnoseStatusIssue(printer, false, ref details));
                string code = helper.PrintDiagnoseStatusIssue(printer, true, ref details);
                Assert.Equal(ErrorCodes.ERR_ADF_STAT_SCANNERFEEDERJAM, code);
                Assert.Equal("ADFPaperJam", helper.GetIssueForSFSUrl(code));
            }
            finally
            {
                Simulator.Clear();
            }
        }

        // J18: FixPrinting writes plain message types that the screen compares with its enums, and the
        // status types are the scan model's too.
        [Fact]
        public void ScreenMessageTypesAreTheModelsNumbers()
        {
            // Model types: 1 restart, 3 uninstall (information), 6 link, 9 updates not installed, 4 test page.
            Assert.Equal(3, (int)OTHER_PRINT_ISSUE.UNINSTALL_PRINTER);
            Assert.Equal(6, (int)OTHER_PRINT_ISSUE.USE_WEP_UTILITY);
            Assert.Equal(6, (int)OtherIssuesScreen.GO_DEVICE_DISPLAY);
            Assert.Equal(9, (int)TESTPRINT_OTHER_ISSUES.INSTALL_UPDATES);
            // "No" on the turn-sharing-off question is the Skip branch of INSTALL_REQUIRED_SW.
            Assert.Equal((int)REIN_SCREENS.NETWORK_ONOFF_SCREEN1, (int)TESTPRINT_OTHER_ISSUES.INSTALL_REQUIRED_SW);

            // Screen-only steps are numbers of their own.
            var screenOnly = new[] { (int)TESTPRINT_OTHER_ISSUES.PQ_PRINTED_OR_NOT, (int)REIN_SCREENS.NETWORK_ONOFF_SCREEN, (int)REIN_SCREENS.NETWORK_ONOFF_SCREEN1,
                (int)EVALUATE_PRINT.TEST_PAGE, (int)EVALUATE_PRINT.EXIT_DIAGNOSIS, (int)TEST_PRINT.POWER_CYCLE_PRINTER, (int)OtherIssuesScreen.CONTACT_HP_DIALOG };
            Assert.Equal(screenOnly.Length, screenOnly.Distinct().Count());
            Assert.Empty(screenOnly.Intersect(new[] { 0, 1, 2, 3, 4, 6, 9, 11, 12, 13, 14, 24 }));

            // Status types: 11 retry, 12 retry with offline steps, 13 power cycle.
            var helper = new DeviceStatusHelper();
            Assert.Equal((int)MessageType.ERROR1, helper.GetDiagnoseStatusErrorType("1234"));
            Assert.Equal((int)MessageType.ERROR2, helper.GetDiagnoseStatusErrorType("907"));
            Assert.Equal((int)MessageType.HTMLMSG, helper.GetDiagnoseStatusErrorType("910"));
            Assert.Equal("1234", helper.GetIssueForSFSUrl("1234"));
        }

        // J18: the recommended updates step installs the pending print patches and leaves the
        // installed ones, the scan ones and the ones for the user alone.
        [Fact]
        public void RecommendedUpdatesInstallPendingPrintPatches()
        {
            var installed = new PatchInstaller { m_sPatchId = "P1", m_bInstalled = true, m_FileLocation = "/missing" };
            var forUser = new PatchInstaller { m_sPatchId = "P2", m_nRunLocation = 4, m_FileLocation = "/missing" };
            var pending = new PatchInstaller { m_sPatchId = "P3", m_FileLocation = "/bin/true", m_sReboot = "Yes" };
            var scan = new PatchInstaller { m_sPatchId = "S1", m_FileLocation = "/bin/true" };
            GlobalDataHandler.printSupportedPatches = new List<PatchInstaller> { installed, forUser, pending };
            GlobalDataHandler.scanSupportedPatches = new List<PatchInstaller> { scan };
            try
            {
                bool restart = false, required = false, skipped = false;
                Assert.True(new RecommendedUpdatesHelper().InstallUpdates(ref restart, ref required, ref skipped, true));
                Assert.True(restart && required && skipped);
                Assert.True(pending.m_bInstalled);
                Assert.False(forUser.m_bInstalled || scan.m_bInstalled);

                // Done once: nothing more to install.
                restart = required = false;
                Assert.True(new RecommendedUpdatesHelper().InstallUpdates(ref restart, ref required, ref skipped, true));
                Assert.False(restart || required);
            }
            finally
            {
                GlobalDataHandler.printSupportedPatches = GlobalDataHandler.scanSupportedPatches = null;
            }
        }

        // J18: a patch that cannot be downloaded fails the step.
        [Fact]
        public void RecommendedUpdatesFailWhenPatchCannotBeDownloaded()
        {
            using (var server = new StaticFileServer())
            {
                var patch = new PatchInstaller { m_sPatchId = "S1", m_FileLocation = server.BaseUrl + "patches/scanfix.exe" };
                GlobalDataHandler.scanSupportedPatches = new List<PatchInstaller> { patch };
                try
                {
                    bool restart = false, required = false, skipped = false;
                    Assert.False(new RecommendedUpdatesHelper().InstallUpdates(ref restart, ref required, ref skipped, false));
                    Assert.True(required);
                    Assert.False(patch.m_bInstalled);
                    Assert.Single(server.Requests);
                }
                finally
                {
                    GlobalDataHandler.scanSupportedPatches = null;
                }
            }
        }
    }
}
