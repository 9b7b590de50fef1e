using NLog;

namespace BrivoDor.Common
{
    /// <summary>
    /// Actions of the hidden test menu (Ctrl+Shift+click on the printer list): they point the
    /// program at local, test or staging sources for the rest of the run.
    /// </summary>
    internal class SecretMenu
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The update check reads the version file from the local disk (HPPSDR_LOCAL_XML_PATH).
        /// </summary>
        public void OnSecretmenuLocalPatching()
        {
            Constants.HPPSDR_UPDATE_LINK = Constants.HPPSDR_LOCAL_XML_PATH;
            logger.Log(LogLevel.Info, "SecretMenu: update version file from {0}", Constants.HPPSDR_UPDATE_LINK);
        }

        /// <summary>
        /// Software solutions are queried from the staging server.
        /// </summary>
        public void OnSecretmenuUsestagingserver()
        {
            Constants.SWLS_PRODUCTION_URL = Constants.SWLS_STAGING_URL;
            logger.Log(LogLevel.Info, "SecretMenu: software solutions from {0}", Constants.SWLS_PRODUCTION_URL);
        }

        /// <summary>
        /// The update check and the update download use the test location.
        /// </summary>
        public void OnSecretmenuTestupdate()
        {
            GlobalDataHandler.bTestFtpXML = true;
            Constants.HPPSDR_UPDATE_LINK = Constants.HPPSDR_TEST_UPDATE_LINK;
            logger.Log(LogLevel.Info, "SecretMenu: update version file from {0}", Constants.HPPSDR_UPDATE_LINK);
        }

        /// <summary>
        /// The software fix list is read from the local disk.
        /// </summary>
        public void OnSecretmenuTestOthers()
        {
            GlobalDataHandler.bTestOthers = true;
            logger.Log(LogLevel.Info, "SecretMenu: local software fix list");
        }
    }
}
