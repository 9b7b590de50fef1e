/*
 * Code-behind that only loads this user control's XAML-defined content through InitializeComponent
 * in its constructor.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for RestoreFactoryDefaultsView.xaml
    /// </summary>
    public partial class RestoreFactoryDefaultsView : UserControl
    {
        public RestoreFactoryDefaultsView()
        {
            InitializeComponent();
        }
    }
}
