/*
 * Fifth survey step: it offers five localized answer options and an optional comment. Submit is
 * enabled only once an option is selected. It stores the option's 1-based position as survey
 * answer 6, adds answer 11 for the fifth option, stores the comment as answer 7, opens
 * SurveyLastViewModel, then closes the window named "SurveyFifth". Close instead closes every
 * window. It records answers only when an upload flag is set, posts to pepto when required, and
 * then shuts the application down explicitly.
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
using BrivoDor.Common.Contracts;
using Caliburn.Micro;
using System.Runtime.CompilerServices;

namespace BrivoDor.ViewModels
{
    [Export(typeof(SurveyFifthViewModel))]
    public class SurveyFifthViewModel : PropertyChangedBase
    {
        #region Fields

        /// <summary>
        /// List order matters: an option's index plus one is the value stored as answer 6. The
        /// fifth entry uses a question 2 string key.
        /// </summary>
        private List<FeedBackOption> _surveyfifthOptions;
        private string _comments = null;
        #endregion
        #region Ctor
        public SurveyFifthViewModel()
        {
            // Submit runs only when CanExecute reports that some option is selected.
            SubmitCommand = new RelayCommand(param => Submit(), param => CanExecute());
            CreateFeedBackFifthOptions();
            CloseCommand = new RelayCommand(param => Close());
            GlobalMethodHandler.TrackScreenDiaplayed("SurveyFifthView");
        }
        public ICommand CloseCommand { get; set; }
        #endregion
        #region Properties

        public ICollection<FeedBackOption> SurveyFifthViewOptions { get { return _surveyfifthOptions; } }

        public ICommand SubmitCommand { get; set; }

        public string Comments { get { return _comments; }
            set
            {
                _comments = value;
                NotifyOfPropertyChange(() => Comments);
            }
        }
        #endregion
        public object Message { get; set; }

        private async void Close()
        {
            bool surveyDataBool = GlobalMethodHandler.IsDataUploadRequired();
            bool survyResultsBool = GlobalMethodHandler.IsSurveyUploadToPeptoRequired();
            // Switching to explicit shutdown keeps the application alive after all windows close,
            // so the awaited upload below can finish before the Shutdown at the end.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            foreach (Window window in Application.Current.Windows)
            {
                window.Close();
            }
            // Answers are written only if at least one upload flag is set. Otherwise nothing is
            // stored before shutdown.
            if (surveyDataBool || survyResultsBool)
            {
                submitOnClose();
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
                    // An upload failure is only logged, and the method still goes on to shut the
                    // application down.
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
        #region Private Methods
        private void CreateFeedBackFifthOptions()
        {
            _surveyfifthOptions = new List<FeedBackOption>
            {
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_5_ANSWER_10"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_5_ANSWER_2"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_5_ANSWER_4"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_5_ANSWER_11"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_8"), null, null, null)
            };

            NotifyOfPropertyChange(() => SurveyFifthViewOptions);
        }
        private bool CanExecute()
        {
            // Returns true when at least one option is selected. A null list gives false through
            // the null-conditional operator.
            if (_surveyfifthOptions?.Where(feedBackOption => feedBackOption.IsSelected).FirstOrDefault() != null)
            {
                return true;
            }

            return false;
        }

        private void submitOnClose()
        {
            // The loop runs once per selected option, but every pass looks up the first selected
            // option. So each pass writes the same values.
            foreach (FeedBackOption feedBack in _surveyfifthOptions)
            {
                if (feedBack.IsSelected)
                {
                    var feedBackOption = _surveyfifthOptions.Where(feedBackOption => feedBackOption.IsSelected).First();
                    // For example, selecting the third option gives 2 + 1 = 3.
                    var iter = (_surveyfifthOptions.IndexOf(feedBackOption) + 1);
                    // Position 5 (the last option) also stores its FeebBackCommand as answer 11,
                    // before answer 6.
                    if (iter == 5)
                    {
                        WebgenDataManager.SetSurveyAns(11, feedBackOption.FeebBackCommand);
                        WebgenDataManager.SetSurveyAns(6, iter);
                    }
                    else
                    {
                        WebgenDataManager.SetSurveyAns(6, iter);
                    }
                }


            }

            // Unlike Submit, the comment is written here only when it is non-null.
            if (_comments != null)
                WebgenDataManager.SetSurveyAns(7, _comments);

        }
        private void Submit()
        {

            try
            {
                IWindowManager windowManager = new WindowManager();
                // First throws when nothing is selected. Any exception in this block lands in the
                // catch, which shuts the application down.
                var feedBack = _surveyfifthOptions.Where(feedBackOption => feedBackOption.IsSelected).First();
                int iter = _surveyfifthOptions.IndexOf(feedBack) + 1;
                if (iter == 5)
                {
                    WebgenDataManager.SetSurveyAns(11, feedBack.FeebBackCommand);
                    WebgenDataManager.SetSurveyAns(6, iter);
                }
                else
                {
                    WebgenDataManager.SetSurveyAns(6, iter);
                }

                // The comment is stored even when it is still null.
                WebgenDataManager.SetSurveyAns(7, _comments);
                windowManager.ShowWindow(new SurveyLastViewModel());

                // Closes only the first window named "SurveyFifth", then stops searching.
                for (int i = 0; i < Application.Current.Windows.Count; i++)
                {
                    if (Application.Current.Windows[i].Name == "SurveyFifth")
                    {
                        Application.Current.Windows[i].Close();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while submitting ends the whole application.
                Application.Current.Shutdown();
            }
        }
        #endregion
        public static NLog.Logger logger = LogManager.GetCurrentClassLogger();


    }
}
