using System.Windows.Controls;
using BrivoDor.ViewModels;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FrontPanelDeviceTroubleshootingView.xaml
    /// </summary>
    public partial class FrontPanelDeviceTroubleshootingView : UserControl
    {
        public FrontPanelDeviceTroubleshootingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the typed address to the view model on each edit.
        /// </summary>
        private void DeviceIPAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((FrontPanelDeviceTroubleshootingViewModel)DataContext).TextBox_TextChanged((TextBox)sender);
        }
    }
}
