/*
 * Code-behind that only loads its layout and keeps no state.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessProtectedSetupView.xaml
    /// </summary>
    public partial class WirelessProtectedSetupView : UserControl
    {
        public WirelessProtectedSetupView()
        {
            // Creates the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
