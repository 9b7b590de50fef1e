using System.Windows;
using System.Windows.Input;
using BrivoDor.Model;

namespace BrivoDor.Views
{

    /// <summary>
    /// Interaction logic for PrinterServicesView.xaml
    /// </summary>
    public partial class PrinterServicesView : Window
    {
        /// <summary>
        /// Margin in device-independent units left between a shrunk window and the work area edges.
        /// </summary>
        private const int TOLERANCE = 20;
        public PrinterServicesView()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            double width = this.Width;
            double height = this.Height;
            // Shrinks on an exact fit too. Example: work area 1366 wide, window 1400 gives 1346.
            if (System.Windows.SystemParameters.WorkArea.Width <= width) // less than current width
            {
                this.Width = System.Windows.SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (System.Windows.SystemParameters.WorkArea.Height <= height) // less than current height
            {
                this.Height = System.Windows.SystemParameters.WorkArea.Height - TOLERANCE;
            }
            // Placement is set before base.OnInitialized so Initialized handlers see the adjusted
            // size and position.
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
        /// Header_s the mouse left button down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, which this handler's event ensures; it returns
            // once the button is released.
            DragMove();;
        }

        /// <summary>
        /// Handles the Click event of the ExitButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
                // A new SFSUrlManager is created on every click.
                SFSUrlManager sfsUrlManager = new SFSUrlManager();
                sfsUrlManager.InvokeSFSUrl(false, "PrinterServices", string.Empty);
        }
    }
}
