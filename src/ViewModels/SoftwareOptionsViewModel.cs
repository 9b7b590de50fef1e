/*
 * Drives a step where the user picks a software option for a device and then moves on to a finish
 * screen. When the view loads, it reads whether the HPSmart app is installed from a global flag
 * and takes the target device from the `Message` property, which must be set beforehand. The radio
 * command records the chosen option as text. Continue acts on that choice by launching either the
 * installed app for the device or the Windows Store. Both Skip and Continue navigate by publishing
 * a `ViewMessage` through the shared event aggregator.
 */
using System;
using NLog;
using Caliburn.Micro;
using RelayCommand = BrivoDor.Common.RelayCommand;
using GlobalMethodHandler = BrivoDor.Common.GlobalMethodHandler;
using GlobalDataHandler = BrivoDor.Common.GlobalDataHandler;
using System.Windows.Input;
using BrivoDor.Messages;
using BrivoDor.Model;

namespace BrivoDor.ViewModels
{
    class SoftwareOptionsViewModel : Screen, Common.Contracts.IViewModel
    {
        readonly IEventAggregator _eventAggregator;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        HPDevice _selectedDevice;
        bool _hpSmartPresent;
        private IScreen _prevScreen;
        /// <summary>
        /// The current radio choice as text. Continue acts only when it equals "HPSmart".
        /// </summary>
        private string _softtype;
        public ICommand SkipCommand { get; set; }
        public ICommand ContinueCommand { get; set; }
        public ICommand RadioSelectionCommand { get; set; }


        public SoftwareOptionsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            SkipCommand = new RelayCommand(param => { Skip(); });
            ContinueCommand = new RelayCommand(param => { Continue(); });
            RadioSelectionCommand = new RelayCommand(param => { SoftwareSelection(param); });
        }

        public bool HPSmartPresent
        {
            get { return _hpSmartPresent; }
            set
            {
                _hpSmartPresent = value;
                NotifyOfPropertyChange(() => HPSmartPresent);
            }
        }
        /// <summary>
        /// Runs on every view load and resets the choice to "HPSmart", so an earlier radio
        /// selection does not survive a reload.
        /// </summary>
        protected override async void OnViewLoaded(Object view)
        {
            base.OnViewLoaded(view);
            _softtype = "HPSmart";

            GlobalMethodHandler.TrackScreenDiaplayed("SoftwareOptionsView");
            logger.Log(LogLevel.Info, "Logging SoftwareOptionsViewModel");
            if (GlobalDataHandler.IsHPSmartInstalled)
            {
                HPSmartPresent = true;
            }
            else
            {
                HPSmartPresent = false;
            }

            // Example: `new object[]{device, screen}` sets both `SelectedDevice` and
            // `_prevScreen`. A bare device sets only `SelectedDevice`. Any element that fails its
            // `as` cast becomes null.
            if (Message is object[])
            {
                object[] objarr = Message as object[];
                SelectedDevice = objarr[0] as HPDevice;
                _prevScreen = objarr[1] as Screen;
            }
            else
            {
                SelectedDevice = Message as HPDevice;
            }
        }

        public object Message { get; set; }

        private async void Skip()
        {
            logger.Log(LogLevel.Info, "Logging SoftwareOptionsViewModel Skip Button clicked");
            GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Skip");
            SetNextView("FinishScreen");
        }

        private async void Continue()
        {
            // This global flag is set before the choice is checked, so it is set even when no
            // branch below runs.
            GlobalDataHandler.IsFromSoftwareOptionScreen = true;
            // The `Equals` comparison is ordinal and case-sensitive. For any other text, no app is
            // launched and no navigation happens.
            if (_softtype.Equals("HPSmart"))
            {

                if (HPSmartPresent)
                {
                    logger.Log(LogLevel.Info, "Logging SoftwareOptionsViewModel ContinueHPSmart");
                    GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "ContinueHPSmart");
                    // Hands the device's friendly name and IP address to the launched app.
                    GlobalMethodHandler.LaunchStoreApp(SelectedDevice.FriendlyName, SelectedDevice.IpAddress);
                }
                else
                {
                    logger.Log(LogLevel.Info, "Logging SoftwareOptionsViewModel ContinueWindowsStore");
                    GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "ContinueWindowsStore");
                    GlobalMethodHandler.LaunchWindowsStore();
                }
                SetNextView("FinishScreen");
            }
        }

        public override string DisplayName
        {
            get { return "SoftwareOptions"; }
        }

        /// <summary>
        /// Publishes on the UI thread. `context` stays null unless a caller supplies one, which
        /// neither Skip nor Continue does.
        /// </summary>
        public void SetNextView(string nextView, object context = null)
        {
            _eventAggregator.PublishOnUIThread(new ViewMessage() { NextView = nextView, context = context });
        }

        private void SoftwareSelection(object param)
        {
            // Takes the bound command parameter's `ToString()` text as the new choice, replacing
            // the default set on load.
            _softtype = param.ToString();
        }
        public HPDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }
    }
}
