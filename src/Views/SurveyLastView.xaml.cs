using System.Windows;
using System.Windows.Input;

namespace BrivoDor.Views
{

    /// <summary>
    /// Interaction logic for SurveyLastView.xaml
    /// </summary>
    public partial class SurveyLastView : Window
    {
        /// <summary>
        /// Margin in device-independent units left between a shrunk window and the work area edges.
        /// </summary>
        private const int TOLERANCE = 20;
        public SurveyLastView()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            double width = this.Width;
            double height = this.Height;
            // Shrinks on an exact fit too. Example: work area 1366 wide, window 1400 gives 1346.
            if (System.Windows.SystemParameters.WorkArea.Width <= width) // less than current width
            {
                this.Width = System.Windows.SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (System.Windows.SystemParameters.WorkArea.Height <= height) // less than current height
            {
                this.Height = System.Windows.SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Placement is set before base.OnInitialized so Initialized handlers see the adjusted
            // size and position.
            CenterLocation();
            base.OnInitialized(e);
        }

        /// <summary>
        /// Centers the window to check window sizes change due to locale language.
        /// </summary>
        private void CenterLocation()
        {
            this.Top = (System.Windows.SystemParameters.WorkArea.Height - this.Height) / 2;
            Left = (System.Windows.SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        /// <summary>
        /// Handles the MouseDown event of the moveRectangle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        private void moveRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Handles the Event of the exit button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes only this window, which leaves the process running under explicit shutdown, so
            // the XAML sends the title-bar close to the view model's CloseCommand instead.
            Close();
        }
    }
}
