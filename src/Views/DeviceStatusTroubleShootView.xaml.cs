/*
 * Plain WPF user control code-behind; everything shown comes from its XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for DeviceStatusTroubleShootView.xaml
    /// </summary>
    public partial class DeviceStatusTroubleShootView : UserControl
    {
        public DeviceStatusTroubleShootView()
        {
            // Loads that markup.
            InitializeComponent();
        }
    }
}
