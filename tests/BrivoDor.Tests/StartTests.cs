/*
 * Tests the start-up pieces that keep their state in statics: the single-instance mutex, the
 * command-line options, the choice of a language table from the compiled resource names, the
 * firmware-upgrade lists read from XML, and the shell's screen switching. The class sits in the
 * xUnit "Static" collection, so it never runs in parallel with other classes in that collection
 * that touch the same statics. Each test puts back what it changes: the mutex is released and its
 * field cleared, and the options are parsed from an empty command line. The shell tests build a
 * ShellViewModel through CreateShell and switch its screens by publishing ViewMessage on the
 * shared EventAggregator.
 */
using System.Collections.Generic;
using BrivoDor.Common.Contracts;
using BrivoDor.Common;
using BrivoDor.Framework;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using WebServer;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Start of the program: single copy, command-line options, language tables, the shell's screens.
    /// </summary>
    [Collection("Static")]
    public class StartTests
    {
        [Fact]
        public void J02_SecondCopyIsRefusedWhileTheFirstHoldsTheMutex()
        {
            // The first check reports no other copy. The second check then reports one, which
            // shows that the first check left the mutex held by this process.
            Assert.False(ApplicationMutex.IsMultipleInstaceRunning());
            try
            {
                Assert.True(ApplicationMutex.IsMultipleInstaceRunning());
            }
            finally
            {
                // What the program does before it starts itself again.
                GlobalMethodHandler.DeleteMutex();
            }
            // Once DeleteMutex has run, the check passes again and takes the mutex anew. It is
            // released once more and its static field is cleared, so later tests start without a
            // mutex.
            Assert.False(ApplicationMutex.IsMultipleInstaceRunning());
            GlobalMethodHandler.DeleteMutex();
            GlobalDataHandler.PSDrMutex = null;
        }

        [Fact]
        public void J03_OptionsAreParsedFromTheCommandLine()
        {
            try
            {
                // Each option name is followed by its value. "-bLaunchFromKarnak" is still set
                // true with the value "other". "-bIsSurveyNoNeeded", given last with no value,
                // also sets its flag.
                CommandLine.Parse(new[] { "-langId", "1031", "-deviceId", "CN12345:usb", "-friendlyName", "Office Printer 1",
                    "-HARDWAREID", "USB\\VID_03F0", "-IPAdress", "192.0.2.7", "-bLaunchFromKarnak", "other", "-bIsSurveyNoNeeded" });
                Assert.Equal("1031", CommandLine.langId);
                Assert.Equal("CN12345:usb", CommandLine.deviceId);
                Assert.Equal("Office Printer 1", CommandLine.friendlyName);
                Assert.Equal("USB\\VID_03F0", CommandLine.hardwareID);
                Assert.Equal("192.0.2.7", CommandLine.IPAdress);
                Assert.True(CommandLine.bLaunchFromKarnak);
                Assert.True(CommandLine.bIsSurveyNoNeeded);

                // A later command line without options clears them; a value-less option gives none.
                CommandLine.Parse(new[] { "-langId" });
                Assert.Null(CommandLine.langId);
                Assert.Null(CommandLine.deviceId);
                Assert.False(CommandLine.bIsSurveyNoNeeded);
            }
            finally
            {
                // An empty command line resets the options, so no values from this test reach
                // later tests.
                CommandLine.Parse(new string[0]);
            }
        }

        [Fact]
        public void J06_ALanguagesTableIsUsedWhenCompiledIn_EnglishIsKeptOtherwise()
        {
            // Compiled resource names are lower-case .baml paths. A language gets a table only
            // when a matching texts.<LCID>.baml is in this list. 0 and 1033 (US English) give
            // null, so the English default stays in place.
            ICollection<string> compiled = LocalizationSupportHelper.GetCompiledResourceNames();
            Assert.Contains("resources/strings/texts.baml", compiled);
            Assert.Null(LocalizationSupportHelper.GetLanguageTableSource(0, compiled));
            Assert.Null(LocalizationSupportHelper.GetLanguageTableSource(1033, compiled));
            // German ships; French has no table and keeps English.
            Assert.Equal("/BrivoDor;component/Resources/Strings/Texts.1031.xaml", LocalizationSupportHelper.GetLanguageTableSource(1031, compiled));
            Assert.Null(LocalizationSupportHelper.GetLanguageTableSource(1036, compiled));

            // A texts.1034.baml entry is added by hand. 3082 (Spanish, modern sort) then resolves
            // to the 1034 table, so the match goes by language and not by the exact LCID.
            var withTables = new List<string>(compiled) { "resources/strings/texts.1034.baml" };
            // Spanish (modern sort) uses the Spanish table.
            Assert.Equal("/BrivoDor;component/Resources/Strings/Texts.1034.xaml", LocalizationSupportHelper.GetLanguageTableSource(3082, withTables));
        }

        [Fact]
        public void J01_FirmwareUpgradeListsAreReadAtStart_EmptyWhenTheFileIsMissing()
        {
            // Each of the three static lists gets one entry per matching element, in document
            // order; two ProductNumber elements give two entries. A URL the server does not serve
            // leaves the lists empty.
            using (var server = new StaticFileServer())
            {
                server.Add("/FWUpgradeSettings.xml", "<FWUpgradeSettings><ProductFamily>Family A</ProductFamily>"
                    + "<ProductNumber>AB123A</ProductNumber><ProductNumber>CD456B</ProductNumber><ProductID>052A</ProductID></FWUpgradeSettings>");
                new XMLHandler().GetFWUpgradeList(server.BaseUrl + "FWUpgradeSettings.xml");
                Assert.Equal(new[] { "Family A" }, GlobalDataHandler.manualFWUpgradeProductFamilyList);
                Assert.Equal(new[] { "AB123A", "CD456B" }, GlobalDataHandler.manualFWUpgradeProductNumberList);
                Assert.Equal(new[] { "052A" }, GlobalDataHandler.manualFWUpgradeProductIDList);

                new XMLHandler().GetFWUpgradeList(server.BaseUrl + "missing.xml");
                Assert.Empty(GlobalDataHandler.manualFWUpgradeProductFamilyList);
                Assert.Empty(GlobalDataHandler.manualFWUpgradeProductNumberList);
            }
        }

        /// <summary>
        /// The shell with the first screens (the others have WPF-typed fields that Mono cannot load).
        /// </summary>
        private static ShellViewModel CreateShell(IEventAggregator eventAggregator)
        {
            var screens = new List<IScreen> { new NonAdminViewModel(), new WelcomeViewModel(eventAggregator) };
            // The screens, the shell and the device manager share one aggregator, so a published
            // ViewMessage reaches the shell.
            return new ShellViewModel(screens, eventAggregator, new DeviceManager(eventAggregator, null, new ProductModelData()));
        }

        [Fact]
        public void J01_J04_FirstScreens_NonAdminDisablesTheMenu()
        {
            var eventAggregator = new EventAggregator();
            ShellViewModel shell = CreateShell(eventAggregator);
            // The flag is set true first, so the final false shows that the NonAdmin screen turned
            // the menu off, while Welcome left it on.
            shell.IsMenuEnable = true;

            eventAggregator.PublishOnUIThread(new ViewMessage { NextView = "Welcome" });
            Assert.Equal("Welcome", shell.CurrentView.DisplayName);
            Assert.True(shell.IsMenuEnable);

            eventAggregator.PublishOnUIThread(new ViewMessage { NextView = "NonAdmin" });
            Assert.Equal("NonAdmin", shell.CurrentView.DisplayName);
            Assert.False(shell.IsMenuEnable);
            Assert.True(shell.IsCloseEnable);
        }

        [Fact]
        public async System.Threading.Tasks.Task ShellSwitchesScreensByViewMessage_KeepsTheCurrentOneForAnUnknownName()
        {
            var eventAggregator = new EventAggregator();
            ShellViewModel shell = CreateShell(eventAggregator);
            var context = new object();

            // The context object in the message becomes the screen's Message. The cast to
            // IViewModel reaches it, and Assert.Same checks that it is the same instance.
            await eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = "Welcome", context = context });
            IScreen welcome = shell.CurrentView;
            Assert.Equal("Welcome", welcome.DisplayName);
            Assert.Same(context, ((IViewModel)welcome).Message);

            // An unknown screen name leaves the same screen instance current and throws nothing.
            eventAggregator.PublishOnUIThread(new ViewMessage { NextView = "NoSuchScreen" });
            Assert.Same(welcome, shell.CurrentView);
        }
    }
}
