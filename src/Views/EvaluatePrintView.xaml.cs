using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for EvaluatePrintView.xaml
    /// </summary>
    public partial class EvaluatePrintView : Window
    {
        public EvaluatePrintView()
        {
            InitializeComponent();
        }
    }
}
