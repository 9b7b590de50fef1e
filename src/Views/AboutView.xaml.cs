using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AboutView()
        {
            // InitializeComponent must run first: it creates the named elements and attaches the
            // title's drag handler and the exit button's click handler declared in XAML.
            InitializeComponent();

            ///
            ///Very important NOTE:
            ///
            ///Do not track any button click at AboutView
        }

        /// <summary>
        /// For to move AboutView
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button held down. That is true here because it runs
            // from the title's MouseLeftButtonDown, and it returns when the button is released.
            this.DragMove();

            ///
            ///Very important NOTE:
            ///
            ///Do not track any button click at AboutView
        }
              
        /// <summary>
        /// when click on close button of this window
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            ///
            ///Very important NOTE:
            ///
            ///Do not track any button click at AboutView
        }
    }
}
