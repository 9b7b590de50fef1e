using System.Collections.Generic;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.ViewModels;
using Caliburn.Micro;
using Xunit;

namespace BrivoDor.Tests
{
    public partial class StartTests
    {
        /// <summary>
        /// The shell with the first screens (the others have WPF-typed fields that Mono cannot load).
        /// </summary>
        private static ShellViewModel CreateShell(IEventAggregator eventAggregator)
        {
            var screens = new List<IScreen> { new NonAdminViewModel(), new WelcomeViewModel(eventAggregator) };
            return new ShellViewModel(screens, eventAggregator, new DeviceManager(eventAggregator, null, new ProductModelData()));
        }

        [Fact]
        public void J01_J04_FirstScreens_NonAdminDisablesTheMenu()
        {
            var eventAggregator = new EventAggregator();
            ShellViewModel shell = CreateShell(eventAggregator);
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

            await eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = "Welcome", context = context });
            IScreen welcome = shell.CurrentView;
            Assert.Equal("Welcome", welcome.DisplayName);
            Assert.Same(context, ((IViewModel)welcome).Message);

            eventAggregator.PublishOnUIThread(new ViewMessage { NextView = "NoSuchScreen" });
            Assert.Same(welcome, shell.CurrentView);
        }
    }
}
