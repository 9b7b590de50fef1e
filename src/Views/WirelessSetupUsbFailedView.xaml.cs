/*
 * Code-behind that only loads its layout and keeps no state.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUsbFailedView.xaml
    /// </summary>
    public partial class WirelessSetupUsbFailedView : UserControl
    {
        public WirelessSetupUsbFailedView()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
