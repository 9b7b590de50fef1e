/*
 * Code-behind with no fields and no event handlers.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessRestoreNetworkView.xaml
    /// </summary>
    public partial class WirelessRestoreNetworkView : UserControl
    {
        public WirelessRestoreNetworkView()
        {
            // Loads the layout; nothing else runs on construction.
            InitializeComponent();
        }
    }
}
