/*
 * Code-behind of a user control whose content lies wholly in its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupUSBUnsupportedOSView.xaml
    /// </summary>
    public partial class WirelessSetupUSBUnsupportedOSView : UserControl
    {
        /// <summary>
        /// Parameterless, so ViewLocator can create it.
        /// </summary>
        public WirelessSetupUSBUnsupportedOSView()
        {
            InitializeComponent();
        }
    }
}
