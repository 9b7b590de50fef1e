using System.Windows.Controls;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for TurnOnPrinterUpdatesView
    /// </summary>
    public partial class TurnOnPrinterUpdatesView : UserControl
    {
        #region Public Methods

        /// <summary>
        /// On Initialize
        /// </summary>
        public TurnOnPrinterUpdatesView()
        {
            // No logic here beyond loading the XAML layout for this step.
            InitializeComponent();
        }

        #endregion Public Methods
    }
}
