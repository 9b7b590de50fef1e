/*
 * Code-behind for a user control whose whole content and bindings are declared in its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsbPrinterAndPCDifferentNetworkView.xaml
    /// </summary>
    public partial class WirelessSetupUsbPrinterAndPCDifferentNetworkView : UserControl
    {
        public WirelessSetupUsbPrinterAndPCDifferentNetworkView()
        {
            // Loads that layout.
            InitializeComponent();
        }
    }
}
