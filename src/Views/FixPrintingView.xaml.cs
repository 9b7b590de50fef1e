using System.Windows.Controls;

namespace BrivoDor.Views
{

    /// <summary>
    /// Interaction logic for FixPrintingView.xaml
    /// </summary>
    public partial class FixPrintingView : UserControl
    {
        /// <summary>
        /// No code-behind logic; this control is defined entirely by its XAML.
        /// </summary>
        public FixPrintingView()
        {
            InitializeComponent();
        }
    }
}
