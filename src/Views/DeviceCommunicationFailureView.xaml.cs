/*
 * WPF user control code-behind adding no behaviour of its own.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for DeviceCommunicationFailureView.xaml
    /// </summary>
    public partial class DeviceCommunicationFailureView : UserControl
    {
        public DeviceCommunicationFailureView()
        {
            // Builds the elements its XAML declares.
            InitializeComponent();
        }
    }
}
