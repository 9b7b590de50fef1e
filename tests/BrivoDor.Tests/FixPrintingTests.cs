using System.Collections.Generic;
using BrivoDor.Common;
using BrivoDor.Model;
using HPDiagnosticCoreLib;
using WebServer;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Fix printing (J18), help for a diagnosed issue (J21). FixPrinting and its screen look up
    /// localized strings (WPF) from their constructors on, so the jobs are reached through the
    /// model parts the diagnosis steps and the buttons call.
    /// </summary>
    [Collection("Static")]
    public class FixPrintingTests
    {
        // J18/J21: the device status step finds the printer's error, which offers offline steps and
        // an online issue, and passes once the user has cleared it (Retry).
        [Fact]
        public void StatusCheckReportsPrinterErrorUntilCleared()
        {
            var printer = Simulator.Add(new DeviceClass { FriendlyName = "Test Printer" });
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
            var printer = Simulator.Add(new DeviceClass { FriendlyName = "Test Printer" });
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
