/*
 * Tests the update check and the hidden test menu by pointing static Constants URLs at a local
 * StaticFileServer and restoring the old values in finally blocks. Manifest builds the smallest
 * version file. Newer gives a version one build above HPSAPS_VERSION, so the check compares the
 * published Version with the program's own. The download test installs a synchronization context
 * that drops every post and checks only that the request reached the server. The test-menu test
 * switches SecretMenu options in turn and checks their effect on the update link, the SWLS query
 * URL and the static flags.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BrivoDor.Common;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using WebServer;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Updating the program (J40) and the hidden test menu (J41). The update check runs as at start-up
    /// (StartupCheckManager → CheckingForUpdatesModel). The download of the new program runs only up to
    /// its request: when it completes, DownloadingUpdatesModel replaces the grandparent process's file
    /// and shuts the WPF application down, so its completion is dropped.
    /// </summary>
    [Collection("Static")]
    public class UpdateTests
    {
        /// <summary>
        /// The version check reads the Version element under the HPPSdr root.
        /// </summary>
        private static string Manifest(string version)
        {
            return "<HPPSdr><Version>" + version + "</Version></HPPSdr>";
        }

        private static string Newer()
        {
            var current = new Version(Constants.HPSAPS_VERSION);
            return new Version(current.Major, current.Minor, current.Build + 1).ToString();
        }

        [Fact]
        public void J40_NewerPublishedVersionIsOfferedAtStart()
        {
            // The link is saved so that the static can be restored for other tests.
            string link = Constants.HPPSDR_UPDATE_LINK;
            using (var server = new StaticFileServer())
            {
                server.Add("/hppsdr/HPPSdr.xml", Manifest(Newer()));
                Constants.HPPSDR_UPDATE_LINK = server.BaseUrl + "hppsdr/HPPSdr.xml";
                try
                {
                    Assert.True(new StartupCheckManager().IsUpdateAvailable());
                }
                finally
                {
                    Constants.HPPSDR_UPDATE_LINK = link;
                }
            }
        }

        [Fact]
        public void J40_SameVersionOrNoVersionFile_NoUpdate()
        {
            string link = Constants.HPPSDR_UPDATE_LINK;
            using (var server = new StaticFileServer())
            {
                server.Add("/hppsdr/HPPSdr.xml", Manifest(Constants.HPSAPS_VERSION));
                try
                {
                    Constants.HPPSDR_UPDATE_LINK = server.BaseUrl + "hppsdr/HPPSdr.xml";
                    // A published version equal to the program's own counts as no update.
                    Assert.False(new StartupCheckManager().IsUpdateAvailable());
                    // The version file cannot be downloaded.
                    Constants.HPPSDR_UPDATE_LINK = server.BaseUrl + "hppsdr/missing.xml";
                    // A version file that cannot be downloaded gives false and throws nothing.
                    Assert.False(new StartupCheckManager().IsUpdateAvailable());
                }
                finally
                {
                    Constants.HPPSDR_UPDATE_LINK = link;
                }
            }
        }

        /// <summary>
        /// Drops what the download posts: its progress and its completion.
        /// </summary>
        private sealed class NoCompletion : SynchronizationContext
        {
            /// <summary>
            /// The body is empty, so posted callbacks never run. This keeps the download's progress
            /// and completion from running.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public void J40_DownloadFetchesTheNewProgramFromTheDownloadRoot()
        {
            string root = Constants.HPPSDR_DOWNLOAD_ROOT;
            SynchronizationContext context = SynchronizationContext.Current;
            using (var server = new StaticFileServer())
            {
                server.Add("/diag/HPPSdr.exe", "new program");
                Constants.HPPSDR_DOWNLOAD_ROOT = server.BaseUrl + "diag/";
                // The context is set before the view model is created, since the download starts
                // from its constructor and posts to the current context.
                SynchronizationContext.SetSynchronizationContext(new NoCompletion());
                try
                {
                    new DownloadingUpdatesProgressViewModel();
                    // The server records requests on another thread, so the list is read under its
                    // lock. SpinUntil polls for up to 10 seconds until the download's request
                    // arrives.
                    Assert.True(SpinWait.SpinUntil(() => { lock (server.Requests) return server.Requests.Contains("/diag/HPPSdr.exe"); }, 10000));
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                    Constants.HPPSDR_DOWNLOAD_ROOT = root;
                }
            }
        }

        [Fact]
        public void J41_ShortcutClickShowsTheTestMenuOnlyOnThePrinterList()
        {
            var events = new EventAggregator();
            var deviceManager = new DeviceManager(events, null, new ProductModelData());
            // The PrinterEnumeration screen must be in the list, or the second ViewMessage has no
            // screen to switch to.
            var screens = new List<IScreen> { new WelcomeViewModel(events), new PrinterEnumerationViewModel(deviceManager, events) };
            var shell = new ShellViewModel(screens, events, deviceManager);

            events.PublishOnUIThread(new ViewMessage { NextView = "Welcome" });
            // On the Welcome screen the shortcut leaves the test menu hidden; on
            // PrinterEnumeration the same command shows it.
            shell.ShortcutMenu.Execute(null);
            Assert.False(shell.IsShotcutEnable);

            events.PublishOnUIThread(new ViewMessage { NextView = "PrinterEnumeration" });
            shell.ShortcutMenu.Execute(null);
            Assert.True(shell.IsShotcutEnable);
        }

        [Fact]
        public void J41_TestUpdateChecksTheTestLocation_StagingServerAndLocalFilesAreUsed()
        {
            string link = Constants.HPPSDR_UPDATE_LINK, testLink = Constants.HPPSDR_TEST_UPDATE_LINK, swls = Constants.SWLS_PRODUCTION_URL;
            using (var server = new StaticFileServer())
            {
                server.Add("/hppsdr-test/HPPSdr.xml", Manifest(Newer()));
                Constants.HPPSDR_TEST_UPDATE_LINK = server.BaseUrl + "hppsdr-test/HPPSdr.xml";
                var menu = new SecretMenu();
                try
                {
                    // Test update sets bTestFtpXML. The Requests list then shows that the next
                    // check fetched only the test-location file and not the production link.
                    menu.OnSecretmenuTestupdate();
                    Assert.True(GlobalDataHandler.bTestFtpXML);
                    Assert.True(new StartupCheckManager().IsUpdateAvailable());
                    Assert.Equal(new[] { "/hppsdr-test/HPPSdr.xml" }, server.Requests);

                    menu.OnSecretmenuLocalPatching();
                    Assert.Equal(Constants.HPPSDR_LOCAL_XML_PATH, Constants.HPPSDR_UPDATE_LINK);

                    menu.OnSecretmenuUsestagingserver();
                    // After the staging switch, the SWLS query URL starts with the staging URL,
                    // followed by "&Pid=0x" and the product ID.
                    Assert.StartsWith(Constants.SWLS_STAGING_URL + "&Pid=0x4D11", new SWLSQueryHelper().GetSWLSURL("4D11", "AB123A", ""));

                    menu.OnSecretmenuTestOthers();
                    Assert.True(GlobalDataHandler.bTestOthers);
                }
                finally
                {
                    // The menu switches persist in statics, so every link and flag changed here is
                    // put back for other tests.
                    Constants.HPPSDR_UPDATE_LINK = link;
                    Constants.HPPSDR_TEST_UPDATE_LINK = testLink;
                    Constants.SWLS_PRODUCTION_URL = swls;
                    GlobalDataHandler.bTestFtpXML = false;
                    GlobalDataHandler.bTestOthers = false;
                }
            }
        }
    }
}
