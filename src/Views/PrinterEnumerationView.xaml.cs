using System.Windows.Controls;
using BrivoDor.ViewModels;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for PrinterEnumerationView.xaml
    /// </summary>
    public partial class PrinterEnumerationView : UserControl
    {
        public PrinterEnumerationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the list to the view model when the user picks a printer.
        /// </summary>
        private void PrinterCollection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((PrinterEnumerationViewModel)DataContext).SelectionChanged((ListView)sender);
        }
    }
}
