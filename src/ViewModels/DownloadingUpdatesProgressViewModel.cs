/*
 * Starts downloading an update executable as soon as it is constructed and exposes download
 * progress for binding. The root URL comes from a test or production constant, chosen by a global
 * flag, and the file is saved beside the running assembly. Progress reports flow from
 * DownloadingUpdatesModel through a Progress<int> into the Progress property. The close command
 * cancels the update before closing the progress window.
 */
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using BrivoDor.Model;
using BrivoDor.Views;
using NLog;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;


namespace BrivoDor.ViewModels
{
    class DownloadingUpdatesProgressViewModel : INotifyPropertyChanged
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        #region - Properties -

        private int _progress = 0;
        private ICommand _closecommand;
        private readonly DownloadingUpdatesModel _downloadUpdatesModel;
        private WebClient _webClient;
        #endregion

        #region - Events -

        /// <summary>
        /// Property Changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region - Commands -
        /// <summary>
        /// Closing the Task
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
        #endregion

        #region - Private Methods -

        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }        
        #endregion

        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                NotifyPropertyChanged("Progress");
            }
        }
        public object Message
        {
            get;
            set;
        }

        public DownloadingUpdatesProgressViewModel()
        {
            _downloadUpdatesModel = new DownloadingUpdatesModel();
            // The download begins inside the constructor, so creating this view model is enough to
            // start it.
            StartDownloadingUpdates();
        }

        private void ReportProgress(int value)
        {
            Progress = value;
            
        }

        private void CloseView()
        {
            // Cancellation is requested before any window closes.
            _downloadUpdatesModel.CancelUpdate();
            foreach (Window window in Application.Current.Windows)
            {
                // Exact type match, so only DownloadingUpdatesProgressView windows close, not
                // subclasses of it.
                if (window.GetType() == typeof(DownloadingUpdatesProgressView))
                {
                    window.Close();
                }
            }
        }      

        private void StartDownloadingUpdates()
        {
            try
            {
                // Progress<int> captures the synchronization context that is current at
                // construction. When this view model is created on the UI thread, ReportProgress
                // and its property notification therefore run on that thread.
                var progress = new Progress<int>(ReportProgress);
                string _rootUrl;
                if (GlobalDataHandler.bTestFtpXML)
                {
                    _rootUrl = Constants.HPPSDR_TEST_DOWNLOAD_ROOT;
                }
                else
                {
                    _rootUrl = Constants.HPPSDR_DOWNLOAD_ROOT;
                }
                // Fixed file name and fixed destination: the directory that holds the executing
                // assembly.
                string _filename = "HPPSdr.exe";
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                logger.Log(LogLevel.Info, "Download Path :{0}", path);
                _downloadUpdatesModel.DownloadEXEFile(_rootUrl, _filename, path, progress);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the window still opens with Progress at
                // 0.
                logger.Log(LogLevel.Error, "DownloadingUpdatesProgressViewModel:StartDownloadingUpdates", ex.Message); 
            }
            
        }
    }
}
