using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for DownloadSoftwareView.xaml
    /// </summary>
    public partial class DownloadSoftwareView : UserControl
    {
        public DownloadSoftwareView()
        {
            InitializeComponent();
        }
    }
}
