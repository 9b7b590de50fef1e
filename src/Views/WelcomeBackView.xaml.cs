using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WelcomeBackView.xaml
    /// </summary>
    public partial class WelcomeBackView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout.
        /// </summary>
        public WelcomeBackView()
        {
            InitializeComponent();
        }
    }
}
