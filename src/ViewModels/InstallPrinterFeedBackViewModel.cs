/*
 * Shows feedback after a printer install. It lists five localized help texts, each paired with a
 * caption and a web address, and offers commands to search again or close. The list is built in
 * the constructor, so it exists before any binding reads it. Search publishes a ViewMessage on the
 * UI thread through the event aggregator, so its subscribers can switch to the search progress
 * view. Close hands the exit to the main window's ShellViewModel and falls back to shutting the
 * application down directly if that throws.
 */
using System.Collections.Generic;
using BrivoDor.Model;
using BrivoDor.Messages;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    public class InstallPrinterFeedBackViewModel : Screen, IViewModel
    {
        /// <summary>
        /// Aggregator used to broadcast navigation requests as ViewMessage instances.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private List<FeedBackOption> _installPrinterFeedBackOptions;
        public ICommand SearchCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        public InstallPrinterFeedBackViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            SearchCommand = new RelayCommand(param => StartOver());
            CloseCommand = new RelayCommand(param => CloseWindow());
            CreateInstallPrinterFeedBackOptions();
        }

        public ICollection<FeedBackOption> InstallPrinterFeedbackOptions
        {
            get
            {
                return _installPrinterFeedBackOptions;
            }
        }

        public object Message
        {
            get; set;
        }

        public override string DisplayName
        {
            get { return "InstallPrinterFeedBack"; }
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("InstallPrinterFeedBackView", null);
        }

        private void CreateInstallPrinterFeedBackOptions()
        {
            // Each entry pairs a localized text with a caption and a web address; the fourth
            // argument is null for all five.
            _installPrinterFeedBackOptions = new List<FeedBackOption>
            {
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("stringfeebackText1"), "Support & Troubleshooting ", "http://support.vendor.example/in-en", null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("stringfeebackText2"), "Software & Driver Downloads ", "http://support.vendor.example/in-en/drivers", null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("stringfeebackText3"), "Troubleshoot firewalls ", "http://www8.vendor.example/in/en/campaigns/wireless-printing-center/printer-setup-help4.html", null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("stringfeebackText4"), "IXVEVO Support Forum- ", "http://forum.vendor.example/y", null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("stringfeebackText5"), "Tweet an agent ", "https://twitter.com/vendorsupport?lang=en", null)
            };
            NotifyOfPropertyChange(() => InstallPrinterFeedbackOptions);
        }

        public void SetNextView(string nextView)
        {
            // PublishOnUIThread delivers the message on the UI thread, so handlers can change
            // views without dispatching.
            _eventAggregator.PublishOnUIThread(new ViewMessage { NextView = nextView });
        }

        private void StartOver()
        {
            SetNextView("SearchProgress");
        }

        private void CloseWindow()
        {
            try
            {
                // Close is disabled before the exit attempt so it cannot be triggered again while
                // the shell handles it.
                IsCloseEnable = false;
                (Application.Current.MainWindow.DataContext as ShellViewModel).ExitButton();
            }
            catch (System.Exception)
            {
                // Any exception lands here and re-enables Close before shutting down directly.
                // This includes a null result from the as cast when the main window's DataContext
                // is not a ShellViewModel.
                IsCloseEnable = true;
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Starts true so Close is available when the screen first appears.
        /// </summary>
        private bool _bCloseEnable = true;
        public bool IsCloseEnable
        {
            get
            {
                return _bCloseEnable;
            }
            set
            {
                _bCloseEnable = value;
                NotifyOfPropertyChange(() => IsCloseEnable);
            }
        }
    }
}
