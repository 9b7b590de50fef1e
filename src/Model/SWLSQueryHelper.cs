/*
 * Assembles software-listing query URLs from constants, device identifiers and the running Windows
 * version. GetOSName supplies the OS part to both URL builders, and GetModelNameForSWLSQuery picks
 * and prefixes a model name that a caller can pass to GetSWLSURL.
 */
using System;
using System.Linq;
using System.Text;
using BrivoDor.Common;

namespace BrivoDor.Model
{
    /// <summary>
    /// To construct the SWLS URL
    /// </summary>
    class SWLSQueryHelper
    {
        /// <summary>
        /// Get the OS name
        /// </summary>
        public string GetOSName()
        {
            StringBuilder strOSVersionString = new StringBuilder();
            SystemInfo systemInfo = new SystemInfo();
            string osVersionString = systemInfo.OsVersionString;

            // Only version strings containing "Windows NT" produce a value, e.g. major 10 and
            // minor 0 give "Windows NT 10.0"; any other platform gives an empty OS parameter.
            if (-1 != osVersionString.IndexOf("Windows NT"))
            {

                int osVersionMajor = systemInfo.OsVersionVersionMajor;
                int osVersionMinor = systemInfo.OsVersionVersionMinor;

                strOSVersionString.Append("Windows NT ");
                strOSVersionString.AppendFormat("{0}.{1}", osVersionMajor, osVersionMinor);
            }

            return strOSVersionString.ToString();
        }

        /// <summary>
        ///  Get SWLS URL
        /// </summary>
        public string GetSWLSURL(string pID, String productNumber, string modelName)
        {
            StringBuilder strBuildUrl = new StringBuilder();
            // A non-empty PID gets the hex prefix, so "1A2B" is sent as "0x1A2B"; an empty PID is
            // sent empty.
            if (String.Empty != pID)
            {
                string prefix = "0x";
                pID = pID.Insert(0, prefix);
            }

            strBuildUrl.Append(Constants.SWLS_PRODUCTION_URL);
            // No value is escaped here, so spaces in a model name reach the URL as they are.
            strBuildUrl.AppendFormat("&Pid={0}&ProductNumber={1}&ModelName={2}&OS={3}",
                                      pID,
                                      productNumber,
                                      modelName,
                                      GetOSName());
            return strBuildUrl.ToString();
        }

        /// <summary>
        /// This function is to get the modelName from the property of selectdeviceObject
        /// </summary>
        public string GetModelNameForSWLSQuery(string deviceModelName, string modelName, string friendlyName)
        {
            string strModelName;
            // The first non-empty of device model name, model name and friendly name is used; the
            // friendly name is taken even when it is empty.
            if (deviceModelName != String.Empty)
            {
                strModelName = deviceModelName;
            }
            else if (modelName != String.Empty)
            {
                strModelName = modelName;
            }
            else
            {
                strModelName = friendlyName;
            }

            // The prefix is added only when the name does not already contain it. No separator is
            // added, so "PSC 1410" becomes "IXVEVOPSC 1410".
            if (-1 == strModelName.IndexOf("IXVEVO", 0))
            {
                strModelName = strModelName.Insert(0, "IXVEVO");
            }

            return strModelName;
        }

        /// <summary>
        /// Forming HPU SWLS Url
        /// </summary>
        public string GetHpuSWLSUrl()
        {
            StringBuilder strBuildUrl = new StringBuilder();
            
            // The product number is fixed; language and country come from global settings without
            // case changes, unlike the lower-cased country used for support links.
            string productNumber = Constants.HPU_PRODUCT_NUMBER;
            string languageCode = GlobalDataHandler.LanguageCode;
            string countryCode = GlobalDataHandler.CountryCode;
            string osName = GetOSName();

            strBuildUrl.Append(Constants.SWLS_HPU_URL);

            strBuildUrl.AppendFormat("&ProductNumber={0}&OS={1}&lc={2}&cc={3}",
                                      productNumber,
                                      osName,
                                      languageCode,
                                      countryCode);
            return strBuildUrl.ToString();

        }

    }
}
