/*
 * WPF user control code-behind that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FrontPanelDeviceDetectionView.xaml
    /// </summary>
    public partial class FrontPanelDeviceDetectionView : UserControl
    {
        public FrontPanelDeviceDetectionView()
        {
            // Without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
