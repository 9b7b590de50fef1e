/*
 * Shows the wireless protected setup guidelines and sends the user back to the wireless protected
 * setup screen on request. Navigation goes through the injected event aggregator: the back command
 * publishes a ViewMessage naming the target view. When the view loads, it records that the screen
 * was shown and copies the shared front-panel flag into a bindable property.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    public class WPSGuidlinesViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private HPDevice _selectedDevice;
        private bool _isDeviceHasFrontPanel;

        public object Message
        {
            get;
            set;
        }

        public override string DisplayName
        {
            get
            {
                return "WPSGuidlines";
            }
        }

        public ICommand BackCommand
        {
            get;
            set;
        }

        public WPSGuidlinesViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
            // The command parameter passed by the view is ignored; the command always returns to
            // the same fixed view.
            BackCommand = new RelayCommand((param) => this.Back());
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
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        public bool IsDeviceHasFrontPanel
        {
            get
            {
                return _isDeviceHasFrontPanel;
            }

            set
            {
                _isDeviceHasFrontPanel = value;
                NotifyOfPropertyChange(() => IsDeviceHasFrontPanel);
            }
        }

        private async void Back()
        {
            await SetNextView("WirelessProtectedSetup");
        }

        private async System.Threading.Tasks.Task SetNextView(string nextView, object context = null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View");
            // Read on every load rather than once in the constructor, so the flag matches whatever
            // device is current in shared data when the screen appears.
            IsDeviceHasFrontPanel = (bool)GlobalDataHandler.IsDeviceHasFrontPanel;
        }
    }
}
