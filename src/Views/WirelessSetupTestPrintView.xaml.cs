/*
 * Code-behind with no state or event handlers of its own.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessSetupTestPrintView.xaml
    /// </summary>
    public partial class WirelessSetupTestPrintView : UserControl
    {
        public WirelessSetupTestPrintView()
        {
            // Creates the controls that the XAML declares.
            InitializeComponent();
        }
    }
}
