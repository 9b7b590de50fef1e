/*
 * Runs the second survey page, built like the fourth, with six localized answers. Next is enabled
 * only while one is selected. Next records the selected answers with first argument 2 and any
 * comment with 10. It then opens the third survey page with false and closes its own window named
 * "SurveySecond". Close follows the same path as on the fourth page: close all windows, record
 * answers if an upload check requests it, await the post if needed and shut down. Its recording
 * also calls SetSurveyAns with 3 and with 4, each with -1.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Model;
using NLog;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    [Export(typeof(SurveySecondViewModel))]
    public class SurveySecondViewModel : PropertyChangedBase
    {
        public ICommand CloseCommand { get; set; }
        public static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Created first in the constructor, so CanExecute and both recorders see a non-null list.
        /// </summary>
        private List<FeedBackOption> _surveySecondOptions;
        /// <summary>
        /// Comment text bound through SurveyComments2; stays null until set.
        /// </summary>
        private string survey2_comments;

        public SurveySecondViewModel()
        {
            CreateFeedBackSecondViewOptions();
            CloseCommand = new RelayCommand(param => Close());
            NextCommand = new RelayCommand(param => SetSurveyAns(), param => CanExecute());
            GlobalMethodHandler.TrackScreenDiaplayed("SurveySecondView", null);
        }
        /// <summary>
        /// Declared async void so the command can await the post; exceptions from the post are
        /// caught below.
        /// </summary>
        private async void Close()
        {
            var NeedToCall = GlobalMethodHandler.IsDataUploadRequired();
            var NeedSurveyUploadToPepto = GlobalMethodHandler.IsSurveyUploadToPeptoRequired();
            // Explicit shutdown mode keeps the application alive after every window closes, until
            // Shutdown is called at the end.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            foreach (Window window in Application.Current.Windows)
            {
                window.Close();
            }

            // Answers are recorded before the post so the post can include them.
            if (NeedToCall || NeedSurveyUploadToPepto)
            {
                SetSurveyAnsOnClose();
            }

            if (NeedToCall == true)
            {
                logger.Log(LogLevel.Info, "logging,Survey Data start.");
            }

            if (NeedSurveyUploadToPepto == true)
            {
                // Non-blocking Web call
                logger.Log(LogLevel.Info, "logging,Survey Data to pepto start.");
                try
                {
                    // Shutdown below waits for this post to finish or fail.
                    await WebgenDataManager.PostSurveyToPepto();
                }
                catch (System.Exception ex)
                {
                    // A failed post is only logged and does not prevent shutdown.
                    logger.Log(LogLevel.Error, "logging,Survey Data to pepto failed. " + ex.Message);
                }
            }
            logger.Log(LogLevel.Info, "logging,Survey Data End.");
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Differs from SetSurveyAns by also sending -1 with 3 and 4, and by not navigating.
        /// </summary>
        private void SetSurveyAnsOnClose()
        {
            foreach (FeedBackOption feedBackOption in _surveySecondOptions)
            {
                if (feedBackOption.IsSelected)
                {
                    // The selected option is sent by its position; for example, the fifth option
                    // sends index 4.
                    WebgenDataManager.SetSurveyAns(2, _surveySecondOptions.IndexOf(feedBackOption), 1);
                }
            }
            if (survey2_comments != null)
            {
                WebgenDataManager.SetSurveyAns(10, survey2_comments);
            }
            // These two calls happen only on the Close path, never when Next is used.
            WebgenDataManager.SetSurveyAns(3, -1);
            WebgenDataManager.SetSurveyAns(4, -1);
        }
        private void CreateFeedBackSecondViewOptions()
        {
            _surveySecondOptions = new List<FeedBackOption>
            {
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_6_ANSWER_1"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_6_ANSWER_2"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_6_ANSWER_3"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_6_ANSWER_4"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_6_ANSWER_5"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_6_ANSWER_6"), null, null, null)
            };
            NotifyOfPropertyChange(() => SurveySecondViewOptions);
        }

        public ICollection<FeedBackOption> SurveySecondViewOptions
        {
            get
            {
                return _surveySecondOptions;
            }
        }

        private bool CanExecute()
        {
            // Returns true once any option reports IsSelected, which enables Next.
            var val = _surveySecondOptions?.Where(feedBackOption => feedBackOption.IsSelected).FirstOrDefault();
            if (val != null)
            {
                return true;
            }
            return false;
        }

        public object Message
        {
            get; set;
        }

        public ICommand NextCommand
        {
            get; set;
        }

        private void SetSurveyAns()
        {
            IWindowManager windowManager = new WindowManager();

            foreach (FeedBackOption feedBackOption in _surveySecondOptions)
            {
                if (feedBackOption.IsSelected)
                {
                    WebgenDataManager.SetSurveyAns(2, _surveySecondOptions.IndexOf(feedBackOption), 1);
                }
            }
            if (survey2_comments != null)
            {
                WebgenDataManager.SetSurveyAns(10, survey2_comments);
            }
            // The third page opens before this window is closed.
            windowManager.ShowWindow(new SurveyThirdViewModel(false), null, null);

            // Only the first window named "SurveySecond" is closed, and the loop stops right
            // after.
            int Count = Application.Current.Windows.Count;
            for (var i = 0; i < Count; ++i)
            {
                if (Application.Current.Windows[i].Name == "SurveySecond")
                {
                    Application.Current.Windows[i].Close();
                    break;
                }
            }
        }

        public string SurveyComments2
        {
            get
            {
                return survey2_comments;
            }
            set
            {
                survey2_comments = value;
                NotifyOfPropertyChange(() => SurveyComments2);
            }
        }
    }
}
