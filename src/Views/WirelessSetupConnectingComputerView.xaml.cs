/*
 * Code-behind for a user control with no logic beyond its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupConnectingComputerView.xaml
    /// </summary>
    public partial class WirelessSetupConnectingComputerView : UserControl
    {
        public WirelessSetupConnectingComputerView()
        {
            // Creates the controls the XAML declares.
            InitializeComponent();
        }
    }
}
