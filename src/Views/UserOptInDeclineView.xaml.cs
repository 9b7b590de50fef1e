using BrivoDor.Common;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.Views
{
    public partial class UserOptInDeclineView : Window
    {
        private const int TOLERANCE = 20;

        public UserOptInDeclineView()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            // Same shrink rule as the main window, but it uses this window's own XAML size and
            // leaves fonts unchanged. A window at least as large as the work area ends 20 units
            // smaller than it.
            double screenShotWidth = this.Width;
            double screenShotHeight = this.Height;
            if (SystemParameters.WorkArea.Width <= screenShotWidth)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }
            if (SystemParameters.WorkArea.Height <= screenShotHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }
            CenterLocation();
            base.OnInitialized(e);
        }

        private void CenterLocation()
        {
            // Runs after the shrink so it centres the final size.
            Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        /// <summary>
        /// Method to move the hpdiagnostic gui window when clicking and dragging the top header of window
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> MouseButtonEventArgs </param>
        /// <returns>void</returns>
        private void moveRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
