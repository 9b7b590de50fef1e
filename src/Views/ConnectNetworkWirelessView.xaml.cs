/*
 * Code-behind with no state or event handlers of its own.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for ConnectNetworkWirelessView.xaml
    /// </summary>
    public partial class ConnectNetworkWirelessView : UserControl
    {
        public ConnectNetworkWirelessView()
        {
            // Builds the controls that the XAML declares.
            InitializeComponent();
        }
    }
}
