using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FindAndFixOptionView.xaml
    /// </summary>
    public partial class FindAndFixOptionView : UserControl
    {
        public FindAndFixOptionView()
        {
            InitializeComponent();
        }
    }
}
