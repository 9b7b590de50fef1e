using Caliburn.Micro;
using BrivoDor.Common;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// The About dialog: the program's name and version, and an OK button that closes it. Nothing here is tracked.
    /// </summary>
    public class AboutViewModel : Screen
    {
        /// <summary>
        /// Program name and version, as the application caption shows them.
        /// </summary>
        public string AppTitle
        {
            get { return GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1").Replace("%1", "") + Constants.HPSAPS_VERSION; }
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public void btnOK()
        {
            TryClose();
        }
    }
}
