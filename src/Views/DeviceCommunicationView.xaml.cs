using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for DeviceCommunicationView.xaml
    /// </summary>
    public partial class DeviceCommunicationView : UserControl
    {
        public DeviceCommunicationView()
        {
            InitializeComponent();
        }
    }
}
