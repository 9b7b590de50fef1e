/*
 * Builds a GET request from a fixed service address plus optional query fields, fetches the
 * response text, and pulls a value out of a JSON array in that text. GetSLC drives the flow:
 * CreateQueryParameterString builds the query from the current QueryParameters,
 * ReadResponseFromUri downloads the body, and ParseSLCValueFromResponce extracts and joins the
 * values. SetQueryParameters must be called before GetSLC for any field to appear, since the
 * constructor starts with an empty parameter object. A shared static diagnostic-core object is
 * created on first parse and reused by every instance.
 */
using NLog;
using System.Net;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;

namespace BrivoDor.Model
{
    class IOGProxy
    {
        /// <summary>
        /// Holds the base address ending in '?', so the query string can be appended directly.
        /// </summary>
        StringBuilder _strUrl;
        IOGQueryParameters QueryParameters;

        public IOGProxy()
        {
            _strUrl = new StringBuilder();
            _strUrl.Append("https://diagnostics.example/ediags/IogProxy/CQS?");
            QueryParameters = new IOGQueryParameters();
        }

        static HPDiagnosticCoreLib.IHardwareDiagnosticCore hardwareDiagnosticCore = null;
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Adds only non-empty fields, in fixed order. For example, with serviceId "7" and cc "us"
        /// set, the result is "serviceId=7&amp;cc=us".
        /// </summary>
        private string CreateQueryParameterString()
        {
            StringBuilder queryParam = new StringBuilder();

            // Only serviceId has no leading '&' because it follows the '?' directly; if serviceId
            // is empty, the string begins with '&'.
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strServiceID) ? string.Empty : "serviceId=" + QueryParameters.strServiceID);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strCMAV) ? string.Empty : "&cmav=" + QueryParameters.strCMAV);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strCHMAV) ? string.Empty : "&chmav=" + QueryParameters.strCHMAV);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strMASL) ? string.Empty : "&masl=" + QueryParameters.strMASL);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strSerialNo) ? string.Empty : "&serialnumber=" + QueryParameters.strSerialNo);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strWarranty) ? string.Empty : "&ws=" + QueryParameters.strWarranty);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strProductNo) ? string.Empty : "&productNumber=" + QueryParameters.strProductNo);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strProductNameOID) ? string.Empty : "&productNameOid=" + QueryParameters.strProductNameOID);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strProductName) ? string.Empty : "&productName=" + QueryParameters.strProductName);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strProductLine) ? string.Empty : "&productLine=" + QueryParameters.strProductLine);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strCC) ? string.Empty : "&cc=" + QueryParameters.strCC);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strLC) ? string.Empty : "&lc=" + QueryParameters.strLC);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strClient) ? string.Empty : "&client=" + QueryParameters.strClient);
            queryParam.Append(string.IsNullOrEmpty(QueryParameters.strCountryAndRegionName) ? string.Empty : "&countryAndRegionName=" + QueryParameters.strCountryAndRegionName);

            return queryParam.ToString();
        }

        /// <summary>
        /// Returns true only when the request succeeds and the body is non-empty; a WebException
        /// makes it return false.
        /// </summary>
        private bool ReadResponseFromUri(string csUri, ref string sUriResponse)
        {
            bool bflag = false;
            StreamReader strmReader;
            Encoding enc = Encoding.GetEncoding("utf-8");
            // Encodes the whole URI with path encoding before the request is created.
            csUri = HttpUtility.UrlPathEncode(csUri);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(csUri);
            HttpWebResponse httpWebResponse = null;
            try
            {
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                // The final argument lets the reader detect a byte-order mark and override UTF-8.
                strmReader = new StreamReader(httpWebResponse.GetResponseStream(), enc, true);
                sUriResponse = strmReader.ReadToEnd();
                if (!string.IsNullOrEmpty(sUriResponse))
                {
                    bflag = true;
                }

            }
            catch (WebException e)
            {
                string strException = e.Message;
            }
            finally
            {
                // Closes the response on both success and failure paths.
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }

            return bflag;
        }

        /// <summary>
        /// Returns false when the JSON check fails, when parsing throws, or when no value is found.
        /// </summary>
        public bool ParseSLCValueFromResponce(string sUriResponse, ref string strSLCValue)
        {
            bool flag = false;
            try
            {
                string Newton_Json = "Newtonsoft.Json.dll";
                // Created once and stored statically, so every later call and instance reuses it.
                if (hardwareDiagnosticCore == null)
                {
                    hardwareDiagnosticCore = new HPDiagnosticCoreLib.CoHardwareDiagnosticCoreClass();
                }

                // Check if Newtonsoft file is trusted or not
                if (hardwareDiagnosticCore.IsBinaryTrusted(Newton_Json))
                {
                // The response must be a JSON array at the top level, or JArray.Parse throws and
                // the method returns false.
                foreach (JToken root in JArray.Parse(sUriResponse).Children())
                {
                        // Takes valueField from the first attributesField entry of each element
                        // and appends it. For example, elements holding "A" and "B" yield "AB".
                        // Values are added onto whatever strSLCValue already held.
                        strSLCValue += (string)root.SelectToken("attributesField[0].valueField");
                }

                if (!string.IsNullOrEmpty(strSLCValue))
                {
                    flag = true;
                }
                    logger.Log(LogLevel.Info, "Newtonsoft is trusted");
                }
                else
                {
                    logger.Log(LogLevel.Info, "Newtonsoft is not trusted");
                }
            }
            catch (System.Exception e)
            {
                string strException = e.Message;
                return flag;
            }
            return flag;
        }

        public bool GetSLC(string param, ref string slc)
        {
            bool bflag = false;
            string strUriResponse = string.Empty;
            // The param argument is added after the generated query unchanged, so it must supply
            // its own '&' separator.
            string csURI = this._strUrl + CreateQueryParameterString() + param;

            // Short-circuits, so parsing runs only after a successful download.
            if ((ReadResponseFromUri(csURI, ref strUriResponse))
                    && (ParseSLCValueFromResponce(strUriResponse, ref slc))
                    && (!string.IsNullOrEmpty(slc)))
            {
                return bflag = true;
            }
            return bflag;
        }

        public void SetQueryParameters(IOGQueryParameters Parameters)
        {
            this.QueryParameters = Parameters;
        }
    }
}
