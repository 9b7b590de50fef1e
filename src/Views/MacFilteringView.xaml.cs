using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for MacFilteringView.xaml
    /// </summary>
    public partial class MacFilteringView : UserControl
    {
        public MacFilteringView()
        {
            InitializeComponent();
        }
    }
}
