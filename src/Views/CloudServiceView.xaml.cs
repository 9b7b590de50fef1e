using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for CloudServiceView.xaml
    /// </summary>
    public partial class CloudServiceView : Window
    {
        public CloudServiceView()
        {
            InitializeComponent();
        }
    }
}
