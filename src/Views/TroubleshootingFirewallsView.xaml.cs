using System.Windows;
using System.Windows.Input;
namespace BrivoDor.Views
{
    /// <summary>
    /// The View for TroubleshootingFireWall
    /// </summary>
    public partial class TroubleshootingFirewallsView : Window
    {
        /// <summary>
        /// Margin in device-independent units left between a shrunk window and the work area edges.
        /// </summary>
        private const int TOLERANCE = 20;
        public TroubleshootingFirewallsView()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            double width = this.Width;
            double height = this.Height;
            // An exact fit also shrinks, while an unset (NaN) size compares false and stays.
            // Example: work area 1366 wide, window 1400 gives 1346.
            if (System.Windows.SystemParameters.WorkArea.Width <= width) // less than current width
            {
                this.Width = System.Windows.SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (System.Windows.SystemParameters.WorkArea.Height <= height) // less than current height
            {
                this.Height = System.Windows.SystemParameters.WorkArea.Height - TOLERANCE;
            }
            // Centre after shrinking so the new size counts, and before base.OnInitialized so
            // Initialized handlers see the final placement.
            CenterLocation();

            base.OnInitialized(e);
        }

        /// <summary>
        /// Centers the window to check window sizes change due to locale language.
        /// </summary>
        private void CenterLocation()
        {
            // Example: work area 1040 high, window 600 high gives Top 220.
            this.Top = (System.Windows.SystemParameters.WorkArea.Height - this.Height) / 2;
            Left = (System.Windows.SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        /// <summary>
        /// Header_s the mouse left button down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Handles the Click event of the ExitButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DoneWithFireWalls the click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void DoneWithFireWalls_Click(object sender, RoutedEventArgs e)
        {
            // Like the exit button, this only closes the window.
            this.Close();
        }
    }
}
