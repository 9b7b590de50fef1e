/*
 * Holds the message and caption for a device-status troubleshooting dialog, with the caption being
 * fetched text with "%1" removed. The screen display is tracked when the view model is
 * constructed, not when a view loads.
 */
using Caliburn.Micro;
using BrivoDor.Common;

namespace BrivoDor.ViewModels
{
    internal class DeviceStatusTroubleShootViewModel : PropertyChangedBase
    {

        public DeviceStatusTroubleShootViewModel(string message)
        {
            TroubleShootMessage = message;
            NotifyOfPropertyChange(() => TroubleShootMessage);

            _Caption = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1");
            Caption = _Caption.Replace("%1", "");

            GlobalMethodHandler.TrackScreenDiaplayed("DeviceStatusTroubleShootView", null);
        }
      
        public string TroubleShootMessage { get; set; }

        private string _Caption;
        public string Caption
        {
            get
            {
                return _Caption;
            }
            set
            {
                // The notification is raised on every set, even when the value is unchanged.
                if (_Caption != value)
                {
                    _Caption = value;
                }
                NotifyOfPropertyChange(() => Caption);
            }
        }
    }
}
