using System.Windows;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for WirelessInfoView.xaml
    /// </summary>
    public partial class WirelessInfoView : Window
    {
        public WirelessInfoView()
        {
            InitializeComponent();
        }
    }
}
