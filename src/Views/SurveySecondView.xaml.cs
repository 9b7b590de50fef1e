using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for SurveySecondView.xaml
    /// </summary>
    public partial class SurveySecondView : Window
    {
        public SurveySecondView()
        {
            InitializeComponent();
        }
    }
}
