using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for ConnectNetworkWiredView.xaml
    /// </summary>
    public partial class ConnectNetworkWiredView : UserControl
    {
        public ConnectNetworkWiredView()
        {
            InitializeComponent();
        }
    }
}
