using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FinishScreenView.xaml
    /// </summary>
    public partial class FinishScreenView : UserControl
    {
        /// <summary>
        /// No code-behind logic; this control is defined entirely by its XAML.
        /// </summary>
        public FinishScreenView()
        {
            InitializeComponent();
        }
    }
}
