/*
 * Code-behind for a WPF user control with no logic beyond its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FrontPanelDeviceNotFoundView.xaml
    /// </summary>
    public partial class FrontPanelDeviceNotFoundView : UserControl
    {
        public FrontPanelDeviceNotFoundView()
        {
            // Loads that XAML.
            InitializeComponent();
        }
    }
}
