/*
 * The constructor's InitializeComponent call builds this user control from its XAML, and the class
 * holds no other logic.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for RouterTroubleshootingView.xaml
    /// </summary>
    public partial class RouterTroubleshootingView : UserControl
    {
        public RouterTroubleshootingView()
        {
            InitializeComponent();
        }
    }
}
