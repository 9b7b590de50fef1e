using System;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// The router's MAC-address filter, through the device library: whether it can keep a printer off
    /// the network, and adding a printer's MAC address to its allowed list.
    /// </summary>
    public class MACFilterManager
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IMACFilteringInfo _macFilteringInfo = DignosticCoreClient.Instance.MACFilteringInfo;

        /// <summary>
        /// Whether the router lets in only the devices on its MAC-address list, so a printer not on it is blocked.
        /// </summary>
        public bool IsBlockedByMacFilteringInRouter()
        {
            bool blocked = _macFilteringInfo.IsMACFilteringEnabled();
            logger.Log(LogLevel.Info, "MAC filtering in router: {0}", blocked);
            return blocked;
        }

        /// <summary>
        /// Adds the MAC address to the router's allowed list; false when the router does not take it.
        /// </summary>
        public bool AddMACFiltertoList(string macAddress)
        {
            try
            {
                _macFilteringInfo.AddMACAddress(macAddress);
                return true;
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Adding MAC address {0} to the router failed: {1}", macAddress, ex.Message);
                return false;
            }
        }
    }
}
