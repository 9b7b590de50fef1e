using BrivoDor.Common;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// Opens the help hub page of a page type in the browser.
    /// </summary>
    class HPUberHubLinks
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Opens the hub page of the page type (one of Constants.HP_PageType_*) in the language and
        /// country in use; without an internet connection a message is shown instead.
        /// </summary>
        public void InvokeHubLinks(string pageType)
        {
            string hubLink = string.Format(Constants.HP_HUB_LINK, pageType, GlobalDataHandler.LanguageCode, GlobalDataHandler.CountryCode);
            logger.Log(LogLevel.Info, "Logging InvokeHubLinks, hubLink = {0}", hubLink);
            new TroubleshootManager().InvokeHubLink(hubLink);
        }
    }
}
