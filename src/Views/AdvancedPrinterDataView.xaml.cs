using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for AdvancedPrinterDataView.xaml
    /// </summary>
    public partial class AdvancedPrinterDataView : Window
    {
        /// <summary>
        /// Margin kept between a shrunk window and the work-area edges, 10 units on each side once
        /// centred.
        /// </summary>
        private const int TOLERANCE = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public AdvancedPrinterDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// View has been Initialized
        /// </summary>
        /// <param name="e">Event</param>
        protected override void OnInitialized(EventArgs e)
        {
            // These are the sizes set in XAML. If unset they are NaN, no comparison holds and the
            // window keeps its size.
            double originalWidth = this.Width;
            double originalHeight = this.Height;

            if (SystemParameters.WorkArea.Width <= originalWidth)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            // Example: work area 728 high and window 768 gives Height 708 and, after centring, Top
            // 10.
            if (SystemParameters.WorkArea.Height <= originalHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Centre only after resizing so the final size is used. Base runs last so Initialized
            // handlers see the result.
            CenterLocation();
            base.OnInitialized(e);
        }

        /// <summary>
        /// Keep the window in center
        /// </summary>
        private void CenterLocation()
        {
            // Example: work area 1366 by 728 and window 900 by 600 gives Top 64 and Left 233.
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        #region Xaml events
        /// <summary>
        /// when close event is raised from Exit button
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// when Refresh Button is clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs from the title's MouseLeftButtonDown, so the left button is down as DragMove
            // requires.
            this.DragMove();

        }
        #endregion
    }
}
