using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for UserOptInView.xaml: the first-run consent window.
    /// </summary>
    public partial class UserOptInView : Window
    {
        public UserOptInView()
        {
            InitializeComponent();
        }
    }
}
