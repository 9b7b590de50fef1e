/*
 * Fits the reminder window to the primary work area and centres it during initialization. This
 * code-behind has only a drag handler and no close handler.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for InstallPrinterUpdateReminderView.xaml
    /// </summary>
    public partial class InstallPrinterUpdateReminderView : Window
    {
        private const int TOLERANCE = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public InstallPrinterUpdateReminderView()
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
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            // TOLERANCE leaves a margin. A work area 768 high with an 800-high window gives a
            // Height of 748, and centring then sets Top to 10.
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
            // Halving the leftover space splits it evenly, so after a shrink each side keeps
            // TOLERANCE / 2 = 10.
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        #region Xaml Events

        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove moves the window with the mouse while the left button is held. WPF expects
            // the left button to be down when it is called.
            this.DragMove();
        }
        #endregion
    }
}
