using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for AdditionalInfoView.xaml
    /// </summary>
    public partial class AdditionalInfoView : Window
    {
        /// <summary>
        /// Margin kept between the window and the work-area edges, used only when the window is too
        /// big and has to shrink.
        /// </summary>
        private const int TOLERANCE = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public AdditionalInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// View has been Initialized
        /// </summary>
        /// <param name="e">Event</param>
        protected override void OnInitialized(EventArgs e)
        {
            // These are the sizes set in XAML. If one is left unset it is NaN, the comparisons
            // below are false and nothing shrinks.
            double originalWidth = this.Width;
            double originalHeight = this.Height;

            // An equal size also shrinks. Example: work area 1366 wide and window 1400 gives Width
            // 1346.
            if (SystemParameters.WorkArea.Width <= originalWidth)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= originalHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Centre only after any resize so the final size is used. The base call comes last so
            // Initialized handlers see the final size and place.
            CenterLocation();
            base.OnInitialized(e);
        }

        /// <summary>
        /// Keep the window in center
        /// </summary>
        private void CenterLocation()
        {
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        #region Xaml events + Window Events

        /// <summary>
        /// Handle mouse events
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// When click on close (X) button on this window
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">CLR event</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

    }
}
