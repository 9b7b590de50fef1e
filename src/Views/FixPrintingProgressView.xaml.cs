using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FixPrintingProgressView.xaml
    /// </summary>
    public partial class FixPrintingProgressView : UserControl
    {
        /// <summary>
        /// No code-behind logic; this control is defined entirely by its XAML.
        /// </summary>
        public FixPrintingProgressView()
        {
            InitializeComponent();
        }
    }
}
