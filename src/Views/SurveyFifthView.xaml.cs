using System.Windows;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for SurveyFifthView.xaml
    /// </summary>
    public partial class SurveyFifthView : Window
    {
        /// <summary>
        /// Margin in device-independent units left between a shrunk window and the work area edges.
        /// </summary>
        private const int TOLERANCE = 20;
        public SurveyFifthView()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            double width = this.Width;
            double height = this.Height;
            // Shrinks on an exact fit too; an unset (NaN) size is left unchanged here.
            if (System.Windows.SystemParameters.WorkArea.Width <= width) // less than current width
            {
                this.Width = System.Windows.SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (System.Windows.SystemParameters.WorkArea.Height <= height) // less than current height
            {
                this.Height = System.Windows.SystemParameters.WorkArea.Height - TOLERANCE;
            }
            // Centring uses the size after shrinking; keep it after both checks.
            CenterLocation();

            base.OnInitialized(e);
        }

        /// <summary>
        /// Centers the window to check window sizes change due to locale language.
        /// </summary>
        private void CenterLocation()
        {
            // Example: work area 1040 high, window 600 gives Top 220.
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

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
             // Ends the whole application, not just this survey window.
             Application.Current.Shutdown();
        }
    }
}
