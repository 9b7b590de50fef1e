using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for ConnectDeviceView.xaml
    /// </summary>
    public partial class ConnectDeviceView : UserControl
    {
        public ConnectDeviceView()
        {
            InitializeComponent();
        }
    }
}
