using System.Windows;
using System.Windows.Controls;
using BrivoDor.Common;
using BrivoDor.ViewModels;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsbVerifyNetworkView.xaml
    /// </summary>
    public partial class WirelessSetupUsbVerifyNetworkView : UserControl
    {
        public WirelessSetupUsbVerifyNetworkView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills in the key the view model left in PasswordHelper when it was activated.
        /// </summary>
        private void passwordBox_Loaded(object sender, RoutedEventArgs e)
        {
            passwordBox.Password = PasswordHelper.Password ?? string.Empty;
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((WirelessSetupUsbVerifyNetworkViewModel)DataContext).PasswordChanged(passwordBox);
        }
    }
}
