using System.Collections.Generic;
using BrivoDor.Model.Contracts;
using BrivoDor.ViewModels;
using Caliburn.Micro;

namespace BrivoDor
{
    internal partial class AppBootstrapper
    {
        /// <summary>
        /// The window manager locates Views/ShellView, binds it with the shell as DataContext,
        /// activates the shell (its OnInitialize chooses the first screen) and makes it the main window.
        /// </summary>
        partial void ShowShell(List<IScreen> screens, IEventAggregator eventAggregator, IDeviceManager deviceManager)
        {
            new WindowManager().ShowWindow(new ShellViewModel(screens, eventAggregator, deviceManager));
        }
    }
}
