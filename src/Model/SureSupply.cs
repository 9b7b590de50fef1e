using System;
using BrivoDor.Common;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// Opens the vendor's supplies store (SureSupply) at the supplies of a printer model, a cartridge or a
    /// selectability number, in the language and country in use.
    /// </summary>
    internal class SureSupply
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Opens the store's search for the value that goes with the search type: the model for a printer
        /// model or name, else the cartridge or selectability number.
        /// </summary>
        public void InvokeSureSupplyURL(SURE_SUPPLY_SEARCH_TYPE searchType, string model, string cartridge, string selectability)
        {
            string searchValue = model;
            if (searchType == SURE_SUPPLY_SEARCH_TYPE.PRINTER_CATRIDGE)
            {
                searchValue = cartridge;
            }
            else if (searchType == SURE_SUPPLY_SEARCH_TYPE.PRINTER_SELECTABILITY_NUMBER)
            {
                searchValue = selectability;
            }
            string url = string.Format("{0}?searchType={1}&searchValue={2}&lc={3}&cc={4}", Constants.HP_SURE_SUPPLY_URL, searchType,
                Uri.EscapeDataString(searchValue ?? string.Empty), GlobalDataHandler.LanguageCode, GlobalDataHandler.CountryCode);
            logger.Log(LogLevel.Info, "Invoking SureSupply URL ={0}", url);
            GlobalMethodHandler.StartInBrowser(url);
        }
    }
}
