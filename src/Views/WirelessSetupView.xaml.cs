using System.Windows;
using System.Windows.Controls;
using BrivoDor.ViewModels;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupView.xaml
    /// </summary>
    public partial class WirelessSetupView : UserControl
    {
        public WirelessSetupView()
        {
            InitializeComponent();
        }

        private void wirelessnetworkCollection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((WirelessSetupViewModel)DataContext).SelectionChanged(wirelessnetworkCollection);
        }

        /// <summary>
        /// A PasswordBox cannot be bound: the typed password goes to the view model's PassWord.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((WirelessSetupViewModel)DataContext).PassWord = passwordBox.Password;
        }
    }
}
