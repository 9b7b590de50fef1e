/*
 * Drives a window that checks for an application update as soon as its view loads, and exposes the
 * result for binding. OnViewLoaded sets ShowWaitDialog, then runs the check on a thread-pool task.
 * That task asks CheckingForUpdatesModel only when GlobalMethodHandler reports an internet
 * connection. The flag is cleared in a finally block, so any exception leaves UpdateAvaliable
 * false. DownloadUpdateCommand and CloseCommand both close every open CheckingForUpdatesView, and
 * the download command then opens a DownloadingUpdatesProgressView.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Views;
using System.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    [Export(typeof(CheckingForUpdatesViewModel))]
    class CheckingForUpdatesViewModel : Screen, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for CloseCommand, created on first read and reused afterwards.
        /// </summary>
        private ICommand _submitclosecommand;
        public object Message { get; set; }
        public ICommand DownloadUpdateCommand { get; set; }
        bool _updateAvailable;
        bool _showWaitDialog;
        
        public bool UpdateAvaliable
        {
            get { return _updateAvailable; }
            set
            {
                _updateAvailable = value;
                // The string must match the property name exactly, or bound views will not
                // refresh.
                this.NotifyOfPropertyChange("UpdateAvaliable");
            }
        }

        public bool ShowWaitDialog
        {
            get { return _showWaitDialog; }
            set
            {
                _showWaitDialog = value;
                this.NotifyOfPropertyChange("ShowWaitDialog");
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                if (_submitclosecommand == null)
                {
                    _submitclosecommand = new RelayCommand(param => this.ExitButton());
                }
                return _submitclosecommand;
            }
        }

        private void DownloadUpdate()
        {
            GlobalMethodHandler.TrackButtonClick("CheckingForUpdatesView", "DownloadUpdate");

            // Closes every open window of this view type, not only the one bound to this instance,
            // before the progress window is shown.
            foreach (CheckingForUpdatesView window in Application.Current.Windows.OfType<CheckingForUpdatesView>())
            {
                window.Close();
            }

            DownloadingUpdatesProgressView download = new DownloadingUpdatesProgressView();
            download.Show();
        }

        private void ExitButton()
        {
            foreach (CheckingForUpdatesView window in Application.Current.Windows.OfType<CheckingForUpdatesView>())
            {
                window.Close();
            }
        }
        
        private async Task<bool> CheckForUpdates()
        {
            bool update = false;
            // The lambda writes the captured local update, which is read only after the await,
            // once the task has finished. Blocking on .Result happens on the pool thread, so the
            // UI thread stays free.
            await Task.Run(() =>
            {
                if (GlobalMethodHandler.IsInternetConnected())
                {
                    CheckingForUpdatesModel checkingForUpdates = new CheckingForUpdatesModel();
                    if (checkingForUpdates.CheckingForUpdates().Result)
                    {
                        update = true;
                    }
                }
                else
                {
                    update = false;
                }

                return;
            });

            return update;
        }


        public CheckingForUpdatesViewModel()
        {
            this.DownloadUpdateCommand = new RelayCommand(param => this.DownloadUpdate());
        }

        protected async override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            
            GlobalMethodHandler.TrackScreenDiaplayed("CheckingForUpdatesView", null);

            ShowWaitDialog = true;

            try
            {
                UpdateAvaliable = await CheckForUpdates();
            }
            catch (System.Exception)
            {
                // Any failure of the check, including one rethrown from the blocked .Result, is
                // shown as no update available.
                UpdateAvaliable = false;
            }
            finally
            {
                ShowWaitDialog = false;
            }
        }
    }
}
