using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FixScanningView.xaml
    /// </summary>
    public partial class FixScanningView : UserControl
    {
        public FixScanningView()
        {
            InitializeComponent();
        }
    }
}
