using System.Globalization;
using System.Xml;
using BrivoDor.Common;

namespace BrivoDor.Model
{
    /// <summary>
    /// Reads values from the program's XML files.
    /// </summary>
    class XMLHandler
    {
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
