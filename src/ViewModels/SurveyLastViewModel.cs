/*
 * Final survey screen. Once its view loads, it switches to explicit shutdown and posts the survey
 * data to pepto. It marks the post complete in a finally block, whether the post succeeds or
 * fails. Close shuts every window, then polls every 500 ms until that mark is set before shutting
 * the application down.
 */
using BrivoDor.Common;
using BrivoDor.Model;
using System;
using System.Composition;
using System.Windows;
using System.Windows.Input;
using NLog;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace BrivoDor.ViewModels
{
    [Export(typeof(SurveyLastViewModel))]
    public class SurveyLastViewModel : Screen
    {

        #region Fields

        /// <summary>
        /// Written only in PostSurveyData's finally block, and read by Close to decide when
        /// shutdown may proceed.
        /// </summary>
        private bool _postCompleted;
        #endregion
        #region Ctor
        public SurveyLastViewModel()
        {
            CloseCommand = new RelayCommand(param => Close());
            GlobalMethodHandler.TrackScreenDiaplayed("SurveyLastView");
        }
        #endregion
        #region Properties

        public ICommand CloseCommand { get; set; }
        #endregion


        public object Message { get; set; }
        #region Override Methods
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // The screen display is tracked here as well as in the constructor.
            GlobalMethodHandler.TrackScreenDiaplayed("SurveyLastView");
            PostSurveyData();
        }
        #endregion
        static Logger logger = LogManager.GetCurrentClassLogger();

        #region Private Methods
        private async void PostSurveyData()
        {
            try
            {
                // Explicit shutdown keeps the process alive after Close shuts the windows, until
                // Shutdown is called.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                await WebgenDataManager.PostSurveyToPepto();
            }
            catch (Exception)
            {
                // A failed upload is logged without the exception details, and the finally block
                // still marks completion.
                logger.Log(LogLevel.Error, "logging,Survey Data uploaded failed.");
            }
            finally
            {
                _postCompleted = true;
            }
        }
        private async void Close()
        {
            foreach (Window window in Application.Current.Windows)
            {
                window.Close();
            }
            // Waits in 500 ms steps without blocking the UI thread, so the pending post can
            // complete before shutdown.
            while (!_postCompleted)
            {
                await Task.Delay(500);
            }


            Application.Current.Shutdown();
        }
        #endregion
    }
}
