/*
 * User control code-behind with no logic beyond its XAML layout.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsingUsbConnectedView.xaml
    /// </summary>
    public partial class WirelessSetupUsingUsbConnectedView : UserControl
    {
        public WirelessSetupUsingUsbConnectedView()
        {
            // Builds the controls the XAML declares.
            InitializeComponent();
        }
    }
}
