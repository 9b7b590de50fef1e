using Caliburn.Micro;
using BrivoDor.Common;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Dialog with guidance on firewalls that block the printer. Its view closes itself.
    /// </summary>
    public class TroubleshootingFirewallsViewModel : Screen
    {
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("TroubleshootingFirewallsView", null);
        }
    }
}
