using System.Configuration;
using BrivoDor.Common.Contracts;

namespace BrivoDor.Common
{
    /// <summary>
    /// Reads the program's application settings (appSettings of the .config file).
    /// </summary>
    public class ConfigManager : IConfigManager
    {
        /// <summary>
        /// Value of the setting, or null when it is not set.
        /// </summary>
        public string GetSetting(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }
    }
}
