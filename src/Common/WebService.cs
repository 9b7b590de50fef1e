using System;
using System.IO;
using System.Net;
using System.Text;

namespace BrivoDor.Common
{
    /// <summary>
    /// WebService.cs 
    /// This class uses .NET's HTTPWebRequest proxy class to create HTTP client applications that talks with a RESTful web service.
    /// </summary>
    internal class WebService
    {
        /// <summary>
        /// Set only by a successful CreateWebRequest. GetResponse before that fails inside its try
        /// and returns null.
        /// </summary>
        private HttpWebRequest request { get; set; }

        private Stream dataStream;

        private string status;
        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        public WebService(WebRequest Request = null)
        {
        }

        /// <summary>
        /// Method to create a web request method
        /// </summary>
        private void CreateWebRequestMethod(string method)
        {
            if (method.Equals("POST") || method.Equals("GET"))
            {
                request.Method = method;
            }
        }

        /// <summary>
        /// Method to get the response from the web server
        /// </summary>
        public string GetResponse()
        {
            string responseContent = null;

            try
            {
                // Status keeps its previous value when the request fails.
                using (var webResponse = request.GetResponse() as HttpWebResponse)
                {
                    Status = webResponse.StatusDescription;

                    // UTF-8 decoding keeps characters above 127 intact.
                    Encoding enc = System.Text.Encoding.UTF8;
                    using (var resstream = new StreamReader(webResponse.GetResponseStream(), enc))
                    {
                        responseContent = resstream.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                // exception details logged by the caller
            }

            return responseContent;
        }

        /// <summary>
        /// Method to create a web request
        /// </summary>
        public void CreateWebRequest(string URL, string method, string data, string contentType, string host = null)
        {
            // A request is stored only after the body has been written. If anything throws, the
            // previous request stays in place. data must not be null.
            try
            {
                var Request = (System.Net.WebRequest.Create(URL)) as HttpWebRequest;

                // Set the Method property of the request to the given method.                
                Request.Method = method;

                // Set the ContentType property of the WebRequest.
                Request.ContentType = contentType;

                if (!String.IsNullOrEmpty(host))
                {
                    Request.Host = host;
                }

                // Get the request stream, write and close the stream.
                if (data.Length > 0)
                {
                    // ContentLength must be set before GetRequestStream is called. It counts UTF-8
                    // bytes, not characters, so "é" counts as 2.
                    Request.ContentLength = Encoding.UTF8.GetByteCount(data);
                    string str = data;
                    byte[] byteArray = Encoding.UTF8.GetBytes(str);

                    dataStream = Request.GetRequestStream();
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }
                else
                {
                    Request.ContentLength = 0;
                    dataStream = Request.GetRequestStream();
                }

                request = Request;
            }
            catch (Exception)
            {                
                throw;
            }
            finally
            {
                // The request stream is closed on both paths before the response is read.
                // GetResponse relies on that.
                if (dataStream != null)
                {
                    dataStream.Close();
                }
            }
        }

    }

}
