using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for SurveyFourthView.xaml
    /// </summary>
    public partial class SurveyFourthView : Window
    {
        public SurveyFourthView()
        {
            InitializeComponent();
        }
    }
}
