/*
 * First survey step: it offers four localized answers to question 1, and Next is enabled only once
 * one is selected. Next stores the selection's 1-based position as answer 1. It then opens the
 * third step when the fourth option was chosen, skipping steps two and four, and opens the second
 * step otherwise. It closes the window named "SurveyFirst" afterwards. Close shuts every window
 * and writes answer 1 plus -1 for answers 3 and 4 when an upload flag is set. It then posts to
 * pepto if required and shuts down explicitly.
 */
using BrivoDor.Common;
using BrivoDor.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Composition;
using System.Windows;
using System.Windows.Input;
using NLog;
using Caliburn.Micro;

namespace BrivoDor.ViewModels
{
    [Export(typeof(SurveyFirstViewModel))]
    public class SurveyFirstViewModel : PropertyChangedBase
    {
        #region Fields

        private List<FeedBackOption> _surveyFirstOptions;
        /// <summary>
        /// Set to true only when the fourth option is chosen, and then passed to
        /// SurveyThirdViewModel.
        /// </summary>
        private bool _skipSecondandForthSurveyDialogs = false;
        #endregion
        #region Ctor
        public ICommand CloseCommand { get; set; }

        public SurveyFirstViewModel()
        {
            NextCommand = new RelayCommand(param => SetSurveyAns(), param => CanExecute());
            CloseCommand = new RelayCommand(param => Close());
            CreateFeedBackFirstViewOptions();
            GlobalMethodHandler.TrackScreenDiaplayed("SurveyFirstView");

        }
        /// <summary>
        /// Every pass of the loop writes answer 1 from the first selected option.
        /// </summary>
        private void SetSureyAnsOnClose()
        {
            foreach (FeedBackOption feedBack in _surveyFirstOptions)
            {
                if (feedBack.IsSelected)
                {
                    var feedBackOption = _surveyFirstOptions.Where(feedBackOption => feedBackOption.IsSelected).First();
                    var iter = (_surveyFirstOptions.IndexOf(feedBackOption) + 1);
                    WebgenDataManager.SetSurveyAns(1, iter);
                }
            }

            // Answers 3 and 4, which the third step otherwise sets from its ratings, are stored as
            // -1. This happens even when nothing is selected.
            WebgenDataManager.SetSurveyAns(3, -1);
            WebgenDataManager.SetSurveyAns(4, -1);
        }
        private async void Close()
        {
            bool surveyDataBool = GlobalMethodHandler.IsDataUploadRequired();
            bool survyResultsBool = GlobalMethodHandler.IsSurveyUploadToPeptoRequired();
            // Explicit shutdown keeps the process running while windows close and the upload is
            // awaited. The Shutdown call at the end terminates it.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            foreach (Window window in Application.Current.Windows)
            {
                window.Close();
            }
            if (surveyDataBool || survyResultsBool)
            {
                // Answers are recorded only when an upload flag is set.
                SetSureyAnsOnClose();
            }
            if (surveyDataBool)
            {
                logger.Log(LogLevel.Info, "logging,Survey Data start.");
            }
            if (survyResultsBool)
            {
                logger.Log(LogLevel.Info, "logging,Survey Data to pepto start.");
                try
                {
                    // An upload failure is logged, and shutdown still follows.
                    await WebgenDataManager.PostSurveyToPepto();
                }
                catch (System.Exception ex)
                {
                    logger.Log(LogLevel.Error, "logging,Survey Data to pepto failed. " + ex.Message);
                }
            }
            logger.Log(LogLevel.Info, "logging,Survey Data End.");
            Application.Current.Shutdown();

        }
        #endregion
        #region Properties

        public ICollection<FeedBackOption> SurveyFirstViewOptions { get { return _surveyFirstOptions; } }

        public ICommand NextCommand { get; set; }
        #endregion

        public object Message { get; set; }
        public static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        #region Private Methods
        private void CreateFeedBackFirstViewOptions()
        {
            _surveyFirstOptions = new List<FeedBackOption>
            {
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_1_ANSWER_1"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_1_ANSWER_2"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_1_ANSWER_3"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_1_ANSWER_4"), null, null, null)
            };

            NotifyOfPropertyChange(() => SurveyFirstViewOptions);
        }
        private bool CanExecute()
        {
            // True once any option is selected. A null list yields false.
            if (_surveyFirstOptions?.Where(feedBackOption => feedBackOption.IsSelected).FirstOrDefault() != null)
            {
                return true;
            }

            return false;
        }
        private void SetSurveyAns()
        {
            var feedBack = _surveyFirstOptions.Where(feedBackOption => feedBackOption.IsSelected).First();
            // For example, choosing the second option stores 2.
            int iter = _surveyFirstOptions.IndexOf(feedBack) + 1;
            WebgenDataManager.SetSurveyAns(1, iter);
            IWindowManager manager = new WindowManager();

            // Position 4 sends the user straight to the third step with the skip flag set. That
            // step then jumps to the fifth step.
            if (iter == 4)
            {
                _skipSecondandForthSurveyDialogs = true;
                manager.ShowWindow(new SurveyThirdViewModel(_skipSecondandForthSurveyDialogs));
            }
            else
            {
                manager.ShowWindow(new SurveySecondViewModel());
            }

            // The count is read once. The loop breaks right after closing the first "SurveyFirst"
            // window, so closing it cannot shift later indexes into use.
            int windowsCount = Application.Current.Windows.Count;
            for (int i = 0; i < windowsCount; i++)
            {
                if (Application.Current.Windows[i].Name == "SurveyFirst")
                {
                    Application.Current.Windows[i].Close();
                    break;
                }
            }
        }
        #endregion
    }
}
