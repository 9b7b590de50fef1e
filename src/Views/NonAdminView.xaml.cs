using System.Windows.Controls;

namespace BrivoDor.Views
{

    /// <summary>
    /// Interaction logic for NonAdminView.xaml
    /// </summary>
    public partial class NonAdminView : UserControl
    {
        /// <summary>
        /// No code-behind logic; this control is defined entirely by its XAML.
        /// </summary>
        public NonAdminView()
        {
            InitializeComponent();
        }
    }
}
