using System.Windows;
using System.Windows.Input;
using BrivoDor.Common;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for NoUpdatesView.xaml
    /// </summary>
    public partial class NoUpdatesView : Window
    {
        /// <summary>
        /// Gets or sets the Caption
        /// </summary>
        public string Caption { get; set; }
        private string _Caption;

        public NoUpdatesView()
        {
            // Caption raises no change notification, so it is computed before InitializeComponent
            // lets the XAML read it.
            _Caption = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1");
            // The "%1" placeholder is dropped and the version appended, so "Title %1" gives "Title
            // " followed by the version.
            Caption = _Caption.Replace("%1", "") + Constants.HPSAPS_VERSION;

            InitializeComponent();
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

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the moveRectangle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void moveRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held, and throws
            // InvalidOperationException otherwise.
            this.DragMove();
        }
    }
}
