/*
 * User control code-behind that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsbConnectProgressView.xaml
    /// </summary>
    public partial class WirelessSetupUsbConnectProgressView : UserControl
    {
        /// <summary>
        /// ViewLocator calls this parameterless constructor to create the view.
        /// </summary>
        public WirelessSetupUsbConnectProgressView()
        {
            InitializeComponent();
        }
    }
}
