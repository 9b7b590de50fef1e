using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using BrivoDor.Common;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// Reads values from the program's XML files.
    /// </summary>
    class XMLHandler
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Version published in an update file (path or URL): the text of its first Version
        /// element, empty when it has none.
        /// </summary>
        public string XMLParsing(string xmlPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            XmlNode version = doc.GetElementsByTagName("Version").Item(0);
            return version == null ? string.Empty : version.InnerText.Trim();
        }

        /// <summary>
        /// Language id (LCID) of the user interface, as text.
        /// </summary>
        public string GetLangId()
        {
            return GlobalMethodHandler.GetLangId().ToString();
        }

        /// <summary>
        /// Reads the firmware-upgrade settings file (path or URL) into the lists of printers whose
        /// firmware is upgraded by hand: the texts of its ProductFamily, ProductNumber and ProductID
        /// elements. When the file cannot be read the lists stay empty.
        /// </summary>
        public void GetFWUpgradeList(string xmlPath)
        {
            GlobalDataHandler.manualFWUpgradeProductFamilyList = new List<string>();
            GlobalDataHandler.manualFWUpgradeProductNumberList = new List<string>();
            GlobalDataHandler.manualFWUpgradeProductIDList = new List<string>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlPath);
                GlobalDataHandler.manualFWUpgradeProductFamilyList.AddRange(GetTexts(doc, "ProductFamily"));
                GlobalDataHandler.manualFWUpgradeProductNumberList.AddRange(GetTexts(doc, "ProductNumber"));
                GlobalDataHandler.manualFWUpgradeProductIDList.AddRange(GetTexts(doc, "ProductID"));
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "XMLHandler:GetFWUpgradeList {0}: {1}", xmlPath, e.Message);
            }
        }

        private static IEnumerable<string> GetTexts(XmlDocument doc, string elementName)
        {
            return doc.GetElementsByTagName(elementName).Cast<XmlNode>()
                .Select(node => node.InnerText.Trim()).Where(text => text.Length > 0);
        }

        /// <summary>
        /// Language code of a language id (LCID), in the form the vendor's web pages use: the two-letter
        /// code ("en", "de"), and for Chinese the script ("zh-hans", "zh-hant").
        /// </summary>
        public string GetLangCode(int lcid)
        {
            CultureInfo culture = new CultureInfo(lcid);
            string language = culture.TwoLetterISOLanguageName;
            if (language == "zh")
            {
                string name = culture.Name.ToLowerInvariant();
                bool traditional = name.Contains("hant") || name.EndsWith("-tw") || name.EndsWith("-hk") || name.EndsWith("-mo");
                return traditional ? "zh-hant" : "zh-hans";
            }
            return language;
        }
    }
}
