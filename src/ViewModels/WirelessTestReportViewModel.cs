/*
 * Backs the wireless test report screen, which records its display for tracking and offers two
 * commands. Back and Continue both publish a ViewMessage naming the front panel troubleshooting
 * screen, so either button leads to the same place.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    class WirelessTestReportViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public WirelessTestReportViewModel(IEventAggregator eventAggregator)
        {

            _eventAggregator = eventAggregator;
            // Both commands are created here and this class never replaces them, though the
            // setters are public.
            BackActionCommand = new RelayCommand(param => Back());
            ContinueActionCommand = new RelayCommand(param => Continue());

        }



        #region Public Properties
        public ICommand BackActionCommand
        {
            get;
            set;
        }
        public ICommand ContinueActionCommand
        {
            get;
            set;
        }


        public override string DisplayName
        {
           get { return "WirelessTestReport"; }
        }
        #endregion

        public object Message { get; set; }

        /// <summary>
        /// The screen name travels in a ViewMessage published on the UI thread; this class holds no
        /// other state.
        /// </summary>
        private async Task SetNextView(string nextView)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage() 
                                                       {
                                                           NextView = nextView
                                                       });

        }

        private async void Continue()
        {

            await SetNextView("FrontPanelDeviceTroubleshooting");
        }

        private async void Back()
        {
            await SetNextView("FrontPanelDeviceTroubleshooting");
        }


        #region Page load/click events

        /// <summary>
        /// Only the screen display is tracked on load, and no local context is passed to the
        /// tracking call.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessTestReportView");
               

        }


        protected override void OnActivate()
        {
            base.OnActivate();
            
        }
        #endregion
    }
}
