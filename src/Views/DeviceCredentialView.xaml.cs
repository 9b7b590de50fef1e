using System.Windows;
using BrivoDor.Common;

namespace BrivoDor.Views
{
    /// <summary>
    /// Asks for the printer's web-server user name and password. Its own DeviceCredentialViewModel (set in
    /// XAML) checks them; callers that read the boxes themselves set DataContext to null and handle the buttons.
    /// </summary>
    public partial class DeviceCredentialView : Window
    {
        public DeviceCredentialView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound: the typed password goes to PasswordHelper, where the view model reads it.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordHelper.Password = passwordBox.Password;
        }
    }
}
