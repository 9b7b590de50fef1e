/*
 * Sizes the window from its markup, shrinks it to fit the primary work area when it is too large,
 * and centres it there before base initialization runs. The only handler lets the user drag the
 * window by pressing on a shape.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for CheckingForUpdateForLocalPatchingView.xaml
    /// </summary>
    public partial class CheckingForUpdateForLocalPatchingView : Window
    {
        private const int TOLERANCE = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckingForUpdateForLocalPatchingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// View has been Initialized
        /// </summary>
        /// <param name="e">Event</param>
        protected override void OnInitialized(EventArgs e)
        {
            // These hold the sizes set by InitializeComponent, because this override runs after
            // it. An unset size is NaN, which fails both comparisons below, so nothing is shrunk.
            double originalWidth = this.Width;
            double originalHeight = this.Height;

            if (SystemParameters.WorkArea.Width <= originalWidth)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= originalHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Centring runs after the shrink, so the offsets use the final size.
            CenterLocation();
            base.OnInitialized(e);
        }

        /// <summary>
        /// Keep the window in center
        /// </summary>
        private void CenterLocation()
        {
            // For example, a work area 728 high with a 708-high window gives Top = 10.
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        #region Xaml Events

        /// <summary>
        /// Handle mouse events
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion
    }
}
