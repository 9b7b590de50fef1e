using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using System.Net.NetworkInformation;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Screen that opens the router's web page, or leaves by Retry to printer enumeration or by
    /// Cancel to the device connect screen.
    /// </summary>
    class RouterTroubleshootingViewModel : Screen, IViewModel
    {
        /// <summary>
        /// EventAggregator to enable passing message between ViewModels.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Default Constructor
        /// Initializes the class global members and ICommand variables. 
        /// </summary>
        /// <param name="eventAggregator"></param>
        public RouterTroubleshootingViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            RetryActionCommand = new RelayCommand(param => this.Retry());
            CancelActionCommand = new RelayCommand(param => this.Cancel());
            OpenRouterCommand = new RelayCommand(param => this.OpenRouterWebPage());
        }

        #region ICommands
        public System.Windows.Input.ICommand RetryActionCommand { get; set; }
        public System.Windows.Input.ICommand CancelActionCommand { get; set; }
        public System.Windows.Input.ICommand OpenRouterCommand { get; set; }
        #endregion

        #region ViewModel Interface Implementation
        /// <summary>
        /// Identifies the view this View Model is targeted towards.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "RouterTroubleshooting";
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Message passed from View.
        /// </summary>
        public object Message { get; set; }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Sets the Next View on the UI. The View is provided as input.
        /// </summary>
        /// <param name="nextView"></param>
        private async Task SetNextView(string nextView)
        {
            // The message is published on the UI thread, and this method completes once it has
            // been handled there.
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }

        /// <summary>
        /// Transition back to Router View Screen.
        /// </summary>
        private async void Retry()
        {
            // Retry restarts from printer enumeration, not from a router screen.
            await SetNextView("PrinterEnumeration");       
        }

        /// <summary>
        /// Transition to device connect screen.
        /// </summary>
        private async void Cancel()
        {
            await SetNextView("ConnectDevice");
        }



        /// <summary>
        /// Open printer router webpage.
        /// </summary>
        private void OpenRouterWebPage()
        {
            GlobalMethodHandler.TrackButtonClick(this.DisplayName + "View", "OpenRouterterWebPage");
            string flagUrl = "http://";
            string routerip = string.Empty;
            bool bRouterFound;

            // The wireless interface is tried first and Ethernet second. If neither yields a
            // router address, no browser is opened.
            bRouterFound = GlobalMethodHandler.GetRouterIPAddress(NetworkInterfaceType.Wireless80211, out routerip);
            if(!bRouterFound)
            {
                bRouterFound = GlobalMethodHandler.GetRouterIPAddress(NetworkInterfaceType.Ethernet, out routerip);
            }

            if (bRouterFound)
            {               
                flagUrl += routerip;
                GlobalMethodHandler.StartInBrowser(flagUrl);
            }
        }
        #endregion

        /// <summary>
        /// Function to load the View.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("RouterTroubleshootingView");
        }
    }
}
