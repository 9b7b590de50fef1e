using System;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for EvaluatePrintGuidanceView.xaml
    /// </summary>
    public partial class EvaluatePrintGuidanceView : Window
    {
        private const int TOLERANCE = 20;

        /// <summary>
        /// Initializes a new instance of the EvaluatePrintGuidanceView class.
        /// </summary>
        public EvaluatePrintGuidanceView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(EvaluatePrintGuidanceView_Loaded);
        }

        /// <summary>
        /// This runs at the end of InitializeComponent, after the XAML has set Width and Height.
        /// Those must be explicit numbers for the checks below to apply.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            // A window as wide as the primary work area or wider is cut to 20 units narrower, so
            // 1400 on a 1366 area becomes 1346.
            if (SystemParameters.WorkArea.Width <= this.Width)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= this.Height)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Centering must follow the resize. With the example width, Left becomes (1366 - 1346)
            // / 2 = 10.
            this.CenterLocation();

            base.OnInitialized(e);
        }

        void CenterLocation()
        {
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        /// <summary>
        /// Handles the Loaded event of the EvaluatePrintGuidanceView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void EvaluatePrintGuidanceView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Header control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left mouse button is down.
            this.DragMove();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
