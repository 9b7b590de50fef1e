/*
 * Code-behind of a user control with no code beyond its XAML layout.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsbDeviceConnectionFailedView.xaml
    /// </summary>
    public partial class WirelessSetupUsbDeviceConnectionFailedView : UserControl
    {
        public WirelessSetupUsbDeviceConnectionFailedView()
        {
            // Creates the controls and bindings declared in XAML.
            InitializeComponent();
        }
    }
}
