/*
 * Tests consent, usage logging, survey posting and exit clean-up through the start-up check, the
 * tracking helpers, the survey helper and the symbolic-link remover. Start writes or deletes the
 * consent value under HKLM and reruns PerformStartupCheck, which sets AllowDataUpload. ReadLog
 * flushes the uploader and returns the log file's lines. Each test calls Start before tracking and
 * ReadLog before asserting, and the constructor and Dispose delete the log so no test inherits
 * another's events.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Common.Certificate;
using BrivoDor.Model;
using Microsoft.Win32;
using Pdsmq;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Data consent (J05), exit (J43), survey (J44), usage telemetry (J45). The consent and survey screens
    /// and the shell's exit decision touch WPF in every method, so these jobs are reached through the start-up
    /// check, the telemetry classes and the exit's clean-up that they rest on.
    /// </summary>
    [Collection("Static")]
    public class ConsentExitSurveyTests : IDisposable
    {
        /// <summary>
        /// The log lies next to the test binaries; ReadLog and the clean-up both use this path.
        /// </summary>
        private static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Api.LogFileName);

        public ConsentExitSurveyTests()
        {
            // Starting with no file means counts and Empty checks see only this test's events.
            File.Delete(LogFile);
        }

        public void Dispose()
        {
            // Consent is cleared, then the uploader is flushed, so its writes land before the
            // delete and not in the next test's log.
            Start(null);
            ReadLog();
            File.Delete(LogFile);
        }

        /// <summary>
        /// Stores the consent value as the consent screens write it (null: none yet) and starts the program.
        /// </summary>
        private static bool Start(string consent)
        {
            if (consent == null)
            {
                // Having no value is the first-run case, and the check then returns false.
                GlobalMethodHandler.DeleteRegName(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS);
            }
            else
            {
                // Stored as a DWord, so "1" reads back as the integer 1.
                GlobalMethodHandler.SetRegistryValue(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS, consent, RegistryValueKind.DWord);
            }
            return new StartupCheckManager().PerformStartupCheck();
        }

        /// <summary>
        /// What the program does on exit (App_Exit): the telemetry writes what it holds; the log's lines.
        /// </summary>
        private static string[] ReadLog()
        {
            // Assertions only look at the file after this call writes out what the uploader holds.
            DataUploader.Instance.ShutdownPepto();
            return File.Exists(LogFile) ? File.ReadAllLines(LogFile) : new string[0];
        }

        [Fact]
        public void J05_FirstRunAsksForConsent_TheStoredChoiceDecidesDataUpload()
        {
            Assert.False(Start(null));
            Assert.False(GlobalDataHandler.AllowDataUpload);

            // Accepted (1) and declined (2) on the consent screen both allow the usage data; the help menu's 0 stops it.
            Assert.True(Start("1"));
            Assert.Equal(1, GlobalMethodHandler.GetRegValue(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS));
            Assert.True(GlobalDataHandler.AllowDataUpload);
            Assert.True(Start("2"));
            Assert.True(GlobalDataHandler.AllowDataUpload);
            Assert.True(Start("0"));
            Assert.False(GlobalDataHandler.AllowDataUpload);
        }

        [Fact]
        public void J45_EventsAreLoggedAfterOptIn_NoneBeforeOrAfterOptingOut()
        {
            Start(null);
            GlobalMethodHandler.TrackScreenDiaplayed("UserOptInView");
            // Before consent, the screen event writes nothing.
            Assert.Empty(ReadLog());

            Start("1");
            GlobalMethodHandler.TrackButtonClick("WelcomeView", "Start");
            string[] lines = ReadLog();
            // Each line is tab-separated: an event name, then key=value fields.
            Assert.Contains(lines, line => line.Contains("\tstartup\tapp=BrivoDor"));
            Assert.Contains(lines, line => line.Contains("\tbutton_clicked\t") && line.Contains("screen_name=WelcomeView") && line.Contains("control=Start"));

            Start("0");
            GlobalMethodHandler.TrackHyperLinkClick("FinishScreenView", "VirtualAgent");
            // After opting out the file gains no line, so the hyperlink click was not logged.
            Assert.Equal(lines.Length, ReadLog().Length);
        }

        [Fact]
        public async Task J44_SurveyAnswersArePostedAsOneForm_ThenForgotten()
        {
            Start("2");
            WebgenDataManager.SetSurveyAns(1, 3);
            // Two answers to question 2 are joined into one field, q2=0,4.
            WebgenDataManager.SetSurveyAns(2, 0, 1);
            WebgenDataManager.SetSurveyAns(2, 4, 1);
            WebgenDataManager.SetSurveyAns(3, -1);
            WebgenDataManager.SetSurveyAns(10, "no paper");
            await WebgenDataManager.PostSurveyToPepto();
            // A second post still writes a form line, but without q1, so the answers are cleared
            // once posted.
            await WebgenDataManager.PostSurveyToPepto();

            string[] forms = ReadLog().Where(line => line.Contains("\tform_submitted\t")).ToArray();
            Assert.Equal(2, forms.Length);
            Assert.Contains("form=survey", forms[0]);
            Assert.Contains("\tq1=3\tq2=0,4\tq3=-1\tq10=no paper\t", forms[0]);
            Assert.DoesNotContain("q1=", forms[1]);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        [Fact]
        public void J43_ExitRemovesLinksInTheProgramFolder_KeepsFilesAndLinkTargets()
        {
            // The folder name is unique per run, and the link target sits beside it, outside the
            // folder being cleaned.
            string folder = Path.Combine(Path.GetTempPath(), "BrivoDorExit" + Guid.NewGuid().ToString("N"));
            string target = folder + "-target";
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(target);
            try
            {
                File.WriteAllText(Path.Combine(folder, "BrivoDor.exe.config"), "<configuration />");
                Assert.Equal(0, symlink(target, Path.Combine(folder, "NLog.dll")));

                // Only the NLog.dll link goes; the config file and the directory the link points
                // to remain.
                Assert.True(SecurityUtils.DeleteSymbolicIfExist(folder));
                Assert.Equal(new[] { "BrivoDor.exe.config" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName));
                Assert.True(Directory.Exists(target));
            }
            finally
            {
                Directory.Delete(folder, true);
                Directory.Delete(target, true);
            }
        }
    }
}
