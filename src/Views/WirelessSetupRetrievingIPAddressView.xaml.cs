/*
 * Code-behind of a user control with no behavior beyond loading its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupRetrievingIPAddressView.xaml
    /// </summary>
    public partial class WirelessSetupRetrievingIPAddressView : UserControl
    {
        /// <summary>
        /// ViewLocator creates it through this constructor.
        /// </summary>
        public WirelessSetupRetrievingIPAddressView()
        {
            InitializeComponent();
        }
    }
}
