using System;
using System.Linq;
using System.Threading.Tasks;
using BrivoDor.Model;
using Microsoft.Win32;
using NLog;
using Pdsmq;

namespace BrivoDor.Common
{
    /// <summary>
    /// Checks made when the program starts: the options it was started with, the user's data
    /// consent, and whether a newer version of the program is published.
    /// </summary>
    internal class StartupCheckManager
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Performs the initial open checks: reads the command-line options into CommandLine and
        /// the stored data consent (registry value AllowDataUpload: 1 all data, 2 usage data only,
        /// 0 none) into GlobalDataHandler.AllowDataUpload, then starts the telemetry with it.
        /// False on the first run, when no consent is stored yet and the consent screen is due.
        /// </summary>
        public bool PerformStartupCheck()
        {
            try
            {
                CommandLine.Parse(Environment.GetCommandLineArgs().Skip(1).ToArray());
                logger.Log(LogLevel.Info, "StartupCheckManager: langId={0}, deviceId={1}, bLaunchFromKarnak={2}, bIsSurveyNoNeeded={3}",
                    CommandLine.langId, CommandLine.deviceId, CommandLine.bLaunchFromKarnak, CommandLine.bIsSurveyNoNeeded);
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "StartupCheckManager:PerformStartupCheck {0}", e.Message);
            }

            object setting = GlobalMethodHandler.GetRegValue(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS);
            int userSetting = (setting != null) ? int.Parse(setting.ToString()) : 0;
            GlobalDataHandler.AllowDataUpload = (userSetting == 1 || userSetting == 2);
            logger.Log(LogLevel.Info, "StartupCheckManager: AllowDataUpload={0} (stored: {1})", GlobalDataHandler.AllowDataUpload, setting);

            DataUploader.Instance.InitializePepto(Api.WhyType.Unspecified, Api.HowType.Unspecified);
            return setting != null;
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
