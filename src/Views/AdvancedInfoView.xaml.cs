using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Represents the AdvancedInfoView
    /// </summary>
    public partial class AdvancedInfoView : Window
    {
        /// <summary>
        /// This dialog keeps a wider margin than the others, so a shrunk window sits 12.5 units
        /// from each work-area edge.
        /// </summary>
        private const int TOLERANCE = 25;

        /// <summary>
        /// Constructor
        /// </summary>
        public AdvancedInfoView()
        {
            InitializeComponent();

            this.Loaded += AdvancedInfoView_Loaded;
        }

        /// <summary>
        /// View has been Initialized
        /// </summary>
        /// <param name="e">Event</param>
        protected override void OnInitialized(EventArgs e)
        {
            // These are the sizes set in XAML. An unset (NaN) size fails every comparison below
            // and is left as is.
            double originalWidth = this.Width;
            double originalHeight = this.Height;

            if (SystemParameters.WorkArea.Width <= originalWidth)
            {
                // Example: work area 1280 wide and window 1300 gives Width 1255, and centring then
                // puts Left at 12.5.
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= originalHeight)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Centring has to follow the resize to use the final size. The base call comes last so
            // Initialized handlers see both.
            CenterLocation();
            base.OnInitialized(e);
        }

        /// <summary>
        /// Keep the window in center
        /// </summary>
        private void CenterLocation()
        {
            // Example: work area 1920 by 1040 and window 800 by 600 gives Top 220 and Left 560.
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        /// <summary>
        /// Advanced Info window loaded
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        void AdvancedInfoView_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Close the window
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// When click on windows this event will raise to move the windows.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Valid only while the left button is down, which the title's MouseLeftButtonDown
            // guarantees.
            this.DragMove();            
        }

    }
}
