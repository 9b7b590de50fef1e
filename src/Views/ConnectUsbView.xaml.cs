using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for ConnectUsbView.xaml
    /// </summary>
    public partial class ConnectUsbView : UserControl
    {
        public ConnectUsbView()
        {
            InitializeComponent();
        }
    }
}
