using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for SurveyFirstView.xaml
    /// </summary>
    public partial class SurveyFirstView : Window
    {
        public SurveyFirstView()
        {
            InitializeComponent();
        }
    }
}
