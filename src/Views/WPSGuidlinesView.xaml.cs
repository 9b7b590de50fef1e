using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WPSGuidlinesView.xaml
    /// </summary>
    public partial class WPSGuidlinesView : UserControl
    {
        public WPSGuidlinesView()
        {
            InitializeComponent();
        }
    }
}
