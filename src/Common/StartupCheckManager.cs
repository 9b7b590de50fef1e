using System;
using System.Linq;
using System.Threading.Tasks;
using BrivoDor.Model;
using NLog;

namespace BrivoDor.Common
{
    /// <summary>
    /// Checks made when the program starts: the options it was started with, and whether a newer
    /// version of the program is published.
    /// </summary>
    internal class StartupCheckManager
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Performs the initial open checks: reads the command-line options into CommandLine.
        /// False when they could not be read.
        /// </summary>
        public bool PerformStartupCheck()
        {
            try
            {
                CommandLine.Parse(Environment.GetCommandLineArgs().Skip(1).ToArray());
                logger.Log(LogLevel.Info, "StartupCheckManager: langId={0}, deviceId={1}, bLaunchFromKarnak={2}, bIsSurveyNoNeeded={3}",
                    CommandLine.langId, CommandLine.deviceId, CommandLine.bLaunchFromKarnak, CommandLine.bIsSurveyNoNeeded);
                return true;
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "StartupCheckManager:PerformStartupCheck {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the published update file names a newer version than this program's
        /// (CheckingForUpdatesModel). Waits for the check; any failure counts as no update.
        /// </summary>
        public bool IsUpdateAvailable()
        {
            // Run off the caller's (UI) thread, whose dispatcher the check's awaits would otherwise
            // need while this thread waits for them.
            return Task.Run(() => new CheckingForUpdatesModel().CheckingForUpdates()).Result;
        }
    }
}
