/*
 * User control code-behind that only loads the layout from its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupSavingWifiSettingsView.xaml
    /// </summary>
    public partial class WirelessSetupSavingWifiSettingsView : UserControl
    {
        public WirelessSetupSavingWifiSettingsView()
        {
            // Without this call the control would stay empty.
            InitializeComponent();
        }
    }
}
