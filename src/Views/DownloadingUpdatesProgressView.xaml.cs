using System.Windows;
using BrivoDor.ViewModels;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for DownloadingUpdatesProgressView.xaml: opened with new and Show(), so it
    /// makes its own view model, which starts the download.
    /// </summary>
    public partial class DownloadingUpdatesProgressView : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadingUpdatesProgressView()
        {
            InitializeComponent();
            DataContext = new DownloadingUpdatesProgressViewModel();
        }
    }
}
