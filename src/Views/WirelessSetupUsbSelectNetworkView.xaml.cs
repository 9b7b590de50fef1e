/*
 * Code-behind of a network-list user control that sends each selection change on to its view
 * model.
 */
using System.Windows.Controls;
using BrivoDor.ViewModels;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsbSelectNetworkView.xaml
    /// </summary>
    public partial class WirelessSetupUsbSelectNetworkView : UserControl
    {
        public WirelessSetupUsbSelectNetworkView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the named list rather than the sender, and the cast needs DataContext to be a
        /// WirelessSetupUsbSelectNetworkViewModel.
        /// </summary>
        private void wirelessnetworkCollection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((WirelessSetupUsbSelectNetworkViewModel)DataContext).SelectionChanged(wirelessnetworkCollection);
        }
    }
}
