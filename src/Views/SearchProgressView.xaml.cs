using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for SearchProgressView.xaml
    /// </summary>
    public partial class SearchProgressView : UserControl
    {
        public SearchProgressView()
        {
            InitializeComponent();
        }
    }
}
