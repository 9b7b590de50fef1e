/*
 * Fits the window to the primary work area and centres it during initialization. The close handler
 * reports the click through GlobalMethodHandler under this view's name, then closes the window.
 * Pressing the drag shape moves the window.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BrivoDor.Common;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for CheckingForUpdates.xaml
    /// </summary>
    public partial class CheckingForUpdatesView : Window
    {
        private const int TOLERANCE = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckingForUpdatesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// View has been Initialized
        /// </summary>
        /// <param name="e">Event</param>
        protected override void OnInitialized(EventArgs e)
        {
            double originalWidth = this.Width;
            double originalHeight = this.Height;

            // Because the test is <=, a window exactly as wide as the work area is also narrowed.
            // For example, a work area 1366 wide and a Width of 1366 gives a Width of 1346.
            if (SystemParameters.WorkArea.Width <= originalWidth)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= originalHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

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

        #region Xaml handlers
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // The click is recorded first, while the window is still open, and Close follows.
            GlobalMethodHandler.TrackButtonClick("CheckingForUpdatesView", "Close", null);
            this.Close();
        }

        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

    }
}
