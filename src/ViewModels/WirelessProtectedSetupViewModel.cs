/*
 * Shows the wireless protected setup screen and offers either a retry of the device search or a
 * move to the guidelines screen. Both commands publish a ViewMessage with a fixed target view name
 * through the event aggregator. On load, it records that the screen was shown and builds the
 * support message from a localized string, turning the support phrase into link markup.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    class WirelessProtectedSetupViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private HPDevice _selectedDevice;
        private string _hpSupportString;

        public object Message
        {
            get;
            set;
        }

        public ICommand RetryCommand
        {
            get;
            set;
        }

        public ICommand WPSCommand
        {
            get;
            set;
        }

        public WirelessProtectedSetupViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // The command parameter is ignored; each command only names its next view.
            RetryCommand = new RelayCommand ((param) => this.Retry());
            WPSCommand = new RelayCommand ((param) => this.WPSGuidlines());
        }

        private async void Retry()
        {
            // Awaiting the publish lets the async void handler finish only after the message has
            // been posted to the UI thread.
            await SetNextView("SearchProgress");
        }

        private async void WPSGuidlines()
        {
            await SetNextView("WPSGuidlines");
        }

        public HPDevice SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice );
            }
        }

        public string HPSupportString
        {
            get
            {
                return _hpSupportString;
            }
            set
            {
                _hpSupportString = value;
                NotifyOfPropertyChange(() => HPSupportString);
            }
        }

        public override string DisplayName
        {
            get
            {
                return "WirelessProtectedSetup";
            }
        }

        private async System.Threading.Tasks.Task SetNextView(string nextView, object context = null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View");
            string WPSSetupError = GlobalMethodHandler.GetStringFromID("HPDU_WPS_MESSAGE_4_FOR_TROUBLESHOOTING");
            // Every occurrence of the literal support phrase is wrapped in the
            // |<Link>text#<URI>address</URI>#</Link>| form, with the address taken from Constants.
            // If the localized text lacks the phrase, it is shown unchanged.
            HPSupportString = WPSSetupError.Replace("IXVEVO Support", "|<Link>IXVEVO Support#<URI>" + Constants.HP_ADDRESS_CUSTOMER_CARE + "</URI>#</Link>|");
        }

    }
}
