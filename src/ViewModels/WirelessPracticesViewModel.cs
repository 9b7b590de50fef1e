/*
 * Backs a screen that offers three navigation choices and holds no data of its own. Each command
 * runs a method that publishes a ViewMessage through the injected event aggregator on the UI
 * thread, naming the next view and passing no context. Retry goes to SearchProgress,
 * PrinterNotConnectedCommand goes to FrontPanelDeviceDetection and Back goes to ConnectDevice.
 * Loading the view records a screen-display event.
 */
using Caliburn.Micro;
using BrivoDor.Common.Contracts;
using BrivoDor.Common;
using BrivoDor.Messages;
using BrivoDor.Model.Contracts;
using BrivoDor.Properties;
using BrivoDor.Views;
using NLog;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Interop;
using BrivoDor.Model;
using System.Windows;
using System.ComponentModel;

namespace BrivoDor.ViewModels
{
    class WirelessPracticesViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private IDeviceManager _deviceManager = null;

        #region Commands

        public ICommand RetryCommand { get; set; }
        public ICommand PrinterNotConnectedCommand { get; set; }
        public ICommand BackCommand { get; set; }

        /// <summary>
        /// The commands are built once here; their callbacks are async void, so nothing awaits the
        /// navigation they start.
        /// </summary>
        public WirelessPracticesViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
            RetryCommand = new RelayCommand(param => this.Retry());
            PrinterNotConnectedCommand = new RelayCommand(param => this.PrinterNotConnectedToNetwork());
            BackCommand = new RelayCommand(param => this.Back());
        }

        #endregion

        public override string DisplayName
        {
            get
            {
                return "WirelessPractices";
            }
        }
        public object Message { get; set; }

        private async void PrinterNotConnectedToNetwork()
        {
            await SetNextView("FrontPanelDeviceDetection", null);
        }

        private async Task SetNextView(string nextView, object context)
        {
            await this._eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }


        private async void Retry()
        {
            await SetNextView("SearchProgress", null);
        }

        private async void Back()
        {
            await SetNextView("ConnectDevice", null);
        }

        /// <summary>
        /// The tracked name is the literal "WirelessPracticesView", which matches DisplayName plus
        /// "View".
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessPracticesView");
        }

       

    }
}
