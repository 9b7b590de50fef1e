/*
 * Runs the fourth survey page, which shows seven localized answers. Next records the selected
 * answers, opens the fifth survey window and then closes its own window named "SurveyFourth". Next
 * is enabled only while at least one answer is selected. Close closes every window and records the
 * current answers when either upload check requests it. It then awaits the survey post when
 * required, logs the outcome and shuts the application down explicitly. Answers go to
 * WebgenDataManager with first argument 5, and the comment goes with 9.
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
    [Export(typeof(SurveyFourthViewModel))]
    public class SurveyFourthViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Built in the constructor, so it is non-null whenever a command runs.
        /// </summary>
        private List<FeedBackOption> _surveyfourthOptions;
        /// <summary>
        /// Comment text, set through SurveyComments4 or replaced by a selected option's non-null
        /// FeebBackCommand.
        /// </summary>
        private string survey4_comments;
        public ICommand CloseCommand { get; set; }
        public static Logger logger = LogManager.GetCurrentClassLogger();

        public SurveyFourthViewModel()
        {
            CloseCommand = new RelayCommand(param => Close());
            // CanExecute governs whether Next is available; the command is bound to SetSurveyAns.
            NextCommand = new RelayCommand(param => SetSurveyAns(), param => CanExecute());
            CreateFeedBackFourthOptions();
            GlobalMethodHandler.TrackScreenDiaplayed("SurveyFourthView", null);

        }

        /// <summary>
        /// Declared async void so the command can await the post; exceptions from the post are
        /// caught below.
        /// </summary>
        private async void Close()
        {
            var NeedToCall = GlobalMethodHandler.IsDataUploadRequired();
            var NeedSurveyUploadToPepto = GlobalMethodHandler.IsSurveyUploadToPeptoRequired();
            // Explicit shutdown mode is set before the windows close, so closing the last window
            // does not end the application while the post is pending.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            foreach (Window window in Application.Current.Windows)
            {
                window.Close();
            }

            // Answers are recorded only when at least one check is true, and they are recorded
            // before the post is sent.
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
                    // While the post runs, control returns to the dispatcher; Shutdown below runs
                    // only after the post completes or fails.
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
        /// Records answers the same way as SetSurveyAns but neither opens the next page nor closes
        /// a window.
        /// </summary>
        private void SetSurveyAnsOnClose()
        {
            IWindowManager windowManager = new WindowManager();

            foreach (FeedBackOption feedBackOption in _surveyfourthOptions)
            {
                if (feedBackOption.IsSelected)
                {
                    // Each selected option is sent by its list position; for example, the third
                    // option sends index 2.
                    WebgenDataManager.SetSurveyAns(5, _surveyfourthOptions.IndexOf(feedBackOption), 1);
                    if (feedBackOption.FeebBackCommand != null)
                    {
                        survey4_comments = feedBackOption.FeebBackCommand;
                    }
                }
            }
            // A null comment means no call with 9 is made.
            if (survey4_comments != null)
            {
                WebgenDataManager.SetSurveyAns(9, survey4_comments);
            }
        }
        private void CreateFeedBackFourthOptions()
        {
            _surveyfourthOptions = new List<FeedBackOption>
            {
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_1"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_3"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_4"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_5"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_6"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_7"), null, null, null),
                new FeedBackOption(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_8"), null, null, null)
            };

            NotifyOfPropertyChange(() => SurveyFourthViewOptions);
        }

        public ICollection<FeedBackOption> SurveyFourthViewOptions
        {
            get
            {
                return _surveyfourthOptions;
            }
        }

        private bool CanExecute()
        {
            // Any option with IsSelected true enables Next; a null list makes ?. yield null, which
            // returns false.
            var val = _surveyfourthOptions?.Where(feedBackOption => feedBackOption.IsSelected).FirstOrDefault();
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

            foreach (FeedBackOption feedBackOption in _surveyfourthOptions)
            {
                if (feedBackOption.IsSelected)
                {
                    WebgenDataManager.SetSurveyAns(5, _surveyfourthOptions.IndexOf(feedBackOption), 1);
                    if (feedBackOption.FeebBackCommand != null)
                    {
                        survey4_comments = feedBackOption.FeebBackCommand;
                    }
                }
            }
            if (survey4_comments != null)
            {
                WebgenDataManager.SetSurveyAns(9, survey4_comments);
            }
            // The fifth page opens before this window closes, so a window stays open through the
            // swap.
            windowManager.ShowWindow(new SurveyFifthViewModel(), null, null);

            // The loop breaks right after the close, so it never indexes the window collection
            // after it may have changed.
            int Count = Application.Current.Windows.Count;
            for (var i = 0; i < Count; ++i)
            {
                if (Application.Current.Windows[i].Name == "SurveyFourth")
                {
                    Application.Current.Windows[i].Close();
                    break;
                }
            }
        }

        public string SurveyComments4
        {
            get
            {
                return survey4_comments;
            }
            set
            {
                survey4_comments = value;
                NotifyOfPropertyChange(() => SurveyComments4);
            }
        }

    }
}
