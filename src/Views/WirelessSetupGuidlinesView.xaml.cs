/*
 * Code-behind that only loads its layout and handles no events.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupGuidlinesView.xaml
    /// </summary>
    public partial class WirelessSetupGuidlinesView : UserControl
    {
        public WirelessSetupGuidlinesView()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
