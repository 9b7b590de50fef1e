/*
 * Builds support-page links for the selected device and resolves them through a web service that
 * answers with JSON. Each instance reads the selected device once and fills a PID-keyed table of
 * replacement names in its constructor, and the name methods read both. With no device chosen,
 * GetSFSUrlWhenNoProductSelected builds a query, fetches it with ReadResponseFromUri and extracts
 * the solution link with ParseFirmWareUpdateStatus. It falls back to a country support page when
 * that yields nothing usable. The diagnostic core object used for the trust check is static, so
 * all instances share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrivoDor.Common;
using HPDiagnosticCoreLib;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
namespace BrivoDor.Model
{
    partial class SFSUrlHelper
    {
        /// <summary>
        /// Read once at construction; later calls use this reference rather than asking the manager
        /// again.
        /// </summary>
        IDevice SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice; 
        private Dictionary<string, string> _DeviceNameDictionary;
        private static IHardwareDiagnosticCore hardwareDiagnosticCore;
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public SFSUrlHelper()
        {
             DeviceNameExceptionMap();
        }


        /// <summary>
        /// Fills strProductDerivative by fallback. For a network device the product number is tried
        /// first and kept only when it is 6 to 10 characters long; otherwise the device model name
        /// is used, then the SWLS model name, then the model name, each only if the one before is
        /// empty. Example: product number "CZ160" has 5 characters, so the device model name
        /// replaces it. Without bNetwork the caller's own value goes through the same length test.
        /// </summary>
        public void GetProductDerivative(ref string strProductDerivative, bool bNetwork)
        {
            
            if (bNetwork)
            {
                strProductDerivative = SelectedDevice.ProductNumber;
            }
            if (string.IsNullOrEmpty(strProductDerivative) || strProductDerivative.Length > 10 || strProductDerivative.Length < 6)
            {
                bNetwork = false;

                strProductDerivative = SelectedDevice.DeviceModelName;

            }
            if (string.IsNullOrEmpty(strProductDerivative))
            {

                strProductDerivative = SelectedDevice.SWLSModelName;
            }
            if (string.IsNullOrEmpty(strProductDerivative))
            {

                strProductDerivative = SelectedDevice.ModelName;
            }
        }

         /// <summary>
        /// "Device name Fix for IUW-318 :
        ///Here the device name based on PID has to be passed for SFS URL"
        /// </summary>
        public string GetDeviceNameFromExceptionMap()
        {
            string strDeviceName = string.Empty;
            string strPID = SelectedDevice.PID;
            string strFinalDeviceName = string.Empty;
            // Keys are stored upper-case and the dictionary compares exactly, so the PID is
            // upper-cased before lookup; an unknown PID yields an empty string.
            if (string.Empty != strPID)
            {
                strPID = strPID.ToUpper();
                if (_DeviceNameDictionary.ContainsKey(strPID))
                {
                    strDeviceName = _DeviceNameDictionary[strPID];
                }
            }
            return strDeviceName;
            
        }
        
        /// <summary>
        /// Map for devices , which causes issue during the activating SFS url.
        /// </summary>
        public void DeviceNameExceptionMap()
        {
            // A new dictionary is built on each call, so calling this again resets the table
            // instead of failing on duplicate keys.
            _DeviceNameDictionary = new Dictionary<string, string>();
            _DeviceNameDictionary.Add("4D11", "IXVEVO PSC 1410 All-in-One Printer");
            _DeviceNameDictionary.Add("5911", "IXVEVO Photosmart C6150 All-in-One Printer");
        }

        /// <summary>
        /// Get SFS URL When no Product is Selected:
        /// </summary>
        public string GetSFSUrlWhenNoProductSelected(string strLang, string strCountry, string strOSName, string strPSDrIssue, string strPSdrSubIssue,string strPSDrVersion)
        {
            string sfsUrl = string.Empty;
            StringBuilder combineParams = new StringBuilder();
            // The query has no scheme here; GetGenealSFSURL prefixes one, so https can be tried
            // first and http second with the same text.
            combineParams.AppendFormat("vendor.example/embed/sfs/docl?client=PSD-01&productNumber=CZ160A&lc={0}&cc={1}&PSdrOS={2}&PSdrVersion={3}&PSdrIssue={4}", strLang, strCountry, strOSName,strPSDrVersion, strPSDrIssue);

            if (!string.IsNullOrEmpty(strPSdrSubIssue))
            {
                combineParams.AppendFormat("&PSdrSubIssue={0}", strPSdrSubIssue);
            }
            combineParams.Append("&trgt=ts");

            string sGeneratedSFSURL = GetGenealSFSURL(combineParams, "https://");

            if (sGeneratedSFSURL == string.Empty)
            {
                sGeneratedSFSURL = GetGenealSFSURL(combineParams, "http://");
            }

            bool bInvokeCountryLink = true;
            if (!string.IsNullOrEmpty(sGeneratedSFSURL))
            {
                // A link pointing at this host is discarded, so the country support page below is
                // used instead.
                if (sGeneratedSFSURL.Contains("http://h20180.www2.vendor.example") || sGeneratedSFSURL.Contains("https://h20180.www2.vendor.example"))
                {
                    sGeneratedSFSURL = string.Empty;
                }
                else
                {
                   
                    bInvokeCountryLink = false;
                    sfsUrl = sGeneratedSFSURL;
                }
            }

            if (bInvokeCountryLink)
            {
                StringBuilder strBCountryLink = new StringBuilder();
                // Both Chinese variants collapse to "zh" in the page path, compared without regard
                // to case; e.g. country "tw" with "zh-hant" gives tw/zh.
                if ((0 == string.Compare(strLang, "zh-hant", true)) ||
                    (0 == string.Compare(strLang, "zh-hans", true)))
                {
                    strLang = "zh";
                }
                strBCountryLink.AppendFormat("https://www8.vendor.example/{0}/{1}/support.html", strCountry, strLang);
                sfsUrl = strBCountryLink.ToString();
            }
            return sfsUrl;
        }

        /// <summary>
        /// Queries the support link service at scheme + query and returns the solution link of its
        /// answer; empty when there is none.
        /// </summary>
        private string GetGenealSFSURL(StringBuilder query, string scheme)
        {
            string sUriResponse = string.Empty;
            string sSFSUrl = string.Empty;
            // Parsing runs only when the fetch returned a non-empty body; its Boolean result can
            // be ignored because sSFSUrl stays empty unless a usable link was found.
            if (ReadResponseFromUri(scheme + query, ref sUriResponse))
            {
                ParseFirmWareUpdateStatus(sUriResponse, ref sSFSUrl);
            }
            return sSFSUrl;
        }

        /// <summary>
        /// Performs a GET on the path-encoded address and returns true only when the body is
        /// non-empty; it is decoded as UTF-8 unless a byte-order mark says otherwise. A
        /// WebException, such as an error status or an unreachable host, yields false with
        /// sUriResponse unchanged; exceptions from WebRequest.Create occur before the try block and
        /// reach the caller.
        /// </summary>
        public bool ReadResponseFromUri(string csUri, ref string sUriResponse)
        {
            bool bSuccess = false;
            Encoding encoding = Encoding.GetEncoding("utf-8");
            csUri = HttpUtility.UrlPathEncode(csUri);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(csUri);
            HttpWebResponse response = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), encoding, true);
                sUriResponse = streamReader.ReadToEnd();
                if (false == string.IsNullOrEmpty(sUriResponse))
                {
                    bSuccess = true;
                }
            }

            catch (System.Net.WebException excep)
            {
                string sExceptionMsg = excep.Message;
            }

            finally
            {
                if (null != response)
                {
                    response.Close();
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Parses the JSON response for the firmware update solution type and URI.
        /// </summary>
        public bool ParseFirmWareUpdateStatus(string sUriResponse, ref string sFWSolutionUri)
        {
            bool bSuccess = false;
            string sSolutionType = string.Empty;
            string sUri = string.Empty;
            try 
            {
                string strJsonPath = "Newtonsoft.Json.dll";
                // The diagnostic core object is built on the first call and reused afterwards.
                // Parsing proceeds only when it reports the JSON library file as trusted;
                // otherwise the method returns false.
                if (null == hardwareDiagnosticCore)
                {
                    hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();
                }
                bool bNewton = hardwareDiagnosticCore.IsBinaryTrusted(strJsonPath);
                if (bNewton)
                {
                    logger.Log(NLog.LogLevel.Info, "Newtonsoft is trusted");
                    // The response must be a JSON array; any other body throws and the catch
                    // returns false. Each element's SolutionType and Uri overwrite earlier ones,
                    // so the last element carrying each property decides the result.
                    JArray jarray = JArray.Parse(sUriResponse);
                    foreach (var prop in jarray.Children())
                    {
                        var props = prop.Children<JProperty>();
                        var solutiontype = props.FirstOrDefault(x => x.Name == "SolutionType");
                        var uri = props.FirstOrDefault(x => x.Name == "Uri");
                        if (null != solutiontype)
                        {
                            sSolutionType = (string)solutiontype.Value;
                        }

                        if (null != uri)
                        {
                            sUri = (string)uri.Value;
                        }
                    }

                    // Success needs a solution type free of both no-result markers, with a missing
                    // type counting as acceptable, plus an absolute http or https address. For
                    // example, SolutionType "NoProductFound" fails even with a valid Uri. On
                    // failure sFWSolutionUri keeps whatever the caller passed in.
                    if ((!sSolutionType.Contains("NoSolutionFound")) && (!sSolutionType.Contains("NoProductFound")))
                    {
                        if (false == string.IsNullOrEmpty(sUri) && IsWebUri(sUri))
                        {
                            sUri = HttpUtility.UrlPathEncode(sUri);

                            sFWSolutionUri = sUri;
                            bSuccess = true;
                        }
                    }

                }
                else
                {
                    logger.Log(NLog.LogLevel.Info, "Newtonsoft is not trusted");
                }

            }

            catch (System.Exception ex)
            {
                string sExceptionMsg = ex.Message;
                bSuccess = false;
                return bSuccess;
            }

            return bSuccess;
        }

        /// <summary>
        /// Rejects relative paths and schemes other than http and https, such as file or mailto,
        /// before a link is handed on.
        /// </summary>
        private static bool IsWebUri(string sUri)
        {
            Uri parsedUri;
            return Uri.TryCreate(sUri, UriKind.Absolute, out parsedUri)
                && (parsedUri.Scheme == Uri.UriSchemeHttp || parsedUri.Scheme == Uri.UriSchemeHttps);
        }
    }


}
