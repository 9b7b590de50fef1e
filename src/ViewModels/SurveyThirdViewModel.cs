/*
 * Third survey step: two rating controls, question 3 (default 7) and question 4 (default 3). Next
 * stores them as answers 3 and 4, mirrored to 10 minus the value for three specific UI culture
 * LCIDs. It then opens the fifth step when the skip flag from step one is set, or the fourth step
 * otherwise, and closes the window named "SurveyThird". Close shuts every window and stores the
 * ratings when an upload flag is set. It then posts to pepto if required and shuts down
 * explicitly.
 */
using System;
using System.Composition;
using System.Windows;
using System.Windows.Input;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Views;
using BrivoDor.Model;
using Caliburn.Micro;
using System.Globalization;
using System.Threading;
using NLog;
using HPDiagnosticCoreLib;
using System.Runtime.CompilerServices;

namespace BrivoDor.ViewModels
{
    [Export(typeof(SurveyThirdViewModel))]
    public class SurveyThirdViewModel : PropertyChangedBase
    {
        #region Fields
        /// <summary>
        /// A static field is set once, when the type is first used, so later changes to the
        /// thread's UI culture are not picked up.
        /// </summary>
        static CultureInfo currentculture = Thread.CurrentThread.CurrentUICulture;
        /// <summary>
        /// Each instance copies the LCID from the culture captured at type initialization.
        /// </summary>
        int LCID = currentculture.LCID;
        IDevice _selectedDevice;
        /// <summary>
        /// Comes from the constructor argument and decides whether Next opens the fifth or the
        /// fourth step.
        /// </summary>
        bool _skipSecondandForthSurveyDialogs = false;
        #endregion
        #region Ctor
        public ICommand CloseCommand { get; set; }
        public SurveyThirdViewModel(bool skipSecondandForthSurveyDialogs)
        {
            // Next has no CanExecute predicate, so it is always enabled. Both ratings start with
            // default values.
            NextCommand = new RelayCommand(param => SetSurveyAns());
            CloseCommand = new RelayCommand(param => Close());
            CreateFeedBackThirdViewOptions();
            _skipSecondandForthSurveyDialogs = skipSecondandForthSurveyDialogs;
            // Copies the device currently held by the SelectedDeviceManager singleton for binding.
            SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            GlobalMethodHandler.TrackScreenDiaplayed("SurveyThirdView");
        }
        #endregion

        #region Properties

        public ICommand NextCommand { get; set; }
        public IDevice SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }
        #endregion
        public object Message { get; set; }
        public static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        public FeedBackRating DifficultyLevel { get; set; }
        public FeedBackRating UserExperience { get; set; }

        private async void Close()
        {
            bool surveyDataBool = GlobalMethodHandler.IsDataUploadRequired();
            bool survyResultsBool = GlobalMethodHandler.IsSurveyUploadToPeptoRequired();
            // Explicit shutdown lets the awaited upload run after every window is closed. Shutdown
            // at the end stops the process.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            foreach (Window window in Application.Current.Windows)
            {
                window.Close();
            }
            // The ratings are stored only when an upload flag is set.
            if (surveyDataBool || survyResultsBool)
            {
                SetSurveyAnsOnClose();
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
                    // A failed upload is logged, and shutdown still follows.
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

        private void SetSurveyAnsOnClose()
        {
            // For the three listed LCIDs the stored value is mirrored. For example, a difficulty
            // of 7 is stored as 10 - 7 = 3.
            if ((LCID == 1025) || (LCID == 1037) || (LCID == 5121))
            {
                WebgenDataManager.SetSurveyAns(3, (10 - DifficultyLevel.RateValue));
                WebgenDataManager.SetSurveyAns(4, (10 - UserExperience.RateValue));
            }
            else
            {
                WebgenDataManager.SetSurveyAns(3, DifficultyLevel.RateValue);
                WebgenDataManager.SetSurveyAns(4, UserExperience.RateValue);
            }

        }
       
        #region Private Methods
        private void CreateFeedBackThirdViewOptions()
        {

            // The difficulty rating starts at 7, which is what gets stored if the user never moves
            // it.
            DifficultyLevel = new FeedBackRating
            {
                TitleText = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_3"),
                HeaderLeft = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_3_ANSWER_1"),
                HeaderCenter = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_3_ANSWER_2"),
                HeaderRight = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_3_ANSWER_3"),
                RateValue = 7
            };
            NotifyOfPropertyChange(() => DifficultyLevel);

            // The experience rating starts at 3.
            UserExperience = new FeedBackRating
            {
                TitleText = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_4"),
                HeaderLeft = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_4_ANSWER_1"),
                HeaderCenter = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_4_ANSWER_2"),
                HeaderRight = GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_4_ANSWER_3"),
                RateValue = 3
            };
            NotifyOfPropertyChange(() => UserExperience);
        }

        private void SetSurveyAns()
        {
            // The same mirroring as in SetSurveyAnsOnClose. For example, an experience value of 3
            // is stored as 7 under those LCIDs.
            if ((LCID == 1025) || (LCID == 1037) || (LCID == 5121))
            {
                WebgenDataManager.SetSurveyAns(3, (10 - DifficultyLevel.RateValue));
                WebgenDataManager.SetSurveyAns(4, (10 - UserExperience.RateValue));
            }
            else
            {
                WebgenDataManager.SetSurveyAns(3, DifficultyLevel.RateValue);
                WebgenDataManager.SetSurveyAns(4, UserExperience.RateValue);
            }

            IWindowManager manager = new WindowManager();
            // When step one's fourth option set the flag, the fourth step is skipped and the fifth
            // is opened.
            if (_skipSecondandForthSurveyDialogs)
            {
                manager.ShowWindow(new SurveyFifthViewModel());
            }
            else
            {
                manager.ShowWindow(new SurveyFourthViewModel());
            }
            // The count is read once, and the loop breaks after closing the first "SurveyThird"
            // window.
            int windowsCount = Application.Current.Windows.Count;
            for (int i = 0; i < windowsCount; i++)
            {
                if (Application.Current.Windows[i].Name == "SurveyThird")
                {
                    Application.Current.Windows[i].Close();
                    break;
                }
            }
        }
        #endregion
    }
}
