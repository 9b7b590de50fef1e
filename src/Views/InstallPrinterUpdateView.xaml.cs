/*
 * Fits the window to the primary work area and centres it before base initialization. Its close
 * handler records the click with GlobalMethodHandler under this view's name and then closes the
 * window. Pressing the drag shape lets the user move it.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BrivoDor.Common;

namespace BrivoDor.Views
{
    /// <summary>
    /// Represents the logic for Window displayed when download and install operation happens for Printer update.
    /// </summary>
    public partial class InstallPrinterUpdateView : Window
    {
        private const int TOLERANCE = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public InstallPrinterUpdateView()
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

            if (SystemParameters.WorkArea.Width <= originalWidth)
            {
                // The window ends up TOLERANCE narrower than the work area. For example, a work
                // area 1280 wide gives a Width of 1260, which leaves 10 on each side after
                // centring.
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= originalHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            CenterLocation();
            // Called last, so handlers of the Initialized event see the adjusted size and
            // position.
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

        #region Xaml Events
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // The click is tracked before Close runs.
            GlobalMethodHandler.TrackButtonClick("InstallPrinterUpdateView", "Close", null);
            this.Close();
        }

        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion
    }
}
