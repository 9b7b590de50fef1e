using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessPracticesView.xaml
    /// </summary>
    public partial class WirelessPracticesView : UserControl
    {
        public WirelessPracticesView()
        {
            InitializeComponent();
        }
    }
}
