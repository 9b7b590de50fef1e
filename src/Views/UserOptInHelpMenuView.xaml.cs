using BrivoDor.Common;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace BrivoDor.Views
{
    public partial class UserOptInHelpMenuView : Window
    {
        private const int TOLERANCE = 20;

        public UserOptInHelpMenuView()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            double screenShotWidth = this.Width;
            double screenShotHeight = this.Height;
            if (SystemParameters.WorkArea.Width <= screenShotWidth)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }
            if (SystemParameters.WorkArea.Height <= screenShotHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }
            CenterLocation();
            base.OnInitialized(e);
        }

        private void CenterLocation()
        {
            Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        /// <summary>
        /// Method to handle the exit functionality on clicking the exit button
        /// </summary>
        /// <param name="sender"> Sender </param>
        /// <param name="e"> RoutedEventArgs </param>
        /// <returns> void </returns>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Method to open the hp privacy link in brrowser
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> RequestNavigateEventArgs </param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Win32Exception from the launch falls back to a browser found in the registry.
                GlobalMethodHandler.LaunchBrowserAsStandardUser(e.Uri.AbsoluteUri, "");
            }
            catch (Win32Exception)
            {
                StartInOtherBrowser(e.Uri.AbsoluteUri);
            }
            // Marked handled so the navigation request goes no further.
            e.Handled = true;
        }

        /// <summary>
        /// Method to get the list of installed browsers in user computer
        /// </summary>
        private string[] GetBrowsers()
        {
            string[] browsers = null;
            try
            {
                Microsoft.Win32.RegistryKey browserKeys = null;

                // The WOW6432Node key is tried first and the native key only if it is absent. The
                // result is null when neither exists or reading throws, and empty when the key has
                // no subkeys.
                browserKeys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");
                if (browserKeys == null)
                    browserKeys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
                if (browserKeys != null)
                    browsers = browserKeys.GetSubKeyNames();
            }
            catch (Exception)
            {
                browsers = null;
            }
            return browsers;
        }

        /// <summary>
        /// Method to open the privacy link in other browser
        /// </summary>
        /// <param name="link"> link to be opened</param>
        private void StartInOtherBrowser(string link)
        {
            try
            {
                if (GetBrowsers() != null)
                {
                    //if ie browser is installed open in ie browser else open in any other browser
                    if (GetBrowsers().Contains("IEXPLORE.EXE"))
                        GlobalMethodHandler.LaunchBrowserAsStandardUser(link, "IEXPLORE.EXE");
                    else
                    {
                        // The first registered browser is used. An empty list makes this index
                        // throw, the catch swallows it, and nothing opens.
                        GlobalMethodHandler.LaunchBrowserAsStandardUser(link, GetBrowsers()[0]);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Method to move the hpdiagnostic gui window when clicking and dragging the top header of window
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> MouseButtonEventArgs </param>
        /// <returns>void</returns>
        private void moveRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
