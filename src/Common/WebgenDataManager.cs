using System.Collections.Generic;
using System.Threading.Tasks;
using BrivoDor.Model;
using NLog;

namespace BrivoDor.Common
{
    /// <summary>
    /// Collects the exit survey's answers, one entry per question number ("q1", "q2", ...), and
    /// posts them as one submitted form through DataUploader.TrackSurvey.
    /// </summary>
    internal static class WebgenDataManager
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private static readonly Dictionary<string, string> _surveyAnswers = new Dictionary<string, string>();

        /// <summary>
        /// Stores the answer to a question: a chosen option or a rating; -1 when not answered.
        /// </summary>
        public static void SetSurveyAns(int question, int answer)
        {
            SetSurveyAns(question, answer.ToString());
        }

        /// <summary>
        /// Adds an option chosen (selected 1) to a question where several may be chosen; the
        /// options are kept comma-separated in the order given, e.g. "0,2".
        /// </summary>
        public static void SetSurveyAns(int question, int option, int selected)
        {
            lock (_surveyAnswers)
            {
                string key = "q" + question;
                if (selected == 1)
                {
                    _surveyAnswers[key] = _surveyAnswers.ContainsKey(key) ? _surveyAnswers[key] + "," + option : option.ToString();
                }
            }
        }

        /// <summary>
        /// Stores a text answer (a comment).
        /// </summary>
        public static void SetSurveyAns(int question, string text)
        {
            lock (_surveyAnswers)
            {
                _surveyAnswers["q" + question] = text;
            }
        }

        /// <summary>
        /// Posts the answers given so far as the survey form and forgets them.
        /// </summary>
        public static async Task PostSurveyToPepto()
        {
            Dictionary<string, string> answers;
            lock (_surveyAnswers)
            {
                answers = new Dictionary<string, string>(_surveyAnswers);
                _surveyAnswers.Clear();
            }
            logger.Log(LogLevel.Info, "WebgenDataManager: posting {0} survey answers", answers.Count);
            await DataUploader.Instance.TrackSurvey(PSDr.DataCatagories.CSCR, PSDr.Labels.PSDr, "survey", Constants.PSDr_ver_1_0, answers);
        }
    }
}
