/*
 * Code-behind with no fields and no event handlers.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsingUsbView.xaml
    /// </summary>
    public partial class WirelessSetupUsingUsbView : UserControl
    {
        public WirelessSetupUsingUsbView()
        {
            // Loads the layout; nothing else runs on construction.
            InitializeComponent();
        }
    }
}
