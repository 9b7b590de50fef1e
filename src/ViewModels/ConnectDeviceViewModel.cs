/*
 * Presents the choice of how a device is connected and turns each choice into navigation. Each
 * command publishes a ViewMessage naming the next view on the event aggregator, and a subscriber
 * elsewhere acts on it. The USB, wired and Back commands go straight to fixed views. The wireless
 * choice first runs the network and MAC-filter checks, and goes to a MacFiltering view when the
 * router blocks this machine. Apart from the injected aggregator, nothing is kept between calls.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using NLog;
using System;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    internal class ConnectDeviceViewModel : Screen, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public ConnectDeviceViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            UsbCommand = new RelayCommand(param => this.ConnectUsbDevice());
            NetworkWirelessCommand = new RelayCommand(param => this.ConnectNetworkWirelessDevice());
            NetworkWiredCommand = new RelayCommand(param => this.ConnectNetworkWiredDevice());
            BackCommand = new RelayCommand(param => Back());
        }

        #region - Implement IViewModel -
        public ICommand UsbCommand { get; private set; }
        public ICommand NetworkWirelessCommand { get; private set; }
        public ICommand NetworkWiredCommand { get; private set; }
        public ICommand BackCommand { get; private set; }
        public override string DisplayName
        {
            // DisplayName also builds the tracked screen name in OnViewLoaded, so changing it
            // changes what is tracked.
            get { return "ConnectDevice"; }
        }
        public object Message
        {
            get;
            set;
        }
        #endregion

        #region - Private Methods -
       

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private void ConnectUsbDevice()
        {       
            
            SetNextView("ConnectUsb");
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "")]
        private void ConnectNetworkWirelessDevice()
        {
            // The checks run only when a network connection is reported; without one the method
            // falls through to WirelessPractices. An exception from either check is treated like a
            // blocked result and also sends the user to MacFiltering.
            try
            {
                if (GlobalMethodHandler.IsNetworkConnected())
                {
                    MACFilterManager MacFilteringManager = new MACFilterManager();
                    if (MacFilteringManager.IsBlockedByMacFilteringInRouter())
                    {
                        logger.Log(LogLevel.Info, "Logging ConnectNetworkWirelessDevice of ConnectDeviceViewModel for status IsBlockedByMacFilteringInRouter");
                        SetNextView("MacFiltering");
                        return;
                    }
                }
            }
            catch (Exception innerException)
            {
                logger.Log(LogLevel.Info, "Logging ConnectNetworkWirelessDevice of ConnectDeviceViewModel for exception Status");
                SetNextView("MacFiltering");
                return;
            }

            SetNextView("WirelessPractices");
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "")]
        private void ConnectNetworkWiredDevice()
        {
            SetNextView("ConnectNetworkWired");
        }

        private void SetNextView(string nextView)
        {
            // The returned task is not awaited, so the command returns before the message is
            // delivered on the UI thread.
            _eventAggregator.PublishOnUIThreadAsync(new ViewMessage() { NextView = nextView });
        }

        private void Back()
        {
            SetNextView("PrinterEnumeration");
        }
        #endregion

        protected override void OnViewLoaded(Object view)
        {
            base.OnViewLoaded(view);

            // The tracked name is DisplayName plus "View", which gives "ConnectDeviceView".
            GlobalMethodHandler.TrackScreenDiaplayed((DisplayName + "View"), null);
        }
    }
}
