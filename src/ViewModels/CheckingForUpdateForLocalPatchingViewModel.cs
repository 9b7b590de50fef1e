/*
 * Drives a screen that checks for and downloads a local patching update. The download command
 * enlarges and moves each open view window, sets UpdateAvaliable, captures the current dispatcher
 * and builds a Progress<int> whose reports pass through ReportProgress into the bound Progress
 * property. It then chooses the test or production server root from a global flag and asks
 * DownloadingUpdatesModel to fetch the executable into the folder of the running assembly. Closing
 * cancels the model's update before it closes the view windows, and download errors are only
 * logged.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.Views;

namespace BrivoDor.ViewModels
{
    using System.Composition;

    [Export(typeof(CheckingForUpdateForLocalPatchingViewModel))]
    internal class CheckingForUpdateForLocalPatchingViewModel : Caliburn.Micro.Screen
    {
        /// <summary>
        /// Created lazily by DownloadUpdateCommand on first read.
        /// </summary>
        public ICommand _downloadUpdateCommand;
        private readonly DownloadingUpdatesModel _downloadingUpdatesModel;
        private bool _updateAvailable;
        /// <summary>
        /// Set by DownloadUpdate; ReportProgress dereferences it, so progress can only be reported
        /// after a download has been started.
        /// </summary>
        private Dispatcher _dispatcher;
        private int _progress;

        public CheckingForUpdateForLocalPatchingViewModel()
        {
            _downloadingUpdatesModel = new DownloadingUpdatesModel();
        }

        public bool UpdateAvaliable
        {
            get { return _updateAvailable; }
            set
            {
                _updateAvailable = value;
                NotifyOfPropertyChange(() => UpdateAvaliable);
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        private ICommand _closecommand;

        #region Commands

        /// <summary>
        /// Close Command
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closecommand == null)
                {
                    _closecommand = new RelayCommand(param => CloseView());
                }
                return _closecommand;
            }
        }

        #endregion Commands

        /// <summary>
        /// Method to close the View
        /// </summary>
        private void CloseView()
        {
            // Cancels any download in progress first, so closing the window also stops the
            // transfer.
            _downloadingUpdatesModel.CancelUpdate();
            foreach (Window window in Application.Current.Windows)
            {
                if (window.GetType() == typeof(CheckingForUpdateForLocalPatchingView))
                {
                    window.Close();
                }
            }
        }

        /// <summary>
        /// When already on the captured dispatcher's thread it sets Progress directly; otherwise it
        /// marshals synchronously at Send priority, so the setter and its change notification
        /// always run on that thread.
        /// </summary>
        private void ReportProgress(int value)
        {
            if (_dispatcher.CheckAccess())
                Progress = value;
            else
                _dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                {
                    Progress = value;
                }));
        }

        private void DownloadUpdate()
        {
            try
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.GetType() == typeof(CheckingForUpdateForLocalPatchingView))
                    {
                        // Each open view is set to height 300 and moved 135 down; running the
                        // command again moves it a further 135.
                        window.Height = 300;
                        window.Top = window.Top + 135;
                    }
                }

                UpdateAvaliable = true;
                // Has to be captured before the Progress<int> is created, since any report goes
                // through ReportProgress, which reads this field.
                _dispatcher = Dispatcher.CurrentDispatcher;
                var progress = new Progress<int>(ReportProgress);

                string strServerPath = "";

                // A global test flag switches the download to the test patch root; otherwise the
                // production root is used.
                if (GlobalDataHandler.bTestFtpXML)
                {
                    strServerPath = Constants.HPPSDR_TEST_PATCH_ROOT;
                }
                else
                {
                    strServerPath = Constants.HPPSDR_PATCH_ROOT;
                }

                var strFileName = "HPPSdr.exe";
                var strLocalPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);


                logger.Log(NLog.LogLevel.Info, "Download Path :{0}", strLocalPath);

                // Only exceptions thrown synchronously by this call reach the catch below, where
                // they are logged and the window stays open.
                _downloadingUpdatesModel.DownloadEXEFile(strServerPath, strFileName,
                    strLocalPath,
                    progress);
            }
            catch (Exception ex)
            {
                logger.Log(NLog.LogLevel.Error, "DownloadingUpdatesProgressViewModel:StartDownloadingUpdates",
                    ex.Message);
            }
        }

        #region Commands

        /// <summary>
        /// Download updates button Event
        /// </summary>
        public ICommand DownloadUpdateCommand
        {
            get
            {
                if (_downloadUpdateCommand == null)
                {
                    _downloadUpdateCommand = new RelayCommand(param => DownloadUpdate());
                }

                return _downloadUpdateCommand;
            }

        }

        #endregion
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
