/*
 * Code-behind for a user control that has no logic beyond its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUnSupportedDeviceTypeView.xaml
    /// </summary>
    public partial class WirelessSetupUnSupportedDeviceTypeView : UserControl
    {
        public WirelessSetupUnSupportedDeviceTypeView()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
