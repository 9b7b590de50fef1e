/*
 * Code-behind of a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupConnectingComputerFailedView.xaml
    /// </summary>
    public partial class WirelessSetupConnectingComputerFailedView : UserControl
    {
        /// <summary>
        /// ViewLocator builds it through this parameterless constructor.
        /// </summary>
        public WirelessSetupConnectingComputerFailedView()
        {
            InitializeComponent();
        }
    }
}
