using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Model;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Dialog with guidance on firewalls that block the printer. Its view closes itself.
    /// </summary>
    public class TroubleshootingFirewallsViewModel : Screen
    {
        /// <summary>
        /// Opens the online help on firewalls.
        /// </summary>
        public ICommand OnlineHelpCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TroubleshootingFirewallsViewModel"/> class.
        /// </summary>
        public TroubleshootingFirewallsViewModel()
        {
            OnlineHelpCommand = new RelayCommand(param => this.OnlineHelp());
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("TroubleshootingFirewallsView", null);
        }

        /// <summary>
        /// Opens the firewall help page; no firewall product is known, so its maker and version
        /// go empty.
        /// </summary>
        private void OnlineHelp()
        {
            SFSUrlManager sfsUrlManager = new SFSUrlManager();
            sfsUrlManager.InvokeSFSUrl(true, string.Empty, string.Empty);
        }
    }
}
