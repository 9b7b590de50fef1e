/*
 * User control code-behind, where everything it shows comes from its XAML layout.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupEthernetConnectedView.xaml
    /// </summary>
    public partial class WirelessSetupEthernetConnectedView : UserControl
    {
        public WirelessSetupEthernetConnectedView()
        {
            // Builds the controls and bindings the XAML declares.
            InitializeComponent();
        }
    }
}
