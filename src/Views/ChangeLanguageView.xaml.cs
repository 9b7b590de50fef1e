using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for ChangeLanguageView.xaml
    /// </summary>
    public partial class ChangeLanguageView : Window
    {
       /// <summary>
        /// Constructor
        /// </summary>
        public ChangeLanguageView()
        {
            // Unlike the sibling dialogs, this window overrides no OnInitialized, so code here
            // never shrinks it to the work area or centres it.
            InitializeComponent();
        }
        #region Xaml event

        /// <summary>
        /// When Close button is clicked on this window
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handle the Mouse Down event to move this windows over the screen.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CLR Event</param>
        private void moveRectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs from the title's MouseLeftButtonDown, so the left button is down as DragMove
            // requires. It returns on release.
            this.DragMove();
        }
        #endregion
    }
}
