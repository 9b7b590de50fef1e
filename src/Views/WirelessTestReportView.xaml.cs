using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessTestReportView.xaml
    /// </summary>
    public partial class WirelessTestReportView : UserControl
    {
        public WirelessTestReportView()
        {
            InitializeComponent();
        }
    }
}
