using System;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for SupplyLevelView.xaml
    /// </summary>
    public partial class SupplyLevelView : Window
    {
        private const int TOLERANCE = 20;

        /// <summary>
        /// Initializes a new instance of the SupplyLevelView class.
        /// </summary>
        public SupplyLevelView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(SupplyLevelView_Loaded);
        }

        /// <summary>
        /// This runs after the XAML sets Width and Height. A size reaching the primary work area is
        /// cut to that area minus 20 units.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            if (SystemParameters.WorkArea.Width <= this.Width)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= this.Height)
            {
                // For example, an 800-high window on a 768 work area becomes 748, then Top = (768
                // - 748) / 2 = 10.
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Centering follows the resize so the offsets use the final size.
            this.CenterLocation();

            base.OnInitialized(e);
        }

        void CenterLocation()
        {
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        /// <summary>
        /// Handles the Loaded event of the SupplyLevelView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void SupplyLevelView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the ExitButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void moveRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left mouse button is pressed.
            this.DragMove();
        }
    }
}
