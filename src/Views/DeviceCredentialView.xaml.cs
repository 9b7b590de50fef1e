using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for DeviceCredentialView.xaml: asks for the user name and password of the
    /// printer's web server.
    /// </summary>
    public partial class DeviceCredentialView : Window
    {
        public DeviceCredentialView()
        {
            InitializeComponent();
        }
    }
}
