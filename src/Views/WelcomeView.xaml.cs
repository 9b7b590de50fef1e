using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WelcomeView.xaml
    /// </summary>
    public partial class WelcomeView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout.
        /// </summary>
        public WelcomeView()
        {
            InitializeComponent();
        }
    }
}
