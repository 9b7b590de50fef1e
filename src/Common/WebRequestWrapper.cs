using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using BrivoDor.Common.Contracts;

namespace BrivoDor.Common
{
    public class WebRequestWrapper : IWebRequestWrapper
    {
        #region private members

        private const int DEFAULT_WEB_SERVER_TIMEOUT = 15000; // 15 seconds 
        #endregion
        #region IWebRequestWrapper Members

        /// <summary>
        /// Gets the output status.
        /// </summary>
        public string OutputStatus { get; private set; }

        /// <summary>
        /// Gets the web get request.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="returnResponseUri">if set to <c>true</c> [return response URI].</param>
        /// <param name="userAgent">The user agent.</param>
        /// <param name="timeoutMs">The timeout ms.</param>
        /// <returns></returns>
        public string WebGetRequest(Uri address, bool returnResponseUri, string userAgent, int timeoutMs)
        {
            // Returns null on any failure. That includes non-success status codes, because
            // GetResponse throws a WebException for them. OutputStatus is cleared on every call.
            string responseAsString = null;

            OutputStatus = string.Empty;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(address);
                request.Proxy = WebRequest.DefaultWebProxy;
                request.Method = "GET";

                if (userAgent != null)
                {
                    request.UserAgent = userAgent;
                }

                // A timeout of zero or less falls back to 15000 ms.
                if (timeoutMs <= 0)
                {
                    request.Timeout = DEFAULT_WEB_SERVER_TIMEOUT;
                }
                else
                {
                    request.Timeout = timeoutMs;
                }
                //Do not cache  request
                request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);

                using (WebResponse response = request.GetResponse())
                {
                    //The only good place to get the ressponse URI(REST URI) 
                    //after requesting the request from the webserver 
                    //Will return the ResponeUri if returnResponseUri is true 
                    if (returnResponseUri)
                    {
                        // HttpWebRequest follows redirects by default, so this is the final
                        // address after any redirects.
                        responseAsString = response.ResponseUri.ToString();
                    }
                    else
                    {
                        Stream responseStream = response.GetResponseStream();

                        if (responseStream != null)
                        {
                            // The body is decoded as UTF-8 whatever charset the server declares.
                            using (var reader = new StreamReader(responseStream, Encoding.UTF8))
                            {
                                responseAsString = reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // exception details logged by the callers of this method
                responseAsString = null;
            }

            return responseAsString;
        }

        #endregion
    }
}
