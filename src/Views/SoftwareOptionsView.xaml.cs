using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for SoftwareOptionsView.xaml
    /// </summary>
    public partial class SoftwareOptionsView : UserControl
    {
        public SoftwareOptionsView()
        {
            // All content lives in the XAML; this constructor only builds it.
            InitializeComponent();
        }
    }
}
