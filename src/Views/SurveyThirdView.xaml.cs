using System.Windows;
using System.Windows.Input;

namespace BrivoDor.Views
{
    
    /// <summary>
    /// Interaction logic for SurveyThirdView.xaml
    /// </summary>
    public partial class SurveyThirdView : Window
    {
        /// <summary>
        /// Margin in device-independent units left between a shrunk window and the work area edges.
        /// </summary>
        private const int TOLERANCE = 20;
        public SurveyThirdView()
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
            // Must follow both size checks, since centring uses the final Width and Height.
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
            // DragMove runs until the mouse button is released.
            DragMove();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
             // Ends the whole application, not just this survey window.
             Application.Current.Shutdown();
        }
    }
}
