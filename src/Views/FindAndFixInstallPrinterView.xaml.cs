/*
 * Code-behind of a WPF user control whose content is defined wholly in XAML.
 */
using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for FindAndFixInstallPrinterView.xaml
    /// </summary>
    public partial class FindAndFixInstallPrinterView : UserControl
    {
        public FindAndFixInstallPrinterView()
        {
            // Creates those elements.
            InitializeComponent();
        }
    }
}
