using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FixScanningProgressView.xaml
    /// </summary>
    public partial class FixScanningProgressView : UserControl
    {
        public FixScanningProgressView()
        {
            // All content lives in the XAML; this constructor only builds it.
            InitializeComponent();
        }
    }
}
